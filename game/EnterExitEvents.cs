/*
 * Fires named events through EventManager when an object tagged Player enters or leaves this
 * trigger, with the exit event delayed by a quarter second.
 */
using System;

[Serializable]
public class EnterExitEvents : UnityEngine.MonoBehaviour
{
    public string eventIdentifierEnter = string.Empty;
    
    public string eventIdentifierExit = string.Empty;
    
    public virtual void OnTriggerEnter(UnityEngine.Collider coll)
    {
        if (coll.gameObject.tag != "Player")
        {
            return;
        }
        // Re-entering within 0.25 seconds of leaving cancels the pending exit, so a brief step out
        // raises no exit event, though the enter event fires again.
        CancelInvoke("Exit");
        Enter();
    }
    
    public virtual void OnTriggerExit(UnityEngine.Collider coll)
    {
        if (coll.gameObject.tag != "Player")
        {
            return;
        }
        Invoke("Exit", 0.25f);
    }
    
    protected virtual void Enter()
    {
        EventManager.Get().HandleEvent(eventIdentifierEnter);
    }
    
    protected virtual void Exit()
    {
        EventManager.Get().HandleEvent(eventIdentifierExit);
    }
    
    public virtual void Main()
    {
    }
}
