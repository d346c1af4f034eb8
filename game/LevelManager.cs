using System;
using System.Collections;
using System.Collections.Generic;
using WildUtilities;
using UnityEngine;
using Mono.Data.Sqlite;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Linq;
using static GameSpecific;
using static EventSpecific;

[Serializable]
public class LevelManager : MonoBehaviour
{
    public LevelManager()
    {
        profile = "NewProfile";
        saveCounter = 1;
        spawnPosition = Vector3.zero;
        spawnRotation = Quaternion.identity;
        sombrero = "Default";
        sceneList = new string[0];
        skytime = Vector3.zero;
        // The static instance is set in the constructor, so Get returns the most recently
        // constructed LevelManager.
        singleton = this;
    }
    private string sDB_PATH;
    private SqliteConnection db;
    private SqliteCommand dbcmd;
    private XmlSerializer serializer;
    private StreamWriter writer;
    private MemoryStream ms;
    [HideInInspector]
    public string profile;
    [HideInInspector]
    public int saveCounter;
    [HideInInspector]
    public Vector3 spawnPosition;
    [HideInInspector]
    public Quaternion spawnRotation;
    public Font dateFont;
    public string sombrero;
    public string[] sceneList;
    [HideInInspector]
    public Vector3 skytime;
    private static LevelManager singleton;
    private static System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding();
    private static string[] profileUsed = new string[]{"Profile name already in use.", "Nom de profil deja attribue."};
    private static string[] profileDeleted = new string[]{"Profile %XYZ% deleted.", "Profil %XYZ% supprime."};

    public virtual void Awake()
    {
        // Create a database in the persistent data path.

        sDB_PATH = "URI=file:" + Application.persistentDataPath + "/profiles.melvinex";
        OpenDatabase(sDB_PATH);
        CreateDatabase();
        CloseDatabase();

        // We assume the default profile name is the machine's username. (named after OSX user directory)

        profile = System.Environment.UserName;
    }

    [ContextMenu("Close")]
    public virtual void OnQuit()
    {
        if (db != null) CloseDatabase();
    }

    public static LevelManager Get()
    {
        return singleton;
    }

    // ============================================================================================= //
    // FILE ACTION METHODS                                                                           //
    //                                                                                               //
    // Create the game files, load/save files...                                                     //
    //                                                                                               //
    // ============================================================================================= //
    public virtual bool CreateProfile(string _profile)
    {
        if(GameManager.debug) Debug.Log("[Mechanic] CreateProfile\n\t"+_profile);
        // Profile names are compared exactly, so names that differ only in case count as different
        // profiles.
        foreach (string profile in RetrieveProfiles(false))
        {
            if (profile == _profile) { GUIManager.Get().MessageRequest(profileUsed[OptionManager.Get().GetLanguageIndex()]); return false; }
        }

        GameOptions gameOptions = OptionManager.Get().GetPackage();
        string serializedOptions = SerializeOptions(gameOptions);

        OpenDatabase(sDB_PATH);
        // A new profile starts with counter 1, so its first manual save, after RestoreProfile,
        // goes to slot 2.
        QueryDatabase("INSERT INTO Profiles VALUES( @p0, 'Dysan', @p1, 1 )", _profile, serializedOptions);
        CloseDatabase();

        return true;
    }

    public virtual void DeleteProfile(string _profile)
    {
        if(GameManager.debug) Debug.Log("[Mechanic] DeleteProfile\n\t"+_profile);

        OpenDatabase(sDB_PATH);
        // The three deletes share one transaction so a profile is never left with orphaned games
        // or scenes. VACUUM must come after COMMIT because SQLite refuses VACUUM inside a
        // transaction.
        QueryDatabase("BEGIN");
        QueryDatabase("DELETE FROM Profiles WHERE profile=@p0", _profile);
        QueryDatabase("DELETE FROM Games WHERE profile=@p0", _profile);
        QueryDatabase("DELETE FROM Scenes WHERE profile=@p0", _profile);
        QueryDatabase("COMMIT");
        QueryDatabase("VACUUM");
        CloseDatabase();

        string filePath = Application.persistentDataPath + "/" + _profile + "-%d.png";
        // Slots 1 to 8 are the only ones SaveGame ever writes, so these are all the screenshot
        // files a profile can own.
        for(int i = 1; i <= 8; i++) if(File.Exists(filePath.Replace("%d",i.ToString()))) File.Delete(filePath.Replace("%d", i.ToString()));

        GUIManager.Get().MessageRequest(profileDeleted[OptionManager.Get().GetLanguageIndex()].Replace("%XYZ%",_profile));

        GUIManager.Get().profiles = Get().RetrieveProfiles(false);
    }

    public virtual IEnumerator StartGame(string _profile) // Called from title screens.
    {
        // A profile with a save resumes its last one: the slot before the counter LoadProfile moved on.
        int last = (saveCounter > 1) ? saveCounter - 1 : 7;
        if (Array.IndexOf(RetrieveSlots(), last) != -1) { LoadGame(last); yield break; }
        GameManager.Get().gameObject.SendMessage("FadeOut");
        yield return new WaitForSeconds(1);
        Application.LoadLevel("25_Loading");
        // Each level load finishes on a later frame, so the loop waits until the loading scene is
        // really active before starting the next load.
        while (Application.loadedLevelName != "25_Loading") { yield return null; }
        Application.LoadLevelAsync(11);
        while (Application.loadedLevel != 11) { yield return null; }
        // Slot -1 makes RestorePlayer skip the database read, so a new game keeps the prefab's
        // default position.
        RestorePlayer(-1);
        GameManager.Get().StartCoroutine(GameManager.Get().StartGame());
    }

    public virtual void SaveGame(bool autosave)
    {
        GameManager.Get().SetProfileMemory();
        if(GameManager.debug) Debug.Log("[Mechanic] SaveGame\n\t"+saveCounter);

        Hashtable data = CollectSaveData();
        string date = DateTime.Now.ToString("dd MMM hh:mm tt");
        // Slot 8 is the autosave slot; the counter is replaced after CollectSaveData has already
        // read saveCounter, so only the rows written here use 8.
        if (autosave == true) data["counter"] = 8; // Autosaves are located in slot 8, we don't need to specifiy 8 in the above method thought.

        try
        {
            OpenDatabase(sDB_PATH);
            QueryDatabase("BEGIN");
            // The old rows are deleted first, so the REPLACE statements below leave exactly one row
            // for this profile, slot and scene; deletes and writes are one transaction, so a failed
            // write rolls back (on close) and the old save stays. The Profiles row is
            // keyed by profile only; its counter is the last manual slot (an autosave keeps the one
            // before saveCounter), so RestoreProfile goes on from there.
            QueryDatabase("DELETE FROM Profiles WHERE profile=@p0", data["profile"]);
            QueryDatabase("DELETE FROM Games WHERE profile=@p0 AND slot=@p1", data["profile"], data["counter"]);
            // Only the current scene's creature row is replaced; rows for other scenes in the same
            // slot are kept, so every scene visited in this slot keeps its own state.
            QueryDatabase("DELETE FROM Scenes WHERE profile=@p0 AND slot=@p1 AND scene=@p2", data["profile"], data["counter"], data["scene"]);
            System.GC.Collect();
            // The column order in these values must match the CREATE TABLE order in
            // CreateDatabase, because the tables have no named-column inserts.
            QueryDatabase("REPLACE INTO Profiles VALUES( @p0, @p1, @p2, @p3 )", data["profile"], data["model"], data["options"], autosave ? ((saveCounter > 1) ? saveCounter - 1 : 7) : data["counter"]);
            QueryDatabase("REPLACE INTO Games VALUES( @p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12 )", data["profile"], data["counter"], data["scene"], data["player"], data["transformations"], data["transformationsPassive"], data["quests"], data["inventory"], data["inventoryIDs"], data["memories"], data["events"], data["maps"], date);
            QueryDatabase("REPLACE INTO Scenes VALUES( @p0, @p1, @p2, @p3, @p4 )", data["profile"], data["counter"], data["scene"], data["npcs"], data["sombrero"]);
            QueryDatabase("COMMIT");
            System.GC.Collect();
            // The screenshot is written by a coroutine, so the file appears a few frames after
            // SaveGame returns. It uses the same profile-counter naming that DeleteProfile removes
            // for slots 1 to 8.
            Screenshot(Application.persistentDataPath + "/" + data["profile"] + "-" + data["counter"] + ".png");
            // Only manual saves advance the slot counter, cycling 1 to 7; autosaves never touch
            // it. Example: after a manual save to slot 7 the next manual save goes to slot 1,
            // while autosaves keep overwriting slot 8.
            if (autosave == false) saveCounter = (saveCounter + 1 <= 7) ? saveCounter += 1 : 1;
        }
        catch (Exception ex)
        {
            CloseDatabase();
            Debug.LogWarning("Fatal Error occured while saving game. Forcing Game Crash! Autosave? " + autosave + " | error: " + ex.Message);
            Application.Quit();
        }
    }

    public virtual void LoadProfile(string _profile) // Only load the profile informations, such as avatar, music options and graphic quality. // Nothing IG.
    {
        OpenDatabase(sDB_PATH);
        if(GameManager.debug) Debug.Log("[Mechanic] LoadProfile\n\t"+_profile);

        dbcmd = db.CreateCommand();
        dbcmd.CommandText = "SELECT * FROM Profiles WHERE profile=@profile";
        dbcmd.Parameters.Add(new SqliteParameter("@profile", _profile));
        SqliteDataReader reader = dbcmd.ExecuteReader();
        Hashtable profile = new Hashtable();
        while (reader.Read()) { profile["profile"] = reader.GetString(0); profile["model"] = reader.GetString(1); profile["options"] = reader.GetString(2); profile["counter"] = reader.GetInt32(3); }

        profile = DeserializeProfile(profile);
        RestoreProfile(profile);
        CloseDatabase();
    }

    public virtual void LoadGame(int slot)
    {
        OpenDatabase(sDB_PATH);
        if(GameManager.debug) Debug.Log("[Mechanic] LoadGame\n\t" + profile + " : " + slot);

        dbcmd = db.CreateCommand();
        // The slot is an int, so concatenating it cannot inject text; only the profile is passed
        // as a parameter.
        dbcmd.CommandText = "SELECT * FROM Games WHERE profile=@profile AND slot=" + slot + string.Empty;
        dbcmd.Parameters.Add(new SqliteParameter("@profile", profile));
        SqliteDataReader reader = dbcmd.ExecuteReader();
        Hashtable data = new Hashtable();
        while (reader.Read()) { data["profile"] = reader.GetString(0); data["counter"] = reader.GetInt32(1); data["scene"] = reader.GetInt32(2); data["player"] = reader.GetString(3); data["transformations"] = reader.GetString(4); data["transformationsPassive"] = reader.GetString(5); data["quests"] = reader.GetString(6); data["inventory"] = reader.GetString(7); data["inventoryIDs"] = reader.GetString(8); data["memories"] = reader.GetString(9); data["events"] = reader.GetString(10); data["maps"] = reader.GetString(11); }

        if (data["player"] == null) { CloseDatabase(); return; } // No game saved in this slot.
        data = DeserializeGame(data); // We must unwrap the serialized informations with our deserialize method.
        // RestoreGame starts the scene load coroutine, so the rest of the restore continues over
        // later frames while the connection is closed here.
        RestoreGame(data); // We can actually ask to apply the game settings.
        if (MusicManager.Instance()) MusicManager.Instance().StartCoroutine(MusicManager.Instance().FadeOut());
        CloseDatabase();
    }

    public virtual void LoadScene(int slot, string scene, bool foobar)
    {
        int index = Array.IndexOf<string>(sceneList, scene);
        if (index == -1) { Debug.LogError("LevelManager.LoadScene() : " + scene + " is not in sceneList"); return; }
        StartCoroutine(LoadScene(slot, index));
    }

    public virtual IEnumerator LoadScene(int slot, int scene)
    {
        OpenDatabase(sDB_PATH);
        if (MusicManager.Instance() != null) MusicManager.Instance().StartCoroutine(MusicManager.Instance().FadeOut());
        if(GameManager.debug) Debug.Log("[Mechanic] LoadScene\n\t" + profile + " : " + slot + " : " + scene);

        dbcmd = db.CreateCommand();
        dbcmd.CommandText = "SELECT * FROM Scenes WHERE profile=@profile AND slot=" + slot + " AND scene=" + scene + string.Empty;
        dbcmd.Parameters.Add(new SqliteParameter("@profile", profile));
        SqliteDataReader reader = dbcmd.ExecuteReader();
        Hashtable data = new Hashtable();
        // An empty result leaves data["npcs"] null; the branch below treats that as a scene never
        // visited in this slot.
        while (reader.Read()) { data["profile"] = reader.GetString(0); data["counter"] = reader.GetInt32(1); data["scene"] = reader.GetInt32(2); data["npcs"] = reader.GetString(3); data["sombrero"] = reader.GetString(4); }

        // This must be read before loading begins, because afterwards the loaded level name is the
        // target scene.
        string originScene = Application.loadedLevelName;

        GameManager.Get().gameObject.SendMessage("FadeOut");
        yield return new WaitForSeconds(1);
        var async = Application.LoadLevelAsync("25_Loading");
        yield return async;
        async = Application.LoadLevelAsync(scene);
        while (Application.loadedLevel != scene) { yield return null; }

        // If the query return null object, then we didn't find the targeted scene in the database, therefore the scene was never visit.

        if (data["npcs"] == null)
        {
            if(GameManager.debug) Debug.Log("[Mechanic] Entering scene for the first time...\n");
            RestorePlayer(8); // We (sort of) duplicate the auto-save game slot for the player.
        }
        else
        {
            data = DeserializeScene(data);
            RestoreScene(data);
            // A loaded game (from the dream room or the menu) takes the player from the chosen
            // slot; otherwise the autosave slot holds the latest player state.
            if (originScene == "5_Dream" || originScene == "2_Menu") RestorePlayer(slot);
            else RestorePlayer(8);
        }
        CloseDatabase();
        GameManager.Get().StartCoroutine(GameManager.Get().StartGame());
    }

    public virtual string[] RetrieveProfiles(bool restoreLastProfile)
    {
        OpenDatabase(sDB_PATH);
        dbcmd = db.CreateCommand();
        dbcmd.CommandText = "SELECT ALL Profile FROM Profiles ";
        SqliteDataReader reader = dbcmd.ExecuteReader();

        var list = new List<string>(); int index = 0;
        while (reader.Read())
        {
            list.Add(reader.GetString(index));
        }
        string[] profiles = list.ToArray();
        CloseDatabase();
        return profiles;
    }

    public virtual string[] RetrieveGames()
    {
        OpenDatabase(sDB_PATH);
        dbcmd = db.CreateCommand();
        dbcmd.CommandText = "SELECT ALL date FROM Games where Profile=@profile";
        dbcmd.Parameters.Add(new SqliteParameter("@profile", profile));
        SqliteDataReader reader = dbcmd.ExecuteReader();

        var list = new List<string>(); int index = 0;
        while (reader.Read())
        {
            list.Add(reader.GetString(index));
        }
        string[] saves = list.ToArray();
        CloseDatabase();
        return saves;
    }

    public virtual int[] RetrieveSlots()
    {
        OpenDatabase(sDB_PATH);
        dbcmd = db.CreateCommand();
        dbcmd.CommandText = "SELECT ALL slot FROM Games where Profile=@profile";
        dbcmd.Parameters.Add(new SqliteParameter("@profile", profile));
        SqliteDataReader reader = dbcmd.ExecuteReader();

        var list = new List<int>(); int index = 0;
        while (reader.Read())
        {
            list.Add(reader.GetInt32(index));
        }
        int[] slots = list.ToArray();
        CloseDatabase();
        return slots;
    }

    private Hashtable CollectSaveData()
    {
        if(GameManager.debug) Debug.Log("[Mechanic] CollectSaveData\n");

        Hashtable data = new Hashtable();

        // Informations

        data["profile"] = profile;
        data["model"] = PlayerManager.Get().model;
        // This placeholder is replaced below by the live options, which SerializeSaveData then
        // turns into XML.
        data["options"] = null; // Due to PlayerPrefs, we have to store options in the slot 0 profile. This may change later.
        data["counter"] = saveCounter;
        data["scene"] = Application.loadedLevel;

        // Player

        data["player"] = PlayerManager.GetStats().GetPackage(PlayerManager.GetObj());
        data["transformations"] = PlayerManager.Get().transformations;
        data["transformationsPassive"] = PlayerManager.Get().transformationsPassive;
        data["quests"] = QuestManager.Get().quests;
        data["inventory"] = PlayerManager.Get().inventory;
        data["inventoryIDs"] = PlayerManager.Get().inventoryIDs;
        data["memories"] = ContentManager.Get().memories;
        data["events"] = null;
        data["npcs"] = null;
        data["maps"] = PlayerManager.Get().maps;
        data["sombrero"] = sombrero; // Icing on the cake.

        GameOptions gameOptions = OptionManager.Get().GetPackage();
        data["options"] = gameOptions;

        // Events
        GameEvent[] gameEvents = GameEvent.FindObjectsOfType(typeof(GameEvent)) as GameEvent[];
        EventData[] events = new EventData[gameEvents.Length];
        for (int i = 0; i < gameEvents.Length; i++) events[i] = gameEvents[i].data;
        data["events"] = events;

        // Enemies
        var enemies = GameObject.FindGameObjectsWithTag("Enemies");
        Statistics[] npcs = new Statistics[enemies.Length];
        // Enemies without an NPC component leave a null entry. The array length still matches the
        // tag count, and RestoreScene skips nulls.
        for (int i = 0; i < enemies.Length; i++) if (enemies[i].GetComponent(typeof(NPC))) npcs[i] = (enemies[i].GetComponent(typeof(NPC)) as NPC).statistics.GetPackage(enemies[i]);
        data["npcs"] = npcs;

        data = SerializeSaveData(data);
        return data;
    }

    // Our game data are serialized in a string version, thanks to the Xmlserializer class. We encode our serialized informations
    // into utf-8 with a memorystream class.
    private string SerializeOptions(GameOptions _options)
    {
        if(GameManager.debug) Debug.Log("[Mechanic] SerializeOptions\n");

        string serializedOptions = string.Empty;
        ms = new System.IO.MemoryStream();
        writer = new System.IO.StreamWriter(ms, enc);
        serializer = new XmlSerializer(_options.GetType());
        serializer.Serialize(writer, _options);
        // The UTF-8 encoding is built without a byte-order mark, so the stored XML text does not
        // begin with a stray BOM character.
        serializedOptions = enc.GetString(ms.ToArray());
        return serializedOptions;
    }
    // Serializing Hashtable's values lead the engine able to create efficient Datatables columns with it.
    // The incovienent is that we cannot simply save an Hashtable as a serialised object, because it refers to an object array
    // filled with objects and values. With this method, we read every value of this wrapper, serialize the values you want
    // and immediatly reconstruct/replace the value reference.
    // In short : we serialize only the SAVE informations. The PROFILE informations are well define and does not require this.
    private Hashtable SerializeSaveData(Hashtable _data)
    {
        if(GameManager.debug) Debug.Log("[Mechanic] SerializeSaveData\n");

        Hashtable serializedData = _data;
        // Every key listed here must hold a non-null value, because GetType is called on each.
        // "npcs" and "events" are filled above for that reason.
        string[] items = new string[]{"options","player","transformations","transformationsPassive","quests","inventory","inventoryIDs","memories","events","npcs","maps"};
        for (int i = 0; i < items.Length; i++)
        {
            ms = new System.IO.MemoryStream();
            writer = new System.IO.StreamWriter(ms, enc);
            // The serializer is built from the runtime type, so the deserializer types in
            // DeserializeGame must match these arrays exactly.
            serializer = new XmlSerializer(_data[items[i]].GetType());
            serializer.Serialize(writer, _data[items[i]]);
            serializedData[items[i]] = enc.GetString(ms.ToArray());
        }
        return serializedData;
    }

    private Hashtable DeserializeProfile(Hashtable _data)
    {
        if(GameManager.debug) Debug.Log("[Mechanic] DeserializeProfile\n");

        var deserializedData = _data;
        var buffer = enc.GetBytes(_data["options"] as string);
        serializer = new XmlSerializer(new GameOptions().GetType());
        ms = new MemoryStream(buffer);
        deserializedData["options"] = serializer.Deserialize(ms) as GameOptions;
        return deserializedData;
    }

    private void RestoreProfile(Hashtable data)
    {
        if(GameManager.debug) Debug.Log("[Mechanic] RestoreProfile\n");

        profile = data["profile"] as string;
        PlayerManager.Get().model = data["model"] as string;
        OptionManager.Get().RestorePackage(data["options"] as GameOptions);
        saveCounter = int.Parse("" + data["counter"]);
        // The next save goes to the slot after the last one stored, wrapping 7 back to 1, so a
        // stored counter of 3 makes the next save use slot 4 and a stored 7 makes it use slot 1.
        saveCounter = (saveCounter + 1 <= 7) ? saveCounter += 1 : 1;
    }

    private Hashtable DeserializeGame(Hashtable _data)
    {
        if(GameManager.debug) Debug.Log("[Mechanic] DeserializeGame\n");
        var deserializedData = _data;
        var items = new string[]{"player","transformations","transformationsPassive","quests","inventory","inventoryIDs","memories","events","maps"};
        // The entries are matched to items by position; IndexOf just gives i again. A key added to
        // items needs its example type at the same index.
        var types = new UnityScript.Lang.Array(new object[]{new Statistics(), new TransformationInfo[0], new TransformationInfo[0], new Quest[0], new Item[0], new string[0], new GameMemory[0], new EventData[0], new AreaMap[0]});
        for (int i = 0; i < items.Length; i++)
        {
            var buffer = enc.GetBytes(_data[items[i]] as string);
            serializer = new XmlSerializer(types[Array.IndexOf(items, items[i])].GetType());
            ms = new MemoryStream(buffer);
            deserializedData[items[i]] = serializer.Deserialize(ms);
        }
        return deserializedData;
    }

    private void RestoreGame(Hashtable data)
    {
        if(GameManager.debug) Debug.Log("[Mechanic] RestoreGame\n");

        PlayerManager.Get().transformations = data["transformations"] as TransformationInfo[];
        PlayerManager.Get().transformationsPassive = data["transformationsPassive"] as TransformationInfo[];
        QuestManager.Get().quests = data["quests"] as Quest[];
        PlayerManager.Get().inventory = data["inventory"] as Item[];
        PlayerManager.Get().inventoryIDs = data["inventoryIDs"] as string[];
        ContentManager.Get().memories = data["memories"] as GameMemory[];
        PlayerManager.Get().maps = data["maps"] as AreaMap[];

        // Convert Statistics back to Player
        // Done this way in order to be able to import statistics straight to any npc in the world (enemy, charactere, boss,...)

        PlayerManager.Get().statPoints = (data["player"] as Statistics).statPoints;
        PlayerManager.Get().skillPoints = (data["player"] as Statistics).skillPoints;
        PlayerManager.Get().level = (data["player"] as Statistics).level;
        PlayerManager.Get().experience = (data["player"] as Statistics).experience;

        StartCoroutine(RestoreLevel(data));
    }

    // The events and the loot are restored once LoadScene has switched to the saved level.
    private IEnumerator RestoreLevel(Hashtable data)
    {
        yield return StartCoroutine(LoadScene(Convert.ToInt32("" + data["counter"]), Convert.ToInt32("" + data["scene"])));

        // First, we find all events that currently exist in the scene. Then we look for that event in the data stream.
        var events = GameEvent.FindObjectsOfType(typeof(GameEvent)) as GameEvent[];
        // Saved events are matched by identifier to the events present now; saved events with no
        // match are dropped, and scene events with no saved data keep their current state.
        foreach (EventData ev in data["events"] as EventData[]) foreach (GameEvent evi in events) if (evi.data.identifier == ev.identifier) evi.data = ev;
        RestoreItems();
    }

    private Hashtable DeserializeScene(Hashtable _data)
    {
        if(GameManager.debug) Debug.Log("[Mechanic] DeserializeScene\n");

        var deserializedData = _data;
        var buffer = enc.GetBytes(_data["npcs"] as string);
        serializer = new XmlSerializer(new Statistics[0].GetType());
        ms = new MemoryStream(buffer);
        deserializedData["npcs"] = serializer.Deserialize(ms);
        return deserializedData;
    }

    private void RestoreScene(Hashtable data)
    {
        if(GameManager.debug) Debug.Log("[Mechanic] RestoreScene\n");

        ClearScene();
        foreach (Statistics statistic in data["npcs"] as Statistics[]) if (statistic != null) RestoreCreature(statistic);
    }

    private void RestorePlayer(int slot)
    {
        if(GameManager.debug) Debug.Log("[Mechanic] RestorePlayer\n");

        // When the isIll memory is not 1, the "_ill" suffix is removed from the model. Otherwise
        // it is added once to the model, and the Contains check keeps it from being appended twice.
        if (!(ContentManager.Get().GetMemory("isIll")==1)) PlayerManager.Get().model = PlayerManager.Get().model.Replace("_ill", string.Empty);
        else if (!PlayerManager.Get().model.Contains("_ill")) PlayerManager.Get().model = PlayerManager.Get().model + "_ill";

        string path = "Creatures/" + PlayerManager.Get().model;
        GameObject prefab = Resources.Load(path) as GameObject;
        GameObject oldPlayer = PlayerManager.GetObj();
        GameObject newPlayer = null;
        // The new player takes the place and facing of the old player object when there is one.
        if (oldPlayer) newPlayer = Instantiate(prefab, oldPlayer.transform.position, oldPlayer.transform.rotation) as GameObject;
        else newPlayer = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;

        // Prefabs from Creatures may be plain NPCs; such a prefab is given a Player component that
        // takes a clone of the NPC statistics, so the two never share one object.
        if (!(newPlayer.GetComponent(typeof(Player)) as Player))
        {
            newPlayer.AddComponent(typeof(Player));
            (newPlayer.GetComponent(typeof(Player)) as Player).statistics = (newPlayer.GetComponent(typeof(NPC)) as NPC).statistics.GetClone();
        }

        newPlayer.tag = "Player";
        newPlayer.name = newPlayer.name.Replace("(Clone)", string.Empty);
        // The NPC component and the old player are destroyed at the end of the frame, so both
        // objects still exist for the rest of this method.
        Destroy(newPlayer.GetComponent(typeof(NPC)) as NPC);
        Destroy(oldPlayer);

        if (slot != -1) // The default Player preset should spawn at its default position, unless we init him.
        {
            if(GameManager.debug) Debug.Log("slot!=-1\n");
            // OpenDatabase reuses an open connection, and the CloseDatabase below closes it for
            // the caller too, so callers must not rely on it staying open afterwards.
            OpenDatabase(sDB_PATH); // Reopening a connection causes no harm... as far as I know.
            dbcmd = db.CreateCommand();
            dbcmd.CommandText = "SELECT * FROM Games WHERE profile=@profile AND slot=" + slot + string.Empty;
            dbcmd.Parameters.Add(new SqliteParameter("@profile", profile));
            SqliteDataReader reader = dbcmd.ExecuteReader();
            Hashtable data = new Hashtable();
            while (reader.Read()) data["player"] = reader.GetString(3);
            CloseDatabase();
            data = DeserializeCreature(data);
            PlayerManager.Get().playerStatistics = data["player"] as Statistics;
            PlayerManager.Get().transformationIndex = 0; // We could later restore the transformationIndex value.
            PlayerManager.Get().statPoints = PlayerManager.Get().playerStatistics.statPoints;
            PlayerManager.Get().skillPoints = PlayerManager.Get().playerStatistics.skillPoints;

            ContentManager.Get().achievements = PlayerManager.Get().playerStatistics.achievements;
            newPlayer.transform.position = PlayerManager.Get().playerStatistics.position;
            newPlayer.transform.rotation = PlayerManager.Get().playerStatistics.rotation;
        }

        // Custom spawn feature... // Warps!

        if (spawnPosition != Vector3.zero) { newPlayer.transform.position = spawnPosition; spawnPosition = Vector3.zero; }
        if (spawnRotation != Quaternion.identity) { newPlayer.transform.rotation = spawnRotation; spawnRotation = Quaternion.identity; }
    }

    public virtual void RestoreItems()
    {
        var items = FindObjectsOfType(typeof(ItemLoot)) as ItemLoot[];
        foreach (ItemLoot item in items) foreach (string id in PlayerManager.Get().inventoryIDs) if (item.uniqueID == id) Destroy(item.gameObject);
    }

    private void RestoreCreature(Statistics creature)
    {
        if(GameManager.debug) Debug.Log("[Mechanic] RestoreCreature\n\t" + creature.model + " : " + creature.modelReload + " : "+creature.identifier);

        string model = creature.model;
        // A non-empty modelReload takes priority, so a creature that changed form comes back in
        // its new form.
        if (creature.modelReload != string.Empty) model = creature.modelReload;
        if(GameManager.debug) Debug.Log("[Mechanic] RestoreCreature\n\t"+ model);
        GameObject prefab = Resources.Load("Creatures/" + model) as GameObject;
        GameObject npc = Instantiate(prefab, creature.position, creature.rotation) as GameObject;
        npc.name = creature.identifier;
        (npc.GetComponent(typeof(NPC)) as NPC).statistics = creature;
    }

    private Hashtable DeserializeCreature(Hashtable _data)
    {
        if(GameManager.debug) Debug.Log("[Mechanic] DeserializeCreature\n");

        Hashtable deserializedData = new Hashtable();
        var buffer = enc.GetBytes(_data["player"] as string);
        serializer = new XmlSerializer(new Statistics().GetType());
        ms = new MemoryStream(buffer);
        deserializedData["player"] = serializer.Deserialize(ms);
        return deserializedData;
    }

    private void ClearScene()
    {
        Destroy(PlayerManager.GetObj());
        var enemies = GameObject.FindGameObjectsWithTag("Enemies");
        foreach (var enemy in enemies) if (enemy.GetComponent(typeof(NPC)) as NPC) Destroy(enemy);
    }

    public virtual void Screenshot(string path)
    {
        StartCoroutine(_Screenshot(path));
    }

    public virtual IEnumerator _Screenshot(string path)
    {
        int size = Screen.height;
        // The capture is a square as tall as the screen, taken from the horizontal center.
        Texture2D screen = new Texture2D(size, size, TextureFormat.RGB24, false);
        // Keep this GameObject in the scene for a while if you want to have it blend with the auto-save effect.
        GameObject holder = new GameObject("date"); // Natty way to show the current time.
        // This works out to the viewport point (0.5, 0.7), whatever the screen size.
        holder.transform.position = new Vector3(Screen.width * 0.5f / Screen.width, Screen.height * 0.7f / Screen.height, 0);
        GUIText text = holder.AddComponent(typeof(GUIText)) as GUIText;
        text.text = DateTime.Now.ToString();
        text.anchor = TextAnchor.MiddleCenter;
        text.fontSize = 40;
        text.font = dateFont;

        // The capture waits for the end of the frame, once the date text is drawn into the frame
        // that ReadPixels copies.
        yield return new WaitForEndOfFrame();

        screen.ReadPixels(new Rect(Screen.width * 0.5f - screen.width * 0.5f, Screen.height - size, size, size), 0, 0); screen.Apply();
        byte[] bytes = screen.EncodeToPNG();
        File.WriteAllBytes(path, bytes);

        Destroy(screen); Destroy(holder);
    }

    public virtual void CreateDatabase()
    {
        // This only logs an error; the queries below then each return false without running.
        if (db == null) Debug.LogError("CreateDatabase : no database instance/assets is opened. Try to open it first with OpenDatase(path:String)");
        QueryDatabase("CREATE TABLE IF NOT EXISTS Profiles(profile TEXT, model TEXT, options TEXT, counter INTEGER)"); // profile = machine user name.
        QueryDatabase("CREATE TABLE IF NOT EXISTS Games(profile TEXT, slot INTEGER, scene INTEGER, player TEXT, " +
        "transformations TEXT, transformationsPassive TEXT, quests TEXT, inventory TEXT, inventoryIDs TEXT, memories TEXT, events TEXT, maps TEXT, date TEXT)"); //scene is all about the scene you were ingame when saving.
        QueryDatabase("CREATE TABLE IF NOT EXISTS Scenes(profile TEXT, slot INTEGER, scene INTEGER, npcs TEXT, sombrero TEXT)"); //scene is all about the scene you were ingame when saving.
    }

    // Open the database, create if not existing, with path from any drive.
    // (Absolute path for save database files, not actually the one in .asset folders.)
    public virtual bool OpenDatabase(string p_sDBPath)
    {
        // if database instance is default
        if (db == null)
        {
            try
            {
                db = new SqliteConnection(p_sDBPath);
                db.Open();
            }
            catch (Exception eError)
            {
                Debug.LogError("LevelManager.OpenDatabase() : p_sDatabase cannot be found in the assets");
                return false;
            }
        }

        return true;
    }

    public virtual bool CloseDatabase()
    {
        if (db != null)
        {
            try
            {
                db.Close();
                // The field is cleared so the next OpenDatabase makes a fresh connection.
                db = null;
            }
            catch (Exception eError)
            {
                return false;
            }
        }
        return true;
    }

    //Method to query specific table datas from database and given specific argument
    private bool QueryDatabase(string query, params object[] values)
    {
        if (db == null) { Debug.LogWarning("LevelManager.QueryDatabase() : There's no database actually opened. Use LevelManager.OpenDatabase() before querying."); return false; }
        if(GameManager.debug) Debug.Log("[Mechanic] QueryDatabase\n\t" + query);
        dbcmd = db.CreateCommand();
        dbcmd.CommandText = query;
        // Values are bound in order as @p0, @p1 and so on, so the placeholder numbers in the SQL
        // text must follow argument order.
        if (values != null) for (int i = 0; i < values.Length; i++) dbcmd.Parameters.Add(new SqliteParameter("@p" + i, values[i]));
        // The reader is never read or disposed; the statement runs when ExecuteReader is called.
        dbcmd.ExecuteReader();
        return true;
    }
}
