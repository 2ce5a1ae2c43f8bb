/*
 * Keeps a cache of detailed guild data, keyed by guild name, that is filled from server update
 * packets. GuildInfoUpdate reads the GUILD_INFO_UPDATE body and then its GUILD_INFO object. It
 * parses that object into a new DetailGuildData and stores it under its Name. If the node, the
 * body or GUILD_INFO is missing, the cache is left unchanged.
 */
using System.Collections.Generic;
using SimpleJSON;


public class GameServerGuildManager : BaseManager<GameServerGuildManager>
{
    /// <summary>
    /// Keyed by Name, not UUID, so two updates that carry the same Name share one slot and the
    /// later one replaces the earlier.
    /// </summary>
    private Dictionary<string, DetailGuildData> m_dicGuild = new Dictionary<string, DetailGuildData>();

    public void GuildInfoUpdate(JSONNode node)
    {
        if (node == null)
        {
            return;
        }
        // With the "F" format an enum value is written as its member name, so the body key is the
        // text of GUILD_INFO_UPDATE.
        if (JSONDataStruct.ContainsKey(node, ePacket_BodyType_Server.GUILD_INFO_UPDATE.ToString("F")))
        {
            var updateData = JSONDataStruct.GetDataObject<JSONObject>(node, ePacket_BodyType_Server.GUILD_INFO_UPDATE.ToString("F"));
            if (updateData == null)
            {
                return;
            }
            if (JSONDataStruct.ContainsKey(updateData, "GUILD_INFO"))
            {
                var guildInfoData = JSONDataStruct.GetDataObject<JSONObject>(updateData, "GUILD_INFO");
                DetailGuildData updateInfo = new DetailGuildData();

                updateInfo.ParseData(guildInfoData);
                
                if (m_dicGuild.ContainsKey(updateInfo.Name) == false)
                {
                    m_dicGuild.Add(updateInfo.Name, updateInfo);
                }
                else
                {
                    m_dicGuild[updateInfo.Name] = updateInfo;
                }
            }
        }
    }
}
