// The player's side of the example: the commands read from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Player
{
    static Vector3 _finger;

    static void Frame() => Host.Frame();

    static GameObject Named(string name, bool activeOnly)
        => activeOnly ? Host.Find(name) : Host.Objects.FirstOrDefault(g => g.name == name);

    public static void Wait(float seconds) => Host.RunSeconds(seconds);

    public static void Tap(string name, string method, string arg = null)
    {
        var go = Named(name, true);
        if (go == null) { Console.WriteLine("(no active " + name + ")"); return; }
        object a = arg == null ? null : int.TryParse(arg, out int n) ? n : arg;
        go.SendMessage(method, a);
        Frame();
    }

    public static void Show(string name, bool active)
    {
        var go = Named(name, false);
        if (go == null) { Console.WriteLine("(no " + name + ")"); return; }
        go.SetActive(active);
        Frame();
    }

    /// <summary>Finger down (or moved) at a world point, as NGUI's UICamera reports it.</summary>
    public static void Touch(float x, float y)
    {
        _finger = new Vector3(x, y, 0);
        UICamera.lastWorldPosition = _finger;
        UICamera.lastHit = new RaycastHit { collider = Scene.FieldHit, point = _finger };
        Input.SetFinger(true, new Vector3(x / Scene.UIScale + Screen.width / 2f, y / Scene.UIScale + Screen.height / 2f, 0));
        Frame();
    }

    public static void Release()
    {
        Input.SetFinger(false, Input.mousePosition);
        Frame();
    }

    public static void Back()
    {
        Input.PressKey(KeyCode.Escape);
        Frame();
    }

    /// <summary>Every visible label: its GameObject's name and text.</summary>
    public static List<string> Look()
    {
        var list = new List<string>();
        foreach (var go in Host.Objects)
        {
            var label = go.GetComponent<UILabel>();
            if (label == null || !go.activeInHierarchy || string.IsNullOrEmpty(label.text) || label.alpha <= 0) continue;
            var s = go.transform.lossyScale;
            if (s.x == 0 || s.y == 0) continue;
            list.Add((go.transform.parent == null ? "" : go.transform.parent.name + "/") + go.name + ": " + label.text.Replace("\n", " / "));
        }
        return list;
    }

    /// <summary>Runs one command line; says so at an unknown or malformed one.</summary>
    public static void Run(string line)
    {
        var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        Console.WriteLine("> " + line.Trim());
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        try
        {
            switch (w[0])
            {
                case "wait": Wait(F(1)); return;
                case "tap": Tap(w[1], w[2], w.Length > 3 ? w[3] : null); return;
                case "show": Show(w[1], true); return;
                case "hide": Show(w[1], false); return;
                case "touch": Touch(F(1), F(2)); return;
                case "release": Release(); return;
                case "back": Back(); return;
                case "look": foreach (var l in Look()) Console.WriteLine("  " + l); return;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine("(what? " + line.Trim() + ")");
            return;
        }
        Console.WriteLine("(unknown command: " + w[0] + ")");
    }
}
