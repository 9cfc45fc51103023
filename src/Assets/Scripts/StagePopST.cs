/*
 * Fills the stage info popup for one stage index. The clear conditions and rewards come from
 * GameData's _stageList entry through localized format strings, and the three stars come from the
 * player's saved record for that stage.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스테이지 정보창 (클리어 조건, 보상, 별).
/// </summary>
public class StagePopST : MonoBehaviour
{
    public List<UILabel> _conditionText = new List<UILabel>();
    public List<UILabel> _rewardText = new List<UILabel>();
    public List<GameObject> _starList = new List<GameObject>();

    public void SetStageContent(int stage)
    {
        GameData.StageList sl = GameData.Instance._stageList[stage];

        // HpClear is a fraction shown as a whole percent, so 0.75 becomes "75".
        _conditionText[0].text = string.Format(Localization.Get("UI112"), (sl.HpClear * 100f).ToString("N0"));
        _conditionText[1].text = string.Format(Localization.Get("UI113"), sl.ComboClear);
        _conditionText[2].text = string.Format(Localization.Get("UI114"), sl.ShotClear);
        _rewardText[0].text = string.Format(Localization.Get("UI74"), sl.NomalClearReward);
        _rewardText[1].text = string.Format(Localization.Get("UI76"), sl.PerfectClearReward);

        GameData.StageMyList my;
        GameData.Instance._playerData._stageMyList.TryGetValue(stage, out my);
        _starList[0].SetActive(my.HpClear != 0);
        _starList[1].SetActive(my.ComboClear != 0);
        _starList[2].SetActive(my.ShotClear != 0);
    }
}
