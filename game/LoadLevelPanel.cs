/*
 * When a Player-tagged collider enters, parses the slot from the object's name, e.g. PlaneBG3
 * gives 3, and loads that game.
 */
using System;
using UnityEngine;

[Serializable]
public class LoadLevelPanel : MonoBehaviour
{
	public LoadLevelPanel()
	{
	}

	public virtual void OnTriggerEnter(Collider coll)
	{
		if (!(coll.gameObject.tag != "Player"))
		{
			int game = int.Parse(gameObject.name.Replace("PlaneBG", string.Empty));
			LevelManager.Get().LoadGame(game);
		}
	}
}
