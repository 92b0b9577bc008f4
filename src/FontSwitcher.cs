using UnityEngine;

/// <summary>
/// Picks the font for a language: fontNames is indexed like Localization.knownLanguages, and the
/// choice is kept in currentFont for the labels to use.
/// </summary>
public class FontSwitcher : MonoBehaviour
{
	public static string currentFont;

	public string[] fontNames;

	void Start()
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
		currentFont = fontNames[languageIndex];
	}
}
