/*
 * When this component starts, it passes each listed event identifier to the EventManager in array
 * order.
 */
using System;
using UnityEngine;

[Serializable]
public class EventStarter : MonoBehaviour
{
	public string[] events;

	public EventStarter()
	{
		events = new string[0];
	}

	public virtual void Start()
	{
        EventManager manager = EventManager.Get();

        foreach (string e in events)
            manager.HandleEvent(e);
	}

	public virtual void Main()
	{
	}
}
