// Test helper: a fresh data folder, the example's scene loaded, the boot to the lobby.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    /// <summary>A new, empty BAZUKA_DATA folder (save, PlayerPrefs and the database file).</summary>
    public static string NewData()
    {
        var dir = Path.Combine(Path.GetTempPath(), "bazuka-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("BAZUKA_DATA", dir);
        Environment.SetEnvironmentVariable("FIREBASE_DATABASE", null);
        return dir;
    }

    /// <summary>Builds and loads the scene, as a start of the example (a new process, so a new GameData) does.</summary>
    public static void Load()
    {
        typeof(GameData).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Host.Load(Scene.Build);
        Player.Wait(4);
    }

    /// <summary>A new player, logged in, at "touch to start".</summary>
    public static void Login()
    {
        NewData();
        Load();
        Player.Tap("FacebookLoginButton");
        Player.Wait(1);
    }

    /// <summary>A new player, logged in, in the lobby.</summary>
    public static void ToLobby()
    {
        Login();
        Player.Tap("TouchStartButton");
        Player.Wait(1);
    }

    public static bool Sees(string label) => Player.Look().Contains(label);

    public static JObject Database() => JObject.Parse(File.ReadAllText(Firebase.Database.FirebaseDatabase.FilePath));
}

public static class Battle
{
    /// <summary>Opens the stage's popup from its map button and presses start.</summary>
    public static void Start(int stage)
    {
        Player.Tap(stage.ToString());
        Player.Tap("StageStart");
        Player.Wait(2);
    }

    /// <summary>Runs the battle, closing the monster tutorials; with shoot, fires at the nearest monster.</summary>
    public static bool RunUntil(Func<bool> done, float seconds, bool shoot)
    {
        for (float t = 0; t < seconds; t += 0.5f)
        {
            if (GameData.Instance.UIMN._buttonList[2].functionName == "CloseTuto" && Host.Find("NoticeOk") != null)
                Player.Tap("NoticeOk");
            if (done()) return true;
            if (shoot && GameData.Instance.FireMN._fireReady && Time.timeScale > 0)
            {
                var target = GameData.Instance.StageMN._nowEnemyList.Where(e => e != null).OrderBy(e => e.transform.position.y).FirstOrDefault();
                var p = target == null ? new Vector3(0, 0.5f, 0) : target.transform.position;
                Player.Touch(p.x, p.y);
                Player.Wait(0.4f);
                Player.Release();
            }
            Player.Wait(0.5f);
        }
        return done();
    }

    /// <summary>The back key pauses; give up; then the give-up notice's first (restart) or second button.</summary>
    public static void GiveUp(bool restart)
    {
        Player.Back();
        Player.Tap("NoticeYes");
        Player.Wait(0.5f);
        Player.Tap(restart ? "NoticeYes" : "NoticeNo");
    }

    public static void Fire(Vector3 at)
    {
        Player.Touch(at.x, at.y);
        Player.Wait(0.4f);
        Player.Release();
    }

    /// <summary>Frame by frame, until the condition holds.</summary>
    public static bool StepUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += Host.Step) Host.Frame();
        return done();
    }

    public static bool Notice(string text) => Host.Find("Notice") != null && GameData.Instance.UIMN._uiLabel[10].text == text;
    public static bool Result() => Host.Find("ResultPop") != null;
}
