/*
 * Entry point for the guild screen: it opens the member page or the non-member entrance depending
 * on whether a guild exists. While the screen is open it switches the top menu's currency display
 * to guild crystal, and it restores the earlier type on close. It also runs one shared notice
 * overlay for rank change, join rejection and banishment. The notice panels share one container
 * and one pending confirm callback, so each Show call replaces the callback set by an earlier one.
 * Closing resets both pages and all notices, then moves the UI manager on with Next.
 */
using UnityEngine;
using System;

public class Ui_GuildEventHandler : CacheObject
{
    /// <summary>
    /// Set by the first instance to wake; later instances destroy their own GameObject in Awake, so
    /// Instance keeps pointing at the first.
    /// </summary>
    private static Ui_GuildEventHandler m_Instance = null;
    [SerializeField]
    private Ui_GuildMemberPage m_OnGuildUI;
    [SerializeField]
    private Ui_GuildNoneMember m_OffGuildUI;
    [SerializeField]
    private GameObject m_NoticeUI;
    [SerializeField]
    private GameObject m_BanishedNotice;
    [SerializeField]
    private GameObject m_ApplyDeniedNotice;
    [SerializeField]
    private UILabel m_ApplyDeniedLabel_1;
    [SerializeField]
    private UILabel m_ApplyDeniedLabel_2;
    [SerializeField]
    private GameObject m_RankChangedNotice;
    [SerializeField]
    private UILabel m_RankChangedLabel;
    /// <summary>
    /// Pending action for the open notice; OnConfirmNotice runs it once and then clears it.
    /// </summary>
    private Action m_OnConfirmCB;
    /// <summary>
    /// Ticket type that was shown before the guild UI opened, restored on close; starts as the
    /// wealth cost type.
    /// </summary>
    private eItemSubTypeData m_PrevTopmenuTicketType = eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST;
    public static Ui_GuildEventHandler Instance
    {
        get { return m_Instance; }
    }
    public void Awake()
    {
        if (Instance == null) 
        { 
            m_Instance = this; 
        } 
        else if (m_Instance != this) 
        {
            Destroy(this.gameObject);
        }
    }
    public void InitUI()
    {
        if(m_OnGuildUI != null) { m_OnGuildUI.SelfObject.SetActive(false); m_OnGuildUI.InitUI(); }
        if(m_OffGuildUI != null) { m_OffGuildUI.SelfObject.SetActive(false); m_OffGuildUI.InitUI(); }
        _InitNoticeUI();
    }
    public void CloseUI()
    {
        // When the member page has a tab hook, closing is handed to it with CloseUI as the action
        // to run, and nothing is reset in that call.
        if(m_OnGuildUI != null && m_OnGuildUI.onSelectTabHook != null)
        {
            m_OnGuildUI.onSelectTabHook(CloseUI);
        }
        else
        {
            InitUI();
            UI_TopMenu_EventHandler.SetTicketType(m_PrevTopmenuTicketType);
            BaseManager<UIManager>.Instance.SetBackButtonMode(null);
            BaseManager<UIManager>.Instance.SetAccountInfoMode();
            BaseManager<UIManager>.Instance.Next();
        }
    }
    public void OpenUI()
    {
        BaseManager<UIManager>.Instance.SetBackButtonMode(CloseUI);
        // Saved only when it is not already guild crystal, so reopening while crystal is shown
        // keeps the earlier saved type rather than saving crystal itself.
        var type = UI_TopMenu_EventHandler.GetCurTicketType();
        if (type != eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GUILD_CRYSTAL) {
            m_PrevTopmenuTicketType = type;
        }
        UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GUILD_CRYSTAL);
        if (BaseManager<ClientGuildManager>.Instance.IsGuildExist())
        {
            OpenOnGuildUI();
        }
        else
        {
            OpenOffGuildUI();
        }
    }
    public void OpenOnGuildUI()
    {
        if(m_OnGuildUI != null) { m_OnGuildUI.OpenUI(); }
    }
    public void OpenOffGuildUI()
    {
        if(m_OffGuildUI != null) { m_OffGuildUI.OpenEntrance(); }
    }
    private void _InitNoticeUI()
    {
        if(m_NoticeUI != null) { m_NoticeUI.SetActive(false); }
        if(m_BanishedNotice != null) { m_BanishedNotice.SetActive(false); }
        if(m_ApplyDeniedNotice != null) { m_ApplyDeniedNotice.SetActive(false); }
        if(m_RankChangedNotice != null) { m_RankChangedNotice.SetActive(false); }
    }
    // 길드 등급 조정 알림
    public void ShowRankChangedPopup(string memRankString, Action onConfirm = null)
    {
        if(m_NoticeUI != null) { m_NoticeUI.SetActive(true); }
        if(m_RankChangedNotice != null) { m_RankChangedNotice.SetActive(true); }
        if(m_RankChangedLabel != null)
        {
            // The localized format string receives the rank text as its first argument.
            m_RankChangedLabel.text = string.Format(HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_MEMBER_RANK_CHANGED_NOTICE), memRankString);
        }
        m_OnConfirmCB = onConfirm;
    }
    // 길드 가입신청 거절 알림
    public void ShowDeniedPopup(string deniedBy, Action onConfirm = null)
    {
        if (m_NoticeUI != null) { m_NoticeUI.SetActive(true); }
        if (m_ApplyDeniedNotice != null) { m_ApplyDeniedNotice.SetActive(true); }
        if (m_ApplyDeniedLabel_1 != null)
        {
            m_ApplyDeniedLabel_1.text = string.Format("[ {0} ]", deniedBy);
        }
        if (m_ApplyDeniedLabel_2 != null)
        {
            m_ApplyDeniedLabel_2.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_JOIN_REJECTION_POPUP);
        }
        m_OnConfirmCB = onConfirm;
    }
    // 길드 추방 알림
    public void ShowBanishedPopup(Action onConfirm = null)
    {
        if(m_NoticeUI != null) { m_NoticeUI.SetActive(true); }
        if(m_BanishedNotice != null) { m_BanishedNotice.SetActive(true); }
        m_OnConfirmCB = onConfirm;
    }
    public void OnConfirmNotice()
    {
        // Hides every notice panel first, then runs the pending callback at most once.
        _InitNoticeUI();
        if (m_OnConfirmCB != null)
        {
            m_OnConfirmCB();
            m_OnConfirmCB = null;
        }
    }
    public void OnClickGuildShop()
    {
        BaseManager<ShortCutManager>.Instance.ChangeUI(eShortCutUIType.E_UI_GUILD_SHOP);
    }
    public void OnClickShrine()
    {
        // Shows only a transient message; this handler does not open the shrine page here.
        BaseManager<UIManager>.Instance.ShowVolatilePopup(
            HavanaString.GetCommonString(eHavanaStringKey.STRING_NOT_UPDATE), 
            null
            );
    }
    /// <summary>
    /// Load callback for the shrine page. With no object, or with no Ui_GuildShrinePageHandler
    /// component (the loaded object is then destroyed), it advances the UI stack with Next.
    /// Otherwise it initializes and opens the page, whose close action puts this handler's CloseUI
    /// back as the back button.
    /// </summary>
    private void _ShrineUILoad(GameObject uiObject, object[] paramData)
    {
        if(uiObject == null)
        {
            BaseManager<UIManager>.Instance.Next();
            return;
        }
        Ui_GuildShrinePageHandler pageHandler = uiObject.GetComponent<Ui_GuildShrinePageHandler>();
        if (pageHandler == null)
        {
            Destroy(uiObject);
            BaseManager<UIManager>.Instance.Next();
            return;
        }
        pageHandler.InitUI();
        pageHandler.OpenUI(delegate
        {
            BaseManager<UIManager>.Instance.SetBackButtonMode(CloseUI);
        });
        BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_GuildShrine, null);
    }
}
