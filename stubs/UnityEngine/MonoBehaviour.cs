// Stand-in for UnityEngine.MonoBehaviour, Invoke and coroutines (Unity 4 engine; no engine here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _onEnabled, _started, _pending;

		internal class InvokeEntry { public MonoBehaviour mb; public string method; public double due; }

		internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();

		internal bool Alive { get { return !_destroyed && !_dying && (object)_go != null && !_go._dying && _go.activeInHierarchy; } }

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time)
		{
			invokes.Add(new InvokeEntry { mb = this, method = methodName, due = Player.gameTime + time });
		}

		public void CancelInvoke() { invokes.RemoveAll(i => ReferenceEquals(i.mb, this)); }

		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => ReferenceEquals(i.mb, this) && i.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine); }

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Player.FindMethod(GetType(), methodName, false);
			if (m == null) return null;
			return Begin(Player.InvokeRaw(this, m, null, false) as IEnumerator);
		}

		Coroutine Begin(IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = this };
			if (routine == null || !_go.activeInHierarchy) { co.done = true; return co; }
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines)
				if (ReferenceEquals(c.owner, this)) c.done = true;
		}

		internal void StopAll()
		{
			CancelInvoke();
			StopAllCoroutines();
		}

		static void Step(Coroutine co)
		{
			while (true)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { co.done = true; Player.Report(e); return; }
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.waitFrame = Time.frameCount + 1;
				co.waitUntil = y is WaitForSeconds ? Player.gameTime + ((WaitForSeconds)y).seconds : 0;
				co.waitFor = y as Coroutine;
				return;
			}
		}

		internal static void RunInvokes()
		{
			List<InvokeEntry> due = invokes.FindAll(i => i.due <= Player.gameTime + 1e-6);
			due.Sort((a, b) => a.due.CompareTo(b.due));
			foreach (InvokeEntry i in due)
			{
				if (!invokes.Remove(i) || i.mb._destroyed || i.mb._dying) continue;
				MethodInfo m = Player.FindMethod(i.mb.GetType(), i.method, false);
				if (m != null) Player.Call(i.mb, m, null, false);
			}
		}

		internal static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (!co.owner.Alive) { co.done = true; continue; }
				if (co.waitFor != null && !co.waitFor.done) continue;
				if (Time.frameCount < co.waitFrame || Player.gameTime + 1e-6 < co.waitUntil) continue;
				co.waitFor = null;
				Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int waitFrame;
		internal double waitUntil;
		internal Coroutine waitFor;
	}

	/// <summary>
	/// Has no isDone, progress or other members here, unlike Unity's AsyncOperation.
	/// </summary>
	public class AsyncOperation { }
}
