// Stand-in for UnityEngine.Physics (Unity 4 engine): raycasts and overlaps against boxes, and a plain fixed-step simulation that sends trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		// Boxes this close count as touching, so a body resting on a floor stays in contact; wheels reach this much past their suspension.
		const float Slack = 0.01f, WheelSlack = 0.1f;

		static List<Collider> colliders = new List<Collider>();
		static List<Rigidbody> bodies = new List<Rigidbody>();
		static List<Joint> joints = new List<Joint>();
		static Dictionary<long, Pair> touching = new Dictionary<long, Pair>();

		class Pair { public Collider a, b; public bool trigger; }

		[ModuleInitializer]
		internal static void Init()
		{
			Player.FixedStepHook += Simulate;
			Player.ResetHook += Clear;
		}

		static void Clear()
		{
			colliders.Clear();
			bodies.Clear();
			joints.Clear();
			touching.Clear();
		}

		internal static void Register(Collider c) { colliders.Add(c); }
		internal static void Register(Rigidbody r) { bodies.Add(r); }
		internal static void Register(Joint j) { joints.Add(j); }

		static bool Live(Component c) { return !c._destroyed && (object)c._go != null && !c._go._isAsset && c._go.activeInHierarchy; }

		static List<Collider> Active()
		{
			colliders.RemoveAll(c => c._destroyed);
			List<Collider> list = new List<Collider>();
			foreach (Collider c in colliders)
				if (c.enabled && Live(c)) list.Add(c);
			return list;
		}

		// The body a collider moves with: its attached body, or the top-most body above that one (a body under another body's transform rides along).
		static Rigidbody Root(Collider c) { return Carrier(c.attachedRigidbody); }

		static Rigidbody Carrier(Rigidbody r)
		{
			if ((object)r == null) return null;
			for (Transform t = r.transform.parent; (object)t != null; t = t.parent)
			{
				Rigidbody p = t.gameObject.GetComponent<Rigidbody>();
				if ((object)p != null) r = p;
			}
			return r;
		}

		static bool Dynamic(Rigidbody r) { return (object)r != null && !r.isKinematic; }

		// Colliders on the UI layers take part in raycasts only, not in contacts.
		static bool Solid(Collider c)
		{
			int l = c.gameObject.layer;
			return !c.isTrigger && !(c is WheelCollider) && l != 5 && l != LayerMask.NameToLayer("2D UI");
		}

		// ---- queries ----

		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (Collider c in Active())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit h;
				if (Cast(c, ray, any ? hitInfo.distance : distance, false, out h)) { hitInfo = h; any = true; }
			}
			return any;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Active())
				if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
			return found.ToArray();
		}

		// A ray against one collider's box. As in Unity, a ray starting inside a box does not hit it, unless insideHits.
		internal static bool Cast(Collider c, Ray ray, float maxDistance, bool insideHits, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Bounds b = c.bounds;
			float d;
			if (!b.IntersectRay(ray, out d) || d > maxDistance) return false;
			bool inside = d <= 0f && b.Contains(ray.origin);
			if (inside && !insideHits) return false;
			hit.distance = d;
			hit.point = ray.GetPoint(d);
			hit.collider = c;
			return true;
		}

		// The wheel's ground ray: down the wheel's own axis, against solid boxes of other bodies and statics; a ray from inside the ground hits at once.
		internal static bool GroundRay(WheelCollider w, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Ray ray = new Ray(w.transform.position, -w.transform.up);
			float reach = w.radius + w.suspensionDistance + WheelSlack;
			Rigidbody own = null;
			bool any = false, ownKnown = false;
			foreach (Collider c in Active())
			{
				if (!Solid(c)) continue;
				RaycastHit h;
				if (!Cast(c, ray, any ? hit.distance : reach, true, out h)) continue;
				if (!ownKnown) { own = Root(w); ownKnown = true; }
				if ((object)own != null && ReferenceEquals(Root(c), own)) continue;
				hit = h;
				any = true;
			}
			return any;
		}

		// ---- simulation ----

		static void Simulate(float dt)
		{
			BreakJoints();
			bodies.RemoveAll(r => r._destroyed);
			foreach (Rigidbody r in bodies.ToArray())
			{
				if (!Live(r)) continue;
				if (r.isKinematic || !ReferenceEquals(Carrier(r), r)) r.a = r.alpha = Vector3.zero;
				else Integrate(r, dt);
			}
			List<Collider> all = Active();
			Dictionary<Collider, Rigidbody> roots = new Dictionary<Collider, Rigidbody>(ReferenceEqualityComparer.Instance);
			foreach (Collider c in all) roots[c] = Root(c);
			Resolve(all, roots);
			Detect(all, roots);
		}

		static void Integrate(Rigidbody r, float dt)
		{
			Vector3 v = r.velocity + (r.a + (r.useGravity ? gravity : Vector3.zero)) * dt;
			Vector3 w = r.angularVelocity + r.alpha * dt;
			r.a = r.alpha = Vector3.zero;
			w *= Mathf.Clamp01(1f - r.angularDrag * dt);
			v = FreePosition(r, v);
			RigidbodyConstraints k = r.constraints;
			if (k == RigidbodyConstraints.FreezeAll) w = Vector3.zero;
			if ((k & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
			if ((k & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
			r.velocity = v;
			r.angularVelocity = w;
			Transform t = r.transform;
			if (v.sqrMagnitude > 0f) t.position += v * dt;
			float angle = w.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 1e-5f) t.rotation = Quaternion.AngleAxis(angle, w) * t.rotation;
		}

		// Zeroes the world axes a body's position constraints freeze.
		static Vector3 FreePosition(Rigidbody r, Vector3 v)
		{
			RigidbodyConstraints k = r.constraints;
			if (k == RigidbodyConstraints.FreezeAll) return Vector3.zero;
			if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			return v;
		}

		static void BreakJoints()
		{
			joints.RemoveAll(j => j._destroyed);
			foreach (Joint j in joints.ToArray())
			{
				if (!Live(j) || j.broken || (j.breakForce > 0f && j.breakTorque > 0f)) continue;
				j.broken = true;
				Object.Destroy(j);
			}
		}

		// Pushes each dynamic body's solid boxes out of other solid boxes along the axis of least penetration and removes the velocity into them.
		static void Resolve(List<Collider> all, Dictionary<Collider, Rigidbody> roots)
		{
			List<Collider> solid = all.FindAll(Solid);
			Dictionary<Collider, Bounds> fixedBox = new Dictionary<Collider, Bounds>(ReferenceEqualityComparer.Instance);
			foreach (Collider c in solid)
				if (!Dynamic(roots[c])) fixedBox[c] = c.bounds;
			foreach (Collider a in solid)
			{
				Rigidbody ra = roots[a];
				if (!Dynamic(ra)) continue;
				foreach (Collider b in solid)
				{
					Rigidbody rb = roots[b];
					if (ReferenceEquals(ra, rb)) continue;
					Bounds bb = Dynamic(rb) ? b.bounds : fixedBox[b];
					Vector3 push;
					if (!Penetration(a.bounds, bb, out push)) continue;
					Vector3 n = push.normalized;
					if (Dynamic(rb))
					{
						ra.transform.position += FreePosition(ra, push * 0.5f);
						rb.transform.position -= FreePosition(rb, push * 0.5f);
						float vn = Vector3.Dot(ra.velocity - rb.velocity, n);
						if (vn >= 0f) continue;
						float ma = Math.Max(ra.mass, 1e-4f), mb = Math.Max(rb.mass, 1e-4f), j = -vn * ma * mb / (ma + mb);
						ra.velocity += FreePosition(ra, n * (j / ma));
						rb.velocity -= FreePosition(rb, n * (j / mb));
					}
					else
					{
						ra.transform.position += FreePosition(ra, push);
						float vn = Vector3.Dot(ra.velocity, n);
						if (vn < 0f) ra.velocity -= FreePosition(ra, n * vn);
					}
				}
			}
			// Wheels hold their body up: a wheel whose centre is nearer the ground than its radius lifts the body.
			foreach (Collider c in all)
			{
				WheelCollider w = c as WheelCollider;
				Rigidbody r = roots[c];
				RaycastHit hit;
				if (w == null || !Dynamic(r) || !GroundRay(w, out hit) || hit.distance >= w.radius) continue;
				Vector3 up = w.transform.up;
				r.transform.position += FreePosition(r, up * (w.radius - hit.distance));
				float vn = Vector3.Dot(r.velocity, up);
				if (vn < 0f) r.velocity -= FreePosition(r, up * vn);
			}
		}

		// The smallest move of box a out of box b, if they overlap.
		static bool Penetration(Bounds a, Bounds b, out Vector3 push)
		{
			push = Vector3.zero;
			float best = float.MaxValue;
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				float o = Math.Min(a.max[i], b.max[i]) - Math.Max(a.min[i], b.min[i]);
				if (o <= 0f) return false;
				if (o < best) { best = o; axis = i; }
			}
			push[axis] = a.center[axis] >= b.center[axis] ? best : -best;
			return true;
		}

		static bool Touch(Bounds a, Bounds b, float slack)
		{
			for (int i = 0; i < 3; i++)
				if (a.min[i] > b.max[i] + slack || b.min[i] > a.max[i] + slack) return false;
			return true;
		}

		// Finds the pairs that overlap now and sends Enter/Stay/Exit. At least one side needs a body (Unity's rule);
		// boxes of one body never pair; solid pairs need a moving body and two different carriers.
		static void Detect(List<Collider> all, Dictionary<Collider, Rigidbody> roots)
		{
			List<Collider> list = all.FindAll(c => !(c is WheelCollider));
			Bounds[] box = new Bounds[list.Count];
			Rigidbody[] att = new Rigidbody[list.Count];
			for (int i = 0; i < list.Count; i++) { box[i] = list[i].bounds; att[i] = list[i].attachedRigidbody; }
			Dictionary<long, Pair> now = new Dictionary<long, Pair>();
			for (int i = 0; i < list.Count; i++)
			{
				for (int j = i + 1; j < list.Count; j++)
				{
					if ((object)att[i] == null && (object)att[j] == null) continue;
					if (ReferenceEquals(att[i], att[j])) continue;
					Collider a = list[i], b = list[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && (!Solid(a) || !Solid(b) || ReferenceEquals(roots[a], roots[b]) || !Dynamic(roots[a]) && !Dynamic(roots[b]))) continue;
					if (!Touch(box[i], box[j], trigger ? 0f : Slack)) continue;
					now[Key(a, b)] = new Pair { a = a, b = b, trigger = trigger };
				}
			}
			Dictionary<long, Pair> before = touching;
			touching = now;
			foreach (KeyValuePair<long, Pair> kv in now)
			{
				bool was = before.ContainsKey(kv.Key);
				if (kv.Value.trigger) SendTrigger(kv.Value, was ? "OnTriggerStay" : "OnTriggerEnter");
				else if (!was) SendCollision(kv.Value, "OnCollisionEnter");
			}
			// As in Unity 4, a collider that is disabled or destroyed while touching sends no Exit.
			foreach (KeyValuePair<long, Pair> kv in before)
			{
				Pair p = kv.Value;
				if (now.ContainsKey(kv.Key) || !p.a.enabled || !p.b.enabled || !Live(p.a) || !Live(p.b)) continue;
				if (p.trigger) SendTrigger(p, "OnTriggerExit");
				else SendCollision(p, "OnCollisionExit");
			}
		}

		static long Key(Collider a, Collider b)
		{
			int x = Math.Min(a._id, b._id), y = Math.Max(a._id, b._id);
			return ((long)x << 32) | (uint)y;
		}

		// Unity sends to the collider's object and to its body's object.
		static void SendTo(Collider self, string message, object arg)
		{
			if (!Live(self)) return;
			GameObject go = self.gameObject;
			Rigidbody r = self.attachedRigidbody;
			Player.SendMessageTo(go, message, arg, true);
			if ((object)r != null && !ReferenceEquals(r.gameObject, go)) Player.SendMessageTo(r.gameObject, message, arg, true);
		}

		static void SendTrigger(Pair p, string message)
		{
			SendTo(p.a, message, p.b);
			SendTo(p.b, message, p.a);
		}

		static void SendCollision(Pair p, string message)
		{
			SendTo(p.a, message, MakeCollision(p.a, p.b));
			SendTo(p.b, message, MakeCollision(p.b, p.a));
		}

		static Collision MakeCollision(Collider self, Collider other)
		{
			Bounds a = self.bounds, b = other.bounds;
			Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
			ContactPoint cp = new ContactPoint { point = (lo + hi) * 0.5f };
			return new Collision { collider = other, contacts = new ContactPoint[] { cp } };
		}
	}
}
