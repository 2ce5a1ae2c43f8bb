/// <summary>
/// Holds one alert for a guild member (a type code, a number and a string) and converts it to and
/// from a SimpleJSON object under the keys TYPE, N_V and S_V. ToString builds that object through
/// ToDictionary and serializes it, Parse reads it back, and ParseToInstance wraps Parse.
/// </summary>
public class GuildMemberAlert
{
    public enum ALERT_TYPE
    {
        ALERT_TYPE_NONE = 0,
        ALERT_TYPE_RANK = 1,
        ALERT_TYPE_QUIT = 2,
        ALERT_TYPE_DENIED = 3,
    }
    
    public ALERT_TYPE m_alert;                                 
    public int m_numberValue;
    public string m_stringValue = string.Empty;               

    public GuildMemberAlert()
    {

    }

    public SimpleJSON.JSONObject ToDictionary()
    {
        SimpleJSON.JSONObject dic = JSONDataStruct.MakeDictionary();
        dic["TYPE"] = (int)this.m_alert;
        dic["N_V"] = this.m_numberValue;
        dic["S_V"] = this.m_stringValue;
        return dic;
    }

    public override string ToString()
    {
        SimpleJSON.JSONObject dic = ToDictionary();
        string returnValue = dic.ToString();
        // The string is taken before Dispose, so the returned text doesn't depend on the disposed
        // object.
        dic.Dispose();
        return returnValue;
    }

    public void Parse(SimpleJSON.JSONObject dic)
    {
        // With a null input, the fields keep their current values; a fresh instance stays
        // ALERT_TYPE_NONE, 0 and empty.
        if(dic==null)
        {
            return;
        }

        // An enum cast doesn't check its value, so an unlisted code such as 7 is stored unchanged.
        m_alert = (ALERT_TYPE)JSONDataStruct.GetDataInt(dic, "TYPE");
        m_numberValue = JSONDataStruct.GetDataInt(dic, "N_V");
        m_stringValue = JSONDataStruct.GetDataString(dic, "S_V");
    }

    public static GuildMemberAlert ParseToInstance(SimpleJSON.JSONObject dic)
    {
        GuildMemberAlert instance = new GuildMemberAlert();
        instance.Parse(dic);
        return instance;
    }

}
