/*
 * Flags whether an object can be targeted (true by default) and attacked (false by default).
 */
using UnityEngine;

[System.Serializable]
public class TargetMarker : MonoBehaviour
{
	public bool targetable;
	public bool attackable;
	
	public TargetMarker() { targetable = true; }
		
	public virtual void SetTargetable(bool value) { targetable = value; }
}
