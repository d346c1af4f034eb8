/*
 * At start, adds an iTween camera fade overlay from the texture and raises it to full alpha over
 * two seconds. The file also declares a two-value ZoomType enum.
 */
using UnityEngine;

[System.Serializable]
public enum ZoomType
{
	Grow,
	Shrink,
}

[System.Serializable]
public class CameraFadeOut : MonoBehaviour
{
	public Texture2D cameraTexture;	

	public virtual void Start ()
	{
		float duration = 0.5f;

		iTween.CameraFadeAdd(cameraTexture,(int)duration);
		
		iTween.CameraFadeTo(1, 2f);
	}
}
