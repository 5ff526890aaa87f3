/*
 * Holds static feature flags and link URLs with built-in defaults, which Unity's RemoteSettings
 * can override. CheckInited subscribes HandleRemoteUpdate to RemoteSettings.Updated, and isInited
 * makes it do so only once. After that, each update event re-reads the keys, and a missing key
 * keeps the current value, because that value is passed as the default.
 */
using UnityEngine;

public class UnityRemoteSettings {
	public static string fbWebUrl = "https://www.facebook.com/sample.studio";

	public static string fbAppUrl = "fb://facewebmodal/f?href=https://www.facebook.com/sample.studio";

	public static bool IsActiveChineseNewYear = true;

	public static bool halloweenIsActive = false;
	public static bool halloweenSellHerbs = true;
	public static bool simplifiedMobileTutorial = false;

	public static bool isPremiumInappsDisabled = false;

	private static bool isInited = false;

	public static void CheckInited() {
		if (isInited)
			return;
		// The flag is set before subscribing, so repeat calls never add a second handler.
		isInited = true;
		RemoteSettings.Updated += HandleRemoteUpdate;
	}

	private static void HandleRemoteUpdate() {
		fbWebUrl = RemoteSettings.GetString("fbWebUrl", fbWebUrl);
		fbAppUrl = RemoteSettings.GetString("fbAppUrl", fbAppUrl);
		IsActiveChineseNewYear = RemoteSettings.GetBool("IsActiveChineseNewYear", IsActiveChineseNewYear);

		halloweenIsActive = RemoteSettings.GetBool("halloweenIsActive", halloweenIsActive);
		halloweenSellHerbs = RemoteSettings.GetBool("halloweenSellHerbs", halloweenSellHerbs);
		simplifiedMobileTutorial = RemoteSettings.GetBool("simplifiedMobileTutorial", simplifiedMobileTutorial);
	}
}
