using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The sea rules: ships spawned by T_Core as the event spawner puts them, armour, sinking.
public class SeaBattleTests
{
    internal static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    static ShipParams Brig { get { return ShipListLoader.SingletoneEnemy.ShipParams.Find(p => p.ID == "Бриг_2"); } }

    // An enemy brig as EventShipSpawner puts one: an AI ship whose fraction turns hostile to the player's.
    static Ship Enemy(Vector3 at)
    {
        return T_Core.MySelf.InitShipAsPlayer(Brig, 0, 2, at.x, at.z, 0f, false, true, 0f, false);
    }

    [Fact]
    public void ShipAtZeroHullSinksAndTheKillIsCountedOnce()
    {
        SeaJobsTests.OnTheMap();
        Ship enemy = Enemy(T_Core.MyShip.transform.position + new Vector3(60f, 0f, 0f));
        int kills = SavesManager.Statictics.kills;

        // the player's cannonballs, as CanonBall.HitShip deals them
        enemy.DamageShip(10, 0, 0, 0f, false, true);
        Assert.Equal(Brig.Base_MaxHP_Case - (10 - Brig.Base_DefCase), enemy.case_HP.Get());
        enemy.DamageShip(enemy.case_HP.Get() + Brig.Base_DefCase, 0, 0, 0f, false, true);
        Assert.True(enemy.DEFEATED);
        Assert.Equal(kills + 1, (int)SavesManager.Statictics.kills);
        enemy.DamageShip(10, 0, 0, 0f, false, true);
        Assert.Equal(kills + 1, (int)SavesManager.Statictics.kills);

        Frames(400);
        Assert.True(enemy == null);
        Assert.DoesNotContain(enemy, Ship.ShipsArray);
    }
}
