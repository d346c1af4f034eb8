/*
 * Holds one event's data and actions on a scene object. Both handler methods only pass an
 * identifier to the EventManager, and the Launch context-menu entry sends this event's own
 * identifier.
 */
using System;
using UnityEngine;

[Serializable]
public class GameEvent : MonoBehaviour
{
	public EventSpecific.EventData data;
	public EventSpecific.EventAction[] actions;

	public GameEvent()
	{
		data = new EventSpecific.EventData();
		actions = new EventSpecific.EventAction[0];
	}

	public virtual void HandleEvent( string eventName )
	{
		EventManager.Get().HandleEvent(eventName);
	}

	[ContextMenu ("Launch")] 
	public virtual void HandleThisEvent()
	{
		EventManager.Get().HandleEvent(data.identifier);
	}

	public virtual void Main()
	{
	}
}
