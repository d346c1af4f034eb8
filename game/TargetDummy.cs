/*
 * Tracks health as current (x) against maximum (y), clamping after each hit, and raises the hurt
 * or death event through the scene's EventManager; with selfDestruct set, death also destroys the
 * object two seconds later. Damage over time and pushback run as coroutines that repeat per
 * interval or per frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TargetDummy : MonoBehaviour
{
	public Vector2 health = Vector2.zero;
	public string hurtEvent = string.Empty;
	public string deathEvent = string.Empty;
	public bool selfDestruct;
	
	public virtual void LoseHealth(float damage)
	{
		// A dead dummy takes no more hits, so it dies once.
		if (health.x <= 0)
			return;
		health.x -= damage;
		health.x = Mathf.Clamp(health.x, 0, health.y);
			
		if (health.x <= 0)
			StartCoroutine(Die());
		else
			Hurt();
	}
	
	public virtual IEnumerator LoseHealthOverTime(Vector3 damage)
	{
		// damage packs the per-tick amount (x), the tick interval in seconds (y) and the duration
		// (z); for example, (5, 0.5, 2) ticks at 0, 0.5, 1 and 1.5 seconds, so it deals 5 four
		// times.
		float end = Time.time + damage.z;
		while (Time.time < end)
		{
			// The cast drops any fraction, so an amount of 2.7 deals 2.
			LoseHealth((int)damage.x);
			health.x = Mathf.Clamp(health.x, 0, health.y);
			yield return new WaitForSeconds(damage.y);
		}
	}
	
	public virtual IEnumerator Pushback(Vector3 magnitude)
	{
		// Negated so the object moves opposite to the given vector, by 5% of it per second for 20
		// frames.
		magnitude *= -1;
		for (int i = 0; i < 20; i++)
		{
			transform.position += magnitude * 0.05f * Time.deltaTime;
			yield return null;
		}
	}
	
	public virtual void SetLastAttacker(GameObject attacker)
	{
	}
	
	public virtual void ApplyModifier(GameSpecific.StatisticModifier modifier)
	{
	}
	
	public virtual void Hurt()
	{
		EventManager events = FindObjectOfType(typeof(EventManager)) as EventManager;
		events.HandleEvent(hurtEvent);
	}
	
	public virtual IEnumerator Die()
	{
		EventManager events = FindObjectOfType(typeof(EventManager)) as EventManager;
		events.HandleEvent(deathEvent);
		
		if (!selfDestruct)
			yield break;
		
		yield return new WaitForSeconds(2);
        Destroy(gameObject);		
	}
}
