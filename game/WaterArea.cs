/*
 * Slows creatures inside a water trigger and shows a splash effect that follows them at the
 * water's surface height. On entry, a WaterSplash record is created for each creature's
 * GameObject. It saves the creature's walk and run speeds and scales them unless the creature is
 * immune. On exit, the speeds are restored and the effect is destroyed. Update moves each effect
 * every frame and drops records whose object no longer exists.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WaterArea : MonoBehaviour
{
	public GameObject splashFX;
	public float speedRatio = 0.5f;
	public List<string> immuneCreatures = new List<string>();
	
	public Dictionary<GameObject, WaterSplash> splashes = new Dictionary<GameObject, WaterSplash>();
	
	public virtual void Update()
	{	
		// Iterates over a copy because entries are removed inside the loop, which would otherwise
		// break the enumeration.
		foreach (KeyValuePair<GameObject, WaterSplash> pair in new List<KeyValuePair<GameObject, WaterSplash>>(splashes))
		{
			// A destroyed object compares equal to null in Unity, so its effect is removed without
			// restoring speeds.
			if (pair.Value.collider != null)
			{
				pair.Value.Update();
			}
			else
			{	
				Destroy(pair.Value.splashFX);
				splashes.Remove(pair.Key);
			}
		}
	}
	
	public virtual void OnTriggerEnter(Collider coll)
	{
		if (!IsValidTarget(coll.gameObject, false)) return;
		
		// A creature that is already tracked is ignored, since Add would throw on a duplicate key.
		if (!splashes.ContainsKey(coll.gameObject))
		{
			GameObject splash = Instantiate(splashFX, Vector3.zero, Quaternion.identity) as GameObject;
			WaterSplash data = new WaterSplash(coll, coll.GetComponent<Creature>(), splash, speedRatio, transform, this);
			splashes.Add(coll.gameObject, data);
		}
	}
	
	public virtual void OnTriggerExit(Collider coll)
	{
		if (!IsValidTarget(coll.gameObject, false)) return;
		
		if (splashes.ContainsKey(coll.gameObject))
		{
			splashes[coll.gameObject].Restore();
			Destroy(splashes[coll.gameObject].splashFX);
			splashes.Remove(coll.gameObject);
		}
	}
	
	public virtual bool IsValidTarget(GameObject coll, bool validateImmune)
	{
		// Only objects with a Creature qualify, and when validateImmune is set, the creature's
		// identifier must also be absent from immuneCreatures.
		return (coll.GetComponent<Creature>() != null && 
		(!validateImmune || (validateImmune && !immuneCreatures.Contains(coll.GetComponent<Creature>().statistics.identifier))));
	}
	
	[System.Serializable]
	public class WaterSplash
	{
		private WaterArea areaScript;
		public GameObject collider;
		public Creature creature;
		public GameObject splashFX;
		public Transform area;
		public float speedWalk;
		public float speedRun;
		public Vector3 position = Vector3.zero;
		
		public WaterSplash () {}
		
		public WaterSplash (Collider coll, Creature colliderCreature, GameObject splash, float ratio, Transform waterArea, WaterArea waterAreaS)
		{		
			collider = coll.gameObject;
			creature = colliderCreature;
			position = coll.transform.position;
			speedWalk = creature.statistics.speedWalk;
			speedRun = creature.statistics.speedRun;
			splashFX = splash;
			// The effect starts hidden until the creature moves.
			splashFX.active = false;
			area = waterArea;
			areaScript = waterAreaS;
			
			if (areaScript.IsValidTarget(collider, true))
			{
				// With a ratio of 0.5, a walk speed of 4 becomes 2.
				creature.statistics.speedWalk *= ratio;
				creature.statistics.speedRun *= ratio;
			}
		}
		
		public virtual void Update()
		{
			// The effect is shown only on frames where the object moved since the previous update.
			splashFX.active = collider.transform.position != position;
			splashFX.transform.rotation = collider.transform.rotation;
			position = collider.transform.position;
			splashFX.transform.position = ColliderPosition();
		}
	
		public virtual void Restore()
		{
			if (areaScript.IsValidTarget(collider, true))
			{
				creature.statistics.speedWalk = speedWalk;
				creature.statistics.speedRun = speedRun;
			}
		}
		
		private Vector3 ColliderPosition() 
		{ return new Vector3(collider.transform.position.x, area.position.y, collider.transform.position.z); }
	}
}
