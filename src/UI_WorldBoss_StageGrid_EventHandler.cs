using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws one stage row of the normal-mode world boss list: names, clear mark, lock, boss HP bar and
/// one reward per slot. Assigning STAGE_TEMPLATE redraws the row. It first resets the row to a
/// locked, uncleared, full-HP look, then applies the player's clear state and the stage's open
/// conditions. The parent list reads IsOpenStage and calls OnSelectedStage, SetBossHPBar and
/// OffSelectedEffect, and OnSelectedStage reports back to the parent through SetSelected.
/// </summary>
public class UI_WorldBoss_StageGrid_EventHandler : BaseScrollItem
{
    [SerializeField]
    UILabel m_EpisodeLabel = null;
    [SerializeField]
    UILabel m_StageLabel = null;
    [SerializeField]
    GameObject m_ClearObject = null;
    [SerializeField]
    GameObject m_SelectedEffect = null;
    [SerializeField]
    GameObject m_LockObject = null;

    [SerializeField]
    UI_PVP_RankingReward_GridItem_EventHandler[] m_RewardGrid_Eventhandler = null;

    [SerializeField]
    UISprite m_BossHPBar = null;
    [SerializeField]
    UILabel m_BossHP_ValueLabel = null;


    StageBaseTemplateData m_StageTemplate = null;

    UI_WorldBoss_SelectStage_EventHandler m_ParentHandler = null;
    bool m_bStageClear = false;

    /// <summary>
    /// Set once any open condition passes. IsOpenStage returns it to gate deck setting, and
    /// OnSelectedStage requires it.
    /// </summary>
    bool m_bCheckOpenCondition = false;

    public StageBaseTemplateData STAGE_TEMPLATE
    {
        get { return m_StageTemplate; }
        set { m_StageTemplate = value; Refresh(); }
    }

    public UI_WorldBoss_SelectStage_EventHandler PARENT
    {
        get { return m_ParentHandler; }
        set { m_ParentHandler = value; }
    }
    public bool StageClear
    {
        get { return m_bStageClear; }
        set { m_bStageClear = value; }
    }
    void Refresh()
    {
        if (m_StageTemplate == null)
            return;

        if (m_EpisodeLabel != null)
            m_EpisodeLabel.text = BaseManager<StringTable>.Instance.GetString(m_StageTemplate.EPISODE_NAME);
        if (m_StageLabel != null)
            m_StageLabel.text = BaseManager<StringTable>.Instance.GetString(m_StageTemplate.STAGE_NAME);
        if (m_ClearObject)
            m_ClearObject.SetActive(false);
        if (m_SelectedEffect != null)
            m_SelectedEffect.SetActive(false);
        if (m_LockObject != null)
            m_LockObject.SetActive(true);

        if(m_BossHP_ValueLabel != null && m_BossHPBar != null)
        {
            m_BossHP_ValueLabel.text = string.Format("{0:f1}%", 100.0f);
            m_BossHPBar.fillAmount = 1.0f;
        }

        // Clear state is checked with the player's SelectTreeIndex. A cleared stage shows Clear
        // with an empty HP bar.
        bool isClear = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.IsStageClear(STAGE_TEMPLATE, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
        if (isClear)
        {
            m_ClearObject.SetActive(true);
            m_bStageClear = true;
            SetBossHPBar(0, true);
        }
        RefreshRewardItem();
        // Open conditions are alternatives: the first one that passes unlocks the row. A row with
        // no passing condition stays locked and cannot be selected or opened.
        if (STAGE_TEMPLATE.OPEN_CONDITION != null)
        {
            foreach (var condition in STAGE_TEMPLATE.OPEN_CONDITION)
            {
                int conditionId = System.Convert.ToInt32(condition);
                if (BaseManager<ConditionManager>.Instance.CheckCondition(conditionId, null, 0, null))
                {
                    m_bCheckOpenCondition = true;

                    m_LockObject.SetActive(false);

                    break;
                }
            }
        }
    }

    private void RefreshRewardItem()
    {
        if(m_RewardGrid_Eventhandler == null)
        {
            return;
        }
        for(int i = 0; i < m_RewardGrid_Eventhandler.Length; i++)
        {
            if(m_RewardGrid_Eventhandler[i] != null)
            {
                m_RewardGrid_Eventhandler[i]._Init();
            }
        }

        List<ItemPackageInfo> listRewardPackage = new List<ItemPackageInfo>();
        listRewardPackage = BaseManager<ItemPackageManager>.Instance.GetPackageItemList(m_StageTemplate.STAGE_REWARD_ID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
        if (listRewardPackage == null)
            return;

        // Only plain item packages are shown, in package order, until the slots run out. Unlike
        // the reward popup row, repeated items are not merged.
        for (int i = 0, index = 0; i < listRewardPackage.Count && index < m_RewardGrid_Eventhandler.Length; i++)
        {
            if (listRewardPackage[i] == null)
                continue;
            if (listRewardPackage[i].TYPE != eItemPackageType.E_ITEM_PACKAGE_ITEM)
                continue;

            int ItemID = HavanaGlobal.GetInteger(listRewardPackage[i].DATA_ID);
            BaseItemTemplate rewardItemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(ItemID);
            if (rewardItemTemplate == null)
                continue;
            // A null slot skips this reward without advancing index, so the reward is not shown in
            // any slot.
            if (m_RewardGrid_Eventhandler[index] == null)
                continue;

            m_RewardGrid_Eventhandler[index].ITEM_TEMPLATE = rewardItemTemplate;
            m_RewardGrid_Eventhandler[index].SetItemCount(listRewardPackage[i].MAX_COUNT);
            m_RewardGrid_Eventhandler[index].SetClickInfo();
            index++;
        }
    }

    public bool IsOpenStage()
    {
        return m_bCheckOpenCondition;
    }
    public void OnSelectedStage()
    {
        // Cleared or locked stages cannot be selected, and nothing happens without a template or a
        // parent.
        if (m_bStageClear)
            return;
        if (m_bCheckOpenCondition == false)
            return;
        if (m_StageTemplate == null || m_ParentHandler == null)
            return;
        if (m_SelectedEffect != null)
            m_SelectedEffect.SetActive(true);
        // The highlight is turned on before telling the parent, which then turns off the
        // previously selected row's highlight.
        PARENT.SetSelected(this);
    }
    public void OffSelectedEffect()
    {
        if (m_SelectedEffect != null)
            m_SelectedEffect.SetActive(false);
    }

    /// <summary>
    /// _value is a percentage: 62.5 shows 62.5% with a fill of 0.625. Zero shows Clear only when
    /// bClear is true. Otherwise it shows 0.0%.
    /// </summary>
    public void SetBossHPBar(float _value, bool bClear = false)
    {
        if(m_BossHP_ValueLabel != null && m_BossHPBar != null)
        {
            if(_value == 0.0f && bClear == true)
            {
                m_BossHP_ValueLabel.text = "Clear";
                m_BossHPBar.fillAmount = 0;
            }
            else
            {
                m_BossHP_ValueLabel.text = string.Format("{0:f1}%", _value);
                m_BossHPBar.fillAmount = _value * 0.01f;
            }

  
        }

    }

}
