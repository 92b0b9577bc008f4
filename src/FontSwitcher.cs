using UnityEngine;

/// <summary>
/// Picks the font for a language: fontNames is indexed like Localization.knownLanguages, and the
/// font of that name (a UIFont prefab in Resources) becomes the replacement of referenceFont, the
/// NGUI reference font the game's labels use.
/// </summary>
public class FontSwitcher : MonoBehaviour
{
	public UIFont referenceFont;

	public string[] fontNames;

	// Awake: on later launches LanguageManager.Start deactivates this object before its Start.
	void Awake()
	{
		int language = GameKeys.GetSelectedLanguage();
		SelectFont(language == -1 ? GameConstants.DefaultLanguage : language);
	}

	public void SelectFont(int languageIndex)
	{
		if(fontNames == null || fontNames.Length == 0)
			return;
		if(languageIndex < 0 || languageIndex >= fontNames.Length)
			languageIndex = 0;
		referenceFont.replacement = ((GameObject)Resources.Load(fontNames[languageIndex])).GetComponent<UIFont>();
	}
}
