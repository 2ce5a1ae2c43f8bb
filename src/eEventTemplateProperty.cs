using UnityEngine;

/// <summary>
/// Values 0 to 5 index template columns in this order.
/// </summary>
public enum eEventTemplateProperty
{
	PRIORITY, //이벤트 우선순위

	IMAGE_NAME,	//이벤트 이미지명

	SHORTCUT_ID,	//숏컷아이디

	USER_SEND_TYPE,	//유져 전송

	URL_ADDRESS,	//이미지 클릭시 나갈 URL

	OPTION_KEY,	//OPTION URL
}
