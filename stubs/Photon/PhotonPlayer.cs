// Stand-in for Photon Unity Networking's PhotonPlayer and Room (the older API this game calls, with its
// property helpers GetProperty/UpdateProperty/CacheProperties). Client and server share these objects in
// this process; written from the game's callers.
using System.Collections;
using System.Collections.Generic;

// Properties as Photon keeps them: the server's table (customProperties, what every client sees) and this
// client's local table, which can hold values not sent yet (CacheProperties).
public abstract class PhotonProperties
{
	public readonly Hashtable customProperties = new Hashtable();
	readonly Hashtable local = new Hashtable();

	public object GetProperty(object key)
	{
		return local[key];
	}

	public T GetProperty<T>(object key)
	{
		return (T) local[key];
	}

	// A copy: the callers change it and send it back.
	public Hashtable GetProperties()
	{
		return new Hashtable(local);
	}

	// Keeps the values locally without sending them.
	public void CacheProperties(Hashtable properties)
	{
		if (properties != null)
			foreach (DictionaryEntry entry in properties)
				local[entry.Key] = entry.Value;
	}

	// Resets the local table to the given values (sent by the next UpdateProperties).
	public void ClearProperties(Hashtable properties)
	{
		local.Clear();
		CacheProperties(properties);
	}

	// Sends these values to the server, which merges them; a null value removes the key.
	public void SetProperties(Hashtable properties)
	{
		if (properties == null)
			return;
		foreach (DictionaryEntry entry in new Hashtable(properties))
		{
			if (entry.Value == null)
			{
				customProperties.Remove(entry.Key);
				local.Remove(entry.Key);
			}
			else
				customProperties[entry.Key] = local[entry.Key] = entry.Value;
		}
	}

	// Merges the values into the local table and sends the whole table (null sends it unchanged).
	public void UpdateProperties(Hashtable properties)
	{
		CacheProperties(properties);
		foreach (object key in new ArrayList(customProperties.Keys))
			if (!local.ContainsKey(key))
				customProperties.Remove(key);
		SetProperties(local);
	}

	public void UpdateProperty(object key, object value)
	{
		UpdateProperties(new Hashtable { { key, value } });
	}
}

public class PhotonPlayer : PhotonProperties
{
	public readonly bool isLocal;
	internal int lastViewNumber;

	internal PhotonPlayer(bool isLocal, int id, string name)
	{
		this.isLocal = isLocal;
		ID = id;
		this.name = name;
	}

	// The actor number in the current room; -1 outside a room.
	public int ID { get; internal set; }

	public string name { get; set; }

	public bool isMasterClient
	{
		get { return PhotonNetwork.room != null && PhotonNetwork.room.master == this; }
	}

	public override string ToString()
	{
		return name;
	}
}

public class Room : PhotonProperties
{
	public readonly string name;
	public byte maxPlayers;
	public bool open;
	public bool visible;
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal readonly List<PhotonRpc> buffer = new List<PhotonRpc>();
	internal PhotonPlayer master;
	internal int lastActorNumber;

	internal Room(string name, bool visible, bool open, byte maxPlayers)
	{
		this.name = name;
		this.visible = visible;
		this.open = open;
		this.maxPlayers = maxPlayers;
	}

	public int playerCount
	{
		get { return players.Count; }
	}

	// The line the lobby lists for this room.
	public string Description
	{
		get { return name + " (" + playerCount + "/" + maxPlayers + ")" + (open ? string.Empty : " closed"); }
	}

	// The game's properties as the server holds them.
	public Hashtable GetAllGameProperties()
	{
		return new Hashtable(customProperties);
	}

	internal PhotonPlayer Add(PhotonPlayer player)
	{
		player.ID = ++lastActorNumber;
		players.Add(player);
		if (master == null)
			master = player;
		return player;
	}

	// Removes the player; the lowest remaining actor number becomes master when the master leaves.
	// Returns true when the master changed.
	internal bool Remove(PhotonPlayer player)
	{
		players.Remove(player);
		buffer.RemoveAll(rpc => rpc.sender == player);
		if (master != player)
			return false;
		master = null;
		foreach (PhotonPlayer other in players)
			if (master == null || other.ID < master.ID)
				master = other;
		return master != null;
	}
}
