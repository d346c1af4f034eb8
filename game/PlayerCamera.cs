/*
 * An orbiting follow camera: each LateUpdate turns mouse motion into yaw and pitch and the scroll
 * wheel into a wanted distance, then eases the camera to that distance behind the "Suivi" child of
 * the player object. A linecast from that point pulls the camera in when geometry lies in between,
 * snapping closer at once but easing back out. Nothing moves while locked or without a follow
 * point; the Initialize coroutines hold the lock for 0.1 s, fetch the follow point and player
 * script, then unlock. Running input adds a small back-and-forth bobble to the angles.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Runtime.CompilerServices;

[Serializable]
public class PlayerCamera : MonoBehaviour
{
	/// <summary>
	/// x is the eased distance in use, y the wanted distance from scrolling, z the target after the
	/// collision check, which equals y when nothing is hit.
	/// </summary>
	[HideInInspector]
	public Vector3 distances;
	[HideInInspector]
	public Vector2 angles = Vector2.zero;
	public bool locked = true;
	public bool firstPerson;
	public LayerMask layerMask = -1;
	public Transform player;
	public Player playerScript;
	public Vector2 angleLimits = new Vector2(-25f, 85f);
	/// <summary>
	/// The scrolled distance is clamped to this range, so with both at 9 the wheel leaves it at 9.
	/// </summary>
	public Vector2 distanceLimits = new Vector2(9f, 9f);
	public Vector2 speed = new Vector2(100f, 100f);
	public float speedScroll = 50f;
	[HideInInspector]
	public float bobbleDir = 1f;
	[HideInInspector]
	public float last;
	[HideInInspector]
	public float bobbleOffset;
	public float bobbleStrength = 0.5f;
	public float bobbleLimit = 0.4f;
	
	public virtual IEnumerator Initialize()
	{
		this.locked = true;
		yield return new WaitForSeconds(0.1f);
		this.player = PlayerManager.GetObj().transform.Find("Suivi");
		this.playerScript = PlayerManager.GetScript();
		this.locked = false;
	}
	
	public virtual IEnumerator Initialize( bool _angles )
	{
		this.locked = true;
		yield return new WaitForSeconds(0.1f);
		this.player = PlayerManager.GetObj().transform.Find("Suivi");
		this.playerScript = PlayerManager.GetScript();
		if ( _angles )
		{
			// The yaw is the follow point's heading; the pitch is reset to 1 degree.
			this.angles = new Vector2(player.eulerAngles.y, 1f);
		}
		this.locked = false;
	}
	
	public virtual void LateUpdate()
	{
		if ( locked || !player )
		{
			return;
		}
		// The 0.03 factor scales the axis: a Mouse X of 1 with speed 100 turns the yaw 3 degrees
		// in that frame.
		angles.x += Input.GetAxis("Mouse X") * speed.x * 0.03f;
		angles.y -= Input.GetAxis("Mouse Y") * speed.y * 0.03f;
		angles.y = ClampAngle(angles.y, angleLimits.x, angleLimits.y);
		// The change is proportional to the current distance, so each wheel step moves farther
		// when zoomed out.
		distances.y -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * speedScroll * distances.y;
		distances.y = Mathf.Clamp(distances.y, distanceLimits.x, distanceLimits.y);
		distances.z = distances.y;
		Quaternion rotation = Quaternion.Euler(angles.y, angles.x, 0f);
		Vector3 position = player.position - rotation * Vector3.forward * distances.y;
		bool collide = false;
		RaycastHit hit = default(RaycastHit);
		if ( Physics.Linecast(player.position, position, out hit, layerMask) )
		{
			// Stopping 0.3 short of the hit point keeps the camera in front of the surface it
			// struck.
			distances.z = Vector3.Distance(player.position, hit.point) - 0.3f;
			collide = true;
		}
		// While the player has idled longer than its timer, the yaw drifts about 10 degrees per
		// second.
		if ( playerScript.idleTime > playerScript.statistics.idleTimer )
		{
			angles.x = Mathf.MoveTowardsAngle(angles.x, angles.x + 5f, Time.deltaTime * 10f);
		}
		// When blocked and the clear distance is no longer than the current one, it jumps in at
		// once; otherwise Lerp with t = deltaTime eases it, slowly pulling back out once clear.
		distances.x = (collide && distances.z <= distances.x)? distances.z : Mathf.Lerp(distances.x, distances.z, Time.deltaTime);
		distances.x = Mathf.Clamp(distances.x, 0f, distanceLimits.y);
		position = player.position - rotation * Vector3.forward * distances.x;
		// t = deltaTime × 10 closes about a sixth of the gap per frame at 60 fps, smoothing both
		// turning and movement.
		transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * 10f);
		transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * 10f);
		// The bobble runs only with vertical input while running and in none of the listed states.
		if ( Input.GetAxis("Vertical") != 0f && playerScript.statistics.running && !playerScript.statistics.jumping && !playerScript.statistics.attacking && !playerScript.statistics.rotating && !playerScript.statistics.flying && !playerScript.statistics.climbing && !playerScript.statistics.balancing )
		{
			MovementShake();
		}
	}
	
	public virtual void Pause()
	{
		Lock();
	}
	
	public virtual void Resume()
	{
		Unlock();
	}
	
	public virtual void Lock()
	{
		locked = true;
	}
	
	public virtual void Unlock()
	{
		locked = false;
	}
	
	// The fades are CameraFX's, on the system object.
	public virtual void FadeIn()
	{
		GameManager.Get().SendMessage("FadeIn");
	}
	
	public virtual void FadeOut()
	{
		GameManager.Get().SendMessage("FadeOut");
	}
	
	/// <summary>
	/// Each frame adds the same signed step to pitch, yaw and offset; at strength 0.5 and 60 fps
	/// the step is about 0.0083, so reaching the 0.4 limit from 0 takes about 48 frames.
	/// </summary>
	private void MovementShake()
	{
		angles.y += bobbleDir * Time.deltaTime * bobbleStrength;
		angles.x += bobbleDir * Time.deltaTime * bobbleStrength;
		bobbleOffset += bobbleDir * Time.deltaTime * bobbleStrength;
		// Reverses at either limit, but at most once every 0.1 s, which keeps it from flipping
		// every frame near the edge.
		if ( ((bobbleOffset >= bobbleLimit) || !(bobbleOffset > -bobbleLimit)) && !(Time.time <= last + 0.1f) )
		{
			bobbleDir *= -1f;
			last = Time.time;
		}
	}
	
	/// <summary>
	/// Only one 360 is added or taken off, and only outside ±360, before the clamp: with limits -25
	/// and 85, -370 becomes -10 and stays -10.
	/// </summary>
	private float ClampAngle( float angle, float min, float max )
	{
		if ( angle < -360f )
		{
			angle += 360f;
		}
		if ( angle > 360f )
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}
	
	public virtual void Main()
	{
	}
}
