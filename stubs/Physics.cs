// Stand-in for the Unity engine's physics: BoxCollider boxes (center and size, scaled, axis-aligned),
// Physics.Raycast and OverlapSphere over them, trigger messages while two boxes overlap, Rigidbody and
// CharacterController (Move moves and sets velocity). No gravity and no collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual bool Box(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// In this stub the box ignores the object's rotation apart from where its center lands.
		/// Unity's box turns with the object.
		/// </summary>
		internal override bool Box(out Vector3 min, out Vector3 max)
		{
			var s = transform.lossyScale;
			var half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) / 2;
			var c = transform.TransformPoint(center);
			min = c - half;
			max = c + half;
			return true;
		}
	}

	public class Rigidbody : Component { }

	public enum CollisionFlags { None }

	public class CharacterController : Collider
	{
		public Vector3 velocity;

		/// <summary>
		/// In this stub it moves by the whole motion, with no collision, and always returns None.
		/// Unity stops at colliders and reports the sides touched.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position += motion;
			velocity = motion / Time.deltaTime;
			return CollisionFlags.None;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public static class Physics
	{
		static IEnumerable<Collider> Colliders(int layerMask)
		{
			return Engine.components.OfType<Collider>().Where(c => c.enabled && !c.destroyed && !c.gameObject.isAsset
				&& c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();
		}

		// The nearest box along the ray within the distance; a ray that starts inside a box misses it.
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = -1)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			foreach (var c in Colliders(layerMask))
			{
				if (!c.Box(out var min, out var max)) continue;
				float near = 0, far = float.MaxValue;
				bool inside = true, miss = false;
				for (int a = 0; a < 3 && !miss; a++)
				{
					float o = Axis(ray.origin, a), d = Axis(ray.direction, a), lo = Axis(min, a), hi = Axis(max, a);
					inside &= o > lo && o < hi;
					if (Mathf.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
					miss = near > far;
				}
				if (miss || inside || near > maxDistance || near >= hit.distance) continue;
				hit = new RaycastHit { collider = c, distance = near, point = ray.GetPoint(near) };
			}
			return hit.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			return Colliders(layerMask).Where(c =>
			{
				if (!c.Box(out var min, out var max)) return false;
				var closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
				return Vector3.Distance(closest, position) <= radius;
			}).ToArray();
		}

		static float Axis(Vector3 v, int a) { return a == 0 ? v.x : a == 1 ? v.y : v.z; }

		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// Enter, Stay and Exit for every pair of boxes that overlap (touching counts) where one is a trigger.
		internal static void Triggers()
		{
			var now = new HashSet<(Collider, Collider)>();
			var boxes = new List<(Collider c, Vector3 min, Vector3 max)>();
			foreach (var c in Colliders(-1))
				if (c.Box(out var min, out var max)) boxes.Add((c, min, max));
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					var (a, minA, maxA) = boxes[i];
					var (b, minB, maxB) = boxes[j];
					// Here neither object needs a Rigidbody, unlike Unity, where trigger messages
					// need one.
					if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject) continue;
					if (minA.x <= maxB.x && minB.x <= maxA.x && minA.y <= maxB.y && minB.y <= maxA.y && minA.z <= maxB.z && minB.z <= maxA.z)
						now.Add((a, b));
				}
			foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
				Message(pair, "OnTriggerExit");
			foreach (var pair in now)
				Message(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Message((Collider, Collider) pair, string name)
		{
			// In this stub disabled behaviours get no trigger message, unlike Unity, which sends
			// it to them as well.
			foreach (var c in pair.Item1.gameObject.GetComponents<MonoBehaviour>())
				if (c.enabled && !pair.Item1.destroyed) Engine.Call(c, name, pair.Item2);
			foreach (var c in pair.Item2.gameObject.GetComponents<MonoBehaviour>())
				if (c.enabled && !pair.Item2.destroyed) Engine.Call(c, name, pair.Item1);
		}
	}
}
