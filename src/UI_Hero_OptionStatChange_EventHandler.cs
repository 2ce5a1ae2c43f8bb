/*
 * Shows an item's dynamic-1 grow stats before and after a stat change, next to the lowest and
 * highest values its template allows, and sends the change request. SetItem stores the character
 * and item and builds a min copy and a max copy from the same template. It fills those copies with
 * the stat types the item holds, draws them, then calls Refresh. Refresh sets the OK button by
 * ticket count and redraws the current and next rows; m_mode and m_prevItemInstanceInfo pick which
 * item feeds each row set. OnClickOK opens a confirm box that calls _SendChange, and the reply
 * goes to OnRecvOptionChange, which advances the mode and opens the result popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_Hero_OptionStatChange_EventHandler : UI_Hero_OptionChange_EventHandler
{
    [SerializeField]
    ///개체 변경전 아이템 스텟
    private UI_Hero_ItemStat_EventHandler[] m_arrCurrentStatEventHandler;
    [SerializeField]
    ///개체 변경후 아이템 스텟
    private UI_Hero_ItemStat_EventHandler[] m_arrNextStatEventHandler;
    [SerializeField]
    ///최저 개체 수치
    private UI_Hero_ItemStat_EventHandler[] m_arrMinMainStatEventHandler;
    [SerializeField]
    ///최고 개체 수치
    private UI_Hero_ItemStat_EventHandler[] m_arrMaxMainStatEventHandler;
    [SerializeField]
    private GameObject m_ResultPopupPrefab;
    /// <summary>
    /// Overridden with an empty body, so the base main-stat refresh draws nothing on this screen.
    /// </summary>
    protected override void _RefreshMainStat(ItemInstanceInfo itemInfo, ItemInstanceInfo compareItemInfo, UI_Hero_ItemStat_EventHandler statEventHandler)
    {
    }

    /// <summary>
    /// itemInfo의 GrowType인 E_ITEM_GROW_TYPE_DYNAMIC_1은 개체치를 표현함.
    /// 재 정의함수. 
    /// 합성이랑 아이템 교환 개체변경 3가지 기능이 모두 개체치 변경이라 같은 UI를 보여주지만 내부 구현로직은 다름.
    /// </summary>
    /// <param name="itemInfo"></param>
    /// <param name="compareItemInfo"></param>
    /// <param name="arrSubStat"></param>
    protected override void _RefreshSubStat(ItemInstanceInfo itemInfo, ItemInstanceInfo compareItemInfo, UI_Hero_ItemStat_EventHandler[] arrSubStat)
    {
        // With no rows or no item, nothing is drawn and the rows keep whatever they showed before.
        if ((arrSubStat == null) || (itemInfo == null))
            return;

        GrowTemplateData dynamicGrow = itemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1);
        // A null compare item sends every row down the ITEM_STAT_NORMAL branch below.
        GrowTemplateData comparedynamicGrow = (compareItemInfo == null) ? null : compareItemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1);

        // An item with no dynamic-1 data or an empty VALUES list leaves every row untouched.
        if ((dynamicGrow != null) && (dynamicGrow.VALUES.Count > 0))
        {
            // UI_Hero_ItemStat_EventHandler 에 SetStat 으로 StringTable 테이블 로 문구를 띄우기 위한 작업
            // GrowTable을 넘기지 않고 StringTable KEY 이름만 넘겨줌
            String statString;

            // Values and rows are walked in step and the loop stops at the shorter of the two;
            // with 3 values and 4 rows, the fourth row is not written.
            for (int ii = 0, jj = 0; (ii < dynamicGrow.VALUES.Count) && (jj < arrSubStat.Length); jj++, ii++)
            {
                stGrowValue statInfo = dynamicGrow.VALUES[ii];

                //현재 스탯 구하기
                float currentValue = 0;
                // The number shown always comes from itemInfo; the compare item only decides the
                // state of the row.
                float increaseValue = dynamicGrow.GetValue(statInfo.statusType);
                eItemStatStateType state = eItemStatStateType.ITEM_STAT_NORMAL;
                if (comparedynamicGrow == null)
                {
                    state = eItemStatStateType.ITEM_STAT_NORMAL;
                    currentValue = increaseValue;
                }
                else
                {
                    float nextIncreaseValue = comparedynamicGrow.GetValue(statInfo.statusType);
                    int iResult = HavanaGlobal.CompareFloat(increaseValue, nextIncreaseValue, 1);
                    // A zero on the compare item is tested before the comparison result, so 12
                    // against 0 gives ITEM_STAT_CHANGE rather than UP or DOWN.
                    if (nextIncreaseValue == 0)
                    {
                        currentValue = increaseValue;
                        state = eItemStatStateType.ITEM_STAT_CHANGE;
                    }
                    else if (iResult > 0)
                    {
                        state = eItemStatStateType.ITEM_STAT_UP;
                        currentValue = increaseValue;
                    }
                    else if (iResult < 0)
                    {
                        state = eItemStatStateType.ITEM_STAT_DOWN;
                        currentValue = increaseValue;
                    }
                    else
                    {
                        state = eItemStatStateType.ITEM_STAT_NORMAL;
                        currentValue = increaseValue;
                    }
                }
                // The StringTable key is "STRING_" followed by the enum member name, so renaming a
                // status type also changes its key.
                statString = "STRING_" + statInfo.statusType.ToString("F");

                arrSubStat[jj].SetStat(statString, currentValue, state);
            }
        }
    }

    /// <summary>
    /// itemInstanceInfo is used without a null check and must carry dynamic-1 grow data, because
    /// its VALUES list is read directly below.
    /// </summary>
    public override void SetItem(CharacterInstanceData charInstanceData, ItemInstanceInfo itemInstanceInfo)
    {
        m_charInstanceData = charInstanceData;
        m_itemInstanceInfo = itemInstanceInfo;

        // The min and max copies are built from the held item's own template, so both show the
        // range for that exact item.
        m_itemMinInfo = BaseManager<ItemManager>.Instance.CreateItem(m_itemInstanceInfo.Template, true, eGetAbilityMode.MIN);
        m_itemMaxInfo = BaseManager<ItemManager>.Instance.CreateItem(m_itemInstanceInfo.Template, true, eGetAbilityMode.MAX);

        EquipItemTemplate refMinTemplate = m_itemMinInfo.Template as EquipItemTemplate;
        EquipItemTemplate refMaxTemplate = m_itemMaxInfo.Template as EquipItemTemplate;

        // The dynamic-1 grow is set up on both copies before AddStat writes into it.
        m_itemMinInfo.InitGrow(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1);
        m_itemMaxInfo.InitGrow(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1);

        /// eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1
        /// 현재 소지하고 있는 아이템의 다이나믹 1타입의 스텟들
        List<stGrowValue> arrGrow = m_itemInstanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1).VALUES;

        // 최소 스텟 추가
        for (int ii = 0; ii < arrGrow.Count; ii++)
        {
            // Each stat type the held item has gets a min value, so the min rows list the same
            // stat types in the same order as the current rows.
            float value = BaseManager<ItemManager>.Instance.GetCalcAbilityEquipDynamic1(refMinTemplate, (int)arrGrow[ii].statusType, eGetAbilityMode.MIN);
            m_itemMinInfo.AddStat(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1, (int)arrGrow[ii].statusType, value);
        }

        // 최대 스텟 추가
        for (int ii = 0; ii < arrGrow.Count; ii++)
        {
            // Same pass for the maximum, using the MAX mode of both the template calculation and
            // the copy.
            float value = BaseManager<ItemManager>.Instance.GetCalcAbilityEquipDynamic1(refMaxTemplate, (int)arrGrow[ii].statusType, eGetAbilityMode.MAX);
            m_itemMaxInfo.AddStat(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1, (int)arrGrow[ii].statusType, value);
        }

        // Enhance level and experience are copied so the min and max copies differ from the held
        // item only in their dynamic-1 stats.
        m_itemMinInfo.ITEM_ENHANCE_LEVEL = m_itemInstanceInfo.ITEM_ENHANCE_LEVEL;
        m_itemMaxInfo.ITEM_ENHANCE_LEVEL = m_itemInstanceInfo.ITEM_ENHANCE_LEVEL;
        m_itemMinInfo.ITEM_HAVE_EXP = m_itemInstanceInfo.ITEM_HAVE_EXP;
        m_itemMaxInfo.ITEM_HAVE_EXP = m_itemInstanceInfo.ITEM_HAVE_EXP;

        // The level test reads the min copy, which now has the same enhance level as the held
        // item; enhance data is shared only above level 0.
        if (m_itemMinInfo.ITEM_ENHANCE_LEVEL > 0)
        {
            m_itemMinInfo.ENHANCE_DATA = m_itemInstanceInfo.ENHANCE_DATA;
            m_itemMaxInfo.ENHANCE_DATA = m_itemInstanceInfo.ENHANCE_DATA;
        }

        // Level data is shared only when the min copy's ItemLevel is above 1.
        if (m_itemMinInfo.ItemLevel > 1)
        {
            m_itemMinInfo.LEVEL_DATA = m_itemInstanceInfo.LEVEL_DATA;
            m_itemMaxInfo.LEVEL_DATA = m_itemInstanceInfo.LEVEL_DATA;
        }

        // The min and max rows are drawn with no compare item, so all of them show the normal
        // state.
        if (m_arrMinMainStatEventHandler != null)
            _RefreshSubStat(m_itemMinInfo, null, m_arrMinMainStatEventHandler);
        if (m_arrMaxMainStatEventHandler != null)
            _RefreshSubStat(m_itemMaxInfo, null, m_arrMaxMainStatEventHandler);
        // Refresh then draws the current and next rows, which depend on the values set above.
        this.Refresh();
    }

    public override void Refresh()
    {
        // Does nothing until SetItem has stored both the item and the character.
        if ((m_itemInstanceInfo == null) || (m_charInstanceData == null))
            return;

        // The number of change tickets held decides the button state and the count label.
        int iCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET);

        // One ticket or more shows the ON button; zero shows the OFF variant instead.
        if (iCount > 0)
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
        {
            m_Ticket_Count_Label.text = iCount.ToString();
        }

        // GetItem is only called when both the equip-page handler and the item slot are assigned.
        if ((m_equippage_eventhandler != null) && (m_ItemPos != null))
        {
            GetItem(m_itemInstanceInfo);
        }

        // Walks the change requirements for the item's rank, stopping at the first one the player
        // holds enough of, or at the last entry.
        List<stOptionChangeRequire> listData = BaseManager<ItemManager>.Instance.GetOptionChangeList(m_itemInstanceInfo.Template.ItemRank);
        for (int ii = 0; ii < listData.Count; ii++)
        {
            stOptionChangeRequire pair = listData[ii];
            int iItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(pair.nItemID);
            if ((iItemCount >= pair.nItemCount) || (listData.Count - 1 == ii))
            {
                break;
            }
        }

        // Current rows are drawn before next rows; both read the same mode and the same
        // previous-item fields.
        _RefreshCurrentStat();
        _RefreshNextStat();

    }

    protected override void _RefreshCurrentStat()
    {
        ItemInstanceInfo currentInfo = null;
        // In CHANGE mode the current rows show the copy taken before the change; in other modes
        // they show the live item.
        if (m_mode == eOptionChangeMode.CHANGE)
            currentInfo = m_prevItemInstanceInfo;
        else
            currentInfo = m_itemInstanceInfo;

        if (currentInfo == null)
            return;

        // No compare item is passed, so the current rows always show the normal state.
        _RefreshSubStat(currentInfo, null, m_arrCurrentStatEventHandler);
    }

    protected override void _RefreshNextStat()
    {
        // In NORMAL mode the next rows are left as they are.
        if (m_mode == eOptionChangeMode.NORMAL)
            return;

        ItemInstanceInfo changeInfo = m_itemInstanceInfo;
        ItemInstanceInfo prevInfo = m_prevItemInstanceInfo;

        if (changeInfo == null)
            return;
            
        // Each next row is marked up, down, changed or normal against the previous copy; a null
        // previous copy marks them all normal.
        _RefreshSubStat(changeInfo, prevInfo, m_arrNextStatEventHandler);

    }

    /// <summary>
    /// The request is sent only from the confirm box, never straight from this click.
    /// </summary>
    public void OnClickOK()
    {
        _showOKPopup();
    }

    /// <summary>
    /// Public and called by its name through the confirm box, so a rename must also change the
    /// "_SendChange" string.
    /// </summary>
    public void _SendChange()
    {
        if ((m_charInstanceData == null) || (m_itemInstanceInfo == null))
            return;
        // The item is copied before the request is sent, while it still holds its values from
        // before the change.
        _CopyItem(m_itemInstanceInfo);

        // The reply is delivered to the method named "OnRecvOptionChange" on this object, so that
        // name must not change either.
        BaseManager<NetworkManager>.Instance.SendItemDynamicOptionStatChange(m_charInstanceData, m_itemInstanceInfo, this, "OnRecvOptionChange");
    }

    void OnRecvOptionChange(object objectData)
    {
        // The mode advances before the callback and the popup, so both see the after-change state.
        _NextMode();

        if (m_callbackTarget != null && !String.IsNullOrEmpty(m_callbackMethod))
        {
            m_callbackTarget.SendMessage(m_callbackMethod, objectData);
        }

        if (m_ResultPopupPrefab == null)
            return;

        GameObject popup = NGUITools.AddChild(null, m_ResultPopupPrefab);
        UI_Hero_OptionStatChange_Result_EventHandler changeResult = popup.GetComponent<UI_Hero_OptionStatChange_Result_EventHandler>();
        if (changeResult == null)
            return;

        // PARENT_HANDLER is set before Init, so Init can hide this panel; the popup shows it again
        // when it is destroyed.
        changeResult.PARENT_HANDLER = this;
        // The popup copies its before and after rows from this screen's own row arrays, so those
        // rows must already be drawn.
        changeResult.Init(m_arrCurrentStatEventHandler, m_arrNextStatEventHandler, m_itemInstanceInfo);
    }

    private void _showOKPopup()
    {
        BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel(
            BaseManager<StringTable>.Instance.GetString(eOptionChangeStatConfirmString.STRING_OPTION_FIGURE_CHANGE_TITLE.ToString("F")),
            BaseManager<StringTable>.Instance.GetString(eOptionChangeStatConfirmString.STRING_OPTION_FIGURE_CHANGE_CONFIRM.ToString("F")),
            this, "_SendChange");
    }

    /// <summary>
    /// The member names are used as StringTable keys through ToString("F"), so renaming a member
    /// changes the text that is looked up.
    /// </summary>
    enum eOptionChangeStatConfirmString
    {
        STRING_OPTION_FIGURE_CHANGE_TITLE,
        STRING_OPTION_FIGURE_CHANGE_CONFIRM,
    }
}
