using UnityEngine;

/// <summary>
/// Holds no state; Start and Update do no work.
/// </summary>
public class GameManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
