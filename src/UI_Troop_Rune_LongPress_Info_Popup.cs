/*
 * Long-press rune info popup that moves its skin to the pressed grid item's world position, then
 * fills stats, tooltip and rune name from that item's instance. It is opened through its own Init
 * that takes the grid item. The base-signature Init is overridden with an empty body, so calling
 * it on this popup does nothing.
 */
using UnityEngine;

public class UI_Troop_Rune_LongPress_Info_Popup : Ui_Troop_Rune_Base_Popup_EventHandler
{
	[SerializeField]
	private UILabel m_RuneNameLabel;

	[SerializeField]
	private GameObject m_SkinObject;

	public void Init(Troop_Rune_EventHandler parent, Ui_RuneGridItem_EventHandler _GridItem)
	{
		if (_GridItem != null && _GridItem.SelfTransform != null)
		{
			this.ChangePosition(_GridItem.SelfTransform.position);
		}
		base.SelfObject.SetActive(true);
		base.PARENT_EVENTHANDLER = parent;
		// _GridItem and its RUNE_GRIDITEM_DATA must be non-null from here on; the earlier check
		// only guards the positioning.
		base.ITEM_INSTANCE_INFO = _GridItem.RUNE_GRIDITEM_DATA.m_ItemInstanceInfo;
		base.Init_StatInfo(base.ITEM_INSTANCE_INFO);
		this.RefreshRuneInfo();
		if (_GridItem != null && _GridItem.RUNE_GRIDITEM_DATA != null && _GridItem.RUNE_GRIDITEM_DATA.m_ItemInstanceInfo != null && this.m_RuneNameLabel != null && _GridItem.RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template != null)
		{
			this.m_RuneNameLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(_GridItem.RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.NAME));
		}
	}

	public void ChangePosition(Vector3 _ChangePosition)
	{
		if (this.m_SkinObject != null)
		{
			this.m_SkinObject.transform.position = _ChangePosition;
		}
	}

	public override void Init(Troop_Rune_EventHandler parent, ItemInstanceInfo itemInstanceInfo)
	{
	}
}
