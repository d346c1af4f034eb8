/// <summary>
/// Plays this object's audio source on collisions with a relative speed above 0.75, so gentle
/// contacts stay silent.
/// </summary>
[System.Serializable]
public class soundphysicobject : UnityEngine.MonoBehaviour {
	public void OnCollisionEnter(UnityEngine.Collision coll) {
		if ((coll.relativeVelocity.magnitude > 0.75f))
		{
			this.audio.Play();
		}
	}

	void Main () {
	}

	public soundphysicobject () {
	}
}
