/*
 * Lets the player skip a cutscene. Releasing Space loads the 4_Choice level and swaps the scene's
 * EventManager for a fresh component on the same object.
 */
using UnityEngine;

[System.Serializable]
public class Cut_cinematic : MonoBehaviour
{
	public virtual void Update ()
	{
		if (Input.GetKeyUp(KeyCode.Space))
		{
			Application.LoadLevel("4_Choice");
			EventManager oldEventManager = (EventManager) FindObjectOfType(typeof(EventManager));
			oldEventManager.gameObject.AddComponent(typeof(EventManager));
			EventManager.debug = EventManager.debug;
            Destroy( oldEventManager );
		}
	}
}
