using UnityEngine;

/// <summary>
/// 스킬 목록의 한 줄 (type 0 일반, 1 스페셜 / index 는 CHARSKILL).
/// </summary>
public class SkillUIObj : MonoBehaviour
{
    public int type;
    public int index;
    public UILabel _title;
    public UILabel _skillLV;
    public UILabel _description;
    public UILabel _upValue;
}
