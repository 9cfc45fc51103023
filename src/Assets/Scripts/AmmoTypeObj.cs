/*
 * Runs one ammo slot in the UI: index 0 is normal ammo and 1 to 4 are missiles. SetNowAmmo works
 * only while firing is ready and the slot isn't already pressed. It sets rewardType and misileNum
 * up front, then either switches ammo or offers a rewarded ad when none is owned. Choosing a
 * missile enters aiming: fire line shown, time slowed to 0.1, press held until SetNowAmmoRelease.
 * SetInitData refreshes the count and description labels, and BuyAmmo hands purchases to AmmoMN.
 */
using UnityEngine;

public class AmmoTypeObj : MonoBehaviour
{
    public int index;
    public GameObject _chargeBtn;
    public GameObject _selectBtn;
    public UILabel _ammoNumber;
    public UILabel _ammoTitle;
    public UILabel _ammoText;
    public TweenScale _tS;
    public TweenScale _tS2;

    /// <summary>
    /// When true, SetInitData skips the description text.
    /// </summary>
    public bool _chkPlay;

    public GameObject _items;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OpenCharge()
    {
        _chargeBtn.SetActive(true);
        _selectBtn.SetActive(false);
    }
    public void CloseCharge()
    {
        _chargeBtn.SetActive(false);
        _selectBtn.SetActive(true);
    }


    public string tmpMisileName;
    /// <summary>
    /// Blocks repeated selection until SetNowAmmoRelease clears it.
    /// </summary>
    public bool press;
    public void SetNowAmmo()
    {
        if (GameData.Instance.FireMN._fireReady)
        {
            if (!press)
            {
                switch (index)
                {
                    #region CASE0
                    case 0:
                        break;
                    #endregion CASE0

                    #region CASE1
                    case 1:
                        tmpMisileName = Localization.Get("UI2");
                        // Set before knowing whether an ad is needed, so a reward from a later ad
                        // goes to this missile's case in AdsManager.CallBackDone. Index 1 maps to
                        // rewardType 2.
                        GameData.Instance._adsManager.rewardType = 2;
                        GameData.Instance.AmmoMN.misileNum = 1;
                        break;
                    #endregion CASE1

                    #region CASE2
                    case 2:
                        tmpMisileName = Localization.Get("UI3");
                        GameData.Instance._adsManager.rewardType = 3;
                        GameData.Instance.AmmoMN.misileNum = 2;
                        break;
                    #endregion CASE2

                    #region CASE3
                    case 3:
                        tmpMisileName = Localization.Get("UI4");
                        GameData.Instance._adsManager.rewardType = 4;
                        GameData.Instance.AmmoMN.misileNum = 3;
                       break;
                    #endregion CASE3

                    #region CASE4
                    case 4:
                        tmpMisileName = Localization.Get("UI5");
                        GameData.Instance._adsManager.rewardType = 5;
                        GameData.Instance.AmmoMN.misileNum = 4;
                        break;
                        #endregion CASE4
                }

                // Normal ammo is always allowed. A missile needs owned stock or a play bonus for
                // its index.
                if (GameData.Instance._playerData._ammoData[index].amount > 0 || index == 0 || GameData.Instance.AmmoMN._bonusMissilePlay[index] > 0)
                {
                    if (index != 0)
                    {
                        GameData.Instance.AmmoMN._concernScale.SetActive(true);
                        GameData.Instance.FireMN.FireLineMissile(index);
                        // Time runs at 10% while the player aims the missile.
                        Time.timeScale = 0.1f;
                        press = true;
                        GameData.Instance.TouchMN._missileUse = true;
                        _items.SetActive(false);
                    }

                    switch (index)
                    {
                        case 0:
                            GameData.Instance.AmmoMN._nowAmmoType = MnAmmo.AmmoType.normal;
                            if (GameData.Instance.GameMN._gameState == MnGame.GameState.play)
                            {
                                GameData.Instance.UIMN.OpenToast(Localization.Get("UI29"));
                            }
                            break;
                        case 1:
                            GameData.Instance.AmmoMN._nowAmmoType = MnAmmo.AmmoType.penetration;
                            GameData.Instance.UIMN.OpenToast(Localization.Get("UI6"));
                            Debug.Log(Localization.Get("UI6"));
                            break;
                        case 2:
                            GameData.Instance.AmmoMN._nowAmmoType = MnAmmo.AmmoType.slow;
                            GameData.Instance.UIMN.OpenToast(Localization.Get("UI7"));
                            Debug.Log(Localization.Get("UI7"));
                            break;
                        case 3:
                            GameData.Instance.AmmoMN._nowAmmoType = MnAmmo.AmmoType.ice;
                            GameData.Instance.UIMN.OpenToast(Localization.Get("UI8"));
                            Debug.Log(Localization.Get("UI8"));
                            break;
                        case 4:
                            GameData.Instance.AmmoMN._nowAmmoType = MnAmmo.AmmoType.posion;
                            GameData.Instance.UIMN.OpenToast(Localization.Get("UI9"));
                            Debug.Log(Localization.Get("UI9"));
                            break;
                    }


                    GameData.Instance.AmmoMN.ShowPlaySelected(index);
                    // Saves the choice to slot 0, which AmmoPlayBtn.SetNowAmmo reads back.
                    GameData.Instance._playerData._ammoNowSet[0] = index;
                }
                else
                {
                    // The ad offer needs remaining StageMN.adsMissile and fewer than two touches.
                    // Time stays paused while the dialog is open.
                    if (GameData.Instance.StageMN.adsMissile > 0 && Input.touchCount < 2)
                    {
                        Time.timeScale = 0.0f;

                        string tTitle = Localization.Get("UI11");
                        // The count shown, 2, matches the AdsAmmoDone(2) grant in AdsManager.
                        string tText = string.Format(Localization.Get("UI12"), tmpMisileName, "2");

                        // The dialog calls ShowAdsForMisile and CloseAdsForMisile on this object
                        // by name, so those methods must keep their names.
                        GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.TWOBUTTON, (int)DIALOGTYPE.DIA2, tTitle, tText,
                              this.gameObject, "ShowAdsForMisile", this.gameObject, "CloseAdsForMisile");
                    }
                    else
                    {
                        GameData.Instance.UIMN.OpenToast(Localization.Get("UI286"));
                    }
                }
				// _tS2 is optional. When set, it replays after every tap that was not blocked by
				// press.
				if (_tS2 != null)
      			{
                    _tS2.ResetToBeginning();
                    _tS2.enabled = true;
                } 
            }
        }
        else
        {
            GameData.Instance.UIMN.OpenToast(Localization.Get("UI284"));
        }
    }

	public void SetNowAmmoRelease()
	{
        press = false;
		_items.SetActive(true);
	}

	public void ShowAdsForMisile()
    {
        // One ad use is spent only when an ad is ready. Otherwise ChkRewardAds starts a load, the
        // notice stays open and time stays at 0.
        if (GameData.Instance._adsManager.ChkRewardAds())
        {
            GameData.Instance.StageMN.adsMissile--;
			GameData.Instance.UIMN._uiLabel[15].text = string.Format(Localization.Get("UI285"), GameData.Instance.StageMN.adsMissile);
            GameData.Instance.UIMN.CloseNotice();
            // CallRewardAds sets timeScale to 0 again while the ad plays.
            GameData.Instance._adsManager.CallRewardAds();
        }
        else
        {
            string tStr = Localization.Get("UI13");
            GameData.Instance.UIMN.OpenToast(tStr);
        }
    }

    public void CloseAdsForMisile()
    {
        // Resumes normal time that the ad dialog had paused.
        Time.timeScale = 1.0f;
        GameData.Instance.UIMN.CloseNotice();
    }


	public void SetInitData()
	{
		int _tI = index;
		GameData.AmmoType _tData = GameData.Instance._playerData._ammoData[_tI];
        if(GameData.Instance.GameMN._gameState == MnGame.GameState.play)
        {
            if(GameData.Instance.AmmoMN._bonusMissilePlay[_tI] > 0)
            {
                // During play with a bonus, the total is shown inside an NGUI color tag. For
                // example, amount 3 and bonus 2 show x 5.
                _ammoNumber.text = string.Format("[FF36BBFF]x {0}[-]", _tData.amount + GameData.Instance.AmmoMN._bonusMissilePlay[_tI]);
            }
            else
            {
                _ammoNumber.text = string.Format("x {0}", _tData.amount);
            }
        }
        else
        {
			_ammoNumber.text = string.Format("x {0}", _tData.amount);
        }

		string tTextStr = string.Empty;

        // The description shows the AmmoMN value with two decimals, so 1.5 becomes 1.50. Index 0
        // gets an empty string.
        if (!_chkPlay)
        {
            switch (index)
            {
                case 1:
                    tTextStr = string.Format(Localization.Get("UI14"), GameData.Instance.AmmoMN.GetAmmo1Value().ToString("N2"));
                    break;
                case 2:
                    tTextStr = string.Format(Localization.Get("UI15"), GameData.Instance.AmmoMN.GetAmmo2Value().ToString("N2"));
                    break;
                case 3:
                    tTextStr = string.Format(Localization.Get("UI16"), GameData.Instance.AmmoMN.GetAmmo3Value().ToString("N2"));
                    break;
                case 4:
                    tTextStr = string.Format(Localization.Get("UI17"), GameData.Instance.AmmoMN.GetAmmo4Value().ToString("N2"));
                    break;
            }
            if (_ammoText != null)
            {
                _ammoText.text = tTextStr;
			}
        }
	}

    public void BuyAmmo()
    {
		GameData.Instance.SoundMN.PlayEffectSound(0);
        GameData.Instance.AmmoMN.BuyAmmo(index);
		_tS.ResetToBeginning();
		// Replays the _tS tween as feedback after every purchase request.
		_tS.enabled = true;
    }
}
