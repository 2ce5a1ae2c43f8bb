using UnityEngine;

/// <summary>
/// NONE at 0 is the default; the rest run 1 to 5 by position.
/// </summary>
public enum eGameBenefitType
{
	E_GAME_BENEFIT_TYPE_NONE, //해당없음
	E_GAME_BENEFIT_TYPE_INCREASE_MAX_STAMINA,	//최대 Action Point 증가
	E_GAME_BENEFIT_TYPE_DECREASE_TICKET,	//모험티켓 소모 감소
	E_GAME_BENEFIT_TYPE_MAX_ALLOW_ENTER,	//최대입장가능 횟수 증가
	E_GAME_BENEFIT_TYPE_ACCUMULATE_PURCHASE_BY_PER,		//누적 결제 보상 증량
	E_GAME_BENEFIT_TYPE_FIRST_PURCHASE, //최초결제 보상
}
