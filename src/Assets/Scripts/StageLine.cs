using UnityEngine;

/// <summary>
/// 성의 마지막 줄. 몬스터나 몬스터 미사일이 닿으면 성이 피해를 입습니다.
/// </summary>
public class StageLine : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        EnemyST eST = other.GetComponent<EnemyST>();
        if (eST != null)
        {
            GameData.Instance.StageMN.StageDamage(eST);
            return;
        }

        AmmoEnemyFire fire = other.GetComponent<AmmoEnemyFire>();
        if (fire != null && fire._use)
        {
            GameData.Instance.StageMN.StageDamageMisile(fire._charAT);
            GameData.Instance.AmmoMN.ReturnEnemyAmmoObj(fire);
        }
    }
}
