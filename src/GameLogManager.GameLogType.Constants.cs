#region Enums.

// 게임 경제에 대한 재화 변동 이벤트 타입.
public enum eGoodsLogType
{
	Get = 1,				// 획득
	Consume = 2,			// 소비
}

#endregion
