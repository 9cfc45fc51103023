using UnityEngine;

/// <summary>
/// 릴의 한 칸 (값과 당첨 표시).
/// </summary>
public class SlotRillObjDep : MonoBehaviour
{
    public int myValue;
    public UILabel _label;
    public GameObject _answerObj;

    public void SetValue(int value)
    {
        myValue = value;
        _label.text = value.ToString();
        _answerObj.SetActive(false);
    }

    public void SetAnswer()
    {
        _answerObj.SetActive(true);
    }
}
