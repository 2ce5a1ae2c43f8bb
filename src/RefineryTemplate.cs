/*
 * Holds one refinery recipe read from JSON: the item and count produced, the required item given
 * either by id or by group id, and an optional cost item and amount.
 */
using SimpleJSON;

public class RefineryTemplate
{
	private string m_strKey = string.Empty;

	private int m_nExtractionItemID;

	private int m_nExtractionItemCount;

	private eRefineryRequireItemType m_eRequireItemType;

	private int m_nRequireItemId;

	private string m_strRequireItemGroupID = string.Empty;

	private int m_nRequireItemCount;

	private int m_nCostID;

	private int m_nCostCount;

	public string TEMPLATE_ID => m_strKey;

	public int EXTRACTION_ITEM_ID => m_nExtractionItemID;

	public int EXTRACTION_ITEM_COUNT => m_nExtractionItemCount;

	public eRefineryRequireItemType REQUIRE_ITEM_TYPE => m_eRequireItemType;

	public int REQUIRE_ITEM_ID => m_nRequireItemId;

	public string REQUIRE_ITEM_GROUP_ID => m_strRequireItemGroupID;

	public int REQUIRE_ITEM_COUNT => m_nRequireItemCount;

	public int COST_ITEM_ID => m_nCostID;

	public int COST_COUNT => m_nCostCount;

	/// <summary>
	/// With a null node the key stays empty and every number stays 0.
	/// </summary>
	public RefineryTemplate(string strKey, JSONNode nodeData)
	{
		if (nodeData != null)
		{
			m_strKey = strKey;
			m_nExtractionItemID = JSONDataStruct.GetDataInt(nodeData, eRefineryTemplateProperty.EXTRACTION_ITEM_ID);
			m_nExtractionItemCount = JSONDataStruct.GetDataInt(nodeData, eRefineryTemplateProperty.EXTRACTION_ITEM_COUNT);
			m_eRequireItemType = (eRefineryRequireItemType)JSONDataStruct.GetDataInt(nodeData, eRefineryTemplateProperty.REQUIRE_ITEM_TYPE);
			m_nRequireItemId = JSONDataStruct.GetDataInt(nodeData, eRefineryTemplateProperty.REQUIRE_ITEM_ID);
			m_strRequireItemGroupID = JSONDataStruct.GetDataString(nodeData, eRefineryTemplateProperty.REQUIRE_GROUP_ID);
			m_nRequireItemCount = JSONDataStruct.GetDataInt(nodeData, eRefineryTemplateProperty.REQUIRE_ITEM_COUNT);
			m_nCostID = JSONDataStruct.GetDataInt(nodeData, eRefineryTemplateProperty.COST_ID);
			m_nCostCount = JSONDataStruct.GetDataInt(nodeData, eRefineryTemplateProperty.COST_COUNT);
		}
	}

	/// <summary>
	/// Returns false when the extraction id or count is 0, or when the field named by the require
	/// type is empty (id 0 for E_ITEM_ID, an empty string for E_GROUP_ID). Any other require type
	/// needs nothing extra and returns true.
	/// </summary>
	public bool IsInvalidData()
	{
		if (m_nExtractionItemID == 0 || m_nExtractionItemCount == 0)
		{
			return false;
		}
		switch (m_eRequireItemType)
		{
		case eRefineryRequireItemType.E_ITEM_ID:
			if (m_nRequireItemId == 0)
			{
				return false;
			}
			break;
		case eRefineryRequireItemType.E_GROUP_ID:
			if (string.IsNullOrEmpty(m_strRequireItemGroupID))
			{
				return false;
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// A cost applies only when both the cost item id and the cost count are non-zero.
	/// </summary>
	public bool HasCost()
	{
		return m_nCostID != 0 && m_nCostCount != 0;
	}
}
