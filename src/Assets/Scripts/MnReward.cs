/*
 * Pays out rewards and routes purchases. The supply box is worth 100 coins per current stage;
 * CheckSupplyAmountDone pays it once and ChargeAdsSupply pays it twice. Rewarded ads are started
 * by setting rewardType on the ads manager before calling CallRewardAds. BuyProduct remembers the
 * product number so that PurchaseCallBack can pay it through RewardProcess, which updates
 * PlayerData, saves and redraws. Reward type 4 instead restores a cloud save and restarts the
 * game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Firebase.Database;

/// <summary>
/// 보상 처리 (보급상자, 전투 보급, 구매, 우편함).
/// </summary>
public class MnReward : MonoBehaviour
{
    public double _saveDailyTimer;
    public string _dataPath;
    public int _supplyReward;

    int _buyNum;

    void Awake()
    {
        GameData.Instance.RewardMN = this;
    }

    // 구매 확인 (광고제거, 스페셜 상품)
    public void ItemPurchaseChk()
    {
        Debug.Log("광고제거 : " + GameData.Instance._playerData.removeAds);
        if (GameData.Instance.GameMN.CheckSpEnable())
        {
            GameData.Instance.GameMN.ShowSpGift();
        }
    }

    // 보급상자
    public void InitSupplyBox()
    {
        // For example, at stage 7 the box is worth 700 coins. The value is recomputed from the
        // current stage each time this runs.
        _supplyReward = 100 * GameData.Instance._playerData._nowStage;
        GameData.Instance.UIMN._uiLabel[27].text = string.Format(Localization.Get("UI74"), _supplyReward);
    }

    public void CheckSupplyAmountDone()
    {
        GetSupply(1);
    }

    public void ShowAdsSupply()
    {
        GameData.Instance._adsManager.rewardType = 7;
        GameData.Instance.UIMN.OpenLoading(true);
        GameData.Instance._adsManager.CallRewardAds();
    }

    public void ChargeAdsSupply()
    {
        GetSupply(2);
    }

    void GetSupply(int times)
    {
        int coin = _supplyReward * times;
        GameData.Instance._playerData._totCoin += coin;
        // The daily timer is copied into the save before SaveData, so the stored time matches this
        // claim.
        GameData.Instance._playerData._totalDailyTime = _saveDailyTimer;
        GameData.Instance.SaveData();
        GameData.Instance.UIMN.DrawCoinInfo();
        GameData.Instance.UIMN.CloseSupplyBox();
        GameData.Instance.UIMN.OpenToast(string.Format(Localization.Get("UI108"), coin));

        // After the payout, GameMN's auto flag and real-time counter are cleared, and the supply
        // box check restarts with 0.
        GameData.Instance.GameMN.chkSupplyAuto = false;
        GameData.Instance.GameMN._realTimeSave = 0f;
        GameData.Instance.GameMN.CheckSupplyBoxStart(0);
    }

    // 전투 보급 (광고 보상 8~10)
    public void PlaySupplyAds(int num)
    {
        // For example, num 1 sets reward type 9.
        GameData.Instance._adsManager.rewardType = 8 + num;
        GameData.Instance._adsManager.CallRewardAds();
    }

    public void PlaySupplyResultDone()
    {
        GameData.Instance.SoundMN.PlayEffectSound(9);
        GameData.Instance._firebaseMN.PlayLogEvent("SupplyPlayDone");
    }

    public void PlaySupplyCancle()
    {
        GameData.Instance.StageMN.PlaySupplyGo();
    }

    public void PlaySupplyEnd()
    {
        PlaySupplyCancle();
    }

    // 구매 (3번 보상의 상품 번호 : 0 광고제거, 1~3 다이아, 4 special_a, 5 special_s)
    public void BuyProduct(int num)
    {
        // PurchaseCallBack reads _buyNum later, so a second BuyProduct before the callback
        // replaces the first number.
        _buyNum = num;
        switch (num)
        {
            case 0:
                GameData.Instance._inappPurchaseMN.BuyProductID(0, true);
                break;
            case 1:
            case 2:
            case 3:
                // Diamond packs 1 to 3 map to store indices 0 to 2. Specials 4 and 5 map to 1 and
                // 2 and pass true, as product 0 does. Any other number buys nothing but is still
                // stored.
                GameData.Instance._inappPurchaseMN.BuyProductID(num - 1);
                break;
            case 4:
            case 5:
                GameData.Instance._inappPurchaseMN.BuyProductID(num - 3, true);
                break;
        }
    }

    public void PurchaseCallBack()
    {
        RewardProcess(3, _buyNum);
    }

    public void GetRemoveAdsDone()
    {
        GameData.Instance._playerData.removeAds = true;
        GameData.Instance.SaveData();
        GameData.Instance._adsManager._admobMN.SetBannerState();
    }

    // 보상 지급 (0 코인, 1 다이아, 2 소울, 3 상품, 4 세이브 복원)
    public void RewardProcess(int type, int count)
    {
        GameData.PlayerData p = GameData.Instance._playerData;
        switch (type)
        {
            case 0:
                p._totCoin += count;
                break;
            case 1:
                p._totDia += count;
                break;
            case 2:
                p._totSoul += count;
                break;
            case 3:
                switch (count)
                {
                    case 0:
                        // GetRemoveAdsDone saves on its own and updates the banner; the shared
                        // save below runs again afterwards.
                        GetRemoveAdsDone();
                        break;
                    case 1:
                        p._totDia += 50;
                        break;
                    case 2:
                        p._totDia += 120;
                        break;
                    case 3:
                        p._totDia += 600;
                        break;
                    case 4:
                    case 5:
                    case 6:
                        p._specialProduct[count - 4] = 1;
                        GameData.Instance.GameMN.CheckSpEnable();
                        break;
                }
                break;
            case 4:
                // Returns early because the coroutine saves and restarts on success, so the shared
                // save, redraw and toast below are skipped.
                StartCoroutine(RestoreSave());
                return;
        }

        GameData.Instance.SaveData();
        GameData.Instance.UIMN.DrawUserInfo();
        GameData.Instance.UIMN.OpenToast(Localization.Get("UI68"));
    }

    IEnumerator RestoreSave()
    {
        // _dataPath is read as a path from the database root. Its data child holds the Base64 save
        // text that UploadUserData writes.
        var task = FirebaseDatabase.DefaultInstance.RootReference.Child(_dataPath).Child("data").GetValueAsync();
        yield return new WaitUntil(() => task.IsCompleted);

        // A failed read or a missing node shows an error toast and leaves local data unchanged.
        if (task.IsFaulted || !task.Result.Exists)
        {
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI69"));
            yield break;
        }

        using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(task.Result.Value.ToString())))
        {
            // The binder rejects every type outside its list, so a save containing any other type
            // throws here instead of yielding PlayerData.
            GameData.Instance._playerData = (GameData.PlayerData)new BinaryFormatter { Binder = new SaveBinder() }.Deserialize(ms);
        }
        // The restored data is written to disk before Restart, so the file and memory match.
        GameData.Instance.SaveData();
        GameData.Instance.GameMN.Restart();
    }

    public void GetDataDone(GameObject row)
    {
        Destroy(row);
    }

    // 서버의 세이브는 플레이어 데이터의 타입만 읽습니다.
    class SaveBinder : SerializationBinder
    {
        /// <summary>
        /// Covers PlayerData, its structs and collections, and the int comparer type that
        /// Dictionary serializes along with its entries.
        /// </summary>
        static readonly Type[] _types =
        {
            typeof(GameData.PlayerData), typeof(GameData.AmmoType), typeof(GameData.StageMyList), typeof(List<int>),
            typeof(Dictionary<int, GameData.AmmoType>), typeof(KeyValuePair<int, GameData.AmmoType>),
            typeof(Dictionary<int, GameData.StageMyList>), typeof(KeyValuePair<int, GameData.StageMyList>), EqualityComparer<int>.Default.GetType()
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Type.GetType returns null for a name it cannot resolve, and null is not in the list,
            // so unknown names also throw.
            Type t = Type.GetType(typeName + ", " + assemblyName);
            if (Array.IndexOf(_types, t) < 0)
            {
                throw new SerializationException(typeName);
            }
            return t;
        }
    }
}
