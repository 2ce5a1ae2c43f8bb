/*
 * Runs the guild skill page: a grid with one item per skill line, a detail panel for the selected
 * skill, level-up, and a paid reset of all skill points. OpenUI resets state, grows the grid to
 * the number of skill lines, calls the base open, then simulates a click on the first grid item's
 * first icon. Refresh redraws the costs, the remaining points and every grid item, then redraws
 * the detail panel for the remembered skill. _OnClickSkillIcon alone fills the detail panel and
 * decides whether the level-up button shows. Level-up and reset replies call Refresh on success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ui_GuildSkillsPage : Ui_GuildMemberBasePage
{
    // SelectedSkillPage 제어용
    #region
    [SerializeField]
    private GameObject m_SelectSkillInfo = null;
    [SerializeField]
    private UISprite m_SkillIcon = null;
    [SerializeField]
    private UILabel m_SkillName = null;
    [SerializeField]
    private UILabel m_LevelAmount = null;
    /// <summary>
    /// The normal pair colors the text and numbers of a learned skill's tooltip; the disable set
    /// colors the locked tooltip's title and each condition by whether that condition is met.
    /// </summary>
    [SerializeField]
    private Color m_NormalTooltipText;
    [SerializeField]
    private Color m_NormalTooltipValue;
    [SerializeField]
    private Color m_DisableTooltipTitle;
    [SerializeField]
    private Color m_DisableTooltipSatisfied;
    [SerializeField]
    private Color m_DisableTooltipUnsatisfied;
    [SerializeField]
    private UILabel m_CurLevelLabel = null;
    [SerializeField]
    private UILabel m_CurLevelTooltip = null;
    [SerializeField]
    private UILabel m_NextLevelLabel = null;
    [SerializeField]
    private UILabel m_NextLevelTooltip = null;
    [SerializeField]
    private GameObject m_LevelUpButton = null;
    #endregion

    [SerializeField]
    private UISprite m_ResetCostIcon = null;
    [SerializeField]
    private UILabel m_ResetCostAmount = null;
    [SerializeField]
    private UILabel m_RemainedPointAmount = null;
    [SerializeField]
    private ScrollGridView m_Grid = null;
    [SerializeField]
    private GameObject m_GridPrefab = null;
    [SerializeField]
    private GameObject m_ResetPopup = null;
    [SerializeField]
    private UISprite m_ResetPopupCostIcon = null;
    [SerializeField]
    private UILabel m_ResetPopupCost = null;

    /// <summary>
    /// The skill and icon now shown in the detail panel; Refresh passes them back in so the panel
    /// follows new guild data.
    /// </summary>
    private GuildSkillTemplate m_SelectedSkill = null;
    /// <summary>
    /// Bound to the first grid item's OnClickIcon_1 during the first _FillGrid that finds an item,
    /// then kept; OpenUI invokes it to select a default skill.
    /// </summary>
    private Action m_BaseDescAction = null;
    private List<Ui_GuildSkill_GridItem> m_ListGrid = new List<Ui_GuildSkill_GridItem>();
    private GuildSkillIconUI m_CurrentSelected = null;

    public override void InitUI()
    {
        base.InitUI();

        // Only the skill is forgotten; m_CurrentSelected and the grid items are kept.
        m_SelectedSkill = null;

        if (m_SelectSkillInfo != null)
        {
            m_SelectSkillInfo.SetActive(false);
        }
        if (m_LevelUpButton != null)
        {
            m_LevelUpButton.SetActive(false);
        }
        if (m_ListGrid == null)
        {
            m_ListGrid = new List<Ui_GuildSkill_GridItem>();
        }
        if (m_ResetPopup != null)
        {
            m_ResetPopup.SetActive(false);
        }
    }

    public void OpenResetPopup()
    {
        if (!BaseManager<ClientGuildManager>.Instance.IsGuildExist())
        {
            BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }
        if (!BaseManager<ClientGuildManager>.Instance.MyMemberData.IsAbleAction(eGuildPermissionType.EDIT_SKILL))
        {
            BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
            return;
        }
        // Remaining points equal to the guild level count as nothing spent, so the reset is
        // refused; for example, a level 5 guild with 5 points left.
        if (BaseManager<ClientGuildManager>.Instance.MyGuildData.GetRemainedSkillPoint() == BaseManager<ClientGuildManager>.Instance.MyGuildData.Level)
        {
            BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(ePacketResult.PACKET_RESULT_GUILD_SKILL_ALREADY_INITIALIZED);
            return;
        }

        if (m_ResetPopupCostIcon != null)
        {
            m_ResetPopupCostIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(GuildSettings.SkillResetReq_TemplateID, eItemInfoDataType.ICON);
        }
        if (m_ResetPopupCost != null)
        {
            int targetItemAmount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(GuildSettings.SkillResetReq_TemplateID);
            // The cost is drawn red when the player holds fewer reset items than required and
            // white otherwise; needing 3 while holding 2 shows red.
            m_ResetPopupCost.text = StringUtils.ColorCoating(GuildSettings.SkillResetReq_ItemAmount.ToString("n0"), targetItemAmount >= GuildSettings.SkillResetReq_ItemAmount ? Color.white : Color.red);
        }

        if (m_ResetPopup != null)
        {
            m_ResetPopup.SetActive(true);
        }
    }

    public void CloseResetPopup()
    {
        if (m_ResetPopup != null)
        {
            m_ResetPopup.SetActive(false);
        }
    }

    public override void Refresh()
    {
        base.Refresh();

        if (m_ResetCostIcon != null)
        {
            m_ResetCostIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(GuildSettings.SkillResetReq_TemplateID, eItemInfoDataType.ICON);
        }
        if (m_ResetCostAmount != null)
        {
            m_ResetCostAmount.text = GuildSettings.SkillResetReq_ItemAmount.ToString("n0");
        }
        if (m_RemainedPointAmount != null)
        {
            m_RemainedPointAmount.text = BaseManager<ClientGuildManager>.Instance.MyGuildData.GetRemainedSkillPoint().ToString();
        }

        // Grid items are filled before the panel is redrawn with the remembered skill at its
        // current level; while no skill is selected the redraw does nothing.
        _FillGrid();

        _OnClickSkillIcon(m_SelectedSkill, m_CurrentSelected);
    }

    void _PrepareGrid()
    {
        if (m_ListGrid == null)
        {
            m_ListGrid = new List<Ui_GuildSkill_GridItem>();
        }

        var skillLines = GuildSettings.SkillLineDictionary;
        // The grid only grows: with 6 skill lines and 4 items, 2 are spawned, and surplus items
        // are never removed.
        int countDiff = skillLines.Count - m_ListGrid.Count;

        if (countDiff > 0)
        {
            // Without a grid or prefab no items are added, and the reposition below is skipped as
            // well.
            if (m_Grid == null || m_GridPrefab == null)
            {
                return;
            }

            for (int i = 0; i < countDiff; ++i)
            {
                var newObj = NGUITools.AddChild(m_Grid.gameObject, m_GridPrefab);
                if (newObj == null)
                {
                    // A failed spawn, or a prefab without the item component, stops the adding,
                    // and the items made so far are kept.
                    break;
                }

                var newItem = newObj.GetComponent<Ui_GuildSkill_GridItem>();
                if (newItem == null)
                {
                    GameObject.Destroy(newObj);
                    break;
                }

                m_ListGrid.Add(newItem);
            }
        }

        if (m_Grid != null)
        {
            m_Grid.Reposition();
        }
    }

    void _FillGrid()
    {
        var skillLines = GuildSettings.SkillLineDictionary;

        int index = 0;
        // Items are paired with skill lines by the dictionary's enumeration order; surplus lines
        // get no item.
        foreach (var pairSkillLine in skillLines)
        {
            var targetType = pairSkillLine.Key;

            if (m_ListGrid != null && m_ListGrid.Count > index && m_ListGrid[index] != null)
            {
                m_ListGrid[index].SetData(targetType, BaseManager<ClientGuildManager>.Instance.MyGuildData, _OnClickSkillIcon);
            }
            // This binds only once: after the first bind the action is set, so later items and
            // later refreshes skip it.
            if (m_BaseDescAction == null && m_ListGrid != null && m_ListGrid.Count > index && m_ListGrid[index] != null)
            {
                m_BaseDescAction = new Action(m_ListGrid[index].OnClickIcon_1);
            }

            ++index;
        }
    }

    public override void OpenUI()
    {
        // The order matters: reset state first, then make sure the items exist, then the base
        // open.
        InitUI();

        _PrepareGrid();

        base.OpenUI();

        // The default click fires only if an earlier _FillGrid has already bound the action.
        if (m_BaseDescAction != null)
        {
            m_BaseDescAction();
        }
    }

    // On Handling
    #region

    void _OnClickSkillIcon(GuildSkillTemplate targetSkill, GuildSkillIconUI currentProcess)
    {
        // A null skill leaves the panel and the highlight untouched, which is what Refresh hits
        // before anything is selected.
        if (targetSkill == null)
        {
            return;
        }

        // The old highlight is cleared first; clicking the same icon again switches it back on at
        // the end.
        if (m_CurrentSelected != null)
        {
            m_CurrentSelected.EnableSelected(false);
        }

        DetailGuildData myGuildData = BaseManager<ClientGuildManager>.Instance.MyGuildData;

        if (m_SkillIcon != null)
        {
            m_SkillIcon.spriteName = targetSkill.IconName;
        }
        if (m_SkillName != null)
        {
            m_SkillName.text = BaseManager<StringTable>.Instance.GetString(targetSkill.SkillNameStrKey);
        }

        // Level within this skill's own step; the current and next columns and the max check use
        // it.
        int currentLevel = myGuildData.GetSkillLevel(targetSkill.SkillLineType, targetSkill.Step);
        if (m_LevelAmount != null)
        {
            m_LevelAmount.text = string.Format("{0}/{1}", currentLevel, targetSkill.MaxLevel);
        }

        if (m_CurLevelLabel != null)
        {
            m_CurLevelLabel.text = currentLevel.ToString();
        }

        // ableSelect is set false only by the not-learned branch below, when a learning condition
        // fails.
        bool ableSelect = true;
        bool ableLevelUp = false;

        if (m_CurLevelTooltip != null)
        {
            if (currentLevel > 0)
            {
                string strCurrent = BaseManager<StringTable>.Instance.GetString(targetSkill.TooltipStrKey);
                strCurrent = StringUtils.ColorCoating(strCurrent, m_NormalTooltipText);
                string strPrevStep = StringUtils.ColorCoating(GuildSettings.GetSkillAccumulateValue_UntilPrevStep(targetSkill.SkillLineType, targetSkill.Step).ToString("F1"), m_NormalTooltipValue);
                string strCurValue = StringUtils.ColorCoating(GuildSettings.GetSkillValue(targetSkill.SkillLineType, targetSkill.Step, currentLevel).ToString("F1"), m_NormalTooltipValue);

                // The localized tooltip is a format string: {0} takes the accumulated value of
                // earlier steps and {1} this step's value at the current level, both with one
                // decimal, such as 4.0 and 1.5.
                strCurrent = string.Format(strCurrent, strPrevStep, strCurValue);

                m_CurLevelTooltip.text = strCurrent;
            }
            else
            {
                bool enabledLevel = false;
                bool enabledStep = false;

                int curLevel = 0;
                int curStep = 0;
                // Whether learning is open is checked against the guild level and its reached
                // level and step on this line, not against the level inside targetSkill's step.
                myGuildData.GetSkillData(targetSkill.SkillLineType, out curLevel, out curStep);
                GuildSettings.CheckGuildAbleImproveSkill(targetSkill.SkillLineType, targetSkill.Step, myGuildData.Level, curLevel, curStep, out enabledLevel, out enabledStep);

                if (enabledLevel && enabledStep) // 학습 가능
                {
                    ableSelect = true;
                    m_CurLevelTooltip.text = StringUtils.ColorCoating(HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_SKILL_LEARN_ENABLED), m_NormalTooltipText);
                }
                else // 학습 불가능
                {
                    ableSelect = false;

                    string tooltipTitle = HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_SKILL_LEARN_DISABLED_TITLE);
                    string tooltipLevel = "1. " + HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_SKILL_LEARN_DISABLED_LEVEL);
                    string tooltipStep = "2. " + HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_SKILL_LEARN_DISABLED_STEP);

                    int firstPermissionEnabledLevel = GuildSettings.FindFirstPermissionEnabledLevel(targetSkill.NeedContentPermission);
                    // {0} in the level condition becomes the first guild level that enables this
                    // skill's required content permission.
                    tooltipLevel = string.Format(tooltipLevel, firstPermissionEnabledLevel);

                    var prevSkill = GuildSettings.GetSkill(targetSkill.SkillLineType, targetSkill.Step - 1);
                    // When no previous step's skill is returned, the step condition keeps its
                    // format text with no arguments filled in.
                    if (prevSkill != null)
                    {
                        tooltipStep = string.Format(tooltipStep, BaseManager<StringTable>.Instance.GetString(prevSkill.SkillNameStrKey), prevSkill.MaxLevel);
                    }

                    tooltipTitle = StringUtils.ColorCoating(tooltipTitle, m_DisableTooltipTitle);
                    tooltipLevel = StringUtils.ColorCoating(tooltipLevel, enabledLevel ? m_DisableTooltipSatisfied : m_DisableTooltipUnsatisfied);
                    tooltipStep = StringUtils.ColorCoating(tooltipStep, enabledStep ? m_DisableTooltipSatisfied : m_DisableTooltipUnsatisfied);

                    m_CurLevelTooltip.text = string.Format("{0}\n{1}\n{2}", tooltipTitle, tooltipLevel, tooltipStep);
                }
            }
        }

        // At max level the next column repeats the current level with the max text; otherwise it
        // previews level + 1, so level 2 of 5 shows 3 and the value at level 3.
        if (currentLevel >= targetSkill.MaxLevel)
        {
            ableLevelUp = false;
            if (m_NextLevelLabel != null)
            {
                m_NextLevelLabel.text = currentLevel.ToString();
            }
            if (m_NextLevelTooltip != null)
            {
                m_NextLevelTooltip.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_SKILL_LEVEL_MAX);
            }
        }
        else
        {
            ableLevelUp = true;
            if (m_NextLevelLabel != null)
            {
                m_NextLevelLabel.text = (currentLevel + 1).ToString();
            }

            string strCurrent = BaseManager<StringTable>.Instance.GetString(targetSkill.TooltipStrKey);
            strCurrent = StringUtils.ColorCoating(strCurrent, m_NormalTooltipText);
            string strPrevStep = StringUtils.ColorCoating(GuildSettings.GetSkillAccumulateValue_UntilPrevStep(targetSkill.SkillLineType, targetSkill.Step).ToString("F1"), m_NormalTooltipValue);
            string strCurValue = StringUtils.ColorCoating(GuildSettings.GetSkillValue(targetSkill.SkillLineType, targetSkill.Step, currentLevel + 1).ToString("F1"), m_NormalTooltipValue);

            strCurrent = string.Format(strCurrent, strPrevStep, strCurValue);

            if (m_NextLevelTooltip != null)
            {
                m_NextLevelTooltip.text = strCurrent;
            }
        }

        // Level-up shows only for a skill that is neither locked nor at max level.
        if (ableSelect && ableLevelUp)
        {
            if (m_LevelUpButton != null)
            {
                m_LevelUpButton.SetActive(true);
            }
        }
        else
        {
            if (m_LevelUpButton != null)
            {
                m_LevelUpButton.SetActive(false);
            }
        }

        if (m_SelectSkillInfo != null)
        {
            m_SelectSkillInfo.SetActive(true);
        }

        m_SelectedSkill = targetSkill;
        m_CurrentSelected = currentProcess;
        if (m_CurrentSelected != null)
        {
            m_CurrentSelected.EnableSelected(true);
        }
    }


    public void OnClickLevelUp()
    {
        if (m_SelectedSkill == null)
        {
            return;
        }

        // Only the selected skill's line type is sent, not its step or level.
        BaseManager<ClientGuildManager>.Instance.Action_SendSkillImprove(m_SelectedSkill.SkillLineType, OnReceiveImproveResult);
    }

    void OnReceiveImproveResult(ePacketResult result)
    {
        if (result == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_SKILL_LEVELUP_MESSAGE), null);

            // The popup appears first, then Refresh redraws the points, the grid and the panel
            // with the new level.
            Refresh();
        }
        else
        {
            BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(result);
        }
    }

    public void OnClickReset()
    {
        BaseManager<ClientGuildManager>.Instance.Action_SendSkillReset((result) =>
            {
                // The popup closes whatever the result.
                if (m_ResetPopup != null)
                {
                    m_ResetPopup.SetActive(false);
                }

                switch (result)
                {
                    case ePacketResult.PACKET_RESULT_SUCCESSED:
                        Refresh();
                        break;
                    // Any of the three shortage results opens the shortage popup for the reset
                    // item; every other failure goes to the guild result display.
                    case ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY:
                    case ePacketResult.PACKET_RESULT_NOT_ENOUGH_CASH:
                    case ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST:
                        BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(GuildSettings.SkillResetReq_TemplateID);
                        break;
                    default:
                        BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(result);
                        break;
                }
            });
    }
    #endregion
}
