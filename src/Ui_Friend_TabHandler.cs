/*
 * Tab bar for the friend screen, with four tabs that each own an on-marker, an off-marker and a
 * content object. A click stores the chosen tab and shows only that tab's on-marker and content,
 * with every other tab's off-marker. It then forwards the choice to the parent handler's
 * SelectTab. On enable the selection is read back from the parent handler and the parent view is
 * redrawn, so a reopened bar matches the parent's state.
 */
using UnityEngine;

public class Ui_Friend_TabHandler : MonoBehaviour
{
    [SerializeField]
    private Ui_Friend_EventHandler PARENT_HANDLER;

    [SerializeField]
    private GameObject          m_FriendList_On;
    [SerializeField]
    private GameObject          m_FriendList_Off;
    [SerializeField]
    private GameObject          m_FriendList_Object;

    [SerializeField]
    private GameObject          m_Received_On;
    [SerializeField]
    private GameObject          m_Received_Off;
    [SerializeField]
    private GameObject          m_Received_Object;

    [SerializeField]
    private GameObject          m_Sent_On;
    [SerializeField]
    private GameObject          m_Sent_Off;
    [SerializeField]
    private GameObject          m_Sent_Object;

    [SerializeField]
    private GameObject          m_Recommended_On;
    [SerializeField]
    private GameObject          m_Recommended_Off;
    [SerializeField]
    private GameObject          m_Recommended_Object;

    /// <summary>
    /// Local copy of the selection, used by ToggleTabs. OnEnable resyncs it from PARENT_HANDLER.
    /// </summary>
    private Ui_Friend_EventHandler.eSelectedFriendTab m_SelTabType;

    private void SetParentMode(Ui_Friend_EventHandler.eSelectedFriendTab setTabType)
    {
        // Must be stored before ToggleTabs, which reads it. The parent is told only after the
        // visuals are updated.
        m_SelTabType = setTabType;

        // 선택한 버튼에 따른 오브젝트(보이기/비활성화) 켜기
        ToggleTabs();

        // 부모 이벤트를 가지고 있는 오브젝트에게 전달
        if (PARENT_HANDLER != null)
            PARENT_HANDLER.SelectTab(setTabType);
    }

    // For OnClick Event
    public void OnToggleFriendList()
    {
        SetParentMode(Ui_Friend_EventHandler.eSelectedFriendTab.HAVING_FRIENDS);
    }

    public void OnToggleReceived()
    {
        SetParentMode(Ui_Friend_EventHandler.eSelectedFriendTab.RECEIVING);
    }

    public void OnToggleSent()
    {
        SetParentMode(Ui_Friend_EventHandler.eSelectedFriendTab.SENDING);
    }

    public void OnToggleRecommend()
    {
        SetParentMode(Ui_Friend_EventHandler.eSelectedFriendTab.RECOMMENDED);
    }

    // the point of starting
    public void OnEnable()
    {
        // Without a parent handler the previous selection is kept, or the enum default if none was
        // ever set.
        if (PARENT_HANDLER != null)
        {
            m_SelTabType = PARENT_HANDLER.SelectedTab;
            PARENT_HANDLER.RefreshView();
        }

        ToggleTabs();
    }

    /// <summary>
    /// Each object is toggled independently, and null references are skipped. If m_SelTabType is
    /// none of the four tabs, every content object is hidden and every off-marker shown.
    /// </summary>
    private void ToggleTabs()
    {
        if (m_FriendList_On != null)    m_FriendList_On.SetActive(m_SelTabType == Ui_Friend_EventHandler.eSelectedFriendTab.HAVING_FRIENDS);
        if (m_FriendList_Off != null)   m_FriendList_Off.SetActive(m_SelTabType != Ui_Friend_EventHandler.eSelectedFriendTab.HAVING_FRIENDS);
        if (m_FriendList_Object != null)
            m_FriendList_Object.SetActive(m_SelTabType == Ui_Friend_EventHandler.eSelectedFriendTab.HAVING_FRIENDS);
        
        if (m_Received_On != null)      m_Received_On.SetActive(m_SelTabType == Ui_Friend_EventHandler.eSelectedFriendTab.RECEIVING);
        if (m_Received_Off != null)     m_Received_Off.SetActive(m_SelTabType != Ui_Friend_EventHandler.eSelectedFriendTab.RECEIVING);
        if (m_Received_Object != null)
            m_Received_Object.SetActive(m_SelTabType == Ui_Friend_EventHandler.eSelectedFriendTab.RECEIVING);

        if (m_Sent_On != null)          m_Sent_On.SetActive(m_SelTabType == Ui_Friend_EventHandler.eSelectedFriendTab.SENDING);
        if (m_Sent_Off != null)         m_Sent_Off.SetActive(m_SelTabType != Ui_Friend_EventHandler.eSelectedFriendTab.SENDING);
        if (m_Sent_Object != null)
            m_Sent_Object.SetActive(m_SelTabType == Ui_Friend_EventHandler.eSelectedFriendTab.SENDING);

        if (m_Recommended_On != null)   m_Recommended_On.SetActive(m_SelTabType == Ui_Friend_EventHandler.eSelectedFriendTab.RECOMMENDED);
        if (m_Recommended_Off != null)  m_Recommended_Off.SetActive(m_SelTabType != Ui_Friend_EventHandler.eSelectedFriendTab.RECOMMENDED);
        if (m_Recommended_Object != null)
            m_Recommended_Object.SetActive(m_SelTabType == Ui_Friend_EventHandler.eSelectedFriendTab.RECOMMENDED);
    }
}
