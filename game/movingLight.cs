/*
 * Bobs this object up and down around its starting height by adding three sine and cosine waves.
 * It never moves more than 1/30+1/24+1/21, about 0.12 units, from startY.
 */
using UnityEngine;
using System;

[System.Serializable]
public class movingLight : MonoBehaviour {

	private float startY;


	public virtual void  Start (){
		startY = transform.position.y;
	}
		
	
	public virtual void  Update (){
		float ypos = startY + Mathf.Sin(Time.fixedTime * 5) / 30 + Mathf.Cos(Time.fixedTime * 6) / 24 + Mathf.Sin(Time.fixedTime * 2) / 21 ;
		Vector3 pos = transform.position;
		pos.y = ypos;
		transform.position = pos;
	}
	
}
