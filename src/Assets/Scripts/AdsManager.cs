/*
 * Connects game code to the _admobMN ad wrapper for interstitial and rewarded ads, and registers
 * itself on GameData.Instance in Awake. Callers set rewardType first, then ask for a rewarded ad.
 * Showing the ad sets timeScale to 0. When the ad finishes, Callback starts CallBackDone, which
 * waits 0.2 real seconds and then switches on err and rewardType. err 0 restores time, grants the
 * reward and logs an analytics event. err 1 runs a per-type fallback instead. Interstitials are
 * skipped for players with removeAds, and in-game ones also need a stage check and a random roll.
 */
using UnityEngine;
using System.Collections;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Ad wrapper that every display and readiness call goes through.
    /// </summary>
    public AdsAdmob _admobMN;

    public bool _showInterAds;
	/// <summary>
	/// Chooses the branch CallBackDone takes. -1 matches no case, so nothing is granted until a
	/// caller sets a value such as 2 to 5 from AmmoTypeObj.
	/// </summary>
	public int rewardType = -1;

    void Awake()
    {
        // Awake runs before any Start, so Start methods elsewhere can reach this manager through
        // GameData.Instance._adsManager.
        GameData.Instance._adsManager = this;
    }

    // Use this for initialization
    void Start()
    {

	}

    public void InitAds()
	{

		// Only used for its side effect. ChkRewardAds requests a rewarded video when none is
		// loaded, and the returned bool is discarded.
		ChkRewardAds();
	}

    public void CallInterAds()
    {
        // Players with removeAds never see interstitials.
        if (!GameData.Instance._playerData.removeAds)
        {
            _admobMN.CallAds();
        }
    }

    public void CallRewardAds()
	{
        if (_admobMN.ChkRewardAds())
        {
            // Freezes gameplay while the rewarded ad plays. CallBackDone sets timeScale back to 1
            // on err 0, and on err 1 only during play state.
            Time.timeScale = 0;
            _admobMN.CallRewardAds();
        }
        else
        {
            // No ad is ready, so the game is not paused and only a toast is shown.
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI1"));
        }
	}

	public void ProcessRewardAds()
	{
		if (_admobMN.ChkRewardAds())
        {
			Time.timeScale = 0;
			_admobMN.CallRewardAds();
		}
		else
        {
          	// Same flow as CallRewardAds, but it shows the ADS_END text when no ad is available.
          	string tT = Localization.Get("ADS_END");
			GameData.Instance.UIMN.OpenToast(tT);
		}
	}

    public void Callback(int err, string _msg)
    {
        // Runs the result handling as a coroutine so it can wait before acting.
        StartCoroutine(CallBackDone(err, _msg));
    }

    public IEnumerator CallBackDone(int err, string _msg)
    {
        string tT = string.Empty;
        // Uses real time because timeScale may still be 0 from CallRewardAds. A scaled
        // WaitForSeconds would never finish at timeScale 0.
        yield return new WaitForSecondsRealtime(0.2f);

        if (err == 0)
        {
            Time.timeScale = 1f;
            # region 광고보상
            // Reads the rewardType left by the caller. For example, rewardType 9 ends up calling
            // SetPlaySupply(1) and logs AdsSupplyPlay1.
            switch (rewardType)
            {
                case 0:
                    //광고보상 -> 스테이지 실패 -> 재도전
                    GameData.Instance.UIMN.OpenLoading(false);
                    Time.timeScale = 1f;
                    GameData.Instance.StageMN.SetRebirthDone();
                    GameData.Instance._firebaseMN.PlayLogEvent("AdsRegame");
                    break;
                case 1:
                    //광고보상 -> 스테이지 실패 -> 뒤지지않고 계속하기
                    GameData.Instance.UIMN.OpenLoading(false);
                    Time.timeScale = 1f;
                    GameData.Instance.StageMN.SetHealHP();
                    GameData.Instance._firebaseMN.PlayLogEvent("AdsArmor");
                    break;
                case 2:
                    Time.timeScale = 1f;
                    GameData.Instance.UIMN.OpenLoading(false);
                    // Cases 2 to 5 all grant through AdsAmmoDone(2) and differ only in the logged
                    // event name.
                    GameData.Instance.AmmoMN.AdsAmmoDone(2);
                    GameData.Instance._firebaseMN.PlayLogEvent("AdsMissile1");
                    break;
                case 3:
                    Time.timeScale = 1f;
                    GameData.Instance.UIMN.OpenLoading(false);
                    GameData.Instance.AmmoMN.AdsAmmoDone(2);
                    GameData.Instance._firebaseMN.PlayLogEvent("AdsMissile2");
                    break;
                case 4:
                    Time.timeScale = 1f;
                    GameData.Instance.UIMN.OpenLoading(false);
                    GameData.Instance.AmmoMN.AdsAmmoDone(2);
                    GameData.Instance._firebaseMN.PlayLogEvent("AdsMissile3");
                    break;
                case 5:
                    Time.timeScale = 1f;
                    GameData.Instance.UIMN.OpenLoading(false);
                    GameData.Instance.AmmoMN.AdsAmmoDone(2);
                    GameData.Instance._firebaseMN.PlayLogEvent("AdsMissile4");
                    break;

                case 6:
					GameData.Instance.UIMN.OpenLoading(false);
                    // Cases 6 to 10 depend on the timeScale reset made before the switch.
                    GameData.Instance.SlotMN.ShowAdBuffEffect();
                    GameData.Instance._firebaseMN.PlayLogEvent("AdsBonusSlot");
                    break;
                case 7:
                    GameData.Instance.UIMN.OpenLoading(false);
                    GameData.Instance.RewardMN.ChargeAdsSupply();
                    GameData.Instance._firebaseMN.PlayLogEvent("AdsSupplyBox");
                    break;
                case 8:
                    // Cases 8 to 10 map to SetPlaySupply arguments 0 to 2.
                    GameData.Instance.StageMN.SetPlaySupply(0);
                    GameData.Instance._firebaseMN.PlayLogEvent("AdsSupplyPlay0");
                    break;
                case 9:
                    GameData.Instance.StageMN.SetPlaySupply(1);
                    GameData.Instance._firebaseMN.PlayLogEvent("AdsSupplyPlay1");
                    break;
                case 10:
                    GameData.Instance.StageMN.SetPlaySupply(2);
                    GameData.Instance._firebaseMN.PlayLogEvent("AdsSupplyPlay2");
                    break;
            }
            #endregion
        }
        else if (err == 1) // 광고 준비중.
        {
            // Outside play state, timeScale is left as it is, so a pause from CallRewardAds stays
            // in effect.
            if (GameData.Instance.GameMN._gameState == MnGame.GameState.play)
            {
                Time.timeScale = 1f;
                GameData.Instance.UIMN.OpenLoading(false);
            }
            // Fallbacks: 0 finishes the stage as a loss, 1 cancels the heal offer, 2 to 6 only
            // show a toast, 7 also hides loading and finalises the supply amount, and 8 to 10
            // cancel the play supply.
            switch (rewardType)
            {
                case 0:
                    //광고보상 -> 스테이지 실패 -> 뒤지기 창으로 가기.
                    GameData.Instance.StageMN.StageEndLoseDone();
                    break;
                case 1:
                    //광고보상 -> 스테이지 실패 -> 뒤지지않고 계속하기
                    GameData.Instance.StageMN.SetAdsHealCancle();
                    break;
                case 2:
                    //광고보상 -> 미사일
                    tT = Localization.Get("UI1");
                    GameData.Instance.UIMN.OpenToast(tT);
                    break;
                case 3:
                    //광고보상 -> 미사일
                    tT = Localization.Get("UI1");
                    GameData.Instance.UIMN.OpenToast(tT);
                    break;
                case 4:
                    //광고보상 -> 미사일
                    tT = Localization.Get("UI1");
                    GameData.Instance.UIMN.OpenToast(tT);
                    break;
                case 5:
                    //광고보상 -> 미사일
                    tT = Localization.Get("UI1");
                    GameData.Instance.UIMN.OpenToast(tT);
                    break;
                case 6:
                    tT = Localization.Get("UI1");
                    GameData.Instance.UIMN.OpenToast(tT);
                    break;
                case 7:
					tT = Localization.Get("UI1");
					GameData.Instance.UIMN.OpenToast(tT);
					GameData.Instance.UIMN.OpenLoading(false);
					GameData.Instance.RewardMN.CheckSupplyAmountDone();
                    break;
                case 8:
					tT = Localization.Get("UI1");
					GameData.Instance.UIMN.OpenToast(tT);
					GameData.Instance.RewardMN.PlaySupplyCancle();
                    break;
                case 9:
					tT = Localization.Get("UI1");
					GameData.Instance.UIMN.OpenToast(tT);
					GameData.Instance.RewardMN.PlaySupplyCancle();
                    break;
                case 10:
					tT = Localization.Get("UI1");
					GameData.Instance.UIMN.OpenToast(tT);
					GameData.Instance.RewardMN.PlaySupplyCancle();
                    break;
            }
        }
    }

    /// <summary>
    /// Returns true only when a rewarded video is already loaded. Otherwise it starts a new load
    /// and still returns false for this call, so a later check may succeed.
    /// </summary>
    public bool ChkRewardAds()
    {
        bool _tChk = false;
        if (_admobMN.ChkRewardAds())
        {
            _tChk = true;
        }
        else
        {
            _tChk = false;
            _admobMN.RequestRewardBasedVideo();
        }
        return _tChk;
    }

	public bool ChkPlayAds()
	{
        bool _tChk = false;

        // Interstitials in game only start from stage 5 onward.
        if(GameData.Instance._playerData._nowStage > 4)
        {
            // Random.Range with floats includes both ends. With _interAdsRate 0.3, a roll of 0.25
            // passes and 0.31 does not, so the chance is about 30%.
            float randNum = Random.Range(0f, 1f);
            if(randNum < GameData.Instance._interAdsRate)
            {
                Debug.Log("광고 호출.");
                _tChk = true;
            }
        }

        return _tChk;
	}

	public void CallInterAdsForGame()
	{
        if(ChkPlayAds())
        {
            // CallInterAds still applies the removeAds check after the stage and chance checks
            // pass.
            CallInterAds();
        }
	}
}
