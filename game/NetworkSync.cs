/*
 * Lighter Photon sync for any object. The owner sends position and rotation, and other clients
 * ease toward the last received values at interpolationSpeed times the frame time. They snap
 * straight to the position when they are more than desynchronizationDistanceLimit units away.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(PhotonView))]
public class NetworkSync : Photon.MonoBehaviour
{
	Vector3 syncedPosition = Vector3.zero;
	Quaternion syncedRotation = Quaternion.identity;
	public float interpolationSpeed = 10;
	public int desynchronizationDistanceLimit = 5;

	public virtual void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
		}
		else
		{
			syncedPosition = (Vector3) stream.ReceiveNext();
			syncedRotation = (Quaternion) stream.ReceiveNext();
		}
	}

	public virtual void Update ()
	{
		if (! photonView.isMine)
		{
			if (Vector3.Distance(transform.position, syncedPosition) > desynchronizationDistanceLimit)
				transform.position = syncedPosition;
			// At 60 fps with speed 10, each frame covers about a sixth of the remaining gap.
			transform.position = Vector3.Lerp(transform.position, syncedPosition, Time.deltaTime * interpolationSpeed);
			transform.rotation = Quaternion.Lerp(transform.rotation, syncedRotation, Time.deltaTime * interpolationSpeed);
		}
	}
}
