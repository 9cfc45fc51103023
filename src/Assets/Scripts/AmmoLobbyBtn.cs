/*
 * Lobby button for one ammo slot: it shows the amount and icon of the ammo set in slot `index`,
 * and can open the ammo popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmmoLobbyBtn : MonoBehaviour
{
    public UILabel _ammoNum;
    public int index;
    public List<GameObject> _iconList = new List<GameObject>();
    public void OpenAmmoPop()
    {
        // Only index 0 opens the popup; any other index does nothing.
        switch (index)
        {
            case 0:
                GameData.Instance.AmmoMN._nowSelectBtn = 0;                
                GameData.Instance.UIMN.OpenAmmoPop();
                break;
        }
    }

    public void ShowNowAmmo()
    {
        // A value of 0 or less means the slot is empty. Any other value keys the ammo data, and
        // the icon is that value minus one, so 3 shows icon 2.
        int nowNum = GameData.Instance._playerData._ammoNowSet[index];
        if (nowNum > 0)
        {
            _ammoNum.text = string.Format("x {0}", GameData.Instance._playerData._ammoData[nowNum].amount);
            ShowIconList(nowNum - 1);
        }
        else
        {
            _ammoNum.text = string.Empty;
            ShowIconList(-1);
        }
    }

    /// <summary>
    /// Turns on only the icon at `num` and hides the rest, so -1 hides them all.
    /// </summary>
    public void ShowIconList(int num)
    {
        for (int i = 0; i < _iconList.Count; i++)
        {

            if (i == num)
            {
                _iconList[i].SetActive(true);
            }
            else
            {
				_iconList[i].SetActive(false);
            }
        }
    }
}
