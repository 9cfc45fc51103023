// Stand-in for NGUI (widgets, labels, sprites, tweens, grid, scroll view, panel, UICamera,
// UIButtonMessage, UIButton and EventDelegate, UIPlayTween, UIButtonActivate, Localization): the
// members the game and the scene's buttons use, written here.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int width = 100, height = 100;
    public float alpha { get => color.a; set => color.a = value; }
    public void SetDimensions(int w, int h) { width = w; height = h; }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }
    public Flip flip;
    public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite { }

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public int depth;
}

/// <summary>Plays from its from value to its to value over duration while enabled, then stops (real time, as NGUI).</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 0.25f;
    public bool ignoreTimeScale = true;
    float _factor;
    bool _forward = true;

    protected abstract void Sample(float factor);

    void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        // Progress is linear here. NGUI's tweener also has a delay, an easing method and an
        // animation curve, and can loop or ping-pong, which this stub does not.
        _factor = Mathf.Clamp01(_factor + (duration > 0 ? dt / duration : 1f) * (_forward ? 1 : -1));
        Sample(_factor);
        if (_forward ? _factor >= 1f : _factor <= 0f) enabled = false;
    }

    public void Play(bool forward) { _forward = forward; enabled = true; }
    public void PlayForward() => Play(true);
    public void PlayReverse() => Play(false);
    public void ResetToBeginning() { _factor = _forward ? 0f : 1f; Sample(_factor); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.zero, to = Vector3.one;
    protected override void Sample(float f) => transform.localScale = from + (to - from) * f;
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float f) => transform.localPosition = from + (to - from) * f;
}

public class TweenAlpha : UITweener
{
    public float from = 0f, to = 1f;
    protected override void Sample(float f)
    {
        float a = from + (to - from) * f;
        var w = GetComponent<UIWidget>();
        if (w != null) w.alpha = a;
        var p = GetComponent<UIPanel>();
        if (p != null) p.alpha = a;
    }
}

public class UIGrid : MonoBehaviour
{
    /// <summary>
    /// Does nothing in this stub; NGUI's grid lays its children out again.
    /// </summary>
    public void Reposition() { }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// Does nothing here; NGUI moves the scroll view back to its start.
    /// </summary>
    public void ResetPosition() { }
}

/// <summary>What the last touch hit and where, as the host reports it; Notify sends a touch event to what it hit.</summary>
public class UICamera : MonoBehaviour
{
    public static RaycastHit lastHit;
    public static Vector3 lastWorldPosition;
    /// <summary>
    /// Unlike NGUI's Notify, this sends without first checking that go exists and is active.
    /// </summary>
    public static void Notify(GameObject go, string funcName, object obj) => go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
}

/// <summary>Sends functionName to target (or its own GameObject) on the touch event that trigger names.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnPress, OnRelease }
    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    void OnClick() { if (trigger == Trigger.OnClick) Send(); }
    void OnPress(bool isPressed) { if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send(); }
    /// <summary>
    /// Without DontRequireReceiver, Unity logs an error when the target has no such method. NGUI's
    /// UIButtonMessage passes that option and skips an empty functionName.
    /// </summary>
    void Send() { if (enabled) (target ?? gameObject).SendMessage(functionName, gameObject); }
}

/// <summary>A method of a behaviour with its parameters, as the inspector sets them.</summary>
public class EventDelegate
{
    public class Parameter { public object value; }
    readonly MonoBehaviour _target;
    readonly string _methodName;
    public readonly Parameter[] parameters;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        _target = target;
        _methodName = methodName;
        parameters = Array.ConvertAll(Host.Method(target.GetType(), methodName).GetParameters(), p => new Parameter());
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToArray()) Host.Message(d._target, d._methodName, d.parameters.Length > 0 ? d.parameters[0].value : null);
    }
}

/// <summary>Runs its onClick delegates on a click.</summary>
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    void OnClick() { if (enabled) EventDelegate.Execute(onClick); }
}

/// <summary>On a click, enables tweenTarget when asked and plays its tween forward from the start.</summary>
public class UIPlayTween : MonoBehaviour
{
    public enum EnableCondition { DoNothing, EnableThenPlay }
    public GameObject tweenTarget;
    public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
    public bool resetOnPlay;

    void OnClick()
    {
        if (!enabled) return;
        if (!tweenTarget.activeInHierarchy && ifDisabledOnPlay == EnableCondition.EnableThenPlay) tweenTarget.SetActive(true);
        // Only the first tweener on the target itself plays; NGUI's UIPlayTween plays every
        // tweener on the target, and on its children when includeChildren is set.
        var tween = tweenTarget.GetComponent<UITweener>();
        if (tween == null || !tweenTarget.activeInHierarchy) return;
        tween.Play(true);
        if (resetOnPlay) tween.ResetToBeginning();
    }
}

/// <summary>On a click, sets target active or inactive.</summary>
public class UIButtonActivate : MonoBehaviour
{
    public GameObject target;
    public bool state = true;
    void OnClick() { if (target != null) target.SetActive(state); }
}

/// <summary>Reads Localization.csv from Resources: KEY,English,Korean...; language picks the column.</summary>
public static class Localization
{
    static Dictionary<string, string[]> _rows;
    static string[] _languages;
    static int _column = 1;

    static void Load()
    {
        if (_rows != null) return;
        _rows = new Dictionary<string, string[]>();
        var asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
        if (asset == null) { _languages = new[] { "KEY", "English" }; return; }
        var lines = ParseCsv(asset.text);
        _languages = lines[0];
        for (int i = 1; i < lines.Count; i++) if (lines[i].Length > 1) _rows[lines[i][0]] = lines[i];
    }

    public static string language
    {
        get { Load(); return _languages[_column]; }
        set { Load(); int i = Array.IndexOf(_languages, value); _column = i > 0 ? i : 1; }
    }

    public static string Get(string key, bool warnIfMissing = true)
    {
        Load();
        if (!_rows.TryGetValue(key, out var row)) return key;
        var s = _column < row.Length && row[_column].Length > 0 ? row[_column] : row[1];
        return s.Replace("\\n", "\n");
    }

    static List<string[]> ParseCsv(string text)
    {
        var rows = new List<string[]>();
        var row = new List<string>();
        var cell = new System.Text.StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            if (quoted)
            {
                if (ch == '"' && i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
                else if (ch == '"') quoted = false;
                else cell.Append(ch);
            }
            else if (ch == '"') quoted = true;
            else if (ch == ',') { row.Add(cell.ToString()); cell.Clear(); }
            else if (ch == '\n') { row.Add(cell.ToString()); cell.Clear(); rows.Add(row.ToArray()); row.Clear(); }
            else if (ch != '\r') cell.Append(ch);
        }
        if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(row.ToArray()); }
        return rows;
    }
}
