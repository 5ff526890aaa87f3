// The events area of the scene: the event result window, the quest board, the journal, the tutorial quests' prefabs
// and the HUD parts they point at.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class MainScene
    {
        static partial void SetupEvents(Dictionary<string, GameObject> scene)
        {
            // the first tutorial's pictures (indices 0, 1, 4, 5 shown) and the kraken that sinks the player: a monster
            // ship set up from its row of the enemy list
            arrayLengths["TutorialQuest0.sprites"] = 6;
            GameObject kraken = ShipPrefab("Kraken");
            kraken.GetComponent<Ship>().Sys_config = "SYS_kraken";
            Resources.Register("TutorialQuest0", () =>
            {
                GameObject go = new GameObject("TutorialQuest0", typeof(TutorialQuest0));
                SceneFiller.Fill(new[] { go }, arrayLengths);
                typeof(TutorialQuest0).GetField("kraken", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(go.GetComponent<TutorialQuest0>(), kraken);
                return go;
            });
            // the trade-offer tutorial: one prefab for each phase of the academy's t_quest_9
            foreach (TutorialQuest9.QuestPhase phase in new[] { TutorialQuest9.QuestPhase.ShowLowOffer, TutorialQuest9.QuestPhase.WaitForPlayerBuyGoods,
                TutorialQuest9.QuestPhase.ShowHighOffer, TutorialQuest9.QuestPhase.WaitForPlayerSellGoods })
            {
                string path = "TutorialQuest9_" + phase;
                Resources.Register(path, () =>
                {
                    GameObject go = new GameObject(path, typeof(TutorialQuest9));
                    SceneFiller.Fill(new[] { go }, arrayLengths);
                    go.GetComponent<TutorialQuest9>().questPhase = phase;
                    return go;
                });
            }
        }
    }
}
