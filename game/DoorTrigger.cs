/*
 * Gates a linked Door by quest progress and by who enters. An enter or exit counts only when every
 * quest named in questCompleted is Finished and the collider belongs to a Player or NPC whose
 * statistics allow door use. Accepted colliders are recorded in inside and passed to the Door as
 * CreatureEnter or CreatureQuit. Update drops destroyed entries so the Door's count stays
 * balanced.
 */
using static GameSpecific;
using System;

[Serializable]
public class DoorTrigger : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject door;
    
    public DoorDirection doorDirection = DoorDirection.Direction1;
    
    public string[] questCompleted = new string[0];
    
    private System.Collections.Generic.List<UnityEngine.Collider> inside = new System.Collections.Generic.List<UnityEngine.Collider>();
    
    // A creature destroyed inside the trigger never sends OnTriggerExit, so it leaves the door here.
    public virtual void Update()
    {
        // Walking backward lets RemoveAt drop entries without skipping the one after.
        for (int i = inside.Count - 1; i >= 0; i--)
        {
            if (!inside[i])
            {
                inside.RemoveAt(i);
                ((Door)door.GetComponent(typeof(Door))).CreatureQuit();
            }
        }
    }
    
    public virtual new void OnTriggerEnter(UnityEngine.Collider coll)
    {
        QuestManager questManager = ((QuestManager)UnityEngine.Object.FindObjectOfType(typeof(QuestManager)));
        {
            var str = questCompleted;
            // An empty questCompleted list sets no quest condition.
            for (int stri = 0, strLength = str.Length; stri < strLength; stri++)
            {
                Quest quest = questManager.GetQuest(str[stri]);
                if (quest.questState != QuestStatus.Finished)
                {
                    return;
                }
            }
        }
        // && binds tighter than ||, so this rejects the collider when the door has no Door
        // component or when the collider has neither a Player nor an NPC.
        if (!((Door)door.GetComponent(typeof(Door))) || !(bool)((Player)coll.GetComponent(typeof(Player)))
             && !((NPC)coll.GetComponent(typeof(NPC))))
        {
            return;
        }
        // A collider can carry both components; each one present must allow door use.
        if ((bool)((Player)coll.GetComponent(typeof(Player))) && !((Player)coll.GetComponent(typeof(Player))).statistics.canUseDoor)
        {
            return;
        }
        if ((bool)((NPC)coll.GetComponent(typeof(NPC))) && !((NPC)coll.GetComponent(typeof(NPC))).statistics.canUseDoor)
        {
            return;
        }
        inside.Add(coll);
        ((Door)door.GetComponent(typeof(Door))).CreatureEnter(doorDirection);
    }
    
    public virtual new void OnTriggerExit(UnityEngine.Collider coll)
    {
        QuestManager questManager = ((QuestManager)UnityEngine.Object.FindObjectOfType(typeof(QuestManager)));
        {
            var str = questCompleted;
            for (int stri = 0, strLength = str.Length; stri < strLength; stri++)
            {
                Quest quest = questManager.GetQuest(str[stri]);
                if (quest.questState != QuestStatus.Finished)
                {
                    return;
                }
            }
        }
        if (!((Door)door.GetComponent(typeof(Door))) || !(bool)((Player)coll.GetComponent(typeof(Player)))
             && !((NPC)coll.GetComponent(typeof(NPC))))
        {
            return;
        }
        if ((bool)((Player)coll.GetComponent(typeof(Player))) && !((Player)coll.GetComponent(typeof(Player))).statistics.canUseDoor)
        {
            return;
        }
        if ((bool)((NPC)coll.GetComponent(typeof(NPC))) && !((NPC)coll.GetComponent(typeof(NPC))).statistics.canUseDoor)
        {
            return;
        }
        // Exit repeats the entry checks before dropping the collider and lowering the Door's
        // count.
        inside.Remove(coll);
        ((Door)door.GetComponent(typeof(Door))).CreatureQuit();
    }
    
    public virtual void Main()
    {
    }
}
