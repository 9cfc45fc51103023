/*
 * Moves a pooled enemy projectile straight down, speeding up from zero to a cap. SetInit
 * configures it by kind and SetEnd deactivates it. Kind 0 is fast and uses a trigger collider.
 * Kind 1 is slow and solid, and has hit points that scale with the stage. On collision with player
 * ammo it reflects the ammo and loses hit points.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmmoEnemyFire : MonoBehaviour
{
    public int index;
    public EnemyST _eST;
    public int _charAT;
    public float _speed;
    public float _nowSpeed;
    public bool _use;
    public float _missileHp;


    public CircleCollider2D _collider;

    public List<GameObject> _missileObj = new List<GameObject>();

    void Start()
    {

    }

    void Update()
    {
        if (_use)
        {
            // Speeds up by 1% of _speed per second. For example, _speed 1 takes 100 seconds to
            // reach its cap, and the position then moves 30 × _nowSpeed units per second.
            _nowSpeed += _speed * 0.01f * Time.deltaTime;
            if(_nowSpeed > _speed)
            {
                _nowSpeed = _speed;
            }

            transform.position += new Vector3(0, -1, 0) * _nowSpeed * Time.deltaTime * 30f;
        }
    }

    public void SetInit(int _index, Vector3 pos)
    {
        index = _index;
        // Only kinds 0 and 1 are configured. Any other index keeps the speed, collider mode and
        // hit points from the previous use.
        switch (index)
        {
            case 0:
                _speed = 1;
                _collider.isTrigger = true;
                _missileHp = 0f;
                break;
            case 1:
                //추적혹성
                _speed = 0.2f;
                _collider.isTrigger = false;
                // For example, stage 10 gives 2.0 hit points.
                _missileHp = GameData.Instance._playerData._nowStage * 0.2f;
                break;
        }

        // Shows only the visual child whose position in the list equals index.
        for (int i = 0; i < _missileObj.Count; i++)
        {
            if (index == i)
            {
                _missileObj[i].SetActive(true);
            }
            else
            {
                _missileObj[i].SetActive(false);
            }
        }
        transform.position = pos;
        // Each launch restarts from zero speed.
        _nowSpeed = 0f;

        _use = true;
    }

    public void SetEnd()
    {
        _use = false;
        _nowSpeed = 0f;
        gameObject.SetActive(false);
    }
    
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Ammo"))
        {
            AmmoObj _tAmmoObj = collision.gameObject.GetComponent<AmmoObj>();
            Vector2 _ranVec = Vector3.zero;
            switch (index)
            {
                case 0:

                    break;
                case 1:
                    // Kind 1 adds random sideways jitter to the bounce, sets the ammo speed to
                    // 200, and adds 8 seconds to the ammo's timer, bringing it closer to its
                    // lifetime limit.
                    _ranVec = new Vector2(Random.Range(-1f, 1f), 0);
                    _tAmmoObj._nowCharMV = 200;
                    _tAmmoObj._timer += 8;
                    break;
            }

            // The jittered normal is not normalized before the reflect.
            _tAmmoObj._dirVec = Vector3.Reflect(_tAmmoObj._dirVec, ((collision.contacts[0].normal + _ranVec) * -1));


            ShowTouchEffect(collision.contacts[0].point);

            // The projectile ends only when hit points drop below zero. At 2.0 it survives hits
            // that leave 1.0 and 0.0, and ends on the third hit.
            _missileHp--;
            if(_missileHp < 0)
            {
                SetEnd();
            }
        }
    }

    public void ShowTouchEffect(Vector3 pos)
    {
        GameData.Instance.EffectMN.ShowEff1(pos);
        GameData.Instance.EffectMN.ShowText(pos, -1, "CA00FFFF");
        GameData.Instance.SoundMN.PlayEffectSound(10);
    }
}
