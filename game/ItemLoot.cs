/*
 * Gives a list of items to the player when an object tagged Player enters this trigger. It loots
 * each identifier through ContentManager, builds one message line per item, shows the message,
 * raises eventIdentifier and plays the loot sound. One frame later it may add uniqueID to the
 * player's inventoryIDs and destroy this object.
 */
using WildUtilities;
using System;
using System.Collections;

[Serializable]
public class ItemLoot : UnityEngine.MonoBehaviour
{
    public string uniqueID = string.Empty;
    
    public string[] items = new string[0];
    
    public string eventIdentifier = string.Empty;
    
    public bool destroyAfterLoot;
    
    public bool rememberIfLooted;
    
    public virtual System.Collections.IEnumerator OnTriggerEnter(UnityEngine.Collider coll)
    {
        if (coll.gameObject.tag != "Player")
        {
            yield break;
        }
        ContentManager manager = ContentManager.Get();
        string lootMessage = string.Empty;
        {
            var identifiers = items;
            for (int i = 0, count = identifiers.Length; i < count; i++)
            {
                manager.LootItem(identifiers[i]);
                Item itemData = Array.Find(manager.items, item => item.identifier == identifiers[i]);
                // Each line takes the "game-Loot" text with %XYZ% replaced by the item's
                // Identifier(), so several items show as several lines in one message.
                lootMessage += (ContentManager.Get().GetOtherDialogText("game-Loot").Replace("%XYZ%", itemData.Identifier()) + "\n");
            }
        }
        GUIManager.Get().MessageRequest(lootMessage);
        EventManager.Get().HandleEvent(eventIdentifier);
        AudioPlayer.Get().PlayAudio(ContentManager.Get().soundItemLoot, 0.9f);
        // Remembering and destroying happen one frame after the loot is given.
        yield return null;
        if (rememberIfLooted)
        {
            WildUtilities.WildUtilities.ArrayModifier<string> modder = new WildUtilities.WildUtilities.ArrayModifier<string>();
            PlayerManager.Get().inventoryIDs = modder.AddTo(PlayerManager.Get().inventoryIDs, uniqueID);
        }
        if (destroyAfterLoot)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
    
    /// <summary>
    ///Generate a random and very unique ID for itemloots, using the instance ID of this particular script and a random string.
    ///Recommended to be called only when cloning itemloots or during in-editor initialization.
    ///</summary>

    [UnityEngine.ContextMenu("GenerateID")]
    public virtual string GetID1()
    {
        // Instance IDs can be negative, so Abs drops the sign before the 30 random characters are
        // appended.
        uniqueID = UnityEngine.Mathf.Abs(GetInstanceID()).ToString() + ContentManager.RandomString(30);
        return null;
    }
    
    public virtual void Main()
    {
    }
}
