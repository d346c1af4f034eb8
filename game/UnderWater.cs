/*
 * Raises an event through EventManager when a collider on the layer named GoodLayer enters or
 * leaves this trigger. Entering uses eventIdentifierEnter and leaving uses eventIdentifierExit.
 */
using System;
using UnityEngine;

[Serializable]
public class UnderWater : MonoBehaviour {
	public string eventIdentifierEnter = string.Empty;

	public string eventIdentifierExit = string.Empty;

	public string GoodLayer = string.Empty;

    public void OnTriggerEnter(Collider coll)
    {
        // Layers are compared by name, so colliders on any other layer cause nothing.
        if (LayerMask.LayerToName(coll.gameObject.layer) != this.GoodLayer)
        {
            return;
        }
        this.Enter();
    }

    public void OnTriggerExit(Collider coll)
    {
        if (LayerMask.LayerToName(coll.gameObject.layer) != this.GoodLayer)
        {
            return;
        }
        this.Exit();
    }

	/// <summary>
	/// Subclasses can override Enter and Exit to change the reaction and still keep the layer
	/// filter.
	/// </summary>
	protected virtual void Enter()
	{
		EventManager.Get().HandleEvent(this.eventIdentifierEnter);
	}

	protected virtual void Exit()
	{
		EventManager.Get().HandleEvent(this.eventIdentifierExit);
	}
}
