/*
 * Destroys this object destruction seconds after it starts.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Spelldestroytimer : MonoBehaviour {

	public float destruction;


	public virtual void  Start (){
		Destroy (gameObject, destruction);
	}
	
}
