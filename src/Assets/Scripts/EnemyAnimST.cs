using UnityEngine;

public class EnemyAnimST : MonoBehaviour
{
    public EnemyST _enemyST;
    /**
     * <summary>
     * 몬스터 움직임 continue
     * </summary>
     */
    public void UnitMoveTrue()
    {
        if (_enemyST != null)
        {
            _enemyST.MoveChkTrue();
        }
    }
    /**
     * <summary>
     * 몬스터 이펙트
     * </summary>
     */
    public void UnitMoveEffect()
    {
        if (_enemyST != null)
        {
            _enemyST.MoveEffect();
        }
    }
}
