/*
 * At startup, reads the store logo's background color from a text file and loads the logo image
 * into the LogoManager singleton, then activates h_logo_canvas. Color parsing runs synchronously
 * in Awake, before the coroutine starts. The canvas is activated only after the image request
 * completes, so anything on it finds those values already set.
 */
using UnityEngine;
using System.Collections;
using System.IO;

namespace Assets.Scripts.StartUpLogos
{
    public class DownloadLogoStoreInfoManager : MonoBehaviour
    {
        public GameObject h_logo_canvas;

        void Awake()
        {
            ReadBackgroundColorFromFile();
            StartCoroutine(GetLogoStoreTexture());
        }

        private void SetDefaultColor()
        {
            // Opaque black; the Color converts implicitly to the Color32 field as 0,0,0,255.
            LogoManager.Instance.BackgroundLogoStore = new Color(0, 0, 0, 1);
        }

        private void ReadBackgroundColorFromFile()
        {
            // Only the first line is read; it must hold four comma-separated bytes in R,G,B,A
            // order, such as 255,128,0,255, or opaque black is used.
            string logoFilePath = Application.dataPath + "/StoreLogo/BackgroundColor.txt";

            if (File.Exists(logoFilePath))
            {
                using (StreamReader fs = new StreamReader(logoFilePath))
                {
                    string line = fs.ReadLine();

                    if (!string.IsNullOrEmpty(line))
                    {
                        string[] color = line.Split(',');

                        if (color.Length == 4)
                        {
                            SetLogoBackgroundColor(color);
                        }
                        else
                        {
                            SetDefaultColor();
                        }
                    }
                    else
                    {
                        SetDefaultColor();
                    }
                }
            }
            else
            {
                SetDefaultColor();
            }
        }

        IEnumerator GetLogoStoreTexture()
        {
            string urlDirectory = "file://" + Application.dataPath + "/StoreLogo/logoStore.png";
            var www = new WWW(urlDirectory);
            yield return www;

            // On a failed load the flag and texture stay unset, yet the canvas is still activated
            // below.
            if (string.IsNullOrEmpty(www.error))
            {
                LogoManager.Instance.ShouldShowLogoPublisherStore = true;
                LogoManager.Instance.LogoStore = www.texture;
            }

            StartShowingLogos();
        }

        private void SetLogoBackgroundColor(string[] rgbBytes)
        {
            byte r, g, b, a;

            // Every part must fit in 0–255; a value such as 256 or -1 fails TryParse and falls
            // back to the default.
            if (byte.TryParse(rgbBytes[0], out r) && byte.TryParse(rgbBytes[1], out g) && byte.TryParse(rgbBytes[2], out b) && byte.TryParse(rgbBytes[3], out a))
            {
                LogoManager.Instance.BackgroundLogoStore = new Color32(r, g, b, a);
            }
            else
            {
                SetDefaultColor();
            }
        }

        private void StartShowingLogos()
        {
            h_logo_canvas.SetActive(true);
        }
    }
}
