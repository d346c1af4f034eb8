/*
 * Draws the multiplayer menus and the in-game overlay with Unity's immediate-mode GUI, choosing
 * what to show on each OnGUI pass from NetworkManager.Status. In the lobby it shows a room list
 * with create, chat and player panels; in a room it shows settings, start and test-send buttons;
 * in a game it shows stats read from the shared room and player property Hashtables. Panel
 * rectangles are rebuilt on every draw, while scroll positions and typed text live in fields so
 * they survive between frames. Changes to the room go out through NetworkManager and
 * NetworkActions, and a static instance is reachable through Get.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class NetworkGUI : Photon.MonoBehaviour
{
    /// <summary>
    /// Set in Awake; Get falls back to a scene search if it is still null.
    /// </summary>
    private static NetworkGUI singleton;
    public GUISkin gskin;

    /// <summary>
    /// Reassigned inside each Draw method, so they only hold the values from the last draw.
    /// DrawGameList sizes its buttons from rectChat.width, whatever DrawChat last stored there.
    /// </summary>
    Rect rectSettings;
    Rect rectGameList;
    Rect rectChat;
    Rect rectPlayerList;
    /// <summary>
    /// GUI.BeginScrollView returns the updated offset, which is stored back here so scrolling
    /// persists across frames.
    /// </summary>
    Vector2 scrollChat;
    Vector2 scrollGameList;
    Vector2 scrollPlayerList;

    /// <summary>
    /// Each entry is drawn in list order as one label. Nothing in this class adds to it.
    /// </summary>
    public List<string> chat = new List<string>();
    public KeyCode toggleChatKey = KeyCode.Return;

    /// <summary>
    /// Only used in the InGame branch, where it hides or shows the chat panel.
    /// </summary>
    bool gameChat = true;
    string chatMsg = string.Empty;
    string roomName = "Unnamed Game";

    void Update()
    {
        if (Input.GetKeyDown(toggleChatKey))
        {
            // GetKeyDown is true only on the frame the key goes down, so holding the key flips
            // this once.
            gameChat = !gameChat;
        }
    }

    void OnGUI()
    {
        GUI.skin = gskin;

        // The three status branches are exclusive, and any other status draws nothing.
        if (NetworkManager.Status == PhotonNetwork.NetworkStatus.InLobby)
        {
            DrawButtons();
            DrawGameList();
            DrawChat();
            DrawPlayerList();

            // GUILayout controls are placed by automatic layout, separately from the
            // fixed-rectangle panels.
            if (GUILayout.Button("refresh list [subtile reconnect]")) {
				NetworkManager.Get().Reconnect();
			}
        }
        else if (NetworkManager.Status == PhotonNetwork.NetworkStatus.InRoom)
        {
            DrawButtons();
            DrawSettings();
            DrawChat();
            DrawPlayerList();

            if (GUILayout.Button("rename"))
            {
                // The old name is captured first so the announcement can state both names.
                string oldName = NetworkManager.PlayerName;
                // RandomString(8, false) yields eight uppercase letters A–Z.
                NetworkManager.PlayerName = RandomString(8, false);
                NetworkActions.Get().PostSystemMessageToOthers(oldName + " is now known as " + NetworkManager.PlayerName);
            }

            if (GUILayout.Button("SendToHost"))
            {
                // The payload is empty. PhotonNetwork.time plus a random suffix in the text makes
                // each delivery distinguishable.
                Hashtable test = new Hashtable();
                NetworkActions.Get().SendToHost(test, "SendToHost test @" + PhotonNetwork.time + " - random:" + RandomString(8));
            }

            if (GUILayout.Button("SendToOthers"))
            {
                Hashtable test = new Hashtable();
                NetworkActions.Get().SendToOthers(test, "SendToOthers test @" + PhotonNetwork.time + " - random:" + RandomString(8));
            }

            if (GUILayout.Button("SendToBuffer"))
            {
                Hashtable test = new Hashtable();
                NetworkActions.Get().SendToBuffer(test, "SendToBuffer test @" + PhotonNetwork.time + " - random:" + RandomString(8));
            }
            if (GUILayout.Button("SendToOthersBuffer"))
            {
                Hashtable test = new Hashtable();
                NetworkActions.Get().SendToOthersBuffer(test, "SendToOthersBuffer test @" + PhotonNetwork.time + " - random:" + RandomString(8));
            }

            if (GUILayout.Button("SendToActorID"))
            {
                Hashtable test = new Hashtable();
                NetworkActions.Get().SendToActorID(test, 0, "SendToActorID test @" + PhotonNetwork.time + " - random:" + RandomString(8));
            }
        }
        else if (NetworkManager.Status == PhotonNetwork.NetworkStatus.InGame)
        {
            if (gameChat)
            {
                DrawChat();
            }

            // The Kills line below unboxes Kills and KillsNPC with (int) casts, so both must be
            // stored as int. For example, Kills 3 and KillsNPC 5 display "8 (3 players)".
            Hashtable game = NetworkManager.Game.GetAllGameProperties();
            Hashtable player = NetworkManager.Player.GetProperties();

            GUILayout.Label("Game : " + NetworkManager.Game.name);
            GUILayout.Label("Time : " + PhotonNetwork.time);
            GUILayout.Label("Elapsed : " + TimeElapsed());
            // TimeRemaining relies on SecondsRemaining, which reads TimeStart and Duration without
            // checking for them.
            GUILayout.Label("Remaining : " + TimeRemaining());

            GUILayout.Label("Late : " + game["LateEntry"]);
            GUILayout.Label("Latency : " + NetworkManager.Ping + "ms / " + NetworkActions.GetLatencyLevel(NetworkManager.Ping));
            GUILayout.Label("Players : " + NetworkManager.Game.playerCount + "/" + NetworkManager.Game.maxPlayers);
            GUILayout.Label("Mode : " + game["GameMode"]);
            GUILayout.Label("Map : " + game["GameMap"]);
            GUILayout.Label("PVP : " + game["PVPmode"]);
            GUILayout.Label("Team 1 : " + game["Team1-Points"] + "/" + game["GamePoints"]);
            GUILayout.Label("Team 2 : " + game["Team2-Points"] + "/" + game["GamePoints"]);
            GUILayout.Label("Team 3 : " + game["Team3-Points"] + "/" + game["GamePoints"]);
            GUILayout.Label("Team 4 : " + game["Team4-Points"] + "/" + game["GamePoints"]);
            GUILayout.Label("Kills : " + ((int)player["Kills"] + (int)player["KillsNPC"]) + " (" + player["Kills"] + " players)");
            GUILayout.Label("Deaths : " + player["Deaths"]);

            // The host's button sends TerminateGame to everyone, while the other players only
            // leave the room themselves.
            if (NetworkManager.Player == NetworkManager.Host)
            {
                if (GUILayout.Button("Close Game"))
                {
                    NetworkManager.PostRPC("TerminateGame", PhotonTargets.All, string.Empty);
                }
            }
            else
            {
                if (GUILayout.Button("Quit Game"))
                {
                    NetworkManager.Get().LeaveRoom();
                }
            }
        }
    }

    /// <summary>
    /// Every fixed panel position in this class passes through this forwarder.
    /// </summary>
    Rect Rect2(float x, float y, float width, float height) {
        return WildUtilities.WildUtilities.GUI2.Rect2(x, y, width, height);
    }

    private void DrawButtons()
    {
        // Status - InLobby
        if (NetworkManager.Status == PhotonNetwork.NetworkStatus.InLobby)
        {
            // Room Name
            roomName = GUI.TextField(Rect2(79.5f, 10.5f, 15.5f, 2.5f), roomName);

            // Create Game
            if (GUI.Button(Rect2(79.5f, 5f, 7.5f, 5f), "Create Game"))
            {
                NetworkManager.Get().CreateRoom(roomName, null, true, true, 8);
            }
        }
        // Status - InRoom
        else
        {
            // True only when LateEntry and IsRunning are both true. Both properties are unboxed as
            // bool.
            bool lateEntryOpen = ((bool)NetworkManager.Game.GetProperty("LateEntry") && (bool)NetworkManager.Game.GetProperty("IsRunning") == true);

            // Enter World
            GUI.enabled = (NetworkManager.Player == NetworkManager.Host || lateEntryOpen) && PhotonNetwork.playerList.Count > 1;
            if (GUI.Button(Rect2(79.5f, 5f, 7.5f, 5f), "Enter World")) {
                NetworkActions.Get().PostSystemMessageToAll("starting game. currently " + PhotonNetwork.time);

                // For example, GameMap "Desert" gives scene "120_MultiplayerArena-Desert".
                string scene = "120_MultiplayerArena-" + NetworkManager.Game.GetProperty("GameMap");

                // A late joiner loads the scene locally through a coroutine on NetworkActions.
                // Otherwise the RPC makes all players load it.
                if (lateEntryOpen) {
                    NetworkActions.Get().StartCoroutine(NetworkActions.Get().LoadScene(scene));
                }
                else {
                    NetworkManager.PostRPC("LoadScene", PhotonTargets.All, scene);
                }
            }
            GUI.enabled = true;
        }

        // Disconnect
        if (GUI.Button(Rect2(87.5f, 5f, 7.5f, 5f), "Disconnect")) {
            NetworkManager.Get().Disconnect();
        }
    }

    private void DrawSettings()
    {
        // Same rectangle as DrawGameList: the two panels share this slot, one in the lobby and one
        // in a room.
        rectSettings = Rect2(5, 5, 74f, 30f);
        GUI.BeginGroup(rectSettings, string.Empty, "Box");

        Hashtable game = NetworkManager.Game.GetProperties();

        GUILayout.Label("Game : " + NetworkManager.Game.name);
        GUILayout.Label("Late : " + game["LateEntry"]);
        GUILayout.Label("Latency : " + NetworkManager.Ping + "ms / " + NetworkActions.GetLatencyLevel(NetworkManager.Ping));
        GUILayout.Label("Players : " + NetworkManager.Game.playerCount + "/" + NetworkManager.Game.maxPlayers);

        // Select GameMode
        if (NetworkManager.Host == NetworkManager.Player)
        { // is Host
            // Begin and EndHorizontal sit in separate host-only checks, so each mode row lays out
            // horizontally only for the host. Both checks must stay in step so the calls pair up.
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("<"))
            {
                // Steps to the previous entry of NetworkGames.GameModes from the current one. A
                // mode change also reruns NetworkGames.SetupGame, which the map buttons do not.
                string gameMode = NetworkActions.ArrayElementPrevious(NetworkGames.GameModes, (string)game["GameMode"]);

                // Apply
                Hashtable properties = new Hashtable { { "GameMode", gameMode } };
                // Only the "GameMode" key is sent. The labels drawn this frame still read the
                // Hashtable fetched above.
                NetworkManager.Game.UpdateProperties(properties);
                NetworkGames.SetupGame(NetworkManager.Game, string.Empty);
            }
        }
        GUILayout.Label("Mode : " + game["GameMode"]);
        if (NetworkManager.Host == NetworkManager.Player)
        { // is Host
            if (GUILayout.Button(">"))
            {
                string gameMode = NetworkActions.ArrayElementNext(NetworkGames.GameModes, (string)game["GameMode"]);

                // Apply
                Hashtable properties = new Hashtable { { "GameMode", gameMode } };
                NetworkManager.Game.UpdateProperties(properties);
                NetworkGames.SetupGame(NetworkManager.Game, string.Empty);
            }
            GUILayout.EndHorizontal();
        }

        // Select GameMap
        if (NetworkManager.Host == NetworkManager.Player)
        { // is Host
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("<"))
            {
                // Same pattern over NetworkGames.GameMaps, updating only the "GameMap" property.
                string gameMap = NetworkActions.ArrayElementPrevious(NetworkGames.GameMaps, (string)game["GameMap"]);

                // Apply
                Hashtable properties = new Hashtable { { "GameMap", gameMap } };
                NetworkManager.Game.UpdateProperties(properties);
            }
        }
        GUILayout.Label("Map : " + game["GameMap"]);
        if (NetworkManager.Host == NetworkManager.Player)
        { // is Host
            if (GUILayout.Button(">"))
            {
                string gameMap = NetworkActions.ArrayElementNext(NetworkGames.GameMaps, (string)game["GameMap"]);
                
                // Apply
                Hashtable properties = new Hashtable { { "GameMap", gameMap } };
                NetworkManager.Game.UpdateProperties(properties);
            }
            GUILayout.EndHorizontal();
        }

        GUILayout.Label("PVP : " + game["PVPmode"]);

        // A newline label adds blank vertical space at the bottom of the box.
        GUILayout.Label("\n");

        GUI.EndGroup();
    }

    /// <summary>
    /// Treats x, y, width and height as percentages of the rect's size and ignores rect.x and
    /// rect.y, because results are used inside GUI.BeginGroup, whose coordinates start at the
    /// group's corner. For example, a 400×300 rect with (10.5, 95, 89.5, 5) gives x 42, y 285,
    /// width 358, height 15.
    /// </summary>
    Rect RectRelative(Rect rect, float x, float y, float width, float height)
    {
        Rect result = new Rect();
        result.x = rect.width * x / 100;
        result.y = rect.height * y / 100;
        result.width = rect.width * width / 100;
        result.height = rect.height * height / 100;
        return result;
    }

    Rect RectRelative(Rect rect, float width, float height)
    {
        // Origin-anchored shorthand: a 400×300 rect with (50, 50) gives a 200×150 rect at 0,0.
        return RectRelative(rect, 0, 0, width, height);
    }

    private void DrawGameList()
    {
        rectSettings = Rect2(5f, 5f, 74f, 30f);
        GUI.BeginGroup(rectSettings, string.Empty, "Box");

        GUILayout.BeginArea(RectRelative(rectSettings, 0, 0, 100, 100));
        // The content area is twice the panel's height and 98% of its width, so the list scrolls
        // vertically once it outgrows the view.
        scrollGameList = GUI.BeginScrollView(RectRelative(rectSettings, 0, 0, 100, 100), scrollGameList, RectRelative(rectSettings, 0, 0, 98, 200), false, false);
        foreach (Room game in PhotonNetwork.GetRoomList()) {
            if (GUILayout.Button("\t" + game.Description, GUILayout.Width(rectChat.width))) {
                // Clicking a row joins that room by its name.
                PhotonNetwork.JoinRoom(game.name);
            }
        }
        GUI.EndScrollView();
        GUILayout.EndArea();

        GUI.EndGroup();
    }

    void DrawChat()
    {
        rectChat = Rect2(5f, 36f, 74f, 56f);
        GUI.BeginGroup(rectChat, string.Empty, "Box");

        GUILayout.BeginArea(RectRelative(rectChat, 0, 0, 100, 100));
        // The view takes the top 95% of the panel, leaving the bottom 5% for the send row. The
        // content is 190% tall.
        scrollChat = GUI.BeginScrollView(RectRelative(rectChat, 0, 0, 100, 95), scrollChat, RectRelative(rectChat, 0, 0, 98, 190), false, false);
        foreach (string message in chat) {
            GUILayout.Label("\t" + message, GUILayout.Width(rectChat.width));
        }
        GUI.EndScrollView();
        GUILayout.EndArea();

        // Sending is disabled in the lobby, although the chat log is still drawn there.
        GUI.enabled = NetworkManager.Status == PhotonNetwork.NetworkStatus.InRoom || NetworkManager.Status == PhotonNetwork.NetworkStatus.InGame;
        if (GUI.Button(RectRelative(rectChat, 0, 95, 10f, 5f), "Send")) {
            // The field is cleared after posting. An empty field is still posted when Send is
            // clicked.
            NetworkActions.Get().PostMessage(chatMsg);
            chatMsg = string.Empty;
        }
        chatMsg = GUI.TextField(RectRelative(rectChat, 10.5f, 95f, 89.5f, 5f), chatMsg);
        GUI.enabled = true;

        GUI.EndGroup();
    }

    void DrawPlayerList()
    {
        rectPlayerList = Rect2(79.5f, 13.5f, 15.5f, 79f);
        GUI.BeginGroup(rectPlayerList, string.Empty, "Box");

        GUILayout.BeginArea(RectRelative(rectPlayerList, 0, 0, 100, 100));
        // The content starts 2% above the top, and the final true forces the vertical scrollbar
        // always on.
        scrollPlayerList = GUI.BeginScrollView(RectRelative(rectPlayerList, 0, 0, 100, 100), scrollPlayerList, RectRelative(rectPlayerList, 0, -2, 90, 200), false, true);
        GUILayout.Label("\tPlayers (" + PhotonNetwork.playerList.Count + ")");
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            GUILayout.BeginHorizontal();

            // A player is marked when it is the same object as NetworkManager.Host.
            string prefix = NetworkManager.Host == player ? "\t[HOST] " : "\t";
            GUILayout.Label(prefix + player.name);

            // The host check comes first, so players who are not host get no Kick button. The host
            // sees one on every row, its own included.
            if (NetworkManager.Host == NetworkManager.Player && GUILayout.Button("Kick")) {
                PhotonNetwork.CloseConnection(player);
            }

            GUILayout.EndHorizontal();
        }
        GUI.EndScrollView();
        GUILayout.EndArea();

        GUI.EndGroup();
    }

    private void Awake()
    {
        // Each Awake overwrites the reference, so the last instance to wake wins.
        NetworkGUI.singleton = this;
    }

    public static NetworkGUI Get()
    {
        if (NetworkGUI.singleton == null)
        {
            // Searches the scene when Get runs before any Awake. It returns null if no instance
            // exists.
            NetworkGUI.singleton = (NetworkGUI)FindObjectOfType(typeof(NetworkGUI));
        }
        return NetworkGUI.singleton;
    }

    string TimeElapsed()
    {
        Hashtable properties = NetworkManager.Game.GetAllGameProperties();
        // A missing or null TimeStart is shown as "0:00:00" instead of being read.
        if (properties.ContainsKey("TimeStart") && properties["TimeStart"] != null)
        {
            double start = (double)properties["TimeStart"];
            double elapsed = PhotonNetwork.time - start;
            return SecondsToString(elapsed);
        }
        else
        {
            return SecondsToString(0);
        }
    }

    public string TimeRemaining()
    {
        return SecondsToString(SecondsRemaining());
    }

    public double SecondsRemaining()
    {
        Hashtable properties = NetworkManager.Game.GetAllGameProperties();

        // Requires TimeStart as a double and Duration as an int. For example, TimeStart 100, time
        // 160 and Duration 300 give 240, shown as "0:04:00".
        double start = (double)properties["TimeStart"];
        double elapsed = PhotonNetwork.time - start;
        int duration = (int)properties["Duration"];

        return duration - elapsed;
    }

    public string SecondsToString(double time, int decimals = 0)
    {
        // Hours are not padded, and minutes and seconds are padded to two characters. With 3725.5
        // and decimals 0, hour is 1, minute is "02" and second is "05", giving "1:02:05".
        string hour = Mathf.Floor((float)time / 3600).ToString();
        string minute = Mathf.Floor((float)time % 3600 / 60).ToString();
        // The seconds are truncated, not rounded, to the given number of decimals. With decimals
        // 1, 5.5 seconds gives "5.5", whose length already blocks padding.
        string second = (Mathf.Floor((float)time % 60f * Mathf.Pow(10, decimals)) / Mathf.Pow(10, decimals)).ToString("f" + decimals);
        minute = minute.Length < 2 ? "0" + minute : minute;
        second = second.Length < 2 ? "0" + second : second;
        return hour + ":" + minute + ":" + second;

    }

    public static string RandomString(int size, bool lowerCase = true)
    {
        var builder = new StringBuilder();
        var random = new System.Random();
        for (var i = 0; i < size; i++)
        {
            // 26 × [0, 1) plus 65, floored, gives 65–90, the codes for uppercase A–Z.
            var ch = System.Convert.ToChar(System.Convert.ToInt32(System.Math.Floor(26 * random.NextDouble() + 65)));
            builder.Append(ch);
        }
        if (lowerCase)
        {
            // The letters are generated in uppercase and only lowercased here.
            return builder.ToString().ToLower();
        }
        return builder.ToString();
    }
}
