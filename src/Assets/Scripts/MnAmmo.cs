/*
 * Hands out player shots and enemy projectiles from pools built from the children of two
 * transforms, and tracks the round's shot counter shown in a UI label. The Get methods return the
 * first entry whose _use is false and add it to an active list. The Return methods reset, hide and
 * unlist an entry, and a returned normal shot gives one back to the counter. Special missile stock
 * per AmmoType lives in GameData's saved _ammoData, which BuyAmmoDone, AdsAmmoDone and ChkAmmoUse
 * change and save. SetAmmoType1–4 and the Show methods drive the selection UI.
 */
using System.Collections.Generic;
using UnityEngine;

public class MnAmmo : MonoBehaviour {
	
	public AmmoType _nowAmmoType;
	public int _charAT = 0;
	public int _plusAT = 0;
	public int _charATSave = 0;
	
	/// <summary>
	/// Shots left this round; AmmoPlus and AmmoMinus keep it between 0 and _ammoNumSave.
	/// </summary>
	public int _ammoNum = 0;
	public int _ammoNumSave = 0;
	
	public int _nowAmmo = 0;
	public AmmoObj _nowAmmoObj;
	
	public Transform _ammoList1Pool;
	public Transform _enemyAmmo1Pool;
	
	public int _nowSelectBtn = 0;
	public int _nowSelectPlayBtn = 0;
	
	public TweenScale _playAmmoBtn;
	public GameObject _playObj;
	public GameObject _fireGate;
	public GameObject _concernScale;
	
	public List<AmmoObj> _ammoList1 = new List<AmmoObj>();
	public List<AmmoObj> _nowAmmoList = new List<AmmoObj>();
	
	public List<AmmoEnemyFire> _enemyAmmoList1 = new List<AmmoEnemyFire>();
	public List<AmmoEnemyFire> _nowEnemyAmmoList1 = new List<AmmoEnemyFire>();
	
	public List<AmmoLobbyBtn> _btnLobbyList = new List<AmmoLobbyBtn>();
	public List<GameObject> _btnLobbySelected = new List<GameObject>();
	
	public List<AmmoPlayBtn> _btnPlayList = new List<AmmoPlayBtn>();
	public List<GameObject> _btnPlaySelected = new List<GameObject>();

	public List<AmmoTypeObj> _btnMisileMenuList = new List<AmmoTypeObj>();
	public List<AmmoTypeObj> _playMisileLabel = new List<AmmoTypeObj>();

	/// <summary>
	/// Round-only extra missiles per AmmoType value, spent by ChkAmmoUse before saved stock; the
	/// five entries match the five enum values.
	/// </summary>
	public List<int> _bonusMissilePlay = new List<int>(){ 0, 0, 0, 0, 0 };

	/// <summary>
	/// AmmoType index chosen by the last BuyAmmo call; BuyAmmoDone and AdsAmmoDone both add stock
	/// at this index.
	/// </summary>
	public int misileNum;
	int GoldNum;

	private void Awake()
    {
		GameData.Instance.AmmoMN = this;
	}
	
	private void Start()
    {
		// Pools are built in Start, so the Get methods return null before it runs.
		InitAmmoList();
	}
	
	public void InitAmmoTypeData()
    {
		if(GameData.Instance._playerData._ammoData.Count != 5)
        {
			Debug.Log("현재 세이브 데이터와 탄 세이브 데이터가 다릅니다.");
			SetAmmoDefaultValue();
		}
	}
	
	public void SetAmmoDefaultValue()
    {
		// Only missing keys 0–4 are added, as amount 0 and level 1. Existing entries are kept, and
		// the data is saved even when nothing was added.
		for (int i = 0; i < 5; i++)
        {
            if (!GameData.Instance._playerData._ammoData.ContainsKey(i))
			{
				GameData.AmmoType SetType = new GameData.AmmoType { amount = 0, lv = 1 };
				GameData.Instance._playerData._ammoData.Add(i, SetType);
			}
		}

		GameData.Instance.SaveData();
	}
	
	public void InitAmmo()
    {
		// Example: ammo level 2 with a shot bonus of 1 gives 2 + 3 + 1 = 6 shots, which also
		// becomes the cap used by AmmoPlus.
		_charAT = GameData.Instance._playerData._charAtLV + GameData.Instance.StageMN._playBonus0;
		_charATSave = _charAT;
		
		_ammoNum = GameData.Instance._playerData._charAnLV + 3 + GameData.Instance.StageMN._playBonus1;
		_ammoNumSave = _ammoNum;
		
		DrawNowAmmo();
	}
	
	public void AmmoPlus(int num)
    {
		_ammoNum += num;
		
		if (_ammoNum > _ammoNumSave)
        {
			_ammoNum = _ammoNumSave;
		}
		DrawNowAmmo();
	}

	public void AmmoMinus(int num)
    {
		_ammoNum -= num;
		
		if(_ammoNum < 0)
        {
			_ammoNum = 0;
		}

		DrawNowAmmo();
	}
	
	public void DrawNowAmmo()
    {
		string dir = string.Empty;
		
		// With a shot bonus, the text is wrapped in a color tag; otherwise 4 of 6 shows as
		// "(4/6)".
		if(GameData.Instance.StageMN._playBonus1 > 0) {
			dir = string.Format("([FF36BBFF]{0}/{1}[-])", _ammoNum.ToString(), _ammoNumSave.ToString());
		} else {
			dir = string.Format("({0}/{1})", _ammoNum.ToString(), _ammoNumSave.ToString());
		}
		
		GameData.Instance.UIMN._uiLabel[8].text = dir;
	}

	public void InitAmmoList()
    {
		SetAmmoList1();
		SetEnemyAmmoList1();
	}
	
	/// <summary>
	/// Only _nowAmmo 0 maps to a pool, and any other value returns null. This method does not set
	/// _use, so the same object comes back until something sets it.
	/// </summary>
	public AmmoObj GetNowAmmo()
    {
		List<AmmoObj> nowList = new List<AmmoObj>();
		
		switch(_nowAmmo)
        {
			case 0:
				nowList = _ammoList1;
				break;
			case 1:
				break;
		}
		
		int num = GetNowAmmoObj(nowList);
		
		AmmoObj result = ((num != -1) ? nowList[num] : null);
		
		if(result != null)
        {
			_nowAmmoObj = result;
			_nowAmmoList.Add(result);
			result._charAT = _charAT;
		}
		
		return result;
	}
	
	private void SetAmmoList1() {
		SetAmmoList(_ammoList1, _ammoList1Pool);
	}

	private void SetAmmoList(List<AmmoObj> tList, Transform pool) {
		tList.Clear();
		
		for (int i = 0; i < pool.childCount; i++) {
			tList.Add(pool.GetChild(i).GetComponent<AmmoObj>());
		}
	}
	
	/// <summary>
	/// Returns the first free index, or -1 when the list is empty or every entry is in use.
	/// </summary>
	private int GetNowAmmoObj(List<AmmoObj> tList) {
		int num = -1;
		for (int i = 0; i < tList.Count; i++) {
			if (!tList[i]._use) {
				num = i;
				break;
			}
		}
		return num;
	}

	/// <summary>
	/// Clears _use, _dirVec, state, _nowCharMV and _timer, hides the object and parks it at (-1000,
	/// -1000). A normal shot refunds one to the counter, capped at _ammoNumSave.
	/// </summary>
	public void ReturnAmmoObj(AmmoObj obj)
    {
		obj._use = false;
		
		obj._dirVec = Vector3.zero;
		obj.NowState = AmmoObj.PlayerState.idle;
		obj._nowCharMV = 0f;
		obj._timer = 0f;
		
		obj.gameObject.SetActive(false);
		obj.transform.transform.localPosition = new Vector3(-1000f, -1000f, 0f);
		
		_nowAmmoList.Remove(obj);
		
		if (obj._nowAmmoType == (int)AmmoType.normal)
        {
			GameData.Instance.AmmoMN.AmmoPlus(1);
		}
	}
	
	/// <summary>
	/// Calls SetBack on normal shots only; the active list is not changed here.
	/// </summary>
	public void ReturnAllAmmo() {
		for (int i = 0; i < _nowAmmoList.Count; i++) {
			if (_nowAmmoList[i]._nowAmmoType == (int)AmmoType.normal) {
				_nowAmmoList[i].SetBack();
			}
		}
	}
	
	public void ReturnAllAmmoRight() {
		
		// Normal shots are copied first because ReturnAmmoObj removes from _nowAmmoList, which
		// would skip entries if done while iterating. The final Clear drops the remaining
		// non-normal shots from the list without resetting them.
		List<AmmoObj> retAmmo = new List<AmmoObj>();
		
		for (int i = 0; i < _nowAmmoList.Count; i++) {
			if (_nowAmmoList[i]._nowAmmoType == (int)AmmoType.normal) {
				retAmmo.Add(_nowAmmoList[i]);
			}
		}

		for (int i = 0; i < retAmmo.Count; i++) {
			ReturnAmmoObj(retAmmo[i]);
		}

		_nowAmmoList.Clear();
	}
	
	
	private void SetEnemyAmmoList1() {
		SetEnemyAmmoList(_enemyAmmoList1, _enemyAmmo1Pool);
	}
	
	public AmmoEnemyFire GetNowEnemyAmmo() {
		List<AmmoEnemyFire> nowList = new List<AmmoEnemyFire>();
		
		nowList = _enemyAmmoList1;
		
		int num = GetNowEnemyAmmoObj(nowList);
		
		AmmoEnemyFire result = ((num != -1) ? nowList[num] : null);
		
		if (result != null) {
			_nowEnemyAmmoList1.Add(result);
		}
		
		return result;
	}
	
	private void SetEnemyAmmoList(List<AmmoEnemyFire> tList, Transform pool) {
		tList.Clear();
		
		for (int i = 0; i < pool.childCount; i++) {
			tList.Add(pool.GetChild(i).GetComponent<AmmoEnemyFire>());
		}
	}
	
	private int GetNowEnemyAmmoObj(List<AmmoEnemyFire> tList) {
		int num = -1;
		for (int i = 0; i < tList.Count; i++) {
			if (!tList[i]._use) {
				num = i;
				break;
			}
		}
		return num;
	}
	
	public void ReturnEnemyAmmoObj(AmmoEnemyFire obj) {
		obj.SetEnd();
		obj.gameObject.SetActive(false);
		obj.transform.transform.localPosition = new Vector3(-1000f, -1000f, 0f);
		
		_nowEnemyAmmoList1.Remove(obj);
	}
	
	public void ReturnAllAmmoenemyRight() {
		
		// Copies the whole list so that ReturnEnemyAmmoObj can remove entries during the loop.
		List<AmmoEnemyFire> retAmmo = new List<AmmoEnemyFire>();
		
		for (int i = 0; i < _nowEnemyAmmoList1.Count; i++) {
			retAmmo.Add(_nowEnemyAmmoList1[i]);
		}

		for (int i = 0; i < retAmmo.Count; i++) {
			ReturnEnemyAmmoObj(retAmmo[i]);
		}

		_nowEnemyAmmoList1.Clear();
	}

	/// <summary>
	/// Choosing the armed type again returns to normal and clears every highlight with -1.
	/// Otherwise the type is armed only when saved stock is above zero, an event is logged and slot
	/// 0 is highlighted. SetAmmoType2–4 follow the same pattern for slow, ice and posion, with
	/// slots 1–3.
	/// </summary>
	public void SetAmmoType1()
    {
		if (_nowAmmoType == AmmoType.penetration)
        {
			_nowAmmoType = AmmoType.normal;
			GameData.Instance.UIMN.OpenToast(Localization.Get("UI29"));
			GameData.Instance.AmmoMN.ShowPlaySelected(-1);
		}
        else if (GameData.Instance._playerData._ammoData[(int)AmmoType.penetration].amount > 0)
        {
			GameData.Instance._firebaseMN.PlayLogEvent("MissileUse1");
			_nowAmmoType = AmmoType.penetration;
			GameData.Instance.UIMN.OpenToast(Localization.Get("UI30"));
			GameData.Instance.AmmoMN.ShowPlaySelected(0);
		}
        else
        {
			GameData.Instance.UIMN.OpenToast(Localization.Get("UI31"));
		}
	}

	public void SetAmmoType2()
    {
		if (_nowAmmoType == AmmoType.slow)
        {
			_nowAmmoType = AmmoType.normal;
			GameData.Instance.UIMN.OpenToast(Localization.Get("UI29"));
			GameData.Instance.AmmoMN.ShowPlaySelected(-1);
		}
        else if (GameData.Instance._playerData._ammoData[(int)AmmoType.slow].amount > 0)
        {
			GameData.Instance._firebaseMN.PlayLogEvent("MissileUse2");
			_nowAmmoType = AmmoType.slow;
			GameData.Instance.UIMN.OpenToast(Localization.Get("UI32"));
			GameData.Instance.AmmoMN.ShowPlaySelected(1);
		}
        else
        {
			GameData.Instance.UIMN.OpenToast(Localization.Get("UI31"));
		}
	}

	public void SetAmmoType3()
    {
		if (_nowAmmoType == AmmoType.ice)
        {
			_nowAmmoType = AmmoType.normal;
			GameData.Instance.UIMN.OpenToast(Localization.Get("UI29"));
			GameData.Instance.AmmoMN.ShowPlaySelected(-1);
		}
        else if (GameData.Instance._playerData._ammoData[(int)AmmoType.ice].amount > 0)
        {
			GameData.Instance._firebaseMN.PlayLogEvent("MissileUse3");
			_nowAmmoType = AmmoType.ice;
			GameData.Instance.UIMN.OpenToast(Localization.Get("UI33"));
			GameData.Instance.AmmoMN.ShowPlaySelected(2);
		}
        else
        {
			GameData.Instance.UIMN.OpenToast(Localization.Get("UI31"));
		}
	}

	public void SetAmmoType4()
    {
		if (_nowAmmoType == AmmoType.posion)
        {
			_nowAmmoType = AmmoType.normal;
			GameData.Instance.UIMN.OpenToast(Localization.Get("UI29"));
			GameData.Instance.AmmoMN.ShowPlaySelected(-1);
		}
        else if (GameData.Instance._playerData._ammoData[(int)AmmoType.posion].amount > 0)
        {
			GameData.Instance._firebaseMN.PlayLogEvent("MissileUse4");
			_nowAmmoType = AmmoType.posion;
			GameData.Instance.UIMN.OpenToast(Localization.Get("UI34"));
			GameData.Instance.AmmoMN.ShowPlaySelected(3);
		}
        else
        {
			GameData.Instance.UIMN.OpenToast(Localization.Get("UI31"));
		}
	}

	public void ShowDefaultMisileData()
    {
		ResetMisileMenu();
		ResetMisilePlaNum();
	}

	public void ResetMisileMenu()
    {
		for(int i =0; i < _btnMisileMenuList.Count; i++) {
			_btnMisileMenuList[i].SetInitData();
		}
	}

	public void ResetMisilePlaNum()
    {
		for(int i = 0; i < _playMisileLabel.Count; i++) {
			_playMisileLabel[i].SetInitData();
		}
	}

	public float GetAmmo1Value()
    {
		// Level 1 gives 2, level 3 gives 4.
		float amount = 1 + GameData.Instance._playerData._ammoData[(int)AmmoType.penetration].lv;

		return amount;
	}

	public float GetAmmo2Value()
    {
		// The slow, ice and posion values share 3 + 0.5 × lv − 0.5: level 1 gives 3.0 and level 3
		// gives 4.0.
		float amount = 3.0f + (GameData.Instance._playerData._ammoData[(int)AmmoType.slow].lv * 0.5f) - 0.5f;

		return amount;
	}

	public float GetAmmo3Value()
    {
		float amount = 3f + (GameData.Instance._playerData._ammoData[(int)AmmoType.ice].lv * 0.5f) - 0.5f;

		return amount;
	}

	public float GetAmmo4Value()
    {
		float amount = 3f + (GameData.Instance._playerData._ammoData[(int)AmmoType.posion].lv * 0.5f) - 0.5f;
		
		return amount;
	}

	//다음 레벨 확인값
	public float GetAmmo1ValueNext()
    {
		// Same formula with lv + 1: level 1 previews 3, the value GetAmmo1Value returns after one
		// level-up.
		float amount = 1 + (GameData.Instance._playerData._ammoData[(int)AmmoType.penetration].lv + 1);
		
		return amount;
	}

	public float GetAmmo2ValueNext()
    {
		float amount = 3.0f + ((GameData.Instance._playerData._ammoData[(int)AmmoType.slow].lv + 1) * 0.5f) - 0.5f;
		
		return amount;
	}

	public float GetAmmo3ValueNext()
    {
		float amount = 3f + ((GameData.Instance._playerData._ammoData[(int)AmmoType.ice].lv + 1) * 0.5f) - 0.5f;

		return amount;
	}

	public float GetAmmo4ValueNext()
    {
		float amount = 3f + ((GameData.Instance._playerData._ammoData[(int)AmmoType.posion].lv + 1) * 0.5f) - 0.5f;
		
		return amount;
	}

	public void ShowLobbySelected(int num)
    {
		// Exactly one entry is active when num is a valid index; -1 or any out-of-range value
		// turns them all off.
		for (int i = 0; i < _btnLobbySelected.Count; i++)
        {
			if (i == num)
            {
				_btnLobbySelected[i].SetActive(true);
			}
            else
            {
				_btnLobbySelected[i].SetActive(false);
			}
		}
	}
	
	public void ShowPlaySelected(int num)
    {
		for (int i = 0; i < _btnPlaySelected.Count; i++)
        {
			if (i == num)
            {
				_btnPlaySelected[i].SetActive(true);
				// _playMisileLabel is indexed alongside _btnPlaySelected, so it needs at least as
				// many entries.
				_playMisileLabel[i].transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
			}
            else
            {
				_btnPlaySelected[i].SetActive(false);
				_playMisileLabel[i].transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
			}
		}
	}

	/// <summary>
	/// Buttons 1–4 cost 100, 100, 200 and 200 coins, and the purchase is tried at once. Any other
	/// num keeps the previous GoldNum but still stores misileNum.
	/// </summary>
	public void BuyAmmo(int num)
	{
		misileNum = num;

		switch(misileNum)
		{
			case 1:
				GoldNum = 100;
				GameData.Instance._firebaseMN.PlayLogEvent("MissileGet1");
				break;
			
			case 2:
				GoldNum = 100;
				GameData.Instance._firebaseMN.PlayLogEvent("MissileGet2");
				break;

			case 3:
				GoldNum = 200;
				GameData.Instance._firebaseMN.PlayLogEvent("MissileGet3");
				break;

			case 4:
				GoldNum = 200;
				GameData.Instance._firebaseMN.PlayLogEvent("MissileGet4");
				break;
		}

		BuyAmmoDone();
	}


	public void BuyAmmoDone()
	{
		// Example: with 250 coins, buying type 3 at 200 leaves 50 and adds one to its stock; with
		// 150 coins only the failure toast shows.
		if(GameData.Instance._playerData._totCoin >= GoldNum)
        {
			GameData.Instance.UIMN.CloseNotice();
			GameData.Instance._playerData._totCoin -= GoldNum;
			// The entry is read, changed and stored back under the same key, so the change reaches
			// the dictionary whether AmmoType is a struct or a class.
			GameData.AmmoType dirType = GameData.Instance._playerData._ammoData[misileNum];
			dirType.amount++;
			GameData.Instance._playerData._ammoData[misileNum] = dirType;
			
			GameData.Instance.UIMN.DrawCoinInfo();
			ShowDefaultMisileData();
			GameData.Instance.SaveData();

			string dir = Localization.Get("UI35");
			GameData.Instance.UIMN.OpenToast(dir);
		}
        else
        {
            string dir = Localization.Get("UI36");
			GameData.Instance.UIMN.OpenToast(dir);
		}
	}

	/// <summary>
	/// Restores time scale 1 and adds amount to the type last chosen by BuyAmmo, with no coin cost.
	/// </summary>
	public void AdsAmmoDone(int amount)
	{
		Time.timeScale = 1;

		GameData.AmmoType dirType = GameData.Instance._playerData._ammoData[misileNum];
		dirType.amount += amount;
		GameData.Instance._playerData._ammoData[misileNum] = dirType;
			
		ShowDefaultMisileData();
		GameData.Instance.SaveData();

		string dir = Localization.Get("UI35");
		GameData.Instance.UIMN.OpenToast(dir);
	}

	public void AmmoDefault()
    {
		_fireGate.SetActive(false);
		_playObj.transform.localScale = new Vector3(28, 28, 28);
		OpenPlayMisileCoru(false);
		GameData.Instance.AmmoMN._nowAmmoType = MnAmmo.AmmoType.normal;
		ShowPlaySelected(0);
	}

	public void ChkAmmoUse()
    {
		if (_nowAmmoType != MnAmmo.AmmoType.normal)
        {
			// _ammoNowSet maps the selected play slot to an AmmoType index. A round bonus is spent
			// first and is not saved; otherwise saved stock drops by one and is written.
			int AmmoNum = GameData.Instance._playerData._ammoNowSet[_nowSelectPlayBtn];
			Debug.Log(AmmoNum);
			if(GameData.Instance.AmmoMN._bonusMissilePlay[AmmoNum] > 0) {
				GameData.Instance.AmmoMN._bonusMissilePlay[AmmoNum]--;
			} else {
				GameData.AmmoType dirType = GameData.Instance._playerData._ammoData[AmmoNum];
				dirType.amount--;
				GameData.Instance._playerData._ammoData[AmmoNum] = dirType;
				
				GameData.Instance.SaveData();
			}

			ShowDefaultMisileData();
		}
	}

	public void OpenChargeBtn()
    {
		for(int i = 0; i < _btnMisileMenuList.Count; i++) {
			_btnMisileMenuList[i].OpenCharge();
		}
	}
	
	public void CloseChargeBtn()
    {
		for(int i = 0; i < _btnMisileMenuList.Count; i++) {
			_btnMisileMenuList[i].CloseCharge();
		}
	}

	public void InitPlayMisileUI()
    {
		ClosePlayMisile();
	}

	public void OpenPlayMisile()
    {
		OpenPlayMisileCoru(true);
		_fireGate.SetActive(true);
		// Zero scale hides the play object; ClosePlayMisile and AmmoDefault restore it to 28.
		_playObj.transform.localScale = new Vector3(0f, 0f, 0f);
	}

	public void ClosePlayMisile()
    {
		_fireGate.SetActive(false);
		_playObj.transform.localScale = new Vector3(28, 28, 28);
		GameData.Instance.AmmoMN._nowAmmoType = MnAmmo.AmmoType.normal;
		GameData.Instance.UIMN.OpenToast(Localization.Get("UI29"));
		OpenPlayMisileCoru(false);
	}

	/// <summary>
	/// ResetToBeginning before each play makes the full tween run, forward to open and reverse to
	/// close.
	/// </summary>
	public void OpenPlayMisileCoru(bool dir)
    {
		if(!dir) {
			_playAmmoBtn.ResetToBeginning();
			_playAmmoBtn.PlayReverse();
			_playAmmoBtn.enabled = true;
		}
		else {
			_playAmmoBtn.ResetToBeginning();
			_playAmmoBtn.PlayForward();
			_playAmmoBtn.enabled = true;
		}
	}

    /// <summary>
    /// These values are also the keys of _ammoData and the indexes of _bonusMissilePlay, so they
    /// must stay 0–4.
    /// </summary>
    public enum AmmoType
    {
        normal = 0,
        penetration = 1,
        slow = 2,
        ice = 3,
        posion = 4
    }
}
