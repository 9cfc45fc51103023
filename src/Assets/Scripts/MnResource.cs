/*
 * Fills the GameData singleton with game tables at startup. Awake registers this component with
 * GameData, and InitData is a coroutine that loads each name in _dataList as a TextAsset from
 * Resources, parses it as JSON and copies its rows into one of GameData's dictionaries. The
 * dictionary is chosen by the name's position in _dataList. Once every text table is done, it
 * reads StageData.dat from StreamingAssets and deserializes it into GameData.Instance.StageData.
 * Every step waits on the one before it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class MnResource : MonoBehaviour
{
    /// <summary>
    /// Holds only the table most recently parsed. Each SetGameData call overwrites it.
    /// </summary>
    private JsonData _jsonList;

    /// <summary>
    /// Order matters: position 0 fills enemies, 1 weapons, 2 bosses and 3 the stage list. A name at
    /// position 4 or later is parsed, but no case matches it, so nothing is stored.
    /// </summary>
    public List<string> _dataList = new List<string>();

    private void Awake()
    {
        // Other code reaches this loader through GameData.Instance, so GameData.Instance must
        // exist before this Awake runs.
        GameData.Instance.MnResource = this;
    }


    /// <summary>
    /// Must be started with StartCoroutine. Each yield return StartCoroutine waits for the nested
    /// coroutine to finish, so tables load one at a time and the binary stage data loads last. With
    /// an empty _dataList it goes straight to the stage data.
    /// </summary>
    public IEnumerator InitData()
    {
        for (int i = 0; i < _dataList.Count; i++)
        {
            yield return StartCoroutine(LoadTextData(i));
        }

        

        yield return StartCoroutine(LoadStageData());
    }

    public IEnumerator LoadStageData()
    {
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf 
            = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

        string path = Application.streamingAssetsPath;
        Debug.Log(path);

        // The result is the StreamingAssets folder path followed by "/StageData.dat".
        string _mainPath = string.Format("{0}{1}", path, "/StageData.dat");

        // On Android, StreamingAssets sits inside the packaged archive rather than on the file
        // system, so the bytes are fetched with a WWW request instead of System.IO.
        if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log(_mainPath);
            WWW www = new WWW(_mainPath);
            yield return www;

            byte[] FileBytes = www.bytes;
            System.IO.MemoryStream MS2 = new System.IO.MemoryStream(FileBytes);

            // The cast only succeeds if the file holds a serialized Dictionary<int,
            // GameData.StageInfo>. Any other stored type throws InvalidCastException.
            GameData.Instance.StageData = (Dictionary<int, GameData.StageInfo>)bf.Deserialize(MS2);
            Debug.Log("스테이지 데이터 로드 완료.");
        }
        else
        {
            // On other platforms a missing file is only logged. StageData then keeps whatever
            // value it had before.
            if (System.IO.File.Exists(_mainPath))
            {
                byte[] FileBytes = System.IO.File.ReadAllBytes(Application.streamingAssetsPath + "/StageData.dat");
                System.IO.MemoryStream MS2 = new System.IO.MemoryStream(FileBytes);

                GameData.Instance.StageData = (Dictionary<int, GameData.StageInfo>)bf.Deserialize(MS2);
                Debug.Log("스테이지 데이터 로드 완료.");
            }
            else
            {
                Debug.Log("데이터가 존재하지 않음.");
            }
        }



        // Waits one more frame before InitData continues.
        yield return null;
    }

    /// <summary>
    /// num does two jobs: it picks the resource name and tells SetGameData which table to fill. If
    /// Resources.Load finds nothing, t is null and reading t.text throws.
    /// </summary>
    public IEnumerator LoadTextData(int num)
    {
        string _fileName = _dataList[num];
        TextAsset t = (TextAsset)Resources.Load(_fileName, typeof(TextAsset));
        // t is not a YieldInstruction, so this only delays one frame.
        yield return t;

        yield return StartCoroutine(SetGameData(num, t.text));

    }

    public IEnumerator SetGameData(int num, string jsonString)
    {
        // The JSON is expected to be an array of objects. Each field is read with ToString and
        // converted through GameData's StringToInt and StringToFloat helpers.
        _jsonList = JsonMapper.ToObject(jsonString);

        switch (num)
        {
            case 0:
                // Clearing first lets InitData run again without Dictionary.Add throwing on keys
                // from the earlier load. A repeated index within one file still throws
                // ArgumentException.
                GameData.Instance._enemyList.Clear();
                for (int i = 0; i < _jsonList.Count; i++)
                {
                    GameData.EnemyList _clData = new GameData.EnemyList();
                    
                    _clData.index = GameData.Instance.StringToInt(_jsonList[i]["index"].ToString());
                    _clData.name = _jsonList[i]["name"].ToString();
                    _clData.CharHP = GameData.Instance.StringToFloat(_jsonList[i]["CharHP"].ToString());
                    _clData.CharAT = GameData.Instance.StringToFloat(_jsonList[i]["CharAT"].ToString());
                    _clData.CharAS = GameData.Instance.StringToFloat(_jsonList[i]["CharAS"].ToString());
                    _clData.CharHL = GameData.Instance.StringToFloat(_jsonList[i]["CharHL"].ToString());

                    GameData.Instance._enemyList.Add
                        (_clData.index, _clData);                    
                }
                Debug.Log("Enemy Data Loaded..");
                break;

            case 1:
                GameData.Instance._weaponList.Clear();
                for (int i = 0; i < _jsonList.Count; i++)
                {
                    GameData.WeaponList _clData = new GameData.WeaponList();

                    _clData.index = GameData.Instance.StringToInt(_jsonList[i]["index"].ToString());
                    _clData.name = _jsonList[i]["name"].ToString();
                    _clData.AT = GameData.Instance.StringToFloat(_jsonList[i]["AT"].ToString());
                    _clData.ATMax = GameData.Instance.StringToFloat(_jsonList[i]["ATMax"].ToString());
                    _clData.AS = GameData.Instance.StringToFloat(_jsonList[i]["AS"].ToString());
                    _clData.BulletType = GameData.Instance.StringToInt(_jsonList[i]["BulletType"].ToString());
                    _clData.Bullet = GameData.Instance.StringToInt(_jsonList[i]["Bullet"].ToString());
                    _clData.BulletMax = GameData.Instance.StringToInt(_jsonList[i]["BulletMax"].ToString());
                    _clData.Explosion = GameData.Instance.StringToInt(_jsonList[i]["Explosion"].ToString());
                    _clData.Penetrate = GameData.Instance.StringToInt(_jsonList[i]["Penetrate"].ToString());
                    _clData.Bounce = GameData.Instance.StringToInt(_jsonList[i]["Bounce"].ToString());
                    

                    GameData.Instance._weaponList.Add
                        (_clData.index, _clData);
                }
                Debug.Log("Weapon List Data Loaded..");
                break;

            // Cases are matched by value, so their order in the source has no effect: case 3 is
            // placed before case 2 but only runs for num 3.
            case 3:
                GameData.Instance._stageList.Clear();
                for (int i = 0; i < _jsonList.Count; i++)
                {
                    GameData.StageList _clData = new GameData.StageList();

                    _clData.stage = GameData.Instance.StringToInt(_jsonList[i]["stage"].ToString());
                    _clData.HpClear = GameData.Instance.StringToFloat(_jsonList[i]["HpClear"].ToString());
                    _clData.ShotClear = GameData.Instance.StringToInt(_jsonList[i]["ShotClear"].ToString());
                    _clData.ComboClear = GameData.Instance.StringToInt(_jsonList[i]["ComboClear"].ToString());
                    _clData.NomalClearReward = GameData.Instance.StringToInt(_jsonList[i]["NomalClearReward"].ToString());
                    _clData.PerfectClearReward = GameData.Instance.StringToInt(_jsonList[i]["PerfectClearReward"].ToString());


                    // Stage rows are keyed by their stage number rather than by an index field.
                    GameData.Instance._stageList.Add(_clData.stage, _clData);
                }
                Debug.Log("Stage List Data Loaded..");
                break;

            case 2:
                GameData.Instance._bossList.Clear();
                for (int i = 0; i < _jsonList.Count; i++)
                {
                    GameData.BossList _clData = new GameData.BossList();

                    _clData.index  = GameData.Instance.StringToInt(_jsonList[i]["index"].ToString());
                    _clData.name = _jsonList[i]["name"].ToString();
                    _clData.CharHP = GameData.Instance.StringToFloat(_jsonList[i]["CharHP"].ToString());
                    _clData.CharAT = GameData.Instance.StringToFloat(_jsonList[i]["CharAT"].ToString());
                    _clData.CharAS = GameData.Instance.StringToFloat(_jsonList[i]["CharAS"].ToString());
                    _clData.CharHL = GameData.Instance.StringToFloat(_jsonList[i]["CharHL"].ToString());

                    // Boss rows use the same fields as enemy rows, but they go into a separate
                    // dictionary keyed by index.
                    GameData.Instance._bossList.Add(_clData.index, _clData);
                }
                Debug.Log("Boss Data Loaded..");
                break;
        }


        



        // Yields once more, so the caller's wait ends on the next frame.
        yield return null;
    }

}
