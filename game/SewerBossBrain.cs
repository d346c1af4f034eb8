using UnityEngine;
using System.Collections;

/// <summary>
/// Boss health and hurt and death handling. When health runs out it fires eventIdentifier through
/// EventManager and destroys its own GameObject.
/// </summary>
[System.Serializable]
public class SewerBossBrain : MonoBehaviour
{
	public int health;
	public ParticleEmitter effectHurt;
	public ParticleEmitter effectDead;
	public string eventIdentifier = string.Empty;
	public int healthCurrent;
	
	public bool animating = false;
	bool dead;
	
	public virtual void Start ()
	{
		healthCurrent = health;
	}
	public virtual void Update ()
	{
		// Integer maths, so the result is truncated. Example: health 60, healthCurrent 42 gives
		// 4200/60 = 70, which is not above 70 and picks idle2. No health counts as 0%.
		float healthCurrentPercentage = health > 0 ? ((healthCurrent*100)/health) : 0;
		
		// While hurt or death plays, the idle crossfades are held back.
		if (animating) return;
		else if (healthCurrentPercentage > 70) animation.CrossFade("idle1");
		else if (healthCurrentPercentage > 30) animation.CrossFade("idle2");
		else animation.CrossFade("idle3");
	}
	public virtual void LoseHealth (float damage)
	{
		if (!enabled) return;
		healthCurrent -= (int)damage;
		// Keeps the value within 0..health. A negative damage heals, but never above health.
		healthCurrent = Mathf.Clamp(healthCurrent,0,health);
		
		if (healthCurrent == 0) StartCoroutine(Die());
		else StartCoroutine( Hurt() );
	}
	/// <summary>
	/// x is health lost per tick, y is the seconds between ticks and z is the total duration. This
	/// only lowers healthCurrent and starts neither Hurt nor Die.
	/// </summary>
	public virtual IEnumerator LoseHealthOverTime (Vector3 damage)
	{
		if (!enabled) yield break;
		float end = Time.time+damage.z;
		while (Time.time<end)
		{
			healthCurrent = (int)(healthCurrent - damage.x);
			healthCurrent = Mathf.Clamp(healthCurrent,0,health);
			yield return new WaitForSeconds(damage.y);
		}
	}
	IEnumerator Die ()
	{
		// Hits during the death animation find the boss dead and start no second death.
		if (!enabled || dead) yield break;
		dead = true;
		animating = true;
		
		// The death effect runs only for the length of death1.
		effectDead.emit = true;
		animation.Play("death1");
		yield return new WaitForSeconds(animation["death1"].clip.length);
		effectDead.emit = false;
		animation.CrossFade("death2");
		
		// The event fires before the object is destroyed, while this component still exists.
		EventManager.Get().HandleEvent(eventIdentifier);
		Destroy (gameObject);
	}
	IEnumerator Hurt ()
	{
		if (!enabled) yield break;
		animating = true;
		animation.CrossFade("hurt1");
		effectHurt.emit = true;
		// The hurt effect lasts the first second. The rest of the clip plays without it before
		// idles resume.
		yield return new WaitForSeconds(1);
		effectHurt.emit = false;
		yield return new WaitForSeconds( animation["hurt1"].clip.length-1 );
		// A death begun meanwhile keeps the idles held back.
		animating = dead;
	}
}
