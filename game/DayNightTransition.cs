/// <summary>
/// Drives a day-night cycle by moving a skybox blend value between 0 and 1 each frame and dimming
/// the sun as it goes. At each end it holds for duration seconds and then reverses. Its state is
/// read from LevelManager's skytime in Start and written back there in OnDestroy.
/// </summary>
[System.Serializable]
public class DayNightTransition : UnityEngine.MonoBehaviour {

	public UnityEngine.Light sun;
	public UnityEngine.Material skybox;
	public float speed;
    public float duration;
	private float nextTransition;
	private int direction;
	private float blend;

	public DayNightTransition ()
	{
		this.speed = 1;
		this.duration = 120;
		this.direction = 1;
	}

	public virtual void Start () 
	{
		UnityEngine.RenderSettings.skybox = this.skybox;
		this.SetSkyTime(LevelManager.Get().skytime);
	}
	
	public virtual void Update () 
	{
		if ((UnityEngine.Time.time >= this.nextTransition))
        {
			// Blend moves at speed * 0.025 per second, so at speed 1 a full sweep from 0 to 1
			// takes 40 seconds.
			this.blend += ((UnityEngine.Time.deltaTime * this.direction) * (this.speed * 0.025f));
			this.blend = UnityEngine.Mathf.Clamp(this.blend, 0, 1);

			// Sun intensity falls linearly from 0.7 at blend 0 to 0.2 at blend 1.
			sun.intensity = 1 - (this.blend / 2 + 0.3f);
            skybox.SetFloat("_Blend", this.blend);
            // Clamping makes blend land exactly on 0 or 1, so this test catches both ends.
            // Direction then flips and the next sweep waits duration seconds.
            if ((this.blend % 1) == 0)
            {
                this.direction *= -1;
                this.nextTransition = UnityEngine.Time.time + this.duration;
            }
		}
	}

	public UnityEngine.Vector3 GetSkyTime()
	{
		// Packs x as next transition time, y as direction and z as blend, the layout SetSkyTime
		// reads back.
		return new UnityEngine.Vector3(this.nextTransition, this.direction, this.blend);
	}

	public void SetSkyTime(UnityEngine.Vector3 skytime)
	{
		// An all-zero vector keeps the constructor defaults.
		if (skytime == UnityEngine.Vector3.zero)
			return;

		this.nextTransition = skytime.x;
		this.direction = (int)skytime.y;
		this.blend = skytime.z;
	}

	public void OnDestroy()
	{
		LevelManager.Get().skytime = GetSkyTime();
	}
}
