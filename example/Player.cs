// The player's side of the example: the commands read from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Player
{
    static Vector3 _finger;
    static GameObject _pressed;

    static void Frame() => Host.Frame();

    public static void Wait(float seconds) => Host.RunSeconds(seconds);

    /// <summary>The depth of the panel that draws a GameObject (0: the screens under every popup).</summary>
    static int Depth(Transform t)
    {
        for (; t != null; t = t.parent) { var panel = t.GetComponent<UIPanel>(); if (panel != null) return panel.depth; }
        return 0;
    }

    /// <summary>Whether an open modal popup (a panel with a full-screen collider) is drawn over g.</summary>
    static bool Covered(GameObject g)
    {
        int depth = Depth(g.transform);
        return Host.Objects.Any(p => p.activeInHierarchy && p.GetComponent<Collider>() != null && p.GetComponent<UIPanel>()?.depth > depth);
    }

    /// <summary>The visible button NAME, as NGUI's touch finds it: active, of non-zero scale, with a collider tagged Button,
    /// and no open modal popup drawn over it.</summary>
    static GameObject Button(string name)
    {
        var go = Host.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy && g.CompareTag("Button") && g.GetComponent<Collider>() != null
            && g.transform.lossyScale.x != 0 && g.transform.lossyScale.y != 0 && !Covered(g));
        if (go == null) Console.WriteLine("(no button " + name + ")");
        return go;
    }

    /// <summary>A tap on a button: NGUI's press, release and click events, nothing else.</summary>
    public static void Tap(string name)
    {
        var go = Button(name);
        if (go == null) return;
        UICamera.Notify(go, "OnPress", true);
        UICamera.Notify(go, "OnPress", false);
        UICamera.Notify(go, "OnClick", null);
        Frame();
    }

    /// <summary>Finger down on a button; it stays down until release (a touch moves it onto the field).</summary>
    public static void Press(string name)
    {
        var go = Button(name);
        if (go == null) return;
        _pressed = go;
        UICamera.lastHit = new RaycastHit { collider = go.GetComponent<Collider>(), point = go.transform.position };
        Input.SetFinger(true, Input.mousePosition);
        UICamera.Notify(go, "OnPress", true);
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
        if (_pressed != null) UICamera.Notify(_pressed, "OnPress", false);
        _pressed = null;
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
                case "tap": Tap(w.Length == 2 ? w[1] : throw new FormatException()); return;
                case "press": Press(w.Length == 2 ? w[1] : throw new FormatException()); return;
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
