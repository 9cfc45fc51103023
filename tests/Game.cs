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

    /// <summary>Builds and loads the scene, as a start of the example does.</summary>
    public static void Load()
    {
        Host.Load(Scene.Build);
        Player.Wait(4);
    }

    /// <summary>A new player, logged in, in the lobby.</summary>
    public static void ToLobby()
    {
        NewData();
        Load();
        Player.Tap("FacebookMN", "FacebookLogin");
        Player.Wait(1);
        Player.Tap("MnGame", "SetStartPlayLobby");
        Player.Wait(1);
    }

    public static bool Sees(string label) => Player.Look().Contains(label);

    public static JObject Database() => JObject.Parse(File.ReadAllText(Firebase.Database.FirebaseDatabase.FilePath));
}
