// Stand-in for Unity's Object.Instantiate: clones a GameObject hierarchy the way Unity's serializer copies fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component) source = ((Component)original)._go;
			if (source == null)
			{
				Object copy = original.CloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(source._transform, null, map);
			root.name = source.name + "(Clone)";
			root._transform.localPosition = position ?? source._transform.position;
			root._transform.localRotation = rotation ?? source._transform.rotation;
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component) CopyComponent((Component)kv.Key, (Component)kv.Value, map);
			foreach (GameObject g in root.Subtree())
				foreach (Component c in g._components.ToArray())
					if (c is MonoBehaviour) Player.Refresh((MonoBehaviour)c);
			return original is GameObject ? root : map[original];
		}

		static GameObject CloneTree(Transform t, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject src = t._go;
			GameObject g = new GameObject(src.name);
			g._activeSelf = src._activeSelf;
			g.layer = src.layer;
			g.tag = src.tag;
			Transform ct = g._transform;
			if ((object)parent != null)
			{
				ct._parent = parent;
				parent._children.Add(ct);
			}
			ct.localPosition = t.localPosition;
			ct.localRotation = t.localRotation;
			ct.localScale = t.localScale;
			map[src] = g;
			map[t] = ct;
			foreach (Component c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				Component n = Player.Create(g, c.GetType());
				g._components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in t._children) CloneTree(child, ct, map);
			return g;
		}

		static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Transform) return;
			if (src is Behaviour) ((Behaviour)dst)._enabled = ((Behaviour)src)._enabled;
			bool script = src is MonoBehaviour;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				CopyFields(src, dst, t, map, script, 0);
		}

		// Unity's rules: scripts serialize public and [SerializeField] fields; engine components keep all their (serializable) state.
		static void CopyFields(object src, object dst, Type t, Dictionary<Object, Object> map, bool script, int depth)
		{
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
				if (script && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
				if (!Serializable(f.FieldType)) continue;
				f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, script, depth));
			}
		}

		static bool Serializable(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
			if (IsList(t)) return Element(t.GetGenericArguments()[0]);
			if (t.IsGenericType || t.IsAbstract || t.IsInterface) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		static bool Element(Type e) { return !e.IsArray && !IsList(e) && Serializable(e); }

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static object Copy(object v, Type t, Dictionary<Object, Object> map, bool script, int depth)
		{
			if (t == typeof(string)) return v ?? (script ? "" : null);
			if (typeof(Object).IsAssignableFrom(t))
			{
				Object c;
				return v != null && map.TryGetValue((Object)v, out c) ? c : v;
			}
			if (t.IsValueType) return v;
			if (v == null && !script) return null;
			if (t.IsArray)
			{
				Type e = t.GetElementType();
				Array a = (Array)v;
				Array r = Array.CreateInstance(e, a == null ? 0 : a.Length);
				for (int i = 0; i < r.Length; i++) r.SetValue(Copy(a.GetValue(i), e, map, script, depth), i);
				return r;
			}
			if (IsList(t))
			{
				Type e = t.GetGenericArguments()[0];
				IList r = (IList)Activator.CreateInstance(t);
				if (v != null) foreach (object x in (IList)v) r.Add(Copy(x, e, map, script, depth));
				return r;
			}
			if (depth >= 7) return null;
			object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			if (v != null)
				for (Type k = t; k != null && k != typeof(object); k = k.BaseType) CopyFields(v, n, k, map, true, depth + 1);
			return n;
		}
	}
}
