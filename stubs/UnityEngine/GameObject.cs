// Stand-in for UnityEngine.GameObject (Unity 4 engine; no engine here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		internal bool _isAsset;
		internal bool _keep;

		public int layer;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			_isAsset = Player.assetDepth > 0;
			_transform = (Transform)Player.Create(this, typeof(Transform));
			_components.Add(_transform);
			if (!_isAsset) Player.objects.Add(this);
		}

		public Transform transform { get { return _transform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get { return _activeSelf && ((object)_transform._parent == null || _transform._parent._go.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (activeInHierarchy != was) RefreshTree();
		}

		internal void RefreshTree()
		{
			foreach (GameObject g in Subtree())
				foreach (Component c in g._components.ToArray())
					if (c is MonoBehaviour) Player.Refresh((MonoBehaviour)c);
		}

		internal List<GameObject> Subtree()
		{
			List<GameObject> list = new List<GameObject>();
			AddTree(_transform, list);
			return list;
		}

		static void AddTree(Transform t, List<GameObject> list)
		{
			list.Add(t._go);
			foreach (Transform c in t._children.ToArray()) AddTree(c, list);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return _transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = Player.Create(this, type);
			_components.Add(c);
			if (c is MonoBehaviour) Player.Refresh((MonoBehaviour)c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in _components)
				if (!c._destroyed && c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (GameObject g in Subtree())
			{
				if (!includeInactive && !g.activeInHierarchy) continue;
				foreach (Component c in g._components)
					if (!c._destroyed && c is T) list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; (object)t != null; t = t._parent)
			{
				T c = t._go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { Send(methodName, null, false, false); }

		public void SendMessage(string methodName, object value) { Send(methodName, value, true, false); }

		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, false, false); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, true, false); }

		public void BroadcastMessage(string methodName, SendMessageOptions options) { Send(methodName, null, false, true); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Send(methodName, parameter, true, true); }

		/// <summary>
		/// The SendMessageOptions overloads ignore their options, and a message no behaviour
		/// receives is dropped silently; Unity logs an error then unless DontRequireReceiver is
		/// given.
		/// </summary>
		void Send(string method, object arg, bool hasArg, bool broadcast)
		{
			foreach (GameObject g in broadcast ? Subtree() : new List<GameObject> { this })
				Player.SendMessageTo(g, method, arg, hasArg);
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Player.objects.ToArray())
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				Transform t = go._transform;
				int i = parts.Length - 1;
				while (i >= 0 && (object)t != null && t.name == parts[i]) { t = t._parent; i--; }
				if (i < 0 && (!name.StartsWith("/") || (object)t == null)) return go;
			}
			return null;
		}
	}
}
