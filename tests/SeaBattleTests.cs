using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The sea rules: ships spawned by T_Core as the event spawner puts them, the player's broadside, armour, reload, sinking.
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

    // At sea, with an enemy in the left telegraph and the guns loaded.
    static Ship EnemyInTheLeftTelegraph()
    {
        Play();
        UserActions.Click(NEW_UI_aditional.singletne.UI_SwitchToWorld);
        Frames(100);
        Telegraph left = T_Core.MyShip.Telegraph_LEFT;
        Ship enemy = Enemy(left.transform.position + left.transform.forward * left.Radius * 0.5f);
        for (int i = 0; i < 1000 && !(left.GetVisiblity && left.MyTargets[0] == enemy); i++) Frames(1);
        Assert.True(left.MyTargets[0] == enemy);
        return enemy;
    }

    static GameObject ShootButton { get { return NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.gameObject; } }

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

    [Fact]
    public void BroadsideAtAShipInTheTelegraphHitsItsHullThroughArmour()
    {
        Ship enemy = EnemyInTheLeftTelegraph();
        Frames(200); // the aim closes in (NewControlling.PrecissionShootTime)
        int hull = enemy.case_HP.Get(), shot = SavesManager.Statictics.canonballsShoot;
        int fired = 0;
        Action<object> count = n => fired += (int)n;
        InGameEventManager.Subsribe(InGameEvents.OnPlayerShoot, count);
        try { UserActions.Click(ShootButton); }
        finally { InGameEventManager.Unsubsribe(InGameEvents.OnPlayerShoot, count); }
        Assert.True(fired > 0);
        Assert.Equal(fired, (int)SavesManager.Statictics.canonballsShoot - shot);

        // the first ball to land (a fire it may start burns only after it)
        for (int i = 0; i < 60 && enemy.case_HP.Get() == hull; i++) Frames(1);
        Assert.Equal(hull - (NewControlling.SelectedAmunition._damage_case - Brig.Base_DefCase), enemy.case_HP.Get());
    }

    [Fact]
    public void ReloadingHoldsTheNextBroadsideUntilItEnds()
    {
        Ship enemy = EnemyInTheLeftTelegraph();
        int before = SavesManager.Statictics.canonballsShoot;
        UserActions.Click(ShootButton);
        int shot = SavesManager.Statictics.canonballsShoot;
        Assert.True(shot > before);

        Frames(10);
        UserActions.Click(ShootButton);
        Assert.Equal(shot, (int)SavesManager.Statictics.canonballsShoot);

        Telegraph left = T_Core.MyShip.Telegraph_LEFT;
        for (int i = 0; i < 1000 && !(left.GetVisiblity && left.MyTargets[0] == enemy); i++) Frames(1);
        UserActions.Click(ShootButton);
        Assert.True(SavesManager.Statictics.canonballsShoot > shot);
    }
}
