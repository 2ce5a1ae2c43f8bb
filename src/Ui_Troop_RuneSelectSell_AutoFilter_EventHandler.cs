/*
 * Keeps bit masks of the chosen rune colors and grades and uses them to filter item lists for the
 * sell panel. The saved masks live in PlayerPrefs under keys built from the player ID. Init loads
 * the saved masks into the current ones. Each tab click XOR-toggles one bit and redraws the tabs.
 * Apply writes the current masks, resets the scroll view, closes the popup and asks the parent's
 * parent to show the sell popup again. DisableFunc reloads the saved masks, which drops toggles
 * that were never applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Troop_RuneSelectSell_AutoFilter_EventHandler : BasePopup {

  /// <summary>
  /// Each color is one bit, so any set of colors fits in one int. Bit i matches m_TypeTabList[i] in
  /// RefreshUI.
  /// </summary>
  [FlagsAttribute]
  public enum eType {
    Red = (1 << 0),     // 1
    Blue = (1 << 1),    // 2
    Green = (1 << 2),
    Light = (1 << 3),
    Dark = (1 << 4),
  }

  /// <summary>
  /// Rank r maps to bit 1 &lt;&lt; (r - 1), so rank 3 gives 4, which is Grade3.
  /// </summary>
  [FlagsAttribute]
  public enum eGrade {
    Grade1 = (1 << 0),    // 1
    Grade2 = (1 << 1),    // 2
    Grade3 = (1 << 2),    // 4
    Grade4 = (1 << 3),    // 8
  }

  #region Variables
  [SerializeField]
  private UIScrollView m_ScrollView;

  [SerializeField]
  private UILabel m_ToolTip;

  [SerializeField]
  private List<GameObject> m_TypeTabList = new List<GameObject>();
  [SerializeField]
  private List<GameObject> m_GradeTabList = new List<GameObject>();

  /// <summary>
  /// The Cur masks change with each click, while the Saved masks mirror what PlayerPrefs holds.
  /// </summary>
  private eType m_CurTypeFlags;
  private eGrade m_CurGradeFlags;
  private eType m_SavedTypeFlags;
  private eGrade m_SavedGradeFlags;
  #endregion

  #region Properties
  public Ui_Troop_RuneSelectSell_EventHandler PARENT_EVENTHANDLER { get; set; }
  #endregion

  protected override void Refresh() {
  }

  public void Init(Ui_Troop_RuneSelectSell_EventHandler parent) {
    PARENT_EVENTHANDLER = parent;
    RefreshLabel();
    LoadSavedFlags();
  }

  private void RefreshLabel() {
    if (m_ToolTip != null) {
      m_ToolTip.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_ITEMSELECT_SELL_TOOLTIP);
    }
  }

  #region Flags Save/Load
  private string GetTypeFlagKey() {
    // The player ID prefix gives each player ID its own pair of keys.
    return StringUtils.Append(BaseManager<PublisherManager>.Instance.GetPlayerID(), "_RuneAutoFlag_Types");
  }
  private string GetGradeFlagKey() {
    return StringUtils.Append(BaseManager<PublisherManager>.Instance.GetPlayerID(), "_RuneAutoFlag_Grades");
  }

  private void LoadSavedFlags() {
    // PlayerPrefs.GetInt returns 0 when the key is absent, so on the first run both masks start
    // empty.
    m_SavedTypeFlags = (eType)PlayerPrefs.GetInt(GetTypeFlagKey());
    m_SavedGradeFlags = (eGrade)PlayerPrefs.GetInt(GetGradeFlagKey());

    m_CurTypeFlags = m_SavedTypeFlags;
    m_CurGradeFlags = m_SavedGradeFlags;
  }

  private void SaveCurFlags() {
    PlayerPrefs.SetInt(GetTypeFlagKey(), (int)m_CurTypeFlags);
    PlayerPrefs.SetInt(GetGradeFlagKey(), (int)m_CurGradeFlags);

    m_SavedTypeFlags = m_CurTypeFlags;
    m_SavedGradeFlags = m_CurGradeFlags;
  }
  #endregion

  /// <summary>
  /// Builds a new list in input order and leaves the given list unchanged.
  /// </summary>
  public List<ItemInstanceInfo> GetFilterItemInstanceInfoList(List<ItemInstanceInfo> itemInstanceInfoList) {
    List<ItemInstanceInfo> filteredItems = new List<ItemInstanceInfo>();

    foreach (var item in itemInstanceInfoList) {
      if (IsAutoFilter(item)) {
        filteredItems.Add(item);
      }
    }

    return filteredItems;
  }

  private eType GetItemType(ItemInstanceInfo itemInstanceInfo) {
    if (itemInstanceInfo == null ||
      itemInstanceInfo.Template == null) {
      // Returns 0, meaning no bits, for a null item or template and for any subtype that is not
      // one of the five rune colors.
      return 0;
    }

    switch (itemInstanceInfo.Template.ItemSubType) {
    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_R:
      return eType.Red;
    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_B:
      return eType.Blue;
    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_G:
      return eType.Green;
    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_L:
      return eType.Light;
    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_D:
      return eType.Dark;
    default:
      return 0;
    }
  }

  private eGrade GetItemGrade(ItemInstanceInfo itemInstanceInfo) {
    if (itemInstanceInfo == null ||
      itemInstanceInfo.Template == null) {
      return 0;
    }

    // Ranks 1 to 4 give defined values. Rank 5 gives 16, which is undefined, so the result is 0.
    // For rank 0, C# masks the shift count to 31, which gives int.MinValue, also undefined.
    int rawGrade = (1 << (itemInstanceInfo.Template.ItemRank - 1));
    if (!Enum.IsDefined(typeof(eGrade), rawGrade)) {
      return 0;
    }

    return (eGrade)rawGrade;
  }

  private bool IsAutoFilter(ItemInstanceInfo itemInstanceInfo) {
    if (itemInstanceInfo == null ||
      itemInstanceInfo.Template == null) {
      return false;
    }

    eType itemType = GetItemType(itemInstanceInfo);
    eGrade itemGrade = GetItemGrade(itemInstanceInfo);

    // A type or grade of 0 passes its check, because mask & 0 == 0. A colored item needs its bit
    // in the mask: with Red|Blue = 3 and Green = 4, 3 & 4 = 0, which is not 4, so the item is
    // rejected.
    if((m_CurTypeFlags & itemType) != itemType) {
      return false;
    }

    if((m_CurGradeFlags & itemGrade) != itemGrade) {
      return false;
    }

    return true;
  }

  /// <summary>
  /// The flags are saved before Close, so the reload in DisableFunc reads the values just applied.
  /// </summary>
  public void Apply() {
    // 저장하고 리스트에 반영
    SaveCurFlags();
    _ResetScrollView();
    Close();
    // 판매창도 다시 반영
    PARENT_EVENTHANDLER.PARENT_HANDLER.Show_SelectSell_PopUp();

  }
  private void _ResetScrollView() {
    if (m_ScrollView != null) {
      // 스크롤 맨 위로...
      m_ScrollView.ResetPosition();
    }
  }

  public void Show() {
    SelfObject.SetActive(true);
    RefreshUI();
  }

  public void Close() {
    DeleteSelfObject();
  }

  public override void DisableFunc() {
    LoadSavedFlags();
    base.DisableFunc();
  }

  #region UI
  /// <summary>
  /// Tab i is active only when bit 1 &lt;&lt; i is a defined value and is set in the current mask.
  /// Tabs beyond the defined bits, such as grade index 4 (16), stay inactive.
  /// </summary>
  public void RefreshUI() {
    if (m_TypeTabList != null) {
      for (int i = 0; i < m_TypeTabList.Count; ++i) {
        if (m_TypeTabList[i] == null) {
          continue;
        }
        int enIdx = (1 << i);
        if (Enum.IsDefined(typeof(eType), enIdx)
          && (m_CurTypeFlags & (eType)enIdx) == (eType)enIdx) {
          m_TypeTabList[i].SetActive(true);
        }
        else {
          m_TypeTabList[i].SetActive(false);
        }
      }
    }
    if(m_GradeTabList != null) {
      for (int i = 0; i < m_GradeTabList.Count; ++i) {
        if (m_GradeTabList[i] == null) {
          continue;
        }
        int enIdx = (1 << i);
        if (Enum.IsDefined(typeof(eGrade), enIdx)
          && (m_CurGradeFlags & (eGrade)enIdx) == (eGrade)enIdx) {
          m_GradeTabList[i].SetActive(true);
        }
        else {
          m_GradeTabList[i].SetActive(false);
        }
      }
    }
  }

  private void OnClickType(eType enType) {
    // XOR flips only the clicked bit, so a second click undoes the first.
    m_CurTypeFlags ^= enType;
    RefreshUI();
  }
  private void OnClickGrade(eGrade enGrade) {
    m_CurGradeFlags ^= enGrade;
    RefreshUI();
  }

  public void OnClickRed() {
    OnClickType(eType.Red);
  }
  public void OnClickBlue() {
    OnClickType(eType.Blue);
  }

  public void OnClickGreen() {
    OnClickType(eType.Green);
  }
  public void OnClickLight() {
    OnClickType(eType.Light);
  }
  public void OnClickDark() {
    OnClickType(eType.Dark);
  }
  

  public void OnClickGrade_1() {
    OnClickGrade(eGrade.Grade1);
  }
  public void OnClickGrade_2() {
    OnClickGrade(eGrade.Grade2);
  }
  public void OnClickGrade_3() {
    OnClickGrade(eGrade.Grade3);
  }
  public void OnClickGrade_4() {
    OnClickGrade(eGrade.Grade4);
  }
  #endregion
}
