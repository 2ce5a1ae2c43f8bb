/*
 * Drives the drop-down of sort criteria on hero item pages and supplies the comparison used to
 * sort items by the chosen criterion. Awake loads the per-tab PopupInfo table from GameSetting and
 * registers one comparer per criterion. InitPopUpListMode restores the tab's saved criterion and
 * shows only its button. Clicks then alternate between opening the list of the tab's criteria and
 * closing it on a choice, which saves the choice and refreshes the parent pages. SortComparer
 * reads the current choice, walks that criterion's tie-break chain and returns the first non-zero
 * result.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Per-tab settings. showPopupList holds the criteria offered, and its first entry is used as the
/// default. orderPopupList maps each chosen criterion to the chain of comparers that SortComparer
/// applies in turn.
/// </summary>
[System.Serializable]
public class PopupInfo
{
    public eHeroDetailSelectTab tabType;

    public List<ePopupListType> showPopupList = new List<ePopupListType>();
    public Dictionary<ePopupListType, List<ePopupListType>> orderPopupList = new Dictionary<ePopupListType, List<ePopupListType>>();
}

public class UI_Hero_PopupList_EventHandler : CacheObject
{
    public enum ePopUpListMode
    {
        CLOSE,
        OPEN,
    }

    [SerializeField]
    UIGrid m_PopupListGrid;

    ePopupListType m_eSelectPopupListType;
    /// <summary>
    /// Static, so every instance shares one open/closed state; a click handled by any instance
    /// changes it for all of them.
    /// </summary>
    public static ePopUpListMode m_ePopUpListMode = ePopUpListMode.CLOSE;

    [SerializeField]
    List<UI_Hero_PopupList_Button> m_PopupListButtonList = new List<UI_Hero_PopupList_Button>();

    /// <summary>
    /// While this table is empty, _LoadSelectPopupListTypeOfTab returns early and SortComparer
    /// returns 0 for every pair.
    /// </summary>
    Dictionary<eHeroDetailSelectTab, PopupInfo> m_dicPopupInfo = new Dictionary<eHeroDetailSelectTab, PopupInfo>();
    /// <summary>
    /// Every criterion that can appear in an orderPopupList chain needs an entry here, or
    /// SortComparer's lookup throws KeyNotFoundException.
    /// </summary>
    Dictionary<ePopupListType, Func<ItemInstanceInfo, ItemInstanceInfo, int>> dicComparerEvent = new Dictionary<ePopupListType, Func<ItemInstanceInfo, ItemInstanceInfo, int>>();

    public UI_Hero_EquipPage_EventHandler EQUIPPAGE_PARENT_EVENTHANDLER
    {
        set;
        get;
    }

    public UI_Hero_Item_MaterialList_EventHandler MATERIALLIST_EVENTHANDLER
    {
        set;
        get;
    }

    /// <summary>
    /// Both tables must exist before InitPopUpListMode or SortComparer runs, since neither of those
    /// builds them.
    /// </summary>
    private void Awake()
    {
        CreatePopUpListInfo();
        CreateComparerEvent();
    }

    /// <summary>
    /// Forces the closed state, whatever was left in the shared static mode, then collapses the
    /// list to the saved criterion's button so the next click opens it.
    /// </summary>
    public void InitPopUpListMode(eHeroDetailSelectTab selectTab)
    {
        m_ePopUpListMode = ePopUpListMode.CLOSE;
        _LoadSelectPopupListTypeOfTab(selectTab);

        _ClosePopupList(selectTab, m_eSelectPopupListType);
    }

    /// <summary>
    /// 플레이어 환경설정을 불러옴
    /// </summary>
    /// <param name="selectTab">셀렉트탭</param>
    private void _LoadSelectPopupListTypeOfTab(eHeroDetailSelectTab selectTab)
    {
        // With no table loaded, the previous selection is kept as is.
        if (m_dicPopupInfo.Count <= 0)
            return;

        // The chosen criterion is saved per player and per tab, under the player ID followed by
        // the tab name. A stored value of DEFAULT, meaning nothing saved yet, takes the tab's first
        // shown criterion and saves it.
        m_eSelectPopupListType = (ePopupListType)CryptedPlayerPref.GetInt(StringUtils.Append(BaseManager<PublisherManager>.Instance.GetPlayerID(), selectTab.ToString()));

        // A tab missing from the table keeps DEFAULT. The tab's showPopupList must not be empty,
        // since index 0 is read.
        if (m_eSelectPopupListType == ePopupListType.DEFAULT && m_dicPopupInfo.ContainsKey(selectTab))
        {
            m_eSelectPopupListType = m_dicPopupInfo[selectTab].showPopupList[0];
            _SaveSelectPopupListTypeOfTab(selectTab, m_eSelectPopupListType);
        }
    }

    /// <summary>
    /// 환경설정을 저장함
    /// </summary>
    /// <param name="selectTab">셀렉트탭</param>
    /// <param name="selectPopupListType">선택된 타입</param>
    private void _SaveSelectPopupListTypeOfTab(eHeroDetailSelectTab selectTab, ePopupListType selectPopupListType)
    {
        CryptedPlayerPref.SetInt(StringUtils.Append(BaseManager<PublisherManager>.Instance.GetPlayerID(), selectTab.ToString()), (int)selectPopupListType);
        CryptedPlayerPref.Save();
    }

    /// <summary>
    /// 팝업버튼을 클릭 했을 시 팝업을 오픈/클로즈 함
    /// </summary>
    /// <param name="selectTab">셀렉트탭</param>
    /// <param name="selectPopupListType">선택된 타입</param>
    public void OnClickPopupListButton(eHeroDetailSelectTab selectTab, ePopupListType selectPopupListType)
    {
        // The first click opens the list. The next click, on whichever criterion button was
        // pressed, closes it and adopts that criterion.
        if (m_ePopUpListMode == ePopUpListMode.CLOSE)
        {
            m_ePopUpListMode = ePopUpListMode.OPEN;
            _ShowPopupList(selectTab, selectPopupListType);
        }
        else
        {
            m_ePopUpListMode = ePopUpListMode.CLOSE;

            m_eSelectPopupListType = selectPopupListType;

            // The selection is stored and saved before the close and the parent refresh, so
            // anything the parents compute through SortComparer already sees the new criterion.
            _SaveSelectPopupListTypeOfTab(selectTab, selectPopupListType);
            _ClosePopupList(selectTab, selectPopupListType);
            _ParentRefresh();
        }
    }

    /// <summary>
    /// 부모 새로고침
    /// </summary>
    private void _ParentRefresh()
    {
        // Either parent may be unset; each one that is set gets refreshed.
        if (EQUIPPAGE_PARENT_EVENTHANDLER != null)
        {
            EQUIPPAGE_PARENT_EVENTHANDLER.Refresh();
        }

        if (MATERIALLIST_EVENTHANDLER != null)
        {
            MATERIALLIST_EVENTHANDLER.Refresh();
        }
    }

    /// <summary>
    /// 팝업을 오픈함
    /// </summary>
    /// <param name="selectTab">셀렉트탭</param>
    /// <param name="selectPopupListType">선택된 타입</param>
    private void _ShowPopupList(eHeroDetailSelectTab selectTab, ePopupListType selectPopupListType)
    {
        // In the closed state the active button is normally the current criterion. It is hidden
        // here and remembered so it can be moved to the top further down.
        UI_Hero_PopupList_Button selectPopupListButton = null;
        foreach (UI_Hero_PopupList_Button popupListButton in m_PopupListButtonList)
        {
            if (popupListButton.gameObject.activeSelf)
            {
                selectPopupListButton = popupListButton;
                popupListButton.gameObject.SetActive(false);
                break;
            }
        }

        // Every button is hidden, then reactivated only if its type is in the tab's showPopupList,
        // with its original sibling index restored. A tab absent from the table leaves all buttons
        // hidden.
        foreach (UI_Hero_PopupList_Button popupListButton in m_PopupListButtonList)
        {
            if (popupListButton.gameObject.activeSelf)
            {
                popupListButton.gameObject.SetActive(false);
            }

            if (m_dicPopupInfo.ContainsKey(selectTab))
            {
                foreach (ePopupListType popupListType in m_dicPopupInfo[selectTab].showPopupList)
                {
                    if (popupListButton.m_ePopupListType == popupListType)
                    {
                        popupListButton.gameObject.SetActive(true);
                        popupListButton.SetSibleingIndex();
                    }
                }
            }
        }

        // Placed first after the sibling restores so the current criterion heads the opened list.
        // It is visible only if its type is also in showPopupList, because otherwise it stayed
        // hidden.
        if (selectPopupListButton != null)
        {
            selectPopupListButton.transform.SetAsFirstSibling();
        }

        // Reposition must run before the tweens, because MoveTweenPosition reads each button's new
        // localPosition as its tween target.
        m_PopupListGrid.Reposition();

        foreach (UI_Hero_PopupList_Button popupListButton in m_PopupListButtonList)
        {
            if (m_dicPopupInfo.ContainsKey(selectTab))
            {
                foreach (ePopupListType popupListType in m_dicPopupInfo[selectTab].showPopupList)
                {
                    if (popupListButton.m_ePopupListType == popupListType)
                    {
                        popupListButton.MoveTweenPosition();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 팝업을 클로즈함
    /// </summary>
    /// <param name="selectTab">셀렉트탭</param>
    /// <param name="selectPopupListType">선택된 타입</param>
    private void _ClosePopupList(eHeroDetailSelectTab selectTab, ePopupListType selectPopupListType)
    {
        // Only the button matching the chosen criterion stays active; null entries are skipped.
        foreach (UI_Hero_PopupList_Button popupListButton in m_PopupListButtonList)
        {
            if (popupListButton == null)
                continue;

            if (popupListButton.m_ePopupListType == selectPopupListType)
            {
                popupListButton.gameObject.SetActive(true);
            }
            else
            {
                popupListButton.gameObject.SetActive(false);
            }
        }

        m_PopupListGrid.Reposition();

        // Rewinds the tweens of the offered buttons so the next open replays the slide from its
        // start.
        foreach (UI_Hero_PopupList_Button popupListButton in m_PopupListButtonList)
        {
            if (popupListButton == null)
                continue;

            if (m_dicPopupInfo.ContainsKey(selectTab))
            {
                foreach (ePopupListType popupListType in m_dicPopupInfo[selectTab].showPopupList)
                {
                    if (popupListButton.m_ePopupListType == popupListType)
                    {
                        popupListButton.m_TweenPosition.ResetToBeginning();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 팝업정보 생성
    /// </summary>
    public void CreatePopUpListInfo()
    {
        // Replaces the whole table. The saved selection is not re-read until InitPopUpListMode
        // runs again.
        m_dicPopupInfo = BaseManager<GameSetting>.Instance.GetPopupListInfo();
    }

    /// <summary>
    /// 이벤트 생성
    /// </summary>
    void CreateComparerEvent()
    {
        // DEFAULT always compares equal, so a chain step using it adds no ordering.
        dicComparerEvent[ePopupListType.DEFAULT] = CompareToDefault;
        dicComparerEvent[ePopupListType.LOCK] = CompareToLock;
        dicComparerEvent[ePopupListType.GRADE] = CompareToGrade;
        dicComparerEvent[ePopupListType.LEVEL] = CompareToLevel;
        dicComparerEvent[ePopupListType.ENHANCE] = CompareToEnhance;
        dicComparerEvent[ePopupListType.NAME] = CompareToName;
        dicComparerEvent[ePopupListType.TYPE] = CompareToType;
        dicComparerEvent[ePopupListType.WEAPON_DAMAGE] = CompareToWeaponDmg;
        dicComparerEvent[ePopupListType.ARMOR_DEFENSE] = CompareToArmorDefense;
        dicComparerEvent[ePopupListType.COUNT] = CompareToCount;
        dicComparerEvent[ePopupListType.ENHANCESTONE] = CompareToEnhanceStone;
        dicComparerEvent[ePopupListType.LEVELUPSTONE] = CompareToLevelUpStone;
        dicComparerEvent[ePopupListType.SMITHMATERIAL] = CompareToSmithMaterial;
        dicComparerEvent[ePopupListType.WEAPON] = CompareToWeapon;
        dicComparerEvent[ePopupListType.DEFENSE] = CompareToDefense;
    }

    /// <summary>
    /// 이벤트 호출용
    /// </summary>
    /// <param name="selectTab">셀렉트탭</param>
    /// <param name="OrderValue">정렬 순서값</param>
    /// <param name="data1">비교할 인스턴스 데이터1</param>
    /// <param name="data2">비교할 인스턴스 데이터2</param>
    public int SortComparer(eHeroDetailSelectTab selectTab, int OrderValue, ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        // Returns 0 for every pair when the tab, or the current criterion within it, has no chain.
        if (m_dicPopupInfo.ContainsKey(selectTab) == false)
        {
            return 0;
        }

        if (m_dicPopupInfo[selectTab].orderPopupList.ContainsKey(m_eSelectPopupListType) == false)
        {
            return 0;
        }

        // Walks the chain in order and returns the first non-zero result, multiplied by
        // OrderValue, so 1 keeps each comparer's direction and -1 reverses it. Example with
        // OrderValue -1 and chain [GRADE, LEVEL]: equal ranks give 0, then levels 5 and 3 give a
        // positive result, which becomes negative, so in List.Sort the level-5 item comes first.
        foreach (ePopupListType popupListType in m_dicPopupInfo[selectTab].orderPopupList[m_eSelectPopupListType])
        {
            int value = (dicComparerEvent[popupListType].Invoke(data1, data2) * OrderValue);
            // The LOCK step therefore always yields the negated lock comparison, whatever
            // OrderValue is. With a raw result of 1, OrderValue 1 gives 1 and then -1 after this
            // flip, while OrderValue -1 gives -1 directly.
            if (popupListType == ePopupListType.LOCK && OrderValue == 1)
            {
                value *= -1;
            }

            if (value != 0)
                return value;
        }

        return 0;
    }

    int CompareToDefault(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        return 0;
    }

    /// <summary>
    /// 락 정렬
    /// </summary>
    /// <param name="data1">비교할 인스턴스 데이터1</param>
    /// <param name="data2">비교할 인스턴스 데이터2</param>
    int CompareToLock(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        // A larger ITEM_LOCK compares greater here; SortComparer then negates this step.
        return data1.ITEM_LOCK.CompareTo(data2.ITEM_LOCK);
    }

    /// <summary>
    /// 등급 정렬
    /// </summary>
    /// <param name="data1">비교할 인스턴스 데이터1</param>
    /// <param name="data2">비교할 인스턴스 데이터2</param>
    int CompareToGrade(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        return data1.Template.ItemRank.CompareTo(data2.Template.ItemRank);
    }

    /// <summary>
    /// 레벨 정렬
    /// </summary>
    /// <param name="data1">비교할 인스턴스 데이터1</param>
    /// <param name="data2">비교할 인스턴스 데이터2</param>
    int CompareToLevel(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        return data1.ItemLevel.CompareTo(data2.ItemLevel);
    }

    /// <summary>
    /// 강화 정렬
    /// </summary>
    /// <param name="data1">비교할 인스턴스 데이터1</param>
    /// <param name="data2">비교할 인스턴스 데이터2</param>
    int CompareToEnhance(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        return data1.ITEM_ENHANCE_LEVEL.CompareTo(data2.ITEM_ENHANCE_LEVEL);
    }

    /// <summary>
    /// 이름 정렬
    /// </summary>
    /// <param name="data1">비교할 인스턴스 데이터1</param>
    /// <param name="data2">비교할 인스턴스 데이터2</param>
    int CompareToName(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        // Each name is looked up through the item's name key and the string table. If either comes
        // back null or empty, the pair counts as equal.
        string itemName1 = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(data1.Template, eItemInfoDataType.NAME));
        string itemName2 = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(data2.Template, eItemInfoDataType.NAME));

        if (string.IsNullOrEmpty(itemName1) || string.IsNullOrEmpty(itemName2))
            return 0;

        // Negated, so names run descending before OrderValue is applied. string.CompareTo uses the
        // current culture's rules. Example: "Axe" against "Bow" gives a negative result, which
        // becomes positive after negation.
        return itemName1.CompareTo(itemName2) * -1;
    }

    /// <summary>
    /// 타입 정렬
    /// </summary>
    /// <param name="data1">비교할 인스턴스 데이터1</param>
    /// <param name="data2">비교할 인스턴스 데이터2</param>
    int CompareToType(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        // Compared by the sub-type enum's integer values, so the order follows those numbers.
        int itemType1 = (int)data1.Template.ItemSubType;
        int itemType2 = (int)data2.Template.ItemSubType;

        return itemType1.CompareTo(itemType2);
    }

    /// <summary>
    /// 무기 공격력 정렬
    /// </summary>
    /// <param name="data1">비교할 인스턴스 데이터1</param>
    /// <param name="data2">비교할 인스턴스 데이터2</param>
    int CompareToWeaponDmg(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        // Both attack values are computed through the formula table from the grow templates on
        // every comparison.
        float itemDmg1 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.WEAPON_ATTACK, data1.ITEM_GROWTEMPLATE); ;
        float itemDmg2 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.WEAPON_ATTACK, data2.ITEM_GROWTEMPLATE);

        return itemDmg1.CompareTo(itemDmg2);
    }

    /// <summary>
    /// 방어구 방어력 정렬
    /// </summary>
    /// <param name="data1">비교할 인스턴스 데이터1</param>
    /// <param name="data2">비교할 인스턴스 데이터2</param>
    int CompareToArmorDefense(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        float itemDmg1 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, data1.ITEM_GROWTEMPLATE);
        float itemDmg2 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, data2.ITEM_GROWTEMPLATE);

        return itemDmg1.CompareTo(itemDmg2);
    }

    /// <summary>
    /// 아이템 수량 정렬
    /// </summary>
    /// <param name="data1">비교할 인스턴스 데이터1</param>
    /// <param name="data2">비교할 인스턴스 데이터2</param>
    int CompareToCount(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        return data1.Count.CompareTo(data2.Count);
    }

    /// <summary>
    /// 강화용 강화석 정렬
    /// </summary>
    /// <param name="data1">비교할 인스턴스 데이터1</param>
    /// <param name="data2">비교할 인스턴스 데이터2</param>
    int CompareToEnhanceStone(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        // A membership test: a material enhance item compares above any other item because true is
        // greater than false. Two items on the same side compare equal, leaving the order to the
        // next criterion in the chain. The four comparers that follow use the same pattern.
        bool isEnhanceStone1 = (data1.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_ENHANCE);
        bool isEnhanceStone2 = (data2.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_ENHANCE);

        return isEnhanceStone1.CompareTo(isEnhanceStone2);
    }

    /// <summary>
    /// 레벨업용 강화석 정렬
    /// </summary>
    /// <param name="data1">비교할 인스턴스 데이터1</param>
    /// <param name="data2">비교할 인스턴스 데이터2</param>
    int CompareToLevelUpStone(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        bool isEnhanceStone1 = (data1.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP);
        bool isEnhanceStone2 = (data2.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP);

        return isEnhanceStone1.CompareTo(isEnhanceStone2);
    }

    /// <summary>
    /// 강화 용 아이템 정렬
    /// </summary>
    /// <param name="data1">비교할 인스턴스 데이터1</param>
    /// <param name="data2">비교할 인스턴스 데이터2</param>
    int CompareToSmithMaterial(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        // Smith materials and the three listed wealth tickets all count as one group.
        bool isSmithItem1 = (data1.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_WEAPON ||
                             data1.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ARMOR ||
                             data1.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ACC ||
                             data1.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET ||
                             data1.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_OPTION_CHANGE_TICKET ||
                             data1.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_PARTS_LEVEL_DOWN_DEFENSE_TICKET);

        bool isSmithItem2 = (data2.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_WEAPON ||
                             data2.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ARMOR ||
                             data2.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ACC ||
                             data2.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET ||
                             data2.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_OPTION_CHANGE_TICKET ||
                             data2.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_PARTS_LEVEL_DOWN_DEFENSE_TICKET);

        return isSmithItem1.CompareTo(isSmithItem2);
    }

    /// <summary>
    /// 무기 아이템 정렬
    /// </summary>
    /// <param name="data1">비교할 인스턴스 데이터1</param>
    /// <param name="data2">비교할 인스턴스 데이터2</param>
    int CompareToWeapon(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        bool isSmithItem1 = (data1.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);
        bool isSmithItem2 = (data2.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);

        return isSmithItem1.CompareTo(isSmithItem2);
    }

    /// <summary>
    /// 방어구 아이템 정렬
    /// </summary>
    /// <param name="data1">비교할 인스턴스 데이터1</param>
    /// <param name="data2">비교할 인스턴스 데이터2</param>
    int CompareToDefense(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        // Body, head and boot equipment count as defense items; other sub-types do not.
        bool isSmithItem1 = (data1.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY ||
                             data1.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD ||
                             data1.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS);

        bool isSmithItem2 = (data2.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY ||
                             data2.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD ||
                             data2.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS);


        return isSmithItem1.CompareTo(isSmithItem2);
    }
}
