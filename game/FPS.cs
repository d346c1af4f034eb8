/*
 * Measures frames per second over windows of updateInterval real-time seconds and draws the latest
 * value with two decimals in the top-left corner.
 */
using UnityEngine;
using System;

[System.Serializable]
public class FPS : MonoBehaviour {

	public int updateInterval = 1;

	//Update
	private double lastInterval;
	private int frames = 0;

	private float fps = 0;


	public virtual void  Start (){
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}
	
	
	public virtual void  Update (){
		frames++;
		float currentTime = Time.realtimeSinceStartup;
		if (currentTime > lastInterval + updateInterval){
			// For example, 45 frames over 1.5 s gives 30.00. realtimeSinceStartup ignores the time
			// scale, so pausing through Time.timeScale does not change the result.
			fps = (float)(frames / (currentTime - lastInterval));
			frames = 0;
			lastInterval = currentTime;
		}
	}

	public virtual void  OnGUI (){
		GUI.Label (new Rect (5,5,100,20), fps.ToString("f2"));
	}
	
}
