/*
 * Shows a one-time explanation popup the first time each monster or boss number appears, pausing
 * the game with timeScale 0. ShowTuto records the key in PlayerPrefs before opening the popup, so
 * it never shows twice. The popup targets this object's CloseTuto, which restores time.
 */
using UnityEngine;

/// <summary>
/// 몬스터 / 보스가 처음 등장하면 설명을 보여줍니다 (본 종류는 PlayerPrefs에 저장).
/// </summary>
public class MnTutorial : MonoBehaviour
{
    void Awake()
    {
        GameData.Instance._tutorialMN = this;
    }

    public void CheckMonsterTuto(int num)
    {
        ShowTuto("TutoMonster" + num, "TUTO_M" + num);
    }

    // 첫 보스가 등장하면 튜토리얼이 끝납니다.
    public void CheckBossMonsterTuto(int num)
    {
        // The flag is set on every boss check, even when that boss's popup was already seen.
        GameData.Instance._playerData._tutorialDone = true;
        ShowTuto("TutoBoss" + num, "TUTO_B" + num);
    }

    void ShowTuto(string key, string text)
    {
        if (PlayerPrefs.GetInt(key) == 1)
        {
            return;
        }
        PlayerPrefs.SetInt(key, 1);
        Time.timeScale = 0f;
        GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA2, Localization.Get("UI23"), Localization.Get(text), gameObject, "CloseTuto");
    }

    public void CloseTuto()
    {
        Time.timeScale = 1f;
        GameData.Instance.UIMN.CloseNotice();
    }
}
