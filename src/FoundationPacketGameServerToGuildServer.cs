/*
 * Builds a dictionary with short keys holding the emblem index, the guild name, the db index and
 * the nested represent info; ToString renders that dictionary to text and then disposes it.
 */
using SimpleJSON;

public class FoundationPacketGameServerToGuildServer : BaseData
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
		JSONObject json = JSONDataStruct.MakeDictionary();

		json["E_I"] = emblemIndex;
		json["G_N"] = guildName;
		json["D_I"] = dbIndex;
		json["R_I"] = representInfo.ToDictionary();

		return json;
	}

	public int			emblemIndex;
	public string		guildName;
	public int			dbIndex;
	public RepresentInstance representInfo;
}
