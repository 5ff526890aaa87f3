using System.Collections.Generic;
using UnityEngine;

// In the arena scene: the points ExploreLandingArena uses
public class ArenaVariableStore : MonoBehaviour
{
    public Transform fireCamp;
    public Transform escapeLand;
    public Transform playerSpawnPoint;
    public List<Transform> enemySpawnPoints;
}
