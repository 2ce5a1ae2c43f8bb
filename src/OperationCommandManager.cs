/*
 * Dispatches operation commands received as JSON to handlers keyed by MANAGEMENT_TYPE. The
 * constructor registers a notice handler and a kick handler, and ProcessOperationCommand reads
 * TYPE and invokes the matching one. The notice handler broadcasts an announcement packet to every
 * client through Server_GameManager. The kick handler sends a PACKET_RESULT_FORCE_QUIT result in
 * an ECHO message to one user or to all. Handlers return a bool, which ProcessOperationCommand
 * discards.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;

// 운영툴처럼 게임서버가 아닌 임의의 곳에서 명령을 내릴 때(현재 운영툴에서만 수행) 사용하는 명령어

# region 출력변수
public class NoticeUnit
{
    public int period = 0;
    public string message = "";
    public DateTime startTime = new DateTime();
    public DateTime endTime = new DateTime();
    public string target = "";
    public DateTime lastCheckTime = new DateTime();
}
#endregion

internal class OperationCommandManager : BaseManager<OperationCommandManager>
{
    private int                                                 m_period;
    private Dictionary<MANAGEMENT_TYPE, CommandMessageHandler>  m_operateCommandHandler = new Dictionary<MANAGEMENT_TYPE, CommandMessageHandler>();

    // 서버 내에서 공통적으로 사용하는 패킷 관련 BodyMaker(들여쓰고 줄바꿈된 패킷을 만들 때 사용).
    private ServerBodyMaker m_serverBodyMaker = new ServerBodyMaker();
    /// <summary>
    /// Exposes the shared body maker that the handlers use to fill packets.
    /// </summary>
    public ServerBodyMaker PacketBodyMaker { get { return m_serverBodyMaker; } }

    #region >> Notice

    private Dictionary<int, NoticeUnit> m_dicNotice = new Dictionary<int, NoticeUnit>();

    private DateTime m_lastCheckNotice = new DateTime();

    #endregion
    public OperationCommandManager()
    {
        RegistOperateHandler(MANAGEMENT_TYPE.MANAGEMENT_TYPE_NOTICE, _ProcessNoticeOperation);
        RegistOperateHandler(MANAGEMENT_TYPE.MANAGEMENT_TYPE_KICK_USER, _ProcessKickUser );
    }

    public void Update()
    {
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a repeated key, so each MANAGEMENT_TYPE can be
    /// registered only once.
    /// </summary>
    private void RegistOperateHandler(MANAGEMENT_TYPE type, CommandMessageHandler handler)
    {
        m_operateCommandHandler.Add(type, handler);
    }

    /// <summary>
    /// Returns false only for a null body; an empty NOTICE sends nothing but still returns true.
    /// </summary>
    private bool _ProcessNoticeOperation(JSONNode body)
    {
        if (body == null)
        {
            return false;
        }

        string strNotice = JSONDataStruct.GetDataString(body, "NOTICE");
        if (string.IsNullOrEmpty(strNotice) == false)
        {
            JSONObject packet = JSONDataStruct.MakeDictionary();

            PacketBodyMaker.SetAnnounceCenterMsgInfo(packet, strNotice);
            ServerBaseManager<Server_GameManager>.Instance.SendGameMessageAllClient(0u, eTCP_MessageType.OPERATION_COMMAND_NOTICE, packet.ToString());
        }
        return true;
    }

    private bool _ProcessHotTime(JSONNode body)
    {
        string strEventKind = JSONDataStruct.GetDataString(body, "ARG_1");
        DateTime startTime = DateTime.FromBinary(JSONDataStruct.GetDataLong(body, "START_TIME"));
        DateTime endTime = DateTime.FromBinary(JSONDataStruct.GetDataLong(body, "END_TIME"));

        // hottime 설정하는 함수 호출
        BaseManager<HotTimeManager>.Instance.SetHotTime(strEventKind, startTime, endTime);

        return true;
    }

    /// <summary>
    /// Returns false for a null body or a user who cannot be found. BAN_TYPE_NONE, an empty
    /// BAN_USER and unrecognised ban types return true without sending anything.
    /// </summary>
    private bool _ProcessKickUser(JSONNode body)
    {
        if (body == null)
        {
            return false;
        }

        int nType = JSONDataStruct.GetDataInt(body, "BAN_TYPE");

        if (nType == (int)BAN_TYPE.BAN_TYPE_NONE)
        {
            return true;
        }

        switch ((BAN_TYPE)nType)
        {
            case BAN_TYPE.BAN_TYPE_USER:
                {

                    uLink.NetworkPlayer peer = new uLink.NetworkPlayer();

                    string strPlayerKey = JSONDataStruct.GetDataString(body, "BAN_USER");

                    // The key is tried first as a player ID, then as a nickname; the handler fails
                    // only when both lookups miss.
                    if (string.IsNullOrEmpty(strPlayerKey) == false)
                    {
                        // UUID_PID 나 닉네임으로 검색
                        if (BaseManager<ServerUserManager>.Instance.GetUserPeerByPlayerId(strPlayerKey, out peer) == false)
                        {
                            if (BaseManager<ServerUserManager>.Instance.GetUserPeerByNickName(strPlayerKey, out peer) == false)
                            {
                                return false;
                            }
                        }

                        JSONObject recvPacket = JSONDataStruct.MakeDictionary();

                        // 강퇴는 게임 끄면서 팝업 뜨게
                        PacketBodyMaker.SetPacketResult(recvPacket, ePacketResult.PACKET_RESULT_FORCE_QUIT);
                        // The kick travels as a result code inside an ECHO message; no connection
                        // is closed here.
                        ServerBaseManager<Server_GameManager>.Instance.SendGameMessage(peer, 0u, eTCP_MessageType.ECHO, recvPacket.ToString());
                    }

                    break;
                }

            case BAN_TYPE.BAN_TYPE_ALL:
                {
                    List<uLink.NetworkPlayer> listPlayer = BaseManager<ServerUserManager>.Instance.GetAllUserPeer();
                    if (listPlayer != null)
                    {
                        JSONObject recvPacket = JSONDataStruct.MakeDictionary();

                        // 강퇴는 게임 끄면서 팝업 뜨게
                        PacketBodyMaker.SetPacketResult(recvPacket, ePacketResult.PACKET_RESULT_FORCE_QUIT);
                        // One packet object serves all peers and is serialised again for each
                        // send.
                        foreach (uLink.NetworkPlayer element in listPlayer)
                        {
                            ServerBaseManager<Server_GameManager>.Instance.SendGameMessage(element, 0u, eTCP_MessageType.ECHO, recvPacket.ToString());
                        }
                    }
                    break;
                }
        }

        return true;
    }

    // 받는 명령에 따라 처리를 진행
    public void ProcessOperationCommand(JSONNode recvCommand)
    {
        if(recvCommand == null)
        {
            return;
        }

        // A TYPE of zero or below counts as no command.
        int nType = JSONDataStruct.GetDataInt(recvCommand, "TYPE");

        // 새롭게 추가된 명령 처리 데이터가 없으면 종료
        if (nType <= 0)
        {
            return;
        }

        MANAGEMENT_TYPE eType = (MANAGEMENT_TYPE)nType;

        // Types with no registered handler are ignored.
        if (m_operateCommandHandler.ContainsKey(eType) == true)
        {
            m_operateCommandHandler[eType].Invoke(recvCommand);
        }
    }
}
