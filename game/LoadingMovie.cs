/*
 * Shows a movie texture on this object's material. It can first show the evaluation message for
 * five seconds, and it can play the movie and wait delay seconds. Finally it hands over to a
 * StartMELVINEX method on this same object through SendMessage.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class LoadingMovie : MonoBehaviour {

	public MovieTexture movie = null;
	public float delay;

	public bool showEvaluation = false;
	public bool playVideo;


	public virtual IEnumerator  Start (){
		renderer.material.mainTexture = movie;

		// The evaluation message stays up for a fixed five seconds before playback or handover.
		if (showEvaluation) {
			GUIManager.Get ().MessageRequestMenu (ContentManager.Get ().GetOtherDialogText ("menu-evaluation"));
			yield return new WaitForSeconds (5.0f);
		}

		if (playVideo) {
			movie.Play();
			yield return new WaitForSeconds(0.25f);
			
			renderer.material.mainTexture = movie;
			yield return new WaitForSeconds(delay);
		}

		// SendMessage requires a receiver, so a component with StartMELVINEX must sit on this object.
		gameObject.SendMessage("StartMELVINEX");
	}
	
}
