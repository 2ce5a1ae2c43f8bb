/*
 * Fills one picked-item entry with an item's icon, name and combined enhance level. Null info or a
 * null template leaves the entry unchanged.
 */
using UnityEngine;

public class UI_ResolutionSelectItem_EventHandler : MonoBehaviour
{
	[SerializeField]
	private UISprite		m_RankSprite = null;
	[SerializeField]
	private	UISprite		m_ItemIconSprite = null;
	[SerializeField]
	private UILabel			m_ItemNameLabel = null;
	[SerializeField]
	private UILabel			m_ItemReinforce = null;

	public	void	SetItemInstanceInfo(ItemInstanceInfo itemInfo)
	{ 
		if (itemInfo == null)
		{
			return;
		}

		BaseItemTemplate	itemTemplate		= itemInfo.Template;
		if (itemTemplate == null)
		{
			return;
		}

		if (m_ItemIconSprite != null)
		{
			m_ItemIconSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(itemTemplate, eItemInfoDataType.ICON);
		}

		// The name is set only when the rank sprite is also assigned. The rank sprite itself is
		// not changed here.
		if (m_RankSprite != null && m_ItemNameLabel != null)
		{
			m_ItemNameLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(itemTemplate, eItemInfoDataType.NAME)); 
		}

		if( m_ItemReinforce != null )
		{
			// Shows the sum of both enhance levels, so 5 and 2 show +7. A sum of 0 shows an empty
			// label instead of +0.
			int level = itemInfo.ITEM_ENHANCE_LEVEL + itemInfo.ITEM_EX_ENHANCE_LEVEL;
			m_ItemReinforce.text = "+" + level.ToString();
			
			if( level == 0 )
			{
				m_ItemReinforce.text = string.Empty;
			}
		}
	}
}
