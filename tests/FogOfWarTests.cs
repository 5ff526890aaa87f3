using System.IO;
using Host;
using SimpleFogOfWar;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The fog over the world map: sailing opens it, the map save (SaveLoadUtils, nw_save1<map>.save) keeps it per map.
public class FogOfWarTests
{
    // One stretch of sailing as NewControlling.ProcessSeaMovement records it: the ship's point on the map, then the fog.
    static void SailTo(Vector3 position)
    {
        T_Core.MyShip.transform.position = position;
        Vector3 onMap = (position + NewGlobalMap.OFFSET) / NewGlobalMap.SCALE_COORD;
        onMap.y = 0f;
        NewGlobalMap.singletone.ShipPoint.position = NewGlobalMap.singletone.ShipPointVirtual = onMap;
        FogOfWarSystem.Instance.ExternalUpdate((position + NewGlobalMap.OFFSET) / NewGlobalMap.SCALE_COORD);
    }

    [Fact]
    public void SailingOpensTheFogAndTheMapSaveKeepsItForItsMap()
    {
        SeaBattleTests.Play();
        FogOfWarSystem fog = FogOfWarSystem.Instance;
        Assert.Equal(0f, fog.CalculateOpennedPercentage());

        float open = 0f;
        for (int i = 1; i <= 4; i++)
        {
            SailTo(new Vector3(100f * i, 0f, 30f * i));
            Assert.True(fog.CalculateOpennedPercentage() > open);
            open = fog.CalculateOpennedPercentage();
        }
        Vector3 shipPoint = NewGlobalMap.singletone.ShipPointVirtual;

        H_Core.GLOBAL_SAVE(false, false, true, false);
        MapLoader.singletone.LOAD_MAP(1);
        Assert.Equal(0f, fog.CalculateOpennedPercentage());

        MapLoader.singletone.LOAD_MAP(0);
        Assert.Equal(open, fog.CalculateOpennedPercentage());
        Assert.Equal(shipPoint.x, NewGlobalMap.singletone.ShipPointVirtual.x);
        Assert.Equal(shipPoint.z, NewGlobalMap.singletone.ShipPointVirtual.z);
    }
}
