/// <summary>
/// Swings the skybox blend and the sun light each frame from a phase value, speed, which grows by
/// one every secondpercycle seconds and is reset to 0 once it passes 1.
/// </summary>
[System.Serializable]
public class DaySkyCycle : UnityEngine.MonoBehaviour {
	public UnityEngine.Material SkyBoxMaterial1;
	public float speed;
	public float cycles;
    public int secondpercycle;
	public UnityEngine.GameObject sun;

	public virtual void Update() {
		// cycles rises with the phase to 0.5 and then falls back. For example, speed 0.8 gives
		// 0.2. At the peak the blend reaches 1 and sun intensity drops from 0.7 to 0.2.
		if ((this.speed < 0.5f))
		{
			this.cycles = this.speed;
		}
		if ((this.speed > 0.5f))
		{
			this.cycles = (1 - this.speed);
		}
		if ((this.speed > 1))
		{
			this.speed = 0;
		}
		UnityEngine.RenderSettings.skybox = SkyBoxMaterial1;
		this.speed += (UnityEngine.Time.deltaTime / this.secondpercycle);
		UnityEngine.RenderSettings.skybox.SetFloat("_Blend", (this.cycles * 2));
		UnityEngine.RenderSettings.skybox = SkyBoxMaterial1;
		var sunLight = (UnityEngine.Light)this.sun.GetComponent(typeof(UnityEngine.Light));
		sunLight.intensity = (0.7f - this.cycles);
	}

	public virtual void Main() {
		var sunLight = (UnityEngine.Light)this.sun.GetComponent(typeof(UnityEngine.Light));
	}
}
