/*
 * Shows the costume items a hero's class can wear in the equip page grid, reusing the equip page's
 * grid views, prefabs, sort comparer and selection setup. Refresh replaces the base rebuild: it
 * filters to the single costume sub type, keeps only equip-type items, sorts them, spawns one grid
 * item per entry and finally updates the slot counter for the current tab. GetSuitableList sends
 * the costume tab to a class-specific costume category and leaves every other tab to the base
 * class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UI_Hero_EquipCostumePage_EventHandler : UI_Hero_EquipPage_EventHandler
{
    /// <summary>
    /// Follows the same steps as the base Refresh, but with a fixed costume filter, no per-tab sub
    /// type switch and no ChangeButtonActive call, so the action buttons keep whatever state they
    /// already had.
    /// </summary>
    public override void Refresh()
    {
        if (m_PopupList != null)
        {
            m_PopupList.InitPopUpListMode(SELECT_TAB);
        }

        // Both collections are shared with the base class and must be emptied first; otherwise
        // items from the previous tab would stay in the filter set and in the list that backs the
        // grid.
        m_SetSubTypeData.Clear();
        m_listItemInstanceInfo.Clear();

        ScrollGridView gridView = GetGridView();
        gridView.ClearData(true, false);

        bool bMaterialMode = false;

        m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME);

        // A null list, for example from an unhandled class, leaves the grid empty and also skips
        // the slot refresh at the end.
        IEnumerable<ItemInstanceInfo> listInfo = GetSuitableList();

        if (listInfo == null)
        {
            return;
        }

        // Keeps only items whose sub type is in m_SetSubTypeData, which here holds only the
        // costume sub type.
        var listItems = listInfo.Where(iInfo => {
            bool bRet = true;
            return (m_SetSubTypeData.Contains(iInfo.Template.ItemSubType) == bRet);
        });

        foreach (var item in listItems)
        {
            // bMaterialMode is always false on this page, so any item whose type is not equip is
            // skipped.
            if (!bMaterialMode && item.Template.ItemType != eItemTypeData.E_ITEM_TYPE_EQUIP)
            {
                continue;
            }

            m_listItemInstanceInfo.Add(item);
        }

        m_listItemInstanceInfo.Sort(_SortComparer);

        Hero_Item_GridItem _itemGridItem = null;

        if (gridView != null)
        {
            for (int i = 0; i < m_listItemInstanceInfo.Count; i++)
            {
                GameObject objectLabel = GetGridObject();
                if (objectLabel == null)
                    continue;

                // The spawned item is pushed to the grid before its data is set, so
                // _SetHeroGridItem can find it registered in the grid and remove it if it is
                // locked.
                GameObject pLable = NGUITools.AddChild(gridView.SelfObject, objectLabel);
                _itemGridItem = pLable.GetComponent<Hero_Item_GridItem>();
                gridView.PushBack(pLable);   

                if (_itemGridItem != null)
                {
                    switch (GRIDITEM_TYPE)
                    {
                        case eEquipGridItemType.NONE:
                            _itemGridItem.DETAIL_POPUP_TYPE = eItemDetailPopupType.DOUBLE_POPUP;
                            _itemGridItem.DETAIL_SELECTED_TYPE = eItemDetailSelectedType.ITEM;
                            _itemGridItem.ITEM_INSTANCE = m_listItemInstanceInfo[i];
                            _itemGridItem.CHARACTER_INSTANCE_DATA = INSTANCE_DATA;
                            if (INSTANCE_DATA.ListItemInfo != null)
                            {
                                foreach (var item in INSTANCE_DATA.ListItemInfo)
                                {
                                    if (item.Template.ItemSubType == m_listItemInstanceInfo[i].Template.ItemSubType)
                                    {
                                        _itemGridItem.CompareStat_To_GridItem(item);
                                    }
                                }
                            }
                            break;

                        case eEquipGridItemType.SELECT_SELL:
                            _SetHeroGridItem(_itemGridItem, pLable, gridView, i, eItemDetailSelectedType.SELECT_SELL);

                            // Items already marked by the auto filter start out selected for
                            // selling; all others start unselected, and Refresh redraws the
                            // selection state.
                            if (_itemGridItem.ITEM_INSTANCE.AUTO_FILTER)
                            {
                                _itemGridItem.ITEM_INSTANCE.MATERIAL_SELECTED = true;
                                _itemGridItem.bSELECTED = true;
                            }
                            else
                            {
                                _itemGridItem.ITEM_INSTANCE.MATERIAL_SELECTED = false;
                                _itemGridItem.bSELECTED = false;
                            }
                            _itemGridItem.Refresh();
                            break;

                        case eEquipGridItemType.SELECT_RESOLUTION:
                            _SetHeroGridItem(_itemGridItem, pLable, gridView, i, eItemDetailSelectedType.SELECT_RESOLUTION);
                            break;
                    }
                }
            }

            gridView.Reposition();
        }

        if (m_SlotInfo != null)
        {
            m_SlotInfo.SlotRefresh(SELECT_TAB);
        }
    }

    protected override IEnumerable<ItemInstanceInfo> GetSuitableList()
    {
        switch (SELECT_TAB)
        {
            // Only the costume tab is overridden; the weapon, armor, accessory, stone and material
            // tabs fall through to the base lookup.
            case eHeroDetailSelectTab.TAB_COSTUME:
                return GetClassCostumeList();
        }

        return base.GetSuitableList();
    }

    protected IEnumerable<ItemInstanceInfo> GetClassCostumeList()
    {
        if (INSTANCE_DATA == null)
        {
            return null;
        }

        // Reads the class from the hero's template and picks the costume category tied to that
        // class, for example the knight class gives COSTUME_ONLY_KEI.
        int iClass = INSTANCE_DATA.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);
        switch ((eCharacterClass)iClass)
        {
            case eCharacterClass.E_CHARACTER_CLASS_KNIGHT:
                return BaseManager < UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COSTUME_ONLY_KEI);

            case eCharacterClass.E_CHARACTER_CLASS_ARCHER:
                return BaseManager < UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COSTUME_ONLY_IRENE);

            case eCharacterClass.E_CHARACTER_CLASS_MAGE:
                return BaseManager < UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COSTUME_ONLY_LEAH);
        }
        // Any class without a costume category yields null, which makes Refresh stop after
        // clearing the grid.
        return null;
    }

}
