/*
 * Shows the local user's coin, cash and cost totals on labels and switches the matching display
 * objects on or off by goods mode. Refresh looks up each wealth item through the user manager's
 * singleton and writes its count to the label. _RefreshObject picks which of the three objects
 * stay visible for a given mode.
 */
using UnityEngine;

public class GoodsSet_EventHandler : MonoBehaviour 
{
	[SerializeField]	private GameObject	m_CoinObject;
	[SerializeField]	private GameObject	m_CashObject;
	[SerializeField]	private GameObject	m_CostObject;

	[SerializeField]	private UILabel		m_CoinLabel;
	[SerializeField]	private UILabel		m_CashLabel;
	[SerializeField]	private UILabel		m_CostLabel;
	[SerializeField]	private UILabel		m_CostTime;

	void Start ()
	{
	}

	/// <summary>
	/// Each label is optional and skipped when unassigned. A wealth type the user does not hold is
	/// shown as "0" rather than left blank.
	/// </summary>
	public void Refresh( eGoodsMode goodsMode )
	{
		// One variable is reused for all three lookups, and each block overwrites it before
		// reading it.
		ItemInstanceInfo instance = null;

		if( m_CoinLabel != null )
		{	
			instance = BaseManager< UserManager >.Instance.GetSelf().Item_Instance.GetWealthItem( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY );
			if( instance != null )
				m_CoinLabel.text = instance.Count.ToString();
			else
				m_CoinLabel.text = "0";
		}

		if( m_CashLabel != null )
		{	
			instance = BaseManager< UserManager >.Instance.GetSelf().Item_Instance.GetWealthItem( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH );
			if( instance != null )
				m_CashLabel.text = instance.Count.ToString();
			else
				m_CashLabel.text = "0";
		}

		if( m_CostLabel != null )
		{	
			instance = BaseManager< UserManager >.Instance.GetSelf().Item_Instance.GetWealthItem( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST );
			if( instance != null )
				m_CostLabel.text = instance.Count.ToString();
			else
				m_CostLabel.text = "0";
		}

		if( m_CostTime != null )
		{
			// The cost-time label is always cleared here and no time is written to it.
			m_CostTime.text = string.Empty;
		}
	}

	/// <summary>
	/// NORMAL shows all three objects and WORLD_MAP shows only the cost object. CHARACTER and ITEM
	/// hide all three, and any other mode leaves them as they are. The three objects are used
	/// without null checks, so all must be assigned.
	/// </summary>
	void	_RefreshObject( eGoodsMode goodsMode )
	{
		switch( goodsMode )
		{
		case eGoodsMode.E_GOODS_MODE_NORMAL:
			{
				m_CoinObject.SetActive(true);
				m_CashObject.SetActive(true);
				m_CostObject.SetActive(true);
			}
			break;

		case eGoodsMode.E_GOODS_MODE_WORLD_MAP:
			{
				m_CoinObject.SetActive(false);
				m_CashObject.SetActive(false);
				m_CostObject.SetActive(true);
			}
			break;

		case eGoodsMode.E_GOODS_MODE_CHARACTER:
			{
				m_CoinObject.SetActive(false);
				m_CashObject.SetActive(false);
				m_CostObject.SetActive(false);
			}
			break;

		case eGoodsMode.E_GOODS_MODE_ITEM:
			{
				m_CoinObject.SetActive(false);
				m_CashObject.SetActive(false);
				m_CostObject.SetActive(false);
			}
			break;
		}
	}
}
