// Combat's prefabs and data: the spells the actions spawn ("Spells/…": a projectile, areas (a shockwave, a bite), instant casts),
// the effects the content manager spawns (shield, impacts, falls), the NPC creatures ("Creatures/…": the forms
// Wolf, Bear, Drakeling, Rabbit, the companion Qwon), the attacks of the forms and the player's combos,
// the weapon gizmo, sounds and dash effect of the player's bodies, the rage attack and the achievements of growth.
// Runs after the levels and the content, whose player prefabs and forms it arms. Art stays blank.
using System.Collections.Generic;
using UnityEngine;
using static GameSpecific;

public static partial class GameHost
{
	static readonly string[] CombatClips = { "idle", "idle1", "idlefight", "walk1", "run", "hurt1", "death1", "energize", "block", "drain", "cast", "rage", "parade", "LightAttack1", "LightAttack2", "LightAttack3", "StrongAttack1", "StrongAttack2", "StrongAttack3", "Bite", "Shield" };

	static partial void RegisterCombat()
	{
		GameObject system = (GameObject)Resources.Load("$GameSystem");
		ContentManager content = (ContentManager)system.GetComponent(typeof(ContentManager));
		PlayerManager players = (PlayerManager)system.GetComponent(typeof(PlayerManager));

		content.shield = Effect("Effects/Shield", 0f);
		content.shield.AddComponent(typeof(ParticleEmitter));
		content.impact = content.impactBlock = content.impactCritter = content.impactHuman = content.impactMonster = content.impactUndead = content.impactQwon
			= content.impactOrc = content.impactDrakeling = content.impactElemental = content.impactBrigand = content.impactWildlife = content.impactMechanical = Effect("Effects/Impact", 1f);
		content.fallLow = content.fallHigh = Effect("Effects/Fall", 1f);
		if (content.transformation == null)
			content.transformation = Effect("Effects/Transformation", 1f);
		// The full rage meter's looped sound, which the meter finds again by its name ("Audio - RageEffect").
		content.soundRageEffect = new AudioClip("RageEffect", 2f);

		Projectile fireball = (Projectile)Spell("Spells/Fireball", typeof(Projectile), 3f, 0.5f);
		fireball.speed = 20f;
		fireball.trackTarget = fireball.collisionDestroy = fireball.impactEffect = true;
		Spell("Spells/Shockwave", typeof(AreaOfEffect), 0.5f, 6f);
		Spell("Spells/Bite", typeof(AreaOfEffect), 0.3f, 2f);
		Spell("Spells/drain", typeof(InstantCast), 1f, 0f);
		Spell("Spells/Curse", typeof(InstantCast), 1f, 0f);

		// The player's bodies get what combat plays and arms on them.
		foreach (string model in new string[] { "Dysan", "Dhaila", "Dysan_ill" })
			ArmBody((GameObject)Resources.Load("Creatures/" + model), true);
		// The forms' idle clips (those their bodies hold) and attacks, and Dysan's combos, which the default statistics share.
		foreach (TransformationInfo form in players.transformations)
		{
			form.idleAnimations = new string[] { "idle", "idle1" };
			foreach (Action attack in form.attackSpecial)
				Arm(attack);
		}
		foreach (TransformationInfo form in players.transformationsPassive)
			form.idleAnimations = new string[] { "idle", "idle1" };
		TransformationInfo dysan = players.transformations[0];
		dysan.attackLight = new Action[] { Melee("LightAttack1", ActionType.Light), Melee("LightAttack2", ActionType.Light), Melee("LightAttack3", ActionType.Light) };
		dysan.attackStrong = new Action[] { Melee("StrongAttack1", ActionType.Strong), Melee("StrongAttack2", ActionType.Strong), Melee("StrongAttack3", ActionType.Strong) };
		foreach (Statistics statistics in new Statistics[] { players.defaultDysan, players.playerStatistics })
		{
			statistics.attackLight = dysan.attackLight;
			statistics.attackStrong = dysan.attackStrong;
			statistics.actions = dysan.attackSpecial;
			statistics.rangeMinimum = 1f;
			statistics.rangeMaximum = 20f;
		}
		// The rage meter's attack: a shockwave around the player.
		players.combatMeterAttack = Arm(new Action("RageAttack", "rage", "Shockwave") { available = true, damage = 30f, pushback = 2, pushup = 2 });

		NPCPrefab("Wolf", CreatureFamily.Wildlife, typeof(NPC), Bite(Melee("Bite", ActionType.Special)));
		NPCPrefab("Bear", CreatureFamily.Monster, typeof(NPC), Bite(Melee("Bite", ActionType.Special)), Arm(new Action("Shockwave") { available = true }));
		NPCPrefab("Rabbit", CreatureFamily.Critter, typeof(NPC));
		NPCPrefab("Drakeling", CreatureFamily.Drakeling, typeof(NPC));
		NPCPrefab("Qwon", CreatureFamily.Qwon, typeof(Companion), Arm(new Action("Fireball") { available = true }));

		// Blocking and draining come with the end of the first customization (FinishCustomization sets it to 1).
		List<GameMemory> memories = new List<GameMemory>(content.memories);
		memories.Add(new GameMemory("canDrain", 0));
		content.memories = memories.ToArray();

		// The achievements of growth: skill trees, levels, drained forms, kills, quests and artefacts.
		List<AchievementInfo> achievements = new List<AchievementInfo>(content.achievements);
		foreach (string identifier in new string[] { "skill_One", "skill_Two", "skill_Three", "level_10", "level_20", "level_30", "drain_Half", "drain_All", "kill_Wolf", "kill_Bear", "quest_Primary", "quest_Secondary", "items_Artefacts" })
		{
			AchievementInfo achievement = new AchievementInfo { identifier = identifier };
			achievement.displayName[0] = achievement.displayName[1] = achievement.description[0] = achievement.description[1] = identifier;
			achievements.Add(achievement);
		}
		content.achievements = achievements.ToArray();
	}

	static GameObject Effect(string path, float lifespan)
	{
		GameObject effect = EngineHost.NewPrefab(path);
		if (lifespan > 0f)
			((SelfDestruction)effect.AddComponent(typeof(SelfDestruction))).delay = lifespan;
		return effect;
	}

	// A spell with its trigger (none for an instant cast) and a rigidbody so that its trigger meets the creatures'.
	static Spell Spell(string path, System.Type type, float lifespan, float size)
	{
		GameObject prefab = EngineHost.NewPrefab(path);
		if (size > 0f)
		{
			((BoxCollider)prefab.AddComponent(typeof(BoxCollider))).isTrigger = true;
			prefab.transform.localScale = Vector3.one * size;
			((Rigidbody)prefab.AddComponent(typeof(Rigidbody))).isKinematic = true;
		}
		Spell spell = (Spell)prefab.AddComponent(type);
		spell.lifespan = lifespan;
		return spell;
	}

	// The attack data of the spells by name: each spawns its spell, plays the clip of its name.
	static Action Arm(Action action)
	{
		action.animation = action.identifier == "RageAttack" ? "rage" : "cast";
		action.identifiers[0] = action.identifiers[1] = action.thumbnail = action.identifier;
		action.instantiateDelay = 0.3f;
		action.instantiateOffset = new Vector3(0f, 1f, 1f);
		action.targetRequired = action.identifier != "Shockwave" && action.identifier != "RageAttack";
		action.rangeMaximum = action.targetRequired ? 20f : 4f;
		action.cooldown = 2f;
		if (action.identifier == "Shockwave" || action.identifier == "RageAttack")
		{
			action.instantiateModel = "Shockwave";
			action.instantiateOffset = Vector3.zero;
			action.pushback = action.pushup = 2;
			action.manaCost = action.identifier == "Shockwave" ? 15 : 0;
			action.damage = action.identifier == "Shockwave" ? 15f : action.damage;
		}
		else if (action.identifier == "Curse")
		{
			action.instantiateModel = "Curse";
			action.instantiateType = ActionSpawnType.TargetRelative;
			action.instantiateOffset = Vector3.zero;
			action.manaCost = 10;
			action.damage = 0f;
			action.damageOverTime = new Vector3(2f, 0.5f, 2f);
			action.modifierTarget = new StatisticModifier[] { new StatisticModifier { statistic = StatisticList.Confuse, completionTime = 5f } };
		}
		else if (action.identifier != "Fireball")
			return action.identifier == "Bite" ? Bite(Melee("Bite", ActionType.Special, action)) : Melee(action.identifier, ActionType.Special, action);
		else
		{
			action.instantiateModel = "Fireball";
			action.manaCost = 10;
			action.damage = action.damage != 0f ? action.damage : 12f;
			action.pushback = 1;
		}
		return action;
	}

	// A blow of the weapon gizmo; light and strong ones take their damage from the attack statistic.
	static Action Melee(string identifier, ActionType type, Action action = null)
	{
		action = action ?? new Action(identifier) { available = true, damage = 8f };
		action.animation = identifier;
		action.type = type;
		action.meleeDelay = action.instantiateDelay = 0.2f;
		action.meleeDuration = 0.4f;
		action.meleeOneHit = true;
		action.pushback = 1;
		action.rangeMinimum = 0.5f;
		action.rangeMaximum = 3f;
		action.cooldown = 1f;
		action.meleeGizmos = new string[] { "Weapon" };
		action.pushup = type == ActionType.Strong ? 1 : 0;
		action.identifiers[0] = action.identifiers[1] = action.thumbnail = identifier;
		return action;
	}

	// The creatures' blow: a small area in front of the jaws (no weapon gizmo moves without animation).
	static Action Bite(Action bite)
	{
		bite.meleeGizmos = new string[0];
		bite.instantiateModel = "Bite";
		bite.instantiateOffset = new Vector3(0f, 1f, 1.5f);
		return bite;
	}

	// The clips combat and the player's moves play (any body may be the player's form), the player's weapon gizmo in
	// front of the body (off until a blow arms it) and the sounds of its blows and steps (SoundFX, whose steps a
	// SoundFXModifier swaps), the dash effect, the follow point and the ladder camera.
	static void ArmBody(GameObject body, bool player)
	{
		Animation animation = (Animation)body.GetComponent(typeof(Animation)) ?? (Animation)body.AddComponent(typeof(Animation));
		foreach (string[] clips in new string[][] { CombatClips, PlayerClips })
			foreach (string clip in clips)
				if (animation.GetClip(clip) == null)
					animation.AddClip(new AnimationClip(clip, 1f), clip);
		if (animation.clip == null)
			animation.clip = animation.GetClip("idle");
		if (player)
		{
			GameObject weapon = new GameObject("Weapon");
			weapon.transform.parent = body.transform;
			weapon.transform.localPosition = new Vector3(0f, 1f, 1.5f);
			BoxCollider blade = (BoxCollider)weapon.AddComponent(typeof(BoxCollider));
			blade.isTrigger = true;
			blade.size = new Vector3(1.5f, 1f, 2f);
			blade.enabled = false;
			((MeleeGizmo)weapon.AddComponent(typeof(MeleeGizmo))).gizmoColliders = new Collider[] { blade };
			SoundFX sounds = (SoundFX)body.AddComponent(typeof(SoundFX));
			sounds.listAttacks = new AudioClip[] { new AudioClip("attack", 0.5f) };
			sounds.list1 = new AudioClip[] { new AudioClip("step", 0.5f) };
		}
		GameObject dash = new GameObject("DashEffect");
		dash.transform.parent = body.transform;
		dash.AddComponent(typeof(ParticleEmitter));
		if (body.transform.Find("Suivi") == null)
		{
			GameObject follow = new GameObject("Suivi");
			follow.transform.parent = body.transform;
			follow.transform.localPosition = new Vector3(0f, 1.5f, 0f);
		}
		if (body.transform.Find("LadderCamera") == null)
			AddLadderCamera(body);
	}

	// An NPC of that family with its actions, default statistics and fighting on sight.
	static void NPCPrefab(string model, CreatureFamily family, System.Type type, params Action[] actions)
	{
		NPCBody(EngineHost.NewPrefab("Creatures/" + model), model, family, type, actions);
	}

	// Such an NPC on a prefab of any path (the multiplayer creature's too): controller, sound, clips, statistics.
	static void NPCBody(GameObject prefab, string model, CreatureFamily family, System.Type type, params Action[] actions)
	{
		prefab.AddComponent(typeof(CharacterController));
		prefab.AddComponent(typeof(AudioSource));
		ArmBody(prefab, false);
		Creature creature = (Creature)prefab.AddComponent(type);
		Statistics statistics = creature.statistics;
		statistics.identifier = statistics.model = statistics.thumbnail = model;
		statistics.family = family;
		statistics.attack = statistics.agility = statistics.vitality = statistics.magic = 3;
		statistics.health = new Vector2(45f, 45f);
		statistics.mana = new Vector2(75f, 75f);
		statistics.speedWalk = 1f;
		statistics.speedRun = 2f;
		statistics.rangeMaximum = 15f;
		statistics.idleAnims = new string[] { "idle" };
		statistics.paradeAnims = new string[] { "parade" };
		statistics.actions = actions;
		statistics.canFight = actions.Length > 0;
		statistics.canRun = true;
		statistics.attackOnSight = actions.Length > 0;
		statistics.deathEvent = "Killed_" + model;
		if (creature is NPC)
			((NPC)creature).experience = 50;
	}
}
