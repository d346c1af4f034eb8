/// <summary>
/// Keeps a particle layer no farther than layerheight from the object named camera1. When it is too
/// far, it places the layer along the camera direction from a point relative to its parent.
/// </summary>
[System.Serializable]
public class particle_layer : UnityEngine.MonoBehaviour {
	public float layerheight;

	private UnityEngine.Vector3 position;

	public virtual void Update() {
		var cam = UnityEngine.GameObject.Find("camera1");
		if ((cam == null))
		{
			return;
		}
		var tocam = ((cam.transform.position - this.transform.position));
		if ((bool)this.transform.parent)
		{
			// A negative layerheight repositions the layer every frame, on the side of that point
			// away from the camera.
			if (((tocam.magnitude > this.layerheight) || !((this.layerheight >= 0))))
			{
				this.transform.position = (this.transform.parent.TransformPoint(this.position) + (tocam.normalized * this.layerheight));
			}
		}
	}

	void Main () {
		this.position = this.transform.localPosition;
	}

	public particle_layer () {
	}
}
