/*
 * Lazily created singleton holding the store logo texture, its background color and a show flag;
 * the first Instance read creates a host GameObject carrying the component.
 */
using UnityEngine;

namespace Assets.Scripts.StartUpLogos
{
    public class LogoManager : MonoBehaviour
    {
        private static LogoManager instance;
        public GameObject CurrentLogo;
        public bool ShouldShowLogoPublisherStore;
        public Texture LogoStore;
        public Color32 BackgroundLogoStore;

        private LogoManager() { }

        public static LogoManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("LogoManagerContainer").AddComponent<LogoManager>();
                }

                return instance;
            }
        }
    }
}
