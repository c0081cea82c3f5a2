/*
 * Explodes the linked sphere when a trigger collider enters, unless that collider's parent carries
 * a GRISpeedup; colliders without a parent always explode it.
 */
using UnityEngine;

public class GRISpherePart : MonoBehaviour
{
    public GRISphere itsSphere;

	void OnTriggerEnter(Collider theCollider)
	{
	    GRISpeedup aSpeedup = null;
	    
	    GameObject aGameObject = theCollider.gameObject;
        Transform aParent = aGameObject.transform.parent;

        if (aParent != null)
        {
            aSpeedup = aParent.gameObject.GetComponent<GRISpeedup>();
        }

        if ( aSpeedup == null)
        {
            itsSphere.Explode();
        }
	}
}
