/*
 * Drives the lobby screens end to end, mostly starting from Game.ToLobby. Each test taps named
 * objects, then checks either the "Path/Name: text" lines from Player.Look and Game.Sees, or
 * fields of the shared GameData.Instance. Player values are written straight into
 * GameData.Instance._playerData between taps to set up a money or level state, so the order of
 * those writes and taps matters. The tests cover the missile shop, skill upgrades, critical hits,
 * the slot machine with its ad rules, and the timed supply box.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void MissileShop_BuyingCostsItsCoinsAndAddsOne_WithoutCoinsAToastAndNoChange()
    {
        // A fresh lobby has too few coins, so this buy must be refused; slot 3 staying at 0 shows
        // that a refused buy changes nothing.
        Game.ToLobby();
        Player.Tap("LobbyMissileButton");
        Player.Tap("MissileBuy3");
        Assert.True(Game.Sees("Toast/ToastText: Not enough coins."));
        Assert.Equal(0, GameData.Instance._playerData._ammoData[3].amount);

        // 300 coins pay for both missiles exactly: the balance reads 0 after buying missile 3 and
        // missile 1, so their prices add up to 300.
        GameData.Instance._playerData._totCoin = 300;
        Player.Tap("MissileBuy3");
        Player.Tap("MissileBuy1");
        var look = Player.Look();
        Assert.Contains("Missile3/MissileNum3: x 1", look);
        Assert.Contains("Missile1/MissileNum1: x 1", look);
        Assert.Contains("Lobby/Coin: 0", look);
        Assert.Contains("Toast/ToastText: Missiles added.", look);
    }

    [Fact]
    public void Upgrades_ListShowsLevelEffectCost_ConfirmPaysAndRaises_NoMoneyOrTopLevelSaysSo()
    {
        Game.ToLobby();
        Player.Tap("SkillButton");
        Player.Tap("SkillNormal");
        var look = Player.Look();
        // Normal-tab row 0 shows its level, the current and next effect, and a cost of 10 at level
        // 1; row 13 belongs to the special tab and must not be listed here.
        Assert.Contains("Skill0/SkillLevel0: LV 1", look);
        Assert.Contains("Skill0/SkillText0: Damage 1 / ->Damage 2", look);
        Assert.Contains("Skill0/SkillCost0: 10", look);
        Assert.DoesNotContain(look, l => l.StartsWith("Skill13/"));

        Player.Tap("SkillUp0");
        Assert.True(Game.Sees("Notice/NoticeText: Pay 10 coins to raise the level from 1 to 2?"));
        // Confirming without coins shows a toast and leaves the level at 1, and the notice stays
        // open until it is closed.
        Player.Tap("NoticeOk");
        Assert.True(Game.Sees("Toast/ToastText: Not enough coins."));
        Assert.Equal(1, GameData.Instance._playerData._charAtLV);
        Player.Tap("NoticeClose");
        Assert.Null(Host.Find("Notice"));

        // Exactly 10 coins raise row 0 from 1 to 2 and leave 0 coins; the single diamond pays for
        // special row 13, whose cost is 1, leaving 0 diamonds.
        GameData.Instance._playerData._totCoin = 10;
        GameData.Instance._playerData._totDia = 1;
        Player.Tap("SkillUp0");
        Player.Tap("NoticeOk");
        Assert.Equal(2, GameData.Instance._playerData._charAtLV);
        Assert.Equal(0, GameData.Instance._playerData._totCoin);
        Assert.True(Game.Sees("Skill0/SkillLevel0: LV 2"));

        Player.Tap("SkillSpecial");
        Assert.True(Game.Sees("Skill13/SkillCost13: 1"));
        Player.Tap("SkillUp13");
        Player.Tap("NoticeOk");
        Assert.Equal(2, GameData.Instance._playerData._charCrLV);
        Assert.Equal(0, GameData.Instance._playerData._totDia);
        // At level 2, skill 13 reports 0.05, compared to 3 decimal places.
        Assert.Equal(0.05f, GameData.Instance.GameMN.skillNowValue(13), 3);

        // With _charBo2LV set to 2, row 21 counts as maxed, so tapping it shows the top-level
        // toast instead of a notice.
        GameData.Instance._playerData._charBo2LV = 2;
        Player.Tap("SkillUp21");
        Assert.True(Game.Sees("Toast/ToastText: Top level reached."));

        Player.Tap("SkillClose");
        // The raised level carries into battle: AmmoMN._charAT equals the new level 2.
        Battle.Start(1);
        Assert.Equal(2, GameData.Instance.AmmoMN._charAT);
    }

    [Fact]
    public void CriticalHit_BySkills13And14()
    {
        Game.ToLobby();
        // With these two levels set, a 2-damage hit on unit kind 5 must remove 4 HP, which is
        // twice the damage.
        GameData.Instance._playerData._charCrLV = 97;
        GameData.Instance._playerData._charCvLV = 6;
        Battle.Start(1);
        GameData.Instance.StageMN.MakeUnit(5, GameData.Instance.StageMN._enemyPosList[0].position);
        var golem = GameData.Instance.StageMN._nowEnemyList.Last();
        golem.SetDamage(2, golem.transform.position);
        Assert.Equal(golem._charHpSave - 4, golem._charHP);
    }

    /// <summary>
    /// Opens the slot popup, resets the ad counter and replaces rillValueList with the given
    /// weights; the tests use these weights to fix which symbol the reels stop on.
    /// </summary>
    static void OpenSlot(params float[] weights)
    {
        Game.ToLobby();
        Player.Tap("SlotButton");
        GameData.Instance._nowReelAds = 0;
        GameData.Instance.SlotMN.rillValueList = new List<float>(weights);
    }

    [Fact]
    public void Slot_BetSpinStopAndPay_SkillNineteenAndAdDouble_MarksTheLine()
    {
        // Only weight 1 is non-zero. Bet 1 shows x1, costs 50 of the 100 souls, removes ReelLock2
        // and keeps ReelLock3.
        OpenSlot(0, 1, 0, 0, 0, 0, 0);
        GameData.Instance._playerData._totSoul = 100;
        Player.Tap("Bet1");
        Assert.True(Game.Sees("Multiplier/MultiplierText: x1"));
        Assert.Null(Host.Find("ReelLock2"));
        Assert.NotNull(Host.Find("ReelLock3"));
        Player.Tap("Spin");
        Assert.Equal(50, GameData.Instance._playerData._totSoul);
        Player.Tap("Spin");
        Assert.True(Game.Sees("Toast/ToastText: The reels are still spinning."));
        Assert.True(Battle.RunUntil(() => Battle.Notice("Coins x 2200!"), 10, false));
        Assert.Equal(2200, GameData.Instance._playerData._totCoin);
        Assert.True(GameData.Instance.SlotMN._answerListAll[0]._answerObj.activeSelf);
        Player.Tap("NoticeOk");
        Player.Wait(1);

        // Same symbol again, now on bet 0 with _charLuLV at 2 and the ad buff showing x2; the
        // payout rises from 2200 to 7200 coins.
        GameData.Instance._playerData._charLuLV = 2;
        Player.Tap("AdBuff");
        Player.Tap("NoticeYes");
        Player.Wait(1);
        Assert.True(Game.Sees("Multiplier/MultiplierText: x2"));
        Player.Tap("Bet0");
        Player.Tap("Spin");
        Assert.True(Battle.RunUntil(() => Battle.Notice("Coins x 7200!"), 10, false));
    }

    [Fact]
    public void Slot_NoMatchPaysNothing_MissingSoulsOrDiamonds_EveryThirdSpinAnInterstitial()
    {
        // Every weight is equal. A fresh player lacks souls for the default bet and diamonds for
        // bet 3, so neither spin starts.
        OpenSlot(1, 1, 1, 1, 1, 1, 1);
        Player.Tap("Spin");
        Assert.True(Game.Sees("Toast/ToastText: Not enough souls."));
        Player.Tap("Bet3");
        Player.Tap("Spin");
        Assert.True(Game.Sees("Toast/ToastText: Not enough diamonds."));

        // Only weight 2 is non-zero. Three diamonds fund three bet-3 spins, each paying 360 souls:
        // 3 × 360 = 1080.
        GameData.Instance.SlotMN.rillValueList = new List<float> { 0, 0, 1, 0, 0, 0, 0 };
        GameData.Instance._playerData._totDia = 3;
        // Holds the current interstitial reference; a changed reference after a spin marks an
        // interstitial shown, which must happen on the third spin only.
        var ad = GameData.Instance._adsManager._admobMN.interstitial;
        for (int i = 0; i < 3; i++)
        {
            Player.Tap("Spin");
            Assert.True(Battle.RunUntil(() => Battle.Notice("Souls x 360!"), 10, false));
            Player.Tap("NoticeOk");
            // Waits until _ril goes false, meaning the reels have stopped, before the interstitial
            // check.
            Battle.RunUntil(() => !GameData.Instance.SlotMN._ril, 5, false);
            Assert.Equal(i == 2, ad != GameData.Instance._adsManager._admobMN.interstitial);
        }
        Assert.Equal(1080, GameData.Instance._playerData._totSoul);
    }

    [Fact]
    public void SupplyBox_FromStageSix_ReadyClaimedCountsDownAgain_DoubledByAd_PlainWhenTheAdFails()
    {
        Game.Login();
        // At stage 6 the supply box pops up after start with a 600-coin reward, and a notification
        // is queued for it.
        GameData.Instance._playerData._nowStage = 6;
        Player.Tap("TouchStartButton");
        Player.Wait(3);
        Assert.True(Game.Sees("SupplyBoxPop/SupplyReward: 600 coins"));
        Assert.Contains("Bazuka: The supply box is ready!", NotificationManager.Pending);

        Player.Tap("SupplyGet");
        Player.Wait(3);
        Assert.Equal(600, GameData.Instance._playerData._totCoin);
        Assert.Null(Host.Find("SupplyBoxPop"));
        // Claiming adds 600 coins, closes the popup and restarts the countdown just under ten
        // minutes.
        Assert.Contains("SupplyIcon/SupplyTime: Supply box in 00 : 09 : 5", string.Join("\n", Player.Look()));

        // Records the claim time. The real one-second sleep plus 650 simulated seconds outlast the
        // countdown, so the box comes back.
        double claimed = GameData.Instance._playerData._totalDailyTime;
        System.Threading.Thread.Sleep(1100);
        Player.Wait(650);
        Assert.NotNull(Host.Find("SupplyBoxPop"));
        // Claiming through the rewarded ad pays double, 1200, bringing coins to 1800, and moves
        // _totalDailyTime past the earlier claim.
        Player.Tap("SupplyAds");
        Player.Wait(1);
        Assert.Equal(1800, GameData.Instance._playerData._totCoin);
        Assert.True(GameData.Instance._playerData._totalDailyTime > claimed);

        Player.Wait(650);
        // When the next rewarded video is skipped, the box still pays its plain 600 coins,
        // bringing coins to 2400.
        RewardBasedVideoAd.SkipNext = true;
        Player.Tap("SupplyAds");
        Player.Wait(1);
        Assert.Equal(2400, GameData.Instance._playerData._totCoin);
    }
}
