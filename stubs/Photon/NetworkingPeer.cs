// Stand-in for Photon's network peer (PUN's NetworkingPeer and ExitGames.Client.Photon.NetworkSimulationSet).
// No traffic leaves the process: what the server would answer is queued and handed over on a later frame,
// after the simulated lag, and the simulated loss drops or resends the packets. Written from the callers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	// Lag and jitter in milliseconds, loss in percent, for each direction; the lost-packet counters.
	public class NetworkSimulationSet
	{
		public bool IsSimulationEnabled { get; set; }
		public int OutgoingLag { get; set; }
		public int OutgoingJitter { get; set; }
		public int OutgoingLossPercentage { get; set; }
		public int IncomingLag { get; set; }
		public int IncomingJitter { get; set; }
		public int IncomingLossPercentage { get; set; }
		public int LostPackagesOut { get; internal set; }
		public int LostPackagesIn { get; internal set; }
	}
}

// One RPC as sent: kept in the room's buffer (the *Buffered targets) and in the peer's log of what went out.
public class PhotonRpc
{
	public PhotonView view;
	public string method;
	public object[] parameters;
	public PhotonTargets target;
	public PhotonPlayer sender;
	public double timestamp;
}

public class NetworkingPeer
{
	// A reliable packet given up after this many sends (the connection would time out).
	const int MaxResends = 10;

	readonly ExitGames.Client.Photon.NetworkSimulationSet simulation = new ExitGames.Client.Photon.NetworkSimulationSet();
	readonly System.Random random = new System.Random();
	readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
	readonly Dictionary<int, GameObject> instantiated = new Dictionary<int, GameObject>();
	readonly Queue<KeyValuePair<double, Action>> incoming = new Queue<KeyValuePair<double, Action>>();
	double lastDue;

	// The RPCs this client sent to other players.
	public readonly List<PhotonRpc> sentRpcs = new List<PhotonRpc>();

	public ExitGames.Client.Photon.NetworkSimulationSet NetworkSimulationSettings
	{
		get { return simulation; }
	}

	public bool IsSimulationEnabled
	{
		get { return simulation.IsSimulationEnabled; }
		set { simulation.IsSimulationEnabled = value; }
	}

	// The server runs in this process: the round trip is the simulated lag only.
	public int RoundTripTime
	{
		get { return simulation.IsSimulationEnabled ? simulation.OutgoingLag + simulation.IncomingLag : 0; }
	}

	public int GetInstantiatedObjectsId(GameObject go)
	{
		if (go != null)
			foreach (KeyValuePair<int, GameObject> entry in instantiated)
				if (entry.Value == go)
					return entry.Key;
		return -1;
	}

	public GameObject RetrieveInstantiatedGO(int id)
	{
		GameObject go;
		return instantiated.TryGetValue(id, out go) && go != null ? go : null;
	}

	internal PhotonView GetView(int viewID)
	{
		PhotonView view;
		return views.TryGetValue(viewID, out view) && view != null ? view : null;
	}

	internal List<PhotonView> Views
	{
		get { return new List<PhotonView>(views.Values); }
	}

	internal List<GameObject> Instantiated
	{
		get { return new List<GameObject>(instantiated.Values); }
	}

	internal void Register(PhotonView view)
	{
		if (view.viewID != 0)
			views[view.viewID] = view;
	}

	internal void Unregister(PhotonView view)
	{
		PhotonView known;
		if (view.viewID != 0 && views.TryGetValue(view.viewID, out known) && known == view)
			views.Remove(view.viewID);
	}

	internal void AddInstantiated(int id, GameObject go)
	{
		instantiated[id] = go;
	}

	internal void RemoveInstantiated(GameObject go)
	{
		instantiated.Remove(GetInstantiatedObjectsId(go));
	}

	// A packet to the server: counts the simulated losses (a reliable one is sent again).
	internal void Send(bool reliable)
	{
		Leg(simulation.OutgoingLag, simulation.OutgoingJitter, simulation.OutgoingLossPercentage, false, reliable);
	}

	// A packet from the server, handed over once its delay has passed; an answer to this client's own
	// operation also takes the outgoing leg. A lost unreliable packet never arrives.
	internal void Receive(Action deliver, bool reliable, bool answer)
	{
		double delay = answer ? Leg(simulation.OutgoingLag, simulation.OutgoingJitter, simulation.OutgoingLossPercentage, false, reliable) : 0;
		if (delay >= 0)
		{
			double back = Leg(simulation.IncomingLag, simulation.IncomingJitter, simulation.IncomingLossPercentage, true, reliable);
			delay = back < 0 ? -1 : delay + back;
		}
		if (delay < 0)
			return;
		// Packets are handed over in the order they were sent.
		lastDue = Math.Max(lastDue, PhotonNetwork.time + delay / 1000);
		incoming.Enqueue(new KeyValuePair<double, Action>(lastDue, deliver));
	}

	// The delay of one direction in milliseconds, -1 when the packet is lost for good.
	double Leg(int lag, int jitter, int loss, bool isIncoming, bool reliable)
	{
		if (!simulation.IsSimulationEnabled)
			return 0;
		double delay = 0;
		for (int send = 0; send < MaxResends; send++)
		{
			delay += lag + random.Next(Math.Max(jitter, 0) + 1);
			if (random.Next(100) >= loss)
				return delay;
			if (isIncoming)
				simulation.LostPackagesIn++;
			else
				simulation.LostPackagesOut++;
			if (!reliable)
				break;
		}
		return -1;
	}

	// Hands over the packets that are due while the message queue runs.
	internal void DispatchIncoming()
	{
		while (PhotonNetwork.isMessageQueueRunning && incoming.Count > 0 && incoming.Peek().Key <= PhotonNetwork.time)
			incoming.Dequeue().Value();
	}

	internal void ClearIncoming()
	{
		incoming.Clear();
	}
}
