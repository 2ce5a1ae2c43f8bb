/*
 * Draws one inventory item slot. It shows the item's icon, name and enhance level, a
 * reinforce-material marker and a selection highlight. Assigning ItemInstance starts a refresh
 * coroutine that redraws the slot. A static field remembers the most recently clicked slot so its
 * highlight can be cleared later.
 */
using UnityEngine;
using System.Collections;

public class ItemSlotTemplate_EventHandler : CacheObject 
{
	#region Variables (Unity Control)
	[SerializeField]	private	UISprite	m_ItemIconSprite;

	[SerializeField]	private	UISprite	m_ItemRankBack;
	[SerializeField]	private	UISprite	m_ItemRankLine;
	[SerializeField]	private	UISprite	m_ItemBackSprite;
	[SerializeField]	private	UISprite	m_ItemSelectSprite;
	[SerializeField]    private UILabel     m_ItemLevelLabel;

	[SerializeField]	private	UISprite	m_EquipSprite;

	[SerializeField]	private UILabel		m_ItemNameLabel;

	[SerializeField]	private	UILabel		m_ItemUnableLabel;
	[SerializeField]	private GameObject	m_ItemReinforceSelectedObject;
	#endregion Variables (Unity Control)

	ItemInstanceInfo						m_InstanceInfo;
	/// <summary>
	/// Shared by every slot: it holds the last slot whose highlight was turned on by a click.
	/// </summary>
	public	static	ItemSlotTemplate_EventHandler	s_LastSelect        = null;
	
	public ItemInstanceInfo ItemInstance
	{
		get { return m_InstanceInfo; }
		set { m_InstanceInfo = value; RefreshItem(); }
	}

	void Start ()
	{
	}

	#region necessary_function_for_coroutine
	/// <summary>
	/// The data is drawn as soon as the coroutine starts, and then it yields for one frame.
	/// </summary>
	IEnumerator _RefreshItem()
	{
		_RefreshItemData();
		
		yield return null;
	}
	#endregion necessary_function_for_coroutine


	void	_RefreshItemData()
	{
		// An empty slot clears the icon and hides the level and rank art. It shows the plain
		// background and the name label, and leaves the name text unchanged.
		if( m_InstanceInfo == null )
		{
			m_ItemIconSprite.spriteName = string.Empty;
			m_ItemLevelLabel.enabled = false;

			m_ItemRankBack.enabled = false;
			m_ItemRankLine.enabled = false;
			m_ItemBackSprite.enabled = true;

			if( m_ItemNameLabel != null )
			{
				m_ItemNameLabel.enabled = true;
			}

			if( m_EquipSprite != null )
				m_EquipSprite.enabled = false;
		}
		else
		{
			m_ItemIconSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo( m_InstanceInfo.Template, eItemInfoDataType.ICON );

			m_ItemLevelLabel.enabled = true;
			// Base and extra enhance levels are added together: 3 and 2 show as "+5", and a total
			// of 0 shows nothing.
			int	enhanceValue    = m_InstanceInfo.ITEM_ENHANCE_LEVEL + m_InstanceInfo.ITEM_EX_ENHANCE_LEVEL;
			m_ItemLevelLabel.text = "+" + enhanceValue.ToString();

			if( enhanceValue == 0 )
				m_ItemLevelLabel.text = string.Empty;

			m_ItemRankBack.enabled = true;
			m_ItemRankLine.enabled = true;
			m_ItemBackSprite.enabled = false;

			if( m_ItemNameLabel != null )
			{
				m_ItemNameLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo( m_InstanceInfo.Template, eItemInfoDataType.NAME ));
			}
			
			if (m_EquipSprite != null)
				m_EquipSprite.enabled = false;
		}
	}

	public	void	RefreshItem()
	{
		// StartCoroutine needs an active object, so the slot is activated first.
		gameObject.SetActive(true);
		StartCoroutine(_RefreshItem());
	}

	/// <summary>
	/// The marker shows only in reinforce mode when this slot's item is flagged MATERIAL_SELECTED.
	/// In reinforce mode with an empty slot, the marker keeps its previous state.
	/// </summary>
	public	void	RefreshReinforceMode( ItemInstanceInfo targetItem, bool bReinforceMode = false )
	{
		if( m_ItemReinforceSelectedObject == null ) return;

		if( bReinforceMode )
		{
			if( m_InstanceInfo != null )
			{
				if( m_InstanceInfo.MATERIAL_SELECTED == false )
				{
					m_ItemReinforceSelectedObject.SetActive(false);
				}
				else
					m_ItemReinforceSelectedObject.SetActive(true);
			}
		}
		else
			m_ItemReinforceSelectedObject.SetActive(false);

		// The highlight is on only when this slot holds the same UUID as targetItem.
		if( targetItem != null && ItemInstance != null && ItemInstance.UUID == targetItem.UUID )
			m_ItemSelectSprite.enabled = true;
		else
			m_ItemSelectSprite.enabled = false;
	}

	/// <summary>
	/// Clicks on empty slots are ignored. The highlight of a previously clicked slot is cleared
	/// only through SelectImageDisable.
	/// </summary>
	public	void	OnClickSlot()
	{
		if( m_InstanceInfo == null )
			return;

		if( m_ItemSelectSprite != null )
		{
   			m_ItemSelectSprite.enabled       = true;
			s_LastSelect = this;
		}
	}

	/// <summary>
	/// Turns off the highlight of the remembered slot and forgets it, so a second call does
	/// nothing.
	/// </summary>
	public	static void	SelectImageDisable() 
	{
		if (s_LastSelect != null)
		{
			s_LastSelect.m_ItemSelectSprite.enabled = false;
			s_LastSelect = null;
		}
	}		
}
