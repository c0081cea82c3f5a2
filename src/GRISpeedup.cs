/*
 * Passing the path end scores nothing, because Start clears the obstacle flag.
 */
using UnityEngine;

public class GRISpeedup : GRIObstacle 
{
	void Start()
	{
		itsIsObstacle = false;
	}
}
