/*
 * Covers purchases, special packs and the mailbox fed from the Notice node in Firebase. Purchase
 * tests tap store buttons, use StandInStore.MarkPaid to mark a product as paid, and check
 * balances, the Purchase log and the crack flag. Mail tests write rows of type, value and msg
 * under Notice/<user code> before the game loads, then check the rendered rows, the granted items
 * and which rows remain on the server.
 */
using System.Collections.Generic;
using System.Linq;
using Firebase.Database;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
    [Fact]
    public void Store_TheStoreAnswersUnpaid_APaidReceiptIsRefusedLoggedAndReported_RestoreUnsupported_NoMethodFromTheInput()
    {
        Game.ToLobby();
        // A text command naming PurchaseCallBack and tapping MnReward must both leave diamonds at
        // 0, so no method is reached from input.
        Player.Run("tap MnReward PurchaseCallBack");
        Player.Tap("MnReward");
        Player.Tap("StoreDiamond3");
        Assert.Equal(0, GameData.Instance._playerData._totDia);
        // In the store, an unpaid answer leaves no Loading popup and grants nothing.
        Player.Tap("StoreButton");
        Player.Tap("StoreDiamond3");
        Assert.Null(Host.Find("Loading"));
        Assert.Equal(0, GameData.Instance._playerData._totDia);

        // Even with dia4 marked paid, the receipt is refused: a Purchase entry with valid false
        // and product dia4 is logged, the user is flagged crack, a warning shows, and OK quits.
        StandInStore.MarkPaid("dia4");
        Player.Tap("StoreDiamond3");
        Assert.Equal(0, GameData.Instance._playerData._totDia);
        var db = Game.Database();
        var log = db["Purchase"][GameData.Instance._userCode].First.First;
        Assert.False((bool)log["valid"]);
        Assert.Equal("dia4", (string)log["product"]);
        Assert.True((bool)db["Users"][GameData.Instance._userCode]["crack"]);
        Assert.True(Game.Sees("Notice/NoticeTitle: Warning"));
        Player.Tap("NoticeOk");
        Assert.True(Host.QuitRequested);

        Game.Load();
        Player.Tap("TouchStartButton");
        Player.Tap("StoreButton");
        // Restore leaves no Loading popup and removeAds stays false.
        Player.Tap("StoreRestore");
        Assert.Null(Host.Find("Loading"));
        Assert.False(GameData.Instance._playerData.removeAds);
    }

    [Fact]
    public void SpecialPacks_GiftIconFromStageTwelveOpensTheSpecialStores_APackFromTheMailGivesBonusMissilesInBattle()
    {
        Game.ToLobby();
        Assert.Null(Host.Find("SpecialGift"));
        // Stage 12 is saved and a type-3 mail with value 5 is queued, then the game reloads. The
        // gift icon appears and opens the special stores, and a single Back closes both pages.
        GameData.Instance._playerData._nowStage = 12;
        GameData.Instance.SaveData();
        FirebaseDatabase.DefaultInstance.RootReference.Child("Notice").Child(GameData.Instance._userCode).Child("1")
            .SetValueAsync(new Dictionary<string, object> { { "type", 3 }, { "value", "5" }, { "msg", "" } });
        Game.Load();
        Player.Tap("TouchStartButton");
        Player.Wait(1.5f);
        Player.Tap("SupplyGet");
        Assert.True(Game.Sees("SpecialGift/SpecialGiftIcon: GIFT"));
        Player.Tap("SpecialGift");
        Player.Tap("SpecialPackNext");
        Assert.NotNull(Host.Find("SpecialStorePop2"));
        Player.Back();
        Assert.Null(Host.Find("SpecialStorePop"));
        Assert.Null(Host.Find("SpecialStorePop2"));

        Player.Tap("MailButton");
        // Taking the mail sets _specialProduct[1] to 1, which gives 5 bonus missiles, shown on
        // missile 1 in battle.
        Player.Tap("Mail_1");
        Player.Wait(1);
        Assert.Equal(1, GameData.Instance._playerData._specialProduct[1]);
        Player.Tap("MailClose");
        Battle.Start(12);
        Assert.True(Game.Sees("Play/BonusMissile: + 5"));
        Player.Wait(2);
        Player.Tap("SupplyGoOn");
        Assert.True(Game.Sees("PlayMissile1/PlayMissileNum1: [FF36BBFF]x 5[-]"));
    }

    [Fact]
    public void Mailbox_ServerMessagesBecomeRows_TakingOneGrantsItRemovesItAndRedraws_SaveRestore()
    {
        Game.Login();
        var notice = FirebaseDatabase.DefaultInstance.RootReference.Child("Notice").Child(GameData.Instance._userCode);
        // Types 0, 1, 3 and 4 render as coins, diamonds, remove ads and saved game; a row with an
        // empty msg takes its title from its type.
        notice.Child("1").SetValueAsync(new Dictionary<string, object> { { "type", 0 }, { "value", "500" }, { "msg", "Welcome gift" } });
        notice.Child("2").SetValueAsync(new Dictionary<string, object> { { "type", 1 }, { "value", "30" }, { "msg", "" } });
        notice.Child("3").SetValueAsync(new Dictionary<string, object> { { "type", 3 }, { "value", "0" }, { "msg", "" } });
        notice.Child("4").SetValueAsync(new Dictionary<string, object> { { "type", 4 }, { "value", "Users/" + GameData.Instance._userCode }, { "msg", "" } });
        Player.Tap("TouchStartButton");
        Player.Wait(1);
        Player.Tap("MailButton");
        var look = Player.Look();
        Assert.Contains("Mail_1/MailTitle: Welcome gift", look);
        Assert.Contains("Mail_1/MailText: 500 coins", look);
        Assert.Contains("Mail_2/MailTitle: Information", look);
        Assert.Contains("Mail_2/MailText: 30 diamonds", look);
        Assert.Contains("Mail_3/MailTitle: Remove ads", look);
        Assert.Contains("Mail_4/MailTitle: Saved game", look);

        Player.Tap("Mail_1");
        Player.Tap("Mail_2");
        Player.Tap("Mail_3");
        Player.Wait(1);
        look = Player.Look();
        Assert.Contains("Lobby/Coin: 500", look);
        Assert.Contains("Lobby/Diamond: 30", look);
        Assert.True(GameData.Instance._playerData.removeAds);
        Assert.DoesNotContain(look, l => l.StartsWith("Mail_1/"));
        // Rows 1 to 3 are removed on the server once taken, leaving only row 4.
        Assert.Equal(new[] { "4" }, ((Newtonsoft.Json.Linq.JObject)Game.Database()["Notice"][GameData.Instance._userCode]).Properties().Select(p => p.Name));

        // Overwriting the database file with "offline" makes the saved-game mail fail, so the row
        // stays and coins remain at 500. Restoring the file lets the second tap load the stored
        // user data, with 0 coins and ads not removed.
        var database = System.IO.File.ReadAllText(FirebaseDatabase.FilePath);
        System.IO.File.WriteAllText(FirebaseDatabase.FilePath, "offline");
        Player.Tap("Mail_4");
        Player.Wait(0.5f);
        Assert.True(Game.Sees("Mail_4/MailTitle: Saved game"));
        Assert.Equal(500, GameData.Instance._playerData._totCoin);
        System.IO.File.WriteAllText(FirebaseDatabase.FilePath, database);

        Player.Tap("Mail_4");
        Player.Wait(5);
        Assert.Equal(0, GameData.Instance._playerData._totCoin);
        Assert.False(GameData.Instance._playerData.removeAds);
    }

    [Fact]
    public void FirebaseTest_SetDataWritesNotice2()
    {
        Game.ToLobby();
        // The test button writes kkk222 under Notice2/1.
        Player.Tap("FirebaseTestButton");
        Assert.Equal("kkk222", (string)Game.Database()["Notice2"]["1"]);
    }
}
