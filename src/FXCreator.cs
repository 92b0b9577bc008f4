using UnityEngine;

/// <summary>
/// Spawns a short-lived effect where a part hits or breaks; none with low quality effects.
/// </summary>
public class FXCreator : MonoBehaviour
{
	public GameObject effectPrefab;
	public float lifetime = 2f;

	public void SpawnEffect(Vector3 worldPos)
	{
		if(effectPrefab == null)
			return;
		if(GameSettings.instance != null && GameSettings.instance.qualityEffects == GameSettings.QualitySetting.low)
			return;
		// Not parented, so the effect outlives the part that spawned it.
		GameObject effect = (GameObject)Instantiate(effectPrefab, worldPos, Quaternion.identity);
		Destroy(effect, lifetime);
	}
}
