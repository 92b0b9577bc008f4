using UnityEngine;

/// <summary>
/// Spawns a short-lived effect where a part hits or breaks. With low quality effects the lighter
/// prefab is used, or none when it is not set.
/// </summary>
public class FXCreator : MonoBehaviour
{
	public GameObject effectPrefab;
	public GameObject lowQualityEffectPrefab;
	public float lifetime = 2f;

	public void SpawnEffect(Vector3 worldPos)
	{
		GameObject prefab = effectPrefab;
		if(GameSettings.instance != null && GameSettings.instance.qualityEffects == GameSettings.QualitySetting.low)
			prefab = lowQualityEffectPrefab;
		if(prefab == null)
			return;
		// Not parented, so the effect outlives the part that spawned it.
		GameObject effect = (GameObject)Instantiate(prefab, worldPos, Quaternion.identity);
		Destroy(effect, lifetime);
	}
}
