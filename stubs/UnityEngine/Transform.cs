// Stand-in for UnityEngine.Transform (Unity 4 engine; no engine here): hierarchy and local/world pose.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();

		public Vector3 localPosition { get; set; } = Vector3.zero;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (ReferenceEquals(value, _parent)) return;
				for (Transform t = value; (object)t != null; t = t._parent)
					if (ReferenceEquals(t, this)) return;
				Vector3 p = position;
				Quaternion r = rotation;
				Vector3 s = lossyScale;
				bool was = _go.activeInHierarchy;
				if ((object)_parent != null) _parent._children.Remove(this);
				_parent = value;
				if ((object)value != null) value._children.Add(this);
				position = p;
				rotation = r;
				localScale = (object)value == null ? s : Div(s, value.lossyScale);
				if (_go.activeInHierarchy != was) _go.RefreshTree();
			}
		}

		public Vector3 position
		{
			get { return (object)_parent != null ? _parent.TransformPoint(localPosition) : localPosition; }
			set { localPosition = (object)_parent != null ? _parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return (object)_parent != null ? _parent.rotation * localRotation : localRotation; }
			set { localRotation = (object)_parent != null ? Quaternion.Inverse(_parent.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			// Scales multiply axis by axis with no regard to rotation, so a child turned inside a
			// parent with unequal scales gets a value other than Unity's, whose lossy scale
			// follows the turned axes.
			get { return (object)_parent != null ? Vector3.Scale(_parent.lossyScale, localScale) : localScale; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform root { get { return (object)_parent != null ? _parent.root : this; } }

		public int childCount { get { return _children.Count; } }

		public Transform GetChild(int index) { return _children[index]; }

		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return (object)_parent != null ? _parent.TransformPoint(v) : v;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if ((object)_parent != null) p = _parent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Translate(Vector3 translation) { position += TransformDirection(translation); }

		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }

		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);
		}
	}
}
