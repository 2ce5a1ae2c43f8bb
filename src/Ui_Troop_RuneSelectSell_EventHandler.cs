/*
 * Sell-selection panel that keeps an ordered list of chosen runes and mirrors it into grid items
 * under m_RuneGrid. It also shows the count and total sell price and sends the list to the
 * parent's SendSellRuneList. AddRune and RemoveRune change the list, rebuild the grid, and mark
 * the rune selected or unselected in the parent's inventory. Init also initializes the auto-filter
 * child with this panel as its parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ui_Troop_RuneSelectSell_EventHandler : CacheObject, ITroopRune {
  public GameObject m_RuneGridItemPrefab;
  public RuneButton m_SellButton;
  public RuneButton m_AutoFilterButton;
  public UILabel m_AllSellCostLabel; // 총 획득 골드 라벨
  public UILabel m_SellCountLabel; // 판매 리스트에 있는 카운트
  /// <summary>
  /// Kept in the order runes are added. AddRune checks neither for duplicates nor for
  /// MAX_SELL_COUNT, and Remove takes out the first equal entry.
  /// </summary>
  private List<ItemInstanceInfo> m_SelectRuneItemInstanceInfoList = new List<ItemInstanceInfo>();

  /// <summary>
  /// IsMaxSellCount returns true once the list holds 20 or more runes.
  /// </summary>
  public const int MAX_SELL_COUNT = 20;

  public UIGrid m_RuneGrid;

  public UI_Troop_RuneSelectSell_AutoFilter_EventHandler m_UI_Troop_RuneSelectSell_AutoFilter_EventHandler;

  #region ITroopRune
  public Troop_Rune_EventHandler PARENT_HANDLER {
    get;
    set;
  }
  public CharacterInstanceData CHARACTER_INST_DATA {
    get;
    set;
  }
  #endregion

  public void Init(Troop_Rune_EventHandler parent, CharacterInstanceData characterInstanceData) {
    PARENT_HANDLER = parent;
    CHARACTER_INST_DATA = characterInstanceData;
    m_UI_Troop_RuneSelectSell_AutoFilter_EventHandler.Init(this);
    Init_RuneGridItem();
  }

  public void Init_RuneGridItem() {
    // Clearing first means the rebuild below receives an empty list and hides every grid item.
    m_SelectRuneItemInstanceInfoList.Clear();
    Init_RuneGridItem(m_SelectRuneItemInstanceInfoList, eRuneGridItemState.SELECT_SELL_IN);

    m_AutoFilterButton.Refresh(RuneButton.eButtonState.ENABLE, false);
  }

  /// <summary>
  /// Hides this panel, puts the parent back to no rune window and refreshes it. It then shows the
  /// slot panel and, if present, the stat panel, clears the selection and returns the inventory
  /// items to EQUIP_OUT_SLOT.
  /// </summary>
  public void OnClick_XButton() {
    SelfObject.SetActive(false);
    PARENT_HANDLER.SetTweenReverse();
    PARENT_HANDLER.RUNE_WINDOW_TPYE = eRuneWindowType.NONE;

    // 판매 창 닫힐 때 룬 리스트로 돌아가기 위해 Refresh 호출
    PARENT_HANDLER.Refresh();

    PARENT_HANDLER.m_Ui_Troop_RuneSlot_EventHandler.SelfObject.SetActive(true);
    if (PARENT_HANDLER.m_Ui_Troop_RuneStatInfo_EventHandler != null) {
      PARENT_HANDLER.m_Ui_Troop_RuneStatInfo_EventHandler.SelfObject.SetActive(true);
    }

    Init_RuneGridItem();
    PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.Refresh_RuneGridItem(eRuneGridItemState.EQUIP_OUT_SLOT);
  }

  public void AddRune(ItemInstanceInfo runeItemInstanceInfo) {
    m_SelectRuneItemInstanceInfoList.Add(runeItemInstanceInfo);
    Init_RuneGridItem(m_SelectRuneItemInstanceInfoList, eRuneGridItemState.SELECT_SELL_IN);

    PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.ChangeRuneGridItemState(runeItemInstanceInfo, eRuneGridItemState.SELECT_SELL_OUT_SELECTED);
  }

  public void RemoveRune(ItemInstanceInfo runeItemInstanceInfo) {
    m_SelectRuneItemInstanceInfoList.Remove(runeItemInstanceInfo);
    Init_RuneGridItem(m_SelectRuneItemInstanceInfoList, eRuneGridItemState.SELECT_SELL_IN);

    PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.ChangeRuneGridItemState(runeItemInstanceInfo, eRuneGridItemState.SELECT_SELL_OUT_UN_SELECTED);
  }

  private void Init_RuneGridItem(List<ItemInstanceInfo> runeItemInstanceInfoList, eRuneGridItemState _eRuneGridItemState) {
    // Passing true includes inactive children, so hidden items are reused instead of duplicated.
    Ui_RuneGridItem_EventHandler[] childRuneGridItemList = m_RuneGrid.GetComponentsInChildren<Ui_RuneGridItem_EventHandler>(true);

    int loopCount = 0;
    for (int i = 0; i < runeItemInstanceInfoList.Count; i++) {
      // Existing children are reused by index, and new ones are made from the prefab only for
      // extra entries. For example, with 3 children and 5 runes, children 0 to 2 are reused and 2
      // are added. If the list later holds 2 runes, children 2 to 4 are hidden.
      if (i >= childRuneGridItemList.Length) {
        GameObject runeGridItemGameObject = NGUITools.AddChild(m_RuneGrid.gameObject, m_RuneGridItemPrefab);
        if (runeGridItemGameObject != null) {
          Ui_RuneGridItem_EventHandler runeGridItem = runeGridItemGameObject.GetComponent<Ui_RuneGridItem_EventHandler>();
          if (runeGridItem != null) {
            runeGridItem.Init(this, runeItemInstanceInfoList[i], _eRuneGridItemState);
          }
        }
      }
      else {
        childRuneGridItemList[i].SelfObject.SetActive(true);
        childRuneGridItemList[i].Init(this, runeItemInstanceInfoList[i], _eRuneGridItemState);
      }
      loopCount++;
    }

    for (int i = loopCount; i < childRuneGridItemList.Length; i++) {
      childRuneGridItemList[i].SelfObject.SetActive(false);
    }

    m_RuneGrid.Reposition();

    // The labels and the sell button follow the field list, not the list passed in.
    Refresh_UI_Info();
  }

  private void Refresh_UI_Info() {
    if (m_SellCountLabel != null) {
      m_SellCountLabel.text = m_SelectRuneItemInstanceInfoList.Count.ToString();
    }

    if (m_AllSellCostLabel != null) {
      int allSellPrice = 0;
      for (int i = 0; i < m_SelectRuneItemInstanceInfoList.Count; i++) {
        // Sums Template.SellPrice over every selected rune. The sell button is enabled only when
        // at least one rune is selected.
        allSellPrice += m_SelectRuneItemInstanceInfoList[i].Template.SellPrice;
      }
      m_AllSellCostLabel.text = StringUtils.AsCurrency(allSellPrice);
    }

    if (m_SelectRuneItemInstanceInfoList.Count > 0) {
      m_SellButton.Refresh(RuneButton.eButtonState.ENABLE, false);
    }
    else {
      m_SellButton.Refresh(RuneButton.eButtonState.DISABLE, false);
    }
  }

  public void OnClick_SelectSellRuneList() {
    PARENT_HANDLER.SendSellRuneList(m_SelectRuneItemInstanceInfoList);
  }
  public void OnClick_AutoFilter() {
    // 필터링 창 띄우기
    m_UI_Troop_RuneSelectSell_AutoFilter_EventHandler.Show();
  }

  public bool IsMaxSellCount() {
    if (m_SelectRuneItemInstanceInfoList.Count >= MAX_SELL_COUNT) {
      return true;
    }
    return false;
  }
}
