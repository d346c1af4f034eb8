/*
 * Combines two patcher runtime checks, version loaded and update needed, into extend.
 */
using UnityEngine;

public class TestPatcher : MonoBehaviour {
	Rect rect;

	bool extend { get { return M2HPatcher_Runtime.HasLoadedVersion() && M2HPatcher_Runtime.NeedUpdate(); } }

	void Awake() {
	}

	void OnGUI() {
	}

}
