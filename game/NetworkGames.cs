/*
 * Runs the rules of the multiplayer game modes on top of a Photon room. Static helpers seed the
 * room's and the player's custom properties, set per-mode values, and on start reset the scores
 * and spawn that mode's flags, bombs, artefacts or creatures through the scene's single instance.
 * Networked game events arrive as hashtables keyed by "event" and are turned into player stats,
 * chat messages and team points. IncreaseTeamPoint ends the match for every client once a team
 * reaches the room's GamePoints.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkGames : Photon.MonoBehaviour {
    /// <summary>
    /// The switch statements in SetupGame and StartGame compare against these exact strings, so a
    /// renamed entry here must be renamed in both switches or that mode gets no settings and spawns
    /// nothing.
    /// </summary>
    public static string[] GameModes = {"Cooperation",
                                        "Deathmatch",
                                        "Free-For-All",
                                        "King of the Hill",
                                        "Domination",
                                        "Capture the Artefact",
                                        "Sabotage",
                                        "Gaia"};

  	public static string[] GameMaps = {"Sewer", "Fortress"};

    /// <summary>
    /// Indexed as team-1, so slot 0 belongs to team 1; each prefab's name must also match a scene
    /// object that marks where it spawns.
    /// </summary>
    public GameObject[] flags = new GameObject[4];
    /// <summary>
    /// Prefab placed at the scene objects tagged "NeutralFlag" by SpawnNeutralFlag.
    /// </summary>
    public GameObject   flagNeutral;
    public GameObject[] bombs = new GameObject[4];
    public GameObject[] artefacts = new GameObject[4];
    /// <summary>
    /// Handed to the "$GameSystem" object in Awake rather than used here.
    /// </summary>
    public GameObject[] transformations = new GameObject[3];
    /// <summary>
    /// Only element 0 is ever spawned, by SpawnCreature.
    /// </summary>
    public GameObject[] enemies;

    /// <summary>
    /// Set by the first Awake or found lazily by Get; static helpers reach instance spawn methods
    /// through it.
    /// </summary>
    private static NetworkGames singleton;


    /// <summary>
    /// Falls back to a scene search when Awake has not yet run, and returns null if no instance
    /// exists in the scene.
    /// </summary>
    public static NetworkGames Get() {
        if (singleton == null) {
            singleton = (NetworkGames) FindObjectOfType(typeof(NetworkGames));
        }
        return singleton;
    }

    /// <summary>
    /// A second instance keeps the first one as the singleton but still forwards its own
    /// transformations array; "$GameSystem" must exist in the scene or the Find returns null and
    /// the SendMessage call fails.
    /// </summary>
    void Awake()
    {
        if (singleton == null) {
            singleton = this;
        }

        //Deliver netobject array to main scene
        GameObject.Find("$GameSystem").SendMessage("SetMultiplayerTransformations", transformations);
    }

    /// <summary>
    /// Writes the baseline room properties that OnCreatedRoom applies before any caller-supplied
    /// buffer, so a caller only has to supply the keys it wants to change.
    /// </summary>
    public static void SetupDefaultGameProperties(Room game)
    {
    	Hashtable defaultTable = new Hashtable();

    	defaultTable["GameMode"] 	= "Cooperation";
    	defaultTable["GameMap"] 	= "Fortress";
    	defaultTable["GamePoints"] 	= 25;

    	defaultTable["Team1-Points"] = 0;
    	defaultTable["Team2-Points"] = 0;
    	defaultTable["Team3-Points"] = 0;
    	defaultTable["Team4-Points"] = 0;

    	defaultTable["IsRunning"] = false;
    	defaultTable["PVPmode"] = false;
    	defaultTable["LateEntry"] = true;
    	defaultTable["Duration"] = 1800; // default time for any multiplayer game (30min)
    	defaultTable["TimeStart"] = 0.0;

    	// Stored through CacheProperties; the room owner publishes them later with SetProperties,
    	// as OnCreatedRoom does.
    	game.CacheProperties(defaultTable);
    }

    /// <summary>
    /// Fresh per-player stats used when joining a room and when TerminateGame clears the player, so
    /// every match starts from zero.
    /// </summary>
    public static Hashtable PlayerDefaultProperties(){

        return new Hashtable() {
            {"Team",             (2 - PhotonNetwork.player.ID % 2) }, //Team1=> ID:odd Team2=> ID:even
            {"Kills",            0 },
            {"KillsNPC",         0 },
            {"Deaths",           0 },
            {"FlagCaptured",     0 },
            {"ArtifactCaptured", 0 },
            {"BombPushed",       0 },
            {"Creatures",        new int[1] },
            {"PushBomb",         0 },
            {"HoldArtefact",     false }
        };

    }

    /// <summary>
    /// Reads the mode from _mode, or from the room's "GameMode" property when _mode is empty, and
    /// returns only the keys that mode sets.
    /// </summary>
    public static Hashtable SetupGame(Room room, string _mode = "") {
        Hashtable properties = room.GetProperties();
        string gamemode = _mode != string.Empty ? _mode : (string) properties["GameMode"];
        // After clearing, the table holds only GameMap, GamePoints, PVPmode and LateEntry; an
        // unknown mode leaves it empty, so the update below changes nothing.
        properties.Clear();

        switch (gamemode) {
             case "Cooperation":
                properties["GameMap"]   = "Sewer";
                properties["GamePoints"]   = 25;
                properties["PVPmode"]   = false;
                properties["LateEntry"] = true;
             break;

             case "Deathmatch":
                properties["GameMap"] = "Fortress";
                properties["GamePoints"] = 10;
                properties["PVPmode"] = true;
                properties["LateEntry"] = true;
             break;

             case "Free-For-All":
                properties["GameMap"] = "Sewer";
                properties["GamePoints"] = 15;
                properties["PVPmode"] = true;
                properties["LateEntry"] = false;
             break;

             case "King of the Hill":
                properties["GameMap"]   = "Fortress";
                properties["GamePoints"]   = 100;
                properties["PVPmode"]   = true;
                properties["LateEntry"] = true;
             break;

             case "Domination":
                properties["GameMap"] = "Fortress";
                properties["GamePoints"] = 1000;
                properties["PVPmode"] = true;
                properties["LateEntry"] = true;
             break;

             case "Capture the Artefact":
                properties["GameMap"] = "Sewer";
                properties["GamePoints"] = 3;
                properties["PVPmode"] = true;
                properties["LateEntry"] = true;
             break;

             case "Sabotage":
                properties["GameMap"] = "Sewer";
                properties["GamePoints"] = 1;
                properties["PVPmode"] = true;
                properties["LateEntry"] = true;
             break;

             case "Gaia":
                properties["GameMap"] = "Fortress";
                properties["GamePoints"] = 3;
                properties["PVPmode"] = false;
                properties["LateEntry"] = false;
             break;
        }
        // Applied to the current room through NetworkManager.Game rather than the room argument,
        // and returned so the caller can show the values.
        NetworkManager.Game.UpdateProperties(properties);

        return properties;
    }

    /// <summary>
    /// Called only by the host from NetworkManager.OnGameStart; spawned objects are network
    /// instantiated, so one call serves all clients.
    /// </summary>
    public static void StartGame(Room room)
    {
        Hashtable properties      = room.GetProperties();
        properties["TimeStart"]   = PhotonNetwork.time;
        properties["IsRunning"]   = true;
        // Teams 1 to 4 are reset even when a mode uses only two, so IncreaseTeamPoint always finds
        // an int for any of those keys.
        for (int team = 1; team <= 4; team++)
            properties["Team" + team + "-Points"] = 0;

        string gamemode = (string) properties["GameMode"];
        switch (gamemode)
        {
            case "Cooperation":
                Debug.LogWarning("[WIP] GameMode:" + gamemode + ", barely implemented yet...");
                Get().SpawnEnemies(1);
            break;
            case "Deathmatch":
                Debug.LogWarning("[WIP] GameMode:" + gamemode + ", barely implemented yet...");
                Get().SpawnFlag(1, false);
                Get().SpawnFlag(2, false);
            break;
            case "Free-For-All":
                Debug.LogWarning("[WIP] GameMode:" + gamemode + ", barely implemented yet...");
                // One flag per player, capped by the flags array: with 3 players and 4 flags,
                // flags 1, 2 and 3 are spawned.
                for (int i = 1; i <= Mathf.Min(PhotonNetwork.playerList.Count, Get().flags.Length); i++) {
                    Get().SpawnFlag(i, false);
                }
                Get().SpawnNeutralFlag(5);
            break;
            case "King of the Hill":
                Debug.LogWarning("[WIP] GameMode:" + gamemode + ", barely implemented yet...");
                Get().SpawnFlag(1, false);
                Get().SpawnFlag(2, false);
                Get().SpawnNeutralFlag(1);
            break;
            case "Domination":
                Debug.LogWarning("[WIP] GameMode:" + gamemode + ", barely implemented yet...");
                Get().SpawnFlag(1, false);
                Get().SpawnFlag(2, false);
                Get().SpawnNeutralFlag(3);
                Get().SpawnEnemies(5);
            break;
            case "Sabotage":
                Debug.LogWarning("[WIP] GameMode:" + gamemode + ", barely implemented yet...");
                Get().SpawnFlag(1, false);
                Get().SpawnFlag(2, false);
                Get().SpawnBomb(1);
                Get().SpawnBomb(2);
            break;
            case "Capture the Artefact":
                Debug.LogWarning("[WIP] GameMode:" + gamemode + ", barely implemented yet...");
                Get().SpawnFlag(1, false);
                Get().SpawnFlag(2, false);
                Get().SpawnArtefact(1);
                Get().SpawnArtefact(2);
            break;
            case "Gaia":
                Debug.LogWarning("not implemented yet...");
                for (int i = 1; i <= Mathf.Min(PhotonNetwork.playerList.Count, Get().flags.Length); i++) {
                   Get().SpawnFlag(i, false);
                }
            break;
        }
        // Pushed after the spawns so TimeStart, IsRunning and the zeroed scores reach the other
        // clients in one update.
        room.UpdateProperties(properties);
        NetworkActions.Get().PostSystemMessageToAll("game started! currently " + PhotonNetwork.time);
    }

    /// <summary>
    /// Waits a whole-number delay of 1 to 19 seconds so several creatures started together do not
    /// all appear at once.
    /// </summary>
    public IEnumerator SpawnCreature(){
        yield return new WaitForSeconds(Random.Range(1,20));
        // The int overload of Random.Range excludes the upper bound, so the name is
        // "%Spawnpoint-1" through "%Spawnpoint-4".
        GameObject spawnpoint = GameObject.Find("%Spawnpoint-" + Mathf.Floor(Random.Range(1,5)));
        NetworkActions.Get().InstantiateObject(Get().enemies[0], spawnpoint.transform.position, Quaternion.identity, 0);
    }

    /// <summary>
    /// team is 1-based; spawnable flags start uncapturable when setCapture is false, and the
    /// message is ignored by prefabs without a SetCapture receiver.
    /// </summary>
    public void SpawnFlag(int team, bool setCapture = true) {
        GameObject flag = flags[team-1];
        // The spawn point is the scene object sharing the prefab's name, so that marker object
        // must be present in the loaded map.
        Vector3 spawnpos = GameObject.Find(flag.name).transform.position;
        Quaternion spawnrot = GameObject.Find(flag.name).transform.rotation;
        GameObject instance = NetworkActions.Get().InstantiateObject(flag, spawnpos, spawnrot, 0);
        instance.SendMessage("SetCapture", setCapture, SendMessageOptions.DontRequireReceiver);
    }
    /// <summary>
    /// Each creature runs its own coroutine on the singleton, so the random delays and spawn points
    /// are drawn independently.
    /// </summary>
    public void SpawnEnemies(int quantity) {
      for (int i=0; i<quantity; i++) {
        Get().StartCoroutine(Get().SpawnCreature());
      }
    }

    /// Spawn a network flag prefab at a neutral gameobject
    public void SpawnNeutralFlag(int quantity)
    {
        // The taken array stops two neutral flags from sharing a spot.
        GameObject[] objectsPos = GameObject.FindGameObjectsWithTag("NeutralFlag");
        bool[] taken = new bool[objectsPos.Length];
        int random = 0;

        // Redraws until it hits an unused spot, so quantity must not exceed the number of
        // "NeutralFlag" objects; with 3 spots and quantity 3 every spot is used once.
        for (int i=0; i < quantity; i++) {
            do {
                random = Random.Range(0, objectsPos.Length);
            }
            while (taken[random]);

            taken[random] = true;
            GameObject waypoint = objectsPos[random];
            Vector3    spawnpos = waypoint.transform.position;
            Quaternion spawnrot = waypoint.transform.rotation;

            GameObject instance = NetworkActions.Get().InstantiateObject(flagNeutral, spawnpos, spawnrot, 0);
            instance.SendMessage("SetCapture", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Same name-matched placement as SpawnFlag, without the SetCapture message.
    /// </summary>
    public void SpawnBomb(int team) {
        GameObject bomb = bombs[team-1];
        Vector3 spawnpos = GameObject.Find(bomb.name).transform.position;
        Quaternion spawnrot = GameObject.Find(bomb.name).transform.rotation;
        NetworkActions.Get().InstantiateObject(bomb, spawnpos, spawnrot, 0);
    }

    public void SpawnArtefact(int team) {
        GameObject artefact = artefacts[team-1];
        Vector3 spawnpos = GameObject.Find(artefact.name).transform.position;
        Quaternion spawnrot = GameObject.Find(artefact.name).transform.rotation;
        NetworkActions.Get().InstantiateObject(artefact, spawnpos, spawnrot, 0);
    }

    /* Game events */
    public static void HandleGameEvent(Hashtable gameEvent)
    {
        string eventType = (string) gameEvent["event"];
        // Event types not listed here are ignored.
        switch(eventType)
        {
            case "playerdeath":
                OnPlayerDeath(gameEvent);
                break;
            case "creaturedied":
                OnCreatureDied(gameEvent);
                break;
            case "playerenterworld":
                OnPlayerEnterWorld(gameEvent);
                break;
            case "artefactcaptured":
                OnArtefactCaptured(gameEvent);
                break;
        }
    }

    /// <summary>
    /// Receives "playerenterworld" events and currently does nothing with them.
    /// </summary>
    public static void OnPlayerEnterWorld(Hashtable properties) {

    }

    /// <summary>
    /// killerID may resolve to null, for example via the -999 value that IDToGameObject maps to
    /// null; the victim is assumed to resolve and to carry CreatureStats.
    /// </summary>
    static void OnPlayerDeath(Hashtable properties){
        int     victimID         = (int) properties["victimID"];
        int     killerID         = (int) properties["killerID"];

        GameObject victim  = NetworkManager.Get().IDToGameObject( victimID );
        GameObject killer  = NetworkManager.Get().IDToGameObject( killerID );

        string killerName = (killer == null) ? "_unknown_" : killer.GetComponent<CreatureStats>().player.name;
        string victimName = victim.GetComponent<CreatureStats>().player.name;
        if (killer == null) {
            NetworkActions.Get().PostSystemMessageToAll("Player " + victimName + " has fallen! Brutally murdered by " + killerName + ".");
            return; // a fall without an attacker scores no kill
        }

        // Reads then writes the killer's Kills property, adding one before the team is credited.
        int currentPlayerKill = (int) killer.GetComponent<CreatureStats>().player.GetProperty("Kills");
        killer.GetComponent<CreatureStats>().player.UpdateProperty("Kills", currentPlayerKill+1);
        int killerTeam = (int) killer.GetComponent<CreatureStats>().player.GetProperty("Team");
        NetworkActions.Get().PostSystemMessageToAll("Player " + victimName + " has fallen! Brutally murdered by " + killerName + ". Team #" + killerTeam + " gets a point (+1).");
        IncreaseTeamPoint(killerTeam, 1);
    }

    /// <summary>
    /// The victim is only a name string here, since a creature is not tracked by network ID in this
    /// event.
    /// </summary>
    static void OnCreatureDied(Hashtable properties){
        int     killerID  = (int) properties["killerID"];
        GameObject killer = NetworkManager.Get().IDToGameObject( killerID );
        string killerName = (killer == null) ? "_unknown_" : killer.GetComponent<CreatureStats>().player.name;
        string victimName = (string) properties["victim"];
        if (killer == null) {
            NetworkActions.Get().PostSystemMessageToAll("Creature: " + victimName + " is kahpüt! " + killerName + " saved the day!");
            return; // a death without a killer scores no point
        }

        int     killerTeam = (int) killer.GetComponent<CreatureStats>().player.GetProperty("Team");
        int currentPlayerKill = (int) killer.GetComponent<CreatureStats>().player.GetProperty("KillsNPC");
        killer.GetComponent<CreatureStats>().player.UpdateProperty("KillsNPC", currentPlayerKill+1);
        NetworkActions.Get().PostSystemMessageToAll("Creature: " + victimName + " is kahpüt! " + killerName + " saved the day! HELL! Let's give them a point for the effort.");
        IncreaseTeamPoint(killerTeam, 1);
    }

    /// <summary>
    /// Credits one point to teamWin; teamLose is used only in the message.
    /// </summary>
    static void OnArtefactCaptured(Hashtable properties){
        int teamWin  = (int) properties["teamWin"];
        int teamLose = (int) properties["teamLose"];

        NetworkActions.Get().PostSystemMessageToAll("Oh noes! Team #" + teamLose + "'s artefact has been stolen! Blame Team #" + teamWin + " for that heineous crime...");
        IncreaseTeamPoint(teamWin, 1);
    }

    /// <summary>
    /// Example: in Capture the Artefact GamePoints is 3, so a team at 2 that scores 1 reaches 3 and
    /// the game is terminated on all clients.
    /// </summary>
    public static void IncreaseTeamPoint(int team, int points) {
        int currentPoints = (int) NetworkManager.Game.GetProperty("Team"+team+"-Points");
        NetworkManager.Game.UpdateProperty("Team"+team+"-Points", currentPoints + points);

        // The comparison is >=, so overshooting the target in one call still ends the game.
        if ((currentPoints + points) >= NetworkManager.Game.GetProperty<int>("GamePoints"))
        {
            NetworkManager.PostRPC("TerminateGame", PhotonTargets.All, "Team #" + team + " has won the game. Bow down before them or risk annihilation!");
        }
    }

}
