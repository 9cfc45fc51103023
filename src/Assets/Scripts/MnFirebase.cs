/*
 * Connects the game to Firebase: the Realtime Database for version data, cloud saves, the mailbox
 * and purchase records; Analytics for events; and Auth for Facebook sign-in. GetGameData uses the
 * default database instance directly. Everything else needs InitFirebase first, which sets
 * _reference and creates a persistent user code. Reads run as coroutines that poll their task with
 * WaitUntil, so results are handled on the main thread and reported through GameMN, UIMN or the
 * mail row objects. Writes call SetValueAsync without waiting on the returned task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Firebase.Auth;
using Firebase.Analytics;
using Firebase.Database;

/// <summary>
/// 파이어베이스 연동 (버젼, 클라우드 세이브, 우편함, 로그, 페이스북 로그인).
/// 데이터베이스 : GameData/{AndroidVersion,IosVersion,IosCheck}, Users/{코드}/{data,time,info,crack},
///               Notice/{코드}/{번호}/{type,value,msg}, Purchase/{코드}/{거래번호}
/// </summary>
public class MnFirebase : MonoBehaviour
{
    public bool uploadDataChk;
    public GameObject _rewardObj;
    public Transform _rewardPool;

    DatabaseReference _reference;

    void Awake()
    {
        GameData.Instance._firebaseMN = this;
    }

    DatabaseReference UserRef()
    {
        return _reference.Child("Users").Child(GameData.Instance._userCode);
    }

    /// <summary>
    /// Returns the child's value as text, or def when the snapshot is null (a failed read) or the
    /// key is missing; for example, a missing IosCheck yields "0".
    /// </summary>
    static string Value(DataSnapshot snap, string key, string def)
    {
        DataSnapshot c = snap?.Child(key);
        return c != null && c.Exists ? c.Value.ToString() : def;
    }

    // 게임 버젼 체크
    public void GetGameData()
    {
        StartCoroutine(GetGameDataProcess());
    }

    IEnumerator GetGameDataProcess()
    {
        var task = FirebaseDatabase.DefaultInstance.RootReference.Child("GameData").GetValueAsync();
        yield return new WaitUntil(() => task.IsCompleted);

        string ver = GameData.Instance.GameMN._gameVersion;
        // On a failed read snap is null, so both versions fall back to the local game version and
        // IosCheck to "0". GameVersionChk then compares the local version with itself.
        DataSnapshot snap = task.IsFaulted ? null : task.Result;
        GameData.Instance.GameMN.GameVersionChk(Value(snap, "IosVersion", ver), Value(snap, "AndroidVersion", ver), Value(snap, "IosCheck", "0"));
    }

    public IEnumerator InitFirebase()
    {
        _reference = FirebaseDatabase.DefaultInstance.RootReference;

        if (!PlayerPrefs.HasKey("UserCode"))
        {
            // A GUID in N format is 32 hex digits; the first 8, upper-cased, become the user code.
            // It is stored so later launches reuse it.
            PlayerPrefs.SetString("UserCode", Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper());
        }
        GameData.Instance._userCode = PlayerPrefs.GetString("UserCode");
        GameData.Instance.GameMN.SetUserCode();
        PlayLogEvent("GameStart");
        yield return null;
    }

    // 클라우드 데이터 체크
    public IEnumerator CheckUserData()
    {
        var task = UserRef().Child("time").GetValueAsync();
        yield return new WaitUntil(() => task.IsCompleted);

        GameData.Instance.cloudSave = !task.IsFaulted;
        // A successful read with no time node means nothing was uploaded yet, so uploadDataChk
        // flags a first upload. Short-circuiting keeps task.Result from being read after a fault,
        // and a fault turns cloud save off.
        uploadDataChk = GameData.Instance.cloudSave && !task.Result.Exists;
        if (GameData.Instance.cloudSave && !uploadDataChk)
        {
            GameData.Instance._playerData.cloudSaveData = task.Result.Value.ToString();
            GameData.Instance.GameMN.ShowCloudSaveTime();
        }

        // The daily check runs only after the cloud state above is set, and social start is marked
        // done only after the daily check finishes.
        yield return StartCoroutine(GameData.Instance.GameMN.DailyCheck());
        GameData.Instance.GameMN.SetStartSocialDoneDone();
    }

    public void UploadUserData()
    {
        string time = GameData.Instance._serverTime.ToString("yyyy-MM-dd HH:mm");
        GameData.Instance._playerData.cloudSaveData = time;
        // Saving first puts the new time into the file, so the uploaded bytes and the time node
        // carry the same label.
        GameData.Instance.SaveData();

        UserRef().Child("data").SetValueAsync(Convert.ToBase64String(File.ReadAllBytes(GameData.SavePath)));
        UserRef().Child("time").SetValueAsync(time);
        uploadDataChk = false;
        Debug.Log("클라우드 세이브 완료 : " + time);
        GameData.Instance.GameMN.ShowCloudSaveTime();
    }

    public void UpdateUserData()
    {
        GameData.PlayerData p = GameData.Instance._playerData;
        UserRef().Child("info").SetValueAsync(new Dictionary<string, object>
        {
            { "stage", p._nowStage }, { "coin", p._totCoin }, { "dia", p._totDia }, { "soul", p._totSoul },
            { "login", GameData.Instance._serverTime.ToString("yyyy-MM-dd HH:mm") }
        });
    }

    // 우편함
    public void GetNoticeData()
    {
        StartCoroutine(GetNoticeDataProcess());
    }

    IEnumerator GetNoticeDataProcess()
    {
        var task = _reference.Child("Notice").Child(GameData.Instance._userCode).GetValueAsync();
        yield return new WaitUntil(() => task.IsCompleted);
        if (task.IsFaulted)
        {
            yield break;
        }

        // Old rows are removed before rebuilding so repeated opens don't duplicate mail. On a
        // failed read the method exits above, leaving the old rows in place.
        foreach (Transform t in _rewardPool)
        {
            Destroy(t.gameObject);
        }

        foreach (DataSnapshot msg in task.Result.Children)
        {
            GameObject obj = Instantiate(_rewardObj);
            obj.name = "Mail_" + msg.Key;
            obj.transform.parent = _rewardPool;
            obj.transform.localScale = Vector3.one;
            // Each child key becomes the mail index that SetRewardDone later removes. A missing
            // type defaults to 0, value to "0" and msg to empty.
            obj.GetComponent<RewardObj>().SetData(msg.Key, GameData.Instance.StringToInt(Value(msg, "type", "0")), Value(msg, "value", "0"), Value(msg, "msg", string.Empty));
        }
        _rewardPool.GetComponent<UIGrid>().Reposition();
    }

    public IEnumerator SetRewardDone(string index, RewardObj obj)
    {
        var task = _reference.Child("Notice").Child(GameData.Instance._userCode).Child(index).RemoveValueAsync();
        yield return new WaitUntil(() => task.IsCompleted);

        // The loading overlay closes whether or not the removal succeeded; only a successful
        // removal calls GetDataDone on the row.
        GameData.Instance.UIMN.OpenLoading(false);
        if (task.IsFaulted)
        {
            yield break;
        }
        obj.GetDataDone();
    }

    // 로그
    public void StageLogEvent(string stage, float value)
    {
        // For example, stage "3" logs event Stage3 with parameter clear set to value.
        FirebaseAnalytics.LogEvent("Stage" + stage, "clear", value);
    }

    public void PlayLogEvent(string name)
    {
        FirebaseAnalytics.LogEvent(name);
    }

    // 크랙 유저 표시
    public void UpdateDataProcess(bool crack)
    {
        UserRef().Child("crack").SetValueAsync(crack);
    }

    public void UploadPurchaseLog(bool valid, string price, string product, string transactionID)
    {
        // Keyed by transaction ID, so logging the same transaction again overwrites its record
        // instead of adding one.
        _reference.Child("Purchase").Child(GameData.Instance._userCode).Child(transactionID).SetValueAsync(new Dictionary<string, object>
        {
            { "valid", valid }, { "price", price }, { "product", product }, { "time", GameData.Instance._serverTime.ToString("yyyy-MM-dd HH:mm") }
        });
    }

    // 페이스북 로그인
    public void FacebookLoginProcess(string token)
    {
        StartCoroutine(FacebookLoginStep(token));
    }

    IEnumerator FacebookLoginStep(string token)
    {
        var task = FirebaseAuth.DefaultInstance.SignInWithCredentialAsync(FacebookAuthProvider.GetCredential(token));
        yield return new WaitUntil(() => task.IsCompleted);

        if (task.IsFaulted || task.IsCanceled)
        {
            FacebookLoginFailed();
            yield break;
        }

        Debug.Log("Firebase 로그인 : " + task.Result.UserId);
        // This path sets login type 1 and saves before telling GameMN the social start is done.
        GameData.Instance._playerData._sociakLoginType = 1;
        GameData.Instance.SaveData();
        GameData.Instance.GameMN.SetStartSocialDone();
    }

    public void FacebookLoginFailed()
    {
        GameData.Instance.UIMN.OpenToast(Localization.Get("UI67"));
    }
}
