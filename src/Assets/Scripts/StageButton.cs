/*
 * Drives one stage button on the stage map. SetButtonValue works out the stage number and boss art
 * once; on every call it derives Lock, Open or Clear from the saved records and the current stage,
 * then shows the lock, number, stars and boss eyes to match. OpenStagePop moves the shared target
 * marker to the button and opens stage selection unless the stage is locked, and ShowThemeLate
 * rechecks the map theme three seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 스테이지 목록을 관리합니다.
/// 잠금상태와 클리어 기록을 관리할 수 있습니다.
/// </summary>
public class StageButton : MonoBehaviour
{
    public int stageNum; // 스테이지 번호
    public int mapNum; // 테마 번호

    public float _yPosBase;
    /// <summary>
    /// Set once during setup to _yPosBase minus this button's local y.
    /// </summary>
    public float _yPos;

    public StageState _stageState; // 진행 상태
    public enum StageState
    {
        Lock, // 잠금
        Open, // 진행가능
        Clear, // 스테이지 클리어
    }

    public GameObject _lockObj;
    public UILabel _stageNum;

    public Transform _imgPool;

    public GameObject _starSet;
    public List<GameObject> _StarList = new List<GameObject>();

    /// <summary>
    /// True until the first SetButtonValue call has done the one-time setup.
    /// </summary>
    public bool bossChk = true;
    public List<GameObject> _bossList = new List<GameObject>();
    public int tBoss; // 보스 번호
    public GameObject _eye1;
    public GameObject _eye2;

    private void Start()
    {
    }

    public void SetButtonValue()
    {
        // One-time setup. The stage number is parsed from the GameObject's name, so buttons must
        // be named by number; it also indexes StageData and the saved records.
        if (bossChk)
        {
            // 스테이지 넘버를 구해줍니다.
            stageNum = GameData.Instance.StringToInt(gameObject.name);
            _stageNum.text = stageNum.ToString();
            bossChk = false;
                
            // 보스 셋팅
            tBoss = GameData.Instance.StageData[stageNum].bossNum;
            // The default boss (index 0) is hidden before the stage's boss is shown, so with
            // bossNum 0 it ends up visible again. The eye objects are found by a fixed child path,
            // so every boss needs that hierarchy.
            _bossList[0].SetActive(false);
            _bossList[tBoss].SetActive(true);
            _eye1 = _bossList[tBoss].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject;
            _eye2 = _bossList[tBoss].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).gameObject;

            // 딤비트랜스폼Y
            _yPos = _yPosBase - transform.localPosition.y;
        }

        // A stage with no record is Open only if it is the current stage, otherwise Lock. A stage
        // with a record is Clear below the current stage and Open at it; above it, the state keeps
        // its previous value.
        if (!GameData.Instance._playerData._stageMyList.ContainsKey(stageNum))
        {
            // 기록이 있지 않다면,

            // 현재 스테이지랑 비교한다.
            if (stageNum == GameData.Instance._playerData._nowStage)
            {
                _stageState = StageState.Open;
            }
            else
            {
                _stageState = StageState.Lock;
            }
        }
        else
        {
            if (stageNum < GameData.Instance._playerData._nowStage)
            {
                _stageState = StageState.Clear;
            }
            else if (stageNum == GameData.Instance._playerData._nowStage)
            {
                _stageState = StageState.Open;
            }
        }

        bool chk = false;

        // 기록이 있지 않다면 해당 스테이지의 잠금이 열렸는지/안열렸는지 비교하여 보여줍니다.
        // 만약 잠금이 열렸다면 클리어 여부를 확인해서 보여줍니다.      
        switch (_stageState)
        {
            case StageState.Lock:
                _lockObj.SetActive(true);
                _stageNum.gameObject.SetActive(true);
                _starSet.SetActive(false);
                chk = false;
                ShowEye(true);
                break;
            case StageState.Open:
                _lockObj.SetActive(false);
                _stageNum.gameObject.SetActive(true);
                _starSet.SetActive(false);
                chk = false;
                ShowEye(true);
                break;
            case StageState.Clear:
                _lockObj.SetActive(false);
                _stageNum.gameObject.SetActive(false);
                _starSet.SetActive(true);
                chk = true;
                ShowEye(false);
                break;
        }

        // 이미 클리어 했다면 클리어 등급을 보여줍니다.
        if (chk)
        {
            // The number of stars equals the number of nonzero clear marks; for example, HpClear
            // and ShotClear set with ComboClear 0 light the first two stars.
            GameData.StageMyList chkValue = GameData.Instance._playerData._stageMyList[stageNum];

            int chkValNum = 0;

            if (chkValue.HpClear != 0)
            {
                chkValNum++;
            }

            if (chkValue.ComboClear != 0)
            {
                chkValNum++;
            }

            if (chkValue.ShotClear != 0)
            {
                chkValNum++;
            }

            for (int k = 0; k < _StarList.Count; k++)
            {
                if (k < chkValNum)
                {
                    _StarList[k].SetActive(true);
                }
                else
                {
                    _StarList[k].SetActive(false);
                }
            }
        }

    }

    private void ShowEye(bool value)
    {
        // True shows _eye1 and hides _eye2 (Lock and Open), false does the reverse (Clear); both
        // eyes must already be cached by setup.
        if (!value)
        {
            _eye1.SetActive(false);
            _eye2.SetActive(true);
        }
        else
        {
            _eye1.SetActive(true);
            _eye2.SetActive(false);
        }
    }

    /// <summary>
    /// 스테이지 팝업을 열어줍니다.
    /// </summary>
    public void OpenStagePop()
    {
        // The marker moves even for a locked stage; only the popup is refused.
        SetTargetThis();

        if (_stageState != StageState.Lock)
        {
            GameData.Instance.GameMN.OpenStageSelect(stageNum);
            GameData.Instance.StageMN._mapNum = mapNum;
        }
        else
        {
            string getMsg = Localization.Get("UI204");
            GameData.Instance.UIMN.OpenToast(getMsg);
        }
    }

    public void SetTargetThis()
    {
        // Puts the map's target marker 50 units below this button in local coordinates.
        Vector3 setLoc = new Vector3(transform.localPosition.x, transform.localPosition.y - 50, transform.localPosition.z);
        GameData.Instance.StageMN._targetObj.transform.localPosition = setLoc;
        StartCoroutine(ShowThemeLate());
    }

    public IEnumerator ShowThemeLate()
    {
        // Sets the touch manager's _mapTheme to -1, then after 3 s of unscaled time checks the
        // theme against the y position of UI object 17.
        GameData.Instance.TouchMN._mapTheme = -1;
        yield return new WaitForSecondsRealtime(3);
        GameData.Instance.TouchMN.CheckMapTheme(GameData.Instance.UIMN._uiObj[17].transform.localPosition.y);
    }

}
