/*
 * Fires one event when a touching object matches any configured component, tag, name or creature
 * model, but not before an initialization delay after Awake has passed. Each contact starts a
 * coroutine that waits out the delay and then runs the checks in that order, stopping at the first
 * match.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class EventTrigger : MonoBehaviour
{
	public string[] colliderComponents;
	public string[] colliderTags;
	public string[] colliderNames;
	public string[] colliderModels;
	public string eventIdentifier;
	public float initializationDelay;
	private float initTime;

	public EventTrigger()
	{
		colliderComponents = new string[0];
		colliderTags = new string[0];
		colliderNames = new string[0];
		colliderModels = new string[0];
		eventIdentifier = string.Empty;
		initializationDelay = 3;
	}

	public virtual void OnTriggerEnter(Collider coll)
	{
		StartCoroutine(CollisionRelay(coll.gameObject));
	}

	public virtual void OnCollisionEnter(Collision coll)
	{
        StartCoroutine(CollisionRelay(coll.gameObject));
	}

	public virtual void Awake()
	{
		initTime = Time.time;
	}

    IEnumerator CollisionRelay(GameObject collider)
    {
        // Contacts during the delay are postponed, not dropped: with the default of 3 seconds, a
        // touch at 1 second fires at 3 seconds.
        while (Time.time < initTime+initializationDelay)
            yield return null;

        HandleCollision(collider);
    }

    void HandleCollision(GameObject collider)
	{
		bool found;
		found = false;

		foreach (string c in colliderComponents)
		{
			// The collider test uses Unity's object check, which also fails if the object was
			// destroyed while the coroutine waited.
			if (c != string.Empty && collider && collider.GetComponent(c))
			{
				found = true;
				break;
			}
		}

		if (!found)
		{
			foreach (string t in colliderTags)
			{
				if (t != string.Empty && collider && t == collider.tag)
				{
					found = true;
					break;
				}
			}
		}

		if (!found)
		{
			foreach (string n in colliderNames)
			{
				if (n != string.Empty && collider && n == collider.name)
				{
					found = true;
					break;
				}
			}
		}

		if (!found)
		{
			Statistics stats = null;

			if (collider && collider.GetComponent(typeof(Player)))
				stats = ((Player)collider.GetComponent(typeof(Player))).statistics;
			else if (collider && collider.GetComponent(typeof(NPC)))
				stats = ((NPC)collider.GetComponent(typeof(NPC))).statistics;
			else
				return;

			foreach (string m in colliderModels)
			{
				if (m != string.Empty && m == stats.model)
				{
					found = true;
					break;
				}
			}
		}

		if (found)
			EventManager.Get().HandleEvent(eventIdentifier);
	}

	public virtual void Main()
	{
	}

}
