/*
 * Drives the left panel of a master-equipment rank-up window. It previews the main item's rank,
 * max level and level before and after a simulated rank-up, and it holds the one chosen material
 * item. AddItem and RemoveItem keep m_listMaterialItemInstanceInfo, m_ButtonGridItem, the
 * selection effect on m_LevelupMainEventHandler and the cost label in step, then call Refresh to
 * switch between the enabled and disabled rank-up buttons. Pressing rank-up checks the player's
 * money, clears the camera event mask and sends a network request. Its reply arrives in
 * OnRecvRankUp, which removes the consumed material, swaps in the server-created item, opens a
 * result popup and re-applies the equipped part to the character's scene objects. Both the failure
 * and success paths of OnRecvRankUp restore the camera mask.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

///////////////////////////////////////////////////
// UI Enhance LeftWindow Class

public class UI_Master_Equip_Rankup_LeftWindow_EventHandler : UI_Item_UpGrade_Base_EventHandler {

	[Header("[UI_MasterEquip_Rankup_LeftWindow_EventHandler(Child)]")] 
	[SerializeField] protected GameObject m_SelectedGridItem = null;
	[SerializeField] protected UISprite m_EnhanceSprite = null;
	[SerializeField] protected UISprite m_EnhanceBackSprite = null;

	[SerializeField] protected UISprite m_RankGradeIcon = null;
	[SerializeField] protected UISprite m_RankGradeOutLine = null;

    [SerializeField] protected UILabel m_PrevRank_Label = null;
    [SerializeField] protected UILabel m_AfterRank_Label = null;

    [SerializeField] protected UILabel m_PrevMaxLV_Label = null;
    [SerializeField] protected UILabel m_AfterMaxLV_Label = null;

    [SerializeField] protected UILabel m_PrevLV_Label = null;
    [SerializeField] protected UILabel m_AfterLV_Label = null;

    [SerializeField] protected GameObject m_Rankup_On_Button = null;
    [SerializeField] protected GameObject m_Rankup_Off_Button = null;

    [SerializeField] protected GameObject m_ReslutPopUpObject = null;

	/// <summary>
	/// The material currently shown in the left slot. It is set to null on removal, and
	/// OnClickLeftSprite, OnRecvRankUp and CloseWindow check for null before acting on it.
	/// </summary>
	protected ItemInstanceInfo m_ButtonGridItem = new ItemInstanceInfo();

	/// <summary>
	/// Sets the tooltip text and hides the material slot, which stays hidden until AddItem shows
	/// it.
	/// </summary>
	void Awake()
	{
		if(m_PageDescToolTip != null) {
			m_PageDescToolTip.text = BaseManager<StringTable>.Instance.GetString(eHavanaStringKey.STRING_ITEM_EX_ENHANCE_TOOLTIP.ToString("F"));
		}

		if(m_SelectedGridItem != null) {
			m_SelectedGridItem.SetActive(false);
		}
	}

	public override void Refresh()
	{
		base.Refresh();

		// The buttons switch on an exact count match. For example, if RankupRequireItemCount is 1,
		// one selected material shows the enabled button, while zero materials, or any other
		// count, shows the disabled one.
		if(m_listMaterialItemInstanceInfo.Count == MAIN_ITEM_INSTANCE.Template.RankupRequireItemCount)
		{
			if(m_Rankup_On_Button != null) {
				m_Rankup_On_Button.SetActive(true);
			}
			
			if(m_Rankup_Off_Button != null) {
				m_Rankup_Off_Button.SetActive(false);
			}
		}
		else
		{
			if(m_Rankup_On_Button != null) {
				m_Rankup_On_Button.SetActive(false);
			}
			
			if(m_Rankup_Off_Button != null) {
				m_Rankup_Off_Button.SetActive(true);
			}
		}
	}

    // 좌측 정보 갱신
#region Base_Overload
	protected override void _LabelInit()
	{
        if (MAIN_ITEM_INSTANCE != null)
        {
            // The preview comes from a simulated rank-up of the main item. If the simulation
            // returns null, every label and m_AddCost keep their previous values.
            m_MainItemUpGradSimulInfo = MAIN_ITEM_INSTANCE.SimulateRankUp();

            if (m_MainItemUpGradSimulInfo == null)
            {
                return;
            }

            int prev_maxlevel = MAIN_ITEM_INSTANCE.LEVEL_DATA.GetMaxLevel();
            int next_maxlevel = m_MainItemUpGradSimulInfo.LEVEL_DATA.GetMaxLevel();

            int prev_itemGrade = MAIN_ITEM_INSTANCE.Template.ItemRank;
            ItemUIData ItemCurRankInfo = BaseManager<ItemManager>.Instance.GetUIData(MAIN_ITEM_INSTANCE.Template);

            int next_itemGrade = m_MainItemUpGradSimulInfo.Template.ItemRank;
            ItemUIData ItemNextRankInfo = BaseManager<ItemManager>.Instance.GetUIData(m_MainItemUpGradSimulInfo.Template);

            // White is the fallback text color when the item manager has no UI data for the
            // template of that rank.
            Color curColor = Color.white;
            if (ItemCurRankInfo != null)
            {
                curColor = ItemCurRankInfo.FONT_COLOR;
            }

            Color afterColor = Color.white;
            if (ItemNextRankInfo != null)
            {
                afterColor = ItemNextRankInfo.FONT_COLOR;
            }

            if (m_PrevRank_Label != null)
            {
                // The rank text key is built from the rank number, so rank 3 looks up
                // "STRING_RANK_3".
                string strPrevRank = BaseManager<StringTable>.Instance.GetString("STRING_RANK_" + prev_itemGrade.ToString());
                m_PrevRank_Label.color = curColor;
                m_PrevRank_Label.text = strPrevRank;
            }

            if (m_AfterRank_Label != null)
            {
                string strAfterRank = BaseManager<StringTable>.Instance.GetString("STRING_RANK_" + next_itemGrade.ToString());
                m_AfterRank_Label.color = afterColor;
                m_AfterRank_Label.text = strAfterRank;
            }

            if (m_PrevMaxLV_Label != null)
            {
                m_PrevMaxLV_Label.text = prev_maxlevel.ToString();
            }

            if (m_AfterMaxLV_Label != null)
            {
                m_AfterMaxLV_Label.text = next_maxlevel.ToString();
            }

            if (m_PrevLV_Label != null)
            {
                m_PrevLV_Label.text = MAIN_ITEM_INSTANCE.ItemLevel.ToString();
            }

            if (m_AfterLV_Label != null)
            {
                m_AfterLV_Label.text = m_MainItemUpGradSimulInfo.ItemLevel.ToString();
            }

            // The cost is taken from the current template, not from the simulated next-rank
            // template.
            m_AddCost = MAIN_ITEM_INSTANCE.Template.RankupRequireWealthCost;
            _RefreshLabel();
        }
	}

	// 옵션아이템 그리드 제거
	public override void RemoveItem(ItemInstanceInfo _ClickedItem)
	{
		if(m_EnhanceSprite != null) {
			m_EnhanceSprite.spriteName = string.Empty;
		}

		if(m_RequireCostLabel != null) {
			m_RequireCostLabel.text = string.Empty;
		}
		m_AddCost = 0;

		// The list's first entry is removed rather than _ClickedItem's own position, because the
		// panel shows a single material slot tracked by m_ButtonGridItem. The cost is zeroed and
		// the label cleared before Refresh recomputes the buttons.
		_ClickedItem.MATERIAL_SELECTED = false;

		// Passing 0 as the selected count clears this item's selection effect in the main handler.
		m_LevelupMainEventHandler.RefreshSelectedEffect(_ClickedItem, 0);
		m_listMaterialItemInstanceInfo.RemoveAt(0);
		m_ButtonGridItem = null;
		
		if(m_SelectedGridItem != null) {
			m_SelectedGridItem.SetActive(false);
		}

		Refresh();
	}

	public override bool IsValidMaterial_MasterEquipRankup(ItemInstanceInfo _ClickedItem)
	{
		return BaseManager<ItemManager>.Instance.IsValidRankUpMaterial(MAIN_ITEM_INSTANCE, _ClickedItem);
	}
	
	/// <summary>
	/// Matches by reference, so a different instance with the same template is not found.
	/// </summary>
	public override bool CheckItem(ItemInstanceInfo _ClickedItem)
	{
		bool bResult = false;
		
		foreach(ItemInstanceInfo iteminfo in m_listMaterialItemInstanceInfo)
		{
			if(iteminfo == _ClickedItem)
			{
				bResult = true;
				return bResult;
			}
		}
		
		return bResult;
	}
	
	// 관리 리스트 개수 체크
	public override bool CheckGridCount(ItemInstanceInfo _ClickedItem)
	{
		bool bResult = false;
		
		// True means the list is already full, at or above MAX_MATERIAL_ITEM_COUNT.
		if(m_listMaterialItemInstanceInfo.Count >= MAX_MATERIAL_ITEM_COUNT)
		{
			bResult = true;
		}
		
		return bResult;
	}

	// 옵션 아이템 그리드 셋팅
	public override bool AddItem(ItemInstanceInfo _ClickedItem, int SelectedCount = 0)
	{
		// An item is rejected without any state change if it is not a master-equip rank-up
		// material, or if its template ID is not one of the main item's required IDs.
		if(_ClickedItem.Template.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_MASTEREQUIP_RANKUP) { 
			return false;
		}

		if(!MAIN_ITEM_INSTANCE.Template.ListRankupRequireItemID.Contains(_ClickedItem.TemplateID)) {
			return false;
		}
		
		// A count of 0 is treated as 1 so that the selection effect shows a selection.
		if(SelectedCount == 0) {
			SelectedCount = 1;
		}

		ItemUIData uiData = BaseManager<ItemManager>.Instance.GetUIData(_ClickedItem.Template);
		// Missing UI data also rejects the item, before any sprite or list change.
		if(uiData == null)
			return false;

		if(m_SelectedGridItem != null) {
			m_SelectedGridItem.SetActive(true);
		}
		
		if(m_EnhanceSprite != null) {
			m_EnhanceSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(_ClickedItem.Template, eItemInfoDataType.ICON);
		}

		if(m_EnhanceBackSprite != null) {
			m_EnhanceBackSprite.spriteName = uiData.BACK_IMAGE;
		}

		if(m_RankGradeOutLine != null) {
			m_RankGradeOutLine.spriteName = uiData.GRADE_OUTLINE;
		}

		if(m_RankGradeIcon != null) {
			m_RankGradeIcon.spriteName = uiData.GRADE_ICON;
		}

		// m_AddCost is set here only when a cost label exists; otherwise it keeps its previous
		// value.
		if(m_RequireCostLabel != null) {
			m_AddCost = MAIN_ITEM_INSTANCE.Template.RankupRequireWealthCost;
		}

		m_listMaterialItemInstanceInfo.Add(_ClickedItem);
		m_LevelupMainEventHandler.RefreshSelectedEffect(_ClickedItem, SelectedCount);
		m_ButtonGridItem = _ClickedItem;
		
		// Refresh updates the buttons first, then the cost label and the left view are redrawn.
		Refresh();

		_RefreshLabel();
		RefreshLeftView();

		return true;
	}
#endregion

	protected override void _RefreshLabel()
	{
		if(m_RequireCostColorEventHandler != null) {
			m_RequireCostColorEventHandler.SetWealthItem(1, (int)m_AddCost, true);
			m_RequireCostColorEventHandler.Refresh();
		}
		
		if(m_RequireCostLabel != null) {
			// A cost of 5000 displays as "x5000".
			m_RequireCostLabel.text = string.Format("x{0}", m_AddCost);
		}
	}

#region Event_Method_UI

	public void OnClickLeftSprite()
	{
		if(m_ButtonGridItem != null)
		{
			RemoveItem(m_ButtonGridItem);
		}
	}
	
	public void OnClickRankUpBtn()
	{
		// If the player's money is below m_AddCost, a popup is shown and no request is sent.
		if(BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY) < m_AddCost)
		{
			ShowPopUp_NotEnoughMoney();
			return;
		}

		StartCoroutine(ClickRankUpBtn());
	}

    IEnumerator ClickRankUpBtn()
    {
        // The mask stays cleared for the whole request and is restored only in OnRecvRankUp. A
        // 0.2-second wait comes before the main item is copied and the request sent.
        SetCameraEventMaskNothing();

        yield return new WaitForSeconds(0.2f);

        _CopyItem(MAIN_ITEM_INSTANCE);

        // 승급 요청 보내기
        BaseManager<NetworkManager>.Instance.SendMasterEquipRankupItem(CHARINSTANCE_DATA, MAIN_ITEM_INSTANCE, m_listMaterialItemInstanceInfo, this, "OnRecvRankUp");
    }

	public void OnRecvRankUp()
	{
		// On any result other than success, the window closes and the equipment handler is told
		// the rank-up failed.
		if(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult != ePacketResult.PACKET_RESULT_SUCCESSED)
		{
            RestoreCameraEventMask();
			CloseWindow();
			if(UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER != null)
			{
				UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER.RefreshResult(false, null);
			}
			return;
		}

		//삭제
		ItemInstanceInfo t_Item = null;
		if(m_ButtonGridItem != null)
		{
			// A copy of the consumed material is built from its dictionary form before RemoveItem
			// clears m_ButtonGridItem.
			t_Item = BaseManager<ItemManager>.Instance.CreateItem(m_ButtonGridItem.TemplateID, true);
			t_Item.Parse(m_ButtonGridItem.ToDictionary());
			RemoveItem(m_ButtonGridItem);
		}

		m_LevelupMainEventHandler.RefreshRightView();
		Refresh();

		if(MAIN_GRIDITEM != null)
		{
			MAIN_GRIDITEM.Refresh();
		}

        // The new item replaces MAIN_ITEM_INSTANCE only after the grid and right view refresh. The
        // result popup then receives the previous copy and the new item.
        MAIN_ITEM_INSTANCE = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItem;

        if (m_ReslutPopUpObject != null)
        {
            // Instantiates the result popup prefab with no parent.
            GameObject t_LevReslutWindow = NGUITools.AddChild(null, m_ReslutPopUpObject);
            if(t_LevReslutWindow != null)
            {
                UI_Hero_RankUp_Result_EventHandler t_Behavior = t_LevReslutWindow.GetComponent<UI_Hero_RankUp_Result_EventHandler>();
                if(t_Behavior != null)
                {
                    t_Behavior.ParentHandler = this;
                    t_Behavior.Init(m_prevItemInstanceInfo, MAIN_ITEM_INSTANCE);
                }
            }
        }

        RefreshEquip();

        RestoreCameraEventMask();
	}

    /// <summary>
    /// Looks up the item the character wears in the same part slot as the main item's subtype. It
    /// sends a use-item event carrying that item to each non-null scene object belonging to the
    /// character, and sends nothing if the slot is empty.
    /// </summary>
    public void RefreshEquip()
    {
        ItemInstanceInfo t_EquipItem = CHARINSTANCE_DATA.GetPartItem( MAIN_ITEM_INSTANCE.Template.ItemSubType );
        
        HaObject[] objects = BaseManager<HaObjectManager>.Instance.GetObject(CHARINSTANCE_DATA);
        if (objects != null)
        {
            for (int i = 0; i < objects.Length; i++)
            {
                HaObject item = objects[i];
                if (item == null)
                    continue;
                
                if(t_EquipItem != null)
                {
                    stGetCustomData t_CustomData;
                    t_CustomData = new stGetCustomData();
                    t_CustomData.Temp_Object1 = t_EquipItem;
                    t_CustomData.Temp_Bool1 = true;
                    BaseObject.ThrowObject(item, eThrowEventType.E_THROW_EVENT_TYPE_USE_ITEM, t_CustomData);
                }
            }
        }
    }

    /// <summary>
    /// Unmarks the material and asks the main handler to remove entry 0 before the main handler
    /// closes the window.
    /// </summary>
    public override void CloseWindow()
    {
        if(m_ButtonGridItem != null) {
            m_ButtonGridItem.MATERIAL_SELECTED = false;
            m_LevelupMainEventHandler.CallRemoveItem(0);
        }

        m_LevelupMainEventHandler.CloseWindow();
    }
#endregion
}
