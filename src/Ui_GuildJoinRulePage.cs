/*
 * Lets members view and, with permission, change the guild's join rule (deny, auto or approval)
 * and minimum level, and accept or deny pending applicants. Edits go into curJoinType and
 * curRestrictionLv and are sent only when applied. While unsent edits exist, a hook on ParentPage
 * intercepts tab switches and shows an apply-or-discard popup. The applicant list is copied from
 * MyGuildData, sorted by last login, and drawn into a pool of grid items that grows or shrinks to
 * match. Accept or deny results rebuild the list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class Ui_GuildJoinRulePage : Ui_GuildMemberBasePage
{
    private const int LevelRestrictionMax = 50;

    [SerializeField]
    private ScrollGridView m_Grid;

    [SerializeField]
    private GameObject m_GridPrefab;

    // state buttons
    [SerializeField]
    private GameObject m_Enable_Deny_Button;

    [SerializeField]
    private GameObject m_Disable_Deny_Button;


    [SerializeField]
    private GameObject m_Enable_Auto_Button;

    [SerializeField]
    private GameObject m_Disable_Auto_Button;


    [SerializeField]
    private GameObject m_Enable_Confirm_Button;

    [SerializeField]
    private GameObject m_Disable_Confirm_Button;


    [SerializeField]
    private UILabel m_RestrictionLvLabel;

    [SerializeField]
    private UISlider m_RestrictionSlider;

    /// <summary>
    /// Both slider colliders are enabled only for members who may edit the join rule, so others
    /// cannot drag the slider.
    /// </summary>
    [SerializeField]
    private Collider m_BackCollider;

    [SerializeField]
    private Collider m_ThumbCollider;

    // apply confirmation popup
    [SerializeField]
    private GameObject m_ApplySavePopup;

    [SerializeField]
    private UILabel m_ApplySaveLabel_1;

    [SerializeField]
    private UILabel m_ApplySaveLabel_2;

    /// <summary>
    /// One grid item per applicant, in the same order as tempList, which holds the sorted applicant
    /// data from the latest rebuild.
    /// </summary>
    private List<Ui_GuildApplicant_GridItem> m_ListGrid = new List<Ui_GuildApplicant_GridItem>();
    private List<GuildMemberData> tempList = new List<GuildMemberData>();

    // current state
    private eGuildMemberJoinRule curJoinType;
    /// <summary>
    /// Unapplied edit state; it differs from MyGuildData.JoinRule while the user has changes that
    /// have not been sent.
    /// </summary>
    private int curRestrictionLv;
    /// <summary>
    /// Callback received from the tab hook; it runs only if the user cancels the apply popup.
    /// </summary>
    private Action onCancelFunc;
    
    /// <summary>
    /// Converts the slider fraction to a level. With a maximum of 50, a value of 0.5 gives
    /// RoundToInt(25) = 25, shown as "Lv.25"; D2 pads single digits, e.g. "Lv.05".
    /// </summary>
    public void OnSliderChange()
    {
        if (m_RestrictionSlider != null)
        {
            curRestrictionLv = Mathf.RoundToInt(m_RestrictionSlider.value * GuildSettings.JoinRestrictionMaxLevel);
        }

        if (m_RestrictionLvLabel != null)
            m_RestrictionLvLabel.text = string.Format("Lv.{0:D2}", curRestrictionLv);

        // Any slider move counts as a pending edit and arms the tab hook, even if the level ends
        // up unchanged.
        _SetHooks();
    }

    /// <summary>
    /// Inverse of OnSliderChange: level 25 of 50 sets the slider to 0.5. It does not arm the hook,
    /// so programmatic updates are not treated as user edits.
    /// </summary>
    private void _ChangeSlider()
    {
        if (m_RestrictionSlider != null)
        {
            m_RestrictionSlider.value = (float)curRestrictionLv / GuildSettings.JoinRestrictionMaxLevel;
        }

        if (m_RestrictionLvLabel != null)
            m_RestrictionLvLabel.text = string.Format("Lv.{0:D2}", curRestrictionLv);
    }

    /// <summary>
    /// Shows the no-permission result when the member lacks join-rule rights; every edit and apply
    /// handler stops when this returns false.
    /// </summary>
    private bool _CheckPemissionJoinRule()
    {
        if(!BaseManager<ClientGuildManager>.Instance.MyMemberData.IsAbleAction(eGuildPermissionType.EDIT_JOIN_RULE))
        {
            BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return false;
        }

        return true;
    }

    public override void InitUI()
    {
        base.InitUI();

        if (m_ListGrid == null)
            m_ListGrid = new List<Ui_GuildApplicant_GridItem>();

        if (m_Enable_Deny_Button != null)
            m_Enable_Deny_Button.SetActive(false);
        if (m_Enable_Auto_Button != null)
            m_Enable_Auto_Button.SetActive(false);
        if (m_Enable_Confirm_Button != null)
            m_Enable_Confirm_Button.SetActive(false);

        if (m_Disable_Deny_Button != null)
            m_Disable_Deny_Button.SetActive(true);
        if (m_Disable_Auto_Button != null)
            m_Disable_Auto_Button.SetActive(true);
        if (m_Disable_Confirm_Button != null)
            m_Disable_Confirm_Button.SetActive(true);

        if (m_RestrictionLvLabel != null)
            m_RestrictionLvLabel.text = string.Empty;

        // Steps are the maximum level plus one so that each level from 0 to the maximum is one
        // slider stop.
        if (m_RestrictionSlider != null)
            m_RestrictionSlider.numberOfSteps = GuildSettings.JoinRestrictionMaxLevel + 1;

        if (m_ApplySavePopup != null)
            m_ApplySavePopup.SetActive(false);
        if (m_ApplySaveLabel_1 != null)
            m_ApplySaveLabel_1.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_JOIN_AGREE_POPUP_TITLE);
        if (m_ApplySaveLabel_2 != null)
            m_ApplySaveLabel_2.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_JOIN_AGREE_POPUP_TOOLTIP);
    }

    /// <summary>
    /// The join-rule buttons and slider show the cur fields, so edits that have not been applied
    /// survive a Refresh.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();

        _RefreshJoinRuleUI();
        
        _ChangeSlider();

        _RefreshGridUI();
    }

    /// <summary>
    /// Reloads the edit state from the guild's saved rule and removes any leftover tab hook, so
    /// edits not applied on an earlier visit are dropped.
    /// </summary>
    public override void OpenUI()
    {
        curJoinType = BaseManager<ClientGuildManager>.Instance.MyGuildData.JoinRule.Type;
        curRestrictionLv = BaseManager<ClientGuildManager>.Instance.MyGuildData.JoinRule.RestrictionLv;

        _CleanHooks();
        base.OpenUI();
    }

    private void _RefreshJoinRuleUI()
    {
        bool bEnableDeny = curJoinType == eGuildMemberJoinRule.Deny;
        bool bEnableAuto = curJoinType == eGuildMemberJoinRule.Auto;
        bool bEnableApproval = curJoinType == eGuildMemberJoinRule.Approval;
        
        if(m_Enable_Deny_Button != null)
            m_Enable_Deny_Button.SetActive(bEnableDeny);
        if(m_Enable_Auto_Button != null)
            m_Enable_Auto_Button.SetActive(bEnableAuto);
        if(m_Enable_Confirm_Button != null)
            m_Enable_Confirm_Button.SetActive(bEnableApproval);

        if(m_Disable_Deny_Button != null)
            m_Disable_Deny_Button.SetActive(!bEnableDeny);
        if (m_Disable_Auto_Button != null)
            m_Disable_Auto_Button.SetActive(!bEnableAuto);
        if (m_Disable_Confirm_Button != null)
            m_Disable_Confirm_Button.SetActive(!bEnableApproval);

        // Editability is taken from permissions at the time of each redraw, not only when the page
        // opens.
        bool bEditable = BaseManager<ClientGuildManager>.Instance.MyMemberData.IsAbleAction(eGuildPermissionType.EDIT_JOIN_RULE);
                    
        if (m_BackCollider != null)
            m_BackCollider.enabled = bEditable;
                
        if (m_ThumbCollider != null)
            m_ThumbCollider.enabled = bEditable;
    }

    public void OnClickPlusButton()
    {
        if (!_CheckPemissionJoinRule())
            return;

        // The level is clamped to 0 through the maximum; a click at a bound changes nothing and
        // does not arm the hook.
        if(curRestrictionLv < GuildSettings.JoinRestrictionMaxLevel)
        {
            ++curRestrictionLv;
            _ChangeSlider();
            _SetHooks();
        }
    }

    public void OnClickMinusButton()
    {
        if (!_CheckPemissionJoinRule())
            return;

        if (curRestrictionLv > 0)
        {
            --curRestrictionLv;
            _ChangeSlider();
            _SetHooks();
        }
    }

    /// <summary>
    /// All three rule buttons set the pending type, arm the hook, and redraw the toggles; nothing
    /// is sent until apply.
    /// </summary>
    public void OnClickDenyButton()
    {
        if (!_CheckPemissionJoinRule())
            return;

        curJoinType = eGuildMemberJoinRule.Deny;
        _SetHooks();
        _RefreshJoinRuleUI();
    }

    public void OnClickAutoButton()
    {
        if (!_CheckPemissionJoinRule())
            return;

        curJoinType = eGuildMemberJoinRule.Auto;
        _SetHooks();
        _RefreshJoinRuleUI();
    }

    public void OnClickConfirmButton()
    {
        if (!_CheckPemissionJoinRule())
            return;

        curJoinType = eGuildMemberJoinRule.Approval;
        _SetHooks();
        _RefreshJoinRuleUI();
    }

    public void OnClickApply()
    {
        if (!_CheckPemissionJoinRule())
            return;

        // When the pending values match the saved rule, no request is sent.
        if (BaseManager<ClientGuildManager>.Instance.MyGuildData.JoinRule.Type == curJoinType
            && BaseManager<ClientGuildManager>.Instance.MyGuildData.JoinRule.RestrictionLv == curRestrictionLv)
            return;
                
        // Sends the pending type and level together; the cur fields are not cleared until the
        // result arrives.
        BaseManager<ClientGuildManager>.Instance.Action_ChangeGuildJoinRule(curJoinType, curRestrictionLv, OnReceiveJoinRuleChangeResult);
    }

    private void OnReceiveJoinRuleChangeResult(ePacketResult result)
    {
        if (result == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_CHANGE_JOIN_RULE_SUCCESSED));
              
            // After success the edit state is reloaded from MyGuildData, and clearing the hook
            // stops the discard popup from appearing on the next tab switch.
            curJoinType = BaseManager<ClientGuildManager>.Instance.MyGuildData.JoinRule.Type;
            curRestrictionLv = BaseManager<ClientGuildManager>.Instance.MyGuildData.JoinRule.RestrictionLv;

            _RefreshJoinRuleUI();
            _ChangeSlider();

            _CleanHooks();             
        }
        else
        {
            BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(result);
        }
    }

    // manager ui trigger
    private void _SetHooks()
    {
        // Registers the popup opener as the parent's tab-switch hook; every edit handler calls
        // this.
        if (ParentPage != null)
            ParentPage.onSelectTabHook = _OpenApplyConfirmPopup;
    }

    private void _CleanHooks()
    {
        if (ParentPage != null)
            ParentPage.onSelectTabHook = null;
    }

    private void _OpenApplyConfirmPopup(Action onCancel)
    {
        // If the edits turn out to match the saved rule, for example a level raised and lowered
        // again, the hook is cleared and onCancel runs at once without a popup.
        if (BaseManager<ClientGuildManager>.Instance.MyGuildData.JoinRule.Type == curJoinType
            && BaseManager<ClientGuildManager>.Instance.MyGuildData.JoinRule.RestrictionLv == curRestrictionLv)
        {
            _CleanHooks();

            if (onCancel != null)
                onCancel();
            return;
        }

        // Keeps onCancel for OnClickApplyPopupCancel; confirming the popup does not run it.
        onCancelFunc = onCancel;
        if (m_ApplySavePopup != null)
            m_ApplySavePopup.SetActive(true);
    }

    /// <summary>
    /// Applies the edits and hides the popup. The hook stays armed until
    /// OnReceiveJoinRuleChangeResult reports success.
    /// </summary>
    public void OnClickApplyPopupConfirm()
    {
        OnClickApply();

        if (m_ApplySavePopup != null)
            m_ApplySavePopup.SetActive(false);
    }

    /// <summary>
    /// Discarding clears the hook before running the stored callback, then forgets it so a later
    /// cancel cannot run it twice. The cur fields keep their edited values until OpenUI reloads
    /// them.
    /// </summary>
    public void OnClickApplyPopupCancel()
    {
        _CleanHooks();

        if (onCancelFunc != null)
            onCancelFunc();
        onCancelFunc = null;

        if (m_ApplySavePopup != null)
            m_ApplySavePopup.SetActive(false);
    }

    // applicant list
    private void _RefreshGridUI()
    {
        // The item count must match the applicant count before _FillGrid binds data by index.
        _PrepareGrid();

        _FillGrid();
    }

    /// <summary>
    /// Copies applicants into tempList, sorts them, then adds or removes grid items until the
    /// counts match.
    /// </summary>
    private void _PrepareGrid()
    {
        if (m_ListGrid == null)
            m_ListGrid = new List<Ui_GuildApplicant_GridItem>();

        if (tempList == null)
            tempList = new List<GuildMemberData>();

        tempList.Clear();
        foreach(var application in BaseManager<ClientGuildManager>.Instance.MyGuildData.ApplicantList)
        {
            tempList.Add(application.Value);
        }

        tempList.Sort(_SortConnectTime);
        
        // Example: 5 applicants and 3 items give diff 2, so two prefab children are added; 1
        // applicant and 3 items remove items from the end down to 1.
        int diff = tempList.Count - m_ListGrid.Count;
        
        if(diff > 0)
        {
            // Without a grid or prefab the items cannot be created, so the method returns before
            // Reposition.
            if (m_Grid == null || m_GridPrefab == null)
                return;

            for (int iCnt = 0; iCnt < diff; ++iCnt)
            {
                GameObject objNew = NGUITools.AddChild(m_Grid.gameObject, m_GridPrefab);

                // Creation stops at the first failure, which can leave fewer items than
                // applicants; _FillGrid checks the count for this case.
                if (objNew == null)
                    break;

                Ui_GuildApplicant_GridItem gridItem = objNew.GetComponent<Ui_GuildApplicant_GridItem>();
                // A child without the grid item component is destroyed so no unusable object stays
                // under the grid.
                if (gridItem == null)
                {
                    UnityEngine.GameObject.Destroy(objNew);
                    break;
                }

                m_ListGrid.Add(gridItem);
            }
        }
        else
        {
            // Removes items from the end; a null entry is still taken out of the list even though
            // there is no object to destroy.
            for(int iCnt=m_ListGrid.Count; iCnt>tempList.Count; --iCnt)
            {
                if(m_ListGrid[iCnt-1] != null)
                    GameObject.Destroy(m_ListGrid[iCnt - 1].SelfObject);

                m_ListGrid.RemoveAt(iCnt - 1);
            }
        }

        // Re-lays out the children and resets scrolling after the item count changes.
        if (m_Grid != null)
        {
            m_Grid.Reposition();
            m_Grid.ResetDragAmount();
        }
    }

    /// <summary>
    /// Binds applicant n to item n along with the accept and deny handlers; applicants with no
    /// matching item are not shown.
    /// </summary>
    private void _FillGrid()
    {
        for (int iCnt = 0; iCnt < tempList.Count; ++iCnt)
        {
            if (m_ListGrid != null && m_ListGrid.Count > iCnt && m_ListGrid[iCnt] != null)
            {
                m_ListGrid[iCnt].SetData(tempList[iCnt], Action_ApplyAccept, Action_ApplyDeny);
                m_ListGrid[iCnt].Refresh();
            }
        }
    }

    /// <summary>
    /// Orders applicants so that null entries come last, then entries without RepresentInfo, and
    /// the rest by LastLoginTicks from newest to oldest.
    /// </summary>
    public int _SortConnectTime(GuildMemberData Data1, GuildMemberData Data2)
    {
        if (Data2 == null)
            return Data1 == null ? 0 : -1;
        else if (Data1 == null)
            return 1;
        else if (Data2.RepresentInfo == null)
            return Data1.RepresentInfo == null ? 0 : -1;
        else if (Data1.RepresentInfo == null)
            return 1;

        // A larger tick count is a more recent login and returns -1 so it sorts first, e.g. ticks
        // 900 come before 500.
        if (Data1.RepresentInfo.LastLoginTicks > Data2.RepresentInfo.LastLoginTicks)
            return -1;
        else if (Data1.RepresentInfo.LastLoginTicks < Data2.RepresentInfo.LastLoginTicks)
            return 1;
        return 0;
    }

    /// <summary>
    /// Null data is ignored. On success, OnReceiveAcceptResult rebuilds the grid from the applicant
    /// list, which no longer holds the accepted member.
    /// </summary>
    void Action_ApplyAccept(GuildMemberData memData)
    {
        if (memData == null)
            return;
        BaseManager<ClientGuildManager>.Instance.Action_AcceptGuildApply(memData, OnReceiveAcceptResult);
    }

    void OnReceiveAcceptResult(ePacketResult result)
    {
        if (result == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            _RefreshGridUI();
        }
        else
        {
            BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(result);
        }
    }

    /// <summary>
    /// Same flow as accepting: null data is ignored and a successful result rebuilds the grid
    /// through OnReceiveDenyResult.
    /// </summary>
    void Action_ApplyDeny(GuildMemberData memData)
    {
        if (memData == null)
            return;
        BaseManager<ClientGuildManager>.Instance.Action_DenyGuildApply(memData, OnReceiveDenyResult);
    }

    void OnReceiveDenyResult(ePacketResult result)
    {
        if (result == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            _RefreshGridUI();
        }
        else
        {
            BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(result);
        }
    }
}
