using UnityEngine;
using System;

public static class DebugCustom
{
    #region Debug Logging Methods

    public static void Log(object message, DebugColor debugColor = DebugColor.red)
    {
#if (TEST_PATCH_ENABLE || TEST_PATCH_INGAME_ENABLE || USING_YJ_LOG) && !USING_PD_LOG || (USING_YJ_LOG && ENABLE_PHOTON_LOG)
        switch (debugColor)
        {
            case DebugColor.red:
                Debug.LogError("<color=red>" + message + "</color>");
                break;
            case DebugColor.orange:
                Debug.LogError("<color=orange>" + message + "</color>");
                break;
            case DebugColor.yellow:
                Debug.LogError("<color=yellow>" + message + "</color>");
                break;
            case DebugColor.lime:
                Debug.Log("<color=lime>" + message + "</color>");
                break;
            case DebugColor.green:
                Debug.Log("<color=green>" + message + "</color>");
                break;
            case DebugColor.blue:
                Debug.Log("<color=blue>" + message + "</color>");
                break;
            case DebugColor.purple:
                Debug.LogError("<color=purple>" + message + "</color>");
                break;
            case DebugColor.grey:
                Debug.LogError("<color=grey>" + message + "</color>");
                break;
            case DebugColor.black:
                Debug.LogError("<color=black>" + message + "</color>");
                break;
            default:
                Debug.LogError(message);
                break;
        }
#endif
    }
	
	// ForceLog is used when Release build don't want print log.
	public static void ForceLog(object message, DebugColor debugColor = DebugColor.red)
	{
		string strColor = string.Format("<color={0}>{1}</color>", debugColor.ToString().ToLower(), message.ToString());
		Debug.ForceLogError(strColor);
	}
	
    #endregion

}
