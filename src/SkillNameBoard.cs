using UnityEngine;

/// <summary>
/// Board that shows a skill name. It adds only its board type.
/// </summary>
public class SkillNameBoard : BaseBoard
{
    //============================================================================
    //Loop Function
    //============================================================================
    //이름과 함꼐 실제 프리팹 타입 (Unique Number)
    public override eBoardType GetBoardType() { return eBoardType.E_BOARD_TYPE_SKILL_NAME; }

    //보드 초기화
    public override void Init()
    {
        base.Init();
    }
}
