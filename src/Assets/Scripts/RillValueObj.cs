using UnityEngine;

/// <summary>
/// 슬롯 배팅 버튼 (선택 표시).
/// </summary>
public class RillValueObj : MonoBehaviour
{
    public GameObject _onObj;

    public void SetOn()
    {
        _onObj.SetActive(true);
    }

    public void SetOff()
    {
        _onObj.SetActive(false);
    }
}
