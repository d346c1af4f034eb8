/*
 * At start, adds an iTween camera fade overlay from the texture and clears it over two seconds.
 */
using UnityEngine;

[System.Serializable]
public class CameraFadeIn : MonoBehaviour
{
	public Texture2D cameraTexture;
	
	public virtual void Start ()
	{
		float duration = 0.5f;
		
		iTween.CameraFadeAdd(cameraTexture,(int)duration);
		iTween.CameraFadeFrom(2, 2f);
	}
}
