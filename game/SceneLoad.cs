/*
 * Works as a door: once the player touches the trigger, stores the spawn pose in the level
 * manager, saves, and starts loading scene index `scene`.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneLoad : MonoBehaviour
{
	public int scene;
	public Vector3 position;
	public Quaternion rotation;
	private float spawnTime;
	
	public virtual void Awake()
	{
		this.spawnTime = Time.time;
	}
	
	public virtual void OnTriggerEnter( Collider coll )
	{
		// For 2 s after Awake the player is ignored, so touching the trigger in that time, such as
		// spawning inside it, loads nothing.
		if ( coll.gameObject.tag == "Player" && Time.time >= spawnTime + 2f )
		{
			LevelManager lvlMngr = LevelManager.Get();
			lvlMngr.spawnPosition = position;
			lvlMngr.spawnRotation = rotation;
			lvlMngr.SaveGame(true);
			// The autosave slot 8 holds the scenes' states across doors.
			lvlMngr.StartCoroutine_Auto(lvlMngr.LoadScene(8, scene));
		}
	}
	
	public virtual void Main()
	{
	}
}
