/*
 * Runs a rune rank-up popup built on a fixed list of slot items. The first rune placed becomes the
 * rank-up target, and every later rune is a material. When the first rune is placed, its template
 * sets how many materials and how much gold the rank-up needs, and the parent's inventory is
 * refreshed against that target. Removing the target clears every slot. The rank-up button turns
 * on once enough materials are in place, and OnClick_RankUp checks again, showing popups, before
 * it hands the target and the materials to the parent's SendRankUpRune. Init must run first,
 * because later calls use PARENT_HANDLER.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ui_Troop_RuneRankUp_EventHandler : BasePopup, ITroopRune {
  public List<Ui_Troop_RuneSlot_GridItem_EventHandler> m_RuneSlotGridItemList;
  public RuneButton m_RankUpButton;
  public UILabel m_ToolTip;

  /// <summary>
  /// Set only in AddRune_First from the target's template, and 0 until then. Clearing the slots
  /// does not reset it, so it keeps its value until the next first rune is placed.
  /// </summary>
  private int m_RankUpRequireItemCount;
  private int m_RankUpRequireGoldCost;

  protected override void Refresh() {
  }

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
    Init_RuneSlotGridItem();

    if (m_ToolTip != null) {
      m_ToolTip.text = BaseManager<StringTable>.Instance.GetString(eHavanaStringKey.STRING_RUNE_RANKUP_TIP.ToString("F"));
    }
  }

  /// <summary>
  /// Sets each slot's state to OPEN directly, without calling the slot's Init, then refreshes the
  /// slot. The button goes to DISABLE with no cost shown.
  /// </summary>
  public void Init_RuneSlotGridItem() {
    for (int i = 0; i < m_RuneSlotGridItemList.Count; i++) {
      m_RuneSlotGridItemList[i].m_eRuneSlotState = eRuneSlotState.OPEN;
      m_RuneSlotGridItemList[i].Refresh();
    }
    m_RankUpButton.Refresh(RuneButton.eButtonState.DISABLE, false);
  }

  /// <summary>
  /// Fills the first OPEN slot in list order, so with every slot open the rune lands in slot 0 and
  /// becomes the target. If no slot is OPEN, nothing is placed, but the button check below still
  /// runs.
  /// </summary>
  public void AddRune(ItemInstanceInfo itemInstanceInfo) {
    for (int i = 0; i < m_RuneSlotGridItemList.Count; i++) {
      if (m_RuneSlotGridItemList[i].m_eRuneSlotState == eRuneSlotState.OPEN) {
        m_RuneSlotGridItemList[i].Init(this, eRuneSlotState.RANKUP_EQUIPED_RUNE);
        m_RuneSlotGridItemList[i].Init_ItemInstanceInfo(itemInstanceInfo);
        m_RuneSlotGridItemList[i].Refresh();

        // This runs after the slot is marked, so IsFirstRune sees one less OPEN slot. With 5 slots
        // it finds 4 open, 4 == 5 - 1, and returns true.
        if (IsFirstRune()) {
          AddRune_First(itemInstanceInfo);
        }

        PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.ChangeRuneGridItemState(itemInstanceInfo, eRuneGridItemState.RANKUP_OUT_SLOT_SELECTED);
        break;
      }
    }

    // This is a silent check, and it only ever enables the button. With a required count of 3, the
    // button turns on once three non-target slots are filled.
    if (IsRankUpConditionCount(false)) {
      m_RankUpButton.RequireMoneyCount = m_RankUpRequireGoldCost;
      m_RankUpButton.Refresh(RuneButton.eButtonState.ENABLE, true);
    }
  }

  /// <summary>
  /// Returns true when exactly one slot is not OPEN.
  /// </summary>
  private bool IsFirstRune() {
    int nullCount = 0;
    for (int i = 0; i < m_RuneSlotGridItemList.Count; i++) {
      if (m_RuneSlotGridItemList[i].m_eRuneSlotState == eRuneSlotState.OPEN) {
        nullCount++;
      }
    }
    return nullCount == m_RuneSlotGridItemList.Count - 1;
  }

  private void AddRune_First(ItemInstanceInfo itemInstanceInfo) {
    PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.Refresh_RuneGridItem_RankUp_Condition(itemInstanceInfo);
    PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.Init_Panel();

    // If the template is not a RuneItemTemplate, the required count and the gold cost keep their
    // previous values.
    RuneItemTemplate targetRuneItemTemplate = itemInstanceInfo.Template as RuneItemTemplate;
    if (targetRuneItemTemplate != null) {
      m_RankUpRequireItemCount = targetRuneItemTemplate.RankupRequireItemCount;
      m_RankUpRequireGoldCost = targetRuneItemTemplate.RankupRequireWealthCost;
    }
  }

  public void RemoveRune(ItemInstanceInfo itemInstanceInfo) {
    for (int i = 0; i < m_RuneSlotGridItemList.Count; i++) {
      // A slot matches only if it is filled and its item compares equal with == to the given
      // instance.
      if (m_RuneSlotGridItemList[i].m_eRuneSlotState == eRuneSlotState.RANKUP_EQUIPED_RUNE && m_RuneSlotGridItemList[i].ITEM_INSTANCE_INFO == itemInstanceInfo) {
        m_RuneSlotGridItemList[i].Init(this, eRuneSlotState.OPEN);
        m_RuneSlotGridItemList[i].Refresh();

        PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.ChangeRuneGridItemState(itemInstanceInfo, eRuneGridItemState.RANKUP_OUT_SLOT_UN_SELECTED);
        // Removing the target reopens every slot and resets the inventory by max rank. Removing a
        // material only leaves a gap, and the next AddRune fills that gap first.
        if (i == 0) {
          Init_RuneSlotGridItem();
          PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.Refresh_RuneGridItem_RankUp_MaxRank(eRuneGridItemState.RANKUP_OUT_SLOT_UN_SELECTED);
        }

        break;
      }
    }

    // This only disables the button. Enabling happens in AddRune.
    if (!IsRankUpConditionCount(false)) {
      m_RankUpButton.Refresh(RuneButton.eButtonState.DISABLE, false);
    }
  }

  public bool IsRankUpRuneSlotFull() {
    for (int i = 0; i < m_RuneSlotGridItemList.Count; i++) {
      if (m_RuneSlotGridItemList[i].m_eRuneSlotState == eRuneSlotState.OPEN) {
        return false;
      }
    }
    return true;
  }

  public void OnClick_Close() {
    DeleteSelfObject();
  }

  /// <summary>
  /// Puts the parent back to no rune window, shows the slot panel and, if present, the stat panel
  /// again. It then empties the slots and returns the inventory items to the EQUIP_OUT_SLOT state.
  /// </summary>
  public override void DisableFunc() {
    base.DisableFunc();

    PARENT_HANDLER.SetTweenReverse();
    PARENT_HANDLER.RUNE_WINDOW_TPYE = eRuneWindowType.NONE;
    PARENT_HANDLER.m_Ui_Troop_RuneSlot_EventHandler.SelfObject.SetActive(true);
    if (PARENT_HANDLER.m_Ui_Troop_RuneStatInfo_EventHandler != null) {
      PARENT_HANDLER.m_Ui_Troop_RuneStatInfo_EventHandler.SelfObject.SetActive(true);
    }

    Init_RuneSlotGridItem();
    PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.Refresh_RuneGridItem(eRuneGridItemState.EQUIP_OUT_SLOT);
  }

  public void OnClick_RankUp() {
    // The checks run in order: material count, then gold, then the target, and each failure stops
    // the request. For example, with 900 gold and a cost of 1000, the gold popup shows and nothing
    // is sent.
    if (!IsRankUpConditionCount(true)) {
      return;
    }
    if (!IsRankUpConditionGoldCost(true)) {
      return;
    }

    ItemInstanceInfo targetRuneItemInstanceInfo = GetRankUpEquipedRuneTargetItemInstanceInfo();
    if (targetRuneItemInstanceInfo == null) {
      return;
    }

    PARENT_HANDLER.SendRankUpRune(targetRuneItemInstanceInfo, GetRankUpEquipedRuneItemInstanceInfoList());
  }

  #region GETTER

  /// <summary>
  /// Collects the filled slots after index 0, in slot order, and skips open gaps.
  /// </summary>
  public List<ItemInstanceInfo> GetRankUpEquipedRuneItemInstanceInfoList() {
    List<ItemInstanceInfo> runeItemInstanceInfoList = new List<ItemInstanceInfo>();
    for (int i = 0; i < m_RuneSlotGridItemList.Count; i++) {
      if (m_RuneSlotGridItemList[i].m_eRuneSlotState == eRuneSlotState.RANKUP_EQUIPED_RUNE) {
        if (i == 0) {
          continue; // Rank up target
        }
        runeItemInstanceInfoList.Add(m_RuneSlotGridItemList[i].ITEM_INSTANCE_INFO);
      }
    }
    return runeItemInstanceInfoList;
  }

  /// <summary>
  /// Returns null if the list is empty, if slot 0 is null, or if slot 0 holds no rune.
  /// </summary>
  public ItemInstanceInfo GetRankUpEquipedRuneTargetItemInstanceInfo() {
    ItemInstanceInfo targetItemInstanceInfo = null;
    if (m_RuneSlotGridItemList.Count > 0 && m_RuneSlotGridItemList[0] != null && m_RuneSlotGridItemList[0].m_eRuneSlotState == eRuneSlotState.RANKUP_EQUIPED_RUNE) {
      targetItemInstanceInfo = m_RuneSlotGridItemList[0].ITEM_INSTANCE_INFO;
    }
    return targetItemInstanceInfo;
  }

  public bool IsRankUpConditionCount(bool popupMessage) {
    List<ItemInstanceInfo> runeItemInstanceInfoList = GetRankUpEquipedRuneItemInstanceInfoList();
    // At least one material is always needed, even when the required count is 0.
    if (runeItemInstanceInfoList.Count <= 0) {
      if (popupMessage) {
        BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_CONDITION_UNSATISFIED"), null);
      }
      return false;
    }
    if (runeItemInstanceInfoList.Count < m_RankUpRequireItemCount) {
      if (popupMessage) {
        BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_CONDITION_UNSATISFIED"), null);
      }
      return false;
    }
    return true;
  }

  public bool IsRankUpConditionGoldCost(bool popupMessage) {
    List<ItemInstanceInfo> runeItemInstanceInfoList = GetRankUpEquipedRuneItemInstanceInfoList();
    if (runeItemInstanceInfoList.Count <= 0) {
      if (popupMessage) {
        BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_CONDITION_UNSATISFIED"), null);
      }
      return false;
    }
    int userGold = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY);
    // The cost comes from the target's template. Gold equal to the cost passes.
    if (userGold < m_RankUpRequireGoldCost) {
      if (popupMessage) {
        BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_RANKUP_NOT_ENOUGH_GOLD"), null);
      }
      return false;
    }
    return true;
  }
  #endregion
}
