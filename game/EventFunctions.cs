/*
 * Offers one-call commands for scripted events: locking and unlocking the player, all NPCs and the
 * main camera, toggling player invincibility, running cinematics, dropping items and loading
 * scenes. Locks go through Lockdown with the key "Events", and the unlock methods remove that same
 * key. The private buffer carries values between paired calls: the player's family for
 * SetInvincible, and the camera position from StartCinematic to StopCinematic.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class EventFunctions : MonoBehaviour
{
    private Hashtable buffer;

    public EventFunctions()
    {
        buffer = new Hashtable();
    }

    public virtual void LockPlayer()
    {
        // An infinite duration keeps the lock in place until UnlockPlayer removes the "Events"
        // lockdown.
        PlayerManager.GetScript().Lockdown(new GameSpecific.CreatureLockdown("Events", float.PositiveInfinity));
        PlayerManager.GetScript().IdleAnimations();
    }

    public virtual void LockPlayer(float duration)
    {
        PlayerManager.GetScript().Lockdown(new GameSpecific.CreatureLockdown("Events", duration));
        PlayerManager.GetScript().IdleAnimations();
    }

    /// <summary>
    /// Saves the current family before replacing it, so turning invincibility off restores it; a
    /// second call with true keeps the family saved first. A call with false before any call with
    /// true leaves the family unchanged.
    /// </summary>
    public virtual void SetInvincible(bool invincible)
    {
        if (invincible)
        {
            if (PlayerManager.GetScript().statistics.family != GameSpecific.CreatureFamily.Invincible)
                buffer["player-family"] = PlayerManager.GetScript().statistics.family;
            PlayerManager.GetScript().statistics.family = GameSpecific.CreatureFamily.Invincible;
        }
        else
        {
            if (buffer["player-family"] != null)
                PlayerManager.GetScript().statistics.family = (GameSpecific.CreatureFamily)buffer["player-family"];
        }
    }
 
    public virtual void UnlockPlayer()
    {
        PlayerManager.GetScript().RemoveLockdown("Events");
    }

    public virtual void LockCreatures()
    {
        // Only NPCs that exist at the time of the call are locked; ones spawned later are not.
        NPC[] creatures = FindObjectsOfType(typeof(NPC)) as NPC[];

        foreach (NPC creature in creatures)
        {
            creature.Lockdown(new GameSpecific.CreatureLockdown("Events", float.PositiveInfinity));
            creature.IdleAnimations();
        }
    }

    public virtual void UnlockCreatures()
    {
        // Removes only the "Events" lockdown, so any other lockdowns on each creature stay in
        // place.
        NPC[] creatures = FindObjectsOfType(typeof(NPC)) as NPC[];

        foreach (NPC creature in creatures)
        {
            creature.RemoveLockdown("Events");
        }
    }

    public virtual void LockCamera()
    {
        Camera.main.gameObject.SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void UnlockCamera()
    {
        Camera.main.gameObject.SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void StartCinematic()
    {
        // The position is saved before locking so StopCinematic can put the camera back; rotation
        // is not saved.
        buffer["camera"] = Camera.main.gameObject.transform.position;
        Camera.main.gameObject.SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
    }
    
    public virtual void StopCinematic()
    {
        Camera.main.gameObject.SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
        // Requires an earlier StartCinematic, because casting a missing buffer entry (null) to
        // Vector3 throws.
        Camera.main.gameObject.transform.position = (Vector3)buffer["camera"];
    }

    public virtual void DropItem(string identifier)
    {
        ContentManager.Get().DropItem(identifier);
    }

    public virtual void LoadScene(string scene)
    {
        // Loads by scene name, and that scene must be in the build's scene list.
        Application.LoadLevel(scene);
    }

    public virtual void Main()
    {
    }
}
