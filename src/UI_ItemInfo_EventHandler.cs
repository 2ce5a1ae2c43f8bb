/*
 * Shows one item's icon, name and count from an item template ID and a count. SetItemInfo stores
 * both values, activates the object and calls Refresh. Refresh first clears every widget through
 * InitDate and only then looks up the template, so an unknown ID leaves an empty entry with the
 * icon hidden.
 */
using UnityEngine;

public class UI_ItemInfo_EventHandler : CacheObject {
	[SerializeField]	private UISprite					m_ItemLineSprite;
	[SerializeField]	private UISprite					m_ItemIconSprite;
	[SerializeField]	private UILabel						m_ItemCountLabel;
	[SerializeField]	private UILabel						m_ItemNameLabel;
	
	private int					m_nItemTemplateID;
	private int					m_nItemCount;

	void Awake()
	{
	}

	public  void    SetItemInfo(int nItemTemplateID, int nItemCount)
	{
		m_nItemTemplateID = nItemTemplateID;
		m_nItemCount = nItemCount;

		SelfObject.SetActive(true);
		Refresh();
	}
	public  void    InitDate()
	{
		if( m_ItemLineSprite != null) m_ItemLineSprite.spriteName = string.Empty;
		if( m_ItemIconSprite != null) m_ItemIconSprite.gameObject.SetActive(false);
		if( m_ItemCountLabel != null) m_ItemCountLabel.text = string.Empty;
		if( m_ItemNameLabel != null) m_ItemNameLabel.text = string.Empty;
	}

	public  void    Refresh()
	{
		InitDate();

		BaseItemTemplate  baseItemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(m_nItemTemplateID);

		if(baseItemTemplate == null) {
            return;
        }

		// Both values are keys: the icon key names the sprite directly, while the name key goes
		// through the string table before it is shown.
		string spr_ItemIcon = BaseManager<ItemManager>.Instance.GetItemInfo(baseItemTemplate, eItemInfoDataType.ICON);
		string str_ItemName = BaseManager<ItemManager>.Instance.GetItemInfo(baseItemTemplate, eItemInfoDataType.NAME);

		if( m_ItemIconSprite != null) {
            m_ItemIconSprite.gameObject.SetActive(true);
            m_ItemIconSprite.spriteName = spr_ItemIcon;

            // The template reaches a Popup_ItemExporter on the same GameObject, if one exists,
            // only when the icon sprite is assigned, because the call sits inside this check.
            _SetItemTemplate( baseItemTemplate);
		}

		if (m_ItemNameLabel != null) {
			m_ItemNameLabel.text = BaseManager<StringTable>.Instance.GetString(str_ItemName);
		}

		if (m_ItemCountLabel != null) {
			m_ItemCountLabel.text = m_nItemCount.ToString();
		}
	}
    private void _SetItemTemplate( BaseItemTemplate baseItemTemplate)
    {
        if( baseItemTemplate == null) {
            return;
        }

        Popup_ItemExporter  itemExporter = gameObject.GetComponent<Popup_ItemExporter>();
        if( itemExporter == null) {
            return;
        }

        itemExporter.SetItemTemplate( baseItemTemplate);
    }
}
