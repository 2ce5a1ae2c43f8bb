/*
 * Ordering keys numbered 1 to 4, so no member has the value 0.
 */
using UnityEngine;

public enum eOrderProperty
{
    Order_StatType = 1,
    Order_State = 2,
    Order_SoldierType = 3,
    Order_Count = 4,
}
