// Stand-in for Unity's engine: colliders with bounds from the transform, trigger enter/exit between overlapping colliders, Physics.Raycast against those bounds, Rigidbody as a holder, and Camera's perspective projection.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The world axis-aligned box around a local box (center, size) of this object.
		internal Bounds LocalBox(Vector3 center, Vector3 size)
		{
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 p = transform.TransformPoint(corner);
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}

		/// <summary>
		/// Always computed from the transform, even for a disabled collider or an inactive object,
		/// where Unity returns empty bounds.
		/// </summary>
		public virtual Bounds bounds { get { return LocalBox(Vector3.zero, Vector3.one); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return LocalBox(center, size); } }
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;
	}

	public static class Physics
	{
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<KeyValuePair<Collider, Bounds>> Live()
		{
			List<KeyValuePair<Collider, Bounds>> list = new List<KeyValuePair<Collider, Bounds>>();
			foreach (GameObject go in EngineHost.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is Collider col && col.enabled && !col.destroyed) list.Add(new KeyValuePair<Collider, Bounds>(col, col.bounds));
			}
			return list;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 alo = a.min, ahi = a.max, blo = b.min, bhi = b.max;
			return alo.x < bhi.x && ahi.x > blo.x && alo.y < bhi.y && ahi.y > blo.y && alo.z < bhi.z && ahi.z > blo.z;
		}

		// Sends OnTriggerEnter/OnTriggerExit to both objects when two colliders start or stop overlapping.
		internal static void CheckTriggers()
		{
			List<KeyValuePair<Collider, Bounds>> live = Live();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i].Key, b = live[j].Key;
					if (a.go == b.go || !Overlap(live[i].Value, live[j].Value)) continue;
					if (a.GetInstanceID() > b.GetInstanceID()) { Collider t = a; a = b; b = t; }
					now.Add((a, b));
				}
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>(), exited = new List<(Collider, Collider)>();
			foreach (var p in now) if (!touching.Contains(p)) entered.Add(p);
			foreach (var p in touching)
				if (!now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed && p.Item1.enabled && p.Item2.enabled
					&& p.Item1.go.activeInHierarchy && p.Item2.go.activeInHierarchy) exited.Add(p);
			touching.Clear();
			touching.UnionWith(now);
			foreach (var p in entered) Send(p, "OnTriggerEnter");
			foreach (var p in exited) Send(p, "OnTriggerExit");
		}

		static void Send((Collider, Collider) p, string message)
		{
			Tell(p.Item1, p.Item2, message);
			Tell(p.Item2, p.Item1, message);
		}

		static void Tell(Collider to, Collider other, string message)
		{
			if (to.destroyed || other.destroyed) return;
			foreach (Component c in to.go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && EngineHost.Method(mb.GetType(), message, 1) != null)
					EngineHost.Call(mb, message, new object[] { other });
		}

		internal static void Clear() { touching.Clear(); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			float best = maxDistance;
			foreach (var p in Live())
				if (p.Value.IntersectRay(ray, out float d) && d <= best)
				{
					best = d;
					hit = true;
					hitInfo.collider = p.Key;
					hitInfo.distance = d;
					hitInfo.point = ray.GetPoint(d);
				}
			return hit;
		}
	}

	// A perspective projection over the fixed screen size; looks along its +z.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		/// <summary>
		/// Falls back to the first enabled camera when none is tagged MainCamera, unlike Unity,
		/// which returns null then.
		/// </summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in EngineHost.objects)
				{
					if (go.destroyed || !go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if (c == null || !c.isEnabled) continue;
					if (go.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		float HalfHeight(float depth)
		{
			return depth * (float)System.Math.Tan(fieldOfView * 0.5 * System.Math.PI / 180.0);
		}
		static float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			if (h == 0f) h = 1e-6f;
			float x = (local.x / (h * Aspect) + 1f) * 0.5f * Screen.width;
			float y = (local.y / h + 1f) * 0.5f * Screen.height;
			return new Vector3(x, y, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * h * Aspect, (position.y / Screen.height * 2f - 1f) * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(near, far - near);
		}
	}
}
