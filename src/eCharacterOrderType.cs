/// <summary>
/// E_MainCharacter is 0, so it is the value when nothing is set.
/// </summary>
public enum eCharacterOrderType
{
	E_MainCharacter,  // 메인캐릭터 주문서 일때.
	E_SubCharacter, // 서브캐릭터 주문서 일때.
}
