// Stand-in for UnityEngine.Resources (Unity 4 engine; no asset files here): returns what the host registered.
namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			Object o;
			return Player.resources.TryGetValue(path.Replace('\\', '/'), out o) && o ? o : null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		public static AsyncOperation UnloadUnusedAssets()
		{
			Player.unloadCount++;
			return new AsyncOperation();
		}
	}
}
