/*
 * Builds a rune equipment template from one JSON node. It reads the rune group, the compound
 * fields (next group, required group, count, gold), the unequip price and the rank-up requirement
 * into properties.
 */
using UnityEngine;

using SimpleJSON;
public class RuneItemTemplate : EquipItemTemplate
{
	public const	int	MAX_RUNE_RANK	= 4;
	
	/// <summary>
	/// Stays MAX only until the constructor overwrites it with the node's RUNE_GROUP_TYPE value.
	/// </summary>
	public		eRuneGroup	RuneGroup	= eRuneGroup.MAX;

	/// <summary>
	/// The parameterless EquipItemTemplate constructor runs before these reads.
	/// </summary>
	public RuneItemTemplate (JSONNode nodeData)
	{
		// The stored integer is cast directly to eRuneGroup.
		RuneGroup		= (eRuneGroup)JSONDataStruct.GetDataInt( nodeData, eItemTemplateDataType.RUNE_GROUP_TYPE );
		CompoundNextItemGroupID		= JSONDataStruct.GetDataString( nodeData, eItemTemplateDataType.COMPOUND_NEXT_ITEM_GROUP_ID );
		CompoundRequireItemGroupID	= JSONDataStruct.GetDataString( nodeData, eItemTemplateDataType.COMPOUND_REQUIRE_ITEM_GROUP_ID );
		CompoundRequireItemCount	= JSONDataStruct.GetDataInt( nodeData, eItemTemplateDataType.COMPOUND_REQUIRE_ITEM_COUNT );
		CompoundRequireGoldCost		= JSONDataStruct.GetDataInt( nodeData, eItemTemplateDataType.COMPOUND_REQUIRE_GOLD_COST );

		UnEquipPrice	= JSONDataStruct.GetDataInt( nodeData,	eItemTemplateDataType.UNEQUIP_PRICE );

		RankUpRequireItemGroupID		= JSONDataStruct.GetDataString( nodeData,	eItemTemplateDataType.RANKUP_REQUIRE_ITEM_GROUP_ID );
	}

	public string	CompoundNextItemGroupID	{ get; set; }
	public string	CompoundRequireItemGroupID	{ get; set; }
	public int		CompoundRequireItemCount	{ get; set; }
	public int		CompoundRequireGoldCost		{ get; set; }
	public int		UnEquipPrice				{ get; set; }
	public string	RankUpRequireItemGroupID	{ get; set; }

}
