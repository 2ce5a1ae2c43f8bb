/*
 * Reports the E_BOARD_TYPE_CONCEN_ATTACK type and runs BaseBoard's update unchanged, passing its
 * result through.
 */
using UnityEngine;

public class ConcenAttackBoard : BaseBoard
{
    public override eBoardType GetBoardType()
    {
        return eBoardType.E_BOARD_TYPE_CONCEN_ATTACK;
    }

    public override bool UpdateBoard()
    {
        bool bResult = base.UpdateBoard();

        return bResult;
    }
}
