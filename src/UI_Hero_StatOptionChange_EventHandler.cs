/*
 * Drives the stat option-change screen for one hero item: it shows the item's main and sub stats
 * in a current column and a next column, plus fixed min and max columns, and sends the change
 * request. SetItem fills the min and max columns and then calls Refresh. Refresh sets the OK
 * buttons by ticket count and redraws both columns. OnClickOK opens a confirm box whose OK calls
 * _SendChange, and the server reply arrives in OnRecvOptionChange, which advances the mode and
 * opens the result popup. Which item each column shows depends on m_mode and on the pre-change
 * item held in m_prevItemInstanceInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class UI_Hero_StatOptionChange_EventHandler : UI_Hero_OptionChange_EventHandler
{
    #region field

    /// <summary>
    /// Current column. Slot 0 holds the main-stat line, and slots from 1 take the sub stats in
    /// order.
    /// </summary>
    [SerializeField]
    private UI_Hero_ItemStat_EventHandler[] m_arrCurrentStatEventHandler;

    /// <summary>
    /// Next column, laid out the same way as the current column; it is only filled outside NORMAL
    /// mode.
    /// </summary>
    [SerializeField]
    private UI_Hero_ItemStat_EventHandler[] m_arrNextStatEventHandler;

    /// <summary>
    /// Filled from m_itemMinInfo with sub stats only, starting at slot 1, and never compared, so
    /// its markers stay normal.
    /// </summary>
    [SerializeField]
    UI_Hero_ItemStat_EventHandler[] m_arrMinMainStatEventHandler;

    [SerializeField]
    UI_Hero_ItemStat_EventHandler[] m_arrMaxMainStatEventHandler;

    /// <summary>
    /// Instantiated after each change reply to show the result.
    /// </summary>
    [SerializeField]
    GameObject m_ResultPopupPrefab;
    #endregion field

    #region method
    /// <summary>
    /// Only weapons get a main-stat line; every other sub type leaves the handler untouched. The
    /// current value and the compared value both use WEAPON_ATTACK, so the marker compares
    /// results of the same formula.
    /// </summary>
    protected override void _RefreshMainStat(ItemInstanceInfo itemInfo, ItemInstanceInfo compareItemInfo, UI_Hero_ItemStat_EventHandler statEventHandler)
    {
        if (statEventHandler == null ||
            itemInfo == null)
            return;

        eItemSubTypeData itemSubType = itemInfo.Template.ItemSubType;
        switch (itemSubType)
        {
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
                {
                    //일단 기본만 나오게
                    float curAttackPower = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.WEAPON_ATTACK, itemInfo.ITEM_GROWTEMPLATE, null);
                    // The label key is the base-damage enum name with the STRING_ prefix, e.g.
                    // STRING_ITEM_BASE_DAMAGE.
                    string strAttackPower = StringUtils.Append("STRING_", eGrowStatusType.ITEM_BASE_DAMAGE.ToString());
                    string strText = BaseManager<StringTable>.Instance.GetString(strAttackPower);

                    // Stays normal when there is no compared item, so a lone column shows no up or
                    // down marker.
                    eItemStatStateType DIRECTION = eItemStatStateType.ITEM_STAT_NORMAL;
                    if (compareItemInfo != null)
                    {
                        float prevAttackPower = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.WEAPON_ATTACK, compareItemInfo.ITEM_GROWTEMPLATE, null);

                        if (curAttackPower > prevAttackPower)
                            DIRECTION = eItemStatStateType.ITEM_STAT_UP;
                        else if (curAttackPower < prevAttackPower)
                            DIRECTION = eItemStatStateType.ITEM_STAT_DOWN;
                        else if (curAttackPower == prevAttackPower)
                            DIRECTION = eItemStatStateType.ITEM_STAT_NORMAL;

                    }
                    statEventHandler.SetStat(strText, curAttackPower, DIRECTION);
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Fills sub-stat slots from index 1, walking the item's normal grow values in order and
    /// stopping when either the values or the slots run out. ITEM_BASE_MIN_DAMAGE is shown as
    /// ATTACK_DAMAGE from the formula table. Other stats use (normal + level) scaled by reinforce
    /// as a percent. Slots past the last one written keep their old text.
    /// </summary>
    protected override void _RefreshSubStat(ItemInstanceInfo itemInfo, ItemInstanceInfo compareItemInfo, UI_Hero_ItemStat_EventHandler[] arrSubStat)
    {
        if (arrSubStat == null ||
            itemInfo == null)
            return;

        // The three grow tables are used without a null check, so the item must carry normal,
        // reinforce and level data.
        GrowTemplateData growTemplateData = itemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
        GrowTemplateData reinforceData = itemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
        GrowTemplateData levelData = itemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);

        GrowTemplateData prevItemGrowTemplate = null;
        GrowTemplateData prevReinforceData = null;
        GrowTemplateData prselnoVexData = null;
        // Without a compared item the prev tables stay null and every marker stays normal.
        if (compareItemInfo != null)
        {
            prevItemGrowTemplate = compareItemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
            prevReinforceData = compareItemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
            prselnoVexData = compareItemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
        }

        // j starts at 1 because slot 0 is the main-stat line written by _RefreshMainStat.
        for (int i = 0, j = 1; i < growTemplateData.VALUES.Count && j < arrSubStat.Length; i++)
        {
            stGrowValue growValue = growTemplateData.VALUES[i];
            float normalVal = growTemplateData.GetValue(growValue.statusType);
            float reinforceVal = reinforceData.GetValue(growValue.statusType);
            float growVal = levelData.GetValue(growValue.statusType);

            // Max damage gets no line of its own and j does not advance, so the next stat takes
            // the same slot.
            if (growValue.statusType == eGrowStatusType.ITEM_BASE_MAX_DAMAGE)
            {
            }
            else
            {
                //스탯 최종 계산. 일단 수치만 나오게
                float curVal = 0f;
                string strStatName = string.Empty;
                eItemStatStateType DIRECTION = eItemStatStateType.ITEM_STAT_NORMAL;
                if (growValue.statusType == eGrowStatusType.ITEM_BASE_MIN_DAMAGE)
                {
                    strStatName = StringUtils.Append("STRING_", eStatCalcType.ATTACK_DAMAGE.ToString("F"));
                    curVal = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, growTemplateData, reinforceData);

                    // The comparison needs both normal and reinforce data on the compared item;
                    // otherwise the marker stays normal.
                    if (prevItemGrowTemplate != null && prevReinforceData != null)
                    {
                        float prevVal = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, prevItemGrowTemplate, prevReinforceData);

                        if (curVal > prevVal)
                            DIRECTION = eItemStatStateType.ITEM_STAT_UP;
                        else if (curVal < prevVal)
                            DIRECTION = eItemStatStateType.ITEM_STAT_DOWN;
                        else if (curVal == prevVal)
                            DIRECTION = eItemStatStateType.ITEM_STAT_NORMAL;
                    }
                }
                else
                {
                    // Example: normal 10, level 5 and reinforce 20 give (10 + 5) * (1 + 0.2) = 18.
                    curVal = (normalVal + growVal) * (1 + (reinforceVal * 0.01f));
                    strStatName = StringUtils.Append("STRING_", growValue.statusType.ToString("F"));

                    // prselnoVexData is not checked here, so the compared item must also carry
                    // level grow data.
                    if (prevItemGrowTemplate != null && prevReinforceData != null)
                    {
                        float prevNormalVal = prevItemGrowTemplate.GetValue(growValue.statusType);
                        float prevReinforceVal = prevReinforceData.GetValue(growValue.statusType);
                        float prevGrowVal = prselnoVexData.GetValue(growValue.statusType);
                        prevNormalVal = (prevNormalVal + prevGrowVal) * (1 + (prevReinforceVal * 0.01f));

                        if (curVal > prevNormalVal)
                            DIRECTION = eItemStatStateType.ITEM_STAT_UP;
                        else if (curVal < prevNormalVal)
                            DIRECTION = eItemStatStateType.ITEM_STAT_DOWN;
                        else if (curVal == prevNormalVal)
                            DIRECTION = eItemStatStateType.ITEM_STAT_NORMAL;
                    }
                }

                // Only written stats advance j, so the slots stay packed with no gaps.
                arrSubStat[j].SetStat(strStatName, curVal, DIRECTION);
                j++;
            }
        }
    }

    /// <summary>
    /// Base setup runs first. The min and max columns are then filled with no compared item, and
    /// Refresh redraws the rest. Only sub stats are written to the min and max arrays, so their
    /// slot 0 is not set here.
    /// </summary>
    public override void SetItem(CharacterInstanceData charInstanceData, ItemInstanceInfo itemInstanceInfo)
    {
        base.SetItem(charInstanceData, itemInstanceInfo);

        if (m_arrMinMainStatEventHandler != null)
            _RefreshSubStat(m_itemMinInfo, null, m_arrMinMainStatEventHandler);
        if (m_arrMaxMainStatEventHandler != null)
            _RefreshSubStat(m_itemMaxInfo, null, m_arrMaxMainStatEventHandler);

        Refresh();
    }

    /// <summary>
    /// Does nothing until both an item and a character are set.
    /// </summary>
    public override void Refresh()
    {
        if (m_itemInstanceInfo == null ||
            m_charInstanceData == null)
            return;

        // The ability change ticket count decides which OK button is visible and is also shown on
        // the label.
        int nCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET);
		if (nCount > 0)
		{
			if (m_OKButton_ON != null)
				m_OKButton_ON.SetActive(true);
			if (m_OKButton_OFF != null)
				m_OKButton_OFF.SetActive(false);
		}
		else
		{
			if (m_OKButton_ON != null)
				m_OKButton_ON.SetActive(false);
			if (m_OKButton_OFF != null)
				m_OKButton_OFF.SetActive(true);
		}

        if (m_Ticket_Count_Label != null)
            m_Ticket_Count_Label.text = nCount.ToString();

        if (m_equippage_eventhandler != null && m_ItemPos != null)
        {
            GetItem(m_itemInstanceInfo);
        }

        if (m_HeroItem != null)
        {
        }

        
        List<stOptionChangeRequire> requireList = BaseManager<ItemManager>.Instance.GetOptionChangeList(m_itemInstanceInfo.Template.ItemRank);
        

        for (int i = 0; i < requireList.Count; i++)
        {
            stOptionChangeRequire reqItem = requireList[i];

            int hasCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(reqItem.nItemID);

            if (hasCount >= reqItem.nItemCount || requireList.Count - 1 == i)
                break;
        }
        
        // Current is drawn before next. Both read m_mode and the pre-change item.
        _RefreshCurrentStat();
		_RefreshNextStat();
    }

    /// <summary>
    /// In CHANGE mode the current column shows the pre-change item, otherwise the live item. It is
    /// drawn with no comparison, so all markers are normal.
    /// </summary>
    protected override void _RefreshCurrentStat()
    {
        ItemInstanceInfo targetItem = null;
        if (m_mode == eOptionChangeMode.CHANGE)
            targetItem = m_prevItemInstanceInfo;
        else
            targetItem = m_itemInstanceInfo;

        if (targetItem == null)
            return;

        // 기본
        _RefreshMainStat(targetItem, null, m_arrCurrentStatEventHandler[0]);
        _RefreshSubStat(targetItem, null, m_arrCurrentStatEventHandler);          
    }

	protected override void _RefreshNextStat()
	{
        // NORMAL mode shows only one column, so the next-stat column is left as it is.
        if(m_mode == eOptionChangeMode.NORMAL)
            return;

        // The live item is compared against the pre-change item, so the up and down markers show
        // what the change did. A null pre-change item just leaves the markers normal.
        ItemInstanceInfo comparisonItem = m_itemInstanceInfo;

        ItemInstanceInfo targetItem = m_prevItemInstanceInfo;

        if (comparisonItem == null)
            return;

        // 기본
        _RefreshMainStat(comparisonItem, targetItem, m_arrNextStatEventHandler[0]);
        _RefreshSubStat(comparisonItem, targetItem, m_arrNextStatEventHandler);          
    }

    /// <summary>
    /// Only opens the confirm box; the request is sent from _SendChange once the user confirms.
    /// </summary>
    public void OnClickOK()
    {
        _showOKPopup();        
    }

    /// <summary>
    /// Called by name from the confirm box, so renaming it breaks the OK button. _CopyItem runs
    /// before the request, while the item is still as it was before the reply.
    /// </summary>
    public void _SendChange()
    {
        if (m_charInstanceData == null ||
            m_itemInstanceInfo == null)
            return;

        _CopyItem(m_itemInstanceInfo);
        // The reply is delivered to OnRecvOptionChange by its method name.
        BaseManager<NetworkManager>.Instance.SendItemOptionChange(m_charInstanceData, m_itemInstanceInfo, this, "OnRecvOptionChange");
    }

    /// <summary>
    /// The mode advances first, so it has already changed when the caller's callback and the result
    /// popup run. objectData is passed to the caller unchanged.
    /// </summary>
    void OnRecvOptionChange(object objectData)
    {
        _NextMode();

        if (m_callbackTarget != null && !string.IsNullOrEmpty(m_callbackMethod))
            m_callbackTarget.SendMessage(m_callbackMethod, objectData);

        if (m_ResultPopupPrefab != null)
        {
            // Added with no parent. If the prefab lacks the result component, the object is left
            // without Init.
            GameObject obj = NGUITools.AddChild(null, m_ResultPopupPrefab);
            UI_Hero_OptionChange_Result_EventHandler resultPopupHandler = obj.GetComponent<UI_Hero_OptionChange_Result_EventHandler>();
            if (resultPopupHandler == null)
                return;

            resultPopupHandler.PARENT_HANDLER = this;
            resultPopupHandler.Init(m_arrCurrentStatEventHandler, m_arrNextStatEventHandler, m_itemInstanceInfo, true);
        }
    }

    /// <summary>
    /// Title and message keys come from eOptionChangeConfirmString, and OK calls back _SendChange
    /// by name.
    /// </summary>
    void _showOKPopup()
    {
		BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel(BaseManager<StringTable>.Instance.GetString(eOptionChangeConfirmString.STRING_UI_OPTIONCHANGE_CONFIRM_TITLE.ToString()), BaseManager<StringTable>.Instance.GetString(eOptionChangeConfirmString.STRING_UI_OPTIONCHANGE_CONFIRM.ToString()), this, "_SendChange");
    }
    #endregion method
}
