/*
 * Equipment slot button that shows the icon of the item a character wears in one fixed part. The
 * part is chosen in the inspector. Assigning a character refreshes the slot, and clicking sends an
 * equip request for the item found in that part.
 */
using UnityEngine;

public class UI_Hero_EquipItem_EventHandler : CacheObject
{
	public enum eEquipItemType
	{
		EQUIP_ITEM_WEAPON = 0,
		EQUIP_ITEM_HEAD,
		EQUIP_ITEM_BODY,
		EQUIP_ITEM_BOOTS,
		EQUIP_ITEM_NECK,
		EQUIP_ITEM_RING,
		EQUIP_ITEM_HAVANASTONE,
	}

	/// <summary>
	/// Chooses which equipment part this slot reads from the character in _RefreshPartItem.
	/// </summary>
	[SerializeField]
	private eEquipItemType		m_EquipTypeData;

	[SerializeField]
	private UISprite	m_IconSprite;

	private CharacterInstanceData m_CharacterInstanceData = null;
	private ItemInstanceInfo m_partItemInstanceInfo;

	/// <summary>
	/// Assigning a value redraws the slot at once. Assigning null leaves the icon blank.
	/// </summary>
	public CharacterInstanceData CHARACTER_INSTANCE_DATA
	{
		get
		{
			return m_CharacterInstanceData;
		}
		set
		{
			m_CharacterInstanceData = value;

			Refresh();
		}
	}

	void _Init()
	{
		// Clears the icon first, so an empty part or missing character never keeps the previous
		// icon.
		if(null != m_IconSprite)
			m_IconSprite.spriteName = string.Empty;  
	}

	/// <summary>
	/// Maps the slot's own enum to the item sub type that the character's part lookup expects.
	/// </summary>
	void _RefreshPartItem()
	{
		switch(m_EquipTypeData)
		{
		case eEquipItemType.EQUIP_ITEM_WEAPON:
			m_partItemInstanceInfo = CHARACTER_INSTANCE_DATA.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);
			break;
		case eEquipItemType.EQUIP_ITEM_HEAD:
			m_partItemInstanceInfo = CHARACTER_INSTANCE_DATA.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD);
			break;
		case eEquipItemType.EQUIP_ITEM_BODY:
			m_partItemInstanceInfo = CHARACTER_INSTANCE_DATA.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY);
			break;
		case eEquipItemType.EQUIP_ITEM_BOOTS:
			m_partItemInstanceInfo = CHARACTER_INSTANCE_DATA.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS);
			break;
		case eEquipItemType.EQUIP_ITEM_NECK:
			m_partItemInstanceInfo = CHARACTER_INSTANCE_DATA.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK);
			break;
		case eEquipItemType.EQUIP_ITEM_RING:
			m_partItemInstanceInfo = CHARACTER_INSTANCE_DATA.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING);
			break;
		case eEquipItemType.EQUIP_ITEM_HAVANASTONE:
			m_partItemInstanceInfo = CHARACTER_INSTANCE_DATA.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE);
			break;
		}
	}

	public void Refresh()
	{
		// 초기화
		_Init();

		// Returns before the part lookup, so m_partItemInstanceInfo keeps whatever was found last
		// time.
		if(null == CHARACTER_INSTANCE_DATA)
			return;


		// 장착 파츠 가져와
		_RefreshPartItem();

		if(null == m_partItemInstanceInfo)
			return;

		// 갱신..
		
		if(null != m_IconSprite)
			m_IconSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(m_partItemInstanceInfo.Template, eItemInfoDataType.ICON);

	}

	public void OnClickSelectItem()
	{
		// 장착 아이템이 있는지 없는지
		if(null == m_partItemInstanceInfo || null == CHARACTER_INSTANCE_DATA)
			return;

		BaseManager<NetworkManager>.Instance.SendEquipItem(CHARACTER_INSTANCE_DATA, m_partItemInstanceInfo, this, "OnReceivedEquipItem");
	}

	/// <summary>
	/// The network call looks this method up by its name string, so renaming it breaks the
	/// callback.
	/// </summary>
	void OnReceivedEquipItem(object objectData)
	{
	}
}
