/*
 * Cross-fades to a named animation clip, doing nothing if there is no Animation component or no
 * such clip.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationFX : MonoBehaviour
{
	public AnimationFX()
	{
	}

	public virtual void Animate( string identifier )
	{
		if (!animation || !animation[identifier])
			return;

		animation.CrossFade(identifier);
	}

	public virtual void Main()
	{
	}
}
