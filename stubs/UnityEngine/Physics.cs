// Stand-in for Unity's physics (not Unity), plain: colliders are boxes or spheres in world space from
// the transform's position and lossy scale (rotation ignored). After Update, overlapping pairs where
// one side has a Rigidbody get OnTriggerEnter/OnCollisionEnter once per contact, OnTriggerExit when
// they part. Rigidbodies move by their velocity in the fixed steps (no gravity); as with continuous
// collision detection, a body is tested along the whole path it moved (velocity, MovePosition) since
// the last test, so it cannot pass through a thin collider between two frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get; set; }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_Parent)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal virtual void FitToMesh() { }

		internal virtual void WorldShape(out Vector3 center, out Vector3 half, out bool sphere)
		{
			center = transform.position; half = Vector3.zero; sphere = false;
		}

		internal static Bounds MeshBounds(GameObject go, out bool found)
		{
			MeshFilter mf = go.GetComponent<MeshFilter>();
			found = mf != null && mf.sharedMesh != null;
			return found ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
		}

		protected static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		internal override void FitToMesh()
		{
			Bounds b = MeshBounds(gameObject, out bool found);
			if (found) { center = b.center; size = b.size; }
		}

		internal override void WorldShape(out Vector3 c, out Vector3 half, out bool sphere)
		{
			Vector3 s = transform.lossyScale;
			c = transform.position + Mul(s, center);
			Vector3 h = Mul(s, size) * 0.5f;
			half = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
			sphere = false;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;

		internal override void FitToMesh()
		{
			Bounds b = MeshBounds(gameObject, out bool found);
			if (found)
			{
				center = b.center;
				Vector3 e = b.extents;
				radius = Math.Max(e.x, Math.Max(e.y, e.z));
			}
		}

		internal override void WorldShape(out Vector3 c, out Vector3 half, out bool sphere)
		{
			Vector3 s = transform.lossyScale;
			c = transform.position + Mul(s, center);
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			half = new Vector3(r, r, r);
			sphere = true;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; } = Vector3.zero;

		// The path moved since the last contact test (teleports by transform.position are not swept).
		internal Vector3 m_Moved;

		/// <summary>
		/// The transform moves at once here and the step is added to the swept path; in Unity the
		/// body reaches the position during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { m_Moved += position - transform.position; transform.position = position; }

		/// <summary>
		/// Empty because bodies here never sleep; Unity's WakeUp forces a sleeping body awake.
		/// </summary>
		public void WakeUp() { }

		/// <summary>A force over one fixed step (ForceMode.Force) on a body of mass 1.</summary>
		public void AddForce(Vector3 force) { velocity = velocity + force * Time.fixedDeltaTime; }
	}

	public class Collision
	{
		internal Collision(Collider other)
		{
			collider = other;
			rigidbody = other.attachedRigidbody;
		}

		public Collider collider { get; }
		public Rigidbody rigidbody { get; }
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
	}

	public static class Physics
	{
		struct Contact
		{
			public Collider a, b;
			public bool trigger;
		}

		static Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();

		internal static void Reset() { s_Contacts.Clear(); }

		static bool Usable(Collider c)
		{
			return c != null && c.enabled && c.gameObject.IsLive && c.gameObject.activeInHierarchy;
		}

		static List<Collider> LiveColliders()
		{
			var list = new List<Collider>();
			foreach (Component c in EngineLoop.LiveComponents())
				if (c is Collider col && col.enabled) list.Add(col);
			return list;
		}

		// a moved by 'moved' relative to b: tested in steps no longer than the shapes' smallest combined half size.
		static bool Overlap(Collider a, Collider b, Vector3 moved)
		{
			a.WorldShape(out Vector3 ca, out Vector3 ha, out bool sa);
			b.WorldShape(out Vector3 cb, out Vector3 hb, out bool sb);
			float step = Math.Min(ha.x + hb.x, Math.Min(ha.y + hb.y, ha.z + hb.z));
			int n = step > 0f ? (int)Math.Ceiling(moved.magnitude / step) : 0;
			for (int i = 0; i <= n; i++)
				if (Overlap(ca - moved * (n == 0 ? 0f : (float)i / n), ha, sa, cb, hb, sb)) return true;
			return false;
		}

		static bool Overlap(Vector3 ca, Vector3 ha, bool sa, Vector3 cb, Vector3 hb, bool sb)
		{
			if (sa && sb)
			{
				Vector3 d = ca - cb;
				float r = ha.x + hb.x;
				return d.x * d.x + d.y * d.y + d.z * d.z < r * r;
			}
			if (sa || sb)
			{
				Vector3 sc = sa ? ca : cb, bc = sa ? cb : ca, bh = sa ? hb : ha;
				float r = sa ? ha.x : hb.x;
				float dx = Math.Max(Math.Abs(sc.x - bc.x) - bh.x, 0f);
				float dy = Math.Max(Math.Abs(sc.y - bc.y) - bh.y, 0f);
				float dz = Math.Max(Math.Abs(sc.z - bc.z) - bh.z, 0f);
				return dx * dx + dy * dy + dz * dz < r * r;
			}
			return Math.Abs(ca.x - cb.x) < ha.x + hb.x && Math.Abs(ca.y - cb.y) < ha.y + hb.y && Math.Abs(ca.z - cb.z) < ha.z + hb.z;
		}

		internal static void Integrate(float dt)
		{
			foreach (Component c in EngineLoop.LiveComponents())
			{
				if (c is Rigidbody rb)
				{
					Vector3 v = rb.velocity;
					if (v.x != 0f || v.y != 0f || v.z != 0f) rb.MovePosition(rb.transform.position + v * dt);
				}
			}
		}

		internal static void DetectContacts()
		{
			List<Collider> all = LiveColliders();
			var bodies = new List<KeyValuePair<Collider, Rigidbody>>();
			var rbOf = new Dictionary<Collider, Rigidbody>();
			foreach (Collider c in all)
			{
				Rigidbody rb = c.attachedRigidbody;
				rbOf[c] = rb;
				if (rb != null) bodies.Add(new KeyValuePair<Collider, Rigidbody>(c, rb));
			}
			var now = new Dictionary<long, Contact>();
			var entered = new List<Contact>();
			foreach (var body in bodies)
			{
				Collider a = body.Key;
				foreach (Collider b in all)
				{
					if (b == a || rbOf[b] == body.Value) continue;
					long key = Key(a, b);
					if (now.ContainsKey(key) || !Overlap(a, b, body.Value.m_Moved - (rbOf[b] != null ? rbOf[b].m_Moved : Vector3.zero))) continue;
					var contact = new Contact { a = a, b = b, trigger = a.isTrigger || b.isTrigger };
					now[key] = contact;
					if (!s_Contacts.ContainsKey(key)) entered.Add(contact);
				}
			}
			foreach (Component c in EngineLoop.LiveComponents()) if (c is Rigidbody rb) rb.m_Moved = Vector3.zero;
			var exited = new List<Contact>();
			foreach (var pair in s_Contacts)
				if (!now.ContainsKey(pair.Key) && pair.Value.trigger && Usable(pair.Value.a) && Usable(pair.Value.b)) exited.Add(pair.Value);
			s_Contacts = now;

			// Only Enter messages and trigger Exit messages are sent; Unity also sends
			// OnTriggerStay, OnCollisionStay and OnCollisionExit.
			foreach (Contact c in entered)
			{
				if (c.trigger)
				{
					Send(c.a, "OnTriggerEnter", c.b);
					Send(c.b, "OnTriggerEnter", c.a);
				}
				else
				{
					Send(c.a, "OnCollisionEnter", new Collision(c.b));
					Send(c.b, "OnCollisionEnter", new Collision(c.a));
				}
			}
			foreach (Contact c in exited)
			{
				Send(c.a, "OnTriggerExit", c.b);
				Send(c.b, "OnTriggerExit", c.a);
			}
		}

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		// To the collider's object and, when the collider belongs to a rigidbody elsewhere, to the rigidbody's object.
		static void Send(Collider self, string message, object arg)
		{
			if (self.m_Destroyed) return;
			var targets = new List<GameObject> { self.gameObject };
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
			foreach (GameObject go in targets)
			{
				if (!go.IsLive || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour && !c.m_Destroyed) EngineLoop.CallMessage(c, message, arg);
			}
		}

		/// <summary>
		/// The orientation argument is ignored and the box stays axis-aligned; Unity rotates the
		/// query box by it.
		/// </summary>
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
		{
			var result = new List<Collider>();
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				c.WorldShape(out Vector3 cc, out Vector3 ch, out bool cs);
				if (Overlap(center, halfExtents, false, cc, ch, cs)) result.Add(c);
			}
			return result.ToArray();
		}
	}
}
