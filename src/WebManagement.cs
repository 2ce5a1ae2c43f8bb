/*
 * Data types and web calls for operator management. WebManagement and BanUser are filled from JSON
 * objects. The two request classes name their API path, method and response type. The two response
 * classes parse the body as a JSON array into lists that ManagementManager reads.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using MySql.Data.MySqlClient;
using SimpleJSON;

/// <summary>
/// One operator action; the reserve fields mean different things per ManagementType, so
/// ReserveString1 is the notice text for a notice and the player ID for a kick.
/// </summary>
public class WebManagement
{  
    public long Id
    {
        set;
        get;
    }

    public int ManagementType
    {
        set;
        get;
    }

    public string ReserveString1
    {
        set;
        get;
    }

    public string ReserveString2
    {
        set;
        get;
    }

    public int ReserveInt1
    {
        set;
        get;
    }

    public int ReserveInt2
    {
        set;
        get;
    }

    /// <summary>
    /// A null object leaves every property at its default; otherwise each field is read by its JSON
    /// key through JSONDataStruct.
    /// </summary>
    public void Parse(JSONObject dicData)
    {
        if (dicData == null)
            return;

        Id = JSONDataStruct.GetDataLong(dicData, "Id");
        ManagementType = JSONDataStruct.GetDataInt(dicData, "ManagementType");
        ReserveString1 = JSONDataStruct.GetDataString(dicData, "ReserveString1");
        ReserveString2 = JSONDataStruct.GetDataString(dicData, "ReserveString2");
        ReserveInt1 = JSONDataStruct.GetDataInt(dicData, "ReserveInt1");
        ReserveInt2 = JSONDataStruct.GetDataInt(dicData, "ReserveInt2");
    }

}

/// <summary>
/// One banned player; ManagementManager keys its ban set by PlayerId alone.
/// </summary>
public class BanUser
{
    public long Id
    {
        set;
        get;
    }

    public string PlayerId
    {
        set;
        get;
    }

    public long BanStartTime
    {
        set;
        get;
    }

    public long BanEndTime
    {
        set;
        get;
    }

    public string BanReason
    {
        set;
        get;
    }

    /// <summary>
    /// Null input leaves the defaults, as in WebManagement.Parse.
    /// </summary>
    public void Parse(JSONObject dicData)
    {
        if (dicData == null)
            return;

        Id = JSONDataStruct.GetDataLong(dicData, "Id");
        PlayerId = JSONDataStruct.GetDataString(dicData, "PlayerId");
        BanStartTime = JSONDataStruct.GetDataLong(dicData, "BanStartTime");
        BanEndTime = JSONDataStruct.GetDataLong(dicData, "BanEndTime");
        BanReason = JSONDataStruct.GetDataString(dicData, "BanReason");
    }

}

/// <summary>
/// POSTs to api/Management/Operation; the response object created in the constructor receives the
/// result.
/// </summary>
public class WebManagementRequest : WebReqeustBase
{
    public MANAGEMENT_TYPE ManagementType
    {
        set;
        get;
    }

    public WebManagementRequest()
    {
        // Starts at MANAGEMENT_TYPE_NONE, and Clear puts it back there, so a reused request
        // carries no stale type.
        ManagementType = MANAGEMENT_TYPE.MANAGEMENT_TYPE_NONE;
        RequestMethod = "POST";
        m_response = new WebManagementResponse();
    }

    public override void Clear()
    {
        base.Clear();
        ManagementType = MANAGEMENT_TYPE.MANAGEMENT_TYPE_NONE;
    }

    /// <summary>
    /// Headers are rebuilt from scratch, so repeated calls do not add Content-Type twice.
    /// </summary>
    protected void SetHeaders()
    {
        m_headerDic.Clear();
        SetBaseHeaders();
    }

    protected override string GetAPIName()
    {
        return "api/Management/Operation";
    }

    private void SetBaseHeaders()
    {
        m_headerDic.Add("Content-Type", ContentType);
    }

}

/// <summary>
/// GETs api/BanUser into a WebManagementBanUserResponse.
/// </summary>
public class WebManagementBanUserRequest : WebReqeustBase
{
    public WebManagementBanUserRequest()
    {
        RequestMethod = "GET";
        m_response = new WebManagementBanUserResponse();       
    }

    public override void Clear()
    {
        base.Clear();
    }

    protected void SetHeaders()
    {
        m_headerDic.Clear();
        SetBaseHeaders();
    }

    protected override string GetAPIName()
    {
        return "api/BanUser";
    }

    private void SetBaseHeaders()
    {
        m_headerDic.Add("Content-Type", ContentType);
    }
}

public class WebManagementResponse : WebResponseBase
{
    public List<WebManagement> managementList = new List<WebManagement>();
    public WebManagementResponse()
    {
    
    }

    /// <summary>
    /// Clears the list first, then returns false if Contents is not a JSON array. Non-object
    /// elements are skipped, so [{"Id":1}, 5] yields one entry.
    /// </summary>
    public override bool GetResults()
    {
        managementList.Clear();

        JSONArray jsonArray = JSON.Parse(Contents) as JSONArray;
        if (jsonArray == null)
            return false;

        foreach (var elem in jsonArray)
        {
            JSONObject jsonObj = elem as JSONObject;
            if (jsonObj == null)
                continue;

            WebManagement webManagement = new WebManagement();
            webManagement.Parse(jsonObj);

            managementList.Add(webManagement);
        }

        return true;
    }
}

public class WebManagementBanUserResponse : WebResponseBase
{
    public List<BanUser> banUserList = new List<BanUser>();
        
    public WebManagementBanUserResponse()
    {

    }

    /// <summary>
    /// Same parsing as WebManagementResponse, producing BanUser entries.
    /// </summary>
    public override bool GetResults()
    {
        banUserList.Clear();

        JSONArray jsonArray = JSON.Parse(Contents) as JSONArray;
        if (jsonArray == null)
            return false;

        foreach (var elem in jsonArray)
        {
            JSONObject jsonObj = elem as JSONObject;
            if (jsonObj == null)
                continue;

            BanUser banUser = new BanUser();
            banUser.Parse(jsonObj);

            banUserList.Add(banUser);
        }

        return true;

    }

}
