/*
 * Shows master equipment item info in two panels. The left panel shows an equipped item, and the
 * right panel shows a candidate item compared against the master's item of the same sub type. For
 * each panel it clones the parent's detail grid object under a position anchor and disables the
 * clone's collider. It stores the clone in MasterLeftItem or MasterRightItem. m_bMasterUseLeft and
 * m_bMasterUseRight track which panels are open. When both are off, Exit puts the parent in exit
 * mode and deactivates this window.
 */
using UnityEngine;

public class UI_Troop_EquipItemInfo_EventHandler : UI_Hero_Select_ItemInfo_EventHandler
{
    #region Members
    [HeaderAttribute("[MasterInfo]")]
    [SerializeField] UI_Troop_Equipment_EventHandler m_ParentHandler        = null;

    [SerializeField] UI_Hero_ItemInfo_EventHandler m_LeftItemInfo_EventHandler       = null;
    [SerializeField] UI_Hero_ItemInfo_EventHandler m_RightItemInfo_EventHandler           = null;
    [SerializeField] GameObject m_Master_Left_ItemPos = null;
    [SerializeField] GameObject m_Master_Right_ItemPos = null;

    CharacterInstanceData m_masterInstanceData = null;
    ItemInstanceInfo m_LeftItemInstanceData = null;
    ItemInstanceInfo m_RightItemInstanceData = null;

    /// <summary>
    /// True while that side's panel is open. CloseWindow and CloseAllWindow exit only when both are
    /// false.
    /// </summary>
    bool m_bMasterUseLeft   = false;
    bool m_bMasterUseRight  = false;
    #endregion
    
    #region MonoBehaviour Methods
    /// <summary>
    /// Resets both panels and flags, puts the parent in select-item exit mode and caches the
    /// parent's master instance for the panels.
    /// </summary>
    void OnEnable()
    {
        if (m_LeftItemInfo_EventHandler != null) m_LeftItemInfo_EventHandler.SelfObject.SetActive(false);
        if (m_RightItemInfo_EventHandler != null) m_RightItemInfo_EventHandler.SelfObject.SetActive(false);
        m_bMasterUseLeft = false;
        m_bMasterUseRight = false;

        if (m_ParentHandler != null)
        {
            m_ParentHandler.SetSelectItemExitMode();

            m_masterInstanceData = m_ParentHandler.MASTER_INSTANCEDATA;
        }
    }

    /// <summary>
    /// After a rank up, any clone whose item has the previous item's UUID gets the newly created
    /// item from the user data set. _PrevRankupItem is read only when a side holds an item.
    /// </summary>
    public override void RefreshMasterRankupItem(ItemInstanceInfo _PrevRankupItem)
    {
        if(MasterLeftItem != null
            && MasterLeftItem.ITEM_INSTANCE != null
            && MasterLeftItem.ITEM_INSTANCE.UUID == _PrevRankupItem.UUID)
        {
            MasterLeftItem.ITEM_INSTANCE = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItem;
        }

        
        if(MasterRightItem != null
            && MasterRightItem.ITEM_INSTANCE != null
            && MasterRightItem.ITEM_INSTANCE.UUID == _PrevRankupItem.UUID)
        {
            MasterRightItem.ITEM_INSTANCE = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItem;
        }
    }

    /// <summary>
    /// Needs both panel handlers. It shows only the left panel with the given item and no compare
    /// item, and hides the right panel.
    /// </summary>
    public override void SetMasterEquip_LeftItemInfo(UI_Troop_Equipment_GridItem _Iteminfo, eMasterEquipInfo_WindowType _WindowType)
    {
        if (m_LeftItemInfo_EventHandler == null || m_RightItemInfo_EventHandler == null) return;
        m_LeftItemInstanceData = _Iteminfo.ITEM_INSTANCE;
        m_LeftItemInfo_EventHandler.SelfObject.SetActive(true);
        m_LeftItemInfo_EventHandler.PARENT_SELECT_INFO = this;
        m_LeftItemInfo_EventHandler.CHARACTER_INSTANCE_DATA = m_masterInstanceData;
        m_LeftItemInfo_EventHandler.ITEM_INSTANCE_INFO = m_LeftItemInstanceData;
        m_RightItemInfo_EventHandler.SelfObject.SetActive(false);


        if (m_ParentHandler != null)
        {
            // Destroys any earlier clone, so the anchor holds at most one item.
            if (m_Master_Left_ItemPos != null && m_Master_Left_ItemPos.transform.childCount > 0)
            {
                NGUITools.DestroyChildren(m_Master_Left_ItemPos.transform);
            }

            GameObject detailGridItem = m_ParentHandler.GetDetailGridObject();

            if (detailGridItem != null)
            {
                GameObject Curobj = NGUITools.AddChild(m_Master_Left_ItemPos, detailGridItem);
                Curobj.GetComponent<UI_Troop_Equipment_GridItem>().ITEM_INSTANCE = m_LeftItemInstanceData;
                // The collider is disabled so the cloned item cannot be clicked.
                Curobj.GetComponent<BoxCollider>().enabled = false;

                MasterLeftItem = Curobj.GetComponent<UI_Troop_Equipment_GridItem>();
            }
        }

        m_bMasterUseLeft = true;
    }

    /// <summary>
    /// The left side becomes the master's item in the candidate's ItemSubType. If the master data
    /// is null, the left side keeps its earlier value.
    /// </summary>
    public override void SetMasterEquip_RightItemInfo(UI_Troop_Equipment_GridItem _Iteminfo, eMasterEquipInfo_WindowType _WindowType)
    {
        m_RightItemInstanceData = _Iteminfo.ITEM_INSTANCE;
        if (m_masterInstanceData != null)
            m_LeftItemInstanceData = m_masterInstanceData.GetPartItem(_Iteminfo.ITEM_INSTANCE.Template.ItemSubType);

        if (m_LeftItemInfo_EventHandler != null)
        {
            // No equipped item of that sub type means there is nothing to compare, so the left
            // panel is closed and its clone reference cleared.
            if (m_LeftItemInstanceData == null)
            {
                m_LeftItemInfo_EventHandler.SelfObject.SetActive(false);
                MasterLeftItem = null;
                m_bMasterUseLeft = false;
            }
            else
            {
                m_LeftItemInfo_EventHandler.SelfObject.SetActive(true);
                m_LeftItemInfo_EventHandler.PARENT_SELECT_INFO = this;
                m_LeftItemInfo_EventHandler.CHARACTER_INSTANCE_DATA = m_masterInstanceData;
                m_LeftItemInfo_EventHandler.ITEM_INSTANCE_INFO = m_LeftItemInstanceData;
                // Each panel's compare item is the other side's item, so the left and right panels
                // show their differences from each other.
                m_LeftItemInfo_EventHandler.COMPARE_ITEM_INSTANCE_INFO = m_RightItemInstanceData;


                if (m_ParentHandler != null)
                {
                    if (m_Master_Left_ItemPos != null && m_Master_Left_ItemPos.transform.childCount > 0)
                    {
                        NGUITools.DestroyChildren(m_Master_Left_ItemPos.transform);
                    }

                    GameObject detailGridItem = m_ParentHandler.GetDetailGridObject();

                    if (detailGridItem != null)
                    {
                        GameObject Curobj = NGUITools.AddChild(m_Master_Left_ItemPos, detailGridItem);
                        Curobj.GetComponent<UI_Troop_Equipment_GridItem>().ITEM_INSTANCE = m_LeftItemInstanceData;
                        Curobj.GetComponent<BoxCollider>().enabled = false;

                        MasterLeftItem = Curobj.GetComponent<UI_Troop_Equipment_GridItem>();
                    }
                }

                m_bMasterUseLeft = true;
            }
        }

        if (m_RightItemInfo_EventHandler != null)
        {
            m_RightItemInfo_EventHandler.SelfObject.SetActive(true);
            m_RightItemInfo_EventHandler.PARENT_SELECT_INFO = this;
            m_RightItemInfo_EventHandler.CHARACTER_INSTANCE_DATA = m_masterInstanceData;
            m_RightItemInfo_EventHandler.COMPARE_ITEM_INSTANCE_INFO = m_LeftItemInstanceData;
            m_RightItemInfo_EventHandler.ITEM_INSTANCE_INFO = m_RightItemInstanceData;

            if (m_ParentHandler != null)
            {
                if (m_Master_Right_ItemPos != null && m_Master_Right_ItemPos.transform.childCount > 0)
                {
                    NGUITools.DestroyChildren(m_Master_Right_ItemPos.transform);
                }

                GameObject detailGridItem = m_ParentHandler.GetDetailGridObject();

                if (detailGridItem != null)
                {
                    GameObject Curobj = NGUITools.AddChild(m_Master_Right_ItemPos, detailGridItem);
                    Curobj.GetComponent<UI_Troop_Equipment_GridItem>().ITEM_INSTANCE = m_RightItemInstanceData;
                    Curobj.GetComponent<BoxCollider>().enabled = false;

                    MasterRightItem = Curobj.GetComponent<UI_Troop_Equipment_GridItem>();
                }
            }
        }

        // Set even when the right handler is null.
        m_bMasterUseRight = true;
    }

    /// <summary>
    /// Refreshes each clone that exists with its panel, then the parent.
    /// </summary>
    public override void ShowMasterItemRefresh()
    {
        if (MasterLeftItem != null)
        {
            MasterLeftItem.Refresh();
            if (m_LeftItemInfo_EventHandler != null) m_LeftItemInfo_EventHandler.Refresh();
        }

        if (MasterRightItem != null)
        {
            MasterRightItem.Refresh();
            if (m_RightItemInfo_EventHandler != null) m_RightItemInfo_EventHandler.Refresh();
        }

        if (m_ParentHandler != null)
        {
            m_ParentHandler.Refresh();
        }
    }

    public void EXIT_WINDOW()
    {
        if (m_LeftItemInfo_EventHandler == null || m_RightItemInfo_EventHandler == null)
        {
            Exit();
            return;
        }
        
    }

    public override void ForceExit()
    {
        Exit();
    }

    void Exit()
    {
        if (m_ParentHandler != null)
            m_ParentHandler.SetExitMode();

        SelfObject.SetActive(false);
    }

    /// <summary>
    /// Closes only the panel passed in. When the last open panel closes, it exits and refreshes the
    /// parent. ShowMasterItemRefresh still runs afterward, so the parent refreshes again.
    /// </summary>
    public override void CloseWindow(UI_Hero_ItemInfo_EventHandler eventHandler)
    {

        if (m_LeftItemInfo_EventHandler == eventHandler)
        {
            m_LeftItemInfo_EventHandler.SelfObject.SetActive(false);
            m_bMasterUseLeft = false;
        }
        else if (m_RightItemInfo_EventHandler == eventHandler)
        {
            m_RightItemInfo_EventHandler.SelfObject.SetActive(false);
            m_bMasterUseRight = false;
        }

        if (!m_bMasterUseRight && !m_bMasterUseLeft)
        {
            Exit();
            if (m_ParentHandler != null) m_ParentHandler.Refresh();
        }

        ShowMasterItemRefresh();
    }

    /// <summary>
    /// A side whose handler or object is null keeps its flag, so Exit runs only if that flag is
    /// already false.
    /// </summary>
    public override void CloseAllWindow()
    {
        if (m_LeftItemInfo_EventHandler != null && m_LeftItemInfo_EventHandler.SelfObject != null)
        {
            m_LeftItemInfo_EventHandler.SelfObject.SetActive(false);
            m_bMasterUseLeft = false;
        }

        if (m_RightItemInfo_EventHandler != null && m_RightItemInfo_EventHandler.SelfObject != null)
        {
            m_RightItemInfo_EventHandler.SelfObject.SetActive(false);
            m_bMasterUseRight = false;
        }

        if (!m_bMasterUseRight && !m_bMasterUseLeft)
        {
            Exit();
            if (m_ParentHandler != null) m_ParentHandler.Refresh();
        }
    }
    #endregion
}
