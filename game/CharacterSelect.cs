/*
 * Handles a click on one of several character choices. It locks every choice, plays the energize
 * animation and sound, and records the chosen model for the player. For the two known models it
 * then starts initial customization and removes the other choices.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CharacterSelect : MonoBehaviour
{
	public string model;

	[HideInInspector]
	public bool locked;

	public CharacterSelect()
	{
		model = string.Empty;
	}

	public virtual IEnumerator OnMouseDown()
	{
		if (locked)
		{
			yield break;
		}
		// Locking every selector first stops a second click from starting another selection while
		// this one plays.
		CharacterSelect[] selectors = FindObjectsOfType(typeof(CharacterSelect)) as CharacterSelect[];
		for (int i = 0; i < selectors.Length; i++)
		{
			selectors[i].locked = true;
		}
		animation.CrossFade("energize");
		((AudioSource)GetComponent(typeof(AudioSource))).Play();
		// Waits 60% of the energize clip before storing the choice, e.g. 0.6 s of a 1 s clip.
		yield return new WaitForSeconds(animation["energize"].clip.length * 0.6f);
		GameManager manager = GameManager.Get();
		manager.player.model = model;
		manager.player.transformations[0].assetIdentifier = model;
		// Dhaila waits another 25% of the clip, 85% in total. Any other model matches neither
		// branch, so all selectors stay locked.
		if (PlayerManager.Get().model == "Dhaila")
		{
			yield return new WaitForSeconds(animation["energize"].clip.length * 0.25f);
			animation.CrossFade("falling2");
			GUIManager.Get().StartInitialCustomization();
			DestroySelectors();
		}
		else if (PlayerManager.Get().model == "Dysan")
		{
			animation.CrossFade("Falling_Choose");
			PlayerManager.Get().playerStatistics = PlayerManager.Get().defaultDysan.GetClone();
			// The player takes the new statistics, so the customization's changes and derived values are its own.
			PlayerManager.GetScript().statistics = PlayerManager.Get().playerStatistics;
			GUIManager.Get().StartInitialCustomization();
			DestroySelectors();
		}
	}

	/// <summary>
	/// Destroys the other selectors' whole objects but only this component, so the chosen
	/// character's object stays in the scene.
	/// </summary>
	private void DestroySelectors()
	{
		CharacterSelect[] selectors = FindObjectsOfType(typeof(CharacterSelect)) as CharacterSelect[];
		for (int i = 0; i < selectors.Length; i++)
		{
			if (selectors[i] != this)
			{
				UnityEngine.Object.Destroy(selectors[i].gameObject);
			}
		}
		UnityEngine.Object.Destroy(this);
	}
}
