// The gameplay levels' script objects (level 11, the sewer 7_Dungeon_Sewer that Play_Movie1 loads, the cut scene
// 3_CutScene_1, the character choice 4_Choice) and the player's creature prefabs "Creatures/Dysan", "Creatures/Dhaila"
// and the ill "Creatures/Dysan_ill", with the default player statistics the system prefab holds. No geometry: the ground is the engine's plane y = 0.
using System;
using UnityEngine;

public static partial class GameHost
{
	static readonly string[] PlayerClips = { "idle", "idle1", "idlefight", "walk1", "run", "jump", "jumpwalk", "jumprun", "falling", "energize", "hurt1", "block", "grab", "death1", "unsheet", "falling2", "Falling_Choose", "dash", "ladderbottom", "laddercycle", "laddertop", "liftoff", "flight1", "flightcycle", "ledge", "grabidle", "idlerope", "walkrope" };

	static partial void RegisterLevels(GameObject system)
	{
		PlayerManager players = (PlayerManager)system.GetComponent(typeof(PlayerManager));
		players.defaultDysan = PlayerStatistics("Dysan");
		players.playerStatistics = PlayerStatistics("Dysan");
		CreatePlayerPrefab("Dysan");
		CreatePlayerPrefab("Dhaila");
		// The ill player's model, which RestorePlayer loads while the "isIll" memory is 1.
		CreatePlayerPrefab("Dysan_ill");

		EngineHost.RegisterScene("11", CreatePlayerLevel);
		EngineHost.RegisterScene("7_Dungeon_Sewer", CreatePlayerLevel);
		EngineHost.RegisterScene("3_CutScene_1", delegate
		{
			CreateCamera();
			Create("Cinematic", typeof(Cut_cinematic));
		});
		EngineHost.RegisterScene("4_Choice", delegate
		{
			CreatePlayerLevel();
			foreach (string model in new string[] { "Dysan", "Dhaila" })
			{
				GameObject selector = new GameObject("Select" + model);
				selector.AddComponent(typeof(BoxCollider));
				selector.AddComponent(typeof(AudioSource));
				AddClips(selector);
				((CharacterSelect)selector.AddComponent(typeof(CharacterSelect))).model = model;
			}
		});
	}

	// What a gameplay level holds for the code: the camera (tagged MainCamera, with an AudioListener) and the target
	// marker. The camera is SandBoxCamera, the receiver of every message the code sends it (FocusPlayer,
	// MoveMaxDist, Initialize...), with the BlurEffect its pause turns on, the bloom and antialiasing that the
	// options switch, CameraFX for the fades sent to it and the clips the full rage meter plays on it (PlayerManager.HandleMeter).
	internal static void CreateGameplayLevel()
	{
		GameObject camera = CreateCamera();
		Fill(camera.AddComponent(typeof(SandBoxCamera)));
		((BlurEffect)camera.AddComponent(typeof(BlurEffect))).enabled = false;
		camera.AddComponent(typeof(BloomAndFlares));
		camera.AddComponent(typeof(AntialiasingAsPostEffect));
		Fill(camera.AddComponent(typeof(CameraFX)));
		Animation rage = (Animation)camera.AddComponent(typeof(Animation));
		foreach (string clip in new string[] { "CamRageOn", "CamRageOff" })
			rage.AddClip(new AnimationClip(clip, 1f), clip);
		Create("PlayerTarget", typeof(PlayerTarget));
	}

	// A gameplay level with the player standing in it, as 4_Choice and the levels hold one: the player that the
	// code finds from the level's first frame (the rage meter), and whose place a restored player takes.
	public static void CreatePlayerLevel()
	{
		CreateGameplayLevel();
		GameObject player = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Creatures/Dysan"));
		player.name = "Dysan";
		player.tag = "Player";
		UnityEngine.Object.Destroy(player.GetComponent(typeof(NPC)));
		player.AddComponent(typeof(Player));
	}

	// A creature prefab: the NPC with its statistics, the controller, the animations the code plays (blank clips)
	// and the "Suivi" point the camera follows.
	static void CreatePlayerPrefab(string model)
	{
		GameObject prefab = EngineHost.NewPrefab("Creatures/" + model);
		((CharacterController)prefab.AddComponent(typeof(CharacterController))).center = new Vector3(0f, 1f, 0f);
		AddClips(prefab);
		prefab.AddComponent(typeof(AudioSource));
		NPC npc = (NPC)prefab.AddComponent(typeof(NPC));
		npc.statistics = PlayerStatistics(model);
		GameObject follow = new GameObject("Suivi");
		follow.transform.parent = prefab.transform;
		follow.transform.localPosition = new Vector3(0f, 1.5f, 0f);
		AddLadderCamera(prefab);
		// Dysan's bracers, left and right (the ill one's too), which glow while the rage meter is full (PlayerManager.SetMeterEffect).
		if (!model.StartsWith("Dysan"))
			return;
		foreach (string side in new string[] { "L", "R" })
		{
			Transform bone = prefab.transform;
			foreach (string name in ("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 " + side + " Clavicle/Bip001 " + side + " UpperArm/Bip001 " + side + " Forearm/Bracer_" + side).Split('/'))
			{
				Transform child = bone.Find(name);
				if (child == null)
				{
					child = new GameObject(name).transform;
					child.parent = bone;
				}
				bone = child;
			}
			((ParticleEmitter)bone.gameObject.AddComponent(typeof(ParticleEmitter))).emit = false;
		}
	}

	// The camera a ladder switches to (LadderCameraSwitch).
	static void AddLadderCamera(GameObject body)
	{
		GameObject ladderCamera = new GameObject("LadderCamera");
		ladderCamera.transform.parent = body.transform;
		ladderCamera.transform.localPosition = new Vector3(0f, 2f, -4f);
		ladderCamera.AddComponent(typeof(Camera));
	}

	static void AddClips(GameObject gameObject)
	{
		Animation animation = (Animation)gameObject.AddComponent(typeof(Animation));
		foreach (string clip in PlayerClips)
			animation.AddClip(new AnimationClip(clip, 1f), clip);
		animation.clip = animation.GetClip("idle");
	}

	static Statistics PlayerStatistics(string model)
	{
		Statistics statistics = new Statistics();
		statistics.identifier = model;
		statistics.model = model;
		statistics.attack = statistics.agility = statistics.vitality = statistics.magic = 3;
		statistics.regeneration = 3f;
		statistics.health = new Vector2(45f, 45f);
		statistics.mana = new Vector2(75f, 75f);
		statistics.manaCostPerSecond = 0f;
		statistics.speedWalk = 1f;
		statistics.speedRun = 2f;
		statistics.jumpHeight = 20;
		statistics.idleTimer = 10f;
		statistics.idleAnims = new string[] { "idle", "idle1" };
		statistics.canFight = statistics.canRun = statistics.canJump = statistics.canClimb = statistics.canBlock = true;
		statistics.canBalance = statistics.canPush = statistics.canHold = statistics.canUseDoor = true;
		statistics.speedClimb = 2f;
		statistics.ladderOffset = new Vector2(0.5f, 1f);
		statistics.objectOffset = new Vector3(0f, 1f, 1f);
		// The race's path (Minigame2) from the start line where StartGame puts the player.
		statistics.waypoints = new GameSpecific.Waypoint[] { new GameSpecific.Waypoint { waypoint = new Vector3(1553f, 223.5f, 1459f) }, new GameSpecific.Waypoint { waypoint = new Vector3(1561f, 223.5f, 1453f) } };
		return statistics;
	}

	// A new game as the menu starts one (CreateProfile, then StartGame), run until the player stands in level 11.
	public static GameObject StartNewGame(string profile)
	{
		LevelManager levels = LevelManager.Get();
		if (!levels.CreateProfile(profile))
			return null;
		levels.LoadProfile(profile);
		levels.StartCoroutine(levels.StartGame(profile));
		for (int i = 0; i < 600 && !(Application.loadedLevel == 11 && PlayerManager.GetObj() != null); i++)
			EngineHost.Frame();
		EngineHost.Wait(1.5f);
		return PlayerManager.GetObj();
	}
}
