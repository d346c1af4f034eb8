/*
 * Runs when StartMELVINEX is sent to it. It plays its movie, puts the movie on the material half a
 * second later, waits delay seconds and then loads the scene with build index scene in the
 * background. Call SetScene before that to pick another scene.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class LoadingMovieMELVINEX : MonoBehaviour {

	public MovieTexture movie = null;
	public float delay;

	public int scene = 0;


	public virtual IEnumerator  StartMELVINEX (){
		movie.Play();
		yield return new WaitForSeconds(0.5f);

		renderer.material.mainTexture = movie;
		yield return new WaitForSeconds(delay);

		AsyncOperation async = Application.LoadLevelAsync(scene);
		yield return async;
	}
	
	
	public virtual void  SetScene ( int _scene  ){
		scene = _scene;
	}
	
}
