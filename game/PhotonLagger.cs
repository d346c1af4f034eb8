/*
 * Drives Photon's network simulation from inspector values. Each frame it pushes the jitter, lag
 * and loss settings for both directions into the peer's simulation set. It then copies the
 * lost-packet counters back for viewing.
 */
using UnityEngine;

public class PhotonLagger : MonoBehaviour {

	ExitGames.Client.Photon.NetworkSimulationSet lagger;

	[Space(15f)]
	public int incomingJitter;
	public int incomingLag;
	public int incomingLossPercentage;

	[Space(15f)]
	public int outgoingJitter;
	public int outgoingLag;
	public int outgoingLossPercentage;
	
	public int incomingPackagesLost;
	public int outgoingPackagesLost;

	public bool simulationEnabled = true;

	// Behaviour

	void Update() {
		// The peer's set takes the inspector fields every frame.
		lagger = PhotonNetwork.networkingPeer.NetworkSimulationSettings;

		lagger.IncomingJitter = incomingJitter;
		lagger.IncomingLag = incomingLag;
		lagger.IncomingLossPercentage = incomingLossPercentage;

		lagger.OutgoingJitter = outgoingJitter;
		lagger.OutgoingLag = outgoingLag;
		lagger.OutgoingLossPercentage = outgoingLossPercentage;

		lagger.IsSimulationEnabled = simulationEnabled;

		// These two fields are read back every frame, so edits made to them in the inspector are
		// overwritten on the next Update.
		incomingPackagesLost = lagger.LostPackagesIn;
		outgoingPackagesLost = lagger.LostPackagesOut;
	}
}
