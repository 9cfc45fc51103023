using UnityEngine;

public class EffectObj : MonoBehaviour
{
    public bool _use;
    public float _timer;
    public float _timerLim;
    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (_use)
        {
            if (_timer > _timerLim)
            {
                SetEnd();
            }
            else
            {
                _timer += Time.deltaTime;
            }
        }
	}
    /**
     * <summary>
     * 사용
     * </summary>
     * <param name="pos">Position.</param>
     */
    public void SetInit(Vector3 pos)
    {
        transform.position = pos;
        _timer = 0;
        _use = true;
    }
    /**
     * <summary>
     * 끝
     * </summary>
     */
    public void SetEnd()
    {
        _timer = 0;
        _use = false;
        gameObject.SetActive(false);
    }
}
