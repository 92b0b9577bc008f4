// Shared set-up: a fresh engine with the example's scenes and prefabs, and an empty save file.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Player.Reset();
		Player.prefsFile = Path.Combine(Path.GetTempPath(), "bots_test_prefs_" + Environment.ProcessId + ".txt");
		File.Delete(Player.prefsFile);
		Player.Reset();
		Player.throwErrors = true;
		Program.Register();
	}

	public void Dispose()
	{
		Player.throwErrors = false;
		Player.Reset();
	}

	// Loads a registered scene as the game does and lets its Start methods run.
	protected static void Load(string scene)
	{
		Application.LoadLevel(scene);
		Player.Frame();
	}

	// As the example's "click", a player's tap: press, release and click a named active object, then a frame.
	protected static void Click(string name)
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active object named " + name);
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Player.Frame();
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}
}
