/*
 * Switches a child object named LadderCamera on while the attached Player is climbing, and does
 * nothing on non-player objects.
 */
using System;
using UnityEngine;

[Serializable]
public class LadderCamera : MonoBehaviour
{
	private GameObject _camera;

	private bool isPlayer;

	public LadderCamera()
	{
	}

	public virtual void OnEnable()
	{
		isPlayer = (Player)GetComponent(typeof(Player));
		_camera = this.transform.Find("LadderCamera").gameObject;
	}

	public virtual void Update()
	{
		if (!isPlayer)
		{
			return;
		}
		_camera.active = ((Player)GetComponent(typeof(Player))).statistics.climbing;
	}
}
