// Replacement for the iTween plug-in, written from its callers: ValueTo tweens a float, Vector3 or
// Color as a component on the target and sends "onupdate" each frame and "oncomplete" at the end;
// StopByName; Hash; PointOnPath on a smooth curve through the nodes. iTweenPath holds named node lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutSine, easeOutElastic }

	public enum LoopType { none, pingPong }

	Hashtable itsArgs;
	float itsElapsed;

	public static Hashtable Hash(params object[] theArgs)
	{
		Hashtable aHash = new Hashtable();
		// An odd number of arguments throws IndexOutOfRangeException here on the missing last
		// value, unlike iTween, whose Hash logs an error and returns null.
		for (int i = 0; i < theArgs.Length; i += 2)
			aHash[theArgs[i]] = theArgs[i + 1];
		return aHash;
	}

	public static void ValueTo(GameObject theTarget, Hashtable theArgs)
	{
		theTarget.AddComponent<iTween>().itsArgs = theArgs;
	}

	public static void StopByName(GameObject theTarget, string theName)
	{
		foreach (iTween aTween in theTarget.GetComponents<iTween>())
			if ((string)aTween.itsArgs["name"] == theName)
				Destroy(aTween);
	}

	float Arg(string theName, float theDefault)
	{
		return itsArgs.ContainsKey(theName) ? Convert.ToSingle(itsArgs[theName]) : theDefault;
	}

	void Update()
	{
		itsElapsed += Time.deltaTime;
		float aTime = Arg("time", 1), aRun = itsElapsed - Arg("delay", 0);
		if (aRun < 0)
			return;
		bool aPingPong = itsArgs["looptype"] is LoopType.pingPong;
		float aPart = Mathf.Clamp01(aRun / aTime);
		if (aPingPong)
			aPart = 1 - Math.Abs(Mathf.Repeat(aRun / aTime, 2) - 1);
		float aFraction = aPart;
		EaseType anEase = itsArgs["easetype"] is EaseType aType ? aType : EaseType.linear;
		if (anEase == EaseType.easeOutSine)
			aFraction = (float)Math.Sin(aPart * Math.PI / 2);
		else if (anEase == EaseType.easeOutElastic && aPart < 1)
			aFraction = (float)(Math.Pow(2, -10 * aPart) * Math.Sin((aPart * 10 - 0.75) * 2 * Math.PI / 3) + 1);

		object aFrom = itsArgs["from"], aTo = itsArgs["to"], aValue;
		if (aFrom is Vector3 aVector)
			aValue = aVector + ((Vector3)aTo - aVector) * aFraction;
		else if (aFrom is Color aColor)
		{
			Color anEnd = (Color)aTo;
			aValue = new Color(aColor.r + (anEnd.r - aColor.r) * aFraction, aColor.g + (anEnd.g - aColor.g) * aFraction,
			                   aColor.b + (anEnd.b - aColor.b) * aFraction, aColor.a + (anEnd.a - aColor.a) * aFraction);
		}
		else
			aValue = Convert.ToSingle(aFrom) + (Convert.ToSingle(aTo) - Convert.ToSingle(aFrom)) * aFraction;

		if (itsArgs["onupdate"] is string anUpdate)
			gameObject.SendMessage(anUpdate, aValue);
		if (aRun >= aTime && !aPingPong)
		{
			Destroy(this);
			if (itsArgs["oncomplete"] is string aComplete)
				gameObject.SendMessage(aComplete);
		}
	}

	/// <summary>The point at a fraction of a Catmull-Rom curve through the nodes, ends extended straight.</summary>
	public static Vector3 PointOnPath(Vector3[] thePath, float thePercent)
	{
		int aCount = thePath.Length;
		Vector3[] p = new Vector3[aCount + 2];
		thePath.CopyTo(p, 1);
		p[0] = p[1] + (p[1] - p[2]);
		p[aCount + 1] = p[aCount] + (p[aCount] - p[aCount - 1]);
		float aPosition = Mathf.Clamp01(thePercent) * (aCount - 1);
		int i = Math.Min((int)aPosition, aCount - 2);
		float u = aPosition - i;
		return 0.5f * ((-p[i] + 3 * p[i + 1] - 3 * p[i + 2] + p[i + 3]) * (u * u * u)
		             + (2 * p[i] - 5 * p[i + 1] + 4 * p[i + 2] - p[i + 3]) * (u * u)
		             + (p[i + 2] - p[i]) * u + 2 * p[i + 1]);
	}
}

public class iTweenPath : MonoBehaviour
{
	public string pathName;
	public List<Vector3> nodes = new List<Vector3>();

	static Dictionary<string, iTweenPath> itsPaths = new Dictionary<string, iTweenPath>();

	void Awake()
	{
		itsPaths[pathName] = this;
	}

	public static Vector3[] GetPathReversed(string theName)
	{
		// A name that was never registered throws KeyNotFoundException in this stub, whereas
		// iTweenPath logs a message and returns null.
		return Enumerable.Reverse(itsPaths[theName].nodes).ToArray();
	}
}
