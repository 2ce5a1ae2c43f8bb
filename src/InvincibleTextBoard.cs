/// <summary>
/// Board that reports the invincible text type and otherwise defers entirely to BaseBoard for init
/// and data.
/// </summary>
public class InvincibleTextBoard : BaseBoard
{
	public override eBoardType GetBoardType()
	{
		return eBoardType.E_BOARD_TYPE_INVINCIBLE_TEXT;
	}

	public override void Init()
	{
		base.Init();
	}

	public override void SetData(eBoardDataType boardDataType, stGetCustomData stSetData = default(stGetCustomData))
	{
		base.SetData(boardDataType, stSetData);

	}
}
