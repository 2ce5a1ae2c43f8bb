/*
 * Sets up a popup message box: the title and body text, and the click lists of its OK and Cancel
 * buttons. Each button setup can clear earlier handlers. It then adds either a handler given by
 * target and method name, or this box's forwarder for a stored Action. Last, it removes every exit
 * handler and appends exactly one new one. That handler is named by
 * eMessageBoxExitMode.ToString("F"), so the enum's names must match OnClickHide and
 * OnClickDestroy.
 */
using System;

using UnityEngine;

public class MessageBox_EventHandler : BasePopup
{
    [SerializeField]
    GameObject m_RootObject;

    //  UI
    [SerializeField]
    UILabel m_TitleNameLabel;

    [SerializeField]
    UILabel m_TextLabel;

    [SerializeField]
    UIButton m_OKButton;

    [SerializeField]
    UIButton m_CancelButton;

    /// <summary>
    /// Callbacks that OkClick and CancelClick forward to. An Action overload replaces them, and the
    /// name-based overload clears them when bPrevDelete is true.
    /// </summary>
    Action m_OkReturnFunction;
    Action m_CancelReturnFunction;

    /// <summary>
    /// Built once in Awake and reused by the Action overloads. They refer to OkClick and
    /// CancelClick by name, so those private methods must keep their names.
    /// </summary>
    EventDelegate m_OKClickDelegate;
    EventDelegate m_CancelDelegate;

    protected override void Awake()
    {
        m_OKClickDelegate = new EventDelegate(this, "OkClick");
        m_CancelDelegate = new EventDelegate(this, "CancelClick");
        base.Awake();
    }

    protected override void Refresh()
    {
    }

    protected override void OnEnable()
    {
        //Super 키고 들어가기.
        UIGateKeeper.SuperOpen();
    }

    #region Title

    /// <summary>
    /// Null or empty input leaves the current title as it is instead of blanking it.
    /// </summary>
    public void SetTitle(string strTitle)
    {
        if (m_TitleNameLabel == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(strTitle))
        {
            return;
        }

        m_TitleNameLabel.text = strTitle;
    }
    #endregion

    #region Text

    /// <summary>
    /// Uses the same rule as SetTitle: empty text keeps the existing label.
    /// </summary>
    public void SetText(string strText)
    {
        if (m_TextLabel == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(strText))
        {
            return;
        }

        m_TextLabel.text = strText;
    }
    #endregion

    #region Button
    /// <summary>
    /// With bPrevDelete true, the list is emptied and the stored Action is dropped, so only the new
    /// handler and the exit run. With false, earlier handlers stay and the new one is appended.
    /// Example: list [A, OnClickDestroy], called with B, false and OnClickHide, ends as [A, B,
    /// OnClickHide], with the exit handler last.
    /// </summary>
    public void OKButtonEvent(MonoBehaviour target, string methodName,
        bool bPrevDelete = true, eMessageBoxExitMode exitMode = eMessageBoxExitMode.OnClickDestroy)
    {
        if (m_OKButton == null)
        {
            return;
        }

        // 이전에 등록된 함수들 지우기.
        if (bPrevDelete == true)
        {
            m_OKButton.onClick.Clear();
            m_OkReturnFunction = null;
        }
        

        // Custom Event 등록.
        if (target != null && string.IsNullOrEmpty(methodName) == false)
        {
            EventDelegate eventDelegate = new EventDelegate(target, methodName);
            m_OKButton.onClick.Add(eventDelegate);
        }

        // Exit 이벤트 지우기.
        for (int i = 0; i < m_OKButton.onClick.Count; i++)
        {
            EventDelegate eventDelegate = m_OKButton.onClick[i];
            if (eventDelegate.methodName == eMessageBoxExitMode.OnClickHide.ToString("F") ||
                eventDelegate.methodName == eMessageBoxExitMode.OnClickDestroy.ToString("F"))
            {
                m_OKButton.onClick.Remove(eventDelegate);

                // Stepping i back after Remove rechecks the slot the next element moved into, so
                // exit handlers that sit side by side are all removed.
                --i;
            }
        }

        // Exit 이벤트 등록하기.
        EventDelegate exitEvent = new EventDelegate(this, exitMode.ToString("F"));
        m_OKButton.onClick.Add(exitEvent);
    }

    /// <summary>
    /// Replaces the stored Action even when bPrevDelete is false, and routes the click through
    /// m_OKClickDelegate to OkClick. A null function makes OkClick do nothing.
    /// </summary>
    public void OKButtonEvent(Action function,
        bool bPrevDelete = true, eMessageBoxExitMode exitMode = eMessageBoxExitMode.OnClickDestroy)
    {
        if (m_OKButton == null)
        {
            return;
        }
        
        m_OkReturnFunction = function;

        // 이전에 등록된 함수들 지우기.
        if (bPrevDelete == true)
        {
            m_OKButton.onClick.Clear();
        }

        // Exit 이벤트 지우기.
        for (int i = 0; i < m_OKButton.onClick.Count; i++)
        {
            EventDelegate eventDelegate = m_OKButton.onClick[i];
            if (eventDelegate.methodName == eMessageBoxExitMode.OnClickHide.ToString("F") ||
                eventDelegate.methodName == eMessageBoxExitMode.OnClickDestroy.ToString("F"))
            {
                m_OKButton.onClick.Remove(eventDelegate);

                --i;
            }
        }

        if (m_OKClickDelegate != null)
            m_OKButton.onClick.Add(m_OKClickDelegate);

        // Exit 이벤트 등록하기.
        EventDelegate exitEvent = new EventDelegate(this, exitMode.ToString("F"));
        m_OKButton.onClick.Add(exitEvent);
    }

    /// <summary>
    /// Cancel-button version of the name-based OKButtonEvent overload, with the same clearing and
    /// exit-handler rules.
    /// </summary>
    public void CancelButtonEvent(MonoBehaviour target, string methodName,
        bool bPrevDelete = true, eMessageBoxExitMode exitMode = eMessageBoxExitMode.OnClickDestroy)
    {
        if (m_CancelButton == null)
        {
            return;
        }

        // 이전에 등록된 함수들 지우기.
        if (bPrevDelete == true)
        {
            m_CancelButton.onClick.Clear();
            m_CancelReturnFunction = null;
        }

        // Custom Event 등록.
        if (target != null && string.IsNullOrEmpty(methodName) == false)
        {
            EventDelegate eventDelegate = new EventDelegate(target, methodName);
            m_CancelButton.onClick.Add(eventDelegate);
        }

        // Exit 이벤트 지우기.
        for (int i = 0; i < m_CancelButton.onClick.Count; i++)
        {
            EventDelegate eventDelegate = m_CancelButton.onClick[i];
            if (eventDelegate.methodName == eMessageBoxExitMode.OnClickHide.ToString("F") ||
                eventDelegate.methodName == eMessageBoxExitMode.OnClickDestroy.ToString("F"))
            {
                m_CancelButton.onClick.Remove(eventDelegate);

                --i;
            }
        }

        // Exit 이벤트 등록하기.
        EventDelegate exitEvent = new EventDelegate(this, exitMode.ToString("F"));
        m_CancelButton.onClick.Add(exitEvent);
    }

    /// <summary>
    /// Cancel-button version of the Action overload; the click goes through m_CancelDelegate to
    /// CancelClick.
    /// </summary>
    public void CancelButtonEvent(Action function,
        bool bPrevDelete = true, eMessageBoxExitMode exitMode = eMessageBoxExitMode.OnClickDestroy)
    {
        if (m_CancelButton == null)
        {
            return;
        }

        m_CancelReturnFunction = function;

        // 이전에 등록된 함수들 지우기.
        if (bPrevDelete == true)
        {
            m_CancelButton.onClick.Clear();
        }

        // Exit 이벤트 지우기.
        for (int i = 0; i < m_CancelButton.onClick.Count; i++)
        {
            EventDelegate eventDelegate = m_CancelButton.onClick[i];
            if (eventDelegate.methodName == eMessageBoxExitMode.OnClickHide.ToString("F") ||
                eventDelegate.methodName == eMessageBoxExitMode.OnClickDestroy.ToString("F"))
            {
                m_CancelButton.onClick.Remove(eventDelegate);

                --i;
            }
        }

        if (m_CancelDelegate != null)
        {
            m_CancelButton.onClick.Add(m_CancelDelegate);
        }
        

        // Exit 이벤트 등록하기.
        EventDelegate exitEvent = new EventDelegate(this, exitMode.ToString("F"));
        m_CancelButton.onClick.Add(exitEvent);
    }
    #endregion

    #region OnClick Event
    /// <summary>
    /// Only deactivates m_RootObject, so the box keeps its handlers and can be shown again; it does
    /// nothing without a root object.
    /// </summary>
    public void OnClickHide()
    {
        if (m_RootObject == null)
        {
            return;
        }
        // HIDE
        m_RootObject.SetActive(false);
    }

    public void OnClickDestroy()
    {
        DeleteSelfObject();
    }
    #endregion

    public virtual void RefreshGridItem(System.Collections.Generic.List<ItemInstanceInfo> listGetItem)
    {
        
    }

    /// <summary>
    /// The argument goes straight to SetActive: true shows the button and false hides it.
    /// </summary>
    public void DisableOKButton(bool _bActive)
    {
        if (m_OKButton != null)
            m_OKButton.gameObject.SetActive(_bActive);
    }

    public void DisableCancelButton(bool _bActive)
    {
        if (m_CancelButton != null)
            m_CancelButton.gameObject.SetActive(_bActive);
    }

    /// <summary>
    /// Target of m_OKClickDelegate; runs the Action stored by the Action overload of OKButtonEvent,
    /// if there is one.
    /// </summary>
    void OkClick()
    {
        if (m_OkReturnFunction != null)
        {
            // Custom Return Function.
            m_OkReturnFunction();
        }
    }

    void CancelClick()
    {
        if (m_CancelReturnFunction != null)
        {
            // Custom Return Function.
            m_CancelReturnFunction();
        }
    }
}
