/*
 * Holds the auto-select rules for the sell window as two bit sets, one of item types and one of
 * grades, which the player toggles on tabs and which are stored per player ID in PlayerPrefs. Init
 * fills the tab labels from the string table, loads the saved bits into the working copy and
 * redraws the tabs. Tab clicks flip bits in the working copy only. SetFilter and Apply walk the
 * item list and set AUTO_FILTER on each eligible equipment item whose type bit and grade bit are
 * both on. Apply also saves the working bits, re-runs the parent sell window's Init so it rebuilds
 * its selection from the new marks, and closes the popup.
 */
using UnityEngine;

using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System;

public class UI_Hero_Item_SelectSell_AutoFilter_EventHandler : BasePopup
{
    [SerializeField] private UIScrollView m_ScrollView;
    [SerializeField] private UILabel m_ToolTip;

    /// <summary>
    /// Tab objects indexed by bit position: element i is shown when bit 1 &lt;&lt; i is set, so
    /// their order must follow eType (Weapon, Defense, Acc, Stone).
    /// </summary>
    [SerializeField] private List<GameObject> m_TypeTabList = new List<GameObject>();
    /// <summary>
    /// Same scheme as the type tabs, with element i standing for Grade(i + 1).
    /// </summary>
    [SerializeField] private List<GameObject> m_GradeTabList = new List<GameObject>();
    /// <summary>
    /// Label i gets the string keyed by the name of CategoryLabelName member i, so the list order
    /// must follow that enum.
    /// </summary>
    [SerializeField] private List<UILabel> m_ListCategoryLabel = new List<UILabel>();
    [SerializeField] private List<UILabel> m_ListGradeLabel = new List<UILabel>();

    /// <summary>
    /// Sell window whose Init is re-run by Apply; that window sets this in its _Init.
    /// </summary>
    public UI_Hero_Item_SelectSell_EventHandler PARENT_EVENTHANDLER { get; set; }
    public UI_Master_Item_SelectSell_EventHandler MASTER_EQUIP_EVENTHANDLER { get; set; }
    /// <summary>
    /// Items last passed to SetFilter; UpdateFilter walks this sequence, so SetFilter has to run
    /// before Apply.
    /// </summary>
    IEnumerable<ItemInstanceInfo> m_ItemInfoList = null;

    private enum CategoryLabelName
    {
        STRING_TEMP_595,
        STRING_TEMP_596,
        STRING_TEMP_597,
        STRING_TEMP_598,
    }

    private enum ItemGrageLabelString
    {
        STRING_RANK_1,
        STRING_RANK_2,
        STRING_RANK_3,
        STRING_RANK_4,
        STRING_RANK_5,
        STRING_RANK_6,
    }

    public void Init()
    {
        RefreshLabel();

        LoadSavedFlags();
        UpdateUIView();
    } 

    private void RefreshLabel()
    {
        if (m_ListCategoryLabel != null)
        {
            for (int i = 0; i < m_ListCategoryLabel.Count; ++i)
            {
                if (m_ListCategoryLabel[i] == null)
                    continue;

                // Casting the index to the enum and taking its name gives the lookup key, e.g.
                // index 2 reads STRING_TEMP_597.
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



    [FlagsAttribute]
    public enum eType
    {
        Weapon = 1 << 0,
        Defense = 1 << 1,
        Acc = 1 << 2,
        Stone = 1 << 3,
    }

    [FlagsAttribute]
    public enum eGrade
    {
        Grade1 = 1 << 0,
        Grade2 = 1 << 1,
        Grade3 = 1 << 2,
        Grade4 = 1 << 3,
        Grade5 = 1 << 4,
        Grade6 = 1 << 5,
    }

    /// <summary>
    /// Working bits, flipped by tab clicks and read by IsAutoFilter and UpdateUIView; 0 means
    /// nothing is chosen.
    /// </summary>
    eType m_CurTypeFlags = 0;
    eGrade m_CurGradeFlags = 0;

    /// <summary>
    /// Bits as last loaded from or written to PlayerPrefs.
    /// </summary>
    eType m_SavedTypeFlags = 0;
    eGrade m_SavedGradeFlags = 0;

    /// <summary>
    /// Keys are prefixed with the player ID, so each account on the device keeps its own filter.
    /// </summary>
    string GetTypeFlagKey()
    {
        return BaseManager<PublisherManager>.Instance.GetPlayerID() + "_SellAutoFlag_Types";
    }
    string GetGradeFlagKey()
    {
        return BaseManager<PublisherManager>.Instance.GetPlayerID() + "_SellAutoFlag_Grades";
    }

    void LoadSavedFlags()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a player who has never applied starts
        // with no type and no grade chosen.
        m_SavedTypeFlags = (eType)PlayerPrefs.GetInt(GetTypeFlagKey());
        m_SavedGradeFlags = (eGrade)PlayerPrefs.GetInt(GetGradeFlagKey());

        // Overwriting the working bits discards any tab clicks that were not applied.
        m_CurTypeFlags = m_SavedTypeFlags;
        m_CurGradeFlags = m_SavedGradeFlags;
    }
    void SaveCurFlags()
    {
        // Both keys are always written together, which is what IsSetFilter relies on.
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

    void UpdateFilter()
    {
        // The first pass clears every mark, including ones set by a manual pick in the sell
        // window, so only the current rules decide what stays marked.
        foreach (ItemInstanceInfo itemInfo in m_ItemInfoList)
        {
            itemInfo.AUTO_FILTER = false;
        }

        // The second pass marks only items that are not excluded and whose bits match.
        foreach (ItemInstanceInfo itemInfo in m_ItemInfoList)
        {
            if (IsExceptionEquipItem(itemInfo))
                continue;

            if (IsAutoFilter(itemInfo))
                itemInfo.AUTO_FILTER = true;
        }
    }

    /// <summary>
    /// Maps each equipment subtype to one type bit; any other subtype, or a missing template, gives
    /// 0.
    /// </summary>
    eType GetItemType(ItemInstanceInfo itemInstanceInfo)
    {
        if (itemInstanceInfo == null || itemInstanceInfo.Template == null)
            return 0;

        switch (itemInstanceInfo.Template.ItemSubType)
        {
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
                return eType.Weapon;

            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
                return eType.Defense;

            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
                return eType.Acc;

            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:
                return eType.Stone;
        }

        return 0;
    }

    eGrade GetItemGrade(ItemInstanceInfo itemInstanceInfo)
    {
        if (itemInstanceInfo == null || itemInstanceInfo.Template == null)
            return 0;

        // Rank r maps to bit r - 1: rank 3 gives 1 << 2 = 4 = Grade3. Rank 7 gives 64, and rank 0
        // shifts by -1, which C# masks to 31; neither is defined, so both return 0 below.
        var flag = 1 << (itemInstanceInfo.Template.ItemRank - 1);

        if (!Enum.IsDefined(typeof(eGrade), flag))
            return 0;

        return (eGrade)flag;
    }

    bool IsAutoFilter(ItemInstanceInfo itemInstanceInfo)
    {
        if (itemInstanceInfo == null || itemInstanceInfo.Template == null)
            return false;

        var type = GetItemType(itemInstanceInfo);
        var grade = GetItemGrade(itemInstanceInfo);

        // The item's bit must lie inside the chosen set: with Weapon|Stone = 9, a Defense item (2)
        // gives 9 & 2 = 0, so it fails. A type or grade of 0 passes its test, since x & 0 == 0.
        if ((m_CurTypeFlags & type) != type)
            return false;

        if ((m_CurGradeFlags & grade) != grade)
            return false;

        return true;
    }


    /// <summary>
    /// True means the item is never auto-marked: it is null, unusable by the class of the character
    /// at the user's SelectTreeIndex, locked, master-only, or not one of the seven equipment
    /// subtypes.
    /// </summary>
    bool IsExceptionEquipItem(ItemInstanceInfo itemInstanceInfo)
    {
        if (itemInstanceInfo == null)
            return true;

        // The class is looked up from the user's selected character on every call, once per item.
        var character = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
        var charClass = character.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);

        if (!itemInstanceInfo.Template.ClassCheck(((eCharacterClass)charClass), false))
            return true;

        if (itemInstanceInfo.ITEM_LOCK)
            return true;

        if (itemInstanceInfo.Template.RestrictCategory == eItemRestrictCategory.ONLY_MASTER)
            return true;

        switch (itemInstanceInfo.Template.ItemSubType)
        {
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:
                return false;

            default:
                return true;
        }
    }

    public void Apply()
    {
        // Marks are recomputed with the working bits before those bits are saved.
        UpdateFilter();
        // Saving must come before the parent Init below, because that Init calls Init on this
        // popup, whose LoadSavedFlags would otherwise restore the old bits.
        SaveCurFlags();

        if (PARENT_EVENTHANDLER != null)
            PARENT_EVENTHANDLER.Init();

        if(MASTER_EQUIP_EVENTHANDLER != null)
            MASTER_EQUIP_EVENTHANDLER.Init();

        _ResetScrollView();

        Close();
    }


    void _ResetScrollView()
    {
        if (m_ScrollView != null)
            m_ScrollView.ResetPosition();
    }


    void UpdateUIView()
    {
        if (m_TypeTabList != null)
        {
            for (int i = 0; i < m_TypeTabList.Count; ++i)
            {
                if (m_TypeTabList[i] == null)
                    continue;

                // Tab i mirrors bit 1 << i, and a tab past the last defined member is always
                // hidden. With Weapon|Acc = 5, tabs 0 and 2 are shown and tabs 1 and 3 are hidden.
                var flag = 1 << i;

                if (Enum.IsDefined(typeof(eType), flag) && ((int)m_CurTypeFlags & flag) == flag)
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

                var flag = 1 << i;

                if (Enum.IsDefined(typeof(eGrade), flag) && ((int)m_CurGradeFlags & flag) == flag)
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

    void OnClickType(eType enType)
    {
        // XOR flips a single bit, so pressing Defense twice returns to the starting bits. Nothing
        // is stored until Apply.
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

    public void OnClickArmor()
    {
        OnClickType(eType.Defense);
    }

    public void OnClickAcc()
    {
        OnClickType(eType.Acc);
    }

    public void OnClickStone()
    {
        OnClickType(eType.Stone);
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
        DeleteSelfObject();
    }

    public bool IsSetFilter()
    {
        // True once Apply has run for this player, because SaveCurFlags writes both keys; the
        // stored bits may still both be 0.
        var hasType = PlayerPrefs.HasKey(GetTypeFlagKey());
        var hasGrade = PlayerPrefs.HasKey(GetGradeFlagKey());

        if (hasType && hasGrade)
            return true;

        return false;
    }
    protected override void Refresh()
    {
    }
}
