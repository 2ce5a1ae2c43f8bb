/*
 * Shows the server-disconnect popup. While it is enabled, UIManager.IS_SHOW_DISCONNECT_POPUP is
 * set; it is cleared on disable. Each frame it ends any mini-loading and force-opens UIGateKeeper,
 * so the popup can take input. OK and Cancel run the callbacks given to SetCallBack before the
 * base handlers, and OK then destroys the popup.
 */
using UnityEngine;
using System;

public class UI_ServerDisconnect_Popup : BasePopup
{
    Action m_OkEvent;
    Action m_CancleEvent;

    protected override void OnEnable()
    {
        // Callbacks from an earlier showing are dropped here, so SetCallBack must be called after
        // the popup is enabled.
        m_OkEvent = null;
        m_CancleEvent = null;

        base.OnEnable();

        if (BaseManager<UIManager>.Instance != null)
        {
            BaseManager<UIManager>.Instance.IS_SHOW_DISCONNECT_POPUP = true;
        }
    }

    void OnDisable()
    {
        if (BaseManager<UIManager>.Instance != null)
        {
            BaseManager<UIManager>.Instance.IS_SHOW_DISCONNECT_POPUP = false;
        }
    }

    protected override void Refresh()
    {

    }

    void Update()
    {
        if (BaseManager<UIManager>.Instance != null &&
            BaseManager<MiniLoadingManager>.Instance.IS_MINILOADING_AT_LEAST_ONE == true)
        {
            BaseManager<MiniLoadingManager>.Instance.AllFinishMiniLoading();
        }

        if ( UIGateKeeper.IsClosed == true )
        {
            UIGateKeeper.ForceOpen(); 
        }
    }

    public void SetCallBack(Action okCallBack, Action cancleCallBack)
    {
        m_OkEvent = okCallBack;
        m_CancleEvent = cancleCallBack;
    }

    #region - Button Event -
    public override void OnOkClick()
    {
        if (m_OkEvent != null)
        {
            m_OkEvent();
        }

        base.OnOkClick();
        DeleteSelfObject(); // popup은 다른dislog에 영향을 미치므로 object destroy.
    }

    public override void OnCancleClick()
    {
        if (m_CancleEvent != null)
        {
            m_CancleEvent();
        }

        base.OnCancleClick();
    }
    #endregion
}
