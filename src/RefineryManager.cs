/*
 * Loads refinery templates from a two-level JSON table into a dictionary keyed by template key,
 * then answers lookups and quantity arithmetic on those templates. _LoadTemplateToFile walks each
 * group object and each entry inside it, and stores a RefineryTemplate only when IsInvalidData
 * returns true and its key is new. The three search methods scan all stored templates and fill one
 * shared list, so each search empties the list an earlier search returned. The count methods work
 * in whole recipe batches of REQUIRE_ITEM_COUNT input to EXTRACTION_ITEM_COUNT output.
 */
using System.Collections.Generic;
using SimpleJSON;

public class RefineryManager : BaseManager< RefineryManager >
{
	/// <summary> 제련소 리스트 </summary>
	Dictionary< string , RefineryTemplate > m_dicRefineryTemplate = new Dictionary<string , RefineryTemplate>();

	/// <summary>
	/// Shared result buffer for the search methods; a caller that keeps a returned list sees it
	/// emptied and refilled by the next search.
	/// </summary>
	List< RefineryTemplate > m_TempList = new List< RefineryTemplate >();

	public override void Init()
	{
		LoadDataFile( "REFINERY_ITEM_TEMPLATE", _LoadTemplateToFile, eLoadDataPriority.NORMAL );
	}

	private void _LoadTemplateToFile( JSONNode rootData )
	{
		JSONObject rootObject = rootData as JSONObject;
		
		if ( null == rootObject )
		{
			return;
		}
		
		foreach (KeyValuePair<string, JSONNode> element in rootObject)
		{
			// Top-level entries are groups; a value that is not an object is skipped.
			JSONObject eachData = element.Value as JSONObject;
			
			if ( null == eachData )
			{
				continue;
			}
			
			foreach (KeyValuePair<string, JSONNode> eachNode in eachData)
			{
				if ( null == eachNode.Value )
				{
					continue;
				}

				RefineryTemplate refineryTemplate = new RefineryTemplate( eachNode.Key , eachNode.Value );
				
				// Only templates for which IsInvalidData returns true are stored.
				if ( false == refineryTemplate.IsInvalidData() )
				{
					continue;
				}

				// The first template seen for a key is kept; later entries with the same key, even
				// in another group, are dropped instead of throwing.
				if( m_dicRefineryTemplate.ContainsKey( eachNode.Key ) )
				{
					continue;
				}
				
				m_dicRefineryTemplate.Add( eachNode.Key , refineryTemplate );
			}
		}
	}

	public RefineryTemplate GetRefineryTemplate( string strkey )
	{
		// Returns null for an unknown key; a null strkey makes ContainsKey throw
		// ArgumentNullException.
		if( false == m_dicRefineryTemplate.ContainsKey( strkey ) )
		{
			return null;
		}
		
		return m_dicRefineryTemplate[ strkey ];
	}

	public List< RefineryTemplate > GetRefineryTemplateByRequireItemGroup( string strGroupID )
	{
		// A null or empty group gives null rather than an empty list, so callers must handle both.
		if( string.IsNullOrEmpty( strGroupID ) )
		{
			return null;
		}

		if( null == m_TempList )
		{
			m_TempList = new List<RefineryTemplate>();
		}
		m_TempList.Clear();

		foreach( KeyValuePair< string , RefineryTemplate > element in m_dicRefineryTemplate )
		{
			if( null == element.Value )
			{
				continue;
			}
			// Only group-based templates are compared here; templates of any other require type
			// never match this search.
			if( eRefineryRequireItemType.E_GROUP_ID != element.Value.REQUIRE_ITEM_TYPE )
			{
				continue;
			}
			if( element.Value.REQUIRE_ITEM_GROUP_ID.Equals( strGroupID ) )
			{
				m_TempList.Add( element.Value );
			}
		}

		return m_TempList;
	}

	public List< RefineryTemplate > GetRefineryTemplateByRequireItemID( int ItemID )
	{
		if( 0 == ItemID )
		{
			return null;
		}

		if( null == m_TempList )
		{
			m_TempList = new List<RefineryTemplate>();
		}
		m_TempList.Clear();
		
		foreach( KeyValuePair< string , RefineryTemplate > element in m_dicRefineryTemplate )
		{
			if( null == element.Value )
			{
				continue;
			}
			if( eRefineryRequireItemType.E_ITEM_ID != element.Value.REQUIRE_ITEM_TYPE )
			{
				continue;
			}
			if( element.Value.REQUIRE_ITEM_ID == ItemID )
			{
				m_TempList.Add( element.Value );
			}
		}
		
		return m_TempList;
	}

	public List< RefineryTemplate > GetRefineryTemplateByExtractionItemID( int ItemID )
	{
		if( 0 == ItemID )
		{
			return null;
		}
		
		if( null == m_TempList )
		{
			m_TempList = new List<RefineryTemplate>();
		}
		m_TempList.Clear();
		
		foreach( KeyValuePair< string , RefineryTemplate > element in m_dicRefineryTemplate )
		{
			if( null == element.Value )
			{
				continue;
			}
			// No require-type filter here: every template whose extraction item matches is
			// returned.
			if( element.Value.EXTRACTION_ITEM_ID == ItemID )
			{
				m_TempList.Add( element.Value );
			}
		}
		
		return m_TempList;
	}

	/// <summary> 추출 한계의 n배에 필요한 아이템카운트가 얼마인가? </summary>
	public int GetCountRequiredForExtraction( RefineryTemplate template , int nMinExtractionCount = 1 )
	{
		if( null == template )
		{
			return 0;
		}
		if( 0 >= nMinExtractionCount )
		{
			return 0;
		}
		if( 0 >= template.EXTRACTION_ITEM_COUNT )
		{
			return 0;
		}

		int nCurrentExtractionCount = 0;
		int nResult = 0;
		// With EXTRACTION_ITEM_COUNT 3, REQUIRE_ITEM_COUNT 5 and a minimum of 7, the running
		// totals are 3, 6 and 9, so it returns 15, the input for the fewest whole batches that
		// reach the minimum.
		while( nCurrentExtractionCount < nMinExtractionCount )
		{
			nCurrentExtractionCount += template.EXTRACTION_ITEM_COUNT;
			nResult += template.REQUIRE_ITEM_COUNT;
		}
		return nResult;
	}

	/// <summary> 제련소 템플릿과 해당 아이템 인스턴스가 주어졌을 때 몇개의 아이템 인스턴스를 몇개의 추출 아이템 인스턴스로 추출할 수 있는지 구합니다. </summary>
	public bool GetExtractionItemCount( RefineryTemplate template , ItemInstanceInfo itemInstanceInfo , int nRequireItemCount ,out int nExtractionItemCount , out int nUseRequireItemCount , out int nRemainCount )
	{
		//리턴 값 초기화
		nExtractionItemCount = 0;
		nUseRequireItemCount = 0;
		// The outputs are set before any check, so a false return reports no extraction and the
		// full input count as remaining.
		nRemainCount = nRequireItemCount;

		if( null == template || null == itemInstanceInfo )
		{
			return false;
		}

		BaseItemTemplate nRequireItemTemplate = itemInstanceInfo.Template;

		return GetExtractionItemCount( template , nRequireItemTemplate , nRequireItemCount , out nExtractionItemCount , out nUseRequireItemCount , out nRemainCount );
	}

	/// <summary> 제련소 템플릿과 해당 아이템 인스턴스가 주어졌을 때 몇개의 아이템 템플릿을 몇개의 추출 아이템 인스턴스로 추출할 수 있는지 구합니다. </summary>
	public bool GetExtractionItemCount( RefineryTemplate template , BaseItemTemplate nRequireItemTemplate , int nRequireItemCount ,out int nExtractionItemCount , out int nUseRequireItemCount , out int nRemainCount )
	{
		//리턴 값 초기화
		nExtractionItemCount = 0;
		nUseRequireItemCount = 0;
		nRemainCount = nRequireItemCount;

		if( null == template || null == nRequireItemTemplate )
		{
			return false;
		}

		// Require types other than these two cases skip the item-match check.
		switch( template.REQUIRE_ITEM_TYPE )
		{
		case eRefineryRequireItemType.E_ITEM_ID:
			if( nRequireItemTemplate.ItemTemplateID != template.REQUIRE_ITEM_ID )
			{
				return false;
			}
			break;
			
		case eRefineryRequireItemType.E_GROUP_ID:
			if( false == nRequireItemTemplate.ITEM_GROUP_ID.Contains( template.REQUIRE_ITEM_GROUP_ID ) )
			{
				return false;
			}
			break;
		}

		// Fewer items than one batch needs gives false, with zero extraction.
		if( template.REQUIRE_ITEM_COUNT > nRequireItemCount )
		{
			return false;
		}

		// Only whole batches are consumed: with REQUIRE_ITEM_COUNT 5, EXTRACTION_ITEM_COUNT 2 and
		// 12 items, two batches run, giving 4 extracted, 10 used and 2 remaining.
		while( nRemainCount >= template.REQUIRE_ITEM_COUNT )
		{
			//필요 아이템 차감
			nRemainCount -= template.REQUIRE_ITEM_COUNT;
			
			//아이템을 차감했는데 0보다 작아지는 경우. 루프 중단시키고 빠져나감
			if( 0 > nRemainCount )
			{
				nRemainCount += template.REQUIRE_ITEM_COUNT;
				break;
			}

			//필요 아이템 사용량 증가
			nUseRequireItemCount += template.REQUIRE_ITEM_COUNT;

			//추출 아이템 증가
			nExtractionItemCount += template.EXTRACTION_ITEM_COUNT;
		}

		return true;
	}

	/// <summary> 주어진 제련소템플릿ID와 추출아이템 갯수에 필요한 비용갯수 </summary>
	public int GetCostCount( string strRefineryTemplateID , int nExtractionCount )
	{
		RefineryTemplate template = GetRefineryTemplate( strRefineryTemplateID );
		if( null == template )
		{
			return 0;
		}
		if( 0 >= nExtractionCount )
		{
			return 0;
		}

		return GetCostCount( template , nExtractionCount );
	}

	/// <summary> 주어진 제련소 템플릿과 추출아이템 갯수에 필요한 비용갯수 </summary>
	public int GetCostCount( RefineryTemplate template , int nExtractionCount )
	{
		if( null == template )
		{
			return 0;
		}
		if( 0 >= nExtractionCount )
		{
			return 0;
		}
		// A template without a cost returns 0 whatever the count.
		if( false == template.HasCost() )
		{
			return 0;
		}

		// Integer division drops partial batches: 7 extracted items at 3 per batch count as 2
		// batches, so the cost is 2 × COST_COUNT.
		int nRecipeCount = nExtractionCount / template.EXTRACTION_ITEM_COUNT;
		int nPay = nRecipeCount * template.COST_COUNT;

		return nPay;
	}
}
