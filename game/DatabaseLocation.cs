/*
 * Logs, from the context menu, the profile file's path inside Unity's persistent data folder.
 */
using UnityEngine;

public class DatabaseLocation : MonoBehaviour {

	[ContextMenu("Find Database")]
	void Find() {
		Debug.Log("database path: " + Application.persistentDataPath + "/profiles.melvinex\n");
	}

}
