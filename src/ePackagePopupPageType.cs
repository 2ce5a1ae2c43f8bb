/// <summary>
/// ePackagePopupPageType enum
/// 1:한번에 모두 준재형
/// 2:조건 달성형
/// 3:전부 해금시 더 보상형
/// 4:단순 리스팀
/// 패키지 구매 팝업 타입
/// </summary>

using UnityEngine;
using System;

/// <summary>
/// ePackagePopupPageType enum
/// </summary>
[Serializable]
public enum ePackagePopupPageType
{
    /// <summary>
    /// Page types numbered from 0 here, one lower than the 1 to 4 list in the summary above.
    /// </summary>
    E_PACKAGE_POPUP_TYPE_ATONCEALL = 0, //한번에 모두 준재형
    E_PACKAGE_POPUP_TYPE_CONDITIONBONUS,//조건 달성형
    E_PACKAGE_POPUP_TYPE_ALLCONDITION, //전부 해금시 더 보상형
    E_PACKAGE_POPUP_TYPE_ONLYLIST, //단순 리스팀
}
