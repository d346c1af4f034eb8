using System.Collections;
using UnityEngine;

/// A team's artefact in "Capture the Artefact": a player of another team takes it on touch ("HoldArtefact")
/// and carries it; brought to the flag of the holder's team it is captured ("artefactcaptured", scored by
/// NetworkGames, and the holder's "ArtifactCaptured") and goes back to its place. The holder's death drops it
/// where the holder fell (Player's "DropArtefact").
public class NetworkArtefact : Photon.MonoBehaviour {
    public int team;
    private Vector3 home;

    void Start() {
        home = transform.position;
    }

    void OnTriggerEnter(Collider other) {
        int holderTeam = (int) NetworkManager.Player.GetProperty("Team");
        if (transform.parent == null && other.tag == "Player" && holderTeam != team) {
            transform.parent = other.transform;
            NetworkManager.Player.UpdateProperty("HoldArtefact", true);
        }
        else if (transform.parent != null && other.name.StartsWith("Flag-Team" + holderTeam)) {
            Drop();
            transform.position = home;
            NetworkManager.Player.UpdateProperty("ArtifactCaptured", (int) NetworkManager.Player.GetProperty("ArtifactCaptured") + 1);
            NetworkActions.Get().SendGameEvent(new Hashtable() { {"event", "artefactcaptured"}, {"teamWin", holderTeam}, {"teamLose", team} });
        }
    }

    public void Drop() {
        transform.parent = null;
        NetworkManager.Player.UpdateProperty("HoldArtefact", false);
    }
}
