using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Coordinates the rune screen for one character: it holds the sub-panels and popups, switches
/// which panels are visible for the equip, sell, compound and rank-up flows, and sends rune
/// requests to the network manager, refreshing the views when each reply arrives.
/// </summary>
public class Troop_Rune_EventHandler : CacheObject
{
    /// <summary>
    /// The slot, inventory, compound, rank-up and select-sell handlers are dereferenced without
    /// null checks in Refresh and the Show_ methods, so they must be assigned; only the stat-info
    /// handler is treated as optional.
    /// </summary>
    public Ui_Troop_RuneSlot_EventHandler m_Ui_Troop_RuneSlot_EventHandler;
    public Ui_Troop_RuneStatInfo_EventHandler m_Ui_Troop_RuneStatInfo_EventHandler;
    public Ui_Troop_RuneInventory_EventHandler m_Ui_Troop_RuneInventory_EventHandler;
    public Ui_Troop_RuneCompound_EventHandler m_Ui_Troop_RuneCompound_EventHandler;
    public Ui_Troop_RuneRankUp_EventHandler m_Ui_Troop_RuneRankUp_EventHandler;
    public Ui_Troop_RuneSelectSell_EventHandler m_Ui_Troop_RuneSelectSell_EventHandler;

    [Header("[PopUp]")]
    public Ui_Troop_Rune_Default_Popup_EventHandler m_Ui_Troop_Rune_Default_Popup_EventHandler;
    public Ui_Troop_Rune_CompoundResult_Popup_EventHandler m_Ui_Troop_Rune_CompoundResult_Popup_EventHandler;
    public Ui_Troop_Rune_RankUpResult_Popup_EventHandler m_Ui_Troop_Rune_RankUpResult_Popup_EventHandler;
    public Ui_Troop_Rune_Sell_Popup_EventHandler m_Ui_Troop_Rune_Sell_Popup_EventHandler;
    public Ui_Troop_Rune_UnEquip_Popup_EventHandler m_Ui_Troop_Rune_UnEquip_Popup_EventHandler;
    /// <summary>
    /// Used by Show_LongPressInfo_Popup for the preview shown when a rune grid item is held.
    /// </summary>
    public UI_Troop_Rune_LongPress_Info_Popup m_Ui_Troop_Rune_LongPressInfo_Popup_EnvenHandler;

    public TweenPosition m_RuneSlotAndStatInfoInventory;

    /// <summary>
    /// 현재 캐릭터 인스턴스 데이타
    /// </summary>
    public CharacterInstanceData CHARACTER_INST_DATA
    {
        get;
        set;
    }

    /// <summary>
    /// The sort type is only stored here; other code reads and writes it through RuneSortType.
    /// </summary>
    private eRuneSortType m_runeSortType;
    public eRuneSortType RuneSortType { get { return m_runeSortType; } set { m_runeSortType = value; } }

    /// <summary>
    /// Filled from the parent Prefab_Info in both Init overloads; PriorityUICamera is taken from
    /// the same camera object.
    /// </summary>
    public Camera PriorityCamera;
    public UICamera PriorityUICamera;

    /// <summary>
    /// 이 장비 intentory로 붙을 UI_Troop_EventHandler
    /// </summary>
    public UI_Troop_Rune_EventHandler UI_TROOP_RUNE_EVENTHANDLER
    {
        get;
        set;
    }

    // 장착 rune 변경시마다 스탯계산을 해주느데에 비효율적이라 외부 보관
    private Dictionary<int, string> m_DicChangedEquipRuneUUID = new Dictionary<int, string>();
    /// <summary>
    /// Maps rune slot number (1 to 8) to the UUID of the rune equipped there, as captured by the
    /// last snapshot; BackButtonSendRuneEquipList and SendEquipItemRuneList send it to the server.
    /// </summary>
    public Dictionary<int, string> DicChangedEquipRuneUUID { get { return m_DicChangedEquipRuneUUID; } }

    /// <summary>
    /// 현재 활성화된 메인 뷰 윈도우 타입.
    /// </summary>
    public eRuneWindowType RUNE_WINDOW_TPYE;
   
    /// <summary>
    /// Full initialisation for a newly chosen character: it stores the character, takes a fresh
    /// slot snapshot, rebuilds every panel and can move the inventory back to its default position.
    /// </summary>
    public void Init( 
        CharacterInstanceData characterInstanceData,bool bRefreshInventorySize = true)
    {
        // A null character leaves all earlier state unchanged, including the previous
        // CHARACTER_INST_DATA and snapshot.
        if (characterInstanceData == null)
        {
            return;
        }

        // Refresh and every request method below read this property, so it must be set before they
        // run.
        CHARACTER_INST_DATA = characterInstanceData;
        
        // 현재 active 되어있는 parentCamera를 얻어옴.
        Prefab_Info prefab_Info = this.SelfObject.GetComponentInParent<Prefab_Info>();
        // Without a Prefab_Info parent, the camera fields keep whatever values they had before.
        if (prefab_Info != null)
        {
            this.PriorityCamera = prefab_Info.GetCamera();
            this.PriorityUICamera = this.PriorityCamera.GetComponent<UICamera>();
        }

        // 변경된 장착 rune 정보 저장
        m_DicChangedEquipRuneUUID.Clear();
        // The snapshot is cleared just above and rebuilt here, so slots that are now empty drop
        // out of it.
        if (characterInstanceData != null)
        {
            // Slots are numbered 1 to 8. For example, runes in slots 1 and 3 only give the entries
            // {1: uuid, 3: uuid}.
            for (int cnt = 1; cnt < 9; ++cnt)
            {
                ItemInstanceInfo itemInstanceInfo = characterInstanceData.GetEquipedRuneItemInstanceInfo(cnt);
                if (itemInstanceInfo != null)
                {
                    // Each slot is visited once per pass, so this check only matters if the
                    // dictionary already held that key.
                    if (!m_DicChangedEquipRuneUUID.ContainsKey(cnt))
                    {
                        m_DicChangedEquipRuneUUID.Add(cnt, itemInstanceInfo.UUID);
                    }
                }
            }
        }
        
        // Refresh reinitialises every sub-panel with the character stored above.
        Refresh();

        // Passing false keeps the inventory in its current tween position instead of calling
        // SetInventoryPosition(false).
        if (bRefreshInventorySize)
        {
            SetTweenReverse();
        }
    }

    /// <summary>
    /// Reinitialises with the character already stored. Unlike the overload above, it does not
    /// clear the snapshot first, so a slot keeps its old UUID and new slots are only added. It also
    /// never changes the inventory position.
    /// </summary>
    public void Init()
    {
        if (CHARACTER_INST_DATA == null)
        {
            return;
        }
        
        // 현재 active 되어있는 parentCamera를 얻어옴.
        Prefab_Info prefab_Info = this.SelfObject.GetComponentInParent<Prefab_Info>();
        if (prefab_Info != null)
        {
            this.PriorityCamera = prefab_Info.GetCamera();
            this.PriorityUICamera = this.PriorityCamera.GetComponent<UICamera>();
        }
        
        // 변경된 장착 rune 정보 저장
        if (CHARACTER_INST_DATA != null)
        {
            // Same 1 to 8 slot pass as the other overload, but it only fills keys that are
            // missing.
            for (int cnt = 1; cnt < 9; ++cnt)
            {
                ItemInstanceInfo itemInstanceInfo = CHARACTER_INST_DATA.GetEquipedRuneItemInstanceInfo(cnt);
                if (itemInstanceInfo != null)
                {
                    if (!m_DicChangedEquipRuneUUID.ContainsKey(cnt))
                    {
                        m_DicChangedEquipRuneUUID.Add(cnt, itemInstanceInfo.UUID);
                    }
                }
            }
        }
        
        Refresh();
    }

    /// <summary>
    /// 갱신
    /// </summary>
    public void Refresh()
    {
        // Resets to the default layout: slot and stat panels are shown and the select-sell panel
        // is hidden, whichever flow was open before.
        this.m_Ui_Troop_RuneSlot_EventHandler.SelfObject.SetActive(true);
        if (m_Ui_Troop_RuneStatInfo_EventHandler != null)
        {
            this.m_Ui_Troop_RuneStatInfo_EventHandler.SelfObject.SetActive(true);
        }
        this.m_Ui_Troop_RuneSelectSell_EventHandler.SelfObject.SetActive(false);

        // Each panel receives this handler as its owner, so it can call back into the Show_ and
        // Send methods here.
        m_Ui_Troop_RuneSlot_EventHandler.Init(this, CHARACTER_INST_DATA);
        if (m_Ui_Troop_RuneStatInfo_EventHandler != null)
        {
            m_Ui_Troop_RuneStatInfo_EventHandler.Init(this, CHARACTER_INST_DATA);
        }
        m_Ui_Troop_RuneInventory_EventHandler.Init(this, CHARACTER_INST_DATA);
        m_Ui_Troop_RuneCompound_EventHandler.Init(this, CHARACTER_INST_DATA);
        m_Ui_Troop_RuneRankUp_EventHandler.Init(this, CHARACTER_INST_DATA);
        m_Ui_Troop_RuneSelectSell_EventHandler.Init(this, CHARACTER_INST_DATA);

        // 룬 장착 상태 갱신
        if (BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW != null)
        {
            // Refreshes the troop views outside this screen; each call is skipped when its view is
            // not open.
            BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW.Refresh();
        }

        // 룬 장착 다이아 dot 표시 갱신
        if (BaseManager<TroopManager>.Instance.TROOP_VIEW != null)
        {
            BaseManager<TroopManager>.Instance.TROOP_VIEW.UpdateTroopTabDot();
            BaseManager<TroopManager>.Instance.TROOP_VIEW.RefreshLeftIconRedPoint();
        }

        // 장비/훈련소 등등 slot 상태 갱신
        if (BaseManager<TroopManager>.Instance.TROOP_VIEW != null)
        {
            BaseManager<TroopManager>.Instance.TROOP_VIEW.Refresh_CharInfo();
        }
    }

    /// <summary>
    /// 팝업 호출 - 기본
    /// </summary>
    /// <param name="itemInstanceInfo"></param>
    public void Show_Default_PopUp(ItemInstanceInfo itemInstanceInfo, Ui_Troop_Rune_Default_Popup_EventHandler.ePopupState _ePopupState )
    {
        // The popup handler builds itself from the item and the given state; this class only
        // passes the calls on.
        m_Ui_Troop_Rune_Default_Popup_EventHandler.Init(this, itemInstanceInfo, _ePopupState);
    }

    /// <summary>
    /// 팝업 호출 - 컴파운드 성공화면
    /// </summary>
    /// <param name="itemInstanceInfo"></param>
    public void Show_CompoundResult_PopUp(ItemInstanceInfo itemInstanceInfo)
    {
        m_Ui_Troop_Rune_CompoundResult_Popup_EventHandler.Init(this, itemInstanceInfo);
    }

    /// <summary>
    /// 팝업 호출 - 랭크업 성공화면
    /// </summary>
    /// <param name="itemInstanceInfo"></param>
    public void Show_RankUpResult_PopUp(ItemInstanceInfo itemInstanceInfo)
    {
        m_Ui_Troop_Rune_RankUpResult_Popup_EventHandler.Init(this, itemInstanceInfo);
    }

    /// <summary>
    /// 팝업 호출 - 판매
    /// </summary>
    /// <param name="itemInstanceInfo"></param>
    public void Show_Sell_PopUp(ItemInstanceInfo itemInstanceInfo)
    {
        m_Ui_Troop_Rune_Sell_Popup_EventHandler.Init(this, itemInstanceInfo);
    }

    /// <summary>
    /// 팝업 호출 - 장착해제
    /// </summary>
    /// <param name="itemInstanceInfo"></param>
    public void Show_UnEquip_PopUp(ItemInstanceInfo itemInstanceInfo)
    {
        m_Ui_Troop_Rune_UnEquip_Popup_EventHandler.Init(this, itemInstanceInfo);
    }

    /// <summary>
    /// 팝업 호출 - 정보 미리보기
    /// </summary>
    /// <param name="_GridItem"></param>
    public void Show_LongPressInfo_Popup(Ui_RuneGridItem_EventHandler _GridItem)
    {
        m_Ui_Troop_Rune_LongPressInfo_Popup_EnvenHandler.Init(this, _GridItem);
    }

    /// <summary>
    /// 판매 시작
    /// </summary>
    public void Show_SelectSell_PopUp()
    {
        // Enters sell mode: the inventory moves forward, the slot and stat panels are hidden, and
        // the inventory is shown beside the select-sell panel.
        SetTweenForward();
        this.m_Ui_Troop_RuneSlot_EventHandler.SelfObject.SetActive(false);
        if (m_Ui_Troop_RuneStatInfo_EventHandler != null)
        {
            this.m_Ui_Troop_RuneStatInfo_EventHandler.SelfObject.SetActive(false);
        }
        this.m_Ui_Troop_RuneInventory_EventHandler.SelfObject.SetActive(true);

        // Every grid item starts as not selected for selling before the auto-selection below.
        this.m_Ui_Troop_RuneInventory_EventHandler.Refresh_RuneGridItem(eRuneGridItemState.SELECT_SELL_OUT_UN_SELECTED);
        this.m_Ui_Troop_RuneInventory_EventHandler.Init_Panel();

        this.m_Ui_Troop_RuneSelectSell_EventHandler.SelfObject.SetActive(true);
        // The select-sell grid is reset before AddRune is called, so automatic picks start from an
        // empty selection.
        this.m_Ui_Troop_RuneSelectSell_EventHandler.Init_RuneGridItem();

        // 자동 선택
        List<ItemInstanceInfo> filterItemInstanceInfoList = m_Ui_Troop_RuneSelectSell_EventHandler.m_UI_Troop_RuneSelectSell_AutoFilter_EventHandler.GetFilterItemInstanceInfoList(m_Ui_Troop_RuneInventory_EventHandler.GetRuneItemInstanceInfoList_All());
        // The auto filter works on the full rune list from the inventory, and runes are added in
        // the order it returns them.
        for (int cnt = 0; cnt < filterItemInstanceInfoList.Count; ++cnt)
        {
            // Stops adding once the sell limit is reached. For example, if the filter returns 10
            // runes and the limit is hit after 6 additions, the last 4 stay unselected.
            if (m_Ui_Troop_RuneSelectSell_EventHandler.IsMaxSellCount())
            {
                break;
            }
            
            m_Ui_Troop_RuneSelectSell_EventHandler.AddRune(filterItemInstanceInfoList[cnt]);
        }
    }

    /// <summary>
    /// 팝업 호출 - 컴파운드
    /// </summary>
    public void Show_Compound_PopUp()
    {
        // When the compound slots are full, nothing changes: no panel is switched and the
        // inventory does not move.
        if (m_Ui_Troop_RuneCompound_EventHandler.IsCompoundRuneSlotFull())
        {
            // 컴파운드 슬롯이 가득차있으면
            return;
        }

        this.m_Ui_Troop_RuneSlot_EventHandler.SelfObject.SetActive(false);
        if (m_Ui_Troop_RuneStatInfo_EventHandler != null)
        {
            this.m_Ui_Troop_RuneStatInfo_EventHandler.SelfObject.SetActive(false);
        }
        this.m_Ui_Troop_RuneCompound_EventHandler.SelfObject.SetActive(true);

        // Sets the inventory grid items to the compound "outside slot, not selected" state, using
        // the inventory's max-rank handling.
        this.m_Ui_Troop_RuneInventory_EventHandler.Refresh_RuneGridItem_ComPound_MaxRank(eRuneGridItemState.COMPOUND_OUT_SLOT_UN_SELECTED);

        // The inventory moves forward last, after the compound panel is shown.
        SetTweenForward();
    }

    /// <summary>
    /// 팝업 호출 - 컴파운드
    /// </summary>
    /// <param name="itemInstanceInfo"></param>
    public void Show_Compound_PopUp(ItemInstanceInfo itemInstanceInfo)
    {
        if (m_Ui_Troop_RuneCompound_EventHandler.IsCompoundRuneSlotFull())
        {
            // 컴파운드 슬롯이 가득차있으면
            return;
        }

        this.m_Ui_Troop_RuneSlot_EventHandler.SelfObject.SetActive(false);
        if (m_Ui_Troop_RuneStatInfo_EventHandler != null)
        {
            this.m_Ui_Troop_RuneStatInfo_EventHandler.SelfObject.SetActive(false);
        }
        this.m_Ui_Troop_RuneCompound_EventHandler.SelfObject.SetActive(true);

        // Unlike the overload without arguments, this one puts the given rune into a compound slot
        // directly and leaves the inventory grid states as they are.
        this.m_Ui_Troop_RuneCompound_EventHandler.AddRune(itemInstanceInfo);

        SetTweenForward();
    }

    /// <summary>
    /// 팝업 호출 - 랭크업
    /// </summary>
    public void Show_RankUp_PopUp()
    {
        // 랭크업 슬롯이 가득차있으면        
        if (m_Ui_Troop_RuneRankUp_EventHandler.IsRankUpRuneSlotFull())
        {
            return;
        }

        // Grid states are set before the inventory is activated and its panel is reset, and before
        // the rank-up panel is shown.
        m_Ui_Troop_RuneInventory_EventHandler.Refresh_RuneGridItem_RankUp_MaxRank(eRuneGridItemState.RANKUP_OUT_SLOT_UN_SELECTED);
        m_Ui_Troop_RuneInventory_EventHandler.SelfObject.SetActive(true);
        m_Ui_Troop_RuneInventory_EventHandler.Init_Panel();

        this.m_Ui_Troop_RuneSlot_EventHandler.SelfObject.SetActive(false);
        if (m_Ui_Troop_RuneStatInfo_EventHandler != null)
        {
            this.m_Ui_Troop_RuneStatInfo_EventHandler.SelfObject.SetActive(false);
        }
        this.m_Ui_Troop_RuneRankUp_EventHandler.SelfObject.SetActive(true);

        SetTweenForward();
    }

    /// <summary>
    /// 팝업 호출 - 랭크업
    /// </summary>
    /// <param name="itemInstanceInfo"></param>
    public void Show_RankUp_PopUp(ItemInstanceInfo itemInstanceInfo)
    {
        // 랭크업 슬롯이 가득차있으면        
        if (m_Ui_Troop_RuneRankUp_EventHandler.IsRankUpRuneSlotFull())
        {
            return;
        }
        
        // Shows the inventory and resets its panel, but does not reset the grid states; the given
        // rune is added to the rank-up slots below.
        this.m_Ui_Troop_RuneInventory_EventHandler.SelfObject.SetActive(true);
        this.m_Ui_Troop_RuneInventory_EventHandler.Init_Panel();

        this.m_Ui_Troop_RuneSlot_EventHandler.SelfObject.SetActive(false);
        if (m_Ui_Troop_RuneStatInfo_EventHandler != null)
        {
            this.m_Ui_Troop_RuneStatInfo_EventHandler.SelfObject.SetActive(false);
        }
        this.m_Ui_Troop_RuneRankUp_EventHandler.SelfObject.SetActive(true);

        // The rune is added after the rank-up panel is activated.
        m_Ui_Troop_RuneRankUp_EventHandler.AddRune(itemInstanceInfo);

        SetTweenForward();
    }

    /// <summary>
    /// 룬 장착
    /// </summary>
    public void Equip_RuneGridItem(ItemInstanceInfo itemInstanceInfo)
    {
        SendEquipItemRune(itemInstanceInfo);
    }

    /// <summary>
    /// 룬 장착 해제
    /// </summary>
    public void UnEquip_RuneGridItem(ItemInstanceInfo itemInstanceInfo)
    {
        SendUnEquipRune(itemInstanceInfo);
    }

    /// <summary>
    /// 룬 상세 보기에서 back 버튼
    /// </summary>
    public void BackButtonSendRuneEquipList()
    {
        // This method and SendEquipItemRuneList read the TroopManager's character, not
        // CHARACTER_INST_DATA, for both the guard and the request.
        if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null)
        {
            return;
        }

        // 변경내용이 없으면
        if (!IsChangeRune())
        {
            // With no equip change, the screen moves on at once without a network request.
            BaseManager<UIManager>.Instance.Next();
            return;
        }

        // 변경내용이 있으면 저장후 이동
        BaseManager<NetworkManager>.Instance.SendEquipItemRuneList(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA, DicChangedEquipRuneUUID, this, "OnRecv_BackEquipRuneList");
    }

    /// <summary>
    /// Reply handler for the back-button save; its name matches the string passed to
    /// SendEquipItemRuneList above, so keep the two in step when renaming. It moves on only after
    /// the reply arrives.
    /// </summary>
    void OnRecv_BackEquipRuneList(object recvBody)
    {
        BaseManager<UIManager>.Instance.Next();
    }

    /// <summary>
    /// 버튼 selectr 다시 돌아가기
    /// </summary>
    public void SendEquipItemRuneList()
    {
        // Does nothing when the TroopManager has no current character.
        if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null)
        {
            return;
        }

        // With no change, the rune screen is reinitialised right away; otherwise the same Init
        // happens in OnRecv_EquipRuneList after the server replies.
        if (!IsChangeRune())
        {
            UI_TROOP_RUNE_EVENTHANDLER.Init();
            return;
        }

        BaseManager<NetworkManager>.Instance.SendEquipItemRuneList(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA, DicChangedEquipRuneUUID, this, "OnRecv_EquipRuneList");
    }

    /// <summary>
    /// 장착된 룬이 변경되었는지 갱신함.
    /// </summary>
    public void RefreshDicChangedEquipRune()
    {
        // 변경된 장착 rune 정보 저장
        m_DicChangedEquipRuneUUID.Clear();
        // Rebuilds the slot-to-UUID snapshot from CHARACTER_INST_DATA by clearing it and filling
        // slots 1 to 8 again.
        if (CHARACTER_INST_DATA != null)
        {
            for (int cnt = 1; cnt < 9; ++cnt)
            {
                ItemInstanceInfo itemInstanceInfo = CHARACTER_INST_DATA.GetEquipedRuneItemInstanceInfo(cnt);
                if (itemInstanceInfo != null)
                {
                    if (!m_DicChangedEquipRuneUUID.ContainsKey(cnt))
                    {
                        m_DicChangedEquipRuneUUID.Add(cnt, itemInstanceInfo.UUID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 장착 변경 여부
    /// </summary>
    public bool IsChangeRune()
    {
        // Counts the rune items found in the TroopManager character's item list, for the size
        // check at the end.
        int cnt = 0;
        // The snapshot is rebuilt from CHARACTER_INST_DATA first, so the comparison is between
        // that character's equipped runes and the TroopManager character's item list.
        RefreshDicChangedEquipRune();

        // Throws if the TroopManager has no character; both callers check that before calling.
        foreach (ItemInstanceInfo itemInstanceInfo in BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ListItemInfo)
        {
            if (itemInstanceInfo == null)
            {
                continue;
            }

            if (itemInstanceInfo.Template == null)
            {
                continue;
            }

            // Only items whose template subtype the ItemManager treats as a rune are compared;
            // null items and items without a template are skipped above.
            if (!BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(itemInstanceInfo.Template.ItemSubType))
            {
                continue;
            }

            // Counted before the checks below, so a rune that returns early still counts toward
            // the total.
            ++cnt;
            // A rune is unchanged only if its RUNE_SLOT key exists in the snapshot with the same
            // UUID.
            if (DicChangedEquipRuneUUID.ContainsKey(itemInstanceInfo.RUNE_SLOT))
            {
                // 장착 상태에 변경이 있으면
                if (itemInstanceInfo.UUID != DicChangedEquipRuneUUID[itemInstanceInfo.RUNE_SLOT])
                {
                    return true;
                }
            }
            else
            {
                // A rune whose slot has no snapshot entry counts as a change.
                return true;
            }
        }

        // Catches runes that are gone from the list. For example, a snapshot {1: A, 3: B} against
        // a list holding only rune A in slot 1 gives cnt 1 and Count 2, so the result is true.
        if (DicChangedEquipRuneUUID.Count != cnt)
        {
            return true;
        }

        return false;
    }

    void OnRecv_EquipRuneList(object recvBody)
    {
        UI_TROOP_RUNE_EVENTHANDLER.Init();
    }

    /// <summary>
    /// 룬 착용 요청
    /// </summary>
    /// <param name="itemInstanceInfo"></param>
    public void SendEquipItemRune(ItemInstanceInfo itemInstanceInfo)
    {
        // Sends nothing if the character or the rune is missing.
        if (CHARACTER_INST_DATA == null || itemInstanceInfo == null)
        {
            return;
        }
        // The final string names the reply handler OnRecv_EquipRune below.
        BaseManager<NetworkManager>.Instance.SendEquipItemRune(CHARACTER_INST_DATA, itemInstanceInfo, this, "OnRecv_EquipRune");
    }

    /// <summary>
    /// 룬 착용 요청에 대한 응답
    /// </summary>
    /// <param name="recvBody"></param>
    void OnRecv_EquipRune(object recvBody)
    {
        // The panels are rebuilt before the default popup closes; RefreshFactor then updates the
        // character's factors with the new rune.
        Refresh();
        // The equip reply closes the default popup, while the unequip reply deletes the unequip
        // popup object instead.
        this.m_Ui_Troop_Rune_Default_Popup_EventHandler.OnClick_Close();
        CHARACTER_INST_DATA.RefreshFactor();

        // 룬 장착 상태 갱신
        if (BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW != null)
        {
            BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW.Refresh();
        }
    }

    /// <summary>
    /// 룬 장착해제 요청
    /// </summary>
    /// <param name="itemInstanceInfo"></param>
    public void SendUnEquipRune(ItemInstanceInfo itemInstanceInfo)
    {
        if (CHARACTER_INST_DATA == null || itemInstanceInfo == null)
        {
            return;
        }
        BaseManager<NetworkManager>.Instance.SendUnEquipItemRune(CHARACTER_INST_DATA, itemInstanceInfo, this, "OnRecv_UnEquipRune");
    }

    /// <summary>
    /// 룬 장착해제 요청에 대한 응답
    /// </summary>
    /// <param name="recvBody"></param>
    void OnRecv_UnEquipRune(object recvBody)
    {
        // Follows the same order as the equip reply: refresh the panels, remove the popup, update
        // the factors, then refresh the detail view.
        Refresh();
        this.m_Ui_Troop_Rune_UnEquip_Popup_EventHandler.DeleteSelfObject();
        CHARACTER_INST_DATA.RefreshFactor();

        // 룬 장착 상태 갱신
        if (BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW != null)
        {
            BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW.Refresh();
        }
    }

    /// <summary>
    /// 컴파운드 요청
    /// </summary>
    public void SendCompoundRune(List<ItemInstanceInfo> sendItemInstanceInfo)
    {
        // Compound and rank-up requests use the TroopManager's character, not CHARACTER_INST_DATA.
        BaseManager<NetworkManager>.Instance.SendCompoundRune(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA, sendItemInstanceInfo, this, "OnRecv_CompoundRune");
    }

    void OnRecv_CompoundRune(object recvBody)
    {
        // The rune screen resets its result state first, and then the inventory grid returns to
        // the compound "outside slot, not selected" state.
        this.UI_TROOP_RUNE_EVENTHANDLER.ResultInit();
        this.m_Ui_Troop_RuneInventory_EventHandler.Refresh_RuneGridItem_ComPound_MaxRank(eRuneGridItemState.COMPOUND_OUT_SLOT_UN_SELECTED);

        m_Ui_Troop_RuneSlot_EventHandler.Init(this, CHARACTER_INST_DATA);

        // 새로 생성된 아이템 리스트 받기
        List<ItemInstanceInfo> newItemList = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItemList;
        // The result popup shows only the first newly created item; with no new items, no popup
        // opens.
        if (newItemList != null && newItemList.Count > 0)
        {
            // The compound reply does not call RefreshFactor, unlike the rank-up reply below.
            m_Ui_Troop_Rune_CompoundResult_Popup_EventHandler.Init(this, newItemList[0]);
        }
    }

    /// <summary>
    /// 랭크업 요청
    /// </summary>
    public void SendRankUpRune(ItemInstanceInfo targetItemInstanceInfo, List<ItemInstanceInfo> sendItemInstanceInfo)
    {
        // The target rune is upgraded using the runes in the list; the reply goes to
        // OnRecv_RankUpRune.
        BaseManager<NetworkManager>.Instance.SendRankupRune(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA, targetItemInstanceInfo, sendItemInstanceInfo, this, "OnRecv_RankUpRune");
    }

    void OnRecv_RankUpRune(object recvBody)
    {
        this.UI_TROOP_RUNE_EVENTHANDLER.ResultInit();
        this.m_Ui_Troop_RuneInventory_EventHandler.Refresh_RuneGridItem_RankUp_MaxRank(eRuneGridItemState.RANKUP_OUT_SLOT_UN_SELECTED);

        m_Ui_Troop_RuneSlot_EventHandler.Init(this, CHARACTER_INST_DATA);

        // 새로 생성된 아이템 리스트 받기
        List<ItemInstanceInfo> newItemList = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItemList;
        if (newItemList != null && newItemList.Count > 0)
        {
            m_Ui_Troop_Rune_RankUpResult_Popup_EventHandler.Init(this, newItemList[0]);
        }

        // Factors are recalculated after the result popup opens, and the detail view is refreshed
        // last.
        CHARACTER_INST_DATA.RefreshFactor();

        // 룬 장착 상태 갱신
        if (BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW != null)
        {
            BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW.Refresh();
        }
    }

    /// <summary>
    /// 판매 요청
    /// </summary>
    public void SendSellRune(ItemInstanceInfo itemInstanceInfo)
    {
        // Wraps one rune in a single-item list, so both sell paths use the same SendSellItemList
        // request.
        List<ItemInstanceInfo> itemInstanceInfoList = new List<ItemInstanceInfo>();
        itemInstanceInfoList.Add(itemInstanceInfo);
        // The single-sell reply deletes the sell popup object, while the list reply only closes
        // it.
        BaseManager<NetworkManager>.Instance.SendSellItemList(itemInstanceInfoList, this, "OnRecv_SellRune");
    }

    void OnRecv_SellRune(object objectData)
    {
        // The popup goes first, then Refresh restores the default panel layout.
        m_Ui_Troop_Rune_Sell_Popup_EventHandler.DeleteSelfObject();
        Refresh();
    }

    /// <summary>
    /// 판매 리스트 요청
    /// </summary>
    public void SendSellRuneList(List<ItemInstanceInfo> itemInstanceInfoList)
    {
        // A null or empty list sends no request.
        if (itemInstanceInfoList == null || itemInstanceInfoList.Count == 0)
        {
            return;
        }

        BaseManager<NetworkManager>.Instance.SendSellItemList(itemInstanceInfoList, this, "OnRecv_SellRuneList");
    }

    void OnRecv_SellRuneList(object objectData)
    {
        // Refresh afterwards also hides the select-sell panel and shows the slot panel again.
        m_Ui_Troop_Rune_Sell_Popup_EventHandler.OnClick_Close();
        Refresh();
    }

    /// <summary>
    /// Moves the inventory back to its default position by calling SetInventoryPosition(false);
    /// Init calls it when bRefreshInventorySize is true.
    /// </summary>
    public void SetTweenReverse()
    {
        this.m_Ui_Troop_RuneInventory_EventHandler.SetInventoryPosition(false);
    }

    /// <summary>
    /// Moves the inventory forward by calling SetInventoryPosition(true); the sell, compound and
    /// rank-up flows call it when they open.
    /// </summary>
    public void SetTweenForward()
    {
        this.m_Ui_Troop_RuneInventory_EventHandler.SetInventoryPosition(true);
    }

    /// <summary>
    /// Despite its name, this resets the inventory panel and does not play a tween.
    /// </summary>
    public void PlayForward_TweenPosition()
    {
        this.m_Ui_Troop_RuneInventory_EventHandler.Init_Panel();
    }

    /// <summary>
    /// Has an empty body, so calling it has no effect.
    /// </summary>
    public void PlayReverse_TweenPosition()
    {
    }

    /// <summary>
    /// Init_Panel runs on the coroutine's first step; the single yield then ends it one frame
    /// later, and delayTime does not change that timing.
    /// </summary>
    IEnumerator EndRuneInventory(float delayTime)
    {
        this.m_Ui_Troop_RuneInventory_EventHandler.Init_Panel();
        
        yield return null;
    }
}
