/*
 * Keeps a per-type table of login rewards waiting to be presented. On request, it runs a coroutine
 * that shows the monthly attendance popup and then discards every reward still pending. Other code
 * registers rewards with AddPendingReward and queries or removes them by type, and the monthly
 * page also consumes its own entry. The popup step only runs when a monthly entry is pending, and
 * all entries are cleared after it whether or not the popup opened.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LogInRewardManager : BaseManager<LogInRewardManager>
{
    private Dictionary<eLogInRewardType, LogInReward_Instance> m_dicLoginReward = new Dictionary<eLogInRewardType, LogInReward_Instance>();

    public override void Init()
    {

    }

    public Dictionary<eLogInRewardType, LogInReward_Instance> PendingDict { get { return m_dicLoginReward; } }

    public void AddPendingReward(LogInReward_Instance lInstance)
    {
        if (lInstance == null)
            return;

        // A duplicate type keeps the first instance, and the later one is dropped silently rather
        // than replacing it or throwing from Dictionary.Add.
        if (IsPendingReward(lInstance.REWARD_TYPE) == false)
        {
            m_dicLoginReward.Add(lInstance.REWARD_TYPE, lInstance);
        }
    }

    public bool PendingRewardExists()
    {
        if (m_dicLoginReward.Count > 0)
        {
            return true;
        }

        return false;
    }

    public bool IsPendingReward(eLogInRewardType lType)
    {
        return m_dicLoginReward.ContainsKey(lType);
    }

    public bool RemovePendingReward(eLogInRewardType lType)
    {
        return m_dicLoginReward.Remove(lType);
    }

    public void OpenAttendancePopupArray()
    {
        StartCoroutine(_ShowSerialAttendancePopup());
    }

    private IEnumerator _ShowSerialAttendancePopup()
    {
        #region Monthly Attendance Popup
        yield return _MakeMonthlyAttendancePopup();
        #endregion

        // 상품 같이 한꺼번에 처리한 것들을 처리하는 부분
        if (BaseManager<LogInRewardManager>.Instance.PendingRewardExists())
        {
            // Keys are copied out first because removing from a Dictionary while enumerating it
            // throws InvalidOperationException.
            List<eLogInRewardType> removeList = new List<eLogInRewardType>();
            foreach (var iter in BaseManager<LogInRewardManager>.Instance.PendingDict)
            {
                removeList.Add(iter.Key);
            }

            for (int i = 0; i < removeList.Count; i++)
            {
                BaseManager<LogInRewardManager>.Instance.RemovePendingReward(removeList[i]);
            }
        }
    }

    private IEnumerator _MakeMonthlyAttendancePopup()
    {
        if (BaseManager<LogInRewardManager>.Instance.IsPendingReward(eLogInRewardType.LOGIN_REWARD_TYPE_MONTHLY) == false)
        {
            yield break;
        }

        // 튜토리얼 도중 출석 보상 가능하면 대기시키고 끝날때까지 들어가서 처리하기
        while(BaseManager<UIManager>.Instance.GetPopupUI() == null)
        {
            // Polls once per frame, at end of frame, until UIManager's GetPopupUI returns
            // something, so the popup is not stacked earlier; if it never does, this coroutine
            // never proceeds.
            yield return new WaitForEndOfFrame();
        }


        UI_Total_Attendance_EventHandler eventHandler = null;
        // Three-state result set by the ShowStackUI callback: null while waiting, true when the
        // handler was found and initialised, false when the object was missing or had no handler
        // (the object is then destroyed).
        bool? isUIMakeSuccess = null;

        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Total_Attendance, eUIPriority.Pf_Ui_Priority_1, (uiObject, paramData) =>
        {
            if (uiObject == null)
            {
                isUIMakeSuccess = false;
                return;
            }

            eventHandler = uiObject.GetComponent<UI_Total_Attendance_EventHandler>();
            if (eventHandler != null)
            {
                eventHandler.Init();
                isUIMakeSuccess = true;
            }
            else
            {
                GameObject.Destroy(uiObject);
                isUIMakeSuccess = false;
                return;
            }
        }, new object[0]);

        // The callback may run after ShowStackUI returns, so the coroutine yields a frame at a
        // time until it reports.
        while (isUIMakeSuccess == null)
        {
            yield return null;
        }

        if (isUIMakeSuccess == false && isUIMakeSuccess.HasValue)
        {
            yield break;
        }

        // Only a successful popup consumes the monthly entry here; on failure the caller's
        // clean-up loop removes it anyway.
        BaseManager<LogInRewardManager>.Instance.RemovePendingReward(eLogInRewardType.LOGIN_REWARD_TYPE_MONTHLY);

        yield return null;
    }
}
