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

    // A signed-in captain with a name, past the tutorial question, on the world map after Play; his game in a new data
    // folder unless one is given.
    internal static void Play(string data = null)
    {
        Program.Start(new Options { DataFolder = data ?? Directory.CreateTempSubdirectory().FullName, User = "Tester", Seed = 1 });
        SavesManager.Profile.tutorialAsked = true;
        UserActions.Set(H_profile.singletone.PlayerName.gameObject, "Tester"); // a new captain names himself
        UserActions.Click(H_Menu.singletone.Profile.transform.Find("Ok_btn").gameObject);
        UserActions.Click(H_Menu.singletone.Play_btn);
        Frames(100);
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
        Play();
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
