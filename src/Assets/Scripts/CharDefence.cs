/*
 * Keeps an armor shield on an enemy (EnemyST) and holds it at its starting local position every
 * frame. Hit points come from the stage number and the enemy kind, minus a skill reduction. Each
 * hit by player ammo reflects the ammo, passes slow or ice status to the enemy, lowers HP, shrinks
 * the bar, and disables the shield at zero.
 */
using UnityEngine;
using System;

public class CharDefence : MonoBehaviour
{
    public EnemyST _enemyST;
    public float _charHP;
    public float _charHPRate;
    public Transform _charHPBar;

	public TweenScale _amorTween;

    public GameObject _iceArmorEffect;
    public CircleCollider2D _iceTriggerChk;
    public float _getNowMissile;

    public Vector3 _initPos;
	void Start()
    {
        SetInitHP();
        _getNowMissile = GameData.Instance.SkillMN.SkillMisileSpeed();
        // Position is captured at Start, and Update pins the shield there afterward.
        _initPos = transform.localPosition;
    }

    void Update()
    {
        transform.localPosition = _initPos;
    }

	// 미사일, 에너미
	void OnCollisionEnter2D(Collision2D collision)
    {
        
        if (collision.collider.CompareTag("Ammo")) // 암모값.
        {
            AmmoObj _tAmmoObj = collision.gameObject.GetComponent<AmmoObj>();

            Vector2 _ranVec = Vector3.zero;

            switch (_enemyST.index)
            {
                // Enemy kind 8 restarts its ice effect, adds sideways jitter, and sets ammo speed
                // to 80% of the skill speed cached at Start.
                case 8:
					if (_iceArmorEffect.activeInHierarchy)
                    {
                        _iceArmorEffect.SetActive(false);
                        _iceArmorEffect.SetActive(true);
                    }
                    _ranVec = new Vector2(UnityEngine.Random.Range(-1f, 1f), 0);
                    _tAmmoObj._nowCharMV = _getNowMissile * 0.8f;
                    break;
            }

            // Unlike AmmoEnemyFire, the jittered normal is normalized before reflecting.
            Vector3 tmpNormal = (collision.contacts[0].normal + _ranVec).normalized;
            _tAmmoObj._dirVec = Vector3.Reflect(_tAmmoObj._dirVec, tmpNormal * -1);

            ShowTouchEffect(collision.contacts[0].point);

            //slow
            if(_tAmmoObj._nowAmmoType == (int)MnAmmo.AmmoType.slow)
            {
                _enemyST.SetDamageStateChk((int)MnAmmo.AmmoType.slow);
            }
            else if(_tAmmoObj._nowAmmoType == (int)MnAmmo.AmmoType.ice)
            {
                // Ice status is not applied to enemy kind 8.
                if(_enemyST.index != 8)
                {
					_enemyST.SetDamageStateChk((int)MnAmmo.AmmoType.ice);
				}
            }

            _charHP--;
            // The bar height is 100 × current HP ÷ starting HP. Starting at 5, one hit leaves 4
            // and a height of 80.
            _charHPBar.transform.localScale = new Vector3(100, 100 * _charHPRate * _charHP, 0);

            if(_charHP <= 0)
            {
                DestroyThis();
            }
        }
    }

    public void ShowTouchEffect(Vector3 pos)
    {
        GameData.Instance.EffectMN.ShowEff1(pos);
        GameData.Instance.EffectMN.ShowText(pos, -1, "CA00FFFF");
        GameData.Instance.SoundMN.PlayEffectSound(10);

		_amorTween.ResetToBeginning();
        _amorTween.enabled = true;
    }

    public void SetInitHP()
    {
        if (_enemyST._bossChk)
        {
            // Stage 10 gives a boss shield 15 HP. Non-boss kinds other than 2 and 8 keep the value
            // set on the component.
            _charHP = GameData.Instance._playerData._nowStage * 1.5f;
        }
		else
		{
			switch (_enemyST.index)
			{
				case 2:
					_charHP = GameData.Instance._playerData._nowStage * 0.8f;
					break;
				case 8:
					_charHP = GameData.Instance._playerData._nowStage * 0.7f;
					break;
			}
        }

        if(GameData.Instance._playerData._charDaLV > 1)
        {
            // Takes away the skill value as a fraction of HP. For example, 15 with a value of 0.2
            // becomes 12.
            float getVal = _charHP * GameData.Instance.GameMN.skillNowValue((int)CHARSKILL.DA);
            _charHP -= getVal;
        }

        _charHPRate = 1f / _charHP;
    }

    public void DestroyThis()
    {
        if(_iceTriggerChk != null)
        {
            // Switches the ice collider from trigger to solid before the shield object is
            // disabled.
            _iceTriggerChk.isTrigger = false;
        }
        this.gameObject.SetActive(false);
	}
}
