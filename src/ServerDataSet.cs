/*
 * Holds data received from the server for the session: account info, purchase log, stage template,
 * main character list and a table of raw packet bodies. AddPacketData stores each packet under a
 * message type and a body type, and either GetPacketData overload reads it back; the enum-based
 * overload forwards to the key-pair overload. ClearData drops the held objects and empties the
 * packet table, while ClearPacketData and ClearPacketDataAll remove only packet entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



/// <summary> 
/// 서버에서 받아오는 데이타 셋.
/// </summary>
public class ServerDataSet
{
    public ServerDataSet() { }

	private AccountInfoData m_accountInfo = new AccountInfoData();
	public AccountInfoData AccountInfo
	{
		get	{ return m_accountInfo;	}
		set	{ m_accountInfo = value; }
	}

	#region 캐릭터 정보
	public StageBaseTemplateData m_BaseTemplateData = null;

	#endregion

	#region 구매 이력 데이터
	private PurchaseLogData m_logData = new PurchaseLogData();
	public PurchaseLogData PurchaseLogData
	{
		get { return m_logData; }
		set { m_logData = value; }
	}
	#endregion

	#region 기본 Data Set
	/// <summary>
	/// Every field except the packet table is left null afterwards, so the getters return null
	/// until new values are assigned; the packet table is only emptied.
	/// </summary>
	public void ClearData()
	{
		if (m_accountInfo != null) m_accountInfo = null;
        if (m_MainCharacter != null) m_MainCharacter = null;
		if (m_BaseTemplateData != null) m_BaseTemplateData = null;
		if (m_logData != null) m_logData = null;
		// The packet table is emptied rather than set to null, so AddPacketData and GetPacketData
		// still work after ClearData.
		if (m_dicPacketData != null) { m_dicPacketData.Clear(); }
	}
	#endregion

	#region 패킷 서버에서 보내준 모든 패킷 셋(최초 접속시에만 사용)
	/// <summary>
	/// Two-level lookup by message type first, then body type, with at most one stored object for
	/// each pair.
	/// </summary>
	private Dictionary<eTCP_MessageType, Dictionary<ePacket_BodyType_Client, object>> m_dicPacketData 
		= new Dictionary<eTCP_MessageType, Dictionary<ePacket_BodyType_Client, object>>();

	//해당 패킷에 모든 데이터 제거.
	public void ClearPacketData(eTCP_MessageType messageType)
	{
		if(m_dicPacketData.ContainsKey(messageType))
		{
			m_dicPacketData.Remove(messageType);
		}
	}

	//전부 데이터 제거.
	public void ClearPacketDataAll()
	{
		m_dicPacketData.Clear();
	}

	public void AddPacketData(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		Dictionary<ePacket_BodyType_Client, object> _tempDic = null;
		if (!m_dicPacketData.ContainsKey(messageType))
		{
            _tempDic = new Dictionary<ePacket_BodyType_Client, object>();
            m_dicPacketData.Add(messageType, _tempDic);
        }
        else
        {
            m_dicPacketData.TryGetValue(messageType, out _tempDic);
        }

		// Removing first lets a repeated body type replace the old object, since Dictionary.Add
		// alone throws on a duplicate key.
		if(_tempDic.ContainsKey(bodyType))
		{
			_tempDic.Remove(bodyType);
        }

		_tempDic.Add(bodyType, objectData);
    }

	public object GetPacketData(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType)
	{
		Dictionary<ePacket_BodyType_Client, object> _tempDic = null;
		object _returnData = null;
		if(m_dicPacketData.TryGetValue(messageType, out _tempDic))
		{
			_tempDic.TryGetValue(bodyType, out _returnData);
		}

		// Null when either key is missing, which a caller cannot tell apart from a stored null.
		return _returnData;
    }
	#endregion
	//----------------------------------------------------------
	public System.Collections.ArrayList m_MainCharacter;

    public eCampIndexType m_selectedCamp;
    public bool m_bRoomSearch;


	public object GetPacketData(eDataSetPacketData packetDataType)
	{
		object _retrunData = null;
		// Only the revival value is mapped, to GAME_REVIVAL with STAGE_REVIVAL; any other value
		// returns null.
		switch (packetDataType)
		{
            case eDataSetPacketData.E_PACKET_DATA_REVIVAL:
                _retrunData = GetPacketData(eTCP_MessageType.GAME_REVIVAL, ePacket_BodyType_Client.STAGE_REVIVAL);
				break;
		}

		return _retrunData;
	}
}
