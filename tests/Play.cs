using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as GameHost does, in a fresh engine whose data folder is new unless one is given.
static class Play
{
	public static string Data;

	public static void Boot(string scene = "0_Black", string data = null)
	{
		Data = data ?? Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Data);
		EngineHost.PrefsFile = Path.Combine(Data, "playerprefs.txt");
		PhotonNetwork.Reset();
		GameManager.paused = GameManager.map = false;
		// Chances (parries, damage rolls) repeat from run to run.
		UnityEngine.Random.seed = 1;
		GameHost.Setup();
		EngineHost.LoadLevel(scene);
		EngineHost.Frames(2);
	}

	// Clicks the control drawn with that text, texture or style name in the next frame.
	public static void Click(string text, int nth = 1)
	{
		EngineHost.Click(text, nth);
		EngineHost.Frame();
		Assert.True(EngineHost.Clicked, "no control '" + text + "' drawn");
	}

	public static string Drawn { get { return string.Join("\n", EngineHost.Drawn.ToArray()); } }

	public static void NoErrors()
	{
		Assert.Equal(0, EngineHost.ExceptionCount);
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}
