/*
 * When an object with a Player component enters the trigger, asks the QuestManager to launch the
 * configured quest with this component's text.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestLaunch : MonoBehaviour
{
	public string questIdentifier;
	public string text;

	public QuestLaunch()
	{
		questIdentifier = string.Empty;
		text = string.Empty;
	}

	public virtual void OnTriggerEnter( Collider coll )
	{
		if (!coll.gameObject.GetComponent(typeof(Player)))
			return;

		QuestManager.Get().TryLaunch(questIdentifier, text);
	}

	public virtual void Main()
	{
	}
}
