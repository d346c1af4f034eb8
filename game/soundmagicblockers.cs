/// <summary>
/// Plays clip s on this object's audio source when a collider named Player enters its trigger.
/// </summary>
[System.Serializable]
public class soundmagicblockers : UnityEngine.MonoBehaviour {
	public UnityEngine.AudioClip s;

	public System.Collections.IEnumerator OnTriggerEnter(UnityEngine.Collider other) {
		if ((other.gameObject.name == "Player"))
		{
			this.gameObject.audio.clip = this.s;
			this.audio.Play();
			yield return new UnityEngine.WaitForSeconds(1);
		}
	}

	void Main () {
	}

	public soundmagicblockers () {
	}
}
