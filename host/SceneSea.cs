// The sea's part of the main scene: sailing and battle at sea (issue 12).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class MainScene
    {
        static partial void SetupSea(Dictionary<string, GameObject> scene)
        {
            // windows shut at start: they block the helm and the sails while open
            scene["NEW_UI_aditional"].GetComponent<NEW_UI_aditional>().UI_evnt_revard.SetActive(false);
            scene["ConfigPanel"].GetComponent<ConfigPanel>().BackBtn.SetActive(false);
            scene["H_Network"].GetComponent<H_Network>().NewChatInput.gameObject.SetActive(false);
        }
    }
}
