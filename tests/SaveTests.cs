/*
 * Tests saving and loading through LevelManager. Each test starts a new game at level 11, or
 * builds level 11 with extra objects, and saves through a save point, a scene door, direct
 * SaveGame calls or death. It then checks slots, image files, the database rows or the state
 * restored by a reload. ContinueFromTheMenu reboots on the same data folder, so the second run
 * reads what the first wrote. Until advances at most 1000 frames and fails the test if its
 * condition never holds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Saving and loading games: save points, scene doors, the dream room's slots and Continue, with a
// new game started as the menu starts one (level 11 with its player).
public class SaveTests
{
	static GameObject NewGame()
	{
		Play.Boot();
		// The static player references are cleared before the new game so it creates its own
		// player rather than finding one left in these static fields by an earlier test in the
		// same process.
		PlayerManager.m_pPlayerObj = null;
		PlayerManager.player = null;
		return GameHost.StartNewGame("Ann");
	}

	static GameObject Trigger(string name, Vector3 position, Type type)
	{
		// A trigger box at the given spot carries the component under test; moving the player onto
		// it fires that component.
		GameObject trigger = new GameObject(name);
		trigger.transform.position = position;
		((BoxCollider)trigger.AddComponent(typeof(BoxCollider))).isTrigger = true;
		trigger.AddComponent(type);
		return trigger;
	}

	static void Until(Func<bool> done)
	{
		// Stops as soon as done holds; the final assert fails the test if 1000 frames pass without
		// it.
		for (int i = 0; i < 1000 && !done(); i++) EngineHost.Frame();
		Assert.True(done());
	}

	// A new start of the game on the same data, then Continue with the profile from the main menu.
	static void ContinueFromTheMenu()
	{
		// Passing Play.Data keeps the database and images written by the first run, where a null
		// would boot on an empty folder.
		Play.Boot("0_Black", Play.Data);
		PlayerManager.m_pPlayerObj = null;
		PlayerManager.player = null;
		EngineHost.LoadLevel("2_Menu");
		EngineHost.Frame();
		// MenuContinue reacts to mouse up; the profile is then clicked by its drawn name.
		EngineHost.SendMouse("MenuContinue", "Up");
		EngineHost.Wait(1f);
		Play.Click("Ann");
		Until(() => Application.loadedLevel == 11);
		// Two more seconds let the loaded level settle before callers check the restored player.
		EngineHost.Wait(2f);
	}

	/// <summary>
	/// Sorted so asserts can compare against fixed arrays whatever order RetrieveSlots returns.
	/// </summary>
	static int[] Slots() { return LevelManager.Get().RetrieveSlots().OrderBy(s => s).ToArray(); }

	[Fact]
	public void SavePointSavesWithTheActionKeyOnlyInsideItsTrigger()
	{
		GameObject player = NewGame();
		GameObject point = Trigger("SavePoint", new Vector3(20f, 0f, 0f), typeof(SavePoint));
		// The action key is read from the options so the test follows its current binding.
		KeyCode key = OptionManager.Get().keyAction;
		EngineHost.PressKey(key);
		EngineHost.Frames(2);
		// Pressed away from the save point, the key must write no slot.
		Assert.Empty(Slots());

		player.transform.position = point.transform.position;
		EngineHost.PressKey(key);
		EngineHost.Frames(2);
		Assert.Contains("Game Saved...", Play.Drawn);
		// This manual save is expected in slot 2 with the save counter then at 3; the autosaves in
		// the other tests land in slot 8.
		Assert.Equal(new[] { 2 }, Slots());
		Assert.Equal(3, LevelManager.Get().saveCounter);
		Assert.True(player.animation.IsPlaying("energize"));
		// The save image is named after the profile and the slot.
		Assert.True(File.Exists(Application.persistentDataPath + "/Ann-2.png"));
		Play.NoErrors();
	}

	[Fact]
	public void SceneDoorAutosavesLoadsItsLevelAtTheSpawnAndGoingBackRestoresTheNpcs()
	{
		GameObject player = NewGame();
		// The guard's position, health and aggressivity are set by hand so that the return to
		// level 11 can show they were restored from the save rather than taken from the prefab.
		GameObject guard = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Creatures/Dhaila"), new Vector3(5f, 0f, 5f), Quaternion.identity);
		guard.tag = "Enemies";
		((NPC)guard.GetComponent(typeof(NPC))).statistics.health.x = 12f;
		((NPC)guard.GetComponent(typeof(NPC))).statistics.agressivity = GameSpecific.AgressivityLevel.Coward;
		SceneLoad door = (SceneLoad)Trigger("Door", new Vector3(30f, 0f, 0f), typeof(SceneLoad)).GetComponent(typeof(SceneLoad));
		door.scene = 12;
		door.position = new Vector3(3f, 0f, 4f);
		door.rotation = Quaternion.identity;
		EngineHost.Wait(2.1f);
		player.transform.position = door.transform.position;
		// The door passes through the 25_Loading scene before level 12, and its autosave is
		// expected in slot 8.
		Until(() => Application.loadedLevelName == "25_Loading");
		Until(() => Application.loadedLevel == 12);
		EngineHost.Wait(2f);
		Assert.Equal(new[] { 8 }, Slots());
		Assert.Equal(new Vector3(3f, 0f, 4f), PlayerManager.GetObj().transform.position);

		door = (SceneLoad)Trigger("Door", new Vector3(-30f, 0f, 0f), typeof(SceneLoad)).GetComponent(typeof(SceneLoad));
		door.scene = 11;
		door.position = new Vector3(25f, 0f, 0f);
		EngineHost.Wait(2.1f);
		PlayerManager.GetObj().transform.position = door.transform.position;
		Until(() => Application.loadedLevel == 11);
		EngineHost.Wait(2f);
		NPC back = (NPC)GameObject.Find("Dhaila").GetComponent(typeof(NPC));
		// Only a range is required for health, from the 12 set before leaving up to 20.
		Assert.InRange(back.statistics.health.x, 12f, 20f);
		Assert.Equal(new Vector3(5f, 0f, 5f), back.transform.position);
		Assert.Equal(GameSpecific.AgressivityLevel.Coward, back.statistics.agressivity);
		Assert.Equal(new Vector3(25f, 0f, 0f), PlayerManager.GetObj().transform.position);
		Play.NoErrors();
	}

	// Level 11 as GameHost makes it, holding also an event and a chest whose loot the game records.
	static void LevelWithEventAndChest()
	{
		// Registered before StartNewGame, so the new game and the later reload from a slot both
		// build level 11 with a gate event and a chest whose ID is fixed.
		EngineHost.RegisterScene("11", delegate
		{
			GameHost.CreatePlayerLevel();
			GameEvent gate = (GameEvent)new GameObject("Gate").AddComponent(typeof(GameEvent));
			gate.data.identifier = "gate";
			gate.data.executionRemaining = 1;
			((ItemLoot)new GameObject("Chest").AddComponent(typeof(ItemLoot))).uniqueID = "chest1";
		});
	}

	[Fact]
	public void DeathLeadsToTheDreamRoomWhereASlotsPanelLoadsThatGame()
	{
		Play.Boot();
		PlayerManager.m_pPlayerObj = null;
		PlayerManager.player = null;
		LevelWithEventAndChest();
		GameHost.StartNewGame("Ann");
		// The save holds level 4, the chest in the inventory, CarreRouge at 1 and the gate at 3
		// runs; level 9 and CarreRouge 0 are set afterwards, so only a real reload brings the
		// saved values back.
		PlayerManager.Get().level = 4;
		PlayerManager.Get().inventoryIDs = new[] { "chest1" };
		ContentManager.Get().SetMemory("CarreRouge", 1);
		((GameEvent)UnityEngine.Object.FindObjectOfType(typeof(GameEvent))).data.executionRemaining = 3;
		LevelManager.Get().SaveGame(false);
		EngineHost.Frame();
		PlayerManager.Get().level = 9;
		ContentManager.Get().SetMemory("CarreRouge", 0);

		Player player = PlayerManager.GetScript();
		// Die is a coroutine, so it is started on the player to run across frames.
		player.StartCoroutine(player.Die());
		Until(() => Application.loadedLevelName == "5_Dream");
		// The room turns its camera round, before the camera's own aim takes over.
		Assert.Equal(180f, Camera.main.transform.eulerAngles.y, 2);
		EngineHost.Frames(2);
		Assert.NotNull(GameObject.Find("PlaneBG2").GetComponent(typeof(LoadLevelPanel)));
		Assert.Null(GameObject.Find("PlaneBG1").GetComponent(typeof(LoadLevelPanel)));
		Assert.Equal(Screen.height, ((MeshRenderer)GameObject.Find("PlaneBG2").GetComponent(typeof(MeshRenderer))).material.mainTexture.width);
		GameObject dreamer = PlayerManager.GetObj();
		// The dream room's player must face the same 180 degrees as the camera.
		Assert.Equal(180f, dreamer.transform.eulerAngles.y, 3);

		// Walking to the right reaches PlaneBG2's panel.
		EngineHost.SetAxis("Horizontal", 1f);
		Until(() => Application.loadedLevel == 11);
		EngineHost.SetAxis("Horizontal", 0f);
		EngineHost.Wait(2f);
		Assert.Equal(4, PlayerManager.Get().level);
		Assert.Equal(1, ContentManager.Get().GetMemory("CarreRouge"));
		Assert.Equal(3, ((GameEvent)UnityEngine.Object.FindObjectOfType(typeof(GameEvent))).data.executionRemaining);
		// The chest whose ID was in the saved inventory must be gone after the load.
		Assert.Null(GameObject.Find("Chest"));
		Assert.NotNull(PlayerManager.GetScript());
		Play.NoErrors();
	}

	[Fact]
	public void ContinueResumesTheLastManualSaveAndTheAutosaveKeepsTheSlotCounter()
	{
		GameObject player = NewGame();
		player.transform.position = new Vector3(7f, 0f, 7f);
		PlayerManager.Get().level = 5;
		LevelManager.Get().SaveGame(false);
		player.transform.position = new Vector3(-7f, 0f, 0f);
		// The later autosave moves the player elsewhere; Continue must still resume the manual
		// save at (7, 0, 7) with the counter at 3.
		LevelManager.Get().SaveGame(true);
		EngineHost.Frame();

		ContinueFromTheMenu();
		Assert.Equal(5, PlayerManager.Get().level);
		Assert.Equal(new Vector3(7f, 0f, 7f), PlayerManager.GetObj().transform.position);
		Assert.Equal(3, LevelManager.Get().saveCounter);
		Assert.True(PlayerManager.GetStats().canBalance);
		Play.NoErrors();
	}

	[Fact]
	public void ASaveThatFailsWritingItsRowsKeepsTheSaveBefore()
	{
		NewGame();
		LevelManager.Get().SaveGame(true);
		// A database from a build whose Games rows had no date: the next save cannot write its row.
		using (var db = new Mono.Data.Sqlite.SqliteConnection("URI=file:" + Application.persistentDataPath + "/profiles.melvinex"))
		{
			db.Open();
			var cmd = db.CreateCommand();
			// Copying only the listed columns into a new table and swapping it in drops every
			// other column from Games.
			cmd.CommandText = "CREATE TABLE Old AS SELECT profile, slot, scene, player, transformations, transformationsPassive, quests, inventory, inventoryIDs, memories, events, maps FROM Games; DROP TABLE Games; ALTER TABLE Old RENAME TO Games;";
			cmd.ExecuteNonQuery();
		}
		LevelManager.Get().SaveGame(true);
		// After the failed save, slot 8 from the first autosave must still be listed.
		Assert.Equal(new[] { 8 }, Slots());
	}

	[Fact]
	public void DebugConsoleSeesTheSavedRows()
	{
		NewGame();
		LevelManager.Get().SaveGame(false);
		LevelManager.Get().SaveGame(true);
		// The console runs with the game's data folder (XDG_CONFIG_HOME, inherited).
		ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DungeonUtils.exe") + "\"");
		info.UseShellExecute = false;
		info.RedirectStandardInput = info.RedirectStandardOutput = true;
		// MONO_IOMAP=all makes Mono match paths regardless of letter case and slash direction.
		info.EnvironmentVariables["MONO_IOMAP"] = "all";
		using (Process console = Process.Start(info))
		{
			// The script runs data size, then two queries each followed by yes, then exit; closing
			// stdin ends the input so ReadToEnd can return.
			console.StandardInput.Write("data size\ndata query\nSELECT profile, slot, scene FROM Games ORDER BY slot\nyes\ndata query\nSELECT counter FROM Profiles\nyes\nexit\n");
			console.StandardInput.Close();
			string output = console.StandardOutput.ReadToEnd();
			console.WaitForExit(60000);
			Assert.Contains("database file is: ", output);
			// Rows print one value per line: slot 2 from the manual save and slot 8 from the
			// autosave, both in scene 11, and the profile counter then reads 2.
			Assert.Contains("querying database...\n\nAnn\n2\n11\nAnn\n8\n11\n", output);
			Assert.Contains("querying database...\n\n2\n", output);
		}
	}

	[Fact]
	public void AnIllPlayerComesBackInTheIllModel()
	{
		NewGame();
		ContentManager.Get().SetMemory("isIll", 1);
		LevelManager.Get().SaveGame(false);
		ContinueFromTheMenu();
		// The saved isIll memory makes the reloaded player the Dysan_ill object.
		Assert.Equal("Dysan_ill", PlayerManager.GetObj().name);
		Play.NoErrors();
	}
}
