/// <summary>
/// ePackagePopupProperty enum
/// 패키지 구매 팝업 보여주는 table Enum
/// </summary>

using UnityEngine;
using System;


[Serializable]
public enum ePackagePopupProperty
{
    /// <summary>
    /// Values are column positions in the package popup table.
    /// </summary>
    POPUP_TYPE = 0,//팝업 타입
    MAX_BUY_CONDITION_TYPE = 1, //맥스 버튼 조건
    POPUP_IMAGE = 2, //팝업 이미지
    /// <summary>
    /// Item id and count columns are read in pairs, as are condition id and count.
    /// </summary>
    PACKAGE_ITEM_ID = 3, //패키지 안에있는 실제 상품
    PACKAGE_ITEM_COUNT = 4,//상품 갯수
    CONDITION_ITEM_ID = 5, //팝업조검
    CONDITION_ITEM_COUNT = 6,//조건갯수
    TOOLTIP_1 = 7,//텍스트 설명1
    TOOLTIP_2 = 8,//텍스트 설명2
    TOOLTIP_TITLE = 9,//타이틀
    TOOLTIP_INTRODUCE = 10,//설명
    TOOLTIP_RECEIVE = 11,//받은 선물
}
