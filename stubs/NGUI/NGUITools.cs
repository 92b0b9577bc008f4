// Stand-in for NGUI 3.x NGUITools (the helpers the game calls).
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	public static GameObject AddChild(GameObject parent)
	{
		return Attach(parent, new GameObject("GameObject"));
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return Attach(parent, Object.Instantiate(prefab) as GameObject);
	}

	static GameObject Attach(GameObject parent, GameObject go)
	{
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localEulerAngles = Vector3.zero;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}
