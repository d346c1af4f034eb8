/*
 * Holds a creature's whole setup as one serializable data object: its stats, abilities, actions,
 * animations, AI behaviour, waypoints, items, live state flags and player progress. GetClone
 * builds a new object from a chosen subset of these fields. GetPackage builds on GetClone to make
 * a snapshot for restoring the creature later. Before cloning, it clears the source's own
 * temporary modifiers. It then adds the current transform, the AI settings that GetClone skips,
 * and the player progress read from the global managers.
 */
using UnityEngine;
using System;
/// <summary>
/// Serializable lets Unity save this plain class and show it as a nested field in the inspector.
/// </summary>
[Serializable]

public class Statistics
{
	public string identifier = string.Empty;
	/// <summary>
	/// Always starts with 12 empty slots; GetClone does not copy it, so a clone gets a fresh array
	/// of 12 nulls.
	/// </summary>
	public string[] identifiers = new string[12];
	public string development = string.Empty;
	public Vector2 health = Vector2.zero;
	public Vector2 mana = Vector2.zero;
	public float speedWalk;
	public float speedRun;
	public float speedClimb;
	public int jumpHeight;
	public int attack;
	public int agility;
	public int vitality;
	public int magic;
	public float regeneration;
	/// <summary>
	/// Temporary bonuses; GetClone does not carry them, and GetPackage zeroes the source's entries
	/// in place.
	/// </summary>
	public GameSpecific.StatisticModifier[] modifiers = new GameSpecific.StatisticModifier[0];
	public float rangeMinimum;
	public float rangeMaximum;
	/// <summary>
	/// Defaults to 1 rather than 0, unlike the other numeric fields.
	/// </summary>
	public float manaCostPerSecond = 1;
	public GameSpecific.CreatureSkillLevel skillLevel = GameSpecific.CreatureSkillLevel.Standard;
	public GameSpecific.CreatureFamily family = GameSpecific.CreatureFamily.Human;
	public string model = string.Empty;
	public string modelReload = string.Empty;
	public string thumbnail = string.Empty;
	[HideInInspector] public string targetIdentifier = string.Empty;
	public GameSpecific.SkillTree skillTree = new GameSpecific.SkillTree();
	public Action[] attackLight = new Action[0];
	public Action[] attackStrong = new Action[0];
	public Action[] actions = new Action[0];
	public float damageRetribution;
	public float damageIgnore;
	public float damageIncrease;
	public float durationIncrease;
	public float manaCostReduction;
	public GameSpecific.AnimationSetting[] animations = new GameSpecific.AnimationSetting[0];
	public GameSpecific.CreatureLockdown[] lockdowns = new GameSpecific.CreatureLockdown[0];
	/// <summary>
	/// Hidden and never copied, so clones and packages start with no cooldowns.
	/// </summary>
	[HideInInspector] public GameSpecific.ActionCooldown[] cooldowns = new GameSpecific.ActionCooldown[0];
	public string[] idleAnims = new string[0];
	public string[] paradeAnims = new string[0];
	public float idleTimer;
	public Vector2 ladderOffset = Vector2.zero;
	public Vector3 objectOffset = Vector3.zero;
	public bool attackOnSight;
	public GameSpecific.AgressivityLevel agressivity = GameSpecific.AgressivityLevel.Average;
	public bool canFight;
	public bool canRun;
	public bool canJump;
	public bool canFly;
	public bool canClimb;
	public bool canBalance;
	public bool canPush;
	public bool canUseDoor;
	public bool canHold;
	public bool canBlock;
	public bool alwaysActive;
	/// <summary>
	/// An int of -1 sets every bit of the mask, so detection covers all layers by default.
	/// </summary>
	public LayerMask detectionMask = -1;
	public GameSpecific.IdleMode idleMode = GameSpecific.IdleMode.Immobile;
	public GameSpecific.WaypointMode waypointMode = GameSpecific.WaypointMode.OneWayLoop;
	public GameSpecific.Waypoint[] waypoints = new GameSpecific.Waypoint[0];
	public string deathEvent = string.Empty;
	public GameSpecific.ItemList[] itemLists = new GameSpecific.ItemList[0];
	public int itemRating;
	public bool detectCollision = true;

	/// <summary>
	/// These flags are hidden from the inspector but stay public. GetClone carries over only
	/// running, and GetPackage forces dead, fighting and attacking to false.
	/// </summary>
	[HideInInspector] public bool player;
	[HideInInspector] public bool dead;
	[HideInInspector] public bool fighting;
	[HideInInspector] public bool attacking;
	[HideInInspector] public bool rotating;
	[HideInInspector] public bool running;
	[HideInInspector] public bool jumping;
	[HideInInspector] public bool flying;
	[HideInInspector] public bool climbing;
	[HideInInspector] public bool balancing;
	[HideInInspector] public bool holding;
	[HideInInspector] public bool blocking;
	/// <summary>
	/// Filled only by GetPackage, from the creature's transform.
	/// </summary>
	[HideInInspector] public Vector3 position = Vector3.zero;
	[HideInInspector] public Quaternion rotation = Quaternion.identity;
	public int attack1;
	public int attack2 = 1;
	public int attack3 = 2;
	public int statPoints;
	public int skillPoints;
	public GameSpecific.AchievementInfo[] achievements;
	/// <summary>
	/// Level starts at 1, while experience starts at 0.
	/// </summary>
	[HideInInspector] public int level = 1;
	[HideInInspector] public int experience;

	/// <summary>
	/// Shallow copy: arrays, skill tree and achievements are shared with the source, and fields
	/// such as modifiers, lockdowns, cooldowns and live state flags other than running keep their
	/// defaults.
	/// </summary>
	public virtual Statistics GetClone ()
	{
		// Field initializers give every field that is not assigned below its default, such as
		// empty arrays and a 12-slot identifiers array.
		Statistics st = new Statistics();
		st.identifier = identifier;
		st.development = development;
		st.health = health;
		st.mana = mana;
		st.speedWalk = speedWalk;
		st.speedRun = speedRun;
		st.speedClimb = speedClimb;
		st.jumpHeight = jumpHeight;
		st.attack = attack;
		st.agility = agility;
		st.vitality = vitality;
		st.magic = magic;
		st.regeneration = regeneration;
		st.rangeMinimum = rangeMinimum;
		st.rangeMaximum = rangeMaximum;
		st.manaCostPerSecond = manaCostPerSecond;
		st.skillLevel = skillLevel;
		st.family = family;
		st.model = model;
		st.modelReload = modelReload;
		st.thumbnail = thumbnail;
		// The reference is copied, so changes to the skill tree show through both objects.
		st.skillTree = skillTree;
		st.attackLight = attackLight;
		st.attackStrong = attackStrong;
		st.actions = actions;
		st.animations = animations;
		st.idleAnims = idleAnims;
		st.paradeAnims = paradeAnims;
		st.idleTimer = idleTimer;
		st.ladderOffset = ladderOffset;
		st.objectOffset = objectOffset;
		st.canFight = canFight;
		st.canRun = canRun;
		st.canJump = canJump;
		st.canFly = canFly;
		st.canClimb = canClimb;
		st.canBalance = canBalance;
		st.canPush = canPush;
		st.canUseDoor = canUseDoor;
		st.canHold = canHold;
		st.canBlock = canBlock;
		st.attack1 = attack1;
		st.attack2 = attack2;
		st.attack3 = attack3;
		st.statPoints = statPoints;
		st.skillPoints = skillPoints;
		st.achievements = achievements;
		st.level = level;
		st.experience = experience;
		st.running = running;
		return st;
	}
	
	/// <summary>
	/// With an empty modifiers array the loop never runs, so no Creature lookup happens. The source
	/// object is changed, because its modifiers stay zeroed after the call.
	/// </summary>
	public virtual Statistics GetPackage( GameObject gameObject ) {
		// Each active modifier is scheduled for removal on the creature before being zeroed, so
		// the package carries no temporary bonus; the gameObject must have a Creature component or
		// this throws.
		foreach (GameSpecific.StatisticModifier mod in modifiers) {
			// Completion time 0 lets the removal coroutine treat the modifier as already expired.
			mod.completionTime = 0;
			((Creature)gameObject.GetComponent(typeof(Creature))).StartCoroutine_Auto(((Creature)gameObject.GetComponent(typeof(Creature))).RemoveModifier(mod));
			// Cleared only after the coroutine starts. Unity runs a coroutine up to its first
			// yield inside StartCoroutine, so that part still sees the original modification and
			// bonus.
			mod.modification = 0;
			mod.bonus = 0;
		}
		// The clone is taken after the modifiers are cleared.
		Statistics st = GetClone();
		// The snapshot records where the creature stands and faces at the moment of packaging.
		st.position = gameObject.transform.position;
		st.rotation = gameObject.transform.rotation;
		// Lockdowns are dropped so the restored creature starts free to act.
		st.lockdowns = new GameSpecific.CreatureLockdown[0];
		// State flags are forced off so the package restores an idle, living creature.
		st.dead = false;
		st.fighting = false;
		st.attacking = false;
		// These fields are not copied by GetClone, so they are set here to keep the full setup.
		st.alwaysActive = alwaysActive;
		st.detectionMask = detectionMask;
		st.idleMode = idleMode;
		st.waypointMode = waypointMode;
		st.waypoints = waypoints;
		st.deathEvent = deathEvent;
		st.itemLists = itemLists;
		st.itemRating = itemRating;
		st.detectCollision = detectCollision;
		st.attackOnSight = attackOnSight;
		st.agressivity = agressivity;
		// Adjust player-specific stuff.
		st.statPoints = PlayerManager.Get().statPoints;
		st.skillPoints = PlayerManager.Get().skillPoints;
		// Replaces the shared achievements reference copied by GetClone with the one held by
		// ContentManager.
		st.achievements = ContentManager.Get().achievements;
		st.level = PlayerManager.Get().level;
		st.experience = PlayerManager.Get().experience;
		return st;
	}
	
	/// <summary>
	/// Empty, so calling it does nothing.
	/// </summary>
	public virtual void Main ()
	{
	}
}
