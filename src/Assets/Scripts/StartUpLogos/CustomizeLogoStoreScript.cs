/*
 * Draws the store logo from LogoManager over the camera's configured background color, hiding
 * BlackBg while the component runs and showing it again once disabled.
 */
using UnityEngine;

namespace Assets.Scripts.StartUpLogos
{
    public class CustomizeLogoStoreScript : MonoBehaviour
    {
        public Camera Camera;
        public GameObject BlackBg;

        void Awake()
        {
            Camera.backgroundColor = LogoManager.Instance.BackgroundLogoStore;
        }

        void Start()
        {
            BlackBg.SetActive(false);
        }

        void OnGUI()
        {
            float invertedPercentWidth = 1.2f;
            float invertedPercentHeight = 1.2f;

            // The rect is 120% of the screen and centered: at 1920 wide, x = 1920*(1-1.2)/2 = -192
            // and width 2304, so ScaleToFit may overflow each side.
            Rect newSize = new Rect((Screen.width * (1 - invertedPercentWidth)) / 2, (Screen.height * (1 - invertedPercentHeight)) / 2, Screen.width * invertedPercentWidth, Screen.height * invertedPercentHeight);
            GUI.DrawTexture(newSize, LogoManager.Instance.LogoStore, ScaleMode.ScaleToFit, true);
        }

        void OnDisable()
        {
            BlackBg.SetActive(true);
        }
    }
}
