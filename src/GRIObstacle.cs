/*
 * Moves an object along the reversed "path" waypoints using a 0-to-1 progress value that grows by
 * frame time times the global speed. At 1 it leaves the shared list, destroys itself and, if it is
 * an obstacle, adds a point; in Menu mode it leaves and is destroyed at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class GRIObstacle : MonoBehaviour 
{
	Vector3[]	itsPointArray;
	protected 	float 			itsCurrentPosition;
	Transform	itsTransform;
	List<GRIObstacle> itsObstacleList;
	protected 	bool 			itsIsObstacle = true;
    public GRISphere.eState itsType;

	public void SetObstacleList(List<GRIObstacle> theList)
	{
		itsObstacleList = theList;
		itsPointArray = iTweenPath.GetPathReversed("path");
		itsTransform = transform;
	}
	
	protected virtual void Update () 
	{
		if(GRIStarter.GetMode() == GRIStarter.Mode.Ingame || GRIStarter.GetMode() == GRIStarter.Mode.IngameTraining)
		{
			// For example, speed 0.5 and deltaTime 0.02 add 0.01 per frame, which is about 100
			// frames per run.
			itsCurrentPosition += Time.deltaTime * GRIStarter.GetSpeed();
			itsTransform.position = iTween.PointOnPath(itsPointArray, itsCurrentPosition);

			if(itsCurrentPosition >= 1)
			{
				itsObstacleList.Remove(this);
				Destroy(gameObject);

				if(itsIsObstacle)
				{
					GRIStarter.IncreaseScore();
				}
			}
		}
		else if(GRIStarter.GetMode() == GRIStarter.Mode.Menu)
		{
			itsObstacleList.Remove(this);
			Destroy(gameObject);
		}
	}

	public float GetPosition()
	{
		return itsCurrentPosition;
	}
}
