// Multiplayer and the other outside services (issue 16): what the network code reads in the scene beyond its fields.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class MainScene
    {
        static partial void SetupNetwork(Dictionary<string, GameObject> scene)
        {
            // the sea camera's first two children are its rain and its wind (WeatherController turns both on and off,
            // H_Network.Rain the rain another player's weather sends)
            Transform seaCamera = scene["H_Camera_Main"].transform;
            string[] names = { "Rain", "Wind" };
            for (int i = 0; i < names.Length; i++)
            {
                GameObject effect = seaCamera.childCount > i ? seaCamera.GetChild(i).gameObject : Kid(seaCamera.gameObject, names[i]);
                if (effect.GetComponent<ParticleSystem>() == null) effect.AddComponent<ParticleSystem>();
            }
        }
    }
}
