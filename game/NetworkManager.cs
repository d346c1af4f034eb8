/*
 * Keeps one persistent connection manager that connects to Photon on startup, tracks a coarse
 * network status, and wraps room creation, joining, switching and leaving. Photon callbacks drive
 * the flow: connecting sets the status to lobby, creating a room applies default and buffered
 * properties, joining applies per-player defaults, and leaving returns to the lobby scene. While
 * in a room the host watches the clock and ends the match by RPC, and TerminateGame resets room
 * and player state on each client. Other classes reach it through the static Get, the property
 * shortcuts and PostRPC.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkManager : Photon.MonoBehaviour {

    /// <summary>
    /// Set in Initialize; Awake uses it to destroy every later copy.
    /// </summary>
    private static NetworkManager singleton;
    private GameObject localPlayer;
    /// <summary>
    /// Seconds between ReportStatus log lines.
    /// </summary>
    private static float reportRate = 3;
    private static string _name = string.Empty;
    public  bool  reconnect;
    public  float reconnectDelay = 1;

    /// <summary>
    /// Properties passed to CreateRoom and held until OnCreatedRoom, since the room does not exist
    /// when CreateRoom returns.
    /// </summary>
    private Hashtable roomPropertiesBuffer;
    /// <summary>
    /// Room name waiting to be joined after leaving the current room; null when no switch is
    /// pending.
    /// </summary>
    private string changeRoomName;

    /// <summary>
    /// Keeps the local copy and Photon's player name in step.
    /// </summary>
    public static string PlayerName {
        get { return _name;  }
        set { PhotonNetwork.playerName = _name = value; }
    }

    // MetaData
    public static PhotonPlayer Host   { get { return PhotonNetwork.masterClient; } }
    public static PhotonPlayer Player { get { return PhotonNetwork.player; } }
    public static Room         Game   { get { return PhotonNetwork.room; } }

    public static string PhotonStatus {
        get { return PhotonNetwork.connectionState.ToString(); }
    }
    public static PhotonNetwork.NetworkStatus Status {
        get { return PhotonNetwork.status; }
        set { PhotonNetwork.status = value; }
    }

    // PING
    public static int Ping {
        get { return PhotonNetwork.networkingPeer.RoundTripTime; }
    }

    // START
    void Awake()
    {
        if (singleton == null) {
            Initialize();
            // Connect only starts the connection, so the status stays Offline until
            // OnConnectedToPhoton sets it to InLobby.
            Status = PhotonNetwork.NetworkStatus.Offline;
            InvokeRepeating("ReportStatus", 0, reportRate);
        }
        else {
            // Destroys the duplicate object so a scene that also contains a manager does not
            // create a second connection.
            Destroy(gameObject);
        }
    }

    // SETTERS
    public void Initialize() {
        singleton = this;
        // Survives scene loads so the connection and pending state persist across the lobby and
        // game levels.
        DontDestroyOnLoad(this);

        // Keeps the client connected and processing messages while the window is unfocused.
        Application.runInBackground = true;
        PhotonNetwork.isMessageQueueRunning = true;

        PlayerName = PlayerAccount.Instance.Recall("username");
        Connect();
    }

    void Update() {
        // F8 re-runs Initialize, which calls Connect again.
        if (Input.GetKeyDown(KeyCode.F8 )) {
            Initialize();
        }

        // Searched every frame until an object tagged "Player" exists; until then neither the
        // clock check nor the property push runs.
        if (localPlayer == null) {
            localPlayer = GameObject.FindWithTag("Player");
        }
        if (localPlayer == null) {
            return;
        }

        UpdateGame();
        // Pushes the local Photon player's properties to the player object every frame.
        localPlayer.SendMessage("UpdateProperties", Player.GetProperties());
    }
    void ReportStatus() {
        Debug.Log(PhotonStatus + " : " + Status + "\n");
    }
    void OnDestroy() {
    }

    /* RPC messages */
    public static void PostRPC(string method, PhotonTargets targets, object parameters) {
        // Wraps the single argument in an array so it reaches an RPC with one parameter; the
        // singleton must already be set.
        singleton.photonView.RPC(method, targets, new object[] { parameters });
    }

    /* User interface methods */
    public void Connect() {
        PhotonNetwork.ConnectUsingSettings();
    }
    public void Disconnect() {
        LeaveRoom();
        PhotonNetwork.Disconnect();
    }
    /// <summary>
    /// The flag is read in OnDisconnectedFromPhoton, which reconnects instead of returning to the
    /// menu.
    /// </summary>
    public void Reconnect() {
        reconnect = true;
        Disconnect();
    }

    /// <summary>
    /// Photon creates the room asynchronously, so the properties are buffered and applied in
    /// OnCreatedRoom on top of the defaults; a caller passing GameMode "Deathmatch" overrides the
    /// default "Cooperation".
    /// </summary>
    public void CreateRoom(string roomName, Hashtable properties = null, bool visible = true, bool open = true, byte playerMax = 8) {
        PhotonNetwork.CreateRoom(roomName, visible, open, playerMax);
        roomPropertiesBuffer = properties;
    }

    /// <summary>
    /// Ignored while already in a room; ChangeRoom handles switching.
    /// </summary>
    public void JoinRoom(string roomName) {
        if (Game == null) {
            PhotonNetwork.JoinRoom(roomName);
        }
    }

    public void SetRoomProperties(Hashtable properties) {
        Game.UpdateProperties(properties);
    }
    public void SetPlayerProperties(Hashtable properties) {
        Player.UpdateProperties(properties);
    }

    /// <summary>
    /// Inside a room, the join is deferred until the lobby room list returns; outside a room it
    /// joins at once.
    /// </summary>
    public void ChangeRoom(string roomName) {
        if (Game != null) {
            // Joined once the leave is done and the lobby is back (OnReceivedRoomList).
            changeRoomName = roomName;
            LeaveRoom();
            return;
        }
        PhotonNetwork.JoinRoom(roomName);
    }

    public void LeaveRoom() {
        if (Game == null) {
            return;
        }
        // The host marks the game as not running before leaving, so remaining players do not see a
        // running match without its host.
        if (Host == Player) {
            OnQuitAsHost();
        }
        PhotonNetwork.LeaveRoom();
    }


    /* Multiplayer methods */
    public void OnQuitAsHost() {
        Debug.Log("OnQuitAsHost");
        Hashtable properties = new Hashtable() {
            {"IsRunning",   false },
        };
        Game.UpdateProperties(properties);
    }

    /// <summary>
    /// Every client may call this, but only the host sets up the match, then triggers StartAction
    /// on all clients.
    /// </summary>
    public void OnGameStart() {
        Debug.Log("OnGameStarted - client");
        if (Player == Host) {
            Debug.Log("OnGameStart() - host || StartingGame");
            NetworkGames.StartGame(Game);
             /* invoke all the clients */
            PostRPC("StartAction", PhotonTargets.All, null);
        }
    }

    /// <summary>
    /// Only the host checks the clock, so the termination RPC comes from one place.
    /// </summary>
    void UpdateGame() {
        if (Player != Host) {
            return;
        }
        if (NetworkGUI.Get().SecondsRemaining() <= 0) {
            NetworkActions.Get().PostSystemMessageToAll("game is finished," + Game.GetProperty<int>("Duration") + " has elapsed.");
            PostRPC("TerminateGame", PhotonTargets.All, "reason: testing!");
        }
    }

    /// <summary>
    /// Runs on each client via RPC: stops the game, resets the local player's stats, clears RPCs
    /// and network objects, and returns to the lobby level.
    /// </summary>
    [RPC] public void TerminateGame(string reason = "") {
        Game.UpdateProperty("IsRunning", false);
        // Resets the stats to the same defaults used on join, including the team derived from the
        // player ID.
        Player.ClearProperties(NetworkGames.PlayerDefaultProperties());
        Player.UpdateProperties(null);

        if(reason != string.Empty){
          NetworkActions.Get().AddSystemMessage(reason);
        }

        // Clears buffered RPCs and network instances so late joiners to the lobby do not receive
        // the finished match.
        PhotonNetwork.RemoveRPCs();
        PhotonNetwork.RemoveAllInstantiatedObjects();
        Status = PhotonNetwork.NetworkStatus.InRoom;
        Application.LoadLevel("119_MultiplayerLobby");
    }

    /* Photon Callback  */
    void OnPhotonPlayerConnected(PhotonPlayer player) {
        Debug.Log("OnPhotonPlayerConnected: " + player);
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player) {
        Debug.LogWarning("OnPlayerDisconnected: " + player);
        NetworkActions.Get().AddSystemMessage(player + " has left the game.");
    }

    void OnLeftRoom() {
        Debug.LogWarning("OnLeftRoom || OnKickedFromRoom");
        Status = PhotonNetwork.NetworkStatus.InLobby;

        // Skips the reload when already in the lobby scene.
        if (Application.loadedLevelName != "119_MultiplayerLobby") {
            Application.LoadLevel("119_MultiplayerLobby");
        }
    }

    /// <summary>
    /// Completes a pending ChangeRoom once the lobby list is back, and clears the name so the join
    /// happens only once.
    /// </summary>
    void OnReceivedRoomList() {
        Debug.LogWarning("OnReceivedRoomList");
        if (changeRoomName != null) {
            PhotonNetwork.JoinRoom(changeRoomName);
            changeRoomName = null;
        }
    }
    void OnReceivedRoomListUpdate() {
        Debug.LogWarning("OnReceivedRoomListUpdate");
    }

    void OnJoinedRoom() {
        Debug.LogWarning("OnJoinedRoom");
        Status = PhotonNetwork.NetworkStatus.InRoom;

        // Applies the default stats first, since the team announced below is read from them.
        Player.UpdateProperties(NetworkGames.PlayerDefaultProperties());
        NetworkActions.Get().PostSystemMessageToOthers(PlayerName + " has joined the game.");
        NetworkActions.Get().PostSystemMessageToAll(PlayerName + " has joined Team " + (int) Player.GetProperty("Team"));
    }

    void OnCreatedRoom() {
        Debug.LogWarning("OnCreatedRoom");

        // Defaults are cached first and the buffer second, so buffered keys win; SetProperties
        // then publishes the merged set.
        NetworkGames.SetupDefaultGameProperties(Game);
        if (roomPropertiesBuffer != null) {
            Game.CacheProperties(roomPropertiesBuffer);
            roomPropertiesBuffer = null;
        }
        Game.SetProperties(Game.GetProperties());
    }

    void OnFailedToConnectToPhoton(object parameters) {
        Debug.LogWarning("OnFailedToConnectToPhoton. StatusCode: " + parameters);
    }

    void OnMasterClientSwitched(PhotonPlayer player) {
        Debug.LogWarning("OnMasterClientSwitched: " + player);
        NetworkActions.Get().SetHost();
    }

    void OnConnectedToPhoton() {
        Debug.LogWarning("OnConnectedToPhoton");
        Status = PhotonNetwork.NetworkStatus.InLobby;
    }

    /// <summary>
    /// A coroutine so it can wait before reconnecting or load the menu before destroying the
    /// manager; destroying afterwards lets a fresh manager start in the menu scene.
    /// </summary>
    IEnumerator OnDisconnectedFromPhoton() {
        Debug.LogWarning("OnDisconnectedFromPhoton");
        if (reconnect) {
            reconnect = false;
            yield return new WaitForSeconds(reconnectDelay);
            Connect();
        }
        else {
            Status = PhotonNetwork.NetworkStatus.Offline;
            yield return Application.LoadLevelAsync("2_Menu");
            Destroy(gameObject);
        }
    }

    void OnFailedToConnectToPhoton() {
        Debug.LogWarning("OnFailedToConnectToPhoton");
        Status = PhotonNetwork.NetworkStatus.Offline;
    }
    void OnPhotonCreateGameFailed() {
        Debug.LogWarning("OnPhotonCreateGameFailed");
    }

    void OnPhotonInstantiate() {
        Debug.LogWarning("OnPhotonInstantiate");
    }



    /* HELPERS */
    public int GameObjectToID(GameObject go) {
        return PhotonNetwork.networkingPeer.GetInstantiatedObjectsId(go);
    }

    public GameObject IDToGameObject(int id) {
        // -999 is the value meaning no object, returned as null; OnPlayerDeath and OnCreatureDied
        // then treat the killer as unknown.
        if (id == -999) {
            //GameObject {NULL}
            return null;
        }

        return PhotonNetwork.networkingPeer.RetrieveInstantiatedGO(id);
    }

    /// <summary>
    /// Returns the player's ID only if that player is in the current list, otherwise -1.
    /// </summary>
    public int GetNetworkID(PhotonPlayer player) {
        List<PhotonPlayer> players = PhotonNetwork.playerList;

        for (int i = 0; i < players.Count; i++) {
            if (players[i] == player) {
                return player.ID;
            }
        }
        return -1;
    }

    /// <summary>
    /// Linear search of the player list; returns null when no player has that ID.
    /// </summary>
    public PhotonPlayer GetNetworkPlayer(int playerID) {
        List<PhotonPlayer> players = PhotonNetwork.playerList;

        for (int i = 0; i < players.Count; i++) {
            if (players[i].ID == playerID) {
                return players[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Falls back to a scene search when Awake has not yet stored the instance.
    /// </summary>
    public static NetworkManager Get() {
        if (singleton == null) {
            singleton = (NetworkManager) FindObjectOfType(typeof(NetworkManager));
        }
        return singleton;
    }
}
