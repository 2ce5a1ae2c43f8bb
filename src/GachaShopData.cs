/*
 * Wraps one gacha shop entry read from JSON and looks up its gacha template and daily-bonus
 * template through GachaShopTemplateManager when asked. The constructor copies the identifier
 * strings and display fields. The lookup methods return false, 0 or null for an empty identifier
 * before calling the manager, so an entry with no bonus template never reaches the manager.
 * CheckEnoughSlot compares the gacha template's slot count with the remaining slots of an item
 * instance.
 */
using UnityEngine;
using SimpleJSON;

public class GachaShopData
{
	public string m_strKey = string.Empty;
	public GachaShopData(string strKey, JSONNode nodeData)
	{
		m_strKey = strKey;
		// With a null node only the key is stored, and every other property keeps its default:
		// null strings and index 0.
		if ( nodeData == null )
			return;

		GACHA_TEMPLATE_ID = JSONDataStruct.GetDataString(nodeData, "GACHA_TEMPLATE_ID");
		BONUS_DAILY_TEPLATE_ID = JSONDataStruct.GetDataString(nodeData, "BONUS_DAILY_TEMPLATE");
		UI_POSITION_INDEX = JSONDataStruct.GetDataInt(nodeData, "UI_POSITION_INDEX");
		TOOLTIP_1 = JSONDataStruct.GetDataString(nodeData, "TOOLTIP_1");
		TOOLTIP_2 = JSONDataStruct.GetDataString(nodeData, "TOOLTIP_2");
		TOOLTIP_3 = JSONDataStruct.GetDataString(nodeData, "TOOLTIP_3");
	}

	public string GACHA_TEMPLATE_ID
	{
		get;
		set;
	}

	public string BONUS_DAILY_TEPLATE_ID
	{
		get;
		set;
	}

	public int UI_POSITION_INDEX
	{
		get;
		set;
	}

	public string TOOLTIP_1
	{
		get;
		set;
	}

	public string TOOLTIP_2
	{
		get;
		set;
	}

	public string TOOLTIP_3
	{
		get;
		set;
	}

	public bool CheckEnoughSlot(ItemInstance itemInstance, int selectTreeIndex)
	{
		// If no template is found, the method reports that there is not enough room.
		GachaShopTemplate gachaShopTemplate = BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopTemplate(GACHA_TEMPLATE_ID);
		if(gachaShopTemplate == null)
			return false;

		// Which slot category is checked depends on the gacha type. Weapon and armor use the
		// category cast from selectTreeIndex, accessory uses COMMON_ACCESSORY, and equip items
		// must fit in both. For example, a template needing 10 slots with 8 remaining returns
		// false. Any other type needs no room and returns true.
		switch(gachaShopTemplate.GACHA_TYPE)
		{
		case eGachaType.E_GACHA_TYPE_HERO_WEAPON:
		case eGachaType.E_GACHA_TYPE_HERO_ARMOR:
			int nItemSlotCount = gachaShopTemplate.ItemSlotCount();
			if(nItemSlotCount > itemInstance.GetRemainSlot((eItemRestrictCategory)selectTreeIndex))
				return false;
			return true;

		case eGachaType.E_GACHA_TYPE_HERO_ACCESORY:
			int nItemSlotCount1 = gachaShopTemplate.ItemSlotCount();
			if(nItemSlotCount1 > itemInstance.GetRemainSlot(eItemRestrictCategory.COMMON_ACCESSORY))
				return false;
			return true;

		case eGachaType.E_GACHA_TYPE_HERO_EQUIP_ITEM:
			int nItemSlotCount2 = gachaShopTemplate.ItemSlotCount();
			if(nItemSlotCount2 > itemInstance.GetRemainSlot((eItemRestrictCategory)selectTreeIndex))
				return false;

			if(nItemSlotCount2 > itemInstance.GetRemainSlot(eItemRestrictCategory.COMMON_ACCESSORY))
				return false;

			return true;

		default:
			return true;
		}
	}

	public bool HasBonusDailyTemplate()
	{
		if(string.IsNullOrEmpty(BONUS_DAILY_TEPLATE_ID))
			return false;
		return BaseManager<GachaShopTemplateManager>.Instance.HasBonusDailyTemplate(BONUS_DAILY_TEPLATE_ID);
	}

	public int GetBonusItemID()
	{
		// Returns 0 when no bonus identifier is set and also when the manager has no template for
		// it.
		if(string.IsNullOrEmpty(BONUS_DAILY_TEPLATE_ID))
			return 0;

		GachaShopBonusTemplate template =  BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopBonusTemplate(BONUS_DAILY_TEPLATE_ID);
		if(template == null)
			return 0;

		return template.ITEM_ID;
	}

	public GachaShopTemplate GetGachaShopTemplate()
	{
		if(string.IsNullOrEmpty(GACHA_TEMPLATE_ID))
			return null;

		return BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopTemplate(GACHA_TEMPLATE_ID);
	}

	public GachaShopBonusTemplate GetGachaShopBounsTemplate()
	{
		if(string.IsNullOrEmpty(BONUS_DAILY_TEPLATE_ID))
			return null;
		return BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopBonusTemplate(BONUS_DAILY_TEPLATE_ID);
	}
}
