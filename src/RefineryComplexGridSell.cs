/*
 * Binds refinery shop entries to reusable scroll cells. The page wraps each
 * stRefineryShopComplexData in a RefineryComplexGridSellData, together with itself, a click
 * callback and an index. The grid later hands that wrapper to a RefineryComplexGridSell through
 * UpdateData, which copies the fields out and redraws the item icon, localized name and owned
 * count. Clicking the cell sends the stored entry and its index back through the callback.
 */
using System;
using UnityEngine;

public class RefineryComplexGridSellData : IReuseCellData
{
	private ClickReturnFunc m_onClickFunc;

	private BaseRefineryPage m_ParentPage;

	private stRefineryShopComplexData? m_RefineryShopComplexData;

	public int Index
	{
		get;
		set;
	}

	public BaseRefineryPage PARENT
	{
		get
		{
			return m_ParentPage;
		}
		set
		{
			m_ParentPage = value;
		}
	}

	public ClickReturnFunc ClickFunc
	{
		get
		{
			return m_onClickFunc;
		}
		set
		{
			m_onClickFunc = value;
		}
	}

	public void ClearData()
	{
		m_RefineryShopComplexData = null;
	}

	public bool HasValue()
	{
		bool hasValue;
		if (m_RefineryShopComplexData.HasValue)
		{
			hasValue = m_RefineryShopComplexData.HasValue;
		}
		else
		{
			hasValue = false;
		}
		return hasValue;
	}

	public void SetValue(stRefineryShopComplexData Data)
	{
		bool hasValue = m_RefineryShopComplexData.HasValue;
		if (!hasValue)
		{
			m_RefineryShopComplexData = default(stRefineryShopComplexData);
		}
		m_RefineryShopComplexData = Data;
	}

	/// <summary>
	/// Returns null when nothing was set or after ClearData, so callers must check before reading
	/// Value.
	/// </summary>
	public stRefineryShopComplexData? GetData()
	{
		return HasValue() ? m_RefineryShopComplexData : null;
	}
}

public class RefineryComplexGridSell : UIReuseScrollViewCell
{
	[SerializeField]
	private CommonItemGrid m_ItemGrid;

	[SerializeField]
	private UILabel m_ItemName;

	[SerializeField]
	private UILabel m_ItemCount;

	private ClickReturnFunc m_onClickFunc;

	private BaseRefineryPage m_Parnet;

	private int m_nIndex;

	private stRefineryShopComplexData m_ShopComplexData;

	public override int Index => m_nIndex;

	/// <summary>
	/// Wrappers of another type, or wrappers without a value, are ignored, and the cell keeps what
	/// it showed before.
	/// </summary>
	public override void UpdateData(IReuseCellData CellData)
	{
		RefineryComplexGridSellData refineryComplexGridSellData = CellData as RefineryComplexGridSellData;
		if (refineryComplexGridSellData != null)
		{
			if (refineryComplexGridSellData.HasValue())
			{
				m_ShopComplexData = refineryComplexGridSellData.GetData().Value;
				m_Parnet = refineryComplexGridSellData.PARENT;
				m_onClickFunc = refineryComplexGridSellData.ClickFunc;
				m_nIndex = refineryComplexGridSellData.Index;
				Refresh();
			}
		}
	}

	public override void Refresh()
	{
		// Entries with base item id 0, or with an id that has no template, leave every widget
		// untouched.
		if (m_ShopComplexData.nBaseItemId != 0)
		{
			BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(m_ShopComplexData.nBaseItemId);
			if (itemTemplate != null)
			{
				if (m_ItemGrid != null)
				{
					m_ItemGrid.SetData(itemTemplate, false);
				}
				if (m_ItemName != null)
				{
					m_ItemName.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(itemTemplate, eItemInfoDataType.NAME));
				}
				if (m_ItemCount != null)
				{
					// Owned count with thousands separators, e.g. 12345 becomes "12,345".
					m_ItemCount.text = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(itemTemplate).ToString("#,##0");
				}
			}
		}
	}

	public void OnClickGrid()
	{
		// When the page builds the wrapper, the callback is the page's OnClickItem; with no
		// callback set, clicks do nothing.
		if (m_onClickFunc != null)
		{
			m_onClickFunc(m_ShopComplexData, Index);
		}
	}
}
