/*
 * Draws one texture per GUI pass and moves to the next every delay seconds, wrapping around, e.g.
 * 0, 1, 2, 0 with three images.
 */
using System;
using UnityEngine;

[Serializable]
public class LoadingImages : MonoBehaviour
{
	public Texture2D[] images = new Texture2D[0];

	public float delay;

	private int index;

	private float nextSwitch;

	public virtual void OnGUI()
	{
		GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(25, 25, 50, 50), images[index]);
		if (Time.time >= nextSwitch)
		{
			nextSwitch = Time.time + delay;
			index = ((index < checked(images.Length - 1)) ? checked(index + 1) : 0);
		}
	}
}
