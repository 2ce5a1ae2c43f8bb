/*
 * Reads six string fields from a JSON node, each looked up by its enum name, into the base
 * template's storage keyed by that enum.
 */
using uLink;
using uZone;
using uLobby;
using SimpleJSON;

public class ItemInfoData : BaseTemplateData<eItemInfoDataType>
{
	public ItemInfoData( JSONNode node, string TemplateIndex )
	{
		// The key text comes from ToString on the enum member, so renaming a member changes the
		// JSON field it reads.
		AddString( eItemInfoDataType.USABLE_BACK_ICON,	JSONDataStruct.GetDataString( node, eItemInfoDataType.USABLE_BACK_ICON.ToString()	) );
		AddString( eItemInfoDataType.ICON,				JSONDataStruct.GetDataString( node, eItemInfoDataType.ICON.ToString()	) );
		AddString( eItemInfoDataType.ICON2,				JSONDataStruct.GetDataString( node, eItemInfoDataType.ICON2.ToString()	) );
		AddString( eItemInfoDataType.NAME,				JSONDataStruct.GetDataString( node, eItemInfoDataType.NAME.ToString()	) );
		AddString( eItemInfoDataType.TOOLTIP,			JSONDataStruct.GetDataString( node, eItemInfoDataType.TOOLTIP.ToString()	) );
		AddString( eItemInfoDataType.GRID_UI_TYPE,		JSONDataStruct.GetDataString( node, eItemInfoDataType.GRID_UI_TYPE.ToString()	) );
	}
}
