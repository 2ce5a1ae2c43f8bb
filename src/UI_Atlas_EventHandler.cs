/*
 * Holds a serialized list of UI atlases and picks one for an item, an item type, an item subtype
 * or an eUIAtlasName index. Awake publishes the component through the static INSTANCE field, keeps
 * its object across scene loads and adds that object to the manager's CLEAN_TARGET list. The
 * item-based lookups return fixed slots 7, 8 or 0, so the list needs at least nine entries before
 * they are called.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Atlas_EventHandler : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so it is null until one instance has awoken, and a later instance
	/// replaces an earlier one.
	/// </summary>
	public static UI_Atlas_EventHandler INSTANCE = null;

	[SerializeField]
	private List<UIAtlas> m_AtlasList; //NOTE : order refer to  eUIAtlasName

	void Awake()
	{
		INSTANCE = this;

		DontDestroyOnLoad(this);
		BaseManager<ManagerManager>.Instance.CLEAN_TARGET.Add(this.gameObject);
	}

	public UIAtlas GetAtlasIcon(ItemInstanceInfo itemInstanceInfo)
	{
		eItemTypeData type = itemInstanceInfo.Template.ItemType;
		// Only equipment is split: the R, G, B, L and D rune subtypes use slot 8 and other
		// equipment uses slot 7, while every non-equipment type falls through to slot 8.
		switch(type)
		{
		case eItemTypeData.E_ITEM_TYPE_EQUIP :
			switch(itemInstanceInfo.Template.ItemSubType)
			{
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_R :
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_G :
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_B :
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_L :
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_D :
				return m_AtlasList[8];
			default :
				return m_AtlasList[7];
			}
		}

		return m_AtlasList[8];
	}

	/// <summary>
	/// Makes the same choice as the ItemInstanceInfo overload, but reads the type and subtype
	/// straight from the template.
	/// </summary>
	public UIAtlas GetAtlasIcon(BaseItemTemplate baseItemTemplate)
	{
		eItemTypeData type = baseItemTemplate.ItemType;
		switch(type)
		{
		case eItemTypeData.E_ITEM_TYPE_EQUIP :
			switch(baseItemTemplate.ItemSubType)
			{
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_R :
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_G :
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_B :
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_L :
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_D :
				return m_AtlasList[8];
			default :
				return m_AtlasList[7];
			}
		}

		return m_AtlasList[8];
	}

	/// <summary>
	/// Coarser than the template overloads: non-equipment goes to slot 0 here, not slot 8.
	/// </summary>
	public UIAtlas GetAtlasIcon(eItemTypeData _eItemTypeData_)
	{
		switch(_eItemTypeData_)
		{
		case eItemTypeData.E_ITEM_TYPE_EQUIP :			return m_AtlasList[7];
		default :										return m_AtlasList[0];
		}
	}

	/// <summary>
	/// Only the seven listed equipment slots map to slot 7, and rune subtypes fall to slot 0,
	/// whereas the template overloads send runes to slot 8.
	/// </summary>
	public UIAtlas GetAtlasIcon(eItemSubTypeData _eItemSubTypeData)
	{
		switch(_eItemSubTypeData)
		{
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:
			return m_AtlasList[7];
		default :										
			return m_AtlasList[0];
		}

	}

	public UIAtlas GetAtlasByAtlasName(eUIAtlasName eAtlasName)
	{
		// Guards only the upper end: with nine atlases, index 9 or higher returns null instead of
		// throwing.
		if(m_AtlasList.Count <= (int)eAtlasName)
		{
			return null;
		}

		return m_AtlasList[(int)eAtlasName];
	}
}
