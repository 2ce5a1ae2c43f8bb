/*
 * Maps server packet result codes to player-facing responses loaded from a JSON table.
 * FastLoadPacketResultString reads the PACKET_RESULT_TABLE resource into a dictionary keyed by the
 * result enum's name. ShowPopup looks a code up, applies any system action such as disconnecting
 * for a restart, and then shows a transient message, an OK or OK/Cancel box, or a
 * not-enough-currency popup. With no custom target, the OK button calls back into AppicationQuit
 * or ShortCut on this manager by name, and the row that callback needs is parked in
 * m_dicResultMethod until it runs.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;


public class PacketResultDataManager : BaseManager<PacketResultDataManager>
{
	/// <summary>
	/// data
	/// </summary>
	private Dictionary<string, PacketResultTableData>	m_dicPacketResultPopupData	= new Dictionary<string, PacketResultTableData>();

	/// <summary>
	/// Method
	/// </summary>
	private Dictionary<string, PacketResultTableData>	m_dicResultMethod			= new Dictionary<string, PacketResultTableData>();

	// default string id
	private const	string								m_strDefaultString			= "STRING_RESULT_ERROR";

	// method string id
	private const	string								m_strResultProcessRestart	= "AppicationQuit";
	/// <summary>
	/// Both method-name constants must match the private methods AppicationQuit and ShortCut,
	/// because the message box is handed these names as its OK callback.
	/// </summary>
	private const	string								m_strGoShortCut				= "ShortCut";

	public PacketResultDataManager() {}
	/// <summary>
	/// Nothing is loaded here; the table stays empty, and ShowPopup returns without showing
	/// anything, until FastLoadPacketResultString is called.
	/// </summary>
	public override void Init ()
	{
		
	}

	public void FastLoadPacketResultString()
	{
		if(m_dicPacketResultPopupData == null)
		{
			m_dicPacketResultPopupData	= new Dictionary<string, PacketResultTableData>();
		}

		TextAsset pFile = Resources.Load<TextAsset>( "PACKET_RESULT_TABLE" );
		if( pFile == null )
		{
			Debug.ForceLogError( System.String.Format( "Packet Result Table was not found" ) );
			return;
		}

		JSONNode jNode = SimpleJSON.JSON.Parse( pFile.text );

		_LoadFileToJson( jNode );
	}

	/// <summary>
	/// Expects a JSON object of groups, each itself an object of result rows. A root that is not an
	/// object leaves the old table untouched; otherwise the table is cleared and refilled group by
	/// group.
	/// </summary>
	private void _LoadFileToJson(JSONNode root)
	{
		JSONObject pRoot = root as	JSONObject;
		
		if( pRoot == null )
		{
			return;
		}
		
		m_dicPacketResultPopupData.Clear();
		
		// iterator
		foreach (KeyValuePair<string, JSONNode> pPair in pRoot)
		{
			if( pPair.Value == null )
			{
				continue;	
			}
			_LoadPacketResultTable( pPair.Value );
		}
	}

	private void _LoadPacketResultTable( JSONNode nodeData )
	{
		JSONObject pDataInfos = nodeData as JSONObject;
		
		if( pDataInfos == null )
		{
			return;	
		}
		
		foreach (KeyValuePair<string, JSONNode> pPair in pDataInfos)
		{
			if( pPair.Value == null )
			{
				continue;	
			}
			
			// duplicate prohibited
			if( m_dicPacketResultPopupData.ContainsKey( pPair.Key ) )
			{
				continue;
			}

			// When the same result key appears in two groups, the row from the first group read
			// wins and later ones are skipped.
			PacketResultTableData data = new PacketResultTableData( pPair.Key, pPair.Value );
			
			m_dicPacketResultPopupData.Add( pPair.Key, data );
		}
	}

	/// <summary>
	/// Show Popup
	/// </summary>
	/// <param name="packetResult">ePacketResult</param>
	/// <param name="customTarget">custom target object, if not input use default</param>
	/// <param name="okMethod">custom methodse</param>
	/// <param name="cancelMethod">custom method</param>
	public void ShowPopup(ePacketResult packetResult, MonoBehaviour customTarget = null, string okMethod = null, string cancelMethod = null)
	{
		// ToString("F") yields the enum member's name, which is how rows are keyed in the JSON, so
		// renaming an enum member needs the table key renamed too.
		string pResultID = packetResult.ToString( "F" );

		PacketResultTableData data = null;

		// 팝업 데이터를 뒤져본다
		if( m_dicPacketResultPopupData.TryGetValue( pResultID, out data ) == false )
		{
			return;
		}
		
		// 팝업이 있다면 메서드는 하나만 있으므로 초기화
		m_dicResultMethod.Clear();

		// 팝업 이전에 세팅한다

		_PreUpdate( data );

		// The system action has already run by now, so a restart row disconnects even when its
		// popup type is E_POPUP_NONE.
		switch( data.POPUP_TYPE )
		{
		case ePacketResultPopupType.E_POPUP_NONE:	// just return
			return;
		case ePacketResultPopupType.E_POPUP_MESSAGE:
			_ShowMessagePopup( data, packetResult );
			break;
		case ePacketResultPopupType.E_POPUP_OK:
			_ShowPopupOkPopup( data, packetResult, customTarget, okMethod, cancelMethod );
			break;
		case ePacketResultPopupType.E_POPUP_OK_CANCEL:
			_ShowPopupOkCancelPopup( data, packetResult, customTarget, okMethod, cancelMethod );
			break;
		// The three not-enough types ignore the row's strings and callbacks and open the shared
		// shortage popup for the matching currency.
		case ePacketResultPopupType.E_POPUP_NOT_ENOUGH_GOLD:
			BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY );

			break;
		case ePacketResultPopupType.E_POPUP_NOT_ENOUGH_COST:
			BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST );
			break;

		case ePacketResultPopupType.E_POPUP_NOT_ENOUGH_CRYSTAL:
			BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH );
			break;
		}
	}


	#region Message Popup
	private void _ShowMessagePopup( PacketResultTableData resultData, ePacketResult packetResult )
	{
		if( resultData == null )
		{
			return;
		}

		string	pContentString	= _GetStringApply( packetResult, resultData );
	
		BaseManager<UIManager>.Instance.ShowVolatilePopup( pContentString );
	}

	#endregion Message Popup


	#region PopupOK Popup

	/// <summary>
	/// With no custom target, the OK callback is this manager's method picked by the row's system
	/// process type, and the row is stored under that name for ShortCut to read. With a custom
	/// target, the caller's okMethod runs instead and nothing is stored.
	/// </summary>
	private void _ShowPopupOkPopup( PacketResultTableData resultData, ePacketResult packetResult, MonoBehaviour customTarget = null, string okMethod = null, string cancelMethod = null )
	{
		if( resultData == null )
		{
			return;
		}
		
		string	pTitle			= BaseManager<StringTable>.Instance.GetPacketResultString( resultData.TITLE_STRING_KEY );
		
		string	pContentString	= _GetStringApply( packetResult, resultData );
		
		if( customTarget == null )
		{
			string	pMethodName	= GetResultProcessMethodName( resultData );
	
			// m_dicResultMethod was cleared in ShowPopup, so this Add cannot meet an existing key.
			m_dicResultMethod.Add( pMethodName, resultData );
		
			BaseManager<UIManager>.Instance.ShowMessageBox_OK( pTitle, pContentString, this, pMethodName );
		}
		else
		{
			BaseManager<UIManager>.Instance.ShowMessageBox_OK( pTitle, pContentString, customTarget, okMethod );
		}
	}

	private void _ShowPopupOkPopup_CustomMethod( PacketResultTableData resultData, ePacketResult packetResult)
	{
		if( resultData == null )
		{
			return;
		}
		
		string	pTitle			= BaseManager<StringTable>.Instance.GetPacketResultString( resultData.TITLE_STRING_KEY );
		
		string	pContentString	= _GetStringApply( packetResult, resultData );

		System.Action	pCallBack	= null;

		BaseManager<UIManager>.Instance.ShowMessageBox_OK_CustomMethod( pTitle, pContentString, pCallBack, false );
	}

	#endregion PopupOK Popup


	#region PopupOKCancle Popup

	/// <summary>
	/// Routes callbacks the same way as the OK popup; a cancel method name is passed through only
	/// for a custom target.
	/// </summary>
	private void _ShowPopupOkCancelPopup( PacketResultTableData resultData, ePacketResult packetResult, MonoBehaviour customTarget = null, string okMethod = null, string cancelMethod = null )
	{
		if( resultData == null )
		{
			return;
		}
		
		string	pTitle			= BaseManager<StringTable>.Instance.GetPacketResultString( resultData.TITLE_STRING_KEY );
		
		string	pContentString	= _GetStringApply( packetResult, resultData );
		
		if( customTarget == null )
		{
			string	pMethodName	= GetResultProcessMethodName( resultData );
			
			m_dicResultMethod.Add( pMethodName, resultData );
			
			BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel( pTitle, pContentString, this, pMethodName, string.Empty );
		}
		else
		{
			BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel( pTitle, pContentString, customTarget, okMethod, cancelMethod );
		}
	}

	#endregion PopupOKCancle Popup

	/// <summary>
	/// Builds the body text. The default type formats the generic error string with the numeric
	/// result code, so a code of 105 fills its first placeholder with "105". The normal type looks
	/// up the row's own string key, and the custom type returns an empty string.
	/// </summary>
	private string _GetStringApply(ePacketResult packetResult, PacketResultTableData resultData, params object[] paramData)
	{
		if( resultData == null )
		{
			return string.Empty;
		}
		string	pContentString	= string.Empty;
		switch( resultData.MESSAGE_TYPE )
		{
		case ePacketResultMessageType.E_MESSAGE_TYPE_DEFAULT:
			pContentString	= string.Format( BaseManager<StringTable>.Instance.GetPacketResultString( m_strDefaultString ), (int)packetResult );
			break;

		case ePacketResultMessageType.E_MESSAGE_TYPE_NORMAL:
			pContentString	= BaseManager<StringTable>.Instance.GetPacketResultString( resultData.STRING_KEY );
			break;

		case ePacketResultMessageType.E_MESSAGE_TYPE_CUSTOM:
			break;
		}

		return pContentString;
	}

	/// <summary>
	/// Runs before any popup is built. A restart row sets BAN_RECONNECT before calling
	/// DisconnectImmediateAll. The shortcut type does nothing here, because its work happens in
	/// ShortCut after OK is pressed.
	/// </summary>
	private void _PreUpdate( PacketResultTableData resultData )
	{
		if( resultData == null )
		{
			return;
		}
		
		switch( resultData.SYSTEM_PROCESS_TYPE )
		{
		case ePacketResultSystemProcessType.E_SYSTEM_NONE:		// non
			break;

		case ePacketResultSystemProcessType.S_SYSTEM_RESTART:	// RESTART!
			BaseManager<NetworkManager>.Instance.BAN_RECONNECT	= true;

			BaseManager<NetworkManager>.Instance.DisconnectImmediateAll( false );

			break;

		case ePacketResultSystemProcessType.S_SYSYEM_SHORTCUT:	// go shortcut
			break;
		}
	}

	/// <summary>
	/// Maps a row's system process type to the name of the callback method on this manager;
	/// E_SYSTEM_NONE maps to an empty name.
	/// </summary>
	private string GetResultProcessMethodName( PacketResultTableData resultData )
	{
		string methodName	= string.Empty;
		switch( resultData.SYSTEM_PROCESS_TYPE )
		{
		case ePacketResultSystemProcessType.E_SYSTEM_NONE:		// non
			break;
			
		case ePacketResultSystemProcessType.S_SYSTEM_RESTART:	// RESTART!
			methodName	= m_strResultProcessRestart;
			break;
			
		case ePacketResultSystemProcessType.S_SYSYEM_SHORTCUT:	// go shortcut
			methodName	= m_strGoShortCut;
			break;
		}

		return methodName;
	}

	/// <summary>
	/// OK callback for restart rows: drops the parked row and asks the state manager to quit the
	/// application.
	/// </summary>
	private void AppicationQuit()
	{
		if( m_dicResultMethod.ContainsKey( m_strResultProcessRestart ) )
		{
			m_dicResultMethod.Remove( m_strResultProcessRestart );
		}

		BaseManager<StateManager>.Instance.AppicationQuit();
	}

	/// <summary>
	/// OK callback for shortcut rows. It reads the row parked by the popup, resets the shortcut
	/// manager's end callback, runs the shortcut named by the row's SHORTCUT_ID and sets
	/// RETURN_COMPLETE. It then removes the row, so a second call returns early.
	/// </summary>
	private void ShortCut()
	{
		// 체크
		if( m_dicResultMethod.ContainsKey( m_strGoShortCut ) == false )
		{
			return;
		}

		PacketResultTableData	pData	= m_dicResultMethod[ m_strGoShortCut ];
		
		if( pData == null )
		{
			return;
		}

		string strShortCutID = pData.SHORTCUT_ID;

		BaseManager<ShortCutManager>.Instance.ResetEnd_CallBackFunc();

		ShortCutData m_ShortCutData = BaseManager<ShortCutManager>.Instance.GetShortCutData(pData.SHORTCUT_ID);
		BaseManager<ShortCutManager>.Instance.ShortCutFunction(m_ShortCutData);
		BaseManager<ShortCutManager>.Instance.RETURN_COMPLETE = true;

		// remove
		m_dicResultMethod.Remove( m_strGoShortCut );
	}

	private void ChangeSceneAndUI(PacketResultTableData resultData)
	{
		BaseManager<ShortCutManager>.Instance.ChangeSceneAndUI("ShortCutID");
	}

	private void ChangeUI(PacketResultTableData resultData)
	{
		BaseManager<ShortCutManager>.Instance.ChangeSceneAndUI("ShortCutID");
	}
}
