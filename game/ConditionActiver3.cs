/*
 * On player contact through a trigger or collision, sets the listed objects active or inactive per
 * activeSetting when the player's inventory holds enough of one item. The PlayerManager is looked
 * up again on every contact.
 */
using System;
using UnityEngine;

[Serializable]
public class ConditionActiver3 : MonoBehaviour
{
	public string itemIdentifier;
    public int itemCountMinimum;
    public GameObject[] gameObjects;
    public bool activeSetting;

    public ConditionActiver3()
    {
        itemIdentifier = string.Empty;
        itemCountMinimum = 1;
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
        PlayerManager manager = (PlayerManager)FindObjectOfType(typeof(PlayerManager));
        Item[] inventory       = manager.inventory;

        foreach (Item item in inventory)
        {
            // Each inventory entry is checked on its own, so with a minimum of 3, two entries of
            // quantity 2 do not qualify, but one entry of 3 does.
            if (item.identifier == itemIdentifier && item.quantity >= itemCountMinimum)
            {
                EnableObjects();
            }
        }
    }

    void EnableObjects()
    {
        foreach(GameObject obj in gameObjects)
        {
            obj.active = activeSetting;
        }
    }

    public virtual void Main()
    {
    }
}
