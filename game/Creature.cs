/*
 * Carries the shared state and behaviour of a moving creature on a Unity CharacterController:
 * health and mana pools, timed stat modifiers, lockdowns, cooldowns, damage intake, ladder and
 * rope traversal, knockback, animation choice and the timed sequence of an attack. Nearly all
 * state lives in the statistics object. Timed effects are coroutines that add an entry to one of
 * its arrays and remove that entry when their wait ends. ApplyModifier stores each bonus so
 * RemoveModifier can later subtract the same amount, and Lockdown pairs each entry with a
 * HandleLockdown timer. SetupCore must run before any movement, because ctrl is only assigned
 * there.
 */
using UnityEngine;
using System.Collections;
using WildUtilities;
using static GameSpecific;
using Boo.Lang;

//Base class for all creatures and moving objects in the game.
[System.Serializable]
public class Creature : MonoBehaviour
{
	/// <summary>
	/// Set only by SetupCore. Every ctrl.Move call depends on it; HandleEnvironment and Pushup
	/// check it before use, but other movement methods assume it is set.
	/// </summary>
	protected CharacterController ctrl;
	[HideInInspector] public int networkID = -1;
	[HideInInspector] public int networkObjectID = -1;
	[HideInInspector] public int multiplayerTeam = -1;
	[HideInInspector] public Hashtable multiplayerProperties;
	[HideInInspector] public string playerName = string.Empty;
	[HideInInspector] public bool multiplayerVisible = true;
	public GameObject targetObject;
	public GameObject impactGizmo;
	public GameObject lastAttacker;
	/// <summary>
	/// The last state passed to SetVisibility, so repeated calls with the same value skip the walk
	/// over every child renderer.
	/// </summary>
	private bool lastSetVisibility = true;
	public float minimapScale = 1;
	public Statistics statistics = new Statistics();
	/// <summary>
	/// Read by LoseHealth: the Dysan/Dhaila block roll is only made once Time.time is past this
	/// value.
	/// </summary>
	private float nextBlock;
	/// <summary>
	/// Root of the bone subtree that the "block" animation is mixed onto, so blocking only
	/// overrides that part of the body.
	/// </summary>
	public Transform dashTransform;
	
	static Creature()
	{
	}

	public virtual void SetupCore()
	{
		// The as-cast leaves ctrl null when no CharacterController is attached, rather than
		// throwing.
		ctrl = GetComponent(typeof(CharacterController)) as CharacterController;
	}
	
	protected virtual void SetupAnimations()
	{
		// Copies each configured speed and layer onto the matching animation state; identifiers
		// with no state on the Animation component are skipped.
		foreach (var anim in statistics.animations)
		{
			if (animation[anim.identifier])
			{
				animation[anim.identifier].speed = anim.speed;
				animation[anim.identifier].layer = anim.layer;
			}
		}

		// NPCs always run at 1.3 speed, replacing any value the loop above set for "run".
		if (GetComponent<NPC>() && animation["run"])
			animation["run"].speed = 1.3f;
		
		// Layer 1 lets these clips play over the base-layer locomotion clips instead of blending
		// with them.
		if (animation["grab"])
			animation["grab"].layer = 1;
		
		if (animation["death1"])
			animation["death1"].layer = 1;

		if (animation["laddertop"])
			animation["laddertop"].layer = 1;

		// Without a dashTransform the block clip stays unmixed and drives the whole body.
		if (animation["block"] && dashTransform != null)
			animation["block"].AddMixingTransform(dashTransform);
	}
	
	public virtual void SetVisibility(bool visible)
	{
		// Enabling or disabling every child Renderer hides the model without deactivating the
		// object, so its scripts and colliders keep running.
		if (visible == lastSetVisibility)
			return;

		Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in rends)
			rend.enabled = visible;
		
		lastSetVisibility = multiplayerVisible = visible;
	}
	
	//Calculate the HP and Mana pools of this creature.
	[ContextMenu("Determine Statistics")]
	public virtual void DetermineStatistics()
	{
		// Only the maximums (y) are recomputed; the current values (x) are left alone. For
		// example, vitality 10 gives 150 max HP, and magic 4 gives 100 max MP.
		statistics.health.y = statistics.vitality * 15;
		statistics.mana.y = statistics.magic * 25;
	}
	
	//Command the crature to enter a lockdown state.
	public virtual void Lockdown(float _duration)
	{
		Lockdown(new CreatureLockdown("Lockdown", _duration));
	}
	public virtual void Lockdown(CreatureLockdown lockdown)
	{
		// The new lockdown goes on the end of the array, which is why the entry passed to
		// HandleLockdown is read back from the last index.
		WildUtilities.WildUtilities.ArrayModifier<CreatureLockdown> modder = new WildUtilities.WildUtilities.ArrayModifier<CreatureLockdown>();
		statistics.lockdowns = modder.AddTo(statistics.lockdowns, lockdown);
		StartCoroutine_Auto(HandleLockdown(statistics.lockdowns[statistics.lockdowns.Length - 1]));
	}

	//Remove the creature from lockdown state, if it's a transformation based lockdown
	public virtual void RemoveTransformation()
	{
		RemoveLockdown("Transformation");
	}

	//Remove the creature from lockdown state.
	public virtual void RemoveLockdown()
	{
		RemoveLockdown("Lockdown");
	}
	public virtual void RemoveLockdown(string identifier)
	{
		WildUtilities.WildUtilities.ArrayModifier<CreatureLockdown> modder = new WildUtilities.WildUtilities.ArrayModifier<CreatureLockdown>();
		// Each matching entry is looked up by reference in the current array and removed, so
		// several lockdowns with one identifier all go in a single call.
		foreach (CreatureLockdown lockdown in statistics.lockdowns)
		{
			if (lockdown.identifier == identifier)
			{
				int index = System.Array.IndexOf(statistics.lockdowns, lockdown);
				statistics.lockdowns = modder.RemoveFrom(statistics.lockdowns, index);
			}
		}
	}
	
	//Apply a modifier to a creature's statistics.
	public virtual IEnumerator ApplyModifier(StatisticModifier modifier)
	{
		WildUtilities.WildUtilities.ArrayModifier<StatisticModifier> modder = new WildUtilities.WildUtilities.ArrayModifier<StatisticModifier>();
		// Only one modifier per statistic stays active: an older one for the same statistic is
		// reverted before the new bonus is computed.
		foreach (StatisticModifier old in statistics.modifiers)
		{
			if (old.statistic == modifier.statistic)
			{
				//If a similar modifier already exists, disable it's completion and remove it immediately.
				old.completionTime = 0;
				// With completionTime at 0, the wait in RemoveModifier is already over, so the
				// started coroutine reverts the old bonus at once. Zeroing the bonus afterwards
				// makes the removal coroutine already waiting on this modifier subtract nothing
				// when it next wakes.
				StartCoroutine_Auto(RemoveModifier(old));
				old.modification = 0;
				old.bonus = 0;
			}
		}
		
		// Percentage modifiers turn modification into a bonus relative to the current value and
		// record it in modifier.bonus, so that RemoveModifier subtracts exactly what was added.
		switch (modifier.statistic)
		{
		case StatisticList.Attack:
			// Example: modification 20 with attack 50 gives bonus 10, so attack becomes 60.
			// Integer statistics add (int)bonus, and RemoveModifier subtracts the same truncated
			// value.
			modifier.bonus = (modifier.modification * statistics.attack) / 100;
			statistics.attack += (int)modifier.bonus;
			break;
		case StatisticList.Agility:
			modifier.bonus = (modifier.modification * statistics.agility) / 100;
			statistics.agility += (int)modifier.bonus;
			break;
		case StatisticList.Vitality:
			modifier.bonus = (modifier.modification * statistics.vitality) / 100;
			statistics.vitality += (int)modifier.bonus;
			break;
		case StatisticList.Magic:
			modifier.bonus = (modifier.modification * statistics.magic) / 100;
			statistics.magic += (int)modifier.bonus;
			break;
		case StatisticList.Regeneration:
			modifier.bonus = (modifier.modification * statistics.regeneration) / 100;
			statistics.regeneration += modifier.bonus;
			break;
		case StatisticList.Speed:
			modifier.bonus = (modifier.modification * statistics.speedRun) / 100;
			// Speed bonuses are a percentage of run speed, applied to both walk and run, and
			// clamped so walk speed stays at least 0.1. Example: walk 2, run 5, modification -80
			// gives bonus -4, clamped to -1.9, leaving walk 0.1 and run 3.1.
			modifier.bonus = Mathf.Clamp(modifier.bonus, -statistics.speedWalk + 0.1f, Mathf.Infinity);
			statistics.speedWalk += modifier.bonus;
			statistics.speedRun += modifier.bonus;
			break;
		case StatisticList.DamageRetribution:
			// These two statistics take modification as a flat amount, not a percentage.
			modifier.bonus = modifier.modification;
			statistics.damageRetribution += modifier.bonus;
			break;
		case StatisticList.DamageIgnore:
			modifier.bonus = modifier.modification;
			statistics.damageIgnore += modifier.bonus;
			break;
		case StatisticList.Lockdown:
			// The lockdown lasts the modifier's duration. A nonzero modification also switches to
			// the idle animation straight away.
			Lockdown(new CreatureLockdown("StatisticModifier", modifier.completionTime));
			
			if (modifier.modification != 0)
				IdleAnimations();
			break;
		case StatisticList.Heal:
			// Heals modification percent of max HP, spread over GainHealth's 100 frames; for
			// example, 20 with max 150 heals 30.
			StartCoroutine_Auto(GainHealth((int)(statistics.health.y * modifier.modification / 100)));
			break;
		case StatisticList.Fear:
			// Fear and Confuse act on the NPC component, so on a player they do nothing and no
			// modifier is stored.
			if (statistics.player)
				return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
			((NPC)GetComponent(typeof(NPC))).StartCoroutine_Auto(((NPC)GetComponent(typeof(NPC))).Flee());
			break;
		case StatisticList.Confuse:
			if (statistics.player)
				return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
			// Packs the NPC's previous behaviour into bonus: 1 if it could fight, plus 1000 for
			// Immobile, 2000 for Wander or 4000 for Waypoint. A fighting Wander NPC stores 2001.
			// RemoveModifier decodes this value to restore both settings.
			modifier.bonus = (((NPC)GetComponent(typeof(NPC))).statistics.canFight ? 1 : 0);
			if (((NPC)GetComponent(typeof(NPC))).statistics.idleMode == IdleMode.Immobile)
				modifier.bonus += 1000;
			else if (((NPC)GetComponent(typeof(NPC))).statistics.idleMode == IdleMode.Wander)
				modifier.bonus += 2000;
			else if (((NPC)GetComponent(typeof(NPC))).statistics.idleMode == IdleMode.Waypoint)
				modifier.bonus += 4000;
				
			((NPC)GetComponent(typeof(NPC))).statistics.idleMode = IdleMode.Wander;
			((NPC)GetComponent(typeof(NPC))).statistics.canFight = false;
			break;
		}
		// Recomputes the HP and MP maximums in case vitality or magic changed.
		DetermineStatistics();
		
		// A fresh copy is stored with an absolute completion time, so the caller's modifier keeps
		// its relative duration and can be applied again.
		StatisticModifier mod = new StatisticModifier();
		mod.statistic = modifier.statistic;
		mod.modification = modifier.modification;
		mod.completionTime = Time.time + modifier.completionTime;
		mod.bonus = modifier.bonus;
		statistics.modifiers = modder.AddTo(statistics.modifiers, mod);
		
		StartCoroutine_Auto(RemoveModifier(mod));
		// This method runs to completion on the call, and the empty enumerator only satisfies the
		// IEnumerator signature. Fear and Confuse on a player return at once and record no modifier.
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	//Once a modifier's expiration time comes around, remove it's effect.
	public virtual IEnumerator RemoveModifier(StatisticModifier modifier)
	{
		// Polls once per frame until the absolute completion time passes. A completionTime of 0 or
		// less skips the wait entirely.
		while (Time.time < modifier.completionTime)
			yield return null;
		
		switch (modifier.statistic)
		{
		case StatisticList.Attack:
			// Each case undoes exactly the bonus that ApplyModifier recorded, not a recomputed
			// percentage, so the statistic returns to its base even if it changed in between.
			statistics.attack -= (int)modifier.bonus;
			break;
		case StatisticList.Agility:
			statistics.agility -= (int)modifier.bonus;
			break;
		case StatisticList.Vitality:
			statistics.vitality -= (int)modifier.bonus;
			break;
		case StatisticList.Magic:
			statistics.magic -= (int)modifier.bonus;
			break;
		case StatisticList.Regeneration:
			statistics.regeneration -= modifier.bonus;
			break;
		case StatisticList.Speed:
			statistics.speedWalk -= modifier.bonus;
			statistics.speedRun -= modifier.bonus;
			break;
		case StatisticList.DamageRetribution:
			statistics.damageRetribution -= modifier.bonus;
			break;		
		case StatisticList.DamageIgnore:
			statistics.damageIgnore -= modifier.bonus;
			break;
		case StatisticList.Lockdown:
			// Removes every lockdown tagged "StatisticModifier", not just the one this modifier
			// created.
			RemoveLockdown("StatisticModifier");
			break;
		case StatisticList.Fear: 
			if (statistics.player)
				yield break;
			((NPC)GetComponent(typeof(NPC))).StopFleeing();
			break;
		case StatisticList.Confuse:
			if (statistics.player)
				yield break;
			// Decodes the packed value from ApplyModifier by checking the thresholds from high to
			// low. For example, 2001 restores Wander, and then 2001 % 1000 = 1 restores canFight.
			if (modifier.bonus >= 4000)
				((NPC)GetComponent(typeof(NPC))).statistics.idleMode = IdleMode.Waypoint;
			else if (modifier.bonus >= 2000)
				((NPC)GetComponent(typeof(NPC))).statistics.idleMode = IdleMode.Wander;
			else if (modifier.bonus >= 1000)
				((NPC)GetComponent(typeof(NPC))).statistics.idleMode = IdleMode.Immobile;
				
			modifier.bonus %= 1000;
			((NPC)GetComponent(typeof(NPC))).statistics.canFight = (modifier.bonus == 1);
			break;
		}
		DetermineStatistics();
		
		WildUtilities.WildUtilities.ArrayModifier<StatisticModifier> modder = new WildUtilities.WildUtilities.ArrayModifier<StatisticModifier>();
		// The modifier is found by reference, so this must be the same object that ApplyModifier
		// added.
		statistics.modifiers = modder.RemoveFrom(statistics.modifiers, System.Array.IndexOf(statistics.modifiers, modifier));
	}
	
	//Remove a lockdown after SAID lockdown's duration expires.
	protected virtual IEnumerator HandleLockdown(CreatureLockdown lockdown)
	{
		// The lockdown is removed by reference once its duration elapses, independent of any
		// RemoveLockdown call made by identifier.
		yield return new WaitForSeconds(lockdown.duration);
		
		WildUtilities.WildUtilities.ArrayModifier<CreatureLockdown> modder = new WildUtilities.WildUtilities.ArrayModifier<CreatureLockdown>();
		statistics.lockdowns = modder.RemoveFrom(statistics.lockdowns, System.Array.IndexOf(statistics.lockdowns, lockdown));
	}
	
	protected virtual void SetCooldown(Action action)
	{
		// Any earlier cooldown for the same identifier is replaced, so each action has at most one
		// readyAt entry.
		var cooldown = new ActionCooldown();
		cooldown.identifier = action.identifier;
		cooldown.readyAt = Time.time + action.cooldown;
		WildUtilities.WildUtilities.ArrayModifier<ActionCooldown> modder = new WildUtilities.WildUtilities.ArrayModifier<ActionCooldown>();
		foreach (ActionCooldown old in statistics.cooldowns)
		{
			if (old.identifier == action.identifier)
				statistics.cooldowns = modder.RemoveFrom(statistics.cooldowns, System.Array.IndexOf(statistics.cooldowns, old));
		}
		statistics.cooldowns = modder.AddTo(statistics.cooldowns, cooldown);
	}
	
	protected virtual float GetCooldown(string identifier)
	{
		// Returns the time at which the action becomes usable. The 0 returned when there is no
		// entry is always in the past, so the action counts as ready.
		foreach (ActionCooldown cd in statistics.cooldowns)
		{
			if (cd.identifier == identifier)
				return  cd.readyAt;
		}
		return 0;
	}
	
	protected virtual Action GetAction(string identifier)
	{
		// Returns null when no action in statistics.actions has this identifier.
		foreach (Action action in statistics.actions)
		{
			if (action.identifier == identifier)
				return action;
		}
		return null;
	}
	
	public virtual int GetRetribution()
	{
		// The fractional part of damageRetribution is dropped.
		return (int)statistics.damageRetribution;
	}
	
	//Increase HP by set amount over 1 second, or modify it to set amount.
	public virtual IEnumerator GainHealth(int health)
	{
		// -1 means a full restore to max. The amount is added in 1% steps over 100 frames and
		// clamped each step. For example, 50 adds 0.5 HP per frame.
		health = (int)(health != -1 ? health : statistics.health.y);
		for (int i = 0; i < 100; i++)
		{
			statistics.health.x = statistics.health.x + (health * 0.01f);
			statistics.health.x = Mathf.Clamp(statistics.health.x, 0, statistics.health.y);
			yield return null;
		}
	}
	
	//Increase MP by set amount over 1 second, or modify it to set amount.
	public virtual IEnumerator GainMana(int mana)
	{
		// Same scheme as GainHealth, applied to the mana pool.
		mana = (int)(mana != -1 ? mana : statistics.mana.y);
		for (int i = 0; i < 100; i++)
		{
			statistics.mana.x = statistics.mana.x + (mana * 0.01f);
			statistics.mana.x = Mathf.Clamp(statistics.mana.x, 0, statistics.mana.y);
			yield return null;
		}
	}
	
	//Remove HP by set amount.  The variable effect sets whether or not the hurt animation will play.  The setFighting bool determines if this instance call is considered as an attack.
	public virtual IEnumerator LoseHealth(float damage)
	{
		// A float-damage entry point that truncates the value and treats the hit as an attack with
		// a hurt animation. It returns at once; the real work runs in a separate coroutine.
		StartCoroutine_Auto(LoseHealth((int)damage, true, true));
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	public virtual IEnumerator LoseHealthFromFall(int damage)
	{
		// Fall damage plays no hurt animation and does not put the creature into fighting mode.
		StartCoroutine_Auto(LoseHealth(damage, false, false));
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}

	public virtual IEnumerator LoseHealth(int damage, bool effect, bool setFighting)
	{
		// Dead and Invincible creatures take nothing.
		if (statistics.dead || statistics.family == (CreatureFamily.Invincible))
			yield break;
			
		// damageIgnore is a percentage reduction. For example, 40 damage with 25 ignore gives 30.
		// At 100 or more the damage drops to 0 or below and the hit is dropped.
		damage = (int)(damage - ((damage * statistics.damageIgnore) / 100));
		if (damage <= 0)	yield break;
		
		if (setFighting)
			StartCoroutine_Auto(SetFighting(8));
		
		// Creatures with these two models may dodge with a block animation; the chance is agility
		// × 0.9 percent (agility 50 gives 45%). A dodged hit costs nothing. If there is no dodge,
		// blocking turns the damage into mana loss instead of HP loss.
		if ((statistics.model == "Dysan" || statistics.model == "Dhaila") && Time.time > nextBlock && !statistics.attacking && Random.Range(0, 100) < (statistics.agility * 0.9f))
		{
			animation["block"].speed = 3;
			animation["block"].layer = 1;
			Animate("block", 0.1f);
			// Waits for the block clip to finish at triple speed before resetting its speed to 1.
			yield return new WaitForSeconds(animation["block"].clip.length / animation["block"].speed);
			animation.Stop("block");
			animation["block"].speed = 1;
		}
		else if (statistics.blocking)
			LoseMana(damage);
		else
		{
			// Clamping keeps HP within 0 and max, so overkill cannot take it negative.
			statistics.health.x = statistics.health.x - damage;
			statistics.health.x = Mathf.Clamp(statistics.health.x, 0, statistics.health.y);
			
			if (!statistics.player && setFighting)
			{
				// A hit NPC extends its maximum range by 10 for five seconds; RestoreRange takes
				// the 10 back off.
				statistics.rangeMaximum += 10;
				Invoke("RestoreRange", 5.0f);
			}
			
			// Reaching 0 HP starts Die, and that hit plays no hurt animation.
			if (statistics.health.x <= 0)
				StartCoroutine_Auto(Die());
			else if (effect)
				StartCoroutine_Auto(HurtCreature());
		}
	}

	public virtual void RestoreRange()
	{
		// Mirrors the player check in LoseHealth, so only NPCs give back the 10 they gained.
		if (!statistics.player)
			statistics.rangeMaximum -= 10;
	}
	
	//Remove MP by a set amount.
	public virtual void LoseMana(float manaCost)
	{
		// Zero and negative costs are ignored, so this cannot raise mana. The int overload below
		// behaves the same way.
		if (manaCost <= 0)
			return;
			
		statistics.mana.x = statistics.mana.x - manaCost;
		statistics.mana.x = Mathf.Clamp(statistics.mana.x, 0, statistics.mana.y);
	}
	//Remove MP by a set amount.
	public virtual void LoseMana(int manaCost)
	{
		if (manaCost <= 0)
			return;

		statistics.mana.x = statistics.mana.x - manaCost;
		statistics.mana.x = Mathf.Clamp(statistics.mana.x, 0, statistics.mana.y);
	}
	
	//Remove a set amount of HP over a set amount of time.
	public virtual IEnumerator LoseHealthOverTime(Vector3 damage)
	{
		// damage packs x = damage per tick, y = seconds between ticks and z = total duration. Each
		// tick goes through LoseHealth, so damageIgnore applies per tick.
		if (statistics.dead || statistics.family == (CreatureFamily.Invincible))
			yield break;
		
		StartCoroutine_Auto(SetFighting(6));
		
		if (statistics.blocking)
		{
			StartCoroutine_Auto(LoseManaOverTime(damage));
			yield break;
		}
		
		// Example: (5, 0.5, 3) ticks at 0, 0.5, … 2.5 seconds, about six ticks and 30 damage
		// before reductions.
		float end = Time.time + damage.z;
		while (Time.time < end)
		{
			StartCoroutine_Auto(LoseHealth((int)damage.x, false, true));
			yield return new WaitForSeconds(damage.y);
		}
	}
	
	//Remove a set amount of MP over a set amount of time.
	public virtual IEnumerator LoseManaOverTime(Vector3 manaCost)
	{
		// Uses the same x/y/z packing as LoseHealthOverTime. When reached through blocking, no
		// damageIgnore reduction applies.
		float end = Time.time + manaCost.z;
		while (Time.time < end)
		{
			LoseMana(manaCost.x);
			yield return new WaitForSeconds(manaCost.y);
		}
	}
	
	public virtual IEnumerator Die()
	{
		// Does nothing in this class and returns an empty enumerator.
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	//What happens when this creature is hurt.
	protected virtual IEnumerator HurtCreature()
	{
		// No hurt reaction while the player is attacking, while jumping, climbing or dead, without
		// a "hurt1" state, or while "energize" plays.
		if ((statistics.player && statistics.attacking) || statistics.jumping || statistics.climbing || statistics.dead || !animation["hurt1"] || animation.IsPlaying("energize"))
			yield break;
		
		string hurtAnimation = (statistics.flying ? "flighthurt" : "hurt1");
		float duration = animation[hurtAnimation].clip.length;
		float recover = 0;
		
		if (statistics.player)
		{
			GameManager.Get().SendMessage("Shake", SendMessageOptions.DontRequireReceiver);
			duration *= 0.75f;
		}
		else
		{
			// NPC temperament trades stagger for recovery. Example with a 1 s clip: Coward
			// staggers 1 s and then waits 0.75 s more, Average waits 0.25 s more, Ferocious
			// staggers 0.75 s and BornForWar 0.5 s.
			switch (statistics.agressivity)
			{
			case AgressivityLevel.Coward:
				recover = duration * 0.75f;
				break;
			case AgressivityLevel.Average:
				recover = duration * 0.25f;
				break;
			case AgressivityLevel.Ferocious:
				duration *= 0.75f;
				break;
			case AgressivityLevel.BornForWar:
				duration *= 0.5f;
				break;
			}
		}
		
		// Rewinding restarts the clip even if a previous hurt is still playing.
		animation.Rewind(hurtAnimation);
		Animate(hurtAnimation, 0.1f);
		
		yield return new WaitForSeconds(duration);
		
		if (!statistics.flying)
			Animate("idlefight");
		
		// The extra recovery wait keeps this coroutine alive a little longer after the stagger; no
		// state changes after it.
		yield return new WaitForSeconds(recover);
	}
	
	//What happens when this creature hits a trigger.
	public virtual void OnTriggerEnter(Collider coll)
	{
		// Only triggers with these exact names start ladder handling; other triggers are ignored
		// here.
		if (coll.name == "LadderBottom" || coll.name == "LadderTop")
			HandleLadder(coll.gameObject);
	}
	
	//Handle transition to and from ladder climb mode.
	Transform ladder;
	Vector3 ladderPosition;
	float ladderNext;
	/// <summary>
	/// -1 means the height is not yet cached for the current ladder; ClimbUp and ClimbDown fill it
	/// on first use, and LadderExit resets it.
	/// </summary>
	private float ladderTopHeight = -1;
	private float ladderBottomHeight = -1;
	void HandleLadder(GameObject ladderStep)
	{
		// ladderNext blocks re-entry for 1.5 s after an exit, so leaving through a trigger does
		// not immediately re-grab the ladder.
		if (Time.time < ladderNext || !statistics.canClimb || statistics.balancing)
			return;

		// The triggers are children of the ladder object; its position is taken at the creature's
		// own height so the approach stays horizontal.
		ladder = ladderStep.transform.parent.transform;
		ladderPosition = ladder.transform.position;
		ladderPosition.y = transform.position.y;

		// While climbing, only the bottom trigger ends the climb here, and it always passes false;
		// the top exit is started by ClimbUp.
		if (statistics.climbing)
		{
			if (ladderStep.name != "LadderTop")
				StartCoroutine_Auto(LadderExit((ladderStep.name == "LadderTop")));
		}
		else if (ladderStep.name == "LadderBottom")
		{
			StartCoroutine_Auto(LadderBottomEnter());
		}
		else if (ladderStep.name == "LadderTop")
		{
			StartCoroutine_Auto(LadderTopEnter());
		}
	}
	
	//Character transition to climb state from bottom.
	private IEnumerator LadderBottomEnter()
	{
		// A 1 s lockdown covers the walk-in to the ladder.
		Lockdown(new CreatureLockdown("Ladder", 1));
		
		// The entry point is ladderOffset.x behind the ladder. Each frame covers 10% of the
		// remaining distance and turns up to 100°/s, until within 0.1 units and 5°.
		Vector3 entryPosition = ladderPosition + ladder.transform.TransformDirection(Vector3.back * statistics.ladderOffset.x);
		statistics.climbing = true;
		while (Vector3.Distance(transform.position, entryPosition) > 0.1f || Mathf.DeltaAngle(transform.eulerAngles.y, ladder.transform.eulerAngles.y) > 5)
		{
			if (!ladder)
			{
				StartCoroutine_Auto(LadderExit(false));
				yield break;
			}
			
			transform.position += ((entryPosition - transform.position) * 0.1f);
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, Mathf.MoveTowardsAngle(transform.eulerAngles.y, ladder.transform.eulerAngles.y, Time.deltaTime * 100), transform.eulerAngles.z);
			yield return null;
		}
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, ladder.transform.eulerAngles.y, transform.eulerAngles.z);
		
		// Ladders whose name contains "Automatic" climb for 9001 frames; others climb for 20
		// frames and then hand over to manual control.
		int automation = (ladder.name.Contains("Automatic")) ? 9001 : 20;
		Animate("ladderbottom");
		yield return null;
		
		for (int i = 0; i < automation; i++)
		{
			if (!statistics.climbing)
				break;
			// Clearing input axes each frame stops player input from fighting the scripted climb.
			Input.ResetInputAxes();
			ClimbUp(1);
			yield return null;
		}
		
		// Speed 0 freezes the climbing cycle in place until manual climbing sets a speed again.
		animation["laddercycle"].speed = 0;
		Animate("laddercycle");
	}
	
	//Character transition to climb state from top.
	private IEnumerator LadderTopEnter()
	{
		Lockdown(new CreatureLockdown("Ladder", 2));
		
		// Entering from the top stands 1.5 times the offset behind the ladder at the current
		// height, then climbs down automatically for 100 frames (or 9001 on automatic ladders).
		Vector3 entryPosition = ladderPosition + ladder.transform.TransformDirection(Vector3.back * 1.5f * statistics.ladderOffset.x);
		entryPosition.y = transform.position.y;
		
		statistics.climbing = true;
		yield return null;
		while (Vector3.Distance(transform.position, entryPosition) > 0.1f || Mathf.DeltaAngle(transform.eulerAngles.y, ladder.transform.eulerAngles.y) > 5)
		{
			if (!ladder)
			{
				StartCoroutine_Auto(LadderExit(true));
				yield break;
			}
			transform.position += ((entryPosition - transform.position) * 0.1f);
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, Mathf.MoveTowardsAngle(transform.eulerAngles.y, ladder.transform.eulerAngles.y, Time.deltaTime * 150), transform.eulerAngles.z);
			yield return null;
		}
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, ladder.transform.eulerAngles.y, transform.eulerAngles.z);
		
		int automation = (ladder.name.Contains("Automatic")) ? 9001 : 100;
		for (int i = 0; i < automation; i++)
		{
			if (!statistics.climbing)
				break;
			Input.ResetInputAxes();
			ClimbDown(-1);
			yield return null;
		}
		
		animation["laddercycle"].speed = 0;
		Animate("laddercycle");
	}
	
	//Character transition out of climb state from whatever state it is in.
	private IEnumerator LadderExit(bool top)
	{
		// Ignored unless climbing, so triggers that arrive after an exit has started do nothing.
		if (!statistics.climbing)
			yield break;
		if (top)
		{
			Lockdown(new CreatureLockdown("LadderExit", 0.5f));
			Animate("laddertop");
			Vector3 exitPosition = ladderPosition + ladder.transform.TransformDirection(new Vector3(0f, statistics.ladderOffset.y, statistics.ladderOffset.x));
			ladderNext = Time.time + 1.5f;
			
			statistics.climbing = false;
				
			// Ten 10% steps cover about 65% of the way to the exit point (1 − 0.9¹⁰), which is
			// ladderOffset.y up and ladderOffset.x forward in ladder space.
			for (int i = 0; i < 10; i++)
			{
				transform.position += ((exitPosition - transform.position) * 0.1f);
				yield return null;
			}
		}
		else
		{
			// A bottom exit backs away for five frames at 1.5 units per second through the
			// controller.
			for (int i = 0; i < 5; i++)
			{
				ctrl.Move(transform.TransformDirection(Vector3.back) * Time.deltaTime * 1.5f);
				yield return null;
			}
		}
		
		// Clears the cached heights and the ladder reference so the next ladder is measured
		// afresh.
		ladderTopHeight = -1;
		ladderBottomHeight = -1;
		ladder = null;
		ladderNext = Time.time + 1.5f;
		statistics.climbing = false;
		Camera.main.gameObject.active = true;
		IdleAnimations();
	}
	
	//Ascend by climbing a ladder.
	protected virtual void ClimbUp(float speed)
	{
		if (!ladder || !statistics.climbing)
			return;
		
		// The height of the LadderTop child is read once per climb, and reaching it exits at the
		// top.
		if (ladderTopHeight == -1)
			ladderTopHeight = ladder.transform.Find("LadderTop").position.y;

		if (transform.position.y >= ladderTopHeight)
			StartCoroutine_Auto(LadderExit(true));
		else
		{
			// Rises speedClimb units per second; for example, speedClimb 2 at 0.02 s per frame
			// gives 0.04 units.
			float height = transform.position.y + (Time.deltaTime * statistics.speedClimb);			
			Vector3 setPosition = transform.position;
			setPosition.y = height;
			transform.position = setPosition;	
			animation["laddercycle"].speed = speed;
			Animate("laddercycle");
		}
	}
	
	//Descend by climbing a ladder.
	protected virtual void ClimbDown(float speed)
	{
		if (!ladder || !statistics.climbing)
			return;

		// Mirror of ClimbUp, using the LadderBottom child's height as the exit point.
		if (ladderBottomHeight == -1)
			ladderBottomHeight = ladder.transform.Find("LadderBottom").position.y;
		
		if (transform.position.y <= ladderBottomHeight)
			StartCoroutine_Auto(LadderExit(false));
		else
		{
			float height = transform.position.y - (Time.deltaTime * statistics.speedClimb);			
			Vector3 setPosition = transform.position;
			setPosition.y = height;
			transform.position = setPosition;
			animation["laddercycle"].speed = speed;
			Animate("laddercycle");
		}
	}
	
	public virtual void EnterRope()
	{
		// While balancing, ladders, pushing bodies and ledge handling are all skipped.
		statistics.balancing = true;
	}
	
	public virtual void ExitRope()
	{
		// Applies one gravity step and a small downward move so the controller can detect ground
		// again.
		statistics.balancing = false;
		StartCoroutine_Auto(ApplyGravity());
		ctrl.Move(Vector3.down * Time.deltaTime);
	}
	
	float nextHit;
	float edgeNext;
	
	//What happens when this creature's character controller hits something.
	public virtual void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Contact reactions are throttled to one every 0.5 s for players and every 2 s for others.
		if (Time.time <= nextHit)	return;
		nextHit = Time.time + (statistics.player ? 0.5f : 2);
			
		if (hit.gameObject.GetComponent(typeof(Rigidbody)))	HandlePush(hit.rigidbody);
		if (hit.gameObject.name == "Border")	StartCoroutine_Auto(HandleEdge());
	}
	
	//When solid bodies are bumped by a creature, push back.
	private void HandlePush(Rigidbody body)
	{
		// Kinematic bodies are left alone, as are creatures that cannot push or are balancing.
		if (body.isKinematic || !statistics.canPush || statistics.balancing)
			return;
		
		Vector3 direction = body.gameObject.transform.position - transform.position;
		direction = new Vector3(direction.x, 0f, direction.z).normalized;
		
		// The push is horizontal, with a speed equal to attack; attack 12 sets the body moving at
		// 12 units per second.
		body.velocity = direction * statistics.attack;
	}
	
	//If the player runs into visible limits, play the ledge animation under lockdown.
	private IEnumerator HandleEdge()
	{
		// Only players react to Border colliders.
		if (!statistics.player || statistics.balancing)
			yield break;
			
		Lockdown(new CreatureLockdown("ledge", Mathf.Infinity));
		Animate("ledge");
		
		// The ledge animation holds the player at most once every 10 seconds. Otherwise the
		// infinite lockdown is removed in the same call.
		if (Time.time > edgeNext)
		{
			edgeNext = Time.time + 10;
			while (animation.IsPlaying("ledge"))
				yield return null;
		}
		
		RemoveLockdown("ledge");
	}

	//Push creature back on contact, so a damaged creature does a little backwards dance.
	public virtual IEnumerator Pushback(Vector3 magnitude)
	{
		// nextPushback is set for every creature, but only players are throttled by it (3 s).
		if ((statistics.player && Time.time < nextPushback) || statistics.blocking || statistics.family == CreatureFamily.Invincible)
			yield break;
			
		nextPushback = Time.time + 3;
		// The hit vector is negated so the creature moves backwards. NPCs then scale it by
		// temperament, from 1.5 for Coward down to 0.75 for BornForWar.
		magnitude *= -1;
		
		if (!statistics.player)
		{
			switch (statistics.agressivity)
			{
			case AgressivityLevel.Coward:
				magnitude *= 1.5f;
				break;
			case AgressivityLevel.Average:
				magnitude *= 1.25f;
				break;
			case AgressivityLevel.Ferocious:
				magnitude *= 1f;
				break;
			case AgressivityLevel.BornForWar:
				magnitude *= 0.75f;
				break;
			}
		}
		
		Lockdown(new CreatureLockdown("Pushback", 0.075f));
		
		// Moves for 20 frames at 5% of the magnitude per second, then removes the short lockdown
		// by its identifier.
		for (int i = 0; i < 20; i++)
		{
			ctrl.Move(magnitude * 0.05f * Time.deltaTime);
			yield return null;
		}
		RemoveLockdown("Pushback");
	}
	/// <summary>
	/// Shared by Pushback and Pushup; only Pushback sets it.
	/// </summary>
	float nextPushback;

	//Push creature up on contact, so a damaged creature does a little landing recovery.
	public virtual IEnumerator Pushup(int pushup)
	{
		float magnitude = pushup;
		// Uses the same guards and temperament scaling as Pushback, but moves upward.
		if ((statistics.player && Time.time < nextPushback) || statistics.blocking || statistics.family == CreatureFamily.Invincible)
			yield break;
			
		if (!statistics.player)
		{
			switch (statistics.agressivity)
			{
			case AgressivityLevel.Coward:
				magnitude *= 1.5f;
				break;
			case AgressivityLevel.Average:
				magnitude *= 1.25f;
				break;
			case AgressivityLevel.Ferocious:
				magnitude *= 1f;
				break;
			case AgressivityLevel.BornForWar:
				magnitude *= 0.75f;
				break;
			}
		}
		
		Lockdown(new CreatureLockdown("Pushup", 0.075f));
		
		for (int i = 0; i < 10; i++)
		{
			if (!ctrl)
				yield break;
			// The lift fades over ten frames, with factors from 10/3 down to 1/3, which sum to
			// 55/3 (about 18.3) × magnitude × deltaTime.
			ctrl.Move(Vector3.up * magnitude * (10 - i) / 3 * Time.deltaTime);
			yield return null;
		}
		RemoveLockdown("Pushup");
	}
	
	//Apply gravity and other environment effects.
	public virtual void HandleEnvironment()
	{
		// Regeneration runs before the ctrl check, so it works even without a controller.
		ApplyRegeneration();
		if (!ctrl)
			return;
			
		if (!ctrl.isGrounded && !statistics.climbing && !statistics.flying && !statistics.jumping)
			StartCoroutine_Auto(ApplyGravity());
			
		if (statistics.flying && (ctrl.isGrounded || (ctrl.collisionFlags & CollisionFlags.Sides) != 0))
			gameObject.SendMessage("Landing", SendMessageOptions.DontRequireReceiver);

		// Pitch and roll ease back to 0 at up to 100° per second, keeping the creature upright
		// after tilts.
		float pitch = Mathf.MoveTowardsAngle(transform.eulerAngles.x, 0, Time.deltaTime * 100);
		transform.eulerAngles =  new Vector3(pitch, transform.eulerAngles.y, transform.eulerAngles.z);
		float roll = Mathf.MoveTowardsAngle(transform.eulerAngles.z, 0, Time.deltaTime * 100);
		transform.eulerAngles =  new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, roll);
	}
	
	//Cast gravity against this creature's position, unless climbing.
	public virtual IEnumerator ApplyGravity()
	{
		// Runs synchronously when called and returns an empty enumerator; it does nothing while
		// the controller is disabled.
		if (!ctrl.enabled)
			return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
				
		// One frame of fall, capped at 0.25 units: at 0.02 s it moves 0.2, and at 0.05 s it moves
		// 0.25 instead of 0.5.
		ctrl.Move(Vector3.down * Mathf.Clamp(Time.deltaTime * 10, 0, 0.25f));
		
		if (ctrl.isGrounded)
		{
			statistics.jumping = false;
			statistics.flying = false;
		}
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	//Play an animation.
	public virtual string Animate(string _animation)
	{
		// Names with no animation state are ignored. The return value is the component's default
		// clip name, not the animation just requested.
		if (animation[_animation])
			animation.CrossFade(_animation);
		return animation.clip.name;
	}
	public virtual string Animate(string _animation, float crossSpeed)
	{
		if (animation[_animation])
			animation.CrossFade(_animation, crossSpeed);
		return animation.clip.name;
	}
	public virtual string Animate(string _animation1, string _animation2)
	{
		// Falls back to the second animation only when the first has no state.
		if (animation[_animation1]) animation.CrossFade(_animation1);
		else if (animation[_animation2]) animation.CrossFade(_animation2);
		return animation.clip.name;
	}
	
	//Animate this creature according to certain idle restrictions.
	float nextIdleAnim;
	string idleAnimation = string.Empty;
	public virtual void IdleAnimations()
	{
		if (isDead())
			return;
			
		if (statistics.flying)
			Animate("flightcycle");
		else
		{
			if (Time.time > nextIdleAnim)
			{
				// A random idle clip is kept for its full length before another is picked.
				idleAnimation = statistics.idleAnims[Random.Range(0, statistics.idleAnims.Length)];
				nextIdleAnim = Time.time + animation[idleAnimation].clip.length;
			}
			// Later checks win: balancing beats holding, which beats fighting. The override stays
			// in idleAnimation until the next random pick.
			if (statistics.fighting)
				idleAnimation = "idlefight";
			if (statistics.holding)
				idleAnimation = "grabidle";
			if (statistics.balancing)
				idleAnimation = "idlerope";
				
			Animate(idleAnimation);
		}
	}
	
	//Animate this creature according to certain idle restrictions.
	float nextParadeAnim;
	string paradeAnimation = string.Empty;
	public virtual IEnumerator ParadeAnimations()
	{
		if (isDead())
			return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;

		// Parade clips follow the same hold-for-clip-length timing as the idle clips.
		if (Time.time > nextParadeAnim)
		{
			paradeAnimation = statistics.paradeAnims[Random.Range(0, statistics.paradeAnims.Length)];
			nextParadeAnim = Time.time + animation[paradeAnimation].clip.length;
		}
		
		// A player who is holding or balancing keeps the idle animations instead.
		if (statistics.player && (statistics.holding || statistics.balancing))
		{
			IdleAnimations();
			return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
		}
		
		Animate(paradeAnimation);
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	protected bool sheating;
	protected bool weaponDrawn;
	
	//Stop fighting and put weapon/magic away.
	protected virtual IEnumerator SheatWeapon()
	{
		// The sheating flag stops overlapping calls; nothing happens without a drawn weapon or an
		// "unsheet" state.
		if (sheating || !weaponDrawn || !animation["unsheet"])
			yield break;
			
		sheating = true;
		// Starting at the end with speed -1 plays the draw animation backwards as the sheathe.
		animation["unsheet"].time = animation["unsheet"].clip.length;
		animation["unsheet"].speed = -1;
		animation.Play("unsheet");
		
		while (animation.IsPlaying("unsheet"))
			yield return null;
			
		weaponDrawn = false;
		sheating = false;
	}
	
	/// <summary>
	/// Vector3.zero means "not set". It records where fighting began and is reset by StopFighting.
	/// </summary>
	protected Vector3 combatZonePosition = Vector3.zero;
	
	//Begin fighting.
	public virtual IEnumerator SetFighting(float duration)
	{
		// Each call restarts the StopFighting timer, so repeated hits extend combat.
		statistics.fighting = true;
		weaponDrawn = true;
		CancelInvoke("StopFighting");
		Invoke("StopFighting", duration);
		if (combatZonePosition == Vector3.zero)
			combatZonePosition = transform.position;
		
		MusicManagerRelay.SetInCombat(true);
		
		// Only NPCs alert their allies.
		if (!statistics.player)
			WarnFriends(duration);
		
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	//Begin fighting.
	public virtual IEnumerator SetWarned(float duration)
	{
		// Same as SetFighting but with no music change and no WarnFriends call, so warnings do not
		// chain between allies.
		statistics.fighting = true;
		weaponDrawn = true;
		CancelInvoke("StopFighting");
		Invoke("StopFighting", duration);
		if (combatZonePosition == Vector3.zero)
			combatZonePosition = transform.position;
		
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	//Call nearby friends to warn them of this agressors.
	public virtual void WarnFriends(float duration)
	{
		// Only Human creatures warn, and only NPCs of their own family within 15 units.
		if (statistics.family != CreatureFamily.Human)
			return;
			
		Collider[] colls = Physics.OverlapSphere(transform.position, 15);
		foreach (Collider coll in colls)
		{
			if (coll.GetComponent(typeof(NPC)) && ((NPC)coll.GetComponent(typeof(NPC))).statistics.family == statistics.family)
				((NPC)coll.GetComponent(typeof(NPC))).StartCoroutine_Auto(((Creature)coll.GetComponent(typeof(NPC))).SetWarned(duration));
		}
	}
	
	/// <summary>
	/// Scales the backward-only input added during jumps in WalkToward and RunToward.
	/// </summary>
	float stopfactor = 1f;
	
	//Only here for debugging on NPCs.
	public virtual void OnDrawGizmos()
	{	}
	
	//Stop fighting.
	protected virtual void StopFighting()
	{
		// Only the player's combat state switches the combat music off.
		statistics.fighting = false;
		combatZonePosition = Vector3.zero;
		
		if (statistics.player)
			MusicManagerRelay.SetInCombat(false);
	}
	
	public virtual void ShowImpact()
	{
		// Without an impactGizmo no effect is shown.
		if (impactGizmo)
			StartCoroutine_Auto(ShowImpactWithPosition(impactGizmo.transform.position));
	}
	
	//Spawn an effect into the region where this creature was hit, based on its family.
	public virtual IEnumerator ShowImpactWithPosition(Vector3 position)
	{
		// The generic impact always spawns. The family-specific one replaces it for listed
		// families; any other family gets the generic effect twice.
		GameObject effect = ContentManager.Get().impact;
		GameObject familyEffect = effect;
		switch (statistics.family)
		{
		case CreatureFamily.Critter:
			familyEffect = ContentManager.Get().impactCritter;
			break;
		case CreatureFamily.Human:
			familyEffect = ContentManager.Get().impactHuman;
			break;
		case CreatureFamily.Monster:
			familyEffect = ContentManager.Get().impactMonster;
			break;
		case CreatureFamily.Undead:
			familyEffect = ContentManager.Get().impactUndead;
			break;
		case CreatureFamily.Qwon:
			familyEffect = ContentManager.Get().impactQwon;
			break;
		case CreatureFamily.Orc:
			familyEffect = ContentManager.Get().impactOrc;
			break;
		case CreatureFamily.Drakeling:
			familyEffect = ContentManager.Get().impactDrakeling;
			break;
		case CreatureFamily.Elemental:
			familyEffect = ContentManager.Get().impactElemental;
			break;
		case CreatureFamily.Brigand:
			familyEffect = ContentManager.Get().impactBrigand;
			break;
		case CreatureFamily.Wildlife:
			familyEffect = ContentManager.Get().impactWildlife;
			break;
		case CreatureFamily.Mechanical:
			familyEffect = ContentManager.Get().impactMechanical;
			break;
		}
		
		if (GameManager.multiplayer)
		{
			var networkManager = GameObject.Find("$NetworkManager");
			var info = new Hashtable();
			info["effect"] = effect;
			info["position"] = position;
			info["rotation"] = Quaternion.identity;

			networkManager.SendMessage("SpawnEffect", info);

			// SendMessage delivers at once, so the first receiver gets the generic effect before
			// the same table is reused for the family effect.
			info["effect"] = familyEffect;
			networkManager.SendMessage("SpawnEffect", info);
		}
		else
		{
			Instantiate(effect, position, Quaternion.identity);
			Instantiate(familyEffect, position, Quaternion.identity);
		}

		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	//Restore HP and Mana based on regeneration.
	float nextTick;
	protected virtual void ApplyRegeneration()
	{
		// Ticks once per second and restores regeneration × 0.1% of each maximum.
		if (isDead() || Time.time < nextTick)
			return;
			
		nextTick = Time.time + 1;
		// Example: max HP 200 with regeneration 5 gives 200 × 5 × 0.001 = 1 HP per second.
		statistics.health.x = statistics.health.x + (statistics.health.y * statistics.regeneration * 0.1f * 0.01f);
		statistics.health.x = Mathf.Clamp(statistics.health.x, 0, statistics.health.y);
		statistics.mana.x = statistics.mana.x + (statistics.mana.y * statistics.regeneration * 0.1f * 0.01f);
		statistics.mana.x = Mathf.Clamp(statistics.mana.x, 0, statistics.mana.y);
	}
	
	//Toggle running.
	protected virtual void ToggleRun()
	{
		// Creatures that cannot run are always forced back to walking.
		if (statistics.canRun)
			statistics.running = !statistics.running;
		else
			statistics.running = false;
	}
	
	//Calculate what kind of movement to process.
	public string anim = "dash";
	protected virtual void MoveToward(Vector3 _destination)
	{
		// Flying takes priority over running, and running over walking.
		if (statistics.flying)
			FlyToward(_destination);
		else if (statistics.running)
			RunToward(_destination);
		else
			WalkToward(_destination);
	}
	
	//Process walk movement.
	protected virtual void WalkToward(Vector3 _destination)
	{
		if (!statistics.jumping)
		{
			// On the ground, y is forced to -0.5 so the controller keeps pressing down onto
			// slopes.
			_destination.y = -0.5f;
			Animate("walk1");
		}
		else
			_destination += (transform.forward *  Mathf.Clamp(Input.GetAxis("Vertical"), -1, 0) * Time.deltaTime * stopfactor);
		
		// Walk moves at 5 × speedWalk per second; jumping instead adds only backward input, so the
		// player can slow a jump but not lengthen it.
		ctrl.Move(_destination * Time.deltaTime * statistics.speedWalk * 5);
	}
	
	//Process run movement.
	protected virtual void RunToward(Vector3 _destination)
	{
		if (!statistics.jumping)
		{
			_destination.y = -0.5f;
			Animate("run");
		}
		else
			_destination += (transform.forward *  Mathf.Clamp(Input.GetAxis("Vertical"), -1, 0) * Time.deltaTime * stopfactor);
			
		ctrl.Move(_destination * Time.deltaTime * statistics.speedRun * 5);
	}
	
	//Process dash movement.
	protected virtual void DashToward(Vector3 _destination)
	{
		if (!statistics.jumping)
		{
			_destination.y = -0.5f;
			// The clip played comes from the public anim field; dash and flight move at 8 ×
			// speedRun.
			Animate(anim, 0.1f);
		}
			
		ctrl.Move(_destination * Time.deltaTime * statistics.speedRun * 8);
	}
	
	//Process fly movement.
	protected virtual void FlyToward(Vector3 _destination)
	{
		if (!statistics.jumping)
		{
			Animate("flight1");
		}
			
		ctrl.Move(_destination * Time.deltaTime * statistics.speedRun * 8);
	}
	
	//Get input.
	protected virtual KeyCode GetInput(string _identifier)
	{
		// Translates an action name into the key currently bound in OptionManager.
		switch (_identifier)
		{
		case "AttackLight": return OptionManager.Get().keyAttackLight;
		case "AttackStrong": return OptionManager.Get().keyAttackStrong;
		case "Attack1": return OptionManager.Get().keyAttack1;
		case "Attack2": return OptionManager.Get().keyAttack2;
		case "Attack3": return OptionManager.Get().keyAttack3;
		case "PotionHealth": return OptionManager.Get().keyPotionHealth;
		case "PotionMana": return OptionManager.Get().keyPotionMana;
		case "Block": return OptionManager.Get().keyBlock;
		case "Drain": return OptionManager.Get().keyDrain;
		case "Action": return OptionManager.Get().keyAction;
		case "Jump": return OptionManager.Get().keyJump;
		case "Run": return OptionManager.Get().keyRun;
		case "Target": return OptionManager.Get().keyTarget;
		case "Map": return OptionManager.Get().keyMap;
		}
		// Unknown identifiers map to KeyCode.None.
		return KeyCode.None;
	}

	private IEnumerator SetCombo(float duration)
	{
		// After the given delay the combo window opens for 0.5 s. If the player's nextCombo is
		// still unchanged at the end, DropCombo runs.
		yield return new WaitForSeconds(duration);
		GUIManager.Get().combo = true;
		
		// Reads the player object's queued combo, whichever creature is running this.
		string queuedCombo = (PlayerManager.GetObj().GetComponent(typeof(Player)) as Player).nextCombo;
		yield return new WaitForSeconds(0.5f);
		if (queuedCombo == (PlayerManager.GetObj().GetComponent(typeof(Player)) as Player).nextCombo)
			DropCombo();
		
		GUIManager.Get().combo = false;
	}
	protected int comboCount;
	/// <summary>
	/// Does nothing in this class.
	/// </summary>
	protected virtual void DropCombo()
	{
	}

	//Execute a queued action.
	public virtual void ExecuteAction(string identifier)
	{
		// Searches light attacks, then strong attacks, then general actions, and runs the first
		// match.
		foreach (Action action in statistics.attackLight)
		{
			if (action.identifier == identifier)
			{
				StartCoroutine_Auto(ExecuteAction(action));
				return;
			}
		}
		
		foreach (Action action in statistics.attackStrong)
		{
			if (action.identifier == identifier)
			{
				StartCoroutine_Auto(ExecuteAction(action));
				return;
			}
		}
		
		foreach (Action action in statistics.actions)
		{
			if (action.identifier == identifier)
			{
				StartCoroutine_Auto(ExecuteAction(action));
				return;
			}
		}
		// No match clears the attacking flag so the creature is not left stuck mid-attack.
		statistics.attacking = false;
	}
	
	//Invoke parameters of an action when it is executed.  Handles a special casing for spells (magnet) ethereal magic and those of a lasting nature.
	public static MeleeGizmo[] melees;
	/// <summary>
	/// Counts calls so the shared MeleeGizmo cache is refreshed periodically; the || means it only
	/// advances when the 10 s check fails.
	/// </summary>
	public static int meleesCount;
	public static float meleesTime;
	/// <summary>
	/// True for 0.1 s after a finished attack that did not end in Drain.
	/// </summary>
	public bool atk2 = false;
	public virtual IEnumerator ExecuteAction(Action action)
	{
		if (statistics.player)
		{
			if (action.identifier.Contains("StrongAttack"))
				StartCoroutine_Auto(SetCombo(1));
			if (action.identifier.Contains("LightAttack"))
				StartCoroutine_Auto(SetCombo(0.5f));
			// Faces the target horizontally only, keeping the creature's own height.
			if (targetObject != null)
				transform.LookAt(new Vector3(targetObject.transform.position.x, transform.position.y, targetObject.transform.position.z));
		}
		
		// No actions while climbing or balancing, in levels below index 7 unless they are
		// multiplayer levels, or without the action's animation; the attack flag the player's
		// combo may have set is cleared then.
		if ((statistics.climbing || statistics.balancing) || (Application.loadedLevel < 7 && !Application.loadedLevelName.Contains("Multiplayer")) || !animation[action.animation])
		{
			statistics.attacking = false;
			yield break;
		}
			
		//Calculate guaranteed damage in advance for dynamic damage types.
		float savedDamage = action.damage;
		// The Action is modified in place below, so its original damage values are saved and put
		// back after the attack.
		float savedDamageOverTime = action.damageOverTime.x;
		// Light damage is attack × 1.5% × 25–75 (Random.Range's upper bound is exclusive); strong
		// damage uses 80–100. Example: attack 40 with a roll of 50 gives 30.
		if (action.type == ActionType.Light)
			action.damage = (statistics.attack * 1.5f) / 100 * Random.Range(25, 76);
		else if (action.type == ActionType.Strong)
			action.damage = (statistics.attack * 1.5f) / 100 * Random.Range(80, 101);
		else
		{
			// For other actions a negative value means a percentage of attack: -150 with attack 40
			// gives 60.
			if (action.damage < 0)
				action.damage = (statistics.attack * (Mathf.Abs(action.damage / 100)));
			if (action.damageOverTime.x < 0)
				action.damageOverTime.x = (statistics.attack * (Mathf.Abs(action.damageOverTime.x / 100)));
		}
		
		statistics.attacking = true;
		weaponDrawn = true;
		// damageIncrease adds a percentage on top, so 30 damage at 10% becomes 33.
		action.damage = action.damage + ((action.damage * statistics.damageIncrease) / 100);
		action.damageOverTime.x = action.damageOverTime.x + ((action.damageOverTime.x * statistics.damageIncrease) / 100);
		
		// manaCostReduction is a percentage off the cost, and mana is clamped at 0 rather than
		// being refused.
		float manaCost = action.manaCost - (action.manaCost * statistics.manaCostReduction / 100);
		statistics.mana.x = Mathf.Clamp(statistics.mana.x - manaCost, 0, statistics.mana.y);
		SetCooldown(action);
		
		Animate(action.animation, 0.1f);
		
		// Animation length at the state's current speed; it sets the total wait below.
		float animationTime = animation[action.animation].clip.length / animation[action.animation].speed;
		// Melee gizmos are armed after meleeDelay, and the spell spawns at instantiateDelay
		// measured from the start.
		yield return new WaitForSeconds(action.meleeDelay);
		
		gameObject.SendMessage("PlayAttackSound", SendMessageOptions.DontRequireReceiver);
		
		// The scene's MeleeGizmo list is shared by all creatures and refreshed on every tenth
		// call, or when it is older than 10 seconds.
		if (Time.time > meleesTime + 10 || meleesCount++ % 10 == 0)
		{
			meleesTime = Time.time;
			melees = FindObjectsOfType(typeof(MeleeGizmo)) as MeleeGizmo[];
		}
		
		foreach (MeleeGizmo melee in melees)
		{
			if (melee != null && melee.gameObject.active && melee.enabled)
			{
				foreach (string gizmo in action.meleeGizmos)
				{
					// Only gizmos in this creature's own hierarchy whose names appear in
					// meleeGizmos are armed.
					if (melee.transform.root == transform.root && melee.gameObject.name == gizmo)
					{
						melee.StartCoroutine_Auto(melee.ArmGizmo(action.meleeDuration));
						melee.SetCaster(gameObject);
						melee.SetAction(action);
						melee.oneHit = action.meleeOneHit;
					}
				}
			}
		}
		
		// Subtracting meleeDelay makes the total wait so far equal to instantiateDelay.
		yield return new WaitForSeconds(action.instantiateDelay - action.meleeDelay);
		
		// The spell prefab is loaded by name from Resources/Spells; when none is found, only melee
		// and modifiers apply.
		GameObject spellPrefab = Resources.Load("Spells/" + action.instantiateModel) as GameObject;
		GameObject spawn = null;
		
		if (spellPrefab != null)
		{
			Transform spawnTransform = transform;
			// Offsets are in the caster's or the target's local space, except World, which uses
			// the offset as an absolute position.
			if (action.instantiateType == ActionSpawnType.TargetRelative && targetObject != null)	spawnTransform = targetObject.transform;
			Vector3 spawnPosition = (spawnTransform.position + spawnTransform.TransformDirection(action.instantiateOffset));
			if (action.instantiateType == ActionSpawnType.World)	spawnPosition = action.instantiateOffset;
			
			if (GameManager.multiplayer)
			{
				var spawnInfo = new Hashtable();
				spawnInfo["effect"] = spellPrefab;
				spawnInfo["position"] = spawnPosition;
				spawnInfo["rotation"] = transform.rotation;
				spawnInfo["caster"] = gameObject;
				spawnInfo["target"] = targetObject;
				spawnInfo["pushback"] = action.pushback;
				spawnInfo["damage"] = action.damage;
				spawnInfo["damageOverTime"] = action.damageOverTime;
				spawnInfo["parentTarget"] = (action.instantiateType == ActionSpawnType.TargetRelative);

				// In multiplayer, Drain starts locally and sends a plain effect; other spells go
				// to the network manager as spell effects.
				if (action.identifier == "Drain")
				{
					try
					{
						ContentManager.Get().StartCoroutine_Auto(ContentManager.Get().Drain(this, action, targetObject));
					}
					catch (System.Exception)
					{
					}
					GameObject.Find("$NetworkManager").SendMessage("SpawnEffect", spawnInfo);
				}
				else
					GameObject.Find("$NetworkManager").SendMessage("SpawnSpellEffect", spawnInfo);
	
				// In multiplayer the network manager spawns the effect, and caster modifiers are
				// skipped.
				yield return new WaitForSeconds(animationTime - action.instantiateDelay - action.meleeDelay);
				// Restores the saved damage so the shared Action keeps its original values.
				statistics.attacking = false;
				action.damage = savedDamage;
				action.damageOverTime.x = savedDamageOverTime;
				yield break;
			}
			
			// The spell gets its caster and action below in this same frame, before a physics step
			// can meet its trigger.
			spawn = Instantiate(spellPrefab, spawnPosition, transform.rotation) as GameObject;
		}
		
		if (statistics.player)
			GameManager.Get().SendMessage("Shake", SendMessageOptions.DontRequireReceiver);
		// Caster modifiers apply when the spell spawns, even when no prefab was found.
		foreach (StatisticModifier modifier in action.modifierCaster)
			StartCoroutine_Auto(ApplyModifier(modifier));
		
		if (spawn)
		{
			spawn.SendMessage("SetCaster", gameObject, SendMessageOptions.DontRequireReceiver);
			// The spell receives a clone, so restoring the saved damage below does not change the
			// spell's values.
			spawn.SendMessage("SetAction", action.Clone(), SendMessageOptions.DontRequireReceiver);
		}
			
		if (action.targetRequired && targetObject != null && spawn != null)
			spawn.SendMessage("SetTarget", targetObject, SendMessageOptions.DontRequireReceiver);
		
		// The total wait comes to the animation time minus meleeDelay (0.1 s less for players).
		// Example: 1.2 s clip, 0.2 melee, 0.5 instantiate gives waits of 0.2, 0.3 and 0.5.
		yield return new WaitForSeconds(animationTime - action.instantiateDelay - action.meleeDelay - ((statistics.player) ? 0.1f : 0));
		statistics.attacking = false;
		action.damage = savedDamage;
		action.damageOverTime.x = savedDamageOverTime;
		
		// Without a target the attack ends here, so Drain and atk2 need one.
		if (!targetObject) yield break;
		try
		{
			switch (action.identifier)
			{
				case "Drain":
					ContentManager.Get().StartCoroutine_Auto(ContentManager.Get().Drain(this, action, targetObject));
					yield break;
			}
		}
		catch (System.Exception)
		{
		}
		// The try block only guards starting Drain; any exception there is dropped and falls
		// through to atk2.
		atk2 = true;
		yield return new WaitForSeconds(0.1f);
		atk2 = false;
	}
	
	//Determine if this creature is still alive.
	public virtual bool isDead()
	{
		// Reads the flag only; nothing in this class sets it.
		return statistics.dead;
	}
	
	//Assign multiplayer properties to this creature.
	public virtual void UpdateProperties(Hashtable properties)
	{
		// Stores the table as given.
		multiplayerProperties = properties;
	}
	
	//Set the last attacker toward this creature.
	public virtual void SetLastAttacker(GameObject attacker)
	{
		// A null attacker keeps the previous one.
		if (attacker == null)	return;
		lastAttacker = attacker;
	}
	
	/// <summary>
	/// Empty in this class.
	/// </summary>
	public virtual void Main()
	{	}
}
