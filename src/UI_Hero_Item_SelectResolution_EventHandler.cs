/*
 * Extends the item-select window so that, as items are picked for resolution, a second grid
 * previews the materials they yield. Each select or deselect from the base class flows through
 * _SetSelectItem into _SetResolutionGridItem. That method asks the package manager for the item's
 * resolution output and adds or subtracts those counts on one preview entry per template id. The
 * preview items and their count labels are kept in two parallel lists that share indexes.
 * Confirming sends the selected items to the server and, on success, shows the previewed materials
 * as the reward.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Hero_Item_SelectResolution_EventHandler : UI_Hero_Item_Select_EventHandler
{
    [Header("[UI_Hero_Item_SelectResolution_EventHandler Variables(Child)]")]
    [SerializeField]
    private UIGrid m_Grid;
    [SerializeField]
    private GameObject m_GridItemCountPrefab;

    /// <summary>
    /// Holds one count label per entry of m_ResultResolutionItemList at the same index; both lists
    /// grow in _CreateHeroGridItem and shrink together.
    /// </summary>
    List<UILabel> m_GridItemCountLabelList = new List<UILabel>();
    List<Hero_Item_GridItem> m_ResultResolutionItemList = new List<Hero_Item_GridItem>();

    protected override void _SetSelectItem(Hero_Item_GridItem griditem, bool isSelected)
    {
        base._SetSelectItem(griditem, isSelected);

        // Runs after the base class has already added or removed the item in m_dicSelectedItem,
        // which _IsSelectRelease reads to choose between adding and subtracting.
        _SetResolutionGridItem(griditem);
    }

    private void _SetResolutionGridItem(Hero_Item_GridItem griditem)
    {
        int[] iParam = new int[2];
        iParam[0] = 0;
        CharacterInstanceData data = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
        // Passes the class of the character at the user's selected tree index along to the package
        // lookup.
        iParam[1] = data.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);

        List<ItemPackageInstance> getPackageItem = (List<ItemPackageInstance>)BaseManager<ItemPackageManager>.Instance.GetPackageItem(griditem.ITEM_INSTANCE.Template.ResolutionID, iParam, griditem.ITEM_INSTANCE.Template.ResolutionCount, false, ePackageDataType.E_ITEM_PACKAGE_DATA_RESOLUTION, null);

        foreach (ItemPackageInstance packageitem in getPackageItem)
        {
            int packageitemTemplateID = int.Parse(packageitem.DATA_ID);
            // Entries are matched by template id, so items that yield the same material share one
            // preview entry.
            int packageindex = m_ResultResolutionItemList.FindIndex(item => item.ITEM_INSTANCE.TemplateID == packageitemTemplateID);

            // A template not yet previewed gets a new entry holding this package count.
            if (packageindex == -1)
                _CreateHeroGridItem(packageitemTemplateID, packageitem);
            else
            {
                // Counts stack per template: if one selected item yields 3 of a material and a
                // second yields 2, the entry shows x5; deselecting the second brings it back to
                // x3.
                if (_IsSelectRelease(griditem))
                {
                    m_ResultResolutionItemList[packageindex].ITEM_INSTANCE.Count += packageitem.COUNT;
                    m_ResultResolutionItemList[packageindex].SelectedCount = m_ResultResolutionItemList[packageindex].ITEM_INSTANCE.Count;
                    m_ResultResolutionItemList[packageindex].Refresh();

                    m_GridItemCountLabelList[packageindex].text = StringUtils.Append("x", m_ResultResolutionItemList[packageindex].SelectedCount.ToString());
                }
                else
                {
                    m_ResultResolutionItemList[packageindex].ITEM_INSTANCE.Count -= packageitem.COUNT;
                    m_ResultResolutionItemList[packageindex].SelectedCount = m_ResultResolutionItemList[packageindex].ITEM_INSTANCE.Count;
                    m_ResultResolutionItemList[packageindex].Refresh();

                    m_GridItemCountLabelList[packageindex].text = StringUtils.Append("x", m_ResultResolutionItemList[packageindex].SelectedCount.ToString());

                    // When the count drops to zero or below, the entry's object is destroyed,
                    // taking its child label with it, and the item and label at the same index are
                    // removed so the lists stay aligned.
                    if (m_ResultResolutionItemList[packageindex].ITEM_INSTANCE.Count <= 0)
                    {
                        NGUITools.Destroy(m_ResultResolutionItemList[packageindex].gameObject);
                        m_ResultResolutionItemList.Remove(m_ResultResolutionItemList[packageindex]);
                        m_GridItemCountLabelList.Remove(m_GridItemCountLabelList[packageindex]);
                    }
                }
            }
        }
        
        // Re-lays out the grid after entries were added or destroyed.
        m_Grid.Reposition();
    }

    private bool _IsSelectRelease(Hero_Item_GridItem griditem)
    {
        // True when the item has just been selected, because _SetSelectItemOn adds it to the
        // dictionary and _SetSelectItemOff removes it before either calls _SetSelectItem.
        return m_dicSelectedItem.ContainsKey(griditem.ITEM_INSTANCE.UUID);
    }

    private void _CreateHeroGridItem(int packageitemTemplateID, ItemPackageInstance packageitem)
    {
        ItemInstanceInfo newInfo = BaseManager<ItemManager>.Instance.CreateItem(packageitemTemplateID, false);

        // The detail prefab serves every rank, a template rank of -1 too.
        // itemrank == -1 은 '-' 표시와 같습니다. 없다는 것입니다.
        GameObject PrefabObj = PARENT_HANDLER.CurrentPageHandler.GetEquipDetailObject();

        // The count label is parented to this item object, so destroying the item destroys the
        // label too.
        GameObject newobj = NGUITools.AddChild(m_Grid.gameObject, PrefabObj);
        Hero_Item_GridItem newgrid = newobj.GetComponent<Hero_Item_GridItem>();

        newgrid.ITEM_INSTANCE = newInfo;
        newgrid.ITEM_INSTANCE.Count = packageitem.COUNT;
        newgrid.SelectedCount = newgrid.ITEM_INSTANCE.Count;
        newgrid.DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;
        newgrid.DETAIL_SELECTED_TYPE = eItemDetailSelectedType.SELECTED_MATERIAL;
        newgrid.Refresh();
        m_ResultResolutionItemList.Add(newgrid);

        GameObject newcountobject = NGUITools.AddChild(newobj, m_GridItemCountPrefab);
        UILabel countLabel = newcountobject.GetComponentInChildren<UILabel>();
        countLabel.text = StringUtils.Append("x", packageitem.COUNT.ToString());
        // Added right after the item, so the label keeps the item's index.
        m_GridItemCountLabelList.Add(countLabel);
    }

    protected override void _Init(List<ItemInstanceInfo> listedItem)
    {
        base._Init(listedItem);

        // Destroys both the material items and their count labels, which are children of those
        // items, so both lists are cleared with them.
        NGUITools.DestroyChildren(m_Grid.transform);
        m_ResultResolutionItemList.Clear();
        m_GridItemCountLabelList.Clear();
    }

    protected override void _ResultSelectedItemToNetwork()
    {
        List<ItemInstanceInfo> listSelectedItem = new List<ItemInstanceInfo>();

        foreach (KeyValuePair<string, Hero_Item_GridItem> item in m_dicSelectedItem)
        {
            listSelectedItem.Add(item.Value.ITEM_INSTANCE);
        }

        // The callback is named by string, so it must match _OnRecvSelectedResolutionItemList
        // exactly.
        BaseManager<NetworkManager>.Instance.SendResolutionItem(listSelectedItem, this, "_OnRecvSelectedResolutionItemList");
    }

    private void _OnRecvSelectedResolutionItemList(object objectData)
    {
        ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        // On any result other than success the window stays open and no reward is shown.
        if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
            return;

        List<ItemInstanceInfo> resultItemInfo = new List<ItemInstanceInfo>();
        foreach (Hero_Item_GridItem griditem in m_ResultResolutionItemList)
        {
            resultItemInfo.Add(griditem.ITEM_INSTANCE);
        }

        // The reward list is the previewed material instances with their summed counts.
        BaseManager<UIManager>.Instance.OpenMissionRewardUI(resultItemInfo, null, null);
        CloseWindow();
    }
}
