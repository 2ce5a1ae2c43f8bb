/*
 * Channel chat tab built on the base chat handler. Submitted messages are recorded for the rate
 * limits and then sent to the network as channel messages. The handler shows the current channel
 * number on a button label and owns a channel-change popup whose submit sends a channel change
 * request. On enable it replays saved channel chat through the base class, hides the popup,
 * refreshes the channel number and disables input when the channel is out of range.
 */
using UnityEngine;

public class UI_ChannelChat_EventHandler : UI_BaseChat_EventHandler
{
    [SerializeField]
    UI_Chat_ChannelChange_Popup m_ChangePopup;
    [SerializeField]
    UILabel m_ChannelButtonLabel;

    int curChannel = 0;

    public override eChatTabType GetChatType()
    {
        return eChatTabType.E_TYPE_CHANNEL;
    }
    /// <summary>
    /// Accepts 1 through MAX_CHANNEL_NUM inclusive; 0 and negative numbers fail.
    /// </summary>
    public static bool IsValidChannel(int num)
    {
        if (num > 0 && num <= UI_Chat_Total_EventHandler.MAX_CHANNEL_NUM)
        {
            return true;
        }
        return false;
    }

    protected override void OnEnableFuncs()
    {
        base.OnEnableFuncs();
        RefreshPageState();
    }

    public void RefreshPageState()
    {
        if (m_ChangePopup != null)
            m_ChangePopup.SelfObject.SetActive(false);

        ///< 채널 확인해서 보여주기
        _UpdateChannelNum();

        ///< ch 제한을 알아보자..
        if (!UI_ChannelChat_EventHandler.IsValidChannel(curChannel))
        {
            ///< bad channel. or something else.. disable this page..
            isUsable = false;
        }
    }
    public override void PrepareUI()
    {
        base.PrepareUI();

        if (m_ChangePopup != null)
        {
            m_ChangePopup.Parent_Chat_Handler = this;
            // Links the popup back to this handler and routes its submit into SubmitChannelChange.
            m_ChangePopup.OnSubmitAction = SubmitChannelChange;
            m_ChangePopup.SelfObject.SetActive(false);
        }
    }

    /// <summary>
    /// The success and failure callbacks are not invoked here. The request is sent with a null
    /// second argument.
    /// </summary>
    void SubmitChannelChange(int chNum, System.Action onSuccess, System.Action onFail)
    {
        BaseManager<NetworkManager>.Instance.SendChatChannelChange(chNum, null);
    }

    void _UpdateChannelNum()
    {
        curChannel = UI_Chat_Total_EventHandler.CUR_CHANNEL;

        if (m_ChannelButtonLabel != null)
        {
            m_ChannelButtonLabel.text = string.Format("Ch.{0}", curChannel);
        }
    }

    public void ShowChannelChangePopup()
    {
        if (m_ChangePopup != null)
            m_ChangePopup.SelfObject.SetActive(true);
    }

    protected override void SubmitMsgAction(string submitContent)
    {
        base.SubmitMsgAction(submitContent);
        BaseManager<NetworkManager>.Instance.SendChatChannelMsg(submitContent, null);
    }
}
