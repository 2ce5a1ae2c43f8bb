/*
 * Reuses the evade board's tween rewind and reports the E_BOARD_TYPE_FAILED type instead.
 */
using UnityEngine;

public class FailedBoard : EvadeBoard
{
    public override eBoardType GetBoardType()
    {
        return eBoardType.E_BOARD_TYPE_FAILED;
    }
}
