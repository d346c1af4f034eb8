/*
 * Starts a new game in level 11 and checks how the player moves against objects built in code the
 * way a scene holds them, with input driven through EngineHost's axes, keys and timed waits. Start
 * clears the game's static pause, map and dodge flags before booting, so a previous test's state
 * does not carry over. Box builds a named box collider that is either a trigger or solid. Ladder
 * and Crate put boxes together into a ladder and a grab object. Become unlocks a form, binds it to
 * the first transformation key, presses that key and asserts that the model changed. Every test
 * ends by asserting Play.NoErrors.
 */
using UnityEngine;
using Xunit;

// The player in level 11 (a new game) and the world objects it meets, placed as a scene holds them: ladders, the
// balance rope, platforms, grab objects, water, borders, bodies; and the cameras.
public class MovementTests
{
	static Player Start()
	{
		// The game's statics outlive a level, not a new start.
		GameManager.paused = GameManager.map = Player.dodging = false;
		Play.Boot();
		// The object StartNewGame returns carries the Player component that every test drives.
		return (Player)GameHost.StartNewGame("Mover").GetComponent(typeof(Player));
	}

	// Takes GameHost's form of that index (as draining makes it available) by the key of a transformation slot.
	static Player Become(int form)
	{
		// Marking the form available and binding it to slot 1 makes keyTransform1 select it. The
		// two-second wait covers the change before the model is checked.
		PlayerManager.Get().transformations[form].available = true;
		PlayerManager.Get().transformation1 = form;
		EngineHost.PressKey(OptionManager.Get().keyTransform1);
		EngineHost.Wait(2f);
		Assert.Equal(PlayerManager.Get().transformations[form].assetIdentifier, PlayerManager.GetScript().statistics.model);
		// The player script is fetched from PlayerManager again after the change rather than
		// reused from before it.
		return PlayerManager.GetScript();
	}

	static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger)
	{
		// The collider's size is given in the object's own space, so a later rotation of the
		// object turns the box with it.
		GameObject box = new GameObject(name);
		box.transform.position = position;
		BoxCollider collider = (BoxCollider)box.AddComponent(typeof(BoxCollider));
		collider.size = size;
		collider.isTrigger = trigger;
		return box;
	}

	static void Axes(float horizontal, float vertical)
	{
		EngineHost.SetAxis("Horizontal", horizontal);
		EngineHost.SetAxis("Vertical", vertical);
	}

	// A ladder as a scene holds one: its trigger at the foot, the other at the top.
	static GameObject Ladder(Vector3 position, float height)
	{
		GameObject ladder = new GameObject("Ladder");
		ladder.transform.position = position;
		// Both triggers are children of the ladder object, the foot at its position and the top at
		// the given height above it.
		Box("LadderBottom", position, Vector3.one, true).transform.parent = ladder.transform;
		Box("LadderTop", position + Vector3.up * height, Vector3.one, true).transform.parent = ladder.transform;
		return ladder;
	}

	[Fact]
	public void WalkTurnsToTheInputDirectionAroundTheCameraYaw()
	{
		Player player = Start();
		// With the camera's yaw at 90 and locked, each vector holds the horizontal and vertical
		// axes and, in z, the expected player yaw. Forward-right is 45 plus 90, giving 135. Left
		// is -90 plus 90, giving 0. Back gives 270, and back-left is -135 plus 90, giving 315.
		Camera.main.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		((SandBoxCamera)Camera.main.GetComponent(typeof(SandBoxCamera))).Lock();
		foreach (Vector3 input in new[] { new Vector3(1f, 1f, 135f), new Vector3(-1f, 0f, 0f), new Vector3(0f, -1f, 270f), new Vector3(-1f, -1f, 315f) })
		{
			Vector3 from = player.transform.position;
			Axes(input.x, input.y);
			EngineHost.Wait(0.5f);
			Assert.Equal(input.z, player.transform.eulerAngles.y, 1);
			Vector3 moved = player.transform.position - from;
			// The horizontal part of the move must lie within 10 degrees of the facing, so the
			// player walks where it turns.
			Assert.True(Vector3.Angle(new Vector3(moved.x, 0f, moved.z), player.transform.forward) < 10f, "moved " + moved);
		}
		Play.NoErrors();
	}

	[Fact]
	public void JumpFromHighLandsWithFallDamageAndItsEffect()
	{
		Player player = Start();
		// Starting 30 units up, the jump only ends on landing. The loop gives up after 500 frames.
		player.transform.position = new Vector3(0f, 30f, 0f);
		EngineHost.PressKey(KeyCode.Space);
		EngineHost.Wait(0.5f);
		Assert.True(player.statistics.jumping);
		for (int i = 0; i < 500 && player.statistics.jumping; i++)
			EngineHost.Frame();
		// Landing must be at ground height, with health below its maximum and a Fall effect
		// present under either of its two possible paths.
		Assert.Equal(0f, player.transform.position.y, 2);
		EngineHost.Wait(0.2f);
		Assert.True(player.statistics.health.x < player.statistics.health.y, "health " + player.statistics.health);
		Assert.NotNull(GameObject.Find("Effects/Fall(Clone)") ?? GameObject.Find("Fall(Clone)"));
		Play.NoErrors();
	}

	[Fact]
	public void DoubleTapDodgesOnceAndASingleTapDoesNot()
	{
		Player player = Start();
		// A lone tap followed by 0.6 s without another must leave x at 0.
		EngineHost.PressKey(KeyCode.D);
		EngineHost.Wait(0.6f);
		Assert.Equal(0f, player.transform.position.x, 2);
		// Two taps two frames apart start the dodge, which is over within another half second and
		// has carried the player more than 2 units right.
		EngineHost.PressKey(KeyCode.D);
		EngineHost.Frames(2);
		EngineHost.PressKey(KeyCode.D);
		EngineHost.Frames(2);
		Assert.True(Player.dodging);
		EngineHost.Wait(0.5f);
		Assert.False(Player.dodging);
		Assert.True(player.transform.position.x > 2f, "dodged to " + player.transform.position);
		Play.NoErrors();
	}

	[Fact]
	public void TheWolfAndThenTheBearJumpAndLand()
	{
		Start();
		// Forms 1 and 2 in turn. Each must rise more than half a unit within 0.4 s, then be back
		// on the same ground height, no longer jumping, after two more seconds.
		foreach (int form in new[] { 1, 2 })
		{
			Player player = Become(form);
			float ground = player.transform.position.y;
			EngineHost.PressKey(KeyCode.Space);
			EngineHost.Wait(0.4f);
			Assert.True(player.transform.position.y > ground + 0.5f, player.statistics.model + " at " + player.transform.position);
			EngineHost.Wait(2f);
			Assert.False(player.statistics.jumping);
			Assert.Equal(ground, player.transform.position.y, 2);
		}
		Play.NoErrors();
	}

	[Fact]
	public void TheFlyingFormTakesOffFliesAlongTheCameraAndLands()
	{
		Start();
		Player player = Become(3);
		float ground = player.transform.position.y;
		EngineHost.PressKey(KeyCode.Space);
		EngineHost.Wait(1f);
		Assert.True(player.statistics.flying);
		Assert.True(player.transform.position.y > ground + 1f, "took off to " + player.transform.position);
		// The forward axis moves the flyer along z, where it must pass 2 within half a second.
		Axes(0f, 1f);
		EngineHost.Wait(0.5f);
		Assert.True(player.transform.position.z > 2f, "flew to " + player.transform.position);
		// Looking down, forward flight dives to the ground, where the form lands.
		EngineHost.SetAxis("Mouse Y", -1f);
		EngineHost.Wait(2f);
		// The failure message carries the camera's angles and forward vector along with the
		// position.
		Assert.False(player.statistics.flying, "at " + player.transform.position + " cam " + Camera.main.transform.eulerAngles + " " + Camera.main.transform.forward);
		Assert.Equal(ground, player.transform.position.y, 2);
		Play.NoErrors();
	}

	[Fact]
	public void LadderClimbsUpFromTheFootAndLeavesAtTheTop()
	{
		Player player = Start();
		// The ladder's foot is at z 3, straight ahead of the start, so walking forward reaches it
		// and climbing must begin within 100 frames.
		Ladder(new Vector3(0f, 0f, 3f), 5f);
		Axes(0f, 1f);
		for (int i = 0; i < 100 && !player.statistics.climbing; i++)
			EngineHost.Frame();
		Assert.True(player.statistics.climbing);
		// After the climb is under way the forward axis is set again. Climbing must then end
		// within 400 frames with the player above 4, close to the top trigger at height 5.
		EngineHost.Wait(1.2f);
		Axes(0f, 1f);
		for (int i = 0; i < 400 && player.statistics.climbing; i++)
			EngineHost.Frame();
		Assert.False(player.statistics.climbing);
		Assert.True(player.transform.position.y > 4f, "left at " + player.transform.position);
		Play.NoErrors();
	}

	[Fact]
	public void ClimbingDownAfterClimbingUpGoesDownToTheFoot()
	{
		Player player = Start();
		// An 8-high ladder leaves room to be partway up, above 1, before turning back.
		Ladder(new Vector3(0f, 0f, 3f), 8f);
		Axes(0f, 1f);
		EngineHost.Wait(1.2f);
		Axes(0f, 1f);
		EngineHost.Wait(1f);
		Assert.True(player.statistics.climbing);
		float high = player.transform.position.y;
		Assert.True(high > 1f, "climbed to " + high);
		// Reversing the axis keeps the player climbing but lower. The descent ends at the foot,
		// below 0.5.
		Axes(0f, -1f);
		EngineHost.Wait(0.3f);
		Assert.True(player.statistics.climbing);
		Assert.True(player.transform.position.y < high);
		for (int i = 0; i < 400 && player.statistics.climbing; i++)
			EngineHost.Frame();
		Assert.True(player.transform.position.y < 0.5f, "left at " + player.transform.position);
		Play.NoErrors();
	}

	[Fact]
	public void TheBalanceRopeHoldsThePlayerAtItsNearEndAndLetsItGoAtTheOther()
	{
		Player player = Start();
		// A box 8 long on its own z axis, centred at z 6 and turned a quarter around the vertical.
		// Walking forward, the player must be held facing yaw 0 with the camera as its child, and
		// must be let go beyond z 9 with the camera unparented.
		GameObject rope = Box("Rope", new Vector3(0f, 0f, 6f), new Vector3(1f, 1f, 8f), true);
		rope.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		BalanceRope balance = (BalanceRope)rope.AddComponent(typeof(BalanceRope));
		Axes(0f, 1f);
		for (int i = 0; i < 200 && !player.statistics.balancing; i++)
			EngineHost.Frame();
		Assert.True(player.statistics.balancing);
		Assert.Equal(0f, player.transform.eulerAngles.y, 1);
		Assert.Same(player.transform, Camera.main.transform.parent);
		for (int i = 0; i < 400 && player.statistics.balancing; i++)
			EngineHost.Frame();
		Assert.False(player.statistics.balancing);
		Assert.True(player.transform.position.z > 9f, "left at " + player.transform.position);
		Assert.Null(Camera.main.transform.parent);
		Play.NoErrors();
	}

	[Fact]
	public void LeavingATurnedSombreroOnItsLeftLightsItsLeftGroup()
	{
		Player player = Start();
		GameObject trigger = Box("Sombrero", new Vector3(0f, 0f, 3f), new Vector3(2f, 2f, 2f), true);
		trigger.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		Sombrero sombrero = (Sombrero)trigger.AddComponent(typeof(Sombrero));
		// Setting yieldCount to 0 is part of this test's setup and is not explained here.
		sombrero.yieldCount = 0;
		GameObject left = new GameObject("Left"), right = new GameObject("Right");
		foreach (GameObject effect in new[] { left, right })
		{
			// Each group member gets a particle emitter and renderer, so its emit flag can be read
			// after the player leaves.
			effect.AddComponent(typeof(ParticleEmitter));
			effect.AddComponent(typeof(ParticleRenderer));
		}
		sombrero.GroupLeft = new[] { left };
		sombrero.GroupRight = new[] { right };
		// A quarter turn puts the sombrero's left along the world's forward, where the player walks out.
		Axes(0f, 1f);
		EngineHost.Wait(3f);
		Assert.True(player.transform.position.z > 5f, "walked to " + player.transform.position);
		// Only the left group emits, since the player left on that side.
		Assert.True(left.particleEmitter.emit);
		Assert.False(right.particleEmitter.emit);
		Play.NoErrors();
	}

	[Fact]
	public void AMovingPlatformCarriesThePlayerStandingOnItFromTheStart()
	{
		Player player = Start();
		GameObject platform = Box("Platform", new Vector3(5f, 0f, 5f), new Vector3(3f, 1f, 3f), true);
		platform.AddComponent(typeof(Platform));
		// The player is placed on the platform's centre before any frame runs.
		player.transform.position = new Vector3(5f, 0f, 5f);
		Vector3 from = player.transform.position;
		// One frame runs with the platform still. It then moves 0.1 along x on each of ten frames,
		// so the player must have moved exactly 1 unit, to two decimals.
		EngineHost.Frame();
		for (int i = 0; i < 10; i++)
		{
			platform.transform.position += new Vector3(0.1f, 0f, 0f);
			EngineHost.Frame();
		}
		Assert.Equal(from.x + 1f, player.transform.position.x, 2);
		Play.NoErrors();
	}

	// An object to grab: its trigger, its solid body and its rigidbody.
	static GrabObject Crate(int strength)
	{
		// A 3 by 3 trigger at z 2 that the player walks into, with a rigidbody, a small solid
		// child used as the hard collider, and the strength a grab needs.
		GameObject crate = Box("Crate", new Vector3(0f, 0.5f, 2f), new Vector3(3f, 1f, 3f), true);
		crate.AddComponent(typeof(Rigidbody));
		GameObject body = Box("Body", crate.transform.position, new Vector3(0.5f, 0.5f, 0.5f), false);
		body.transform.parent = crate.transform;
		GrabObject grab = (GrabObject)crate.AddComponent(typeof(GrabObject));
		grab.strengthRequired = strength;
		grab.hardCollider = body.GetComponent<Collider>();
		return grab;
	}

	[Fact]
	public void GrabbingCarriesTheObjectAndTheActionKeyDropsIt()
	{
		Player player = Start();
		// A strength of 2 is grabbed, while the other test's 10 is refused.
		GrabObject crate = Crate(2);
		Axes(0f, 1f);
		// A short walk forward enters the trigger, which records the crate as the player's grab
		// object.
		EngineHost.Wait(0.3f);
		Axes(0f, 0f);
		Assert.Same(crate.gameObject, player.grabObject);
		EngineHost.PressKey(KeyCode.E);
		EngineHost.Wait(1.5f);
		Assert.True(player.statistics.holding);
		Assert.Same(player.transform, crate.transform.parent);
		// While the crate is held, its solid child is switched off.
		Assert.False(crate.hardCollider.enabled);
		Axes(0f, 1f);
		EngineHost.Wait(0.5f);
		Axes(0f, 0f);
		// The held crate sits exactly one unit up and one forward in the player's frame, even
		// after walking.
		Assert.Equal(player.transform.TransformPoint(0f, 1f, 1f), crate.transform.position);
		EngineHost.PressKey(KeyCode.E);
		// A second press of the action key drops the crate. It is unparented, its solid body is
		// back on and the player forgets it.
		EngineHost.Frames(3);
		Assert.False(player.statistics.holding);
		Assert.Null(crate.transform.parent);
		Assert.True(crate.hardCollider.enabled);
		Assert.Null(player.grabObject);
		Play.NoErrors();
	}

	[Fact]
	public void TooHeavyAnObjectIsNotGrabbedAndLeavingItsTriggerForgetsIt()
	{
		Player player = Start();
		// A required strength of 10 must be refused: after the key press the player is not holding
		// anything.
		GrabObject crate = Crate(10);
		Axes(0f, 1f);
		EngineHost.Wait(0.3f);
		Axes(0f, 0f);
		EngineHost.PressKey(KeyCode.E);
		EngineHost.Wait(1.5f);
		Assert.False(player.statistics.holding);
		// Walking back out of the trigger clears the player's grab object.
		Axes(0f, -1f);
		EngineHost.Wait(1f);
		Assert.Null(player.grabObject);
		Play.NoErrors();
	}

	[Fact]
	public void WaterSlowsACreatureWhileInsideAndSplashesAsItMoves()
	{
		Player player = Start();
		GameObject water = Box("Water", new Vector3(0f, 0f, 5f), new Vector3(6f, 2f, 4f), true);
		WaterArea area = (WaterArea)water.AddComponent(typeof(WaterArea));
		// The splash prefab comes from EngineHost, and the area tracks one splash per creature in
		// splashes.
		area.splashFX = EngineHost.NewPrefab("Splash");
		Axes(0f, 1f);
		// Walking forward enters the water. Once a splash is recorded, the walking speed must have
		// dropped from 1 to 0.5.
		for (int i = 0; i < 200 && area.splashes.Count == 0; i++)
			EngineHost.Frame();
		Assert.Equal(0.5f, player.statistics.speedWalk);
		EngineHost.Frame();
		GameObject splash = area.splashes[player.gameObject].splashFX;
		// While moving inside, the creature's splash is active and sits at height 0.
		Assert.True(splash.active);
		Assert.Equal(0f, splash.transform.position.y);
		// After leaving, the speed returns to 1 and, one frame later, the splash object has been
		// destroyed, so it compares as false.
		for (int i = 0; i < 200 && area.splashes.Count > 0; i++)
			EngineHost.Frame();
		Assert.Equal(1f, player.statistics.speedWalk);
		EngineHost.Frame();
		Assert.False(splash);
		Play.NoErrors();
	}

	[Fact]
	public void TheCameraOrbitsWithTheMouseWithinItsPitchLimitsAndLocksAndPauses()
	{
		Player player = Start();
		SandBoxCamera camera = (SandBoxCamera)Camera.main.GetComponent(typeof(SandBoxCamera));
		// Half a second of Mouse X brings the yaw to 40, then the input stops.
		EngineHost.SetAxis("Mouse X", 1f);
		EngineHost.Wait(0.5f);
		EngineHost.SetAxis("Mouse X", 0f);
		EngineHost.Wait(0.5f);
		Assert.Equal(40f, Camera.main.transform.eulerAngles.y, 0);
		// Holding Mouse Y down for 2 s stops the pitch at 65, and holding it up stops it at 350,
		// that is -10. These two values are the pitch limits.
		EngineHost.SetAxis("Mouse Y", -1f);
		EngineHost.Wait(2f);
		Assert.Equal(65f, Camera.main.transform.eulerAngles.x, 0);
		EngineHost.SetAxis("Mouse Y", 1f);
		EngineHost.Wait(2f);
		Assert.Equal(350f, Camera.main.transform.eulerAngles.x, 0);
		EngineHost.SetAxis("Mouse Y", 0f);

		// While the camera is locked the yaw stays at 40 despite the mouse. Once it is unlocked
		// with the axis still held, a further half second turns it to 80.
		Camera.main.gameObject.SendMessage("Lock");
		EngineHost.SetAxis("Mouse X", 1f);
		EngineHost.Wait(0.5f);
		Assert.Equal(40f, Camera.main.transform.eulerAngles.y, 0);
		Camera.main.gameObject.SendMessage("Unlock");
		EngineHost.Wait(0.5f);
		EngineHost.SetAxis("Mouse X", 0f);
		EngineHost.Wait(0.5f);
		Assert.Equal(80f, Camera.main.transform.eulerAngles.y, 0);

		// Escape both locks the camera and turns the blur on, and a second Escape undoes both.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		Assert.True(camera.m_bLocked);
		Assert.True(((Behaviour)Camera.main.GetComponent(typeof(BlurEffect))).enabled);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		Assert.False(camera.m_bLocked);
		Assert.False(((Behaviour)Camera.main.GetComponent(typeof(BlurEffect))).enabled);
		Play.NoErrors();
	}

	[Fact]
	public void FocusKeepsTheSandboxCameraNearThePlayersHeadingUntilUnfocused()
	{
		Player player = Start();
		// With the player facing 90 and the camera focused, two seconds of mouse turning leave the
		// yaw at 110. After unfocusing, the same input carries the yaw past 150.
		player.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		Camera.main.gameObject.SendMessage("FocusPlayer");
		EngineHost.SetAxis("Mouse X", 1f);
		EngineHost.Wait(2f);
		Assert.Equal(110f, Camera.main.transform.eulerAngles.y, 0);
		Camera.main.gameObject.SendMessage("UnfocusPlayer");
		EngineHost.Wait(1f);
		Assert.True(Camera.main.transform.eulerAngles.y > 150f);
		Play.NoErrors();
	}

	[Fact]
	public void ALadderSwitchHandsTheViewToThePlayersLadderCameraAndBack()
	{
		Player player = Start();
		GameObject main = Camera.main.gameObject;
		// The ladder camera is a child of the player and starts out inactive.
		GameObject ladderCamera = player.transform.Find("LadderCamera").gameObject;
		Assert.False(ladderCamera.active);
		GameObject zone = Box("LadderZone", new Vector3(0f, 0f, 3f), new Vector3(4f, 4f, 2f), true);
		LadderCameraSwitch ladderSwitch = (LadderCameraSwitch)zone.AddComponent(typeof(LadderCameraSwitch));
		// An exit without an enter changes nothing.
		ladderSwitch.OnTriggerExit(player.GetComponent<Collider>());
		// Walking into the zone makes the ladder camera the main camera and deactivates the other.
		// Walking on out of the zone swaps them back.
		Axes(0f, 1f);
		EngineHost.Wait(0.5f);
		Assert.Same(ladderCamera, Camera.main.gameObject);
		Assert.False(main.active);
		EngineHost.Wait(1f);
		Assert.Same(main, Camera.main.gameObject);
		Assert.False(ladderCamera.active);
		Play.NoErrors();
	}

	[Fact]
	public void ThePlayerCameraStartsBehindThePlayerZoomsAndOrbitsWhileIdleAndFadesOnDeath()
	{
		Player player = Start();
		player.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		// The main camera is switched off, so the newly created camera carrying PlayerCamera is
		// the one under test.
		Camera.main.gameObject.active = false;
		GameObject view = GameHost.CreateCamera();
		PlayerCamera camera = (PlayerCamera)view.AddComponent(typeof(PlayerCamera));
		// The distance starts at 6 within the limits of 3 to 9. A second of scrolling brings it
		// down to the near limit of 3.
		camera.distanceLimits = new Vector2(3f, 9f);
		camera.distances = new Vector3(6f, 6f, 6f);
		camera.StartCoroutine(camera.Initialize(true));
		EngineHost.Wait(0.5f);
		// Initialize(true) starts the camera at yaw 90, behind the player, which faces 90.
		Assert.Equal(90f, camera.angles.x, 1);
		EngineHost.SetAxis("Mouse ScrollWheel", 1f);
		EngineHost.Wait(1f);
		EngineHost.SetAxis("Mouse ScrollWheel", 0f);
		Assert.Equal(3f, camera.distances.y);
		EngineHost.Wait(10f);
		// Ten idle seconds move the yaw past 95.
		Assert.True(camera.angles.x > 95f, "yaw " + camera.angles.x);
		// Fading out creates iTween's camera fade object.
		view.SendMessage("FadeOut");
		Assert.NotNull(GameObject.Find("iTween Camera Fade"));
		Play.NoErrors();
	}

	[Fact]
	public void StandingStillPlaysTheIdleAnimationsInTurnAndInputEndsThem()
	{
		Player player = Start();
		// After eleven still seconds, idleTime is past 10.
		EngineHost.Wait(11f);
		Assert.True(player.idleTime > 10f);
		System.Collections.Generic.HashSet<string> played = new System.Collections.Generic.HashSet<string>();
		// Over 300 frames this gathers every idle animation that plays, and exactly idle and idle1
		// must have played.
		for (int i = 0; i < 300; i++)
		{
			EngineHost.Frame();
			played.UnionWith(System.Array.FindAll(player.statistics.idleAnims, player.animation.IsPlaying));
		}
		Assert.True(played.SetEquals(new[] { "idle", "idle1" }), string.Join(",", played));
		// Input resets idleTime to 0 and plays walk1.
		Axes(0f, 1f);
		EngineHost.Wait(0.2f);
		Assert.Equal(0f, player.idleTime);
		Assert.True(player.animation.IsPlaying("walk1"));
		Play.NoErrors();
	}

	[Fact]
	public void RunningIntoABorderPlaysTheLedgeStepUnderLockdown()
	{
		Player player = Start();
		// A solid box 2 high just ahead of the start. Running into it plays ledge under a lockdown
		// named ledge, which is gone 1.2 s later.
		Box("Border", new Vector3(0f, 1f, 2f), new Vector3(4f, 2f, 1f), false);
		Axes(0f, 1f);
		EngineHost.Wait(0.4f);
		Assert.True(player.animation.IsPlaying("ledge"));
		Assert.Equal("ledge", player.statistics.lockdowns[0].identifier);
		EngineHost.Wait(1.2f);
		Assert.Empty(System.Array.FindAll(player.statistics.lockdowns, l => l.identifier == "ledge"));
		Play.NoErrors();
	}

	[Fact]
	public void WalkingIntoABodyPushesItAwayWhenTheFormCanPush()
	{
		Player player = Start();
		GameObject body = Box("Barrel", new Vector3(0f, 1f, 2f), Vector3.one, false);
		Rigidbody rigid = (Rigidbody)body.AddComponent(typeof(Rigidbody));
		Axes(0f, 1f);
		EngineHost.Wait(0.4f);
		// The pushed body's velocity must be exactly 3 along z, the walking direction.
		Assert.Equal(new Vector3(0f, 0f, 3f), rigid.velocity);
		// With pushing switched off and the velocity reset, walking on leaves the body still.
		player.statistics.canPush = false;
		rigid.velocity = Vector3.zero;
		EngineHost.Wait(1f);
		Assert.Equal(Vector3.zero, rigid.velocity);
		Play.NoErrors();
	}

	[Fact]
	public void ABlockWhoseShieldIsGoneStillEndsAndThePlayerWalksOn()
	{
		Player player = Start();
		// Sets canDrain in ContentManager's memory and then holds F, after which the player must
		// be blocking.
		ContentManager.Get().SetMemory("canDrain", 1);
		EngineHost.HoldKey(KeyCode.F);
		EngineHost.Wait(0.2f);
		Assert.True(player.statistics.blocking);
		// The shield effect is destroyed under either of its two possible paths. Releasing F must
		// still end the block and let the player walk past z 1.
		Object.Destroy(GameObject.Find("Effects/Shield(Clone)") ?? GameObject.Find("Shield(Clone)"));
		EngineHost.Frame();
		EngineHost.ReleaseKey(KeyCode.F);
		EngineHost.Wait(0.2f);
		Assert.False(player.statistics.blocking);
		Axes(0f, 1f);
		EngineHost.Wait(0.5f);
		Assert.True(player.transform.position.z > 1f);
		Play.NoErrors();
	}
}
