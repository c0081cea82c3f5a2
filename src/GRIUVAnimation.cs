/*
 * Scrolls the tube's main texture offset each frame, using the rotate speed for x and the other
 * speed for y.
 */
using UnityEngine;

public class GRIUVAnimation : MonoBehaviour 
{
	Renderer 	itsRenderer;
	public 	float 	itsAnimationSpeed = 1f;
	public 	float 	itsAnimationSpeedRotate = 1f;
	
	float	itsTextureOffset;
	float	itsTextureOffsetRotate;
	
	public 	GameObject itsTube;
	
	void Start()
	{
		itsRenderer = itsTube.GetComponent<MeshRenderer>();
	}
	
	void Update () 
	{
		itsTextureOffset -= Time.deltaTime * itsAnimationSpeed;
		// Wrapping to 0 at -1 keeps the offset in (-1, 0]; at speed 1 this happens once per
		// second.
		if(itsTextureOffset <= -1.0f)
		{
		    itsTextureOffset = 0.0f;
		}		
		
		itsTextureOffsetRotate -= Time.deltaTime * itsAnimationSpeedRotate;
		if(itsTextureOffsetRotate <= -1.0f)
		{
		    itsTextureOffsetRotate = 0.0f;
		}		
		
		Vector2 anOffset = new Vector2(itsTextureOffsetRotate, itsTextureOffset);
		itsRenderer.material.SetTextureOffset ("_MainTex", anOffset);
	}
}
