// Stand-in for Photon Unity Networking's Photon.MonoBehaviour, PhotonView, PhotonTargets, PhotonMessageInfo
// and PhotonStream (the older API this game calls). Written from the game's callers.
using System.Collections.Generic;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView
		{
			get { return (PhotonView) GetComponent(typeof(PhotonView)); }
		}
	}
}

public enum PhotonTargets
{
	All,
	Others,
	MasterClient,
	AllBuffered,
	OthersBuffered
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	// The component whose OnPhotonSerializeView writes and reads this object's state.
	public UnityEngine.Component observed;
	// The player who instantiated the object; null for an object of the scene.
	public PhotonPlayer owner;
	// The first view ID of the object PhotonNetwork.Instantiate made; 0 for an object of the scene.
	public int instantiationId;
	int id;

	public int viewID
	{
		get { return id; }
		set
		{
			PhotonNetwork.networkingPeer.Unregister(this);
			id = value;
			PhotonNetwork.networkingPeer.Register(this);
		}
	}

	// Objects of the scene belong to the master client (and to this client outside a room).
	public bool isMine
	{
		get { return owner == null ? PhotonNetwork.room == null || PhotonNetwork.player.isMasterClient : owner.isLocal; }
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, parameters);
	}

	void OnDestroy()
	{
		PhotonNetwork.networkingPeer.Unregister(this);
	}

	// The observed component on this object (a copy made by Instantiate may still name the prefab's).
	internal UnityEngine.Component Observed
	{
		get
		{
			if (observed == null || observed.gameObject == gameObject)
				return observed;
			return GetComponent(observed.GetType());
		}
	}
}

public class PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly double timestamp;
	public readonly PhotonView photonView;

	public PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView photonView)
	{
		this.sender = sender;
		this.timestamp = timestamp;
		this.photonView = photonView;
	}
}

// The values one OnPhotonSerializeView writes, read back in the same order by the copies of the object.
public class PhotonStream
{
	readonly bool write;
	readonly List<object> data;
	int next;

	public PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		data = incomingData == null ? new List<object>() : new List<object>(incomingData);
	}

	public bool isWriting
	{
		get { return write; }
	}

	public bool isReading
	{
		get { return !write; }
	}

	public int Count
	{
		get { return data.Count; }
	}

	public void SendNext(object value)
	{
		if (!write)
		{
			UnityEngine.Debug.LogError("PhotonStream: SendNext on a stream that is reading.");
			return;
		}
		data.Add(value);
	}

	public object ReceiveNext()
	{
		if (write || next >= data.Count)
		{
			UnityEngine.Debug.LogError("PhotonStream: ReceiveNext with nothing left to read.");
			return null;
		}
		return data[next++];
	}

	public object[] ToArray()
	{
		return data.ToArray();
	}
}
