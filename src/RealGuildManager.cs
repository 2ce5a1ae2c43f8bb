/*
 * Adds dedicated shrine points to both the user's guild and the user's member record, only while
 * the guild shrine reports itself open.
 */
using UnityEngine;
using SimpleJSON;
using System.Data.OleDb;

public class RealGuildManager : BaseManager<RealGuildManager>
{
    public void ProcessShrinePointDedicate(string userUUID, int point)
    {
        GuildMemberInstanceInfo memberInstanceInfo = GuildMemberManager.Instance.GetGuildMemberInstanceInfo(userUUID);
        GuildInstanceInfo instanceInfo = GuildManager.Instance.GetGuildInfoByUserID(userUUID);

        // If either record is missing, neither total changes, so the two stay in step.
        if (null == memberInstanceInfo || null == instanceInfo)
        {
            return;
        }

        // 오픈 상태
        if (Server_GuildShrineManager.Instance.IsOpened())
        {
            instanceInfo.AddShrinePoint(point);
            memberInstanceInfo.AddShrinePoint(point);
        }
    }
}
