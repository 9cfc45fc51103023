/*
 * Reads pointer input every frame in one of two modes. In the lobby state, vertical drags give a
 * velocity _touchY that scrolls UI object 17 between _minY and _maxY, decays once input stops, and
 * picks a map theme from the resulting height. In play, when _use is set and no ammo or panel view
 * is open, holding the pointer raycasts from the cannon to aim and charges _targetTimer, and
 * releasing fires through FireMN with the charged _targetBool power. The component registers
 * itself on GameData in Awake; TouchOn also clears the first-touch flags so the next press starts
 * fresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MnTouch : MonoBehaviour
{
	public bool _debugMode;
	public bool _use;

	public Transform _canonPos;
	public Animator _playerAnim;

	public UISprite _dotSprite;
	public UISprite _dotSprite2;

	public float _minY;
	public float _maxY;
	public float _moveSensor;

	public bool _firstTouch;
	public bool _firstTouchChk;
	public bool _toucChk;

	public float _touchTimer;
	public float _touchTimerLim;

	public UISprite _fireTimerSprite;
	public Vector3 _bTouchPos;
	public Vector3 _aTouchPos;
	public Vector3 _deltaPos;
	public Vector3 _dirVec;


	public bool _missileUse;
	public Transform _fireObjPool;
	public Camera _mainCamera;
	public Vector3 _nowTPos;
	/// <summary>
	/// Starts at -1 so the first CheckMapTheme call always opens a theme.
	/// </summary>
	public int _mapTheme=-1;
	public List<float> _mapThemeGuidle=new List<float>();


	public UISprite _attackLine;
	public GameObject _targetPoint;
	public float _targetTimer;
	public float _targetTimerLim;
	public int _targetBool;
	public UISprite _circleTimer;
	public UISprite _circleTimer2;
	public UISprite _circleTimer3;
	public UISprite _circleTimer4;
	public GameObject _circleEffect;
	public UILabel _plusPowerLabel;
	/// <summary>
	/// Other managers reach this component as GameData.Instance.TouchMN.
	/// </summary>
	void Awake()
	{
		GameData.Instance.TouchMN=this;
    }

	void Start () 
	{
    }

    public float _touchY;
    public bool _lobbyTouch=true;
    public bool _lobbyUse;
    public bool _touchMove;
    public TweenPosition _botTPos;
    public float _touchSenstivie;
    public float _touchLimit;
    void Update()
    {
        if (GameData.Instance.GameMN._gameState == MnGame.GameState.lobby && _lobbyTouch)
        {

			if (!UICamera.lastHit.collider.CompareTag("Button"))
			{
				if (Input.GetMouseButton(0))
				{
					_botTPos.enabled = true;
					_touchMove=false;
					// The first pressed frame only records the position; later frames take the
					// movement since the previous frame and move the base forward.
					if(!_firstTouch)
					{
						_firstTouch=true;
						_firstTouchChk=true;
						_bTouchPos = Input.mousePosition;
					}
					else
					{
						_aTouchPos = Input.mousePosition;
						_deltaPos = _aTouchPos - _bTouchPos;
						_bTouchPos = _aTouchPos;
					}
					// A move beyond _moveSensor flings at magnitude 1000, negative only when the
					// move is below -100 pixels and positive otherwise.
					if(_deltaPos.y<-_moveSensor||_deltaPos.y>_moveSensor)
					{
						_touchMove=true;
						if(_deltaPos.y<-100)
						{
							_touchY=-1000;
						}
						else
						{
							_touchY=1000;
						}	
					}
					else if(_deltaPos.y<1&&_deltaPos.y>-1)
					{
						if(_touchY!=0)
						{
							_touchY*=0.8f;
						}
						if(_touchY<2&&_touchY>-2)
						{
							_touchY=0;
						}
					}
					else
					{
						// Moderate moves add up into _touchY, and once the sum passes ±_touchLimit
						// it jumps to ±1000.
						_touchY+=_deltaPos.y;
						if(_touchY>_touchLimit)
						{
							_touchY=1000;
						}
						else if(_touchY<-_touchLimit)
						{
							_touchY=-1000;
						}
					}
					_firstTouch=true;
					if(_firstTouchChk)
					{
						_firstTouchChk=false;
					}
				}
				else
				{
					if(_firstTouch)
					{
						_firstTouch=false;
					}
					// After release the speed coasts with 0.8 decay unless this press was a fling,
					// which decays in the move step below instead.
					if(!_touchMove)
					{
						if(_touchY!=0)
						{
							_touchY*=0.8f;
						}
						if(_touchY<1&&_touchY>-1)
						{
							_touchY=0;
						}
					}
				}
			}
			// The object moves by _touchY * dT * _touchSenstivie only while it is still inside the
			// bound it is heading toward.
			if(_touchY!=0)
			{
				Transform camObj=(GameData.Instance.UIMN._uiObj[17]).transform;
				bool touchOn=false;
				if(_touchY>0) 
				{
					if((camObj.localPosition.y)<_maxY)
					{
						touchOn=true;
					}
				}
				else
				{
					if((camObj.localPosition.y)>_minY)
					{
						touchOn=true;
					}
				}
				if(touchOn)
				{	
					(camObj.transform).localPosition+=new Vector3(0,_touchY*SoonData.Instance.dT()*_touchSenstivie,0);
					if(_touchMove)
					{
						_touchY*=0.8f;
					}
				}
				else
				{
					_touchY=0;
					_touchMove=false;
					_botTPos.enabled=false;
					_botTPos.transform.localPosition=Vector3.zero;
					_botTPos.transform.localEulerAngles=Vector3.zero;
					if(camObj.localPosition.y>_maxY)
					{
						camObj.transform.localPosition=new Vector3(0,(_maxY),0);
					}
					else if(camObj.localPosition.y<_minY)
					{
						camObj.transform.localPosition=new Vector3(0,(_minY),0);
					}
				}
			}
			else
			{
					_botTPos.enabled=false;
					_botTPos.transform.localPosition=Vector3.zero;
					_botTPos.transform.localEulerAngles=Vector3.zero;
			}
			CheckMapTheme(GameData.Instance.UIMN._uiObj[17].transform.localPosition.y);
        }

        else if (_use && !GameData.Instance.UIMN.OpenAmmoPlayChk && !GameData.Instance.UIMN._panelList[1].gameObject.activeInHierarchy)
        {
            if (Input.GetMouseButton(0))
            {
                if (_missileUse)
                {
                    // While _missileUse is set, time scale rises by 0.001 per frame and the bar
                    // shows 1 - timeScale, so at 0.3 the bar is 0.7 full; at 1 the slow motion
                    // ends.
                    if (Time.timeScale < 1)
                    {
                        GameData.Instance.FireMN._missileTimeBar.fillAmount = 1 - Time.timeScale;
                        Time.timeScale += 0.001f;

                        _targetPoint.transform.up = Vector3.zero;
                        _targetPoint.transform.position = UICamera.lastWorldPosition;
                        _dotSprite.SetDimensions(10, 0);
                    }
                    else
                    {
                        _missileUse = false;
                        if (GameData.Instance.AmmoMN._concernScale.activeInHierarchy)
                        {
                            Time.timeScale = 1;
                            GameData.Instance.FireMN.FireLineDefault();
                            GameData.Instance.AmmoMN._concernScale.SetActive(false);
                        }
                    }
                }

                if (!UICamera.lastHit.collider.CompareTag("Button"))
                {
					_toucChk=true;
                    // Aim updates only after the charge timer reaches 0.1 s.
                    if (_targetTimer < 0.1f)
                    {
						
                    }
                    else
                    {
						_nowTPos=UICamera.lastWorldPosition;
						Vector3 nowTapDir = (_nowTPos - _canonPos.transform.position).normalized;

						// The aim point is the ray's hit on a 2D collider, not the pointer itself,
						// and it is held at y of -0.5 or above.
						RaycastHit2D rayHit = Physics2D.Raycast(_canonPos.transform.position, nowTapDir);
						if (rayHit.collider != null)
						{
							if (_debugMode)
							{
								Debug.Log(rayHit.collider.name);
							}
							Vector3 targetPos = new Vector3(rayHit.point.x, rayHit.point.y, _canonPos.transform.position.z);

							if (targetPos.y < -0.5f)
							{
								targetPos = new Vector3(targetPos.x, -0.5f, targetPos.z);
							}

							_targetPoint.transform.position = targetPos;

							_dirVec = (_targetPoint.transform.position - _canonPos.transform.position).normalized;

							// Lifting y to at least 0.4 keeps the cannon from pointing near
							// horizontal or downward.
							if(_dirVec.y<0.4f)
							{
								_dirVec=new Vector3(_dirVec.x,0.4f,_dirVec.z);
							}
							_canonPos.transform.up = _dirVec;
							_targetPoint.transform.up = _dirVec;
							// The x component is clamped to [-0.9, 0.9] before it drives the
							// "IdleBlend" parameter.
							float tempX=_dirVec.x;
							if(tempX<-0.9f)
							{
								tempX=-0.9f;
							}
							else if(tempX>0.9f)
							{
								tempX=0.9f;
							}
							if(_playerAnim.transform.parent.gameObject.activeInHierarchy)
							{
								_playerAnim.SetFloat("IdleBlend", tempX);
							}
							float dis = rayHit.distance;
							// The aim line length is the hit distance times 800, e.g. 1.5 units
							// gives 1200.
							_dotSprite.SetDimensions(10, (int)(dis * 800f));
						}
                    }

                    if (!_firstTouch)
                    {
                        _firstTouch = true;
                        _firstTouchChk = true;
                        _bTouchPos = Input.mousePosition;
                    }
                    else
                    {
                        _aTouchPos = Input.mousePosition;
                        _deltaPos = _aTouchPos - _bTouchPos;
                        _bTouchPos = _aTouchPos;
                    }
					_touchTimer=0;
                    _firstTouch = true;
                    if (_firstTouchChk)
                    {
                        _firstTouchChk = false;
                    }

                    // Charging needs normal ammo left or a non-normal ammo type. The circle fill
                    // is timer * 5, so it is full after 0.2 s; passing _targetTimerLim sets
                    // _targetBool to 1 and restarts the effect by toggling it off and on.
                    if (GameData.Instance.AmmoMN._ammoNum > 0 || GameData.Instance.AmmoMN._nowAmmoType != MnAmmo.AmmoType.normal)
                    {
						switch(_targetBool)
						{
						case 0:
							_targetTimer += SoonData.Instance.dT();
							_circleTimer.fillAmount = _targetTimer * 5;
							if (_targetTimer > _targetTimerLim)
							{
								_targetBool=1;
								_circleEffect.SetActive(false);
								_circleEffect.SetActive(true);
							}
							break;
						}
                    }
                }
            }
            else
            {
                // The target marker is parked off-screen at y -2 while nothing is pressed.
                _targetPoint.transform.position = new Vector3(0, -2.0f, 0);
                if (_firstTouch)
                {
                        _firstTouch = false;
						// A charged shot fires only when released off a button; releasing on a
						// button cancels it and returns the ammo type to normal.
						if(_targetBool>0)
						{
	                        if (!UICamera.lastHit.collider.CompareTag("Button"))
	                        {
	                            GunFire(_targetBool);

								_targetBool=0;
	                        }
	                        else
	                        {
	                            Debug.Log("미사일 발사를 취소하였습니다.");
	                            GameData.Instance.AmmoMN._nowAmmoType = MnAmmo.AmmoType.normal;
	                            GameData.Instance.AmmoMN.ShowPlaySelected(-1);
	                        }
						}
                }
                // Releasing ends missile slow motion immediately.
                if (_missileUse)
                {
                    Time.timeScale = 1;
                    _missileUse = false;
                    GameData.Instance.AmmoMN._concernScale.SetActive(false);
                    GameData.Instance.FireMN.FireLineDefault();
                }

                if (GameData.Instance.FireMN._missileTime.transform.localScale.x > 0.1f)
                {
                    GameData.Instance.FireMN._missileTime.transform.localScale = Vector3.zero;
                }

                _dotSprite.SetDimensions(10, 0);
				_targetBool=0;
				// A tap shorter than 0.2 s that began off a button returns all ammo.
				if(_targetTimer<0.2f&&_toucChk)
				{
					GameData.Instance.AmmoMN.ReturnAllAmmo();
				}
				_toucChk=false;
                _targetTimer = 0;
                _circleTimer.fillAmount = 0;
            }
        }
    }

    /// <summary>
    /// Waits half a second in real time, unaffected by timeScale, and does nothing else.
    /// </summary>
    public IEnumerator TouchEndDone()
    {
        yield return new WaitForSecondsRealtime(0.5f);
    }

    /// <summary>
    /// Clears both first-touch flags so the next press only records a start position.
    /// </summary>
    public void TouchInit()
    {
        _firstTouch = false;
        _firstTouchChk = false;
    }

    /// <summary>
    /// Hides the aim line and fires along the last stored _dirVec with the given power.
    /// </summary>
    public void GunFire(int power)
    {
		_dotSprite.SetDimensions(10, 0);
        GameData.Instance.FireMN.GunFire(_dirVec,power);
    }

    public void TouchOn()
    {
        _use = true;
        TouchInit();
    }

    public void TouchOff()
    {
        _use = false;
    }

	/// <summary>
	/// Maps the negated Y into 2000-unit bands for themes 1 to 4 and calls OpenMapTheme with the
	/// zero-based index only when the band changes, e.g. y -4500 gives 4500, theme 3,
	/// OpenMapTheme(2). Any positive Y counts as theme 1, and 8000 or beyond leaves the theme
	/// unchanged.
	/// </summary>
	public void CheckMapTheme(float yPos)
	{
		if ((-1 * yPos) < 2000)
		{
			if (_mapTheme != 1)
			{
				_mapTheme = 1;
				GameData.Instance.UIMN.OpenMapTheme(_mapTheme - 1);
			}
		}
		else if ((-1 * yPos) < 4000)
		{
			if (_mapTheme != 2)
			{
				_mapTheme = 2;
				GameData.Instance.UIMN.OpenMapTheme(_mapTheme - 1);
			}
		}
		else if ((-1 * yPos) < 6000)
		{
			if (_mapTheme != 3)
			{
				_mapTheme = 3;
				GameData.Instance.UIMN.OpenMapTheme(_mapTheme - 1);
			}
		}
		else if ((-1 * yPos) < 8000)
		{
			if (_mapTheme != 4)
			{
				_mapTheme = 4;
				GameData.Instance.UIMN.OpenMapTheme(_mapTheme - 1);
			}
		}
	}
}
