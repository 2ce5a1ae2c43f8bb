/*
 * Defines one guild shrine reward tier: the points needed to open it, the reward post template,
 * the name key and the popup sprite. The JSON constructor reads the long table keys, while
 * ToDictionary and Parse use short keys. So only ToDictionary output round-trips through Parse.
 */
using SimpleJSON;

/// <summary>
/// 길드 신전 보상 정의
/// </summary>
public class GuildShrineRewardTemplate
{
    public int Index;                          // 길드신전 차수
    public int ReqPoint;                        // 신전 개방 조건 포인트
    public string RewardPostTemplateID;           // 보상 우편 템플릿 ID
    public string ShrineNameKey;                // 신전 이름
    public string RewardPopupSpriteName;        // 리워드 아이콘

    #region 생성자
    public GuildShrineRewardTemplate(JSONNode jNode)
    {
        // A null node leaves Index and ReqPoint at zero and every string null.
        if (jNode == null)
            return;

        Index = JSONDataStruct.GetDataInt(jNode, "INDEX");
        ReqPoint = JSONDataStruct.GetDataInt(jNode, "REQ_POINT");
        RewardPostTemplateID = JSONDataStruct.GetDataString(jNode, "POST_ID");
        ShrineNameKey = JSONDataStruct.GetDataString(jNode, "NAME_KEY");
        RewardPopupSpriteName = JSONDataStruct.GetDataString(jNode, "REWARD_POPUP_IMG");
    }

    public GuildShrineRewardTemplate()
    { }
    #endregion

    #region JSONDataStruct
    public override string ToString()
    {
        var dict = ToDictionary();
        var jstring = dict.ToString();
        // The dictionary only serves to build the string, so it is disposed before returning.
        dict.Dispose();

        return jstring;
    }

    public JSONObject ToDictionary()
    {
        var dicData = JSONDataStruct.MakeDictionary();

        // These keys must match the ones Parse reads, since changing one side alone breaks the
        // round trip.
        dicData["INDEX"] = Index;
        dicData["R_P"] = ReqPoint;
        dicData["P_I"] = RewardPostTemplateID;
        dicData["N_K"] = ShrineNameKey;
        dicData["R_P_I"] = RewardPopupSpriteName;

        return dicData;
    }

    public bool Parse(JSONNode dicData)
    {
        // Returns false and leaves every field unchanged when no data is given.
        if (dicData == null)
            return false;

        Index = JSONDataStruct.GetDataInt(dicData, "INDEX");
        ReqPoint = JSONDataStruct.GetDataInt(dicData, "R_P");
        RewardPostTemplateID = JSONDataStruct.GetDataString(dicData, "P_I");
        ShrineNameKey = JSONDataStruct.GetDataString(dicData, "N_K");
        RewardPopupSpriteName = JSONDataStruct.GetDataString(dicData, "R_P_I");

        return true;
    }
    #endregion
}
