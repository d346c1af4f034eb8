/*
 * Every 0.5 s, puts ContentManager's current map texture on this object's material and shows the
 * object only while _camera is the main camera.
 */
using UnityEngine;

[System.Serializable]
public class Minimap : MonoBehaviour
{
	public Camera _camera;
	Material map;
	public Rect ViewRect = new Rect(40, 11.45f, 0.11f, 0.2f);

	public virtual void Awake ()
	{
		map = ((Renderer) GetComponent(typeof(Renderer))).material;
		InvokeRepeating("UpdateMap", 0, 0.5f);
	}

	protected virtual void UpdateMap ()
	{
		map.mainTexture = ContentManager.Get().GetMap();
		renderer.enabled = Camera.main == _camera;
	}
}
