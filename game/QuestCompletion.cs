/*
 * When the player or an object with the secondary tag enters the trigger, asks the QuestManager to
 * try to complete each listed quest. Each call passes this component along with it, so the manager
 * can read its text.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestCompletion : MonoBehaviour
{
	public string[] questIdentifier;
	public string text;
    public string secondaryColliderTag;

	public QuestCompletion()
	{
		questIdentifier = new string[0];
		text = string.Empty;
        secondaryColliderTag = string.Empty;
	}

	public virtual void OnTriggerEnter( Collider coll )
	{
		if (!coll.gameObject.GetComponent(typeof(Player)) && coll.gameObject.tag != secondaryColliderTag)
			return;

        QuestManager manager = QuestManager.Get();

		foreach (string identifier in questIdentifier)
			manager.TryCompletion(identifier, this);
	}

	public virtual void Main()
	{
	}
}
