/*
 * Loads SET_ITEM_TEMPLATE into one SetItemTemplate per top-level key. Each array element is passed
 * to _createRuneSetItemTemplate. The first element creates the template, RuneSetItemTemplate or
 * the plain base chosen by its TYPE, and every element is then added to it.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class SetItemManager : BaseManager<SetItemManager>
{
	private	Dictionary<string, SetItemTemplate>	m_dicSetItem = new Dictionary<string, SetItemTemplate>();

	public SetItemManager()
	{

	}

	public override void Init()
	{
		LoadDataFile("SET_ITEM_TEMPLATE", _LoadSetItemTemplate, eLoadDataPriority.NORMAL);
	}
	
	private	void	_LoadSetItemTemplate( JSONNode root )
	{
		m_dicSetItem.Clear();
		JSONObject jsonObj = root as JSONObject;
		if ( jsonObj == null )
			return;
		
		foreach( var KV in jsonObj )
		{
			JSONArray val = KV.Value as JSONArray;
			if ( val == null )
				continue;

			// Stays null for an empty array, so the key is stored with a null template.
			SetItemTemplate	setItemTemplate	= null;
			foreach ( JSONNode listItemValData in val)
			{
				
				// Only the first element's TYPE picks the class; later TYPE values only go into
				// the node data.
				eSetItemTemplateType eType = (eSetItemTemplateType)JSONDataStruct.GetDataInt( listItemValData, (eItemSetItemTemplate.TYPE).ToString() );

				_createRuneSetItemTemplate( eType, ref setItemTemplate, KV.Key, listItemValData );
			}

			m_dicSetItem.Add( KV.Key, setItemTemplate );
		}
	}

	private void _createRuneSetItemTemplate( eSetItemTemplateType _eSetItemTemplateType, ref SetItemTemplate setItemTemplate, string keyName, JSONNode nodeData )
	{
		if ( setItemTemplate == null )
		{
			switch( _eSetItemTemplateType )
			{
				case eSetItemTemplateType.RUNE_SET:
					setItemTemplate = new RuneSetItemTemplate();
					break;

				case eSetItemTemplateType.DEFAULT_SET:
				default:
					setItemTemplate = new SetItemTemplate();
					break;
			}

			setItemTemplate.KEY_NAME = keyName;
		}

		setItemTemplate.AddNodeData( nodeData );
	}

	public SetItemTemplate	GetSetItemTemplate( string strKey )
	{
		SetItemTemplate	returnData = null;
		// A missing key gives null; a null key makes TryGetValue throw.
		m_dicSetItem.TryGetValue( strKey, out returnData );
		return returnData;
	}
}
