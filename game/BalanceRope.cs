/*
 * Keeps a player balancing on a rope while the player is inside this trigger. OnTriggerEnter
 * claims the player and locks its normal control. It then places the player at a rope end, chosen
 * by which end is nearer and by invert, facing along the rope, and fixes the camera behind it.
 * Update turns horizontal input into a clamped lean and vertical input into forward motion with
 * random wobble. OnTriggerExit releases the lock and the camera and starts a one-second cooldown.
 * playerObject and player are set together on entry and cleared together on exit, and Update does
 * nothing while playerObject is unset.
 */
using static GameSpecific;
using System;

[Serializable]
public class BalanceRope : UnityEngine.MonoBehaviour
{
    private UnityEngine.GameObject playerObject;
    
    private Player player;
    
    private UnityEngine.Vector2 inputs;
    
    /// <summary>
    /// Roll rate added every frame, kept between -1.5 and 1.5 and reset to zero on exit.
    /// </summary>
    private float balance;
    
    /// <summary>
    /// Time of the last exit; a new entry is refused until one second after it.
    /// </summary>
    private float nextBalance;
    
    public bool invert;
    
    public virtual new void Update()
    {
        if (!playerObject)
        {
            return;
        }
        inputs = new UnityEngine.Vector2(UnityEngine.Input.GetAxis("Horizontal"), UnityEngine.Input.GetAxis("Vertical"));
        // Horizontal input shifts the lean by 0.15 per frame, so full input held from zero reaches
        // the 1.5 limit in 10 frames.
        balance += (inputs.x * 0.15f);
        // Walking input adds a random push of up to 0.1 times its size in either direction, so
        // moving along the rope disturbs the balance and standing still does not.
        balance += (inputs.y * UnityEngine.Random.Range(-0.1f, 0.1f));
        balance = UnityEngine.Mathf.Clamp(balance, -1.5f, 1.5f);
        // Rotate works in degrees, so the player rolls by up to 1.5 degrees more every frame while
        // balance is non-zero.
        playerObject.transform.Rotate(UnityEngine.Vector3.back, balance);
        // Pitch is zeroed, so only yaw and the roll from balance remain.
        playerObject.transform.eulerAngles = new UnityEngine.Vector3(0, playerObject.transform.eulerAngles.y, playerObject.transform.eulerAngles.z);
        // The player drifts sideways by 0.01 units per unit of balance each frame, which is 0.015
        // at the limit.
        playerObject.transform.position = (playerObject.transform.position + playerObject.transform.TransformDirection((UnityEngine.Vector3.left * 0.01f) * balance));
        if (inputs.y != 0)
        {
            // Forward speed is 5 units per second at full vertical input, along the player's local
            // forward axis; negative input moves it backward.
            playerObject.transform.position = (playerObject.transform.position + playerObject.transform.TransformDirection((UnityEngine.Vector3.forward * inputs.y) * UnityEngine.Time.deltaTime * 5));
            player.Animate("walkrope");
        }
        else
        {
            player.Animate("idlerope");
        }
    }
    
    public virtual new void OnTriggerEnter(UnityEngine.Collider coll)
    {
        if (!((Player)coll.gameObject.GetComponent(typeof(Player))))
        {
            return;
        }
        // Refuses entry within one second of the last exit, so stepping off does not immediately
        // put the player back on.
        if (UnityEngine.Time.time < nextBalance + 1)
        {
            return;
        }
        playerObject = coll.gameObject;
        player = ((Player)playerObject.GetComponent(typeof(Player)));
        // The lockdown has infinite duration and lasts until OnTriggerExit removes it by the same
        // "BalanceRope" name.
        player.Lockdown(new CreatureLockdown("BalanceRope", UnityEngine.Mathf.Infinity));
        player.EnterRope();
        // The player's distance from the rope center sets how far out both candidate end points
        // lie, each raised 0.1 units.
        float distance = UnityEngine.Vector3.Distance(playerObject.transform.position, transform.position);
        UnityEngine.Vector3 leftPosition = (transform.position + transform.TransformDirection(UnityEngine.Vector3.left * distance)) + (UnityEngine.Vector3.up * 0.1f);
        UnityEngine.Vector3 rightPosition = (transform.position + transform.TransformDirection(UnityEngine.Vector3.right * distance)) + (UnityEngine.Vector3.up * 0.1f);
        // When the player is closer to the left point, without invert it is placed there facing
        // yaw plus 90, toward the right point; invert places it at the right point facing yaw
        // minus 90 instead. The else branch mirrors this.
        if (UnityEngine.Vector3.Distance(playerObject.transform.position, leftPosition) < UnityEngine.Vector3.Distance(playerObject.transform.position, rightPosition))
        {
            float angle = (invert ? transform.eulerAngles.y - 90 : transform.eulerAngles.y + 90);
            UnityEngine.Vector3 euler = playerObject.transform.eulerAngles;
            euler.y = angle;
            playerObject.transform.eulerAngles = euler;
            playerObject.transform.position = (invert ? rightPosition : leftPosition);
        }
        else
        {
            float angle = (invert ? transform.eulerAngles.y + 90 : transform.eulerAngles.y - 90);
            UnityEngine.Vector3 euler = playerObject.transform.eulerAngles;
            euler.y = angle;
            playerObject.transform.eulerAngles = euler;
            playerObject.transform.position = (invert ? leftPosition : rightPosition);
        }
        // Sent by message after repositioning, so any component on the player with that method
        // handles it.
        playerObject.SendMessage("ApplyGravity");
        LockCamera();
    }
    
    public virtual new System.Collections.IEnumerator OnTriggerExit(UnityEngine.Collider coll)
    {
        if (playerObject && ((Player)coll.gameObject.GetComponent(typeof(Player))))
        {
            // Stamps the exit time for the one-second entry check in OnTriggerEnter.
            nextBalance = UnityEngine.Time.time;
            player.RemoveLockdown("BalanceRope");
            player.ExitRope();
            playerObject = null;
            player = null;
            // Balance resets so the next crossing starts level.
            balance = 0;
            UnlockCamera();
            return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
        }
        return null;
    }
    
    private void LockCamera()
    {
        // DontRequireReceiver lets the message go out even when nothing on the camera handles
        // Lock.
        UnityEngine.Camera.main.gameObject.SendMessage("Lock", UnityEngine.SendMessageOptions.DontRequireReceiver);
        // The camera sits 5 units above and 3 behind the player in its local space, and parenting
        // then keeps that offset as the player moves and turns.
        UnityEngine.Camera.main.transform.position = (playerObject.transform.position + playerObject.transform.TransformDirection(new UnityEngine.Vector3(0, 5, -3)));
        UnityEngine.Camera.main.transform.LookAt(playerObject.transform.Find("Suivi"));
        UnityEngine.Camera.main.transform.parent = playerObject.transform;
    }
    
    private void UnlockCamera()
    {
        UnityEngine.Camera.main.gameObject.SendMessage("Unlock", UnityEngine.SendMessageOptions.DontRequireReceiver);
        // Unparenting leaves the camera where it was when the player left.
        UnityEngine.Camera.main.transform.parent = null;
    }
    
    public virtual void Main()
    {
    }
}
