/*
 * Popup for typing a channel number. Update shows a placeholder object while the input is empty.
 * SubmitChannel parses the text, checks that the number is in range, clears the input and passes
 * the number to OnSubmitAction, together with callbacks that both close the popup.
 */
using UnityEngine;

public class UI_Chat_ChannelChange_Popup : CacheObject
{
    ///< The parent Handler of this logic..
    [System.NonSerialized]
    public UI_BaseChat_EventHandler Parent_Chat_Handler = null;
    [SerializeField]
    UIInput m_ChannelInput;

    [SerializeField]
    GameObject m_DefaultLabelText;

    public delegate void SubmitFunc(int chNum, System.Action onSuccess, System.Action onFail);
    public SubmitFunc OnSubmitAction;

    private void Update()
    {
        if (m_ChannelInput != null && m_DefaultLabelText != null)
        {
            if (string.IsNullOrEmpty(m_ChannelInput.value))
            {
                m_DefaultLabelText.SetActive(true);
            }
            else
            {
                m_DefaultLabelText.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Nothing happens until Parent_Chat_Handler is set, which the channel handler does in
    /// PrepareUI. An out-of-range value such as 0 shows an error popup and keeps the typed text.
    /// </summary>
    public void SubmitChannel()
    {
        if (m_ChannelInput == null || Parent_Chat_Handler == null)
        {
            return;
        }

        int newChannel = 0;
        newChannel = HavanaGlobal.GetInteger(m_ChannelInput.value);

        if (!UI_ChannelChat_EventHandler.IsValidChannel(newChannel))
        {
            ///< 채널 입력값이 제한 범위를 벗어난 경우 에러


            _InvalidChannelMsg();
            return;
        }

        ///< 할 수 있는 명령어이기 때문에 입력값을 초기화한다..
        /// 초기화가 성공여부에 따라 간다..
        if (OnSubmitAction != null)
        {
            // The input is cleared only when a submit handler is present.
            m_ChannelInput.value = string.Empty;

            OnSubmitAction.Invoke(newChannel, _OnSuccessChange, _OnFailChange);
        }
    }

    private void _InvalidChannelMsg()
    {
        BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_INVALID_CHANNEL_NUMBER), null);
    }

    void _OnSuccessChange()
    {
        ExitPopup();
    }
    void _OnFailChange()
    {
        ExitPopup();
    }

    public void ExitPopup()
    {
        if (SelfObject != null)
        {
            SelfObject.SetActive(false);
        }
    }
}
