// Stand-in for Torchelight, the torch script of an Asset Store torch pack (only the light values its demo slider uses).
using UnityEngine;

public class Torchelight : MonoBehaviour
{
	public float IntensityLight = 1f;
	public float MaxLightIntensity = 2f;
}
