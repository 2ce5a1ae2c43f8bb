/*
 * Builds the guild list shown to a player who has no guild, with a Recommend tab and a Search tab.
 * Refresh is the single redraw path: it syncs the auto-join checkbox and tab highlights, copies
 * the chosen tab's guilds from ClientGuildManager into m_ListGuild, then grows or shrinks the
 * pooled grid rows to match and fills them. Button handlers change the tab, the filter or the
 * search text, or send a request to ClientGuildManager, and most replies end by calling Refresh
 * again. Rows and the detail view call back into this page to apply or cancel.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Ui_GuildRecommendListPage : CacheObject
{
    #region Member Fields

    /// <summary>
    /// Guilds for the current tab in display order; entry i feeds grid row i in _RefreshGuildData.
    /// </summary>
    private List<BaseGuildData> m_ListGuild = new List<BaseGuildData>();
    /// <summary>
    /// Pooled row components kept alive between refreshes and resized to match m_ListGuild.
    /// </summary>
    private List<Ui_GuildRecommend_GridItem> m_ListGridItem = new List<Ui_GuildRecommend_GridItem>();
    /// <summary>
    /// Time of the last accepted refresh request; starting at MinValue lets the first click
    /// through.
    /// </summary>
    private DateTime m_InternalRefreshCoolTime = DateTime.MinValue;


    /// <summary>
    /// Selects which server list _LoadGuildList reads; changed only by InitUI and the tab handlers.
    /// </summary>
    private eGuildRecommendListTab CurTab;
    /// <summary>
    /// When set, the Recommend tab keeps only guilds whose join rule is Auto; the Search tab
    /// ignores it.
    /// </summary>
    private bool m_IsShowOnlyAuto;

    [NonSerialized] public Ui_GuildNoneMember ParentPage;

    [SerializeField] private GameObject m_RecommendActivatedObj;
    [SerializeField] private GameObject m_SearchActivatedObj;
    [SerializeField] private ScrollGridView m_ItemGrid;
    [SerializeField] private UILabel m_SearchLabel;
    [SerializeField] private UIInput m_InputField;
    [SerializeField] private GameObject m_OnlyAutoCheck;
    [SerializeField] private GameObject m_GridPrefab;
    [SerializeField] private Ui_GuildDetailViewPage m_DetailView;

    #endregion
    //------------------------------------------------------------------------------
    #region Unity Methods

    public void Awake()
    {
        if(m_SearchLabel != null)
        {
            m_SearchLabel.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_TEMP_417);
        }
    }
    #endregion
    //------------------------------------------------------------------------------
    #region Public Methods

    public void InitUI()
    {
        if(m_ListGuild == null)
        {
            m_ListGuild = new List<BaseGuildData>();
        }

        // Only the data is cleared here; existing grid rows stay until Refresh rebuilds them.
        m_ListGuild.Clear();

        // Defaults are the Recommend tab, the filter off and the detail view hidden.
        CurTab = eGuildRecommendListTab.Recommend;
        m_IsShowOnlyAuto = false;
        if(m_OnlyAutoCheck != null)
        {
            m_OnlyAutoCheck.SetActive(false);
        }
        if(m_InputField != null)
        {
            m_InputField.value = HavanaString.GetCommonString(eHavanaStringKey.STRING_TEMP_417);
        }

        if(m_DetailView != null)
        {
            m_DetailView.SelfObject.SetActive(false);
        }
    }

    /// <summary>
    /// Order matters: the list must be loaded before the grid pass, which sizes its rows from
    /// m_ListGuild.Count.
    /// </summary>
    public void Refresh()
    {
        // 체크박스 설정
        if(m_OnlyAutoCheck != null)
        {
            m_OnlyAutoCheck.SetActive(m_IsShowOnlyAuto);
        }

        // 탭 on/off
        _RefreshTab();

        // data load
        _LoadGuildList();

        // 그리드 설정
        _RefreshGuildData();
    }

    public void OpenUI()
    {
        SelfObject.SetActive(true);

        if(ParentPage != null)
        {
            // While this page is open, the back button calls the parent page's ResetUI.
            BaseManager<UIManager>.Instance.SetBackButtonMode(ParentPage.ResetUI);
        }
    }

    #endregion
    //------------------------------------------------------------------------------
    #region Private Methods

    private void _RefreshTab()
    {
        // Both highlights are switched off first, so at most one is on after the tab check.
        if(m_RecommendActivatedObj != null)
        {
            m_RecommendActivatedObj.SetActive(false);
        }

        if (m_SearchActivatedObj != null)
        {
            m_SearchActivatedObj.SetActive(false);
        }

        if(CurTab == eGuildRecommendListTab.Recommend)
        {
            if (m_RecommendActivatedObj != null)
            {
                m_RecommendActivatedObj.SetActive(true);
            }
        }
        else if(CurTab == eGuildRecommendListTab.Search)
        {
            if (m_SearchActivatedObj != null)
            {
                m_SearchActivatedObj.SetActive(true);
            }
        }
    }

    private void _LoadGuildList()
    {
        if(m_ListGuild == null)
        {
            m_ListGuild = new List<BaseGuildData>();
        }

        m_ListGuild.Clear();

        if(CurTab  == eGuildRecommendListTab.Recommend)
        {
            // 추천 탭: 서버 추천목록 로딩
            BaseGuildData data = null;
            // A pending application is added first, so it shows at the top; its name is then used
            // to keep the same guild out of the recommended rows.
            if (BaseManager<ClientGuildManager>.Instance.IsApplyingGuildExist())
            {
                data = BaseManager<ClientGuildManager>.Instance.GetApplyingGuildData();
                m_ListGuild.Add(data);
            }   
                 
            for(int i = 0; i < BaseManager<ClientGuildManager>.Instance.RecommendGuildData.Count; i++)
            {
                if(BaseManager<ClientGuildManager>.Instance.RecommendGuildData[i] == null)
                {
                    continue;
                }
                // Matching is by Name, so a recommended guild with the applying guild's name is
                // not listed twice.
                if(data != null && data.Name == BaseManager<ClientGuildManager>.Instance.RecommendGuildData[i].Name)
                {
                    continue;
                }

                // The applying guild added above is not subject to this filter.
                if(m_IsShowOnlyAuto && BaseManager<ClientGuildManager>.Instance.RecommendGuildData[i].JoinRule.Type != eGuildMemberJoinRule.Auto)
                {
                    continue;
                }

                m_ListGuild.Add(BaseManager<ClientGuildManager>.Instance.RecommendGuildData[i]);
            }
        }
        else if(CurTab == eGuildRecommendListTab.Search)
        {
            // 검색 탭: 서버 검색결과 로딩
            for (int i = 0; i < BaseManager<ClientGuildManager>.Instance.SearchGuildData.Count; i++)
            {
                // Search results are copied as they are, apart from null entries; no auto-join
                // filtering applies here.
                if(BaseManager<ClientGuildManager>.Instance.SearchGuildData[i] == null)
                {
                    continue;
                }
                m_ListGuild.Add(BaseManager<ClientGuildManager>.Instance.SearchGuildData[i]);
            }
        }
    }

    private void _RefreshGuildData()
    {
        if(m_ListGuild == null)
        {
            m_ListGuild = new List<BaseGuildData>();
        }

        if(m_ListGridItem == null)
        {
            m_ListGridItem = new List<Ui_GuildRecommend_GridItem>();
        }

        // 필요한 그리드 객체만큼 늘리거나 삭감
        int diff = (m_ListGuild.Count - m_ListGridItem.Count);
        // Example: 2 rows and 5 guilds give diff 3, so three rows are created under the grid. A
        // failed AddChild, or a prefab without the row component, stops the growth early.
        if(diff > 0)
        {
            // 늘리기
            for(int i = 0; i < diff; i++)
            {
                if(m_GridPrefab != null && m_ItemGrid != null)
                {
                    GameObject obj = NGUITools.AddChild(m_ItemGrid.gameObject, m_GridPrefab);

                    if(obj == null)
                    {
                        break;
                    }

                    Ui_GuildRecommend_GridItem item = obj.GetComponent<Ui_GuildRecommend_GridItem>();
                    if(item == null)
                    {
                        // The object is destroyed so it does not stay behind as an unfilled child
                        // of the grid.
                        GameObject.Destroy(obj);
                        break;
                    }

                    m_ListGridItem.Add(item);
                }
            }
        }
        else
        {
            // 삭감
            for(int i = m_ListGridItem.Count; i > m_ListGuild.Count; i--)
            {
                // The loop walks down from the end: with 5 rows and 3 guilds it removes index 4,
                // then index 3, and stops at i = 3. A null row is only dropped from the list,
                // since there is no object to destroy.
                if(m_ListGridItem[i-1] == null)
                {
                    m_ListGridItem.RemoveAt(i - 1);
                    continue;
                }
                GameObject.Destroy(m_ListGridItem[i-1].SelfObject);
                m_ListGridItem.RemoveAt(i - 1);
            }
        }

        // 그리드 객체에 데이터 주입
        for (int i = 0; i < m_ListGuild.Count; i++)
        {
            bool isApplying = false;
            // The applying guild is recognised by name again, so its row shows the applying label
            // and the cancel button instead of apply.
            if(BaseManager<ClientGuildManager>.Instance.IsApplyingGuildExist() && (BaseManager<ClientGuildManager>.Instance.GetApplyingGuildData().Name == m_ListGuild[i].Name))
            {
                isApplying = true;
            }

            if (m_ListGridItem != null && m_ListGridItem[i] != null)
            {
                // Each row gets this page's handlers: detail opens m_DetailView, while apply and
                // cancel send requests.
                m_ListGridItem[i].SetData(m_ListGuild[i], isApplying, new Ui_GuildRecommend_GridItem.GuildFunc(ShowDetailView), new Ui_GuildRecommend_GridItem.GuildFunc(OnClickApply), new Ui_GuildRecommend_GridItem.GuildFunc(OnClickCancel));
                m_ListGridItem[i].Refresh();
            }
        }

        // 지금까지 수정한 리스트 재출력
        if (m_ItemGrid != null)
        {
            // Reposition lays out the changed children, and ResetDragAmount returns the scroll to
            // its start.
            m_ItemGrid.Reposition();
            m_ItemGrid.ResetDragAmount();
        }
    }

    private void ShowDetailView(BaseGuildData guildData)
    {
        if(m_DetailView == null)
        {
            return;
        }

        // The detail view applies through the same OnClickApply, and closing it triggers a full
        // Refresh.
        m_DetailView.SetData(guildData, new Ui_GuildDetailViewPage.GuildFunc(OnClickApply), new System.Action(OnCloseDetailView));
        m_DetailView.Refresh();

        m_DetailView.SelfObject.SetActive(true);
    }

    public void OnCloseDetailView()
    {
        Refresh();
    }
    #endregion
    //------------------------------------------------------------------------------
    #region Button Event

    public void ToggleOnlyAuto()
    {
        // Toggling the filter fetches nothing new; Refresh filters the cached recommend list
        // again.
        m_IsShowOnlyAuto = !m_IsShowOnlyAuto;

        Refresh();
    }

    public void OnInputChanged()
    {
        // A newline in the input counts as submit; the Trim in OnClickSearch strips it from the
        // keyword.
        if (m_InputField != null && m_InputField.value.Contains("\n"))
        {
            OnClickSearch();
        }
    }

    public void OnClickSearch()
    {
        string keyword = string.Empty;

        if(m_InputField != null)
        {
            keyword = m_InputField.value;
        }

        // 앞뒤 공백 제거
        keyword = keyword.Trim();

        if (m_InputField != null)
        {
            // Before the request goes out, the input is reset to the same common string that Awake
            // puts on the search label.
            m_InputField.value = HavanaString.GetCommonString(eHavanaStringKey.STRING_TEMP_417);
        }

        // The reply arrives in OnReceiveSearch, which redraws from SearchGuildData; the current
        // tab is not switched here.
        BaseManager<ClientGuildManager>.Instance.Action_SearchGuild(keyword, OnReceiveSearch);
    }

    private void OnReceiveSearch(ePacketResult result)
    {
        if(result != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            // error 처리
            BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(result);
            return;
        }

        Refresh();
    }

    public void OnClickRefresh()
    {
        // 10,000,000 ticks is one second, so a click within a second of the last accepted one is
        // ignored. For example, a click 0.4 s later gives last + 1 s > now and returns.
        if(m_InternalRefreshCoolTime.AddTicks(10000000) > DateTime.Now)
        {
            return;
        }

        m_InternalRefreshCoolTime = DateTime.Now;

        // The list is redrawn whatever the reply result is.
        BaseManager<ClientGuildManager>.Instance.Action_UpdateRecommendGuild((ePacketResult result) => { Refresh(); });
    }

    private void OnClickApply(BaseGuildData guildData)
    {
        BaseManager<ClientGuildManager>.Instance.Action_SendGuildApply(guildData, OnReceiveApplyResult);
    }

    private void OnReceiveApplyResult(ePacketResult result)
    {
        if(result != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            // error popup!
            BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(result);
            return;
        }

        // After the popup, a player who is now in a guild is moved to the guild UI. Otherwise the
        // list is redrawn so the row shows the pending application.
        BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_JOIN_REQUEST_COMPLETE), () =>
        {

            if (BaseManager<ClientGuildManager>.Instance.IsGuildExist())
            {
                if (Ui_GuildEventHandler.Instance != null)
                {
                    Ui_GuildEventHandler.Instance.InitUI();
                    Ui_GuildEventHandler.Instance.OpenUI();
                }
            }
            else
            {
                Refresh();
            }
        });
    }

    public void OnClickCancel(BaseGuildData guildData)
    {
        // The row's guild is not passed on; the request takes only the reply callback.
        BaseManager<ClientGuildManager>.Instance.Action_SendGuildApplyCancel(OnReceiveCancelResult);
    }

    private void OnReceiveCancelResult(ePacketResult result)
    {
        // Only a successful reply shows the popup and redraws the list.
        if(result == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_APPLY_CANCEL_SUCCESSED));

            Refresh();
        }
    }

    public void OnClickRecommendTab()
    {
        // Clicking the tab that is already active does nothing, so the list is not rebuilt.
        if(CurTab == eGuildRecommendListTab.Recommend)
        {
            return;
        }

        CurTab = eGuildRecommendListTab.Recommend;
        Refresh();
    }

    public void OnClickSearchTab()
    {
        if(CurTab == eGuildRecommendListTab.Search)
        {
            return;
        }

        CurTab = eGuildRecommendListTab.Search;
        Refresh();
    }
    #endregion
}
