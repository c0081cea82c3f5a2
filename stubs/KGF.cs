// Replacement for the KGF plug-in, written from its callers: KGFObject (KGFAwake on Awake),
// KGFAccessor.GetObject<T> (the live object of that type) and KGFSoundManager, which plays named
// sounds by type with a volume per type and prints what starts and stops; nothing is heard.
using System;
using System.Collections.Generic;
using UnityEngine;

public class KGFObject : MonoBehaviour
{
	void Awake()
	{
		KGFAwake();
	}

	protected virtual void KGFAwake()
	{
	}
}

public static class KGFAccessor
{
	public static T GetObject<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}
}

public class KGFSoundManager : KGFObject
{
	public enum KGFAudioType { Music, SFX }

	public enum ChangeOtherType { No }

	Dictionary<KGFAudioType, float> itsVolumes = new Dictionary<KGFAudioType, float> { { KGFAudioType.Music, 1 }, { KGFAudioType.SFX, 1 } };

	/// <summary>The looped sounds playing now, with their types.</summary>
	Dictionary<string, KGFAudioType> itsLoops = new Dictionary<string, KGFAudioType>();

	/// <summary>A looped sound keeps playing until Stop; playing it again while it plays does nothing.
	/// The last three arguments are not used here.</summary>
	public void Play(string theName, KGFAudioType theType, bool theLoop, ChangeOtherType theChangeOther, bool theUnused, bool theUnused2)
	{
		if (itsLoops.ContainsKey(theName))
			return;
		if (theLoop)
			itsLoops[theName] = theType;
		Console.WriteLine("sound: play " + theName + (theLoop ? " (loop, " : " (") + theType + " volume " + itsVolumes[theType] + ")");
	}

	public void PlayMusic(string theName)
	{
		Play(theName, KGFAudioType.Music, true, ChangeOtherType.No, false, false);
	}

	public void PlaySFX(string theName)
	{
		Play(theName, KGFAudioType.SFX, false, ChangeOtherType.No, false, false);
	}

	public void Stop(string theName)
	{
		if (itsLoops.Remove(theName))
			Console.WriteLine("sound: stop " + theName);
	}

	public bool IsPlaying(string theName)
	{
		return itsLoops.ContainsKey(theName);
	}

	public void SetVolume(KGFAudioType theType, float theVolume)
	{
		if (itsVolumes[theType] != theVolume)
			Console.WriteLine("sound: " + theType + " volume " + theVolume);
		itsVolumes[theType] = theVolume;
	}

	public float GetVolume(KGFAudioType theType)
	{
		return itsVolumes[theType];
	}
}
