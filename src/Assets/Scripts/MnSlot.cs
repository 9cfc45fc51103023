/*
 * Runs a slot machine. A paid spin deducts souls or diamonds and starts each reel in turn. Once
 * the reels have their final cells, SlotDone groups matching rows into up to three lines.
 * ShowAnswer shows and pays winning lines one at a time through ProcessResult, and the notice
 * callback ProcessResultDone loops back to ShowAnswer until no line is left; then RillDone clears
 * the spinning flags and the ad buff is reset. The chosen tier (price, multiplier, which reels
 * accept non-middle rows) and the x2 ad buff are shared state read at payout. SetRilObjValue gives
 * a weighted random symbol type from rillValueList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

/// <summary>
/// 슬롯 시스템을 컨트롤 합니다.
/// </summary>
public class MnSlot : MonoBehaviour
{
    /// <summary>
    /// True from StartRill until RillDoneDone; while it or _stop is set, new paid spins and the
    /// ad-buff offer are refused.
    /// </summary>
    public bool _ril;
    public bool _stop;
    /// <summary>
    /// StartRil enables these reels in list order.
    /// </summary>
    public List<SlotRillObj> _rillObjList = new List<SlotRillObj>();
    /// <summary>
    /// Seconds of unscaled time between starting one reel and the next.
    /// </summary>
    public float _timeDelay;

    /// <summary>
    /// Symbol values of the first reel's rows, filled in SlotDone; each row seeds one line
    /// candidate.
    /// </summary>
    public List<int> _answerList = new List<int>();
    /// <summary>
    /// Every reel's final cells flattened in reel order; ChkAnswer reads reel n at indices 3n to
    /// 3n+2, so the layout assumes three rows per reel.
    /// </summary>
    public List<SlotRillObjDep> _answerListAll = new List<SlotRillObjDep>();

    /// <summary>
    /// Number of consecutive reels, starting with the first, reached by the line seeded by row 0;
    /// _answerTyp1 holds the flat indices of its matching cells. Typ2 and Typ3 do the same for rows
    /// 1 and 2.
    /// </summary>
    public int _answerTyp1Num = 0;
    public List<int> _answerTyp1 = new List<int>();
    public int _answerTyp2Num = 0;
    public List<int> _answerTyp2 = new List<int>();
    public int _answerTyp3Num = 0;
    public List<int> _answerTyp3 = new List<int>();

    public GameObject _rillStartObj;
    public TweenScale _rillStartObjS;
    public UILabel _rillStartObjText;

    public TweenScale _rillStartObjScale;

    /// <summary>
    /// 0 charges souls (_totSoul), 1 charges diamonds (_totDia); _rillValueNum is the price.
    /// </summary>
    public int _rillValueType;
    public int _rillValueNum;
    public List<GameObject> _rillRockObj;
    public List<GameObject> _rillLockOutLine;
    /// <summary>
    /// One flag per reel, set by the tier: true lets any row of that reel continue a line, false
    /// only its middle row. Entry 0 is never read by ChkAnswer; entries 1 onward also drive the
    /// lock icons.
    /// </summary>
    public List<bool> _rillOpen = new List<bool>();
    /// <summary>
    /// Tier payout multiplier: 2 for the diamond tier, otherwise 1.
    /// </summary>
    public int resultTime = 1;

    /// <summary>
    /// Sum of rillValueList, recomputed by SetRilRateValue; it is the upper bound of the random
    /// pick.
    /// </summary>
    public float rillValueTotal = 0;
    /// <summary>
    /// Weight per symbol type, where the index is the type.
    /// </summary>
    public List<float> rillValueList = new List<float>();
    public List<RillValueObj> _rillValueSet = new List<RillValueObj>();

    public Transform _answerPool;
    public GameObject _answerCircle;
    public GameObject _answerLine;
    /// <summary>
    /// Markers drawn for the line being shown; ResetAnswerList destroys them.
    /// </summary>
    public List<GameObject> _anwserCircleList;
    public List<GameObject> _anwserLineList;

    public GameObject _adBuff;
    public UILabel _adBuffText;
    /// <summary>
    /// Set while the ad buff is active; it stops the buff from being offered again.
    /// </summary>
    public bool _adBuffSet = false;
    /// <summary>
    /// Payout multiplier from the rewarded-ad buff: 2 while active, back to 1 when a spin's results
    /// end.
    /// </summary>
    public int adTimeBuff = 1;

    private void Awake()
    {
        // Registers itself on GameData, totals the weights and defaults to the 10-soul price of
        // tier 0. _rillOpen, the lock icons and the label are only filled when SetRillValueSet
        // runs.
        GameData.Instance.SlotMN = this;

        // 확률 셋팅
        SetRilRateValue();

        _rillValueType = 0;
        _rillValueNum = 10;
    }

    private void Update()
    {
    }

    public void StartRillSet()
    {
        // Entry point for a paid spin. It refuses while spinning; otherwise it charges the tier
        // price from the matching balance, saves and spins. With too little balance only a toast
        // shows. Weights are re-totalled first, so edits to rillValueList take effect.
        string setText = string.Empty;

        if (!_ril && !_stop)
        {
            SetRilRateValue();

            // 조건 충족 (타입에 따른 대상 비교) - 이 단계에서 비용 지불

            long chkValue = _rillValueType == 0 ? GameData.Instance._playerData._totSoul : GameData.Instance._playerData._totDia;

            // Example: tier 1 costs 50 souls. With 60 souls the player is left with 10 and the
            // spin starts; with 40 the UI172 toast shows and nothing is charged.
            if (chkValue >= _rillValueNum)
            {
                switch (_rillValueType)
                {
                    case 0:

                        GameData.Instance._playerData._totSoul -= _rillValueNum;
                        GameData.Instance.UIMN.DrawOrbInfo();
                        break;

                    case 1:
                        GameData.Instance._playerData._totDia -= _rillValueNum;
                        GameData.Instance.UIMN.DrawDiaInfo();
                        break;
                }
                // The charge is saved before StartRill, so the lower balance is stored
                // independently of how the spin ends.
                GameData.Instance.SaveData();
                StartRill();
            }
            else
            {
                switch (_rillValueType)
                {
                    case 0:
                        setText = Localization.Get("UI172");
                        break;

                    case 1:
                        setText = Localization.Get("UI173");
                        break;
                }
                GameData.Instance.UIMN.OpenToast(setText);
            }

            // 돌림판 동작
            // 결과 보여주기
        }
        else
        {
            setText = Localization.Get("UI171");
            GameData.Instance.UIMN.OpenToast(setText);
        }

    }

    public void StartRill()
    {
        // Repeats the flag guard, so a direct call while spinning only plays the click sound.
        GameData.Instance.SoundMN.PlayEffectSound(0);

        if (!_ril && !_stop)
        {
            GameData.Instance._firebaseMN.PlayLogEvent("slotPlay");
            _ril = true;
            // Toggling the object off and on, then rewinding the tween, restarts the start-button
            // animation before the staggered reel coroutine begins.
            _rillStartObj.SetActive(false);
            _rillStartObj.SetActive(true);
            _rillStartObjS.PlayForward();
            _rillStartObjS.ResetToBeginning();
            _rillStartObjS.enabled = true;
            StartCoroutine(StartRil());
        }
    }

    public bool CheckReelAds()
    {
        // Counts finished spins for players who have not removed ads and shows an interstitial on
        // the third such spin. The counter resets only when an ad is actually shown; if none is
        // loaded, it keeps growing and every later spin retries. Returns true only when an ad was
        // shown.
        bool chk = false;

        if (!GameData.Instance._playerData.removeAds)
        {
            GameData.Instance._nowReelAds++;

            if (GameData.Instance._nowReelAds > 2)
            {
                if (GameData.Instance._adsManager._admobMN.interstitial.IsLoaded())
                {
                    GameData.Instance._adsManager.CallInterAds();
                    GameData.Instance._nowReelAds = 0;
                    chk = true;
                }
            }
        }
        else
        {
            chk = false;
        }

        return chk;
    }

    public IEnumerator EndRill()
    {
        // Only waits 0.2 s of unscaled time and does nothing else.
        yield return new WaitForSecondsRealtime(0.2f);
    }

    public void RillValueSet(int val)
    {
        // Highlights option val and applies its tier through SetRillValueSet while switching the
        // others off. A val outside the list turns every option off and leaves the tier unchanged.
        for (int i = 0; i < _rillValueSet.Count; i++)
        {
            if (i == val)
            {
                _rillValueSet[i].SetOn();
                SetRillValueSet(i);
            }
            else
            {
                _rillValueSet[i].SetOff();
            }
        }
    }

    public void SetRillValueSet(int num)
    {
        // Applies one of four price tiers: 10, 50 or 200 souls, or 1 diamond with a doubled
        // payout. Higher tiers open more reels to full-row matching. The start label shows the
        // combined multiplier; for example, tier 3 with the ad buff reads x4 (2 × 2).
        GameData.Instance.SoundMN.PlayEffectSound(0);
        string setText = string.Empty;

        switch (num)
        {
            case 0:
                _rillValueType = 0;
                _rillValueNum = 10;
                resultTime = 1;
                _rillOpen = new List<bool> { true, true, false, false, false };
                setText = Localization.Get("UI174");
                _rillStartObjText.text =  string.Format("x{0}", resultTime* adTimeBuff);
                _rillStartObjScale.ResetToBeginning();
                _rillStartObjScale.enabled = true;
                LockObjShow(0);
                GameData.Instance._firebaseMN.PlayLogEvent("slot10");
                break;

            case 1:
                _rillValueType = 0;
                _rillValueNum = 50;
                resultTime = 1;
                _rillOpen = new List<bool> { true, true, true, false, false };
                setText = Localization.Get("UI175");
                _rillStartObjText.text = string.Format("x{0}", resultTime * adTimeBuff);
                _rillStartObjScale.ResetToBeginning();
                _rillStartObjScale.enabled = true;
                LockObjShow(1);
                GameData.Instance._firebaseMN.PlayLogEvent("slot50");
                break;

            case 2:
                _rillValueType = 0;
                _rillValueNum = 200;
                resultTime = 1;
                _rillOpen = new List<bool> { true, true, true, true, false };
                setText = Localization.Get("UI176");
                _rillStartObjText.text = string.Format("x{0}", resultTime * adTimeBuff);
                _rillStartObjScale.ResetToBeginning();
                _rillStartObjScale.enabled = true;
                LockObjShow(2);
                GameData.Instance._firebaseMN.PlayLogEvent("slot200");
                break;

            case 3:
                _rillValueType = 1;
                _rillValueNum = 1;
                resultTime = 2;
                _rillOpen = new List<bool> { true, true, true, true, true };
                setText = Localization.Get("UI177");
                _rillStartObjText.text = string.Format("x{0}", resultTime * adTimeBuff);
                _rillStartObjScale.ResetToBeginning();
                _rillStartObjScale.enabled = true;
                LockObjShow(3);
                GameData.Instance._firebaseMN.PlayLogEvent("slotDia");
                break;
        }

        // Lock icon i belongs to reel i+1, and reel 0 is always open, so this list may hold at
        // most four entries. Example: tier 1 opens reels 0 to 2, which hides icons 0 and 1 and
        // shows icons 2 and 3.
        for (int i = 0; i < _rillRockObj.Count; i++)
        {
            if (_rillOpen[i+1])
            {
                _rillRockObj[i].SetActive(false);
            }
            else
            {
                _rillRockObj[i].SetActive(true);
            }
        }

        // For an unknown num no case runs, so setText stays empty and the lock icons follow the
        // previous _rillOpen.
        GameData.Instance.UIMN.OpenToast(setText);
    }

    private void LockObjShow(int num)
    {
        // Shows only outline num, which marks the chosen tier.
        for (int i = 0; i < _rillLockOutLine.Count; i++)
        {
            if (i == num)
            {
                _rillLockOutLine[i].SetActive(true);
            }
            else
            {
                _rillLockOutLine[i].SetActive(false);
            }
        }
    }

    public IEnumerator StartRil()
    {
        // Enables the reels one after another, _timeDelay unscaled seconds apart. Each reel gets a
        // larger maxNum: 10 for the first, 20 for the second and 50 for the fifth.
        for (int i = 0; i < _rillObjList.Count; i++)
        {
            _rillObjList[i].use = true;
            _rillObjList[i].maxNum = 10 + (10 * i);
            yield return new WaitForSecondsRealtime(_timeDelay);
        }
    }

    public void RillDone()
    {
        // 확률에 따라서 광고를 발생시킨다. - 관련된 변수에 셋팅
        if (!CheckReelAds())
        {
            // Ends a spin. If an interstitial was just shown, the flags are cleared two seconds
            // later instead of at once.
            RillDoneDone();
        }
        else
        {
            StartCoroutine(DelayRillDone());
        }
    }

    public IEnumerator DelayRillDone()
    {
        yield return new WaitForSecondsRealtime(2f);
        RillDoneDone();
    }

    public void RillDoneDone()
    {
        // 줄이 멈추었다는 것을 보여준다.

        _rillStartObjS.PlayReverse();
        // The start-button tween plays backwards, and clearing _ril and _stop allows a new spin
        // and the ad-buff offer again.
        _rillStartObjS.ResetToBeginning();
        _rillStartObjS.enabled = true;

        _stop = false;
        _ril = false;

    }

    public void SlotDone()
    {
        // Scores the finished spin. Each first-reel row seeds a line; a row equal to an earlier
        // row joins that row's line instead of starting its own. Each remaining line is extended
        // reel by reel through ChkAnswer until a reel has no match, and the reel count reached is
        // stored. If no line has three cells, the spin ends with a toast; otherwise ShowAnswer
        // pays the lines.
        _answerTyp1Num = 1;
        _answerTyp2Num = 1;
        _answerTyp3Num = 1;

        // Every line starts with length 1 (the first reel) and holds its seed cell index 0, 1 or
        // 2.
        _answerTyp1.Clear();
        _answerTyp2.Clear();
        _answerTyp3.Clear();

        _answerTyp1.Add(0);
        _answerTyp2.Add(1);
        _answerTyp3.Add(2);

        _answerList.Clear();
        _answerListAll.Clear();

        // Copies each reel's rows in reel order; only the first reel's values go into _answerList.
        for (int i = 0; i < _rillObjList.Count; i++)
        {
            for (int k = 0; k < _rillObjList[i]._finalData.Count; k++)
            {
                _answerListAll.Add(_rillObjList[i]._finalData[k]);

                if (i == 0)
                {
                    _answerList.Add(_rillObjList[i]._finalData[k].myValue);
                }
            }
        }

        // A false entry marks a row merged into an earlier line, so that row is not extended on
        // its own.
        List<bool> chkList = new List<bool>{true, true, true};

        if (_answerList[1] == _answerList[0])
        {
            _answerTyp1.Add(1);
            chkList[1] = false;
        }

        if (_answerList[2] == _answerList[0])
        {
            _answerTyp1.Add(2);
            chkList[2] = false;
        }
        else
        {
            if (_answerList[2] == _answerList[1])
            {
                _answerTyp2.Add(2);
                chkList[2] = false;
            }
        }

        for (int i = 0; i < _answerList.Count; i++)
        {
            if (chkList[i])
            {
                int ansVal = _answerList[i];
                // Each deeper check runs only if the previous reel matched, so the length counts
                // consecutive reels from the left. A reel whose _rillOpen entry is false matches
                // only on its middle row.
                if (ChkAnswer(i, 1, ansVal, _rillOpen[1]))
                {
                    switch (i)
                    {
                        case 0:
                            _answerTyp1Num = 2;
                            break;
                        case 1:
                            _answerTyp2Num = 2;
                            break;
                        case 2:
                            _answerTyp3Num = 2;
                            break;
                    }

                    if (ChkAnswer(i, 2, ansVal, _rillOpen[2]))
                    {
                        switch (i)
                        {
                            case 0:
                                _answerTyp1Num = 3;
                                break;
                            case 1:
                                _answerTyp2Num = 3;
                                break;
                            case 2:
                                _answerTyp3Num = 3;
                                break;
                        }

                        if (ChkAnswer(i, 3, ansVal, _rillOpen[3]))
                        {
                            switch (i)
                            {
                                case 0:
                                    _answerTyp1Num = 4;
                                    break;
                                case 1:
                                    _answerTyp2Num = 4;
                                    break;
                                case 2:
                                    _answerTyp3Num = 4;
                                    break;
                            }

                            if (ChkAnswer(i, 4, ansVal, _rillOpen[4]))
                            {
                                switch (i)
                                {
                                    case 0:
                                        _answerTyp1Num = 5;
                                        break;
                                    case 1:
                                        _answerTyp2Num = 5;
                                        break;
                                    case 2:
                                        _answerTyp3Num = 5;
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        // This test uses cell counts only. A line with three cells from merged first-reel rows but
        // a length below 3 passes here, yet ShowAnswer skips it and then ends the spin itself.
        if (_answerTyp1.Count < 3 && _answerTyp2.Count < 3 && _answerTyp3.Count < 3)
        {
            string setText = Localization.Get("UI178");
            GameData.Instance.UIMN.OpenToast(setText);
            RillDone();
            ShowAdBuffInit();
        }
        else
        {
            StartCoroutine(ShowAnswer());
        }
    }

    private void ResetAnswerList()
    {
        // Destroys the markers of the previously shown line before a new one is drawn or the spin
        // ends.
        for (int i = 0; i < _anwserCircleList.Count; i++)
        {
            Destroy(_anwserCircleList[i]);
        }

        for (int i = 0; i < _anwserLineList.Count; i++)
        {
            Destroy(_anwserLineList[i]);
        }

        _anwserCircleList.Clear();
        _anwserLineList.Clear();
    }

    private void MakeAnswerPos(Vector3 pos)
    {
        // Places a circle at a winning cell's world position under _answerPool, with scale reset
        // to 1 after parenting. From the second circle on, a line is drawn back to the previous
        // one.
        GameObject obj = Instantiate(_answerCircle);
        obj.transform.parent = _answerPool;
        obj.transform.position = pos;
        obj.transform.localScale = new Vector3(1, 1, 1);

        _anwserCircleList.Add(obj);

        if (_anwserCircleList.Count > 1)
        {
            MakeAnswerLinePos();
        }
    }

    private void MakeAnswerLinePos()
    {
        // Stretches a line sprite between the last two circles. It sits on the newer circle, its
        // up axis points from the older circle toward it, and its height is the world distance ×
        // 600 truncated to an int. Example: circles 0.25 units apart give a 10 × 150 sprite.
        Vector3 point1 = _anwserCircleList[_anwserCircleList.Count - 2].transform.position;
        Vector3 point2 = _anwserCircleList[_anwserCircleList.Count - 1].transform.position;

        Vector3 heading = (point2 - point1).normalized;
        float distance = (int)((point1 - point2).magnitude * 600);

        GameObject obj = Instantiate(_answerLine);
        obj.transform.parent = _answerPool;
        obj.transform.position = point2;
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.transform.up = heading;

        UISprite attach = obj.GetComponent<UISprite>();
        attach.SetDimensions(10, (int)(distance));

        _anwserLineList.Add(obj);
    }

    private IEnumerator ShowAnswer()
    {
        yield return null;

        bool use = false;
        if (!use)
        {
            if (_answerTyp1.Count > 2 && _answerTyp1Num > 2)
            {
                GameData.Instance.SoundMN.PlayEffectSound(9);
                ResetAnswerList();
                use = true;
                for (int i = 0; i < _answerTyp1.Count; i++)
                {
                    yield return new WaitForSecondsRealtime(0.1f);
                    // Markers appear one per 0.1 s of unscaled time, in the order the cells were
                    // added: the seed row first, then reel by reel.
                    MakeAnswerPos(_answerListAll[_answerTyp1[i]].transform.position);
                    _answerListAll[_answerTyp1[i]].SetAnswer();
                }

                yield return new WaitForSecondsRealtime(1f);
                // The symbol type comes from the line's first cell and the amount is its cell
                // count, so several matching rows in one reel raise the payout.
                ProcessResult(0, _answerListAll[_answerTyp1[0]].myValue, _answerTyp1.Count);
                _answerTyp1.Clear();
            }
        }

        if (!use)
        {
            if (_answerTyp2.Count > 2 && _answerTyp2Num > 2)
            {
                GameData.Instance.SoundMN.PlayEffectSound(9);
                ResetAnswerList();
                use = true;
                for (int i = 0; i < _answerTyp2.Count; i++)
                {
                    yield return new WaitForSecondsRealtime(0.1f);
                    MakeAnswerPos(_answerListAll[_answerTyp2[i]].transform.position);
                    _answerListAll[_answerTyp2[i]].SetAnswer();
                }

                yield return new WaitForSecondsRealtime(1f);
                ProcessResult(1, _answerListAll[_answerTyp2[0]].myValue, _answerTyp2.Count);
                _answerTyp2.Clear();
            }
        }

        if (!use)
        {
            if (_answerTyp3.Count > 2 && _answerTyp3Num > 2)
            {
                GameData.Instance.SoundMN.PlayEffectSound(9);
                ResetAnswerList();
                use = true;
                for (int i = 0; i < _answerTyp3.Count; i++)
                {
                    yield return new WaitForSecondsRealtime(0.1f);
                    MakeAnswerPos(_answerListAll[_answerTyp3[i]].transform.position);
                    _answerListAll[_answerTyp3[i]].SetAnswer();
                }

                yield return new WaitForSecondsRealtime(1f);
                ProcessResult(2, _answerListAll[_answerTyp3[0]].myValue, _answerTyp3.Count);
                _answerTyp3.Clear();
            }
        }

        if (!use)
        {
            ResetAnswerList();
            RillDone();
            ShowAdBuffInit();
        }
    }

    public void ProcessResult(int slot, int typ, int amount)
    {
        // 슬롯 배율
        int setTyp = 0;
        // Pays one line. The length gives a multiplier (1 up to length 3, 2 at length 4, 4 at
        // length 5), and the symbol type picks the reward and its base rate. The amount gained is
        // cells × length multiplier × base × tier multiplier × ad buff × luck skill value. The
        // result is saved and shown in a one-button notice whose ProcessResultDone callback
        // continues with the next line.
        int slotValue = 0;

        switch (slot)
        {
            case 0:
                slotValue = _answerTyp1Num;
                GameData.Instance._firebaseMN.PlayLogEvent("slotNum3");
                break;

            case 1:
                slotValue = _answerTyp2Num;
                GameData.Instance._firebaseMN.PlayLogEvent("slotNum4");
                break;

            case 2:
                slotValue = _answerTyp3Num;
                GameData.Instance._firebaseMN.PlayLogEvent("slotNum5");
                break;
        }

        // 슬롯값에 따라서 배율을 설정합니다.
        if (slotValue < 4)
        {
            // Example: a coin line (type 1) with 4 cells reaching 4 reels, on tier 0 with the ad
            // buff and skill 1, pays 4 × 2 × 50 × 1 × 2 × 1 = 800 coins.
            setTyp = 1;
        }
        else if (slotValue == 4)
        {
            setTyp = 2;
        }
        else
        {
            setTyp = 4;
        }

        Debug.Log(slotValue);
        Debug.Log(setTyp);

        // 타입에 따라서 보상 타입이이 다르니까.
        // 얻게되는 수량은 (기본 샷량 * 타입) * 슬롯 배율

        int defScore = 1;
        int setGetValue = 0;
        int skillAmount = 1;

        // The skill value applies only above level 1 and is truncated to an int; otherwise it
        // stays 1.
        if(GameData.Instance._playerData._charLuLV>1)
        {
            skillAmount = (int)GameData.Instance.GameMN.skillNowValue((int)CHARSKILL.LU);
            Debug.Log(skillAmount);
        }

        string getName = string.Empty;

        // Types 0 to 6 match the weight indices in rillValueList. Any other type pays nothing but
        // still saves and shows the notice with an empty name and 0.
        switch (typ)
        {
            case 0:
                getName = Localization.Get("UI169");

                defScore = 1;
                setGetValue = amount * setTyp * defScore * resultTime * adTimeBuff * skillAmount;
                GameData.Instance._playerData._totDia += setGetValue;
                GameData.Instance.UIMN.DrawDiaInfo();
                GameData.Instance._firebaseMN.PlayLogEvent("slotGetDia");
                break;

            case 1:
                getName = Localization.Get("UI167");

                defScore = 50; // 코인은 50 비율
                setGetValue = amount * setTyp * defScore * resultTime * adTimeBuff * skillAmount;
                GameData.Instance._playerData._totCoin += setGetValue;
                GameData.Instance.UIMN.DrawCoinInfo();
                GameData.Instance._firebaseMN.PlayLogEvent("슬랏 결과 코인");
                break;

            case 2:
                getName = Localization.Get("UI168");

                defScore = 3; // 오브는 3 비율
                setGetValue = amount * setTyp * defScore * resultTime * adTimeBuff * skillAmount;
                GameData.Instance._playerData._totSoul += setGetValue;
                GameData.Instance.UIMN.DrawOrbInfo();
                GameData.Instance._firebaseMN.PlayLogEvent("slotGetSoul");
                break;

            case 3:
                getName = Localization.Get("UI162");

                defScore = 1; // 미사일 타입 1 비율
                setGetValue = amount * setTyp * defScore * resultTime * adTimeBuff * skillAmount;

                // The ammo entry is copied into a local, increased and stored back; the store is
                // what keeps the change if AmmoType is a value type.
                GameData.AmmoType typ1 = GameData.Instance._playerData._ammoData[(int)AMMOTYPE.TC];
                typ1.amount += setGetValue;
                GameData.Instance._playerData._ammoData[(int)AMMOTYPE.TC] = typ1;

                GameData.Instance.AmmoMN.ShowDefaultMisileData();
                GameData.Instance._firebaseMN.PlayLogEvent("slotGetMissile1");
                break;

            case 4:
                getName = Localization.Get("UI163");

                defScore = 1; // 미사일 타입 2 비율
                setGetValue = amount * setTyp * defScore * resultTime * adTimeBuff * skillAmount;

                GameData.AmmoType typ2 = GameData.Instance._playerData._ammoData[(int)AMMOTYPE.BC];
                typ2.amount += setGetValue;
                GameData.Instance._playerData._ammoData[(int)AMMOTYPE.BC] = typ2;

                GameData.Instance.AmmoMN.ShowDefaultMisileData();
                GameData.Instance._firebaseMN.PlayLogEvent("slotGetMissile2");
                break;

            case 5:
                getName = Localization.Get("UI164");

                defScore = 1; // 미사일 타입 3 비율
                setGetValue = amount * setTyp * defScore * resultTime * adTimeBuff * skillAmount;

                GameData.AmmoType typ3 = GameData.Instance._playerData._ammoData[(int)AMMOTYPE.EP];
                typ3.amount += setGetValue;
                GameData.Instance._playerData._ammoData[(int)AMMOTYPE.EP] = typ3;
                
                GameData.Instance.AmmoMN.ShowDefaultMisileData();
                GameData.Instance._firebaseMN.PlayLogEvent("slotGetMissile3");
                break;

            case 6:
                getName = Localization.Get("UI165");

                defScore = 1; // 미사일 타입 4 비율
                setGetValue = amount * setTyp * defScore * resultTime * adTimeBuff * skillAmount;

                GameData.AmmoType typ4 = GameData.Instance._playerData._ammoData[(int)AMMOTYPE.PM];
                typ4.amount += setGetValue;
                GameData.Instance._playerData._ammoData[(int)AMMOTYPE.PM] = typ4;

                GameData.Instance.AmmoMN.ShowDefaultMisileData();
                GameData.Instance._firebaseMN.PlayLogEvent("slotGetMissile4");
                break;
        }

        // 보상 획득 처리 완료
        // 결과 알림

        GameData.Instance.SaveData();
        string title = Localization.Get("UI179");
        string setText = string.Format(Localization.Get("UI180"), getName, setGetValue);

        GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA2, title, setText, gameObject, "ProcessResultDone", null, string.Empty);
    }

    public void ProcessResultDone()
    {
        // Callback of the result notice: it closes the notice and resumes ShowAnswer for the next
        // line.
        GameData.Instance.UIMN.CloseNotice();

        StartCoroutine(ShowAnswer());
    }

    public bool ChkAnswer(int order, int turn, int source, bool open)
    {
        // 체크정보를 가져옵니다.

        List<int> chkVals = new List <int>{ _answerListAll[(3*turn)].myValue, _answerListAll[(3 * turn)+1].myValue, _answerListAll[(3 * turn) +2].myValue};

        // Checks reel turn for cells equal to source and appends every matching cell's flat index
        // to line order's list. With open true all three rows count; otherwise only the middle row
        // (i == 1) does. Returns whether any cell matched. Example: turn 2, source 3 and reel
        // values [3, 1, 3] with open adds indices 6 and 8 and returns true; with open false it
        // returns false.
        bool chk = false;

        // 적중 결과에 따라서 보여줍니다.
        for (int i = 0; i < chkVals.Count; i++)
        {
            bool chkOpen = false;

            if (open)
            {
                chkOpen = true;
            }
            else
            {
                if (i == 1)
                {
                    chkOpen = true;
                }
            }

            if (chkOpen)
            {
                if (source == chkVals[i])
                {
                    chk = true;
                    switch (order)
                    {
                        case 0:
                            _answerTyp1.Add((3 * turn) + i);
                            break;
                        case 1:
                            _answerTyp2.Add((3 * turn) + i);
                            break;
                        case 2:
                            _answerTyp3.Add((3 * turn) + i);
                            break;
                    }
                }
            }
        }

        return chk;
    }

    public void SetRilRateValue()
    {
        // Totals the weights; it must run after rillValueList changes and before SetRilObjValue.
        rillValueTotal = 0;

        for (int i = 0; i < rillValueList.Count; i++)
        {
            rillValueTotal += rillValueList[i];
        }
    }

    // 벨류 셋팅에 따라서 타입을 정해줍니다.
    // 0,1,2,3,4,5,6
    public int SetRilObjValue()
    {
        // Weighted pick: a random float in [0, total] is walked through the cumulative weights,
        // and the first type whose running sum exceeds it is returned. Example: weights [5, 3, 2]
        // and a draw of 6.5 skip type 0 (sum 5) and return type 1 (sum 8). If no type is reached,
        // as with an empty list or a draw exactly at the total, the default 1 is returned.
        int setVal = 1;

        float val = Random.Range(0, rillValueTotal);
        float newVal = 0;

        for (int i = 0; i < rillValueList.Count; i++)
        {
            if (val < newVal + rillValueList[i])
            {
                setVal = i;
                break;
            }

            newVal += rillValueList[i];
        }

        return setVal;
    }

    public void ShowAdBuff()
    {
        // Offers the x2 ad buff only while idle and only if the buff is not already active;
        // confirming the notice calls ShowAdBuffDone.
        if (!_ril && !_stop)
        {
            if (!_adBuffSet)
            {
                string setTitle = Localization.Get("UI232");
                string setText = Localization.Get("UI233");
                GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.TWOBUTTON, (int)DIALOGTYPE.DIA1, setTitle, setText, gameObject, "ShowAdBuffDone", null, string.Empty);
            }
        }
        else
        {
            string msg = Localization.Get("UI171");
            GameData.Instance.UIMN.OpenToast(msg);
        }
    }

    public void ShowAdBuffDone()
    {
        // If a rewarded ad is available, closes the notice and plays the ad with reward type 6;
        // otherwise shows a toast and leaves the notice open.
        if (GameData.Instance._adsManager.ChkRewardAds())
        {
            GameData.Instance.UIMN.CloseNotice();

            // 광고 종류에 따라서 버튼 액션을 다르게 합니다.
            GameData.Instance._adsManager.rewardType = 6;
            GameData.Instance._adsManager.CallRewardAds();
        }
        else
        {
            string msg = Localization.Get("UI13");
            GameData.Instance.UIMN.OpenToast(msg);
        }
    }

    public void ShowAdBuffEffect()
    {
        // Turns the buff on, doubling the next results' payouts, and updates both labels.
        _adBuffSet = true;
        adTimeBuff = 2;
        _rillStartObjText.text = string.Format("x{0}", resultTime * adTimeBuff);
        _adBuffText.text = Localization.Get("UI234");
    }

    public void ShowAdBuffInit()
    {
        // Runs at the end of every spin, so the buff covers a single spin.
        _adBuffSet = false;
        adTimeBuff = 1;
        _rillStartObjText.text = string.Format("x{0}", resultTime * adTimeBuff);
        _adBuffText.text = Localization.Get("UI232");
    }
}
