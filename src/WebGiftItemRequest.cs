/*
 * Defines two gift API requests. The POST lists gifts for a player: it identifies the player by
 * the playerId header and parses the reply into WebPostGiftItemRespone. The DELETE sends gift ids
 * in the JSON body and creates no response object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class WebPostGiftItemRequest : WebReqeustBase
{
    public WebPostGiftItemRequest() : base()
    {
        this.RequestMethod = UnityWebRequest.kHttpVerbPOST;
        
        m_response = new WebPostGiftItemRespone();
    }

    protected override string GetAPIName()
    {
        // The path is fixed; the player is identified by the header built from PlayerId, not by
        // this path.
        return "api/GiftItem/playerID";
    }

    public bool SetHeaderData(string playerId)
    {
        // An empty id is rejected and PlayerId keeps its previous value.
        if(string.IsNullOrEmpty(playerId))
        {
            return false;
        }

        this.PlayerId = playerId;
        return true;
    }
}

public class WebPostGiftItemDeleteRequest : WebReqeustBase
{
    public WebPostGiftItemDeleteRequest() : base()
    {
        this.RequestMethod = UnityWebRequest.kHttpVerbDELETE;

    }

    protected override string GetAPIName()
    {
        return "api/GiftItem";
    }

    public bool SetBodyData(List<long> giftIds)
    {
        // Null is rejected; an empty list is accepted and sent as an empty ids array.
        if(giftIds == null)
        {
            return false;
        }

        AddBody("ids", giftIds);
        return true;
    }
}
