/*
 * Holds one row of the packet result table, read from a JSON node whose field names are the names
 * of ePacketResultTableProperty members.
 */
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Member names double as JSON field names through ToString("F"), so renaming a member changes
/// which field is read.
/// </summary>
public enum ePacketResultTableProperty
{
	_comment						= 0,
	STRING_KEY,
	TITLE_STRING_KEY,
	
	MESSAGE_TYPE,
	POPUP_TYPE,

	SHORTCUT_ID,
	SYSTEM_PROCESS_TYPE,
	SYSTEM_PROCESS_PARAM,

	E_PACKET_RESULT_PROPERTY_MAX
}

public class PacketResultTableData
{
	private	string						m_strKey				= string.Empty;

	private	string						m_strStringKey			= string.Empty;
	private	string						m_strStringTitleKey		= string.Empty;

	private	ePacketResultMessageType	m_eMessageType;
	private	ePacketResultPopupType		m_ePopupType;

	private	ePacketResultSystemProcessType	m_eSystemProcessType;
	private	string						m_strShortCutID	= string.Empty;


	/// <summary>
	/// Every string starts empty, so a null node yields a row with empty keys and all three enum
	/// fields at their zero value.
	/// </summary>
	public PacketResultTableData(string strKey, JSONNode nodeData )
	{
		m_strKey				= string.Empty;
		
		m_strStringKey			= string.Empty;
		m_strStringTitleKey		= string.Empty;

		m_strShortCutID			= string.Empty;


		if(nodeData == null)
		{
			return;
		}

		m_strKey				= strKey;
		
		m_strStringKey			= JSONDataStruct.GetDataString( nodeData, ePacketResultTableProperty.STRING_KEY.ToString( "F" ) );
		m_strStringTitleKey		= JSONDataStruct.GetDataString( nodeData, ePacketResultTableProperty.TITLE_STRING_KEY.ToString( "F" ) );
		
		// The table's integers are cast straight to the enums, so the numbers in the JSON must
		// follow each enum's member values.
		m_eMessageType			= (ePacketResultMessageType)JSONDataStruct.GetDataInt( nodeData, ePacketResultTableProperty.MESSAGE_TYPE.ToString( "F" ) );
		m_ePopupType			= (ePacketResultPopupType)JSONDataStruct.GetDataInt( nodeData, ePacketResultTableProperty.POPUP_TYPE.ToString( "F" ) );

		m_eSystemProcessType	= (ePacketResultSystemProcessType)JSONDataStruct.GetDataInt( nodeData, ePacketResultTableProperty.SYSTEM_PROCESS_TYPE.ToString( "F" ) );
		// SHORTCUT_ID is read by PacketResultDataManager.ShortCut only for rows whose system
		// process type is the shortcut one.
		m_strShortCutID	= JSONDataStruct.GetDataString( nodeData, ePacketResultTableProperty.SHORTCUT_ID.ToString( "F" ) );
	}


	public string							STRING_KEY				{ get { return m_strStringKey; } }
	public string							TITLE_STRING_KEY		{ get { return m_strStringTitleKey; } }
	
	public ePacketResultMessageType			MESSAGE_TYPE			{ get { return m_eMessageType; } }
	public ePacketResultPopupType			POPUP_TYPE				{ get { return m_ePopupType; } }

	public ePacketResultSystemProcessType	SYSTEM_PROCESS_TYPE		{ get { return m_eSystemProcessType; } }
	public string						SHORTCUT_ID	{ get { return m_strShortCutID; } }
}
