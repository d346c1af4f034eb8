/*
 * Forwards event identifiers to the scene's EventManager. Three parameterless methods each fire
 * one configured identifier, and LaunchAllEvents fires the array in order. The manager is found
 * with FindObjectOfType on every call.
 */
using System;
using UnityEngine;

[Serializable]
public class EventLauncher : MonoBehaviour
{

	public string eventIdentifier;
	public string eventIdentifier2;
	public string eventIdentifier3;
	public string[] eventIdentifiers;

	public EventLauncher()
	{
		eventIdentifier = string.Empty;
		eventIdentifier2 = string.Empty;
		eventIdentifier3 = string.Empty;
		eventIdentifiers = new string[0];
	}

	/// <summary>
	/// An identifier that was never set stays an empty string and is still passed to the manager.
	/// </summary>
	public virtual void LaunchEvent()
	{
		LaunchEvent(eventIdentifier);
	}

	public virtual void LaunchEvent2()
	{
		LaunchEvent(eventIdentifier2);
	}

	public virtual void LaunchEvent3()
	{
		LaunchEvent(eventIdentifier3);
	}

	public virtual void LaunchEvent( string identifier )
	{
		EventManager manager = (EventManager)FindObjectOfType(typeof(EventManager));
		manager.HandleEvent(identifier);
	}

	public virtual void LaunchAllEvents()
	{
		EventManager manager = (EventManager)FindObjectOfType(typeof(EventManager));

		foreach (string identifier in eventIdentifiers)
			manager.HandleEvent(identifier);
	}

	public virtual void Main()
	{
	}
}
