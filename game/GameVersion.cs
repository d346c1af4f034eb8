/*
 * Shows the date, machine, version and notes fields as labels. Only while editing outside play
 * mode does it overwrite date with the current UTC time and machine with this computer's name. In
 * play mode and in a built player, the labels show the stored field values.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameVersion : MonoBehaviour {
		
	public string date = string.Empty;
	public string machine = string.Empty;
	public string version = string.Empty;
	public string[] notes = new string[] { }; 

	// Behavior

	void Update() {
		UpdateInfo();
	}

	void OnGUI() {
		UpdateInfo();

		GUILayout.Label("date: " + date);
		GUILayout.Label("machine: " + machine);
		GUILayout.Label("version: " + version);

		foreach (string note in notes) {
			GUILayout.Label("\t->\t" + note);
		}
	}

	// Primitives

	void UpdateInfo() {
		if (Application.isEditor == false ||
			Application.isPlaying == true) { return; }

		date = System.DateTime.UtcNow.ToString();
		machine = System.Environment.MachineName;
	}

}
