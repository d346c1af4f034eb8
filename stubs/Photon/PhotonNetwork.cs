// Stand-in for Photon Unity Networking's PhotonNetwork (the older API this game calls) together with the
// game server it talks to, both in this process: connection, lobby, rooms, players, RPCs, Instantiate and
// Destroy, and the Photon callbacks sent to the scene's MonoBehaviours. No network traffic at all: the
// server's answers arrive on a later frame (PhotonHandler). The Simulate* methods are what the server would
// announce of other players, for the host and the tests. Written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum ConnectionState
{
	Disconnected,
	Connecting,
	Connected,
	Disconnecting
}

public enum DisconnectCause
{
	ExceptionOnConnect,
	TimeoutDisconnect
}

public static class PhotonNetwork
{
	// The game's own status of its network screens.
	public enum NetworkStatus
	{
		Offline,
		InLobby,
		InRoom,
		InGame
	}

	public static NetworkStatus status;
	// The server from the Photon settings; the server of this stand-in answers on this machine only.
	public static string serverAddress = "localhost:5055";
	public static bool isMessageQueueRunning = true;
	public static int sendRateOnSerialize = 10;

	public static NetworkingPeer networkingPeer;
	public static ConnectionState connectionState { get; private set; }
	public static PhotonPlayer player { get; private set; }
	public static Room room { get; private set; }

	static List<Room> rooms;
	static double nextSerialize;

	static PhotonNetwork()
	{
		Reset();
	}

	// Forgets the connection, the rooms and the players (a fresh client and server).
	public static void Reset()
	{
		networkingPeer = new NetworkingPeer();
		connectionState = ConnectionState.Disconnected;
		player = new PhotonPlayer(true, -1, player == null ? string.Empty : player.name);
		room = null;
		rooms = new List<Room>();
		isMessageQueueRunning = true;
		status = NetworkStatus.Offline;
		nextSerialize = 0;
	}

	public static string playerName
	{
		get { return player.name; }
		set { player.name = value; }
	}

	public static PhotonPlayer masterClient
	{
		get { return room == null ? null : room.master; }
	}

	public static bool isMasterClient
	{
		get { return player.isMasterClient; }
	}

	// The players of the room by actor number; outside a room, this client alone.
	public static List<PhotonPlayer> playerList
	{
		get
		{
			if (room == null)
				return new List<PhotonPlayer> { player };
			List<PhotonPlayer> list = new List<PhotonPlayer>(room.players);
			list.Sort((a, b) => a.ID.CompareTo(b.ID));
			return list;
		}
	}

	// The server's clock in seconds.
	public static double time
	{
		get { return Time.realtimeSinceStartup; }
	}

	// The visible rooms of the lobby (connected and in no room).
	public static Room[] GetRoomList()
	{
		if (connectionState != ConnectionState.Connected || room != null)
			return new Room[0];
		return rooms.FindAll(r => r.visible).ToArray();
	}

	// Connection

	public static bool ConnectUsingSettings()
	{
		if (connectionState != ConnectionState.Disconnected)
		{
			Debug.LogWarning("ConnectUsingSettings: only while disconnected (" + connectionState + ").");
			return false;
		}
		connectionState = ConnectionState.Connecting;
		Answer(delegate
		{
			if (!IsThisMachine(serverAddress))
			{
				connectionState = ConnectionState.Disconnected;
				SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
				return;
			}
			connectionState = ConnectionState.Connected;
			SendMonoMessage("OnConnectedToPhoton");
			SendMonoMessage("OnReceivedRoomList");
		});
		return true;
	}

	static bool IsThisMachine(string address)
	{
		string host = (address ?? string.Empty).Trim();
		if (host.StartsWith("["))
			host = host.Substring(1, Math.Max(host.IndexOf(']') - 1, 0));
		else if (host.IndexOf(':') == host.LastIndexOf(':') && host.Contains(":"))
			host = host.Substring(0, host.IndexOf(':'));
		return host == "localhost" || host.StartsWith("127.") || host == "::1" || string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
	}

	public static void Disconnect()
	{
		if (connectionState == ConnectionState.Disconnected)
			return;
		connectionState = ConnectionState.Disconnecting;
		Answer(delegate
		{
			if (room != null)
				LeaveRoomHere();
			connectionState = ConnectionState.Disconnected;
			SendMonoMessage("OnDisconnectedFromPhoton");
		});
	}

	// The server stops answering: the room is left and the client is disconnected at once.
	public static void SimulateConnectionLost()
	{
		if (connectionState == ConnectionState.Disconnected)
			return;
		networkingPeer.ClearIncoming();
		if (room != null)
			LeaveRoomHere();
		connectionState = ConnectionState.Disconnected;
		SendMonoMessage("OnConnectionFail", DisconnectCause.TimeoutDisconnect);
		SendMonoMessage("OnDisconnectedFromPhoton");
	}

	// Rooms

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
	{
		if (!InLobby("CreateRoom"))
			return false;
		Answer(delegate
		{
			if (!InLobby("CreateRoom"))
				return;
			string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
			if (rooms.Exists(r => r.name == name))
			{
				SendMonoMessage("OnPhotonCreateGameFailed");
				return;
			}
			Room created = new Room(name, isVisible, isOpen, (byte) maxPlayers);
			rooms.Add(created);
			created.Add(player);
			room = created;
			SendMonoMessage("OnCreatedRoom");
			SendMonoMessage("OnJoinedRoom");
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!InLobby("JoinRoom"))
			return false;
		Answer(delegate
		{
			if (!InLobby("JoinRoom"))
				return;
			Room found = rooms.Find(r => r.name == roomName);
			if (found == null || !found.open || (found.maxPlayers > 0 && found.playerCount >= found.maxPlayers))
			{
				Debug.LogWarning("JoinRoom failed: " + roomName + (found == null ? " does not exist." : " is closed or full."));
				SendMonoMessage("OnPhotonJoinRoomFailed");
				return;
			}
			found.Add(player);
			room = found;
			SendMonoMessage("OnJoinedRoom");
			// The server hands the buffered RPCs to the newcomer.
			foreach (PhotonRpc rpc in new List<PhotonRpc>(found.buffer))
				Execute(rpc.view, rpc.method, rpc.parameters, rpc.sender, rpc.timestamp);
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (room == null)
			return false;
		Answer(delegate
		{
			if (room != null)
			{
				LeaveRoomHere();
				SendMonoMessage("OnLeftRoom");
				SendMonoMessage("OnReceivedRoomList");
			}
		});
		return true;
	}

	// The master client closes a player's connection: that player leaves the room.
	public static void CloseConnection(PhotonPlayer kicked)
	{
		if (!isMasterClient)
		{
			Debug.LogError("CloseConnection: only the master client can kick players.");
			return;
		}
		if (kicked == player)
			LeaveRoom();
		else
			SimulateLeave(kicked);
	}

	static bool InLobby(string operation)
	{
		if (connectionState == ConnectionState.Connected && room == null)
			return true;
		Debug.LogError(operation + ": only when connected and in no room (" + connectionState + (room == null ? "" : ", in room " + room.name) + ").");
		return false;
	}

	// This client leaves its room: the server passes the master role on, and the objects made by the network
	// go from this client's scene.
	static void LeaveRoomHere()
	{
		Room left = room;
		left.Remove(player);
		if (left.playerCount == 0)
			rooms.Remove(left);
		foreach (GameObject go in networkingPeer.Instantiated)
			DestroyHere(go);
		room = null;
		player.ID = -1;
	}

	// Other players, as the server announces them

	// A room made by another player, listed in the lobby.
	public static Room SimulateCreateRoom(string roomName, string hostName, int maxPlayers = 8)
	{
		Room created = new Room(roomName, true, true, (byte) maxPlayers);
		created.Add(new PhotonPlayer(false, -1, hostName));
		rooms.Add(created);
		RoomListChanged();
		return created;
	}

	// Another player joins this client's room (or the given room) with these properties.
	public static PhotonPlayer SimulateJoin(string name, Hashtable properties = null, Room into = null)
	{
		Room target = into ?? room;
		if (target == null)
		{
			Debug.LogError("SimulateJoin: no room to join.");
			return null;
		}
		PhotonPlayer joined = target.Add(new PhotonPlayer(false, -1, name));
		joined.UpdateProperties(properties);
		if (target == room)
			ServerEvent(delegate { SendMonoMessage("OnPhotonPlayerConnected", joined); });
		else
			RoomListChanged();
		return joined;
	}

	// Another player leaves (or is kicked from) its room: its objects go, the master role passes on.
	public static void SimulateLeave(PhotonPlayer left)
	{
		Room from = rooms.Find(r => r.players.Contains(left));
		if (from == null || left.isLocal)
			return;
		bool masterSwitched = from.Remove(left);
		if (from.playerCount == 0)
			rooms.Remove(from);
		if (from != room)
		{
			RoomListChanged();
			return;
		}
		ServerEvent(delegate
		{
			foreach (PhotonView view in networkingPeer.Views)
				if (view.owner == left && view.instantiationId == view.viewID)
					DestroyHere(view.gameObject);
			if (masterSwitched)
				SendMonoMessage("OnMasterClientSwitched", from.master);
			SendMonoMessage("OnPhotonPlayerDisconnected", left);
		});
	}

	// An RPC another player sent through the server.
	public static void SimulateRPC(PhotonPlayer sender, PhotonView view, string methodName, PhotonTargets target, params object[] parameters)
	{
		if (room == null || !room.players.Contains(sender))
			return;
		double sent = time;
		if (target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered)
			room.buffer.Add(new PhotonRpc { view = view, method = methodName, parameters = parameters, target = target, sender = sender, timestamp = sent });
		if (target == PhotonTargets.MasterClient && !isMasterClient)
			return;
		ServerEvent(delegate { Execute(view, methodName, parameters, sender, sent); });
	}

	// An object another player instantiated through the network (its copy in this client's scene).
	public static GameObject SimulateInstantiate(PhotonPlayer owner, GameObject prefab, Vector3 position, Quaternion rotation)
	{
		if (room == null || !room.players.Contains(owner))
			return null;
		return InstantiateHere(owner, prefab, position, rotation);
	}

	// The state another player's object sent (what its OnPhotonSerializeView wrote), read by this client's
	// copy; unreliable, so the simulated loss can drop it.
	public static void SimulateSerialize(PhotonView view, params object[] data)
	{
		double sent = time;
		networkingPeer.Receive(delegate { Serialize(view, new PhotonStream(false, data), sent); }, false, false);
	}

	// RPCs

	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		if (room == null)
		{
			Debug.LogError("RPC " + methodName + ": only inside a room.");
			return;
		}
		PhotonRpc rpc = new PhotonRpc { view = view, method = methodName, parameters = parameters, target = target, sender = player, timestamp = time };
		bool local = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && isMasterClient);
		bool others = room.playerCount > 1 && !(target == PhotonTargets.MasterClient && isMasterClient);
		if (target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered)
			room.buffer.Add(rpc);
		if (others)
		{
			networkingPeer.Send(true);
			networkingPeer.sentRpcs.Add(rpc);
		}
		if (local)
			Execute(view, methodName, parameters, player, rpc.timestamp);
	}

	// Removes this client's buffered RPCs from the room.
	public static void RemoveRPCs()
	{
		if (room != null)
			room.buffer.RemoveAll(rpc => rpc.sender == player);
	}

	// Calls the [RPC] methods of that name on the view's object whose parameters take these values (and a
	// PhotonMessageInfo after them when they ask for one); a coroutine is started.
	static void Execute(PhotonView view, string methodName, object[] parameters, PhotonPlayer sender, double timestamp)
	{
		if (view == null)
			return;
		object[] values = parameters ?? new object[0];
		bool found = false;
		foreach (UnityEngine.Component component in view.GetComponents(typeof(UnityEngine.MonoBehaviour)))
		{
			foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				object[] arguments;
				if (method.Name != methodName || !IsRpc(method) || (arguments = Arguments(method, values, new PhotonMessageInfo(sender, timestamp, view))) == null)
					continue;
				found = true;
				object result;
				try
				{
					result = method.Invoke(component, arguments);
				}
				catch (TargetInvocationException e)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					throw;
				}
				if (result is IEnumerator)
					((UnityEngine.MonoBehaviour) component).StartCoroutine((IEnumerator) result);
				break;
			}
		}
		if (!found)
			Debug.LogError("PhotonView " + view.viewID + " (" + view.name + ") has no [RPC] method " + methodName + " taking these parameters.");
	}

	static bool IsRpc(MethodInfo method)
	{
		foreach (object attribute in method.GetCustomAttributes(true))
			if (attribute.GetType().Name == "RPC" || attribute.GetType().Name == "RPCAttribute")
				return true;
		return false;
	}

	static object[] Arguments(MethodInfo method, object[] values, PhotonMessageInfo info)
	{
		ParameterInfo[] wanted = method.GetParameters();
		object[] arguments = new object[wanted.Length];
		for (int i = 0; i < wanted.Length; i++)
		{
			Type type = wanted[i].ParameterType;
			if (i < values.Length)
			{
				if (values[i] == null ? type.IsValueType : !type.IsInstanceOfType(values[i]))
					return null;
				arguments[i] = values[i];
			}
			else if (i == values.Length && type == typeof(PhotonMessageInfo))
				arguments[i] = info;
			else if (wanted[i].IsOptional)
				arguments[i] = wanted[i].DefaultValue;
			else
				return null;
		}
		return values.Length <= wanted.Length ? arguments : null;
	}

	// Instantiate and Destroy

	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation, int group)
	{
		if (room == null)
		{
			Debug.LogError("PhotonNetwork.Instantiate " + prefab.name + ": only inside a room.");
			return null;
		}
		GameObject go = InstantiateHere(player, prefab, position, rotation);
		if (go != null && room.playerCount > 1)
			networkingPeer.Send(true);
		return go;
	}

	// The copy gets the owner's next view IDs; its object is known by the first one.
	static GameObject InstantiateHere(PhotonPlayer owner, GameObject prefab, Vector3 position, Quaternion rotation)
	{
		if (prefab.GetComponent(typeof(PhotonView)) == null)
		{
			Debug.LogError("PhotonNetwork.Instantiate " + prefab.name + ": the prefab needs a PhotonView.");
			return null;
		}
		GameObject go = (GameObject) UnityEngine.Object.Instantiate(prefab, position, rotation);
		PhotonView first = null;
		foreach (PhotonView view in go.GetComponents(typeof(PhotonView)))
		{
			view.owner = owner;
			view.viewID = owner.ID * 1000 + ++owner.lastViewNumber;
			if (first == null)
				first = view;
			view.instantiationId = first.viewID;
		}
		networkingPeer.AddInstantiated(first.viewID, go);
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(owner, time, first), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	// Only the owner or the master client destroys an object made by PhotonNetwork.Instantiate.
	public static void Destroy(GameObject go)
	{
		if (go == null)
			return;
		PhotonView view = (PhotonView) go.GetComponent(typeof(PhotonView));
		if (view == null || networkingPeer.GetInstantiatedObjectsId(go) < 0)
		{
			Debug.LogError("PhotonNetwork.Destroy " + go.name + ": not made by PhotonNetwork.Instantiate.");
			return;
		}
		if (!view.isMine && !isMasterClient)
		{
			Debug.LogError("PhotonNetwork.Destroy " + go.name + ": only its owner or the master client.");
			return;
		}
		DestroyHere(go);
		if (room != null && room.playerCount > 1)
			networkingPeer.Send(true);
	}

	// The master client removes every object made by the network, another client its own.
	public static void RemoveAllInstantiatedObjects()
	{
		foreach (GameObject go in networkingPeer.Instantiated)
		{
			PhotonView view = go == null ? null : (PhotonView) go.GetComponent(typeof(PhotonView));
			if (go == null || isMasterClient || (view != null && view.isMine))
				DestroyHere(go);
		}
	}

	static void DestroyHere(GameObject go)
	{
		networkingPeer.RemoveInstantiated(go);
		if (go == null)
			return;
		if (room != null)
			foreach (PhotonView view in go.GetComponents(typeof(PhotonView)))
				room.buffer.RemoveAll(rpc => rpc.view == view);
		UnityEngine.Object.Destroy(go);
	}

	// The frame's work (PhotonHandler.Update): hands over the server's answers that are due and, at the send
	// rate, has this client's observed objects write their state for the other players.
	public static void Service()
	{
		networkingPeer.DispatchIncoming();
		if (room == null || room.playerCount < 2 || time < nextSerialize)
			return;
		nextSerialize = time + 1.0 / sendRateOnSerialize;
		foreach (PhotonView view in networkingPeer.Views)
		{
			if (view == null || !view.isMine || view.Observed == null)
				continue;
			PhotonStream stream = new PhotonStream(true, null);
			Serialize(view, stream, time);
			if (stream.Count > 0)
				networkingPeer.Send(false);
		}
	}

	static void Serialize(PhotonView view, PhotonStream stream, double timestamp)
	{
		if (view == null || view.Observed == null)
			return;
		MethodInfo method = view.Observed.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (method != null)
			method.Invoke(view.Observed, new object[] { stream, new PhotonMessageInfo(view.owner, timestamp, view) });
	}

	// Callbacks

	// The answer of the server to this client's operation.
	static void Answer(Action deliver)
	{
		StartHandler();
		networkingPeer.Receive(deliver, true, true);
	}

	// An event of the server about other players.
	static void ServerEvent(Action deliver)
	{
		StartHandler();
		networkingPeer.Receive(deliver, true, false);
	}

	static void RoomListChanged()
	{
		if (connectionState == ConnectionState.Connected && room == null)
			ServerEvent(delegate { SendMonoMessage("OnReceivedRoomListUpdate"); });
	}

	static void StartHandler()
	{
		if (UnityEngine.Object.FindObjectOfType(typeof(PhotonHandler)) != null)
			return;
		GameObject go = new GameObject("PhotonMono");
		go.AddComponent(typeof(PhotonHandler));
		UnityEngine.Object.DontDestroyOnLoad(go);
	}

	// Sends the callback to every object that has a MonoBehaviour, as SendMessage does.
	static void SendMonoMessage(string methodName, params object[] value)
	{
		HashSet<GameObject> objects = new HashSet<GameObject>();
		foreach (UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
			objects.Add(((UnityEngine.Component) found).gameObject);
		foreach (GameObject go in objects)
		{
			if (go == null)
				continue;
			if (value.Length == 0)
				go.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
			else
				go.SendMessage(methodName, value[0], SendMessageOptions.DontRequireReceiver);
		}
	}
}

// Runs PhotonNetwork.Service every frame (created by the first connection and kept across levels).
public class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update()
	{
		PhotonNetwork.Service();
	}
}
