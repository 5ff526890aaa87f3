using System;
using System.Collections.Generic;
using UnityEngine;

// An arena enemy type: what it costs from the wave budget and how it fights
[Serializable]
public class EnemySettings
{
    [SerializeField] private List<GameObject> models;
    [SerializeField] private int costPoints;
    [SerializeField] private int minWave = 1;   // first wave it can come in
    [SerializeField] private float hp = 140f;
    [SerializeField] private int blockChance = 50;
    [SerializeField] private int shots = 1;
    [SerializeField] private bool fastReload;

    public int CostPoints { get { return costPoints; } }
    public float HP { get { return hp; } }
    public int BlockChance { get { return blockChance; } }
    public int Shots { get { return shots; } }
    public bool FastReload { get { return fastReload; } }

    public GameObject GetRandomModel()
    {
        return models[UnityEngine.Random.Range(0, models.Count)];
    }

    public bool CanGetThisUnit(int wave, int points)
    {
        return wave >= minWave && points >= costPoints;
    }
}
