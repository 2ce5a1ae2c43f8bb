/*
 * Quantity picker for a stack of one item. A slider, plus and minus buttons and labels choose how
 * many to use, up to the number of matching items the player holds. Setting SelectedItemInstance
 * resets the picker and reads that count. The chosen number always comes back from the slider as
 * round(value × total). SetResult writes the number to the grid item; for level-up materials it
 * asks the upgrade handler to add them and marks the item selected or not from its answer. The
 * level-up path also caps the number at selectMaxCount. LevelUpMain_EventHandler is used without a
 * null check in Refresh, SetResult and OnClickCancel, so it must be assigned first.
 */
using UnityEngine;
using System;
public class UI_Hero_Quantity_Choose_EventHandler : CacheObject
{
    #region [Events]
    /// <summary>
    /// Starts with an empty delegate, so raising the event works even when nothing is subscribed.
    /// </summary>
    public event Action m_SellMaterialMessagePopupEvent = delegate { };
    #endregion

    [SerializeField]
    UILabel m_ChooseNumberLabel ;
    [SerializeField]
    UILabel m_TotalMaxNumber ;
    [SerializeField]
    UISlider m_FillBar ;

    /// <summary>
    /// Number of matching items held; it is set only in Refresh and is the top of the slider range.
    /// </summary>
    int m_nTotalCount ;
    int m_nSelectedCount = 0;

    [SerializeField]
    Hero_Item_GridItem m_ExampleGrid ;
    public Hero_Item_GridItem EXAMPLE_GRIDITEM
    {
        get { return m_ExampleGrid; }
        set { m_ExampleGrid = value; }
    }

    public int SELECTED_COUNT
    {
        get { return m_nSelectedCount; }
    }

    Hero_Item_GridItem m_HeroGridItem;
    public Hero_Item_GridItem HeroGridItem
    {
        get { return m_HeroGridItem; }
        set { m_HeroGridItem = value; }
    }


    ItemInstanceInfo m_SelectedItemInstanceData;
    /// <summary>
    /// 현재 선택된 아이템 .
    /// </summary>
    public ItemInstanceInfo SelectedItemInstance
    {
        get { return m_SelectedItemInstanceData; }
        set
        {
            m_SelectedItemInstanceData = value;
            Refresh();
        }
    }

    protected UI_Hero_Item_UpGrade_EventHandler m_LevelupMainEventHandler;
    public UI_Hero_Item_UpGrade_EventHandler LevelUpMain_EventHandler
    {
        get { return m_LevelupMainEventHandler; }
        set { m_LevelupMainEventHandler = value; }
    }

    /// <summary>
    /// Upper limit for the level-up path; it stays 0 until SetSelectMaxCount runs, and at 0 any
    /// positive choice is capped to 0.
    /// </summary>
    int selectMaxCount = 0;
    public void SetSelectMaxCount()
    {
        // Items needed to cover the remaining experience, rounded up: 250 remaining at 100 per
        // item gives 2.5, which becomes 3.
        selectMaxCount = Mathf.CeilToInt((float)LevelUpMain_EventHandler.GetRemainExp() / (float)m_HeroGridItem.ITEM_INSTANCE.Template.Exp);
    }

    void _Init()
    {
        if (m_ChooseNumberLabel != null)
            m_ChooseNumberLabel.text = string.Empty;

        if (m_TotalMaxNumber != null)
            m_TotalMaxNumber.text = string.Empty;

        if (m_FillBar != null)
            m_FillBar.value = 0f;

        m_nSelectedCount = 0;

        // Runs after the count is reset, so the handler is told about a zero selection.
        UpdateLeftWindowInfo();
    }

    void Refresh()
    {
        _Init();

        if (SelectedItemInstance == null)
        {
            return;
        }
        if (m_ExampleGrid != null)
        {
            m_ExampleGrid.ITEM_INSTANCE = SelectedItemInstance;
        }

        // Counted from the player's inventory each time a new item is set.
        m_nTotalCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetSameItemCount(m_SelectedItemInstanceData);

        if (m_TotalMaxNumber != null)
            m_TotalMaxNumber.text = m_nTotalCount.ToString();
        if (m_ChooseNumberLabel != null)
            m_ChooseNumberLabel.text = m_nSelectedCount.ToString();
        m_LevelupMainEventHandler.RefreshLeftView();
    }

    public void RefreshLabel()
    {
        if (m_FillBar == null)
            return;

        // Slider 0.4 with 7 held gives 2.8, which rounds to 3.
        float i = m_FillBar.value * m_nTotalCount;
        m_nSelectedCount = Mathf.RoundToInt(i);

        if (m_ExampleGrid != null)
        {
            m_ExampleGrid.SelectedCount = m_nSelectedCount;
            m_ExampleGrid.Refresh();
        }

        if (m_TotalMaxNumber != null)
            m_TotalMaxNumber.text = m_nTotalCount.ToString();
        if (m_ChooseNumberLabel != null)
            m_ChooseNumberLabel.text = m_nSelectedCount.ToString();

        if( m_LevelupMainEventHandler != null)
            UpdateLeftWindowInfo();

        // Raised on every slider-driven refresh, after the labels are updated.
        if (m_SellMaterialMessagePopupEvent != null)
        {
            m_SellMaterialMessagePopupEvent();
        }
    }

    public void OnClickSelectCancel()
    {
        // Cancelling goes through SetResult with 0, so the handler is asked to add zero items.
        m_nSelectedCount = 0;
        SetResult();
    }

    public void OnClickOK()
    {
        SetResult();
    }

    public void SetResult()
    {
        if ((m_HeroGridItem != null))
        {
            m_HeroGridItem.SelectedCount = m_nSelectedCount;

            // Only level-up materials go through CallAddItem; other subtypes just get the count on
            // the grid item.
            if (m_HeroGridItem.ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP &&
                m_LevelupMainEventHandler != null)
            {
                m_LevelupMainEventHandler.TARGET_ITEM_INSTANCE = m_HeroGridItem.ITEM_INSTANCE;
                
                if ( m_LevelupMainEventHandler.CallAddItem(m_nSelectedCount) == true )
                {
                    m_HeroGridItem.ITEM_INSTANCE.MATERIAL_SELECTED = true;
                    m_HeroGridItem.bSELECTED = true;
                }
                else
                {
                    // A refused add clears the selection and the count on the grid item.
                    m_HeroGridItem.ITEM_INSTANCE.MATERIAL_SELECTED = false;
                    m_HeroGridItem.SelectedCount = 0;
                    m_HeroGridItem.bSELECTED = false;
                }
            }
            this.m_HeroGridItem.Refresh();
        }

        // The picker hides itself before the left view is redrawn.
        SelfObject.SetActive(false);
        m_LevelupMainEventHandler.RefreshLeftView();
    }

#region [선택창에서 재료선택 했을시 우측UI 실시간 업데이트]

    public void UpdateLeftWindowInfo()
    {
        // Unlike SetResult, a refused add here leaves the grid item's selection as it was.
        if ((m_HeroGridItem != null))
        {
            // 소켓메터리얼에 카운트가 적용안되면서 UpdateRemainExp 에 카운트가 적용안됨.
            m_HeroGridItem.SelectedCount = m_nSelectedCount;

            if (m_HeroGridItem.ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP &&
                m_LevelupMainEventHandler != null)
            {
                m_LevelupMainEventHandler.TARGET_ITEM_INSTANCE = m_HeroGridItem.ITEM_INSTANCE;
                if (m_LevelupMainEventHandler.CallAddItem(m_nSelectedCount) == true)
                {
                    m_HeroGridItem.ITEM_INSTANCE.MATERIAL_SELECTED = true;
                    m_HeroGridItem.bSELECTED = true;
                }
            }
        }
    }
#endregion

    public void OnClickCancel()
    {
        SelfObject.SetActive(false);
        m_LevelupMainEventHandler.RefreshLeftView();
    }

    public void OnClickPlus()
    {
        if (m_FillBar == null)
            return;

        // The count is clamped to the number held, written to the slider, then re-read from it: 3
        // of 7 gives 0.4286 × 7, which rounds back to 3.
        m_nSelectedCount++;
        if (m_nSelectedCount > m_nTotalCount)
        {
            m_nSelectedCount = m_nTotalCount;
        }

        m_FillBar.value = ((float)m_nSelectedCount / (float)m_nTotalCount);

        RefreshLabel();
    }

    public void OnClickMinus()
    {
        if (m_FillBar == null)
            return;

        // The count cannot go below 0.
        m_nSelectedCount--;
        if (m_nSelectedCount < 0)
        {
            m_nSelectedCount = 0;
        }
        m_FillBar.value = ((float)m_nSelectedCount / (float)m_nTotalCount);
        RefreshLabel();
    }


    /// <summary>
    /// Same step as OnClickPlus, but it refreshes through the level-up path, which applies
    /// selectMaxCount.
    /// </summary>
    public void OnClickPlus_LevelUp()
    {
        if (m_FillBar == null)
            return;

        m_nSelectedCount++;
        if (m_nSelectedCount > m_nTotalCount)
        {
            m_nSelectedCount = m_nTotalCount;
        }

        m_FillBar.value = ((float)m_nSelectedCount / (float)m_nTotalCount);

        RefreshLabel_LevelUp();
    }

    public void RefreshLabel_LevelUp()
    {
        if (m_FillBar == null)
            return;

        float i = m_FillBar.value * m_nTotalCount;
        m_nSelectedCount = Mathf.RoundToInt(i);

        if (m_ExampleGrid != null)
        {
            m_ExampleGrid.SelectedCount = m_nSelectedCount;
            m_ExampleGrid.Refresh();
        }

        if (m_TotalMaxNumber != null)
            m_TotalMaxNumber.text = m_nTotalCount.ToString();
        if (m_ChooseNumberLabel != null)
            m_ChooseNumberLabel.text = m_nSelectedCount.ToString();

        // The cap applies only when an upgrade handler is set.
        if (m_LevelupMainEventHandler != null)
        {
            // The labels and example grid above already show the uncapped number; only the count
            // and the slider are pulled back here, and a message is shown.
            if (m_nSelectedCount > selectMaxCount)
            {
                m_nSelectedCount = selectMaxCount;
                BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_ITEM_LEVEL_UP_MAX_MESSAGE"));
            }
            else
            {
                UpdateLeftWindowInfo();
            }
            // The slider is moved to match the count in both branches.
            m_FillBar.value = ((float)m_nSelectedCount / (float)m_nTotalCount);
        }
    }
}
