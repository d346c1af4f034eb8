/*
 * Reveals map location through ContentManager, either when an object tagged Player enters this
 * trigger while revealOnTrigger is set, or when Reveal is called directly.
 */
using System;

[Serializable]
public class MapReveal : UnityEngine.MonoBehaviour
{
    public int location = -1;
    
    public bool revealOnTrigger = true;
    
    public virtual void OnTriggerEnter(UnityEngine.Collider coll)
    {
        if (!revealOnTrigger || coll.gameObject.tag != "Player")
        {
            return;
        }
        Reveal();
    }
    
    public virtual void Reveal()
    {
        ContentManager.Get().RevealMap(location);
    }
    
    public virtual void Main()
    {
    }
}
