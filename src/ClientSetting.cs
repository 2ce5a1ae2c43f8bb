using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The client's own settings, read from the table CLIENT_SETTING: the publisher's web server, the
/// CDN the client takes when that web server gives none (a path is a folder under the data folder),
/// the folder error logs are uploaded to, the network mode the first screen starts in, and the default publisher's
/// user service (its sign-in).
/// </summary>
public static class ClientSetting
{
    private const string strSettingFileName = "CLIENT_SETTING";

    public static string WEB_SERVER_ADDRESS { get { return GetString("WEB_SERVER_ADDRESS"); } }

    public static string ERROR_REPORT_URL { get { return GetString("ERROR_REPORT_URL"); } }

    public static string PUBLISHER_USER_API_URL { get { return GetString("PUBLISHER_USER_API_URL"); } }

    /// <summary>A whole URL as it is; a relative one is a folder under the data folder (file://).</summary>
    public static string CDN_ADDRESS
    {
        get
        {
            string strAddress = GetString("CDN_ADDRESS");
            if (string.IsNullOrEmpty(strAddress))
                return strAddress;

            return new Uri(new Uri(Application.dataPath + Path.DirectorySeparatorChar), strAddress).AbsoluteUri;
        }
    }

    /// <summary>Virtual (the default) unless the setting names another mode.</summary>
    public static eNetworkMode NETWORK_MODE
    {
        get
        {
            eNetworkMode eMode;
            Enum.TryParse(GetString("NETWORK_MODE"), out eMode);
            return eMode;
        }
    }

    private static string GetString(string strKey)
    {
        JSONDataStruct dataStruct = new JSONDataStruct();
        if (!dataStruct.LoadJSONFile(strSettingFileName))
            return string.Empty;

        return JSONDataStruct.GetDataString(dataStruct.RootNode, strKey);
    }
}
