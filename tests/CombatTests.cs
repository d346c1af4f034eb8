using UnityEngine;
using Xunit;
using static GameSpecific;

// Combat, creatures and growth in level 11: the player of a new game and the creatures placed around it.
public class CombatTests
{
	static Player Start()
	{
		Play.Boot();
		Assert.NotNull(GameHost.StartNewGame("K"));
		Creature.meleesCount = 0; // the weapons' list, shared by the scenes, is looked up again
		return PlayerManager.GetScript();
	}

	static NPC Spawn(string model, Vector3 position)
	{
		// The copy is named after its model, without the "(Clone)" Unity adds, so name lists such
		// as the sentry's "Wolf" match it.
		GameObject npc = (GameObject)Object.Instantiate(Resources.Load("Creatures/" + model), position, Quaternion.identity);
		npc.name = model;
		return (NPC)npc.GetComponent(typeof(NPC));
	}

	static void Press(KeyCode key, int frames = 1)
	{
		EngineHost.PressKey(key);
		EngineHost.Frames(frames);
	}

	[Fact]
	public void TargetingMarksTheNearestCreatureInFrontLocksItAndLetsItExpire()
	{
		Player player = Start();
		GameObject marker = GameObject.Find("PlayerTarget");
		// The far rabbit at 9 units checks that the nearer one at 5 wins.
		NPC far = Spawn("Rabbit", player.transform.position + player.transform.forward * 9f);
		NPC rabbit = Spawn("Rabbit", player.transform.position + player.transform.forward * 5f);
		EngineHost.Frames(5);
		Assert.Equal(rabbit.gameObject, player.targetObject);
		Assert.Equal(rabbit.transform.position + Vector3.up * 3f, marker.transform.position);
		// LeftAlt toggles: the first press locks the target, the second releases it.
		Press(KeyCode.LeftAlt);
		Assert.Equal(rabbit.gameObject, Player.lockedTarget);
		Press(KeyCode.LeftAlt);
		Assert.Null(Player.lockedTarget);
		rabbit.transform.position += Vector3.right * 30f;
		far.transform.position += Vector3.right * 30f;
		// With both moved 30 units aside, the target is kept at 4 s and dropped by 5.5 s, when the
		// marker is parked at 9999.
		EngineHost.Wait(4f);
		Assert.Equal(rabbit.gameObject, player.targetObject);
		EngineHost.Wait(1.5f);
		Assert.Null(player.targetObject);
		Assert.Equal(new Vector3(9999f, 9999f, 9999f), marker.transform.position);
		Play.NoErrors();
	}

	[Fact]
	public void DysansLightComboDashesToTheTargetAndHitsIt()
	{
		Player player = Start();
		NPC wolf = Spawn("Wolf", player.transform.position + player.transform.forward * 6f);
		// With attackOnSight off the wolf does not start the fight, so any loss below its 45
		// health comes from the player's blow.
		wolf.statistics.attackOnSight = false;
		EngineHost.Frames(3);
		Press(OptionManager.Get().keyAttackLight);
		EngineHost.Wait(1.5f);
		Assert.True(Vector3.Distance(wolf.transform.position, player.transform.position) < 3f);
		Assert.True(wolf.statistics.health.x < 45f);
		Assert.False(player.statistics.attacking);
		Play.NoErrors();
	}

	[Fact]
	public void AFireballFliesToItsTargetWhileCooldownManaAndRangeHoldTheNext()
	{
		Player player = Start();
		NPC bear = Spawn("Bear", player.transform.position + player.transform.forward * 8f);
		bear.statistics.canFight = false;
		EngineHost.Frames(3);
		Press(OptionManager.Get().keyAttack1);
		EngineHost.Wait(1f);
		// One fireball leaves the bear at 33; the same value after each later press means that
		// cast did not land.
		Assert.Equal(33f, bear.statistics.health.x);
		float mana = player.statistics.mana.x;
		// Pressed again at once: the cooldown holds it, and no mana is spent on it.
		Press(OptionManager.Get().keyAttack1);
		EngineHost.Wait(1f);
		Assert.Equal(33f, bear.statistics.health.x);
		Assert.True(player.statistics.mana.x >= mana);
		// 5 mana is too little for a fireball.
		player.statistics.mana.x = 5f;
		Press(OptionManager.Get().keyAttack1);
		EngineHost.Wait(1f);
		Assert.Equal(33f, bear.statistics.health.x);
		player.statistics.mana.x = 75f;
		// Moved 16 units further, 24 in all, the bear is out of range yet stays targeted.
		bear.transform.position += player.transform.forward * 16f;
		Press(OptionManager.Get().keyAttack1);
		EngineHost.Wait(2f);
		Assert.Equal(33f, bear.statistics.health.x);
		Assert.Equal(bear.gameObject, player.targetObject);
		Play.NoErrors();
	}

	[Fact]
	public void AKilledWolfGivesExperienceFiresItsEventAndCountsForTheQuest()
	{
		Player player = Start();
		NPC wolf = Spawn("Wolf", player.transform.position + player.transform.forward * 8f);
		// At 5 health one fireball kills; the event with one run left must reach 0 and the quest's
		// second objective count one.
		wolf.statistics.health.x = 5f;
		wolf.statistics.attackOnSight = false;
		GameEvent killed = (GameEvent)new GameObject("OnWolf").AddComponent(typeof(GameEvent));
		killed.data.identifier = "Killed_Wolf";
		killed.data.executionRemaining = 1;
		Quest quest = QuestManager.Get().quests[0];
		quest.questState = QuestStatus.Active;
		EngineHost.Frames(3);
		Press(OptionManager.Get().keyAttack1);
		EngineHost.Wait(4f);
		Assert.True(wolf == null);
		Assert.Equal(50, PlayerManager.Get().experience);
		Assert.Equal(0, killed.data.executionRemaining);
		Assert.Equal(1, quest.objectives[1].valueCurrent);
		Play.NoErrors();
	}

	[Fact]
	public void ThePlayerDiesAndWakesInTheDream()
	{
		Player player = Start();
		// 100 is more than the 45 health, so the player dies and the dream scene is loaded within
		// 3 s.
		player.LoseHealth(100f);
		EngineHost.Wait(3f);
		Assert.Equal("5_Dream", Application.loadedLevelName);
		Play.NoErrors();
	}

	[Fact]
	public void ExperienceRaisesLevelsWithPointsAndTheTenthUnlocksItsAchievement()
	{
		Start();
		PlayerManager players = PlayerManager.Get();
		int xp = 0;
		// Sums the experience of each level from the current one up to 10; one stat point comes
		// per level gained, so from level 1 nine points are added.
		for (int i = players.level; i < 10; i++)
			xp += players.experienceTable[i];
		int points = players.statPoints + 10 - players.level;
		players.StartCoroutine(players.ReceiveExperience(xp));
		EngineHost.Wait(3f);
		Assert.Equal(10, players.level);
		Assert.Equal(points, players.statPoints);
		Assert.True(ContentManager.Get().GetAchievement("level_10").unlocked);
		Assert.Contains(EngineHost.Drawn, t => t.Contains("level_10"));
		Play.NoErrors();
	}

	[Fact]
	public void TheShieldTurnsHitsIntoManaAParryVoidsThemAndEachPotionIsDrunkByItsKey()
	{
		Player player = Start();
		PlayerManager.Get().FinishCustomization();
		// Agility 0 rules out a parry, so the blocked hit shows in mana: 10 damage costs at least
		// 10 mana and no health.
		player.statistics.agility = 0;
		EngineHost.HoldKey(OptionManager.Get().keyBlock);
		EngineHost.Frames(2);
		Assert.True(player.statistics.blocking);
		float mana = player.statistics.mana.x;
		player.LoseHealth(10f);
		Assert.Equal(45f, player.statistics.health.x);
		Assert.True(player.statistics.mana.x <= mana - 10f);
		EngineHost.ReleaseKey(OptionManager.Get().keyBlock);
		EngineHost.Wait(1f);
		Assert.False(player.statistics.blocking);
		// Agility 120 parries the hit: neither health nor mana moves.
		player.statistics.agility = 120;
		mana = player.statistics.mana.x;
		player.LoseHealth(10f);
		Assert.Equal(45f, player.statistics.health.x);
		Assert.Equal(mana, player.statistics.mana.x);

		// GameHost's potions, each by its key: a half one above a fifth of the stat, else a full one, else the other size.
		foreach (string potion in new string[] { "Half health potion", "Full health potion", "Half mana potion", "Full mana potion" })
			ContentManager.Get().LootItem(potion);
		System.Action<KeyCode, string> drink = delegate (KeyCode key, string potion)
		{
			Press(key);
			EngineHost.Wait(2f);
			Assert.Null(ContentManager.Get().GetItem(potion));
		};
		// Against 45 health a fifth is 9: 30 is above it and takes the half potion, 5 is below and
		// takes the full one.
		player.statistics.health.x = 30f;
		drink(OptionManager.Get().keyPotionHealth, "Half health potion");
		player.statistics.health.x = 5f;
		drink(OptionManager.Get().keyPotionHealth, "Full health potion");
		Assert.Equal(45f, player.statistics.health.x);
		// At 5 mana the full potion goes first; the second drink at 5 finds only the half one
		// left.
		player.statistics.mana.x = 5f;
		drink(OptionManager.Get().keyPotionMana, "Full mana potion");
		player.statistics.mana.x = 5f;
		drink(OptionManager.Get().keyPotionMana, "Half mana potion");
		Assert.True(player.statistics.mana.x > 40f);
		Assert.Empty(PlayerManager.Get().inventory);
		Play.NoErrors();
	}

	[Fact]
	public void DrainingAWolfUnlocksItsFormAndAFullRageMeterStrikesAround()
	{
		Player player = Start();
		PlayerManager.Get().FinishCustomization();
		NPC wolf = Spawn("Wolf", player.transform.position + player.transform.forward * 3f);
		wolf.statistics.attackOnSight = false;
		EngineHost.Frames(3);
		// Draining the wolf 3 units ahead unlocks transformations[1], the form the other tests use
		// as the wolf.
		Press(OptionManager.Get().keyDrain);
		EngineHost.Wait(2f);
		Assert.True(PlayerManager.Get().transformations[1].available);

		// A full meter of 100, spent by the action key, drops to 0 and takes 30 off the wolf's 45.
		PlayerManager.Get().combatMeter = 100;
		Press(OptionManager.Get().keyAction);
		EngineHost.Wait(1f);
		Assert.Equal(0, PlayerManager.Get().combatMeter);
		Assert.Equal(15f, wolf.statistics.health.x);
		Play.NoErrors();
	}

	[Fact]
	public void LightBlowsFillTheRageMeterThatLightsTheCameraAndTheBracerThenDecays()
	{
		Player player = Start();
		NPC bear = Spawn("Bear", player.transform.position + player.transform.forward * 2f);
		bear.statistics.canFight = false;
		bear.statistics.health = new Vector2(500f, 500f);
		EngineHost.Frames(3);
		// At most 60 light blows, 20 frames apart, stopping as soon as the meter is full; the
		// bear's 500 health outlasts them.
		for (int i = 0; i < 60 && PlayerManager.Get().combatMeter < 100; i++)
			Press(OptionManager.Get().keyAttackLight, 20);
		Assert.Equal(100, PlayerManager.Get().combatMeter);
		EngineHost.Frame();
		ParticleEmitter bracer = System.Array.Find(player.GetComponentsInChildren<ParticleEmitter>(), p => p.name == "Bracer_L");
		Assert.True(Camera.main.animation.IsPlaying("CamRageOn"));
		Assert.True(bracer.emit);
		// The full meter holds through 9.5 s and has begun to fall by 10.5 s, when the rage
		// effects turn off.
		EngineHost.Wait(9.5f);
		Assert.Equal(100, PlayerManager.Get().combatMeter);
		EngineHost.Wait(1f);
		Assert.InRange(PlayerManager.Get().combatMeter, 90f, 99.9f);
		Assert.True(Camera.main.animation.IsPlaying("CamRageOff"));
		Assert.False(bracer.emit);
		Play.NoErrors();
	}

	[Fact]
	public void TheWolfFormTakesTheBodyBitesCostsManaEachSecondAndRevertsOnItsTimer()
	{
		Player player = Start();
		PlayerManager.Get().transformations[1].available = true;
		// Slot 1 holds the wolf, so keyTransform1 calls it.
		PlayerManager.Get().transformation1 = 1;
		Press(OptionManager.Get().keyTransform1);
		EngineHost.Wait(2f);
		Player wolf = PlayerManager.GetScript();
		Assert.Equal("Wolf", wolf.statistics.model);
		// The old player object is destroyed, and Unity's == then treats it as null.
		Assert.True(player == null);
		Assert.Equal(1, PlayerManager.Get().transformationIndex);
		// With regeneration at 0 the wolf's upkeep shows as at least 2 mana lost over 3 s.
		wolf.statistics.regeneration = 0f;
		float mana = wolf.statistics.mana.x;
		EngineHost.Wait(3f);
		Assert.True(wolf.statistics.mana.x <= mana - 2f);
		// 2.8 units ahead puts the bear within the bite's reach.
		NPC bear = Spawn("Bear", wolf.transform.position + wolf.transform.forward * 2.8f);
		bear.statistics.canFight = false;
		EngineHost.Frames(3);
		Press(OptionManager.Get().keyAttack1);
		EngineHost.Wait(1f);
		Assert.True(bear.statistics.health.x < 45f);
		// About 76 s after the key the form has run out and Dysan is back at index 0.
		EngineHost.Wait(70f);
		Assert.Equal("Dysan", PlayerManager.GetScript().statistics.model);
		Assert.Equal(0, PlayerManager.Get().transformationIndex);
		Play.NoErrors();
	}

	[Fact]
	public void AFormWithoutRoomIsRefusedAndLeavesThePlayersModifierToRunOutOnce()
	{
		Player player = Start();
		player.statistics.agility = 0;
		PlayerManager.Get().transformations[1].available = true;
		GameObject rock = new GameObject("Overhang"); // just above the head: no room for the new body
		rock.transform.position = player.transform.position + Vector3.up * 3.55f;
		rock.AddComponent(typeof(BoxCollider));
		// DamageIgnore 50 for 2 s has expired by the end of the 3 s wait, so 10 damage lands
		// whole: 45 to 35.
		player.SendMessage("ApplyModifier", new StatisticModifier { statistic = StatisticList.DamageIgnore, modification = 50, completionTime = 2f });
		Press(OptionManager.Get().keyTransform2);
		EngineHost.Wait(3f);
		Assert.Equal("Dysan", PlayerManager.GetScript().statistics.model);
		player.LoseHealth(10f);
		Assert.Equal(35f, player.statistics.health.x);
		Play.NoErrors();
	}

	[Fact]
	public void TheWolfsMightConcentrationAndFocusRaiseItsBiteHalveItsCostAndLengthenTheForm()
	{
		Start();
		PlayerManager players = PlayerManager.Get();
		players.transformations[1].available = true;
		// Three points buy the three wolf skills: a bite of 15, a cost of 4 to 6 mana and a form
		// still up about 66 s after the key.
		players.skillPoints = 3;
		foreach (string skill in new[] { "Might", "Concentration", "Focus 3" })
			players.AcquireSkill(1, skill);
		Press(OptionManager.Get().keyTransform2);
		EngineHost.Wait(2f);
		Player wolf = PlayerManager.GetScript();
		NPC bear = Spawn("Bear", wolf.transform.position + wolf.transform.forward * 2.8f);
		bear.statistics.canFight = false;
		EngineHost.Frames(3);
		float mana = wolf.statistics.mana.x;
		Press(OptionManager.Get().keyAttack1, 3);
		Assert.InRange(wolf.statistics.mana.x, mana - 6f, mana - 4f);
		EngineHost.Wait(1f);
		Assert.Equal(45f - 15f, bear.statistics.health.x);
		EngineHost.Wait(63f);
		Assert.Equal("Wolf", PlayerManager.GetScript().statistics.model);
		Play.NoErrors();
	}

	[Fact]
	public void AWolfSeesThePlayerComesAndBites()
	{
		Player player = Start();
		// Agility 0 keeps the player from parrying, so a bite shows in health.
		player.statistics.agility = 0;
		NPC wolf = Spawn("Wolf", player.transform.position + player.transform.forward * 8f);
		EngineHost.Wait(6f);
		Assert.True(wolf.statistics.fighting);
		Assert.True(player.statistics.health.x < 45f);
		Play.NoErrors();
	}

	[Fact]
	public void TheCompanionFollowsTeleportsBackAndFightsThePlayersTarget()
	{
		Player player = Start();
		player.transform.position = new Vector3(5f, 0f, 5f); // the origin stands for "no waypoint"
		Companion qwon = (Companion)((GameObject)Object.Instantiate(Resources.Load("Creatures/Qwon"), player.transform.position + Vector3.back * 20f, Quaternion.identity)).GetComponent(typeof(Companion));
		EngineHost.Wait(4f);
		// From 20 units behind, the companion must be within 15 after 4 s.
		Assert.True(Vector3.Distance(qwon.transform.position, player.transform.position) < 15f);
		// Placed 40 units behind, it must be within 35 after only 2 s, the teleport back.
		qwon.transform.position = player.transform.position + Vector3.back * 40f;
		EngineHost.Wait(2f);
		Assert.True(Vector3.Distance(qwon.transform.position, player.transform.position) < 35f);
		player.transform.rotation = Quaternion.LookRotation(Vector3.right); // the fireball's line clear of the player
		NPC bear = Spawn("Bear", player.transform.position + Vector3.right * 8f);
		bear.statistics.attackOnSight = false;
		EngineHost.Frames(3);
		// Puts the player in a fight for 10 s so the companion takes up the player's target.
		player.StartCoroutine(player.SetFighting(10f));
		EngineHost.Wait(4f);
		Assert.True(bear.statistics.health.x < 45f);
		Play.NoErrors();
	}

	[Fact]
	public void DamageIgnoreAndLockdownModifiersHoldForTheirTimeThenExpireAndHealingRestores()
	{
		Player player = Start();
		NPC rabbit = Spawn("Rabbit", player.transform.position + Vector3.right * 30f);
		EngineHost.Frames(2);
		// DamageIgnore 50 halves the 20 damage: 45 to 35; after 3 s it and the 1 s lockdown are
		// gone, so 10 more lands whole: 25.
		rabbit.SendMessage("ApplyModifier", new StatisticModifier { statistic = StatisticList.DamageIgnore, modification = 50, completionTime = 2f });
		rabbit.SendMessage("ApplyModifier", new StatisticModifier { statistic = StatisticList.Lockdown, completionTime = 1f });
		rabbit.SendMessage("LoseHealth", 20f);
		Assert.Equal(35f, rabbit.statistics.health.x);
		Assert.NotEmpty(rabbit.statistics.lockdowns);
		EngineHost.Wait(3f);
		Assert.Empty(rabbit.statistics.lockdowns);
		rabbit.SendMessage("LoseHealth", 10f);
		Assert.Equal(25f, rabbit.statistics.health.x);
		// Heal 100 over 1 s stops at the full 45.
		rabbit.SendMessage("ApplyModifier", new StatisticModifier { statistic = StatisticList.Heal, modification = 100, completionTime = 1f });
		EngineHost.Wait(3f);
		Assert.Equal(45f, rabbit.statistics.health.x);
		Play.NoErrors();
	}

	[Fact]
	public void BuyingSkillsSpendsPointsTeachesAttacksAndAFullTreeShowsItsAchievement()
	{
		Start();
		PlayerManager players = PlayerManager.Get();
		players.skillPoints = 4;
		Action shield = players.transformations[0].attackSpecial[1];
		Assert.False(shield.available);
		// Two Shield calls cost one point in all: 4 to 3; the other three skills spend the rest.
		players.AcquireSkill("Shield");
		players.AcquireSkill("Shield");
		Assert.True(shield.available);
		Assert.Equal(3, players.skillPoints);
		players.AcquireSkill("Might");
		players.AcquireSkill("Concentration");
		// skill_One stays locked until the last skill of the tree is bought.
		Assert.False(ContentManager.Get().GetAchievement("skill_One").unlocked);
		players.AcquireSkill("Focus 3");
		Assert.Equal(0, players.skillPoints);
		Assert.True(ContentManager.Get().GetAchievement("skill_One").unlocked);
		EngineHost.Wait(3f);
		Assert.Contains("'system-Achievementskill_One'", Play.Drawn);
		Play.NoErrors();
	}

	[Fact]
	public void TheIllnessForcesTheIllBodyAndTheCureTheHealthyOne()
	{
		Start();
		DysanTransformer illness = (DysanTransformer)new GameObject("Illness").AddComponent(typeof(DysanTransformer));
		illness.forceTransformation = true;
		illness.MakeIll();
		EngineHost.Wait(2f);
		Assert.Equal("Dysan_ill", PlayerManager.GetScript().statistics.model);
		Assert.Equal(1, ContentManager.Get().GetMemory("isIll"));
		illness.MakeHealthy();
		EngineHost.Wait(2f);
		Assert.Equal("Dysan", PlayerManager.GetScript().statistics.model);
		Play.NoErrors();
	}

	[Fact]
	public void ACurseConfusesAndBurnsItsTargetAndFearMakesItFlee()
	{
		Player player = Start();
		NPC wolf = Spawn("Wolf", player.transform.position + player.transform.forward * 6f);
		wolf.statistics.attackOnSight = false;
		EngineHost.Frames(3);
		// attack1 = 3 puts the curse on the first attack key.
		player.statistics.attack1 = 3;
		Press(OptionManager.Get().keyAttack1);
		EngineHost.Wait(1.5f);
		Assert.False(wolf.statistics.canFight);
		Assert.Equal(IdleMode.Wander, wolf.statistics.idleMode);
		Assert.True(wolf.statistics.health.x < 45f);
		// The confusion is over by 6.5 s after the cast.
		EngineHost.Wait(5f);
		Assert.True(wolf.statistics.canFight);

		float distance = Vector3.Distance(wolf.transform.position, player.transform.position);
		// A 1 s fear must push the wolf more than 2 units further away within 0.5 s, and its
		// lockdown is gone by 1.5 s.
		wolf.SendMessage("ApplyModifier", new StatisticModifier { statistic = StatisticList.Fear, completionTime = 1f });
		EngineHost.Wait(0.5f);
		Assert.True(Vector3.Distance(wolf.transform.position, player.transform.position) > distance + 2f);
		EngineHost.Wait(1f);
		Assert.Empty(wolf.statistics.lockdowns);
		Play.NoErrors();
	}

	// A thing a level places that blows and spells can hit: its box, a kinematic body and its marker.
	static GameObject Target(string name, Vector3 position)
	{
		// The box is centred one unit up, and the kinematic body keeps physics from moving it.
		GameObject target = new GameObject(name);
		target.transform.position = position;
		((BoxCollider)target.AddComponent(typeof(BoxCollider))).center = Vector3.up;
		((Rigidbody)target.AddComponent(typeof(Rigidbody))).isKinematic = true;
		((TargetMarker)target.AddComponent(typeof(TargetMarker))).attackable = true;
		return target;
	}

	[Fact]
	public void AStrongBlowOnATargetDummyRelaysItsDamageAndWarnsTheSentry()
	{
		Player player = Start();
		GameObject dummy = Target("Dummy", player.transform.position + player.transform.forward * 6f);
		GameObject body = new GameObject("DummyBody");
		TargetDummy target = (TargetDummy)body.AddComponent(typeof(TargetDummy));
		target.health = new Vector2(20f, 20f);
		target.hurtEvent = "DummyHurt";
		((AttackRelay)dummy.AddComponent(typeof(AttackRelay))).target = body;
		((EventOnDamage)dummy.AddComponent(typeof(EventOnDamage))).eventIdentifier = "DummyStruck";
		((AttackSentry)dummy.AddComponent(typeof(AttackSentry))).targets = new string[] { "Wolf" };
		// The wolf 30 units aside has attackOnSight off; only the sentry, which lists "Wolf", can
		// turn it back on.
		NPC wolf = Spawn("Wolf", player.transform.position + Vector3.right * 30f);
		wolf.statistics.attackOnSight = false;
		GameEvent hurt = (GameEvent)new GameObject("OnHurt").AddComponent(typeof(GameEvent));
		hurt.data.identifier = "DummyHurt";
		hurt.data.executionRemaining = 1;
		GameEvent struck = (GameEvent)new GameObject("OnStruck").AddComponent(typeof(GameEvent));
		struck.data.identifier = "DummyStruck";
		struck.data.executionRemaining = 1;
		EngineHost.Frames(3);
		Assert.Equal(dummy, player.targetObject);
		Press(OptionManager.Get().keyAttackStrong);
		EngineHost.Wait(1.5f);
		Assert.True(target.health.x < 20f);
		Assert.Equal(0, hurt.data.executionRemaining);
		Assert.Equal(0, struck.data.executionRemaining);
		Assert.True(wolf.statistics.attackOnSight);
		Play.NoErrors();
	}

	[Fact]
	public void FireballsOnADummyARelayStoneAndABarrelReachTheirReceivers()
	{
		Player player = Start();
		Vector3 front = player.transform.position + player.transform.forward * 8f;
		TargetDummy dummy = (TargetDummy)Target("Dummy", front).AddComponent(typeof(TargetDummy));
		dummy.health = new Vector2(20f, 20f);
		NPC wolf = Spawn("Wolf", player.transform.position + Vector3.right * 30f);
		wolf.statistics.attackOnSight = false;
		GameObject stone = Target("Stone", front + Vector3.right * 60f);
		((AttackRelay)stone.AddComponent(typeof(AttackRelay))).target = wolf.gameObject;
		GameObject barrel = Target("Barrel", front + Vector3.right * 90f);
		((EventOnDamage)barrel.AddComponent(typeof(EventOnDamage))).eventIdentifier = "BarrelStruck";
		GameEvent struck = (GameEvent)new GameObject("OnStruck").AddComponent(typeof(GameEvent));
		struck.data.identifier = "BarrelStruck";
		struck.data.executionRemaining = 5;
		// Each target in turn is put on the same spot 8 units ahead, then moved 200 units away, so
		// only one is targetable at a time.
		foreach (GameObject target in new GameObject[] { dummy.gameObject, stone, barrel })
		{
			target.transform.position = front;
			EngineHost.Frames(3);
			Assert.Equal(target, player.targetObject);
			Press(OptionManager.Get().keyAttack1);
			EngineHost.Wait(2f);
			target.transform.position += Vector3.left * 200f;
		}
		Assert.True(dummy.health.x < 20f);
		Assert.Equal(player.gameObject, wolf.lastAttacker);
		// 5 runs left down to 4: the barrel's event fired once.
		Assert.Equal(4, struck.data.executionRemaining);
		Play.NoErrors();
	}

	[Fact]
	public void ACursedTargetDummyDiesOnceUnderItsBurn()
	{
		Player player = Start();
		TargetDummy dummy = (TargetDummy)Target("Dummy", player.transform.position + player.transform.forward * 6f).AddComponent(typeof(TargetDummy));
		// With 2 health under the burn, health must stop at 0 and the death event, from 5 runs,
		// fire only once.
		dummy.health = new Vector2(2f, 2f);
		dummy.deathEvent = "DummyDead";
		GameEvent dead = (GameEvent)new GameObject("OnDead").AddComponent(typeof(GameEvent));
		dead.data.identifier = "DummyDead";
		dead.data.executionRemaining = 5;
		EngineHost.Frames(3);
		player.statistics.attack1 = 3;
		Press(OptionManager.Get().keyAttack1);
		EngineHost.Wait(3f);
		Assert.Equal(0f, dummy.health.x);
		Assert.Equal(4, dead.data.executionRemaining);
		Play.NoErrors();
	}

	[Fact]
	public void AnNpcWalksItsWaypointsAndSleepsFarFromThePlayer()
	{
		Player player = Start();
		NPC near = Spawn("Rabbit", player.transform.position + Vector3.right * 10f);
		near.statistics.idleMode = IdleMode.Waypoint;
		near.statistics.waypointMode = WaypointMode.OneWay;
		// OneWay along two points; the rabbit must be within 2 units of the second after 12 s.
		near.statistics.waypoints = new Waypoint[] { new Waypoint { waypoint = near.transform.position + Vector3.forward * 6f }, new Waypoint { waypoint = near.transform.position + Vector3.forward * 6f + Vector3.right * 6f } };
		// The rabbit 200 units off must not move at all while far from the player.
		NPC far = Spawn("Rabbit", player.transform.position + Vector3.right * 200f);
		far.statistics.idleMode = IdleMode.Wander;
		Vector3 farStart = far.transform.position;
		EngineHost.Wait(12f);
		Assert.True(Vector3.Distance(near.transform.position, near.statistics.waypoints[1].waypoint) < 2f);
		Assert.Equal(farStart, far.transform.position);
		Play.NoErrors();
	}

	[Fact]
	public void ABearShortOfManaForItsShockwaveChoosesItsBite()
	{
		Player player = Start();
		player.statistics.agility = 0;
		NPC bear = Spawn("Bear", player.transform.position + player.transform.forward * 6f);
		// 10 mana is short of the shockwave, and it must end at 10, unspent.
		bear.statistics.mana.x = 10f;
		EngineHost.Wait(6f);
		Assert.True(player.statistics.health.x < 45f);
		Assert.Equal(10f, bear.statistics.mana.x);
		Play.NoErrors();
	}

	[Fact]
	public void AFightingDrakelingWithoutAttacksComesToThePlayer()
	{
		Player player = Start();
		NPC drakeling = Spawn("Drakeling", player.transform.position + player.transform.forward * 8f);
		drakeling.statistics.canFight = drakeling.statistics.attackOnSight = true;
		EngineHost.Wait(6f);
		// It must stop between 1.5 and 4 units off, close in but not on the player.
		Assert.InRange(Vector3.Distance(drakeling.transform.position, player.transform.position), 1.5f, 4f);
		Assert.True(drakeling.statistics.fighting);
		Play.NoErrors();
	}

	[Fact]
	public void WolvesCrowdingThePlayerTakeTurnsParrying()
	{
		Player player = Start();
		player.statistics.agility = 120; // the player parries every bite, so the fight lasts
		NPC[] wolves = { Spawn("Wolf", player.transform.position + Vector3.right * 2.5f), Spawn("Wolf", player.transform.position + Vector3.left * 2.5f), Spawn("Wolf", player.transform.position + Vector3.forward * 2.5f) };
		bool[] parried = new bool[3];
		// Over 300 frames each wolf must be seen at least once in its parade animation with a
		// Parade lockdown.
		for (int frame = 0; frame < 300; frame++)
		{
			EngineHost.Frame();
			for (int i = 0; i < 3; i++)
				parried[i] |= wolves[i].animation.IsPlaying("parade") && System.Array.Exists(wolves[i].statistics.lockdowns, l => l.identifier == "Parade");
		}
		Assert.All(parried, Assert.True);
		Assert.Equal(45f, player.statistics.health.x);
		Play.NoErrors();
	}

	[Fact]
	public void TheWolfCostsManaOnceASecondAndTheBaseFormKeyBringsBackDysanWhoCostsNone()
	{
		Start();
		PlayerManager.Get().transformations[1].available = true;
		Press(OptionManager.Get().keyTransform2);
		EngineHost.Wait(2f);
		Statistics statistics = PlayerManager.GetScript().statistics;
		Assert.Equal("Wolf", statistics.model);
		// 75 falling to 71–73 over 3 s allows 2 to 4 mana, about one charge per second.
		statistics.mana.x = 75f;
		EngineHost.Wait(3f);
		Assert.InRange(statistics.mana.x, 71f, 73f);
		Press(OptionManager.Get().keyTransform0);
		EngineHost.Wait(2f);
		Assert.Equal("Dysan", PlayerManager.GetScript().statistics.model);
		Assert.Equal(0, PlayerManager.Get().transformationIndex);
		Assert.NotEmpty(PlayerManager.GetScript().statistics.attackLight);
		Assert.True(PlayerManager.GetScript().statistics.canClimb && PlayerManager.GetScript().statistics.speedClimb > 0f);
		float mana = statistics.mana.x;
		EngineHost.Wait(3f);
		Assert.True(statistics.mana.x > mana, "mana " + mana + " then " + statistics.mana.x);
		Play.NoErrors();
	}
}
