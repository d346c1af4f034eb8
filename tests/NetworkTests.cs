/*
 * Plays multiplayer through PhotonNetwork's simulation calls, which make other players join, leave
 * and instantiate bodies, create rooms, deliver RPCs and serialize views. The tests check
 * NetworkManager's status and the room and player properties, NetworkGUI's chat and drawn text,
 * and level loads. Lobby boots the game, stores the account name and loads the lobby level.
 * RoomWithBob builds on Lobby by creating a room that Bob joins on team 2, and Arena builds on
 * that by setting the mode and entering the arena. BobsRoom instead makes a room hosted by Bob,
 * which EnterBobsArena joins before Bob's LoadScene RPC moves this client into the arena. Sent
 * RPCs are read back from networkingPeer.sentRpcs.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Multiplayer over the Photon stand-in: the main menu's Multiplayer page, the lobby, rooms, the arena.
public class NetworkTests
{
	/// <summary>
	/// Fetched through NetworkGUI.Get on every use rather than kept.
	/// </summary>
	static NetworkGUI Gui { get { return NetworkGUI.Get(); } }

	// The lobby as the main menu's Multiplayer page leaves it: connected under the account's name.
	static void Lobby(string name = "Alice")
	{
		Play.Boot();
		// Stores the name where the menu's Multiplayer page would leave it, then loads the lobby
		// directly.
		PlayerAccount.Instance.Remember("username", name);
		Application.LoadLevel("119_MultiplayerLobby");
		EngineHost.Frames(5);
	}

	// This client hosts a room that Bob joins.
	static PhotonPlayer RoomWithBob()
	{
		Lobby();
		Play.Click("Create Game");
		EngineHost.Frames(3);
		// Bob joins with the default player properties and is then moved to team 2, so the host
		// keeps team 1.
		PhotonPlayer bob = PhotonNetwork.SimulateJoin("Bob", NetworkGames.PlayerDefaultProperties());
		bob.UpdateProperty("Team", 2);
		EngineHost.Frames(2);
		return bob;
	}

	// A room Bob created from his lobby (his game set its properties).
	static Room BobsRoom()
	{
		Room room = PhotonNetwork.SimulateCreateRoom("Arena of Bob", "Bob");
		// Applies the default game setup to the room, then writes its whole property set back
		// through SetProperties.
		NetworkGames.SetupDefaultGameProperties(room);
		room.SetProperties(room.GetProperties());
		EngineHost.Frames(2);
		return room;
	}

	// The host enters the arena of the room's mode with Bob.
	static PhotonPlayer Arena(string mode)
	{
		PhotonPlayer bob = RoomWithBob();
		// The mode goes both into the game's setup and into the room's GameMode property before
		// Enter World is clicked.
		NetworkGames.SetupGame(NetworkManager.Game, mode);
		NetworkManager.Game.UpdateProperty("GameMode", mode);
		Play.Click("Enter World");
		EngineHost.Frames(5);
		return bob;
	}

	[Fact]
	public void TheMultiplayerPageConnectsWithTheAccountNameAndALostConnectionGoesBackToTheMenu()
	{
		// Goes through the menu rather than Lobby, so the name reaches the lobby by way of the
		// account page.
		Play.Boot();
		Application.LoadLevel("2_Menu");
		EngineHost.Wait(2f);
		EngineHost.SendMouse("MenuMultiplayer", "Up");
		EngineHost.Wait(2f);
		EngineHost.Type("Alice");
		EngineHost.Frame();
		Play.Click("iconConfirm");
		EngineHost.Frames(5);
		Assert.Equal("119_MultiplayerLobby", Application.loadedLevelName);
		Assert.Equal(PhotonNetwork.NetworkStatus.InLobby, NetworkManager.Status);
		Assert.Contains("\tAlice", Play.Drawn);

		// A lost connection sends the client back to the menu level and leaves it offline.
		PhotonNetwork.SimulateConnectionLost();
		EngineHost.Frames(3);
		Assert.Equal("2_Menu", Application.loadedLevelName);
		Assert.Equal(PhotonNetwork.NetworkStatus.Offline, NetworkManager.Status);
		Play.NoErrors();
	}

	[Fact]
	public void AFailedConnectionStaysOfflineAndF8ConnectsAgain()
	{
		// With the first address the lobby cannot connect and stays offline and disconnected.
		// After the address is changed, F8 connects again straight into the lobby.
		PhotonNetwork.serverAddress = "game.example.net:5055";
		Lobby();
		Assert.Equal(PhotonNetwork.NetworkStatus.Offline, NetworkManager.Status);
		Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
		PhotonNetwork.serverAddress = "localhost:5055";
		EngineHost.PressKey(KeyCode.F8);
		EngineHost.Frames(3);
		Assert.Equal(PhotonNetwork.NetworkStatus.InLobby, NetworkManager.Status);
		Play.NoErrors();
	}

	[Fact]
	public void TheLobbyListsRoomsRefreshesJoinsAndDisconnects()
	{
		Lobby();
		BobsRoom();
		// After the refresh the client is still in the lobby. The room is listed as its name
		// followed by its count, one player of eight.
		Play.Click("refresh list [subtile reconnect]");
		EngineHost.Wait(1.5f);
		Assert.Equal(PhotonNetwork.NetworkStatus.InLobby, NetworkManager.Status);
		Play.Click("\tArena of Bob (1/8)");
		EngineHost.Frames(3);
		Assert.Equal(PhotonNetwork.NetworkStatus.InRoom, NetworkManager.Status);
		// Joining makes Bob the host, and the player list draws him with the host mark.
		Assert.Equal("Bob", NetworkManager.Host.name);
		Assert.True(Play.Drawn.Contains("\t[HOST] Bob"), Play.Drawn);
		// Disconnecting from the room goes back to the menu level.
		Play.Click("Disconnect");
		EngineHost.Frames(5);
		Assert.Equal("2_Menu", Application.loadedLevelName);
		Play.NoErrors();
	}

	[Fact]
	public void ChangingRoomLeavesTheOwnRoomFirstAndThenJoinsTheOther()
	{
		Lobby();
		Play.Click("Create Game");
		EngineHost.Frames(3);
		BobsRoom();
		// While in its own room, the client changes to Bob's room and ends up in it, still on the
		// lobby level.
		NetworkManager.Get().ChangeRoom("Arena of Bob");
		EngineHost.Frames(5);
		Assert.Equal("Arena of Bob", NetworkManager.Game.name);
		Assert.Equal(PhotonNetwork.NetworkStatus.InRoom, NetworkManager.Status);
		Assert.Equal("119_MultiplayerLobby", Application.loadedLevelName);
		Play.NoErrors();
	}

	[Fact]
	public void TheRoomListsPlayersChatsAndTheHostSetsModeAndMapAndKicks()
	{
		PhotonPlayer bob = RoomWithBob();
		// The room's defaults are cooperation on the Fortress map with late joining on. The host
		// is drawn with the host mark and is on team 1.
		string drawn = Play.Drawn;
		Assert.Contains("Mode : Cooperation", drawn);
		Assert.Contains("Map : Fortress", drawn);
		Assert.Contains("Late : True", drawn);
		Assert.Contains("\t[HOST] Alice", drawn);
		Assert.Contains("\tBob", drawn);
		Assert.Equal(1, NetworkManager.Player.GetProperty("Team"));

		// The typed line is sent from here and Bob's line arrives as an AddMessage RPC. Both
		// appear in the chat, named by sender, together with the team-join notice.
		EngineHost.Type("hello");
		EngineHost.Frame();
		Play.Click("Send");
		PhotonNetwork.SimulateRPC(bob, NetworkManager.Get().photonView, "AddMessage", PhotonTargets.All, "hi Alice");
		EngineHost.Frames(2);
		Assert.Contains("Alice : hello", Gui.chat);
		Assert.Contains("Bob : hi Alice", Gui.chat);
		Assert.Contains("*** Alice has joined Team 1 ***", Gui.chat);

		// A '>' click moves the mode from Cooperation to Deathmatch, which sets 10 game points and
		// turns PVP on.
		Play.Click(">");
		Assert.Equal("Deathmatch", NetworkManager.Game.GetProperty("GameMode"));
		Assert.Equal(10, NetworkManager.Game.GetProperty("GamePoints"));
		Assert.Equal(true, NetworkManager.Game.GetProperty("PVPmode"));
		// The click with argument 2 moves the map from Fortress to Sewer.
		Play.Click(">", 2);
		Assert.Equal("Sewer", NetworkManager.Game.GetProperty("GameMap"));

		// Kicking Bob leaves a single player and announces his leaving in the chat.
		Play.Click("Kick", 2);
		EngineHost.Frames(2);
		Assert.Equal(1, NetworkManager.Game.playerCount);
		Assert.Contains("*** Bob has left the game. ***", Gui.chat);
		Play.NoErrors();
	}

	[Fact]
	public void EachDebugSendOfTheRoomReachesItsReceiversChat()
	{
		PhotonPlayer bob = RoomWithBob();
		foreach (string send in new[] { "SendToHost", "SendToOthers", "SendToBuffer" })
			Play.Click(send);
		// Alice hosts: her sends to the host and to the buffer reach her, Bob's to the others as well.
		PhotonRpc toOthers = PhotonNetwork.networkingPeer.sentRpcs.Single(rpc => rpc.target == PhotonTargets.Others && rpc.method == "HandleEvent");
		PhotonNetwork.SimulateRPC(bob, NetworkManager.Get().photonView, "HandleEvent", PhotonTargets.Others, toOthers.parameters);
		EngineHost.Frames(2);
		// The chat must hold one receiving line for each of the three targets.
		foreach (string target in new[] { "host", "buffer", "others" })
			Assert.Contains(Gui.chat, message => message.StartsWith("*** receiving event:SendTo") && message.EndsWith("which is targeted at :" + target + " ***"));
		Play.NoErrors();
	}

	[Fact]
	public void EnteringTheArenaSetsTheGameAndSpawnsThePlayerAtItsTeamsFlag()
	{
		Arena("Deathmatch");
		// Deathmatch on the room's Fortress map turns on PVP and multiplayer, marks the game as
		// running and stores its start time as a double.
		Assert.Equal("120_MultiplayerArena-Fortress", Application.loadedLevelName);
		Assert.True(GameManager.pvp);
		Assert.Equal("Deathmatch", GameManager.gamemode);
		Assert.True(GameManager.multiplayer);
		Assert.Equal(true, NetworkManager.Game.GetProperty("IsRunning"));
		Assert.IsType<double>(NetworkManager.Game.GetProperty("TimeStart"));
		GameObject player = GameObject.FindWithTag("Player");
		// The player spawns exactly on its team's flag. Team 2's flag is instantiated, and the
		// score starts at 0 of the mode's 10.
		Assert.Equal(GameObject.Find("Flag-Team1").transform.position, player.transform.position);
		Assert.NotNull(GameObject.Find("Flag-Team2(Clone)"));
		Assert.Contains("Team 1 : 0/10", Play.Drawn);
		Play.NoErrors();
	}

	[Fact]
	public void InTheArenaOnlyTheChatKeyTogglesTheChat()
	{
		Arena("Deathmatch");
		// H must leave the chat showing, since only toggleChatKey hides it.
		EngineHost.PressKey(KeyCode.H);
		EngineHost.Frames(2);
		Assert.Contains("Button 'Send'", Play.Drawn);
		EngineHost.PressKey(Gui.toggleChatKey);
		EngineHost.Frames(2);
		Assert.DoesNotContain("Button 'Send'", Play.Drawn);
		Play.NoErrors();
	}

	[Fact]
	public void AnAttackByRpcHurtsAndPushesAndADeathCountsForTheKillerThenThePlayerRespawns()
	{
		PhotonPlayer bob = Arena("Deathmatch");
		GameObject mine = GameObject.FindWithTag("Player");
		Player alice = mine.GetComponent<Player>();
		// Bob's body is tagged Remote, which marks it as another client's copy.
		GameObject bobs = PhotonNetwork.SimulateInstantiate(bob, (GameObject)Resources.Load("Dysan"), Vector3.zero, Quaternion.identity);
		EngineHost.Frames(2);
		Assert.Equal("Remote", bobs.tag);
		Vector3 before = mine.transform.position;
		// An attack aimed at this client's player and object, cast by Bob's body: 20 damage with
		// damage over time, and a push of 5 along z.
		Hashtable attack = new Hashtable { { "targetIndex", NetworkManager.Player.ID }, { "target", NetworkManager.Get().GameObjectToID(mine) }, { "caster", NetworkManager.Get().GameObjectToID(bobs) },
			{ "damage", 20f }, { "damageOverTime", new Vector3(5, 0.5f, 0.9f) }, { "pushback", new Vector3(0, 0, 5) }, { "pushup", 0 } };
		PhotonNetwork.SimulateRPC(bob, NetworkManager.Get().photonView, "NetworkAttack", PhotonTargets.All, attack);
		EngineHost.Wait(1.5f);
		// The health range allows for the ticks of damage over time that land within the wait.
		// Bob's body is recorded as the last attacker and the player has been moved.
		Assert.InRange(alice.statistics.health.x, 15f, 22f);
		Assert.Equal(bobs, alice.lastAttacker);
		Assert.NotEqual(before, mine.transform.position);

		// A second attack of 100 with no damage over time kills the player. Bob gets a kill, Alice
		// a death, team 2 a point, and the chat announces it.
		attack["damage"] = 100f;
		attack["damageOverTime"] = Vector3.zero;
		PhotonNetwork.SimulateRPC(bob, NetworkManager.Get().photonView, "NetworkAttack", PhotonTargets.All, attack);
		EngineHost.Wait(1f);
		Assert.Equal(1, bob.GetProperty("Kills"));
		Assert.Equal(1, NetworkManager.Player.GetProperty("Deaths"));
		Assert.Equal(1, NetworkManager.Game.GetProperty("Team2-Points"));
		Assert.Contains("*** Player Alice has fallen! Brutally murdered by Bob. Team #2 gets a point (+1). ***", Gui.chat);
		// Ten seconds later the dead object is destroyed and a new player stands at 45 health.
		EngineHost.Wait(10f);
		Assert.False(mine);
		Assert.Equal(45f, GameObject.FindWithTag("Player").GetComponent<Player>().statistics.health.x);
		Play.NoErrors();
	}

	[Fact]
	public void CapturedArtefactsScoreUpToTheGamesPointsTheEndReturnsEveryoneToTheLobbyAndTheNextGameStartsFromZero()
	{
		PhotonPlayer bob = Arena("Capture the Artefact");
		Assert.NotNull(GameObject.Find("Artefact-Team2(Clone)"));
		// A capture of team 1's artefact by team 2, sent to the master client as a game event.
		Hashtable captured = new Hashtable { { "event", "artefactcaptured" }, { "teamWin", 2 }, { "teamLose", 1 }, { "GameEvent", true } };
		// The mode's points are 3, as the next game's score line shows, so three captures for team
		// 2 end the game. The client returns to the lobby level still in the room, the game stops
		// running, and exactly one TerminateGame is sent.
		for (int i = 0; i < 3; i++)
			PhotonNetwork.SimulateRPC(bob, NetworkManager.Get().photonView, "HandleEvent", PhotonTargets.MasterClient, captured);
		EngineHost.Frames(3);
		Assert.Equal("119_MultiplayerLobby", Application.loadedLevelName);
		Assert.Equal(PhotonNetwork.NetworkStatus.InRoom, NetworkManager.Status);
		Assert.Equal(false, NetworkManager.Game.GetProperty("IsRunning"));
		Assert.Single(PhotonNetwork.networkingPeer.sentRpcs, rpc => rpc.method == "TerminateGame");
		Assert.Contains("*** Team #2 has won the game. Bow down before them or risk annihilation! ***", Gui.chat);

		// The next game in the room starts from 0 points and goes on after its first.
		Play.Click("Enter World");
		EngineHost.Frames(5);
		Assert.Contains("Team 2 : 0/3", Play.Drawn);
		PhotonNetwork.SimulateRPC(bob, NetworkManager.Get().photonView, "HandleEvent", PhotonTargets.MasterClient, captured);
		EngineHost.Frames(3);
		Assert.Equal("120_MultiplayerArena-Sewer", Application.loadedLevelName);
		Assert.Equal(1, NetworkManager.Game.GetProperty("Team2-Points"));
		Play.NoErrors();
	}

	[Fact]
	public void TheRemainingTimeCountsDownInWholeSeconds()
	{
		Arena("Deathmatch");
		// Each wait runs until the given time after TimeStart by the network clock. The remaining
		// time drops its fraction, which fits a 30-minute duration: 1800 minus 0.3 is 1799.7,
		// shown as 0:29:59, and 1800 minus 2.8 is 1797.2, shown as 0:29:57.
		double start = (double)NetworkManager.Game.GetProperty("TimeStart");
		foreach (var at in new[] { new { elapsed = 0.3, shown = "0:29:59" }, new { elapsed = 1.3, shown = "0:29:58" }, new { elapsed = 2.8, shown = "0:29:57" } })
		{
			EngineHost.Wait((float)(start + at.elapsed - PhotonNetwork.time));
			Assert.Contains("Remaining : " + at.shown, Play.Drawn);
		}
		Play.NoErrors();
	}

	[Fact]
	public void WhenTheDurationIsOverTheGameEndsOnce()
	{
		Arena("Deathmatch");
		// With a duration of 1 the game ends within the two-second wait. It returns to the lobby,
		// stops running and sends TerminateGame exactly once.
		NetworkManager.Game.UpdateProperty("Duration", 1);
		EngineHost.Wait(2f);
		Assert.Equal("119_MultiplayerLobby", Application.loadedLevelName);
		Assert.Equal(false, NetworkManager.Game.GetProperty("IsRunning"));
		Assert.Single(PhotonNetwork.networkingPeer.sentRpcs, rpc => rpc.method == "TerminateGame");
		Assert.Contains("*** game is finished,1 has elapsed. ***", Gui.chat);
		Play.NoErrors();
	}

	[Fact]
	public void KeysOneToThreeTargetTheOtherPlayerAndSendEachHitToItsOwner()
	{
		PhotonPlayer bob = Arena("Deathmatch");
		Creature.meleesCount = 0; // the weapons' list, shared by the scenes, is looked up again
		Player alice = GameObject.FindWithTag("Player").GetComponent<Player>();
		GameObject bobs = PhotonNetwork.SimulateInstantiate(bob, (GameObject)Resources.Load("Dysan"), Vector3.zero, Quaternion.identity);
		// Places Bob's body 6 units ahead of Alice, with its state in the order the sync component
		// writes it.
		PhotonNetwork.SimulateSerialize(bobs.GetComponent<PhotonView>(), "idle1", alice.transform.position + Vector3.forward * 6, Quaternion.identity, new Vector2(45, 45), new Vector2(75, 75), true, -1);
		EngineHost.Wait(1f);
		// The nearby remote body becomes Alice's target.
		Assert.Equal(bobs, alice.targetObject);
		// Each of the three attack keys gets two seconds to play out.
		foreach (KeyCode key in new[] { OptionManager.Get().keyAttackLight, OptionManager.Get().keyAttackStrong, OptionManager.Get().keyAttack1 })
		{
			EngineHost.PressKey(key);
			EngineHost.Wait(2f);
		}
		// A ParentObject RPC is among those sent.
		Assert.Contains(PhotonNetwork.networkingPeer.sentRpcs, rpc => rpc.method == "ParentObject");
		Hashtable[] hits = PhotonNetwork.networkingPeer.sentRpcs.Where(rpc => rpc.method == "NetworkAttack").Select(rpc => (Hashtable)rpc.parameters[0]).ToArray();
		Assert.Equal(3, hits.Length);
		// Each of the three hits is addressed by Bob's player ID to Bob's body as the target, with
		// Alice's object as the caster.
		Assert.All(hits, hit => Assert.Equal(new object[] { bob.ID, NetworkManager.Get().GameObjectToID(bobs), NetworkManager.Get().GameObjectToID(alice.gameObject) }, new[] { hit["targetIndex"], hit["target"], hit["caster"] }));
		Play.NoErrors();
	}

	[Fact]
	public void AOneHitBlowOnlineStrikesOneOfTwoPlayersAndEachFireballDealsTheSameDamage()
	{
		PhotonPlayer bob = Arena("Deathmatch");
		PhotonPlayer carol = PhotonNetwork.SimulateJoin("Carol", NetworkGames.PlayerDefaultProperties());
		Creature.meleesCount = 0; // the weapons' list, shared by the scenes, is looked up again
		Player alice = GameObject.FindWithTag("Player").GetComponent<Player>();
		// Carol's body stands half a unit to the right of Bob's, so both are within reach of the
		// light attack.
		alice.statistics.damageIncrease = 25f; // the player's growth: Might
		foreach (PhotonPlayer other in new[] { bob, carol })
		{
			GameObject body = PhotonNetwork.SimulateInstantiate(other, (GameObject)Resources.Load("Dysan"), Vector3.zero, Quaternion.identity);
			PhotonNetwork.SimulateSerialize(body.GetComponent<PhotonView>(), "idle1", alice.transform.position + Vector3.forward * 6 + Vector3.right * (other == bob ? 0f : 0.5f), Quaternion.identity, new Vector2(45, 45), new Vector2(75, 75), true, -1);
		}
		EngineHost.Wait(1f);
		EngineHost.PressKey(OptionManager.Get().keyAttackLight);
		EngineHost.Wait(2f);
		// The light attack sends a single NetworkAttack although two bodies stand in front.
		Assert.Single(PhotonNetwork.networkingPeer.sentRpcs, rpc => rpc.method == "NetworkAttack");
		for (int i = 0; i < 2; i++)
		{
			EngineHost.PressKey(OptionManager.Get().keyAttack1);
			EngineHost.Wait(2.5f);
		}
		// Skip(1) drops the light attack's RPC, leaving the two fireballs, each of which must deal
		// 15.
		float[] damages = PhotonNetwork.networkingPeer.sentRpcs.Where(rpc => rpc.method == "NetworkAttack").Skip(1).Select(rpc => (float)((Hashtable)rpc.parameters[0])["damage"]).ToArray();
		Assert.Equal(new[] { 15f, 15f }, damages);
		Play.NoErrors();
	}

	[Fact]
	public void TheCooperationCreatureKilledByKeyScoresForTheKillersTeam()
	{
		Arena("Cooperation");
		// Waits up to a thousand frames for the creature to appear.
		for (int i = 0; i < 1000 && !Object.FindObjectOfType<NPC>(); i++)
			EngineHost.Frame(); // the creature comes within 20 s
		EngineHost.Frames(2);
		NPC wolf = Object.FindObjectOfType<NPC>();
		Player alice = GameObject.FindWithTag("Player").GetComponent<Player>();
		// Places Alice 6 units back along z from the wolf and leaves the wolf at 5 health, so the
		// key's attack kills it.
		alice.transform.position = wolf.transform.position - Vector3.forward * 6f;
		wolf.statistics.health.x = 5f;
		EngineHost.Frames(5);
		EngineHost.PressKey(OptionManager.Get().keyAttack1);
		EngineHost.Wait(4f);
		Assert.True(wolf.statistics.dead);
		// The kill scores a team 1 point and one creature kill for Alice, announced with her name
		// in the chat.
		Assert.Equal(1, NetworkManager.Game.GetProperty("Team1-Points"));
		Assert.Equal(1, NetworkManager.Player.GetProperty("KillsNPC"));
		Assert.Contains("*** Creature: Wolf is kahpüt! Alice saved the day! HELL! Let's give them a point for the effort. ***", Gui.chat);
		Play.NoErrors();
	}

	[Fact]
	public void DeathsWithoutAKillerAreAnnouncedAndScoreNoPoint()
	{
		Arena("Cooperation");
		for (int i = 0; i < 1000 && !Object.FindObjectOfType<NPC>(); i++)
			EngineHost.Frame(); // the creature comes within 20 s
		NPC wolf = Object.FindObjectOfType<NPC>();
		Player alice = GameObject.FindWithTag("Player").GetComponent<Player>();
		// Both deaths are started directly, with no attacker. The chat names the killer as
		// _unknown_ and team 1 scores nothing.
		wolf.StartCoroutine(wolf.Die());
		alice.StartCoroutine(alice.Die());
		EngineHost.Wait(4f);
		Assert.Contains("*** Creature: Wolf is kahpüt! _unknown_ saved the day! ***", Gui.chat);
		Assert.Contains("*** Player Alice has fallen! Brutally murdered by _unknown_. ***", Gui.chat);
		Assert.Equal(0, NetworkManager.Game.GetProperty("Team1-Points"));
		Play.NoErrors();
	}

	[Fact]
	public void APlayerCarriesTheOtherTeamsArtefactToItsFlagAndDropsItWhenKilled()
	{
		Arena("Capture the Artefact");
		Player alice = GameObject.FindWithTag("Player").GetComponent<Player>();
		Transform artefact = GameObject.Find("Artefact-Team2(Clone)").transform;
		Vector3 home = artefact.position;
		// Standing on her own team's artefact leaves Alice without one. On team 2's artefact she
		// holds it.
		alice.transform.position = GameObject.Find("Artefact-Team1(Clone)").transform.position;
		Assert.Equal(false, NetworkManager.Player.GetProperty("HoldArtefact"));
		alice.transform.position = home;
		Assert.Equal(true, NetworkManager.Player.GetProperty("HoldArtefact"));
		// Reaching her own flag scores a point and a capture for team 1 and sends the artefact
		// back to where it started.
		alice.transform.position = GameObject.Find("Flag-Team1(Clone)").transform.position;
		EngineHost.Frames(2);
		Assert.Equal(1, NetworkManager.Game.GetProperty("Team1-Points"));
		Assert.Equal(1, NetworkManager.Player.GetProperty("ArtifactCaptured"));
		Assert.Equal(home, artefact.position);
		Assert.Contains("*** Oh noes! Team #2's artefact has been stolen! Blame Team #1 for that heineous crime... ***", Gui.chat);

		// Moves away and back onto the artefact to take it again. Dying then drops it, so it is
		// unparented and she no longer holds it.
		alice.transform.position = home + new Vector3(0, 0, 10);
		alice.transform.position = home;
		alice.StartCoroutine(alice.Die());
		EngineHost.Wait(1f);
		Assert.Equal(false, NetworkManager.Player.GetProperty("HoldArtefact"));
		Assert.Null(artefact.parent);
		Play.NoErrors();
	}

	[Fact]
	public void TheHostClosesTheGameForEveryone()
	{
		Arena("Free-For-All");
		// Free-For-All still leaves the host on team 1. Close Game returns it to the lobby level
		// and sends TerminateGame.
		Assert.Equal(1, NetworkManager.Player.GetProperty("Team"));
		Play.Click("Close Game");
		EngineHost.Frames(3);
		Assert.Equal("119_MultiplayerLobby", Application.loadedLevelName);
		Assert.Contains(PhotonNetwork.networkingPeer.sentRpcs, rpc => rpc.method == "TerminateGame");
		Play.NoErrors();
	}

	// Joins Bob's room from the lobby and enters the arena that Bob starts.
	static PhotonPlayer EnterBobsArena()
	{
		// Joins through the list entry and takes the host, Bob, as the sender of the LoadScene RPC
		// that moves this client into the Fortress arena.
		Play.Click("\tArena of Bob (1/8)");
		EngineHost.Frames(3);
		PhotonPlayer bob = NetworkManager.Host;
		PhotonNetwork.SimulateRPC(bob, NetworkManager.Get().photonView, "LoadScene", PhotonTargets.All, "120_MultiplayerArena-Fortress");
		EngineHost.Frames(5);
		Assert.Equal("120_MultiplayerArena-Fortress", Application.loadedLevelName);
		return bob;
	}

	[Fact]
	public void APlayerQuitsTheGameAndTheHostLeavingPassesTheMasterRole()
	{
		Lobby();
		BobsRoom();
		EnterBobsArena();
		// As a guest this client is not the host. Quit Game leaves the room, putting it back in
		// the lobby with no game.
		Assert.False(GameManager.host);
		Play.Click("Quit Game");
		EngineHost.Frames(3);
		Assert.Equal("119_MultiplayerLobby", Application.loadedLevelName);
		Assert.Equal(PhotonNetwork.NetworkStatus.InLobby, NetworkManager.Status);
		Assert.Null(NetworkManager.Game);

		PhotonPlayer bob = EnterBobsArena();
		// When Bob leaves, the master role passes to this client, which is then shown Close Game.
		PhotonNetwork.SimulateLeave(bob);
		EngineHost.Frames(2);
		Assert.True(GameManager.host);
		Assert.Equal(NetworkManager.Player, NetworkManager.Host);
		Assert.Contains("Close Game", Play.Drawn);
		Play.NoErrors();
	}

	[Fact]
	public void TheTransformationKeysTakeOnlyAnUnlockedCreatureOnlineAndGoBack()
	{
		Arena("Cooperation");
		GameObject dysan = GameObject.FindWithTag("Player");
		// With the third form still locked its key does nothing, and the same player object
		// remains.
		EngineHost.PressKey(OptionManager.Get().keyTransform3);
		EngineHost.Wait(1f);
		Assert.Equal(dysan, GameObject.FindWithTag("Player"));
		PlayerManager.Get().transformations[2].available = true; // the player's progress: the third form unlocked
		EngineHost.PressKey(OptionManager.Get().keyTransform3);
		EngineHost.Wait(1f);
		// Once the form is unlocked, the old object is destroyed and a Qwon player at index 2
		// replaces it. keyTransform0 brings back Dysan at index 0.
		Assert.False(dysan);
		Assert.StartsWith("Qwon", GameObject.FindWithTag("Player").name);
		Assert.Equal(2, PlayerManager.Get().transformationIndex);
		EngineHost.PressKey(OptionManager.Get().keyTransform0);
		EngineHost.Wait(1f);
		Assert.StartsWith("Dysan", GameObject.FindWithTag("Player").name);
		Assert.Equal(0, PlayerManager.Get().transformationIndex);
		Play.NoErrors();
	}

	[Fact]
	public void AForcedTransformationWaitsOnlineForRoomThenTakesPlaceAndFreesTheKeys()
	{
		Arena("Cooperation");
		GameObject dysan = GameObject.FindWithTag("Player");
		GameObject rock = new GameObject("Overhang"); // just above the head: no room for the new body
		rock.transform.position = dysan.transform.position + Vector3.up * 3.55f;
		rock.AddComponent(typeof(BoxCollider));
		DysanTransformer cure = (DysanTransformer)new GameObject("Cure").AddComponent(typeof(DysanTransformer));
		cure.forceTransformation = true;
		// The forced change must wait while the overhang blocks it. It takes place once the rock
		// has moved 50 units aside.
		cure.MakeHealthy();
		EngineHost.Wait(1f);
		Assert.Equal(dysan, GameObject.FindWithTag("Player"));
		rock.transform.position += Vector3.right * 50f;
		EngineHost.Wait(1.5f);
		Assert.False(dysan);
		// After the forced change, the transformation keys work again.
		PlayerManager.Get().transformations[2].available = true; // the player's progress: the third form unlocked
		EngineHost.PressKey(OptionManager.Get().keyTransform3);
		EngineHost.Wait(1f);
		Assert.StartsWith("Qwon", GameObject.FindWithTag("Player").name);
		Play.NoErrors();
	}

	[Fact]
	public void TheSyncComponentsWriteTheirStateAndMoveTheRemoteCopyBetweenStates()
	{
		PhotonPlayer bob = Arena("Cooperation");
		NetworkPlayerSync mine = GameObject.FindWithTag("Player").GetComponent<NetworkPlayerSync>();
		PhotonStream written = new PhotonStream(true, null);
		mine.OnPhotonSerializeView(written, null);
		// The written state is the animation, position, rotation, two Vector2 values, a flag and
		// an integer, in that order.
		Assert.Equal(new object[] { "idle1", mine.transform.position, mine.transform.rotation, new Vector2(45, 45), new Vector2(75, 75), true, -1 }, written.ToArray());

		GameObject copy = PhotonNetwork.SimulateInstantiate(bob, (GameObject)Resources.Load("Dysan"), Vector3.zero, Quaternion.identity);
		EngineHost.Frames(3);
		PhotonView view = copy.GetComponent<PhotonView>();
		// Eleven states a tenth of a second apart move along x from 0 to 10. Once they settle, the
		// copy stands between 8 and 10.5 and takes its health from the first Vector2's x, 80.
		for (int i = 0; i <= 10; i++)
		{
			PhotonNetwork.SimulateSerialize(view, "run", new Vector3(i, 0, 0), Quaternion.identity, new Vector2(80, 100), new Vector2(50, 100), true, -1);
			EngineHost.Wait(0.1f);
		}
		EngineHost.Wait(1f);
		Assert.InRange(copy.transform.position.x, 8f, 10.5f);
		Assert.Equal(80f, copy.GetComponent<CreatureStats>().health.x);
		Play.NoErrors();
	}

	[Fact]
	public void TheRemoteCopyReplaysItsStatesATenthOfASecondBehindAlsoOnceTheBufferWraps()
	{
		PhotonPlayer bob = Arena("Cooperation");
		GameObject copy = PhotonNetwork.SimulateInstantiate(bob, (GameObject)Resources.Load("Dysan"), Vector3.zero, Quaternion.identity);
		EngineHost.Frames(3);
		// Twenty-five states a tenth of a second apart carry the health values 50 through 74.
		for (int i = 0; i < 25; i++)
		{
			EngineHost.Wait(0.1f);
			PhotonNetwork.SimulateSerialize(copy.GetComponent<PhotonView>(), "run", Vector3.zero, Quaternion.identity, new Vector2(50 + i, 100), new Vector2(50, 100), true, -1);
		}
		// Half a step after the last state, replaying 0.1 s behind puts the render time halfway
		// between the states for 73 and 74, which gives about 73.5.
		EngineHost.Wait(0.05f);
		// The render time lies between the last two states, so the health is between theirs.
		Assert.InRange(copy.GetComponent<CreatureStats>().health.x, 73.1f, 73.9f);
		Play.NoErrors();
	}
}
