// Stand-in for the Unity engine's Rigidbody (state only: no simulation moves it), RaycastHit, CharacterController and
// CollisionFlags. A controller's Move is blocked by the ground plane y = 0 and by the boxes of solid colliders (see Physics.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		const float sleepSpeed = 0.14f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		public bool useGravity = true;
		public bool freezeRotation;
		public bool detectCollisions = true;
		public RigidbodyConstraints constraints;
		public Vector3 centerOfMass;
		bool asleep;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		// Asleep when put to sleep, or when nothing moves it (nothing is simulated).
		public bool IsSleeping() { return asleep || (velocity.sqrMagnitude < sleepSpeed * sleepSpeed && angularVelocity.sqrMagnitude < sleepSpeed * sleepSpeed); }
		public void Sleep() { asleep = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }

		Vector3 Change(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return force / mass * Time.fixedDeltaTime;
				case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
				case ForceMode.Impulse: return force / mass;
				default: return force;
			}
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>
		/// The velocity changes at once, unlike Unity, which applies added forces in its next
		/// physics step; nothing in this stub then moves the body by that velocity.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) { velocity += Change(force, mode); asleep = false; } }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force)); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) { angularVelocity += Change(torque, mode); asleep = false; } }

		// A push away from the centre, weaker with distance, none beyond the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 d = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			AddForce((dist > 0f ? d / dist : Vector3.up) * explosionForce * scale, mode);
		}

	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public class CharacterController : Collider
	{
		public float height = 2f;
		public float radius = 0.5f;
		public Vector3 center = Vector3.zero;
		/// <summary>
		/// slopeLimit and stepOffset are read nowhere in this stub, so Move neither climbs steps
		/// nor treats slopes as Unity's controller does.
		/// </summary>
		public float slopeLimit = 45f;
		public float stepOffset = 0.3f;
		public bool detectCollisions = true;
		CollisionFlags flags;
		Vector3 lastVelocity;
		float fallSpeed;	// SimpleMove's gravity

		internal override Vector3 LocalCenter { get { return center; } }
		/// <summary>
		/// A box around the capsule, unlike Unity's capsule shape; Move tests this box against the
		/// other colliders' boxes, so its corners block as those of a full box would.
		/// </summary>
		internal override Vector3 LocalSize { get { return new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius); } }

		public bool isGrounded { get { return (flags & CollisionFlags.Below) != 0; } }
		public CollisionFlags collisionFlags { get { return flags; } }
		public Vector3 velocity { get { return lastVelocity; } }

		// Moves by motion, axis by axis (y, then x, then z), stopping at the ground plane y = 0 and at the box of any
		// solid collider in the way (one it already overlaps does not block). Then sends the trigger and hit messages.
		public CollisionFlags Move(Vector3 motion)
		{
			if (!Live) return CollisionFlags.None;
			flags = CollisionFlags.None;
			Bounds box = bounds;
			Vector3 start = box.center;
			List<Bounds> solids = new List<Bounds>();
			foreach (GameObject g in Engine.objects.ToArray())
				foreach (Component c in g.components)
				{
					Collider other = c as Collider;
					if (other == null || other == this || !other.Live || other.isTrigger || other.transform.IsChildOf(transform)) continue;
					if (other is CharacterController && !((CharacterController)other).detectCollisions) continue;
					Bounds b = other.bounds;
					if (!Overlap(box, b)) solids.Add(b);
				}
			int[] order = { 1, 0, 2 };
			foreach (int axis in order)
			{
				float d = motion[axis];
				if (d == 0f) continue;
				if (axis == 1 && d < 0f)
				{
					float room = Mathf.Max(0f, box.min.y);
					if (-d >= room) { d = -room; flags |= CollisionFlags.Below; }
				}
				foreach (Bounds b in solids)
				{
					Bounds swept = box;
					swept.Encapsulate(box.min + Axis(axis, d));
					swept.Encapsulate(box.max + Axis(axis, d));
					if (!Overlap(swept, b)) continue;
					d = d > 0f ? Mathf.Max(0f, b.min[axis] - box.max[axis]) : Mathf.Min(0f, b.max[axis] - box.min[axis]);
					flags |= axis != 1 ? CollisionFlags.Sides : motion.y > 0f ? CollisionFlags.Above : CollisionFlags.Below;
				}
				box.center += Axis(axis, d);
			}
			Vector3 done = box.center - start;
			lastVelocity = Time.deltaTime > 0f ? done / Time.deltaTime : Vector3.zero;
			Vector3 world = transform.position + done;
			Transform p = transform.parent;
			transform.SetLocal(p != null ? p.InverseTransformPoint(world) : world, transform.localRotation, transform.localScale);
			Physics.CheckTriggers(transform, done);
			return flags;
		}

		static Vector3 Axis(int axis, float d) { Vector3 v = Vector3.zero; v[axis] = d; return v; }

		// Strict overlap: boxes that only touch do not block.
		static bool Overlap(Bounds a, Bounds b)
		{
			const float e = 1E-05f;
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x < bmax.x - e && amax.x > bmin.x + e && amin.y < bmax.y - e && amax.y > bmin.y + e && amin.z < bmax.z - e && amax.z > bmin.z + e;
		}

		// Moves at speed (units per second) along the ground, falling under gravity while not grounded.
		public bool SimpleMove(Vector3 speed)
		{
			fallSpeed = (isGrounded ? 0f : fallSpeed) + Physics.gravity.y * Time.deltaTime;
			Move(new Vector3(speed.x, fallSpeed, speed.z) * Time.deltaTime);
			return isGrounded;
		}
	}
}
