/*
 * Spins the object at a constant rate picked once in Awake, with speed scaling it and each flag
 * allowing a random component on its axis.
 */
using System;
using UnityEngine;

[Serializable]
public class RandomRotation : MonoBehaviour
{
	private Vector3 rotation;
	public float speed = 5f;
	public bool xAxis = true;
	public bool yAxis = true;
	public bool zAxis = true;
	
	public virtual void Awake()
	{
		rotation = Vector3.zero;
		if ( xAxis )
		{
			// With int arguments Random.Range excludes the maximum, so each component is a whole
			// number from -5 to 4.
			rotation.x = UnityEngine.Random.Range(-5, 5);
		}
		if ( yAxis )
		{
			rotation.y = UnityEngine.Random.Range(-5, 5);
		}
		if ( zAxis )
		{
			rotation.z = UnityEngine.Random.Range(-5, 5);
		}
	}
	
	public virtual void Update()
	{
		transform.Rotate(rotation * Time.deltaTime * speed);
	}
	
	public virtual void Main()
	{
	}
}
