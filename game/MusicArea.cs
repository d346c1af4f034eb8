/*
 * Swaps the music manager's exploration or combat track while the player is inside a trigger
 * volume, and puts the previous track back when the player leaves. Enter and exit events each
 * start a coroutine that ignores non-player colliders and waits until a quarter second after
 * Awake. It then applies or restores the area's clip. The setter coroutines save the manager's
 * current clip and volume into the buffer fields before overwriting them, and RestoreMusic later
 * replays those saved values.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MusicArea : MonoBehaviour {
	
	AreaType areaType = AreaType.Block;
	public MusicType musicType = MusicType.Exploration;
	public AudioClip music;
	public float volume = 100;
	public bool playOnChange = true;
	public AudioClip bufferMusic;
	/// <summary>
	/// Holds the volume saved alongside bufferMusic by the last SetExploration or SetCombat call.
	/// </summary>
	float bufferVolume;
	/// <summary>
	/// Set once entry music is applied, so a repeated enter does nothing, and an exit only acts
	/// after a matching enter.
	/// </summary>
	bool alreadyWithin;
	float creationTime;
	
	public virtual void Awake () {
		creationTime = Time.time;
		areaType = AreaType.Block;
	}
	
	public virtual IEnumerator SetExploration (AudioClip _audio, float _volume) {
		bufferMusic = MusicManager.Instance().explorationMusic;
		bufferVolume = MusicManager.Instance().explorationVolume;
		MusicManager.Instance().SetExplorationMusic (_audio);
		MusicManager.Instance().SetExplorationVolume (_volume);
		// When false, only the manager's stored clip and volume change, and no fade or play is
		// started here.
		if (playOnChange) {
			Debug.Log ("before");
			// The new track starts only after the fade-out coroutine has finished.
			yield return StartCoroutine(MusicManager.Instance().FadeOut());
			MusicManager.Instance().PlayExploration();
			Debug.Log ("after");
		}
	}
	
	public virtual IEnumerator SetCombat (AudioClip _audio, float _volume) {
		bufferMusic = MusicManager.Instance().combatMusic;
		bufferVolume = MusicManager.Instance().combatVolume;
		MusicManager.Instance().SetCombatMusic (_audio);
		MusicManager.Instance().SetCombatVolume (_volume);
		if (playOnChange) {
			Debug.Log ("before");
			yield return StartCoroutine(MusicManager.Instance().FadeOut());
			MusicManager.Instance().PlayCombat();
			Debug.Log ("after");
		}
	}
	
	public virtual void OnTriggerEnter (Collider coll) {
		StartCoroutine(_OnTriggerEnter(coll));
	}
	
	public virtual IEnumerator _OnTriggerEnter (Collider coll) {
		if (IsPlayer(coll) && areaType == AreaType.Block && !alreadyWithin) {
			// Buffer if player instantiates in trigger
			while (Time.time < creationTime + 0.25f) yield return null;
			SetMusic();
			alreadyWithin = true;
		}	
		yield return null;
	}
	
	public virtual void OnTriggerExit (Collider coll) {
		StartCoroutine(_OnTriggerExit(coll));
	}
	
	public virtual IEnumerator _OnTriggerExit (Collider coll) {
		if (IsPlayer(coll)) {
			// Buffer if player instantiates in trigger
			while (Time.time < creationTime + 0.25f) yield return null;
			
			// An exit with no applied entry restores nothing, so the buffer is not replayed before
			// it has been filled.
			if (!alreadyWithin) yield break;
			alreadyWithin = false;
			if (areaType == AreaType.Wall) SetMusic();
			else if (areaType == AreaType.Block)		RestoreMusic();
		}
		yield return null;
	}
	
	public virtual bool IsPlayer (Collider coll) {
		// A null collider counts as not the player.
		bool result = coll != null;
		if (result) {
			result = coll.gameObject.tag == "Player";
		}
		return result;
	}
	
	public virtual void SetMusic () {
		if (musicType == MusicType.Exploration) 	StartCoroutine_Auto(SetExploration(music, volume));
		else 										StartCoroutine_Auto(SetCombat(music, volume));
	}
	
	public virtual void RestoreMusic () {
		if (musicType == MusicType.Exploration) 	StartCoroutine_Auto(SetExploration(bufferMusic, bufferVolume));
		else 										StartCoroutine_Auto(SetCombat(bufferMusic, bufferVolume));
	}

}

public enum AreaType { Block, Wall }

public enum MusicType { Exploration, Combat }
