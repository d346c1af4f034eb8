/*
 * A context-menu tool that gathers every Camera under root, inactive ones included, and logs how
 * many it found and their object names.
 */
using UnityEngine;

public class CameraFinder : MonoBehaviour {

	public GameObject root;
	Camera[] cameras; 
	
	// Primitives
	
	[ContextMenu("Find Cameras")]
	void Find() {
		if (root != null) {
			cameras = root.GetComponentsInChildren<Camera>(true);
		}

		// Without a root, the last array found, or null before any search, is what gets reported.
		Report(cameras);
	}

	// Utils

	void Report(Camera[] cameras) {
		if (cameras != null) {
			Debug.Log("found: " + cameras.Length);
			foreach (Camera camera in cameras) {
				Debug.Log(camera.gameObject.name);
			}
		}
		else {
			Debug.Log("null");
		}
	}
}
