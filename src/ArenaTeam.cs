/*
 * Holds an arena team in two parallel lists matched by character TreeIndex: full character
 * instances and lightweight summaries (level, rank, awakening rank, combat power). Adding a full
 * instance also adds or updates its summary, with combat power computed through
 * FormulaTableManager. A modifier flag records changes, and setting it to true also marks the base
 * data as fresh. The team serialises either in full form (USER_UUID plus CHARACTER_1..CHARACTER_n)
 * or in simple form (USER_UUID plus a LIST_TEAM_SIMPLE_INFO array). Each Parse variant clears the
 * team before it loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class ArenaTeam : BaseData
{
    /// <summary>
    /// Parse reads exactly the keys CHARACTER_1 to CHARACTER_5, matching this count.
    /// </summary>
    public const int CharacterMaxCount = 5;

    [SerializeField] List<ArenaCharacterInstance> m_listTeamDetailInfo = new List<ArenaCharacterInstance>();
    [SerializeField] List<ArenaCharacterSimpleInfo> m_listTeamSimpleInfo = new List<ArenaCharacterSimpleInfo>();
    /// <summary>
    /// Starts true. Clear, CopyTo and the addition of any new entry set it back to true.
    /// </summary>
    bool m_bModifier = true;

    public ArenaTeam()
    {

    }

    /// <summary>
    /// After this call both lists are null. IsEmpty, Clear, CopyTo and the Add methods all read
    /// them, and need them non-null.
    /// </summary>
    public override void ClearData()
    {
        if (m_listTeamDetailInfo != null) {
            for (int i = 0; i < m_listTeamDetailInfo.Count; i++) {
                m_listTeamDetailInfo[i].ClearData();
            }
            m_listTeamDetailInfo.Clear();
            m_listTeamDetailInfo = null;
        }
        if (m_listTeamSimpleInfo != null) {
            m_listTeamSimpleInfo.Clear();
            m_listTeamSimpleInfo = null;
        }
    }

    public bool IsModifier()
    {
        return m_bModifier;
    }

    public void SetModifier(bool bModifier)
    {
        m_bModifier = bModifier;
        // Only true also sets FreshData. Passing false leaves FreshData as it was.
        if (bModifier) {
            FreshData = true;
        }
    }

    public List<ArenaCharacterInstance> ListTeamDetailInfo
    {
        get { return m_listTeamDetailInfo; }
    }

    public List<ArenaCharacterSimpleInfo> ListTeamSimpleInfo
    {
        get { return m_listTeamSimpleInfo; }
    }

    public bool IsEmpty
    {
        get{ return 0 == ListTeamSimpleInfo.Count; }
    }

    public void Clear()
    {
        ListTeamDetailInfo.Clear();
        ListTeamSimpleInfo.Clear();
        SetModifier(true);
    }

    /// <summary>
    /// Appends this team's entries to the other team without removing or merging what the other
    /// already holds. It marks this team as modified, not the other one.
    /// </summary>
    public void CopyTo(ArenaTeam other)
    {
        if (other == null) { return; }
        other.ListTeamDetailInfo.AddRange(ListTeamDetailInfo);
        other.ListTeamSimpleInfo.AddRange(ListTeamSimpleInfo);
        SetModifier(true);
    }

    public bool AddArenaCharacterInstance(ArenaCharacterInstance arenaCharacterInstance)
    {
        // An existing entry with the same TreeIndex is updated in place and keeps its identity. In
        // that case the modifier flag is copied from that entry instead of being forced to true.
        if(arenaCharacterInstance == null || arenaCharacterInstance.CharacterInfo == null) { return false; }
        // 이미 존재하는거면 새로만든게 들어온것
        ArenaCharacterInstance findInstance = ListTeamDetailInfo.Find((ArenaCharacterInstance c) => {
            // Entries whose CharacterInfo is null never match, so they are never updated through
            // this path.
            if (c.CharacterInfo == null) { return false; }
            return c.CharacterInfo.TreeIndex == arenaCharacterInstance.CharacterInfo.TreeIndex;
        });
        if (findInstance != null) {
            findInstance.CharacterInfo = arenaCharacterInstance.CharacterInfo;
            findInstance.ListSkillTreeInfo = arenaCharacterInstance.ListSkillTreeInfo;
            findInstance.ListSkillInfo = arenaCharacterInstance.ListSkillInfo;
            AddArenaCharacterSimpleInfo(findInstance);
            SetModifier(findInstance.IsModifier());
        } else {
            ListTeamDetailInfo.Add(arenaCharacterInstance);
            AddArenaCharacterSimpleInfo(arenaCharacterInstance);
            SetModifier(true);
        }
        return true;
    }

    public bool AddArenaCharacterSimpleInfo(ArenaCharacterInstance arenaCharacterInstance)
    {
        if (arenaCharacterInstance == null || arenaCharacterInstance.CharacterInfo == null) { return false; }
        CharacterInstanceData CONST_INFO = arenaCharacterInstance.CharacterInfo;
        // Combat power is the TOTAL_DAMAGE stat computed from the character's FACTOR_TABLE.
        float combatPower = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, CONST_INFO.FACTOR_TABLE);
        return AddArenaCharacterSimpleInfo(CONST_INFO.TreeIndex, CONST_INFO.LEVEL, CONST_INFO.Rank, CONST_INFO.AwakeningRank, combatPower);
    }

    public bool AddArenaCharacterSimpleInfo(int treeIndex , int level , int rank , int awakeningrank , float combatPower)
    {
        // TreeIndex 0 is refused. A full instance with TreeIndex 0 is still added to the detail
        // list by AddArenaCharacterInstance, but it gets no summary, so it does not count toward
        // IsEmpty.
        if (treeIndex == 0) { return false; }
        int findIndex = ListTeamSimpleInfo.FindIndex(delegate(ArenaCharacterSimpleInfo c) {
            return treeIndex == c.TreeIndex;
        });
        if (findIndex == -1)
        {
            ArenaCharacterSimpleInfo newInfo = new ArenaCharacterSimpleInfo();
            newInfo.TreeIndex = treeIndex;
            newInfo.Level = level;
            newInfo.Rank = rank;
            newInfo.AwakeningRank = awakeningrank;
            newInfo.CombatPower = combatPower;
            ListTeamSimpleInfo.Add(newInfo);
            SetModifier(true);
        }
        else
        {
            // An update changes level, rank, awakening rank and combat power but keeps TreeIndex,
            // the key used to match.
            ListTeamSimpleInfo[findIndex].Level = level;
            ListTeamSimpleInfo[findIndex].Rank = rank;
            ListTeamSimpleInfo[findIndex].AwakeningRank = awakeningrank;
            ListTeamSimpleInfo[findIndex].CombatPower = combatPower;
            SetModifier(ListTeamSimpleInfo[findIndex].IsModifier());
        }
        return true;
    }

    /// <summary>
    /// A new summary is stored as the given object itself, not a copy. An existing one only has its
    /// four values overwritten.
    /// </summary>
    public bool AddArenaCharacterSimpleInfo(ArenaCharacterSimpleInfo arenaCharacterSimpleInfo)
    {
        if (arenaCharacterSimpleInfo == null) { return false; }
        int findIndex = ListTeamSimpleInfo.FindIndex(delegate(ArenaCharacterSimpleInfo c) {
            return arenaCharacterSimpleInfo.TreeIndex == c.TreeIndex;
        });
        if (findIndex == -1) {
            ListTeamSimpleInfo.Add(arenaCharacterSimpleInfo);
            SetModifier(true);
        } else {
            ListTeamSimpleInfo[findIndex].Level = arenaCharacterSimpleInfo.Level;
            ListTeamSimpleInfo[findIndex].Rank = arenaCharacterSimpleInfo.Rank;
            ListTeamSimpleInfo[findIndex].AwakeningRank = arenaCharacterSimpleInfo.AwakeningRank;
            ListTeamSimpleInfo[findIndex].CombatPower = arenaCharacterSimpleInfo.CombatPower;
            SetModifier(ListTeamSimpleInfo[findIndex].IsModifier());
        }
        return true;
    }

    #region DataStream

    public override string ToString()
    {
        SimpleJSON.JSONObject dicData = ToDictionary();
        string strData = dicData.ToString();
        // The temporary dictionary is disposed once its text has been taken.
        dicData.Dispose(); dicData = null;
        return strData;
    }

    public override SimpleJSON.JSONObject ToDictionary()
    {
        SimpleJSON.JSONObject dicData = JSONDataStruct.MakeDictionary();
        SimpleJSON.JSONArray arrayData = JSONDataStruct.MakeArray();
        dicData["USER_UUID"] = UUID;
        // Keys are 1-based: the first detail entry is written as CHARACTER_1, the fifth as
        // CHARACTER_5.
        for (int i = 1; i <= ListTeamDetailInfo.Count; i++)
        {
            dicData["CHARACTER_" + i] = ListTeamDetailInfo[i-1].ToDictionary();
        }
        return dicData;
    }

    public SimpleJSON.JSONObject ToDictionarySimple()
    {
        SimpleJSON.JSONObject dicData = JSONDataStruct.MakeDictionary();
        SimpleJSON.JSONArray arrayData = JSONDataStruct.MakeArray();
        dicData["USER_UUID"] = UUID;
        foreach(ArenaCharacterSimpleInfo teamInfo in ListTeamSimpleInfo)
        {
            arrayData.Add(teamInfo.ToDictionary());
        }
        dicData["LIST_TEAM_SIMPLE_INFO"] = arrayData;
        return dicData;
    }

    public override bool Parse(SimpleJSON.JSONObject dicData )
    {
        if( null == dicData ){ return false; }
        // Clearing first means the parsed data replaces the old contents. A CHARACTER_n key that
        // yields no instance is skipped by AddArenaCharacterInstance's null check, and the method
        // still returns true.
        Clear();
        UUID = JSONDataStruct.GetDataString(dicData, "USER_UUID");
        AddArenaCharacterInstance(ArenaCharacterInstance.ParseToInstance(JSONDataStruct.GetDataObject<JSONObject>(dicData, "CHARACTER_1")));
        AddArenaCharacterInstance(ArenaCharacterInstance.ParseToInstance(JSONDataStruct.GetDataObject<JSONObject>(dicData, "CHARACTER_2")));
        AddArenaCharacterInstance(ArenaCharacterInstance.ParseToInstance(JSONDataStruct.GetDataObject<JSONObject>(dicData, "CHARACTER_3")));
        AddArenaCharacterInstance(ArenaCharacterInstance.ParseToInstance(JSONDataStruct.GetDataObject<JSONObject>(dicData, "CHARACTER_4")));
        AddArenaCharacterInstance(ArenaCharacterInstance.ParseToInstance(JSONDataStruct.GetDataObject<JSONObject>(dicData, "CHARACTER_5")));
        return true;
    }

    public bool ParseSimple(SimpleJSON.JSONObject dicData)
    {
        if (null == dicData) { return false; }
        JSONArray arrayTeamInfo = JSONDataStruct.GetDataObject<JSONArray>(dicData, "LIST_TEAM_SIMPLE_INFO");
        // When LIST_TEAM_SIMPLE_INFO is missing it returns false before Clear, so the team keeps
        // its current contents.
        if (null == arrayTeamInfo) { return false; }
        Clear();
        UUID = JSONDataStruct.GetDataString(dicData, "USER_UUID");
        for (int i = 0; i < arrayTeamInfo.Count; i++)
        {
            JSONObject teamObject = arrayTeamInfo[i].AsObject;
            // Array items that are not objects are skipped. A summary that parses to null is
            // refused by AddArenaCharacterSimpleInfo.
            if(null == teamObject) { continue; }
            AddArenaCharacterSimpleInfo(ArenaCharacterSimpleInfo.ParseToInstance(teamObject));
        }
        return true;
    }

    public static ArenaTeam ParseToInstance(string strData)
    {
        if (String.IsNullOrEmpty(strData)) { return null; }
        ArenaTeam newInstance = new ArenaTeam();
        if (!newInstance.Parse(strData)) { return null; }
        return newInstance;
    }
    #endregion//DataStream

    public static ArenaTeam ParseToInstance(JSONObject dicData)
    {
        if(null == dicData){ return null; }
        ArenaTeam newInstance = new ArenaTeam();
        if (!newInstance.Parse(dicData)) { return null; }
        return newInstance;
    }
    
    public static ArenaTeam ParseToInstanceSimple(SimpleJSON.JSONObject dicData)
    {
        if (null == dicData) { return null; }
        ArenaTeam newInstance = new ArenaTeam();
        if (!newInstance.ParseSimple(dicData)) { return null; }
        return newInstance;
    }

    public static ArenaTeam ParseToInstanceSimple(string strData)
    {
        if (String.IsNullOrEmpty(strData)) { return null; }
        ArenaTeam newInstance = new ArenaTeam();
        JSONObject teamSimpleInfo = JSON.Parse(strData) as JSONObject;
        // Text that does not parse to a JSON object becomes null here, and ParseSimple then fails,
        // so the method returns null.
        if (!newInstance.ParseSimple(JSON.Parse(strData) as JSONObject)) { return null; }
        return newInstance;
    }
}
