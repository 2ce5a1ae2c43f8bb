/*
 * Extends the guild summary with experience, notice, skill points, shrine data, members and a
 * journal, adding these keys on top of the base dictionary.
 */
using SimpleJSON;
using System.Collections.Generic;

//-----------------------------------
// 길드목록 중 하나의 길드에 대한 상세 데이터
//-----------------------------------
public class DetailGuildPacketSTOC : BaseGuildPacketSTOC
{
	public override string ToString()
	{
		JSONObject json = ToDictionary();
		string result = json.ToString();
		
		json.Dispose();
		return result;
	}

	public override JSONObject ToDictionary()
	{
		JSONObject json = base.ToDictionary();

		// The cast to long truncates toward zero, so a CurExp of 1234.7 is written as 1234.
		json["GUILD_CUR_EXP"] = (long)CurExp; // (float형으로는 표현불가능해서, 중간에 단위를 바꿈.)
		json["GUILD_NOTICE"] = Notice;
		json["GUILD_SKILL_POINT"] = RemainedSkillPoint;

		json["SHRINE_DATA"] = shrineData.ToDictionary();

		JSONArray memberArray = JSONDataStruct.MakeArray();
		// A null member list still produces an empty GUILD_MEMBER array rather than a missing key.
		if (memberList != null)
		{
			for (int i = 0; i < memberList.Count; i++)
				memberArray.Add(memberList[i].ToDictionary());
		}
		json["GUILD_MEMBER"] = memberArray;

		json["GUILD_JOURNAL"] = journalList;

		return json;
	}

	public float CurExp;
	public long MaxExp; // 패킷으로 오지 않음.

	public string Notice;

	public int RemainedSkillPoint;
	public List<GuildMeberPacketSTOC> memberList;
	public GuildShrineData shrineData = new GuildShrineData();

	public JSONArray journalList;
}
