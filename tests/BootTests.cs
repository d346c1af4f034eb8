/*
 * Each test boots the game scenes and drives them with clicks, key presses, slider moves and
 * simulated time, then checks level names, option values, drawn labels and the manager objects.
 * Time moves only through EngineHost.Wait, Frame and Frames, so each assertion sees the state at
 * that simulated moment. Most tests end with Play.NoErrors as a last check on the whole run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in running the project's scripts, and the boot from 0_Black to the main menu.
public class BootTests
{
	[Fact]
	public void SelfDestructionDestroysItsObjectOnceItsDelayHasPassed()
	{
		// This test does not boot, so Reset comes first; the 1-second delay is then bracketed by
		// 0.9 s, where the object still exists, and 1.1 s in total, where it is gone.
		EngineHost.Reset();
		GameObject spell = new GameObject("spell");
		((SelfDestruction)spell.AddComponent(typeof(SelfDestruction))).delay = 1f;
		EngineHost.Wait(0.9f);
		// A destroyed Unity object converts to false, so Assert.True and Assert.False on the
		// object check whether it still exists.
		Assert.True(spell);
		EngineHost.Wait(0.2f);
		Assert.False(spell);
	}

	[Fact]
	public void PlayLoadsTheSplashAndWebsiteOpensTheProjectUrl()
	{
		Play.Boot();
		Play.Click("www.project-site.example");
		Assert.Contains("http://www.project-site.example", EngineHost.OpenedUrls);
		Play.Click("splash-Play");
		// Two frames pass so that the level load started by the click has taken effect before the
		// level name is read.
		EngineHost.Frames(2);
		Assert.Equal("1_Splash", Application.loadedLevelName);
		Play.NoErrors();
	}

	[Fact]
	public void OptionsChangeAndTheLanguageIsReadBackOnTheNextStart()
	{
		Play.Boot();
		OptionManager options = OptionManager.Get();
		Play.Click("splash-Options");
		Play.Click("splash-mute");
		Assert.True(options.mute);
		// The slider value is only picked up on the next frame, so a Frame call comes before the
		// volume check.
		EngineHost.Slide(40f);
		EngineHost.Frame();
		Assert.Equal(40f, options.volume);
		// The detail button and then + move the level one step up Unity's QualityLevel order, from
		// Good to Beautiful.
		Play.Click("splash-levelOfDetail : Good");
		Play.Click("+");
		Assert.Equal(QualityLevel.Beautiful, options.levelOfDetail);
		Play.Click("splash-bloomAndFlares");
		Assert.False(options.bloomAndFlares);
		// Default undoes both earlier toggles: bloom comes back on and mute goes off.
		Play.Click("Default");
		Assert.True(options.bloomAndFlares);
		Assert.False(options.mute);
		Play.Click("splash-language : English");
		Play.Click(">");
		Assert.Equal(GameSpecific.GameLanguage.Francais, options.language);

		// The second boot is given Play.Data, and the language chosen above must come back from
		// it.
		Play.Boot("0_Black", Play.Data);
		Assert.Equal(GameSpecific.GameLanguage.Francais, OptionManager.Get().language);
		Play.NoErrors();
	}

	[Fact]
	public void ControlsRebindAKeyAndATransformationSlotButRefuseEscapeAndAKeyInUse()
	{
		Play.Boot();
		OptionManager options = OptionManager.Get();
		Play.Click("splash-Controls");
		// Escape and E are each refused: after each press Jump stays on Space, E being a key that
		// is already bound.
		foreach (KeyCode refused in new[] { KeyCode.Escape, KeyCode.E })
		{
			Play.Click("key-Jump");
			EngineHost.PressKey(refused);
			EngineHost.Frame();
			Assert.Equal(KeyCode.Space, options.keyJump);
		}
		Play.Click("key-Jump");
		EngineHost.PressKey(KeyCode.G);
		EngineHost.Frame();
		Assert.Equal(KeyCode.G, options.keyJump);
		Play.Click("key-Transformation 2");
		EngineHost.PressKey(KeyCode.H);
		EngineHost.Frame();
		Assert.Equal(KeyCode.H, options.keyTransform2);
		Play.Click("Default");
		Assert.Equal(KeyCode.Space, options.keyJump);
		Play.NoErrors();
	}

	[Fact]
	public void LoadingTheBootSceneAgainLeavesOneSystemObjectWhoseManagersGetReturns()
	{
		Play.Boot();
		// Reloading the boot scene must still leave exactly one GameManager; Get returns that one,
		// and ContentManager sits on the same object.
		EngineHost.LoadLevel("0_Black");
		EngineHost.Frames(2);
		GameManager[] managers = (GameManager[])Object.FindObjectsOfType(typeof(GameManager));
		Assert.Single(managers);
		Assert.Same(managers[0], GameManager.Get());
		Assert.Same(managers[0].gameObject, ContentManager.Get().gameObject);
		Play.NoErrors();
	}

	[Fact]
	public void QuitEndsTheProgram()
	{
		Play.Boot();
		Play.Click("system-Quit");
		Assert.True(EngineHost.Quit);
	}

	[Fact]
	public void SplashShowsTheEvaluationMessageThenLoadsTheMenu()
	{
		Play.Boot();
		Play.Click("splash-Play");
		EngineHost.Frames(2);
		Assert.Contains("menu-evaluation", Play.Drawn);
		// After 5.2 s the evaluation message is gone while the splash is still loaded; one more
		// second brings the menu.
		EngineHost.Wait(5.2f);
		Assert.DoesNotContain("menu-evaluation", Play.Drawn);
		Assert.Equal("1_Splash", Application.loadedLevelName);
		EngineHost.Wait(1f);
		Assert.Equal("2_Menu", Application.loadedLevelName);
		Assert.Contains("[mainMenuBackground]", Play.Drawn);
		Assert.Contains("[mainMenu]", Play.Drawn);
		Assert.Contains("[logo]", Play.Drawn);
		Play.NoErrors();
	}
}
