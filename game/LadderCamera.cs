using System;
using UnityEngine;

[Serializable]
public class LadderCamera : MonoBehaviour
{
	private GameObject _camera;

	private bool player;

	public LadderCamera()
	{
	}

	public virtual void OnEnable()
	{
		// True only if this object has a Player component.
		player = (Player)GetComponent(typeof(Player));
		// A child named "LadderCamera" must exist, or this throws.
		_camera = this.transform.Find("LadderCamera").gameObject;
	}

	public virtual void Update()
	{
		if (!player)
		{
			return;
		}
		// The ladder camera is on exactly while the player is climbing.
		_camera.active = ((Player)GetComponent(typeof(Player))).statistics.climbing;
	}
}
