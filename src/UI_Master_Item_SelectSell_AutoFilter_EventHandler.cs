/*
 * Runs the auto-selection filter popup for selling master equipment. The player toggles
 * equipment-type and grade bits, held in two flag enums. Apply marks AUTO_FILTER on each supplied
 * item that passes both masks, saves the flags to PlayerPrefs under per-player keys, reinitializes
 * the sell handler and closes. Init loads the labels and saved flags before any toggling.
 * SetFilter applies the current flags to a new item list without saving them. Items that are not
 * master-only, are locked, or are not one of six equipment subtypes are never marked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UI_Master_Item_SelectSell_AutoFilter_EventHandler : BasePopup
{

    [SerializeField]
    UIScrollView m_ScrollView = null;

    [SerializeField]
    UILabel m_ToolTip = null;

    /// <summary>
    /// Set by SetFilter and walked again on every UpdateFilter, so Apply re-marks the same items.
    /// </summary>
    IEnumerable<ItemInstanceInfo> m_ItemInfoList = null;

    /// <summary>
    /// The current flags hold unsaved edits. The saved pair changes only in LoadSavedFlags and
    /// SaveCurFlags.
    /// </summary>
    eType m_CurTypeFlags;
    eGrade m_CurGradeFlags;
    eType m_SavedTypeFlags;
    eGrade m_SavedGradeFlags;

    /// <summary>
    /// Bit i matches tab i in m_TypeTabList, and the bit order matches the CategoryLabelName order
    /// used for the labels.
    /// </summary>
    [FlagsAttribute]
    public enum eType
    {
        Weapon = 1 << 0,
        Head = 1 << 1,
        Body = 1 << 2,
        Part = 1 << 3,
        Neckless = 1 << 4,
        Ring = 1 << 5,
    };

    [FlagsAttribute]
    public enum eGrade
    {
        /// <summary>
        /// Bit n-1 stands for ItemRank n; GetItemGrade performs this mapping.
        /// </summary>
        Grade1 = 1 << 0,
        Grade2 = 1 << 1,
        Grade3 = 1 << 2,
        Grade4 = 1 << 3,
        Grade5 = 1 << 4,
        Grade6 = 1 << 5,
    };

    /// <summary>
    /// The member names are string-table keys, and label i uses the name at index i.
    /// </summary>
    enum ItemGrageLabelString
    {
        STRING_RANK_1,
        STRING_RANK_2,
        STRING_RANK_3,
        STRING_RANK_4,
        STRING_RANK_5,
        STRING_RANK_6,
    }

    [SerializeField]
    List<GameObject> m_TypeTabList = new List<GameObject>();

    [SerializeField]
    List<GameObject> m_GradeTabList = new List<GameObject>();

    enum CategoryLabelName
    {
        E_ITEM_SUB_TYPE_EQUIP_WEAPON,
        E_ITEM_SUB_TYPE_EQUIP_HEAD,
        E_ITEM_SUB_TYPE_EQUIP_BODY,
        STRING_TEMP_1221, // 방어구
        E_ITEM_SUB_TYPE_EQUIP_NECK,
        E_ITEM_SUB_TYPE_EQUIP_RING,
    }

    [SerializeField]
    List<UILabel> m_ListCategoryLabel = new List<UILabel>();

    [SerializeField]
    List<UILabel> m_ListGradeLabel = new List<UILabel>();

	public UI_Master_Item_SelectSell_EventHandler MASTER_EQUIP_EVENTHANDLER { get; set; }

	protected override void Refresh()
	{
	}

    public void Init()
    {
        // The flags must be loaded before UpdateUIView, which reads m_CurTypeFlags and
        // m_CurGradeFlags to set the tabs.
        RefreshLabel();

        LoadSavedFlags();

        UpdateUIView();
    }

    void RefreshLabel()
    {
        if (m_ListCategoryLabel != null)
        {
            for (int i = 0; i < m_ListCategoryLabel.Count; ++i)
            {
                if (m_ListCategoryLabel[i] == null)
                    continue;

                m_ListCategoryLabel[i].text = BaseManager<StringTable>.Instance.GetString(((CategoryLabelName)i).ToString());
            }
        }

        if (m_ListGradeLabel != null)
        {
            for (int i = 0; i < m_ListGradeLabel.Count; ++i)
            {
                if (m_ListGradeLabel[i] == null)
                    continue;

                m_ListGradeLabel[i].text = BaseManager<StringTable>.Instance.GetString(((ItemGrageLabelString)i).ToString());
            }
        }

        if (m_ToolTip != null)
        {
            m_ToolTip.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_ITEMSELECT_SELL_TOOLTIP);
        }

    }

    string GetTypeFlagKey()
    {
        // Combines the player ID with a fixed suffix, so each player keeps separate filter
        // settings.
        return StringUtils.Append(BaseManager<PublisherManager>.Instance.GetPlayerID(), "_SellMasterAutoFlag_Types");
    }

    string GetGradeFlagKey()
    {
        return StringUtils.Append(BaseManager<PublisherManager>.Instance.GetPlayerID(), "_SellMasterAutoFlag_Grades");
    }

    private void LoadSavedFlags()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key. With nothing saved, no type bit is set,
        // so no equipment item is auto-selected.
        m_SavedTypeFlags = (eType)PlayerPrefs.GetInt(GetTypeFlagKey());
        m_SavedGradeFlags = (eGrade)PlayerPrefs.GetInt(GetGradeFlagKey());

        m_CurTypeFlags = m_SavedTypeFlags;
        m_CurGradeFlags = m_SavedGradeFlags;
    }

    private void SaveCurFlags()
    {
        PlayerPrefs.SetInt(GetTypeFlagKey(), (int)m_CurTypeFlags);
        PlayerPrefs.SetInt(GetGradeFlagKey(), (int)m_CurGradeFlags);

        m_SavedTypeFlags = m_CurTypeFlags;
        m_SavedGradeFlags = m_CurGradeFlags;
    }

    public void SetFilter(IEnumerable<ItemInstanceInfo> itemInfoList)
    {
        m_ItemInfoList = itemInfoList;

        UpdateFilter();
        _ResetScrollView();
    }

    // 필터정보에 따라 아이템에 오토필터 정보를 지정합니다.
    private void UpdateFilter()
    {
        // All marks are cleared first, so items that no longer pass the filter lose their mark.
        foreach (ItemInstanceInfo itemInstanceInfo in m_ItemInfoList)
        {
            itemInstanceInfo.AUTO_FILTER = false;
        }

        foreach (ItemInstanceInfo itemInstanceInfo in m_ItemInfoList)
        {
           
            if (IsExceptionEquipItem(itemInstanceInfo))
            {
                continue;
            }


            if (IsAutoFilter(itemInstanceInfo))
            {
                itemInstanceInfo.AUTO_FILTER = true;
            }
        }
    }

    private eType GetItemType(ItemInstanceInfo itemInstanceInfo)
    {
        if (itemInstanceInfo == null || itemInstanceInfo.Template == null)
        {
            return default(eType);
        }

        switch (itemInstanceInfo.Template.ItemSubType)
        {
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON: return eType.Weapon;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY: return eType.Body;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:  return eType.Head;

            
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS: return eType.Part;
            
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING: return eType.Ring;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK: return eType.Neckless;
        }

        return default(eType);
    }

    private eGrade GetItemGrade(ItemInstanceInfo itemInstanceInfo)
    {
        
        if (itemInstanceInfo == null || itemInstanceInfo.Template == null)
        {
            return default(eGrade);
        }

        // Rank 1 gives 1<<0, which is Grade1, and rank 4 gives 8, which is Grade4. Any rank
        // outside 1 to 6 produces a value eGrade does not define, so 0 is returned.
        int grade = 1 << (itemInstanceInfo.Template.ItemRank - 1);
        if (!Enum.IsDefined(typeof(eGrade), grade))
        {
            return default(eGrade);
        }

        return (eGrade)grade;
    }

    private bool IsAutoFilter(ItemInstanceInfo itemInstanceInfo)
    {
        if (itemInstanceInfo == null || itemInstanceInfo.Template == null)
        {
            return false;
        }

        eType itemType = GetItemType(itemInstanceInfo);
        eGrade itemGrade = GetItemGrade(itemInstanceInfo);

        // This is a subset test. With grade flags Grade2|Grade3 (6), a rank-3 item (4) passes
        // because 6&4 is 4, and a rank-1 item (1) fails because 6&1 is 0. A type or grade of 0
        // passes any mask.
        if ((m_CurTypeFlags & itemType) != itemType)
        {
            return false;
        }

        if ((m_CurGradeFlags & itemGrade) != itemGrade)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True means the item is excluded from auto-selection.
    /// </summary>
    private bool IsExceptionEquipItem(ItemInstanceInfo itemInstanceInfo)
    {
        if (itemInstanceInfo == null)
        {
            return true;
        }

        if (itemInstanceInfo.Template.RestrictCategory != eItemRestrictCategory.ONLY_MASTER)
        {
            return true;
        }

        if (itemInstanceInfo.ITEM_LOCK)
        {
            return true;
        }

        switch (itemInstanceInfo.Template.ItemSubType)
        {
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
                return false;
        }

        return true;
    }

    /// <summary>
    /// The items are re-marked and the flags saved before the sell handler is reinitialized, so the
    /// handler runs after the new marks exist.
    /// </summary>
    public void Apply()
    {
        UpdateFilter();
        SaveCurFlags();

        if (MASTER_EQUIP_EVENTHANDLER != null)
        {
            MASTER_EQUIP_EVENTHANDLER.Init();
        }
        _ResetScrollView();
        Close();
    }

    private void _ResetScrollView()
    {
        if (m_ScrollView != null)
        {
            m_ScrollView.ResetPosition();
        }
    }

    // 선택된 필터에 따라 UI를 업데이트합니다.
    private void UpdateUIView()
    {
        if (m_TypeTabList != null)
        {
            for (int i = 0; i < m_TypeTabList.Count; ++i)
            {
                if (m_TypeTabList[i] == null)
                    continue;

                // Tab i is shown only when bit 1<<i is both a defined flag and set. Tabs beyond
                // the six defined bits are always hidden.
                int test = 1 << i;
                if (Enum.IsDefined(typeof(eType), test) && ((int)m_CurTypeFlags & test) == test)
                {
                    m_TypeTabList[i].SetActive(true);
                }
                else
                {
                    m_TypeTabList[i].SetActive(false);
                }
            }
        }

        if (m_GradeTabList != null)
        {
            for (int i = 0; i < m_GradeTabList.Count; ++i)
            {
                if (m_GradeTabList[i] == null)
                    continue;

                int test = 1 << i;
                if (Enum.IsDefined(typeof(eGrade), test) && ((int)m_CurGradeFlags & test) == test)
                {
                    m_GradeTabList[i].SetActive(true);
                }
                else
                {
                    m_GradeTabList[i].SetActive(false);
                }
            }
        }

    }

    // 선택 정보 갱신 및 UI를 업데이트합니다.
    void OnClickType(eType enType)
    {
        // XOR toggles the bit. Only the tabs update; items are not re-marked and nothing is saved
        // until Apply.
        m_CurTypeFlags ^= enType;
        UpdateUIView();
    }

    void OnClickGrade(eGrade enGrade)
    {
        m_CurGradeFlags ^= enGrade;
        UpdateUIView();
    }

    public void OnClickWeapon()
    {
        OnClickType(eType.Weapon);
    }

    public void OnClickBody()
    {
        OnClickType(eType.Body);
    }

    public void OnClickHead()
    {
        OnClickType(eType.Head);
    }

    public void OnClickPart()
    {
        OnClickType(eType.Part);
    }

    public void OnClickNeckless()
    {
        OnClickType(eType.Neckless);
    }

    public void OnClickRing()
    {
        OnClickType(eType.Ring);
    }

    public void OnClickGrade_1()
    {
        OnClickGrade(eGrade.Grade1);
    }

    public void OnClickGrade_2()
    {
        OnClickGrade(eGrade.Grade2);
    }

    public void OnClickGrade_3()
    {
        OnClickGrade(eGrade.Grade3);
    }

    public void OnClickGrade_4()
    {
        OnClickGrade(eGrade.Grade4);
    }

    public void OnClickGrade_5()
    {
        OnClickGrade(eGrade.Grade5);
    }

    public void OnClickGrade_6()
    {
        OnClickGrade(eGrade.Grade6);
    }

    public void Show()
    {
        SelfObject.SetActive(true);
    }

    public void Close()
    {
		base.DeleteSelfObject();
    }

    /// <summary>
    /// True only when both keys exist, which SaveCurFlags writes together.
    /// </summary>
    public bool IsSetFilter()
    {
        bool isset1 = PlayerPrefs.HasKey(GetTypeFlagKey());
        bool isset2 = PlayerPrefs.HasKey(GetGradeFlagKey());

        if(isset1 && isset2)
        {
            return true;
        }

        return false;
    }

    

}
