/*
 * Awake calls AwakeDisalbeNavUI on the ManagerManager singleton. The StartGame coroutine waits one
 * frame, sets client mode, fetches the ErrorReporter singleton, starts OneSignal notifications and
 * resets the ChangeDamage preference to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Starter : MonoBehaviour
{
    public void Awake()
    {
        BaseManager<ManagerManager>.Instance.AwakeDisalbeNavUI();
    }

    public IEnumerator StartGame()
    {
        yield return null; // Empty Frame

        
        HavanaGlobal.SERVER_MODE = false;
        
        var errorReporter = BaseManager<ErrorReporter>.Instance;

        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID").HandleNotificationOpened(HandleNotificationOpened).EndInit();
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;


        PlayerPrefs.SetInt("ChangeDamage", 0);
    }

    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }
}
