using System.Collections.Generic;

/// <summary>
/// Stub checker: every check and request reports success without asking the platform, and no
/// callback is ever invoked.
/// </summary>
public static class PermissionChecker
{
    public enum ePermissionResultGrantedType
    {
        SUCCESS = 0,
        FAILED,
        ERROR,
    }


    /// <summary> 권한 결과 콜백 </summary>
    /// <param name="grantedType"> 결과값 </param>
    /// <param name="arrParams"> 가변인자(Object[]) </param>
    public delegate void PermissionCallback(ePermissionResultGrantedType grantedType, params object[] arrParams);

	public static ePermissionCheckStateType PERMISSION_CHECKER_STATE = ePermissionCheckStateType.NONE;

    /// <summary> 필수 권한 목록 </summary>
    public static List<string> essentialPermissions = new List<string>();

    /// <summary> 선택 권한 목록 </summary>
    public static List<string> optionalPermissions = new List<string>();

    static string resourceId = string.Empty;

    /// <summary>
    /// READ_EXTERNAL_STORAGE is registered as optional, so the essential list starts empty.
    /// </summary>
    static PermissionChecker()
    {
        optionalPermissions.Add("android.permission.READ_EXTERNAL_STORAGE");
    }


    /// <summary> 권한 체크 </summary>
    /// <param name="permissions"> 권한 key 목록 </param>
    /// <param name="callback"> 콜백 </param>
    /// <returns> 성공 여부 </returns>
    public static bool CheckPermissions(List<string> permissions, PermissionCallback callback)
    {
        // Always true, even for a null list; the callback is never called.
        return true;
    }


    /// <summary> 권한 요청 </summary>
    /// <param name="permissions"> 권한 key 목록 </param>
    /// <param name="callback"> 콜백 </param>
    /// <returns> 성공 여부 </returns>
    public static bool RequestPermissions(List<string> permissions, PermissionCallback callback)
    {
        // A null list is the only input that returns false.
        if(null == permissions)
        {
            return false;
        }

        return true;
    }


    /// <summary> 권한 요청 </summary>
    /// <param name="permission"> 권한 key </param>
    /// <param name="callback"> 콜백 </param>
    /// <returns> 성공 여부 </returns>
    public static bool RequestPermission(string permission, PermissionCallback callback)
    {
        // Null or empty keys return false; any other string returns true.
        if(string.IsNullOrEmpty (permission))
        {
            return false;
        }

        return true;
    }


    public static void ShowPermissionsDescriptionPopup(PermissionCallback callback)
    {
    }
}
