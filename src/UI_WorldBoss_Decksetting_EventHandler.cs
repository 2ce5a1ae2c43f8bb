/*
 * Drives the world-boss deck-setting screen on top of the shared deck-setting handler. On enable
 * it binds the child handlers to the world-boss camp and reads the player's world-boss ticket item
 * to show "current/max". The ticket count cached there gates OnClickStart against the stage's
 * cost, and _Refresh adds the stage name. A character click toggles that sub-character in the camp
 * unless its world-boss HP is zero.
 */
using UnityEngine;

public class UI_WorldBoss_Decksetting_EventHandler : BaseDeckSetting_EventHandler
{
    #region members
    [SerializeField]
    UILabel m_TicketCount_Label;
    [SerializeField]
    UILabel m_StageName_Label;
    ItemInstanceInfo        m_TicketInstanceInfo;
    BaseItemTemplate        m_TicketTemplate;
    int                     m_nCurrentTicketCount = 0;
    #endregion // members

    protected override void OnEnable()
    {
        // Must be set before SetToggle and before any OnClickCharacter, since both use this camp
        // index.
        m_eCampIndex = eCampIndexType.CAMP_INDEX_WORLD_BOSS_1;

        if (m_MasterList_EventHandler != null)
            m_MasterList_EventHandler.PARENT = this;
        if (m_Appearance_EventHandler != null)
            m_Appearance_EventHandler.PARENT = this;
        if (m_Formation_EventHandler != null)
        {
            m_Formation_EventHandler.PARENT = this;
            m_Formation_EventHandler.SetToggle(m_eCampIndex);
        }

        // Get Ticket Count Data
        UserManager userManager = BaseManager<UserManager>.Instance;
        m_TicketInstanceInfo = userManager.GetSelf().Item_Instance.GetWealthItem(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_WORLD_BOSS);
        // The template is looked up only when the player holds the ticket item; MaxCount comes
        // from it.
        m_TicketTemplate = m_TicketInstanceInfo != null ? BaseManager<ItemManager>.Instance.GetItemTemplate(m_TicketInstanceInfo.TemplateID) : null;
        if (m_TicketCount_Label != null && m_TicketInstanceInfo != null && m_TicketTemplate != null )
        {
            int MaxTicketCount = m_TicketTemplate.MaxCount;
            // m_nCurrentTicketCount is only updated here. If the label, item or template is
            // missing it keeps its earlier value, which is 0 on a fresh object and then fails any
            // positive cost in OnClickStart.
            m_nCurrentTicketCount = m_TicketInstanceInfo.Count;
            m_TicketCount_Label.text = string.Format("{0}/{1}", m_nCurrentTicketCount, MaxTicketCount);
        }
    }

    protected override void _Refresh()
    {
        base._Refresh();

        if (m_StageBaseTemplate == null) return;

        if (m_StageName_Label != null)
            m_StageName_Label.text = BaseManager<StringTable>.Instance.GetString(m_StageBaseTemplate.STAGE_NAME);
    }

    public override void OnClickStart()
    {
        if (m_StageBaseTemplate == null) return;
        // Example: 2 tickets against a COST_COUNT of 3 shows the not-enough-ticket popup and never
        // reaches base.OnClickStart.
        if (m_nCurrentTicketCount < m_StageBaseTemplate.COST_COUNT)
        {
            // Make Error Popup
            BaseManager<WorldBossManager>.Instance.MakePopupLabel(eWorldBossPopupLabelType.E_NOT_ENOUGH_TICKET);
            return;
        }
        base.OnClickStart();
    }
    public override void OnClickCharacter(CharacterInstanceData characterData)
    {
        if (m_Formation_EventHandler == null) return;
        CampDataInfo camp = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_eCampIndex, true);
        if (camp == null) return;
        // Characters whose world-boss HP is 0 can be neither added nor removed; otherwise a click
        // adds the character to the camp's sub-characters or removes it if already there.
        if (BaseManager<WorldBossManager>.Instance.GetSubCharacterHP(characterData.TreeIndex) == 0) return;
        if (camp.HasSubCharacter(characterData.TreeIndex))
            m_Formation_EventHandler.RemoveCharacter(characterData);
        else
            m_Formation_EventHandler.AddCharacter(characterData);
    }
}
