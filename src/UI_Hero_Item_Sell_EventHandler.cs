/*
 * Shows a single item in a sell confirmation view: assigning TARGET_ITEM_INSTANCE, usually through
 * SetItem, rebuilds a preview under m_SelectedItemPos from a prefab chosen by the item's rank.
 */
using UnityEngine;


public class UI_Hero_Item_Sell_EventHandler : CacheObject
{
    private CharacterInstanceData m_CharacterInstance = null;
    private ItemInstanceInfo m_TargetItemInstanceInfo = null;

    [SerializeField] private GameObject m_SelectedItemPos = null;
    [SerializeField] private UILabel m_AskDescLabel = null;
    [SerializeField] private GameObject[] m_PrefabDetailGridObject = null;

    private Hero_Item_GridItem m_SelectedGridItem = null;

    public CharacterInstanceData CHARINSTANCE_DATA
    {
        get{ return m_CharacterInstance; }
        set{ m_CharacterInstance = value; }
    }

    public ItemInstanceInfo TARGET_ITEM_INSTANCE
    {
        get{return m_TargetItemInstanceInfo;}
        set
        {
            // Every assignment rebuilds the preview, even when the same item is set again.
            m_TargetItemInstanceInfo = value;
            _SetSelectedItem(m_TargetItemInstanceInfo);
        }
    }

    #region Functions

    // 선택된 아이템 정보
    private void _SetSelectedItem(ItemInstanceInfo itemInstanceInfo)
    {
        if (m_SelectedItemPos == null)
            return;

        // Any earlier preview is destroyed first so that only one is shown.
        if (m_SelectedItemPos.transform.childCount > 0)
            NGUITools.DestroyChildren(m_SelectedItemPos.transform);

        int _Rank = itemInstanceInfo.Template.ItemRank;


        if (m_SelectedItemPos != null)
        {
            GameObject _DetailObject = _GetEquipDetailObject(_Rank);
            GameObject _InstanceObject = NGUITools.AddChild(m_SelectedItemPos, _DetailObject);
            _InstanceObject.GetComponent<Hero_Item_GridItem>().ITEM_INSTANCE = itemInstanceInfo;
            // The collider is turned off so the preview takes no clicks.
            _InstanceObject.GetComponent<BoxCollider>().enabled = false;
            m_SelectedGridItem = _InstanceObject.GetComponent<Hero_Item_GridItem>();
            m_SelectedGridItem.Refresh();
        }
    }

    private GameObject _GetEquipDetailObject(int _nRank)
    {
        // Prefabs are ordered by rank: with six prefabs, rank 6 uses index 5 and rank 7 returns
        // null.
        if (_nRank <= m_PrefabDetailGridObject.Length)
            return m_PrefabDetailGridObject[_nRank -1];
        return null;
    }
    
    public void SetItem(CharacterInstanceData charInstanceData, ItemInstanceInfo itemInstanceInfo, eTypeWindowEvent eWindowType)
    {
        // If either argument is null, the current item and its preview stay as they were.
        if (charInstanceData == null || itemInstanceInfo == null)
            return;

        // Character data is set before the item because the item setter builds the preview at
        // once.
        CHARINSTANCE_DATA = charInstanceData;
        TARGET_ITEM_INSTANCE = itemInstanceInfo;
    }

    #endregion

    #region Event Handler

    // 닫기
    public void CloseWindow()
    {
    }

    // 판매
    public void Sell()
    {
    }

    #endregion
}
