/*
 * Holds a public index, but `GetDailyDia` has an empty body and does nothing.
 */
using UnityEngine;

public class DailyDiaChk : MonoBehaviour
{
    public int index;
    
    public void GetDailyDia()
    {
    }
}
