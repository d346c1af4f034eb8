/*
 * Drives a non-player creature: Update throttles itself, puts the creature to sleep when the
 * player is far away, and otherwise scans for a target, then either fights it or runs its idle
 * mode, and backs off when the target is too close. The target scans write targetObject,
 * statistics.targetIdentifier and m_fTargetDistance, and HandleAction and HandleArea then read
 * them. WalkTowardDestination and RunTowardDestination move along the creature's current facing.
 * Steering therefore comes from turning the transform in HandleCombat, HandleWaypoint and
 * HandleObstacles, with focusTarget holding off the facing turns after an avoidance turn. Die ends
 * the creature either by sending a network event or by firing local events, granting experience
 * and destroying the object.
 */
using System;
using UnityEngine;
using System.Collections;
using WildUtilities;
using static GameSpecific;
using UnityScript.Lang;
using System.Collections.Generic;
using Boo.Lang;

[Serializable]
public class NPC : Creature
{
	/// <summary>
	/// Distance from the player beyond which HandleSleep marks the creature sleeping, unless
	/// statistics.alwaysActive is set.
	/// </summary>
	public int nSLEEPING_DIST = 150;
	private bool bSleeping = false;
	/// <summary>
	/// Either +1 or -1; the direction TwoWay mode moves waypointIndex in. It flips at either end of
	/// the list.
	/// </summary>
	private int m_nWaypointDirection = 1;
	private int waypointIndex;
	/// <summary>
	/// Time before which WatchAndListen skips scanning; each scan sets it 0.75 seconds ahead.
	/// </summary>
	private float m_fNextWatch;
	[HideInInspector]
	public float m_fTargetDistance;
	private float m_fTargetSpotTime;
	private float m_fLastStep;
	private float m_fNextAreaMove;
	/// <summary>
	/// Time before which no new parade starts; StepBack and SideStep also do nothing until it
	/// passes.
	/// </summary>
	private float m_fNextParade;
	/// <summary>
	/// Seconds spent moving slower than about 1.73 units per second; once past 2, HandleObstacles
	/// turns the creature at random.
	/// </summary>
	private float m_fStuckTimer;
	/// <summary>
	/// Point being headed for: a wander point, the current waypoint or the target's position,
	/// flattened to the creature's own height.
	/// </summary>
	private Vector3 m_pVec3Destination;
	private RaycastHit m_pRayHit;
	private Renderer[] renderers;

	/// <summary>
	/// Time until which HandleWaypoint and HandleCombat do not turn to face their destination, so
	/// an obstacle-avoidance turn is not undone at once.
	/// </summary>
	public float focusTarget;
	/// <summary>
	/// x is the smallest nonzero minimum range and y the largest maximum range among available
	/// actions; HandleAttack uses x to choose how to close in.
	/// </summary>
	public Vector2 effectiveRange = Vector2.zero;
	public int experience;
	public float nextUpdate;
	private float lastSleepRoll;

	/// <summary>
	/// Height above the pivot where this creature's line of sight starts; EvaluateTarget clamps it
	/// to at least 0.85.
	/// </summary>
	public float heightOffsetOwn = 1;
	
	private bool fleeing;

	/// <summary>
	/// Shared by every NPC. When true, Update runs only once nextUpdate has passed; when false, it
	/// runs every frame.
	/// </summary>
	public static bool timeUpdate = true;

	/// <summary>
	/// Enables child renderers one per frame rather than all at once; the list is cached on first
	/// use and includes inactive children.
	/// </summary>
	public virtual IEnumerator OnBecameVisible()
	{
		if (renderers == null)
			renderers = GetComponentsInChildren<Renderer>(true);
		
		for (var i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = true;
			yield return 0;
		}
	}
	
	public virtual IEnumerator OnBecameInvisible()
	{
		if (renderers == null)
			renderers = GetComponentsInChildren<Renderer>(true); 
		
		for (var i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = false;
			yield return 0;
		}
	}

	public virtual void Awake()
	{
		SetupCore();
		SetupAnimations();
		SetupNPC();
	}

	/// <summary>
	/// Derives the range window from the available actions and the eye height. For example, actions
	/// with minimum 0 / maximum 5 and minimum 10 / maximum 30 give effectiveRange (10, 30), since a
	/// zero minimum is skipped. It needs a child named "Suivi"; transform.Find returns null without
	/// it, and reading localPosition then throws.
	/// </summary>
	public virtual void SetupNPC()
	{
		m_pVec3Destination = transform.position;
		
		effectiveRange.x = Mathf.Infinity;
		foreach (Action action in statistics.actions)
		{
			if (action.available)
			{
				if (action.rangeMinimum < effectiveRange.x && action.rangeMinimum != 0) effectiveRange.x = action.rangeMinimum;
				if (action.rangeMaximum > effectiveRange.y) effectiveRange.y = action.rangeMaximum;
			}
		}
		// The minimum falls back to 2 when no action has a nonzero minimum above 1
		// (effectiveRange.x still Infinity) or the smallest is at most 1; otherwise it is 80% of
		// it, e.g. a smallest minimum of 10 gives 8, so the creature stops just inside its closest
		// usable range. Without a nonzero minimum the approach keeps to that fallback as well.
		statistics.rangeMinimum = effectiveRange.x <= 1 || effectiveRange.x >= Mathf.Infinity ? 2 : effectiveRange.x * 0.8f;
		// Left at Infinity, every distance would fall below it, and HandleAttack would only ever
		// step back.
		if (effectiveRange.x >= Mathf.Infinity) effectiveRange.x = statistics.rangeMinimum;

		heightOffsetOwn = transform.Find("Suivi").localPosition.y * 0.5f * transform.lossyScale.y;
	}

	[ContextMenu("pause update")]
	public virtual void pauseUpdate()
	{
 		timeUpdate = true;
	}

	[ContextMenu("unpause update")]
	public virtual void unpauseUpdate()
	{
		timeUpdate = false;
	}

	public virtual void Update()
	{
		if (Time.time < 1) return;

		if (timeUpdate && Time.time < nextUpdate) return;
		nextUpdate = Time.time + 0.015f;

		// The coroutine sets bSleeping before its first yield, so the check below already sees
		// this pass's result, and a sleeping creature still wakes when the player approaches.
		StartCoroutine_Auto(HandleSleep());

		// pause
		if (bSleeping || GameManager.paused || GUIManager.Get().quest["quest"] != null) return;

		HandleEnvironment();
		
		// Only creatures that can fight scan for targets here.
		if (statistics.canFight) WatchAndListen();
		// dead
		if (isDead() || statistics.attacking || statistics.lockdowns.Length > 0)
		{
			// While an attack runs, SetFighting is re-armed with 3 seconds and movement is
			// skipped; death or any lockdown also skips everything below.
			if (statistics.attacking) StartCoroutine_Auto(SetFighting(3f));
			return;
		}

		// idle
		HandleAction();

		// area controls
		HandleArea();
	}

	/// <summary>
	/// The creature is awake within nSLEEPING_DIST of the player or when flagged always active.
	/// Renderer toggling happens at most once per second, spread one renderer per frame; between
	/// those rolls only the flag changes.
	/// </summary>
	public virtual IEnumerator HandleSleep()
	{
		if (GameManager.Get() == null || PlayerManager.GetObj() == null) yield break;
		
		Transform player = PlayerManager.GetObj().transform;
		float distance = Vector3.Distance(player.position, transform.position);
		
		bool awake = distance < nSLEEPING_DIST;
		
		if (!awake)
		{
			awake = statistics.alwaysActive;
		}
		
		bSleeping = !awake;
		
		if (renderers == null)
			renderers = GetComponentsInChildren<Renderer>(true);
		
		if (Time.time > lastSleepRoll + 1)
		{
			lastSleepRoll = Time.time;
			
			foreach (Renderer render in renderers)
			{
				render.enabled = !bSleeping;
				yield return 0;
			}
		}
		
		if (bSleeping) IdleAnimations();
	}

	/// <summary>
	/// In multiplayer, every collider within rangeMaximum is tested; otherwise only the local
	/// player is.
	/// </summary>
	public virtual void WatchAndListen()
	{
		if (Time.time < m_fNextWatch) return;
		m_fNextWatch = Time.time + 0.75f;
		
		if (GameManager.multiplayer)
			EvaluateTargets(Physics.OverlapSphere(transform.position, statistics.rangeMaximum));
		else
			EvaluateTarget();
	}

	/// <summary>
	/// Fighting takes precedence whenever a target is held, and each pass refreshes SetFighting
	/// with 2 seconds.
	/// </summary>
	public virtual void HandleAction()
	{
		if (targetObject != null && statistics.canFight)
		{
			HandleCombat();
			StartCoroutine_Auto(SetFighting(2f));
		}
		else
			HandleIdle();
	}

	void HandleArea()
	{
		if (Time.time < m_fNextAreaMove) return;
		// The area check runs again after a random delay of up to 1 second.
		m_fNextAreaMove = Time.time + UnityEngine.Random.Range(0f, 1f);

		// Backs off when the target is inside rangeMinimum, whatever HandleAction chose this pass.
		if (targetObject && Vector3.Distance(targetObject.transform.position, transform.position) < statistics.rangeMinimum)
			StepBack();
	}

	/// <summary>
	/// Marks the creature dead, locks it indefinitely, notifies other components through OnDeath,
	/// stops collision detection and plays death1. After three quarters of that clip plus one
	/// second, multiplayer only sends a creaturedied event, with killerID -1 when there is no
	/// attacker, and stops without destroying. Otherwise it fires the death and quest events,
	/// grants experience and destroys the object.
	/// </summary>
	public override IEnumerator Die()
	{
		statistics.dead = true;
		
		Lockdown(new CreatureLockdown("Dead", Mathf.Infinity));
		gameObject.SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
		animation.Stop();
		if (ctrl != null) ctrl.detectCollisions = false;
		Animate("death1");
			
		// wait 
		yield return new WaitForSeconds(animation["death1"].clip.length * 0.75f);
		animation.Stop();
		yield return new WaitForSeconds(1f);

		if (GameManager.multiplayer)
		{
			Hashtable eventProperties = new Hashtable();
			eventProperties["event"] = "creaturedied";
			eventProperties["victim"] = statistics.model;
			eventProperties["victimID"] = networkObjectID;
			eventProperties["killer"] = lastAttacker;
			eventProperties["killerID"] = lastAttacker != null ? lastAttacker.GetComponent<Creature>().networkObjectID : -1;
			eventProperties["senderID"] = networkID;
			
			GameObject.Find("$NetworkManager").SendMessage("SendGameEvent", eventProperties);
			yield break;
		}
		
		EventManager.Get().HandleEvent(statistics.deathEvent);
		QuestManager.Get().DeathEvent(statistics.identifier);
		
		// give experience
		PlayerManager.Get().StartCoroutine_Auto(PlayerManager.Get().ReceiveExperience(experience));
		
		// destroy
		Destroy(gameObject);
	}

	/// <summary>
	/// Keeps the nearest collider carrying a Player whose line of sight, cast one unit above both,
	/// first hits that player under detectionMask. The creature turns to face only when it first
	/// acquires a target. If nothing qualifies, the identifier stays empty and the target is
	/// cleared.
	/// </summary>
	public virtual void EvaluateTargets(Collider[] targets)
	{
		statistics.targetIdentifier = string.Empty;
        m_fTargetDistance = Mathf.Infinity;
        foreach (Collider target in targets)
        {
            GameObject obj = target.gameObject;
            if (obj.GetComponent<Player>() && Physics.Linecast(transform.position + Vector3.up, obj.transform.position + Vector3.up, out m_pRayHit, (int)statistics.detectionMask))
            {
                if (m_pRayHit.collider.gameObject == obj && Vector3.Distance(obj.transform.position, transform.position) < m_fTargetDistance)
                {
                    if (!targetObject)
                    {
                        targetObject = obj;
                        transform.LookAt(new Vector3(targetObject.transform.position.x, transform.position.y, targetObject.transform.position.z));
                    }
                    
                    targetObject = obj;
                    
                    statistics.targetIdentifier = (((Player)obj.GetComponent(typeof(Player)))).statistics.identifier;
                    m_fTargetDistance = Vector3.Distance(obj.transform.position, transform.position);
                    m_fTargetSpotTime = Time.time;
                }
            }
        }
        
        if (statistics.targetIdentifier == string.Empty)
            targetObject = null;
	}
	
	/// <summary>
	/// Single-player scan of the local player, with each end of the sight line raised by half its
	/// "Suivi" height, at least 0.85. The creature's layer is 0 for the duration of the cast and is
	/// restored afterwards.
	/// </summary>
	public virtual void EvaluateTarget()
	{
		if (PlayerManager.GetScript() == null) return;
        
        statistics.targetIdentifier = string.Empty;
        GameObject obj = PlayerManager.GetScript().gameObject;
        int layer = gameObject.layer;
        gameObject.layer = 0;

		float offsetPlayer = obj.transform.Find("Suivi").localPosition.y * 0.5f * obj.transform.lossyScale.y;
		offsetPlayer = Mathf.Clamp(offsetPlayer, .85f, Mathf.Infinity);

		heightOffsetOwn = Mathf.Clamp(heightOffsetOwn, .85f, Mathf.Infinity);
        if (Physics.Linecast(transform.position + new Vector3(0, heightOffsetOwn, 0), obj.transform.position + new Vector3(0, offsetPlayer, 0), out m_pRayHit, (int)statistics.detectionMask))
        {
            // The first hit must be the player itself, and the player must be closer than
            // rangeMaximum.
            if (m_pRayHit.collider.gameObject == obj && Vector3.Distance(obj.transform.position, transform.position) < statistics.rangeMaximum)
            {
                // Critters are never taken. Otherwise the player is taken when its family differs
                // and attackOnSight is set, or whenever this creature is already fighting,
                // whatever the family.
                if (((Player)obj.GetComponent(typeof(Player))).statistics.family != CreatureFamily.Critter && (((Player)obj.GetComponent(typeof(Player))).statistics.family != statistics.family && statistics.attackOnSight || statistics.fighting))
                {
                    targetObject = obj;

                    statistics.targetIdentifier = (((Player)obj.GetComponent(typeof(Player)))).statistics.identifier;
                    m_fTargetDistance = Vector3.Distance(obj.transform.position, transform.position);
                    m_fTargetSpotTime = Time.time;
                }
            }
        }

        gameObject.layer = layer;
        // This runs before the clearing below, so a held target that was not seen in this scan
        // still gets its fighting state refreshed for 1.5 seconds once more.
        if (targetObject != null) (((Player)targetObject.GetComponent(typeof(Player)))).StartCoroutine_Auto(((Player)targetObject.GetComponent(typeof(Player))).SetFighting(1.5f));

        if (statistics.targetIdentifier == string.Empty) targetObject = null;
	}

	/// <summary>
	/// Each frame, runs directly away from the player on the horizontal plane under an endless Flee
	/// lockdown. After StopFleeing clears the flag, the loop ends on the next frame and the
	/// lockdown is removed.
	/// </summary>
	public virtual IEnumerator Flee()
	{
		fleeing = true;
		Lockdown(new CreatureLockdown("Flee", Mathf.Infinity));
		while (fleeing)
		{
			Vector3 fleePosition = PlayerManager.GetObj().transform.position;
			Vector3 direction = fleePosition - transform.position;
			direction.y = 0;
			direction = direction.normalized * -1;
			transform.LookAt(transform.position + direction);
			RunToward(direction);
			yield return 0;
		}
		RemoveLockdown("Flee");
	}
	
	public virtual void StopFleeing()
	{
		fleeing = false;
	}
	
	public virtual void HandleIdle()
	{
        if (statistics.idleMode == IdleMode.Immobile)
            IdleAnimations();
        else if (statistics.idleMode == IdleMode.Wander)
            HandleWandering();
        else if (statistics.idleMode == IdleMode.Waypoint)
            HandleWaypoint();
	}

    public virtual void HandleWandering()
    {
        // Once within rangeMinimum of the current point, picks a new one. The integer Random.Range
        // excludes its maximum, so offsets run from -25 to 24 on each horizontal axis.
        if (Vector3.Distance(m_pVec3Destination, transform.position) < statistics.rangeMinimum)
            m_pVec3Destination = transform.position + new Vector3(UnityEngine.Random.Range(-25, 25), 0, UnityEngine.Random.Range(-25, 25));
        else
            WalkTowardDestination(m_pVec3Destination);
    }
	
	/// <summary>
	/// Requires at least one waypoint. On arrival, a waypoint's animation, if it has one, plays
	/// under a lockdown lasting its duration, and the index advances.
	/// </summary>
	public virtual void HandleWaypoint()
	{
		m_pVec3Destination = statistics.waypoints[waypointIndex].waypoint;
		m_pVec3Destination.y = transform.position.y;
		if (Vector3.Distance(m_pVec3Destination, transform.position) < statistics.rangeMinimum)
		{
			// check for waypoint animations
			Waypoint waypoint = statistics.waypoints[waypointIndex];
			if (waypoint.animation != string.Empty)
			{
				Lockdown(new CreatureLockdown("Waypoint", waypoint.duration));
				Animate(waypoint.animation);
			}
			
			GetWaypoint(); return;
		}
		
		if (Time.time > focusTarget) transform.LookAt(m_pVec3Destination);
		
		WalkTowardDestination(m_pVec3Destination);
	}
	
	/// <summary>
	/// OneWay stays on the last index and idles. TwoWay reverses at either end, spending the
	/// reversing call without moving: with 3 waypoints the index goes 0,1,2,2,1,0,0,1. OneWayLoop
	/// wraps to 0, and Random may pick the same index again.
	/// </summary>
	public virtual void GetWaypoint()
	{
		if (statistics.waypointMode == WaypointMode.OneWay)
		{
			if (waypointIndex < statistics.waypoints.Length - 1)
				waypointIndex += 1;
			else
				IdleAnimations();
		}
		else if (statistics.waypointMode == WaypointMode.TwoWay)
		{
			if (m_nWaypointDirection == 1)
			{
				if (waypointIndex < statistics.waypoints.Length - 1)
					waypointIndex += 1;
				else
					m_nWaypointDirection = m_nWaypointDirection * -1;
			}
			else if (m_nWaypointDirection == -1)
			{	
				if (waypointIndex > 0)
					waypointIndex -= 1;
				else
					m_nWaypointDirection = m_nWaypointDirection * -1;
			}
		}
		else if (statistics.waypointMode == WaypointMode.OneWayLoop)
		{
			if (waypointIndex < statistics.waypoints.Length - 1)
				waypointIndex += 1;
			else
				waypointIndex = 0;
		}
		else if (statistics.waypointMode == WaypointMode.Random)
			waypointIndex = UnityEngine.Random.Range(0, statistics.waypoints.Length);
	}
	
	/// <summary>
	/// The height of the argument is flattened, but the step follows the current facing after
	/// HandleObstacles has had its chance to turn the creature.
	/// </summary>
	public virtual void WalkTowardDestination(Vector3 _destination)
	{
		_destination.y = transform.position.y;

		HandleObstacles();

		WalkToward(transform.TransformDirection(Vector3.forward * 1.4f));
	}
	
	public virtual void RunTowardDestination(Vector3 _destination)
	{
		if (!statistics.canRun)
			WalkTowardDestination(_destination);
		else
		{
			_destination.y = transform.position.y;

			HandleObstacles();

			RunToward(transform.TransformDirection(Vector3.forward * 1.4f));
		}
	}

	/// <summary>
	/// Acts only while fighting, outside a parade window and at most once per second; it walks
	/// directly away from the collision point on the horizontal plane for ten frames.
	/// </summary>
	public virtual IEnumerator SideStep(Vector3 collision)
	{
		if (!statistics.fighting || Time.time < m_fNextParade || Time.time < m_fLastStep) yield break;
		
		m_fLastStep = Time.time + 1;
		Vector3 direction = collision - transform.position;
		direction = -new Vector3(direction.x, 0, direction.z).normalized;
		for (int i = 0; i < 10; i++)
		{
			WalkToward(direction);
			yield return 0;
		}
	}
	
	public virtual void StepBack()
	{
		if (Time.time < m_fNextParade) return;
		
		WalkToward(transform.TransformDirection(Vector3.back));
	}

	/// <summary>
	/// When the player is judged overwhelmed, a parade starts. Its lockdown lasts half the first
	/// parade clip plus 0.2 to 2.5 seconds, and the next parade waits for the full clip plus 0.5 to
	/// 2.5 seconds. Beyond rangeMaximum the creature idles instead of approaching.
	/// </summary>
	public virtual void HandleCombat()
	{
		m_pVec3Destination = targetObject.transform.position;
		m_pVec3Destination.y = transform.position.y;

		if (Time.time > focusTarget) transform.LookAt(m_pVec3Destination);

		if (PlayerOverwhelmed() && Time.time > m_fNextParade && statistics.paradeAnims.Length > 0)
		{
			m_fNextParade = Time.time + animation[statistics.paradeAnims[0]].clip.length + UnityEngine.Random.Range(0.5f, 2.5f);
			Lockdown(new CreatureLockdown("Parade", animation[statistics.paradeAnims[0]].clip.length * 0.5f + UnityEngine.Random.Range(0.2f, 2.5f)));
			StartCoroutine_Auto(ParadeAnimations());
			return;
		}
		
		if (Vector3.Distance(m_pVec3Destination, transform.position) >= statistics.rangeMaximum) IdleAnimations();
		else HandleAttack();
	}

	/// <summary>
	/// Counts other NPCs within twice rangeMinimum of the target. Random.Range(0, 100) yields 0 to
	/// 99, so 2 NPCs give a 59% chance, 3 give 39%, 4 give 19%, and from 5 on the result is false.
	/// </summary>
	bool PlayerOverwhelmed()
	{
		int npcs = 0;
		foreach (Collider c in Physics.OverlapSphere(targetObject.transform.position, statistics.rangeMinimum * 2))
			if (c.gameObject != gameObject && c.gameObject != targetObject && c.gameObject.GetComponent(typeof(NPC)) != null)
				npcs += 1;

		if (npcs >= 2)
			return UnityEngine.Random.Range(0, 100) > 20 * npcs;
		
		return false;
	}

	public virtual void SetAttackOnSight(bool value)
    {
        statistics.attackOnSight = value;
    }

	/// <summary>
	/// Collects the actions that are available, off cooldown, affordable (mana.x strictly above the
	/// cost) and whose range window strictly contains the distance, then runs one of them at
	/// random.
	/// </summary>
	public virtual void HandleAttack()
	{
		Action[] availableActions = new Action[0];
		WildUtilities.WildUtilities.ArrayModifier<Action> modifier = new WildUtilities.WildUtilities.ArrayModifier<Action>();
		float distance = Vector3.Distance(m_pVec3Destination, transform.position);
		
		foreach (Action action in statistics.actions)
        {
			if (action.available && Time.time > GetCooldown(action.identifier) && statistics.mana.x > action.manaCost)
            {
				if (!action.targetRequired || action.targetRequired && targetObject != null)
					if (distance > action.rangeMinimum && distance < action.rangeMaximum) 
                        availableActions = modifier.AddTo(availableActions, action);
            }
        }

		// out of range, get closer or move away
		if (availableActions.Length == 0)
		{
			// Example with effectiveRange.x = 10: under 10 steps back, over 30 runs in, over 12
			// walks in, and from 10 to 12 stands in fight idle.
			if (distance < effectiveRange.x) StepBack();
			else if (distance > effectiveRange.x * 3) RunTowardDestination(m_pVec3Destination);
			else if (distance > effectiveRange.x * 1.2f) WalkTowardDestination(m_pVec3Destination);
			else Animate("idlefight", "idle1");		
			return;
		}

		transform.LookAt(m_pVec3Destination);
		
		Action randomAction = availableActions[UnityEngine.Random.Range(0, availableActions.Length)];
		StartCoroutine_Auto(ExecuteAction(randomAction));
	}
	
	/// <summary>
	/// Skipped when collision detection is off or within 5 units of the destination.
	/// </summary>
	public virtual void HandleObstacles()
	{
		if (!statistics.detectCollision) return;
		if (Vector3.Distance(m_pVec3Destination, transform.position) < 5) return;
		
		// Compares speed with the length of Vector3.one, about 1.73. After 2 stuck seconds, the
		// yaw jumps by 120 times a random value in [-1, 1], so anywhere from -120 to +120 degrees.
		if (ctrl.velocity.magnitude < Vector3.one.magnitude)
			m_fStuckTimer += Time.deltaTime;
		else
			m_fStuckTimer = 0;
		
		if (m_fStuckTimer > 2)
		{
			float rndSign = UnityEngine.Random.Range(-1.0f, 1.0f);
			
			float rot = transform.eulerAngles.y + (180f * 120f * rndSign / 180); 
			Vector3 curEulerAngles = transform.eulerAngles;
			curEulerAngles.y = rot;
			transform.eulerAngles = curEulerAngles;
			
			m_fStuckTimer = 0;
		}

		// Probes start two units up and one unit behind the creature. Two radius-1 sphere casts,
		// at that height and one unit lower, look 3 units ahead.
		Vector3 position = transform.position + Vector3.up * 2 + transform.TransformDirection(Vector3.back);
		float eulerAngle = transform.eulerAngles.y;
		
		// wall in front
		if (Physics.SphereCast(position, 1, transform.TransformDirection(Vector3.forward), out m_pRayHit, 3) || Physics.SphereCast(position - Vector3.up, 1, transform.TransformDirection(Vector3.forward), out m_pRayHit, 3))
		{
			// get a random way to avoid the wall
			for (int i = 1; i < 5; i++)
			{
				// Each of up to four rounds widens the probe: i*5 sideways per 5 forward gives 45
				// degrees at i = 1 and about 76 at i = 4. A round tries the two sides in random
				// order and turns toward the first clear 4-unit ray by up to i*10 degrees, at most
				// 100 degrees per second. The facing hold then lasts i*0.1 seconds, or 1.5 times
				// that if a hold is already active.
				if (UnityEngine.Random.Range(0, 100) > 50)
				{
					// scan right
					if (!Physics.Raycast(position, transform.TransformDirection(new Vector3(i * 5, 0, 5)), 4))
					{
						float turnAngle = Mathf.MoveTowardsAngle(eulerAngle, eulerAngle + i * 10, Time.deltaTime * 100);
						Vector3 eul = transform.eulerAngles;
						eul.y = turnAngle;
						transform.eulerAngles = eul;

						focusTarget = Time.time + Mathf.Abs(i * .1f) * (focusTarget > Time.time ? 1.5f : 1);
						break;
					}
					
					// scan left
					if (!Physics.Raycast(position, transform.TransformDirection(new Vector3(-i * 5, 0, 5)), 4))
					{
						float turnAngle = Mathf.MoveTowardsAngle(eulerAngle, eulerAngle - i * 10, Time.deltaTime * 100);
						Vector3 eul = transform.eulerAngles;
						eul.y = turnAngle;
						transform.eulerAngles = eul;
						
						focusTarget = Time.time + Mathf.Abs(i * .1f) * (focusTarget > Time.time ? 1.5f : 1);
						break;
					}
				}
				else
				{
					// scan left
					if (!Physics.Raycast(position, transform.TransformDirection(new Vector3(-i * 5, 0, 5)), 4))
					{
						float turnAngle = Mathf.MoveTowardsAngle(eulerAngle, eulerAngle - i * 10, Time.deltaTime * 100);
						Vector3 eul = transform.eulerAngles;
						eul.y = turnAngle;
						transform.eulerAngles = eul;
						
						focusTarget = Time.time + Mathf.Abs(i * .1f) * (focusTarget > Time.time ? 1.5f : 1);					
						break;
					}
					
					// scan right
					if (!Physics.Raycast(position, transform.TransformDirection(new Vector3(i * 5, 0, 5)), 4))
					{
						float turnAngle = Mathf.MoveTowardsAngle(eulerAngle, eulerAngle + i * 10, Time.deltaTime * 100);
						Vector3 eul = transform.eulerAngles;
						eul.y = turnAngle;
						transform.eulerAngles = eul;
						
						focusTarget = Time.time + Mathf.Abs(i * .1f) * (focusTarget > Time.time ? 1.5f : 1);
						break;
					}
				}
			}
		}
	}

	public override void Main() { }
}
