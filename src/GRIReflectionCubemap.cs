/*
 * Renders the surroundings of this object into itsCubemap through a disabled child camera that is
 * built on first use. Start renders the cubemap once, and the camera's culling mask lets it see
 * only the layer named in itsLayerName.
 */
using UnityEngine;

public class GRIReflectionCubemap : MonoBehaviour {
	
	public int cubemapSize = 128;
	public bool oneFacePerFrame;
	
	private Camera itsCamera;
	public Cubemap itsCubemap;
	
	public string itsLayerName;
	
	private GameObject itsGameObject;
	
	private Renderer itsRenderer;
	
	[ExecuteInEditMode]
	void Start ()
	{
		itsRenderer = GetComponent<Renderer>();
		
		// render all six faces at startup
		UpdateCubemap(63); 
	}
	
	void LateUpdate ()
	{
	}
	
	void UpdateCubemap (int faceMask)
	{
		if (!itsCamera)
		{
			itsGameObject = new GameObject( "CubemapCamera");
			itsGameObject.transform.parent = transform;
			itsGameObject.AddComponent( typeof(Camera) );
			itsGameObject.transform.localPosition = Vector3.zero;
			itsGameObject.transform.rotation = Quaternion.identity;
			itsCamera = itsGameObject.camera;
			itsCamera.enabled = false;
			itsCamera.depth = -10;
			itsCamera.nearClipPlane = 0.01f;
			itsCamera.farClipPlane = 500f;
			
			itsCamera.cullingMask = 1 << LayerMask.NameToLayer(itsLayerName);
		}
		
		// The world rotation is reset on every call, because the child inherits its parent's
		// rotation. Without this, a rotated parent would tilt all cube faces away from the world
		// axes.
		itsGameObject.transform.rotation = Quaternion.identity;
		
		itsCamera.RenderToCubemap(itsCubemap, faceMask);
	}
	
	void OnDisable ()
	{
		// After the camera is destroyed, the check in UpdateCubemap passes again, so the next
		// render builds a new camera object.
		DestroyImmediate( itsCamera );
	}
}
