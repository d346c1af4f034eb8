/*
 * Sets the global listener volume back to full when the scene starts.
 */
using UnityEngine;

[System.Serializable]
public class VolumeRestore : MonoBehaviour
{
	public virtual void Start ()
	{
		AudioListener.volume = 1f;		
	}
}
