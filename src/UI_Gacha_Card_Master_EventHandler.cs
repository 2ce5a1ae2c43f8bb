using UnityEngine;

/// <summary>
/// Front face of a draw card that holds a master's soul stones: the stone, the running total of
/// stones against the count the master's tree needs to be summoned, and the summon markers.
/// Assigning ITEM_INSTANCE redraws the face; set the other values before it or call Refresh.
/// </summary>
public class UI_Gacha_Card_Master_EventHandler : CacheObject
{
	[SerializeField] private Hero_Item_GridItem m_ItemInfo;
	[SerializeField] private UILabel m_ItemNameLabel;
	[SerializeField] private UILabel m_SoulCountLabel;
	[SerializeField] private UISprite m_SoulGaugeSprite;
	[SerializeField] private GameObject m_SummonObject;
	[SerializeField] private GameObject m_FirstSummonObject;
	[SerializeField] private GameObject m_OverLapSummonObject;

	private ItemInstanceInfo m_ItemInstance;

	/// <summary>Stones of this kind drawn so far in this draw, this card's included.</summary>
	public int ItemTotalCount { get; set; }

	/// <summary>Tree index of the master the stones summon.</summary>
	public int SummonCharacterInfoIndex { get; set; }

	/// <summary>The card summons its master.</summary>
	public bool FixedSummon { get; set; }

	/// <summary>The summon was forced by the draw rather than reached by the stone count.</summary>
	public bool IsFirstSummon { get; set; }

	/// <summary>Another card of this draw, not opened yet, holds the summon of the same master.</summary>
	public bool OverLapSummon { get; set; }

	public ItemInstanceInfo ITEM_INSTANCE
	{
		get
		{
			return m_ItemInstance;
		}
		set
		{
			m_ItemInstance = value;
			Refresh();
		}
	}

	public void Refresh()
	{
		if (m_ItemInstance == null)
			return;

		if (m_ItemInfo != null)
		{
			m_ItemInfo.ITEM_INSTANCE = m_ItemInstance;
		}

		if (m_ItemNameLabel != null)
		{
			string itemInfo = BaseManager<ItemManager>.Instance.GetItemInfo(m_ItemInstance.Template, eItemInfoDataType.NAME);
			m_ItemNameLabel.text = BaseManager<StringTable>.Instance.GetString(itemInfo);
		}

		int reqSoul = BaseManager<CharTreeManager>.Instance.GetReqSoulCount(SummonCharacterInfoIndex);

		if (m_SoulCountLabel != null)
		{
			m_SoulCountLabel.text = StringUtils.Append(ItemTotalCount.ToString(), "/", reqSoul.ToString());
		}

		if (m_SoulGaugeSprite != null)
		{
			// A tree that needs no stones shows a full gauge.
			m_SoulGaugeSprite.fillAmount = reqSoul > 0 ? Mathf.Clamp01((float)ItemTotalCount / (float)reqSoul) : 1f;
		}

		if (m_SummonObject != null)
		{
			m_SummonObject.SetActive(FixedSummon && OverLapSummon == false);
		}

		if (m_FirstSummonObject != null)
		{
			m_FirstSummonObject.SetActive(IsFirstSummon);
		}

		if (m_OverLapSummonObject != null)
		{
			m_OverLapSummonObject.SetActive(OverLapSummon);
		}
	}
}
