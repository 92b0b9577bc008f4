/*
 * Keeps one shared instance that writes the player's stored credit total into every assigned label
 * at start and whenever UpdateLabels is called, skipping empty slots.
 */
using UnityEngine;

public class CreditsLabelManager : MonoBehaviour {
	
	public static CreditsLabelManager instance;
	
	public UILabel [] creditLabels;
	
	void Awake(){
		if(instance==null){
			instance = this;
		}else{
			Destroy(gameObject);
		}
	}
	
	void OnDestroy(){
		if(instance==this){
			instance=null;
		}
	}
	
	void Start () {
		UpdateLabels();
	}
	
	public void UpdateLabels(){
		for(int i=0;i<creditLabels.Length;i++){
			if(creditLabels[i]!=null){
				creditLabels[i].text=GameKeys.GetPlayerCredits().ToString();
			}
		}
	}
}
