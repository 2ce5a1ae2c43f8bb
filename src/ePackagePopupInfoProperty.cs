/// <summary>
/// ePackagePopupInfoProperty enum
/// 패키지 구매 팝업 보여주는TooltipTable에 대한 enum
/// </summary>

using UnityEngine;
using System;

[Serializable]
public enum ePackagePopupInfoProperty
{
    /// <summary>
    /// Order gives the column position in the package popup tooltip table.
    /// </summary>
    ITEM_ICON, //아이템 아이콘 이미지
    ITEM_NAME, ///아이템 이름 텍스트
    CONDITION_TOOLTIP, //패키지 구매 설명문
}
