/// <summary>
/// Each frame writes FadeSky into _Blend of the current skybox, then sets SkyBoxMaterial1 as the
/// skybox.
/// </summary>
[System.Serializable]
public class SkyFade : UnityEngine.MonoBehaviour {
	public UnityEngine.Material SkyBoxMaterial1;
	public float FadeSky;

	public virtual void Update() {
		UnityEngine.RenderSettings.skybox.SetFloat("_Blend", this.FadeSky);
		UnityEngine.RenderSettings.skybox = SkyBoxMaterial1;
	}

	public virtual void Main() {
	}
}
