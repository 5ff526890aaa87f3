using UnityEngine;
using UnityEngine.UI;

// Текст по ключу локализации, меняется вместе с языком
public class H_locaHolder : MonoBehaviour
{
	public string LocaLink;

	void OnEnable()
	{
		H_Localization.LanguageChanged += Refresh;
		Refresh();
	}

	void OnDisable()
	{
		H_Localization.LanguageChanged -= Refresh;
	}

	void Refresh()
	{
		GetComponent<Text>().text = H_Localization.GetTextLang(LocaLink);
	}
}
