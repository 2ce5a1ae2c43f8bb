using UnityEngine;

/// <summary>
/// My own package type.
/// </summary>
public enum eOwnPackageType
{
    /// <summary>
    /// NONE is 0; LOGIN_PACKAGE is set to 1 explicitly and MISSION_PACKAGE follows as 2.
    /// </summary>
    NONE,
    //PackageData =>로그인 판매 상품
    LOGIN_PACKAGE = 1,
    //하우스 판매 상품
    MISSION_PACKAGE,
}
