/*
 * Keeps fixed pools of pre-placed effect objects, collected once in Start from the children of
 * assigned parent transforms, and hands them out on request. Most Show methods scan a pool for the
 * first entry whose use flag is false, activate it, reset its scale to 1 and pass it a position or
 * target; when none is free they only log. Combo texts instead rotate through a shared index
 * without checking any flag. Effects come back through ReturnEffect or ReturnTextObj, which clear
 * the flag and park the object off screen. Awake registers the instance on GameData so other code
 * can reach it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//이펙트를 위한 스크립트들을 관리하는 스크립트
//Text나 skillEffect들을 관리한다.
//간단한 Effect들을 빌려주며 (화살표, 임팩트)
public class MnEffect : MonoBehaviour {
    public Transform _textListPool;
    public Transform _eff1ListPool;
    public Transform _eff2ListPool;
    public List<TextObj> _textList = new List<TextObj>();
    public List<EffectObj> _eff1List = new List<EffectObj>();
    public List<EffectObj> _eff2List = new List<EffectObj>();
    public int _nowComboNum;
    public Transform _effComboPool;
    public List<EffectComboText> _comboEffect = new List<EffectComboText>();
    public Transform _effSoulLine;
    public Transform _soulTarGet;
    public GameObject _soulGetBG;
    public List<EffectGetLine> _soulEffect = new List<EffectGetLine>();
    public Transform _effcoinLine;
    public Transform _coinTarGet;
    public GameObject _coinGetBG;
    public List<EffectGetLine> _coinEffect = new List<EffectGetLine>();
    public Transform _diacoinLine;
    public Transform _diaTarGet;
    public GameObject _diaGetBG;
    public List<EffectGetLine> _diaEffect = new List<EffectGetLine>();

    void Awake()
    {
        // Setting this in Awake makes it available to other scripts that read
        // GameData.Instance.EffectMN in their own Start.
        GameData.Instance.EffectMN = this;
    }
	// Use this for initialization
	void Start () {
        // The pools are filled only here, so a Show call made before Start sees an empty list.
        MakeTextList();
        MakeEff1List();
        MakeEff2List();
        MakeComboEffList();
        MakeSoulEffList();
        MakeCoinEffList();
    }

    //Effect를 보여주는 함수. pos은 Effect의 위치
    public void ShowEff1(Vector3 pos)
    {
        ShowEffect(_eff1List, pos);
    }

    public void ShowEff2(Vector3 pos)
    {
        ShowEffect(_eff2List, pos);
    }

    
    public void ShowSoulEff(Vector3 pos)
    {
        ShowSoulEffect(_soulEffect, pos);
    }

    public void ShowCoinEff(Vector3 pos)
    {
        // The coroutine spawns three coin effects 0.1 s apart in unscaled time, so the burst still
        // plays while Time.timeScale is 0.
        StartCoroutine(ShowCoinEffProcess(pos));
    }

    public IEnumerator ShowCoinEffProcess(Vector3 pos)
    {
        for (int i = 0; i < 3; i++)
        {
            ShowCoinEffect(_coinEffect, pos);
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    // eff1List 생성
    void MakeEff1List()
    {
        // Clearing first keeps a repeated call from duplicating entries. Each child is expected to
        // carry an EffectObj, because GetComponent adds null otherwise and later scans would
        // dereference it.
        _eff1List.Clear();
        for (int i = 0; i < _eff1ListPool.childCount; i++)
        {
            _eff1List.Add(_eff1ListPool.GetChild(i).GetComponent<EffectObj>());
        }
    }

    // eff2List 생성
    void MakeEff2List()
    {
        _eff2List.Clear();
        for (int i = 0; i < _eff2ListPool.childCount; i++)
        {
            _eff2List.Add(_eff2ListPool.GetChild(i).GetComponent<EffectObj>());
        }
    }

    // comboEffList 생성
    void MakeComboEffList()
    {
        _comboEffect.Clear();
        for (int i = 0; i < _effComboPool.childCount; i++)
        {
            _comboEffect.Add(_effComboPool.GetChild(i).GetComponent<EffectComboText>());
        }
    }

    // soulEffectList 생성
    void MakeSoulEffList()
    {
        _soulEffect.Clear();
        for (int i = 0; i < _effSoulLine.childCount; i++)
        {
            _soulEffect.Add(_effSoulLine.GetChild(i).GetComponent<EffectGetLine>());
        }
    }

    // coin effect생성
    void MakeCoinEffList()
    {
        _coinEffect.Clear();
        for (int i = 0; i < _effcoinLine.childCount; i++)
        {
            _coinEffect.Add(_effcoinLine.GetChild(i).GetComponent<EffectGetLine>());
        }
    }

    // 공격 Effect 생성
    public void ShowEffect(List<EffectObj> TList, Vector3 pos)
    {
        // A return of -1 means every entry is busy; for example, with 5 children all in use the
        // request is dropped and only logged, not queued.
        int num = GetNowEffect(TList);

        //Null이 아니라면,
        if (num != -1)
        {
            TList[num].gameObject.SetActive(true);
            var obj = TList[num];
            // Scale is reset to 1 before SetInit so each reuse starts at the same size, however
            // the previous run left it.
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.SetInit(pos);
        }
        else
        {
            Debug.Log("No eff");
        }
    }
    
    //비어있는 effect의 index를 반환해주는 함수
    public int GetNowEffect(List<EffectObj> TList)
    {
        // First-fit linear scan that returns the lowest free index, so earlier children are reused
        // first; for example, flags [true, false, false] give 1.
        int result = -1;
        for (int i = 0; i < TList.Count; i++)
        {
            if (TList[i]._use == false)
            {
                result = i;
                break;
            }
        }
        return result;
    }

    public void ReturnEffect(EffectObj obj)
    {
        // Clearing _use makes the slot selectable again by GetNowEffect. Moving it to (-1000,
        // -1000) in local space keeps the inactive object out of view.
        obj._use = false;
        obj.gameObject.SetActive(false);
        obj.transform.transform.localPosition = new Vector3(-1000, -1000, 0);
    }

    //TextList 생성
    void MakeTextList()
    {
        _textList.Clear();
        for (int i = 0; i < _textListPool.childCount; i++)
        {
            _textList.Add(_textListPool.GetChild(i).GetComponent<TextObj>());
        }
    }

    //텍스트 생생.
    public void ShowText(Vector3 pos, int num, string colorCode="",bool critical=false)
    {
        //몇 번째 인덱스를 사용할 것인가.
        int tNum = GetNowTextObj();
        //Null이 아니라면,
        if (tNum != -1)
        {
            _textList[tNum].gameObject.SetActive(true);
            var obj = _textList[tNum];
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            // colorCode defaults to empty and critical to false; both are passed unchanged to
            // TextObj.SetInit.
            obj.SetInit(num, pos, colorCode, critical);
        }
        //Null일 경우:
        else
        {
            Debug.Log("No Text");
        }
    }
    //사용할 수있는 TextObj의 index를 return하는 함수.
    public int GetNowTextObj()
    {
        int result = -1;
        for (int i = 0; i <_textList.Count; i++)
        {
            if (_textList[i]._use == false)
            {
                result = i;
                break;
            }
        }
        return result;
    }

    public void ReturnTextObj(TextObj obj)
    {
        obj._use=false;
        obj.gameObject.SetActive(false);
        obj.transform.transform.localPosition = new Vector3(-1000, -1000, 0);
    }

    //코드의 이해를 쉽게하기 위해 ComboText와 GetCoin으로 구분함,
    //ShowComboText
    public void ShowComboText(int num) {
        // Round-robin: the slot at _nowComboNum is reused whether or not it is still showing, so
        // with 4 combo texts the fifth call restarts the first one.
        _comboEffect[_nowComboNum].gameObject.SetActive(true);
        _comboEffect[_nowComboNum].ShowEffect(num);
        _nowComboNum++;
        // Wraps the shared index to 0 once it passes the last element.
        if (_nowComboNum > _comboEffect.Count - 1) {
            _nowComboNum = 0;
        }
    }
    // 코인을 얻는 이펙트 =================================
    // 영혼 처리하는 함수
    public void ShowSoulEffect(List<EffectGetLine> TList, Vector3 pos)
    {
        int num = GetNowSoulEffect(TList);
        //Null이 아니라면,
        if (num != -1)
        {
            TList[num].gameObject.SetActive(true);
            var obj = TList[num];
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            // The effect starts at world position pos and is sent toward the soul target's x and
            // y, with z forced to 0.
            obj.transform.position = pos;
            obj.SetInit(new Vector3(_soulTarGet.position.x,_soulTarGet.position.y,0));
        }
        else
        {
            Debug.Log("No eff");
        }
    }
    //비어있는 effect의 index를 반환해주는 함수
    public int GetNowSoulEffect(List<EffectGetLine> TList)
    {
        int result = -1;
        for (int i = 0; i < TList.Count; i++)
        {
            // Reads the EffectGetLine field use, not _use, but follows the same first-fit rule as
            // GetNowEffect.
            if (TList[i].use == false)
            {
                result = i;
                break;
            }
        }
        return result;
    }

    // 코인 처리하는 함수
    public void ShowCoinEffect(List<EffectGetLine> TList, Vector3 pos)
    {
        // Uses the same logic as the soul path and differs only in list and target. With a pool of
        // 2, the third spawn of a ShowCoinEffProcess burst logs "No eff" if the first two are
        // still in flight.
        int num = GetNowCoinEffect(TList);

        //Null이 아니라면,
        if (num != -1)
        {
            TList[num].gameObject.SetActive(true);
            var obj = TList[num];
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.transform.position = pos;
            obj.SetInit(new Vector3(_coinTarGet.position.x, _coinTarGet.position.y, 0));
        }
        else
        {
            Debug.Log("No eff");
        }
    }
    //비어있는 effect의 index를 반환해주는 함수
    public int GetNowCoinEffect(List<EffectGetLine> TList)
    {
        int result = -1;
        for (int i = 0; i < TList.Count; i++)
        {
            if (TList[i].use == false)
            {
                result = i;
                break;
            }
        }
        return result;
    }
}
