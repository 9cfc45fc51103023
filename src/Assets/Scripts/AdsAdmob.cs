/*
 * Wraps AdMob banner, interstitial and rewarded video ads. InitAd must run first: it initializes
 * the SDK, hooks the rewarded video events and starts the first loads, which leaves interstitial
 * and _rewardVideo set for the other methods. Ads are shown through CallAds and CallRewardAds.
 * After an ad closes, Update loads a new one and reports back to the stage manager or the ads
 * manager.
 */
using System.Collections;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// 애드몹 광고 (배너, 전면, 보상형 동영상).
/// 광고 이벤트는 다른 스레드에서 오므로 플래그로 받아 Update에서 처리합니다.
/// </summary>
public class AdsAdmob : MonoBehaviour
{
    public string _appId;
    public string _bannerId;
    public string _interId;
    public string _rewardId;

    public InterstitialAd interstitial;
    public bool StageRePlayCall;

    BannerView _banner;
    RewardBasedVideoAd _rewardVideo;
    bool _rewarded;
    bool _rewardClosed;
    bool _interClosed;

    public IEnumerator InitAd()
    {
        MobileAds.Initialize(_appId);

        _rewardVideo = RewardBasedVideoAd.Instance;
        _rewardVideo.OnAdRewarded += (sender, args) => _rewarded = true;
        _rewardVideo.OnAdClosed += (sender, args) => _rewardClosed = true;

        RequestInterstitial();
        RequestRewardBasedVideo();
        yield return null;
    }

    void Update()
    {
        if (_interClosed)
        {
            _interClosed = false;
            RequestInterstitial();
            // StageRePlayCall is cleared before the restart call, so one closed interstitial
            // triggers at most one stage restart.
            if (StageRePlayCall)
            {
                StageRePlayCall = false;
                GameData.Instance.StageMN.StageRestartAdsDone();
            }
        }

        if (_rewardClosed)
        {
            _rewardClosed = false;
            // Passes 0 when the reward event arrived before the close and 1 when the video was
            // closed without it. _rewarded is cleared only after this read.
            GameData.Instance._adsManager.Callback(_rewarded ? 0 : 1, string.Empty);
            _rewarded = false;
            RequestRewardBasedVideo();
        }
    }

    void RequestInterstitial()
    {
        // Each load uses a new InterstitialAd, so the old one is destroyed first and the closed
        // handler is attached to the new instance.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(_interId);
        interstitial.OnAdClosed += (sender, args) => _interClosed = true;
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void SetBannerState()
    {
        if (GameData.Instance._playerData.removeAds)
        {
            if (_banner != null)
            {
                _banner.Hide();
            }
            return;
        }

        if (_banner == null)
        {
            _banner = new BannerView(_bannerId, AdSize.Banner, AdPosition.Bottom);
            _banner.LoadAd(new AdRequest.Builder().Build());
        }
        _banner.Show();
    }

    public void CallAds()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            // Nothing is shown in this case; a fresh load starts so a later call can show it.
            RequestInterstitial();
        }
    }

    public bool ChkRewardAds()
    {
        return _rewardVideo.IsLoaded();
    }

    public void CallRewardAds()
    {
        _rewarded = false;
        _rewardVideo.Show();
    }

    public void RequestRewardBasedVideo()
    {
        _rewardVideo.LoadAd(new AdRequest.Builder().Build(), _rewardId);
    }
}
