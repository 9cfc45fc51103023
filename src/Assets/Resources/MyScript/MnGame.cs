/*
 * Runs the game's top-level flow as the component stored in GameData.Instance.GameMN: startup
 * loading, lobby and battle state changes, the back-key dispatcher, upgrade purchases,
 * end-of-battle rewards, option toggles, sharing, language choice and a supply-box countdown.
 * Startup is a chain. Start begins SetInitData, which gets a server time through CheckConnect and
 * calls _firebaseMN.GetGameData. GameVersionChk then either sends the player to the store or runs
 * SetInitDataDone, which loads resources, save data, ads and remote services before
 * SetStartLoadingDone decides whether the start button is enabled. Nearly all state lives in the
 * shared GameData.Instance singleton, chiefly _playerData and UIMN panels reached by fixed array
 * indices. Time.timeScale is 0 in the lobby and after a battle and 1 during play, so delays use
 * WaitForSecondsRealtime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Net;
using System.IO;
using System;


public class MnGame : MonoBehaviour
{
    /// <summary>
    /// When true, Start wipes every PlayerPrefs key before the language and sound settings are
    /// read, so those fall back to their first-run defaults as well.
    /// </summary>
    public bool _dataDelete;
    /// <summary>
    /// Shown in the version label on Awake, compared with the store version in GameVersionChk, and
    /// written into the contact mail body.
    /// </summary>
    public string _gameVersion;
    public UILabel _gameVersionText;
    /// <summary>
    /// Store page opened by StoreUrl when GameVersionChk finds this build older than the store
    /// version.
    /// </summary>
    public string _url;
    /// <summary>
    /// Exponents for the coin cost curves in nowAtCoin and its siblings: cost = (int)(10 *
    /// level^step), so level 3 with a step of 2 costs 10 * 9 = 90 coins.
    /// </summary>
    public float _atLvUpStep;
    public float _anLvUpStep;
    public float _hpLvUpStep;
    public float _asLvUpStep;
    public float _rsLvUpStep;

    /// <summary>
    /// Only lobby does per-frame work in Update; play and lobby also choose which panel the back
    /// key closes in EscapeProcess.
    /// </summary>
    public enum GameState { lodaing,lobby,play,end };
    public GameState _gameState;
    public MnUI UIMN;

    //스테이지 데이터
    public int _waveNum;
    public int _waveNumLim;
    public bool _waveBossTrigger;
    public bool _waveBossTriggerDone;
    public float _mTimer;
    public float _mTimerLim;
    public float _mTimerSave;
    public float _timerForFarm;

    public bool _combatStart;

    //스테이지 정보박스
    public StagePopST _stagePopSt;

    //로딩씬 관련
    public List<GameObject> _dailyDiaCheck = new List<GameObject>();
    public List<GameObject> _dailyShineCheck = new List<GameObject>();
    public Animator _transitionAnim;
    /// <summary>
    /// Gate for SetStartPlayLobby, which does nothing while this is false; SetStartSocialDoneDone
    /// sets it, SetStartSocialNot and a failed version check clear it.
    /// </summary>
    public bool _startLoading;

    /// <summary>
    /// Coin icon tween: played forward when a supply countdown starts and in reverse when the box
    /// is ready, each time reset to its start and re-enabled so it replays.
    /// </summary>
    public TweenScale _dailyCoinObj;
    public TweenScale _specialGift;
    /// <summary>
    /// Interval in seconds between supply boxes, compared with the seconds elapsed since
    /// _totalDailyTime and also used as the notification delay.
    /// </summary>
    public double _supplyBoxTime;
    int _tmpCoin;
    /// <summary>
    /// Seconds left on the running supply countdown; GamePlayTime lowers it by real elapsed time
    /// and re-runs CheckSupplyBox once it reaches zero.
    /// </summary>
    public double _saveSupplyBoxTime;
    /// <summary>
    /// False until the first CheckSupplyBox call, which alone chooses between an open box and a
    /// countdown; every later call opens the box directly.
    /// </summary>
    public bool _firstSupplyChk;
    /// <summary>
    /// Set by SetStartLoadingDone; until then Update skips GamePlayTime, so play time, the supply
    /// countdown and the currency check wait for loading to finish.
    /// </summary>
    bool gpChk;

    /// <summary>
    /// Accumulator that makes the body of GamePlayTime run about once per second.
    /// </summary>
    float ddt;
    /// <summary>
    /// Turned on one real second after entering the lobby and off when a battle starts, so an
    /// expired countdown only reopens the box from the lobby.
    /// </summary>
    public bool chkSupplyStart;
    /// <summary>
    /// Once true, an expired countdown no longer starts CheckSupplyBox from GamePlayTime.
    /// </summary>
    public bool chkSupplyAuto;

    /// <summary>
    /// Last Time.realtimeSinceStartup sample taken by the countdown; 0 means none yet, so the first
    /// tick subtracts nothing.
    /// </summary>
    public float _realTimeSave;
    /// <summary>
    /// Counts returns to the lobby after battles at stage 17 and above, cycling 1, 2, 3, 4, 5, 0;
    /// the review popup opens on 0, that is on every sixth return.
    /// </summary>
    int reviewNum;

    /// <summary>
    /// Skill index read by LvUpSkill, which takes no argument, so it must be set before that method
    /// is called.
    /// </summary>
    public int LvUpSkillNum;
    /// <summary>
    /// Set to 1 by GameEndWin and to 0 by GameEndLose and GameEndDraw.
    /// </summary>
    public int endType;

    /// <summary>
    /// Texture handed to the share dialog; TakeScreenShot destroys the previous one before
    /// replacing it.
    /// </summary>
    Texture2D _myScreenShot;

    /// <summary>
    /// Limits used by CheckCrackUser: each is the largest gain allowed since the first sample, and
    /// _diaFact and _soulFact also cap the absolute totals.
    /// </summary>
    public long _coinFact;
    public long _diaFact;
    public long _soulFact;

    /// <summary>
    /// Baselines for CheckCrackUser; 0 means not yet taken, so each is captured on the first tick
    /// that finds a non-zero total.
    /// </summary>
    long _beforeCoin;
    long _beforeDia;
    long _beforeSoul;

    public bool BoolNotification;

    void Awake()
    {
        // Registered in Awake so other objects can reach this component through GameData in their
        // own Start, since Unity runs the Awake of the scene's objects before any Start.
        GameData.Instance.GameMN = this;
        _gameVersionText.text = _gameVersion;
    }

    void Start()
    {
        if (_dataDelete)
        {
            PlayerPrefs.DeleteAll();
        }
        // Hides the special gift icon by scaling it to zero; it stays active and ShowSpGift brings
        // it back with its tween.
        CloseSpGift();
        LanguageSet();
        // 사운드 설정을 저장된 데이터로 체크
        CheckSoundOnOff();
        // 로딩상태로 업데이트 한다..
        StateLoading();
        // 데이터를 불러온다..
        StartCoroutine(SetInitData());

        // Only logs; notifications are scheduled by SetNotification.
        Init_Notification();
    }


    public IEnumerator SetInitData()
    {
        // CheckConnect finishes whether or not the connection check passed; on failure it has
        // already opened the quit notice, and GetGameData is still called.
        yield return StartCoroutine(CheckConnect());

        GameData.Instance._firebaseMN.GetGameData();
    }

    public IEnumerator SetInitDataDone()
    {
        // Each step below is awaited in order, and the label at _uiLabel[4] shows which stage of
        // loading is running.
        yield return StartCoroutine(GameData.Instance.SocialMN.SocialChk());

        // 게임 리소스 불러오기
        GameData.Instance.UIMN._uiLabel[4].text = Localization.Get("UI37", true);
        yield return StartCoroutine(GameData.Instance.MnResource.InitData());
        // The x scale of _uiObj[11] goes to 0.5 after resources load and to 1 after the save
        // loads.
        GameData.Instance.UIMN._uiObj[11].transform.localScale = new Vector3(0.5f, 1f, 1f);
        Debug.Log("Game Resource Data Loaded..");

        // 게임 세이브 불러오기
        GameData.Instance.UIMN._uiLabel[4].text = Localization.Get("UI38", true);
        yield return new WaitForSecondsRealtime(0.5f);
        yield return StartCoroutine(GameData.Instance.LoadData());
        // Runs after LoadData completes, so the stage buttons are reset from the loaded save.
        GameData.Instance.StageMN.ResetStageBtnValue();
        GameData.Instance.UIMN._uiLabel[4].text = Localization.Get("UI39", true);
        GameData.Instance.UIMN._uiObj[11].transform.localScale = new Vector3(1f, 1f, 1f);
        yield return new WaitForSecondsRealtime(0.5f);
        Debug.Log("Game Save Data Loaded..");

        yield return StartCoroutine(GameData.Instance._adsManager._admobMN.InitAd());
        yield return StartCoroutine(GameData.Instance._firebaseMN.InitFirebase());

        GameData.Instance.RewardMN.ItemPurchaseChk();

        // Applied after the save is loaded because both checks read _playerData flags.
        CheckOptionProperties();
        // Last step of loading; it starts the play-time tick and picks the start screen by login
        // type.
        SetStartLoadingDone();
    }

    public IEnumerator DailyCheck()
    {
        // On a new day the data is uploaded if cloud saving is enabled, otherwise label 12 shows
        // the UI40 text; on the same day an upload happens only when _firebaseMN.uploadDataChk is
        // set.
        if (GameData.Instance.ChkToday())
        {
            if (GameData.Instance.cloudSave)
            {
                Debug.Log("새로운 날이 확인되었습니다.. 클라우드 세이브를 시도합니다..");
                GameData.Instance._firebaseMN.UploadUserData();
            }
            else
            {
                GameData.Instance.UIMN._uiLabel[12].text = Localization.Get("UI40", true);
            }
        }
        else
        {
            Debug.Log("새로운 날이 아니지만 클라우드 세이브를 체크.");
            if (GameData.Instance._firebaseMN.uploadDataChk)
            {
                Debug.Log("새로운 날은 아니지만 데이터가 존재하지않아 업로드를 시도함.");
                GameData.Instance._firebaseMN.UploadUserData();
            }
        }
        // Finishes after one frame; callers waiting on it resume on the next frame.
        yield return null;
    }

    //보급상자 체크
    public IEnumerator CheckSupplyBox()
    {
        // Refreshes GameData.Instance._serverTime before any elapsed time is measured.
        yield return StartCoroutine(CheckConnect());

        // DateTime ticks counted from the year 1 become a TimeSpan, so despite its name hours
        // holds a count of seconds, in the same unit as _totalDailyTime.
        System.TimeSpan ts = new System.TimeSpan(GameData.Instance._serverTime.Ticks);
        double hours = ts.TotalSeconds;
        Debug.Log(hours);

        Debug.Log(GameData.Instance._playerData._totalDailyTime);

        // Seconds since the last box; with _supplyBoxTime 3600, a result of 4000 opens the box and
        // a result of 1000 starts a countdown of 2600 seconds.
        double result = hours - GameData.Instance._playerData._totalDailyTime;
        Debug.Log(result);


        if (!_firstSupplyChk)
        {
            _firstSupplyChk = true;
            // Exactly reaching the interval starts a countdown of 0 seconds, which the next tick
            // of GamePlayTime treats as expired.
            if (result > _supplyBoxTime)
            {
                chkSupplyAuto = true;
                Debug.Log("보급상자 아이콘 열기");
                CheckSupplyBoxDone(hours);
            }
            else
            {
                Debug.Log("보급상자 열기");
                // 타이머를 작동시킨다..(보급상자 타이머)
                CheckSupplyBoxStart(result);
            }
        }
        else
        {
            // After the first call the box opens at once; this path is reached when GamePlayTime
            // sees the countdown expire in the lobby.
            chkSupplyAuto = true;
            CheckSupplyBoxDone(hours);
        }
    }

    public void CheckSupplyBoxDone(double values)
    {
        // The current second count becomes the reward manager's daily timer before the box is
        // built and shown.
        GameData.Instance.RewardMN._saveDailyTimer = values;
        GameData.Instance.RewardMN.InitSupplyBox();
        GameData.Instance.UIMN.OpenSupplyBox();

        GameData.Instance.GameMN._dailyCoinObj.PlayReverse();
        GameData.Instance.GameMN._dailyCoinObj.ResetToBeginning();
        GameData.Instance.GameMN._dailyCoinObj.enabled = true;

        if (GameData.Instance._playerData._notifiOnOff)
        {
            // Schedules a reminder _supplyBoxTime seconds ahead, truncated to whole seconds, only
            // while notifications are enabled.
            SetNotification(0, string.Empty, Localization.Get("UI352", true), Localization.Get("UI351", true), (int)_supplyBoxTime);
        }
    }

    public void CheckSupplyBoxStart(double values)
    {
        // Remaining time is the interval minus the seconds already elapsed.
        _saveSupplyBoxTime = _supplyBoxTime - values;

        GameData.Instance.GameMN._dailyCoinObj.PlayForward();
        GameData.Instance.GameMN._dailyCoinObj.ResetToBeginning();
        GameData.Instance.GameMN._dailyCoinObj.enabled = true;
    }

    //스페셜숍 체크
    public bool CheckSpEnable()
    {
        bool rtnbool = false;

        // The icon stays available only from stage 12 on while at least one of the first five
        // special products is still 0.
        if (GameData.Instance._playerData._nowStage >= 12)
        {
            for (int i = 0; i < 5; i++)
            {
                if (GameData.Instance._playerData._specialProduct[i] == 0)
                {
                    rtnbool = true;
                }
            }
        }

        // This method only hides the icon; showing it is left to ShowSpGift.
        if (!rtnbool)
        {
            _specialGift.gameObject.SetActive(false);
        }

        return rtnbool;
    }

    public void ShowSpGift()
    {
        _specialGift.gameObject.SetActive(true);

        // PlayForward then ResetToBeginning and enabling restarts the tween from its first frame
        // each time.
        _specialGift.PlayForward();
        _specialGift.ResetToBeginning();
        _specialGift.enabled = true;
    }

    public void CloseSpGift()
    {
        _specialGift.transform.localScale = Vector3.zero;
    }

    public void ShowCloudSaveTime()
    {
        GameData.Instance.UIMN._uiLabel[12].text = GameData.Instance._playerData.cloudSaveData;
    }


    public IEnumerator CheckConnect()
    {
        // This address is fetched only for the Date header of the response, which serves both as
        // the connection test and as the server time.
        string Url = "http://www.google.com";

        UnityEngine.Networking.UnityWebRequest webRequest = new UnityEngine.Networking.UnityWebRequest(Url);
        yield return webRequest.Send();


        // A missing header reads as null, and Convert.ToDateTime(null) gives DateTime.MinValue,
        // whose year 1 falls into the failure branch below.
        DateTime serverTime = Convert.ToDateTime(webRequest.GetResponseHeader("Date"));
        webRequest.Dispose();
        Debug.Log("TIME:" + serverTime);


        // Any parsed date from 2017 on counts as a successful connection and becomes the shared
        // server time.
        if (serverTime.Year >= 2017)
        {
            Debug.Log("인터넷 접속이 확인되었습니다.");
            GameData.Instance._serverTime = serverTime;
            yield return null;
        }
        else
        {
            Debug.Log("인터넷 접속이 불가능합니다.");
            string _tit = Localization.Get("UI11", true);
            string _msg = Localization.Get("UI41", true);

            // One-button notice whose button calls QuitGame on this object; the coroutine then
            // ends without storing a time.
            GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA2, _tit, _msg, this.gameObject, "QuitGame");
        }
    }


    public void SetDefaultData()
    {
        GameData.Instance._firstUser = true;
        GameData.Instance.AmmoMN.SetAmmoDefaultValue();
    }


    void Update()
    {
        //State Machine !!

        switch (_gameState)
        {
            case GameState.lodaing:
                break;

            case GameState.lobby:

                // Enables _uiObj[48] once the player's progress passes stage 15, checking every
                // lobby frame until it is active.
                if ((!GameData.Instance.UIMN._uiObj[48].activeInHierarchy) && (GameData.Instance._playerData._nowStage > 15))
                {
                    GameData.Instance.UIMN._uiObj[48].SetActive(true);
                }
                break;

            case GameState.play:
                break;

            case GameState.end:
                break;
        }

        if (gpChk)
        {
            GamePlayTime();
        }

        // 안드로이드 및 윈도우 뒤로가기 버튼 체크
        // 각 상황별 뒤로가기버튼 체크값 저장
        // 안드로이드(1) 윈도우(escape / 예비 46) 
        #region EscapeChk
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The Android back button arrives as KeyCode.Escape, so one path handles both it and
            // the desktop Escape key.
            EscapeProcess();
        }
        #endregion

    }

    public void EscapeProcess()
    {
        // -1 matches no case below, so the back key does nothing unless a later check picks a
        // state, for example in the loading and end states.
        GameData.Instance.escapeState = -1;

        // 최우선 : 광고팝업창 체크
        if (GameData.Instance.UIMN._tweenAlphaList[2].gameObject.activeInHierarchy)
        {
            // An open ad popup at _tweenAlphaList[2] takes priority over every game state.
            GameData.Instance.escapeState = 13;
        }
        else
        {
            // play state
            if (_gameState == GameState.play)
            {
                // In play the default is to pause; the checks below override it in the order
                // listed, so when several panels are open the first match wins.
                GameData.Instance.escapeState = 1;

                //쌓인순서대로 적용한다..

                if(GameData.Instance.UIMN._tweenAlphaList[11].gameObject.activeInHierarchy)
                {
                    GameData.Instance.escapeState = 4;
                }else if(GameData.Instance.UIMN._tweenAlphaList[27].gameObject.activeInHierarchy)
                {
                    GameData.Instance.escapeState = 18;
                }
                else if(GameData.Instance.UIMN._tweenAlphaList[4].gameObject.activeInHierarchy)
                {
                    GameData.Instance.escapeState = 12;
                }else if (GameData.Instance.UIMN._noticeType == 1)
                {
                    GameData.Instance.escapeState = 9;
                }
                else if (GameData.Instance.UIMN._noticeType == 2)
                {
                    // Notice types 2 and 3 both lead to the same lose handler.
                    GameData.Instance.escapeState = 10;
                }
                else if (GameData.Instance.UIMN._noticeType == 3)
                {
                    GameData.Instance.escapeState = 10;
                }
                else if (GameData.Instance.UIMN._noticeType == 4)
                {
                    GameData.Instance.escapeState = 11;
                }
            }

            // lobby state 
            if (_gameState == GameState.lobby)
            {
                // In the lobby the default asks whether to quit; the first open panel in this
                // order is closed instead.
                GameData.Instance.escapeState = 0;

                //쌓인순서대로 적용한다..
                if(GameData.Instance.UIMN._tweenAlphaList[24].gameObject.activeInHierarchy)
                {
                    GameData.Instance.escapeState = 15;
                }else if(GameData.Instance.UIMN._tweenAlphaList[19].gameObject.activeInHierarchy)
                {
                    GameData.Instance.escapeState = 15;
                }else if(GameData.Instance.UIMN._tweenAlphaList[9].gameObject.activeInHierarchy)
                {
                    GameData.Instance.escapeState = 16;
                }
                else if(GameData.Instance.UIMN._tweenAlphaList[18].gameObject.activeInHierarchy)
                {
                    GameData.Instance.escapeState = 5;
                }
                else if (GameData.Instance.UIMN._tweenAlphaList[14].gameObject.activeInHierarchy)
                {
                    GameData.Instance.escapeState = 14;
                }
                else if (GameData.Instance.UIMN._tweenAlphaList[17].gameObject.activeInHierarchy)
                {
                    GameData.Instance.escapeState = 7;
                }
                else if (GameData.Instance.UIMN._tweenAlphaList[12].gameObject.activeInHierarchy)
                {
                    GameData.Instance.escapeState = 8;
                }
                else if (GameData.Instance.UIMN._tweenAlphaList[11].gameObject.activeInHierarchy)
                {
                    GameData.Instance.escapeState = 4;
                }
                else if (GameData.Instance.UIMN._tweenAlphaList[7].gameObject.activeInHierarchy)
                {
                    GameData.Instance.escapeState = 6;
                }
                else if (GameData.Instance.UIMN._tweenAlphaList[5].gameObject.activeInHierarchy)
                {
                    GameData.Instance.escapeState = 3;
                }
                else if (GameData.Instance.UIMN._tweenAlphaList[1].gameObject.activeInHierarchy)
                {
                    GameData.Instance.escapeState = 2;
                }
            }
        }

        // 벨류값에 따른 반응 
        #region EscapeChkValue
        switch (GameData.Instance.escapeState)
        {
            //종료하겠습니까
            case 0:
                QuitTheGame();
                break;
            //전투시 일시정지
            case 1:
                GameData.Instance.StageMN.StagePaus();
                break;
            //게임 정보 창
            case 2:
                GameData.Instance.UIMN.CloseStagePop();
                break;
            //스킬 창
            case 3:
                GameData.Instance.UIMN.CloseSkillPop();
                break;
            //무기 창
            case 4:
                GameData.Instance.UIMN.CloseAmmoPop();
                break;
            //상점 창
            case 5:
                GameData.Instance.UIMN.CloseStorePop();
                break;
            //슬롯 창
            case 6:
                GameData.Instance.UIMN.CloseSlotPop();
                break;
            //옵션 창
            case 7:
                GameData.Instance.UIMN.CloseOptionPop();
                break;
            //블록량 초과
            case 8:
                GameData.Instance.UIMN.CloseMsgPop();
                break;
            case 9:
                //전투포기하시겠습니까
                GameData.Instance.StageMN.StagePauseYes();
                break;
            case 10:
                //전투종료(패배)
                GameData.Instance.StageMN.StageEndLoseDone();
                break;
            case 11:
                //블럭회복 광고 
                GameData.Instance.StageMN.SetAdsHealCancle();
                break;
            case 12:
                //정산창 닫기
                GameData.Instance.UIMN.CloseResultPop();
                break;
            case 13:
                //광고팝업창
                if(GameData.Instance.UIMN._uiObj[0].activeInHierarchy)
                {
                    // The ad popup is dismissed by invoking the stored handler of button 0 when
                    // _uiObj[0] is active, otherwise of button 2, through SendMessage with the
                    // button's function name.
                    GameObject _getObj = GameData.Instance.UIMN._buttonList[0].target;
                    string _getStr = GameData.Instance.UIMN._buttonList[0].functionName;
                    _getObj.SendMessage(_getStr);
                }
                else
                {
                    GameObject _getObj = GameData.Instance.UIMN._buttonList[2].target;
                    string _getStr = GameData.Instance.UIMN._buttonList[2].functionName;
                    _getObj.SendMessage(_getStr);
                }
                break;
            case 14:
                //언어선택창 닫기
                GameData.Instance.UIMN.CloseLanguagePop();
                break;
            case 15:
                //스페셜숍 닫기
                GameData.Instance.UIMN.CloseSpStorePop();
                break;
            case 16:
                //쿠폰 닫기
                GameData.Instance.UIMN.CloseCouponPop();
                break;
            case 17:
                // 리뷰 닫기
                GameData.Instance.UIMN.CloseReviewPop();
                break;
            case 18:
                // 보급상자 팝업 닫기
                GameData.Instance.RewardMN.PlaySupplyEnd();
                break;
        }
#endregion
    }

    public void QuitTheGame()
    {
        string _tit = Localization.Get("UI11", true);
        string _msg = Localization.Get("UI42", true);

        // Two-button confirm; only the confirm action calls QuitAdsGame.
        GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.TWOBUTTON, (int)DIALOGTYPE.DIA1, _tit, _msg, gameObject, "QuitAdsGame");
    }

    //게임 플레이 시간
    void GamePlayTime()
    {
        // Total play time grows every frame by SoonData.Instance.dT(), while the work below runs
        // about once per second.
        GameData.Instance._playerData._totalPlayTime += SoonData.Instance.dT();
        ddt += SoonData.Instance.dT();

        if(ddt > 1.0f)
        {
            // The accumulator is zeroed, not reduced by one, so any overshoot past one second is
            // dropped.
            ddt = 0f;
            DrawGameTime();

            // The supply countdown runs only from stage 6 on.
            if(GameData.Instance._playerData._nowStage >= 6)
            {
                if (_saveSupplyBoxTime > 0)
                {
                    float _getTime = 0f;
                    // Real time since startup is used because the lobby runs with timeScale 0;
                    // ticks at 100.0 and 101.2 take 1.2 seconds off the countdown.
                    float _temptime = Time.realtimeSinceStartup;
                    if (_realTimeSave != 0.0f)
                    {
                        _getTime = _temptime - _realTimeSave;
                    }
                    _realTimeSave = _temptime;

                    _saveSupplyBoxTime -= _getTime;

                    DrawSupplyTime();
                }
                else
                {
                    if (chkSupplyStart)
                    {
                        if(!chkSupplyAuto)
                        StartCoroutine(CheckSupplyBox());
                    }
                }
            }

            // The currency check runs once per tick; when it trips, the data is flagged remotely,
            // the warning is shown, and disabling this component stops Update, so no more ticks or
            // back-key handling happen.
            if(CheckCrackUser())
            {
                UpdateCrackUser();
                ShowCrackUser();
                Debug.Log("크랙 유저로 확인됩니다.");
                enabled = false;
            }
        }
    }

    void DrawGameTime()
    {
        // Splits total seconds into hours, minutes and seconds; 3725 seconds gives 1, 2 and 5,
        // drawn as "01 : 02 : 05".
        int hour = (int)(GameData.Instance._playerData._totalPlayTime / 3600f);
        int min = (int)((GameData.Instance._playerData._totalPlayTime - (hour * 3600)) / 60f);
        int sec = (int)(GameData.Instance._playerData._totalPlayTime - (hour * 3600) - (min * 60));

        GameData.Instance.UIMN._uiLabel[26].text = string.Format("{0:00} : {1:00} : {2:00}", hour, min, sec);
    }

    void DrawSupplyTime()
    {
        int hour = 0;
        int min = 0;
        int sec = 0;

        // A countdown at or below zero is drawn as all zeros instead of negative values.
        if(_saveSupplyBoxTime > 0)
        {
            hour = (int)(_saveSupplyBoxTime / 3600f);
            min = (int)((_saveSupplyBoxTime - (hour * 3600)) / 60f);
            sec = (int)(_saveSupplyBoxTime - (hour * 3600) - (min * 60));
        }

        // The clock text is inserted into the localized UI328 template.
        GameData.Instance.UIMN._uiLabel[39].text = string.Format(Localization.Get("UI328", true), string.Format("{0:00} : {1:00} : {2:00}", hour, min, sec));
    }


    //실행 상태
    public void StateLoading()
    {
        _gameState = GameState.lodaing;
    }

    public void StateLobby()
    {
        _gameState = GameState.lobby;
        StartCoroutine(SetSupplyStart());
    }

    public IEnumerator SetSupplyStart()
    {
        // Real-time wait, since the lobby sets timeScale to 0.
        yield return new WaitForSecondsRealtime(1.0f);
        chkSupplyStart = true;
    }

    public void StatePlay()
    {
        // Cleared first so an expiring countdown cannot reopen the box during battle.
        chkSupplyStart = false;
        _gameState = GameState.play;
    }

    public void StateEnd()
    {
        _gameState = GameState.end;
    }


    //로비 관련
    public void SetStateLobby()
    {
        // Freezes scaled time and touch input while the lobby is shown.
        Time.timeScale = 0f;
        GameData.Instance.UIMN.SetUIForLobby();
        GameData.Instance.TouchMN.TouchOff();
        StateLobby();
    }

    public void SetStateLobbyFromBattle()
    {
        Time.timeScale = 0f;
        GameData.Instance.UIMN.SetUIForLobbyFromCombat();
        GameData.Instance.TouchMN.TouchOff();
        StateLobby();

        Debug.Log("Chk");
        Debug.Log(reviewNum);

        // The review counter only advances from stage 17 on; see reviewNum for the cycle.
        if (GameData.Instance._playerData._nowStage >= 17)
        {
            reviewNum++;
            if (reviewNum > 5)
            {
                reviewNum = 0;
            }

            if (reviewNum == 0)
            {
                StartCoroutine(OpenReviewPop());
            }
        }
    }

    public void SetStartLoadingDone()
    {
        // From here on Update runs GamePlayTime.
        gpChk = true;
        // Login type 0 leads to the screen shown by SetStartSocialNot; any other value checks the
        // stored user data first.
        if (GameData.Instance._playerData._sociakLoginType == 0)
        {
            SetStartSocialNot();
        }
        else
        {
            SetStartSocialDone();
        }
    }



    public void SetStartSocialDone()
    {
        GameData.Instance.UIMN._tweenScaleList[12].transform.localScale = Vector3.zero;
        // CheckUserData runs as a coroutine; SetStartSocialDoneDone is the step that finally
        // enables starting.
        StartCoroutine(GameData.Instance._firebaseMN.CheckUserData());
    }

    public void SetStartSocialDoneDone()
    {
        GameData.Instance.UIMN._uiLabel[4].text = Localization.Get("UI43", true);
        _startLoading = true;
        GameData.Instance.UIMN.SetTweenScale(11, true);
    }


    public void SetStartSocialNot()
    {
        _startLoading = false;
        GameData.Instance.UIMN._uiLabel[4].text = Localization.Get("UI44", true);
        // Hides tween 11 and shows tween 12, the reverse of what SetStartSocialDone and
        // SetStartSocialDoneDone do.
        GameData.Instance.UIMN._tweenScaleList[11].transform.localScale = Vector3.zero;
        GameData.Instance.UIMN.SetTweenScale(12, true);
    }

    public void SetStartPlayLobby()
    {
        // Does nothing until loading has enabled starting; see _startLoading.
        if (_startLoading)
        {
            GameData.Instance.SaveData();
            SetStateLobby();
            GameData.Instance.UIMN.CloseStartLoading();
            GameData.Instance.SoundMN.PlayEffectSound(0);
            GameData.Instance._adsManager._admobMN.SetBannerState();
            GameData.Instance._firebaseMN.UpdateUserData();
            if (GameData.Instance._playerData._notifiOnOff)
            {
                // Remote notice data is fetched only while notifications are enabled.
                GameData.Instance._firebaseMN.GetNoticeData();
            }
        }
    }

    //전투 준비하기
    public void OpenStageSelect(int num)
    {
        // Stores the chosen stage in GameData.Instance._nowStage, separate from the progress value
        // _playerData._nowStage; battle start and end read this chosen value.
        GameData.Instance._nowStage = num;
        string _tit = string.Format(Localization.Get("UI55", true), num);
        string _msg = string.Format(Localization.Get("UI45", true));

        // The popup's confirm action calls SetUIForCombat on the UI manager's object.
        GameData.Instance.UIMN.OpenStagePop(1,0, _tit, _msg, GameData.Instance.UIMN.gameObject,"SetUIForCombat");
        _stagePopSt.SetStageContent(num);
    }

    public void BattleStart()
    {
        // Scaled time resumes before the play state is set, so the battle runs at normal speed.
        Time.timeScale = 1f; 
        StatePlay();
        StartCoroutine(BattleStartDone());
    }

    public  IEnumerator BattleStartDone()
    {
        // Waits half a real second before enabling touch and starting the stage's waves for the
        // stored stage number.
        yield return new WaitForSecondsRealtime(0.5f);
        GameData.Instance.TouchMN.TouchOn();
        //전투 시작(웨이브 시작)
        StartCoroutine(GameData.Instance.StageMN.StageStart(GameData.Instance._nowStage));
        GameData.Instance.FireMN.InitFireMode();
    }

    public void Restart()
    {
        Application.LoadLevel(0);
    }

    //게임을 진행하면서 코인을 획득하면..
    public void GetCoin(int num)
    {
        GameData.Instance._playerData._totCoin += num;
        GameData.Instance.UIMN.DrawCoinInfo();
        // Every coin pickup saves the game immediately.
        GameData.Instance.SaveData();
    }

    public void SetNowScore(int num)
    {
        GameData.Instance._playerData._totScore += num;
    }

    //LvUp
    public void LvUpAT()
    {
        // The cost uses the level before the upgrade; a level of 0 with a positive step gives a
        // cost of 0.
        int nowAtLv = nowAtCoin();
        if (GameData.Instance._playerData._totCoin >= nowAtLv)
        {
            // On success: deduct, raise the level, redraw, toast, save, rebuild skill data, close
            // the notice and play sound 9; the other upgrade methods follow the same sequence.
            GameData.Instance._playerData._totCoin -= nowAtLv;
            GameData.Instance._playerData._charAtLV += 1;
            GameData.Instance.UIMN.DrawUserInfo();
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI46", true));
            GameData.Instance.SaveData();
            GameData.Instance.SkillMN.InitData();
            GameData.Instance.UIMN.CloseNotice();
            GameData.Instance.SoundMN.PlayEffectSound(9);
        }
        else
        {
            // Not enough coins: only a toast is shown and nothing changes.
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI36", true));
        }
    }

    public void LvUpAN()
    {
        int nowAnLv = nowANCoin();
        if (GameData.Instance._playerData._totCoin >= nowAnLv)
        {
            GameData.Instance._playerData._totCoin -= nowAnLv;
            GameData.Instance._playerData._charAnLV += 1;
            GameData.Instance.UIMN.DrawUserInfo();
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI47", true));
            GameData.Instance.SaveData();
            GameData.Instance.SkillMN.InitData();
            GameData.Instance.UIMN.CloseNotice();
            GameData.Instance.SoundMN.PlayEffectSound(9);
        }
        else
        {
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI36", true));
        }
    }

    public void LvUpHP()
    {
        int nowHpLv = nowHPCoin();
        if (GameData.Instance._playerData._totCoin >= nowHpLv)
        {
            GameData.Instance._playerData._totCoin -= nowHpLv;
            GameData.Instance._playerData._charHpLV += 1;
            GameData.Instance.UIMN.DrawUserInfo();
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI48", true));
            GameData.Instance.SaveData();
            GameData.Instance.SkillMN.InitData();
            GameData.Instance.UIMN.CloseNotice();
            GameData.Instance.SoundMN.PlayEffectSound(9);
        }
        else
        {
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI36", true));
        }
    }

    public void LvUpAS()
    {
        int nowAsLv = nowASCoin();
        if (GameData.Instance._playerData._totCoin >= nowAsLv)
        {
            GameData.Instance._playerData._totCoin -= nowAsLv;
            GameData.Instance._playerData._charAsLV += 1;
            GameData.Instance.UIMN.DrawUserInfo();
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI49", true));
            GameData.Instance.SaveData();
            GameData.Instance.SkillMN.InitData();
            GameData.Instance.UIMN.CloseNotice();
            GameData.Instance.SoundMN.PlayEffectSound(9);
        }
        else
        {
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI36", true));
        }
    }

    public void LvUpRS()
    {
        int nowRsLv = nowRSCoin();
        if (GameData.Instance._playerData._totCoin >= nowRsLv)
        {
            GameData.Instance._playerData._totCoin -= nowRsLv;
            GameData.Instance._playerData._charRsLV += 1;
            GameData.Instance.UIMN.DrawUserInfo();
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI50", true));
            GameData.Instance.SaveData();
            GameData.Instance.SkillMN.InitData();
            GameData.Instance.UIMN.CloseNotice();
            GameData.Instance.SoundMN.PlayEffectSound(9);
        }
        else
        {
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI36", true));
        }
    }

    public void LvUpMisile1()
    {
        int _getDia = nowMisile1Dia();
        if(GameData.Instance._playerData._totDia >= _getDia)
        {
            GameData.Instance._playerData._totDia -= _getDia;
            GameData.AmmoType tmpAmmoValue;
            // The ammo entry is read into a local, its level raised, and the local stored back
            // into the list so the change lands in the player data.
            tmpAmmoValue = GameData.Instance._playerData._ammoData[(int)AMMOTYPE.TC];
            tmpAmmoValue.lv++;
            GameData.Instance._playerData._ammoData[(int)AMMOTYPE.TC] = tmpAmmoValue;
            GameData.Instance.UIMN.DrawUserInfo();
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI264", true));
            GameData.Instance.SaveData();
            GameData.Instance.SkillMN.InitData();
            GameData.Instance.UIMN.CloseNotice();
            GameData.Instance.SoundMN.PlayEffectSound(9);
        }
        else
        {
            // Not enough diamonds: only a toast is shown.
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI173", true));
        }
    }

    public void LvUpMisile2()
    {
        int _getDia = nowMisile2Dia();
        if (GameData.Instance._playerData._totDia >= _getDia)
        {
            GameData.Instance._playerData._totDia -= _getDia;
            GameData.AmmoType tmpAmmoValue;
            tmpAmmoValue = GameData.Instance._playerData._ammoData[(int)AMMOTYPE.BC];
            tmpAmmoValue.lv++;
            GameData.Instance._playerData._ammoData[(int)AMMOTYPE.BC] = tmpAmmoValue;
            GameData.Instance.UIMN.DrawUserInfo();
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI264", true));
            GameData.Instance.SaveData();
            GameData.Instance.SkillMN.InitData();
            GameData.Instance.UIMN.CloseNotice();
            GameData.Instance.SoundMN.PlayEffectSound(9);
        }
        else
        {
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI173", true));
        }
    }

    public void LvUpMisile3()
    {
        int _getDia = nowMisile3Dia();
        if (GameData.Instance._playerData._totDia >= _getDia)
        {
            GameData.Instance._playerData._totDia -= _getDia;
            GameData.AmmoType tmpAmmoValue;
            tmpAmmoValue = GameData.Instance._playerData._ammoData[(int)AMMOTYPE.EP];
            tmpAmmoValue.lv++;
            GameData.Instance._playerData._ammoData[(int)AMMOTYPE.EP] = tmpAmmoValue;
            GameData.Instance.UIMN.DrawUserInfo();
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI264", true));
            GameData.Instance.SaveData();
            GameData.Instance.SkillMN.InitData();
            GameData.Instance.UIMN.CloseNotice();
            GameData.Instance.SoundMN.PlayEffectSound(9);
        }
        else
        {
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI173", true));
        }
    }

    public void LvUpMisile4()
    {
        int _getDia = nowMisile4Dia();
        if (GameData.Instance._playerData._totDia >= _getDia)
        {
            GameData.Instance._playerData._totDia -= _getDia;
            GameData.AmmoType tmpAmmoValue;
            tmpAmmoValue = GameData.Instance._playerData._ammoData[(int)AMMOTYPE.PM];
            tmpAmmoValue.lv++;
            GameData.Instance._playerData._ammoData[(int)AMMOTYPE.PM] = tmpAmmoValue;
            GameData.Instance.UIMN.DrawUserInfo();
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI264", true));
            GameData.Instance.SaveData();
            GameData.Instance.SkillMN.InitData();
            GameData.Instance.UIMN.CloseNotice();
            GameData.Instance.SoundMN.PlayEffectSound(9);
        }
        else
        {
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI173", true));
        }
    }

    public void LvUpArmor()
    {
        // nowArmorDia can raise a stored level below 1 to 1 before pricing it.
        int _getDia = nowArmorDia();

        if (GameData.Instance._playerData._totDia >= _getDia)
        {
            Debug.Log("방패 레벨업");
            GameData.Instance._playerData._totDia -= _getDia;
            GameData.Instance._playerData._charDfLV += 1;
            GameData.Instance.UIMN.DrawUserInfo();
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI264", true));
            GameData.Instance.SaveData();
            GameData.Instance.SkillMN.InitData();
            GameData.Instance.UIMN.CloseNotice();
            GameData.Instance.SoundMN.PlayEffectSound(9);
        }
        else
        {
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI173", true));
        }
    }

    public void LvUpSkill()
    {
        // An index that matches no case below costs 0 and raises no level, though the save and UI
        // steps still run.
        int _getDia = nowSkillDia(LvUpSkillNum);

        if (GameData.Instance._playerData._totDia >= _getDia)
        {
            GameData.Instance._playerData._totDia -= _getDia;
            GameData.Instance.UIMN.DrawUserInfo();
            switch (LvUpSkillNum)
            {
                case (int)CHARSKILL.CR:
                    GameData.Instance._playerData._charCrLV++;
                    break;
                case (int)CHARSKILL.CV:
                    GameData.Instance._playerData._charCvLV++;
                    break;
                case (int)CHARSKILL.DA:
                    GameData.Instance._playerData._charDaLV++;
                    break;
                case (int)CHARSKILL.DL:
                    GameData.Instance._playerData._charDlLV++;
                    break;
                case (int)CHARSKILL.CZ:
                    GameData.Instance._playerData._charCzLV++;
                    break;
                case (int)CHARSKILL.HO:
                    GameData.Instance._playerData._charHoLV++;
                    break;
                case (int)CHARSKILL.LU:
                    GameData.Instance._playerData._charLuLV++;
                    break;
                case (int)CHARSKILL.BO1:
                    GameData.Instance._playerData._charBo1LV++;
                    break;
                case (int)CHARSKILL.BO2:
                    GameData.Instance._playerData._charBo2LV++;
                    break;
            }
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI264", true));
            GameData.Instance.SaveData();
            GameData.Instance.SkillMN.InitData();
            GameData.Instance.UIMN.CloseNotice();
            GameData.Instance.SoundMN.PlayEffectSound(9);
        }
        else
        {
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI173", true));
        }
    }

    //Cost계산
    public int nowAtCoin()
    {
        // (int) truncates the result; with step 1.5 and level 4, 10 * 8 = 80 coins.
        return (int)(10f * Mathf.Pow(1f * GameData.Instance._playerData._charAtLV, _atLvUpStep));
    }

    public int nowANCoin()
    {
        return (int)(10f * Mathf.Pow(1f * GameData.Instance._playerData._charAnLV, _anLvUpStep));
    }

    public int nowHPCoin()
    {
        return (int)(10f * Mathf.Pow(1f * GameData.Instance._playerData._charHpLV, _hpLvUpStep));
    }

    public int nowASCoin()
    {
        return (int)(10f * Mathf.Pow(1f * GameData.Instance._playerData._charAsLV, _asLvUpStep));
    }

    public int nowRSCoin()
    {
        return (int)(10f * Mathf.Pow(1f * GameData.Instance._playerData._charRsLV, _rsLvUpStep));
    }

    public int nowMisile1Dia()
    {
        // Diamond cost grows linearly: level 4 costs 20.
        return GameData.Instance._playerData._ammoData[(int)AMMOTYPE.TC].lv * 5;
    }

    public int nowMisile2Dia()
    {
        return GameData.Instance._playerData._ammoData[(int)AMMOTYPE.BC].lv * 5;
    }

    public int nowMisile3Dia()
    {
        return GameData.Instance._playerData._ammoData[(int)AMMOTYPE.EP].lv * 5;
    }

    public int nowMisile4Dia()
    {
        return GameData.Instance._playerData._ammoData[(int)AMMOTYPE.PM].lv * 5;
    }

    public int nowArmorDia()
    {
        // Levels below 1 are raised to 1 in the player data before pricing, so the cheapest armor
        // upgrade costs 2 diamonds.
        if(GameData.Instance._playerData._charDfLV >= 1)
        {
                
        }
        else
        {
            GameData.Instance._playerData._charDfLV = 1;
        }
        return GameData.Instance._playerData._charDfLV * 2;
    }

    public int nowSkillDia(int num)
    {
        // Each skill's price is its level times a fixed multiplier, for example HO at level 3
        // costs 30; an unknown index returns 0.
        int rn = 0;

        switch(num)
        {
            //치명타 확률
            case (int)CHARSKILL.CR:
                rn = GameData.Instance._playerData._charCrLV * 1;
                break;
            //치명타 데미지
            case (int)CHARSKILL.CV:
                rn = GameData.Instance._playerData._charCvLV * 1;
                break;
            //방패 힐량
            case (int)CHARSKILL.DA:
                rn = GameData.Instance._playerData._charDaLV * 1;
                break;
            //방패 힐타입
            case (int)CHARSKILL.DL:
                rn = GameData.Instance._playerData._charDlLV * 1;
                break;
            //힐 쿨타임
            case (int)CHARSKILL.CZ:
                rn = GameData.Instance._playerData._charCzLV * 2;
                break;
            //즉발 힐후
            case (int)CHARSKILL.HO:
                rn = GameData.Instance._playerData._charHoLV * 10;
                break;
            //체인 사정거리
            case (int)CHARSKILL.LU:
                rn = GameData.Instance._playerData._charLuLV * 20;
                break;
            //drone
            case (int)CHARSKILL.BO1:
                rn = GameData.Instance._playerData._charBo1LV * 1;
                break;
            //strike
            case (int)CHARSKILL.BO2:
                rn = GameData.Instance._playerData._charBo2LV * 100;
                break;
        }

        return rn;
    }

    public float skillNowValue(int num)
    {
        float rn = 0f;

        switch (num)
        {
            //치명타 확률
            case (int)CHARSKILL.CR:
                // For the first five skills level 1 is special-cased; CR gives 0 at level 1 and
                // 0.03 + level * 0.01 above it, so level 2 gives 0.05.
                if(GameData.Instance._playerData._charCrLV == 1)
                {
                    rn = 0f;
                }
                else
                {
                    rn = 0.03f + GameData.Instance._playerData._charCrLV * 0.01f;
                }
                break;
            //치명타 데미지
            case (int)CHARSKILL.CV:
                if (GameData.Instance._playerData._charCvLV == 1)
                {
                    // CV at level 1 gives 1.5, the same value the formula gives, so it starts at
                    // 1.5 and rises by 0.1 per level.
                    rn = 1.5f;
                }
                else
                {
                    rn = 1.4f + GameData.Instance._playerData._charCvLV * 0.1f;
                }
                break;
            //방패 힐량
            case (int)CHARSKILL.DA:
                if (GameData.Instance._playerData._charDaLV == 1)
                {
                    rn = 0f;
                }
                else
                {
                    rn = 0.08f + GameData.Instance._playerData._charDaLV * 0.02f;
                }
                break;
            //방패 힐타입
            case (int)CHARSKILL.DL:
                if (GameData.Instance._playerData._charDlLV == 1)
                {
                    rn = 0f;
                }
                else
                {
                    rn = 0.08f + GameData.Instance._playerData._charDlLV * 0.01f;
                }
                break;
            //힐 쿨타임
            case (int)CHARSKILL.CZ:
                if (GameData.Instance._playerData._charCzLV == 1)
                {
                    rn = 0f;
                }
                else
                {
                    rn = 0.08f + GameData.Instance._playerData._charCzLV * 0.01f;
                }
                break;
            //즉발 힐후
            case (int)CHARSKILL.HO:
                // HO, LU, BO1 and BO2 have no level-1 case; HO at level 2 gives 1.5 + 1.0 = 2.5.
                rn = 1.5f + GameData.Instance._playerData._charHoLV * 0.5f;
                break;
            //체인 사정거리
            case (int)CHARSKILL.LU:
                rn = GameData.Instance._playerData._charLuLV;
                break;
            //drone
            case (int)CHARSKILL.BO1:
                rn = GameData.Instance._playerData._charBo1LV;
                break;
            //strike
            case (int)CHARSKILL.BO2:
                rn = GameData.Instance._playerData._charBo2LV;
                break;
        }

        // An unknown index returns 0.
        return rn;
    }

    public float skillNowValueNext(int num)
    {
        float rn = 0f;

        switch (num)
        {
            //치명타 확률
            case (int)CHARSKILL.CR:
                // Gives the formula value at the next level with no level-1 special case, so CR at
                // level 1 shows 0.05, the same as skillNowValue at level 2.
                rn = 0.03f + (GameData.Instance._playerData._charCrLV + 1) * 0.01f;
                break;
            //치명타 데미지
            case (int)CHARSKILL.CV:
                rn = 1.4f + (GameData.Instance._playerData._charCvLV + 1) * 0.1f;
                break;
            //방패 힐량
            case (int)CHARSKILL.DA:
                rn = 0.08f + (GameData.Instance._playerData._charDaLV + 1) * 0.02f;
                break;
            //방패 힐타입
            case (int)CHARSKILL.DL:
                rn = 0.08f + (GameData.Instance._playerData._charDlLV + 1) * 0.01f;
                break;
            //힐 쿨타임
            case (int)CHARSKILL.CZ:
                rn = 0.08f + (GameData.Instance._playerData._charCzLV + 1) * 0.01f;
                break;
            //즉발 힐후
            case (int)CHARSKILL.HO:
                rn = 1.5f + (GameData.Instance._playerData._charHoLV + 1) * 0.5f;
                break;
            //체인 사정거리
            case (int)CHARSKILL.LU:
                rn = GameData.Instance._playerData._charLuLV + 1;
                break;
            //drone
            case (int)CHARSKILL.BO1:
                rn = GameData.Instance._playerData._charBo1LV + 1;
                break;
            //strike
            case (int)CHARSKILL.BO2:
                rn = GameData.Instance._playerData._charBo2LV + 1;
                break;
        }

        return rn;
    }


    public IEnumerator GameEndWin()
    {

        // 승리시 배틀타임 정지한다
        Time.timeScale = 0f;

        // Ammo on both sides is returned before the result is shown; the real-time wait that
        // follows still works with timeScale at 0.
        GameData.Instance.AmmoMN.ReturnAllAmmoRight();
        GameData.Instance.AmmoMN.ReturnAllAmmoenemyRight();

        yield return new WaitForSecondsRealtime(0.1f);

        string _tit = string.Format(Localization.Get("UI52", true), GameData.Instance._nowStage);
        string _msg = Localization.Get("UI51", true);
        int normalReward = 0;
        int clearReward = 0;

        //스테이지 클리어 데이터를 저장하도록 한다..
        yield return StartCoroutine(GameData.Instance.StageMN.StageClearDataSave());


        // Coin reward for the stage just played, read from the shared stage table.
        normalReward = GameData.Instance._stageList[GameData.Instance._nowStage].NomalClearReward;


        // The stage record is read into a local, changed, and written back; a Clear value of 2
        // becomes 3 and adds the perfect-clear reward.
        GameData.StageMyList tS = GameData.Instance._playerData._stageMyList[GameData.Instance._nowStage];

        if (tS.Clear == 2)
        {
            tS.Clear = 3;
            clearReward = GameData.Instance._stageList[GameData.Instance._nowStage].PerfectClearReward;
            GameData.Instance._playerData._stageMyList[GameData.Instance._nowStage] = tS;
        }
        
        // Progress advances only when the played stage is the player's current frontier, and the
        // leaderboard receives the played stage number, not the increased progress.
        if(GameData.Instance._nowStage == GameData.Instance._playerData._nowStage)
        {
            GameData.Instance._playerData._nowStage++;
            Debug.Log("리더보드 업데이트!! " + GameData.Instance._nowStage);
            GameData.Instance.SocialMN.UpdateLeaderBoard(GameData.Instance._nowStage);
        }
        //playerdata의 nowstage값 1증가
        //저장된 값이랑 비교해서  증가하도록

        StartCoroutine(GameData.Instance.UIMN.OpenResultPop(true, _tit, _msg, normalReward, clearReward));

        // The normal reward goes to coins and the perfect reward to soul; both amounts were
        // already passed to the result popup.
        GameData.Instance._playerData._totCoin += normalReward;
        GameData.Instance._playerData._totSoul += clearReward;

        GameData.Instance.UIMN.DrawUserInfo();

        // Saved after the rewards and progress changes so they persist.
        GameData.Instance.SaveData();

        endType = 1;
    }

    public void GameEndWinDone()
    {
        // Shared by the win result and by the draw notice's button; it returns to the lobby and
        // requests an interstitial ad.
        GameData.Instance.UIMN.CloseNotice();
        SetStateLobbyFromBattle();
        GameData.Instance._adsManager.CallInterAdsForGame();
    }


    public IEnumerator GameEndLose()
    {
        GameData.Instance.UIMN.CloseNotice();
        Debug.Log("게임 패배.");
        Time.timeScale = 0f;
        GameData.Instance.AmmoMN.ReturnAllAmmoRight();
        GameData.Instance.AmmoMN.ReturnAllAmmoenemyRight();


        yield return new WaitForSecondsRealtime(0.1f);

        string _tit = string.Format(Localization.Get("UI53", true), GameData.Instance._nowStage);
        string _msg = Localization.Get("UI54", true);

        // A loss zeroes the stage's enemy score and shows the result with no rewards.
        GameData.Instance.StageMN._stageEnemyScore = 0;
        StartCoroutine(GameData.Instance.UIMN.OpenResultPop(false, _tit, _msg,0,0));

        GameData.Instance.UIMN.DrawUserInfo();
        GameData.Instance.SaveData();

        endType = 0;
    }

    public IEnumerator GameEndDraw()
    {
        Time.timeScale = 0f;
        GameData.Instance.AmmoMN.ReturnAllAmmoRight();
        GameData.Instance.AmmoMN.ReturnAllAmmoenemyRight();


        yield return new WaitForSecondsRealtime(0.1f);

        string _tit = string.Format(Localization.Get("UI55", true), GameData.Instance._nowStage);

        GameData.Instance.UIMN.DrawUserInfo();
        string _msg = Localization.Get("UI56", true);

        // A draw gives no rewards and shows a one-button notice whose button runs GameEndWinDone.
        GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA1, _tit, _msg, this.gameObject, "GameEndWinDone");

        endType = 0;
    }

    //옵션 변경
    public void CheckOptionProperties()
    {
        // Both read flags from _playerData, so this runs after the save is loaded.
        CheckBatteryOnOff();
        CheckNotifiOnOff();
    }

    //사운드 On/Off
    public void CheckSoundOnOff()
    {
        GameData.Instance.SoundMN.SetSoundMute();
    }

    public void SetSoundOnOff()
    {
        string _msg = string.Empty;

        // A missing key reads as 0, so the first toggle mutes; this setting lives in PlayerPrefs,
        // not in the player save.
        if(PlayerPrefs.GetInt("SoundMute") != 1)
        {
            PlayerPrefs.SetInt("SoundMute", 1);
            _msg = Localization.Get("UI57", true);
        }else
        {
            PlayerPrefs.SetInt("SoundMute", 0);
            _msg = Localization.Get("UI58", true);
        }

        CheckSoundOnOff();
        GameData.Instance.UIMN.OpenToast(_msg);
    }

    public void CheckBatteryOnOff()
    {
        // Battery saving caps the frame rate at 20; with it off, -1 restores the platform's
        // default rate, and the sprite is dimmed to 0.5 alpha.
        if (!GameData.Instance._playerData._batteryOnOff)
        {
            Application.targetFrameRate = -1;
            GameData.Instance.UIMN._uiLabel[24].text = "BATTERY\nOFF";
            GameData.Instance.UIMN._uiSprite[4].alpha = 0.5f;
        }
        else
        {
            Application.targetFrameRate = 20;
            GameData.Instance.UIMN._uiLabel[24].text = "BATTERY\nON";
            GameData.Instance.UIMN._uiSprite[4].alpha = 1f;
        }
    }

    public void SetBatteryOnOff()
    {
        string _msg = string.Empty;

        // Flips the flag, saves, then reapplies it through CheckBatteryOnOff.
        GameData.Instance._playerData._batteryOnOff = !GameData.Instance._playerData._batteryOnOff;
        if (GameData.Instance._playerData._batteryOnOff)
        {
            _msg = Localization.Get("UI59", true);
        }
        else
        {
            _msg = Localization.Get("UI60", true);
        }

        GameData.Instance.SaveData();

        CheckBatteryOnOff();
        GameData.Instance.UIMN.OpenToast(_msg);
    }

    public void CheckNotifiOnOff()
    {
        if (!GameData.Instance._playerData._notifiOnOff)
        {
            GameData.Instance.UIMN._uiLabel[23].text = "PUSH\nOFF";
            GameData.Instance.UIMN._uiSprite[5].alpha = 0.5f;
            // Turning notifications off also cancels every scheduled notification.
            CancelAllNotification();
        }
        else
        {
            GameData.Instance.UIMN._uiLabel[23].text = "PUSH\nON";
            GameData.Instance.UIMN._uiSprite[5].alpha = 1f;
        }
    }

    public void SetNotifiOnOff()
    {
        string _msg = string.Empty;

        // Flips the flag, saves, then reapplies it through CheckNotifiOnOff.
        GameData.Instance._playerData._notifiOnOff = !GameData.Instance._playerData._notifiOnOff;
        if (GameData.Instance._playerData._notifiOnOff)
        {
            _msg = Localization.Get("UI61", true);
        }
        else
        {
            _msg = Localization.Get("UI62", true);
        }

        GameData.Instance.SaveData();

        CheckNotifiOnOff();
        GameData.Instance.UIMN.OpenToast(_msg);
    }

    // 유저 코드 함수 영역
    public void SetUserCode()
    {
        GameData.Instance.UIMN._uiLabel[25].text = GameData.Instance._userCode;
    }

    public void CopyUserCode()
    {
        string _msg = Localization.Get("UI63", true);

        // The toast appears before the clipboard is written.
        GameData.Instance.UIMN.OpenToast(_msg);
        UniClipboard.SetText(GameData.Instance._userCode);
    }


    //컨텍 메일 함수 영역
    public void PostEmail()
    {
        string version = _gameVersion;

        //이메일
        string mail = "contact@studio.example";
        //제목
        string subject = EscapeURL("Bazuka / Contact");
        //내용
        string body = EscapeURL( Localization.Get("UI64", true) + "________\n" +
            "Game Name : Bazuka\n" +
            "User Name : " + GameData.Instance._userCode + "\n" +
            "Game Version : " + version + "\n" +
            "Device Model : " + SystemInfo.deviceModel + "\n" +
            "Device OS : " + SystemInfo.operatingSystem + "\n" +
            "________");
        //메일작성 화면 열기
        Application.OpenURL("mailto:" + mail + "?subject=" + subject + "&body=" + body);
    }

    // 키보드 입력을 위한 URL 이스케이핑
    private string EscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }


    public void ShareStart()
    {
        Debug.Log("공유하기를 시작합니다..");
        // Scaled time is frozen during capture; SharingButton sets it back to 1 once the share
        // dialog has been called.
        Time.timeScale = 0f;
        StartCoroutine(TakeScreenShot());
    }

    void CaptureScreenShot()
    {
        //캡쳐
        Application.CaptureScreenshot("image.png");

        string path = System.IO.Path.Combine(Application.persistentDataPath, "image.png");
        StartCoroutine(ShowImage(path));
    }



    IEnumerator ShowImage(string path)
    {
        WWW www = new WWW("file://" + path);
        yield return www;

        Debug.Log(www.texture);
        _myScreenShot = www.texture;

        Debug.Log("스크린샷을 찍었습니다.");
        Debug.Log(_myScreenShot);

        SharingButton();
    }

    public IEnumerator TakeScreenShot()
    {
        // ReadPixels must run at end of frame, after rendering, or the capture can miss the
        // finished frame.
        yield return new WaitForEndOfFrame();

        //キャプチャー処理
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
        tex.Apply();
        // The previous screenshot texture is destroyed before being replaced.
        if (_myScreenShot != null) Destroy(_myScreenShot);
        _myScreenShot = tex;

        yield return null;
        Debug.Log(_myScreenShot);

        Debug.Log("스크린샷을 찍었습니다.");

        SharingButton();
    }

    public void SharingButton()
    {
        Debug.Log("공유하기 호출 시작..");

        GeneralShare _getNative = new GeneralShare();
        _getNative.shareImageWithText("Bazuka","Bazuka!! Let's play game!!",_myScreenShot);
        Time.timeScale = 1f;
    }

    //게임 버젼체크
    public void GameVersionChk(string iosVer, string androidVer,string iosChk)
    {
        Debug.Log("게임 버젼 체크 시작..");
        bool issame = true;

        Debug.Log(_gameVersion);

        // Versions are compared as numbers from GameData.StringToFloat; only androidVer is
        // compared, and iosVer and iosChk are not read.
        float gameVersiontFloat = GameData.Instance.StringToFloat(_gameVersion);

        Debug.Log(gameVersiontFloat);

        float storeVersionFloat = 0f;

        storeVersionFloat = GameData.Instance.StringToFloat(androidVer);

        if (gameVersiontFloat < storeVersionFloat)
        {
            issame = false;
        }

        // First-time users get their tutorial buttons prepared whether or not the versions match.
        if (GameData.Instance._firstUser)
        {
            GameData.Instance.UIMN.TutoButtonInit();
        }

        if (!issame)
        {
            // An older build cannot start: the notice's button opens the store through
            // GameVersionDone.
            _startLoading = false;
            Debug.Log("게임 버젼이 다릅니다. 각 스토어로 이동해줍니다.");
            string _tit = Localization.Get("UI11", true);
            string _msg = Localization.Get("UI65", true);

            GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA2, _tit, _msg, this.gameObject, "GameVersionDone");
        }
        else
        {
            Debug.Log("게임 버젼이 같습니다.");
            // The rest of startup loading, SetInitDataDone, runs only from here.
            StartCoroutine(SetInitDataDone());
        }
    }

    public void GameVersionDone()
    {
        StoreUrl();
    }

    public void StoreUrl()
    {
        Application.OpenURL(_url);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void QuitAdsGame()
    {
        QuitGame();
    }

    public string GetHtmlFromUri(string resource)
    {

        string html = string.Empty;

        // The request blocks the calling thread until the response or an exception arrives.
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);

        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {

                // Only status codes 200 to 298 count as success; any other status returns an empty
                // string.
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;

                if (isSuccess)
                {
                    using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                    {
                        char[] cs = new char[80];
                        // Reads at most 80 characters; all 80 slots are appended, so a shorter
                        // reply leaves trailing '\0' characters.
                        reader.Read(cs, 0, cs.Length);

                        foreach (char ch in cs)
                        {

                            html += ch;
                        }
                    }
                }
            }
        }
        catch
        {
            // Any exception during the request or read also returns an empty string.
            return "";
        }
        return html;
    }

    //영어,한글,일어,중국어(번체),중국어(간체)
    void LanguageSet()
    {
        string _getLang = string.Empty;

        // The first run maps the system language to one of the five supported ones, falling back
        // to English, and stores it; later runs reuse the stored choice.
        if (!PlayerPrefs.HasKey("LanguageChange"))
        {
            switch (Application.systemLanguage.ToString())
            {
                case "Korean":
                    _getLang = "Korean";
                    break;
                case "ChineseTraditional":
                    _getLang = "ChineseTraditional";
                    break;
                case "Japanese":
                    _getLang = "Japanese";
                    break;
                case "ChineseSimplified":
                    _getLang = "ChineseSimplified";
                    break;
                default:
                    _getLang = "English";
                    break;
            }
            PlayerPrefs.SetString("LanguageChange", _getLang);
        }
        Debug.Log("언어선택 : " + PlayerPrefs.GetString("LanguageChange"));
        Localization.language = PlayerPrefs.GetString("LanguageChange");
    }

    public void SetLanguage(int num)
    {
        string _setLang = string.Empty;

        switch (num)
        {
            case 0:
                _setLang = "English";
                break;
            case 1:
                _setLang = "Korean";
                break;
            case 2:
                _setLang = "Japanese";
                break;
            case 3:
                _setLang = "ChineseSimplified";
                break;
            case 4:
                _setLang = "ChineseTraditional";
                break;
        }

        // The choice is stored and applied at once, then a one-button notice asks the player to
        // quit.
        PlayerPrefs.SetString("LanguageChange", _setLang);
        Localization.language = PlayerPrefs.GetString("LanguageChange");
        GameData.Instance.SaveData();

        string _tit = Localization.Get("UI23", true);
        string _msg = Localization.Get("UI199", true);

        GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA2, _tit, _msg, gameObject, "QuitGame");
    }

    public void LanguageEnglish()
    {
        SetLanguage(0);
    }

    public void LanguageKorean()
    {
        SetLanguage(1);
    }

    public void LanguageJapanese()
    {
        SetLanguage(2);
    }

    public void LanguageChineseSimplified()
    {
        SetLanguage(3);
    }

    public void LanguageChineseTraditional()
    {
        SetLanguage(4);
    }

    public bool CheckCrackUser()
    {
        bool rtn = false;

        // Each currency keeps a baseline from its first non-zero sample; after that, a gain larger
        // than its limit flags the player, for example baseline 500, limit 10000 and a total of
        // 11000 trips the coin check.
        if(_beforeCoin == 0L)
        {
            _beforeCoin = GameData.Instance._playerData._totCoin;
        }else
        {
            if (GameData.Instance._playerData._totCoin - _beforeCoin > _coinFact)
            {
                rtn = true;
            }
        }

        if (_beforeDia == 0L)
        {
            _beforeDia = GameData.Instance._playerData._totDia;
        }
        else
        {
            if (GameData.Instance._playerData._totDia - _beforeDia > _diaFact)
            {
                rtn = true;
            }
        }

        if (_beforeSoul == 0L)
        {
            _beforeSoul = GameData.Instance._playerData._totSoul;
        }
        else
        {
            if (GameData.Instance._playerData._totSoul - _beforeSoul > _soulFact)
            {
                rtn = true;
            }
        }

        // Diamonds and soul are also checked against absolute totals; coins have no such cap.
        if (GameData.Instance._playerData._totDia > _diaFact)
        {
            rtn = true;
        }

        if (GameData.Instance._playerData._totSoul > _soulFact)
        {
            rtn = true;
        }




        return rtn;
    }

    public void UpdateCrackUser()
    {
        GameData.Instance._firebaseMN.UpdateDataProcess(true);
    }

    public void ShowCrackUser()
    {
        string _tit = Localization.Get("Warning", true);
        string _msg = "You're suspected a Crack User.\nQuit the game.\n\nContact\ncontact@studio.example\n\nUser Code \n" 
            + GameData.Instance._userCode + "\n(coppied usercode to clipboard)";
        // The user code is copied to the clipboard before the notice opens; its only button calls
        // QuitGame.
        UniClipboard.SetText(GameData.Instance._userCode);
        GameData.Instance.UIMN.OpenNotice(0, 1, _tit, _msg, gameObject, "QuitGame");
    }

    public IEnumerator OpenReviewPop()
    {
        // Waits one real second after returning to the lobby, logs the event, then opens the popup
        // unless the ReviewPop key holds 2.
        yield return new WaitForSecondsRealtime(1.0f);
        GameData.Instance._firebaseMN.PlayLogEvent("ReviewPopOpen");


        Debug.Log(PlayerPrefs.GetInt("ReviewPop"));

        if (PlayerPrefs.GetInt("ReviewPop") != 2)
        {
            GameData.Instance.UIMN.OpenReviewPop();
        }
    }

    public void Init_Notification()
    {
        Debug.Log("로컬알림 설정");
    }

    //local notification
    public void SetNotification(int id,string ticker,string title,string body,int second)
    {
        Debug.Log(second);
        Debug.Log("타이머가 설정되었습니다.");
        // Schedules an Android notification second seconds from now with the given title and body;
        // id and ticker are not passed on.
        Assets.SimpleAndroidNotifications.NotificationManager.SendWithAppIcon(System.TimeSpan.FromSeconds(second), title, body, new Color(0, 0.6f, 1), Assets.SimpleAndroidNotifications.NotificationIcon.Message);
    }

    public void CancelAllNotification()
    {
        Debug.Log("타이머가 취소 되었습니다.");
        // Cancels every notification scheduled through this manager.
        Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();
    }
}
