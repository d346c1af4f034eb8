/*
 * Handles the boss's health and death. LoseHealth applies a single hit, playing hurt1 with the
 * hurt effect for a second. LoseHealthOverTime applies damage in periodic ticks. When health
 * reaches zero, Die plays death1 with the death effect and, after 2 s, tells the EventManager to
 * handle eventIdentifier. The dead flag keeps Die to a single run however many paths call it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SewerBoss : MonoBehaviour
{
	public int health;
	public ParticleEmitter effectHurt;
	public ParticleEmitter effectDead;
	public string eventIdentifier = string.Empty;
	string animationChildName = string.Empty;
	Animation _animation;
	bool dead;

	public virtual void OnEnable ()
	{
		// Every 0.5 s, Verify starts the death if health reached zero by another path. The
		// schedule restarts on each enable. The animation child is found first, as Verify and Die use it.
		if (_animation == null)
			_animation = (Animation) transform.Find(gameObject.name + "_anim").GetComponent(typeof(Animation));
		InvokeRepeating("Verify", 0, 0.5f);
	}

	public virtual void Update ()
	{
		if (Input.GetKeyDown(KeyCode.H))
			Debug.Log(gameObject.name + ":" + _animation.clip.name);
	}

	public virtual IEnumerator LoseHealth (float damage)
	{
		if (! enabled || (health <= 0 && ! _animation.IsPlaying("death1")))
			yield break;
			
		// Damage is truncated, so 2.9 removes 2.
		health -= (int)damage;
		animationChildName = gameObject.name + "_anim";
		if (_animation == null)
			_animation = (Animation) transform.Find(animationChildName).GetComponent(typeof(Animation));
		
		if (health > 0)
		{
			_animation.CrossFade("hurt1");
			effectHurt.emit = true;
			yield return new WaitForSeconds(1);
			effectHurt.emit = false;
			_animation.CrossFade("idle1");
		}
		else
			StartCoroutine(Die());
	}
	
	/// <summary>
	/// damage packs three values: x is the health removed per tick, y the seconds between ticks and
	/// z the total duration. For example, (10, 0.5, 3) removes 10 every 0.5 s for 3 s.
	/// </summary>
	public virtual IEnumerator LoseHealthOverTime (Vector3 damage)
	{
		if (! enabled || health <= 0)
			yield break;
			
		float end = Time.time + damage.z;
		while (Time.time < end && health > 0)
		{
			health = (int) (health - damage.x);
			if (health <= 0)
				StartCoroutine(Die());
			yield return new WaitForSeconds(damage.y);
		}
		if (health <= 0)
			StartCoroutine(Die());
	}

	public virtual IEnumerator Die ()
	{
		if (! enabled || dead)
			yield break;
			
		dead = true;
		effectDead.emit = true;
		_animation.Stop();
		_animation.CrossFade("death1");
		yield return new WaitForSeconds(2);
		effectDead.emit = false;
		((EventManager) FindObjectOfType(typeof(EventManager))).HandleEvent(eventIdentifier);
	}

	protected virtual IEnumerator Verify ()
	{
		if (! enabled || dead)
			return null;
			
		if (health <= 0 && ! _animation.IsPlaying("death1"))
			StartCoroutine(Die());
		return new object[0].GetEnumerator();
	}
}
