/*
 * Replays a combo text popup each time it is shown, then hides it when `EffectDone` is called.
 */
using UnityEngine;

public class EffectComboText : MonoBehaviour
{
    public UILabel _label;
    public TweenAlpha _tA;
    public TweenPosition _tP;
    public TweenScale _tS;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }


    public void ShowEffect(int num)
    {
        transform.localPosition = new Vector3(-200, 0, 0);
        _label.alpha = 1;
        // Depth is 20 plus the current combo count, so combo 5 gives depth 25.
        _label.depth = 20 + GameData.Instance._nowCombo;
        _label.text = string.Format("Combo {0}", num);
        // Each tween is rewound before being enabled, so it replays from its start when the object
        // is reused.
        _tA.ResetToBeginning();
        _tA.enabled = true;
        _tP.ResetToBeginning();
		_tP.enabled = true;
		_tS.ResetToBeginning();
		_tS.enabled = true;
    }

    public void EffectDone()
    {
		gameObject.SetActive(false);
	}
}
