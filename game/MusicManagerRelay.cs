/*
 * Relays combat and region changes by message to an object named MusicManager. The static methods
 * do nothing until some instance's Update has found and cached that object. The lookup repeats
 * each frame while the object is missing.
 */
using System;
using UnityEngine;

[Serializable]
public class MusicManagerRelay : MonoBehaviour
{
	private static GameObject musicManager;

	public MusicManagerRelay()
	{
	}

	public virtual void Update()
	{
		if (!FindManager())
            return;
	}

	public static void SetInCombat( bool inCombat )
	{
		if (musicManager)
			musicManager.SendMessage("SetInCombat", inCombat, SendMessageOptions.DontRequireReceiver);
	}

	public static void SetMusicRegion( int regionIndex )
	{
		if (musicManager)
			musicManager.SendMessage("SetMusicRegion", regionIndex, SendMessageOptions.DontRequireReceiver);
	}

	private  bool FindManager()
	{
		if (!musicManager)
			musicManager = GameObject.Find("MusicManager");

		return musicManager != null;
	}

	public virtual void Main()
	{
	}
}
