/*
 * Tests battle-time missiles and monster behaviour by spawning units through StageMN and advancing
 * the game with Battle.RunUntil or Battle.StepUntil, each of which waits for a condition up to a
 * time limit. Stock writes a missile count into the player's ammo data before a battle. Spawn
 * places a unit at a chosen x and returns it after half a second. FireMissile performs the press,
 * drag and release gesture. The tests cover special missiles and their effects, monster skills,
 * missile speed at two frame steps, armour and special deaths, and the in-battle supply offer from
 * stage 9.
 */
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class MissileTests
{
    static void Stock(int kind, int amount)
    {
        // Each entry is read, changed and written back; if the element type is a struct, changing
        // only the local copy would not reach the list.
        var a = GameData.Instance._playerData._ammoData[kind];
        a.amount = amount;
        GameData.Instance._playerData._ammoData[kind] = a;
    }

    static EnemyST Spawn(int kind, float x)
    {
        // The unit goes at the given x, half a unit below the first enemy position, and the new
        // unit is taken as the last entry of _nowEnemyList.
        var pos = GameData.Instance.StageMN._enemyPosList[0].position;
        GameData.Instance.StageMN.MakeUnit(kind, new Vector3(x, pos.y - 0.5f, 0));
        var e = GameData.Instance.StageMN._nowEnemyList.Last();
        // The condition is never true, so this just runs half a second of game time.
        Battle.RunUntil(() => false, 0.5f, false);
        return e;
    }

    /// <summary>Finger down on the missile button, moved onto the field to aim at the point, let go.</summary>
    static void FireMissile(int index, Vector3 at)
    {
        // Pressing a missile button enters slow motion: the time scale drops below 0.2 and a
        // SlowMotion object appears. Releasing after the drag fires at the touched point.
        Player.Press("PlayMissile" + index);
        Assert.True(Time.timeScale < 0.2f);
        Assert.NotNull(Host.Find("SlowMotion"));
        Player.Touch(at.x, at.y);
        Player.Wait(0.5f);
        Player.Release();
    }

    [Fact]
    public void Missiles_PenetrateSlowIceAndPoison_StockDrops_NoneLeftOffersAnAdForTwo_NormalShellsAgain()
    {
        Game.ToLobby();
        // Stocks one each of missiles 1 to 4 before the battle.
        for (int k = 1; k <= 4; k++) Stock(k, 1);
        Battle.Start(1);
        var slime = Spawn(0, 0);

        FireMissile(1, slime.transform.position);
        Assert.Equal(0, GameData.Instance._playerData._ammoData[1].amount);
        // Missile 1 flies with a trigger collider, so it passes through targets, and the slime
        // must die from it.
        Assert.Contains(GameData.Instance.AmmoMN._nowAmmoList, a => a._nowAmmoType == 1 && a._colllider.isTrigger);
        Battle.RunUntil(() => slime == null, 2, false);
        Assert.True(slime == null);

        // Missiles 2, 3 and 4 map in order to slow, ice and poison. Each golem must enter that
        // state with a timer equal to the matching GetAmmoNValue, and ice also sets _charMV to 0.
        var states = new[] { EnemyST.PlayerStateChk.slow, EnemyST.PlayerStateChk.ice, EnemyST.PlayerStateChk.poision };
        for (int k = 2; k <= 4; k++)
        {
            var golem = Spawn(5, 0);
            // Waits until the launcher is ready and no shell is in flight before each shot.
            Battle.RunUntil(() => GameData.Instance.FireMN._fireReady && !GameData.Instance.AmmoMN._nowAmmoList.Any(), 3, false);
            FireMissile(k, golem.transform.position);
            Assert.Equal(0, GameData.Instance._playerData._ammoData[k].amount);
            Assert.True(Battle.RunUntil(() => golem.NowStateChk == states[k - 2], 2, false));
            var levelTime = new[] { GameData.Instance.AmmoMN.GetAmmo2Value(), GameData.Instance.AmmoMN.GetAmmo3Value(), GameData.Instance.AmmoMN.GetAmmo4Value() };
            Assert.Equal(levelTime[k - 2], golem._timerForStateChkLim);
            if (k == 3) Assert.Equal(0f, golem._charMV);
            GameData.Instance.StageMN.DeleteUnit(golem);
        }

        // Missile 2 is now empty, so pressing it offers an ad instead of aiming. Accepting grants
        // 2 missiles and counts one in StageMN.adsMissile.
        Player.Press("PlayMissile2");
        Assert.True(Game.Sees("Notice/NoticeText: Slow missile is out of stock. / Watch an ad to get 2?"));
        Player.Release();
        Player.Tap("NoticeYes");
        Player.Wait(1);
        Assert.Equal(2, GameData.Instance._playerData._ammoData[2].amount);
        Assert.Equal(1, GameData.Instance.StageMN.adsMissile);

        // Button 0 switches back to normal shells.
        Player.Tap("PlayMissile0");
        Assert.Equal(MnAmmo.AmmoType.normal, GameData.Instance.AmmoMN._nowAmmoType);
    }

    [Fact]
    public void MonsterSkills_ArcherAndBossesFireAtTheLine_HealerHeals_RunnerSpeedsUp_WeakPointDoublesTheNextHit()
    {
        Game.ToLobby();
        Battle.Start(1);
        GameData.Instance.StageMN._use = false;
        int hp = GameData.Instance.StageMN._charHP;
        // The archer (kind 3) hurts the castle while _nowEnemyAmmoList1 stays empty. With
        // _charDlLV at 2, its missiles do appear in that list and all vanish with castle HP still
        // at 100.
        Spawn(3, -0.4f);
        Assert.True(Battle.RunUntil(() => GameData.Instance.StageMN._charHP < hp, 10, false));
        Assert.Empty(GameData.Instance.AmmoMN._nowEnemyAmmoList1);

        GameData.Instance._playerData._charDlLV = 2;
        GameData.Instance.StageMN._charHP = 100;
        Assert.True(Battle.RunUntil(() => GameData.Instance.AmmoMN._nowEnemyAmmoList1.Any(), 6, false));
        Assert.True(Battle.RunUntil(() => !GameData.Instance.AmmoMN._nowEnemyAmmoList1.Any(), 10, false));
        Assert.Equal(100, GameData.Instance.StageMN._charHP);

        // A 1-damage hit leaves the slime at 1 HP; the healer (kind 4) must bring it back to 2
        // while staying damaged itself.
        var slime = Spawn(0, 0.3f);
        var healer = Spawn(4, 0.3f);
        slime.SetDamage(1, slime.transform.position);
        healer.SetDamage(1, healer.transform.position);
        Assert.Equal(1, slime._charHP);
        Assert.True(Battle.RunUntil(() => slime._charHP == 2, 6, false));
        Assert.Equal(healer._charHpSave - 1, healer._charHP);

        // The runner (kind 9) must raise its stored speed to 60 within four seconds.
        var runner = Spawn(9, -0.2f);
        Assert.True(Battle.RunUntil(() => runner._charMVSave == 60, 4, false));

        GameData.Instance.StageMN._charHP = 100;
        // Boss 2 fires missiles with index 1 and opens a weak point. With _bossWeakChk set, a
        // 1-damage hit costs 2 HP.
        GameData.Instance.StageMN.MakeBossUnit(2);
        Battle.RunUntil(() => false, 0.5f, false);
        var wizard = GameData.Instance.StageMN._nowEnemyList.Last();
        Assert.True(Battle.RunUntil(() => GameData.Instance.AmmoMN._nowEnemyAmmoList1.Any(m => m.index == 1), 6, false));
        Assert.True(Battle.RunUntil(() => wizard._bossWeakPoint.Any(w => w.activeSelf), 6, false));
        wizard._bossWeakChk = true;
        int before = wizard._charHP;
        wizard.SetDamage(1, wizard.transform.position);
        Assert.Equal(before - 2, wizard._charHP);
        GameData.Instance.StageMN.DeleteUnit(wizard);

        hp = GameData.Instance.StageMN._charHP;
        // Boss 3 only has to lower castle HP within ten seconds.
        GameData.Instance.StageMN.MakeBossUnit(3);
        Assert.True(Battle.RunUntil(() => GameData.Instance.StageMN._charHP < hp, 10, false));
    }

    [Fact]
    public void MonsterMissiles_FlyAsFastAtTheBatterySaversTwentyFramesASecond()
    {
        Game.ToLobby();
        Battle.Start(1);
        GameData.Instance.StageMN._use = false;
        var flight = new List<float>();
        try
        {
            // Times how long the first archer missile takes to drop 0.5 below its launch height,
            // at steps of 0.03 and 0.05 (20 frames a second). The two times must agree within 0.1.
            foreach (var step in new[] { 0.03f, 0.05f })
            {
                // Host.Step is shared, so the finally block restores 0.03 for later tests even
                // when an assertion fails.
                Host.Step = step;
                var archer = Spawn(3, -0.4f);
                Assert.True(Battle.StepUntil(() => GameData.Instance.AmmoMN._nowEnemyAmmoList1.Any(), 6));
                var missile = GameData.Instance.AmmoMN._nowEnemyAmmoList1[0].transform;
                float launch = missile.position.y, start = Time.time;
                Assert.True(Battle.StepUntil(() => missile.position.y < launch - 0.5f, 10));
                flight.Add(Time.time - start);
                GameData.Instance.StageMN.DeleteUnit(archer);
                Battle.StepUntil(() => !GameData.Instance.AmmoMN._nowEnemyAmmoList1.Any(), 10);
            }
        }
        finally { Host.Step = 0.03f; }
        Assert.InRange(flight[1] - flight[0], -0.1f, 0.1f);
    }

    [Fact]
    public void Armour_BouncesShellsUntilItBreaks_IceArmourSlowsThem_BombAndHappyMonsterDeaths()
    {
        Game.ToLobby();
        Battle.Start(1);
        GameData.Instance.StageMN._use = false;
        // Shells bounce off kind 2 until its CharDefence child deactivates, with HP still full.
        // Unlike the other waits, the wait for its death passes true.
        var shield = Spawn(2, 0);
        var armor = shield.GetComponentInChildren<CharDefence>();
        Battle.Fire(shield.transform.position);
        Assert.True(Battle.StepUntil(() => !armor.gameObject.activeSelf, 3));
        Assert.Equal(shield._charHpSave, shield._charHP);
        Assert.True(Battle.RunUntil(() => shield == null, 10, true));

        var ice = Spawn(8, 0);
        Battle.RunUntil(() => GameData.Instance.FireMN._fireReady && !GameData.Instance.AmmoMN._nowAmmoList.Any(), 3, false);
        Battle.Fire(ice.transform.position);
        // Against ice armour (kind 8), a shell must fly at exactly 0.8 × SkillMisileSpeed; this is
        // an exact float comparison.
        Assert.True(Battle.StepUntil(() => GameData.Instance.AmmoMN._nowAmmoList.Any(a => a._nowCharMV == GameData.Instance.SkillMN.SkillMisileSpeed() * 0.8f), 3));
        GameData.Instance.StageMN.DeleteUnit(ice);

        var bomb = Spawn(6, 0);
        var explosion = bomb._BombMonObj;
        // The bomb unit's _BombMonObj must be destroyed along with the unit.
        Assert.True(Battle.RunUntil(() => bomb == null, 10, true));
        Assert.True(explosion == null);

        long coins = GameData.Instance._playerData._totCoin;
        var happy = Spawn(7, 0);
        Assert.True(Battle.RunUntil(() => happy == null, 10, true));
        // The happy monster (kind 7) dying adds 50 to 60 coins.
        Assert.InRange(GameData.Instance._playerData._totCoin - coins, 50, 60);
    }

    [Fact]
    public void BattleSupply_FromStageNine_PausesTheStart_BonusByAd_OrWithout_OrAFailedAd()
    {
        Game.ToLobby();
        // Stage 9 with special product 0 owned; ResetStageBtnValue refreshes the lobby for that
        // stage, and the lobby supply popup is dismissed before the battle.
        GameData.Instance._playerData._nowStage = 9;
        GameData.Instance._playerData._specialProduct[0] = 1;
        GameData.Instance.StageMN.ResetStageBtnValue();
        Player.Wait(1.5f);
        Player.Tap("SupplyGet");
        Battle.Start(9);
        // The battle starts paused at time scale 0 with the supply offer, and the pack shows 2
        // bonus missiles.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.Sees("PlaySupplyPop/PlaySupplyText: Bonus missiles of your special packs are ready!"));
        Assert.True(Game.Sees("Play/BonusMissile: + 2"));
        Player.Wait(2.5f);
        // The castle bonus through the ad resumes time and gives 20 castle HP, against 10 when the
        // offer is dismissed with Back at the end.
        Player.Tap("SupplyCastle");
        Player.Wait(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Host.Find("PlaySupplyPop"));
        Assert.Equal(20, GameData.Instance.StageMN._charHP);

        Battle.GiveUp(true);
        Player.Wait(3.5f);
        Player.Tap("SupplyShells");
        Player.Wait(1);
        // The shells bonus sets _ammoNumSave to _charAnLV + 4.
        Assert.Equal(GameData.Instance._playerData._charAnLV + 4, GameData.Instance.AmmoMN._ammoNumSave);

        Battle.GiveUp(true);
        Player.Wait(3.5f);
        // A skipped ad shows the not-ready toast, resumes time and leaves _playBonus0 at 0.
        RewardBasedVideoAd.SkipNext = true;
        Player.Tap("SupplyAttack");
        Player.Wait(1);
        Assert.True(Game.Sees("Toast/ToastText: The ad is not ready yet."));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, GameData.Instance.StageMN._playBonus0);

        Battle.GiveUp(true);
        Player.Wait(3.5f);
        Player.Back();
        Player.Wait(0.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Host.Find("PlaySupplyPop"));
        Assert.Equal(10, GameData.Instance.StageMN._charHP);
    }
}
