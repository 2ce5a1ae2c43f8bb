using UnityEngine;

/// <summary>
/// Floating rush text. It adds nothing beyond the board type.
/// </summary>
public class RushTextBoard : BaseBoard
{
    //============================================================================
    //Loop Function
    //============================================================================
    //이름과 함꼐 실제 프리팹 타입 (Unique Number)
    public override eBoardType GetBoardType() { return eBoardType.E_BOARD_TYPE_RUSH_TEXT; }
    //보드 초기화
    public override void Init() 
    {
        base.Init(); 
    }
    //데이터 지정 처리
    public override void SetData(eBoardDataType boardDataType, stGetCustomData stSetData = new stGetCustomData()) { base.SetData(boardDataType, stSetData); }
}
