/*
 * Plays stage battles end to end through the Game, Battle and Player helpers: each test boots a
 * new player into the lobby, taps named objects, lets simulated seconds pass, then checks visible
 * labels such as "Lobby/Coin: 50" and fields of the GameData singleton. The tests change shared
 * static state such as Time.timeScale, which works because Game.cs turns off parallel test runs
 * and each boot clears GameData.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class BattleTests
{
    [Fact]
    public void StageMap_LockedStageOnlySaysSo_DragMovesTheMapWithinItsLimitsAndThemes_StageOneOpensItsPopup()
    {
        Game.ToLobby();
        Player.Tap("2");
        Assert.True(Game.Sees("Toast/ToastText: This stage is locked."));
        Assert.Null(Host.Find("StagePop"));

        var map = Host.Find("Map").transform;
        // Each pass drags the finger from y 0 down to -0.5 and lets go; twenty passes bring the
        // map to its limit, checked after the loop as TouchMN._minY, and by the fifth pass theme 2
        // has replaced theme 1.
        for (int i = 0; i < 20; i++)
        {
            Player.Touch(0, 0);
            Player.Touch(0, -0.5f);
            Player.Release();
            Player.Wait(0.5f);
            if (i == 4) Assert.True(Host.Find("MapTheme2") != null && Host.Find("MapTheme1") == null);
        }
        Assert.Equal(GameData.Instance.TouchMN._minY, map.localPosition.y);
        Assert.NotNull(Host.Find("MapTheme4"));

        Player.Tap("1");
        var look = Player.Look();
        Assert.Contains("StagePop/StageTitle: Stage 1", look);
        Assert.Contains("StagePop/StageCondition0: Castle HP over 52%", look);
        Assert.Contains("StagePop/StageReward0: 50 coins", look);
    }

    [Fact]
    public void Win_ShellsKillTheWavesAndTheBoss_RewardsStarsNextStageAndLeaderboard()
    {
        Game.ToLobby();
        Battle.Start(1);
        Assert.True(Game.Sees("Play/WaveNum: (0/7)"));
        // With shoot on, RunUntil fires at the lowest monster whenever FireMN is ready, for up to
        // 120 simulated seconds, until the result popup appears.
        Assert.True(Battle.RunUntil(Battle.Result, 120, true));
        Assert.True(GameData.Instance.StageMN._comboForStage > 0);
        Assert.True(Game.Sees("ResultPop/ResultTitle: Stage 1 Clear"));
        Assert.Equal(1, PlayGamesPlatform.Instance.Scores["CgkI_stage"]);

        Player.Tap("ResultOk");
        Player.Wait(1);
        var look = Player.Look();
        Assert.Contains("Lobby/Coin: 50", look);
        Assert.True(GameData.Instance._playerData._totSoul > 0);
        Assert.DoesNotContain("2/Lock: LOCK", look);
        Assert.Contains("3/Lock: LOCK", look);
        // Stars lit on the first map button must match the conditions met for stage 1: the count
        // of 0, 1 and 2 below HpClear + ComboClear + ShotClear, so a sum of 2 gives 2 lit stars.
        Assert.Equal(GameData.Instance.StageMN._stageBtnObjList[0]._StarList.Count(s => s.activeInHierarchy),
            new[] { 0, 1, 2 }.Count(i => GameData.Instance._playerData._stageMyList[1].HpClear + GameData.Instance._playerData._stageMyList[1].ComboClear + GameData.Instance._playerData._stageMyList[1].ShotClear > i));
    }

    [Fact]
    public void Lose_MonstersTakeCastleHp_ReviveByAdGivesHalfBack_ThenTheLostResult()
    {
        Game.ToLobby();
        Battle.Start(1);
        // Without shooting, the monsters bring castle HP to 0 within 60 seconds and the revive
        // notice opens.
        Assert.True(Battle.RunUntil(() => Battle.Notice("Watch an ad to get back half of the castle HP?"), 60, false));
        Assert.Equal(0, GameData.Instance.StageMN._charHP);

        Player.Tap("NoticeYes");
        Player.Wait(1);
        // Half of the castle's maximum of 10 comes back: 5.
        Assert.Equal(5, GameData.Instance.StageMN._charHP);
        Assert.True(Game.Sees("Play/CastleHP: (5/10)"));

        Assert.True(Battle.RunUntil(Battle.Result, 60, false));
        Assert.True(Game.Sees("ResultPop/ResultTitle: Stage 1 Failed"));
        Player.Back();
        Player.Wait(1);
        Assert.Equal(1, GameData.Instance._playerData._nowStage);
        Assert.True(Game.Sees("2/Lock: LOCK"));
    }

    [Fact]
    public void Lose_DecliningTheReviveShowsTheLostResult_ArmourByAdAndBySkillTakeTheHitsFirst()
    {
        Game.ToLobby();
        // Set before Battle.Start so the battle begins with it; the test then expects the armour
        // count to reach 0 while castle HP is still its full 10.
        GameData.Instance._playerData._charDfLV = 2;
        Battle.Start(1);
        Player.Tap("ArmorAds");
        Assert.True(Game.Sees("Notice/NoticeText: Watch an ad for an armour that blocks the next hit?"));
        Player.Tap("NoticeYes");
        Player.Wait(0.5f);
        Assert.True(GameData.Instance.StageMN._armorUse);
        Player.Tap("ArmorAds");
        Assert.True(Game.Sees("Toast/ToastText: The armour can't be used now."));
        Assert.True(Battle.RunUntil(() => GameData.Instance.StageMN._armorNum == 0, 60, false));
        Assert.False(GameData.Instance.StageMN._armorUse);
        Assert.True(Game.Sees("Toast/ToastText: The armour blocked the hit."));
        Assert.Equal(10, GameData.Instance.StageMN._charHP);
        Assert.True(Battle.RunUntil(() => Battle.Notice("Watch an ad to get back half of the castle HP?"), 60, false));
        Player.Tap("NoticeNo");
        Player.Wait(1);
        Assert.True(Game.Sees("ResultPop/ResultTitle: Stage 1 Failed"));
    }

    [Fact]
    public void Pause_StopsTheShotsInTheAir_BackKeyResumes_GiveUpBeforeTheTutorialEndsIsAWin_AfterItADrawOfTheStagePlayed()
    {
        Game.ToLobby();
        Battle.Start(1);
        GameData.Instance.StageMN._use = false;
        // Monster 3 is spawned at the first enemy position and the run waits until one of its
        // shots is below y 0; pausing then sets timeScale to 0, so ten seconds later castle HP is
        // unchanged.
        GameData.Instance.StageMN.MakeUnit(3, GameData.Instance.StageMN._enemyPosList[0].position);
        Assert.True(Battle.RunUntil(() => GameData.Instance.AmmoMN._nowEnemyAmmoList1.Any(m => m.transform.position.y < 0), 10, false));
        int hp = GameData.Instance.StageMN._charHP;
        Player.Tap("Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.Sees("Notice/NoticeTitle: Pause"));
        Player.Wait(10);
        Assert.Equal(hp, GameData.Instance.StageMN._charHP);
        Player.Back();
        Assert.Equal(1f, Time.timeScale);

        // In the player's first battle giving up shows a clear result; starting stage 1 again and
        // giving up gives the give-up notice, whose OK leads back to the lobby.
        Battle.GiveUp(false);
        Player.Wait(1);
        Assert.True(Game.Sees("ResultPop/ResultTitle: Stage 1 Clear"));

        Player.Tap("ResultOk");
        Player.Wait(1);
        Battle.Start(1);
        Battle.GiveUp(false);
        Player.Wait(1);
        Assert.True(Game.Sees("Notice/NoticeTitle: Stage 1"));
        Assert.True(Game.Sees("Notice/NoticeText: You gave up the stage."));
        Player.Tap("NoticeOk");
        Player.Wait(1);
        Assert.NotNull(Host.Find("Lobby"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Restart_FromTheGiveUpNotice_WithAnInterstitialOrWithNoAds(bool removeAds)
    {
        Game.ToLobby();
        GameData.Instance._playerData._nowStage = 5;
        GameData.Instance._playerData.removeAds = removeAds;
        GameData.Instance._interAdsRate = 1f;
        Battle.Start(1);
        // Waits until at least one unit has come out, so the count differs from its saved maximum;
        // after the restart the difference is 0 again.
        Battle.RunUntil(() => GameData.Instance.StageMN._unitNumMaxSave - GameData.Instance.StageMN._unitNumMax > 0, 10, false);

        var ad = GameData.Instance._adsManager._admobMN.interstitial;
        Battle.GiveUp(true);
        Player.Wait(2f);
        // Without removeAds the restart leaves a different interstitial object than the one taken
        // before; with removeAds it is the same one.
        Assert.Equal(removeAds, ad == GameData.Instance._adsManager._admobMN.interstitial);
        Assert.Equal(0, GameData.Instance.StageMN._unitNumMaxSave - GameData.Instance.StageMN._unitNumMax);
        Assert.Equal(1f, Time.timeScale);
        GameData.Instance._interAdsRate = 0.3f;
    }
}
