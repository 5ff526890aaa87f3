using UnityEngine;

// Ссылка на пользовательское соглашение (адрес задаётся снаружи)
public class H_logos : MonoBehaviour
{
	public static string AgreementUrl = string.Empty;

	public static void OpenAgreementUrl()
	{
		Application.OpenURL(AgreementUrl);
	}
}
