/*
 * Moves target along a named iTween path, optionally turning it each update toward lookAtTarget.
 * In cinematic mode, launching first locks the main camera, the player and every NPC under an
 * unbounded "Cinematic" lockdown. The tween's oncomplete call to StopCinematic lifts that lockdown
 * by the same name.
 */
using UnityEngine;
using Boo.Lang;

using static GameSpecific;

[System.Serializable]
public class iTweenLauncher : MonoBehaviour
{
	public string identifier = string.Empty;
	/// <summary>
	/// Passed into each Hash as a key, with magnitude as its value.
	/// </summary>
	public iTweenPathMagnitude duration = default(iTweenPathMagnitude);
	public float magnitude;	
	public bool launchOnStart;	
	public bool cinematic = true;
	
	public GameObject target;			
	public GameObject lookAtTarget;			
	
	public iTween.EaseType easetype = iTween.EaseType.linear;
	public iTween.LoopType looptype = iTween.LoopType.none;	
		
	public virtual void Start ()
	{
		if (!launchOnStart) return;
		Launch ();		
	}
	public virtual void Launch ()
	{
		StartCinematic ();
		if (cinematic) 
		{
			Vector3[] path = iTweenPath.GetPath(identifier);
			// In cinematic mode only, sets the path's first point and its last point to the
			// target's current position.
			path[0] = target.transform.position;
			path[path.Length-1] = path[0];
		}
		
		// The onupdate LookAtTarget callback is added only when lookAtTarget is set, and the
		// oncomplete StopCinematic callback only in cinematic mode. Both callbacks are sent to
		// this object.
		if (lookAtTarget != null) 
			if (cinematic) iTween.MoveTo(target,iTween.Hash("path",iTweenPath.GetPath (identifier),duration,magnitude,"easetype",easetype,"looptype",looptype, "onupdate","LookAtTarget","onupdatetarget",gameObject,"oncomplete","StopCinematic","oncompletetarget",gameObject));
			else iTween.MoveTo(target,iTween.Hash("path",iTweenPath.GetPath (identifier),duration,magnitude,"easetype",easetype,"looptype",looptype,"onupdate","LookAtTarget","onupdatetarget",gameObject));
		else 
			if (cinematic) iTween.MoveTo(target,iTween.Hash("path",iTweenPath.GetPath (identifier),duration,magnitude,"easetype",easetype,"looptype",looptype,"oncomplete","StopCinematic","oncompletetarget",gameObject));
			else iTween.MoveTo(target,iTween.Hash("path",iTweenPath.GetPath (identifier),duration,magnitude,"easetype",easetype,"looptype",looptype));
			
	}
	public virtual void StartCinematic ()
	{
		if (!cinematic) return;
		// DontRequireReceiver lets the camera lack a Lock handler without raising an error.
		Camera.main.gameObject.SendMessage("Lock",SendMessageOptions.DontRequireReceiver);
		( (Player)FindObjectOfType(typeof(Player))  ).Lockdown( new CreatureLockdown("Cinematic", float.PositiveInfinity) );
		( (Player)FindObjectOfType(typeof(Player))  ).IdleAnimations();
		
		foreach (NPC npc in FindObjectsOfType(typeof(NPC)))
		{
			npc.Lockdown( new CreatureLockdown("Cinematic", float.PositiveInfinity) );
			npc.IdleAnimations();
		}
	}
	public virtual void StopCinematic ()
	{		
		if (!cinematic) return;
		Camera.main.gameObject.SendMessage("Unlock",SendMessageOptions.DontRequireReceiver);
		( (Player)FindObjectOfType(typeof(Player))  ).RemoveLockdown("Cinematic");
		
		// Each NPC's lockdown is removed by the "Cinematic" name that StartCinematic gave it.
		foreach (NPC npc in FindObjectsOfType(typeof(NPC)))
			npc.RemoveLockdown("Cinematic");
	}
	public virtual void LookAtTarget ()
	{										
		target.transform.LookAt( lookAtTarget.transform.position );
		
		if ((Player)FindObjectOfType(typeof(Player))) ( (Player)FindObjectOfType(typeof(Player)) ).idleTime = 0;
	}	
}
