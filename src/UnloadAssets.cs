/*
 * On scene start, unloads assets that nothing references and forces a managed garbage collection.
 */
using UnityEngine;
using System;

public class UnloadAssets : MonoBehaviour {

	void Start () {
	
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

}
