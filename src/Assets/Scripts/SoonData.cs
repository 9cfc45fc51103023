using UnityEngine;

/// <summary>
/// 타임스케일과 상관없는 프레임 시간 (로비는 timeScale 0).
/// </summary>
public class SoonData
{
    static SoonData _instance;
    public static SoonData Instance { get { if (_instance == null) _instance = new SoonData(); return _instance; } }

    public float dT()
    {
        return Time.unscaledDeltaTime;
    }
}
