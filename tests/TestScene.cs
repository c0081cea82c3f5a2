using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps statics, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The example's scene in a fresh data folder (or a given one, for a restart), launched to the
/// menu, with what it prints kept.</summary>
public class TestScene : GameScene
{
	StringWriter itsOutput = new StringWriter();

	public TestScene(string theFolder = null, string thePrefs = null) : base(Prepare(theFolder, thePrefs))
	{
		Console.SetOut(itsOutput);
		Run(5);
	}

	/// <summary>The data folder; saved preferences given as "key=value" lines are written there first.</summary>
	static string Prepare(string theFolder, string thePrefs)
	{
		string aFolder = theFolder ?? Path.Combine(Path.GetTempPath(), "scene-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(aFolder);
		if (thePrefs != null)
			File.WriteAllText(Path.Combine(aFolder, "prefs.txt"), thePrefs);
		return aFolder;
	}

	public string Folder { get { return Application.dataPath; } }

	/// <summary>What was printed since the last call.</summary>
	public string Output()
	{
		string aText = itsOutput.ToString();
		itsOutput.GetStringBuilder().Clear();
		return aText;
	}

	public TestScene Restart()
	{
		return new TestScene(Folder);
	}

	/// <summary>Runs until the condition holds, at most the given seconds; fails if it never does.</summary>
	public void RunUntil(Func<bool> theCondition, float theSeconds, Action theEachFrame = null)
	{
		for (int i = 0; i < theSeconds * 60 && !theCondition(); i++)
			Run(1 / 60f, theEachFrame);
		Assert.True(theCondition(), "not reached in " + theSeconds + " s");
	}

	/// <summary>Each frame touches what the hint asks, until the condition holds.</summary>
	public void FollowUntil(Func<bool> theCondition, float theSeconds)
	{
		RunUntil(theCondition, theSeconds, TouchHint);
		Input.touches.Clear();
	}

	/// <summary>Touches a state that the front part blocks.</summary>
	public void TouchWrongState()
	{
		GRIObstacle aFront = Parts().Where(aPart => !(aPart is GRISpeedup)).OrderByDescending(aPart => aPart.GetPosition()).FirstOrDefault();
		Input.touches.Clear();
		if (aFront != null && aFront.itsType == GRISphere.eState.eClosed)
			Input.touches.Add(itsTouchPoints["lt"]);
	}

	/// <summary>Holds a wrong state until the game is back in the menu.</summary>
	public void Crash()
	{
		RunUntil(() => GRIStarter.GetMode() == GRIStarter.Mode.Menu, 10, TouchWrongState);
		Input.touches.Clear();
	}
}
