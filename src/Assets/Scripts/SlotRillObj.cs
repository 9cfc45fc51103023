/*
 * Spins one slot reel. While use is set, every _stepTime seconds of unscaled time each cell takes
 * the value of the cell before it, and cell 0 takes a new value from SlotMN.SetRilObjValue, until
 * maxNum steps have passed. The reel then stops and resets its count. If every reel in
 * SlotMN._rillObjList has stopped, it calls SlotDone.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 슬롯의 릴 하나. maxNum 만큼 돌고 멈추며, 마지막으로 멈춘 릴이 결과를 확인합니다.
/// </summary>
public class SlotRillObj : MonoBehaviour
{
    public bool use;
    public int maxNum;
    public float _stepTime = 0.05f;
    public List<SlotRillObjDep> _finalData = new List<SlotRillObjDep>();

    float _timer;
    int _num;

    void Update()
    {
        if (!use)
        {
            return;
        }

        _timer += SoonData.Instance.dT();
        if (_timer < _stepTime)
        {
            return;
        }
        _timer = 0f;

        for (int i = _finalData.Count - 1; i > 0; i--)
        {
            _finalData[i].SetValue(_finalData[i - 1].myValue);
        }
        _finalData[0].SetValue(GameData.Instance.SlotMN.SetRilObjValue());

        _num++;
        if (_num >= maxNum)
        {
            _num = 0;
            use = false;
            if (GameData.Instance.SlotMN._rillObjList.TrueForAll(r => !r.use))
            {
                GameData.Instance.SlotMN.SlotDone();
            }
        }
    }
}
