/*
 * Moves the object straight toward world-space waypoints at `speed` units per second. Once it is
 * within 0.5 of the current waypoint, that frame picks the next index instead of moving. OneWay
 * stops at the last point, TwoWay goes back and forth, OneWayLoop wraps to 0, and Random picks any
 * index.
 */
using System;
using UnityEngine;

[Serializable]
public class UseWaypoints : MonoBehaviour
{
	public float speed;
	public GameSpecific.WaypointMode waypointMode = GameSpecific.WaypointMode.OneWayLoop;
	public Vector3[] waypoints = new Vector3[0];
	private int waypointIndex;
	private int waypointDirection = 1;
	
	public virtual void Update()
	{
		HandleWaypoints();
	}
	
	private void HandleWaypoints()
	{
		// Needs at least one waypoint, since index 0 is read from the first frame.
		var waypoint = waypoints[waypointIndex];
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
		if ( waypointMode == GameSpecific.WaypointMode.OneWay )
		{
			// At the last index nothing changes, so the object rests there and this runs again
			// each frame.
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
					// Only the direction flips here; the index moves on the next arrival check, so
					// three points are visited 0, 1, 2, 1, 0, 1 and so on.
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
			// The pick can repeat the current index; the object is already there, so another pick
			// follows next frame.
			waypointIndex = UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(waypoints));
		}
	}
	
	public virtual void MoveToward( Vector3 destination )
	{
		// The normalized direction gives the same speed at any distance; a speed of 0 leaves the
		// object in place.
		var dir = (destination - transform.position).normalized;
		transform.position = transform.position + dir * speed * Time.deltaTime;
	}
	
	public virtual void Main()
	{
	}
}
