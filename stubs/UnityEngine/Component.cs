// Stand-in for UnityEngine.Component and Behaviour (Unity 4 engine; no engine here).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _go;

		public Component() { _go = Player.constructing; }

		public GameObject gameObject { get { return _go; } }

		public Transform transform { get { return (object)_go != null ? _go._transform : null; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public Collider collider { get { return GetComponent<Collider>(); } }

		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }

		public T GetComponent<T>() { return _go.GetComponent<T>(); }

		public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return _go.GetComponentsInChildren<T>(false); }

		public T GetComponentInParent<T>() { return _go.GetComponentInParent<T>(); }

		/// <summary>
		/// A message that no behaviour receives is dropped silently here, while Unity logs an error
		/// unless DontRequireReceiver is passed.
		/// </summary>
		public void SendMessage(string methodName) { _go.SendMessage(methodName); }

		public void SendMessage(string methodName, object value) { _go.SendMessage(methodName, value); }

		public void BroadcastMessage(string methodName, SendMessageOptions options) { _go.BroadcastMessage(methodName, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { _go.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour) Player.Refresh((MonoBehaviour)this);
			}
		}
	}

	public enum SendMessageOptions { DontRequireReceiver = 1 }
}
