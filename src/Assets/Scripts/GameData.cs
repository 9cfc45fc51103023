/*
 * Holds global game state in a lazily created singleton: manager references, the table
 * dictionaries and the player save. PlayerData and its nested types are serialized with
 * BinaryFormatter to one file under persistentDataPath. SaveData overwrites that file, and
 * LoadData either reads it back or builds fresh defaults. LoadData calls GameMN, AmmoMN, SkillMN
 * and UIMN, so those references must be assigned before it runs. ChkToday combines the server time
 * with PlayerPrefs to detect the first call on a new day.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// 게임 전역 데이터와 매니저 참조, 플레이어 세이브를 관리합니다.
/// </summary>
public class GameData
{
    static GameData _instance;
    /// <summary>
    /// Created on first access and never replaced, so every caller shares this one instance for the
    /// life of the process.
    /// </summary>
    public static GameData Instance { get { if (_instance == null) _instance = new GameData(); return _instance; } }

    // 매니저
    public MnGame GameMN;
    public MnStage StageMN;
    public MnUI UIMN;
    public MnSound SoundMN;
    public MnSocial SocialMN;
    public MnResource MnResource;
    public MnFirebase _firebaseMN;
    public AdsManager _adsManager;
    public MnReward RewardMN;
    public MnAmmo AmmoMN;
    public MnSkill SkillMN;
    public MnFire FireMN;
    public MnTouch TouchMN;
    public MnEffect EffectMN;
    public MnSlot SlotMN;
    public MnTutorial _tutorialMN;
    public FacebookMN _facebookMN;
    public InAppPurchase _inappPurchaseMN;

    // 데이터
    public PlayerData _playerData = new PlayerData();
    public Dictionary<int, StageInfo> StageData = new Dictionary<int, StageInfo>();
    public Dictionary<int, StageList> _stageList = new Dictionary<int, StageList>();
    public Dictionary<int, EnemyList> _enemyList = new Dictionary<int, EnemyList>();
    public Dictionary<int, BossList> _bossList = new Dictionary<int, BossList>();
    public Dictionary<int, WeaponList> _weaponList = new Dictionary<int, WeaponList>();

    public DateTime _serverTime;
    /// <summary>
    /// Evaluated once when the singleton is created, so it reflects whether a save file existed at
    /// that moment, not after a later SaveData.
    /// </summary>
    public bool _firstUser = !File.Exists(SavePath);
    public int _nowStage;
    public int _nowCombo;
    public int _nowReelAds;
    public float _interAdsRate = 0.3f;
    public string _userCode = string.Empty;
    public int escapeState = -1;
    public bool cloudSave;

    [Serializable]
    public struct AmmoType
    {
        public int amount;
        public int lv;
    }

    [Serializable]
    public struct StageMyList
    {
        public int stage;
        public float HpRate;
        public int ComboNum;
        public int ShotNum;
        public int Clear;
        public int HpClear;
        public int ComboClear;
        public int ShotClear;
    }

    public class StageList
    {
        public int stage;
        public float HpClear;
        public int ShotClear;
        public int ComboClear;
        public int NomalClearReward;
        public int PerfectClearReward;
    }

    public class EnemyList
    {
        public int index;
        public string name;
        public float CharHP;
        public float CharAT;
        public float CharAS;
        public float CharHL;
    }

    public class BossList : EnemyList
    {
    }

    public class WeaponList
    {
        public int index;
        public string name;
        public float AT;
        public float ATMax;
        public float AS;
        public int BulletType;
        public int Bullet;
        public int BulletMax;
        public int Explosion;
        public int Penetrate;
        public int Bounce;
    }

    [Serializable]
    public class StageInfo
    {
        public List<List<int>> waveList = new List<List<int>>(); // 웨이브당 6칸, 빈칸 -1
        public int bossNum;
        public int totalNum; // 모든 웨이브의 몬스터 수
    }

    /// <summary>
    /// Field defaults here are what a new user gets, since LoadData builds a fresh PlayerData when
    /// no save exists. BinaryFormatter matches fields by name, so renaming or retyping them affects
    /// reading existing saves. Any new type stored here must also be listed in MnReward's
    /// SaveBinder, or cloud restores will throw.
    /// </summary>
    [Serializable]
    public class PlayerData
    {
        public int _nowStage = 1;
        public long _totCoin;
        public long _totDia;
        public long _totSoul;
        public long _totScore;
        public int _charAtLV = 1;
        public int _charAnLV = 1;
        public int _charHpLV = 1;
        public int _charAsLV = 1;
        public int _charRsLV = 1;
        public int _charDfLV = 1;
        public int _charCrLV = 1;
        public int _charCvLV = 1;
        public int _charDaLV = 1;
        public int _charDlLV = 1;
        public int _charCzLV = 1;
        public int _charHoLV = 1;
        public int _charLuLV = 1;
        public int _charBo1LV = 1;
        public int _charBo2LV = 1;
        public Dictionary<int, AmmoType> _ammoData = new Dictionary<int, AmmoType>();
        public List<int> _ammoNowSet = new List<int> { 0 };
        /// <summary>
        /// One flag per special product; RewardProcess sets index count - 4 to 1, so count 4 sets
        /// index 0.
        /// </summary>
        public List<int> _specialProduct = new List<int> { 0, 0, 0, 0, 0 };
        public Dictionary<int, StageMyList> _stageMyList = new Dictionary<int, StageMyList>();
        public double _totalDailyTime;
        public float _totalPlayTime;
        public bool _batteryOnOff;
        public bool _notifiOnOff = true;
        public bool _tutorialDone;
        public bool removeAds;
        public int _sociakLoginType;
        /// <summary>
        /// Holds the yyyy-MM-dd HH:mm text of the last upload, or whatever time string
        /// CheckUserData read from the cloud.
        /// </summary>
        public string cloudSaveData = string.Empty;
    }

    /// <summary>
    /// UploadUserData reads this same file as raw bytes and sends it as Base64, so the cloud copy
    /// is the exact serialized save.
    /// </summary>
    public static string SavePath => Path.Combine(Application.persistentDataPath, "PlayerData.dat");

    public void SaveData()
    {
        // File.Create truncates any existing save, so the file holds only the latest PlayerData.
        using (FileStream fs = File.Create(SavePath))
        {
            new BinaryFormatter().Serialize(fs, _playerData);
        }
    }

    public IEnumerator LoadData()
    {
        if (File.Exists(SavePath))
        {
            using (FileStream fs = File.OpenRead(SavePath))
            {
                _playerData = (PlayerData)new BinaryFormatter().Deserialize(fs);
            }
            Debug.Log("세이브 데이터를 불러왔습니다.");
        }
        else
        {
            Debug.Log("새로운 유저입니다.");
            _playerData = new PlayerData();
            // Defaults are applied after _playerData is replaced, so SetDefaultData works on the
            // new object.
            GameMN.SetDefaultData();
        }

        // These run for both loaded and new data, once _playerData is final.
        AmmoMN.InitAmmoTypeData();
        SkillMN.InitData();
        AmmoMN.ShowDefaultMisileData();
        UIMN.DrawUserInfo();
        yield return null;
    }

    /// <summary>
    /// 서버 시간 기준 새로운 날이면 한번만 true.
    /// </summary>
    public bool ChkToday()
    {
        // The key is the server date as yyyyMMdd, so the time of day is ignored. The first call on
        // a new day stores the key and returns true; later calls that day return false.
        string today = _serverTime.ToString("yyyyMMdd");
        if (PlayerPrefs.GetString("LastDay") == today)
        {
            return false;
        }
        PlayerPrefs.SetString("LastDay", today);
        return true;
    }

    public int StringToInt(string value)
    {
        // TryParse leaves rtn at 0 on failure, so null, empty or malformed text all give 0. The
        // invariant culture keeps results independent of the device locale.
        int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int rtn);
        return rtn;
    }

    public float StringToFloat(string value)
    {
        // Same as StringToInt: unparsable text gives 0f, and a dot is the decimal separator on
        // every device.
        float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float rtn);
        return rtn;
    }
}
