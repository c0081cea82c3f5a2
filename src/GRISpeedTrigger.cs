/*
 * Branches on the entering object's name: "speedupcollider" raises global speed and starts sphere
 * acceleration, and "speedupcolliderstop" ends it.
 */
using UnityEngine;

public class GRISpeedTrigger : MonoBehaviour 
{		
	void OnTriggerEnter(Collider theCollider)
	{
		GameObject aGo = theCollider.gameObject;

		if(aGo.name == "speedupcollider")
		{  
			GRIStarter.IncreaseSpeed();
			GRISphere aSphere = KGFAccessor.GetObject<GRISphere>();
			aSphere.Accelerate();
		}
		else if(aGo.name == "speedupcolliderstop")
		{
			GRISphere aSphere = KGFAccessor.GetObject<GRISphere>();
			aSphere.StopAccelerating();
		}
	}	
}
