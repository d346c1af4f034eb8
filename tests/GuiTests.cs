/*
 * Drives the in-game GUI end to end through the test hosts. Each test starts a fresh game with
 * Game(), usually opens the pause menu with Pause(), and clicks drawn controls by texture or label
 * through Play.Click. It advances frames or seconds with EngineHost, then checks both the
 * Play.Drawn text and the state of the managers. The helpers share static manager state, so Game()
 * must run before anything else in a test. Every test ends with Play.NoErrors.
 */
using System;
using UnityEngine;
using Xunit;
using T = EventSpecific.EventActionType;

// The in-game screens of GUIManager with a player in level 11 and GameHost's content data.
public class GuiTests
{
	static Player Game()
	{
		// Clears the static player references an earlier test may have left before starting the
		// new game, then returns the Player component of the object it created.
		Play.Boot();
		PlayerManager.m_pPlayerObj = null;
		PlayerManager.player = null;
		GameObject player = GameHost.StartNewGame("gui");
		Assert.NotNull(player);
		return (Player)player.GetComponent(typeof(Player));
	}

	static void Pause()
	{
		// Waits two frames before asserting, so the key press has been handled; callers then click
		// inside the open pause menu.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frames(2);
		Assert.True(GameManager.paused);
	}

	// Puts the mouse on the centre of a screen-percent rect, as GUIManager lays its controls out.
	static void Hover(float x, float y, float w, float h)
	{
		// Rect2 turns the percent arguments into a pixel rect. The y value is flipped because GUI
		// rects count from the top of the screen and mouse positions from the bottom.
		Rect r = WildUtilities.WildUtilities.GUI2.Rect2(x, y, w, h);
		EngineHost.SetMousePosition(new Vector3(r.center.x, Screen.height - r.center.y, 0f));
	}

	[Fact]
	public void HudFollowsHealthAndManaShowsTheFormAndItsSlotsAndScrollsMessagesAway()
	{
		Game();
		// Unlocks a second form so its thumbnail appears beside Dysan's on the HUD.
		PlayerManager.Get().transformations[1].available = true;
		// 13.5 of 45 is 30 percent and full mana is 75 of 75; the asserts below expect
		// portraitHealth3 and portraitMana10 for these values.
		PlayerManager.GetStats().health = new Vector2(13.5f, 45f);
		PlayerManager.GetStats().mana = new Vector2(75f, 75f);
		GUIManager.Get().MessageRequest("toast");
		EngineHost.Frame();
		string drawn = Play.Drawn;
		Assert.Contains("[portraitHealth3]", drawn);
		Assert.Contains("[portraitMana10]", drawn);
		Assert.Contains("[Thumbnails/Creatures/_Highlight/Dysan]", drawn);
		Assert.Contains("[Thumbnails/Creatures/Dysan]", drawn);
		Assert.Contains("[Thumbnails/Creatures/Wolf]", drawn);
		Assert.Contains("[Thumbnails/Spells/_Quick/Fireball]", drawn);
		// Shield has no quick-slot icon while it is unbought.
		Assert.DoesNotContain("Spells/_Quick/Shield", drawn);
		Assert.Contains("'toast'", drawn);
		// At 2.25 seconds the text is gone but a MessageText-styled element is still drawn; one
		// second later that is gone as well.
		EngineHost.Wait(2.25f);
		Assert.DoesNotContain("'toast'", Play.Drawn);
		Assert.Contains("style=MessageText", Play.Drawn);
		EngineHost.Wait(1f);
		Assert.DoesNotContain("'toast'", Play.Drawn);
		Assert.DoesNotContain("style=MessageText", Play.Drawn);
		Play.NoErrors();
	}

	[Fact]
	public void EscapePausesTabsSwitchAndCloseResumes()
	{
		Game();
		Pause();
		// Pausing stops time and opens on the Characters tab.
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("[headerCharacters]", Play.Drawn);
		// Visits every tab and ends back on Characters, checking that each click swaps the header.
		foreach (string tab in new[] { "Quests", "Options", "Hints", "Characters" })
		{
			Play.Click("icon" + tab);
			EngineHost.Frame();
			Assert.Contains("[header" + tab + "]", Play.Drawn);
		}
		Play.Click("iconClose");
		// Closing resumes the game and restores normal time.
		Assert.False(GameManager.paused);
		Assert.Equal(1f, Time.timeScale);
		Play.NoErrors();
	}

	[Fact]
	public void CharactersSlotsAFormAndAnAttackSpendsPointsAndUsesAndDropsItems()
	{
		Player player = Game();
		PlayerManager players = PlayerManager.Get();
		players.transformations[1].available = true;
		// One point of each kind, so a single purchase brings each count to zero.
		players.statPoints = 1;
		players.skillPoints = 1;
		ContentManager.Get().LootItem("Half health potion");
		ContentManager.Get().LootItem("Key");
		Pause();

		// The wolf: into the third slot; its branch can't start before its root is owned.
		Play.Click("Thumbnails/Creatures/_Highlight/Wolf");
		Play.Click("character", 3);
		// transformation3 now holds form index 1, the wolf.
		Assert.Equal(1, players.transformation3);
		Play.Click("Thumbnails/Spells/_Quick/Might");
		Assert.False(players.transformations[1].skillTree.branch1[0].enabled);
		Assert.Equal(1, players.skillPoints);

		// Dysan: buys Shield, picks it in the tree and puts it into the first attack slot.
		Play.Click("Thumbnails/Creatures/_Highlight/Dysan");
		Play.Click("Thumbnails/Spells/_Quick/Shield");
		// Buying Shield spends the only skill point and makes Dysan's attackSpecial[1] available.
		Assert.Equal(0, players.skillPoints);
		Assert.True(players.transformations[0].attackSpecial[1].available);
		Play.Click("Thumbnails/Spells/_Active/Shield", 2);
		Play.Click("Thumbnails/Spells/_Active/Fireball");
		// The choice reaches both the form's attack1 and the live stats, so the slot applies at
		// once.
		Assert.Equal(1, players.transformations[0].attack1);
		Assert.Equal(1, PlayerManager.GetStats().attack1);

		// Places the mouse on the attack stat row so its iconAttackOn control can be clicked.
		Hover(10, 57, 5, 8);
		Play.Click("iconAttackOn");
		// The single stat point goes into attack, which reads 4 afterwards.
		Assert.Equal(4, players.playerStatistics.attack);
		Assert.Equal(0, players.statPoints);

		Play.Click("Thumbnails/Items/Key");
		EngineHost.Frame();
		// The key offers no Use entry in its menu.
		Assert.DoesNotContain("menu-Use", Play.Drawn);
		Play.Click("Thumbnails/Items/Half health potion");
		// Lowers health to 10 first so that healing past 30 shows the potion took effect.
		player.statistics.health.x = 10f;
		Play.Click("menu-Use");
		Play.Click("iconClose");
		EngineHost.Wait(2f);
		Assert.True(player.statistics.health.x > 30f);
		// The potion was consumed, leaving only the key.
		Assert.Single(players.inventory);
		ContentManager.Get().LootItem("Half health potion");
		Pause();
		Play.Click("Thumbnails/Items/Half health potion");
		Play.Click("menu-Drop");
		// Dropping removes the second potion; the key stays.
		Assert.Equal("Key", Assert.Single(players.inventory).identifier);
		Play.NoErrors();
	}

	[Fact]
	public void AFormWithOneAttackAndAPassiveFormShowWithTheirTooltips()
	{
		Game();
		PlayerManager players = PlayerManager.Get();
		// Wolf and bear become available; passive form 0 is the rabbit clicked further down.
		players.transformations[1].available = players.transformations[2].available = true;
		players.transformationsPassive[0].available = true;
		players.transformationsPassive[0].skillTree.branch3[0].enabled = true;
		Pause();
		Play.Click("Thumbnails/Creatures/_Highlight/Wolf");
		// The attack slots sit screenOffset right of and below their rects, as DisplayCharacters places them.
		float o = (1920f - Screen.width) / 625f;
		Hover(46.72f + o, 75.25f + o, 3.75f, 7);
		EngineHost.Frame();
		Assert.Contains("[Thumbnails/Spells/_Active/Bite]", Play.Drawn);
		// Hovering the wolf's second slot asserts nothing; only the closing NoErrors check covers
		// it.
		Hover(55.8f + o, 75.25f + o, 3.75f, 7);
		EngineHost.Frame();
		// The bear has no attacks at all.
		Play.Click("Thumbnails/Creatures/_Highlight/Bear");
		Hover(37.3f + o, 75.25f + o, 3.75f, 7);
		EngineHost.Frame();
		Play.NoErrors();
		Play.Click("Thumbnails/Creatures/_Highlight/Rabbit");
		// The passive tooltip rect is used without the screen offset.
		Hover(36.25f, 36.9f, 3.5f, 6f);
		EngineHost.Frame();
		// Enabling branch3[0] above is what the test expects to produce the 'Focus 3' text.
		Assert.Contains("'Focus 3' style=RegularText", Play.Drawn);
		Play.NoErrors();
	}

	[Fact]
	public void CurseAndShockwaveGoFromTheTreeIntoAttackSlotsAndStrike()
	{
		Player player = Game();
		// Spawns a wolf three units in front of the player to act as a target.
		NPC wolf = (NPC)((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Creatures/Wolf"), player.transform.position + player.transform.forward * 3f, Quaternion.identity)).GetComponent(typeof(NPC));
		// Keeps the wolf from attacking the player while the attacks are set up.
		wolf.statistics.attackOnSight = false;
		Pause();
		// Curse (the third branch) into the first slot, Shockwave (the second) into the empty second one.
		Play.Click("Thumbnails/Spells/_Active/Curse");
		Play.Click("Thumbnails/Spells/_Active/Fireball");
		Play.Click("Thumbnails/Spells/_Active/Shockwave", 2);
		Play.Click("character", 4);
		Play.Click("iconClose");
		// Slot 1 holds 3 (Curse) and slot 2 holds 2 (Shockwave).
		Assert.Equal(new[] { 3, 2 }, new[] { player.statistics.attack1, player.statistics.attack2 });
		EngineHost.Frames(3);
		// Shockwave strikes first and leaves the wolf at 30 health; Curse then stops it from
		// fighting.
		EngineHost.PressKey(OptionManager.Get().keyAttack2);
		EngineHost.Wait(2f);
		Assert.Equal(30f, wolf.statistics.health.x);
		EngineHost.PressKey(OptionManager.Get().keyAttack1);
		EngineHost.Wait(1.5f);
		Assert.False(wolf.statistics.canFight);
		Play.NoErrors();
	}

	[Fact]
	public void QuestsListActiveOnesWithTheirObjectivesAndTrackAndStop()
	{
		Game();
		QuestManager quests = QuestManager.Get();
		quests.TryLaunch("quest-Gate");
		quests.TryLaunch("quest-Herbs");
		// Looting the key completes the gate quest's CollectItem objective at 1/1.
		ContentManager.Get().LootItem("Key");
		Pause();
		Play.Click("iconQuests");
		EngineHost.Frame();
		string drawn = Play.Drawn;
		// Each section header is drawn before the quests listed under it.
		Assert.True(drawn.IndexOf("'quest-Primary'") < drawn.IndexOf("'quest-Gate'"));
		Assert.True(drawn.IndexOf("'quest-Secondary'") < drawn.IndexOf("'quest-Herbs'"));
		Play.Click("quest-Gate");
		EngineHost.Frame();
		Assert.Contains("'quest-Gate-description'", Play.Drawn);
		Assert.Contains("'CollectItem Key ( 1/1 )'", Play.Drawn);
		Assert.Contains("'KillCreature Wolf ( 0/3 )'", Play.Drawn);
		Play.Click("menu-TrackQuest");
		// Tracking sets questTracker to 0; stopping resets it to -1.
		Assert.Equal(0, quests.questTracker);
		Play.Click("menu-StopTrackQuest");
		Assert.Equal(-1, quests.questTracker);
		Play.NoErrors();
	}

	[Fact]
	public void OptionsChangeSoundDetailEffectsAndKeysAndDefaultRestores()
	{
		Game();
		OptionManager options = OptionManager.Get();
		BloomAndFlares bloom = (BloomAndFlares)Camera.main.GetComponent(typeof(BloomAndFlares));
		AntialiasingAsPostEffect antialias = (AntialiasingAsPostEffect)Camera.main.GetComponent(typeof(AntialiasingAsPostEffect));
		Pause();
		Play.Click("iconOptions");
		Play.Click("splash-language : English");
		// The ">" control steps the language from English to Francais.
		Play.Click(">");
		Assert.Equal(GameSpecific.GameLanguage.Francais, options.language);
		// A slider value of 40 later appears as a listener volume of 0.4.
		EngineHost.Slide(40f);
		EngineHost.Frame();
		Assert.Equal(40f, options.volume);
		Play.Click("splash-levelOfDetail : Good");
		// "+" raises the detail level from Good to Beautiful.
		Play.Click("+");
		// Both effects start on, so these clicks turn them off.
		Play.Click("splash-bloomAndFlares");
		Play.Click("splash-antialiasing");
		Play.Click("key-Map");
		// Space is not taken as a binding and Map stays on M; N is accepted.
		EngineHost.PressKey(KeyCode.Space);
		EngineHost.Frame();
		Assert.Equal(KeyCode.M, options.keyMap);
		Play.Click("key-Map");
		EngineHost.PressKey(KeyCode.N);
		EngineHost.Frame();
		Assert.Equal(KeyCode.N, options.keyMap);
		Play.Click("iconClose");
		// The new sound, quality and effect settings are checked only after closing.
		EngineHost.Wait(3f);
		Assert.Equal(0.4f, AudioListener.volume, 3);
		Assert.Equal(QualityLevel.Beautiful, QualitySettings.currentLevel);
		Assert.False(bloom.enabled);
		Assert.False(antialias.enabled);

		Pause();
		Play.Click("splash-mute");
		// The second Default control resets the keys but leaves mute on, so the volume reads 0
		// after closing. The first Default resets mute and bloom.
		Play.Click("Default", 2);
		Assert.Equal(KeyCode.M, options.keyMap);
		Play.Click("iconClose");
		EngineHost.Frame();
		Assert.Equal(0f, AudioListener.volume);
		Pause();
		Play.Click("Default");
		Assert.True(options.bloomAndFlares);
		Assert.False(options.mute);
		Play.NoErrors();
	}

	[Fact]
	public void AHintButtonShowsItsPicture()
	{
		Game();
		Pause();
		Play.Click("iconHints");
		EngineHost.Frame();
		// Hint #3 is not listed at the start of a game.
		Assert.DoesNotContain("Hint #3", Play.Drawn);
		Play.Click("Hint #2");
		EngineHost.Frame();
		Assert.Contains("[hint-Map]", Play.Drawn);
		Play.NoErrors();
	}

	[Fact]
	public void BackToMenuAsksAndReturnsToTheMenuWithAFreshSystem()
	{
		Game();
		// Keeps the current system object so the test can check it is replaced.
		GameObject system = GameObject.Find("$GameSystem");
		Pause();
		Play.Click("iconBackMenu");
		Assert.Contains("system-backMenu", Play.Drawn);
		Play.Click("iconCancel");
		EngineHost.Frame();
		Assert.DoesNotContain("system-backMenu", Play.Drawn);
		Play.Click("iconBackMenu");
		Play.Click("iconConfirm");
		EngineHost.Frames(3);
		Assert.Equal("2_Menu", Application.loadedLevelName);
		// The old system counts as destroyed in Unity's bool check, and a new one exists in the
		// menu scene.
		Assert.False(system);
		Assert.True(GameObject.Find("$GameSystem"));
		Assert.False(GameManager.paused);
		Play.NoErrors();
	}

	[Fact]
	public void MapOfLevel12RevealedOpensPlacesAndRemovesMarkersAndCloses()
	{
		Player player = Game();
		// A scene door of level 11 leads to level 12.
		GameObject door = new GameObject("Door");
		door.transform.position = new Vector3(30f, 0f, 0f);
		((BoxCollider)door.AddComponent(typeof(BoxCollider))).isTrigger = true;
		((SceneLoad)door.AddComponent(typeof(SceneLoad))).scene = 12;
		EngineHost.Wait(2.1f);
		player.transform.position = door.transform.position;
		EngineHost.Wait(4f);
		// Standing in the trigger loads scene 12.
		Assert.Equal(12, Application.loadedLevel);
		EngineHost.PressKey(KeyCode.M);
		EngineHost.Frames(2);
		// M does nothing while the area map is unrevealed.
		Assert.False(GameManager.map);
		MapReveal reveal = (MapReveal)new GameObject("Reveal").AddComponent(typeof(MapReveal));
		reveal.location = 12;
		reveal.Reveal();
		EngineHost.Frame();
		Assert.Contains("'Discovered: area-12'", Play.Drawn);

		EngineHost.PressKey(KeyCode.M);
		EngineHost.Frames(2);
		Assert.True(GameManager.map);
		Assert.Contains("[Thumbnails/Maps/area-12]", Play.Drawn);
		EngineHost.SetMousePosition(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
		// A click at the centre of the open map places one marker.
		EngineHost.PressMouse(0);
		EngineHost.Frames(2);
		GameSpecific.AreaMap map = ContentManager.Get().GetAreaMap();
		Assert.Single(map.markers);
		// Clicking the marker, away from its point, removes it and places none.
		EngineHost.SetMousePosition(new Vector3(Screen.width * 0.52f, Screen.height * 0.47f, 0f));
		EngineHost.PressMouse(0);
		EngineHost.Frame();
		Play.Click("mapIcon0");
		Assert.Empty(map.markers);
		EngineHost.PressKey(KeyCode.M);
		EngineHost.Frames(2);
		Assert.False(GameManager.map);

		Pause();
		// The pause menu's map icon unpauses and opens the map in one step.
		Play.Click("mapIcon");
		Assert.False(GameManager.paused);
		Assert.True(GameManager.map);
		Play.NoErrors();
	}

	static bool Locked(Player player, string identifier)
	{
		// True when any lockdown on the player carries the identifier.
		return Array.Exists(player.statistics.lockdowns, l => l.identifier == identifier);
	}

	static GameEvent Event(string id, params EventSpecific.EventAction[] actions)
	{
		// Each event lives on its own new GameObject and is set to run once.
		GameEvent e = (GameEvent)new GameObject("Event " + id).AddComponent(typeof(GameEvent));
		e.data.identifier = id;
		e.data.executionRemaining = 1;
		e.actions = actions;
		return e;
	}

	static EventSpecific.EventAction Act(T type, Action<EventSpecific.EventActionData> fill)
	{
		EventSpecific.EventAction action = new EventSpecific.EventAction();
		action.action = type;
		// fill writes straight into the action's data arrays, so callers set Strings, ints and
		// booleans inline.
		fill(action.data);
		return action;
	}

	[Fact]
	public void DialogHintAndQuestPopUpsLockThePlayerAndFireTheirEvents()
	{
		Player player = Game();
		// Starting each memory at 0 lets the asserts tell which events fired.
		foreach (string id in new[] { "talked", "yes", "no", "quest-Herbs-accepted" })
			ContentManager.Get().RegisterMemory(id, 0);
		foreach (string id in new[] { "talked", "yes", "no", "quest-Herbs-accepted" })
			Event(id, Act(T.SetMemory, d => { d.Strings[0] = id; d.ints[0] = 1; }));
		// The dialog runs the "talked" event when it is dismissed.
		Event("talk", Act(T.Dialog, d => { d.Strings[0] = "dialog-Welcome"; d.Strings[1] = "talked"; d.booleans[0] = true; }));
		// The hint holds the events for confirm and cancel, in that order.
		Event("hint", Act(T.ShowHint, d => { d.Strings[0] = "yes"; d.Strings[1] = "no"; d.Strings[2] = "hint-Door"; d.booleans[0] = true; }));

		EventManager.Get().HandleEvent("talk");
		EngineHost.Frame();
		Assert.Contains("'dialog-Welcome'", Play.Drawn);
		Assert.True(Locked(player, "Dialog"));
		// A mouse click dismisses the dialog and lifts its lock.
		EngineHost.PressMouse(0);
		EngineHost.Frames(2);
		Assert.False(Locked(player, "Dialog"));
		Assert.Equal(1, ContentManager.Get().GetMemory("talked"));

		EventManager.Get().HandleEvent("hint");
		EngineHost.Frames(2);
		Assert.Contains("[hint-Door]", Play.Drawn);
		Assert.True(Locked(player, "Events"));
		Play.Click("iconCancel");
		EngineHost.Frame();
		Assert.False(Locked(player, "Events"));
		// Cancel fires only the "no" event.
		Assert.Equal(1, ContentManager.Get().GetMemory("no"));
		Assert.Equal(0, ContentManager.Get().GetMemory("yes"));

		Quest quest = QuestManager.Get().GetQuest("quest-Herbs");
		QuestManager.Get().TryLaunch("quest-Herbs", "Will you look?");
		EngineHost.Frame();
		Assert.Contains("'Will you look?'", Play.Drawn);
		Assert.True(Locked(player, "Quest"));
		// Confirming lifts the Quest lock and, after a frame, the quest-Herbs-accepted event has
		// set its memory.
		Play.Click("iconConfirm");
		Assert.False(Locked(player, "Quest"));
		EngineHost.Frame();
		Assert.Equal(1, ContentManager.Get().GetMemory("quest-Herbs-accepted"));
		Assert.Equal(GameSpecific.QuestStatus.Active, quest.questState);

		// Fills the first objective so TryCompletion can finish the quest.
		quest.objectives[0].valueCurrent = 1;
		QuestManager.Get().TryCompletion("quest-Herbs");
		EngineHost.Frame();
		Assert.Equal(GameSpecific.QuestStatus.Finished, quest.questState);
		Assert.Contains("'quest-Herbs' style=RegularText", Play.Drawn);
		Assert.Contains("'quest-Herbs-done' style=RegularText", Play.Drawn);
		Play.Click("iconConfirm");
		EngineHost.Frame();
		// Confirming closes the completion pop-up.
		Assert.DoesNotContain("'quest-Herbs' style=RegularText", Play.Drawn);
		Play.NoErrors();
	}
}
