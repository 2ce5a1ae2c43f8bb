/*
 * Holds the guild summary fields received from the server and turns them back into a SimpleJSON
 * dictionary keyed by GUILD_* names. ToString builds that dictionary, renders it to text and
 * disposes it. Subclasses extend ToDictionary by calling it first and then adding their own keys.
 * Each skill entry becomes a nested object built by GuildSkillToDictionary.
 */
using SimpleJSON;
using System.Collections.Generic;

//--------------------------------------
// 서버에서 보내주는 GUILD 데이터
//--------------------------------------
public class BaseGuildPacketSTOC : BaseData
{
	public override string ToString()
	{
		JSONObject json = ToDictionary();
		string result = json.ToString();
		
		// The dictionary exists only for this conversion, so it is disposed once its text has been
		// taken.
		json.Dispose();
		return result;
	}

	public override JSONObject ToDictionary()
	{
		JSONObject json = JSONDataStruct.MakeDictionary();

		json["GUILD_UUID"] = UUID;
		json["GUILD_NAME"] = Name;
		json["GUILD_LEVEL"] = Level;
		json["GUILD_EMBLEM"] = EmblemIndex;
		json["GUILD_LEADER"] = LeaderName;

		// The join rule type is stored as its integer enum value, not its name.
		json["GUILD_JOIN_RULE"] = (int)JoinRule.Type;
		json["GUILD_JOIN_LEVEL"] = JoinRule.RestrictionLv;

		json["GUILD_CUR_MEMBER"] = CurMember;
		json["GUILD_RANKING"] = Ranking;

		JSONArray skillArray = JSONDataStruct.MakeArray();
		for (int i = 0; i < ListSkill.Count; i++) 
			skillArray.Add(GuildSkillToDictionary(ListSkill[i]));
		json["GUILD_SKILL_INFO"] = skillArray;

		return json;
	}

	public JSONObject GuildSkillToDictionary(BaseGuildData.GuildSkillInfo skillInfo)
	{
		JSONObject dic = JSONDataStruct.MakeDictionary();

		dic["LINE_TYPE"] = (int)skillInfo.LineType;
		dic["STEP"] = skillInfo.Step;
		dic["LEVEL"] = skillInfo.Level;

		return dic;
	}

	public string Name;

	public int Level = 1;
	public int EmblemIndex; // 상징물

	public string LeaderName; // 길드 마스터

    public struct MemberJoinRule
    {
        public eGuildMemberJoinRule Type;
        public int RestrictionLv;
    }
	public MemberJoinRule JoinRule;

	public int CurMember;
	public int MaxMember;
	public int Ranking;

	public List<BaseGuildData.GuildSkillInfo> ListSkill = new List<BaseGuildData.GuildSkillInfo>();
}
