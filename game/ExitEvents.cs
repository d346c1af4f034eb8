/*
 * Raises one named event through EventManager 0.25 seconds after an object tagged Player leaves
 * this trigger; entering does not cancel it.
 */
using System;

[Serializable]
public class ExitEvents : UnityEngine.MonoBehaviour
{
    public string eventIdentifierExit = string.Empty;
    
    public virtual void OnTriggerExit(UnityEngine.Collider coll)
    {
        if (coll.gameObject.tag != "Player")
        {
            return;
        }
        Invoke("Exit", 0.25f);
    }
    
    protected virtual void Exit()
    {
        EventManager.Get().HandleEvent(eventIdentifierExit);
    }
    
    public virtual void Main()
    {
    }
}
