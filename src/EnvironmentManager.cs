/*
 * Scene singleton holding the arena's spawn points and bound markers. It applies its skybox on
 * Awake and checks positions against the limits.
 */
using UnityEngine;

public class EnvironmentManager : MonoBehaviour {

	public static EnvironmentManager instance;
	public Transform[] spawnPoints;
	public Transform[] strategicBounds;
	public Transform[] limitBounds;
	public Material skybox;

	void Awake()
	{
		instance = this;
		if(skybox)
		{
			RenderSettings.skybox = skybox;
		}
	}

	void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}

	public bool IsPositionInLimits(Vector3 position)
	{
		bool result = true;
		// Tests only x and z: [0] gives min x and z, [1] max x, [2] max z.
		if(position.x < limitBounds[0].position.x || position.z < limitBounds[0].position.z || position.x > limitBounds[1].position.x || position.z > limitBounds[2].position.z)
		{
			result = false;
		}
		return result;
	}
}
