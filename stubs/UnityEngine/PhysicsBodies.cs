// Stand-in for UnityEngine.Rigidbody, Collider, BoxCollider, WheelCollider, Joint, HingeJoint and their data structs (Unity 4 physics; plain boxes, no engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionY = 4, FreezeRotationX = 16, FreezeRotationZ = 64,
		FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public RigidbodyConstraints constraints;
		Vector3 com;
		// Forces wait for the next fixed step, as in Unity: a = acceleration, alpha = angular acceleration.
		internal Vector3 a, alpha;
		public Rigidbody() { Physics.Register(this); }
		public Vector3 centerOfMass { get { return com; } set { com = value; } }
		public Vector3 worldCenterOfMass { get { return transform.position + transform.rotation * com; } }
		public void AddForce(Vector3 force)
		{
			if (!isKinematic) a += force / (mass > 0f ? mass : 1f);
		}

		// Plain: the inertia is taken as the mass about every axis. Force acts over the next fixed step,
		// Impulse changes the spin at once.
		public void AddRelativeTorque(Vector3 torque, ForceMode mode)
		{
			if (isKinematic) return;
			Vector3 t = transform.TransformDirection(torque) / (mass > 0f ? mass : 1f);
			if (mode == ForceMode.Impulse) angularVelocity += t;
			else alpha += t;
		}

		// Force falls off linearly to zero at the radius, measured to the nearest point of the body's boxes.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			float dist = Vector3.Distance(ClosestPointOnBounds(explosionPosition), explosionPosition);
			if (explosionRadius > 0f && dist > explosionRadius) return;
			Vector3 dir = (worldCenterOfMass - explosionPosition).normalized;
			if (dir == Vector3.zero) dir = Vector3.up;
			AddForce(dir * explosionForce * (explosionRadius > 0f ? 1f - dist / explosionRadius : 1f));
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			bool any = false;
			Bounds all = new Bounds();
			foreach (Collider c in GetComponentsInChildren<Collider>())
			{
				if (c.attachedRigidbody != this) continue;
				if (!any) all = c.bounds; else all.Encapsulate(c.bounds);
				any = true;
			}
			return any ? all.ClosestPoint(position) : transform.position;
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Collider() { Physics.Register(this); }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.parent)
				{
					Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		// The box in the transform's space; a plain Collider is the unit box.
		internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.one; }

		// World axis-aligned box around the rotated, scaled local box.
		public Bounds bounds
		{
			get
			{
				Vector3 c, s;
				LocalBox(out c, out s);
				Transform t = transform;
				Vector3 scale = t.lossyScale;
				Quaternion r = t.rotation;
				Vector3 h = Vector3.Scale(s, scale) * 0.5f;
				Vector3 ex = r * new Vector3(h.x, 0, 0), ey = r * new Vector3(0, h.y, 0), ez = r * new Vector3(0, 0, h.z);
				Vector3 ext = new Vector3(Math.Abs(ex.x) + Math.Abs(ey.x) + Math.Abs(ez.x), Math.Abs(ex.y) + Math.Abs(ey.y) + Math.Abs(ez.y), Math.Abs(ex.z) + Math.Abs(ey.z) + Math.Abs(ez.z));
				return new Bounds(t.position + r * Vector3.Scale(c, scale), ext * 2f);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
	}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public float suspensionDistance = 0.1f;
		public JointSpring suspensionSpring;
		public WheelFrictionCurve forwardFriction;
		public WheelFrictionCurve sidewaysFriction;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = Vector3.zero; s = Vector3.one * (radius * 2f); }
		public bool isGrounded { get { WheelHit hit; return GetGroundHit(out hit); } }

		// A ray from the wheel's centre down its own axis against other solid boxes, radius + suspension long (plus a little slack).
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			RaycastHit h;
			if (!enabled || !Physics.GroundRay(this, out h)) return false;
			hit.point = h.point;
			return true;
		}
	}

	public struct WheelHit
	{
		public Vector3 point;
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
	}

	public struct JointSpring
	{
		public float spring, damper, targetPosition;
	}

	// Plain joints: a body under another body's transform moves with it; a break limit of zero breaks the joint at the next step.
	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public float breakForce = float.PositiveInfinity;
		public float breakTorque = float.PositiveInfinity;
		internal bool broken;
		public Joint() { Physics.Register(this); }
	}

	public class HingeJoint : Joint
	{
		public JointSpring spring;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
			{ "Environment", 8 }, { "Ground", 9 }, { "2D UI", 10 }
		};

		public int value;

		public static int NameToLayer(string layerName)
		{
			int l;
			return layerName != null && layers.TryGetValue(layerName, out l) ? l : -1;
		}

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
	}
}
