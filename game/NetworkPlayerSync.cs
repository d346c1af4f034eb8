/*
 * Synchronises a player character over Photon. The owning client writes animation, position,
 * rotation and statistics into the stream. Remote copies store each packet as a timestamped
 * snapshot in a 20-slot ring buffer. Each frame, a remote copy renders the state
 * limitInterpolation seconds behind Photon's clock. It interpolates between snapshots when the
 * newest one is later than that time and otherwise extrapolates from the last two. When neither
 * gives a state, it eases straight toward the newest snapshot.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(PhotonView))]
public class NetworkPlayerSync : Photon.MonoBehaviour
{
	Creature creature;
	CharacterController ctrl;
	CreatureStats creatureStats;
	string syncedAnimation = "idle1";
	Vector3 syncedPosition = Vector3.zero;
	Quaternion syncedRotation = Quaternion.identity;
	Vector2 syncedHealth = Vector2.zero;
	Vector2 syncedMana = Vector2.zero;
	bool syncedVisibility = true;
	/// <summary>
	/// GetAnimationState checks every name. When several are playing, the last one in this list is
	/// sent; when none is playing, the first entry is sent.
	/// </summary>
	public string[] animations = new string[] {"idle1", "idle2", "idle3", "idlefight", "walk1", "run", "jump", "jumpwalk", "jumprun", "falling", "dash", "unsheet", "drain", "melee1", "cast1", "cast2", "cast3", "cast4", "melee2", "melee3", "block", "lightattack1", "lightattack2", "lightattack3", "strongattack1", "strongattack2", "strongattack3", "hurt1", "hurt2", "stun", "death1", "ladderbottom", "laddercycle", "laddertop", "opendoor", "push", "grab", "grabidle", "energize", "ledge", "idlerope", "walkrope", "bed1", "bed2", "meditation", "meditation2"};
	public bool syncing = true;
	public int networkID = -1;
	public int networkObjectID = -1;
	public string playerName = string.Empty;
	public bool managePosition = true;
	public bool manageRotation = true;
	public bool manageAnimation = true;
	public bool manageStatistics = true;
	/// <summary>
	/// Seconds the rendered state lags PhotonNetwork.time, which gives snapshots time to arrive on
	/// both sides of the render time.
	/// </summary>
	public float limitInterpolation = 0.1f;
	/// <summary>
	/// Extrapolation is used only while less than this many seconds have passed since the
	/// second-to-last snapshot. Past that, EmergencyExtrapolation eases toward the newest snapshot.
	/// </summary>
	public float limitExtrapolation = 0.5f;
	public float speedSlerp = 0.1f;
	/// <summary>
	/// Slot of the newest snapshot; it stays -1 until the first snapshot is stored.
	/// </summary>
	int lastStateIndex = -1;
	/// <summary>
	/// Ring buffer of snapshots. Slots stay null until written, and once all 20 hold one, each new
	/// snapshot replaces the oldest.
	/// </summary>
	public NetworkPlayerState[] states = new NetworkPlayerState[20];

	public virtual void OnGUI ()
	{
		string label = playerName + " [" + creature.statistics.model + "]\n" + creature.statistics.health.x + "/" + creature.statistics.health.y + "\n" + networkID + ":" + networkObjectID;
		GUI.Label(new Rect(Camera.main.WorldToScreenPoint(transform.position).x - 50, Screen.height - Camera.main.WorldToScreenPoint(transform.position).y, 200, 200), label);
	}

	public virtual void Start ()
	{
		if (photonView.isMine)
		{
			if (GetComponent<Player>())
				gameObject.tag = "Player";
					
			PlayerManager.GetStats();
		}
		else
		{
			// Remote copies drop their AudioListener and disable Creature, leaving movement and
			// animation to the network data.
			gameObject.tag = "Remote";
			Object.Destroy((AudioListener)GetComponent(typeof(AudioListener)));
			if ((Creature) GetComponent(typeof(Creature)))
				((Creature) GetComponent(typeof(Creature))).enabled = false;
		}

		creatureStats = (CreatureStats) gameObject.AddComponent(typeof(CreatureStats));
		creature = (Creature) GetComponent(typeof(Creature));
		ctrl = (CharacterController) GetComponent(typeof(CharacterController));
		// For example, a name such as Hero(Clone) becomes Hero(Player) or Hero(Remote), depending
		// on the tag set above.
		gameObject.name = gameObject.name.Replace("Clone", gameObject.tag);
		UpdateObjectID();
		
		string teamName = "Team" + NetworkManager.Player.GetProperty("Team");
		GameObject flagObject = GameObject.Find("Flag-" + teamName);
		// Each copy starts at the flag named Flag-Team plus the Team property of
		// NetworkManager.Player.
		transform.position = flagObject.transform.position;
	
		Hashtable msg = new Hashtable();
		msg["event"] = "playerenterworld";
		msg["senderID"] = networkID;
		creatureStats.SetPlayer(photonView.owner);
		if (gameObject.tag == "Player")
			GameObject.Find("$NetworkManager").SendMessage("SendGameEvent", msg);
	}

	public virtual void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		if (! syncing)
			return;

		// Values are read back in the order they are written, so both sides need the same manage
		// flags. A mismatch shifts every later value.
		if (stream.isWriting)
		{
			if (manageAnimation)
				stream.SendNext(GetAnimationState());
			if (managePosition)
				stream.SendNext(transform.position);
			if (manageRotation)
				stream.SendNext(transform.rotation);
			if (manageStatistics)
			{
				stream.SendNext(creature.statistics.health);
				stream.SendNext(creature.statistics.mana);
				stream.SendNext(creature.multiplayerVisible);
				// The last attacker goes on the wire as an id, which the reader turns back into an
				// object.
				stream.SendNext(NetworkManager.Get().GameObjectToID(creature.lastAttacker));
			}
			creatureStats.SetHealth(creature.statistics.health);
			creatureStats.SetMana(creature.statistics.mana);
		}	
		else
		{
			if (manageAnimation)
				syncedAnimation = (string) stream.ReceiveNext();

			if (managePosition)
				syncedPosition = (Vector3) stream.ReceiveNext();

			if (manageRotation)
				syncedRotation = (Quaternion) stream.ReceiveNext();

			if (manageStatistics)
			{	
				syncedHealth = (Vector2) stream.ReceiveNext();
				syncedMana = (Vector2) stream.ReceiveNext();
				syncedVisibility = (bool) stream.ReceiveNext();
				creature.SetLastAttacker(NetworkManager.Get().IDToGameObject(((int) stream.ReceiveNext())));
			}
			
			// Each packet is stored with the sender's timestamp, so Update can place it on the
			// shared clock.
			StoreState(System.Convert.ToDouble(info.timestamp), syncedAnimation, syncedPosition, syncedRotation, syncedHealth, syncedMana, syncedVisibility);
		}
	}

	public virtual void Update ()
	{
		if (! photonView.isMine && lastStateIndex >= 0)
		{
			// Rendering lags the server's clock by limitInterpolation (0.1 s), so stored states usually
			// surround the render time.
			double interpolationTime = PhotonNetwork.time - limitInterpolation;
			NetworkPlayerState interpolationState = null;
			// Example: PhotonNetwork.time 10.00 gives a render time of 9.90. If the newest
			// snapshot is stamped 9.95, earlier snapshots bracket 9.90 and are interpolated. If it
			// is stamped 9.85, the data has run out and extrapolation is tried.
			if (states[lastStateIndex].timestamp > interpolationTime)
				interpolationState = InterpolateState(interpolationTime);
			else
				interpolationState = ExtrapolateState(interpolationTime);

			if (interpolationState != null)
				UpdatePlayerState(interpolationState);
			else
				EmergencyExtrapolation(states[lastStateIndex]);
		}
	}

	void UpdatePlayerState (NetworkPlayerState trueState)
	{
		if (manageAnimation && ! animation.IsPlaying("hurt1"))
			animation.CrossFade(trueState.animation);
		if (managePosition)
		{
			// The gap times 100 is clamped to 1–2, which doubles the blend once the gap reaches
			// 0.02 units. With speedSlerp 0.1, a 0.005 gap moves 0.1 of the way per frame and a
			// 1-unit gap moves 0.2.
			float distSpeed = Mathf.Clamp(Vector3.Distance(trueState.position, transform.position) * 100, 1, 2);
			transform.position = Vector3.Lerp(transform.position, trueState.position, speedSlerp * distSpeed);
		}	
		if (manageRotation)
			transform.rotation = Quaternion.Slerp(transform.rotation, trueState.rotation, speedSlerp);
		if (manageStatistics)
		{
			creature.statistics.health = trueState.health;
			creature.statistics.mana = trueState.mana;
			creature.SetVisibility(trueState.visible);
			creatureStats.SetHealth(creature.statistics.health);
			creatureStats.SetMana(creature.statistics.mana);
		}
		if (managePosition)
			ctrl.Move(Vector3.up * Time.deltaTime * 0.01f);
	}

	NetworkPlayerState InterpolateState (double interpolationTime)
	{
		for (int i = 0; i < states.Length; i++)
		{			
			// Walks back from the latest slot to the latest state at or before the render time, or to
			// the oldest state (whose previous one wraps round to the latest).
			int index = (lastStateIndex - i + states.Length) % states.Length;
			if (states[index].timestamp <= interpolationTime || RetrievePreviousState(index) == states[lastStateIndex])
			{
				NetworkPlayerState lhs = states[index];
				// WrapAroundArray gives the next slot forward, which holds the snapshot after lhs.
				// When lhs is the newest, both sides are that snapshot and t becomes 0.
				NetworkPlayerState rhs = states[index == lastStateIndex ? index : WrapAroundArray(index, states.Length)];
				NetworkPlayerState trueState = new NetworkPlayerState();
					
				double length = rhs.timestamp - lhs.timestamp;
				// Example: lhs at 9.85, rhs at 9.95 and render time 9.90 give length 0.1 and t
				// 0.5. When the oldest slot is picked because nothing older exists, t is negative.
				// Lerp and Slerp clamp it to 0, so the oldest state is used as it is.
				double t = length <= 0.0001f ? 0 : (interpolationTime - lhs.timestamp) / length;
				  
				// Animation and visibility can't be blended, so they switch to the later snapshot
				// from the halfway point on.
				trueState.animation = t >= 0.5f ? rhs.animation : lhs.animation;
				trueState.health = Vector2.Lerp(lhs.health, rhs.health, (float) t);
				trueState.mana = Vector2.Lerp(lhs.mana, rhs.mana, (float) t);
				trueState.position = Vector3.Lerp(lhs.position, rhs.position, (float) t);
				trueState.rotation = Quaternion.Slerp(lhs.rotation, rhs.rotation, (float) t);
				trueState.visible = t >= 0.5f ? rhs.visible : lhs.visible;
					
				return trueState;
			}
		}
		return null;
	}

	NetworkPlayerState ExtrapolateState (double interpolationTime)
	{
		NetworkPlayerState latestState = states[lastStateIndex];
		NetworkPlayerState secondToLastState = RetrievePreviousState(lastStateIndex);
		// Position, health and mana continue the last step linearly, using the time since the
		// second-to-last snapshot as the fraction. For example, latest x 2, previous x 1 and 0.3 s
		// give x 2.3. Lerp clamps the fraction at 1, so at most one full step is added.
		double trueThreshold = interpolationTime - secondToLastState.timestamp;
		if (trueThreshold < limitExtrapolation)
		{
			NetworkPlayerState trueState = new NetworkPlayerState();
			trueState.animation = secondToLastState.animation;
			trueState.health = Vector2.Lerp(latestState.health, latestState.health + (latestState.health - secondToLastState.health), (float) trueThreshold);
			trueState.mana = Vector2.Lerp(latestState.mana, latestState.mana + (latestState.mana - secondToLastState.mana), (float) trueThreshold);
			trueState.position = Vector3.Lerp(latestState.position, latestState.position + (latestState.position - secondToLastState.position), (float) trueThreshold);
			trueState.rotation = latestState.rotation;
			trueState.visible = latestState.visible;

			return trueState;
		}
		else
		{
			Debug.LogWarning("Latency is over extrapolationLimit, we can't (we should not) extrapolate over " + limitExtrapolation + "s - Falling back to no interpolation at all.\n");
			EmergencyExtrapolation(latestState);
			
			return null;
		}
	}

	void EmergencyExtrapolation (NetworkPlayerState newState)
	{
		Debug.LogWarning(gameObject.name + "." + "EmergencyExtrapolation()" + "\n");
		// Each frame covers a Time.deltaTime fraction of the remaining gap, a much slower ease
		// than UpdatePlayerState's.
		transform.position = Vector3.Slerp(transform.position, newState.position, Time.deltaTime);
		transform.rotation = Quaternion.Lerp(transform.rotation, newState.rotation, Time.deltaTime);
		if (! animation.IsPlaying("hurt1"))
			animation.CrossFade(newState.animation);
		creature.SetVisibility(newState.visible);
	}

	public virtual void UpdateObjectID ()
	{
		// Copies the owner's network id, name, object id and team onto Creature, where other code
		// reads them.
		networkID = NetworkManager.Get().GetNetworkID(photonView.owner);
		playerName = NetworkManager.Get().GetNetworkPlayer(networkID).name;
		networkObjectID = NetworkManager.Get().GameObjectToID(gameObject);
		creature.networkID = networkID;
		creature.playerName = playerName;
		creature.networkObjectID = networkObjectID;
		creature.multiplayerTeam = (int) NetworkManager.Get().GetNetworkPlayer(networkID).GetProperty("Team");
	}

	public virtual void SetSync (bool sync)
	{
		syncing = sync;
	}

	string GetAnimationState ()
	{
		syncedAnimation = animations[0];
		foreach (string anim in animations)
			if (animation.IsPlaying(anim))
				syncedAnimation = anim;
		
		return syncedAnimation;
	}
	
	void StoreState (double t, string a, Vector3 p, Quaternion r, Vector2 h, Vector2 m, bool v)
	{
		NetworkPlayerState newState = new NetworkPlayerState();
		newState.timestamp = t;
		newState.position = p;
		newState.rotation = r;
		newState.animation = a;
		newState.health = h;
		newState.mana = m;
		newState.visible = v;
			
		// Advances to the next slot: -1 becomes 0 for the first snapshot, and 19 wraps to 0.
		lastStateIndex = WrapAroundArray(lastStateIndex, states.Length);
		states[lastStateIndex] = newState;
	}

	NetworkPlayerState RetrievePreviousState (int currentIndex)
	{
		// Steps back from the current slot, wrapping from 0 to the last slot, to the nearest stored
		// state; with a single state stored, that state is returned.
		int index = currentIndex;
		do
		{
			index--;
			index = index >= 0 ? index : states.Length - 1;
		}
		while (states[index] == null && index != currentIndex);
		return states[index];
	}

	int WrapAroundArray (int input, int arrayLength)
	{
		// Returns input + 1, set to 0 if it is below 0 or past the last index. With length 20, 5
		// gives 6 and 19 gives 0.
		input++;
		input = input < 0 ? 0 : input;
		input = input > arrayLength - 1 ? 0 : input;
		
		return input;
	}

	[System.Serializable]
	public class NetworkPlayerState
	{
		public double timestamp;
		public Vector3 position;
		public Quaternion rotation;
		public string animation;
		public Vector2 health;
		public Vector2 mana;
		public bool visible;
	}
}
