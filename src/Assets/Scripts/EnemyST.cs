/*
 * Runs one enemy or boss unit. SetStart scales its stats from GameData's enemy or boss table by
 * the current stage. Update then moves it each frame along _dirVec plus a boss sway vector, keeps
 * it inside a fixed rectangle, and fires its skill on a timer. SetDamage applies boss weak-point
 * doubling and critical rolls from GameMN skill values. SetDamageStateChk applies slow, ice or
 * poison, which change speed and skill use until their timer runs out. At zero HP, DeleteObj hands
 * the unit to StageMN.DeleteUnit, after a short delay for index 6, and adds one soul to the player
 * data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyST : MonoBehaviour
{
    public bool _bossChk;
    public int index;
    public int _charHP;
    /// <summary>
    /// Maximum HP set in SetStart; it caps healing and is the base for poison ticks, heal amounts
    /// and projectile damage.
    /// </summary>
    public int _charHpSave;
    public int _charScore;
    public int _charCoin;
    public float _charAS;
    /// <summary>
    /// A fraction of maximum HP, used as the damage of projectiles this unit fires.
    /// </summary>
    public float _charAT;
    public int _charLV;
    /// <summary>
    /// Effective speed, rewritten every move frame from _charMVSave by ChkUnitState according to
    /// status.
    /// </summary>
    public float _charMV;
    public float _charMVSave;
    /// <summary>
    /// Sign of the boss sway; it flips when the unit passes _bossXMin or _bossXMax.
    /// </summary>
    public float _dirValue = 1f;
    public AnimationCurve _curve;
    public UILabel _hpLabel;
    public Animator _anim;
    public PlayerState NowState;
    public PlayerStateChk NowStateChk;
    public bool SkillEnable;
    public GameObject _target;
    public Vector3 _dirVec;
    public bool _moveChk;
    public float _moveTimer;
    public float _moveTimerLim;
    public GameObject _moveEffect;
    public float _timerForSkill;
    public float _timerForSkillLim;
    /// <summary>
    /// Reciprocal of the skill interval, so timer times rate goes from 0 to 1 over one interval.
    /// </summary>
    public float _timerForSkillRate;
    public float _timerForStateChk;
    public float _timerForStateChkLim;
    public float _timerForPoision;
    public float _timerForPoisionLim;
    public GameObject _healMonObj;
    public GameObject _BombMonObj;
    public GameObject _skillUI;
    public Transform _skillBar;
    public List<GameObject> _stateEffectList = new List<GameObject>();
    public GameObject _damageEffect;
    public bool _bossSkill;
    public float _bossSkillTimer;
    public float _bossSkillTimerLim;
    public Vector3 _bossSkillVec;
    public List<GameObject> _bossWeakPoint = new List<GameObject>();
    /// <summary>
    /// While set, the next hit on a boss does double damage and clears it.
    /// </summary>
    public bool _bossWeakChk;
    public float _bossXMin;
    public float _bossXMax;

    public GameObject _skillEffObj;
    public enum PlayerState
    {
        idle,
        move,
        attack,
        skill,
        die
    }
    public enum PlayerStateChk
    {
        normal,
        slow,
        ice,
        poision
    }
    // Use this for initialization
    void Start()
    {
        _hpLabel.text = _charHP.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        switch (NowState)
        {
            case PlayerState.idle:
                _dirVec = Vector3.zero;
                break;
            case PlayerState.move:
                // Status runs before the position step so slow or ice affects this frame's
                // movement.
                ChkUnitState();
                transform.localPosition += (_dirVec + _bossSkillVec) * _charMV * Time.deltaTime;
                if (SkillEnable)
                {
                    _timerForSkill += Time.deltaTime;
                    if (_skillUI != null)
                    {
                        // Skill bar height as a percentage; with _charAS 4 the rate is 0.25, so
                        // after 2 seconds the bar is 50.
                        float eTempF = (_timerForSkill * _timerForSkillRate) * 100;
                        _skillBar.transform.localScale = new Vector3(100, eTempF, 1);
                    }
                    if (_timerForSkill > _timerForSkillLim)
                    {
                        _timerForSkill = 0;
                        CallSkill();
                    }
                }
                // Only bosses count toward exposing a weak point, and the count stops once
                // _bossSkill is set; only SetStart clears it again.
                if (_bossChk && !_bossSkill)
                {
                    _bossSkillTimer += Time.deltaTime;


                    if (_bossSkillTimer > _bossSkillTimerLim)
                    {

                        _bossSkillTimer = 0;
                        _bossSkill = true;
                        BossSkillOn();
                    }
                }
                else if (_bossSkill && Time.timeScale > 0.1f)
                {
                    // The sway speed changes by 0.1 per frame toward _dirValue, so after a flip it
                    // slows down, reverses and builds up again instead of turning back at once.
                    float tV = _bossSkillVec.x;
                    tV += _dirValue * 0.1f;
                    if (transform.localPosition.x > _bossXMax)
                    {
                        _dirValue = -1f;
                    }
                    else if (transform.localPosition.x < _bossXMin)
                    {
                        _dirValue = 1f;
                    }
                    _bossSkillVec = new Vector3(tV, 0f, 0f);
                }
                // Keeps the unit within x -225..225 and y -780..-55, so the sway cannot carry it
                // past the edges.
                PositionChk();
                break;
            case PlayerState.attack:
                break;
            case PlayerState.skill:
                break;
            case PlayerState.die:
                break;
        }
    }
    public void PositionChk()
    {
        if(transform.localPosition.x > 225f)
        {
            transform.localPosition = new Vector3(225f
                , transform.localPosition.y, transform.localPosition.z);
        }else if(transform.localPosition.x < -225f)
        {
            transform.localPosition = new Vector3(-225f
                , transform.localPosition.y, transform.localPosition.z);
        }
        if(transform.localPosition.y > -55f)
        {
            transform.localPosition = new Vector3(transform.localPosition.x
            , -55f, transform.localPosition.z);
        }else if(transform.localPosition.y < -780f)
        {
            transform.localPosition = new Vector3(transform.localPosition.x
                , -780f, transform.localPosition.z);
        }

    }
    /**
     * <summary>
     * set weakpoint on
     * </summary>
     */
    public void BossSkillOn()
    {
        // The integer Random.Range excludes its upper bound, so exactly one weak point stays
        // active and the others are hidden.
        int tR = UnityEngine.Random.Range(0, _bossWeakPoint.Count);
        for (int i = 0; i < _bossWeakPoint.Count; i++)
        {
            if (i == tR)
            {
                _bossWeakPoint[i].SetActive(true);
            }
            else
            {
                _bossWeakPoint[i].SetActive(false);
            }
        }
        GameData.Instance.UIMN.OpenToast(Localization.Get("UI291", true));
    }
    /**
     * <summary>
     * 몬스터 상태 체크
     * </summary>
     */
    public void ChkUnitState()
    {
        switch (NowStateChk)
        {
            // Normal status returns early, so the status timer below advances only while a status
            // effect is active.
            case PlayerStateChk.normal:
                _charMV = _charMVSave;
                SkillEnable = true;
                return;
            case PlayerStateChk.slow:
                // Slow keeps 10% of the saved speed; ice stops both movement and skill charging.
                _charMV = _charMVSave * 0.1f;
                SkillEnable = true;
                break;
            case PlayerStateChk.ice:
                _charMV = 0;
                SkillEnable = false;
                break;
            case PlayerStateChk.poision:
                _charMV = _charMVSave;
                SkillEnable = true;
                _timerForPoision += Time.deltaTime;
                if(_timerForPoision > _timerForPoisionLim)
                {
                    _timerForPoision = 0;
                    // Poison takes 5% of maximum HP per tick, at least 1; with 100 max HP that is
                    // 5 every 0.5 seconds.
                    int tValue = (int)(_charHpSave * 0.05f);
                    if(tValue < 1)
                    {
                        tValue = 1;
                    }
                    SetDamage(tValue, transform.position);
                }
                break;
        }
        _timerForStateChk += Time.deltaTime;
        // When the status duration runs out, the unit returns to normal and every status icon is
        // hidden.
        if (_timerForStateChk > _timerForStateChkLim)
        {
            _timerForStateChk = 0;
            NowStateChk = PlayerStateChk.normal;
            StateEffectReset();
        }
    }
    void StateEffectReset()
    {
        for(int i = 0; i < _stateEffectList.Count; i++)
        {
            _stateEffectList[i].SetActive(false);
        }
    }
    /**
     * <summary>
     * 기술 발동
     * </summary>
     */
    public void CallSkill()
    {
        // Regular units act by table index: 3 fires a projectile, 4 shows the heal object, and 9
        // and 10 gain permanent speed.
        if (!_bossChk)
        {

            switch (index)
            {
                case 3:
                    _anim.SetTrigger("Attack");
                    AmmoEnemyFire tA = GameData.Instance.AmmoMN.GetNowEnemyAmmo();
                    if (tA != null)
                    {
                        GameData.Instance.SoundMN.PlayEffectSound(3);
                        tA.gameObject.SetActive(true);
                        tA.SetInit(0, transform.position);
                        // With 200 max HP and _charAT 0.05, the projectile carries 10; the minimum
                        // is 1.
                        int tAA = (int)(_charHpSave * _charAT);
                        if(tAA < 1)
                        {
                            tAA = 1;
                        }
                        tA._charAT = tAA;
                    }
                    else
                    {
                        Debug.Log("no misile");
                    }
                    break;
                case 4:
                    _anim.SetTrigger("Attack");
                    _healMonObj.SetActive(true);
                    StartCoroutine(HealObjOff());
                    break;
                case 9:
                    // The saved speed is raised too, so the next normal-status reset in
                    // ChkUnitState keeps the boost.
                    _charMV += 20f;
                    _charMVSave += 20f;
                    break;
                case 10:
                    _charMV += 10f;
                    _charMVSave += 10f;
                    break;
            }
        }
        else
        {
            switch (index)
            {
                case 3:
                    _anim.SetTrigger("Attack");
                    AmmoEnemyFire tA = GameData.Instance.AmmoMN.GetNowEnemyAmmo();
                    if (tA != null)
                    {
                        GameData.Instance.SoundMN.PlayEffectSound(3);
                        tA.gameObject.SetActive(true);
                        tA.SetInit(0, transform.position);
                        int tAA = (int)(_charHpSave * _charAT);
                        if (tAA < 1)
                        {
                            tAA = 1;
                        }
                        tA._charAT = tAA;
                    }
                    else
                    {
                        Debug.Log("no misile");
                    }
                    break;
                case 2:
                    AmmoEnemyFire tA2 = GameData.Instance.AmmoMN.GetNowEnemyAmmo();
                    if (tA2 != null)
                    {
                        GameData.Instance.SoundMN.PlayEffectSound(3);
                        tA2.gameObject.SetActive(true);
                        // Boss index 2 fires projectile type 1, while index 3 uses type 0.
                        tA2.SetInit(1, transform.position);
                        int tAA = (int)(_charHpSave * _charAT);
                        if (tAA < 1)
                        {
                            tAA = 1;
                        }
                        tA2._charAT = tAA;
                    }
                    else
                    {
                        Debug.Log("no misile");
                    }
                    break;
            }
        }
    }
    public IEnumerator HealObjOff()
    {
        // Scaled time, so the heal object stays up longer while the game is slowed or paused.
        yield return new WaitForSeconds(0.9f);
        _healMonObj.SetActive(false);
    }
    /**
     * <summary>
     * 몬스터 움직임 활성화
     * </summary>
     */
    public void MoveChkTrue()
    {
        _moveChk = true;
        _moveTimer = 0;
    }
    public void MoveEffect()
    {
        // Toggling off and on again replays the move effect even if it was already active.
        _moveEffect.SetActive(false);
        _moveEffect.SetActive(true);
    }
    /**
     * <summary>
     * 시작되지 않은 상태로 초기화
     * </summary>
     */
    public void SetInit()
    {
        NowState = PlayerState.idle;
    }
    /**
     * <summary>
     * 시작
     * </summary>
     */
    public void SetStart()
    {

        NowState = PlayerState.move;
        // Non-boss HP is truncated before multiplying: 12.7 at stage 3 gives 12 × 3 = 36.
        float _tempHp = !_bossChk ? GameData.Instance._enemyList[index]. CharHP : GameData.Instance._bossList[index].CharHP;
        _charHP = !_bossChk ?
             (int)_tempHp * GameData.Instance._playerData._nowStage
                : (int)(_tempHp * Mathf.Pow(GameData.Instance._playerData._nowStage, 1.4f));

        _charAT = !_bossChk ? GameData.Instance._enemyList[index].CharAT : GameData.Instance._bossList[index].CharAT;
        _charHpSave = _charHP;

        _charAS = !_bossChk ? GameData.Instance._enemyList[index].CharAS : GameData.Instance._bossList[index].CharAS;

        // The base speed is taken from the current _charMV, so it has to hold the unit's starting
        // speed when SetStart runs.
        _charMVSave = _charMV;

        _timerForSkill = 0;
        _timerForSkillLim = _charAS;
        _timerForSkillRate = 1 / _timerForSkillLim;

        _bossSkill = false;
        if (!_bossChk && index == 10)
        {
            _bossSkill = true;
        }
        _bossSkillTimer = 0;
        _bossSkillVec = Vector3.zero;
    }
    /**
     * <summary>
     * hp 감소
     * </summary>
     * <param name="dmg">dmg</param>
     */
    public void SetDamage(int dmg, Vector3 pos)
    {
        // Hits on a dead unit are ignored, so DeleteObj runs only once per death.
        if (_charHP <= 0)
        {
            return;
        }
        GameData.Instance.SoundMN.PlayEffectSound(5);

        if(_bossChk && _bossWeakChk)
        {
            _bossWeakChk = false;
            // The weak-point doubling comes before the critical roll, so both can stack.
            dmg *= 2;
        }

        int tDmg = dmg;
        float tRate = UnityEngine.Random.Range(0f, 1f);
        // A critical hit happens when a uniform roll in 0..1 is below the CR skill value; CV then
        // multiplies damage, e.g. 10 × 1.5 = 15.
        if (tRate < GameData.Instance.GameMN.skillNowValue((int)CHARSKILL.CR))
        {
            tDmg = (int)(dmg * GameData.Instance.GameMN.skillNowValue((int)CHARSKILL.CV));
            GameData.Instance.EffectMN.ShowText(pos, tDmg, "CD00EEFF", true);
        }
        else
        {
            GameData.Instance.EffectMN.ShowText(pos, tDmg, "C31929FF", false);
        }
        _charHP -= tDmg;
        // HP is clamped at zero and the label is not updated on death; the unit is removed
        // instead.
        if (_charHP <= 0)
        {
            _charHP = 0;
            DeleteObj();
        }
        else
        {
            _anim.SetTrigger("Attacked");
            _hpLabel.text = _charHP.ToString();
        }
    }
    /**
     * <summary>
     * 몬스터 삭제
     * </summary>
     */
    public void DeleteObj()
    {
        GameData.Instance.EffectMN.ShowSoulEff(transform.position);
        // Index 6 shows its bomb object and waits 0.1 seconds of real time before removal,
        // whatever the time scale.
        if (index == 6)
        {
            GameData.Instance.SoundMN.PlayEffectSound(3);
            _BombMonObj.SetActive(true);
            StartCoroutine(DeleteObjDelay());
        }
        else
        {
            if (_bossChk)
            {
                GameData.Instance.StageMN.StageEndWin();
            }
            if (index == 7)
            {
                GameData.Instance.StageMN.HappyMonEffect();
                GameData.Instance.EffectMN.ShowCoinEff(transform.position);
            }
            GameData.Instance.StageMN.DeleteUnit(this, true);
        }
        // The soul count rises at once, even when removal is delayed.
        GameData.Instance._playerData._totSoul++;
    }
    public IEnumerator DeleteObjDelay()
    {
        // Real time is used so the removal still happens while the game is paused or slowed.
        yield return new WaitForSecondsRealtime(0.1f);
        if (_bossChk)
        {
            GameData.Instance.StageMN.StageEndWin();
        }
        GameData.Instance.StageMN.DeleteUnit(this, true);
    }
    /**
     * <summary>
     * 힐
     * </summary>
     */
    public void SetHeal()
    {
        // The heal is 10% of maximum HP, at least 1; with 200 max HP it is 20.
        int tH = (int)(_charHpSave * 0.1f);
        if(tH <= 0)
        {
            tH = 1;
        }
        // Above CZ level 1, the heal shrinks by the CZ skill fraction, at least 1: 20 with CZ 0.3
        // loses 6 and heals 14; a 1-point heal loses 1 and heals nothing.
        if (GameData.Instance._playerData._charCzLV > 1)
        {
            int tC = (int)(tH * GameData.Instance.GameMN.skillNowValue((int)CHARSKILL.CZ));
            if (tC < 1)
            {
                tC = 1;
            }
            tH -= tC;
        }
        GameData.Instance.EffectMN.ShowText(transform.position, tH, "70E2FFFF", false);
        _charHP += tH;
        if(_charHP > _charHpSave)
        {
            _charHP = _charHpSave;
        }
        _hpLabel.text = _charHP.ToString();
    }
    /**
     * <summary>
     * 데미지일때 상태이상 체크
     * </summary>
     * <param name="num">Number.</param>
     */
    public void SetDamageStateChk(int num)
    {
        // Only 2 (slow), 3 (ice) and 4 (poison) do anything; their icons are list entries 1, 0 and
        // 2, so _stateEffectList needs at least three items.
        switch (num)
        {

            case 2:
                NowStateChk = PlayerStateChk.slow;
                // Applying a status again restarts its duration, and a new status replaces the
                // current one.
                _timerForStateChk = 0;
                _timerForStateChkLim = GameData.Instance.AmmoMN.GetAmmo2Value();
                StateEffectReset();
                _stateEffectList[1].SetActive(true);
                break;
            case 3:
                NowStateChk = PlayerStateChk.ice;
                _timerForStateChk = 0;
                _timerForStateChkLim = GameData.Instance.AmmoMN.GetAmmo3Value();
                StateEffectReset();
                _stateEffectList[0].SetActive(true);
                break;
            case 4:
                NowStateChk = PlayerStateChk.poision;
                _timerForStateChk = 0;
                _timerForStateChkLim = GameData.Instance.AmmoMN.GetAmmo4Value();
                _timerForPoisionLim = 0.5f;
                StateEffectReset();
                _stateEffectList[2].SetActive(true);
                break;
        }
    }
}
