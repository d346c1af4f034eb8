/*
 * Keeps this object and its camera 3 units above the player, turned to the player's heading. The
 * camera is enabled only while the player and a visible Minimap both exist. A Minimap-Pointer
 * object is turned toward the tracked quest's object when QuestManager has one, and otherwise
 * toward a point behind the pointer's root.
 */
using UnityEngine;

[System.Serializable]
public class MinimapHandler : MonoBehaviour
{
	GameObject player;
	GameObject pointer;
	GameObject minimap;
	QuestManager quests;

	public virtual void Awake ()
	{
		player = PlayerManager.GetObj();
		pointer = GameObject.Find("Minimap-Pointer");
		quests = QuestManager.Get();
		minimap = GameObject.Find("Minimap");
	}

	public virtual void Update ()
	{
        // References are looked up again each frame until found, because the player, pointer or
        // minimap may appear after Awake.
        if (player == null)
            player = PlayerManager.GetObj();

		if (pointer == null)
            pointer = GameObject.Find("Minimap-Pointer");

		if (minimap == null)
            minimap = GameObject.Find("Minimap");

		camera.enabled = player != null && minimap != null && minimap.renderer.enabled;

		if (player == null)
			return;
		
		transform.position = player.transform.position + (Vector3.up * 3);
		float y;
		Vector3 euler;
		y = player.transform.eulerAngles.y;
		euler = transform.eulerAngles;
		euler.y = y;
		transform.eulerAngles = euler;
		// The pointer aims only once it is found.
		if (pointer != null)
			HandleTracking();
	}
	
	void HandleTracking ()
	{
		Vector3 aimPoint = pointer.transform.position + pointer.transform.TransformDirection(Vector3.forward);
		if (quests.questTracker != -1 && GameObject.Find(quests.GetTrackedQuest().questTrackerObject))
			aimPoint = GameObject.Find(quests.GetTrackedQuest().questTrackerObject).transform.position;
		else
			aimPoint = pointer.transform.root.transform.position + pointer.transform.root.transform.TransformDirection(Vector3.back);
		aimPoint.y = pointer.transform.position.y;
		pointer.transform.LookAt(aimPoint);

		if (quests.questTracker != -1 && GameObject.Find(quests.GetTrackedQuest().questTrackerObject))
		{
			float y;
			Vector3 euler;
			// LookAt aims the pointer's forward at the quest target. Adding 180 degrees turns it
			// round so that its back faces the target.
			y = pointer.transform.eulerAngles.y + 180;
			euler = pointer.transform.eulerAngles;
			euler.y = y;
			pointer.transform.eulerAngles = euler;
		}
	}
}
