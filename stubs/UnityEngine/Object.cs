// Stand-in for UnityEngine.Object (Unity 4 engine; no engine here): null semantics, Destroy, Find, Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Gives each object a running id as its hash, makes destroyed objects equal null and test
	/// false, and hands destruction, lookup and cloning to Player and Cloner.
	/// </summary>
	public class Object
	{
		static int nextId;
		internal int _id = ++nextId;
		internal bool _destroyed;
		internal bool _dying;
		string _name = "";

		public string name
		{
			get { Component c = this as Component; return (object)c != null && (object)c._go != null ? c._go.name : _name; }
			set { Component c = this as Component; if ((object)c != null && (object)c._go != null) c._go.name = value; else _name = value; }
		}

		internal static bool IsNull(Object o) { return (object)o == null || o._destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a)) return IsNull(b);
			return !IsNull(b) && ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object o)
		{
			if (o != null && !(o is Object)) return false;
			return this == (Object)o;
		}

		public override int GetHashCode() { return _id; }

		public override string ToString() { return _destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		internal Object CloneShallow()
		{
			Object o = (Object)MemberwiseClone();
			o._id = ++nextId;
			o._destroyed = false;
			o._dying = false;
			return o;
		}

		public static void Destroy(Object obj) { Player.Destroy(obj, false); }

		public static void Destroy(Object obj, float t)
		{
			if (t <= 0f) Player.Destroy(obj, false);
			else if (!IsNull(obj)) Player.timedDestroys.Add(new KeyValuePair<Object, double>(obj, Player.gameTime + t));
		}

		public static void DestroyImmediate(Object obj) { Player.Destroy(obj, true); }

		/// <summary>
		/// This stub ignores allowDestroyingAssets; Unity refuses to destroy an asset unless it is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Player.Destroy(obj, true); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject._keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Player.objects.ToArray())
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go._components)
					if (!c._destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }
	}
}
