/*
 * Plays this object's legacy animations walk, run and lookOut in turn, cross-fading every frame,
 * and lets the Up and Down arrow keys raise or lower the playback speed of every animation state
 * by 0.2.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ChangeAnim_rabbit : MonoBehaviour {

	public int currentClip;

	public virtual void  Update (){
		if (Input.GetKeyDown (KeyCode.UpArrow)) {
			foreach (AnimationState state in animation) {
				state.speed = state.speed + 0.2f;
			}
		} else if (Input.GetKeyDown (KeyCode.DownArrow)) {
			foreach (AnimationState state in animation) {
				state.speed = state.speed - 0.2f;
			}
		}

		if (currentClip == 0)
			animation.CrossFade ("walk", 0.2f);
		else if (currentClip == 1)
			animation.CrossFade ("run", 0.2f);
		else if (currentClip == 2)
			animation.CrossFade ("lookOut", 0.2f);

		// The clip index advances only while nothing is playing, and wraps from 2 back to 0.
		if (!animation.isPlaying) {
			currentClip++;
			if (currentClip == 3)
				currentClip = 0;
		}
	}
		
}
