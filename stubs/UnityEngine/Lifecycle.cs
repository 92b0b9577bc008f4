// Stand-in for the Unity player's object lifecycle: Awake/OnEnable/OnDisable/OnDestroy, messages by name, Destroy, level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static partial class Player
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static GameObject constructing;
		internal static int buildDepth, assetDepth;
		static bool loading;
		static List<MonoBehaviour> pending = new List<MonoBehaviour>();
		static List<Object> destroyQueue = new List<Object>();
		internal static List<KeyValuePair<Object, double>> timedDestroys = new List<KeyValuePair<Object, double>>();
		static List<KeyValuePair<string, bool>> loads = new List<KeyValuePair<string, bool>>();
		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static double gameTime { get { return Time.gameTime; } }

		internal static Component Create(GameObject go, Type type)
		{
			GameObject outer = constructing;
			constructing = go;
			try
			{
				const BindingFlags ctors = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				if (type.GetConstructor(ctors, null, Type.EmptyTypes, null) != null) return (Component)Activator.CreateInstance(type, true);
				// No parameterless constructor (Unity still makes one): the nearest base's constructor runs on a blank instance.
				object c = RuntimeHelpers.GetUninitializedObject(type);
				Type t = type.BaseType;
				while (t.GetConstructor(ctors, null, Type.EmptyTypes, null) == null) t = t.BaseType;
				t.GetConstructor(ctors, null, Type.EmptyTypes, null).Invoke(c, null);
				return (Component)c;
			}
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			finally { constructing = outer; }
		}

		// Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity and enabled flag.
		internal static void Refresh(MonoBehaviour b)
		{
			GameObject go = b._go;
			if ((object)go == null || go._isAsset) return;
			bool live = b.Alive;
			if (live && buildDepth > 0 && (!b._awoken || b._enabled && !b._onEnabled))
			{
				if (!b._pending) pending.Add(b);
				b._pending = true;
				return;
			}
			if (live && !b._awoken)
			{
				b._awoken = true;
				Send(b, "Awake");
				live = b.Alive;
			}
			bool want = live && b._enabled;
			if (want && !b._onEnabled)
			{
				b._onEnabled = true;
				Send(b, "OnEnable");
			}
			else if (!want && b._onEnabled)
			{
				b._onEnabled = false;
				Send(b, "OnDisable");
			}
			if (!live) b.StopAll();
		}

		// Most-derived method of that name (private included), preferring the overload that fits the argument count.
		internal static MethodInfo FindMethod(Type type, string name, bool hasArg)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name, hasArg), out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
					if (found == null || (m.GetParameters().Length == 1) == hasArg) found = m;
				}
			}
			methods[(type, name, hasArg)] = found;
			return found;
		}

		internal static object InvokeRaw(MonoBehaviour b, MethodInfo m, object arg, bool hasArg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new object[] { hasArg ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try { return m.Invoke(b, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
			catch (ArgumentException e) { Report(e); }
			return null;
		}

		internal static void Call(MonoBehaviour b, MethodInfo m, object arg, bool hasArg)
		{
			IEnumerator routine = InvokeRaw(b, m, arg, hasArg) as IEnumerator;
			if (routine != null) b.StartCoroutine(routine);
		}

		internal static void Send(MonoBehaviour b, string method)
		{
			MethodInfo m = FindMethod(b.GetType(), method, false);
			if (m != null) Call(b, m, null, false);
		}

		// Sends a message to every MonoBehaviour of an active object (disabled ones too, as Unity does).
		internal static void SendMessageTo(GameObject go, string method, object arg, bool hasArg)
		{
			if (Object.IsNull(go) || go._isAsset || !go.activeInHierarchy) return;
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if ((object)b == null || b._destroyed) continue;
				MethodInfo m = FindMethod(b.GetType(), method, hasArg);
				if (m != null) Call(b, m, arg, hasArg);
			}
		}

		internal static void Report(Exception e)
		{
			Console.Error.WriteLine("Exception: " + e);
			// With throwErrors set, the exception is rethrown, unlike Unity, which only logs it
			// and goes on with the next call.
			if (throwErrors) ExceptionDispatchInfo.Capture(e).Throw();
		}

		internal static void Destroy(Object obj, bool now)
		{
			if (Object.IsNull(obj)) return;
			// A Transform is ignored silently here; Unity also refuses to destroy one but logs an
			// error.
			if (obj is Transform) return;
			if (now) DestroyNow(obj);
			else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed || obj._dying) return;
			GameObject go = obj as GameObject;
			List<GameObject> tree = (object)go != null ? go.Subtree() : new List<GameObject>();
			List<Component> comps = new List<Component>();
			if ((object)go != null)
			{
				foreach (GameObject g in tree) { g._dying = true; comps.AddRange(g._components); }
			}
			else if (obj is Component) comps.Add((Component)obj);
			foreach (Component c in comps) c._dying = true;
			obj._dying = true;
			foreach (Component c in comps)
				if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
			foreach (Component c in comps)
				if (c is MonoBehaviour && ((MonoBehaviour)c)._awoken) Send((MonoBehaviour)c, "OnDestroy");
			foreach (Component c in comps) c._destroyed = true;
			obj._destroyed = true;
			if ((object)go != null)
			{
				foreach (GameObject g in tree) g._destroyed = true;
				Transform p = go._transform._parent;
				if ((object)p != null) p._children.Remove(go._transform);
				objects.RemoveAll(g => g._destroyed);
			}
			else if (obj is Component)
			{
				Component c = (Component)obj;
				if ((object)c._go != null) c._go._components.Remove(c);
			}
		}

		static void FlushDestroy()
		{
			for (int i = timedDestroys.Count - 1; i >= 0; i--)
			{
				if (timedDestroys[i].Value > gameTime + 1e-6) continue;
				Destroy(timedDestroys[i].Key, false);
				timedDestroys.RemoveAt(i);
			}
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (!Object.IsNull(o)) DestroyNow(o);
			}
		}

		internal static void LoadLevel(string name, bool additive)
		{
			// An unregistered level throws here, while Unity logs an error and does not load.
			if (!scenes.ContainsKey(name)) throw new ArgumentException("Level '" + name + "' is not registered with Player.RegisterScene");
			loads.Add(new KeyValuePair<string, bool>(name, additive));
		}

		// Loads asked for during a frame happen at its end; loads asked for between frames at the start of the next one.
		static void ProcessLoads()
		{
			if (loading || loads.Count == 0) return;
			loading = true;
			try
			{
				while (loads.Count > 0)
				{
					KeyValuePair<string, bool> load = loads[0];
					loads.RemoveAt(0);
					FlushDestroy();
					if (!load.Value)
					{
						foreach (GameObject go in objects.ToArray())
							if (!go._destroyed && (object)go._transform._parent == null && !go._keep) DestroyNow(go);
						// Unity unloads unused assets on a level load, so a resource changed at run time (e.g. a prefab's
						// rigidbody constraints) is loaded fresh afterwards.
						Func<GameObject> build;
						foreach (string path in new List<string>(resources.Keys))
							if (builders.TryGetValue(resources[path], out build)) resources[path] = MakeAsset(build);
						Application.loadedLevelName = load.Key;
					}
					Build(scenes[load.Key]);
				}
				FlushDestroy();
			}
			finally { loading = false; }
		}
	}
}
