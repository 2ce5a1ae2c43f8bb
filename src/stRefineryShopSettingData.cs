using UnityEngine;

// 분해상점에서 쓸 각종 메세지 정보들을 담은 구조체
public struct stRefineryShopSettingData
{
	public string strRefineryTryPopupTitle;

	public string strRefineryTryPopupMessage;

	public string strNotEnoughMessage;

	public string strIncorrectItemMessage;
	public string strNotReachedMasterMessage;
}
