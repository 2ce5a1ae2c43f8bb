/*
 * Applies operator actions fetched from a web API. CheckWebManagementRequest pulls pending
 * operations and dispatches each by ManagementType through a table filled in Init. Notices and
 * kicks become lobby messages sent to every server. CheckBanUserList pulls the ban list and
 * replaces the local set that IsBanUser consults. Init must run before operations are checked, or
 * every operation finds no handler and is dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using System.Net.NetworkInformation;
using SimpleJSON;
using UnityEngine;

public class ManagementManager : BaseManager<ManagementManager>
{
    /// <summary>
    /// Maps each handled operation type to its handler; types without an entry are ignored.
    /// </summary>
    Dictionary<MANAGEMENT_TYPE, ManagementProcessFunction> m_dicProcessFunc = new Dictionary<MANAGEMENT_TYPE, ManagementProcessFunction>();

    /// <summary>
    /// Banned players, keyed by PlayerId.
    /// </summary>
    Dictionary<string, BanUser> m_dicBanUser = new Dictionary<string, BanUser>();

    public override void Init()
    {
        _AddManagementFunction();
    }

    private void _ClearBanUser()
    {
        m_dicBanUser.Clear();
    }

    private void _AddBanUser(BanUser banUser)
    {
        if (banUser == null)
            return;

        // A repeated PlayerId keeps the first entry seen, and this check keeps Add from throwing.
        if (m_dicBanUser.ContainsKey(banUser.PlayerId))
            return;
        m_dicBanUser.Add(banUser.PlayerId, banUser);
    }

    private void _RemoveBanUser(string playerID)
    {
        if (string.IsNullOrEmpty(playerID))
            return;

        if (!m_dicBanUser.ContainsKey(playerID))
            return;

        m_dicBanUser.Remove(playerID);
    }

    public bool IsBanUser(string playerID)
    {
        if (string.IsNullOrEmpty(playerID))
            return false;

        if (m_dicBanUser.ContainsKey(playerID))
            return true;

        return false;
    }

    public IEnumerator CheckBanUserList()
    {
        // The using block disposes the request after its response has been read.
        using (WebManagementBanUserRequest request = WebAPIManager.Instance.GetRequest<WebManagementBanUserRequest>())
        {
            Coroutine webProcessCoroutine = WebAPIManager.Instance.SendRequest(request, null);
            yield return webProcessCoroutine;

            WebManagementBanUserResponse response = request.GetResponse() as WebManagementBanUserResponse;
            // If the response is missing, the current ban list is kept unchanged.
            if (response == null)
                yield break;

            // The old list is cleared only once a response exists, then rebuilt from it.
            _ClearBanUser();

            foreach(BanUser banUser in response.banUserList)
            {
                _AddBanUser(banUser);
            }
        }
    }

    public IEnumerator CheckWebManagementRequest()
    {
        using (WebManagementRequest request = WebAPIManager.Instance.GetRequest<WebManagementRequest>())
        {
            Coroutine webProcessCoroutine = WebAPIManager.Instance.SendRequest(request, null);
            yield return webProcessCoroutine;

            WebManagementResponse response = request.GetResponse() as WebManagementResponse;
            if (response == null)
                yield break;

            foreach(WebManagement mangement in response.managementList)
            {
                _ProcessWebManagement(mangement);
            }           
        }
    }

    private void _AddManagementFunction()
    {
        m_dicProcessFunc[MANAGEMENT_TYPE.MANAGEMENT_TYPE_NOTICE] = _ProcessNotice;
        m_dicProcessFunc[MANAGEMENT_TYPE.MANAGEMENT_TYPE_KICK_USER] = _ProcessKickUser;
    }

    private void _ProcessWebManagement(WebManagement managementRequest)
    {
        if (managementRequest == null)
            return;

        int type = managementRequest.ManagementType;
        // Numeric types outside the enum are dropped before the cast; after that, types with no
        // handler are dropped.
        if (!Enum.IsDefined(typeof(MANAGEMENT_TYPE), type))
            return;

        if (!m_dicProcessFunc.ContainsKey((MANAGEMENT_TYPE)type))
            return;

        m_dicProcessFunc[(MANAGEMENT_TYPE)type](managementRequest);
    }

    private void _ProcessNotice(WebManagement request)
    {
        if (request == null)
            return;

        JSONObject json = JSONDataStruct.MakeDictionary();

        // Here ReserveString1 carries the notice text, and the payload is TYPE plus NOTICE.
        string strNotice = request.ReserveString1;
        json.Add("TYPE", request.ManagementType);
        json.Add("NOTICE", strNotice);

        // Send Message
        Server_LobbyManager.Instance.SendLobbyMessageToAllServer(0L,
                                                        eTCP_Message_Waiting_Type.SEND_ONLY,
                                                        eTCP_MessageType.MANAGEMENT_OPERATION, json);
    }

    private void _ProcessKickUser(WebManagement request)
    {
        if (request == null)
            return;

        JSONObject json = JSONDataStruct.MakeDictionary();

        // For a kick, ReserveString1 names the player and ReserveInt1 gives the ban type. They go
        // out as BAN_USER and BAN_TYPE in the same message type as notices, told apart by TYPE.
        string strBanUser = request.ReserveString1;
        json.Add("TYPE", request.ManagementType);
        json.Add("BAN_USER", strBanUser);
        json.Add("BAN_TYPE", request.ReserveInt1);

        // The message is send-only, so no reply is awaited.
        Server_LobbyManager.Instance.SendLobbyMessageToAllServer(0L,
                                                                    eTCP_Message_Waiting_Type.SEND_ONLY,
                                                                    eTCP_MessageType.MANAGEMENT_OPERATION, json);

    }
}
