/// <summary>
/// Turns on particle emission for effect1 at startup, then for effect2 and effect3 half a second
/// later. Each referenced object must carry a ParticleEmitter component.
/// </summary>
[System.Serializable]
public class EffectSequencer : UnityEngine.MonoBehaviour {
	public UnityEngine.GameObject effect1;
	public UnityEngine.GameObject effect2;
	public UnityEngine.GameObject effect3;

	public System.Collections.IEnumerator Start() {
		((UnityEngine.ParticleEmitter)this.effect1.GetComponent(typeof(UnityEngine.ParticleEmitter))).emit = true;
		// Start runs as a coroutine, so this wait delays only the other two emitters.
		yield return new UnityEngine.WaitForSeconds(0.5f);
		((UnityEngine.ParticleEmitter)this.effect2.GetComponent(typeof(UnityEngine.ParticleEmitter))).emit = true;
		((UnityEngine.ParticleEmitter)this.effect3.GetComponent(typeof(UnityEngine.ParticleEmitter))).emit = true;
	}

	void Main () {
	}
}
