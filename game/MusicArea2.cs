/*
 * Trigger volume that tells the shared music manager which area the player is in, applying each
 * enter or exit only after a short delay.
 */
using UnityEngine;
using System.Collections;

public class MusicArea2 : MonoBehaviour {
	
	public int regionIndex = -1;
	public float delay = 0.15f;


	/// <summary>
	/// Removing the volume resets the manager to scene music.
	/// </summary>
	void OnDestroy (){
		MusicManager2.Instance.SetArea(-1);
	}
	
	void OnTriggerEnter(Collider coll) {
		if (coll.gameObject.tag != "Player") return;
		StartCoroutine(SetMusicArea(true));
	}
	
	
	void OnTriggerExit(Collider coll) {
		if (coll.gameObject.tag != "Player") return;
		StartCoroutine(SetMusicArea(false));
	}
	
	
	IEnumerator SetMusicArea (bool isEntering)
	{
		yield return new WaitForSeconds(delay);
		MusicManager2.Instance.SetArea(isEntering ? regionIndex : -1);
	}
	
}
