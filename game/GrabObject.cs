/*
 * Offers this object to the player for grabbing while the player stands in its trigger, by setting
 * and clearing the player's grabObject reference.
 */
using System;

[Serializable]
public class GrabObject : UnityEngine.MonoBehaviour
{
    public int strengthRequired;
    
    public UnityEngine.Collider hardCollider;
    
    private bool free;
    
    public virtual new void OnTriggerEnter(UnityEngine.Collider coll)
    {
        // Only a player with empty hands gets the reference, and the trigger entered last
        // overwrites any earlier one.
        if ((bool)((Player)coll.gameObject.GetComponent(typeof(Player))) && !((Player)coll.gameObject.GetComponent(typeof(Player))).statistics.holding)
        {
            ((Player)coll.gameObject.GetComponent(typeof(Player))).grabObject = gameObject;
        }
    }
    
    public virtual new void OnTriggerExit(UnityEngine.Collider coll)
    {
        // The grab reference is cleared on exit only while the player is not holding this exact
        // object.
        if ((bool)((Player)coll.gameObject.GetComponent(typeof(Player))) && !((Player)coll.gameObject.GetComponent(typeof(Player))).statistics.holding &&
             ((Player)coll.gameObject.GetComponent(typeof(Player))).grabObject == gameObject)
        {
            ((Player)coll.gameObject.GetComponent(typeof(Player))).grabObject = null;
        }
    }
    
    public virtual void Main()
    {
    }
}
