/*
 * Lets the player save while inside the trigger: the enter and exit callbacks keep willSave up to
 * date, and Update starts Save when the action key is pressed. Save refuses in any form but
 * "Dysan"; otherwise it saves the game, holds the player in a "Save" lockdown with no time limit,
 * turns them toward the point, plays "energize", spawns the save effect, and releases the lockdown
 * after the clip's length.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SavePoint : MonoBehaviour
{
	private KeyCode key;
	private bool willSave;
	
	public virtual void Awake()
	{
		// The key is read once here, so later changes to the action key in options do not reach an
		// existing save point.
		this.key = OptionManager.Get().keyAction;
	}
	
	public virtual void OnTriggerEnter( Collider coll )
	{
		if ( coll.gameObject.tag != "Player" )
		{
			return;
		}
		this.willSave = true;
	}
	
	public virtual void OnTriggerExit( Collider coll )
	{
		if ( coll.gameObject.tag != "Player" )
		{
			return;
		}
		this.willSave = false;
	}
	
	public virtual void Update()
	{
		if ( willSave && Input.GetKeyDown(key) )
		{
			StartCoroutine_Auto(Save());
		}
	}
	
	private IEnumerator Save()
	{
		Player plrScript = PlayerManager.GetScript();
		Transform transf = PlayerManager.GetObj().transform;
		if ( plrScript.statistics.model != "Dysan" )
		{
			GUIManager.Get().MessageRequest("You may not save in this form...");
		}
		else
		{
			LevelManager.Get().SaveGame(false);
			plrScript.Lockdown(new GameSpecific.CreatureLockdown("Save", float.PositiveInfinity));
			// Using the player's own height makes LookAt turn the player only around the vertical
			// axis.
			var target = new Vector3(transform.position.x, transf.position.y, transform.position.z);
			transf.LookAt(target);
			plrScript.Animate("energize");
			UnityEngine.Object.Instantiate(ContentManager.Get().save, transf.position, transf.rotation);
			GUIManager.Get().MessageRequest("Game Saved...");
			// The wait happens only when an "energize" state exists; the lockdown is removed in
			// either case.
			if ( (bool)PlayerManager.GetObj().animation["energize"] )
			{
				yield return new WaitForSeconds(plrScript.animation["energize"].clip.length);
			}
			plrScript.RemoveLockdown("Save");
			UnityEngine.Debug.Log("Game Saved!\n");
		}
	}
	
	public virtual void Main()
	{
	}
}
