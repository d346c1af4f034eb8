/*
 * Spins the object about its own up axis at speed degrees per second.
 */
using UnityEngine;

[System.Serializable]
public class PlanetRotateScript : MonoBehaviour
{
	public float speed = 1f;
	
	public virtual void Update ()
	{
		transform.Rotate( Vector3.up*Time.deltaTime*speed );	
	}
}
