/*
 * When an object with a Player component enters the trigger, asks the QuestManager to unlock the
 * quest named by questIdentifier.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestUnlock : MonoBehaviour
{
	public string questIdentifier;

	public QuestUnlock()
	{
		questIdentifier = string.Empty;
	}

	public virtual void OnTriggerEnter( Collider coll )
	{
		if (!coll.gameObject.GetComponent(typeof(Player)))
			return;

		QuestManager.Get().TryUnlock(questIdentifier);
	}

	public virtual void Main()
	{
	}
}
