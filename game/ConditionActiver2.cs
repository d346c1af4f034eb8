/*
 * When the player touches this trigger or collider, sets the listed objects active or inactive per
 * activeSetting, but only if the quest named questIdentifier is in the chosen state. Both contact
 * callbacks lead to HandleCollision, which looks up the QuestManager again on every contact.
 */
using System;
using UnityEngine;

[Serializable]
public class ConditionActiver2 : MonoBehaviour
{
    public string questIdentifier;
    public GameSpecific.QuestStatus questStatus;
    public GameObject[] gameObjects;
    public bool activeSetting;

    public ConditionActiver2()
    {
        questIdentifier = string.Empty;
        questStatus = GameSpecific.QuestStatus.Finished;
        gameObjects = new GameObject[0];
    }

    public virtual void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.tag != "Player")
            return;

        HandleCollision(coll.gameObject);
    }

    public virtual void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.tag != "Player")
            return;

        HandleCollision(coll.gameObject);
    }

    void HandleCollision(GameObject collider)
    {
        QuestManager manager = (QuestManager)FindObjectOfType(typeof(QuestManager));
        Quest[] quests       = manager.quests;

        // If several quests share the identifier, each matching one applies the setting again,
        // which gives the same result.
        foreach (Quest quest in quests)
        {
            if (quest.identifier == questIdentifier)
            {
                // The state must match exactly, so with the default Finished nothing changes while
                // the quest is only Unlocked.
                if (quest.questState == questStatus)
                {
                    EnableObjects();
                }
            }
        }
    }

    void EnableObjects()
    {
        foreach(GameObject obj in gameObjects)
        {
            if (obj != null)
                obj.active = activeSetting;
        }
    }

    public virtual void Main()
    {
    }
}
