/*
 * Restores the ammo saved in slot 0 of _ammoNowSet and applies it through the matching AmmoMN
 * setter, then resets the selected play-button index to 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmmoPlayBtn : MonoBehaviour
{
	public UILabel _ammoNum;
	public List<GameObject> _iconList = new List<GameObject>();
    public void SetNowAmmo()
    {
        int _tnum = GameData.Instance._playerData._ammoNowSet[0];
        SetNowAmmoDone(_tnum);

		GameData.Instance.AmmoMN._nowSelectPlayBtn = 0;
    }

    public void SetNowAmmoDone(int num)
    {
        // 0 leaves AmmoMN's current type unchanged, and values outside 0 to 4 do nothing.
        switch (num)
        {
            case 0:
                // 일반탄.
                break;
            case 1:
                GameData.Instance.AmmoMN.SetAmmoType1();
                ShowNowAmmo();
                break;
            case 2:
                GameData.Instance.AmmoMN.SetAmmoType2();
                ShowNowAmmo();
                break;
            case 3:
                GameData.Instance.AmmoMN.SetAmmoType3();
                ShowNowAmmo();
                break;
            case 4:
                GameData.Instance.AmmoMN.SetAmmoType4();
                ShowNowAmmo();
                break;
        }
    }

	public void ShowNowAmmo()
	{
	}
}
