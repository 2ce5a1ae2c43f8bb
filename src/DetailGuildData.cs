/*
 * Extends the guild summary with the data shown inside a guild: experience, notice, shrine state,
 * applicants and members keyed by UUID, and a journal of bounded length. ParseData runs the base
 * parse first, so Level is current before MaxExp is looked up, and then fills the extra fields.
 * The member array is not parsed here: both member dictionaries are emptied, and then each entry
 * is passed to ClientGuildManager.UpdateMemberData. AddGuildApplicant and AddGuildMember update an
 * existing entry in place or create a new one, and the Delete overloads remove entries by UUID.
 * DoesShrineHaveNews compares shrine reward thresholds with the accumulated points.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class DetailGuildData : BaseGuildData
{
    /// <summary>
    /// Entries are stored under the UUID held by each entry's parsed RepresentInfo.
    /// </summary>
    public Dictionary<string/*uuid*/, GuildMemberData> ApplicantList = new Dictionary<string, GuildMemberData>();
    public Dictionary<string/*uuid*/, GuildMemberData> MemberList = new Dictionary<string, GuildMemberData>();
    public LinkedList<GuildJournal> JournalList = new LinkedList<GuildJournal>();

    public long CurExp = 0;
    public long MaxExp = 0;
    public string Notice;
    /// <summary>
    /// Created lazily by the ShrineData property, so callers of the property never receive null.
    /// </summary>
    private GuildShrineData m_ShrineData;

    public GuildShrineData ShrineData
    {
        get
        {
            if (m_ShrineData == null) {
                m_ShrineData = new GuildShrineData();
                m_ShrineData.Init();
            }
            return m_ShrineData;
        }
    }

    /// <summary>
    /// Resets the base fields first. The containers are then cleared in place and are only
    /// recreated if they were nulled.
    /// </summary>
    public override void Init()
    {
        base.Init();

        CurExp = 0;
        MaxExp = 0;
        Notice = string.Empty;

        if (ApplicantList == null) {
            ApplicantList = new Dictionary<string, GuildMemberData>();
        }
        ApplicantList.Clear();

        if (MemberList == null) {
            MemberList = new Dictionary<string, GuildMemberData>();
        }
        MemberList.Clear();

        if (JournalList == null) {
            JournalList = new LinkedList<GuildJournal>();
        }
        JournalList.Clear();

        // Reading the property creates the shrine data on first use. A freshly created object is
        // then initialised a second time, which changes nothing.
        ShrineData.Init();
    }

    /// <summary>
    /// Takes the UUID from DIC_REPRESENT.UUID and drops the packet if there is none. An applicant
    /// already present is re-parsed in place, so fields the packet lacks keep their old values. A
    /// new applicant starts from Init, which ParseData needs in order to have a RepresentInfo.
    /// </summary>
    public void AddGuildApplicant(JSONNode memData)
    {
        if (memData != null) {
            string uuid = string.Empty;
            if (JSONDataStruct.ContainsKey(memData, "DIC_REPRESENT")) {
                JSONNode dicRep = JSONDataStruct.GetDataObject(memData, "DIC_REPRESENT");
                if (dicRep != null) {
                    if (JSONDataStruct.ContainsKey(dicRep, "UUID")) {
                        uuid = JSONDataStruct.GetDataString(dicRep, "UUID");
                    }
                }
            }

            GuildMemberData data = null;
            if (string.IsNullOrEmpty(uuid)) {
                return;
            }

            if (ApplicantList.ContainsKey(uuid)) {
                data = ApplicantList[uuid];
            } else {
                data = new GuildMemberData();
                data.Init();
            }

            data.ParseData(memData);
            // The key is read back from the parsed RepresentInfo, not from the local uuid
            // variable.
            ApplicantList[data.RepresentInfo.UUID] = data;
        }
    }

    /// <summary>
    /// Follows the same flow as AddGuildApplicant, but against MemberList.
    /// </summary>
    public void AddGuildMember(JSONNode memData)
    {
        if (memData != null) {
            string uuid = string.Empty;
            if (JSONDataStruct.ContainsKey(memData, "DIC_REPRESENT")) {
                JSONNode dicRep = JSONDataStruct.GetDataObject(memData, "DIC_REPRESENT");
                if (dicRep != null) {
                    if (JSONDataStruct.ContainsKey(dicRep, "UUID")) {
                        uuid = JSONDataStruct.GetDataString(dicRep, "UUID");
                    }
                }
            }

            GuildMemberData data = null;
            if (string.IsNullOrEmpty(uuid)) {
                return;
            }

            if (MemberList.ContainsKey(uuid)) {
                data = MemberList[uuid];
            } else {
                data = new GuildMemberData();
                data.Init();
            }

            data.ParseData(memData);
            MemberList[data.RepresentInfo.UUID] = data;
        }
    }

    /// <summary>
    /// Removes each listed UUID; a UUID that is not present is skipped, because Dictionary.Remove
    /// just returns false.
    /// </summary>
    public void DeleteGuildApplicant(List<string> memUUID)
    {
        if (memUUID == null || memUUID.Count <= 0) {
            return;
        }

        for (int i = 0; i < memUUID.Count; i++) {
            ApplicantList.Remove(memUUID[i]);
        }
    }

    /// <summary>
    /// A null UUID is ignored, and a UUID that is not present leaves the list unchanged.
    /// </summary>
    public void DeleteGuildMember(string memUUID)
    {
        if (memUUID == null) {
            return;
        }

        if (MemberList.ContainsKey(memUUID)) {
            MemberList.Remove(memUUID);
        }
    }

    /// <summary>
    /// A null UUID is ignored, and a UUID that is not present leaves the list unchanged.
    /// </summary>
    public void DeleteGuildApplicant(string memUUID)
    {
        if (memUUID == null) {
            return;
        }

        if (ApplicantList.ContainsKey(memUUID)) {
            ApplicantList.Remove(memUUID);
        }
    }

    public void DeleteGuildMember(List<string> memUUID)
    {
        if (memUUID == null || memUUID.Count <= 0) {
            return;
        }

        for (int i = 0; i < memUUID.Count; i++) {
            MemberList.Remove(memUUID[i]);
        }
    }

    public override void ParseData(JSONNode dicData)
    {
        base.ParseData(dicData);

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_CUR_EXP")) {
            CurExp = JSONDataStruct.GetDataLong(dicData, "GUILD_CUR_EXP");
        }

        // MaxExp is refreshed only when the packet carries GUILD_LEVEL. base.ParseData has already
        // stored that level, so GetReqExp sees the new value.
        if (JSONDataStruct.ContainsKey(dicData, "GUILD_LEVEL")) {
            MaxExp = GuildSettings.GetReqExp(Level);
        }

        if (JSONDataStruct.ContainsKey(dicData, "SHRINE_DATA")) {
            // Shrine fields are merged into the existing shrine object rather than replacing it.
            ShrineData.ParseData(JSONDataStruct.GetDataObject(dicData, "SHRINE_DATA"));
        }

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_NOTICE")) {
            Notice = JSONDataStruct.GetDataString(dicData, "GUILD_NOTICE");
        }

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_MEMBER")) {
            // Both dictionaries are emptied even though only the member array is read, so a full
            // member packet drops every applicant held here before the manager handles the
            // entries.
            MemberList.Clear();
            ApplicantList.Clear();

            JSONArray memList = JSONDataStruct.GetDataObject<JSONArray>(dicData, "GUILD_MEMBER");
            if (memList != null) {
                for (int i = 0; i < memList.Count; i++) {
                    BaseManager<ClientGuildManager>.Instance.UpdateMemberData(memList[i]);
                }
            }
        }

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_JOURNAL")) {
            JournalList.Clear();
            JSONArray journals = JSONDataStruct.GetDataObject<JSONArray>(dicData, "GUILD_JOURNAL");
            if (journals != null) {
                for (int i = 0; i < journals.Count; i++) {
                    GuildJournal data = new GuildJournal();
                    JSONNode dicJournal = journals[i];
                    // A null element still becomes a blank journal entry.
                    if (dicJournal != null) {
                        int journalType = JSONDataStruct.GetDataInt(dicJournal, "TYPE");
                        // Type codes the enum does not define become 0. TIME is read as a
                        // DateTime.ToBinary value.
                        if (Enum.IsDefined(typeof(eGuildJournalType), journalType) == false) {
                            journalType = 0;
                        }
                        data.Type = (eGuildJournalType)journalType;
                        data.SubjectName = JSONDataStruct.GetDataString(dicJournal, "SUBJECT");
                        data.Data_0 = JSONDataStruct.GetDataInt(dicJournal, "DATA_0");
                        data.Data_1 = JSONDataStruct.GetDataInt(dicJournal, "DATA_1");
                        data.Time = DateTime.FromBinary(JSONDataStruct.GetDataLong(dicJournal, "TIME"));
                    }

                    // The journal keeps at most GuildJournalMax entries and drops the oldest from
                    // the front. With a cap of 50 and 60 entries in the array, the first 10 are
                    // discarded and the last 50 remain, in array order.
                    if (JournalList.Count >= GuildSettings.GuildJournalMax) {
                        JournalList.RemoveFirst();
                    }
                    JournalList.AddLast(data);
                }
            }
        }
    }

    /// <summary>
    /// Returns true when at least one reward has a ReqPoint within AccumulatePoint and an Index not
    /// yet in ObtainedIdx. Example: 120 points with rewards at 100 (index 1, obtained) and 150
    /// gives false; if index 1 were not obtained, the result would be true.
    /// </summary>
    public bool DoesShrineHaveNews()
    {
        if (ShrineData == null) {
            return false;
        }

        for (int i = 0; i < ShrineData.TotalIdx.Count; ++i) {
            GuildShrineRewardTemplate template = ShrineData.TotalIdx[i];
            if (template.ReqPoint <= ShrineData.AccumulatePoint && !ShrineData.ObtainedIdx.Contains(template.Index)) {
                return true;
            }
        }
        return false;
    }
}
