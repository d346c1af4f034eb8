/*
 * Scores a thrown dart against Minigame3's area colliders. Each trigger entry into an area with a
 * lower index than any seen so far becomes the candidate. The points are sent 0.1 s after the last
 * improvement.
 */
using UnityEngine;

[System.Serializable]
public class Minigame3Dart : MonoBehaviour
{
	AudioSource source;
	Minigame3 minigame;
	int bestArea = -1;
	public AudioClip[] audioThrow;
	public AudioClip[] audioHit;
	
	public virtual void Awake ()
	{
		minigame = (Minigame3) FindObjectOfType(typeof(Minigame3));
		// Length means no area has been hit yet. Every real index is lower, so the first area
		// entered always counts.
		bestArea = minigame.areasCollider.Length;
		source = GetComponent<AudioSource>();
	}
	
	public virtual void OnTriggerEnter (Collider coll)
	{
		for (int i = 0; i < minigame.areasCollider.Length; i++)
		{
			if (minigame.areasCollider[i] == coll && AreaIndex(coll) < bestArea)
			{
				bestArea = AreaIndex(coll);
				// Cancelling restarts the 0.1 s delay. When several areas are entered in quick
				// succession, only the lowest index is scored, and only once.
				CancelInvoke("SendPoints");
				Invoke("SendPoints", 0.1f);
				PlaySound(audioHit[Random.Range(0, audioHit.Length)]);
			}
		}
	}
	
	protected virtual void SendPoints ()
	{
		if (bestArea >= minigame.areasCollider.Length)
			return;
		
		minigame.points += minigame.areasPoints[bestArea];
		Object.Destroy((Rigidbody)GetComponent(typeof(Rigidbody)));
		minigame.StartCoroutine(minigame.ShowGUIText("+" + minigame.areasPoints[bestArea] + " points"));
	}
	
	int AreaIndex (Collider coll)
	{
		return System.Array.IndexOf(minigame.areasCollider, coll);
	}

	void PlaySound (AudioClip clip)
	{
		source.clip = clip;
		source.Play();
	}
}
