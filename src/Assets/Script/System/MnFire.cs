using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//총을 Fire하는 스크립트, 버튼클릭시 시작
public class MnFire : MonoBehaviour {
    public bool _fireReady;
    public Animator _playerAnim;
    public Vector3 _dirVec;
    public Transform _firePoint;
    public List<UISprite> _fireLine = new List<UISprite>();
    public List<GameObject> _missileType = new List<GameObject>();
    public List<Color> _missileColor = new List<Color>();
    public TweenScale _missileTime;
    public UISprite _missileTimeBar;
    Vector3 tFPoint;

    void Awake()
    {
        GameData.Instance.FireMN = this;
    }
    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    //발사 모드 초기화
    public void InitFireMode()
    {
        GameData.Instance.AmmoMN.InitAmmo();
        _fireReady = true;
    }

    //외부에서 FireMN에 접근하기 위한 Method
    public void GunFire(Vector3 dir, int power)
    {
        GameData.Instance.SoundMN.PlayEffectSound(3);
        dir = new Vector3(dir.x, dir.y, 0);
        _dirVec = dir;

        //Ammo가 있거나 미사일인 경우
        if ((GameData.Instance.AmmoMN._ammoNum > 0) || (GameData.Instance.AmmoMN._nowAmmoType != MnAmmo.AmmoType.normal))
        {
            if (_fireReady)
            {
                _fireReady = false;

                if (_playerAnim.transform.parent.gameObject.activeInHierarchy)
                {
                    _playerAnim.SetTrigger("Fire");
                }
                
                tFPoint = _firePoint.position;
                //미사일일 경우, amno에 상관없이 캐릭터 레벨+3번 쏜다.
                if (GameData.Instance.AmmoMN._nowAmmoType != MnAmmo.AmmoType.normal)
                {
                    StartCoroutine(FireAmmo(GameData.Instance._playerData._charAnLV+3, power));//기본공격이 기본 3번

                }
                //미사일이 아닐 경우
                else
                {
                    StartCoroutine(FireAmmo(GameData.Instance.AmmoMN._ammoNum, power));
                }
                GameData.Instance.StageMN._shotNumForStage++;
                return;
            }
        }
        Debug.Log("사용이 불가능합니다.");

    }

    /// <summary>
    /// 실제 Ammo를 발사하는 Method.
    /// </summary>
    /// <param name="ammoNum">Ammo의 개수</param>
    /// <param name="power">Ammo의 power</param>
    /// <returns></returns>
    public IEnumerator FireAmmo(int ammoNum, int power)
    {
        //사용 여부
        GameData.Instance.AmmoMN.ChkAmmoUse();
       
        //Ammo 개수만큼 Loop
        for (int i = 0; i < ammoNum; i++)
        {
           
            //사용하지 않고 있는(비어있는) Ammo를 가져와서 발사.
            AmmoObj ammo = GameData.Instance.AmmoMN.GetNowAmmo();
            if (ammo != null)
            {

                ammo.gameObject.SetActive(true);
                ammo.transform.localScale = new Vector3(1f, 1f, 1f);
                ammo.transform.position = tFPoint;
                ammo._dirVec = _dirVec;
                ammo._plusAT = power-1;//처음 power 1일때 default 0;
                ammo.SetStart();//위치값 셋팅
                if (ammo._nowAmmoType == (int)MnAmmo.AmmoType.normal)
                {
                    GameData.Instance.AmmoMN.AmmoMinus(1);
                }
            }
            else
            {
                Debug.Log("No misile");
            }
            yield return new WaitForSeconds(0.1f);
        }
        GameData.Instance.AmmoMN._nowAmmoType = MnAmmo.AmmoType.normal;
        GameData.Instance.AmmoMN.ShowPlaySelected(-1);
        _fireReady = true;
    }

    //option 창에서 다음 Stage로 remake하기 전에 notice 숨기기
    public void FireLineDefault()
    {
        ShowMissileIcon(0);
        _fireLine[0].color = Color.white;
        _fireLine[1].color = Color.white;
        _missileTime.transform.localScale = Vector3.zero;
        if (_fireReady)
        {
            GameData.Instance.AmmoMN._nowAmmoType = MnAmmo.AmmoType.normal;
            GameData.Instance.AmmoMN.ShowPlaySelected(-1);
        }
    }

    //미사일 고를 때 notice 수정하는 Method
    public void FireLineMissile(int num)
    {
        ShowMissileIcon(num);

        _missileTimeBar.fillAmount = 1f;
        _fireLine[0].color = _missileColor[num];
        _fireLine[1].color = _missileColor[num];

        _missileTime.PlayForward();
        _missileTime.ResetToBeginning();
        _missileTime.enabled = true;

    }

    //미사일 아이콘 이미지 변경
    void ShowMissileIcon(int num)
    {
        for(int i = 0; i<_missileType.Count; i++)
        {
            if(num == i)
            {
                _missileType[i].SetActive(true);
            }
            else
            {
                _missileType[i].SetActive(false);
            }
        }
    }
}
