// The multiplayer scenes: 119_MultiplayerLobby holds "$NetworkManager" (the network components and the
// scene's PhotonView, kept across levels by NetworkManager); each 120_MultiplayerArena-<map> holds the
// markers the code looks for (the team flags' places, where players spawn, the bombs' and artefacts'
// places, the neutral flags, the creatures' spawn points). The objects made by PhotonNetwork.Instantiate
// are prefabs with a PhotonView.
using System;
using UnityEngine;

public static partial class GameHost
{
	static partial void RegisterMultiplayer()
	{
		GameObject[] transformations = { NetworkCreature("Dysan"), NetworkCreature("Dhaila"), NetworkCreature("Qwon") };
		GameObject[] flags = new GameObject[4];
		for (int i = 0; i < flags.Length; i++)
			flags[i] = NetworkPrefab("Multiplayer/Flag-Team" + (i + 1));
		GameObject[] bombs = { NetworkPrefab("Multiplayer/Bomb-Team1"), NetworkPrefab("Multiplayer/Bomb-Team2") };
		GameObject[] artefacts = { NetworkPrefab("Multiplayer/Artefact-Team1"), NetworkPrefab("Multiplayer/Artefact-Team2") };
		for (int i = 0; i < flags.Length; i++)
			((BoxCollider)flags[i].AddComponent(typeof(BoxCollider))).isTrigger = true;
		for (int i = 0; i < artefacts.Length; i++)
		{
			((BoxCollider)artefacts[i].AddComponent(typeof(BoxCollider))).isTrigger = true;
			((Rigidbody)artefacts[i].AddComponent(typeof(Rigidbody))).isKinematic = true;
			((NetworkArtefact)artefacts[i].AddComponent(typeof(NetworkArtefact))).team = i + 1;
		}
		GameObject flagNeutral = NetworkPrefab("Multiplayer/Flag-Neutral");
		GameObject effect = NetworkPrefab("Multiplayer/Transformation");
		// The creature Cooperation and Domination spawn: a wolf, built as the creatures of "Creatures/…" are, its
		// state sent by NetworkPlayerSync, which gives it the network IDs that the attacks on it and its death name.
		GameObject enemy = NetworkPrefab("Multiplayer/Creature");
		NPCBody(enemy, "Wolf", GameSpecific.CreatureFamily.Wildlife, typeof(NPC), Bite(Melee("Bite", GameSpecific.ActionType.Special)));
		((PhotonView)enemy.GetComponent(typeof(PhotonView))).observed = enemy.AddComponent(typeof(NetworkPlayerSync));

		// The spells and effects that NetworkActions spawns online (combat's prefabs, registered before these).
		foreach (string path in new string[] { "Spells/Fireball", "Spells/Shockwave", "Spells/Bite", "Spells/drain", "Spells/Curse", "Effects/Shield", "Effects/Impact" })
			if (((GameObject)Resources.Load(path)).GetComponent(typeof(PhotonView)) == null)
				((GameObject)Resources.Load(path)).AddComponent(typeof(PhotonView));

		EngineHost.RegisterScene("119_MultiplayerLobby", delegate
		{
			CreateCamera();
			GameObject manager = new GameObject("$NetworkManager");
			((PhotonView)manager.AddComponent(typeof(PhotonView))).viewID = 1;
			Fill(manager.AddComponent(typeof(NetworkManager)));
			Fill(manager.AddComponent(typeof(NetworkGUI)));
			NetworkGames games = (NetworkGames)Fill(manager.AddComponent(typeof(NetworkGames)));
			games.flags = flags;
			games.flagNeutral = flagNeutral;
			games.bombs = bombs;
			games.artefacts = artefacts;
			games.transformations = transformations;
			games.enemies = new GameObject[] { enemy };
			NetworkActions actions = (NetworkActions)Fill(manager.AddComponent(typeof(NetworkActions)));
			actions.playerObject = transformations[0];
			actions.transformationEffect = effect;
		});
		foreach (string map in NetworkGames.GameMaps)
			EngineHost.RegisterScene("120_MultiplayerArena-" + map, delegate
			{
				Fill(CreateCamera().AddComponent(typeof(SandBoxCamera)));
				for (int i = 1; i <= 4; i++)
				{
					Marker("Flag-Team" + i, new Vector3(i * 20, 0, 0));
					Marker("%Spawnpoint-" + i, new Vector3(0, 0, i * 20));
				}
				for (int i = 1; i <= 2; i++)
				{
					Marker("Bomb-Team" + i, new Vector3(i * 20, 0, 5));
					Marker("Artefact-Team" + i, new Vector3(i * 20, 0, -5));
				}
				for (int i = 1; i <= 5; i++)
					Marker("NeutralFlag" + i, new Vector3(-i * 20, 0, 0)).tag = "NeutralFlag";
			});
	}

	static GameObject Marker(string name, Vector3 position)
	{
		GameObject marker = new GameObject(name);
		marker.transform.position = position;
		return marker;
	}

	static GameObject NetworkPrefab(string path)
	{
		GameObject prefab = EngineHost.NewPrefab(path);
		prefab.AddComponent(typeof(PhotonView));
		return prefab;
	}

	// A player's creature as the network makes it, under the bare name that the transformation loads: the Player
	// with the player's default statistics armed as combat arms the single-player ones (attacks, range), its
	// controller, animations, and what combat arms on the player's bodies (clips, weapon, camera target "Suivi"),
	// its state sent by NetworkPlayerSync.
	static GameObject NetworkCreature(string name)
	{
		GameObject prefab = NetworkPrefab(name);
		prefab.AddComponent(typeof(CharacterController));
		AddClips(prefab);
		prefab.AddComponent(typeof(AudioListener));
		Statistics statistics = PlayerStatistics(name);
		Statistics armed = ((PlayerManager)((GameObject)Resources.Load("$GameSystem")).GetComponent(typeof(PlayerManager))).defaultDysan;
		statistics.attackLight = armed.attackLight;
		statistics.attackStrong = armed.attackStrong;
		statistics.actions = armed.actions;
		statistics.rangeMinimum = armed.rangeMinimum;
		statistics.rangeMaximum = armed.rangeMaximum;
		((Player)Fill(prefab.AddComponent(typeof(Player)))).statistics = statistics;
		((PhotonView)prefab.GetComponent(typeof(PhotonView))).observed = Fill(prefab.AddComponent(typeof(NetworkPlayerSync)));
		ArmBody(prefab, true);
		return prefab;
	}
}
