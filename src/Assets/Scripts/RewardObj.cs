/*
 * Displays one reward message and claims it. SetData stores the entry's index, type and amount or
 * code and fills the two labels. GetData starts the claim through the Firebase manager behind a
 * loading screen. GetDataDone then hands the stored type, amount and code, along with this object,
 * to the reward manager.
 */
using UnityEngine;

/// <summary>
/// 보상 메시지를 관리합니다.
/// </summary>
public class RewardObj : MonoBehaviour
{
    public UILabel title;
    public UILabel text;

    public string _index; // 리스트에서의 현재 위치
    public int _type; // 메시지의 타입
    public int _count; // 보상량
    public string _code; // 코드
    public string _text; // 개발자가 전달하고자 하는 메시지

    private void Start()
    {

    }

    private void Update()
    {

    }

    /// <summary>
    /// 데이터 로드 - 타입과 값 기록
    /// </summary>
    public void SetData(string index, int typ, string value, string msg)
    {
        Debug.Log("데이터를 연동해줍니다.");
        Debug.Log(typ);

        _index = index;

        _type = typ;

        // Type 4 carries a code string instead of an amount; for every other type, value is parsed
        // into _count.
        if (typ != 4)
        {
            _count = GameData.Instance.StringToInt(value);
        }
        else
        {
            _code = value;
        }

        _text = msg;

        // A message longer than one character replaces the default UI23 title for types 0 to 2.
        bool chk = _text.Length > 1;

        switch (_type)
        {
            case 0:
                if (chk)
                {
                    title.text = _text;
                    text.text = string.Format(Localization.Get("UI74"), value);
                }
                else
                {
                    title.text = Localization.Get("UI23");
                    text.text = string.Format(Localization.Get("UI74"), value);
                }
                break;
            case 1:
                if (chk)
                {
                    title.text = _text;
                    text.text = string.Format(Localization.Get("UI75"), value);
                }
                else
                {
                    title.text = Localization.Get("UI23");
                    text.text = string.Format(Localization.Get("UI75"), value);
                }
                break;
            case 2:
                if (chk)
                {
                    title.text = _text;
                    text.text = string.Format(Localization.Get("UI76"), value);
                }
                else
                {
                    title.text = Localization.Get("UI23");
                    text.text = string.Format(Localization.Get("UI76"), value);
                }
                break;
            case 3:
                // Type 3 picks a fixed title by _count; for example, _count 2 shows UI169 followed
                // by 120. Counts outside 0 to 6 leave both labels as they were.
                switch (_count)
                {
                    case 0:
                        title.text = Localization.Get("UI240");
                        text.text = string.Empty;
                        break;

                    case 1:
                        title.text = Localization.Get("UI169") + " " + "50";
                        text.text = string.Empty;
                        break;

                    case 2:
                        title.text =  Localization.Get("UI169") + " " + "120";
                        text.text = string.Empty;
                        break;

                    case 3:
                        title.text = Localization.Get("UI169") + " " + "600"; //24시간 할인 보상 3
                        text.text = string.Empty;
                        break;

                    case 4:
                        title.text = Localization.Get("UI213");
                        text.text = Localization.Get("UI216");
                        break;

                    case 5:
                        title.text = Localization.Get("UI214");
                        text.text = Localization.Get("UI217");
                        break;

                    case 6:
                        title.text = Localization.Get("UI289");
                        text.text = string.Empty;
                        break;
                }
                break;

            case 4:
                title.text = Localization.Get("UI282");
                text.text = Localization.Get("UI283");
                break;
        }
    }

    public void GetData()
    {
        Debug.Log("메시지 받기 처리를 시작합니다.");

        // Shows the loading screen and starts the Firebase coroutine with this entry's index and
        // this object.
        GameData.Instance.UIMN.OpenLoading(true);
        StartCoroutine(GameData.Instance._firebaseMN.SetRewardDone(_index, this));
    }

    public void GetDataDone()
    {
        // _code is only assigned for type 4, so for other types the reward manager receives
        // whatever _code held before.
        GameData.Instance.RewardMN._dataPath = _code;
        GameData.Instance.RewardMN.RewardProcess(_type, _count);
        GameData.Instance.RewardMN.GetDataDone(gameObject);
    }
}
