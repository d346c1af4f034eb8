/*
 * Drives the main menu level through EngineHost's simulated mouse, keys and frames, and checks
 * what each button leaves behind: profiles stored through LevelManager, GUIManager's page and
 * drawn text, level loads, the account name handed to the multiplayer lobby, and the quit flag.
 * Each test begins with Menu, then presses buttons by name through Press, whose wait covers the
 * time before a button acts. Wait polls a condition frame by frame and then asserts it, so a
 * condition that never holds fails the test instead of hanging it. The last test runs a separate
 * console process over the same data folder and reads its output.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// The main menu (2_Menu): its five buttons as GameHost places them, the pages GUIManager draws, the profiles in
// the SQLite database LevelManager keeps.
public class MenuTests
{
	/// <summary>
	/// Boots the game, loads the menu level and runs two frames so the menu has updated before any
	/// input arrives.
	/// </summary>
	static void Menu()
	{
		Play.Boot();
		EngineHost.LoadLevel("2_Menu");
		EngineHost.Frames(2);
	}

	// A click on a menu button: it acts once its click sound has played.
	static void Press(string purpose)
	{
		// The assert fails the test at the press itself whenever SendMouse returns false.
		Assert.True(EngineHost.SendMouse("Menu" + purpose, "Up"));
		EngineHost.Wait(0.6f);
	}

	/// <summary>
	/// Runs at most a thousand frames, stopping early once the condition holds. The condition is
	/// checked once more after the loop, so reaching the limit fails the test, and a condition that
	/// is already true costs no frame.
	/// </summary>
	static void Wait(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++)
			EngineHost.Frame();
		Assert.True(done());
	}

	[Fact]
	public void NewWritesTheCleanedProfileAndStartsANewGameInLevel11()
	{
		Menu();
		Press("New");
		// The typed name has a space and a punctuation mark. The profile list asserted below
		// expects both to be dropped, so the name is stored as JoDoe.
		EngineHost.Type("Jo Doe!");
		EngineHost.Frame();
		Play.Click("iconConfirm");
		Assert.Equal(new[] { "JoDoe" }, LevelManager.Get().RetrieveProfiles(false));
		// The new game goes through the loading level before it reaches level 11. The second wait
		// also requires that the player object exists.
		Wait(() => Application.loadedLevelName == "25_Loading");
		Wait(() => Application.loadedLevel == 11 && PlayerManager.GetObj() != null);
		Play.NoErrors();
	}

	[Fact]
	public void NewRefusesANameInUseAndAFifthProfileWithTheirMessages()
	{
		Menu();
		LevelManager levels = LevelManager.Get();
		Assert.True(levels.CreateProfile("One"));
		Press("New");
		EngineHost.Type("One");
		EngineHost.Frame();
		Play.Click("iconConfirm");
		// The frame after the confirm draws the refusal. The profile count stays at one.
		EngineHost.Frame();
		Assert.Contains("Profile name already in use.", Play.Drawn);
		Assert.Single(levels.RetrieveProfiles(false));

		// Fills the store up to four profiles, so the next New press is the fifth. The return
		// values are not checked here.
		foreach (string name in new[] { "Two", "Three", "Four" })
			levels.CreateProfile(name);
		// Continue is opened first, so the assert on menuPage shows that the refusal keeps the
		// menu on that page.
		Press("Continue");
		Press("New");
		Assert.Contains("Maximum number of profiles already attributed.", Play.Drawn);
		Assert.Equal("Continue", GUIManager.Get().menuPage);
		// Waiting past the message shows that the refusal starts no game, because the menu level
		// stays loaded.
		EngineHost.Wait(1.5f);
		Assert.Equal("2_Menu", Application.loadedLevelName);
		Play.NoErrors();
	}

	[Fact]
	public void ContinueListsTheProfilesAndLoadsTheChosenOne()
	{
		Menu();
		Press("Continue");
		Assert.Contains("No profile found.", Play.Drawn);
		Assert.Equal("Continue", GUIManager.Get().menuPage);

		// The options in force when a profile is created are stored with it. Ann is created with
		// volume 30 and key Y, the live options then change to 90 and T, and loading Ann must
		// bring back 30 and Y.
		OptionManager.Get().volume = 30f;
		OptionManager.Get().keyPotionMana = KeyCode.Y;
		LevelManager.Get().CreateProfile("Ann");
		OptionManager.Get().volume = 90f;
		OptionManager.Get().keyPotionMana = KeyCode.T;
		// Leaves the Continue page and opens it again once Ann exists, so the page is drawn with
		// her name listed.
		Press("New");
		Press("Continue");
		Play.Click("Ann");
		Assert.Equal(30f, OptionManager.Get().volume);
		Assert.Equal(KeyCode.Y, OptionManager.Get().keyPotionMana);
		Assert.Equal("Dysan", PlayerManager.Get().model);
		Assert.Equal(2, LevelManager.Get().saveCounter);
		Wait(() => Application.loadedLevel == 11 && PlayerManager.GetObj() != null);
		Play.NoErrors();
	}

	[Fact]
	public void DeleteAsksFirstThenRemovesTheProfileItsRowsAndScreenshots()
	{
		Menu();
		LevelManager.Get().CreateProfile("Ann");
		LevelManager.Get().CreateProfile("Bob");
		// A screenshot file named after the profile. Deleting Ann must remove it together with her
		// database rows.
		string shot = Application.persistentDataPath + "/Ann-3.png";
		File.WriteAllText(shot, "png");
		Press("Continue");
		// The remove icon only asks first. Cancelling the question keeps both profiles.
		Play.Click("iconRemove");
		Play.Click("iconCancel");
		Assert.Equal(2, LevelManager.Get().RetrieveProfiles(false).Length);

		Play.Click("iconRemove");
		EngineHost.Frame();
		Assert.Contains("system-Delete Ann ?", Play.Drawn);
		Play.Click("iconConfirm");
		EngineHost.Frame();
		Assert.Equal(new[] { "Bob" }, LevelManager.Get().RetrieveProfiles(false));
		Assert.Equal(new[] { "Bob" }, GUIManager.Get().profiles);
		Assert.False(File.Exists(shot));
		Assert.Contains("Profile Ann deleted.", Play.Drawn);
		// No drawn element may still carry Ann's name in quotes, so her entry is gone from the
		// list.
		Assert.DoesNotContain("'Ann'", Play.Drawn);
		Play.NoErrors();
	}

	[Fact]
	public void MultiplayerHandsTheAccountNameToTheLobby()
	{
		Menu();
		Press("Multiplayer");
		// The page asks for the account before anything is typed.
		Assert.Contains("menu-AccountMail", Play.Drawn);
		EngineHost.Type("Neo");
		EngineHost.Frame();
		Play.Click("iconConfirm");
		EngineHost.Frames(2);
		Assert.Equal("119_MultiplayerLobby", Application.loadedLevelName);
		// The typed name reaches the lobby through PlayerAccount, stored under the username key.
		Assert.Equal("Neo", PlayerAccount.Instance.Recall("username"));
		Play.NoErrors();
	}

	[Fact]
	public void OptionsScrollsTheCreditsToTheirEndAndQuitEndsTheProgram()
	{
		Menu();
		GUIManager gui = GUIManager.Get();
		// A high credit speed lets the credits reach their end well within Wait's thousand frames.
		gui.creditSpeed = 100f;
		Press("Options");
		Assert.Contains("Producer", Play.Drawn);
		Wait(() => !gui.showCredits);
		// At their end the credits are hidden, their offset is back at zero and the menu stays
		// loaded.
		Assert.Equal(0f, gui.creditOffset);
		Assert.Equal("2_Menu", Application.loadedLevelName);
		Press("Quit");
		// EngineHost.Quit records that the program was asked to end.
		Assert.True(EngineHost.Quit);
	}

	[Fact]
	public void TheConsoleDataQueryReadsTheProfilesTheMenuWrote()
	{
		Menu();
		Press("New");
		EngineHost.Type("Zed");
		EngineHost.Frame();
		Play.Click("iconConfirm");
		// Runs the console utility from the test's base directory under mono. The path is quoted
		// so that a directory containing spaces stays one argument.
		ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DungeonUtils.exe") + "\"");
		info.UseShellExecute = false;
		info.RedirectStandardInput = info.RedirectStandardOutput = true;
		// XDG_CONFIG_HOME points the utility at Play.Data, where the profile Zed was just written.
		// MONO_IOMAP=all lets Mono resolve paths regardless of letter case or separator style.
		info.EnvironmentVariables["XDG_CONFIG_HOME"] = Play.Data;
		info.EnvironmentVariables["MONO_IOMAP"] = "all";
		using (Process process = Process.Start(info))
		{
			// The input is the utility's whole session, one command per line: the query command,
			// the SQL, a yes and an exit. Closing the stream ends the input.
			process.StandardInput.Write("data query\nSELECT profile, model FROM Profiles\nyes\nexit\n");
			process.StandardInput.Close();
			// All output is read before WaitForExit, so a full output pipe cannot block the child
			// while the test waits for it.
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit(60000);
			// Carriage returns are removed, so the profile and model lines match under either
			// line-ending convention.
			Assert.Contains("Zed\nDysan\n", output.Replace("\r", ""));
		}
	}
}
