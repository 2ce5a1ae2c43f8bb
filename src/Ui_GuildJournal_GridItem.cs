/*
 * Displays one guild journal entry as a row: an icon and a content sentence chosen by the entry's
 * type, plus a timestamp. SetData only stores the entry, and nothing is drawn until Refresh.
 * Refresh clears every widget through InitUI and then lets one type-specific method turn on a
 * single icon and fill the text. Equipment entries look up their icon and name through
 * ItemManager, and master entries through CharacterManager, both keyed by Data_0. Names are then
 * resolved through StringTable.
 */
using UnityEngine;

public class Ui_GuildJournal_GridItem : BaseScrollItem
{
	[SerializeField]
	private UISprite m_DonateIcon;
	[SerializeField]
	private UISprite m_MasterIcon;
	[SerializeField]
	private UISprite m_EquipIcon;
	[SerializeField]
	private UILabel m_ContentLabel;
	[SerializeField]
	private UILabel m_DateLabel;

	private GuildJournal m_JournalData = null;

	public void SetData(GuildJournal jData)
	{
		m_JournalData = jData;
	}

	public void InitUI()
	{
		if (m_DonateIcon != null) m_DonateIcon.gameObject.SetActive(false);
		if (m_MasterIcon != null) m_MasterIcon.gameObject.SetActive(false);
		if (m_EquipIcon != null) m_EquipIcon.gameObject.SetActive(false);
		if (m_ContentLabel != null) m_ContentLabel.text = string.Empty;
		if (m_DateLabel != null) m_DateLabel.text = string.Empty;
	}

	public void Refresh()
	{
		// Clearing first keeps an icon from a previous entry hidden when the row is reused for
		// another type.
		InitUI();
		// With no entry the row stays blank, including the date.
		if (m_JournalData == null) return;

		// A type outside these five cases shows no icon and no content, but the date is still
		// written.
		switch(m_JournalData.Type)
		{
		case eGuildJournalType.Donation:
			_RefreshDonation();
			break;
		case eGuildJournalType.Equip_Acquired:
			_RefreshItemAcquire();
			break;
		case eGuildJournalType.Equip_Enhanced:
			_RefreshItemEnhance();
			break;
		case eGuildJournalType.Master_Acquired:
			_RefreshMasterAcquire();
			break;
		case eGuildJournalType.Master_Enhanced:
			_RefreshMasterEnhance();
			break;
		}

		_DateLabel();
	}

	private void _RefreshDonation()
	{
		if (m_DonateIcon != null)
		{
			m_DonateIcon.spriteName = 
				BaseManager<ItemManager>.Instance.GetItemInfo(m_JournalData.Data_0, eItemInfoDataType.ICON);

			m_DonateIcon.gameObject.SetActive(true);
		}

		if (m_ContentLabel != null)
		{
			string contentStr = 
				HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_JOURNAL_DONATION);

			// Values go in this order for the template's '$' markers: who donated, the amount, and
			// the item name. The amount has thousands separators and no decimals, so 12345 becomes
			// "12,345" under a culture that groups with commas.
			contentStr = StringUtils.Replace(contentStr, '$',
				m_JournalData.SubjectName,
				string.Format("{0:n0}", m_JournalData.Data_1),
				BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(m_JournalData.Data_0, eItemInfoDataType.NAME))
			);
				 

			m_ContentLabel.text = contentStr;
		}
	}

	private void _RefreshItemAcquire()
	{
		if (m_EquipIcon != null)
		{
			m_EquipIcon.spriteName = 
				BaseManager<ItemManager>.Instance.GetItemInfo(m_JournalData.Data_0, eItemInfoDataType.ICON);

			m_EquipIcon.gameObject.SetActive(true);
		}

		if (m_ContentLabel != null)
		{
			string contentStr = 
				HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_JOURNAL_ITEM_ACQUIRE);

			contentStr = StringUtils.Replace(contentStr, '$',
				m_JournalData.SubjectName,
				BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(m_JournalData.Data_0, eItemInfoDataType.NAME))
			);

			m_ContentLabel.text = contentStr;
		}
	}

	private void _RefreshItemEnhance()
	{
		if (m_EquipIcon != null)
		{
			m_EquipIcon.spriteName = 
				BaseManager<ItemManager>.Instance.GetItemInfo(m_JournalData.Data_0, eItemInfoDataType.ICON);

			m_EquipIcon.gameObject.SetActive(true);
		}
		
		if (m_ContentLabel != null)
		{
			string contentStr = 
				HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_JOURNAL_ITEM_ENHANCE);

			// Data_1 is passed as plain text after the item name, with no digit grouping, unlike
			// the donation amount.
			contentStr = StringUtils.Replace(contentStr, '$',
				m_JournalData.SubjectName,
				BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(m_JournalData.Data_0, eItemInfoDataType.NAME)),
				m_JournalData.Data_1.ToString()
			);

			m_ContentLabel.text = contentStr;
		}
	}

	private void _RefreshMasterAcquire()
	{
		if (m_MasterIcon != null)
		{
			m_MasterIcon.spriteName = 
				BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_JournalData.Data_0, eCharacterInfoDataType.ICON);
			
			m_MasterIcon.gameObject.SetActive(true);
		}
		
		if (m_ContentLabel != null)
		{
			string contentStr = 
				HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_JOURNAL_MASTER_ACQUIRE);

			contentStr = StringUtils.Replace(contentStr, '$',
				m_JournalData.SubjectName,
				BaseManager<StringTable>.Instance.GetString(BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_JournalData.Data_0, eCharacterInfoDataType.NAME))
			);
				 
				
			m_ContentLabel.text = contentStr;
		}
	}

	private void _RefreshMasterEnhance()
	{
		if (m_MasterIcon != null)
		{
			// Data_1 picks the icon variant: values below 4 (e.g. 3) use ICON, while 4 or more use
			// ICON2.
			if (m_JournalData.Data_1 < 4)
				m_MasterIcon.spriteName = 
					BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_JournalData.Data_0, eCharacterInfoDataType.ICON);
			else 	m_MasterIcon.spriteName = 
					BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_JournalData.Data_0, eCharacterInfoDataType.ICON2);
			
			m_MasterIcon.gameObject.SetActive(true);
		}
		
		if (m_ContentLabel != null)
		{
			string contentStr = 
				HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_JOURNAL_MASTER_ENHANCE);

			// Here the number comes before the character name, unlike in the equipment enhancement
			// text.
			contentStr = StringUtils.Replace(contentStr, '$',
				m_JournalData.SubjectName,
				m_JournalData.Data_1.ToString(),
				BaseManager<StringTable>.Instance.GetString(BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_JournalData.Data_0, eCharacterInfoDataType.NAME))
			);
				 
				
			m_ContentLabel.text = contentStr;
		}
	}

	private void _DateLabel()
	{
		if (m_DateLabel != null)
		{
			// Year is padded to four digits and month, day, hour and minute to two, so month 3 and
			// minute 5 show as "03" and "05". The hour is DateTime.Hour, which runs from 0 to 23.
			string dateStr = string.Format("{0:D4}.{1:D2}.{2:D2} {3:D2}:{4:D2}",
				m_JournalData.Time.Year,
				m_JournalData.Time.Month,
				m_JournalData.Time.Day,
				m_JournalData.Time.Hour,
				m_JournalData.Time.Minute);

			m_DateLabel.text = dateStr;
		}
	}
}
