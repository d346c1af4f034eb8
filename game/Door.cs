/*
 * Counts creatures passing through a doorway and animates the door to match. CreatureEnter opens
 * the door only for the first creature, in the direction given, and cancels any pending close.
 * CreatureQuit lowers the count and schedules CloseDoor half a second after the last creature
 * leaves. The opening direction is stored so the door closes the same way it opened.
 */
using static GameSpecific;
using System;

[Serializable]
public class Door : UnityEngine.MonoBehaviour
{
    private DoorDirection doorDirection = DoorDirection.Direction1;
    
    private int creatureCount;
    
    private bool open;
    
    public UnityEngine.AudioClip openSound;
    
    public UnityEngine.AudioClip closeSound;
    
    public virtual new void CreatureEnter(DoorDirection _direction)
    {
        // A creature arriving during the half-second close delay finds the door still open, so the
        // opening is not replayed and CancelInvoke keeps it open.
        if (creatureCount < 1 && !open)
        {
            OpenDoor(_direction);
        }
        creatureCount += 1;
        CancelInvoke("CloseDoor");
    }
    
    public virtual new void CreatureQuit()
    {
        // The count is floored at zero.
        creatureCount = (creatureCount <= 0 ? creatureCount : creatureCount - 1);
        if (creatureCount < 1)
        {
            Invoke("CloseDoor", 0.5f);
        }
    }
    
    public virtual void OpenDoor(DoorDirection _direction)
    {
        open = true;
        doorDirection = _direction;
        PlaySound("Open");
        if (_direction == DoorDirection.Direction1)
        {
            animation.CrossFade("open1");
        }
        else
        {
            animation.CrossFade("open2");
        }
    }
    
    public virtual void CloseDoor()
    {
        open = false;
        PlaySound("Close");
        if (doorDirection == DoorDirection.Direction1)
        {
            animation.CrossFade("close1");
        }
        else
        {
            animation.CrossFade("close2");
        }
    }
    
    private void PlaySound(string sound)
    {
        // Needs an AudioSource on this object; the chosen clip replaces the one set before, then
        // plays.
        if (sound == "Open")
        {
            ((UnityEngine.AudioSource)GetComponent(typeof(UnityEngine.AudioSource))).clip = openSound;
        }
        else if (sound == "Close")
        {
            ((UnityEngine.AudioSource)GetComponent(typeof(UnityEngine.AudioSource))).clip = closeSound;
        }
        ((UnityEngine.AudioSource)GetComponent(typeof(UnityEngine.AudioSource))).Play();
    }
    
    public virtual void Main()
    {
    }
}
