/*
 * When the player enters the trigger, asks the QuestManager to launch the quest only if the
 * player's total XP is at least xpRequired. The default of 0 lets through any non-negative total.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestLaunchCondition : MonoBehaviour
{
	public string questIdentifier;
	public string text;
    public int xpRequired;

	public QuestLaunchCondition()
	{
		questIdentifier = string.Empty;
		text = string.Empty;
	}

	public virtual void OnTriggerEnter( Collider coll )
	{
		if (!coll.gameObject.GetComponent(typeof(Player)))
			return;

        QuestManager manager = QuestManager.Get();

        if (PlayerManager.Get().GetTotalXP() >= xpRequired)
		     manager.TryLaunch(questIdentifier, text);
	}

	public virtual void Main()
	{
	}
}
