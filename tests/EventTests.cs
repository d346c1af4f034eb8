/*
 * Builds GameEvent objects in code with Act and Event, fires them through EventManager.HandleEvent
 * or through placed triggers the player is moved into, and checks what their actions did to
 * objects, memories, quests, inventory and the screen. Game boots and starts a new game so that a
 * player exists. Mark registers an event that sets its own memory to 1, and Ran reads that memory
 * back, which is how the tests see that a trigger, starter or launcher fired. Move sets a position
 * and then runs one frame so that trigger contacts are evaluated.
 */
using System;
using UnityEngine;
using Xunit;
using T = EventSpecific.EventActionType;

// Events, quests and world objects: GameEvents fired through the EventManager of the system object,
// with the objects a scene would hold placed by each test.
public class EventTests
{
	/// <summary>
	/// Makes an action of the given type and lets the caller fill its data slots; parameter stays
	/// none except in the Function tests.
	/// </summary>
	static EventSpecific.EventAction Act(T type, Action<EventSpecific.EventActionData> fill, EventSpecific.EventFunctionParameter parameter = EventSpecific.EventFunctionParameter.none)
	{
		EventSpecific.EventAction action = new EventSpecific.EventAction();
		action.action = type;
		action.parameter = parameter;
		fill(action.data);
		return action;
	}

	/// <summary>
	/// runs is stored as executionRemaining; the tests pass 1 for an event meant to run once and -1
	/// for the marker events.
	/// </summary>
	static GameEvent Event(string id, int runs, params EventSpecific.EventAction[] actions)
	{
		GameEvent e = (GameEvent)new GameObject("Event " + id).AddComponent(typeof(GameEvent));
		e.data.identifier = id;
		e.data.executionRemaining = runs;
		e.actions = actions;
		return e;
	}

	// A new game, up to the player standing in level 11.
	static Player Game()
	{
		Play.Boot();
		// The static player references outlive a test, so they are cleared before the new game
		// starts.
		PlayerManager.m_pPlayerObj = null;
		PlayerManager.player = null;
		GameObject player = GameHost.StartNewGame("events");
		Assert.NotNull(player);
		return (Player)player.GetComponent(typeof(Player));
	}

	// An event that sets its own memory to 1, to see that it ran.
	static void Mark(string id)
	{
		// The memory is registered at 0 first, so Ran reads 0 until the event has run.
		ContentManager.Get().RegisterMemory(id, 0);
		Event(id, -1, Act(T.SetMemory, d => { d.Strings[0] = id; d.ints[0] = 1; }));
	}

	static bool Ran(string id) { return ContentManager.Get().GetMemory(id) == 1; }

	static GameObject Creature(string model, Vector3 at)
	{
		GameObject npc = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Creatures/" + model), at, Quaternion.identity);
		return npc;
	}

	static void Move(Component c, Vector3 to)
	{
		c.transform.position = to;
		EngineHost.Frame();
	}

	/// <summary>
	/// The collider is a trigger, so the component under test gets enter and exit contacts from
	/// whatever is moved into its box.
	/// </summary>
	static T Place<T>(string name, Vector3 at) where T : Component
	{
		GameObject obj = new GameObject(name);
		obj.transform.position = at;
		((BoxCollider)obj.AddComponent(typeof(BoxCollider))).isTrigger = true;
		return (T)obj.AddComponent(typeof(T));
	}

	// Records what the Function action sends, for each parameter kind.
	public class Receiver : MonoBehaviour
	{
		/// <summary>
		/// Starts as a string so that the parameterless Take, which sets null, can be told apart
		/// from no call at all.
		/// </summary>
		public object got = "nothing";
		public void Take() { got = null; }
		public void Take(int v) { got = v; }
		public void Take(float v) { got = v; }
		public void Take(string v) { got = v; }
		public void Take(bool v) { got = v; }
		public void Take(GameObject v) { got = v; }
		public void Take(Quaternion v) { got = v; }
		public void Take(Vector3 v) { got = v; }
	}

	[Fact]
	public void FunctionSendsEachParameterKindToTheResolvedTarget()
	{
		Player player = Game();
		Receiver receiver = (Receiver)new GameObject("Receiver").AddComponent(typeof(Receiver));
		// The test expects the message to reach the object named Receiver through the first slot,
		// and the GameObject_ case to pass the player named by the second slot.
		GameObject byName = new GameObject("%f%Receiver"), playerMark = new GameObject("%Player");
		Action<EventSpecific.EventFunctionParameter, Action<EventSpecific.EventActionData>, object> check = (kind, fill, expected) =>
		{
			// Each check makes a fresh single-run event named call, fires it and runs a frame; the
			// Take overload that matches the sent value records it.
			Event("call", 1, Act(T.Function, d => { d.GameObjects[0] = byName; d.GameObjects[1] = playerMark; d.Strings[0] = "Take"; fill(d); }, kind));
			EventManager.Get().HandleEvent("call");
			EngineHost.Frame();
			Assert.Equal(expected, receiver.got);
		};
		// none expects null because only the parameterless Take sets got to null.
		check(EventSpecific.EventFunctionParameter.none, d => { }, null);
		check(EventSpecific.EventFunctionParameter.int_, d => d.ints[0] = 4, 4);
		check(EventSpecific.EventFunctionParameter.float_, d => d.floats[0] = 1.5f, 1.5f);
		check(EventSpecific.EventFunctionParameter.String_, d => d.Strings[1] = "open", "open");
		check(EventSpecific.EventFunctionParameter.boolean_, d => d.booleans[0] = true, true);
		check(EventSpecific.EventFunctionParameter.GameObject_, d => { }, player.gameObject);
		// The Vector4 slot carries the quaternion components in x, y, z, w order.
		check(EventSpecific.EventFunctionParameter.Quaternion_, d => d.Vector4s[0] = new Vector4(0, 1, 0, 0), new Quaternion(0, 1, 0, 0));
		check(EventSpecific.EventFunctionParameter.Vector3_, d => d.Vector3s[0] = Vector3.up, Vector3.up);

		// With no target the message goes to the managers' object: EventFunctions locks the player.
		Event("lock", 1, Act(T.Function, d => { d.GameObjects = new GameObject[0]; d.Strings[0] = "LockPlayer"; }));
		EventManager.Get().HandleEvent("lock");
		EngineHost.Frame();
		// One lockdown entry shows that LockPlayer ran on the managers' object.
		Assert.Single(player.statistics.lockdowns);
		Play.NoErrors();
	}

	[Fact]
	public void ConditionThreadComponentsAnimationTeleportAndLookAtActOnTheirObjects()
	{
		Player player = Game();
		// CarreRouge is 1, so ConditionThread takes the third string, one; zero would set the
		// memory to 7, and the memory staying 1 shows it did not run.
		ContentManager.Get().SetMemory("CarreRouge", 1);
		GameObject statue = new GameObject("Statue"), playerMark = new GameObject("%Player");
		Animation animation = (Animation)statue.AddComponent(typeof(Animation));
		animation.AddClip(new AnimationClip("wave", 1f), "wave");
		RandomRotation rotation = (RandomRotation)statue.AddComponent(typeof(RandomRotation));
		Event("pick", 1, Act(T.ConditionThread, d => { d.Strings[0] = "CarreRouge"; d.Strings[1] = "zero"; d.Strings[2] = "one"; }));
		Event("one", 1,
			Act(T.DisableComponent, d => { d.GameObjects[0] = statue; d.Strings[0] = "RandomRotation"; }),
			Act(T.Animate, d => { d.GameObjects[0] = statue; d.Strings[0] = "wave"; }),
			Act(T.Teleport, d => { d.GameObjects[0] = playerMark; d.Vector3s[0] = new Vector3(5, 0, 0); d.booleans[0] = true; d.Vector4s[0] = new Vector4(0, 1, 0, 0); }),
			Act(T.LookAt, d => { d.GameObjects[0] = statue; d.GameObjects[1] = playerMark; d.booleans[0] = true; }));
		Event("zero", 1, Act(T.SetMemory, d => { d.Strings[0] = "CarreRouge"; d.ints[0] = 7; }));

		EventManager.Get().HandleEvent("pick");
		EngineHost.Frame();
		Assert.Equal(1, ContentManager.Get().GetMemory("CarreRouge"));
		Assert.False(rotation.enabled);
		Assert.True(animation.IsPlaying("wave"));
		Assert.Equal(new Vector3(5, 0, 0), player.transform.position);
		// Teleport with booleans[0] set also applies the rotation from Vector4s[0]; LookAt then
		// turns the statue at the origin toward the player at (5, 0, 0), so its forward is the
		// right axis.
		Assert.True(new Quaternion(0, 1, 0, 0) == player.transform.rotation);
		Assert.True(Vector3.Distance(Vector3.right, statue.transform.forward) < 0.001f);

		Event("again", 1, Act(T.EnableComponent, d => { d.GameObjects[0] = statue; d.Strings[0] = "RandomRotation"; }));
		EventManager.Get().HandleEvent("again");
		EngineHost.Frame();
		Assert.True(rotation.enabled);
		Play.NoErrors();
	}

	[Fact]
	public void DialogHintAndShowGuiActionsReachTheScreen()
	{
		Game();
		Event("talk", 1, Act(T.Dialog, d => { d.Strings[0] = "dialog-Welcome"; d.Strings[1] = "talked"; }));
		Event("talked", 1, Act(T.ShowHint, d => { d.Strings[0] = "hinted"; d.Strings[2] = "hint-Map"; d.booleans[0] = true; }));
		Event("hinted", 1, Act(T.ShowGUI, d => d.booleans[0] = false));

		EventManager.Get().HandleEvent("talk");
		EngineHost.Frames(2);
		Assert.Contains("'dialog-Welcome'", Play.Drawn);
		EngineHost.PressMouse(0);
		EngineHost.Frames(2);
		Assert.DoesNotContain("'dialog-Welcome'", Play.Drawn);
		Assert.Contains("[hint-Map]", Play.Drawn);
		Assert.Single(PlayerManager.GetScript().statistics.lockdowns);
		Play.Click("iconConfirm");
		EngineHost.Frames(2);
		Assert.Empty(PlayerManager.GetScript().statistics.lockdowns);
		Assert.Empty(EngineHost.Drawn);
		Play.NoErrors();
	}

	[Fact]
	public void HandleEventRunsTheObjectActionsOfTheMatchingEventsWhileRunsAreLeft()
	{
		// Only a boot: object actions need no player.
		Play.Boot();
		ContentManager.Get().RegisterMemory("gate", 0);
		GameObject gate = new GameObject("Gate"), rubble = new GameObject("Rubble");
		GameObject prefab = EngineHost.NewPrefab("Statue");
		Event("open-English", 1,
			Act(T.Disable, d => d.GameObjects = new[] { gate }),
			Act(T.Wait, d => d.floats[0] = 1f),
			Act(T.Enable, d => d.GameObjects = new[] { gate }),
			Act(T.SetMemory, d => { d.Strings[0] = "gate"; d.ints[0] = 2; }),
			Act(T.Thread, d => d.Strings[0] = "after"));
		Event("after", -1,
			Act(T.Instantiate, d => { d.GameObjects = new[] { prefab, prefab }; d.Vector3s[0] = new Vector3(1, 2, 3); d.Vector3s[1] = new Vector3(4, 5, 6); }),
			Act(T.Destroy, d => d.GameObjects = new[] { rubble }));

		// %LANGUAGE% in the fired name is expected to become the language, English here, so this
		// reaches the event open-English.
		EventManager.Get().HandleEvent("open-%LANGUAGE%");
		EngineHost.Frame();
		Assert.False(gate.activeSelf);
		// The Wait action holds the later actions for 1 s: the gate is still off after the first
		// frame and on again after 1.1 s, by which time the memory, the thread to after, both
		// instances and the removal of the rubble have happened.
		EngineHost.Wait(1.1f);
		Assert.True(gate.activeSelf);
		Assert.Equal(2, ContentManager.Get().GetMemory("gate"));
		Assert.False(rubble);
		// The same prefab is made twice, the i-th object placed at Vector3s[i].
		Assert.Equal(new[] { new Vector3(1, 2, 3), new Vector3(4, 5, 6) }, Array.ConvertAll(Array.FindAll(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "Statue"), t => t.position));

		// The single run is used up, so firing again runs no Disable and the gate stays active
		// after the frame.
		EventManager.Get().HandleEvent("open-English");
		EngineHost.Frame();
		Assert.True(gate.activeSelf);
		Play.NoErrors();
	}

	[Fact]
	public void LoadSceneWithAndWithoutSaveAndSaveGame()
	{
		Player player = Game();
		LevelManager levels = LevelManager.Get();
		int counter = levels.saveCounter;
		// With booleans[0] false the save still happens and saveCounter rises by one.
		Event("save", 1, Act(T.SaveGame, d => d.booleans[0] = false));
		EventManager.Get().HandleEvent("save");
		EngineHost.Frame();
		Assert.Equal(counter + 1, levels.saveCounter);

		// Strings[0] names the scene; with booleans[0] true the player is expected at Vector3s[0]
		// after the load, which is given 4 s of simulated time.
		Event("travel", 1, Act(T.LoadScene, d => { d.Strings[0] = "12"; d.booleans[0] = true; d.Vector3s[0] = new Vector3(4, 0, 6); }));
		EventManager.Get().HandleEvent("travel");
		EngineHost.Wait(4f);
		Assert.Equal("12", Application.loadedLevelName);
		Assert.Equal(new Vector3(4, 0, 6), PlayerManager.GetObj().transform.position);

		Event("back", 1, Act(T.LoadScene, d => d.Strings[0] = "11"));
		EventManager.Get().HandleEvent("back");
		EngineHost.Frames(3);
		Assert.Equal("11", Application.loadedLevelName);
		Play.NoErrors();
	}

	[Fact]
	public void EventFunctionsLockAndUnlockThePlayerCameraAndCreatures()
	{
		Player player = Game();
		EventFunctions functions = (EventFunctions)EventManager.Get().GetComponent(typeof(EventFunctions));
		SandBoxCamera camera = (SandBoxCamera)Camera.main.GetComponent(typeof(SandBoxCamera));
		// One frame runs after the creature is made so that it has started before the locks are
		// applied.
		NPC npc = (NPC)Creature("Dhaila", new Vector3(30, 0, 0)).GetComponent(typeof(NPC));
		EngineHost.Frame();
		functions.LockPlayer();
		functions.LockCreatures();
		Assert.Single(player.statistics.lockdowns);
		Assert.Single(npc.statistics.lockdowns);
		functions.UnlockPlayer();
		functions.UnlockCreatures();
		Assert.Empty(player.statistics.lockdowns);
		Assert.Empty(npc.statistics.lockdowns);

		functions.LockCamera();
		Assert.True(camera.m_bLocked);
		functions.UnlockCamera();
		Assert.False(camera.m_bLocked);
		// StopCinematic is expected to put the camera back where it was when StartCinematic ran,
		// undoing the move to (50, 50, 50).
		Vector3 shot = camera.transform.position;
		functions.StartCinematic();
		Assert.True(camera.m_bLocked);
		camera.transform.position = new Vector3(50, 50, 50);
		functions.StopCinematic();
		Assert.Equal(shot, camera.transform.position);

		// SetInvincible(false) must restore the family held before, not some fixed one.
		GameSpecific.CreatureFamily family = player.statistics.family;
		functions.SetInvincible(true);
		Assert.Equal(GameSpecific.CreatureFamily.Invincible, player.statistics.family);
		functions.SetInvincible(false);
		Assert.Equal(family, player.statistics.family);

		ContentManager.Get().LootItem("Key");
		functions.DropItem("Key");
		// Dropping the only Key leaves the inventory empty.
		Assert.Empty(PlayerManager.Get().inventory);
		functions.LoadScene("12");
		EngineHost.Frame();
		Assert.Equal("12", Application.loadedLevelName);
		Play.NoErrors();
	}

	[Fact]
	public void TriggersFireTheirEventsForTheRightCollidersAfterTheirDelays()
	{
		Player player = Game();
		foreach (string id in new[] { "byTag", "byModel", "enter", "exit", "left" })
			Mark(id);
		EventTrigger byTag = Place<EventTrigger>("TagTrigger", new Vector3(20, 0, 0));
		byTag.colliderTags = new[] { "Player" };
		byTag.eventIdentifier = "byTag";
		EventTrigger byModel = Place<EventTrigger>("ModelTrigger", new Vector3(-20, 0, 0));
		byModel.colliderModels = new[] { "Dhaila" };
		byModel.eventIdentifier = "byModel";
		// byModel has no initialization delay, so it fires on the frame the creature enters; byTag
		// keeps its default delay and has fired only after 3 s more.
		byModel.initializationDelay = 0f;
		EnterExitEvents area = Place<EnterExitEvents>("Area", new Vector3(0, 0, 20));
		area.eventIdentifierEnter = "enter";
		area.eventIdentifierExit = "exit";
		ExitEvents exit = Place<ExitEvents>("Exit", new Vector3(0, 0, 20));
		exit.eventIdentifierExit = "left";
		GameObject npc = Creature("Dhaila", new Vector3(-30, 0, 0));
		EngineHost.Frame();

		Move(player, new Vector3(20, 0, 0));
		Move(npc.transform, new Vector3(-20, 0, 0));
		Assert.False(Ran("byTag"));
		Assert.True(Ran("byModel"));
		EngineHost.Wait(3f);
		Assert.True(Ran("byTag"));

		Move(player, new Vector3(0, 0, 20));
		Assert.True(Ran("enter"));
		// The player leaves the area at z 30; neither exit event has fired by 0.2 s, both have by
		// 0.3 s, so each component waits briefly after the exit.
		Move(player, new Vector3(0, 0, 30));
		EngineHost.Wait(0.2f);
		Assert.False(Ran("exit"));
		Assert.False(Ran("left"));
		EngineHost.Wait(0.1f);
		Assert.True(Ran("exit"));
		Assert.True(Ran("left"));
		Play.NoErrors();
	}

	[Fact]
	public void AVolleyOfSpellsFromInstantiateActionsFliesItsFullLife()
	{
		Game();
		EventTrigger trigger = Place<EventTrigger>("VolleyTrigger", Vector3.zero);
		trigger.transform.localScale = Vector3.one * 10f;
		trigger.colliderTags = new[] { "Player" };
		trigger.eventIdentifier = "volley";
		EventSpecific.EventAction[] volley = new EventSpecific.EventAction[3];
		for (int i = 0; i < 3; i++)
		{
			// x is -3, 0 and 3 for the three spells, all at y 1 and z 10; at is declared inside
			// the loop so that each lambda keeps its own value.
			Vector3 at = new Vector3(3 * i - 3, 1, 10);
			volley[i] = Act(T.Instantiate, d => { d.GameObjects = new[] { (GameObject)Resources.Load("Spells/Fireball") }; d.Vector3s[0] = at; });
		}
		Event("volley", 1, volley);
		// The player walks into the trigger; the spells are made at EventManager's place, where the trigger stands.
		EngineHost.SetAxis("Vertical", 1f);
		EngineHost.Wait(0.5f);
		EngineHost.SetAxis("Vertical", 0f);
		// Six seconds in all; exactly three projectiles must exist and each be past z 60.
		EngineHost.Wait(5.5f);
		UnityEngine.Object[] spells = UnityEngine.Object.FindObjectsOfType(typeof(Projectile));
		Assert.Equal(3, spells.Length);
		foreach (Projectile spell in spells)
			Assert.True(spell.transform.position.z > 60f);
		Play.NoErrors();
	}

	[Fact]
	public void StartersLaunchersAndTheTargetDummyFireTheirEvents()
	{
		Game();
		foreach (string id in new[] { "start", "start2-English", "launch", "launch2", "menu", "hurt", "dead" })
			Mark(id);
		// All the components share one host, so SendMessage on it reaches the launcher and the
		// dummy's self-destruct removes the whole host.
		GameObject host = new GameObject("Starters");
		((EventStarter)host.AddComponent(typeof(EventStarter))).events = new[] { "start" };
		((EventStarterLanguage)host.AddComponent(typeof(EventStarterLanguage))).events = new[] { "start2" };
		EventLauncher launcher = (EventLauncher)host.AddComponent(typeof(EventLauncher));
		launcher.eventIdentifier2 = "launch";
		launcher.eventIdentifiers = new[] { "launch2" };
		TargetDummy dummy = (TargetDummy)host.AddComponent(typeof(TargetDummy));
		dummy.health = new Vector2(5, 5);
		dummy.hurtEvent = "hurt";
		dummy.deathEvent = "dead";
		dummy.selfDestruct = true;
		EngineHost.Frame();
		Assert.True(Ran("start"));
		// EventStarterLanguage is expected to append the language to its event names, so start2
		// fires start2-English.
		Assert.True(Ran("start2-English"));
		host.SendMessage("LaunchEvent2");
		host.SendMessage("LaunchAllEvents");
		Assert.True(Ran("launch"));
		Assert.True(Ran("launch2"));
		// The menu event is made empty, given its action afterwards and run directly with
		// HandleThisEvent instead of through EventManager.
		GameEvent menu = Event("menu", 1);
		menu.actions = new[] { Act(T.SetMemory, d => { d.Strings[0] = "menu"; d.ints[0] = 1; }) };
		menu.HandleThisEvent();
		Assert.True(Ran("menu"));

		// health holds (current, maximum) = (5, 5): losing 2 leaves 3, which fires hurt but not
		// dead.
		dummy.LoseHealth(2);
		Assert.True(Ran("hurt"));
		Assert.False(Ran("dead"));
		dummy.StartCoroutine(dummy.LoseHealthOverTime(new Vector3(1, 0.5f, 2f)));
		EngineHost.Wait(1.6f);
		// After 1.6 s health must be at 0 and dead fired; 2.1 s more let selfDestruct remove the
		// host.
		Assert.Equal(0f, dummy.health.x);
		Assert.True(Ran("dead"));
		EngineHost.Wait(2.1f);
		Assert.False(host);
		Play.NoErrors();
	}

	[Fact]
	public void ConditionActiversSetTheirObjectsByMemoryQuestAndInventory()
	{
		Player player = Game();
		// Memory 1, a finished quest and two Keys against a minimum of three: the memory and quest
		// activers are expected to switch their objects off, the item one to leave its object on.
		ContentManager.Get().SetMemory("CarreRouge", 1);
		QuestManager.Get().GetQuest("quest-Gate").questState = GameSpecific.QuestStatus.Finished;
		ContentManager.Get().LootItem("Key");
		ContentManager.Get().LootItem("Key");
		GameObject bridge = new GameObject("Bridge"), ferry = new GameObject("Ferry"), stall = new GameObject("Stall");
		ConditionActiver1 byMemory = Place<ConditionActiver1>("ByMemory", new Vector3(20, 0, 0));
		byMemory.memoryIdentifier = "CarreRouge";
		byMemory.gameObjects = new[] { bridge };
		ConditionActiver2 byQuest = Place<ConditionActiver2>("ByQuest", new Vector3(20, 0, 0));
		byQuest.questIdentifier = "quest-Gate";
		byQuest.gameObjects = new[] { ferry };
		ConditionActiver3 byItems = Place<ConditionActiver3>("ByItems", new Vector3(20, 0, 0));
		byItems.itemIdentifier = "Key";
		byItems.itemCountMinimum = 3;
		byItems.gameObjects = new[] { stall };
		EngineHost.Frame();

		Move(player, new Vector3(20, 0, 0));
		Assert.False(bridge.activeSelf);
		Assert.False(ferry.activeSelf);
		Assert.True(stall.activeSelf);
		Play.NoErrors();
	}

	[Fact]
	public void QuestsUnlockLaunchProgressAndCompleteWithTheirRewards()
	{
		Player player = Game();
		Mark("quest-Hunt-accepted");
		Mark("quest-Hunt-completed");
		QuestManager quests = QuestManager.Get();
		Quest hunt = quests.GetQuest("quest-Hunt");
		Place<QuestUnlock>("Unlock", new Vector3(10, 0, 0)).questIdentifier = "quest-Hunt";
		QuestLaunchCondition launch = Place<QuestLaunchCondition>("Launch", new Vector3(20, 0, 0));
		launch.questIdentifier = "quest-Hunt";
		// xpRequired 1000 blocks the launch on the first visit; after leaving and lowering it to
		// 0, entering again launches the quest and fires the accepted event.
		launch.xpRequired = 1000;
		QuestModification modify = Place<QuestModification>("Modify", new Vector3(30, 0, 0));
		modify.questIdentifier = "quest-Hunt";
		modify.questObjective = 2;
		modify.questModification = 2;
		EngineHost.Frame();

		Move(player, new Vector3(10, 0, 0));
		Assert.Equal(GameSpecific.QuestStatus.Unlocked, hunt.questState);
		Move(player, new Vector3(20, 0, 0));
		Assert.Equal(GameSpecific.QuestStatus.Unlocked, hunt.questState);
		Move(player, Vector3.zero);
		launch.xpRequired = 0;
		Move(player, new Vector3(20, 0, 0));
		Assert.Equal(GameSpecific.QuestStatus.Active, hunt.questState);
		Assert.True(Ran("quest-Hunt-accepted"));
		quests.TrackQuest("quest-Hunt");

		Move(player, new Vector3(30, 0, 0));
		// One Wolf kill leaves the quest active; looting a Pelt finishes it two frames later,
		// raises the level, unlocks quest-Amber, activates quest-Herbs and resets the tracker to
		// -1.
		quests.DeathEvent("Wolf");
		Assert.Equal(GameSpecific.QuestStatus.Active, hunt.questState);
		int level = PlayerManager.Get().level;
		ContentManager.Get().LootItem("Pelt");
		EngineHost.Frames(2);
		Assert.Equal(GameSpecific.QuestStatus.Finished, hunt.questState);
		Assert.True(Ran("quest-Hunt-completed"));
		Assert.True(PlayerManager.Get().level > level);
		Assert.Equal(GameSpecific.QuestStatus.Unlocked, quests.GetQuest("quest-Amber").questState);
		Assert.Equal(GameSpecific.QuestStatus.Active, quests.GetQuest("quest-Herbs").questState);
		Assert.Equal(-1, quests.questTracker);
		Play.NoErrors();
	}

	[Fact]
	public void QuestPopUpsAndTheQuestAchievements()
	{
		Player player = Game();
		Mark("quest-Gate-accepted");
		QuestLaunch launch = Place<QuestLaunch>("Launch", new Vector3(20, 0, 0));
		launch.questIdentifier = "quest-Gate";
		launch.text = "Speak to the elder";
		QuestCompletion complete = Place<QuestCompletion>("Complete", new Vector3(30, 0, 0));
		complete.questIdentifier = new[] { "quest-Gate" };
		complete.text = "Well done";
		EngineHost.Frame();

		Move(player, new Vector3(20, 0, 0));
		EngineHost.Frame();
		Assert.Contains("Speak to the elder", Play.Drawn);
		Assert.Single(player.statistics.lockdowns);
		// The accepted event waits for the confirm click on the pop-up, which also lifts the
		// lockdown.
		Assert.False(Ran("quest-Gate-accepted"));
		Play.Click("iconConfirm");
		Assert.True(Ran("quest-Gate-accepted"));
		Assert.Empty(player.statistics.lockdowns);
		ContentManager.Get().LootItem("Key");
		// A Key and three Wolf kills are supplied before the player reaches the completion point.
		for (int i = 0; i < 3; i++)
			QuestManager.Get().DeathEvent("Wolf");

		Move(player, new Vector3(30, 0, 0));
		EngineHost.Frame();
		Assert.Contains("Well done", Play.Drawn);
		Assert.Equal(GameSpecific.QuestStatus.Finished, QuestManager.Get().GetQuest("quest-Gate").questState);
		QuestManager.Get().CompletePrimaryQuests();
		Assert.True(ContentManager.Get().GetAchievement("quest_Primary").unlocked);
		Play.NoErrors();
	}

	[Fact]
	public void DoorsOpenForAllowedCreaturesAndCloseAfterTheLastLeavesOrDies()
	{
		Player player = Game();
		Quest quest = QuestManager.Get().GetQuest("quest-Gate");
		GameObject door = new GameObject("Door");
		door.AddComponent(typeof(AudioSource));
		Animation animation = (Animation)door.AddComponent(typeof(Animation));
		foreach (string clip in new[] { "open1", "open2", "close1", "close2" })
			animation.AddClip(new AnimationClip(clip, 1f), clip);
		door.AddComponent(typeof(Door));
		DoorTrigger trigger = Place<DoorTrigger>("DoorTrigger", new Vector3(20, 0, 0));
		trigger.door = door;
		trigger.questCompleted = new[] { "quest-Gate" };
		GameObject npc = Creature("Dhaila", new Vector3(-20, 0, 0));
		EngineHost.Frame();

		Move(player, new Vector3(20, 0, 0));
		// Before quest-Gate is finished the door does not open for the player.
		Assert.False(animation.isPlaying);
		Move(player, Vector3.zero);
		quest.questState = GameSpecific.QuestStatus.Finished;
		Move(player, new Vector3(20, 0, 0));
		Assert.True(animation.IsPlaying("open1"));
		Move(npc.transform, new Vector3(20, 0, 0));
		Move(player, Vector3.zero);
		EngineHost.Wait(1f);
		// The creature is still inside after the player leaves, so the door stays open; destroying
		// it counts as its leaving, and the door closes within a second.
		Assert.False(animation.IsPlaying("close1"));
		UnityEngine.Object.Destroy(npc);
		EngineHost.Wait(1f);
		Assert.True(animation.IsPlaying("close1"));
		Play.NoErrors();
	}

	[Fact]
	public void ACollectQuestCompletedByLootingTakesItsItemsAndGivesItsRewardItems()
	{
		Player player = Game();
		QuestManager.Get().TryUnlock("quest-Amber");
		QuestManager.Get().TryLaunch("quest-Amber");
		// Two Amber complete the collect quest: both are taken from the inventory and one Half
		// mana potion is given.
		Place<ItemLoot>("Chest", new Vector3(20, 0, 0)).items = new[] { "Amber", "Amber" };
		EngineHost.Frame();
		Move(player, new Vector3(20, 0, 0));
		EngineHost.Frames(2);
		Assert.Equal(GameSpecific.QuestStatus.Finished, QuestManager.Get().GetQuest("quest-Amber").questState);
		Assert.Null(ContentManager.Get().GetItem("Amber"));
		Assert.Equal(1, ContentManager.Get().GetItem("Half mana potion").quantity);
		Play.NoErrors();
	}

	[Fact]
	public void LootAddsTheItemFiresItsEventAndIsNotRestoredOnceTaken()
	{
		Player player = Game();
		Mark("looted");
		System.Action place = delegate
		{
			ItemLoot loot = Place<ItemLoot>("Chest", new Vector3(20, 0, 0));
			loot.uniqueID = "chest-1";
			loot.items = new[] { "Half health potion", "Half health potion" };
			loot.eventIdentifier = "looted";
			// With both flags set the chest is destroyed when looted and its uniqueID kept in
			// inventoryIDs, so RestoreItems must not bring back a chest with that ID.
			loot.destroyAfterLoot = loot.rememberIfLooted = true;
		};
		place();
		EngineHost.Frame();
		Move(player, new Vector3(20, 0, 0));
		EngineHost.Frames(2);
		Assert.True(Ran("looted"));
		Item potion = ContentManager.Get().GetItem("Half health potion");
		Assert.Equal(2, potion.quantity);
		Assert.False(GameObject.Find("Chest"));
		Assert.Contains("chest-1", PlayerManager.Get().inventoryIDs);

		player.statistics.health.x = 10;
		ContentManager.Get().ConsumeItem(potion);
		EngineHost.Frames(101);
		// 101 frames let the potion act; health must rise by about half the maximum, one point of
		// tolerance, and no higher than the maximum.
		Assert.InRange(player.statistics.health.x, 10 + player.statistics.health.y / 2 - 1, player.statistics.health.y);
		ContentManager.Get().DropItem("Half health potion");
		Assert.Null(ContentManager.Get().GetItem("Half health potion"));
		ContentManager.Get().LootItem("Half health potion");
		// The potion object read earlier is expected to show a quantity of 1 again after the drop
		// and a new loot.
		Assert.Equal(1, potion.quantity);

		place();
		LevelManager.Get().RestoreItems();
		EngineHost.Frame();
		Assert.False(GameObject.Find("Chest"));
		Play.NoErrors();
	}

	[Fact]
	public void RestorationSombreroRotationWaypointsAndAnimationFx()
	{
		Player player = Game();
		player.statistics.health.x = 1;
		player.statistics.mana.x = 1;
		Place<RestorationPoint>("Fountain", new Vector3(20, 0, 0));
		Sombrero sombrero = Place<Sombrero>("Sombrero", new Vector3(0, 0, 20));
		sombrero.yieldCount = 0;
		GameObject left = new GameObject("Left"), right = new GameObject("Right");
		foreach (GameObject effect in new[] { left, right })
		{
			effect.AddComponent(typeof(ParticleEmitter));
			effect.AddComponent(typeof(ParticleRenderer));
		}
		sombrero.GroupLeft = new[] { left };
		sombrero.GroupRight = new[] { right };
		GameObject mover = new GameObject("Mover");
		UseWaypoints walk = (UseWaypoints)mover.AddComponent(typeof(UseWaypoints));
		walk.speed = 10f;
		walk.waypoints = new[] { new Vector3(0, 0, 5), new Vector3(5, 0, 5) };
		walk.waypointMode = GameSpecific.WaypointMode.OneWay;
		GameObject walker = new GameObject("Walker");
		walker.AddComponent(typeof(CharacterController));
		walker.AddComponent(typeof(Animation));
		UseWaypoints2 walk2 = (UseWaypoints2)walker.AddComponent(typeof(UseWaypoints2));
		walk2.speed = 10f;
		walk2.waypoints = new[] { new Vector3(0, 0, -5) };
		RandomRotation spin = (RandomRotation)new GameObject("Spinner").AddComponent(typeof(RandomRotation));
		AnimationFX fx = (AnimationFX)new GameObject("Fx").AddComponent(typeof(AnimationFX));
		((Animation)fx.gameObject.AddComponent(typeof(Animation))).AddClip(new AnimationClip("glow", 1f), "glow");
		EngineHost.Frame();

		Move(player, new Vector3(20, 0, 0));
		EngineHost.Frames(101);
		Assert.Equal(player.statistics.health.y, player.statistics.health.x);
		Assert.Equal(player.statistics.mana.y, player.statistics.mana.x);

		Move(player, new Vector3(0, 0, 20));
		Move(player, new Vector3(-5, 0, 30));
		EngineHost.Frames(3);
		// After the player enters the sombrero area and leaves it, the left and right particle
		// groups must differ in emitting.
		Assert.True(left.particleEmitter.emit != right.particleEmitter.emit);

		EngineHost.Wait(2f);
		// From the origin, the one-way route is 5 units to (0, 0, 5) and 5 more to (5, 0, 5), 1 s
		// at speed 10, so 2 s leaves the mover near the last waypoint; the walker's single leg is
		// 5 units.
		Assert.True(Vector3.Distance(new Vector3(5, 0, 5), mover.transform.position) < 0.5f);
		Assert.True(Vector3.Distance(new Vector3(0, 0, -5), walker.transform.position) < 0.5f);
		Assert.True(spin.transform.rotation != Quaternion.identity);
		// AnimationFX is expected to play the clip named in the Animate message.
		fx.gameObject.SendMessage("Animate", "glow");
		Assert.True(fx.animation.IsPlaying("glow"));
		Play.NoErrors();
	}
}
