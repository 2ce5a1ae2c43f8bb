/*
 * Fills a scroll grid with one CommonItemGrid per tray entry. SetTrayData destroys the items it
 * tracked before, then every child under the grid; it adds one child per entry and repositions the
 * grid. m_ChildGrid holds only the items that were set up successfully, and DestroyChildren
 * destroys them and clears the list.
 */
using System.Collections.Generic;

public class UI_ItemTrayGrid : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    UnityEngine.GameObject   m_TrayItemPrefab;

    [UnityEngine.SerializeField]
    ScrollGridView    m_Grid;

    List<CommonItemGrid> m_ChildGrid = null;

    public void SetTrayData( List<stTrayItemData> srcList)
    {
        DestroyChildren();

        // On a null list, the tracked items have already been destroyed, but any untracked
        // children under the grid stay in place.
        if( srcList == null) {
            return;
        }

        NGUITools.DestroyChildren( m_Grid.transform);

        for( int i = 0; i < srcList.Count; ++i)
        {
            AddChild( srcList[i]);
        }

        if( m_Grid != null) {
            m_Grid.Reposition();
        }
    }

    public void DestroyChildren()
    {
        if(m_ChildGrid == null) {
            return;
        }

        for( int i = 0; i < m_ChildGrid.Count; ++i)
        {
            UnityEngine.Object.Destroy( m_ChildGrid[i].gameObject);
        }

        if( m_Grid != null) {
            m_Grid.Reposition();
        }

        m_ChildGrid.Clear();
    }

    void AddChild( stTrayItemData trayData)
    {
        if( m_TrayItemPrefab == null) {
            return;
        }

        if( m_Grid == null) {
            return;
        }

        // The new prefab instance is destroyed again if it has no CommonItemGrid or the entry has
        // no template, so such entries add nothing and are not tracked.
        UnityEngine.GameObject itemObj = NGUITools.AddChild( m_Grid.gameObject, m_TrayItemPrefab);
        CommonItemGrid itemGrid = itemObj.GetComponent<CommonItemGrid>();
        if( itemGrid == null) {
            UnityEngine.Object.Destroy( itemObj);
            return;
        }

        BaseItemTemplate itemTemplate = trayData.ItemTemplate;
        if( itemTemplate == null) {
            UnityEngine.Object.Destroy( itemObj);
            return;
        }

        itemGrid.SetData( itemTemplate, false);
        itemGrid.SetCount( true, trayData.Count);

        if( m_ChildGrid == null) {
            m_ChildGrid = new List<CommonItemGrid>();
        }

        m_ChildGrid.Add( itemGrid);
    }
}
