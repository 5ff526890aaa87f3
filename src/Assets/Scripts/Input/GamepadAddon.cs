using UnityEngine;

// Points the gamepad cursor of H_input at the buttons of the panel that is open
public class GamepadAddon : MonoBehaviour {
	// 0 - no panel (no cursor), 1 Menu, 2 Network, 3 Journal, 4 TowDescribe, 5 SysMegssage, 6 QwestMessage, 7 MapBattles, 8 CentralPanel, 9 Boarding
	public static int CurrLinkList = 0;

	// the panel of each list, in the same order (Panels[0] - Menu)
	public GameObject[] Panels;

	void Update () {
		H_input inp = H_input.singletone;
		Transform[][] lists = { inp.LinkMenu, inp.LinkNetwork, inp.LinkJournal, inp.LinkTowDescribe, inp.LinkSysMegssage,
			inp.LinkQwestMessage, inp.LinkMapBattles, inp.LinkCentralPanel, inp.LinkBoarding };

		CurrLinkList = 0;
		for (int i = 0; i < Panels.Length && i < lists.Length; i++) {
			if (Panels[i] != null && Panels[i].activeInHierarchy) {
				CurrLinkList = i + 1;
				break;
			}
		}
		inp.Link = CurrLinkList > 0 ? lists[CurrLinkList - 1] : null;
	}
}
