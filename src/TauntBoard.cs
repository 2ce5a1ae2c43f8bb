/*
 * Board with no behavior of its own: Init and SetData only pass through to BaseBoard, and
 * GetBoardType is not overridden here.
 */
using UnityEngine;

public class TauntBoard : BaseBoard
{
    //============================================================================
    //Loop Function
    //============================================================================
    //보드 초기화
    public override void Init()
    {
        base.Init();
    }
    //데이터 지정 처리
    public override void SetData(eBoardDataType boardDataType, stGetCustomData stSetData = new stGetCustomData()) { base.SetData(boardDataType, stSetData); }
}
