/// <summary>
/// Highlights an object while the mouse hovers over it and drags it while the left button is held.
/// The object moves in a plane parallel to the screen, at its starting depth from the main camera.
/// </summary>
[System.Serializable]
public class DragTransform : UnityEngine.MonoBehaviour {
	public UnityEngine.Color mouseOverColor;

	private UnityEngine.Color originalColor;

	public DragTransform () {
		this.mouseOverColor = UnityEngine.Color.blue;
	}

	void Start () {
		// Reads the shared material's color once, so that OnMouseExit can restore it on the
		// object's own material instance.
		originalColor = this.renderer.sharedMaterial.color;
	}

	public virtual void OnMouseEnter() {
		this.renderer.material.color = this.mouseOverColor;
	}

	public virtual void OnMouseExit() {
		this.renderer.material.color = this.originalColor;
	}

	public System.Collections.IEnumerator OnMouseDown() {
		var screenSpace = UnityEngine.Camera.main.WorldToScreenPoint(this.transform.position);
		// The offset keeps the grabbed point under the cursor instead of snapping the object's
		// pivot to it.
		var offset = (this.transform.position - UnityEngine.Camera.main.ScreenToWorldPoint(new UnityEngine.Vector3(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y, screenSpace.z)));
		// Runs once per frame until the left button is released, keeping the depth at
		// screenSpace.z.
		while (UnityEngine.Input.GetMouseButton(0)) {
			var curScreenSpace = new UnityEngine.Vector3(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y, screenSpace.z);
			var curPosition = (UnityEngine.Camera.main.ScreenToWorldPoint(curScreenSpace) + offset);
			this.transform.position = curPosition;
			yield return null;
		}
	}

	void Main () {
	}
}
