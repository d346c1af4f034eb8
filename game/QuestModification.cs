/*
 * When the player enters the trigger, passes this component to the QuestManager's TryModification.
 * The component carries the quest identifier, the objective number and the modification value.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestModification : MonoBehaviour
{
	public string questIdentifier;
	public int questObjective;
	public int questModification;

	public QuestModification()
	{
		questIdentifier = string.Empty;
	}

	public virtual void OnTriggerEnter( Collider coll )
	{
		if (!coll.gameObject.GetComponent(typeof(Player)))
			return;

		QuestManager.Get().TryModification(questIdentifier, this);
	}

	public virtual void Main()
	{
	}
}
