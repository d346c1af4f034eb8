/*
 * Destroys its own game object `delay` seconds after Start, calling DestroyObject in multiplayer
 * and Destroy otherwise.
 */
using System;
using UnityEngine;

[Serializable]
public class SelfDestruction : MonoBehaviour
{
	public float delay;
	
	public virtual void Start()
	{
		if ( GameManager.multiplayer )
		{
			UnityEngine.Object.DestroyObject(gameObject, delay);
		}
		else
		{
			UnityEngine.Object.Destroy(gameObject, delay);
		}
	}
	
	public virtual void Main()
	{
	}
}
