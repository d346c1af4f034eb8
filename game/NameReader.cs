/*
 * Logs this computer's machine name from a context-menu entry.
 */
using UnityEngine;

public class NameReader : MonoBehaviour {
	

	// Primitives

	[ContextMenu("Get Computer Name")]
	void GetComputerName() {
		Debug.Log("Computer Name :" +System.Environment.MachineName + "\n");
	}
	

}
