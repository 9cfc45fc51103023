/*
 * Blinks a sprite by switching it between a vertical flip and no flip each time the summed frame
 * time passes `_timerLim`.
 */
using UnityEngine;

public class DotAnim : MonoBehaviour
{
    public UISprite _sprite;
    public float _timer;
    public float _timerLim;

    /// <summary>
    /// True means the next toggle flips the sprite, and false means it restores it.
    /// </summary>
    private bool chk = true;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        _timer += Time.deltaTime;

        if (_timer > _timerLim)
        {
            // Resetting to zero drops any leftover time, so each interval starts fresh.
            _timer = 0;

            if (chk)
            {
                _sprite.flip = UIBasicSprite.Flip.Vertically;
            }
            else
            {
                _sprite.flip = UIBasicSprite.Flip.Nothing;
            }

            chk = !chk;
        }
    }
}
