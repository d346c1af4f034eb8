/*
 * Makes objects ride along with a moving trigger volume. Objects that enter it with a Player or
 * NPC component are tracked, and each frame the volume's position change is applied to them.
 * Riders with a CharacterController are moved through Move so collisions apply; others are shifted
 * directly.
 */
using System;
using UnityEngine;
using WildUtilities;

[Serializable]
public class Platform : MonoBehaviour
{
	private GameObject[] objects;
	private Vector3 lastPosition;

	public Platform() : base()
	{
		objects = new GameObject[0];
		lastPosition = Vector3.zero;
	}

	public virtual void Start()
	{
		// Seeding with the start position stops the first Update from treating the whole offset
		// from the origin as movement.
		lastPosition = transform.position;
	}

	public virtual void Update()
	{
		// Delta since last frame.
		Vector3 movement = transform.position - lastPosition;
		lastPosition = transform.position;
		
		foreach (GameObject g in objects)
		{
			// Destroyed riders stay in the array but test false, so they are skipped.
			if (!g)
				continue;
			
			if (g.GetComponent(typeof(CharacterController)))
				((CharacterController)g.GetComponent(typeof(CharacterController))).Move(movement);
			else
				g.transform.position += movement;
		}
	}

	public virtual void OnTriggerEnter(Collider coll)
	{
		if (!coll.gameObject.GetComponent(typeof(Player)) && !coll.gameObject.GetComponent(typeof(NPC)))
			return;
		
		WildUtilities.WildUtilities.ArrayModifier<GameObject> m = new WildUtilities.WildUtilities.ArrayModifier<GameObject>();
		objects = m.AddTo(objects, coll.gameObject);
	}

	public virtual void OnTriggerExit(Collider coll)
	{
		if (!coll.gameObject.GetComponent(typeof(Player)) && !coll.gameObject.GetComponent(typeof(NPC)))
			return;
		
		var m = new WildUtilities.WildUtilities.ArrayModifier<GameObject>();
		var index = Array.IndexOf(objects, coll.gameObject);
		
		objects = m.RemoveFrom(objects, index);
	}

	public virtual void Main()
	{
	}
}
