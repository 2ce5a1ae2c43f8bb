/*
 * Describes one guild member or applicant as parsed from server JSON: membership type and rank,
 * represent info, application and reapply times, donation and attendance counters, shrine points,
 * and alerts. Init must run before ParseData, because ParseData uses RepresentInfo and AlertList
 * without creating them. ParseData updates only the fields whose keys are present, and RANK can
 * override MemberType. The remaining methods pass Rank or LastAttendance to GuildSettings for
 * permission checks, rank text and attendance checks.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class GuildMemberData
{
    public eGuildMemberType MemberType;
    public eGuildMemberRank Rank = eGuildMemberRank.TYPE_NONE;
    public RepresentInstance RepresentInfo;
    public DateTime LastAttendance = DateTime.MinValue;
    public DateTime ReApplyRestrictionTime;
    public string ApplyGuildName;
    public DateTime ApplicationDeleteTime;
    public long DonateExp = 0;
    public int RemainedDonationCount = 0;
    public int ShrinePoint = 0;
    public List<GuildMemberAlert> AlertList;

    /// <summary>
    /// Reuses any existing RepresentInfo and AlertList objects and clears them, so a re-initialised
    /// member keeps the same instances.
    /// </summary>
    public void Init()
    {
        if (RepresentInfo == null) {
            RepresentInfo = new RepresentInstance();
        }
        RepresentInfo.Clear();
        if (AlertList == null) {
            AlertList = new List<GuildMemberAlert>();
        }
        AlertList.Clear();

        MemberType = eGuildMemberType.None;
        ApplyGuildName = string.Empty;
        ApplicationDeleteTime = DateTime.MinValue;
        ReApplyRestrictionTime = DateTime.MinValue;
        DonateExp = 0;
        Rank = eGuildMemberRank.TYPE_NONE;
        RemainedDonationCount = 0;
        LastAttendance = DateTime.MinValue;
        ShrinePoint = 0;
    }

    /// <summary>
    /// When nIsMyData is true, the DIC_REPRESENT block is skipped and RepresentInfo keeps its
    /// current contents.
    /// </summary>
    public void ParseData(JSONNode dicData, bool nIsMyData = false)
    {
        if (JSONDataStruct.ContainsKey(dicData, "TYPE")) {
            int memType = JSONDataStruct.GetDataInt(dicData, "TYPE");
            if (Enum.IsDefined(typeof(eGuildMemberType), memType) == false) {
                memType = 0;
            }
            MemberType = (eGuildMemberType)memType;
        }

        if (nIsMyData == false && JSONDataStruct.ContainsKey(dicData, "DIC_REPRESENT")) {
            JSONObject dicRep = JSONDataStruct.GetDataObject<JSONObject>(dicData, "DIC_REPRESENT");
            RepresentInfo.Parse(dicRep);
        }

        if (JSONDataStruct.ContainsKey(dicData, "APPLY_GUILD")) {
            ApplyGuildName = JSONDataStruct.GetDataString(dicData, "APPLY_GUILD");
        }

        if (JSONDataStruct.ContainsKey(dicData, "DELETE_TIME")) {
            // All times in this packet arrive as DateTime.ToBinary longs.
            ApplicationDeleteTime = DateTime.FromBinary(JSONDataStruct.GetDataLong(dicData, "DELETE_TIME"));
        }

        if (JSONDataStruct.ContainsKey(dicData, "REAPPLY_TIME")) {
            ReApplyRestrictionTime = DateTime.FromBinary(JSONDataStruct.GetDataLong(dicData, "REAPPLY_TIME"));
        }

        if (JSONDataStruct.ContainsKey(dicData, "DONATE_EXP")) {
            DonateExp = JSONDataStruct.GetDataLong(dicData, "DONATE_EXP");
        }

        // RANK is read after TYPE, so for the ranks listed in the switch it overrides whatever
        // TYPE set. Any other rank leaves MemberType as TYPE or the previous packet left it.
        // Example: if TYPE gives a member type but RANK is TYPE_APPLICATION_DENY, MemberType ends
        // as None.
        if (JSONDataStruct.ContainsKey(dicData, "RANK")) {
            int newRank = JSONDataStruct.GetDataInt(dicData, "RANK");
            if (Enum.IsDefined(typeof(eGuildMemberRank), newRank) == false) {
                newRank = 0;
            }
            Rank = (eGuildMemberRank)newRank;
            // GuildMemberType의 MemberType은 gRank가 업데이트가 되지 않은 상태로 들어왔을 때의 보호코드라고 생각함.
            switch (Rank) {
                case eGuildMemberRank.TYPE_NONE:
                case eGuildMemberRank.TYPE_APPLICATION_BANISH:
                case eGuildMemberRank.TYPE_APPLICATION_DENY:
                case eGuildMemberRank.TYPE_NORMAL_QUIT:
                    MemberType = eGuildMemberType.None;
                    break;

                case eGuildMemberRank.TYPE_APPLICATION:
                    MemberType = eGuildMemberType.Applicant;
                    break;
            }
        }

        if (JSONDataStruct.ContainsKey(dicData, "DONATE_REMAIN_COUNT")) {
            RemainedDonationCount = JSONDataStruct.GetDataInt(dicData, "DONATE_REMAIN_COUNT");
        }

        if (JSONDataStruct.ContainsKey(dicData, "LAST_ATTENDANCE")) {
            LastAttendance = DateTime.FromBinary(JSONDataStruct.GetDataLong(dicData, "LAST_ATTENDANCE"));
        }

        if (JSONDataStruct.ContainsKey(dicData, "SHRINE_POINT")) {
            ShrinePoint = JSONDataStruct.GetDataInt(dicData, "SHRINE_POINT");
        }

        if (JSONDataStruct.ContainsKey(dicData, "ALERT")) {
            JSONArray dicAlerts = JSONDataStruct.GetDataObject<JSONArray>(dicData, "ALERT");
            // Alerts from this packet replace the current list. A null ALERT array would throw here.
            AlertList.Clear();
            foreach (JSONObject json in dicAlerts) {
                AlertList.Add(GuildMemberAlert.ParseToInstance(json));
            }
        }
    }

    /// <summary>
    /// 오늘 출석 할 수 있는지. RemainedDonationCount 또한 계산된 결과값
    /// </summary>
    public bool IsAbleTimeToAttendance()
    {
        return GuildSettings.IsAbleTimeToAttendance(LastAttendance);
    }

    /// <summary>
    /// Permission depends only on Rank, not on MemberType.
    /// </summary>
    public bool IsAbleAction(eGuildPermissionType permissionType)
    {
        return GuildSettings.IsAbleGuildAction(Rank, permissionType);
    }

    public string GetMemberRankString()
    {
        return GuildSettings.GetRankString(Rank);
    }
}
