/*
 * A popup that shows a recovery ticket offer from a stRecoveryTicketData. It passes the user's
 * choice to callbacks supplied by the caller, along with the extra parameters given at setup.
 * SetRecovryData stores the callbacks and fills the labels. OK only calls its callback, while
 * Cancel calls its callback and then destroys the popup.
 */
using UnityEngine;

public class UI_Buy_Recovery_Ticket_Popup : CacheObject
{
    [SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_ToolTipLabel_1;
    [SerializeField]
    UILabel m_ToolTipLabel_2;
    [SerializeField]
    UISprite m_ItemIcon;
    [SerializeField]
    UILabel m_RecoveryCountLabel;
    [SerializeField]
    UILabel m_RecoveryLimitLabel; 

    public delegate void CB_Clicked( GameObject PopupObject, object[] param );
    /// <summary>
    /// Keeps both callbacks with one params array, so both buttons pass the same values.
    /// </summary>
    struct stCallbackData
    {
        public CB_Clicked m_CB_OkClick;
        public CB_Clicked m_CM_CancleClick;
        public object[] m_arrParams;
    }
    stCallbackData m_CallBackData;




    /// <summary>
    /// Each label is set only if it is assigned. For a limited ticket, the limit label fills a
    /// localized format string with the buy count as {0} and the limit as {1}. An infinite ticket
    /// clears it, and any other type leaves the label unchanged.
    /// </summary>
    public void SetRecovryData( stRecoveryTicketData RecoveryData, CB_Clicked OkClick_CB = null, CB_Clicked CancleClick_CB = null, params object[] paramData)
    {
        stCallbackData callbackData = new stCallbackData();
        callbackData.m_CB_OkClick = OkClick_CB;
        callbackData.m_CM_CancleClick = CancleClick_CB;
        callbackData.m_arrParams = paramData;
        m_CallBackData = callbackData;

        if(m_TitleLabel != null)
        {
            m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(RecoveryData.m_strTitle);
        }
        if(m_ToolTipLabel_1 != null)
        {
            m_ToolTipLabel_1.text = BaseManager<StringTable>.Instance.GetString(RecoveryData.m_strToolTip_1);
        }
        if(m_ToolTipLabel_2 != null)
        {
            m_ToolTipLabel_2.text = BaseManager<StringTable>.Instance.GetString(RecoveryData.m_strToolTip_2);
        }
        if(m_TitleLabel != null)
        {
            m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(RecoveryData.m_strTitle);
        }
        if(m_ItemIcon != null)
        {
            m_ItemIcon.spriteName = RecoveryData.m_ItemIconName;
        }
        if(m_RecoveryCountLabel != null)
        {
            m_RecoveryCountLabel.text = string.Format("x {0}", RecoveryData.m_nRecoveryCount);
        }
        if(m_RecoveryLimitLabel != null)
        {
            switch(RecoveryData.m_eRecoveryType)
            {
                case eRecoveryType.E_RECOVERY_LIMIT:
                {
                    m_RecoveryLimitLabel.text = string.Format(BaseManager<StringTable>.Instance.GetString(RecoveryData.m_LimitToopTip), RecoveryData.m_nBuyCount, RecoveryData.m_nRecoveryLimit);
                }
                break;

                case eRecoveryType.E_RECOVERY_INFINITE:
                {
                    m_RecoveryLimitLabel.text = string.Empty;
                }
                break;
            }

        }
    }

    /// <summary>
    /// Unlike Cancel, OK does not destroy the popup here.
    /// </summary>
    public void OnOkClick()
    {
        if(m_CallBackData.m_CB_OkClick != null)
        {
            m_CallBackData.m_CB_OkClick(SelfObject, m_CallBackData.m_arrParams);
        }
    }

    public void OnCancleClick()
    {
        if(m_CallBackData.m_CM_CancleClick != null)
        {
            m_CallBackData.m_CM_CancleClick(SelfObject, m_CallBackData.m_arrParams);
        }
        
        // The destroy comes after the callback, so the callback receives the popup object before
        // Destroy is called on it.
        Destroy(SelfObject);
    }
}
