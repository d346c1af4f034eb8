/*
 * Drives a companion creature that follows the player and joins its fights. Each Update reads the
 * player's transform and script from PlayerManager, copies the player's target and fighting flag,
 * and chooses by distance. Beyond 35 units it teleports near the camera, between 10 and 35 it
 * chases a waypoint, and within 10 it idles and fights unless a waypoint is still being reached.
 * destination carries the waypoint between frames, with the zero vector meaning no destination.
 * Nothing runs while the companion is attacking or has any lockdown.
 */
using WildUtilities;
using System;

[Serializable]
public class Companion : Creature
{
    private UnityEngine.Transform player;
    
    private Player playerScript;
    
    private bool moving;
    
    private bool fighting;
    
    private float distance;
    
    private UnityEngine.Vector3 destination;
    
    public Action[] actions = new Action[0];
    
    public virtual new void Awake()
    {
        SetupCore();
        SetupAnimations();
    }
    
    public virtual new void Update()
    {
        HandleEnvironment();
        // If either reference is missing, both are fetched again and the rest of the frame is
        // skipped.
        if (!player || !playerScript)
        {
            player = PlayerManager.GetObj().transform;
            playerScript = PlayerManager.GetScript();
        }
        else
        {
            // Attacks and lockdowns take over the creature, so following and fighting wait until
            // they end.
            if (statistics.attacking || statistics.lockdowns.Length > 0)
            {
                return;
            }
            targetObject = playerScript.targetObject;
            fighting = playerScript.statistics.fighting;
            distance = UnityEngine.Vector3.Distance(player.position, transform.position);
            // Example: at 40 units it teleports, at 20 it follows the waypoint, at 8 it idles and
            // fights or finishes a waypoint in progress.
            if (!(distance <= 35))
            {
                TeleportBack(false);
            }
            else if (!(distance > 10))
            {
                if (!(destination != UnityEngine.Vector3.zero))
                {
                    HandleIdle();
                    if (fighting)
                    {
                        HandleFight();
                    }
                }
                else
                {
                    HandleWaypoint();
                }
            }
            else
            {
                HandleWaypoint();
            }
        }
    }
    
    private void HandleWaypoint()
    {
        IdleAnimations();
        // The waypoint moves to the player once the player is more than 5 units from it; a zero
        // destination is replaced the same way unless the player stands within 5 units of the
        // world origin.
        if (!(UnityEngine.Vector3.Distance(player.position, destination) <= 5))
        {
            destination = player.position;
        }
        // Within 3 units the waypoint counts as reached and is cleared.
        if (UnityEngine.Vector3.Distance(transform.position, destination) < 3)
        {
            destination = UnityEngine.Vector3.zero;
        }
        if (destination == UnityEngine.Vector3.zero)
        {
            return;
        }
        // Flattening the height keeps LookAt from tilting the companion up or down.
        destination.y = transform.position.y;
        if (!(UnityEngine.Vector3.Distance(transform.position, destination) <= 2))
        {
            transform.LookAt(destination);
        }
        // Example: 8 units away it runs at 1.25, and at 4 units it walks at 0.75; since the
        // waypoint clears at 3, walking covers only the last 2 units.
        if (!(UnityEngine.Vector3.Distance(transform.position, destination) < 5))
        {
            RunToward(transform.TransformDirection(UnityEngine.Vector3.forward * 1.25f));
        }
        else
        {
            WalkToward(transform.TransformDirection(UnityEngine.Vector3.forward * 0.75f));
        }
    }
    
    private void HandleIdle()
    {
        IdleAnimations();
    }
    
    private void HandleFight()
    {
        if (!targetObject)
        {
            Animate("idlefight");
            return;
        }
        Action[] possibleChoices = new Action[0];
        WildUtilities.WildUtilities.ArrayModifier<Action> modder = new WildUtilities.WildUtilities.ArrayModifier<Action>();
        float distance = UnityEngine.Vector3.Distance(transform.position, targetObject.transform.position);
        {
            var actionList = statistics.actions;
            for (int actionIndex = 0; actionIndex < actionList.Length; actionIndex++)
            {
                var curAction = actionList[actionIndex];
                // An action qualifies when its cooldown has passed, mana is strictly above its
                // cost, any required target exists, and the target distance lies strictly between
                // its minimum and maximum range. Example: a range of 2 to 10 accepts 5 but rejects
                // exactly 2 or 10.
                if (!(UnityEngine.Time.time <= GetCooldown(curAction.identifier)) && !(statistics.mana.x <= curAction.manaCost))
                {
                    if (!curAction.targetRequired || (curAction.targetRequired && targetObject != null))
                    {
                        if (!(distance <= curAction.rangeMinimum) && !(distance >= curAction.rangeMaximum))
                        {
                            possibleChoices = modder.AddTo(possibleChoices, curAction);
                        }
                    }
                }
            }
        }
        if (possibleChoices.Length == 0)
        {
            Animate("idlefight");
        }
        else
        {
            // Integer Random.Range excludes the upper bound, so the index stays in range and each
            // qualifying action has equal odds.
            Action choice = possibleChoices[UnityEngine.Random.Range(0, possibleChoices.Length)];
            StartCoroutine(ExecuteAction(choice));
        }
    }
    
    private void TeleportBack(bool forced)
    {
        UnityEngine.Transform pelvis = transform.Find("Bip001/Bip001 Pelvis");
        // Unless forced, a companion whose pelvis bone is found and visible to any camera stays
        // where it is.
        if (!forced && (bool)pelvis && pelvis.renderer.isVisible)
        {
            return;
        }
        UnityEngine.Debug.Log("Qwon felt lost and alone. Teleported him nearby.\n");
        // It lands at the main camera's position, then its height is set one unit above the
        // player's.
        transform.position = UnityEngine.Camera.main.transform.position;
        float newY = player.position.y + 1;
        UnityEngine.Vector3 _pos = transform.position;
        _pos.y = newY;
        transform.position = _pos;
    }
    
    public virtual void Main()
    {
    }
}
