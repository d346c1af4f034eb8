/*
 * Drives the player character each frame: it reads keyboard and mouse input, turns it into
 * camera-relative rotation and movement, and runs timed actions as coroutines. These actions are
 * dodges, grabs, shields, jumps, takeoff, combos, potions and death. Update is the hub: it syncs
 * statistics to PlayerManager, handles pause and map keys, then on a short tick runs environment,
 * combo, input, rotation and targeting before ground or flight movement and idle animation. State
 * is shared through the statistics flags (attacking, blocking, jumping, flying, holding and
 * others) and the lockdown list, and most routines refuse to start while a conflicting flag is
 * set. In multiplayer, shields, deaths and respawns go through the "$NetworkManager" object by
 * SendMessage. In single player, transformation mana is drained and death reloads a scene.
 */
using System;
using UnityEngine;

using WildUtilities;
using static GameSpecific;

using System.Collections;
using System.Collections.Generic;

using System.Linq;

[System.Serializable]
public class Player : Creature
{
    /// <summary>
    /// Set at the end of SetupPlayer. Until then Update does not push statistics to PlayerManager,
    /// and it also keeps a repeated setup from starting a second transformation-cost loop.
    /// </summary>
    private bool initialized;

    private GameObject companion;
    /// <summary>
    /// Found once in Awake; every multiplayer message (effects, deaths, respawn, object
    /// destruction) is sent through it, so it must exist whenever GameManager.multiplayer is set.
    /// </summary>
    private GameObject _network;
    /// <summary>
    /// Update swaps the material's main texture between this and the next field on every frame,
    /// depending on a ContentManager memory value.
    /// </summary>
    public Texture2D dysanTex;
    public Texture2D dysanTexCarreRouge;
    public Material dysanMaterial;

    [HideInInspector]
    public static GameObject lockedTarget;

    [HideInInspector]
    public GameObject grabObject;

    /// <summary>
    /// Time at which Update's next logic tick may run; ticks are at least 0.01 seconds apart, so
    /// below 100 frames per second a tick runs every frame.
    /// </summary>
    public float nextUpdate;

    /// <summary>
    /// Vertical axis is stored scaled by 1.5, so y ranges over -1.5 to 1.5 while x stays within -1
    /// to 1.
    /// </summary>
    private Vector2 inputs = Vector2.zero;
    /// <summary>
    /// Sum of the absolute input axes clamped to 0..1; zero means no movement input and stops
    /// rotation, ground and flight movement.
    /// </summary>
    private float inputsMagnitude;

    /// <summary>
    /// First key of a possible double-tap dodge; cleared 0.4 seconds after the first press by the
    /// UnDodge invoke.
    /// </summary>
    private KeyCode preparedDodgeKey = KeyCode.None;
    /// <summary>
    /// Static like lockedTarget, so a dodge by any Player instance is seen by all of them.
    /// </summary>
    public static bool dodging;
    /// <summary>
    /// Used as a duration in seconds, not a distance: the dash and its lockdown both last this
    /// long.
    /// </summary>
    public float dodgeDistance = 0.2f;

    private ParticleEmitter parEmitter;
    private Collider objectCollider;

    /// <summary>
    /// Degrees per second passed to Mathf.MoveTowardsAngle; at 60 frames per second that is about
    /// 16.7 degrees per frame.
    /// </summary>
    private int rotSpeed = 1000;
    /// <summary>
    /// Time after which HandleTarget drops the current target; each valid hit pushes it five
    /// seconds ahead.
    /// </summary>
    private float loseTarget;

    private GameObject shield;
    private bool despawningShield;

    /// <summary>
    /// Seconds without movement or action input; mouse movement in HandlePlayerInput also resets
    /// it.
    /// </summary>
    public float idleTime;
    /// <summary>
    /// Counts combo passes that reached the attack stage; only every fourth one executes, since
    /// several HandleCombo coroutines can be running at once.
    /// </summary>
    private int comboYield;

    [HideInInspector]
    public string nextCombo = string.Empty;



    /// <summary>
    /// Editor context-menu helper that applies an overwhelming health loss to trigger death.
    /// </summary>
    [ContextMenu ("LoseHealth(999999)")]
    public virtual void test()
    {
        StartCoroutine(LoseHealth(999999));
    }

    /// <summary>
    /// Setup order matters: core and animations are prepared before SetupPlayer reads statistics
    /// and starts coroutines. The game is then unpaused if needed and exploration music is started
    /// when a music manager exists.
    /// </summary>
    public virtual void Awake ()
    {

        SetupCore();

        SetupAnimations();

        SetupPlayer();


        _network = GameObject.Find("$NetworkManager");


        if(GameManager.paused)
            GameManager.Get().TogglePause();
     

        if(MusicManager.Instance())
            MusicManager.Instance().PlayExploration();

    }
 
  
    /// <summary>
    /// Prepares statistics and camera for this scene, and may be run again for the same object.
    /// </summary>
    public virtual void SetupPlayer ()
    {


        // Only stored here.
        companion = GameObject.Find("Qwon");


        // The ladder camera child starts disabled.
        Transform transformCamera = gameObject.transform.Find("LadderCamera");
        if(transformCamera!=null)
            transformCamera.gameObject.active = false;

        // When less than two seconds have passed and the scene is not the menu scene, play is
        // taken to have started directly from a later scene. The player statistics are then
        // replaced by a clone of the default ones so that fields set by earlier scenes are not
        // missing.
        if(Time.time >= 2 || Application.loadedLevelName == "2_Menu")
        {
        }
        else
        {
            Debug.LogWarning("Starting game from a late scene, default [Dysan] statistics will be used.\n");
            PlayerManager.Get().playerStatistics = PlayerManager.Get().defaultDysan.GetClone();
        }


        // Offline, the player's statistics are the PlayerManager's and are flagged as the
        // player's; online, statistics are left as set elsewhere and no mana drain runs.
        if(!GameManager.multiplayer)
        {
            PlayerManager.Get().playerStatistics.player = true;

            statistics = PlayerManager.Get().playerStatistics;

            PlayerManager.GetObj();

            // The transformation mana cost runs only offline; it loops for this object's lifetime,
            // started once although GameManager.StartGame sets the player up again.
            if(!initialized)
                StartCoroutine(HandleTransformationCost());
        }

        // Lets the main camera set itself up for this player; no receiver is required.
        Camera.main.gameObject.SendMessage("Initialize", SendMessageOptions.DontRequireReceiver);

        initialized = true;
    }

    /// <summary>
    /// Every frame: stats sync, skin texture and pause/map keys. On a tick: environment, combo and
    /// player control. Any return inside the tick block ends Update for that frame, so movement and
    /// idle handling are also skipped while dead, paused, on the map, attacking or locked down. On
    /// frames without a tick, movement still runs with the last inputs.
    /// </summary>
    public virtual void Update ()
    {

        if(initialized)
            PlayerManager.Get().UpdateStatistics(statistics);


        if(dysanMaterial != null)
            dysanMaterial.mainTexture = ContentManager.Get().GetMemory("CarreRouge") == 1 ? dysanTexCarreRouge : dysanTex;

        // Runs before the pause check so Escape can also unpause.
        HandleGameInput();

        if(Time.time >= nextUpdate)
        {
            nextUpdate = Time.time + 0.01f;

            if(statistics.dead || GameManager.paused || GameManager.map)
                return;

            HandleEnvironment();

            // A new combo coroutine is started on every tick, so several may overlap;
            // HandleCombo's comboYield counter limits how many of them reach the attack.
            StartCoroutine(HandleCombo());

            // Attacks and lockdowns freeze input, rotation and targeting, but the combo coroutine
            // above still runs.
            if(statistics.attacking || statistics.lockdowns.Length > 0)
                return;

            HandlePlayerInput();
            HandleRotation();
            HandleTarget(false);
        }


        if(statistics.flying)
            FlightMovement();
        else
            GroundMovement();

        HandleIdle();

    }




    /// <summary>
    /// Runs for the object's lifetime: once per second it takes manaCostPerSecond from mana and
    /// reverts the transformation when mana drops below 1. For example, with 10 mana and a cost of
    /// 3, reversion happens on the fourth second (10, 7, 4, 1, then -2).
    /// </summary>
    private IEnumerator HandleTransformationCost()
    {
        while(true)
        {
            yield return new WaitForSeconds(1);
            LoseMana(statistics.manaCostPerSecond);
            if(statistics.mana.x < 1)
                ContentManager.Get().RevertTransformation();
        }
    }



    /// <summary>
    /// Called on every frame, ahead of the pause check in Update, so these keys work while paused;
    /// the map is offline only.
    /// </summary>
    private void HandleGameInput ()
    {

        if(Input.GetKeyDown(KeyCode.Escape))
            GameManager.Get().TogglePause();

        if(!GameManager.multiplayer && Input.GetKeyDown(GetInput("Map")))
            GameManager.Get().ToggleMap();

    }

    /// <summary>
    /// Reads player controls. Targeting works in any state; movement input is refreshed unless
    /// jumping, attacking or blocking, in which case inputs keep their last values. Actions need
    /// the player not to be climbing and not to be in the state flagged by atk2. Run and Jump are
    /// checked regardless of illness.
    /// </summary>
    private void HandlePlayerInput ()
    {


        if(Input.GetKeyDown(GetInput("Target")))
            ToggleLockTarget();


        if(statistics.jumping || statistics.attacking || statistics.blocking)
            return;


        // Example: horizontal 0.4 and vertical 0.3 give inputs (0.4, 0.45) and a magnitude of
        // 0.85; full diagonal input gives 2.5, clamped to 1.
        inputs = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical") * 1.5f);
        inputsMagnitude = Mathf.Abs(inputs.x) + Mathf.Abs(inputs.y);
        inputsMagnitude = Mathf.Clamp(inputsMagnitude, 0, 1);

        if(atk2 || statistics.climbing)
            return;


        // DODGING
        if(!IsIllDysan() && statistics.model == "Dysan")
        {
            // Each press starts a Dodge coroutine; only a second press of the same key within 0.4
            // seconds actually dashes.
            if(Input.GetKeyDown(KeyCode.W))
                StartCoroutine(Dodge(KeyCode.W));
            else if(Input.GetKeyDown(KeyCode.A))
                StartCoroutine(Dodge(KeyCode.A));
            else if(Input.GetKeyDown(KeyCode.S))
                StartCoroutine(Dodge(KeyCode.S));
            else if(Input.GetKeyDown(KeyCode.D))
                StartCoroutine(Dodge(KeyCode.D));
        }


        // ATTACKS
        if(!IsIllDysan())
        {
            if(statistics.model == "Dysan")
            {
                // A light attack is only queued against a target that is not an Invincible
                // creature and while no GUI menu is open; the queued combo is run later by
                // HandleCombo.
                if(Input.GetKeyDown(GetInput("AttackLight")) && targetObject && (!targetObject.GetComponent<Creature>() || targetObject.GetComponent<Creature>().statistics.family != CreatureFamily.Invincible) && !GUIManager.Get().InMenu())
                {
                    nextCombo = "LightAttack";
                    // Stops any pending scheduled CancelNextCombo so the new queued attack is not
                    // cleared.
                    CancelInvoke("CancelNextCombo");
                }
                else if(Input.GetKeyDown(GetInput("AttackStrong")) && targetObject && (!targetObject.GetComponent<Creature>() || targetObject.GetComponent<Creature>().statistics.family != CreatureFamily.Invincible) && !GUIManager.Get().InMenu())
                {
                    nextCombo = "StrongAttack";
                    CancelInvoke("CancelNextCombo");
                }


                // Drain, the shield below and the combat-meter action are gated: drain and shield
                // need multiplayer or a positive "canDrain" memory, and the combat-meter action
                // needs a full meter.
                if(Input.GetKeyDown(GetInput("Drain")) && (GameManager.multiplayer || ContentManager.Get().GetMemory("canDrain") > 0))
                {
                    StartCoroutine(ExecuteAction(new Action("Drain", "drain", "drain")));
                }
                else if(Input.GetKeyDown(GetInput("Action")))
                {
                    // Only a full meter of exactly 100 fires the special attack, and the meter is
                    // emptied before it runs.
                    if(PlayerManager.Get().combatMeter == 100 && statistics.model == "Dysan")
                    {
                        PlayerManager.Get().combatMeter = 0;
                        HandleAction(PlayerManager.Get().combatMeterAttack);
                    }
                }
                else if(!statistics.blocking && Input.GetKey(GetInput("Block")))
                {
                    if(GameManager.multiplayer || ContentManager.Get().GetMemory("canDrain") > 0)
                        StartCoroutine(HandleShield());
                }

            }
            else
            {
                // Models other than "Dysan" have no combo chain and use the first entry of their
                // light or strong attack lists directly.
                if(Input.GetKeyDown(GetInput("AttackLight")) && statistics.attackLight.Length > 0)
                    StartCoroutine(ExecuteAction(statistics.attackLight[0]));
                else if(Input.GetKeyDown(GetInput("AttackStrong")) && statistics.attackStrong.Length > 0)
                    StartCoroutine(ExecuteAction(statistics.attackStrong[0]));
            }



            // Attack slots are indexes into statistics.actions; HandleAction ignores out-of-range
            // indexes.
            if(Input.GetKeyDown(GetInput("Attack1")))
                HandleAction(statistics.attack1);
            else if(Input.GetKeyDown(GetInput("Attack2")))
                HandleAction(statistics.attack2);
            else if(Input.GetKeyDown(GetInput("Attack3")))
                HandleAction(statistics.attack3);


            // Only one potion key is handled per frame, health taking priority.
            if(Input.GetKeyDown(GetInput("PotionHealth")))
                TryUsePotion("Health");
            else if(Input.GetKeyDown(GetInput("PotionMana")))
                TryUsePotion("Mana");


            // Key 0 reverts to the base form; keys 1 to 3 use the transformation indexes stored in
            // PlayerManager.
            if(Input.GetKeyDown(OptionManager.Get().keyTransform0))
                ContentManager.Get().StartCoroutine(ContentManager.Get().TransformInto(false, 0));
            else if(Input.GetKeyDown(OptionManager.Get().keyTransform1))
                ContentManager.Get().StartCoroutine(ContentManager.Get().TransformInto(false, PlayerManager.Get().transformation1));
            else if(Input.GetKeyDown(OptionManager.Get().keyTransform2))
                ContentManager.Get().StartCoroutine(ContentManager.Get().TransformInto(false, PlayerManager.Get().transformation2));
            else if(Input.GetKeyDown(OptionManager.Get().keyTransform3))
                ContentManager.Get().StartCoroutine(ContentManager.Get().TransformInto(false, PlayerManager.Get().transformation3));


            // The Action key also triggers the combat-meter attack above on the same press, so
            // both may run in one frame.
            if(Input.GetKeyDown(GetInput("Action")))
                StartCoroutine(HandleGrab());


            if(Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
                idleTime = 0;

        }


        if(Input.GetKeyDown(GetInput("Run")))
            ToggleRun();


        // Creatures that can fly take off instead of jumping.
        if(Input.GetKeyDown(GetInput("Jump")))
        {
            if(statistics.canFly)
                StartCoroutine(Takeoff());
            else
                StartCoroutine(Jump());
        }
    }

    /// <summary>
    /// First press of a key stores it and schedules UnDodge after 0.4 seconds; a matching second
    /// press within that window dashes, and a different key does nothing. The dash moves along a
    /// camera-relative direction, forward and back at 1.5 and sideways at 1, for dodgeDistance
    /// seconds under a "dodge" lockdown. The dash effect is emitted and the fighting state is set
    /// for 2 seconds afterwards.
    /// </summary>
    public virtual IEnumerator Dodge (KeyCode key)
    {

        if(preparedDodgeKey == KeyCode.None)
        {
            preparedDodgeKey = key;
            Invoke ("UnDodge", 0.4f);
        }
        else if(preparedDodgeKey == key)
        {
            dodging = true;
            Lockdown(new CreatureLockdown("dodge", dodgeDistance));

            if(parEmitter == null)
                parEmitter = transform.Find("DashEffect").GetComponent<ParticleEmitter>();

            parEmitter.emit = true;

            Vector3 direction = Vector3.zero;

            switch(key)
            {
                case KeyCode.W:
                    direction = new Vector3(0, 0, 1.5f);
                    break;
                case KeyCode.S:
                    direction = new Vector3(0, 0, -1.5f);
                    break;
                case KeyCode.A:
                    direction = new Vector3(-1, 0, 0);
                    break;
                case KeyCode.D:
                    direction = new Vector3(1, 0, 0);
                    break;
            }

            // The local dodge vector is turned into world space by the camera, so W always dashes
            // away from the camera view.
            direction = Camera.main.transform.TransformDirection(direction);

            float endTime = Time.time + dodgeDistance;
            while (Time.time < endTime)
            {
                DashToward(direction);
                yield return null;
            }

            StartCoroutine(SetFighting(2.0f));

            parEmitter.emit = false;

            dodging = false;

            RemoveLockdown("dodge");

        }

    }

    public virtual void UnDodge ()
    {
        preparedDodgeKey = KeyCode.None;
    }






    /// <summary>
    /// Prefers the full potion when the stat is at 20 percent or less and the half potion above
    /// that. For example, 15 of 100 health asks for "Full health potion", and 30 of 100 asks for
    /// "Half health potion". When the preferred size is missing or used up, the other size is
    /// tried. A used item is consumed, its quantity decremented, and it is removed from the
    /// inventory at zero.
    /// </summary>
    private void TryUsePotion (string potionType)
    {

        string identifier = " " + potionType.ToLower() + " potion";

        Vector2 stat = potionType == "Health" ? PlayerManager.GetStats().health : PlayerManager.GetStats().mana;
        // Percentage of the current value over the maximum.
        float percent = stat.x * 100 / stat.y;
        identifier = (percent > 20 ? "Half" : "Full") + identifier;


        Item item = ContentManager.Get().GetItem(identifier);

        WildUtilities.WildUtilities.ArrayModifier<Item> modifier;

        if(item != null && item.quantity > 0)
        {

            ContentManager.Get().ConsumeItem(item);

            item.quantity--;

            modifier = new WildUtilities.WildUtilities.ArrayModifier<Item>();

            if(item.quantity < 1)
                PlayerManager.Get().inventory = modifier.RemoveFrom(PlayerManager.Get().inventory, Array.IndexOf(PlayerManager.Get().inventory, item));
        }
        else
        {
            if(identifier.Contains("Full"))
                identifier = identifier.Replace("Full", "Half");
            else if(identifier.Contains("Half"))
                identifier = identifier.Replace("Half", "Full");

            item = ContentManager.Get().GetItem(identifier);

            if(item != null && item.quantity > 0)
            {

                ContentManager.Get().ConsumeItem(item);

                item.quantity--;

                modifier = new WildUtilities.WildUtilities.ArrayModifier<Item>();

                if(item.quantity < 1)
                    PlayerManager.Get().inventory = modifier.RemoveFrom(PlayerManager.Get().inventory, Array.IndexOf(PlayerManager.Get().inventory, item));
                
            }
        }



    }

    /// <summary>
    /// Pressing Target clears an existing lock; otherwise it locks the current target, if there is
    /// one.
    /// </summary>
    private void ToggleLockTarget()
    {

        if(lockedTarget != null)
            lockedTarget = null;
        else if(targetObject != null)
            lockedTarget = targetObject;

    }

    /// <summary>
    /// Toggles holding. Picking up needs the object to be holdable now, needs the player's state to
    /// allow it and needs enough strength. The object's rigidbody is removed so it can be parented.
    /// The player is locked down for 80 percent of the grab clip and then turned to face the object
    /// on the horizontal plane. The object's hard collider is disabled, and the object is placed at
    /// objectOffset in the player's local space and parented to follow the player.
    /// </summary>
    private IEnumerator HandleGrab ()
    {



        if(statistics.holding)
            StartCoroutine(StopGrab());
        else
        {
            if(!statistics.canHold || !grabObject || statistics.blocking || statistics.flying || statistics.jumping || statistics.balancing)
                yield break;

            // The attack statistic is the strength a grab needs, as it is the force of a push.
            if(statistics.attack < grabObject.GetComponent<GrabObject>().strengthRequired)
                yield break;

            if(grabObject.GetComponent<Rigidbody>())
                Destroy(grabObject.GetComponent<Rigidbody>());

            Lockdown(new CreatureLockdown("Holding", Mathf.Infinity));

            Animate("grab");

            yield return new WaitForSeconds(animation["grab"].clip.length * 0.8f);

            RemoveLockdown("Holding");


            // Orient towards this object
            Vector3 target = grabObject.transform.position;
            target.y = transform.position.y;
            transform.LookAt(target);


            grabObject.GetComponent<GrabObject>().hardCollider.enabled = false;

            grabObject.transform.position = transform.position + transform.TransformDirection(statistics.objectOffset);
            grabObject.transform.parent = transform;


            statistics.holding = true;
        }

    }

    // Online, the artefact the player carries stays where the player fell (also in the properties Die sends).
    public virtual void DropArtefact()
    {
        // Every artefact under this player is dropped, whatever its depth in the hierarchy.
        foreach (NetworkArtefact artefact in GetComponentsInChildren<NetworkArtefact>())
            artefact.Drop();
        multiplayerProperties["HoldArtefact"] = false;
    }

    /// <summary>
    /// Marks the player dead and locks it down for good. It restores water splashes linked to this
    /// object and plays the death effect, then after half a second follows one of two routes.
    /// Offline, it fades music and camera, resets to the first transformation and loads the dream
    /// scene. Online, it reports the death and counts down to respawn.
    /// </summary>
    public override IEnumerator Die ()
    {


        statistics.dead = true;

        Lockdown(new CreatureLockdown("Dead", Mathf.Infinity));

        animation.Stop();

        // Splash effects that water areas hold for this player are restored so none stay linked to
        // it.
        foreach(WaterArea s in (WaterArea[])FindObjectsOfType(typeof(WaterArea)))
            if(s.splashes.ContainsKey(gameObject))
                s.splashes[gameObject].Restore();

        Animate("energize");

        GameObject death = Instantiate(ContentManager.Get().transformation, transform.position, Quaternion.identity) as GameObject;
        death.transform.parent = gameObject.transform;

        yield return new WaitForSeconds(0.5f);


        if(!GameManager.multiplayer)
        {
            if(MusicManager.Instance() != null)
                MusicManager.Instance().StartCoroutine(MusicManager.Instance().FadeOut());

            Camera.main.gameObject.SendMessage("FadeOut", SendMessageOptions.DontRequireReceiver);

            // The base transformation is restored before the new scene loads, so the player does
            // not come back transformed.
            PlayerManager.Get().transformationIndex = 0;
            PlayerManager.Get().model = PlayerManager.Get().transformations[0].assetIdentifier;

            AsyncOperation async = Application.LoadLevelAsync("5_Dream");

            yield return async;
        }
        else
        {

            statistics.health.x = 0;

            SendMessage("DropArtefact");

            GameObject obj = new GameObject("Text-Dead");
            obj.transform.position = Vector3.zero;

            GUIText text = obj.AddComponent<GUIText>();
            text.pixelOffset = new Vector2(Screen.width * 0.475f, Screen.height * 0.75f);
            text.text = "You are dead!";

            Hashtable eventProperties = new Hashtable();

            eventProperties["event"] = "playerdeath";
            eventProperties["victim"] = playerName;
            eventProperties["victimID"] = networkObjectID;
            // With no recorded attacker the killer ID is -1.
            eventProperties["killerID"] = lastAttacker != null ? lastAttacker.GetComponent<Creature>().networkObjectID : -1;

            // Deaths is read through Convert, so a missing entry counts as 0 and the first death
            // stores 1.
            multiplayerProperties["Deaths"] = Convert.ToInt32(multiplayerProperties["Deaths"]) + 1;

            _network.SendMessage("SetPlayerProperties", multiplayerProperties);
            _network.SendMessage("SendGameEvent", eventProperties);

            // After this 3-second pause, the loop shows 5 down to 0, one second each, so the
            // respawn request is sent about nine seconds after this point.
            yield return new WaitForSeconds(3);

            int i = 0;
            while(i<=5)
            {
                text.text = "Respawning in " + (5 - i);
                yield return new WaitForSeconds(1);
                i++;
            }

            text.text = "Respawn!";

            // The death text removes itself 3 seconds after the respawn message.
            SelfDestruction destructor = obj.AddComponent<SelfDestruction>();
            destructor.delay = 3;

            _network.SendMessage("RespawnPlayerObject", gameObject);

        }
    }



    /// <summary>
    /// Unparents the held object and gives it a temporary rigidbody so it falls and settles.
    /// Collider and holding state are restored at once. The rigidbody is removed once it sleeps, or
    /// the loop ends when the body no longer exists.
    /// </summary>
    private IEnumerator StopGrab ()
    {

        if(!statistics.holding)
            yield break;

        grabObject.transform.parent = null;


        Rigidbody rigid = grabObject.AddComponent<Rigidbody>();

        grabObject.GetComponent<GrabObject>().hardCollider.enabled = true;
        this.grabObject = null;

        statistics.holding = false;

        while(rigid && !rigid.IsSleeping())
            yield return null;

        if(rigid)
            Destroy(rigid);

    }




    /// <summary>
    /// Checks, in order, the action index, availability, cooldown, reduced mana cost and, for
    /// targeted actions, the distance to the target between rangeMinimum and rangeMaximum. It
    /// starts the action only if all pass. For example, a cost of 20 with a 25 percent reduction
    /// needs at least 15 mana.
    /// </summary>
    public virtual void HandleAction (int index)
    {


        if(index >= statistics.actions.Length)
            return;

        Action action = statistics.actions[index];


        if(!action.available)
            return;

        if(GetCooldown(action.identifier) > Time.time)
            return;

        if(action.manaCost - (action.manaCost * statistics.manaCostReduction / 100) > statistics.mana.x)
            return;


        if(action.targetRequired)
        {
            if(!targetObject)
                return;

            if(Vector3.Distance(targetObject.transform.position, transform.position) < action.rangeMinimum)
                return;

            if(Vector3.Distance(targetObject.transform.position, transform.position) > action.rangeMaximum)
                return;
        }


        StartCoroutine(ExecuteAction(action));

    }

    /// <summary>
    /// Same checks as the index overload, for an action object passed directly, such as the
    /// combat-meter attack.
    /// </summary>
    protected virtual void HandleAction (Action action)
    {

        if(!action.available)
            return;

        if(GetCooldown(action.identifier) > Time.time)
            return;

        if(action.manaCost - (action.manaCost * statistics.manaCostReduction / 100) > statistics.mana.x)
            return;


        if(action.targetRequired)
        {
            if(!targetObject)
                return;

            if(Vector3.Distance(targetObject.transform.position, transform.position) < action.rangeMinimum)
                return;

            if(Vector3.Distance(targetObject.transform.position, transform.position) > action.rangeMaximum)
                return;
        }


        StartCoroutine(ExecuteAction(action));
    }





    /// <summary>
    /// Turns the player toward the input direction relative to the camera yaw, in eight steps. For
    /// example, with the camera at 30 degrees and input right only, the target is 120; with back
    /// and left it is -105. No input, or input straight forward, keeps the camera yaw. While
    /// flying, pitch also follows the camera.
    /// </summary>
    private void HandleRotation ()
    {

        if(dodging)
            return;


        if(statistics.jumping || statistics.attacking || statistics.climbing || statistics.blocking || statistics.balancing || (!ctrl.isGrounded && !statistics.flying))
            return;


        if(!Camera.main)
            return;


        float angle = Camera.main.transform.eulerAngles.y;

        if(inputs.x == 0 && inputs.y < 0 )
            angle -= 180;
        else if(inputs.x > 0 && inputs.y == 0)
            angle += 90;
        else if(inputs.x < 0 && inputs.y == 0)
            angle -= 90;
        else if(inputs.x > 0 && inputs.y > 0)
            angle += 45;
        else if(inputs.x > 0 && inputs.y < 0)
            angle += 135;
        else if(inputs.x < 0 && inputs.y > 0)
            angle -= 45;
        else if(inputs.x < 0 && inputs.y < 0)
            angle -= 135;



        // No turn happens without input; the rotating check below still runs.
        if(inputsMagnitude > 0)
        {

            // Rotate vertical axis
            float targetAngle = Mathf.MoveTowardsAngle(transform.eulerAngles.y, angle, Time.deltaTime * rotSpeed);

            Vector3 euler = transform.eulerAngles;
            euler.y = targetAngle;
            transform.eulerAngles = euler;



            // Rotate horizontal axis
            if(statistics.flying)
            {
                float baseAngle = Mathf.MoveTowardsAngle(transform.eulerAngles.x, Camera.main.transform.eulerAngles.x, Time.deltaTime * rotSpeed);

                euler = transform.eulerAngles;
                euler.x = baseAngle;
                transform.eulerAngles = euler;
                return;
            }

        }


        // The player counts as rotating while more than 15 degrees off the target angle;
        // GroundMovement then turns in place rather than moving forward.
        statistics.rotating = Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, angle)) < 15 ? false : true;
        if(statistics.rotating)
            Animate("idle");


    }

    /// <summary>
    /// A locked target wins while within 1.5 times rangeMaximum and is unlocked beyond that.
    /// Otherwise a sphere is cast forward from one unit behind and one unit above the player (or
    /// from the screen centre when fromCamera is set). It picks the nearest living NPC, targetable
    /// marker or opposing player in PvP. While fighting, critters are skipped.
    /// </summary>
    private void HandleTarget (bool fromCamera)
    {

        if(lockedTarget != null)
        {
            if(Vector3.Distance(transform.position, lockedTarget.transform.position) < statistics.rangeMaximum * 1.5f)
                targetObject = lockedTarget;
            else
                lockedTarget = null;

            return;
        }


        if(!Camera.main)
            return;


        Ray ray = new Ray();
        ray.origin = transform.position + transform.TransformDirection(Vector3.back) + Vector3.up;
        ray.direction = transform.TransformDirection(Vector3.forward);

        if(fromCamera)
            ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

        // The sphere is wider for forward casts (radius 2) than for camera casts (radius 1).
        float size = fromCamera ? 1 : 2;
        RaycastHit[] raycasts = Physics.SphereCastAll(ray, size, statistics.rangeMaximum);

        // The hits come in no set order and the last valid one is kept: farthest first, so the nearest wins.
        Array.Sort(raycasts, (a, b) => b.distance.CompareTo(a.distance));

        for(int i = 0; i < raycasts.Length; i++)
        {
            if(raycasts[i].collider.gameObject.GetComponent<NPC>() && !(raycasts[i].collider.gameObject.GetComponent<NPC>().statistics.health.x <= 0))
            {
                if(!statistics.fighting || raycasts[i].collider.gameObject.GetComponent<NPC>().statistics.family != CreatureFamily.Critter)
                {
                    targetObject = raycasts[i].collider.gameObject;
                    loseTarget = Time.time + 5;
                }

                continue;
            }


            if(raycasts[i].collider.gameObject.GetComponent("TargetMarker"))
            {
                if(GetMarkerFlag(raycasts[i].collider.gameObject.GetComponent("TargetMarker"), "targetable"))
                {
                    targetObject = raycasts[i].collider.gameObject;
                    loseTarget = Time.time + 5;
                }

                continue;
            }


            if(GameManager.pvp && raycasts[i].collider.gameObject.GetComponent<Player>() && !(raycasts[i].collider.gameObject.GetComponent<Player>().statistics.health.x <= 0) && !object.Equals(multiplayerProperties["Team"], raycasts[i].collider.gameObject.GetComponent<Creature>().multiplayerTeam) &&  raycasts[i].collider.gameObject != this.gameObject)
            {
                targetObject = raycasts[i].collider.gameObject;
                loseTarget = Time.time + 5;

                continue;
            }

        }

        if(Time.time > loseTarget && !statistics.attacking) // Keep target after hitting
            targetObject = null;

    }

    /// <summary>
    /// Reads a named property of a scripted marker component through the UnityScript runtime's
    /// dynamic property lookup and converts the result to bool.
    /// </summary>
    private static bool GetMarkerFlag (Component marker, string flag)
    {
        return Boo.Lang.Runtime.RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(marker, flag));
    }






    /// <summary>
    /// Starts only with at least 5 mana and when no conflicting state flag is set. The shield
    /// effect is spawned two units up and two ahead, through the network online. While the Block
    /// key is held, 0.25 mana is drained per frame, and the shield ends early below 5 mana. For
    /// example, going from 50 to 5 mana takes 180 frames, about 3 seconds at 60 frames per second.
    /// </summary>
    private IEnumerator HandleShield()
    {



        if(!statistics.canBlock || statistics.blocking || statistics.jumping || statistics.flying || statistics.climbing || statistics.balancing || statistics.mana.x < 5)
            yield break;

        statistics.blocking = true;


        Vector3 position = transform.position + transform.TransformDirection(new Vector3(0, 2, 2));

        if(GameManager.multiplayer)
        {

            Hashtable spawnProperties = new Hashtable();

            spawnProperties["effect"] = ContentManager.Get().shield;
            spawnProperties["position"] = position;
            spawnProperties["rotation"] = transform.rotation;

            _network.SendMessage("SpawnEffect", spawnProperties);


            // Online, the shield spawned by the network is found again by this name after the
            // spawn message.
            shield = GameObject.Find("spells/shield(Clone)");
        }
        else
            shield = (GameObject)Instantiate(ContentManager.Get().shield, position, transform.rotation);


        // The dash transform is taken out of the block animation's mixing while blocking and added
        // back afterwards.
        if(animation["block"] && dashTransform != null)
            animation["block"].RemoveMixingTransform(dashTransform);


        while(Input.GetKey(GetInput("Block")))
        {

            LoseMana(0.25f);

            Animate("block", 0.1f);


            if(statistics.mana.x < 5)
                break;

            yield return null;
        }



        if(animation["block"] && dashTransform != null)
            animation["block"].AddMixingTransform(dashTransform);

        StartCoroutine(DespawnShield());

    }

    /// <summary>
    /// Stops the shield's particles and destroys it (over the network online), clears blocking, and
    /// stops the block animation a tenth of a second later.
    /// </summary>
    private IEnumerator DespawnShield ()
    {

        if(shield)
        {
            shield.GetComponent<ParticleEmitter>().emit=false;

            if(GameManager.multiplayer)
                _network.SendMessage("DestroyObject", shield);
            else
                Destroy(shield);
        }



        statistics.blocking = false;

        yield return new WaitForSeconds(0.1f);

        animation.Stop("block");

    }



    /// <summary>
    /// Climbing moves up or down by the vertical input. Otherwise, with input and no flying,
    /// blocking or attacking, the player moves along its own facing with a slight upward component.
    /// Dodging moves at 40 percent, rotating turns in place, and balancing uses only the vertical
    /// input, which can reach 1.5.
    /// </summary>
    private void GroundMovement ()
    {

        if(statistics.climbing)
        {
            if(inputs.y > 0)
                ClimbUp(inputs.y);
            else if(inputs.y < 0)
                ClimbDown(inputs.y);

            return;
        }


        if(inputsMagnitude == 0 || statistics.flying || statistics.blocking || statistics.attacking)
            return;


        Vector3 direction = transform.TransformDirection(Vector3.forward);
        direction.y = 0.1f;



        if(dodging)
        {
            direction *= 0.4f;
            MoveToward(direction);
        }
        else if(statistics.rotating)
            WalkToward(Vector3.zero);
        else if(statistics.balancing)
            WalkToward(direction * inputs.y);
        else
            MoveToward(direction);


    }

    /// <summary>
    /// Flies toward the input direction relative to the camera, normalized. The vertical part is
    /// negated when moving backwards so that backward flight climbs or descends with the camera's
    /// pitch the same way forward flight does.
    /// </summary>
    private void FlightMovement ()
    {

        if(inputsMagnitude == 0)
            return;


        Vector3 targetDirection = Camera.main.transform.TransformDirection(new Vector3(inputs.x, 0, inputs.y));
        targetDirection = targetDirection.normalized;

        if(inputs.y < 0)
            targetDirection.y = targetDirection.y * -1;

        if(inputs != Vector2.zero)
            MoveToward(targetDirection);

    }


    /// <summary>
    /// Any movement or busy state resets the idle timer. Otherwise time builds up: past idleTimer
    /// the special idle animations play; before that it picks the flight cycle, the fight idle when
    /// the weapon is drawn and fighting, or the first idle animation.
    /// </summary>
    private void HandleIdle ()
    {

        if(inputsMagnitude > 0 || statistics.jumping || statistics.attacking || statistics.blocking || statistics.climbing)
        {
            idleTime = 0;
        }
        else
        {
            idleTime += Time.deltaTime;

            if(idleTime > statistics.idleTimer)
                IdleAnimations();
            else
                if(statistics.flying)
                    Animate("flightcycle");
                else
                    if(!weaponDrawn)
                        Animate(statistics.idleAnims[0]);
                    else
                        if(statistics.fighting)
                            Animate("idlefight");
                        else
                            Animate(statistics.idleAnims[0]);

        }
    }


    /// <summary>
    /// Skipped in the choice, menu and dream scenes, and when no attackable, non-Invincible target
    /// exists. For "Dysan", pressing an attack while one is queued drops the combo chain instead of
    /// queuing. HandlePlayerInput may then queue a new attack in the same tick. A queued attack
    /// waits three frames, and only every fourth such pass attacks.
    /// </summary>
    private IEnumerator HandleCombo ()
    {

        if(Application.loadedLevelName == "4_Choice" || Application.loadedLevelName == "2_Menu" || Application.loadedLevelName == "5_Dream")
            yield break;


        if(statistics.climbing || statistics.blocking || statistics.jumping || GUIManager.Get() == null || GUIManager.Get().InMenu() || (targetObject && targetObject.GetComponent("TargetMarker") && !GetMarkerFlag(targetObject.GetComponent("TargetMarker"), "attackable")) || (targetObject && targetObject.GetComponent<NPC>() && targetObject.GetComponent<NPC>().statistics.family == CreatureFamily.Invincible) || !targetObject)
        {
            yield break;
        }



        if(statistics.model == "Dysan")
        {
            if(Input.GetKeyDown(GetInput("AttackLight")))
            {
                if(nextCombo != String.Empty)
                    DropCombo();
                else
                    nextCombo = "LightAttack";
            }
            if(Input.GetKeyDown(GetInput("AttackStrong")))
            {
                if(nextCombo != String.Empty)
                    DropCombo();
                else
                    nextCombo = "StrongAttack";
            }
        }


        if(!statistics.attacking && nextCombo != String.Empty && statistics.lockdowns.Length < 1)
        {
            HandleRotation();
            HandleTarget(false);

            yield return null;
            yield return null;
            yield return null;

            comboYield++;

            if(comboYield % 4 == 0)
            {

                statistics.attacking = true;

                bool dashed = true;

                if(targetObject && !targetObject.GetComponent<NoAttackCombo>())
                {
                    // A target farther than 2.5 times rangeMinimum (5 units when rangeMinimum is
                    // 2) is dashed toward for up to half a second first; if it is not reached in
                    // that time, no attack happens.
                    float distance = statistics.rangeMinimum * 2.5f;

                    if(Vector3.Distance(targetObject.transform.position, transform.position) > distance)
                    {

                        if(parEmitter == null)
                            parEmitter = transform.Find("DashEffect").GetComponent<ParticleEmitter>();

                        parEmitter.emit = true;

                        dashed = false;

                        float endTime = Time.time + 0.5f;
                        // The dash direction is fixed at the start, while the facing follows the
                        // target every frame.
                        Vector3 direction = (targetObject.transform.position - transform.position).normalized;

                        while(Time.time < endTime)
                        {

                            Vector3 target = new Vector3(targetObject.transform.position.x, transform.position.y, targetObject.transform.position.z);
                            transform.LookAt(target);

                            DashToward(direction);
                            yield return null;

                            if(Vector3.Distance(targetObject.transform.position, transform.position) < distance)
                            {
                                dashed = true;
                                break;
                            }

                        }

                        StartCoroutine(SetFighting(3.0f));

                        parEmitter.emit = false;

                    }

                }


                if(dashed)
                {

                    // The hit number cycles 1, 2, 3, 1: from 3 the next value would be 4, so it
                    // wraps to 1. The action run is the queued name plus this number, for example
                    // "LightAttack2".
                    comboCount = comboCount + 1 <= 3 ? comboCount + 1 : 1;

                    ExecuteAction(nextCombo + comboCount);
                }
                else
                {
                    statistics.attacking = false;
                }


                nextCombo = String.Empty;

            }
        }
    }

    /// <summary>
    /// Clears the queued combo one frame after being called.
    /// </summary>
    public virtual void CancelNextCombo ()
    {
        StartCoroutine(_CancelNextCombo());
    }

    public virtual IEnumerator _CancelNextCombo ()
    {
        yield return null;

        nextCombo = String.Empty;
    }

    /// <summary>
    /// Resets the chain so the next executed hit is number 1 and empties PlayerManager's combo
    /// list.
    /// </summary>
    protected override void DropCombo ()
    {
        comboCount = 0;
        PlayerManager.Get().combos = new List<String>();
    }





    /// <summary>
    /// Rises for 40 percent of the chosen clip with an upward speed proportional to the remaining
    /// time, so the rise slows toward the top. It then falls faster and faster until grounded, when
    /// LandJump clears jumping. Above half input magnitude the run or walk jump clip is used when
    /// it exists.
    /// </summary>
    public virtual IEnumerator Jump ()
    {

        if(!statistics.canJump || statistics.jumping || statistics.flying || statistics.attacking || statistics.blocking || statistics.balancing || statistics.climbing)
            yield break;

        statistics.jumping = true;


        string _animation = "jump";
        if(inputsMagnitude > 0.5f)
            if(animation["jumprun"] && statistics.running)
                _animation = "jumprun";
            else if(animation["jumpwalk"] && !statistics.running)
                _animation = "jumpwalk";


        yield return new WaitForSeconds(0.1f);

        animation.Rewind(_animation);

        Animate(_animation);

        if(animation["walk1"])
            animation.Stop("walk1");

        if(animation["run"])
            animation.Stop("run");



        yield return new WaitForSeconds(0.1f);


        float endTime = Time.time + animation[_animation].clip.length * 0.4f;
        while (Time.time < endTime)
        {
            Animate(_animation);

            ctrl.Move(Vector3.up * (endTime - Time.time) * Time.deltaTime * statistics.jumpHeight);
            // Only backward vertical input counts: it shortens the rise by up to 0.05 seconds per
            // frame at full pull, while forward input adds nothing.
            endTime += Mathf.Clamp(Input.GetAxis("Vertical") * 0.05f, -1, 0);

            yield return null;
        }




        float startTime = Time.time;
        float fallFactor = 1;

        while(statistics.jumping)
        {
            // The fall factor grows by itself times the frame time, so it roughly grows
            // exponentially over the fall duration.
            fallFactor += fallFactor * Time.deltaTime;

            Animate("falling");

            ctrl.Move(Vector3.down * (Time.time - startTime) * Time.deltaTime * statistics.jumpHeight * fallFactor * 0.5f);

            if(ctrl.isGrounded)
                LandJump(startTime);

            yield return null;
        }

    }

    /// <summary>
    /// Fall damage is the fall time multiplied by 40 times the health fraction, minus 30. For
    /// example, at full health a 1.5-second fall gives 60 - 30 = 30, and a 0.5-second fall gives
    /// -10. Falls of half a second or more spawn the low-fall effect, and falls of one second or
    /// more also spawn the high-fall effect.
    /// </summary>
    public virtual void LandJump (float startTime)
    {
        statistics.jumping = false;

        StartCoroutine(LoseHealthFromFall((int)((Time.time - startTime) * (statistics.health.x * 40 / statistics.health.y) - 30)));

        if (Time.time - startTime >= 0.5f)
            Instantiate(ContentManager.Get().fallLow, transform.position, Quaternion.identity);

        if (Time.time - startTime >= 1.0f)
            Instantiate(ContentManager.Get().fallHigh, transform.position, Quaternion.identity);
    }

    /// <summary>
    /// Sets flying and rises for one second, with an upward speed that slows as the second runs
    /// out, at a fifth of the jump height scale.
    /// </summary>
    private IEnumerator Takeoff ()
    {
        if(!statistics.canFly || statistics.blocking || statistics.flying || statistics.attacking)
            yield break;

        statistics.flying = true;


        if(animation["walk1"])
            animation.Stop("walk1");

        if(animation["run"])
            animation.Stop("run");



        string _animation = "liftoff";


        float endTime = Time.time + 1;
        while (Time.time < endTime)
        {
            Animate(_animation);

            ctrl.Move(Vector3.up * (endTime - Time.time) * Time.deltaTime * statistics.jumpHeight * 0.2f);

            yield return null;
        }

    }

    protected virtual void Landing ()
    {
        if(!statistics.flying)
            return;

        statistics.flying = false;
    }





    /// <summary>
    /// Only offline can the player be ill, read from a positive "isIll" memory; online this always
    /// returns false.
    /// </summary>
    private bool IsIllDysan()
    {
        bool ill = !GameManager.multiplayer;
        if(ill)
        {
            ill = ContentManager.Get().GetMemory("isIll") > 0;
        }
        return ill;
    }

    public override void Main () {}
}
