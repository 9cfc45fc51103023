/*
 * Covers the option popup, the review prompt, social sign-in, popup closing by button and back
 * key, cloud save, the forced-update notice and the money-limit check. Settings are checked both
 * as popup text and as engine or library state: audio mute, Application.targetFrameRate, pending
 * notifications, clipboard, opened URLs and shown Play Games screens. Several tests call Game.Load
 * to reboot and confirm what persisted. Firebase values are written through RootReference before a
 * load and read back as JSON through Game.Database().
 */
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Facebook.Unity;
using Firebase.Database;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class OptionTests
{
    [Fact]
    public void Options_SoundBatteryPush_UserCodeMailShare_LanguageKeptForTheNextStart()
    {
        Game.ToLobby();
        Player.Tap("OptionButton");
        Assert.True(Game.Sees("OptionPop/UserCode: " + GameData.Instance._userCode));
        Player.Tap("OptionSetSoundOnOff");
        Assert.True(Game.Sees("OptionPop/Sound: SOUND / OFF"));
        Assert.True(GameData.Instance.SoundMN._audio.mute);
        Player.Tap("OptionSetBatteryOnOff");
        Assert.True(Game.Sees("OptionPop/Battery: BATTERY / ON"));
        // Turning battery saving on caps the frame rate at 20.
        Assert.Equal(20, Application.targetFrameRate);
        // A notification is queued first, so turning push off can be seen emptying the pending
        // list.
        NotificationManager.SendWithAppIcon(System.TimeSpan.FromSeconds(1), "t", "b", Color.white);
        Player.Tap("OptionSetNotifiOnOff");
        Assert.True(Game.Sees("OptionPop/Push: PUSH / OFF"));
        Assert.Empty(NotificationManager.Pending);

        Player.Tap("OptionCopyUserCode");
        Assert.Equal(GameData.Instance._userCode, UniClipboard.GetText());
        Player.Tap("OptionPostEmail");
        Assert.StartsWith("mailto:contact@studio.example?subject=Bazuka%20%2F%20Contact", Application.OpenedUrls.Last());
        // The contact mail link must carry the user code.
        Assert.Contains(GameData.Instance._userCode, Application.OpenedUrls.Last());
        Player.Tap("OptionShareStart");
        Player.Wait(0.1f);
        Assert.Equal("Bazuka: Bazuka!! Let's play game!!", GeneralShare.Shared.Last());
        // Sharing must leave the time scale at 1.
        Assert.Equal(1f, Time.timeScale);

        // Choosing Japanese asks to quit. After Game.Load the start text is Japanese and sound is
        // still muted, so both settings survive a restart.
        Player.Tap("OptionLanguage");
        Player.Tap("LanguageJapanese");
        Player.Tap("NoticeOk");
        Assert.True(Host.QuitRequested);
        Game.Load();
        Assert.True(Game.Sees("StartLoading/LoadingText: タッチしてスタート"));
        Assert.True(GameData.Instance.SoundMN._audio.mute);
    }

    [Fact]
    public void ReviewPrompt_EverySixthReturnFromBattleFromStage17_UntilAnswered()
    {
        Game.ToLobby();
        GameData.Instance._playerData._nowStage = 17;
        GameData.Instance.StageMN.ResetStageBtnValue();
        Player.Wait(1.5f);
        Player.Tap("SupplyGet");
        // Over twelve give-ups from stage 17, the review popup appears only on the sixth return.
        // Rating stores 2 under the ReviewPop PlayerPrefs key, opens the store page, and no prompt
        // appears on the twelfth return.
        for (int i = 1; i <= 12; i++)
        {
            Battle.Start(17);
            Player.Back();
            Battle.GiveUp(false);
            Player.Wait(0.5f);
            Player.Tap("NoticeOk");
            Player.Wait(1.5f);
            Assert.Equal(i == 6, Host.Find("ReviewPop") != null);
            if (i == 6) Player.Tap("ReviewRate");
        }
        Assert.Equal(2, PlayerPrefs.GetInt("ReviewPop"));
        Assert.Equal("market://details?id=com.studio.bazuka", Application.OpenedUrls.Last());
    }

    [Fact]
    public void Social_GooglePlaySignedIn_LeaderboardAchievementsLinks_CancelledFacebookLoginStays()
    {
        // With fresh data the Play Games user is already signed in. A cancelled Facebook login
        // shows a toast and keeps the start screen asking for it; the second attempt succeeds.
        Game.NewData();
        Game.Load();
        Assert.True(Social.localUser.authenticated);
        FB.CancelNextLogin = true;
        Player.Tap("FacebookLoginButton");
        Player.Wait(1);
        Assert.True(Game.Sees("Toast/ToastText: Facebook login failed."));
        Assert.True(Game.Sees("StartLoading/LoadingText: Log in with Facebook to start."));

        Player.Tap("FacebookLoginButton");
        Player.Wait(1);
        Player.Tap("TouchStartButton");
        Player.Tap("OptionButton");
        Player.Tap("OptionShowLeaderBoard");
        Player.Tap("OptionShowAchievements");
        // The last two items shown by PlayGamesPlatform: the leaderboard id, then the achievements
        // screen.
        Assert.Equal(new[] { "CgkI_stage", "achievements" }, PlayGamesPlatform.Instance.Shown.TakeLast(2));
        Player.Tap("OptionFaceBookLink");
        Assert.Equal("https://www.facebook.com/bazuka.game", Application.OpenedUrls.Last());
    }

    [Fact]
    public void BackKeyAndCloseButtons_CloseEachPopup_PressTheNoticeBackButton_AsksToQuitInTheLobby()
    {
        Game.ToLobby();
        // Each tuple is open button, close button and popup. Each popup must close by its button
        // and by Back, except MailPop, which is checked by button only.
        var pops = new[] { ("SkillButton", "SkillClose", "SkillPop"), ("SlotButton", "SlotClose", "SlotPop"), ("OptionButton", "OptionClose", "OptionPop"),
            ("StoreButton", "StoreClose", "StorePop"), ("LobbyMissileButton", "MissileClose", "MissilePop"), ("1", "StageClose", "StagePop"), ("MailButton", "MailClose", "MailPop") };
        foreach (var (open, close, pop) in pops)
        {
            Player.Tap(open);
            Assert.NotNull(Host.Find(pop));
            Player.Tap(close);
            Assert.Null(Host.Find(pop));
            if (pop == "MailPop") continue;
            Player.Tap(open);
            Player.Back();
            Assert.Null(Host.Find(pop));
        }
        // Back closes the nested language popup first, and a second Back closes the options.
        Player.Tap("OptionButton");
        Player.Tap("OptionLanguage");
        Player.Back();
        Assert.Null(Host.Find("LanguagePop"));
        Player.Back();
        Assert.Null(Host.Find("OptionPop"));

        // Back in the bare lobby asks to quit. Back again only dismisses that notice; Yes then
        // quits.
        Player.Back();
        Assert.True(Game.Sees("Notice/NoticeText: Quit the game?"));
        Player.Back();
        Assert.Null(Host.Find("Notice"));
        Assert.False(Host.QuitRequested);
        Player.Back();
        Player.Tap("NoticeYes");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void CloudSave_UploadedOnANewDay_AndOnTheSameDayWhenTheServerHasNone()
    {
        Game.ToLobby();
        // The lobby shows the server time as the last cloud save. After the server time is
        // overwritten, a reload keeps and displays that value; after the user node is removed, a
        // reload writes data again.
        var user = FirebaseDatabase.DefaultInstance.RootReference.Child("Users").Child(GameData.Instance._userCode);
        Assert.True(Game.Sees("Lobby/CloudSaveTime: " + GameData.Instance._serverTime.ToString("yyyy-MM-dd HH:mm")));
        user.Child("time").SetValueAsync("yesterday");
        Game.Load();
        Assert.Equal("yesterday", (string)Game.Database()["Users"][GameData.Instance._userCode]["time"]);
        Assert.True(Game.Sees("Lobby/CloudSaveTime: yesterday"));

        user.RemoveValueAsync();
        Game.Load();
        Assert.NotNull(Game.Database()["Users"][GameData.Instance._userCode]["data"]);
    }

    [Fact]
    public void Version_ANewerAndroidVersionStopsTheBootWithTheUpdateNotice()
    {
        Game.NewData();
        // Server AndroidVersion 1.1 stops the boot at an update notice with no start text, and OK
        // opens the store page.
        FirebaseDatabase.DefaultInstance.RootReference.Child("GameData").Child("AndroidVersion").SetValueAsync("1.1");
        Game.Load();
        Assert.True(Game.Sees("Notice/NoticeText: A new version is out. Please update."));
        Assert.DoesNotContain(Player.Look(), l => l.StartsWith("StartLoading/LoadingText"));
        Player.Tap("NoticeOk");
        Assert.Equal("market://details?id=com.studio.bazuka", Application.OpenedUrls.Last());
    }

    [Fact]
    public void CrackCheck_MoneyPastTheLimitsReportsThePlayerAndQuits()
    {
        Game.ToLobby();
        // 20000 diamonds must, within two seconds, flag the user as crack in the database and show
        // a warning; OK then quits.
        GameData.Instance._playerData._totDia = 20000;
        Player.Wait(2);
        Assert.True((bool)Game.Database()["Users"][GameData.Instance._userCode]["crack"]);
        Assert.True(Game.Sees("Notice/NoticeTitle: Warning"));
        Player.Tap("NoticeOk");
        Assert.True(Host.QuitRequested);
    }
}
