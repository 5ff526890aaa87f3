/*
 * Serializable pairing of an enemy rank with a list of prefabs, exposed through plain get/set
 * properties so Unity can edit and save both fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EnemiesRankPrefabs {
   [SerializeField] private EnemiesRanks rank;
   [SerializeField] private List<GameObject> prefabs;

   public EnemiesRanks Rank {
      get { return rank; }
      set { rank = value; }
   }

   public List<GameObject> Prefabs {
      get { return prefabs; }
      set { prefabs = value; }
   }
}
