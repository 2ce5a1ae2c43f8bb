using UnityEngine;

/// <summary>
/// Critical damage text shown for the player's own character. Only the board type differs.
/// </summary>
public class SelfCriticalDamageBoard : CriticalDamageBoard
{   
    //============================================================================
    //Loop Function
    //============================================================================
    //이름과 함꼐 실제 프리팹 타입 (Unique Number)
    public override eBoardType GetBoardType() { return eBoardType.E_BOARD_TYPE_SELF_CRITICAL_DAMAGE; }
}
