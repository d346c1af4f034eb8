using System.Collections;
using UnityEngine;
using Xunit;
using W = GameSpecific.Waypoint;

// Music, sound, camera effects, minigames, the sewer boss and the scene scripts of 002, each run with the
// objects a scene would hold placed by the test, after the system object of 0_Black.
public class SceneScriptTests
{
	// A new game: the system object, then level 11 with the player and the main camera.
	static GameObject Scene()
	{
		Play.Boot();
		GameHost.StartNewGame("scene");
		return Camera.main.gameObject;
	}

	// A game event that only counts its runs.
	static GameEvent Event(string id)
	{
		GameEvent e = (GameEvent)new GameObject("Event " + id).AddComponent(typeof(GameEvent));
		e.data.identifier = id;
		// 5 runs are allowed, so the number of runs so far is 5 minus executionRemaining.
		e.data.executionRemaining = 5;
		return e;
	}

	static GameObject Animated(string name, params string[] clips)
	{
		GameObject obj = new GameObject(name);
		Animation animation = (Animation)obj.AddComponent(typeof(Animation));
		foreach (string clip in clips)
			animation.AddClip(new AnimationClip(clip, 1.5f), clip);
		return obj;
	}

	[Fact]
	public void CombatMusicPlaysWhileFightingAndExplorationComesBackAfter()
	{
		Play.Boot();
		Player player = (Player)GameHost.StartNewGame("music").GetComponent(typeof(Player));
		MusicManager music = MusicManager.Instance();
		EngineHost.Wait(3f);
		Assert.True(music.explorationSource.volume > 0.9f);
		// Six seconds of fighting: combat is checked at 5 s and exploration again 6 s later.
		player.StartCoroutine(player.SetFighting(6f));
		EngineHost.Wait(5f);
		Assert.Same(music.combatMusic, music.combatSource.clip);
		Assert.True(music.combatSource.volume > 0.9f && music.explorationSource.volume < 0.05f);
		EngineHost.Wait(6f);
		Assert.True(music.explorationSource.volume > 0.9f && music.combatSource.volume < 0.05f);

		OptionManager.Get().volume = 40f;
		EngineHost.Frame();
		// The option volume is a percentage: 40 gives a listener volume of 0.4.
		Assert.Equal(0.4f, AudioListener.volume, 3);
		OptionManager.Get().mute = true;
		EngineHost.Frame();
		Assert.Equal(0f, AudioListener.volume);
		Play.NoErrors();
	}

	[Fact]
	public void MusicAreaSwapsTheTrackInsideItAndFadeOutEndsAfterACancelledFade()
	{
		Play.Boot();
		GameObject player = GameHost.StartNewGame("area");
		MusicManager music = MusicManager.Instance();
		GameObject zone = new GameObject("MusicZone");
		zone.transform.position = player.transform.position + new Vector3(20f, 0f, 0f);
		((BoxCollider)zone.AddComponent(typeof(BoxCollider))).isTrigger = true;
		zone.GetComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
		MusicArea area = (MusicArea)zone.AddComponent(typeof(MusicArea));
		area.music = new AudioClip("cave", 60f);
		AudioClip before = music.explorationMusic;
		// A combat fade-in still running when the area fades the music out.
		music.PlayCombat();
		// Half a second in, the combat fade has not finished when the player enters the area.
		EngineHost.Wait(0.5f);
		player.transform.position = zone.transform.position;
		// 12 s lets the fade-out and the fade-in of the area track both complete.
		EngineHost.Wait(12f);
		Assert.Same(area.music, music.explorationSource.clip);
		Assert.True(music.explorationSource.volume > 0.9f);
		player.transform.position = zone.transform.position + new Vector3(20f, 0f, 0f);
		EngineHost.Wait(12f);
		Assert.Same(before, music.explorationSource.clip);
		Assert.True(music.explorationSource.volume > 0.9f);
		Play.NoErrors();
	}

	[Fact]
	public void MusicArea2PlaysItsRegionWhileThePlayerIsInsideAndTheRelayReachesIt()
	{
		Play.Boot();
		GameObject player = GameHost.StartNewGame("area2");
		GameObject prefab = EngineHost.NewPrefab("Music");
		prefab.AddComponent(typeof(AudioSource));
		MusicManager2 regions = (MusicManager2)prefab.AddComponent(typeof(MusicManager2));
		regions.sceneIndex = 11;
		// The array is 12 long so that index 11, the scene index, is valid.
		regions.scenes = new MusicManager2.MusicRegion[12];
		regions.scenes[11] = new MusicManager2.MusicRegion();
		regions.scenes[11].explorationMusic = new AudioClip("village", 60f);
		regions.scenes[11].explorationVolume = 80;
		regions.areas = new MusicManager2.MusicRegion[] { new MusicManager2.MusicRegion() };
		regions.areas[0].explorationMusic = new AudioClip("well", 60f);
		regions.areas[0].explorationVolume = 80;
		AudioSource source = (AudioSource)((GameObject)Object.Instantiate(prefab)).GetComponent(typeof(AudioSource));
		EngineHost.Wait(2f);
		Assert.Equal("village", source.clip.name);

		GameObject zone = new GameObject("Well");
		zone.transform.position = player.transform.position + new Vector3(20f, 0f, 0f);
		((BoxCollider)zone.AddComponent(typeof(BoxCollider))).isTrigger = true;
		((MusicArea2)zone.AddComponent(typeof(MusicArea2))).regionIndex = 0;
		player.transform.position = zone.transform.position;
		EngineHost.Wait(5f);
		Assert.Equal("well", source.clip.name);
		// A volume of 80 should put the source above 0.7.
		Assert.True(source.volume > 0.7f);
		// Region -1 goes back to the scene's own track.
		MusicManagerRelay.SetMusicRegion(-1);
		EngineHost.Wait(5f);
		Assert.Equal("village", source.clip.name);
		Play.NoErrors();
	}

	[Fact]
	public void MusicManager2ResumesEachTrackWhereItLeftAndKeepsPlayingInALevelWithoutEntry()
	{
		Play.Boot();
		GameHost.StartNewGame("music2");
		GameObject prefab = EngineHost.NewPrefab("Music");
		prefab.AddComponent(typeof(AudioSource));
		MusicManager2 regions = (MusicManager2)prefab.AddComponent(typeof(MusicManager2));
		regions.sceneIndex = 11;
		regions.scenes = new MusicManager2.MusicRegion[12];
		regions.scenes[11] = new MusicManager2.MusicRegion();
		// 600 s clips keep the playback time from wrapping during the test.
		regions.scenes[11].explorationMusic = new AudioClip("village", 600f);
		regions.scenes[11].combatMusic = new AudioClip("battle", 600f);
		regions.scenes[11].explorationVolume = regions.scenes[11].combatVolume = 80;
		GameObject music = (GameObject)Object.Instantiate(prefab);
		AudioSource source = (AudioSource)music.GetComponent(typeof(AudioSource));
		EngineHost.Wait(20f);
		music.SendMessage("SetInCombat", true);
		EngineHost.Wait(2f);
		Assert.Equal("battle", source.clip.name);
		// Combat begins near the start of its own track.
		Assert.True(source.time < 5f, "battle from " + source.time);
		EngineHost.Wait(3f);
		Assert.Equal("village", source.clip.name);
		// Exploration resumes past the 20 s it had reached, not from 0.
		Assert.True(source.time > 20f, "village from " + source.time);

		// Index 12 lies past the end of the 12-entry scenes array, so this level has no entry.
		Application.LoadLevel(12);
		EngineHost.Wait(2f);
		Assert.Equal("village", source.clip.name);
		Assert.True(source.isPlaying);
		Play.NoErrors();
	}

	[Fact]
	public void CameraFXShakesFadesAndSwitchesCameras()
	{
		GameObject main = Scene();
		CameraFX fx = (CameraFX)GameObject.Find("$GameSystem").GetComponent(typeof(CameraFX));
		fx.StartCoroutine(fx.ShakeLot(1f));
		EngineHost.Frame();
		// ShakeLot puts two iTween components on the main camera; both are gone once the shake
		// ends.
		Assert.Equal(2, main.GetComponents(typeof(iTween)).Length);
		EngineHost.Wait(1.5f);
		Assert.Empty(main.GetComponents(typeof(iTween)));

		fx.FadeOut(1f);
		EngineHost.Wait(1.5f);
		GUITexture overlay = (GUITexture)GameObject.Find("iTween Camera Fade").GetComponent(typeof(GUITexture));
		// An alpha of 1 means the fade overlay fully covers the screen.
		Assert.Equal(1f, overlay.color.a, 2);

		fx.camera2 = new GameObject("Camera2");
		fx.camera3 = new GameObject("Camera3");
		foreach (GameObject other in new GameObject[] { fx.camera2, fx.camera3 })
		{
			other.AddComponent(typeof(Camera));
			other.tag = "MainCamera";
			// The extra cameras start inactive, as in a scene.
			other.active = false;
		}
		main.transform.position = new Vector3(3f, 4f, 5f);
		fx.SwitchToCamera(2);
		Assert.False(main.active);
		Assert.True(fx.camera2.active);
		// The switch carries the main camera's position over to camera 2.
		Assert.Equal(main.transform.position, fx.camera2.transform.position);
		fx.StartCoroutine(fx.FadeToCamera(3));
		EngineHost.Wait(0.5f);
		Assert.False(fx.camera2.active);
		Assert.True(fx.camera3.active);
		Play.NoErrors();
	}

	[Fact]
	public void TheMainCameraIsUnlockedWhenEnabledAgainAfterAShakeEndedOnAnotherCamera()
	{
		GameObject main = Scene();
		CameraFX fx = (CameraFX)GameObject.Find("$GameSystem").GetComponent(typeof(CameraFX));
		fx.camera1 = main;
		fx.camera2 = new GameObject("Camera2");
		fx.camera2.AddComponent(typeof(Camera));
		fx.camera2.tag = "MainCamera";
		fx.camera2.active = false;
		fx.StartCoroutine(fx.Shake());
		// The switch comes while the shake is still running, so the shake ends on camera 2.
		fx.SwitchToCamera(2);
		EngineHost.Wait(0.5f);
		fx.SwitchToCamera(1);
		EngineHost.Wait(0.2f);
		Assert.False(((SandBoxCamera)main.GetComponent(typeof(SandBoxCamera))).m_bLocked);
		Play.NoErrors();
	}

	[Fact]
	public void DrinkingGameIsWonLostAndAbortedWithItsEvents()
	{
		Scene();
		GameEvent win = Event("winMinigame1"), lose = Event("loseMinigame1"), off = Event("disableMinigame");
		GameObject obj = new GameObject("Minigame1");
		obj.AddComponent(typeof(AudioSource));
		Minigame1 game = (Minigame1)obj.AddComponent(typeof(Minigame1));
		game.audioPlayer = (AudioSource)obj.GetComponent(typeof(AudioSource));
		// Four images are given.
		game.imgs = new Texture2D[] { new Texture2D(2, 2), new Texture2D(2, 2), new Texture2D(2, 2), new Texture2D(2, 2) };
		game.player = Animated("Dysan", "victory", "drinkfail", "drinksuccess1", "drinksuccess2");
		game.opponent = Animated("Drinker", "victory", "drinkfail", "drinksuccess1", "drinksuccess2");
		game.requiredPoints = 2;
		game.opponentSkill = 0;
		game.speed = 40;
		game.rate = 100f;
		// One arrow scores once, however often its key is pressed while it crosses the window.
		game.StartGame();
		for (int i = 0; i < 200; i++)
		{
			foreach (KeyCode key in game.keys)
				EngineHost.PressKey(key);
			EngineHost.Frame();
		}
		// 100% with one point means repeated presses on a single arrow score once.
		Assert.Contains(": 1 (100%)", Play.Drawn);

		game.requiredPoints = 1;
		game.StartGame();
		// The loop stops at the first win, so the run counts are exact.
		for (int i = 0; i < 400 && win.data.executionRemaining == 5; i++)
		{
			foreach (KeyCode key in game.keys)
				EngineHost.PressKey(key);
			EngineHost.Frame();
		}
		Assert.Equal(4, win.data.executionRemaining);
		// Winning also runs disableMinigame.
		Assert.Equal(4, off.data.executionRemaining);

		game.opponentSkill = 100;
		game.StartGame();
		EngineHost.Wait(3f);
		// With opponentSkill 100 the opponent wins within 3 s, and the end disables the game
		// again.
		Assert.Equal(4, lose.data.executionRemaining);
		Assert.Equal(3, off.data.executionRemaining);

		game.StartGame();
		// F8 aborts the game: it disables it without a win or a loss, even after 3 more seconds.
		EngineHost.PressKey(KeyCode.F8);
		EngineHost.Frame();
		Assert.Equal(2, off.data.executionRemaining);
		EngineHost.Wait(3f);
		Assert.Equal(4, win.data.executionRemaining);
		Assert.Equal(4, lose.data.executionRemaining);
		Play.NoErrors();
	}

	// A new game begun from the menu (past 2 s, so the player keeps GameHost's statistics and their race path), with
	// the race as a level holds it: its gate and its rival walking once to the end of a path beside the player's.
	static Minigame2 RaceScene()
	{
		Play.Boot();
		// The 2 s wait comes first; the helper's comment gives the reason.
		EngineHost.Wait(2f);
		GameHost.StartNewGame("race");
		Minigame2 game = (Minigame2)new GameObject("Minigame2").AddComponent(typeof(Minigame2));
		game.chickengate = new GameObject("ChickenGate");
		// This is the prefab itself, so the race spawns a copy that walks the waypoints set here.
		game.opponent = (GameObject)Resources.Load("Creatures/Dhaila");
		Statistics rival = ((Creature)(NPC)game.opponent.GetComponent(typeof(NPC))).statistics;
		rival.idleMode = GameSpecific.IdleMode.Waypoint;
		rival.waypointMode = GameSpecific.WaypointMode.OneWay;
		rival.waypoints = new W[] { new W(), new W() };
		rival.waypoints[0].waypoint = new Vector3(1556f, 223.5f, 1459f);
		// The two waypoints are 10 apart: sqrt(8² + 6²).
		rival.waypoints[1].waypoint = new Vector3(1564f, 223.5f, 1453f);
		game.StartCoroutine(game.StartGame());
		return game;
	}

	[Fact]
	public void RaceCountsDownFromFiveToGo()
	{
		RaceScene();
		// The half second offset puts every check in the middle of a label's second.
		EngineHost.Wait(0.5f);
		foreach (string text in new string[] { "5", "4", "3", "2", "1", "GO!" })
		{
			Assert.Contains("Label '" + text + "'", Play.Drawn);
			EngineHost.Wait(1f);
		}
		Assert.Contains("Label ''", Play.Drawn);
	}

	// The race after its countdown, the player pressing its two keys in turn every gap seconds until the gate opens.
	static void Race(Minigame2 game, float gap)
	{
		// 6.5 s covers six one-second labels plus the half second offset.
		EngineHost.Wait(6.5f);
		// The loop is capped at 600 presses, so a gate that never opens ends the loop.
		for (int i = 0; i < 600 && !game.chickengate.active; i++)
		{
			EngineHost.PressKey((i & 1) == 0 ? game.key1 : game.key2);
			EngineHost.Wait(gap);
		}
	}

	[Fact]
	public void RaceEndsAtTheLastWaypointWonOrLost()
	{
		Minigame2 game = RaceScene();
		GameEvent win = Event("winMinigame2"), lose = Event("loseMinigame2");
		// A slow player finds the rival already at its end, stopped where its walk counts it reached.
		Race(game, 0.5f);
		Assert.True(game.chickengate.active);
		Assert.Equal(4, lose.data.executionRemaining);
		// The rival's copy is removed once the race ends.
		Assert.Null(GameObject.Find("Dhaila(Clone)"));

		game.StartCoroutine(game.StartGame());
		// The rival walks the same path again, but presses 0.02 s apart beat it.
		Race(game, 0.02f);
		Assert.Equal(4, win.data.executionRemaining);
		Assert.Equal(4, lose.data.executionRemaining);
		Play.NoErrors();
	}

	[Fact]
	public void DartsScoreTheRingTheDartEntersAndEndWonOrLost()
	{
		GameObject main = Scene();
		GameEvent win = Event("win"), lose = Event("lose"), off = Event("dartsDisable");
		GameObject start = new GameObject("triggerStart");
		start.AddComponent(typeof(BoxCollider));
		Minigame3 game = (Minigame3)new GameObject("Minigame3").AddComponent(typeof(Minigame3));
		game.dartAmount = 1;
		game.traductionsPoint[0] = "%PTS% points";
		game.audioThrow = new AudioClip[] { new AudioClip("throw", 0.5f) };
		game.areasCollider = new Collider[6];
		for (int i = 0; i < 6; i++)
		{
			GameObject ring = new GameObject("Ring" + i);
			// The rings lie 50 to 55 ahead along z.
			ring.transform.position = new Vector3(0f, 0f, 50f + i);
			game.areasCollider[i] = (Collider)ring.AddComponent(typeof(BoxCollider));
		}
		game.dart = EngineHost.NewPrefab("Dart");
		game.dart.AddComponent(typeof(AudioSource));
		((BoxCollider)game.dart.AddComponent(typeof(BoxCollider))).isTrigger = true;
		game.dart.AddComponent(typeof(Rigidbody));
		((Minigame3Dart)game.dart.AddComponent(typeof(Minigame3Dart))).audioHit = new AudioClip[] { new AudioClip("hit", 0.5f) };

		// Missing every ring loses; a bull's-eye around the board wins.
		foreach (float size in new float[] { 1f, 1000f })
		{
			((BoxCollider)game.areasCollider[0]).size = new Vector3(size, size, size);
			// The start trigger is disabled while a game runs and enabled again after it.
			game.StartGame();
			Assert.False(start.GetComponent<BoxCollider>().enabled);
			for (int i = 0; i < 2; i++)
			{
				EngineHost.PressKey(game.key);
				EngineHost.Frames(2);
			}
			EngineHost.Wait(5f);
		}
		Assert.Equal(4, lose.data.executionRemaining);
		Assert.Equal(4, win.data.executionRemaining);
		// Each of the two games runs dartsDisable once: 5 - 2 = 3.
		Assert.Equal(3, off.data.executionRemaining);
		// A bull's-eye scores 100 points.
		Assert.Equal(100, game.points);
		Assert.True(start.GetComponent<BoxCollider>().enabled);
		Assert.Null(GameObject.Find("Dart(Clone)"));
		Play.NoErrors();
	}

	[Fact]
	public void SewerBossIdlesByHealthTakesHitsDiesAndFiresItsEvent()
	{
		Scene();
		GameEvent dead = Event("bossDead");
		GameObject boss = Animated("Boss", "idle1", "idle2", "idle3", "hurt1", "death1", "death2");
		boss.AddComponent(typeof(ParticleEmitter));
		SewerBossBrain brain = (SewerBossBrain)boss.AddComponent(typeof(SewerBossBrain));
		// A single emitter serves for both the hurt effect and the death effect.
		brain.effectHurt = brain.effectDead = (ParticleEmitter)boss.GetComponent(typeof(ParticleEmitter));
		brain.health = 100;
		brain.eventIdentifier = "bossDead";
		EngineHost.Frame();
		Assert.True(boss.animation.IsPlaying("idle1"));
		brain.LoseHealth(50);
		EngineHost.Wait(2f);
		// At 50 health of 100 the idle becomes idle2.
		Assert.True(boss.animation.IsPlaying("idle2"));
		brain.LoseHealth(30);
		EngineHost.Wait(2f);
		// At 20 health it becomes idle3.
		Assert.True(boss.animation.IsPlaying("idle3"));
		brain.LoseHealth(10);
		EngineHost.Wait(0.5f);
		// Killed while hurt, by two hits at once: one death, whose clip no idle replaces.
		brain.LoseHealth(10);
		// Two hits of 10 land at once on 10 health, yet the event runs only once.
		brain.LoseHealth(10);
		EngineHost.Wait(1.2f);
		Assert.False(boss.animation.IsPlaying("idle3"));
		EngineHost.Wait(1f);
		Assert.Equal(4, dead.data.executionRemaining);
		// A destroyed object tests false.
		Assert.False(boss);

		// The boss of the other script: its animation on the child "<name>_anim".
		GameObject other = new GameObject("Rat");
		// The child's name is "Rat" plus "_anim".
		Animated("Rat_anim", "idle1", "hurt1", "death1").transform.parent = other.transform;
		other.AddComponent(typeof(ParticleEmitter));
		SewerBoss rat = (SewerBoss)other.AddComponent(typeof(SewerBoss));
		rat.effectHurt = rat.effectDead = (ParticleEmitter)other.GetComponent(typeof(ParticleEmitter));
		rat.health = 20;
		rat.eventIdentifier = "bossDead";
		rat.StartCoroutine(rat.LoseHealthOverTime(new Vector3(10f, 0.5f, 2f)));
		EngineHost.Wait(3f);
		// Dying over time runs the same event a second time.
		Assert.Equal(3, dead.data.executionRemaining);
		Play.NoErrors();
	}

	[Fact]
	public void SoundsPlayTheModifierSwapsThemInItsAreaAndTheSpeakerSpeaks()
	{
		Scene();
		GameObject player = PlayerManager.GetObj();
		AudioPlayer.Get().PlayAudio(new AudioClip("coin", 1f), 1f);
		Assert.True(GameObject.Find("Audio - coin"));
		EngineHost.Wait(1.2f);
		// The audio object is removed once its 1 s clip ends.
		Assert.Null(GameObject.Find("Audio - coin"));

		SoundFX steps = (SoundFX)player.GetComponent(typeof(SoundFX));
		// At 1 the attack sound is expected on this single call.
		steps.attackSoundPercentage = 1f;
		steps.PlayAttackSound();
		Assert.Equal("attack", ((AudioSource)player.GetComponent(typeof(AudioSource))).clip.name);
		GameObject puddle = new GameObject("Puddle");
		puddle.transform.position = player.transform.position + new Vector3(20f, 0f, 0f);
		((BoxCollider)puddle.AddComponent(typeof(BoxCollider))).isTrigger = true;
		SoundFXModifier modifier = (SoundFXModifier)puddle.AddComponent(typeof(SoundFXModifier));
		modifier.sounds = new AudioClip[] { new AudioClip("splash", 0.5f) };
		player.transform.position = puddle.transform.position;
		EngineHost.Frames(2);
		// The modifier puts its own array in place of list1 while the player is inside it.
		Assert.Same(modifier.sounds, steps.list1);
		steps.PlaySoundFromList1();
		Assert.Equal("splash", ((AudioSource)player.GetComponent(typeof(AudioSource))).clip.name);
		player.transform.position += new Vector3(20f, 0f, 0f);
		EngineHost.Frames(2);
		// Outside the area the default step list comes back.
		Assert.Equal("step", steps.list1[0].name);

		GameObject npc = new GameObject("Speaker");
		AudioSource voice = (AudioSource)npc.AddComponent(typeof(AudioSource));
		VoiceSpeaker speaker = (VoiceSpeaker)npc.AddComponent(typeof(VoiceSpeaker));
		speaker.voices = new GameSpecific.VoiceData[] { new GameSpecific.VoiceData() };
		speaker.voices[0].identifier = "hello";
		speaker.voices[0].volume = 50;
		speaker.voices[0].voiceEnglish = new AudioClip("hello-en", 3f);
		speaker.Speak("hello");
		Assert.True(voice.isPlaying);
		Assert.Equal("hello-en", voice.clip.name);
		// A voice volume of 50 gives a source volume of 0.5.
		Assert.Equal(0.5f, voice.volume);
		speaker.ShutUp();
		Assert.False(voice.isPlaying);
		Play.NoErrors();
	}

	[Fact]
	public void TheFirstMovieLoadsTheSewerLevel()
	{
		Scene();
		GameObject screen = new GameObject("Movie");
		screen.AddComponent(typeof(MeshRenderer));
		((Play_Movie1)screen.AddComponent(typeof(Play_Movie1))).movTexture = new MovieTexture();
		EngineHost.Frames(3);
		Assert.Equal("7_Dungeon_Sewer", Application.loadedLevelName);
		EngineHost.Wait(2f);
		Play.NoErrors();
	}

	static DayNightTransition Sky()
	{
		GameObject sky = new GameObject("Sky");
		DayNightTransition cycle = (DayNightTransition)sky.AddComponent(typeof(DayNightTransition));
		cycle.sun = (Light)sky.AddComponent(typeof(Light));
		cycle.skybox = new Material(Shader.Find("Skybox"));
		cycle.speed = 4f;
		return cycle;
	}

	[Fact]
	public void DayNightTransitionCarriesItsSkyTimeToTheNextLevel()
	{
		Scene();
		DayNightTransition first = Sky();
		EngineHost.Wait(5f);
		// At speed 4, 5 s brings the sky time to 0.5 and the sun's intensity to 0.45.
		Assert.Equal(0.5f, first.GetSkyTime().z, 1);
		Assert.Equal(0.45f, first.sun.intensity, 1);
		EngineHost.LoadLevel("11");
		DayNightTransition next = Sky();
		EngineHost.Frames(2);
		// The first sky is destroyed by the level load, but its time carries into the next sky.
		Assert.False(first);
		Assert.Equal(0.5f, next.GetSkyTime().z, 1);
		Assert.Equal(0.5f, RenderSettings.skybox.GetFloat("_Blend"), 1);
		Play.NoErrors();
	}

	[Fact]
	public void CameraFadeInOutAndTitleTextsFadeTheirOverlays()
	{
		Scene();
		new GameObject("FadeIn").AddComponent<CameraFadeIn>();
		EngineHost.Frame();
		GUITexture overlay = GameObject.Find("iTween Camera Fade").GetComponent<GUITexture>();
		// The fade-in starts with an alpha above 1.
		Assert.True(overlay.color.a > 1f);
		EngineHost.Wait(2.5f);
		Assert.Equal(0f, overlay.color.a, 2);
		new GameObject("FadeOut").AddComponent<CameraFadeOut>();
		EngineHost.Wait(2.5f);
		Assert.Equal(1f, overlay.color.a, 2);

		GameObject title = new GameObject("Title");
		// The object is inactive while its fields are set, so the title starts only once they are
		// all in place.
		title.active = false;
		TitleScreen screen = title.AddComponent<TitleScreen>();
		screen.titleTextBlock = new GameObject("Line1");
		screen.titleTextBlock2 = new GameObject("Line2");
		GUIText first = screen.titleTextBlock.AddComponent<GUIText>(), second = screen.titleTextBlock2.AddComponent<GUIText>();
		title.active = true;
		Assert.Equal(0f, first.color.a);
		EngineHost.Wait(3.3f);
		Assert.Equal(1f, first.color.a, 2);
		// The second line is still hidden when the first one is fully shown.
		Assert.Equal(0f, second.color.a);
		EngineHost.Wait(2f);
		Assert.Equal(1f, second.color.a, 2);
		Play.NoErrors();
	}

	[Fact]
	public void ITweenLauncherMovesItsTargetAlongThePathUnderTheCinematicLockdown()
	{
		Scene();
		Creature player = PlayerManager.GetObj().GetComponent<Player>();
		iTweenPath path = new GameObject("Path").AddComponent<iTweenPath>();
		path.pathName = "flight";
		path.nodes = new System.Collections.Generic.List<Vector3> { Vector3.zero, new Vector3(10f, 5f, 0f), new Vector3(20f, 0f, 0f) };
		path.enabled = false;
		// Re-enabling the path registers it again with the nodes set above.
		path.enabled = true;
		GameObject bird = new GameObject("Bird"), launcherObj = new GameObject("Launcher");
		// The launcher is inactive while it is set up; launchOnStart fires only when it becomes
		// active.
		launcherObj.active = false;
		iTweenLauncher launcher = launcherObj.AddComponent<iTweenLauncher>();
		launcher.identifier = "flight";
		// Magnitude 2 is read as a time, so the flight takes 2 s.
		launcher.magnitude = 2f;
		launcher.duration = GameSpecific.iTweenPathMagnitude.Time;
		launcher.launchOnStart = true;
		launcher.target = bird;
		launcher.lookAtTarget = new GameObject("Tower");
		launcher.lookAtTarget.transform.position = new Vector3(40f, 5f, 0f);
		launcherObj.active = true;
		EngineHost.Wait(1f);
		Assert.Contains(player.statistics.lockdowns, l => l.identifier == "Cinematic");
		// Halfway through the flight the bird is near the node at height 5.
		Assert.True(bird.transform.position.y > 3f);
		// The tower lies along +x, which is a yaw of 90 degrees.
		Assert.Equal(90f, bird.transform.eulerAngles.y, 0);
		EngineHost.Wait(1.5f);
		Assert.Equal(new Vector3(20f, 0f, 0f), bird.transform.position);
		// The cinematic lockdown is lifted when the flight ends.
		Assert.DoesNotContain(player.statistics.lockdowns, l => l.identifier == "Cinematic");
		Play.NoErrors();
	}

	[Fact]
	public void MinimapFollowsThePlayerAndPointsAtTheTrackedQuest()
	{
		GameObject main = Scene();
		GameObject player = PlayerManager.GetObj();
		GameObject map = new GameObject("Minimap");
		map.AddComponent<MeshRenderer>();
		map.AddComponent<Minimap>()._camera = main.camera;
		GameObject view = new GameObject("MinimapCamera");
		view.AddComponent<Camera>();
		view.AddComponent<MinimapHandler>();
		player.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		EngineHost.Frames(2);
		Assert.True(map.renderer.enabled && map.renderer.material.mainTexture && view.camera.enabled);
		// The minimap camera follows 3 units above the player and turns with the player's yaw.
		Assert.Equal(player.transform.position + Vector3.up * 3f, view.transform.position);
		Assert.Equal(90f, view.transform.eulerAngles.y, 1);
		// The pointer, found once it is there.
		GameObject pointer = new GameObject("Minimap-Pointer");
		pointer.transform.parent = view.transform;

		QuestManager quests = QuestManager.Get();
		quests.quests[0].questTrackerObject = "Well";
		new GameObject("Well").transform.position = pointer.transform.position + new Vector3(0f, 0f, 50f);
		quests.TrackQuest(0);
		EngineHost.Frame();
		Assert.Equal(180f, pointer.transform.eulerAngles.y, 1);
		Play.NoErrors();
	}

	[Fact]
	public void DaySkyCycleLightsItsSunFromItsStart()
	{
		Play.Boot();
		DaySkyCycle cycle = new GameObject("Sky").AddComponent<DaySkyCycle>();
		cycle.SkyBoxMaterial1 = new Material(Shader.Find("Skybox"));
		// One cycle takes 10 s, so 2.5 s is a quarter of a cycle.
		cycle.secondpercycle = 10;
		cycle.sun = new GameObject("Sun");
		Light sun = cycle.sun.AddComponent<Light>();
		EngineHost.Frame();
		// The sun is lit from the very first frame, at 0.7.
		Assert.Equal(0.7f, sun.intensity, 3);
		EngineHost.Wait(2.5f);
		Assert.Equal(0.5f, cycle.SkyBoxMaterial1.GetFloat("_Blend"), 1);
		Assert.Equal(0.45f, sun.intensity, 1);
		Play.NoErrors();
	}

	[Fact]
	public void ParticleLayerKeepsItsOffsetAsTheCameraMoves()
	{
		Play.Boot();
		GameObject camera = new GameObject("camera1"), layer = new GameObject("Layer");
		layer.transform.parent = new GameObject("Clouds").transform;
		layer.transform.localPosition = new Vector3(0f, 50f, 0f);
		layer.AddComponent<particle_layer>().layerheight = 10f;
		EngineHost.Frame();
		// 50 - 10 = 40 while the camera is at the origin.
		Assert.Equal(new Vector3(0f, 40f, 0f), layer.transform.position);
		camera.transform.position = new Vector3(100f, 40f, 0f);
		EngineHost.Frame();
		Assert.Equal(new Vector3(10f, 50f, 0f), layer.transform.position);
		Play.NoErrors();
	}

	[Fact]
	public void SkyFadeAndDecorationsRotateBobAndAnimate()
	{
		Scene();
		SkyFade fade = new GameObject("Fade").AddComponent<SkyFade>();
		fade.SkyBoxMaterial1 = new Material(Shader.Find("Skybox"));
		fade.FadeSky = 0.3f;
		EngineHost.Frames(2);
		Assert.Same(fade.SkyBoxMaterial1, RenderSettings.skybox);
		Assert.Equal(0.3f, fade.SkyBoxMaterial1.GetFloat("_Blend"));

		GameObject planet = new GameObject("Planet");
		planet.AddComponent<PlanetRotateScript>().speed = 90f;
		GameObject lamp = new GameObject("Lamp");
		lamp.transform.position = new Vector3(0f, 10f, 0f);
		lamp.AddComponent<movingLight>();
		GameObject water = new GameObject("Water");
		water.AddComponent<MeshRenderer>();
		water.AddComponent<animatedtexture>();
		GameObject rabbit = Animated("Rabbit", "walk", "run", "lookOut");
		rabbit.AddComponent<ChangeAnim_rabbit>();
		new GameObject("Fps").AddComponent<FPS>();
		EngineHost.Frame();
		EngineHost.PressKey(KeyCode.UpArrow);
		EngineHost.Wait(2f);
		// At 90 degrees per second, 2 s gives 180 degrees; the range allows one extra frame.
		Assert.InRange(planet.transform.eulerAngles.y, 180f, 182f);
		Assert.True(Mathf.Abs(lamp.transform.position.y - 10f) < 0.124f && lamp.transform.position.y != 10f);
		// The texture steps through 24 frames at 10 per second.
		Assert.Equal((int)(Time.time * 10f) % 24 / 24f, water.renderer.material.GetTextureOffset("_MainTex").x, 3);
		// UpArrow sets the walk speed to 1.2.
		Assert.Equal(1.2f, rabbit.animation["walk"].speed, 3);
		Assert.Contains("Label '50.98'", Play.Drawn);
		Play.NoErrors();
	}

	// A box collider, a trigger or not, with a rigidbody if asked.
	static GameObject Box(string name, Vector3 position, bool trigger, bool body)
	{
		GameObject obj = new GameObject(name);
		obj.transform.position = position;
		obj.AddComponent<BoxCollider>().isTrigger = trigger;
		if (body) obj.AddComponent<Rigidbody>();
		return obj;
	}

	[Fact]
	public void DraggedHitAndEnteredObjectsReact()
	{
		GameObject main = Scene();
		GameObject crate = Box("Crate", main.transform.position + main.transform.forward * 10f, false, false);
		crate.AddComponent<MeshRenderer>();
		crate.renderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
		crate.renderer.sharedMaterial.color = Color.red;
		crate.AddComponent<DragTransform>();
		EngineHost.Frame();
		EngineHost.SendMouse("Crate", "Enter");
		// Hovering turns the crate blue, and leaving turns it red again.
		Assert.Equal(Color.blue, crate.renderer.material.color);
		EngineHost.SendMouse("Crate", "Exit");
		Assert.Equal(Color.red, crate.renderer.material.color);
		Vector3 screen = Camera.main.WorldToScreenPoint(crate.transform.position);
		EngineHost.SetMousePosition(screen);
		EngineHost.SetMouseButton(0, true);
		EngineHost.Frame();
		EngineHost.SendMouse("Crate", "Down");
		EngineHost.SetMousePosition(screen + new Vector3(100f, 0f, 0f));
		EngineHost.Frames(2);
		EngineHost.SetMouseButton(0, false);
		EngineHost.Frame();
		// A 100 px drag must move the crate by 100 px on screen, within 0.1.
		Assert.Equal(screen.x + 100f, Camera.main.WorldToScreenPoint(crate.transform.position).x, 1);

		GameObject ball = Box("Ball", new Vector3(0f, 50f, 0f), false, true);
		ball.AddComponent<AudioSource>().clip = new AudioClip("thud", 5f);
		ball.AddComponent<soundphysicobject>();
		ball.rigidbody.velocity = new Vector3(0f, -2f, 0f);
		GameObject blocker = Box("Blocker", new Vector3(10f, 50f, 0f), true, false);
		blocker.AddComponent<AudioSource>();
		blocker.AddComponent<soundmagicblockers>().s = new AudioClip("zap", 5f);
		GameObject pool = Box("Pool", new Vector3(20f, 50f, 0f), true, false);
		UnderWater under = pool.AddComponent<UnderWater>();
		under.GoodLayer = "Water";
		under.eventIdentifierEnter = "dive";
		under.eventIdentifierExit = "surface";
		GameEvent dive = Event("dive"), surface = Event("surface");
		GameObject reactor = Box("Reactor", new Vector3(30f, 50f, 0f), true, false);
		GameObject rat = new GameObject("Rat");
		beta_Ai ai = rat.AddComponent<beta_Ai>();
		reactor.AddComponent<canReact>().creature = rat;
		GameObject mover = Box("Player", new Vector3(0f, 60f, 0f), false, true);
		// Layer 4 is Unity's built-in Water layer, which UnderWater is given as its good layer.
		mover.layer = 4;
		// The mover enters each box for one frame, and the last position takes it out of the pool.
		foreach (float x in new float[] { 0f, 10f, 20f, 30f, 40f })
		{
			mover.transform.position = new Vector3(x, 50f, 0f);
			EngineHost.Frame();
		}
		EngineHost.Wait(1.5f);
		Assert.True(ai.canReact);
		Assert.True(ball.audio.isPlaying);
		Assert.Equal("zap", blocker.audio.clip.name);
		Assert.True(blocker.audio.isPlaying);
		Assert.Equal(4, dive.data.executionRemaining);
		// The pool records one dive and one surface.
		Assert.Equal(4, surface.data.executionRemaining);
		Play.NoErrors();
	}

	// The spell-lifetime scripts (the copies of the same code, Spelldestroytimer and Spellstopemitdestroytimer,
	// take the paths shown here).
	[Fact]
	public void SpellsStopTheirEmittersExplodeOnHitsAndExpire()
	{
		Scene();
		GameObject wall = Box("Wall", new Vector3(0f, 100f, 10f), false, false);
		GameObject missile = Box("Missile", new Vector3(0f, 100f, 0f), true, true);
		magicmissiles magic = missile.AddComponent<magicmissiles>();
		magic.destruction = 10f;
		magic.destructionAfterCollision = 0.5f;
		magic.explosion = EngineHost.NewPrefab("Explosion");
		magic.explosionTimerDestroy = 1f;
		GameObject dart = Box("Dart", new Vector3(0f, 100f, 0f), true, true);
		dart.AddComponent<Spelldestroyimpact>().destruction = 10f;
		GameObject orb = Box("Orb", new Vector3(0f, 100f, 0f), true, true), bolt = Box("Bolt", new Vector3(0f, 100f, 0f), true, true);
		Spelldestroyexplode burst = orb.AddComponent<Spelldestroyexplode>();
		burst.destruction = 10f;
		burst.destructionAfterCollision = 0.5f;
		burst.explosion = EngineHost.NewPrefab("Burst");
		burst.explosionTimerDestroy = 1f;
		bolt.AddComponent<Spelldestroycollision>().destructionAfterCollision = 0.5f;

		GameObject glow = new GameObject("Glow"), sparks = new GameObject("Sparks"), smoke = new GameObject("Smoke");
		ParticleEmitter glowEmitter = glow.AddComponent<ParticleEmitter>();
		EllipsoidGOPEmitter gop = sparks.AddComponent<EllipsoidGOPEmitter>();
		DelayedDualEmitterStop dual = sparks.AddComponent<DelayedDualEmitterStop>();
		dual.effect1 = sparks;
		dual.effect2 = glow;
		dual.emitstopef1 = dual.emitstopef2 = dual.destruction = 1f;
		ParticleEmitter smokeEmitter = smoke.AddComponent<ParticleEmitter>();
		smoke.AddComponent<DelayedEmitterStop>().effect1 = smoke;
		EngineHost.Frame();
		// Every spell is moved into the wall in the same frame.
		missile.transform.position = dart.transform.position = orb.transform.position = bolt.transform.position = wall.transform.position;
		EngineHost.Frames(2);
		Assert.True(GameObject.Find("Explosion(Clone)") && GameObject.Find("Burst(Clone)"));
		// The impact spell is destroyed at once, while the missile waits its 0.5 s.
		Assert.False(dart);
		Assert.True(missile);
		Assert.False(smokeEmitter.emit);
		EngineHost.Wait(1.2f);
		Assert.False(missile || orb || bolt);
		// The explosion lasts its 1 s.
		Assert.Null(GameObject.Find("Explosion(Clone)"));
		// The sparks stop emitting after 1 s while the glow keeps emitting.
		Assert.False(gop.emit);
		Assert.True(glowEmitter.emit);
		EngineHost.Wait(1f);
		Assert.False(glowEmitter.emit);
		EngineHost.Wait(1.2f);
		// The sparks object is destroyed after its destruction delay.
		Assert.False(sparks);
		Play.NoErrors();
	}

	// The fade of the non-gameplay scenes (where GameManager leaves the listener's volume alone), as an
	// event's Function action sends it, and the restore at the next scene's start.
	[Fact]
	public void VolumeFadesOutInACutSceneAndTheNextSceneRestoresIt()
	{
		Play.Boot();
		EngineHost.LoadLevel("2_Menu");
		GameObject fader = new GameObject("Fader");
		fader.AddComponent<VolumeFader>();
		// The fade starts from full volume.
		AudioListener.volume = 1f;
		fader.SendMessage("VolumeFadeOut");
		EngineHost.Wait(1.2f);
		Assert.True(AudioListener.volume <= 0f);
		EngineHost.LoadLevel("2_Menu");
		new GameObject("Restore").AddComponent<VolumeRestore>();
		EngineHost.Frame();
		// The restore in the next scene brings the volume back to 1.
		Assert.Equal(1f, AudioListener.volume);
		Play.NoErrors();
	}
}
