/*
 * Draws an immediate-mode GUI label and slider that read and write the Torchelight component's
 * IntensityLight on TorcheObj.
 */
using UnityEngine;

public class TorchSlider : MonoBehaviour {
	
	public GameObject TorcheObj;
	public GUISkin SkinSlider;
	
	void OnGUI () {
		GUI.Label(new Rect(25, 25, 150, 30), "Light Intensity", SkinSlider.label);
		// Runs on every GUI pass; the slider range is 0 to MaxLightIntensity, and the returned
		// value is written back to IntensityLight each time.
		TorcheObj.GetComponent<Torchelight>().IntensityLight= GUI.HorizontalSlider(new Rect(25, 50, 150, 30), TorcheObj.GetComponent<Torchelight>().IntensityLight, 0.0f, TorcheObj.GetComponent<Torchelight>().MaxLightIntensity,SkinSlider.horizontalSlider,SkinSlider.horizontalSliderThumb);
		
		
		
	}
}
