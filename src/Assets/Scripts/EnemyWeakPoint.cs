/*
 * Sets the linked enemy's boss weak-point flag when a collider tagged Ammo enters this object's 2D
 * trigger.
 */
using UnityEngine;

public class EnemyWeakPoint : MonoBehaviour
{
    public EnemyST _enemyST;
    /**
     * <summary>
     * 충돌시
     * </summary>
     * <param name="other">Other.</param>
     */
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Ammo"))
        {
            _enemyST._bossWeakChk = true;
        }
    }
}
