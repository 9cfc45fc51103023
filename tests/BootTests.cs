/*
 * Boots the game from a fresh data folder and checks the start screen: the Facebook login gate,
 * the first entry to the lobby with its tutorial hand and cloud upload, a second boot on the saved
 * data, and a database file that can't be parsed.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void FirstStartLogsInToTheLobbyWithTheTutorialHandAndUploadsTheSave_SecondStartSkipsTheLoginAndTheTutorialHand()
    {
        Game.NewData();
        Game.Load();
        Assert.True(Game.Sees("StartLoading/LoadingText: Log in with Facebook to start."));
        // Before login, tapping a stage button or touch-to-start does nothing: no popup opens and
        // the loading screen stays.
        Player.Tap("1");
        Player.Tap("TouchStartButton");
        Assert.Null(Host.Find("StagePop"));
        Assert.NotNull(Host.Find("StartLoading"));

        Player.Tap("FacebookLoginButton");
        Player.Wait(1);
        Assert.True(Game.Sees("StartLoading/LoadingText: Touch to start"));

        Player.Tap("TouchStartButton");
        Player.Wait(1);
        var look = Player.Look();
        Assert.DoesNotContain(look, l => l.StartsWith("StartLoading/"));
        Assert.Contains("TutorialHand/TutorialText: -> 1", look);
        Assert.Contains("Lobby/Coin: 0", look);
        Assert.Contains("Lobby/Diamond: 0", look);
        Assert.Contains("Lobby/Soul: 0", look);
        Assert.Contains("1/Num: 1", look);
        Assert.DoesNotContain("1/Lock: LOCK", look);
        Assert.Contains("2/Lock: LOCK", look);
        Assert.True(File.Exists(GameData.SavePath));
        Assert.NotNull(Game.Database()["Users"][GameData.Instance._userCode]["data"]);

        // Game.Load clears GameData but keeps the data folder, so this boot reads what the first
        // one saved.
        Game.Load();
        Assert.True(Game.Sees("StartLoading/LoadingText: Touch to start"));
        Assert.False(Game.Sees("TutorialHand/TutorialText: -> 1"));
    }

    [Fact]
    public void ADatabaseThatCanNotBeReadStillBootsToTheLobby_WithTheCloudSaveOff()
    {
        Game.NewData();
        // Text that is not JSON goes into the database file; the boot still reaches the lobby,
        // which reports the cloud save as off.
        File.WriteAllText(Firebase.Database.FirebaseDatabase.FilePath, "offline");
        Game.Load();
        Assert.True(Game.Sees("StartLoading/LoadingText: Log in with Facebook to start."));
        Player.Tap("FacebookLoginButton");
        Player.Wait(1);
        Assert.True(Game.Sees("StartLoading/LoadingText: Touch to start"));
        Player.Tap("TouchStartButton");
        Player.Wait(1);
        Assert.True(Game.Sees("Lobby/CloudSaveTime: Cloud save is off."));
    }
}
