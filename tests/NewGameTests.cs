/*
 * Drives the game through a scripted engine host. Each test boots a fresh game with Play.Boot,
 * then steers it with simulated keys, axes, mouse moves and clicks. It advances frames or game
 * time, checks the loaded scene, manager state and drawn text, and ends with Play.NoErrors. The
 * customization test clicks stat buttons by screen position through Stat, whose cursor placement
 * depends on the model already chosen.
 */
using UnityEngine;
using Xunit;

// A new game from the menu to level 11 with a controllable player; the cut scene, the character choice and the
// initial customization.
public class NewGameTests
{
	[Fact]
	public void NewGameReachesLevel11WithAPlayerThatMovesRunsJumpsTurnsAndPauses()
	{
		Play.Boot();
		GameObject player = GameHost.StartNewGame("Tester");
		Assert.Equal(11, Application.loadedLevel);
		Player script = (Player)player.GetComponent(typeof(Player));
		// The player component must share the manager's statistics object, not a copy, so later
		// checks on script.statistics see the state the managers hold.
		Assert.Same(PlayerManager.Get().playerStatistics, script.statistics);
		Assert.Null(player.GetComponent(typeof(NPC)));
		SandBoxCamera camera = (SandBoxCamera)Camera.main.GetComponent(typeof(SandBoxCamera));
		Assert.False(camera.m_bLocked);

		EngineHost.SetAxis("Vertical", 1f);
		EngineHost.Wait(1f);
		// Walking is measured along z from the origin; this first second's distance is the
		// baseline the running check compares against.
		float walked = player.transform.position.z;
		Assert.True(walked > 1f, "walked " + walked);
		EngineHost.PressKey(KeyCode.LeftShift);
		EngineHost.Wait(1f);
		Assert.True(script.statistics.running);
		// Running must cover more in the next second than walking did in the first: if walked is
		// 2, z must pass 4.
		Assert.True(player.transform.position.z - walked > walked, "ran " + (player.transform.position.z - walked));
		EngineHost.SetAxis("Vertical", 0f);

		EngineHost.PressKey(KeyCode.Space);
		// At 0.4 s into the jump the player must be above 0.5; after 2 s more it must have landed
		// at height 0 to two decimals.
		EngineHost.Wait(0.4f);
		Assert.True(player.transform.position.y > 0.5f);
		EngineHost.Wait(2f);
		Assert.False(script.statistics.jumping);
		Assert.Equal(0f, player.transform.position.y, 2);

		Vector3 view = camera.transform.forward;
		EngineHost.SetAxis("Mouse X", 1f);
		EngineHost.Wait(1f);
		EngineHost.SetAxis("Mouse X", 0f);
		// One second of full Mouse X input must turn the camera's forward more than 30 degrees
		// from its starting direction.
		Assert.True(Vector3.Angle(view, camera.transform.forward) > 30f);

		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		Assert.True(GameManager.paused);
		Assert.Equal(0f, Time.timeScale);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		Assert.False(GameManager.paused);
		Play.NoErrors();
	}

	[Fact]
	public void SpaceSkipsTheCutSceneToTheCharacterChoice()
	{
		Play.Boot();
		EngineHost.LoadLevel("3_CutScene_1");
		EngineHost.Frames(3);
		EngineHost.PressKey(KeyCode.Space);
		EngineHost.Frames(3);
		Assert.Equal("4_Choice", Application.loadedLevelName);
		// Only one EventManager may exist after the scene change.
		Assert.Single(Object.FindObjectsOfType(typeof(EventManager)));
		Play.NoErrors();
	}

	// Clicks the + or - (hovered) button of a stat row of the customization; the rows start at 40.55% of the height.
	static void Stat(int row, bool add)
	{
		// With Dysan chosen, the stat panel sits 32% further right, so x moves from 30.4% to 62.4%
		// of the screen width.
		float offset = PlayerManager.Get().transformations[0].assetIdentifier == "Dysan" ? 32f : 0f;
		// Cursor height in percent from the top: the + of row 2 is 40.55 + 13 + 0 + 1.2 = 54.75,
		// and the - sits 2.5 lower, at 57.25.
		float top = 40.55f + row * 6.5f + (add ? 0f : 2.5f) + 1.2f;
		// Screen y counts up from the bottom, so the percentage is flipped: 54.75 from the top
		// becomes Screen.height × 0.4525.
		EngineHost.SetMousePosition(new Vector3((30.4f + offset) * Screen.width * 0.01f, Screen.height * (1f - top * 0.01f), 0f));
		// Click fails the test when no control with that texture name is drawn.
		Play.Click(add ? "iconAddOn" : "iconRemoveOn");
		EngineHost.Frame();
	}

	[Fact]
	public void ChoosingACharacterOpensTheInitialCustomizationThatConfirmsOnlyWithAllPointsSpent()
	{
		Play.Boot();
		EngineHost.LoadLevel("4_Choice");
		EngineHost.Frames(2);
		Assert.True(EngineHost.SendMouse("SelectDysan", "Down"));
		Assert.True(((Animation)GameObject.Find("SelectDysan").GetComponent(typeof(Animation))).IsPlaying("energize"));
		EngineHost.Wait(1f);
		Assert.Equal("Dysan", PlayerManager.Get().model);
		Assert.Equal("Dysan", PlayerManager.Get().transformations[0].assetIdentifier);
		Assert.Null(GameObject.Find("SelectDhaila"));
		// Choosing the character opens the customization with 15 points to spend.
		Assert.Contains("system-statPoints : 15", Play.Drawn);

		Stat(2, true);
		Assert.Equal(14, PlayerManager.Get().statPoints);
		Assert.Contains("stat-Health:\n\t60", Play.Drawn);
		// Three removals from row 0 lower attack from 3 to 1 and return two points, 14 + 2 = 16;
		// the third removal must leave attack at 1.
		for (int i = 0; i < 3; i++)
			Stat(0, false);
		Assert.Equal(1, PlayerManager.Get().playerStatistics.attack);
		Assert.Equal(16, PlayerManager.Get().statPoints);
		// Cancel undoes every edit, the health point included, back to 15 points and attack 3.
		Play.Click("iconCancel");
		Assert.Equal(15, PlayerManager.Get().statPoints);
		Assert.Equal(3, PlayerManager.Get().playerStatistics.attack);

		// Confirming with points left must not finish the customization, so PDstart stays 0.
		Play.Click("iconConfirm");
		Assert.Equal(0, ContentManager.Get().GetMemory("PDstart"));
		// Spending all 15 points on row 3 gives mana 450. Only then does confirm set PDstart to 1,
		// close the panel, unlock the camera and write the slot 1 image.
		for (int i = 0; i < 15; i++)
			Stat(3, true);
		Assert.Contains("stat-Mana:\n\t450", Play.Drawn);
		Play.Click("iconConfirm");
		EngineHost.Frame();
		Assert.Equal(1, ContentManager.Get().GetMemory("PDstart"));
		Assert.DoesNotContain("system-statPoints", Play.Drawn);
		EngineHost.Frames(5);
		Assert.False(((SandBoxCamera)Camera.main.GetComponent(typeof(SandBoxCamera))).m_bLocked);
		Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/" + LevelManager.Get().profile + "-1.png"));
		Play.NoErrors();
	}
}
