/*
 * Extends the set template with rune sets, where each data node becomes one entry of required item
 * group IDs and granted ability IDs. AddNodeData feeds both the base invoke-count table and this
 * list. CreateGrowTemplateData takes the abilities of the first entry whose group IDs are all
 * covered by the given item template IDs.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class RuneSetItemTemplate : SetItemTemplate
{
	public struct stRuneSetItemData
	{
		public List<string>	arrayGroupID;
		public List<string>	arrayItemAbility;
		public string		setName;
	}

	public List<stRuneSetItemData>	RUNE_SETITEMDATA_LIST	= new List<stRuneSetItemData>();
	
	public RuneSetItemTemplate()
	{

	}

	public override void AddNodeData(JSONNode nodeData)
	{
		// The base call keeps only the first node per invoke count, but the rune entry below is
		// appended for every node.
		base.AddNodeData(nodeData);


		List<string> arrayGroupID = new List<string>();
		JSONDataStruct.GetDataArrayString(nodeData, ((eItemSetItemTemplate)eItemSetItemTemplate.ITEM_ID).ToString("F"), ref arrayGroupID, false);

		List<string> arrayItemAbility = new List<string>();
		JSONDataStruct.GetDataArrayString(nodeData, ((eItemSetItemTemplate)eItemSetItemTemplate.ABILITY_ID).ToString("F"), ref arrayItemAbility, false);
		
		stRuneSetItemData setItemData = new stRuneSetItemData();
		setItemData.arrayGroupID		= arrayGroupID;
		setItemData.arrayItemAbility	= arrayItemAbility;
		setItemData.setName				= JSONDataStruct.GetDataString( nodeData, (eItemSetItemTemplate.SET_NAME).ToString() );
		
		RUNE_SETITEMDATA_LIST.Add(setItemData);
	}

	public override GrowTemplateData CreateGrowTemplateData(List<int> listItemTID)
	{
		List<string> listAbilityID = FindRuneSetAbility(listItemTID);
		if (listAbilityID.Count == 0)
			return null;
		
		return new GrowTemplateData(listAbilityID, eGrowAbilityTableType.E_ABILITY_TABLE_TYPE_ITEM);
	}

	List<string> FindRuneSetAbility( List<int> listItemTID )
	{
		List<string>	listResult	= new List<string>();

		// Fewer than two item IDs never form a rune set, so an empty list is returned.
		if ( listItemTID.Count < 2 )
			return listResult;

		List<stRuneSetItemData>	listRuneSetItem = GetRuneSetItemData(listItemTID);

		for ( int i = 0; i < listRuneSetItem.Count; ++i )
		{
			listResult.AddRange(listRuneSetItem[i].arrayItemAbility);
		}
		
		return listResult;
	}

	public List<stRuneSetItemData> GetRuneSetItemData(List<int> listItemTID)
	{
		List<stRuneSetItemData> listResult = new List<stRuneSetItemData>();
		for ( int j = 0; j < RUNE_SETITEMDATA_LIST.Count; ++j )
		{
			List<string>	listGroupID	= RUNE_SETITEMDATA_LIST[j].arrayGroupID;
			// One flag per required group ID; each item sets at most one flag, the first unset
			// group ID it belongs to. Example: groups [A,B], item 1 in {A}, item 2 in {A,B}: item
			// 1 marks A, item 2 skips A and marks B, so the entry matches; with the items swapped,
			// item 2 marks A and item 1 finds no B.
			bool[]	isFind	= new bool[listGroupID.Count];

			for ( int i = 0; i < listItemTID.Count; ++i )
			{
				BaseItemTemplate	checkItem	= BaseManager<ItemManager>.Instance.GetItemTemplate(listItemTID[i]);
				if ( checkItem == null )
					continue;

				for ( int l = 0; l < listGroupID.Count; ++l )
				{
					if ( isFind[l] == true )
						continue;

					bool	bFind = false;
					for ( int k = 0; k < checkItem.ITEM_GROUP_ID.Count; ++k )
					{
						if ( checkItem.ITEM_GROUP_ID[k] == listGroupID[l] )
						{
							isFind[l] = true;					
							bFind = true;
							break;
						}
					}
	
					if ( bFind == true )
						break;
				}
			}			
			
			// True only if every flag is set; an entry with no group IDs stays false and never
			// matches.
			bool	isSuccess	= false;
			for ( int i = 0; i < isFind.Length; ++i )
			{
				isSuccess = isFind[i];	
				if ( isSuccess == false )
					break;
			}
			
			if ( isSuccess )
			{
				listResult.Add(RUNE_SETITEMDATA_LIST[j]);
				// Stops at the first matching entry, so the list holds at most one.
				return listResult;
			}
		}

		return listResult;
	}

	public void IsFindGroupID()
	{

	}

	public List< string > GetRuneItemSetDataArrayGroupID(int index)
	{
		return RUNE_SETITEMDATA_LIST[index].arrayGroupID;
	}
}
