/*
 * Moves an active effect object toward a target point, hides it on arrival or after a time limit,
 * and for types 0 and 1 refreshes a HUD readout on arrival. SetInit starts a flight with a random
 * sideways drift that fades as the pull toward the target speeds up each frame.
 */
using UnityEngine;

public class EffectGetLine : MonoBehaviour
{
    /// <summary>
    /// Random drift added to the heading; it shrinks by 5% each frame, so after 20 frames it is
    /// about 0.36 of its start.
    /// </summary>
    public Vector3 tVec;
    public Vector3 _targetPos;
    public bool use;
    public float _speed;
    public float _addSpeed;
    public float _addSpeedRate;
    public float _timer;
    public float _timerLim;
    public int type;

    void Start()
    {
    }

    void Update()
    {
        if (use)
        {
            // Distance is measured in the XY plane only, because the object's own z is dropped.
            Vector3 tempVec = (_targetPos - new Vector3(transform.position.x, transform.position.y, 0f));
            float gap = tempVec.sqrMagnitude;
            // The squared-distance test of 0.01 means arrival is within 0.1 units.
            if (gap > 1e-2f)
            {
                tempVec = new Vector3(tempVec.x, tempVec.y, 0f).normalized;
                tVec *= 0.95f;
                // Acceleration grows by a fixed step per frame, not per second, so the climb
                // depends on frame rate.
                _addSpeed += _speed * _addSpeedRate;
                transform.position += (tVec + tempVec) * Time.deltaTime * _speed * _addSpeed;
            }
            else
            {
                EndInit();
            }

            // This fallback timer advances by SoonData.Instance.dT(), not Time.deltaTime, and
            // hides the effect if it never arrives.
            _timer += SoonData.Instance.dT();
            if (_timer > _timerLim)
            {
                _timer = 0f;
                use = false;
                _addSpeed = 0f;
                gameObject.SetActive(false);
            }
        }
    }
    /**
     * <summary>
     * Sets the init.
     * </summary>
     */
    public void SetInit(Vector3 tP)
    {
        // Each axis of the drift is picked from -1.5 to 1.5, so effects launched together spread
        // apart before converging.
        tVec = new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(-1.5f, 1.5f), 0f);
        _targetPos = tP;
        use = true;
        _addSpeed = 0f;
        _timer = 0f;
    }
    /**
     * <summary>
     * Ends the init.
     * </summary>
     */
    void EndInit()
    {
        gameObject.SetActive(false);
        use = false;
        _addSpeed = 0f;
        switch (type)
        {

            case 0:
                // Turning the background off and on again makes it replay its effect even if it
                // was still showing.
                GameData.Instance.EffectMN._coinGetBG.SetActive(false);
                GameData.Instance.EffectMN._coinGetBG.SetActive(true);
                GameData.Instance.UIMN.DrawCoinInfo();
                break;

            case 1:
                GameData.Instance.EffectMN._soulGetBG.SetActive(false);
                GameData.Instance.EffectMN._soulGetBG.SetActive(true);
                GameData.Instance.UIMN.DrawOrbInfo();
                break;

            case 2:
                break;

        }
    }
}
