// Stand-in for Unity 4's AndroidJavaObject/AndroidJavaClass (no Java here): calls are recorded in Player.javaCalls.
using System;
using System.Globalization;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		void Record(string method, object[] args)
		{
			string[] parts = new string[args == null ? 0 : args.Length];
			for (int i = 0; i < parts.Length; i++) parts[i] = Convert.ToString(args[i], CultureInfo.InvariantCulture);
			Player.javaCalls.Add(className + "." + method + "(" + string.Join(",", parts) + ")");
		}

		static T Result<T>(string name)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
			return default(T);
		}

		public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }

		/// <summary>
		/// Reads no Java field: an AndroidJavaObject result only names the field, and any other
		/// type gets its default.
		/// </summary>
		public T GetStatic<T>(string fieldName) { return Result<T>(className + "." + fieldName); }

		public void Dispose() { }

		public override string ToString() { return className; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
