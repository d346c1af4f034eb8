/*
 * Shows its movie texture on this object's material and starts playback when the object starts.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Play_Movie2 : MonoBehaviour {

	public MovieTexture movie = null;


	public virtual void  Start (){
		renderer.material.mainTexture = movie;
		movie.Play ();
	}

}
