/*
 * Walks a character along waypoints with the same modes and 0.5 arrival distance as UseWaypoints,
 * but moves it through the CharacterController cached in Awake. While moving it also turns to face
 * the waypoint on the horizontal plane and cross-fades to the `_animation` clip.
 */
using System;
using UnityEngine;

[Serializable]
public class UseWaypoints2 : MonoBehaviour
{
	public string _animation = string.Empty;
	public float speed;
	public GameSpecific.WaypointMode waypointMode = GameSpecific.WaypointMode.OneWayLoop;
	public Vector3[] waypoints = new Vector3[0];
	private int waypointIndex;
	private int waypointDirection = 1;
	private CharacterController ctrl;
	
	public virtual void Awake()
	{
		// The controller is looked up once, so the component must already be on the object when
		// Awake runs.
		ctrl = (CharacterController)GetComponent(typeof(CharacterController));
	}
	
	public virtual void Update()
	{
		HandleWaypoints();
	}
	
	private void HandleWaypoints()
	{
		// Needs at least one waypoint, since index 0 is read from the first frame.
		var waypoint = waypoints[waypointIndex];
		// The arrival test uses full 3D distance, so a waypoint at a height the character cannot
		// reach is never counted as reached.
		if ( !(Vector3.Distance(waypoint, transform.position) >= 0.5f) )
		{
			GetWaypoint();
		}
		else
		{
			MoveToward(waypoint);
		}
	}
	
	private void GetWaypoint()
	{
		// Index selection matches UseWaypoints: OneWay stops, TwoWay flips at the ends, OneWayLoop
		// wraps, Random picks any index.
		if ( waypointMode == GameSpecific.WaypointMode.OneWay )
		{
			if ( waypointIndex < checked(UnityScript.Lang.Extensions.get_length(waypoints) - 1) )
			{
				waypointIndex = checked(waypointIndex + 1);
			}
		}
		else if ( waypointMode == GameSpecific.WaypointMode.TwoWay )
		{
			if ( waypointDirection == 1 )
			{
				if ( waypointIndex < checked(UnityScript.Lang.Extensions.get_length(waypoints) - 1) )
				{
					waypointIndex = checked(waypointIndex + 1);
				}
				else
				{
					waypointDirection = checked(waypointDirection * -1);
				}
			}
			else if ( waypointDirection == -1 )
			{
				if ( waypointIndex > 0 )
				{
					waypointIndex = checked(waypointIndex - 1);
				}
				else
				{
					waypointDirection = checked(waypointDirection * -1);
				}
			}
		}
		else if ( waypointMode == GameSpecific.WaypointMode.OneWayLoop )
		{
			if ( waypointIndex < checked(UnityScript.Lang.Extensions.get_length(waypoints) - 1) )
			{
				waypointIndex = checked(waypointIndex + 1);
			}
			else
			{
				waypointIndex = 0;
			}
		}
		else if ( waypointMode == GameSpecific.WaypointMode.Random )
		{
			waypointIndex = UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(waypoints));
		}
	}
	
	public virtual void MoveToward( Vector3 destination )
	{
		// The cross-fade is requested every moving frame, and no other clip is requested on
		// arrival.
		animation.CrossFade(_animation);
		var dir = (destination - transform.position).normalized;
		var lookTarget = destination;
		// Keeping the character's own height makes LookAt turn it only around the vertical axis.
		lookTarget.y = transform.position.y;
		transform.LookAt(lookTarget);
		// Moving through the controller lets collisions stop the character short of its waypoint.
		ctrl.Move(dir * speed * Time.deltaTime);
	}
	
	public virtual void Main()
	{
	}
}
