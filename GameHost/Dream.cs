// The dream room 5_Dream, where a dead player chooses a saved game: the LoadLevelManager, the slot panels
// PlaneBG1..PlaneBG8 (a trigger the player walks into) around the spawn point, and the player camera. Also
// the level 12 that a scene door of level 11 leads to (its camera, target marker and player only).
using System;
using UnityEngine;

public static partial class GameHost
{
	static partial void RegisterDream()
	{
		// The save point's effect, and the energize effect of a death and of the dream room's teleport.
		ContentManager content = (ContentManager)((GameObject)Resources.Load("$GameSystem")).GetComponent(typeof(ContentManager));
		content.save = EngineHost.NewPrefab("Effects/Save");
		if (content.transformation == null)
			content.transformation = EngineHost.NewPrefab("Effects/Transformation");
		EngineHost.RegisterScene("5_Dream", delegate
		{
			CreateGameplayLevel();
			for (int i = 1; i <= 8; i++)
			{
				GameObject plane = new GameObject("PlaneBG" + i);
				plane.transform.position = new Vector3(Mathf.Sin(i * Mathf.PI / 4f) * 15f, 2f, Mathf.Cos(i * Mathf.PI / 4f) * 15f);
				plane.transform.localScale = new Vector3(4f, 4f, 1f);
				plane.AddComponent(typeof(MeshRenderer));
				((BoxCollider)plane.AddComponent(typeof(BoxCollider))).isTrigger = true;
				plane.AddComponent(typeof(LoadLevelPanel));
			}
			Create("LoadLevelManager", typeof(LoadLevelManager));
		});
		EngineHost.RegisterScene("12", CreatePlayerLevel);
	}
}
