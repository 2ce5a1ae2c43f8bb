/*
 * Defines the overridable handlers for world boss ranking messages. In this class every handler
 * ignores its arguments and returns true, and _Result also reports eRankingMessageResult.Success,
 * so a subclass has to override a handler to give it real behaviour.
 */
using UnityEngine;
using SimpleJSON;

public class VirtualWorldBossMessageManager : BaseObject
{
    public VirtualWorldBossMessageManager() : base()
    {
    }

    public override void Init()
    {
    }

#region Message manager 요청 처리

    public virtual bool ProcessRelayWorldBossRankPacket(string playerID, eRankingMessageType messageType, JSONObject dicMessage)
    {
        return true;
    }
    public virtual bool _WorldBossInstance(string playerID, eRankingMessageType messageType, JSONNode dataObj)
    {
        return true;
    }
    public virtual bool _WorldBossInstanceList(string playerID, eRankingMessageType messageType, JSONNode dataObj)
    {
        return true;
    }
    public virtual bool _WorldBossUserInstanceList(string playerID, eRankingMessageType messageType, JSONNode dataObj)
    {
        return true;
    }
    
    /// <summary>
    /// The out parameter is assigned before returning because C# requires it on every path that
    /// returns.
    /// </summary>
    public virtual bool _Result(eRankingMessageType messageType, JSONNode dataObj, out eRankingMessageResult result)
    {
        result = eRankingMessageResult.Success;
        return true;
    }
#endregion
}
