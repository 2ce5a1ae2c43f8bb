using UnityEngine;

/// <summary>
/// Template kinds used by a main package.
/// </summary>
public enum eMainPackageTemplateProperty
{
    SHOP_TEMPLATE, //! 상점 템플릿
    PACKAGE_POPUP_TEMPLATE, //! 패키지 연출을 위한 템플릿
}
