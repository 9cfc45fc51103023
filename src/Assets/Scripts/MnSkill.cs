/*
 * Drives a skill-upgrade screen built with NGUI. On Awake it registers itself as
 * GameData.Instance.SkillMN, gathers the SkillUIObj buttons under a grid and shows tab 0. InitData
 * raises unset levels in the shared player data to 1, then refreshes every button's title, level,
 * before-and-after description and cost text through SetData, using the field nowIndex to choose
 * which button gets written. Upgrade checks a per-skill level cap and either opens a confirmation
 * notice aimed at GameMN's GameObject or shows a max-level toast. This class never changes a level
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Almost all state it reads lives on GameData.Instance: player levels, localized strings, costs
/// from GameMN, ammo values from AmmoMN and sound from SoundMN. Those singletons must exist before
/// Awake runs.
/// </summary>
public class MnSkill : MonoBehaviour
{
    /// <summary>
    /// Grid whose direct children are the skill buttons. The grid's parent must carry a
    /// UIScrollView, because ShowSkillList fetches it and calls ResetPosition on it with no null
    /// check.
    /// </summary>
    public UIGrid _skillBtnPool;
    /// <summary>
    /// Rebuilt from the grid's children in Awake, so anything assigned in the Inspector is
    /// replaced. Its order follows child order, and InitData walks it in that order.
    /// </summary>
    public List<SkillUIObj> _skillBtnList = new List<SkillUIObj>();
    /// <summary>
    /// Tab objects indexed by tab number. ShowSkillList activates only the one at position num, so
    /// tab 0 is the normal list and tab 1 the special list.
    /// </summary>
    public List<GameObject> _skillMenuBtnList = new List<GameObject>();

    /// <summary>
    /// Position in _skillBtnList that SetData writes into. SetData takes a skill id, not a list
    /// position, so InitData must set this field before each call. A direct SetData call writes to
    /// whatever button was chosen last, which is the final button after InitData.
    /// </summary>
    private int nowIndex = 0;

    /// <summary>
    /// The order matters: the list must be filled before ShowSkillList filters it by type. Because
    /// ShowNormalSkill also plays a sound, sound effect 0 plays every time this component wakes.
    /// </summary>
    void Awake()
    {
        // Publishes this instance so other code can reach it through GameData.Instance.SkillMN.
        GameData.Instance.SkillMN = this;

        GetSkillList();
        ShowNormalSkill();
    }

    /// <summary>
    /// Reads each child's SkillUIObj in sibling order. A child without that component adds a null
    /// entry, and later loops that dereference entries would throw on it.
    /// </summary>
    public void GetSkillList()
    {
        // Clearing first keeps repeated calls from adding the same buttons twice.
        _skillBtnList.Clear();
        for(int i = 0; i < _skillBtnPool.transform.childCount; i++)
        {
            _skillBtnList.Add(_skillBtnPool.transform.GetChild(i).GetComponent<SkillUIObj>());
        }
    }

    /// <summary>
    /// Shows one tab. The tab object at index num becomes active and all others inactive; each
    /// skill button is active only if its type equals num. For example, num 1 shows tab object 1
    /// and every button with type 1. A num with no matching tab index hides every tab object.
    /// </summary>
    public void ShowSkillList(int num)
    {
        // The grid is disabled while children are switched on and off, then enabled again once the
        // visible set is final.
        _skillBtnPool.enabled = false;
        // An else branch is kept so any tab left active from an earlier call is turned off.
        for (int i = 0; i < _skillMenuBtnList.Count; i++)
        {
            if (i == num)
            {
                _skillMenuBtnList[i].SetActive(true);
            }
            else
            {
                _skillMenuBtnList[i].SetActive(false);
            }
        }

        // Visibility comes only from each button's type field. Buttons are not removed from the
        // list, so InitData still refreshes hidden ones.
        for (int i = 0; i < _skillBtnList.Count; i++)
        {
            if (_skillBtnList[i].type == num)
            {
                _skillBtnList[i].gameObject.SetActive(true);
            }
            else
            {
                _skillBtnList[i].gameObject.SetActive(false);
            }
        }
        // The grid is enabled again only after every child has its final active state.
        _skillBtnPool.enabled = true;
        // Resets the scroll view on the grid's parent, since the old scroll offset may not fit the
        // newly filtered list. This throws if that parent has no UIScrollView.
        _skillBtnPool.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Tab 0 with click sound 0. Awake also calls this to set the starting tab.
    /// </summary>
    public void ShowNormalSkill()
    {
        ShowSkillList(0);
        // SoundMN must already be set on GameData, or this call fails during Awake.
        GameData.Instance.SoundMN.PlayEffectSound(0);
    }

    /// <summary>
    /// Same as ShowNormalSkill but selects tab 1.
    /// </summary>
    public void ShowSpecialSkill()
    {
        ShowSkillList(1);
        GameData.Instance.SoundMN.PlayEffectSound(0);
    }

    /// <summary>
    /// Must run before the labels are trusted. It floors levels at 1, then fills every button,
    /// including hidden ones, through SetData.
    /// </summary>
    public void InitData()
    {
        // Armor level is clamped on its own. SetData shows level minus one for it, so at the floor
        // the current value reads 0.
        if(GameData.Instance._playerData._charDfLV < 1)
        {
            GameData.Instance._playerData._charDfLV = 1;
        }

        // One check on the CR level resets nine skill levels together; CR is assigned twice. If CR
        // is already 1 or more, the others are left as they are even when they are below 1.
        if(GameData.Instance._playerData._charCrLV < 1)
        {
            GameData.Instance._playerData._charCrLV = 1;
            GameData.Instance._playerData._charCvLV = 1;
            GameData.Instance._playerData._charDaLV = 1;
            GameData.Instance._playerData._charDlLV = 1;
            GameData.Instance._playerData._charCzLV = 1;
            GameData.Instance._playerData._charHoLV = 1;
            GameData.Instance._playerData._charLuLV = 1;
            GameData.Instance._playerData._charCrLV = 1;
            GameData.Instance._playerData._charBo1LV = 1;
            GameData.Instance._playerData._charBo2LV = 1;
        }

        // Each button's index field is a CHARSKILL id, which is a separate number from its
        // position i in the list. That is why nowIndex carries the position across the call.
        for (int i = 0; i < _skillBtnList.Count; i++)
        {
            // SetData has no position parameter, so this assignment tells it which button to
            // write.
            nowIndex = i;
            SetData(_skillBtnList[i].index);
        }
    }

    /// <summary>
    /// Builds the four label strings for skill id num and writes them to the button at nowIndex.
    /// Each description is the localized template filled with the current value, then a new line
    /// and "-&gt;", then the same template filled with the next level's value. An id matching no
    /// case leaves all four strings empty, and the button's labels are blanked.
    /// </summary>
    public void SetData(int num)
    {
        // These start empty, so an unmatched id writes empty text rather than throwing.
        string title = string.Empty;
        string descriptionStr = string.Empty;
        string dia = string.Empty;
        string LV = string.Empty;

        // Holds the level that is shown; each case writes "LV n" from it.
        int needLV = 0;

        string currValueStr = string.Empty;
        string nextValueStr = string.Empty;

        // Each case is tied to one CHARSKILL value. Its cost text comes from a matching GameMN
        // method, and its level comes from either a player-data field or an ammo-data entry.
        switch (num)
        {
            case (int)CHARSKILL.AT:
                title = Localization.Get("UI82");
                needLV = GameData.Instance._playerData._charAtLV;
                LV = string.Format("LV {0}", needLV);
                // For AT the template receives the raw level and then the level plus one. Level 4,
                // for example, gives the template with 4, then "->" and the template with 5.
                descriptionStr = string.Format(Localization.Get("UI83"), needLV) + "\n->" + string.Format(Localization.Get("UI83"), needLV + 1);
                dia = GameData.Instance.GameMN.nowAtCoin().ToString();
                break;
            // Template values are offset by 3 from the level, so level 5 shows 8 -> 9.
            case (int)CHARSKILL.AN:
                title = Localization.Get("UI84");
                needLV = GameData.Instance._playerData._charAnLV;
                LV = string.Format("LV {0}", needLV);
                // The next value is needLV + 3 + 1, which is always one more than the current
                // value.
                descriptionStr = string.Format(Localization.Get("UI85"), needLV + 3) + "\n->" + string.Format(Localization.Get("UI85"), needLV + 3 + 1);
                dia = GameData.Instance.GameMN.nowANCoin().ToString();
                break;
            // Template values are offset by 9 from the level, so level 1 shows 10 -> 11.
            case (int)CHARSKILL.HP:
                title = Localization.Get("UI86");
                needLV = GameData.Instance._playerData._charHpLV;
                LV = string.Format("LV {0}", needLV);
                currValueStr = (needLV + 9).ToString();
                nextValueStr = (needLV + 1 + 9).ToString();
                descriptionStr = string.Format(Localization.Get("UI87"), currValueStr) + "\n->" + string.Format(Localization.Get("UI87"), nextValueStr);
                dia = GameData.Instance.GameMN.nowHPCoin().ToString();
                break;
            // Values come from SkillMisileSpeed and SkillMisileSpeedNext and are formatted with
            // one decimal. Level 1 shows 800.0 -> 808.0.
            case (int)CHARSKILL.AS:
                title = Localization.Get("UI88");
                needLV = GameData.Instance._playerData._charAsLV;
                LV = string.Format("LV {0}", needLV);
                // The N format follows the current culture, so group separators and the decimal
                // mark can vary by device.
                currValueStr = SkillMisileSpeed().ToString("N1");
                nextValueStr = SkillMisileSpeedNext().ToString("N1");
                descriptionStr = string.Format(Localization.Get("UI89"), currValueStr) + "\n->" + string.Format(Localization.Get("UI89"), nextValueStr);
                dia = GameData.Instance.GameMN.nowASCoin().ToString();
                break;
            // Three decimals are needed because each level adds only 0.001. With one decimal,
            // level 1 would show 1.0 on both sides instead of 1.000 -> 1.001.
            case (int)CHARSKILL.RS:
                title = Localization.Get("UI90");
                needLV = GameData.Instance._playerData._charRsLV;
                LV = string.Format("LV {0}", needLV);
                currValueStr = SkillReflectSpeed().ToString("N3");
                nextValueStr = SkillReflectSpeedNext().ToString("N3");
                descriptionStr = string.Format(Localization.Get("UI91"), currValueStr) + "\n->" + string.Format(Localization.Get("UI91"), nextValueStr);
                dia = GameData.Instance.GameMN.nowRSCoin().ToString();
                break;
            // The four ammo cases read their level from _ammoData at the AMMOTYPE index, not from
            // a player field. Their values come from AmmoMN's per-ammo current and next getters.
            case (int)CHARSKILL.TC:
                title = Localization.Get("UI249");
                needLV = GameData.Instance._playerData._ammoData[(int)AMMOTYPE.TC].lv;
                LV = string.Format("LV {0}", needLV);
                currValueStr = GameData.Instance.AmmoMN.GetAmmo1Value().ToString("N1");
                nextValueStr = GameData.Instance.AmmoMN.GetAmmo1ValueNext().ToString("N1");
                descriptionStr = string.Format(Localization.Get("UI259"), currValueStr) + "\n->" + string.Format(Localization.Get("UI259"), nextValueStr);
                dia = GameData.Instance.GameMN.nowMisile1Dia().ToString();
                break;
            // Same as the TC case, for the BC ammo entry, using AmmoMN's second value pair and
            // GameMN's second missile cost.
            case (int)CHARSKILL.BC:
                title = Localization.Get("UI250");
                needLV = GameData.Instance._playerData._ammoData[(int)AMMOTYPE.BC].lv;
                LV = string.Format("LV {0}", needLV);
                currValueStr = GameData.Instance.AmmoMN.GetAmmo2Value().ToString("N1");
                nextValueStr = GameData.Instance.AmmoMN.GetAmmo2ValueNext().ToString("N1");
                descriptionStr = string.Format(Localization.Get("UI260"), currValueStr) + "\n->" + string.Format(Localization.Get("UI260"), nextValueStr);
                dia = GameData.Instance.GameMN.nowMisile2Dia().ToString();
                break;
            case (int)CHARSKILL.EP:
                title = Localization.Get("UI251");
                needLV = GameData.Instance._playerData._ammoData[(int)AMMOTYPE.EP].lv;
                LV = string.Format("LV {0}", needLV);
                currValueStr = GameData.Instance.AmmoMN.GetAmmo3Value().ToString("N1");
                nextValueStr = GameData.Instance.AmmoMN.GetAmmo3ValueNext().ToString("N1");
                descriptionStr = string.Format(Localization.Get("UI261"), currValueStr) + "\n->" + string.Format(Localization.Get("UI261"), nextValueStr);
                dia = GameData.Instance.GameMN.nowMisile3Dia().ToString();
                break;
            case (int)CHARSKILL.PM:
                title = Localization.Get("UI252");
                needLV = GameData.Instance._playerData._ammoData[(int)AMMOTYPE.PM].lv;
                LV = string.Format("LV {0}", needLV);
                currValueStr = GameData.Instance.AmmoMN.GetAmmo4Value().ToString("N1");
                nextValueStr = GameData.Instance.AmmoMN.GetAmmo4ValueNext().ToString("N1");
                descriptionStr = string.Format(Localization.Get("UI262"), currValueStr) + "\n->" + string.Format(Localization.Get("UI262"), nextValueStr);
                dia = GameData.Instance.GameMN.nowMisile4Dia().ToString();
                break;
            // Unlike the other skills, the shown values are the level minus one and then the level
            // itself. Level 3 shows 2 -> 3.
            case (int)CHARSKILL.DF:
                title = Localization.Get("UI253");
                needLV = GameData.Instance._playerData._charDfLV;
                LV = string.Format("LV {0}", needLV);
                // InitData keeps this level at 1 or more, so the current value is 0 or more once
                // InitData has run.
                currValueStr = (GameData.Instance._playerData._charDfLV - 1).ToString("N0");
                nextValueStr = GameData.Instance._playerData._charDfLV.ToString("N0");
                descriptionStr = string.Format(Localization.Get("UI263"), currValueStr) + "\n->" + string.Format(Localization.Get("UI263"), nextValueStr);
                dia = GameData.Instance.GameMN.nowArmorDia().ToString();
                break;
            // The cases from CR through BO2 get their values from GameMN.skillNowValue and
            // skillNowValueNext, keyed by the skill id. They get their cost from nowSkillDia with
            // the same id.
            case (int)CHARSKILL.CR:
                title = Localization.Get("UI296");
                needLV = GameData.Instance._playerData._charCrLV;
                LV = string.Format("LV {0}", needLV);
                // The value is multiplied by 100 and shown with one decimal, so 0.125 shows as
                // 12.5. It is wrapped in an NGUI color tag, and [-] ends the color.
                currValueStr = string.Format("[FF36BBFF]{0}[-]", (GameData.Instance.GameMN.skillNowValue(num) * 100f).ToString("N1"));
                nextValueStr = string.Format("[FF36BBFF]{0}[-]", (GameData.Instance.GameMN.skillNowValueNext(num) * 100f).ToString("N1"));
                descriptionStr = string.Format(Localization.Get("UI297"), currValueStr) + "\n->" + string.Format(Localization.Get("UI297"), nextValueStr);
                dia = GameData.Instance.GameMN.nowSkillDia(num).ToString();
                break;
            // CV shows the raw value with one decimal and no scaling by 100; the same is true of
            // HO.
            case (int)CHARSKILL.CV:
                title = Localization.Get("UI298");
                needLV = GameData.Instance._playerData._charCvLV;
                LV = string.Format("LV {0}", needLV);
                currValueStr = string.Format("[FF36BBFF]{0}[-]", GameData.Instance.GameMN.skillNowValue(num).ToString("N1"));
                nextValueStr = string.Format("[FF36BBFF]{0}[-]", GameData.Instance.GameMN.skillNowValueNext(num).ToString("N1"));
                descriptionStr = string.Format(Localization.Get("UI299"), currValueStr) + "\n->" + string.Format(Localization.Get("UI299"), nextValueStr);
                dia = GameData.Instance.GameMN.nowSkillDia(num).ToString();
                break;
            // DA, DL and CZ follow the CR layout: the value is multiplied by 100, shown with one
            // decimal and colored.
            case (int)CHARSKILL.DA:
                title = Localization.Get("UI300");
                needLV = GameData.Instance._playerData._charDaLV;
                LV = string.Format("LV {0}", needLV);
                currValueStr = string.Format("[FF36BBFF]{0}[-]", (GameData.Instance.GameMN.skillNowValue(num) * 100f).ToString("N1"));
                nextValueStr = string.Format("[FF36BBFF]{0}[-]", (GameData.Instance.GameMN.skillNowValueNext(num) * 100f).ToString("N1"));
                descriptionStr = string.Format(Localization.Get("UI301"), currValueStr) + "\n->" + string.Format(Localization.Get("UI301"), nextValueStr);
                dia = GameData.Instance.GameMN.nowSkillDia(num).ToString();
                break;
            case (int)CHARSKILL.DL:
                title = Localization.Get("UI302");
                needLV = GameData.Instance._playerData._charDlLV;
                LV = string.Format("LV {0}", needLV);
                currValueStr = string.Format("[FF36BBFF]{0}[-]", (GameData.Instance.GameMN.skillNowValue(num) * 100f).ToString("N1"));
                nextValueStr = string.Format("[FF36BBFF]{0}[-]", (GameData.Instance.GameMN.skillNowValueNext(num) * 100f).ToString("N1"));
                descriptionStr = string.Format(Localization.Get("UI303"), currValueStr) + "\n->" + string.Format(Localization.Get("UI303"), nextValueStr);
                dia = GameData.Instance.GameMN.nowSkillDia(num).ToString();
                break;
            case (int)CHARSKILL.CZ:
                title = Localization.Get("UI304");
                needLV = GameData.Instance._playerData._charCzLV;
                LV = string.Format("LV {0}", needLV);
                currValueStr = string.Format("[FF36BBFF]{0}[-]", (GameData.Instance.GameMN.skillNowValue(num) * 100f).ToString("N1"));
                nextValueStr = string.Format("[FF36BBFF]{0}[-]", (GameData.Instance.GameMN.skillNowValueNext(num) * 100f).ToString("N1"));
                descriptionStr = string.Format(Localization.Get("UI305"), currValueStr) + "\n->" + string.Format(Localization.Get("UI305"), nextValueStr);
                dia = GameData.Instance.GameMN.nowSkillDia(num).ToString();
                break;
            case (int)CHARSKILL.HO:
                title = Localization.Get("UI306");
                needLV = GameData.Instance._playerData._charHoLV;
                LV = string.Format("LV {0}", needLV);
                currValueStr = string.Format("[FF36BBFF]{0}[-]", GameData.Instance.GameMN.skillNowValue(num).ToString("N1"));
                nextValueStr = string.Format("[FF36BBFF]{0}[-]", GameData.Instance.GameMN.skillNowValueNext(num).ToString("N1"));
                descriptionStr = string.Format(Localization.Get("UI307"), currValueStr) + "\n->" + string.Format(Localization.Get("UI307"), nextValueStr);
                dia = GameData.Instance.GameMN.nowSkillDia(num).ToString();
                break;
            // LU, BO1 and BO2 show whole numbers. N0 rounds, so 2.6 shows as 3.
            case (int)CHARSKILL.LU:
                title = Localization.Get("UI308");
                needLV = GameData.Instance._playerData._charLuLV;
                LV = string.Format("LV {0}", needLV);
                currValueStr = string.Format("[FF36BBFF]{0}[-]", GameData.Instance.GameMN.skillNowValue(num).ToString("N0"));
                nextValueStr = string.Format("[FF36BBFF]{0}[-]", GameData.Instance.GameMN.skillNowValueNext(num).ToString("N0"));
                descriptionStr = string.Format(Localization.Get("UI309"), currValueStr) + "\n->" + string.Format(Localization.Get("UI309"), nextValueStr);
                dia = GameData.Instance.GameMN.nowSkillDia(num).ToString();
                break;
            case (int)CHARSKILL.BO1:
                title = Localization.Get("UI310");
                needLV = GameData.Instance._playerData._charBo1LV;
                LV = string.Format("LV {0}", needLV);
                currValueStr = string.Format("[FF36BBFF]{0}[-]", GameData.Instance.GameMN.skillNowValue(num).ToString("N0"));
                nextValueStr = string.Format("[FF36BBFF]{0}[-]", GameData.Instance.GameMN.skillNowValueNext(num).ToString("N0"));
                descriptionStr = string.Format(Localization.Get("UI311"), currValueStr) + "\n->" + string.Format(Localization.Get("UI311"), nextValueStr);
                dia = GameData.Instance.GameMN.nowSkillDia(num).ToString();
                break;
            case (int)CHARSKILL.BO2:
                title = Localization.Get("UI312");
                needLV = GameData.Instance._playerData._charBo2LV;
                LV = string.Format("LV {0}", needLV);
                currValueStr = string.Format("[FF36BBFF]{0}[-]", GameData.Instance.GameMN.skillNowValue(num).ToString("N0"));
                nextValueStr = string.Format("[FF36BBFF]{0}[-]", GameData.Instance.GameMN.skillNowValueNext(num).ToString("N0"));
                descriptionStr = string.Format(Localization.Get("UI313"), currValueStr) + "\n->" + string.Format(Localization.Get("UI313"), nextValueStr);
                dia = GameData.Instance.GameMN.nowSkillDia(num).ToString();
                break;
        }

        // All four label writes go to the button chosen by nowIndex, not to the one whose index
        // equals num.
        _skillBtnList[nowIndex]._title.text = title;
        _skillBtnList[nowIndex]._skillLV.text = LV;
        _skillBtnList[nowIndex]._description.text = descriptionStr;
        _skillBtnList[nowIndex]._upValue.text = dia;
    }

    /// <summary>
    /// Starts an upgrade request for skill id index; despite the name, this is the same CHARSKILL
    /// id that SetData takes, not a list position. Below the cap it opens a one-button notice whose
    /// message holds the cost, the current level and the next level. The notice is handed GameMN's
    /// GameObject and a method-name string. At or above the cap it logs and shows toast UI265
    /// instead. No level is changed here.
    /// </summary>
    public void Upgrade(int index)
    {
        string title = string.Empty;
        string message = string.Empty;

        // The analytics event is sent before any cap check, so capped and unknown ids are logged
        // as well. Skill 3, for example, logs "SkillUp3".
        GameData.Instance._firebaseMN.PlayLogEvent("SkillUp" + index);

        // Caps are strict less-than checks, per skill: AN 30; AS and RS 100; TC, DF and BO1 20;
        // BC, EP and PM 50; CR, CV, DA, DL and CZ 40; HO and LU 5; BO2 2. With a cap of 40, level
        // 39 opens the notice and level 40 shows the toast.
        switch (index)
        {
            // AT has no cap check here, so the notice always opens. The same holds for HP.
            case (int)CHARSKILL.AT:
                title = Localization.Get("UI92");
                message = string.Format(Localization.Get("UI93"), GameData.Instance.GameMN.nowAtCoin(), GameData.Instance._playerData._charAtLV, (GameData.Instance._playerData._charAtLV + 1));
                GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpAT", null);
                break;
            // Unlike AT, this branch compares the level with a cap before building the message.
            case (int)CHARSKILL.AN:
                if (GameData.Instance._playerData._charAnLV < 30)
                {
                    title = Localization.Get("UI94");
                    message = string.Format(Localization.Get("UI95"), GameData.Instance.GameMN.nowANCoin(), GameData.Instance._playerData._charAnLV, (GameData.Instance._playerData._charAnLV + 1));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpAN", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
            // HP, like AT, always opens the notice.
            case (int)CHARSKILL.HP:
                title = Localization.Get("UI96");
                message = string.Format(Localization.Get("UI97"), GameData.Instance.GameMN.nowHPCoin(), GameData.Instance._playerData._charHpLV, (GameData.Instance._playerData._charHpLV + 1));
                GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpHP", null);
                break;
            case (int)CHARSKILL.AS:
                if (GameData.Instance._playerData._charAsLV < 100)
                {
                    title = Localization.Get("UI98");
                    message = string.Format(Localization.Get("UI99"), GameData.Instance.GameMN.nowASCoin(), GameData.Instance._playerData._charAsLV, (GameData.Instance._playerData._charAsLV + 1));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpAS", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
            case (int)CHARSKILL.RS:
                if (GameData.Instance._playerData._charRsLV < 100)
                {
                    title = Localization.Get("UI100");
                    message = string.Format(Localization.Get("UI101"), GameData.Instance.GameMN.nowRSCoin(), GameData.Instance._playerData._charRsLV, (GameData.Instance._playerData._charRsLV + 1));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpRS", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
            // The ammo cases read both the cap and the message levels from the same _ammoData
            // entry.
            case (int)CHARSKILL.TC:
                if (GameData.Instance._playerData._ammoData[(int)AMMOTYPE.TC].lv < 20)
                {
                    title = Localization.Get("UI249");
                    message = string.Format(Localization.Get("UI254"), GameData.Instance.GameMN.nowMisile1Dia(), GameData.Instance._playerData._ammoData[(int)AMMOTYPE.TC].lv, (GameData.Instance._playerData._ammoData[(int)AMMOTYPE.TC].lv + 1));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpMisile1", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
            case (int)CHARSKILL.BC:
                if (GameData.Instance._playerData._ammoData[(int)AMMOTYPE.BC].lv < 50)
                {
                    title = Localization.Get("UI250");
                    message = string.Format(Localization.Get("UI255"), GameData.Instance.GameMN.nowMisile2Dia(), GameData.Instance._playerData._ammoData[(int)AMMOTYPE.BC].lv, (GameData.Instance._playerData._ammoData[(int)AMMOTYPE.BC].lv + 1));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpMisile2", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
            case (int)CHARSKILL.EP:
                if (GameData.Instance._playerData._ammoData[(int)AMMOTYPE.EP].lv < 50)
                {
                    title = Localization.Get("UI251");
                    message = string.Format(Localization.Get("UI256"), GameData.Instance.GameMN.nowMisile3Dia(), GameData.Instance._playerData._ammoData[(int)AMMOTYPE.EP].lv, (GameData.Instance._playerData._ammoData[(int)AMMOTYPE.EP].lv + 1));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpMisile3", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
            case (int)CHARSKILL.PM:
                if (GameData.Instance._playerData._ammoData[(int)AMMOTYPE.PM].lv < 50)
                {
                    title = Localization.Get("UI252");
                    message = string.Format(Localization.Get("UI257"), GameData.Instance.GameMN.nowMisile4Dia(), GameData.Instance._playerData._ammoData[(int)AMMOTYPE.PM].lv, (GameData.Instance._playerData._ammoData[(int)AMMOTYPE.PM].lv + 1));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpMisile4", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
            // The armor message uses nowArmorDia, the same cost SetData shows for DF.
            case (int)CHARSKILL.DF:
                if (GameData.Instance._playerData._charDfLV < 20)
                {
                    title = Localization.Get("UI253");
                    message = string.Format(Localization.Get("UI258"), GameData.Instance.GameMN.nowArmorDia(), GameData.Instance._playerData._charDfLV, (GameData.Instance._playerData._charDfLV + 1));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpArmor", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
            // The cases from CR through BO2 all pass the same method name, "LvUpSkill". Each one
            // stores its skill id on GameMN first. Their title joins the skill's name with UI314,
            // and the skill's name is also passed as the fourth format argument.
            case (int)CHARSKILL.CR:
                if (GameData.Instance._playerData._charCrLV < 40)
                {
                    // LvUpSkillNum is written only when the notice will open, so a capped request
                    // leaves the earlier value in place.
                    GameData.Instance.GameMN.LvUpSkillNum = index;
                    title = Localization.Get("UI296") + " " + Localization.Get("UI314");
                    // Argument order for UI315 is cost, current level, next level, then the
                    // skill's name.
                    message = string.Format(Localization.Get("UI315"), GameData.Instance.GameMN.nowSkillDia(index), GameData.Instance._playerData._charCrLV, (GameData.Instance._playerData._charCrLV + 1), Localization.Get("UI296"));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpSkill", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
            case (int)CHARSKILL.CV:
                if (GameData.Instance._playerData._charCvLV < 40)
                {
                    GameData.Instance.GameMN.LvUpSkillNum = index;
                    title = Localization.Get("UI298") + " " + Localization.Get("UI314");
                    message = string.Format(Localization.Get("UI315"), GameData.Instance.GameMN.nowSkillDia(index), GameData.Instance._playerData._charCvLV, (GameData.Instance._playerData._charCvLV + 1), Localization.Get("UI298"));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpSkill", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
            case (int)CHARSKILL.DA:
                if (GameData.Instance._playerData._charDaLV < 40)
                {
                    GameData.Instance.GameMN.LvUpSkillNum = index;
                    title = Localization.Get("UI300") + " " + Localization.Get("UI314");
                    message = string.Format(Localization.Get("UI315"), GameData.Instance.GameMN.nowSkillDia(index), GameData.Instance._playerData._charDaLV, (GameData.Instance._playerData._charDaLV + 1), Localization.Get("UI300"));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpSkill", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
            case (int)CHARSKILL.DL:
                if (GameData.Instance._playerData._charDlLV < 40)
                {
                    GameData.Instance.GameMN.LvUpSkillNum = index;
                    title = Localization.Get("UI302") + " " + Localization.Get("UI314");
                    message = string.Format(Localization.Get("UI315"), GameData.Instance.GameMN.nowSkillDia(index), GameData.Instance._playerData._charDlLV, (GameData.Instance._playerData._charDlLV + 1), Localization.Get("UI302"));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpSkill", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
            case (int)CHARSKILL.CZ:
                if (GameData.Instance._playerData._charCzLV < 40)
                {
                    GameData.Instance.GameMN.LvUpSkillNum = index;
                    title = Localization.Get("UI304") + " " + Localization.Get("UI314");
                    message = string.Format(Localization.Get("UI315"), GameData.Instance.GameMN.nowSkillDia(index), GameData.Instance._playerData._charCzLV, (GameData.Instance._playerData._charCzLV + 1), Localization.Get("UI304"));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpSkill", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
            // HO has a low cap: levels 1 to 4 can open the notice.
            case (int)CHARSKILL.HO:
                if (GameData.Instance._playerData._charHoLV < 5)
                {
                    GameData.Instance.GameMN.LvUpSkillNum = index;
                    title = Localization.Get("UI306") + " " + Localization.Get("UI314");
                    message = string.Format(Localization.Get("UI315"), GameData.Instance.GameMN.nowSkillDia(index), GameData.Instance._playerData._charHoLV, (GameData.Instance._playerData._charHoLV + 1), Localization.Get("UI306"));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpSkill", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
            // LU uses the same cap of 5 as HO.
            case (int)CHARSKILL.LU:
                if (GameData.Instance._playerData._charLuLV < 5)
                {
                    GameData.Instance.GameMN.LvUpSkillNum = index;
                    title = Localization.Get("UI308") + " " + Localization.Get("UI314");
                    message = string.Format(Localization.Get("UI315"), GameData.Instance.GameMN.nowSkillDia(index), GameData.Instance._playerData._charLuLV, (GameData.Instance._playerData._charLuLV + 1), Localization.Get("UI308"));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpSkill", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
            case (int)CHARSKILL.BO1:
                if (GameData.Instance._playerData._charBo1LV < 20)
                {
                    GameData.Instance.GameMN.LvUpSkillNum = index;
                    title = Localization.Get("UI310") + " " + Localization.Get("UI314");
                    message = string.Format(Localization.Get("UI315"), GameData.Instance.GameMN.nowSkillDia(index), GameData.Instance._playerData._charBo1LV, (GameData.Instance._playerData._charBo1LV + 1), Localization.Get("UI310"));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpSkill", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
            // BO2 can be upgraded only from level 1 or lower, so one step reaches the cap of 2.
            case (int)CHARSKILL.BO2:
                if (GameData.Instance._playerData._charBo2LV < 2)
                {
                    GameData.Instance.GameMN.LvUpSkillNum = index;
                    title = Localization.Get("UI312") + " " + Localization.Get("UI314");
                    message = string.Format(Localization.Get("UI315"), GameData.Instance.GameMN.nowSkillDia(index), GameData.Instance._playerData._charBo2LV, (GameData.Instance._playerData._charBo2LV + 1), Localization.Get("UI312"));
                    GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA3, title, message, GameData.Instance.GameMN.gameObject, "LvUpSkill", null);
                }
                else
                {
                    Debug.Log("레벨이 최대치에 도달했습니다..");
                    GameData.Instance.UIMN.OpenToast(Localization.Get("UI265"));
                }
                break;
        }
    }

    /// <summary>
    /// Current multiplier used in the RS description. Level 1 gives 1.000 and level 100 gives
    /// 1.099.
    /// </summary>
    public float SkillReflectSpeed()
    {
        // Subtracting one makes level 1 the base with no bonus; each level above it adds 0.001.
        // Float rounding can leave tiny errors, which the three-decimal display hides.
        float speed = 1.0f + (0.001f * (GameData.Instance._playerData._charRsLV - 1));
        return speed;
    }

    /// <summary>
    /// The same formula with the level raised by one, so it reads 0.001 above SkillReflectSpeed.
    /// Level 1 gives 1.001.
    /// </summary>
    public float SkillReflectSpeedNext()
    {
        // (lv + 1) - 1 reduces to lv, which leaves 1 + 0.001 * lv.
        float speed = 1.0f + (0.001f * ((GameData.Instance._playerData._charRsLV + 1) - 1));
        return speed;
    }

    /// <summary>
    /// Current speed shown for AS: 800 at level 1, rising by 1 percent of 800, which is 8, per
    /// level. Level 100 gives 800 * 1.99 = 1592.
    /// </summary>
    public float SkillMisileSpeed()
    {
        // The 800 base is multiplied, not added to, so each level step is a fixed 8.
        float speed = 800 * (1 + ((GameData.Instance._playerData._charAsLV - 1) * 0.01f));
        return speed;
    }

    /// <summary>
    /// Next-level counterpart of SkillMisileSpeed, always 8 higher. Level 1 gives 808.
    /// </summary>
    public float SkillMisileSpeedNext()
    {
        // This reduces to 800 * (1 + 0.01 * lv) for the current level lv.
        float speed = 800 * (1 + (((GameData.Instance._playerData._charAsLV + 1) - 1) * 0.01f));
        return speed;
    }
}
