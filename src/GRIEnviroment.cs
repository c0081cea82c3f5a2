/*
 * Keeps up to three obstacles moving along the path while the mode is Ingame or IngameTraining,
 * adding one when an existing obstacle passes a third or two thirds of its way. Every eleventh
 * spawn comes from the speedup template, and the other spawns take red, green and blue materials
 * in turn. Each frame it sends the relevant obstacle's type to the tutorial, copies the score into
 * the label, and moves training to Ingame once the score reaches 10. Obstacles share the instance
 * list with this class and remove themselves from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GRIEnviroment : MonoBehaviour 
{
	public 	iTweenPath					itsPath;
	public	GRIObstacle[]				itsObstacleTemplates;
	public	GRISpeedup					itsSpeedupTemplate;
	public 	dfLabel						itsScoreLabel;

			int							itsScore;
	
	public	Material					itsRedMaterial;
	public	Material					itsGreenMaterial;
	public	Material					itsBlueMaterial;
	
			Material					itsCurrentMaterial;

			GRITutorial					itsTutorial;
			/// <summary>
			/// Ordered oldest first, because NewPart appends and obstacles remove themselves, so
			/// index 0 is the one furthest along the path.
			/// </summary>
			List<GRIObstacle>			itsObstacleInstances = new List<GRIObstacle>();

			int							itsSpeedupCounter;
	
	void Start()
	{
		itsScoreLabel.Text = "" + GRIStarter.GetScore() + "";
		itsCurrentMaterial = itsRedMaterial;
		itsTutorial = KGFAccessor.GetObject<GRITutorial>();
	}
	
	void Update()
	{
		if(GRIStarter.GetMode() == GRIStarter.Mode.Ingame || GRIStarter.GetMode() == GRIStarter.Mode.IngameTraining)
		{
			// One append per condition per frame, so an empty list gets exactly its first obstacle
			// here.
			if(itsObstacleInstances.Count < 1)
				itsObstacleInstances.Add(NewPart());
			if(InstantiateSecond() && itsObstacleInstances.Count < 2)
				itsObstacleInstances.Add(NewPart());
			if(InstantiateThird() && itsObstacleInstances.Count < 3)
				itsObstacleInstances.Add(NewPart());	

			if(itsObstacleInstances.Count == 1)
				HandleTutorials(itsObstacleInstances[0].itsType);			

			if(itsObstacleInstances.Count > 1)
			{
				// Once the front obstacle is past 0.8 of the path, the tutorial switches to the
				// type of the one behind it.
				if(itsObstacleInstances[0].GetPosition() >= 0.8f)
				{
					HandleTutorials(itsObstacleInstances[1].itsType);					
				}
				else
				{
					HandleTutorials(itsObstacleInstances[0].itsType);
				}
			}
		}

		if(GRIStarter.GetMode() == GRIStarter.Mode.Ingame)
        {
			itsScoreLabel.Text = "" + GRIStarter.GetScore() + "";
        }
        else
        {
            itsScoreLabel.Text = string.Empty;
        }

		// Training ends as soon as 10 points are reached.
		if(GRIStarter.GetMode() == GRIStarter.Mode.IngameTraining)
		if(GRIStarter.GetScore() >= 10)
		{
			GRIStarter.SetMode(GRIStarter.Mode.Ingame);
		}
	}

	private void HandleTutorials(GRISphere.eState theState)
	{
		itsTutorial.EnableButton(theState);
	}
	
	GRIObstacle NewPart()
	{
		GRIStarter.IncreaseObstacles();
		int aSpeedupInterval = 11;
		// Repeat by 11 is zero on counts 11, 22 and so on; for example, count 22 gives remainder
		// 0, so that spawn is a speedup.
		float aRemainder = Mathf.Repeat(GRIStarter.GetObstacles(), aSpeedupInterval);
		int aRandomIndex = Random.Range(0, itsObstacleTemplates.Length);

		GRIObstacle aBlueprint = null;
		if(aRemainder == 0)
		{
			aBlueprint = itsSpeedupTemplate;
		}
		else
		{
			aBlueprint = itsObstacleTemplates[aRandomIndex];
		}
		GRIObstacle aPart = (GRIObstacle)Instantiate(aBlueprint, new Vector3(0, 0, 20), Quaternion.identity);
		
		GRIStarter aStarter = KGFAccessor.GetObject<GRIStarter>();
		aPart.transform.parent = aStarter.transform;
		// Must come before the part's first Update, which needs the path points and transform set
		// here; the shared list lets the part remove itself.
		aPart.SetObstacleList(itsObstacleInstances);
				
		if(aRemainder != 0)
		{
			aPart.renderer.material = itsCurrentMaterial;
		}

		aPart.gameObject.active = true;
		
		// The colour advances on every spawn, speedups included, so a speedup skips one colour in
		// the cycle.
		if(itsCurrentMaterial == itsRedMaterial)
		{
			itsCurrentMaterial = itsGreenMaterial;
		}
		else if(itsCurrentMaterial == itsGreenMaterial)
		{
			itsCurrentMaterial = itsBlueMaterial;
		}
		else
		{
			itsCurrentMaterial = itsRedMaterial;
		}
		
		return aPart;
	}

	bool InstantiateSecond()
	{
		// Positions run from 0 to 1, so 0.33 means some obstacle has covered a third of the path.
		foreach(GRIObstacle aObs in itsObstacleInstances) 
		{
			if(aObs.GetPosition() > 0.33f)
			{
				return true;
			}
		}
		
		return false;
	}
	
	bool InstantiateThird()
	{
		foreach(GRIObstacle aObs in itsObstacleInstances) 
		{
			if(aObs.GetPosition() > 0.66f)
			{
				return true;
			}
		}
		
		return false;
	}

}
