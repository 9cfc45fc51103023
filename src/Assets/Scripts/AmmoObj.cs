/*
 * Drives one pooled player projectile. SetStart launches it in move state with speed and visuals
 * from the current MnAmmo type. Update moves it along _dirVec and returns it to the pool when
 * _timer passes _timerLim or it leaves a fixed local rectangle. Solid collisions bounce it off
 * walls and enemies; enemy hits deal damage, raise speed up to 3000 and count combos. Penetration
 * ammo uses a trigger collider instead, so it damages enemies without bouncing and is returned to
 * the pool when it touches a wall.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class AmmoObj : MonoBehaviour
{
	public PlayerState NowState = PlayerState.idle;

    public enum PlayerState
    {
        idle, move, attack, die
    }

	#region COMMON 디펜스용 애님 설정

	/// <summary>
	/// Damage per hit is _charAT plus _plusAT.
	/// </summary>
	public int _charAT;


	public int _plusAT;

	/// <summary>
	/// Movement speed in local units per second, set at launch and changed by reflections.
	/// </summary>
	public float _nowCharMV;

    /// <summary>
    /// Index 0 to 4 into _misileList. It is also passed to EnemyST.SetDamageStateChk.
    /// </summary>
    public int _nowAmmoType;
    public Collider2D _colllider;
	#endregion COMMON

    #region DEFENCE 디펜스용


    public GameObject _target;
    public Vector3 _dirVec;
    /// <summary>
    /// Seconds spent in move state, compared with _timerLim.
    /// </summary>
    public float _timer;
	public float _timerLim;

    public int _misileAdd = 1;

	public bool _use;
    public bool _ignore;
    /// <summary>
    /// Set by the ReturnReady coroutine 0.01 seconds after it starts. SetStart and SetDefault clear
    /// it.
    /// </summary>
    public bool _returnReady;

    public int _misileType;

    public List<GameObject> _misileList = new List<GameObject>();

	#endregion

	void Update()
    {
        if (_use)
        {
            switch (NowState)
            {
                case PlayerState.idle:   // 시작시.
                    _dirVec = Vector3.zero;
                    break;
                case PlayerState.move:   // 무브시
                    // Turns the sprite to face its direction of travel.
                    transform.localPosition += _dirVec * Time.deltaTime * _nowCharMV;
                    transform.up = _dirVec;
                    if (_timer > _timerLim)
                    {
                        GameData.Instance.AmmoMN.ReturnAmmoObj(this);
                    }
                    else
                    {
                        _timer += Time.deltaTime;
                    }
                    bool isReset = false;
                    // Bounds are in local coordinates: x from 680 to 1310 and y from 550 to 1480.
                    if(transform.localPosition.x < 680 || transform.localPosition.x > 1310)
                    {
                        isReset = true;
                    }
                    if (transform.localPosition.y < 550 || transform.localPosition.y > 1480)
                    {
                        isReset = true;
                    }
                    if (isReset)
                    {
                        GameData.Instance.AmmoMN.ReturnAmmoObj(this);
                    }
                    break;
				case PlayerState.attack:   // 공격시.
					break;
                case PlayerState.die:   // 사망시
                    break;
			}
		}
    }

	public void SetInit()
    {
        NowState = PlayerState.idle;
    }

    public void SetStart()
    {
        _use = true;
        _timer = 0;        
        NowState = PlayerState.move;
        
        for(int i = 0; i < _misileList.Count; i++)
        {
            _misileList[i].SetActive(false);
        }

        // The trigger handler compares _nowAmmoType with (int)MnAmmo.AmmoType.penetration, so this
        // mapping and the enum's numeric values must agree.
        switch(GameData.Instance.AmmoMN._nowAmmoType)
        {
            case MnAmmo.AmmoType.normal:
                _nowAmmoType = 0;
                break;
            case MnAmmo.AmmoType.penetration:
                _nowAmmoType = 1;
                break;
            case MnAmmo.AmmoType.slow:
                _nowAmmoType = 2;
                break;
            case MnAmmo.AmmoType.ice:
                _nowAmmoType = 3;
                break;
            case MnAmmo.AmmoType.posion:
                _nowAmmoType = 4;
                break;
        }

        // _misileList needs at least five entries.
        _misileList[_nowAmmoType].SetActive(true);
        // Each launch resets speed to the skill value, dropping any increase from earlier
        // reflections.
        _nowCharMV = GameData.Instance.SkillMN.SkillMisileSpeed();
        _returnReady = false;
        // With false, the trigger mode follows the current ammo type, so only penetration launches
        // as a trigger.
        SetAmmoTrigger(false);
    }

    public IEnumerator ReturnReady()
    {
        yield return new WaitForSeconds(0.01f);
        _returnReady = true;
    }

    public void SetDefault()
    {
        _use = false;
        _returnReady = false;
        _timer = 0;
        NowState = PlayerState.idle;
        transform.position = new Vector3(0, 0, 0);
        SetAmmoTrigger(false);
        // Leaves the object idle at the origin before handing it back to the pool.
        GameData.Instance.AmmoMN.ReturnAmmoObj(this);
    }

    /// <summary>
    /// Sends the ammo straight down at 2000 as a trigger. Below y 550 the bounds check in Update
    /// returns it.
    /// </summary>
    public void SetBack()
    {
        _nowCharMV = 2000;        
        SetAmmoTrigger(true);
        _dirVec = new Vector3(0, -1, 0);
    }

    /// <summary>
    /// true forces trigger mode. false picks trigger mode only when AmmoMN's current type is
    /// penetration, not this object's _nowAmmoType.
    /// </summary>
    public void SetAmmoTrigger(bool value = false)
    {
        if (value)
        {
            _colllider.isTrigger = value;
        }
        else
        {
            if(GameData.Instance.AmmoMN._nowAmmoType == MnAmmo.AmmoType.penetration)
            {
                _colllider.isTrigger = true;
            }
            else
            {
                _colllider.isTrigger = false;
            }
        }
    }

    EnemyST _enemyST;
	private void OnTriggerEnter2D(Collider2D other)
	{
        //관통
        if (_nowAmmoType == (int)MnAmmo.AmmoType.penetration)
        {
            if (other.CompareTag("Enemy"))
            {
                _enemyST = other.GetComponent<EnemyST>();

                // The result is truncated to an int. For example, (10 + 2) × 1.5 gives 18.
                int _tAT = (int)((_charAT + _plusAT) * GameData.Instance.AmmoMN.GetAmmo1Value());

                GameData.Instance.EffectMN.ShowEff2(transform.position);
                _enemyST.SetDamage(_tAT, transform.position);
                _enemyST.SetDamageStateChk(_nowAmmoType);
            }

            // Penetration ammo is not reflected by walls; it is returned to the pool instead.
            if (other.CompareTag("Wall"))
            {
                GameData.Instance.SoundMN.PlayEffectSound(7);
                GameData.Instance.EffectMN.ShowEff1(transform.position);
                GameData.Instance.AmmoMN.ReturnAmmoObj(this);
            }
        }
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		// Tags other than Wall and Enemy get only the physics response.
		switch (collision.collider.tag)
        {
            case "Wall":                
                this._dirVec = Vector3.Reflect(this._dirVec, collision.contacts[0].normal);
                GameData.Instance.EffectMN.ShowEff1(collision.contacts[0].point);
                GameData.Instance.SoundMN.PlayEffectSound(7);
                break;
            case "Enemy":
                EnemyST _tEST = collision.collider.GetComponent<EnemyST>();
                this._dirVec = Vector3.Reflect(this._dirVec, collision.contacts[0].normal);

                float getSpeed = GameData.Instance.SkillMN.SkillReflectSpeed();
                // Each enemy bounce multiplies speed and truncates it. At 1.2, speed goes 2000,
                // then 2400, then 2880, then 3456, which is clamped to 3000.
                _nowCharMV = (int)(_nowCharMV * getSpeed);
                if(_nowCharMV > 3000)
                {
                    _nowCharMV = 3000;
                }

                Vector3 pos = collision.contacts[0].point;
                int _tAT = _charAT + _plusAT;

                GameData.Instance.EffectMN.ShowEff2(pos);
                _tEST.SetDamage(_tAT, pos);
                _tEST.SetDamageStateChk(_nowAmmoType);
                // Every enemy hit resets the stage's _cTimer.
                GameData.Instance.StageMN._cTimer = 0f;

                GameData.Instance._nowCombo++;
                // Combo text and _comboForStage start counting from the second hit in the running
                // combo.
                if (GameData.Instance._nowCombo > 1)
                {
                    GameData.Instance.EffectMN.ShowComboText(GameData.Instance._nowCombo);
                    GameData.Instance.StageMN._comboForStage++;
				}

                break;
        }
	}
}
