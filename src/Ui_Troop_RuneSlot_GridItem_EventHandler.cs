/*
 * Drives one rune slot cell, which keeps a state, an item and a slot type. Refresh switches the
 * cell's visuals by state. OPEN and CLOSE clear the item. The equipped states show the inner rune
 * grid item in a mode that matches the state. Clicking an OPEN or equipped cell points the
 * parent's inventory at this slot, and a long press shows the item's info until release.
 * IsValidSlotItem accepts the rune subtypes that fit each slot pair. Init must run before an
 * equipped-state Refresh, because those paths read PARENT.
 */
using UnityEngine;

public class Ui_Troop_RuneSlot_GridItem_EventHandler : CacheObject
{
	public ITroopRune PARENT;

	[SerializeField]
	private eRuneSlot		m_eCurrentSlot;
	public eRuneSlot		RUNE_SLOT					{ get { return m_eCurrentSlot; } }

	/// <summary>
	/// Public so owners can set the state directly and then call Refresh; a new cell starts CLOSE.
	/// </summary>
	public eRuneSlotState	m_eRuneSlotState			= eRuneSlotState.CLOSE;
	
	public GameObject		m_OpenObject;
	public GameObject		m_CloseObject;
	public GameObject		m_SelectObject;

	public Transform		m_RunePos;

	public UILabel			m_LimitLevelLabel;
	/// <summary>
	/// Shown on the locked cell, so Init_LimitLevel should run before a CLOSE refresh.
	/// </summary>
	private int				m_LimitLevel;

	private ItemInstanceInfo	itemInstanceInfo;
	public ItemInstanceInfo		ITEM_INSTANCE_INFO		
	{ 
		get { return itemInstanceInfo;  } 
		set { itemInstanceInfo = value; } 
	}

	public Ui_RuneGridItem_EventHandler m_Ui_RuneGridItem_EventHandler;
	public GameObject					m_EnableEquipObject;



	/// <summary>
	/// Taken from the inventory grid's transform in Init only when the parent handler, the
	/// inventory and the grid all exist; otherwise it keeps its previous value.
	/// </summary>
	private Transform m_GridPos;

	public Ui_RuneGridItem_Collider_Check m_ColliderCheck;

	/// <summary>
	/// The slot's visuals do not change here; a Refresh call is still needed afterwards.
	/// </summary>
	public void Init(ITroopRune parent, eRuneSlotState _eRuneSlotState)
	{
		PARENT = parent;
		m_eRuneSlotState = _eRuneSlotState;

		if( PARENT.PARENT_HANDLER != null 
			&& PARENT.PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler != null 
			&& PARENT.PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.m_RuneGrid != null) 
		{
			m_GridPos = PARENT.PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.m_RuneGrid.transform;
		}
	}

	public void Init_ItemInstanceInfo(ItemInstanceInfo itemInstanceInfo)
	{
		this.ITEM_INSTANCE_INFO = itemInstanceInfo;
	}

	public void Init_LimitLevel(int limitLevel)
	{
		m_LimitLevel = limitLevel;
	}

	public void Refresh()
	{
		// Only OPEN, CLOSE and EQUIPED_RUNE point the collider check back at this cell; the
		// compound and rank-up states leave it unchanged.
		switch (m_eRuneSlotState) 
		{
		case eRuneSlotState.OPEN:
				if( m_ColliderCheck != null )	m_ColliderCheck.RuneSlotEventHandler = this;
				Refresh_OPEN();
				break;
		case eRuneSlotState.CLOSE:
				if( m_ColliderCheck != null )	m_ColliderCheck.RuneSlotEventHandler = this;
				Refresh_CLOSE();
				break;
		case eRuneSlotState.EQUIPED_RUNE:
				if( m_ColliderCheck != null )	m_ColliderCheck.RuneSlotEventHandler = this;
				Refresh_EQUIP_RUNE();
				break;

		case eRuneSlotState.COMPOUND_EQUIPED_RUNE:Refresh_COMPOUND_EQUIPED_RUNE();
				break;
		case eRuneSlotState.RANKUP_EQUIPED_RUNE:Refresh_RANKUP_EQUIPED_RUNE();
				break;
		}
	}

	private void Refresh_OPEN()
	{
		// Clearing the item means callers must read ITEM_INSTANCE_INFO before refreshing a cell to
		// OPEN.
		this.ITEM_INSTANCE_INFO = null;

		m_Ui_RuneGridItem_EventHandler.SelfObject.SetActive(false);

		if( m_OpenObject != null )		m_OpenObject.SetActive(true); 
		if( m_CloseObject != null )		m_CloseObject.SetActive(false);  

		if( m_EnableEquipObject != null ) m_EnableEquipObject.SetActive(true);
	}

	/// <summary>
	/// A locked slot clears its item and hides the inner rune item; it swaps the visuals and
	/// shows the unlock level, for example "LV.30" when the limit is 30.
	/// </summary>
	private void Refresh_CLOSE()
	{
		this.ITEM_INSTANCE_INFO = null;

		m_Ui_RuneGridItem_EventHandler.SelfObject.SetActive(false);

		if( m_EnableEquipObject != null ) m_EnableEquipObject.SetActive(false);

		if( m_OpenObject != null )		m_OpenObject.SetActive(false); 
		if( m_CloseObject != null )		m_CloseObject.SetActive(true); 
		if( m_LimitLevelLabel != null ) m_LimitLevelLabel.text = string.Format("LV.{0}", m_LimitLevel);
	}

	/// <summary>
	/// The inner item gets the inventory handler as its parent, while the compound and rank-up
	/// modes pass PARENT. Only this mode hides the equip hint.
	/// </summary>
	private void Refresh_EQUIP_RUNE()
	{
		m_Ui_RuneGridItem_EventHandler.SelfObject.SetActive(true);
		m_Ui_RuneGridItem_EventHandler.Init(PARENT.PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler, ITEM_INSTANCE_INFO, eRuneGridItemState.EQUIP_IN_SLOT);
		if( m_OpenObject != null )		m_OpenObject.SetActive(true); 
		if( m_CloseObject != null )		m_CloseObject.SetActive(false); 

		if( m_EnableEquipObject != null ) m_EnableEquipObject.SetActive(false);
	}

	private void Refresh_COMPOUND_EQUIPED_RUNE()
	{
		m_Ui_RuneGridItem_EventHandler.SelfObject.SetActive(true);
		m_Ui_RuneGridItem_EventHandler.Init(PARENT, ITEM_INSTANCE_INFO, eRuneGridItemState.COMPOUND_IN_SLOT);
		if( m_OpenObject != null )		m_OpenObject.SetActive(true); 
		if( m_CloseObject != null )		m_CloseObject.SetActive(false); 
	}

	private void Refresh_RANKUP_EQUIPED_RUNE()
	{
		m_Ui_RuneGridItem_EventHandler.SelfObject.SetActive(true);
		m_Ui_RuneGridItem_EventHandler.Init(PARENT, ITEM_INSTANCE_INFO, eRuneGridItemState.RANKUP_IN_SLOT);
		if( m_OpenObject != null )		m_OpenObject.SetActive(true); 
		if( m_CloseObject != null )		m_CloseObject.SetActive(false); 
	}

	public void SetSelectObject(bool bActive)
	{
		if( m_SelectObject != null )		m_SelectObject.SetActive(bActive); 
	}

	/// <summary>
	/// Other states ignore the click. The inventory learns which cell and slot type were clicked
	/// before it refreshes to equip mode, and the cell is highlighted last.
	/// </summary>
	public void OnClickRuneSlot()
	{
		switch (m_eRuneSlotState) 
		{
		case eRuneSlotState.OPEN:
		case eRuneSlotState.EQUIPED_RUNE:
			PARENT.PARENT_HANDLER.m_Ui_Troop_RuneSlot_EventHandler.OnClick_Show_RuneInventory_On();
			PARENT.PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.CurrentClickedRuneslotEventHandler = this;
			PARENT.PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.RuneSlotType = m_eCurrentSlot;
			PARENT.PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.Refresh_RuneGridItem(eRuneGridItemState.EQUIP_OUT_SLOT);
			PARENT.PARENT_HANDLER.UI_TROOP_RUNE_EVENTHANDLER.OnClickEquipRune();
			PARENT.PARENT_HANDLER.m_Ui_Troop_RuneSlot_EventHandler.SetSlectRuneSlotObject(this);
			break;
		}
	}

	/// <summary>
	/// Records whether the info was shown, so a release after a press on an empty cell does not
	/// hide anything.
	/// </summary>
	private bool bLongPress;
	public void OnClickLongPress()
	{
		if(ITEM_INSTANCE_INFO== null) return;

		if(m_Ui_RuneGridItem_EventHandler != null)
		{
			m_Ui_RuneGridItem_EventHandler.SetActiveLongPressInfo(true);
			bLongPress = true;
		}
	}
	
	public void UpPress()
	{
		if(bLongPress)
		{
			m_Ui_RuneGridItem_EventHandler.SetActiveLongPressInfo(false);
			bLongPress = false;
		}
	}

	/// <summary>
	/// A missing item or template, or an unknown slot, returns false. For example, RUNE_SLOT_LD_2
	/// accepts an L or D rune, and an R rune in RUNE_SLOT_B_1 is rejected.
	/// </summary>
	public bool IsValidSlotItem(ItemInstanceInfo _instanceInfo)
	{
		if(_instanceInfo == null)
		{
			return false;
		}

		if(_instanceInfo.Template == null)
		{
			return false;
		}
		
		switch(RUNE_SLOT)
		{
			
		case eRuneSlot.RUNE_SLOT_R_1:
		case eRuneSlot.RUNE_SLOT_R_2:
			if(_instanceInfo.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_R)
			{
				return true;
			}
			return false;

		case eRuneSlot.RUNE_SLOT_B_1:
		case eRuneSlot.RUNE_SLOT_B_2:
			if(_instanceInfo.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_B)
			{
				return true;
			}
			return false;

		case eRuneSlot.RUNE_SLOT_G_1:
		case eRuneSlot.RUNE_SLOT_G_2:
			if(_instanceInfo.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_G)
			{
				return true;
			}
			return false;


		case eRuneSlot.RUNE_SLOT_LD_1:
		case eRuneSlot.RUNE_SLOT_LD_2:
			if(_instanceInfo.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_L || _instanceInfo.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_D)
			{
				return true;
			}
			return false;

		default : 
			return false;
		}
	}
}
