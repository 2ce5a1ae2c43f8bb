/*
 * Runs the left panel of an item rank-up screen, where chosen material items fill a fixed set of
 * slots. Each material appears in two views kept in step by index: a simple grid and a detail
 * grid. Awake creates one hidden grid item per slot. _LabelInit simulates the rank-up to fill the
 * before/after labels and to set the required count and cost. AddItem and RemoveItem keep
 * m_listMaterialItemInstanceInfo aligned with both grid lists. OnClickRankUpBtn checks money,
 * plays effects and sends the request, and OnRecvRankUp clears the slots, shows a result popup and
 * re-applies the equipped part.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Hero_Rankup_LeftWindow_EventHandler : UI_Item_UpGrade_Base_EventHandler
{
  /// <summary>
  /// Slot parents, one per possible material. Awake puts one prefab instance under each, so the
  /// slot count caps how many materials can be shown.
  /// </summary>
  [SerializeField]
  private List<GameObject> m_listSimpleGridItemSlot = new List<GameObject>();
  [SerializeField]
  private List<GameObject> m_listDetailGridItemSlot = new List<GameObject>();
  [Header("[UI_Hero_Rankup_LeftWindow_EventHandler(Child)]")]
  [SerializeField]
  private GameObject m_SimpleGridItemPrefab;
  [SerializeField]
  private GameObject m_DetailGridItemPrefab;
  [SerializeField]
  private UIGrid m_Left_SimpleGridView;
  [SerializeField]
  private GameObject m_Left_DetailGridView;
  [SerializeField]
  private UILabel m_RequireCountLabel;
  [SerializeField]
  protected GameObject m_ReslutPopUpObject;
  [SerializeField]
  private UILabel m_PrevRank_Label;
  [SerializeField]
  private UILabel m_AfterRank_Label;
  [SerializeField]
  private UILabel m_PrevMaxLV_Label;
  [SerializeField]
  private UILabel m_AfterMaxLV_Label;
  [SerializeField]
  private UILabel m_PrevLV_Label;
  [SerializeField]
  private UILabel m_AfterLV_Label;
  [SerializeField]
  private GameObject m_Levelup_On_Button;
  [SerializeField]
  private GameObject m_Levelup_Off_Button;
  [SerializeField]
  private GameObject[] m_GridDisableObject;
  [SerializeField]
  private GameObject[] m_GridEnableObject;
  [SerializeField]
  private GameObject[] m_DetailGridDisableObject;
  [SerializeField]
  private GameObject[] m_DetailGridEnableObject;
  private int m_nItemCount;
  protected int m_nItemLevel;
  /// <summary>
  /// Number of materials the rank-up needs, read from the main item's template in _LabelInit.
  /// CheckGridCount and ClickRankUpBtn compare the material list against it.
  /// </summary>
  private int m_nRequireCount;
  /// <summary>
  /// Goes up in AddItem, down in RemoveItem and back to zero in RemoveleftallItem. It is shown as
  /// the first number of "(n/required)".
  /// </summary>
  private int m_nCurrentGridCount;
  /// <summary>
  /// Index i here, index i of m_listDetailGridItem and index i of m_listMaterialItemInstanceInfo
  /// all describe the same material.
  /// </summary>
  private List<Hero_Item_GridItem> m_listSimpleGridItem = new List<Hero_Item_GridItem>();
  private List<Hero_Item_GridItem> m_listDetailGridItem = new List<Hero_Item_GridItem>();

  private void Awake()
  {
    // The grid items must exist before any item is added, because AddItem indexes these lists
    // directly by the current material count.
    this._CreateSimpleGridItem();
    this._CreateDetailGridItem();
    if (this.m_PageDescToolTip == null)
      return;
    // ToString("F") gives the enum member's name, which serves as the string table key.
    this.m_PageDescToolTip.text = BaseManager<StringTable>.Instance.GetString(eHavanaStringKey.STRING_ITEM_EX_ENHANCE_TOOLTIP.ToString("F"));
  }

  private void _CreateSimpleGridItem()
  {
    foreach (GameObject slot in this.m_listSimpleGridItemSlot)
    {
      // A null child stops creation, so every later slot gets no grid item and this list ends up
      // shorter than the slot list.
      GameObject child = NGUITools.AddChild(slot, this.m_SimpleGridItemPrefab);
      if (child == null)
        break;
      Hero_Item_GridItem gridItem = child.GetComponent<Hero_Item_GridItem>();
      this.m_listSimpleGridItem.Add(gridItem);
      // Stays hidden until RefreshLeftView activates the slots that hold an item.
      gridItem.gameObject.SetActive(false);
    }
  }

  private void _CreateDetailGridItem()
  {
    foreach (GameObject slot in this.m_listDetailGridItemSlot)
    {
      GameObject child = NGUITools.AddChild(slot, this.m_DetailGridItemPrefab);
      if (child == null)
        break;
      Hero_Item_GridItem gridItem = child.GetComponent<Hero_Item_GridItem>();
      this.m_listDetailGridItem.Add(gridItem);
      gridItem.gameObject.SetActive(false);
    }
  }

  public override void Refresh()
  {
    base.Refresh();
    // The on button shows only when the material count exactly equals the template's requirement.
    // For example, with a requirement of 3 and two items added, the off button is shown. Each
    // early return skips only the off button when it is unassigned.
    if (this.m_listMaterialItemInstanceInfo.Count == this.MAIN_ITEM_INSTANCE.Template.RankupRequireItemCount)
    {
      if (this.m_Levelup_On_Button != null)
        this.m_Levelup_On_Button.SetActive(true);
      if (this.m_Levelup_Off_Button == null)
        return;
      this.m_Levelup_Off_Button.SetActive(false);
    }
    else
    {
      if (this.m_Levelup_On_Button != null)
        this.m_Levelup_On_Button.SetActive(false);
      if (this.m_Levelup_Off_Button == null)
        return;
      this.m_Levelup_Off_Button.SetActive(true);
    }
  }

  protected override void _LabelInit()
  {
    if (this.MAIN_ITEM_INSTANCE == null)
      return;
    // The simulated post-rank-up item drives every "after" label. If it is null, nothing below
    // runs, and the require count and cost keep their old values.
    this.m_MainItemUpGradSimulInfo = this.MAIN_ITEM_INSTANCE.SimulateRankUp();
    if (this.m_MainItemUpGradSimulInfo == null)
      return;
    int prevMaxLevel = this.MAIN_ITEM_INSTANCE.LEVEL_DATA.GetMaxLevel();
    int afterMaxLevel = this.m_MainItemUpGradSimulInfo.LEVEL_DATA.GetMaxLevel();
    int prevRank = this.MAIN_ITEM_INSTANCE.Template.ItemRank;
    ItemUIData prevUIData = BaseManager<ItemManager>.Instance.GetUIData(this.MAIN_ITEM_INSTANCE.Template);
    int afterRank = this.m_MainItemUpGradSimulInfo.Template.ItemRank;
    ItemUIData afterUIData = BaseManager<ItemManager>.Instance.GetUIData(this.m_MainItemUpGradSimulInfo.Template);
    // White is the fallback when the item manager has no UI data for a template.
    Color prevFontColor = Color.white;
    if (prevUIData != null)
      prevFontColor = prevUIData.FONT_COLOR;
    Color afterFontColor = Color.white;
    if (afterUIData != null)
      afterFontColor = afterUIData.FONT_COLOR;
    if (this.m_PrevRank_Label != null)
    {
      // The key is built from the rank number; rank 4 gives "STRING_RANK_4".
      string str = BaseManager<StringTable>.Instance.GetString("STRING_RANK_" + prevRank.ToString());
      this.m_PrevRank_Label.color = prevFontColor;
      this.m_PrevRank_Label.text = str;
    }
    if (this.m_AfterRank_Label != null)
    {
      string str = BaseManager<StringTable>.Instance.GetString("STRING_RANK_" + afterRank.ToString());
      this.m_AfterRank_Label.color = afterFontColor;
      this.m_AfterRank_Label.text = str;
    }
    if (this.m_PrevMaxLV_Label != null)
      this.m_PrevMaxLV_Label.text = prevMaxLevel.ToString();
    if (this.m_AfterMaxLV_Label != null)
      this.m_AfterMaxLV_Label.text = afterMaxLevel.ToString();
    if (this.m_PrevLV_Label != null)
      this.m_PrevLV_Label.text = this.MAIN_ITEM_INSTANCE.ItemLevel.ToString();
    if (this.m_AfterLV_Label != null)
      this.m_AfterLV_Label.text = this.m_MainItemUpGradSimulInfo.ItemLevel.ToString();
    // These two values set the slot placeholders below and the text in _RefreshLabel.
    this.m_nRequireCount = this.MAIN_ITEM_INSTANCE.Template.RankupRequireItemCount;
    this.m_AddCost = this.MAIN_ITEM_INSTANCE.Template.RankupRequireWealthCost;
    // The first pass gives every slot its disabled look. The second enables the first
    // m_nRequireCount slots. With 5 slots and a requirement of 3, slots 0–2 are enabled and 3–4
    // disabled. Length checks let the requirement exceed the array size. The enable array is
    // touched only when the disable array is assigned.
    if (this.m_GridDisableObject != null)
    {
      for (int index = 0; index < this.m_GridDisableObject.Length; ++index)
      {
        if (this.m_GridDisableObject[index] != null)
          this.m_GridDisableObject[index].SetActive(true);
        if (this.m_GridEnableObject != null && this.m_GridEnableObject.Length > index && this.m_GridEnableObject[index] != null)
          this.m_GridEnableObject[index].SetActive(false);
      }
      for (int index = 0; index < this.m_nRequireCount; ++index)
      {
        if (this.m_GridDisableObject.Length > index && this.m_GridDisableObject[index] != null)
          this.m_GridDisableObject[index].SetActive(false);
        if (this.m_GridEnableObject != null && this.m_GridEnableObject.Length > index && this.m_GridEnableObject[index] != null)
          this.m_GridEnableObject[index].SetActive(true);
      }
    }
    // Same two-pass placeholder setup, for the detail view's arrays.
    if (this.m_DetailGridDisableObject != null)
    {
      for (int index = 0; index < this.m_DetailGridDisableObject.Length; ++index)
      {
        if (this.m_DetailGridDisableObject[index] != null)
          this.m_DetailGridDisableObject[index].SetActive(true);
        if (this.m_DetailGridEnableObject != null && this.m_DetailGridEnableObject.Length > index && this.m_DetailGridEnableObject[index] != null)
          this.m_DetailGridEnableObject[index].SetActive(false);
      }
      for (int index = 0; index < this.m_nRequireCount; ++index)
      {
        if (this.m_DetailGridDisableObject.Length > index && this.m_DetailGridDisableObject[index] != null)
          this.m_DetailGridDisableObject[index].SetActive(false);
        if (this.m_DetailGridEnableObject != null && this.m_DetailGridEnableObject.Length > index && this.m_DetailGridEnableObject[index] != null)
          this.m_DetailGridEnableObject[index].SetActive(true);
      }
    }
    this._RefreshLabel();
  }

  protected override void _RefreshLabel()
  {
    if (this.m_RequireCostColorEventHandler != null)
    {
      // Hands the current cost to the color handler and refreshes it.
      this.m_RequireCostColorEventHandler.SetWealthItem(1, (int) this.m_AddCost, true);
      this.m_RequireCostColorEventHandler.Refresh();
    }
    if (this.m_RequireCostLabel != null)
      this.m_RequireCostLabel.text = string.Format("x{0}", this.m_AddCost);
    if (this.m_RequireCountLabel == null)
      return;
    // Two of three materials shows "(2/3)".
    this.m_RequireCountLabel.text = string.Format("({0}/{1})", this.m_nCurrentGridCount, this.m_nRequireCount);
  }

  /// <summary>
  /// The item is appended, and the grid item at the old count receives it, so slot order matches
  /// list order. Both views get the same instance and the same click callback. There is no bounds
  /// check here; fullness is reported separately by CheckGridCount. The method returns true in
  /// every case.
  /// </summary>
  public override bool AddItem(ItemInstanceInfo _ClickedItem, int SelectedCount = 0)
  {
    int count = this.m_listMaterialItemInstanceInfo.Count;
    this.m_listMaterialItemInstanceInfo.Add(_ClickedItem);
    Hero_Item_GridItem simpleGridItem = this.m_listSimpleGridItem[count];
    simpleGridItem.SetEventFunc(new Action<Hero_Item_GridItem>(this.SelectedItem));
    simpleGridItem.SelectedCount = SelectedCount;
    simpleGridItem.ITEM_INSTANCE = _ClickedItem;
    simpleGridItem.DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;
    this.m_listSimpleGridItem[count] = simpleGridItem;
    Hero_Item_GridItem detailGridItem = this.m_listDetailGridItem[count];
    detailGridItem.SetEventFunc(new Action<Hero_Item_GridItem>(this.SelectedItem));
    detailGridItem.SelectedCount = SelectedCount;
    detailGridItem.ITEM_INSTANCE = _ClickedItem;
    detailGridItem.DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;
    // The counter must rise before Refresh and _RefreshLabel read it. RefreshLeftView then
    // activates the newly filled slot.
    ++this.m_nCurrentGridCount;
    this.Refresh();
    this._RefreshLabel();
    this.RefreshLeftView();
    return true;
  }

  public override void RefreshLeftView()
  {
    // GRID_MODE 0 selects the simple view and any other value the detail view. This method only
    // activates filled slots; RemoveItem and RemoveleftallItem do the hiding.
    if ((int) this.GRID_MODE == 0)
    {
      ((Component) this.m_Left_SimpleGridView).gameObject.SetActive(true);
      this.m_Left_DetailGridView.SetActive(false);
      for (int index = 0; index < this.m_listSimpleGridItem.Count; ++index)
      {
        if (this.m_listSimpleGridItem[index].ITEM_INSTANCE != null)
          this.m_listSimpleGridItem[index].SelfObject.SetActive(true);
      }
    }
    else
    {
      ((Component) this.m_Left_SimpleGridView).gameObject.SetActive(false);
      this.m_Left_DetailGridView.SetActive(true);
      for (int index = 0; index < this.m_listDetailGridItem.Count; ++index)
      {
        if (this.m_listDetailGridItem[index].ITEM_INSTANCE != null)
          this.m_listDetailGridItem[index].SelfObject.SetActive(true);
      }
    }
  }

  /// <summary>
  /// Clicking a filled slot deselects that material. It is handed to the main handler as its
  /// target, its selection flag is cleared through that target, and it is removed here. Then the
  /// main handler is notified with CallRemoveItem(0). The target must be assigned before its flag
  /// is cleared.
  /// </summary>
  public void SelectedItem(Hero_Item_GridItem handler)
  {
    if (handler == null || this.m_LevelupMainEventHandler == null)
      return;
    this.m_LevelupMainEventHandler.TARGET_ITEM_INSTANCE = handler.ITEM_INSTANCE;
    this.m_LevelupMainEventHandler.CHARINSTANCE_DATA = handler.CHARACTER_INSTANCE_DATA;
    this.m_LevelupMainEventHandler.TARGET_ITEM_INSTANCE.MATERIAL_SELECTED = false;
    this.RemoveItem(handler.ITEM_INSTANCE);
    this.m_LevelupMainEventHandler.CallRemoveItem(0);
  }

  private void OnDestroy()
  {
    // Clears MATERIAL_SELECTED on every material still listed, so the flag does not outlive this
    // panel.
    if (this.m_listMaterialItemInstanceInfo.Count == 0)
      return;
    for (int index = 0; index < this.m_listMaterialItemInstanceInfo.Count; ++index)
    {
      if (this.m_listMaterialItemInstanceInfo[index] != null)
        this.m_listMaterialItemInstanceInfo[index].MATERIAL_SELECTED = false;
    }
  }

  public override void CloseWindow()
  {
    // Same flag clearing as OnDestroy, done before the main handler closes the window.
    if (this.m_listMaterialItemInstanceInfo.Count != 0)
    {
      for (int index = 0; index < this.m_listMaterialItemInstanceInfo.Count; ++index)
      {
        if (this.m_listMaterialItemInstanceInfo[index] != null)
          this.m_listMaterialItemInstanceInfo[index].MATERIAL_SELECTED = false;
      }
    }
    this.m_LevelupMainEventHandler.CloseWindow();
  }

  public override void RemoveItem(ItemInstanceInfo _ClickedItem)
  {
    // Linear search by reference for the clicked material's position.
    int index = 0;
    foreach (ItemInstanceInfo itemInstanceInfo in this.m_listMaterialItemInstanceInfo)
    {
      if (itemInstanceInfo == _ClickedItem)
        break;
      ++index;
    }
    this.m_listMaterialItemInstanceInfo.RemoveAt(index);
    // Shifts each later slot's content one place left in both views, then clears and hides the
    // slot at the new count, which was the last filled one. With materials A, B, C and B removed
    // (index 1), slot 1 takes C and slot 2 is emptied.
    if (index != this.m_listDetailGridItem.Count || this.m_listMaterialGridItemInfo.Count != 0)
    {
      // This alias is the same list, so reads and writes hit one list. That works because each
      // step reads the entry one ahead of the one it writes.
      List<Hero_Item_GridItem> detailGridItems = this.m_listDetailGridItem;
      // The loop stops before the last grid item because each step reads index + 1.
      for (int index1 = index; index1 < this.m_listDetailGridItem.Count && index1 != this.m_listDetailGridItem.Count - 1; ++index1)
      {
        this.m_listDetailGridItem[index1].SelectedCount = detailGridItems[index1 + 1].SelectedCount;
        this.m_listDetailGridItem[index1].ITEM_INSTANCE = detailGridItems[index1 + 1].ITEM_INSTANCE;
        this.m_listDetailGridItem[index1].DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;
      }
      this.m_listDetailGridItem[this.m_listMaterialItemInstanceInfo.Count].SelfObject.SetActive(false);
      this.m_listDetailGridItem[this.m_listMaterialItemInstanceInfo.Count].ITEM_INSTANCE = (ItemInstanceInfo) null;
      List<Hero_Item_GridItem> simpleGridItems = this.m_listSimpleGridItem;
      for (int index2 = index; index2 < this.m_listSimpleGridItem.Count && index2 != this.m_listSimpleGridItem.Count - 1; ++index2)
      {
        this.m_listSimpleGridItem[index2].SelectedCount = simpleGridItems[index2 + 1].SelectedCount;
        this.m_listSimpleGridItem[index2].ITEM_INSTANCE = simpleGridItems[index2 + 1].ITEM_INSTANCE;
        this.m_listSimpleGridItem[index2].DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;
      }
      this.m_listSimpleGridItem[this.m_listMaterialItemInstanceInfo.Count].SelfObject.SetActive(false);
      this.m_listSimpleGridItem[this.m_listMaterialItemInstanceInfo.Count].ITEM_INSTANCE = (ItemInstanceInfo) null;
    }
    // RefreshLeftView is not needed here, since the emptied slot was already hidden above.
    --this.m_nCurrentGridCount;
    this.Refresh();
    this._RefreshLabel();
  }

  /// <summary>
  /// The argument is ignored. The result is true once the material count has reached the
  /// requirement.
  /// </summary>
  public override bool CheckGridCount(ItemInstanceInfo _ClickedItem)
  {
    bool isFull = false;
    if (this.m_listMaterialItemInstanceInfo.Count >= this.m_nRequireCount)
      isFull = true;
    return isFull;
  }

  /// <summary>
  /// Matches by reference, not by item id or template.
  /// </summary>
  public override bool CheckItem(ItemInstanceInfo _ClickedItem)
  {
    bool found = false;
    foreach (ItemInstanceInfo itemInstanceInfo in this.m_listMaterialItemInstanceInfo)
    {
      if (itemInstanceInfo == _ClickedItem)
      {
        found = true;
        break;
      }
    }
    return found;
  }

  private void GridObjectActiveControl(int nIndex, bool bActive)
  {
    if (this.m_GridDisableObject.Length < nIndex || this.m_DetailGridDisableObject.Length < nIndex)
      return;
  }

  /// <summary>
  /// Camera events are masked first, so input is blocked while the effect coroutine runs. After it
  /// finishes, the count is checked again. The main item is copied before the request, and
  /// OnRecvRankUp is passed by name as the reply handler.
  /// </summary>
  private IEnumerator ClickRankUpBtn()
  {
    this.SetCameraEventMaskNothing();
    yield return this.StartCoroutine(this.ShowRankUpEffect());
    if (this.m_listMaterialItemInstanceInfo.Count < this.m_nRequireCount)
      yield break;
    this._CopyItem(this.MAIN_ITEM_INSTANCE);
    BaseManager<NetworkManager>.Instance.SendRankupItem(this.CHARINSTANCE_DATA, this.MAIN_ITEM_INSTANCE, this.m_listMaterialItemInstanceInfo, this, "OnRecvRankUp");
  }

  public void OnClickRankUpBtn()
  {
    // The money check comes before any effect or request. Too little money only shows a popup.
    if (BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY) < this.m_AddCost)
      this.ShowPopUp_NotEnoughMoney();
    else
      this.StartCoroutine(this.ClickRankUpBtn());
  }

  /// <summary>
  /// Slots are cleared first, then the right view and button state are refreshed.
  /// MAIN_ITEM_INSTANCE is replaced with the newly created item from the user's data set. The
  /// result popup gets the previous snapshot and the new item. RefreshEquip uses the new item, and
  /// camera input is restored last.
  /// </summary>
  public void OnRecvRankUp()
  {
    this.RemoveleftallItem();
    this.m_LevelupMainEventHandler.RefreshRightView();
    this.Refresh();
    if (this.MAIN_GRIDITEM != null)
      this.MAIN_GRIDITEM.Refresh();
    this.MAIN_ITEM_INSTANCE = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItem;
    if (this.m_ReslutPopUpObject != null)
    {
      GameObject child = NGUITools.AddChild((GameObject) null, this.m_ReslutPopUpObject);
      if (child != null)
      {
        UI_Hero_RankUp_Result_EventHandler resultPopup = child.GetComponent<UI_Hero_RankUp_Result_EventHandler>();
        if (resultPopup != null)
        {
          resultPopup.ParentHandler = this;
          resultPopup.Init(this.m_prevItemInstanceInfo, this.MAIN_ITEM_INSTANCE);
        }
      }
    }
    this.RefreshEquip();
    this.RestoreCameraEventMask();
  }

  public void RefreshEquip()
  {
    // Looks up the character's item in the same sub type slot as the main item. It then sends a
    // use-item event, with Temp_Bool1 set, to each of the character's objects. Nothing is sent if
    // there are no objects or no part item.
    ItemInstanceInfo partItem = this.CHARINSTANCE_DATA.GetPartItem(this.MAIN_ITEM_INSTANCE.Template.ItemSubType);
    HaObject[] haObjects = BaseManager<HaObjectManager>.Instance.GetObject(this.CHARINSTANCE_DATA);
    if (haObjects == null)
      return;
    for (int index = 0; index < haObjects.Length; ++index)
    {
      HaObject haObject = haObjects[index];
      if (haObject != null && partItem != null)
      {
        stGetCustomData customData = new stGetCustomData();
        customData.Temp_Object1 = (object) partItem;
        customData.Temp_Bool1 = true;
        BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_USE_ITEM, customData);
      }
    }
  }

  private void RemoveleftallItem()
  {
    // The list and counter reset first. Each slot in both views then has its item's flags cleared,
    // its contents emptied and its object hidden.
    this.m_listMaterialItemInstanceInfo.Clear();
    this.m_nCurrentGridCount = 0;
    for (int index = 0; index < this.m_listSimpleGridItem.Count; ++index)
    {
      if (this.m_listSimpleGridItem[index].ITEM_INSTANCE != null)
      {
        this.m_listSimpleGridItem[index].ITEM_INSTANCE.MATERIAL_SELECTED = false;
        this.m_listSimpleGridItem[index].bSELECTED = false;
      }
      this.m_listSimpleGridItem[index].ITEM_INSTANCE = (ItemInstanceInfo) null;
      this.m_listSimpleGridItem[index].SelectedCount = 0;
      this.m_listSimpleGridItem[index].SelfObject.SetActive(false);
    }
    for (int index = 0; index < this.m_listDetailGridItem.Count; ++index)
    {
      if (this.m_listDetailGridItem[index].ITEM_INSTANCE != null)
      {
        this.m_listDetailGridItem[index].ITEM_INSTANCE.MATERIAL_SELECTED = false;
        this.m_listDetailGridItem[index].bSELECTED = false;
      }
      this.m_listDetailGridItem[index].ITEM_INSTANCE = (ItemInstanceInfo) null;
      this.m_listDetailGridItem[index].SelectedCount = 0;
      this.m_listDetailGridItem[index].SelfObject.SetActive(false);
    }
  }

  private IEnumerator ShowRankUpEffect()
  {
    // Adds one effect to each active slot of the current view, 0.1 s apart. Then it spawns the
    // main effect at m_MainItemPos and waits frame by frame until that object is destroyed, since
    // Unity treats a destroyed GameObject as null. With no main effect prefab, it ends right after
    // the slot effects.
    float delayTime = 0.1f;
    if ((int) this.GRID_MODE == 0)
    {
      if (this.m_GridEffectPrefab != null)
      {
        for (int index = 0; index < this.m_listSimpleGridItem.Count; ++index)
        {
          if (((Component) this.m_listSimpleGridItem[index]).gameObject.activeSelf)
          {
            NGUITools.AddChild(((Component) this.m_listSimpleGridItem[index]).gameObject, this.m_GridEffectPrefab);
            yield return new WaitForSeconds(delayTime);
          }
        }
      }
    }
    else if (this.m_GridEffectPrefab != null)
    {
      for (int index = 0; index < this.m_listDetailGridItem.Count; ++index)
      {
        if (((Component) this.m_listDetailGridItem[index]).gameObject.activeSelf)
        {
          NGUITools.AddChild(((Component) this.m_listDetailGridItem[index]).gameObject, this.m_GridEffectPrefab);
          yield return new WaitForSeconds(delayTime);
        }
      }
    }
    GameObject detailGridEffect = (GameObject) null;
    if (this.m_DetailGridEffectPrefab != null)
      detailGridEffect = NGUITools.AddChild(this.m_MainItemPos, this.m_DetailGridEffectPrefab);
    while (detailGridEffect != null)
      yield return null;
  }
}
