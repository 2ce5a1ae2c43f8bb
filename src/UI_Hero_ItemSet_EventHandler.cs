/*
 * Fills a set-bonus panel for one character and one set template. Init resets every part icon to
 * its off sprite and clears the labels; SetCharacterAndSetItem stores the pair, names the slot-2
 * sprites by character, then calls Refresh. Refresh picks one of two layouts from the template's
 * maximum invoke count: a multi-piece layout whose 2- and 3-piece descriptions are colored by how
 * many set items are equipped, or a single-piece layout that also shows one ability name and
 * value. The on/off sprite arrays are protected so a subclass can light further slots after the
 * base Refresh.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UI_Hero_ItemSet_EventHandler.
/// </summary>
public class UI_Hero_ItemSet_EventHandler : CacheObject 
{
	// ui

	// label
	[SerializeField] private UILabel m_SetNameLabel = null;

	// 2세트 무조건
	[SerializeField] private UILabel m_Set_2_DescLabel = null;

	// 3세트 무조건
	[SerializeField] private UILabel m_Set_3_DescLabel = null;

	// 하나 착용시
	[SerializeField] private UILabel m_SingleOptionDescLabel = null;

	// 아이템 옵션 이름(버프 능력치)
	[SerializeField] private UILabel m_SingOptionAbilityNameLabel = null;
	// 아이템 옵션 능력치(버프 능력치)
	[SerializeField] private UILabel m_SingOptionAblilityLabel = null;

	// object
	// 셋트 여러개 일때 나타나는 오브젝트
	[SerializeField] private GameObject m_MultyOptionObject = null;
	// 셋트 한개 일 때 나타나는 오브젝트
	[SerializeField] private GameObject m_SingOptionObject = null;

	// array_obj
	[SerializeField] protected UISprite[] m_arrPartsOnSprite = null;
	/// <summary>
	/// Parallel arrays where index i of each shows the same part slot. Init enables every off
	/// sprite and disables every on sprite, and Refresh swaps a pair when an equipped set item
	/// matches that slot.
	/// </summary>
	[SerializeField] protected UISprite[] m_arrPartsOffSprite = null;

	// data
	protected CharacterInstanceData m_charInstanceData = null;
	/// <summary>
	/// Refresh draws nothing until both this and m_charInstanceData are set.
	/// </summary>
	protected SetItemTemplate m_setItemTemplate = null;

	// color
	[SerializeField] private Color m_colorDisableSet = Color.gray;
	[SerializeField] private Color m_colorEnableSet = Color.green;

	// string
	[SerializeField] private string m_KeiOnSpriteName = string.Empty;
	/// <summary>
	/// Sprite-name pairs for slot 2, chosen by the character's TreeIndex in _RefreshMainPartIcon.
	/// </summary>
	[SerializeField] private string m_KeiOffSpriteName = string.Empty;

	[SerializeField] private string m_IreneOnSpriteName = string.Empty;
	[SerializeField] private string m_IreneOffSpriteName = string.Empty;

	[SerializeField] private string m_LeahOnSpriteName = string.Empty;
	[SerializeField] private string m_LeahOffSpriteName = string.Empty;

	// 장비 장착여부를 체크할 아이템 리스트
	private List<ItemInstanceInfo> ListCompareSetItem = new List<ItemInstanceInfo>();

	#region [프로퍼티]
	/// <summary>
	/// Atlas of the first off sprite, or null when the off array is missing, empty or its first
	/// entry is null.
	/// </summary>
	public UIAtlas PARTS_ICON_ATLAS	
	{
		get
		{
			if (m_arrPartsOffSprite != null && m_arrPartsOffSprite.Length > 0 && m_arrPartsOffSprite[0] != null)
				return m_arrPartsOffSprite[0].atlas;
			return null;
		}
	}
	#endregion

	// action
	public virtual void SetCharacterAndSetItem(CharacterInstanceData charInstanceData, SetItemTemplate setItemTemplate)
	{
		// Init clears the previous state first, because Refresh only turns on-sprites on and never
		// resets them.
		Init();

		m_charInstanceData = charInstanceData;
		m_setItemTemplate = setItemTemplate;
		_RefreshMainPartIcon();
		Refresh();
	}

	void Awake()
	{
		Init();
	}

	// function
	public void Init()
	{
		if (m_arrPartsOnSprite != null)
		{
			for (int i = 0; i < m_arrPartsOnSprite.Length; i++)
			{
				if (m_arrPartsOnSprite[i] == null)
				{
					continue;
				}
				m_arrPartsOnSprite[i].enabled = false;
			}
		}

		if (m_arrPartsOffSprite != null)
		{
			for (int i = 0; i < m_arrPartsOffSprite.Length; i++)
			{
				if (m_arrPartsOffSprite[i] == null)
				{
					continue;
				}
				m_arrPartsOffSprite[i].enabled = true;
			}
		}

		// Only the name and 2/3-piece labels are cleared; the single-option labels keep their text
		// until RefreshOnceSetItem writes them.
		if (m_SetNameLabel != null)
		{
			m_SetNameLabel.text = string.Empty;
		}

		if (m_Set_2_DescLabel != null)
		{
			m_Set_2_DescLabel.text = string.Empty;
		}

		if (m_Set_3_DescLabel != null)
		{
			m_Set_3_DescLabel.text = string.Empty;
		}
	}

	private void _RefreshMainPartIcon()
	{
		string strOnSprite = string.Empty;
		string strOffSprite = string.Empty;

		// Reads TreeIndex directly, so this must run after m_charInstanceData is assigned. Values
		// 1, 101 and 201 each pick one pair of sprite-name fields; any other value leaves both
		// names empty.
		if (m_charInstanceData.TreeIndex == 1)
		{
			strOnSprite		= m_KeiOnSpriteName;
			strOffSprite	= m_KeiOffSpriteName;
		}
		else if (m_charInstanceData.TreeIndex == 101)
		{
			strOnSprite		= m_IreneOnSpriteName;
			strOffSprite	= m_IreneOffSpriteName;
		}
		else if (m_charInstanceData.TreeIndex == 201)
		{
			strOnSprite		= m_LeahOnSpriteName;
			strOffSprite	= m_LeahOffSpriteName;
		}

		// Only index 2 is renamed, and the Length > 2 test skips arrays with fewer than three
		// slots.
		if (m_arrPartsOnSprite.Length > 2 && m_arrPartsOnSprite[2] != null)
		{
			m_arrPartsOnSprite[2].spriteName = strOnSprite;
		}

		if (m_arrPartsOffSprite.Length > 2 && m_arrPartsOffSprite[2] != null)
		{
			m_arrPartsOffSprite[2].spriteName = strOffSprite;
		}
	}

	public virtual void Refresh()
	{
		if (m_setItemTemplate == null || m_charInstanceData == null)
		{
			return;
		}

		// A template whose maximum invoke count is above 1, e.g. 3, takes the multi-piece layout;
		// 1 or less takes the single-piece layout.
		if (m_setItemTemplate.GetMaxInvokCount() > 1)
		{
			RefreshMultiSetItem();
		}
		else
		{
			RefreshOnceSetItem();
		}
	}

	private void RefreshMultiSetItem()
	{
		// 오브젝트,UI 활성화 유무
		if (m_MultyOptionObject != null)
		{
			m_MultyOptionObject.SetActive(true);
		}
		
		if (m_SingOptionObject != null)
		{
			m_SingOptionObject.SetActive(false);
		}

		// 체크 데이타
		int nCheckSetCnt = m_setItemTemplate.GetCheckSet(m_charInstanceData.ListItemInfo);
		
		// 이름
		string strSetName = m_setItemTemplate.GetSetName();
		string strSetDesc_2 = m_setItemTemplate.GetSetString(2);
		string strSetDesc_3 = m_setItemTemplate.GetSetString(3);

		if (m_SetNameLabel != null)
		{
			m_SetNameLabel.text = BaseManager<StringTable>.Instance.GetString(strSetName);
		}

		if (m_Set_2_DescLabel != null)
		{
			m_Set_2_DescLabel.text = BaseManager<StringTable>.Instance.GetString(strSetDesc_2);

			// nCheckSetCnt is the template's count of the character's equipped items in this set.
			// With a count of 2, the 2-piece line gets m_colorEnableSet and the 3-piece line keeps
			// m_colorDisableSet; with 3, both lines are enabled.
			if (nCheckSetCnt >= 2)
			{
				m_Set_2_DescLabel.color = m_colorEnableSet;
			}
			else
			{
				m_Set_2_DescLabel.color = m_colorDisableSet;
			}
		}

		if (m_Set_3_DescLabel != null)
		{
			m_Set_3_DescLabel.text = BaseManager<StringTable>.Instance.GetString(strSetDesc_3);

			if (nCheckSetCnt >= 3)
			{
				m_Set_3_DescLabel.color = m_colorEnableSet;
			}
			else
			{
				m_Set_3_DescLabel.color = m_colorDisableSet;
			}
		}

		if (m_arrPartsOnSprite != null && m_arrPartsOnSprite.Length > 0)
		{
			ItemInstanceInfo itemInstance = null;
			for (int i = 0; i < m_charInstanceData.ListItemInfo.Count; i++)
			{
				itemInstance = m_charInstanceData.ListItemInfo[i];
				if (itemInstance == null)
				{
					continue;
				}
				if (!m_setItemTemplate.IsCheckSet(itemInstance))
				{
					continue;
				}

				// HEAD lights slot 0, BODY lights slot 1 and BOOTS lights slot 2; set items of
				// other sub types light nothing here.
				if (itemInstance.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY)
				{
					m_arrPartsOffSprite[1].enabled = false;
					m_arrPartsOnSprite[1].enabled = true;
				}
				else if (itemInstance.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD)
				{
					m_arrPartsOffSprite[0].enabled = false;
					m_arrPartsOnSprite[0].enabled = true;
				}
				else if (itemInstance.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS)
				{
					m_arrPartsOffSprite[2].enabled = false;
					m_arrPartsOnSprite[2].enabled = true;
				}
			}
		}
	}

	private void RefreshOnceSetItem()
	{
		// 오브젝트,UI 활성화 유무
		if (m_MultyOptionObject != null)
		{
			m_MultyOptionObject.SetActive(false);
		}

		if (m_SingOptionObject != null)
		{
			m_SingOptionObject.SetActive(true);
		}

		// 체크 데이타
		int nCheckSetCnt = m_setItemTemplate.GetCheckSet(m_charInstanceData.ListItemInfo);

		// 이름
		string strSetName = m_setItemTemplate.GetSetName();
		string strSetDesc = m_setItemTemplate.GetSetString(1);

		if (m_SetNameLabel != null)
		{
			m_SetNameLabel.text = BaseManager<StringTable>.Instance.GetString(strSetName);
		}

		if (m_SingleOptionDescLabel != null)
		{
			m_SingleOptionDescLabel.text = BaseManager<StringTable>.Instance.GetString(strSetDesc);

			// One equipped set item is enough to color the single description as active.
			if (nCheckSetCnt >= 1)
			{
				m_SingleOptionDescLabel.color = m_colorEnableSet;
			}
			else
			{
				m_SingleOptionDescLabel.color = m_colorDisableSet;
			}
		}

		// The first entry of the level-1 ability list is read as an option ID. A null or empty
		// list, an empty ID or a failed ability-type lookup all end with both ability labels
		// hidden below.
		List<string> listSetAblity = m_setItemTemplate.GetSetAbility(1);

		bool bIsDontConvertSetAblity = false;

		//탬플릿에서 계산식을 가져옴. 
		if (listSetAblity == null || listSetAblity.Count == 0)
		{
			// 설명방 오브젝트 끄기
			bIsDontConvertSetAblity = true;
		}

		string strSkillOptionID = bIsDontConvertSetAblity ? string.Empty : listSetAblity[0];
		if (string.IsNullOrEmpty(strSkillOptionID))
		{
			// 설명방 오브젝트 끄기
			bIsDontConvertSetAblity = true;
		}

		if (bIsDontConvertSetAblity == false)
		{
			int nAbilityType  = 0;
			// GetAbilityType turns the option ID into an eGrowStatusType value. That value's enum
			// name, prefixed with "STRING_", becomes the string-table key for the ability name.
			int nOptionID = HavanaGlobal.GetInteger(strSkillOptionID);

			bool bResult = BaseManager<ItemManager>.Instance.GetAbilityType(nOptionID, out nAbilityType );

			if (bResult == false)
			{
				bIsDontConvertSetAblity = true;
			}
			else
			{
				string strStatusType = StringUtils.Append("STRING_", ((eGrowStatusType)nAbilityType).ToString("F"));

				if (m_SingOptionAbilityNameLabel != null)
				{
					m_SingOptionAbilityNameLabel.gameObject.SetActive(true);
					m_SingOptionAbilityNameLabel.text = BaseManager<StringTable>.Instance.GetString(strStatusType);
				}

				if (m_SingOptionAblilityLabel != null)
				{
					m_SingOptionAblilityLabel.gameObject.SetActive(true);

					float fAbilityValue = 0f;
					BaseManager<ItemManager>.Instance.GetMinValue(nOptionID, out fAbilityValue);

					bool bIsRatio = false;
					// Ratio stats are recognized by "PER" in the key and get a percent sign.
					// "#,##0.#" keeps at most one decimal plus group separators, e.g. 1234.56
					// shows as "1,234.6".
					if (strStatusType.Contains("PER") == true)
						bIsRatio = true;

					if (bIsRatio == false)
					{
						m_SingOptionAblilityLabel.text = fAbilityValue.ToString("#,##0.#");
					}
					else
					{
						m_SingOptionAblilityLabel.text = StringUtils.Append(fAbilityValue.ToString("#,##0.#"), "%");
					}
				}
			}

		}

		// The success path above activates the labels, so each failure path deactivates them here
		// and no ability from a previously shown set stays visible.
		if (bIsDontConvertSetAblity)
		{
			if (m_SingOptionAbilityNameLabel != null)
			{
				// 설명방 오브젝트 끄기
				m_SingOptionAbilityNameLabel.gameObject.SetActive(false);
			}

			if (m_SingOptionAblilityLabel != null)
			{
				// 설명방 오브젝트 끄기
				m_SingOptionAblilityLabel.gameObject.SetActive(false);
			}
		}
	}
}
