/*
 * Floating damage number. SetInit places it, formats the value as an NGUI colour-tagged label with
 * "!" on criticals, and starts it. Each frame it then rises 40 units per second of scaled time
 * until _timerLim passes, and it is then returned to EffectMN's pool.
 */
using UnityEngine;

/// <summary>
/// 데미지 숫자 텍스트. 시간이 지나면 풀로 돌아갑니다.
/// </summary>
public class TextObj : MonoBehaviour
{
    public bool _use;
    public UILabel _label;
    public float _timer;
    public float _timerLim;

    void Update()
    {
        if (_use)
        {
            if (_timer > _timerLim)
            {
                GameData.Instance.EffectMN.ReturnTextObj(this);
            }
            else
            {
                _timer += Time.deltaTime;
                transform.localPosition += new Vector3(0f, 40f * Time.deltaTime, 0f);
            }
        }
    }

    public void SetInit(int num, Vector3 pos, string colorCode, bool critical)
    {
        transform.position = pos;
        _label.text = string.Format("[{0}]{1}{2}[-]", colorCode, num, critical ? "!" : string.Empty);
        _timer = 0;
        _use = true;
    }
}
