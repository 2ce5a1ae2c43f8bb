/*
 * Serves as a base for reward item info popups. Assigning a non-null ITEM_TEMPLATE stores the item
 * instance and runs Refresh. Refresh always calls five virtual steps in a fixed order: grid item,
 * stats, rank options, skill and description. The base class fills the grid item, the basic stats
 * and the rank options. The skill and description steps are empty hooks that subclasses override.
 */
using UnityEngine;

public class ResultItem_PopupInfo_Base : BasePopup
{
    protected ItemInstanceInfo m_itemInstanceInfo = null;
    
    [SerializeField]
    Hero_Item_GridItem m_GridItem = null;
    [SerializeField]
    UI_Hero_ItemStat_EventHandler[] arrItemStat = null;
    [SerializeField]
    UI_Hero_ItemStat_EventHandler[] arrItemRankOption = null;

    public ItemInstanceInfo ITEM_TEMPLATE
    {
        get
        {
            return m_itemInstanceInfo;
        }
        set
        {
            m_itemInstanceInfo = value;
            // Assigning null stores null but does not refresh, so the previous display stays on
            // screen.
            if (m_itemInstanceInfo != null)
                Refresh();
        }
    }

    protected override void Refresh()
    {
        RefreshGridItem();
        RefreshStat();
        RefreshRankOption();
        RefreshSkillInfo();
        RefreshDesc();
    }

    public virtual void RefreshDesc()
    { }

    public virtual void RefreshGridItem()
    {
        if (m_GridItem != null)
            m_GridItem.ITEM_INSTANCE = m_itemInstanceInfo;
    }

    public virtual void RefreshStat()
    {
        if (m_itemInstanceInfo == null)
            return;

        GrowTemplateData normalGrowData = m_itemInstanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
        GrowTemplateData reinforceGornadGrowData = m_itemInstanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
        GrowTemplateData levelUpGrowData = m_itemInstanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);

        ///////////////////////////////////////////////
        // 깡스탯이랑 강화스탯
        int nCnt = 0;
        // nCnt counts filled stat slots, and the loop stops when the stats run out or every slot
        // is used. nCnt does not advance on a null slot, so that slot is hit again for each
        // remaining stat and no later slot is filled.
        for (int i = 0; i < normalGrowData.VALUES.Count && nCnt < arrItemStat.Length; i++)
        {
            stGrowValue growValue = normalGrowData.VALUES[i];
            float fNormalGrowValue = normalGrowData.GetValue(growValue.statusType);
            float fReinforceGrowValue = reinforceGornadGrowData.GetValue(growValue.statusType);
            float fLevelUpValue = levelUpGrowData.GetValue(growValue.statusType);

            float fTotalGrowValue = 0;
            string statName = string.Empty;

            // The reinforce value acts as a percentage on the base plus level values. For example,
            // normal 100, level 20 and reinforce 10 give (100 + 20) × 1.1 = 132.
            fTotalGrowValue = (fNormalGrowValue + fLevelUpValue) * (1 + 0.01f * fReinforceGrowValue);
            // The label key is "STRING_" followed by the stat enum's name, which StringTable
            // resolves later.
            statName = StringUtils.Append("STRING_", growValue.statusType.ToString("F"));

            if (arrItemStat[nCnt] == null)
                continue;

            arrItemStat[nCnt].SetStat(statName, fTotalGrowValue, eItemStatStateType.ITEM_STAT_NORMAL, true);
            ++nCnt;
        }
    }

    public virtual void RefreshRankOption()
    {
        // Rank options come from the DYNAMIC_1 grow data and are shown only when that data exists
        // and has values. Each value is shown as stored, with no growth formula. Slots are filled
        // and skipped by the same rules as RefreshStat.
        GrowTemplateData normalGrowData = m_itemInstanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1);
        if (normalGrowData != null && normalGrowData.VALUES.Count > 0)
        {
            int nCnt = 0;
            for (int i = 0; i < normalGrowData.VALUES.Count && nCnt < arrItemRankOption.Length; i++)
            {
                stGrowValue growValue = normalGrowData.VALUES[i];
                string sStatName = StringUtils.Append("STRING_", growValue.statusType.ToString("F"));
                float sFloated = normalGrowData.GetValue(growValue.statusType);

                if (arrItemRankOption[nCnt] == null)
                    continue;

                arrItemRankOption[nCnt].SetStat(sStatName, sFloated, eItemStatStateType.ITEM_STAT_NORMAL, true);
                ++nCnt;
            }
        }
    }

    public virtual void RefreshSkillInfo() { }

    public override void OnCancleClick()
    {
        base.OnCancleClick();
    }
}
