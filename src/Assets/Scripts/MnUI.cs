/*
 * Runs the game's NGUI screens through inspector-filled lists reached by fixed indices. A popup is
 * a TweenAlpha object: it opens by being activated and replaying its fade from the start, and
 * closes by being deactivated. Other managers find it through GameData.Instance.UIMN, which is set
 * in Awake. Notices rewire their buttons' target and function each time they open. Entering combat
 * passes through a half-second realtime loading screen before GameMN.BattleStart, and returning
 * rebuilds the lobby, its currency labels and the stage and missile state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI를 관리합니다. 팝업, 알림창, 토스트, 로딩, 재화 표시, 로비/전투 화면.
/// _tweenAlphaList : [1]스테이지 [2]알림 [3]로딩 [4]결과 [5]스킬 [6]토스트 [7]슬롯 [8]보급상자 [9]쿠폰 [10]리뷰
///                   [11]미사일 [12]메시지 [13]시작로딩 [14]언어 [15]우편함 [17]옵션 [18]상점 [19][24]스페셜상점 [27]전투보급
/// _uiLabel : [0]코인 [1]다이아 [2]소울 [3]웨이브 [4]로딩 [5]웨이브수 [6]성HP [7]토스트 [8]탄수 [9]알림제목 [10]알림내용
///            [11]스테이지제목 [12]클라우드세이브 [13]스테이지내용 [14]결과제목 [15]광고미사일 [16]사운드 [17]결과내용
///            [18]결과코인 [19]결과소울 [21]스테이지 [22]공격력 [23]푸시 [24]배터리 [25]유저코드 [26]플레이시간
///            [27]보급상자보상 [39]보급상자시간 [41]보너스미사일 [42]보급내용
/// _uiObj : [0]알림 두버튼 [1]알림 한버튼 [2]로비화면 [3]전투화면 [4]튜토리얼 [5]알림 닫기 버튼 [11]로딩바 [17]맵 [20~23]맵테마 [48]스테이지15 아이콘
/// _tweenScaleList : [7]전투보급 버튼 [9]성 피격 [11]터치하여 시작 [12]페이스북 로그인
/// _buttonList : [0]알림 두번째 버튼(뒤로가기) [1]알림 첫번째 버튼 [2]알림 한버튼 [3]스테이지 시작
/// _panelList : [1]알림 패널
/// </summary>
public class MnUI : MonoBehaviour
{
    public List<UILabel> _uiLabel = new List<UILabel>();
    public List<GameObject> _uiObj = new List<GameObject>();
    public List<UISprite> _uiSprite = new List<UISprite>();
    public List<TweenAlpha> _tweenAlphaList = new List<TweenAlpha>();
    public List<TweenScale> _tweenScaleList = new List<TweenScale>();
    public List<UIButtonMessage> _buttonList = new List<UIButtonMessage>();
    public List<UIPanel> _panelList = new List<UIPanel>();
    public List<Animator> _playerAnimator = new List<Animator>();

    public int _noticeType;
    public bool OpenAmmoPlayChk;
    public float _toastTime = 1.5f;

    /// <summary>
    /// The pending close of the current toast, kept so that a newer toast can cancel it.
    /// </summary>
    Coroutine _toast;

    void Awake()
    {
        GameData.Instance.UIMN = this;
    }

    void OpenPop(int num)
    {
        _tweenAlphaList[num].gameObject.SetActive(true);
        // Snapping the fade back to its start makes a popup that is already open fade in again
        // rather than stay at full alpha.
        _tweenAlphaList[num].ResetToBeginning();
        _tweenAlphaList[num].PlayForward();
    }

    void ClosePop(int num)
    {
        // Closing has no fade: the object is switched off at once, which also halts its tween.
        _tweenAlphaList[num].gameObject.SetActive(false);
    }

    void SetButton(UIButtonMessage btn, GameObject target, string function)
    {
        // A null target or an empty function name turns the button into a plain close, so it calls
        // CloseNotice on this object.
        bool close = target == null || string.IsNullOrEmpty(function);
        btn.target = close ? gameObject : target;
        btn.functionName = close ? "CloseNotice" : function;
    }

    // 알림창 (type 0 : 한버튼, type 1 : 두버튼)
    public void OpenNotice(int type, int dialog, string title, string text, GameObject target, string function, GameObject target2 = null, string function2 = "")
    {
        _uiLabel[9].text = title;
        _uiLabel[10].text = text;
        // Only type 1 gives the two-button layout; 0 or any other value gives the one-button
        // layout.
        _uiObj[0].SetActive(type == 1);
        _uiObj[1].SetActive(type != 1);
        _uiObj[5].SetActive(dialog == (int)DIALOGTYPE.DIA3);

        if (type == 1)
        {
            // In the two-button layout the first button runs target/function and the back button
            // runs target2/function2, which by default close the notice.
            SetButton(_buttonList[1], target, function);
            SetButton(_buttonList[0], target2, function2);
        }
        else
        {
            SetButton(_buttonList[2], target, function);
        }
        OpenPop(2);
    }

    public void CloseNotice()
    {
        _noticeType = 0;
        ClosePop(2);
    }

    public void OpenToast(string msg)
    {
        Debug.Log("Toast: " + msg);
        _uiLabel[7].text = msg;
        OpenPop(6);
        // A new toast while one is up restarts the fade and replaces the old timer; otherwise
        // toasts at 0 s and 1 s would see the first timer hide the second at 1.5 s.
        if (_toast != null)
        {
            StopCoroutine(_toast);
        }
        _toast = StartCoroutine(CloseToast());
    }

    IEnumerator CloseToast()
    {
        // A realtime wait, so the toast still closes when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(_toastTime);
        ClosePop(6);
    }

    public void OpenLoading(bool value)
    {
        if (value)
        {
            OpenPop(3);
        }
        else
        {
            ClosePop(3);
        }
    }

    // 재화 표시
    public void DrawCoinInfo()
    {
        _uiLabel[0].text = GameData.Instance._playerData._totCoin.ToString("N0");
    }

    public void DrawDiaInfo()
    {
        _uiLabel[1].text = GameData.Instance._playerData._totDia.ToString("N0");
    }

    public void DrawOrbInfo()
    {
        _uiLabel[2].text = GameData.Instance._playerData._totSoul.ToString("N0");
    }

    public void DrawUserInfo()
    {
        DrawCoinInfo();
        DrawDiaInfo();
        DrawOrbInfo();
    }

    public void SetTweenScale(int num, bool value)
    {
        if (value)
        {
            _tweenScaleList[num].ResetToBeginning();
            _tweenScaleList[num].PlayForward();
        }
        else
        {
            // Hiding collapses the scale at once instead of playing the tween back.
            _tweenScaleList[num].transform.localScale = Vector3.zero;
        }
    }

    // 스테이지 팝업
    public void OpenStagePop(int type, int dialog, string title, string text, GameObject target, string function)
    {
        _uiObj[4].SetActive(false);
        _uiLabel[11].text = title;
        _uiLabel[13].text = text;
        // Set directly, so unlike notices there is no fallback to CloseNotice when target or
        // function is missing.
        _buttonList[3].target = target;
        _buttonList[3].functionName = function;
        OpenPop(1);
    }

    public void CloseStagePop()
    {
        ClosePop(1);
    }

    public void SetUIForCombat()
    {
        CloseStagePop();
        GameData.Instance.SoundMN.PlayEffectSound(0);
        StartCoroutine(SetUIForCombatStep());
    }

    public IEnumerator SetUIForCombatStep()
    {
        // The loading popup covers the swap from the lobby to the combat screen, and BattleStart
        // runs only after the combat UI is active.
        OpenLoading(true);
        yield return new WaitForSecondsRealtime(0.5f);
        _uiObj[2].SetActive(false);
        _uiObj[3].SetActive(true);
        OpenLoading(false);
        GameData.Instance.GameMN.BattleStart();
    }

    public void SetUIForLobby()
    {
        _uiObj[3].SetActive(false);
        _uiObj[2].SetActive(true);
        DrawUserInfo();
    }

    public void SetUIForLobbyFromCombat()
    {
        SetUIForLobby();
        GameData.Instance.StageMN.ResetStageBtnValue();
        GameData.Instance.AmmoMN.ShowDefaultMisileData();
    }

    public void CloseStartLoading()
    {
        ClosePop(13);
    }

    // 결과창
    public IEnumerator OpenResultPop(bool win, string title, string text, int coin, int soul)
    {
        // As an iterator this does nothing unless run with StartCoroutine; it then waits half a
        // second of real time before filling the popup.
        yield return new WaitForSecondsRealtime(0.5f);
        _uiLabel[14].text = title;
        _uiLabel[17].text = text;
        // On a loss both reward lines are empty; on a win with coin 300 and soul 0, only the coin
        // line is shown.
        _uiLabel[18].text = win ? string.Format(Localization.Get("UI74"), coin) : string.Empty;
        _uiLabel[19].text = win && soul > 0 ? string.Format(Localization.Get("UI76"), soul) : string.Empty;
        OpenPop(4);
    }

    public void CloseResultPop()
    {
        ClosePop(4);
        // Every close of the result popup, win or loss, continues through GameEndWinDone.
        GameData.Instance.GameMN.GameEndWinDone();
    }

    public void OpenReviewPop()
    {
        OpenPop(10);
    }

    public void CloseReviewPop()
    {
        ClosePop(10);
    }

    // 리뷰 응답 (1 : 평가하기, 0 : 하지않기)
    public void AnswerReviewPop(int rate)
    {
        // Both answers store the same value 2 under ReviewPop.
        PlayerPrefs.SetInt("ReviewPop", 2);
        if (rate == 1)
        {
            GameData.Instance.GameMN.StoreUrl();
        }
        CloseReviewPop();
    }

    public void OpenAmmoPop()
    {
        OpenAmmoPlayChk = true;
        // During play the charge button is hidden; in any other game state it is shown.
        if (GameData.Instance.GameMN._gameState == MnGame.GameState.play)
        {
            GameData.Instance.AmmoMN.CloseChargeBtn();
        }
        else
        {
            GameData.Instance.AmmoMN.OpenChargeBtn();
        }
        GameData.Instance.AmmoMN.ShowDefaultMisileData();
        OpenPop(11);
    }

    public void CloseAmmoPop()
    {
        OpenAmmoPlayChk = false;
        ClosePop(11);
    }

    public void OpenMapTheme(int num)
    {
        // Only the theme at index num among objects 20 to 23 stays on; a num outside 0 to 3 turns
        // all four off.
        for (int i = 0; i < 4; i++)
        {
            _uiObj[20 + i].SetActive(i == num);
        }
    }

    public void TutoButtonInit()
    {
        _uiObj[4].SetActive(true);
    }

    public void OpenSupplyBox()
    {
        OpenPop(8);
    }

    public void CloseSupplyBox()
    {
        ClosePop(8);
    }

    public void OpenPlaySupplyBox()
    {
        OpenPop(27);
    }

    public void ClosePlaySupplyBox()
    {
        ClosePop(27);
    }

    public void CloseSkillPop()
    {
        ClosePop(5);
    }

    public void CloseStorePop()
    {
        ClosePop(18);
    }

    public void CloseSlotPop()
    {
        ClosePop(7);
    }

    public void CloseOptionPop()
    {
        ClosePop(17);
    }

    public void CloseMsgPop()
    {
        ClosePop(12);
    }

    public void CloseLanguagePop()
    {
        ClosePop(14);
    }

    public void CloseSpStorePop()
    {
        // The special store uses two popup entries, 19 and 24, and both are closed.
        ClosePop(19);
        ClosePop(24);
    }

    public void CloseCouponPop()
    {
        ClosePop(9);
    }
}
