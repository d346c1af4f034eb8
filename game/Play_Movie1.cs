/*
 * Puts its movie on the material, starts playback and at once begins loading the 7_Dungeon_Sewer
 * scene in the background.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class Play_Movie1 : MonoBehaviour {

	public MovieTexture movTexture = null;


	public virtual IEnumerator  Start (){
		renderer.material.mainTexture = movTexture;
		movTexture.Play();
		AsyncOperation async = Application.LoadLevelAsync("7_Dungeon_Sewer");
		yield return async;
	}
	
}
