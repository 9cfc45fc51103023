using UnityEngine;

/// <summary>
/// 힐 몬스터의 힐 범위. 닿은 몬스터를 회복시킵니다.
/// </summary>
public class EnemyHealArea : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        EnemyST eST = other.GetComponent<EnemyST>();
        if (eST != null)
        {
            eST.SetHeal();
        }
    }
}
