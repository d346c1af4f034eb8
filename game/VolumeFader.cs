/*
 * A coroutine that lowers the global listener volume by one unit per second, frame by frame, until
 * it reaches zero. From full volume this takes about a second.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class VolumeFader : MonoBehaviour
{	
	public virtual IEnumerator VolumeFadeOut ()
	{
		AudioListener listener = (AudioListener)Camera.main.gameObject.GetComponent(typeof(AudioListener));

		while (AudioListener.volume > 0)
		{
			AudioListener.volume -= Time.deltaTime;
			yield return null;
		}
	}
}
