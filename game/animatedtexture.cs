/*
 * Plays a sprite-sheet animation by scaling the material's main texture to one tile and moving it
 * across a grid of uvAnimationTileX by uvAnimationTileY tiles at framesPerSecond.
 */
using UnityEngine;
using System;

[System.Serializable]
public class animatedtexture : MonoBehaviour {

	public int uvAnimationTileX = 24;
	public int uvAnimationTileY = 1;
	public float framesPerSecond = 10.0f;


	public virtual void  Update (){
		var index = (int)(Time.time * framesPerSecond);
		index = index % (uvAnimationTileX * uvAnimationTileY);
	
		var size = new Vector2 (1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
		
		var uIndex = index % uvAnimationTileX;
		var vIndex = index / uvAnimationTileX;
		 
		// Rows are counted from the top. With 24 by 1 tiles and index 5, the scale is (1/24, 1)
		// and the offset is (5/24, 0).
		var offset = new Vector2 (uIndex * size.x, 1.0f - size.y - vIndex * size.y);
		
		renderer.material.SetTextureOffset ("_MainTex", offset);
		renderer.material.SetTextureScale  ("_MainTex", size);
	}
	
}
