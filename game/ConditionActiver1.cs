/*
 * When an object tagged Player touches this trigger or collider, it scans the scene's
 * ContentManager memories. If a memory matches both memoryIdentifier and memoryValueDesired, it
 * sets every listed object's active flag to activeSetting. Both physics callbacks funnel into the
 * same scan.
 */
using UnityEngine;
using System;
[Serializable]
public class ConditionActiver1 : MonoBehaviour
{
	public string memoryIdentifier = string.Empty;
	public int memoryValueDesired = 1;
	public GameObject[] gameObjects = new GameObject[0];
	public bool activeSetting;

	public virtual void OnTriggerEnter ( Collider coll )
	{
		if (coll.gameObject.tag != "Player") return;
		HandleCollision(coll.gameObject);
	}
	
	public virtual void OnCollisionEnter ( Collision coll )
	{
		if (coll.gameObject.tag != "Player") return;
		HandleCollision(coll.gameObject);
	}
	
	/// <summary>
	/// A ContentManager must exist in the scene. Each matching memory reruns EnableObjects, which
	/// writes the same flag again, so duplicates change nothing.
	/// </summary>
	private void HandleCollision (GameObject collider)
	{
		GameSpecific.GameMemory[] memories = ((ContentManager)FindObjectOfType(typeof(ContentManager))).memories;
		int currentIndex = 0;
		int length = memories.Length;
		while (currentIndex < length)
		{
			GameSpecific.GameMemory memory = memories[currentIndex];
			if (memory.identifier == memoryIdentifier && memory.value == memoryValueDesired)
				EnableObjects();
			currentIndex++;
		}
	}
	
	private void EnableObjects ()
	{
		GameObject[] objects = gameObjects;
		int currentIndex = 0;
		int length = objects.Length;
		while (currentIndex < length)
		{
			GameObject gameObject = objects[currentIndex];
			// With activeSetting left at its default false, a match hides the objects rather than
			// showing them.
			gameObject.active = activeSetting;
			currentIndex++;
		}
	}
	
	public virtual void Main ()
	{
	}
}
