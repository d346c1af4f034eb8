/*
 * A serializable engine component whose only state is the public flag canReact.
 */
using UnityEngine;

[System.Serializable]
public class beta_Ai : MonoBehaviour {

	public bool canReact;

}
