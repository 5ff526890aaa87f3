using System.Collections;
using UnityEngine;

// Logic of one kind of landing (totems, quest, arena, free DLC island).
// Explore creates it disabled, waits for Prepare, then enables it so its Update runs.
public abstract class AbstractExploreLogic : MonoBehaviour
{
    // root object of the loaded land scene (null where there is none)
    public abstract GameObject GetMainLand();

    // loads and sets up the location
    public abstract IEnumerator Prepare(TerrianIniter currentIsland_);

    // tasks and win conditions, every frame
    public abstract void Update();

    // called from Explore.BackgroundMechanics
    public abstract void UpdateBackgroundMechanics();
}
