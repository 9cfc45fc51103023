/*
 * Runs one stage of play: it registers itself on the shared GameData singleton, spawns enemy waves
 * on a timer from the stage's wave table and then a boss, tracks castle hit points and armor, and
 * ends the stage as a win, loss or draw. StageStart must run first to reset counters and load
 * wave, boss and clear-condition data; Update then drives spawning, the combo timeout and a
 * once-per-second redraw of clear conditions. Enemy and missile hits go through StageDamage and
 * StageDamageMisile, which spend armor before HP, and either can reach StageEndLose, whose revive
 * and ad branches end in StageEndLoseDone. The win, loss and draw endings call StageEndDone, which
 * clears bonuses, destroys spawned units and stops the timers. StageClearDataSave keeps per-stage
 * clear flags in the player data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.Database; 
using Firebase.Messaging;

public class MnStage : MonoBehaviour
{
	/// <summary>
	/// 성 체력.
	/// </summary>
	public int _charHP;

	/// <summary>
	/// Maximum castle HP for the stage, set by InitHpSet; _charHP is displayed against it and
	/// revival adds half of it.
	/// </summary>
	public int _charHpSave;

	/// <summary>
	/// Reciprocal of _charHpSave, so _charHP times this is the HP fraction; a maximum of 12 gives
	/// 1/12, and 6 HP then gives 0.5.
	/// </summary>
	public float _charHpRate;

	/// <summary>
	/// Spawn point per slot; MakeEnemyUnit reads indices 0 to 5 here and in the two effect lists
	/// below, so all three need at least six entries in matching order.
	/// </summary>
	public List<Transform> _enemyPosList = new List<Transform>();

	public List<GameObject> _enemyPosEffList = new List<GameObject>();

	public List<TweenAlpha> _enemyAlphaEffList = new List<TweenAlpha>();

	/// <summary>
	/// 가져온 몹 유닛 리스트.
	/// </summary>
	public List<GameObject> _enemyList;

	/// <summary>
	/// Boss prefabs indexed by the stage's bossNum through _nowBossNum.
	/// </summary>
	public List<GameObject> _bossList;

	/// <summary>
	/// Live enemies: MakeUnit and MakeBossUnit add to it, DeleteUnit removes one, DeleteUnitAll
	/// empties it.
	/// </summary>
	public List<EnemyST> _nowEnemyList = new List<EnemyST>();

	/// <summary>
	/// Parent of every spawned unit; DeleteUnitAll destroys all of its children.
	/// </summary>
	public Transform _enemyPool;

	public Transform _bossPos;

	/// <summary>
	/// 플레이 스테이지 값.
	/// </summary>
	public int _nowStage;

	/// <summary>
	/// Index used both for _bossList and for the boss icon in _playUIBossList.
	/// </summary>
	public int _nowBossNum;

	/// <summary>
	/// 지금 나온 몬스터 수.
	/// </summary>
	public int _unitNum; // 2019-12-06

	/// <summary>
	/// Counts down as units spawn, so it holds how many enemies are still to appear; Update starts
	/// the boss once it is zero or below.
	/// </summary>
	public int _unitNumMax;

	/// <summary>
	/// Total enemies at stage start, so _unitNumMaxSave - _unitNumMax is the number spawned so far.
	/// </summary>
	public int _unitNumMaxSave;

	/// <summary>
	/// Reciprocal of the stage total, used to turn the remaining count into a progress-bar fill.
	/// </summary>
	public float _unitNumRate;
	
	/// <summary>
	/// Enables the wave timer in Update; cleared when the boss is scheduled and by StageEndDone.
	/// </summary>
	public bool _use; // 웨이브 II 용

	/// <summary>
	/// Row of EnemyUnitData used by the next wave, advanced after each wave spawns.
	/// </summary>
	public int _waveNum; // 웨이브 II 용

	/// <summary>
	/// Seconds accumulated since the last wave; a wave starts each time it passes _timerLim.
	/// </summary>
	public float _timer; // 웨이브 II 용

	public float _timerLim; // 웨이브 II 용

	/// <summary>
	/// Delay in scaled seconds between the last wave and the boss.
	/// </summary>
	public float _timerBoss; // 웨이브 II 용

	/// <summary>
	/// Accumulates SoonData.Instance.dT() and resets after passing one second, pacing
	/// DrawClearCondition.
	/// </summary>
	public float _timerPlay; // 웨이브 II 용

	public float _timerPlayLim; // 웨이브 II 용

	public Dictionary<int, int> _unitData = new Dictionary<int, int>();

	/// <summary>
	/// One list per wave with an entry per spawn slot holding an _enemyList index, where -1 leaves
	/// the slot empty.
	/// </summary>
	public List<List<int>> EnemyUnitData = new List<List<int>>();
	/// <summary>
	/// 스테이지 클리어 조건.
	/// </summary>
	public float _hpRateForStageSave;

	/// <summary>
	/// Shot limit for the stage from _stageList; StageClearDataSave meets this condition when shots
	/// are at or below it.
	/// </summary>
	public int _shotNumForStageSave;

	public int _comboForStageSave;

	/// <summary>
	/// Current HP fraction, recomputed on every castle hit and on revival, and saved as HpRate.
	/// </summary>
	public float _hpRateForStage;

	/// <summary>
	/// This counter and _comboForStage are zeroed in StageStart and stored by StageClearDataSave.
	/// </summary>
	public int _shotNumForStage;

	public int _comboForStage;

	/// <summary>
	/// Gates the once-per-second redraw of clear-condition labels in Update.
	/// </summary>
	public bool _playChk;

	/// <summary>
	/// Runs while a combo is active; when it passes _cTimerLim the combo drops to zero.
	/// </summary>
	public float _cTimer;

	public float _cTimerLim;

	public List<UILabel> _clearPlayText = new List<UILabel>(); // 클리어 조건 텍스츠.

	public List<GameObject> _clearPlayWarn = new List<GameObject>(); // 클리어 조건 경고 아이콘.

	/// <summary>
	/// 보스처치 체크.
	/// </summary>
	public bool _bossDie;

	/// <summary>
	/// Zeroed at stage start; SetAdsHeal offers the armor ad only while it is zero.
	/// </summary>
	public int _adsHeal;

	/// <summary>
	/// 처치한 몬스터(점수).
	/// </summary>
	public int _stageEnemyScore;

	/// <summary>
	/// 추후 스테이지 설정값.
	/// </summary>
	public Transform _hpLookPos;

	/// <summary>
	/// Parent whose children carry StageButton, collected in child order by SetStageBtnPool.
	/// </summary>
	public Transform _stageBtnPool;

	public Transform _targetObj;

	/// <summary>
	/// True while ad-granted armor is active; it absorbs the next non-boss hit and is spent before
	/// _armorNum.
	/// </summary>
	public bool _armorUse;

	/// <summary>
	/// Armor charges from the defense level, set in StageStart as level minus one.
	/// </summary>
	public int _armorNum;

	/// <summary>
	/// Set to 1 while the ad armor is active and added to _armorNum for the displayed count.
	/// </summary>
	public int _armorAdsNum;

	public GameObject _armorIcon;

	public GameObject _armorImg;

	public int _mapNum;

	public UILabel _armorNumText;

	public List<StageButton> _stageBtnObjList = new List<StageButton>();

	public List<GameObject> _mapImages = new List<GameObject>();

	public List<GameObject> _playUIBossList = new List<GameObject>();

	/// <summary>
	/// Revives left this stage; StageStart sets it to 1 and SetRebirth spends it.
	/// </summary>
	public int adsHeal = 1;

	/// <summary>
	/// Ad armor uses left this stage; StageStart sets it to 1 and SetAdsHealDone spends it.
	/// </summary>
	public int adsArmor = 1;

	public int adsMissile = 2;

	public List<GameObject> _infoIconList = new List<GameObject>();

	/// <summary>
	/// Supply-box bonuses chosen in SetPlaySupply: attack, a flag, and extra HP; StageStart and
	/// StageEndDone zero all three.
	/// </summary>
	public int _playBonus0;

	public int _playBonus1;

	public int _playBonus2;

	/// <summary>
	/// Extra missiles from special products: 2 for the first, 5 for the second, 7 with both.
	/// </summary>
	private int _bonusMissile;

	/// <summary>
	/// Registering in Awake lets other components reach this instance through
	/// GameData.Instance.StageMN before their Start runs.
	/// </summary>
	void Awake()
	{
		GameData.Instance.StageMN = this;

		// The button list must exist before SetStageBtnValue and SetNowStageMap index into it.
		SetStageBtnPool();
	}

	// Start is called before the first frame update
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// Each timer expiry starts one wave while enemies remain; once the remaining count reaches
		// zero _use is cleared, so the boss coroutine starts only once.
		if (_use)
		{
			_timer += Time.deltaTime;

			if (_timer > _timerLim)
			{
				_timer = 0f;

				if (_unitNumMax <= 0)
				{
					_use = false;

					StartCoroutine(MakeBossUnit());
				}
				else
				{
					StartCoroutine(MakeEnemyUnit());
				}
			}
		}

		// The combo breaks when no reset of _cTimer happens within _cTimerLim seconds.
		if (GameData.Instance._nowCombo > 0)
		{
			_cTimer += Time.deltaTime;

			if (_cTimer > _cTimerLim)
			{
				GameData.Instance._nowCombo = 0;
			}
		}

		if (_playChk)
		{
			_timerPlay += SoonData.Instance.dT();

			if (_timerPlay > 1f)
			{
				_timerPlay = 0f;
				DrawClearCondition();
			}
		}
	}

	/// <summary>
	/// 플레이 도중 조건 달성.
	/// </summary>
	public void DrawClearCondition()
	{
		//	기본 반영.
		_clearPlayText[0].text = string.Format("{0}%\n/{1}%", (_hpRateForStage * 100f).ToString("N0"), (_hpRateForStageSave * 100f).ToString("N0"));
		// Labels 0 to 2 show HP, combo and shots as current over target on two lines; HP prints as
		// whole percents, so 0.75 against 1 reads 75% over 100%.
		_clearPlayText[1].text = string.Format("{0}\n/{1}", _comboForStage.ToString("N0"), _comboForStageSave.ToString("N0"));
		_clearPlayText[2].text = string.Format("{0}\n/{1}", _shotNumForStage.ToString("N0"), _shotNumForStageSave.ToString("N0"));
	}

	public void SetStageBtnPool()
	{
		// Clearing first keeps repeated calls from adding the same buttons twice.
		_stageBtnObjList.Clear();

		for (int i = 0; i < _stageBtnPool.childCount; i++)
		{
			var btn = _stageBtnPool.GetChild(i).GetComponent<StageButton>();

			_stageBtnObjList.Add(btn);
		}
	}

	public void ResetStageBtnValue()
	{
		Debug.Log("Start....Stage Button!!!!!!!!");
		StartCoroutine(SetStageBtnValue());
	}

	public IEnumerator SetStageBtnValue()
	{
		// The real-time wait still passes while Time.timeScale is 0.
		yield return new WaitForSecondsRealtime(0.1f);

		for(int i = 0; i < _stageBtnObjList.Count; i++)
		{
			_stageBtnObjList[i].SetButtonValue();

			// One button is updated per frame to spread the work.
			yield return null;
		}

		SetNowStageMap(GameData.Instance._playerData._nowStage);
	}
	
	/// <summary>
	/// Sets the now stage map. UI스테이지 맵 중 최신 스테이지 위치에 가도록 설정해야됨.
	/// </summary>
	/// <param name="num">Number.</param>
	public void SetNowStageMap(int num)
	{
		// num is a 1-based stage number; if it is past the last button, the last one is used, so
		// with 30 buttons stage 31 selects index 29.
		if(_stageBtnObjList.Count > num - 1)
		{
			var rY = _stageBtnObjList[num - 1]._yPos + 100f;
			// The map container is moved so the target button sits 100 units off its own y
			// position.
			GameData.Instance.UIMN._uiObj[17].transform.localPosition = new Vector3(0, rY, 0);

			_stageBtnObjList[num - 1].SetTargetThis();
		}
		else
		{
			Debug.Log("신규 스테이지가 없습니다.");

			var last = _stageBtnObjList.Count - 1;
			var rY = _stageBtnObjList[last]._yPos + 100f;
			GameData.Instance.UIMN._uiObj[17].transform.localPosition = new Vector3(0, rY, 0);

			_stageBtnObjList[last].SetTargetThis();
		}
	}

	public void ShowNowMap()
	{
		// Only the map at _mapNum is shown; an index outside the list hides them all.
		for(int i = 0; i < _mapImages.Count; i++)
		{
			if(i == _mapNum)
			{
				_mapImages[i].SetActive(true);
			}
			else
			{
				_mapImages[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// 플레이 전 스테이지 설정.
	/// </summary>
	public IEnumerator StageStart(int num)
	{

		// Bonuses are zeroed before the special products are added back, so they never carry over
		// between stages.
		_bonusMissile = 0;

		_playBonus0 = 0;

		_playBonus1 = 0;
		
		_playBonus2 = 0;

		GameData.Instance.UIMN._tweenScaleList[7].transform.localScale = Vector3.zero;
		GameData.Instance.AmmoMN._bonusMissilePlay = new List<int>() { 0, 0, 0, 0, 0 };
		// With both products _bonusMissile is 7, written to slots 1 to 4 while slot 0 stays 0.
		if (GameData.Instance._playerData._specialProduct[0] == 1)
		{
			_bonusMissile += 2;
		}

		if (GameData.Instance._playerData._specialProduct[1] == 1)
		{
			_bonusMissile += 5;
		}

		if (_bonusMissile > 0)
		{
			Debug.Log("보너스 미사일 충전 : " + _bonusMissile);

			GameData.Instance.AmmoMN._bonusMissilePlay[1] = _bonusMissile;
			GameData.Instance.AmmoMN._bonusMissilePlay[2] = _bonusMissile;
			GameData.Instance.AmmoMN._bonusMissilePlay[3] = _bonusMissile;
			GameData.Instance.AmmoMN._bonusMissilePlay[4] = _bonusMissile;
		}	
		GameData.Instance.UIMN._uiLabel[41].text = "+ " + _bonusMissile;
		
		// From stage 9 onward the supply box opens and pauses time; play resumes through
		// SetPlaySupply and PlaySupplyGo.
		if (GameData.Instance._playerData._nowStage >= 9)
		{
			PlaySupplyStop();
		}

		ShowNowMap();
		DeleteUnitAll();
		// Realtime wait, so setup continues even though PlaySupplyStop may have set timeScale to
		// 0.
		yield return new WaitForSecondsRealtime(0.1f);
		GameData.Instance.AmmoMN.AmmoDefault();

		_stageEnemyScore = 0;

		_nowStage = num;

		_use = true;

		_timer = 0f;

		_unitData.Clear();

		// _playBonus2 was zeroed above, so this HP excludes any supply bonus until PlaySupplyGo
		// runs InitHpSet again.
		InitHpSet();

		_bossDie = false;

		_adsHeal = 0;

		_waveNum = 0;

		EnemyUnitData = GameData.Instance.StageData[_nowStage].waveList;

		_nowBossNum = GameData.Instance.StageData[_nowStage].bossNum;

		_unitNum = 0;

		_unitNumMax = GameData.Instance.StageData[_nowStage].totalNum;

		_unitNumMaxSave = _unitNumMax;

		// With a stage total of 20 this is 0.05.
		_unitNumRate = 1f / (_unitNumMax * 1f);

		_hpRateForStage = 1f;

		_shotNumForStage = 0;

		_comboForStage = 0;

		_armorUse = false;

		_armorAdsNum = 0;

		_armorImg.SetActive(false);

		_armorIcon.SetActive(false);

		adsHeal = 1;

		adsArmor = 1;

		adsMissile = 2;

		GameData.Instance.UIMN._uiLabel[15].text = string.Format(Localization.Get("UI285"), GameData.Instance.StageMN.adsMissile);

		// 플레이 클리어 조건.
		GameData.StageList setS = GameData.Instance._stageList[num];

		// The displayed HP target is fixed at 100%, while StageClearDataSave compares against
		// HpClear from _stageList.
		_hpRateForStageSave = 1f;

		_comboForStageSave = setS.ComboClear;

		_shotNumForStageSave = setS.ShotClear;


		_clearPlayWarn[0].SetActive(false);
		_clearPlayWarn[1].SetActive(false);
		_clearPlayWarn[2].SetActive(false);

		_clearPlayText[0].text = string.Format("{0}%\n/{1}%", 100, (_hpRateForStageSave * 100f).ToString("N0"));
		_clearPlayText[1].text = string.Format("{0}\n/{1}", 0, _comboForStageSave.ToString("N0"));
		_clearPlayText[2].text = string.Format("{0}\n/{1}", 0, _shotNumForStageSave.ToString("N0"));

		_playChk = true;

		GameData.Instance.FireMN._missileTime.transform.localScale = Vector3.zero;

		// Defense level 1 gives no armor; level 3 gives 2 charges.
		_armorNum = GameData.Instance._playerData._charDfLV - 1;

		if(_armorNum > 0)
		{
			_armorImg.SetActive(true);
			_armorIcon.SetActive(true);
			_armorNumText.text = _armorNum.ToString();
		}
		else
		{
			_armorNumText.text = string.Empty;
		}

		DrawBossIcon(_nowBossNum);

		DrawWaveNum();

		DrawCastleHP();

		DrawPlayInfo();
	}

	public void InitHpSet() // 초기 HP 반영
	{
		// Level 1 with no bonus gives 10 HP; the rate below turns HP into a 0 to 1 fraction.
		_charHP = 9 + GameData.Instance._playerData._charHpLV + _playBonus2;
		_charHpSave = _charHP;

		_charHpRate = 1f / (_charHpSave * 1f);
	}

	public void PlaySupplyStop()
	{
		// Zero timeScale freezes deltaTime-driven play, including the wave timer; PlaySupplyClear
		// uses a realtime wait so it still fires.
		Time.timeScale = 0;

		GameData.Instance.UIMN.OpenPlaySupplyBox();

		if (_bonusMissile > 0)
		{
			GameData.Instance.AmmoMN.ResetMisilePlaNum();
			GameData.Instance.UIMN._uiLabel[42].text = Localization.Get("UI341");
		}
		else
		{
			GameData.Instance.UIMN._uiLabel[42].text = Localization.Get("UI345");
		}

		StartCoroutine(PlaySupplyClear());
	}

	public IEnumerator PlaySupplyClear()
	{
		yield return new WaitForSecondsRealtime(2f);

		GameData.Instance.UIMN._playerAnimator[0].SetTrigger("Happy");
		GameData.Instance.UIMN.SetTweenScale(7, true);
	}

	public void PlaySupplyGo()
	{
		// Recomputing HP picks up _playBonus2 and refills the castle to the new maximum.
		InitHpSet();

		DrawPlayInfo();

		GameData.Instance.AmmoMN.InitAmmo();
		Time.timeScale = 1f;
		GameData.Instance.UIMN.ClosePlaySupplyBox();
	}

	public void DrawBossIcon(int num)
	{
		for(int i = 0; i < _playUIBossList.Count; i++)
		{
			if(i == num)
			{
				_playUIBossList[i].SetActive(true);
			}
			else
			{
				_playUIBossList[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// 플레이 중 표시되는 정보.
	/// </summary>
	public void DrawPlayInfo()
	{
		GameData.Instance.UIMN._uiLabel[6].text = string.Format("({0}/{1})", _charHP, _charHpSave);

		GameData.Instance.UIMN._uiLabel[21].text = GameData.Instance._nowStage.ToString();

		if(_playBonus0 > 0)
		{
			GameData.Instance.UIMN._uiLabel[22].text = "[FF36BBFF]" + (GameData.Instance._playerData._charAtLV + _playBonus0).ToString() + "[-]";
		}
		else
		{
			GameData.Instance.UIMN._uiLabel[22].text = (GameData.Instance._playerData._charAtLV + _playBonus0).ToString();
		}
		
		//	웨이브 표시.
		DrawWaveValue();
	}

	/// <summary>
	/// 웨이브 표시.
	/// </summary>
	public void DrawWaveValue()
	{
		// The product is the fraction still to spawn; with 20 total and 15 remaining the fill is 1
		// - 0.75 = 0.25 and the label reads 5/20.
		GameData.Instance.UIMN._uiSprite[0].fillAmount = 1f - (_unitNumMax * _unitNumRate);

		string wave = string.Format("{0}/{1}", _unitNumMaxSave - _unitNumMax, _unitNumMaxSave);

		GameData.Instance.UIMN._uiLabel[3].text = wave;
	}
	
	/// <summary>
	/// 처치한 유닛 숫자에 반영.
	/// </summary>
	public void UnitNumPlus()
	{
		// MakeEnemyUnit calls this once per spawned unit, so the count follows spawns rather than
		// kills.
		_unitNumMax--;

		DrawWaveValue();
	}

	/// <summary>
	/// 플레이 화면에 성 HP 반영.
	/// </summary>
	public void DrawCastleHP()
	{
		GameData.Instance.UIMN._uiLabel[6].text = string.Format("({0}/{1})", _charHP, _charHpSave);

		// The HP bar's x scale is the HP fraction, 0 when the castle is at zero.
		var rate = _charHP * 1f * _charHpRate;

		GameData.Instance.UIMN._uiSprite[1].transform.localScale = new Vector3(rate, 1f, 1f);
	}





	/// <summary>
	/// 스테이지 클리어 승리.
	/// </summary>
	public void StageEndWin()
	{
		StartCoroutine(GameData.Instance.GameMN.GameEndWin());

		GameData.Instance.SoundMN.PlayEffectSound(1);

		StageEndDone();
	}

	/// <summary>
	/// 스테이지 클리어 일시 정지.
	/// </summary>
	public void StagePaus() // 일시정지 및 포기 시.
	{
		Time.timeScale = 0f;

		var title = string.Format(Localization.Get("UI110"));
		var text = Localization.Get("UI102");

		GameData.Instance.UIMN._noticeType = 1;

		// The notice calls back by method name on this object, so StagePauseNoBefore and
		// StagePauseYes must keep these names.
		GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.TWOBUTTON, (int)DIALOGTYPE.DIA2, title, text, gameObject, "StagePauseNoBefore", gameObject, "StagePauseYes");
	}

	public void StagePauseYes()
	{
		Time.timeScale = 1f;

		GameData.Instance.UIMN.CloseNotice();
	}

	public void StagePauseNoBefore() //포기하기 (광고 최종)
	{
		GameData.Instance.UIMN.CloseNotice();

		// Time is still paused here, so StagePauseNo waits in real time before opening the second
		// notice.
		StartCoroutine(StagePauseNo());
	}

	public IEnumerator StagePauseNo()
	{
		yield return new WaitForSecondsRealtime(0.1f);

		var title = string.Format(Localization.Get("UI110"));
		var text = Localization.Get("UI54"); // 포기하면 플레이에 머무른 시간만큼 골드와 에이프릴이 지급됩니다. 정말 포기 하시겠습니까?

		GameData.Instance.UIMN._noticeType = 1;

		GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.TWOBUTTON, (int)DIALOGTYPE.DIA2, title, text, gameObject, "StageRestart", gameObject, "StageEndDraw");
	}

	public void StageRestart()
	{
		GameData.Instance.UIMN.CloseNotice();

		// An interstitial plays only when ChkPlayAds allows it and ads are not removed;
		// StageRestartAdsDone runs the same combat setup as the branch below.
		if (GameData.Instance._adsManager.ChkPlayAds() && !GameData.Instance._playerData.removeAds)
		{
			GameData.Instance._adsManager.CallInterAds();
			GameData.Instance._adsManager._admobMN.StageRePlayCall = true;
		}
		else
		{
			StartCoroutine(GameData.Instance.UIMN.SetUIForCombatStep());
		}
	}

	public void StageRestartAdsDone()
	{
		StartCoroutine(GameData.Instance.UIMN.SetUIForCombatStep());
	}

	public void StageEndLose()
	{
		GameData.Instance._firebaseMN.StageLogEvent(GameData.Instance._nowStage.ToString(), 0);

		// Revival is offered only if more than five enemies have spawned, the boss is not dead and
		// adsHeal remains; with 20 total and 14 left, 6 have spawned.
		if(_unitNumMaxSave - _unitNumMax > 5)
		{

			if (!_bossDie)
			{
				if (adsHeal > 0)
				{
					GameData.Instance.UIMN._noticeType = 2;
					Time.timeScale = 0;

					string title = Localization.Get("UI103");
					string text = Localization.Get("UI104");

					GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.TWOBUTTON, (int)DIALOGTYPE.DIA2, title, text, gameObject, "SetRebirth", gameObject, "StageEndLoseDone");
				}
				else
				{
					StageEndLoseDone();
				}
			}
			else
			{
				StageEndLoseDone();
			}
		}
		else
		{
			StageEndLoseDone();
		}
	}

	public void SetRebirth()
	{
		GameData.Instance.UIMN.CloseNotice();
		GameData.Instance._adsManager.rewardType = 0;

		if (GameData.Instance._adsManager.ChkRewardAds())
		{
			// The revive is spent before the reward ad plays.
			adsHeal--;
			Time.timeScale = 0;
			GameData.Instance.UIMN.OpenLoading(true);
			GameData.Instance._adsManager.CallRewardAds();
		}
		else
		{
			GameData.Instance.UIMN._noticeType = 3;
			string title = Localization.Get("UI23");
			string text = Localization.Get("UI105");
			GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON, (int)DIALOGTYPE.DIA2, title, text, gameObject, "StageEndLoseDone");
		}
	}

	public void SetRebirthDone()
	{
		GameData.Instance.UIMN.OpenLoading(false);
		Time.timeScale = 1;
		// HP is 0 after a lethal hit, so this restores half the maximum, truncated: a maximum of
		// 11 gives 5.
		_charHP += (int)(_charHpSave * 0.5f);
		_hpRateForStage = _charHP * 1f * _charHpRate;

		DrawCastleHP();

		string text = Localization.Get("UI106");
		GameData.Instance.UIMN.OpenToast(text);
	}

	public void StageEndLoseDone()
	{
		GameData.Instance.UIMN.OpenLoading(false);

		GameData.Instance.SoundMN.PlayEffectSound(0);

		// When the stage is 1 and the tutorial is not done, the loss is turned into a win.
		if (GameData.Instance._playerData._nowStage == 1 && !GameData.Instance._playerData._tutorialDone) //해당단계가 튜토리얼이면 패배 없이 승리처리
		{ StartCoroutine(GameData.Instance.GameMN.GameEndWin()); }
		else
		{ StartCoroutine(GameData.Instance.GameMN.GameEndLose()); }
		
		GameData.Instance.SoundMN.PlayEffectSound(2);

		StageEndDone();
	}

	public void StageEndDraw()
	{
		GameData.Instance.TouchMN.TouchOff();

		if (GameData.Instance._playerData._nowStage == 1 && !GameData.Instance._playerData._tutorialDone)
		{
			GameData.Instance.UIMN.CloseNotice();
			StartCoroutine(GameData.Instance.GameMN.GameEndWin());
		}
		else
		{ StartCoroutine(GameData.Instance.GameMN.GameEndDraw()); }

		GameData.Instance.SoundMN.PlayEffectSound(2);

		StageEndDone();
	}

	/// <summary>
	/// Shared cleanup for the win, loss and draw endings: input off, units destroyed, wave timer
	/// and clear-condition redraw stopped.
	/// </summary>
	public void StageEndDone()
	{
		_playBonus0 = 0;

		_playBonus1 = 0;

		_playBonus2 = 0;

		GameData.Instance.TouchMN.TouchOff();

		DeleteUnitAll();

		_use = false;

		_timer = 0f;

		_playChk = false;
	}

	/// <summary>
	/// 스테이지 클리어 정보 저장.
	/// </summary>
	public IEnumerator StageClearDataSave()
	{
		GameData.StageMyList setS;

		setS = new GameData.StageMyList();

		if(GameData.Instance._playerData._stageMyList.ContainsKey(GameData.Instance._nowStage))
		{
			// Writing setS back at the end keeps the stored entry current whether StageMyList is a
			// class or a struct.
			setS = GameData.Instance._playerData._stageMyList[GameData.Instance._nowStage];
		}
		else
		{
			GameData.Instance._playerData._stageMyList.Add(GameData.Instance._nowStage, setS);
		}

		setS.stage = GameData.Instance._nowStage;
		setS.HpRate = _hpRateForStage;
		setS.ComboNum = _comboForStage;
		setS.ShotNum = _shotNumForStage;

		float _fireBaseData = 0;//0: 1: 0.33f : 2: 0.65f: 3:1

		// Clear goes 0 to 1 on the first clear and to 2 once all three conditions hold; a
		// condition flag, once set, is never reset.
		if (setS.Clear == 0)
		{
			setS.Clear = 1;
		}

		if (setS.HpClear == 0)
		{
			Debug.Log("타임 클리어 조건 달성");
			var clear = GameData.Instance._stageList[GameData.Instance._nowStage].HpClear;
			if (setS.HpRate >= clear)
			{
				setS.HpClear = 1;
			}
		}

		if (setS.ComboClear == 0)
		{
			Debug.Log("콤보 클리어 조건 달성");
			var clear = GameData.Instance._stageList[GameData.Instance._nowStage].ComboClear;
			if (setS.ComboNum >= clear)
			{
				setS.ComboClear = 1;
			}
		}

		if (setS.ShotClear == 0)
		{
			Debug.Log("샷 클리어 조건 달성");
			var clear = GameData.Instance._stageList[GameData.Instance._nowStage].ShotClear;
			// The shot condition is met by using at most the allowed shots, unlike the HP and
			// combo conditions.
			if (setS.ShotNum <= clear)
			{
				setS.ShotClear = 1;
			}
		}

		if(setS.HpClear != 0 && setS.ComboClear != 0 && setS.ShotClear != 0)
		{
			if(setS.Clear == 1)
			{
				setS.Clear = 2;
			}
		}

		// Each met condition adds 0.33, so all three log 0.99 and none logs 0.
		if (setS.HpClear != 0)
		{
			_fireBaseData += 0.33f;
		}
		if (setS.ComboClear != 0)
		{
			_fireBaseData += 0.33f;
		}
		if (setS.ShotClear != 0)
		{
			_fireBaseData += 0.33f;
		}
		GameData.Instance._firebaseMN.StageLogEvent(GameData.Instance._nowStage.ToString(), _fireBaseData);

		GameData.Instance._playerData._stageMyList[setS.stage] = setS;
		Debug.Log("스테이지 클리어 데이터 연동!! : " + setS.stage + " : " + setS.HpRate + " : " + setS.ComboNum + " : " + setS.ShotNum);

		yield return null;
	}





	// 이하 웨이브 II
	/// <summary>
	/// 웨이브 파일에 적힌 내용을 토대로 유닛을 제조하는 메소드입니다.
	/// </summary>
	public IEnumerator MakeEnemyUnit()
	{
		// Each wave row is read at slots 0 to 5.
		List<int> _tmpWaveUnit = EnemyUnitData[_waveNum];
		Vector3 tPos = Vector3.zero;

		for (int i = 0; i < 6; i++){
			// 몬스터 위치 이펙트 시작
			if(_tmpWaveUnit[i] != -1){
				_enemyAlphaEffList[i].ResetToBeginning();
				_enemyAlphaEffList[i].enabled = true;
				_enemyPosEffList[i].SetActive(false);
				_enemyPosEffList[i].SetActive(true);
			}
		}

		// Scaled wait, so the spawn warnings play for half a second of game time before the units
		// appear.
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < 6; i++)
		{
			if (_tmpWaveUnit[i] != -1)
			{
				tPos = _enemyPosList[i].transform.position;
				MakeUnit(_tmpWaveUnit[i], tPos);
				UnitNumPlus();
				DrawWaveNum();
			}
		}
		_waveNum++;

	}

	public IEnumerator MakeBossUnit()
	{
		Debug.Log("모든 몬스터를 잡았습니다. 잠시후 보스가 등장합니다....");
		GameData.Instance.UIMN.OpenToast(Localization.Get("UI107"));

		// The boss spawns only if _use is still false after the wait, so a StageStart during the
		// wait, which sets _use to true, prevents it.
		yield return new WaitForSeconds(_timerBoss);
		if (!_use)
		{
			MakeBossUnit(_nowBossNum);
		}
	}

	public void MakeUnit(int num, Vector3 pos)
	{
		GameObject _obj = Instantiate(_enemyList[num]);
		// Parenting to the pool lets DeleteUnitAll find the unit; scale is reset after parenting
		// and position is set in world space.
		_obj.transform.parent = _enemyPool;
		_obj.transform.localScale = new Vector3(1f, 1f, 1f);
		_obj.transform.position = pos;

		EnemyST p_Setup = _obj.GetComponent<EnemyST>();
		_nowEnemyList.Add(p_Setup);
		p_Setup.SetStart();

		//2019-12-13 유닛튜토리얼 생성시 체크
		GameData.Instance._tutorialMN.CheckMonsterTuto(num);
	}

	public void MakeBossUnit(int num)
	{
		GameObject _obj = Instantiate(_bossList[num]);
		_obj.transform.parent = _enemyPool;
		_obj.transform.localScale = new Vector3(1f, 1f, 1f);
		_obj.transform.position = _bossPos.transform.position;

		EnemyST p_Setup = _obj.GetComponent<EnemyST>();
		_nowEnemyList.Add(p_Setup);
		p_Setup.SetStart();

		GameData.Instance._tutorialMN.CheckBossMonsterTuto(num); //2019-12-11 적 보스 튜토 체크
	}

	/// <summary>
	/// Armor absorbs non-boss hits only; a boss hit always damages, and a boss hit that leaves HP
	/// above zero ends the stage as a win.
	/// </summary>
	public void StageDamage(EnemyST eST) // 마지막 줄을 때림.
	{
		bool stage = true;

		if(_armorUse && !eST._bossChk)
		{
			stage = false;
		}
		else if(_armorNum > 0 && !eST._bossChk)
		{
			stage = false;
		}

		if(stage)
		{
			GameData.Instance.SoundMN.PlayEffectSound(6);

			Debug.Log("점수가 깎였습니다.");

			// The enemy's own _charHP is the damage; with 10 castle HP a boss dealing 4 leaves 6
			// and triggers StageEndWin.
			var ch = eST._charHP;

			
			GameData.Instance.EffectMN.ShowText(this._hpLookPos.transform.position, ch * -1, "FF0084FF");

			_charHP -= ch;

			_hpRateForStage = _charHP * 1f * _charHpRate;


			if (_charHP <= 0)
			{
				_charHP = 0;

				// 게임 종료
				StageEndLose();
			}
			else
			{
				if(eST._bossChk)
				{
					StageEndWin();
				}
			}

			DrawCastleHP();
		}
		else
		{
			// Ad armor is spent before level armor; either way the hit is absorbed.
			if (_armorUse)
			{
				_armorAdsNum = 0;
				_armorUse = false;
			}
			else if(_armorNum > 0)
			{
				_armorNum--;
			}

			string text = Localization.Get("UI229");
			GameData.Instance.UIMN.OpenToast(text);

			_armorImg.SetActive(false);
			_armorIcon.SetActive(false);
			if ((_armorNum + _armorAdsNum) > 0)
			{
				// Deactivating then reactivating makes the objects run OnDisable and OnEnable
				// again.
				_armorImg.SetActive(false);
				_armorImg.SetActive(true);
				_armorIcon.SetActive(false);
				_armorIcon.SetActive(true);
				_armorNumText.text = (_armorAdsNum + _armorNum).ToString();
			}
			else
			{
				_armorNumText.text = string.Empty;
			}
		}

		GameData.Instance.UIMN._tweenScaleList[9].ResetToBeginning();
		GameData.Instance.UIMN._tweenScaleList[9].enabled = true;
		// The unit that reached the castle is removed without adding to _stageEnemyScore.
		DeleteUnit(eST, false);
	}

	/// <summary>
	/// Unlike StageDamage, armor absorbs any missile, and reaching zero HP only leads to a loss.
	/// </summary>
	public void StageDamageMisile(int dmg) // 마지막 줄을 때림.
	{
		bool stage = true;

		if (_armorUse)
		{
			stage = false;
		}
		else if (_armorNum > 0)
		{
			stage = false;
		}

		if (stage)
		{
			Debug.Log("점수가 깎였습니다.");

			GameData.Instance.SoundMN.PlayEffectSound(6);


			if(GameData.Instance._playerData._charDlLV > 1)
			{
				// With DL above level 1, damage is reduced by dmg times the skill value, at least
				// 1: dmg 5 at 0.3 gives 1.5, truncated to 1, leaving 4.
				int d = (int)(dmg * GameData.Instance.GameMN.skillNowValue((int)CHARSKILL.DL));

				if (d < 1)
				{
					d = 1;
				}

				Debug.Log(d);

				dmg -= d;
			}

			_charHP -= dmg;

			_hpRateForStage = _charHP * 1f * _charHpRate;

			GameData.Instance.EffectMN.ShowText(this._hpLookPos.transform.position, dmg * -1, "FF0084FF");

			if (_charHP <= 0)
			{
				_charHP = 0;

				// 게임 종료
				StageEndLose();
			}

			DrawCastleHP();
		}
		else
		{
			if (_armorUse)
			{
				_armorAdsNum = 0;
				_armorUse = false;
			}
			else if(_armorNum > 0)
			{
				_armorNum--;
			}

			string text = Localization.Get("UI229");
			GameData.Instance.UIMN.OpenToast(text);

			_armorImg.SetActive(false);
			_armorIcon.SetActive(false);
			if((_armorNum + _armorAdsNum) > 0)
			{
				_armorImg.SetActive(false);
				_armorImg.SetActive(true);
				_armorIcon.SetActive(false);
				_armorIcon.SetActive(true);
				_armorNumText.text = (_armorAdsNum + _armorNum).ToString();
			}
			else
			{
				_armorNumText.text = string.Empty;
			}
		}

		GameData.Instance.UIMN._tweenScaleList[9].ResetToBeginning();
		GameData.Instance.UIMN._tweenScaleList[9].enabled = true;
	}

	public void DeleteUnitAll()
	{
		// Children are gathered first and destroyed from the separate list.
		List<GameObject> gList = new List<GameObject>();
		for (int i = 0; i < _enemyPool.childCount; i++)
		{
			gList.Add(_enemyPool.GetChild(i).gameObject);
		}

		for (int i = 0; i < gList.Count; i++)
		{
			Destroy(gList[i]);
		}

		_nowEnemyList.Clear();
	}

	/// <summary>
	/// Score counts only units removed with score true; StageDamage passes false.
	/// </summary>
	public void DeleteUnit(EnemyST eST, bool score = true) // 처치 당할 경우 유닛 삭제.
	{
		if (score)
		{
			_stageEnemyScore++;
		}

		_nowEnemyList.Remove(eST);

		Destroy(eST.gameObject);
	}

	public void DrawWaveNum() //* 현재 등장한 몬스터 숫자 / 총 등장몬스터 수 표시.
	{
		GameData.Instance.UIMN._uiLabel[5].text = string.Format("({0}/{1})", _unitNumMaxSave - _unitNumMax, _unitNumMaxSave);
	}

	public void HappyMonEffect()
	{
		// Unity's integer Random.Range excludes the maximum, so stage 3 gives 50 to 79 gold.
		int goldReward = Random.Range(50, 50 + (GameData.Instance._nowStage * 10)); //최소 50~ 최대 50 + (10 * 스테이지Num)
		var text = string.Format(Localization.Get("UI108"), goldReward);
		GameData.Instance._playerData._totCoin += goldReward;
		GameData.Instance.SaveData();
		GameData.Instance.UIMN.DrawCoinInfo();
		GameData.Instance.UIMN.OpenToast(text);
	}

	public void SetAdsHeal()
	{
		// Ad armor is offered only with uses left, no armor active, _adsHeal zero and a reward ad
		// available; while armor is active nothing happens.
		if(adsArmor > 0)
		{
			if (_armorUse == false)
			{
				if(_adsHeal == 0)
				{
					if(GameData.Instance._adsManager.ChkRewardAds())
					{
						Time.timeScale = 0;

						GameData.Instance.UIMN._noticeType = 4;

						string title = Localization.Get("UI23");
						string text = Localization.Get("UI227");

						GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.TWOBUTTON, (int)DIALOGTYPE.DIA2, title, text, gameObject, "SetAdsHealDone", gameObject, "SetAdsHealCancle");
					}
					else
					{
						Time.timeScale = 1;
						string text = Localization.Get("UI105");
						GameData.Instance.UIMN.OpenToast(text);
					}
				}
				else
				{
					string text = Localization.Get("UI111");
					GameData.Instance.UIMN.OpenToast(text);
				}
			}
		}
		else
		{
			string text = Localization.Get("UI111");
			GameData.Instance.UIMN.OpenToast(text);
		}
	}

	public void SetAdsHealDone()
	{
		// The use is spent before the ad plays; rewardType 1 here differs from the 0 set in
		// SetRebirth.
		Time.timeScale = 0;
		adsArmor--;

		GameData.Instance._adsManager.rewardType = 1;
		GameData.Instance._adsManager.CallRewardAds();

		GameData.Instance.UIMN.CloseNotice();

		GameData.Instance.UIMN.OpenLoading(true);
	}

	public void SetAdsHealCancle()
	{
		Time.timeScale = 1;

		GameData.Instance.UIMN.OpenLoading(false);

		GameData.Instance.UIMN.CloseNotice();
	}

	public void SetHealHP()
	{
		Time.timeScale = 1;
		GameData.Instance.UIMN.OpenLoading(false);
		Time.timeScale = 1;
		// Grants ad armor and shows it, added to the level armor count.
		_armorUse = true;
		_armorAdsNum = 1;
		_armorNumText.text = (_armorAdsNum + _armorNum).ToString();
		_armorImg.SetActive(false);
		_armorImg.SetActive(true);
		_armorIcon.SetActive(false);
		_armorIcon.SetActive(true);

		string text = Localization.Get("UI228");
		GameData.Instance.UIMN.OpenToast(text);
	}

	public void OpenInfoIcon()
	{
		// Swaps which of the two info icons is visible.
		if(_infoIconList[0].activeInHierarchy)
		{
			_infoIconList[0].SetActive(false);
			_infoIconList[1].SetActive(true);
		}
		else
		{
			_infoIconList[0].SetActive(true);
			_infoIconList[1].SetActive(false);
		}
	}



	public void HpClearCondtion()
	{
		GameData.StageList gsl;

		gsl = new GameData.StageList();

		gsl = GameData.Instance._stageList[GameData.Instance._nowStage];

		// HpClear is a fraction shown as a whole percent, so 0.5 shows 50.
		var text = string.Format(Localization.Get("UI112"), (gsl.HpClear * 100f).ToString("N0"));

		GameData.Instance.UIMN.OpenToast(text);
	}

	public void ComboClearCondtion()
	{
		GameData.StageList gsl;

		gsl = new GameData.StageList();

		gsl = GameData.Instance._stageList[GameData.Instance._nowStage];

		var text = string.Format(Localization.Get("UI113"), gsl.ComboClear);

		GameData.Instance.UIMN.OpenToast(text);
	}

	public void ShotClearCondtion()
	{
		GameData.StageList gsl;

		gsl = new GameData.StageList();

		gsl = GameData.Instance._stageList[GameData.Instance._nowStage];

		var text = string.Format(Localization.Get("UI114"), gsl.ShotClear);

		GameData.Instance.UIMN.OpenToast(text);
	}

	public void SetPlaySupply(int num)
	{
		switch(num)
		{
			case 0:
				// Attack bonus is 20% of attack level, truncated, at least 1: level 7 gives 1 and
				// level 12 gives 2.
				_playBonus0 = (int)(GameData.Instance._playerData._charAtLV * 1f * 0.2f);

				if(_playBonus0 < 1)
				{
					_playBonus0 = 1;
				}

				Debug.Log(_playBonus0);
				GameData.Instance.UIMN.OpenToast(string.Format(Localization.Get("UI330"), _playBonus0));
				break;
			case 1:
				_playBonus1 = 1;

				Debug.Log(_playBonus1);
				GameData.Instance.UIMN.OpenToast(string.Format(Localization.Get("UI331"), _playBonus1));
				break;
			case 2:
				// HP bonus equals the base HP, so InitHpSet doubles it: HP level 3 gives 12, then
				// 9 + 3 + 12 = 24.
				_playBonus2 = (9 + GameData.Instance._playerData._charHpLV);

				if(_playBonus2 < 1)
				{
					_playBonus2 = 1;
				}

				Debug.Log(_playBonus2);
				GameData.Instance.UIMN.OpenToast(string.Format(Localization.Get("UI332"), _playBonus2));
				break;
		}

		GameData.Instance.RewardMN.PlaySupplyResultDone();
		// Applies the chosen bonus and restores timeScale to 1.
		PlaySupplyGo();
	}
}
