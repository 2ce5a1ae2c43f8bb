/*
 * Popup listing the places an item can be obtained. SetData stores the return UI type, clears the
 * scroll grid, fills the name, description and owned-count labels, and adds one row per shortcut
 * id of the item. Each row closes this popup, and the top-level panel too when one is set, before
 * its shortcut runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Troop_Route_Popup.prefab
/// 역할 : 캐릭터 연결 화면 이벤트 핸들러
/// </summary>
public class Troop_Route_EventHandler : BasePopup
{
    public TroopDetail_BasePanel_EventHandler TOP_LEVEL_PARENT;

    [SerializeField]
    private CommonItemGrid m_ItemGrid;
    [SerializeField]
    private UILabel m_NameLabel;
    [SerializeField]
    private UILabel m_DescLabel;
    [SerializeField]
    private UILabel m_CountLabel;

    [SerializeField]
    private GameObject m_GridPrefab;
    [SerializeField]
    private ScrollGridView m_Grid;

    private int m_templateIndex = 0;
    private CharacterTemplateData m_charTemplateData;
    private eShortCutUIType m_eReturnShortCutUiType;    // x 버튼 누르면 리턴 시키는 팝업

    /// <summary>
    /// Replaced by the item's own shortcut list reference in _AddGrid.
    /// </summary>
    private List<string> m_RouteList = new List<string>();

    public CharacterTemplateData CHAR_TEMPLATE_DATA
    {
        get { return m_charTemplateData; }
    }

    protected override void Refresh()
    {
    }

    /// <summary> X 버튼 클릭 처리 -> 확인 버튼으로 사용됨. </summary>
    public void OnClickXbutton()
    {
        OnCancleClick();
    }

    /// <summary>
    /// The grid is cleared before rows are added, so repeated calls never stack old rows.
    /// </summary>
    public void SetData(BaseItemTemplate dataSource, eShortCutUIType eReturnUIType)
    {
        m_eReturnShortCutUiType = eReturnUIType;

        _InitGrid();
        _SetInfoView(dataSource);
        _AddGrid(dataSource);
    }

    private void _InitGrid()
    {
        if (m_Grid == null)
            return;

        m_Grid.ClearData(true, false);
    }

    private void _SetInfoView(BaseItemTemplate dataSource)
    {
        if (m_ItemGrid != null)
            m_ItemGrid.Init();

        if (m_NameLabel != null)
            m_NameLabel.text = string.Empty;

        if (m_DescLabel != null)
            m_DescLabel.text = string.Empty;

        if (m_CountLabel != null)
            m_CountLabel.text = string.Empty;

        // The labels are blanked first, so a null item leaves an empty view rather than stale
        // text.
        if (dataSource == null)
            return;

        if (m_ItemGrid != null)
            m_ItemGrid.SetData(dataSource, false);

        string itemInfo = string.Empty;

        if (m_NameLabel != null)
        {
            itemInfo = BaseManager<ItemManager>.Instance.GetItemInfo(dataSource, eItemInfoDataType.NAME);
            m_NameLabel.text = BaseManager<StringTable>.Instance.GetString(itemInfo);
        }

        if (m_DescLabel != null)
        {
            itemInfo = BaseManager<ItemManager>.Instance.GetItemInfo(dataSource, eItemInfoDataType.TOOLTIP);
            m_DescLabel.text = BaseManager<StringTable>.Instance.GetString(itemInfo);
        }

        if (m_CountLabel != null)
        {
            // The count comes from the local user's item inventory.
            int count = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(dataSource.ItemTemplateID);
            m_CountLabel.text = count.ToString();
        }
    }

    private void _AddGrid(BaseItemTemplate dataSource)
    {
        if (dataSource == null)
            return;

        m_templateIndex = dataSource.ItemTemplateID;
        m_RouteList = dataSource.SHORTCUT_DATA_ID;

        // With no shortcuts or no row prefab, the grid stays empty and is not repositioned.
        if (m_RouteList == null || m_RouteList.Count < 1 ||
            m_GridPrefab == null)
            return;

        for (int i = 0; i < m_RouteList.Count; i++)
        {
            GameObject prefab = NGUITools.AddChild(m_Grid.gameObject, m_GridPrefab);
            // Inactive children are searched too. A row without the component is destroyed and
            // skipped.
            Troop_Route_GridItem gridItem = prefab.GetComponentInChildren<Troop_Route_GridItem>(true);

            if (gridItem == null)
            {
                Destroy(prefab);
                continue;
            }

            gridItem.PARENT_HANDLER = this;
            // The callbacks are reset before being added, so each row holds only this popup's
            // handler and the optional back button.
            gridItem.ClearCloseCallBack();
            gridItem.SetGridData(m_RouteList[i], m_eReturnShortCutUiType);
            gridItem.AddCloseCallback(OnClickXbutton);
            if (TOP_LEVEL_PARENT != null)
                gridItem.AddCloseCallback(TOP_LEVEL_PARENT.OnClick_BackButton);

            m_Grid.PushBack(prefab);
        }

        // Repositioned once, after all rows are pushed, and the scroll drag is reset.
        m_Grid.Reposition();
        m_Grid.ResetDragAmount();
    }

}
