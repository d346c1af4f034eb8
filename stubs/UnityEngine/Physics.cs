// Stand-in for the Unity engine's colliders and Physics queries (headless, no simulation): a collider is
// an axis-aligned box from its transform; casts find what such a box puts in the way; moving an object
// (Transform.position, Translate, CharacterController.Move) sends OnTriggerEnter/OnTriggerExit,
// OnCollisionEnter and OnControllerColliderHit when boxes start or stop overlapping.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool on = true;
		// A collider switched on meets what it already overlaps, as at Unity's next physics step.
		public bool enabled { get { return on; } set { bool was = on; on = value; if (value && !was && owner != null && !owner.asset) Physics.CheckTriggers(transform); } }
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}
		// The box in local space; engine collider types (CharacterController too) override these.
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }
		public Bounds bounds
		{
			get {
				// The size is scaled by lossyScale but never rotated, so a turned object keeps an
				// axis-aligned box of its unrotated size; Unity's bounds is the world box that
				// encloses the rotated shape.
				Vector3 s = Vector3.Scale(transform.lossyScale, LocalSize);
				return new Bounds(transform.TransformPoint(LocalCenter), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
		internal bool Live { get { return !destroyed && enabled && owner != null && owner.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class ControllerColliderHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
		public float moveLength { get; internal set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~4, AllLayers = ~0;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
		static HashSet<KeyValuePair<Collider, Collider>> ignored = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void Reset() { touching.Clear(); ignored.Clear(); held.Clear(); holding = 0; }
		static KeyValuePair<Collider, Collider> Pair(Collider a, Collider b)
		{
			return a.GetInstanceID() < b.GetInstanceID() ? new KeyValuePair<Collider, Collider>(a, b) : new KeyValuePair<Collider, Collider>(b, a);
		}
		static List<Collider> All()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject g in Engine.objects)
				if (g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is Collider && ((Collider)c).Live) list.Add((Collider)c);
			return list;
		}
		static bool IsController(Collider c) { return c.GetType().Name == "CharacterController"; }
		// Trigger and collision messages raised inside a script's callback (one of these messages too) wait until it
		// returns, as Unity sends them at its physics step, never in the middle of another script's Update.
		internal static int holding;
		static readonly List<System.Action> held = new List<System.Action>();
		internal static void Release()
		{
			while (holding == 0 && held.Count > 0) { System.Action send = held[0]; held.RemoveAt(0); send(); }
		}
		static void Message(Collider to, string method, object arg)
		{
			if (holding > 0) { held.Add(delegate { Message(to, method, arg); }); return; }
			if (!to) return;
			holding++;
			to.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody r = to.attachedRigidbody;
			if (r != null && r.gameObject != to.gameObject) r.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
			holding--;
			Release();
		}

		// Called after an object moved: compares its colliders (and its children's) with all others.
		// Triggers need a Rigidbody or a CharacterController on one side, as in Unity. A collider that is
		// destroyed or disabled leaves without OnTriggerExit.
		public static void CheckTriggers(Transform moved) { CheckTriggers(moved, Vector3.zero, false); }
		// CharacterController.Move calls this one: its controller also reports the solid boxes it touches.
		public static void CheckTriggers(Transform moved, Vector3 motion) { CheckTriggers(moved, motion, true); }
		static void CheckTriggers(Transform moved, Vector3 motion, bool controllerMove)
		{
			if (moved == null || !moved.gameObject.activeInHierarchy) return;
			touching.RemoveWhere(p => !p.Key.Live || !p.Value.Live);
			List<Collider> all = All();
			foreach (Component m in moved.gameObject.GetComponentsInChildren(typeof(Collider))) {
				Collider a = (Collider)m;
				if (!a.Live) continue;
				foreach (Collider b in all) {
					if (!a.Live) break;
					if (!b.Live || b.transform.IsChildOf(moved) || ignored.Contains(Pair(a, b))) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (a.attachedRigidbody == null && b.attachedRigidbody == null && !IsController(a) && !IsController(b)) continue;
					bool overlap = a.bounds.Intersects(b.bounds);
					if (!trigger && controllerMove && IsController(a)) {
						// CharacterController.Move reports every solid box it touches, on each move.
						Bounds near = a.bounds;
						near.Expand(0.02f);
						if (near.Intersects(b.bounds)) {
							Vector3 p = Vector3.Max(b.bounds.min, Vector3.Min(b.bounds.max, a.bounds.center));
							a.gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = b, point = p, normal = (a.bounds.center - p).normalized, moveDirection = motion.normalized, moveLength = motion.magnitude }, SendMessageOptions.DontRequireReceiver);
						}
					}
					KeyValuePair<Collider, Collider> key = Pair(a, b);
					if (overlap == touching.Contains(key)) continue;
					// A solid pair that stops overlapping is dropped without a message; Unity
					// sends OnCollisionExit when contact ends.
					if (!overlap) {
						touching.Remove(key);
						if (trigger) { Message(b, "OnTriggerExit", a); Message(a, "OnTriggerExit", b); }
						continue;
					}
					touching.Add(key);
					// Only entering and leaving are reported; Unity also sends OnTriggerStay at
					// each physics step while a trigger pair overlaps.
					if (trigger) { Message(b, "OnTriggerEnter", a); Message(a, "OnTriggerEnter", b); continue; }
					// Contacts get a point but their normal stays zero, and no OnCollisionStay
					// follows; Unity fills in the contact normal and keeps reporting a lasting
					// contact.
					Vector3 point = Vector3.Max(b.bounds.min, Vector3.Min(b.bounds.max, a.bounds.center));
					if (a.attachedRigidbody != null || b.attachedRigidbody != null) {
						Vector3 v = (a.attachedRigidbody != null ? a.attachedRigidbody.velocity : Vector3.zero) - (b.attachedRigidbody != null ? b.attachedRigidbody.velocity : Vector3.zero);
						Message(b, "OnCollisionEnter", new Collision { collider = a, relativeVelocity = v, contacts = new[] { new ContactPoint { point = point, thisCollider = b, otherCollider = a } } });
						Message(a, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = v, contacts = new[] { new ContactPoint { point = point, thisCollider = a, otherCollider = b } } });
					}
				}
			}
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (ignore) ignored.Add(Pair(collider1, collider2)); else ignored.Remove(Pair(collider1, collider2));
		}

		// ---- casts: the nearest box a ray (grown by a radius) enters within the distance ----
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return hits;
			foreach (Collider c in All()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				// Bounds.Expand adds to the full size, so 2f * radius widens each side by radius:
				// a sphere cast tests a box grown by its radius, which also counts hits near box
				// corners that Unity's round sphere would pass by.
				b.Expand(2f * radius);
				float t;
				if (!Enter(b, origin, d, out t) || t > maxDistance) continue;
				Vector3 p = origin + d * t;
				hits.Add(NewHit(c, p, Normal(b, p), t));
			}
			// Sorting nearest first lets First pick the closest hit; RaycastAll and the other All
			// casts therefore return ordered results, where Unity leaves their order undefined.
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits;
		}
		// Slab test; a ray that starts inside a box does not hit it (as in Unity).
		static bool Enter(Bounds b, Vector3 o, Vector3 d, out float t)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			t = 0f;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-8f) {
					if (o[i] < b.min[i] || o[i] > b.max[i]) return false;
					continue;
				}
				float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			t = near;
			return near <= far && near >= 0f;
		}
		static Vector3 Normal(Bounds b, Vector3 p)
		{
			Vector3 q = p - b.center, e = b.extents, n = Vector3.zero;
			int axis = 0;
			float best = -1f;
			for (int i = 0; i < 3; i++) {
				float f = e[i] > 0f ? Math.Abs(q[i]) / e[i] : 0f;
				if (f > best) { best = f; axis = i; }
			}
			n[axis] = q[axis] >= 0f ? 1f : -1f;
			return n;
		}
		static RaycastHit NewHit(Collider c, Vector3 point, Vector3 normal, float distance)
		{
			RaycastHit h = new RaycastHit();
			h.point = point; h.normal = normal; h.distance = distance; h.collider = c;
			return h;
		}
		static bool First(List<RaycastHit> hits, out RaycastHit hit)
		{
			hit = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction) { return Cast(origin, direction, 0f, float.PositiveInfinity, DefaultRaycastLayers).Count > 0; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Cast(origin, direction, 0f, distance, DefaultRaycastLayers).Count > 0; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return Cast(origin, direction, 0f, distance, layerMask).Count > 0; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return First(Cast(origin, direction, 0f, float.PositiveInfinity, DefaultRaycastLayers), out hitInfo); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return First(Cast(origin, direction, 0f, distance, DefaultRaycastLayers), out hitInfo); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return First(Cast(origin, direction, 0f, distance, layerMask), out hitInfo); }
		public static bool Raycast(Ray ray) { return Raycast(ray.origin, ray.direction); }
		public static bool Raycast(Ray ray, float distance) { return Raycast(ray.origin, ray.direction, distance); }
		public static bool Raycast(Ray ray, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray.origin, ray.direction, out hitInfo, distance); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return Cast(origin, direction, 0f, float.PositiveInfinity, DefaultRaycastLayers).ToArray(); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return Cast(origin, direction, 0f, distance, DefaultRaycastLayers).ToArray(); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask) { return Cast(origin, direction, 0f, distance, layerMask).ToArray(); }
		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray.origin, ray.direction); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return RaycastAll(ray.origin, ray.direction, distance); }
		public static bool Linecast(Vector3 start, Vector3 end) { return Linecast(start, end, DefaultRaycastLayers); }
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask) { return Raycast(start, end - start, (end - start).magnitude, layerMask); }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { return Linecast(start, end, out hitInfo, DefaultRaycastLayers); }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask); }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo) { return SphereCast(origin, radius, direction, out hitInfo, float.PositiveInfinity); }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance) { return First(Cast(origin, direction, radius, distance, DefaultRaycastLayers), out hitInfo); }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return First(Cast(origin, direction, radius, distance, layerMask), out hitInfo); }
		public static bool SphereCast(Ray ray, float radius) { return Cast(ray.origin, ray.direction, radius, float.PositiveInfinity, DefaultRaycastLayers).Count > 0; }
		public static bool SphereCast(Ray ray, float radius, float distance) { return Cast(ray.origin, ray.direction, radius, distance, DefaultRaycastLayers).Count > 0; }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance) { return First(Cast(ray.origin, ray.direction, radius, distance, DefaultRaycastLayers), out hitInfo); }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius) { return SphereCastAll(ray, radius, float.PositiveInfinity); }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance) { return Cast(ray.origin, ray.direction, radius, distance, DefaultRaycastLayers).ToArray(); }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance, int layerMask) { return Cast(ray.origin, ray.direction, radius, distance, layerMask).ToArray(); }
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance) { return Cast(origin, direction, radius, distance, DefaultRaycastLayers).ToArray(); }
		// The capsule is swept from its middle, grown by half its length.
		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance) { return CapsuleCastAll(point1, point2, radius, direction, distance, DefaultRaycastLayers); }
		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance, int layerMask)
		{
			// Growing by radius plus half the length on every axis widens the box sideways too,
			// not only along the line from point1 to point2, unlike Unity's sweep of the real
			// capsule.
			return Cast((point1 + point2) * 0.5f, direction, radius + (point2 - point1).magnitude * 0.5f, distance, layerMask).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			// SqrDistance measures to the axis-aligned box from bounds, so the result can differ
			// from Unity, which tests each collider's actual shape.
			return All().FindAll(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}
		public static bool CheckSphere(Vector3 position, float radius) { return OverlapSphere(position, radius).Length > 0; }
		public static bool CheckSphere(Vector3 position, float radius, int layerMask) { return OverlapSphere(position, radius, layerMask).Length > 0; }
	}
}
