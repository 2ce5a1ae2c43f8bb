/*
 * Keeps ranking data for one emergence raid: its ID, the discoverer's nickname, max boss HP, a
 * per-nickname damage table and represent entries keyed by nickname. Running per-user damage lives
 * in the static EmergenceRaidRankingManager, which must be assigned before ApplyDamage,
 * GetRankingList, GetAccumulatedDamage or RefreshContributorDamage are called.
 * RefreshContributorDamage copies its scores into DicDamage, and GetAttributionValue turns those
 * into percentages of MaxBossHP. The JSON converters carry the same fields, with represents
 * written only by ToDictionaryRepresent.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System;

public class EmergenceRaidRankingInfo
{
    /// <summary>
    /// Shared by every instance; rankings are looked up by EmergenceID, so instances with the same
    /// ID read and write the same ranking.
    /// </summary>
    public static IEmergenceRaidRankingManager EmergenceRaidRankingManager { get; set; }

    #region member data
    private Dictionary<string, RepresentInstance> m_dicRepresent = new Dictionary<string, RepresentInstance>();
    private Dictionary<string, int> m_dicDamage = new Dictionary<string, int>();
    private string m_strEmergenceID = string.Empty;
    private string m_strDiscovererNickName = string.Empty;
    private int m_nMaxBossHP = 0;
    #endregion

    /// <summary>
    /// Clears each represent, then leaves both dictionaries null, unlike Clear, which empties them
    /// and keeps them.
    /// </summary>
    public void ClearData()
    {
        if (null != m_dicRepresent)
        {
            foreach (var item in m_dicRepresent)
            {
                item.Value.ClearData();
            }
            m_dicRepresent.Clear();
            m_dicRepresent = null;
        }

        if (null != m_dicDamage)
        {
            m_dicDamage.Clear();
            m_dicDamage = null;
        }
    }

    #region property

    public string EmergenceID
    {
        get
        {
            return m_strEmergenceID;
        }
        set
        {
            m_strEmergenceID = value;
        }
    }

    public string DiscovererNickName
    {
        get
        {
            return m_strDiscovererNickName;
        }
        set
        {
            m_strDiscovererNickName = value;
        }
    }

    public Dictionary<string, RepresentInstance> DicRepresent
    {
        get 
        { 
            return m_dicRepresent; 
        }
    }

    public Dictionary<string, int> DicDamage
    {
        get 
        { 
            return m_dicDamage; 
        }
    }

    public int MaxBossHP
    {
        get 
        { 
            return m_nMaxBossHP; 
        }
        set
        {
            m_nMaxBossHP = value;
        }
    }
    #endregion
    
    public void Clear()
    {
        EmergenceID = string.Empty;
        DiscovererNickName = string.Empty;
        DicRepresent.Clear();
        DicDamage.Clear();
        MaxBossHP = 0;
    }

    public bool IsEmpty
    {
        get
        {
            bool bIsNull = true;
            // True when EmergenceID is null or empty; the other fields are not checked.
            return (bIsNull == string.IsNullOrEmpty(EmergenceID));
        }
    }


    #region DataConverter

    public bool Parse(string jsonData)
    {
        // Text that does not parse to a JSON object becomes null, and the call returns false.
        JSONObject dicData = JSON.Parse(jsonData) as JSONObject;

        return Parse(dicData);
    }

    public bool Parse(JSONObject dicData)
    {
        if (null == dicData)
            return false;

        EmergenceID = JSONDataStruct.GetDataString(dicData, "EMERGENCE_ID");
        DiscovererNickName = JSONDataStruct.GetDataString(dicData, "DISCOVERER_NICKNAME");

        // Damage is always replaced, but represents only when DIC_REPRESENT holds at least one
        // entry; an absent or empty array keeps the previous represents. Entries that fail to
        // parse are skipped, and a repeated NICKNAME keeps the later one.
        DicDamage.Clear();
        JSONObject jsonDamage = JSONDataStruct.GetDataObject(dicData, "DIC_DAMAGE") as JSONObject;
        if (null != jsonDamage)
        {
            foreach (KeyValuePair<string, SimpleJSON.JSONNode> data in jsonDamage)
            {
                int nDamage = data.Value.AsInt;

                DicDamage[data.Key] = nDamage;
            }
        }
        
        JSONArray jsonRepeater = JSONDataStruct.GetDataObject(dicData, "DIC_REPRESENT") as JSONArray;
        if (null != jsonRepeater && 0 < jsonRepeater.Count)
        {
            DicRepresent.Clear();
            for (int nIndex = 0; nIndex < jsonRepeater.Count; ++nIndex)
            {
                RepresentInstance rpInstance = RepresentInstance.ParseToInstance(jsonRepeater[nIndex].AsObject);
                if (null == rpInstance)
                {
                    continue;
                }
                DicRepresent[rpInstance.NICKNAME] = rpInstance;
            }
        }

        MaxBossHP = JSONDataStruct.GetDataInt(dicData, "MAX_BOSS_HP");

        return true;
    }

    public static EmergenceRaidRankingInfo ParseToInstance(string strData)
    {
        if (string.IsNullOrEmpty(strData) == true)
            return null;

        EmergenceRaidRankingInfo instance = new EmergenceRaidRankingInfo();

        if (instance.Parse(strData) == false)
        {
            return null;
        }

        return instance;
    }

    public static EmergenceRaidRankingInfo ParseToInstance(JSONObject dicData)
    {
        if (null == dicData)
            return null;

        EmergenceRaidRankingInfo instance = new EmergenceRaidRankingInfo();

        if (instance.Parse(dicData) == false)
        {
            return null;
        }

        return instance;
    }


    #endregion
    #region public function
    public bool ApplyDamage(string nickName, int damage)
    {
        // Negative damage or no nickname fails; zero succeeds without touching the ranking.
        // Otherwise the new damage is added to the user's score when they are already ranked
        // (Position not -1): an existing 300 plus 50 is stored as 350.
        if (string.IsNullOrEmpty(nickName) == true || 0 > damage)
            return false;

        if (damage == 0)
            return true;

        int nScoreValue = damage;

        int nRankingID = EmergenceRaidRankingManager.AddOrGetRankingID(EmergenceID);

        RankingManager<string, int>.ElementInfo info = EmergenceRaidRankingManager.GetUserRankingInfo(EmergenceID, nickName);
        if (info.Position != -1)
        {
            nScoreValue += info.ScoreValue;
        }

        return EmergenceRaidRankingManager.UpdateRanking(EmergenceID, nickName, nScoreValue);
    }

    public List<RankingManager<string, int>.ElementInfo> GetRankingList()
    {
        return EmergenceRaidRankingManager.GetRankingList(EmergenceID);
    }

    /// <summary>
    /// Sums every ranked score; with no list it returns 0.
    /// </summary>
    public int GetAccumulatedDamage()
    {
        List<RankingManager<string, int>.ElementInfo> infoList = GetRankingList();
        if (null == infoList)
            return 0;

        int nAccumulatedDamage = 0;
        for(int nIndex =0; nIndex < infoList.Count;++nIndex)
        {
            nAccumulatedDamage += infoList[nIndex].ScoreValue;
        }

        return nAccumulatedDamage;
    }

    /// <summary>
    /// DicDamage is cleared first, so a null list leaves it empty. Dictionary.Add throws on a
    /// repeated key, so each UserId must appear once in the list.
    /// </summary>
    public void RefreshContributorDamage()
    {
        DicDamage.Clear();

        List<RankingManager<string, int>.ElementInfo> infoList = GetRankingList();
        if (null == infoList)
            return;

        for (int nIndex = 0; nIndex < infoList.Count; ++nIndex)
        {
            DicDamage.Add(infoList[nIndex].UserId, infoList[nIndex].ScoreValue);
        }
    }

    public override string ToString()
    {
        JSONObject dicData = ToDictionary();

        string retData = dicData.ToString();

        dicData.Dispose();
        dicData = null;

        return retData;
    }

    public JSONObject ToDictionary()
    {
        JSONObject dicData = JSONDataStruct.MakeDictionary();

        dicData["EMERGENCE_ID"] = EmergenceID;
        dicData["DISCOVERER_NICKNAME"] = DiscovererNickName;
        dicData["DIC_DAMAGE"] = JSONDataStruct.DicToJSON(DicDamage);
        dicData["MAX_BOSS_HP"] = MaxBossHP;

        return dicData;
    }

    public JSONObject ToDictionaryRepresent(List<RepresentInstance> representInfoList)
    {
        
        // DIC_REPRESENT is written only for a non-null, non-empty list. Null and IsEmpty entries
        // are skipped, so the array can still be written empty, and Parse then keeps its previous
        // represents.
        JSONObject dicData = ToDictionary();

        // represent 대표이미지
        JSONArray arrRepresent = JSONDataStruct.MakeArray();
        if (null != representInfoList)
        {
            if (0 < representInfoList.Count)
            {
                for (int nIndex = 0; nIndex < representInfoList.Count; ++nIndex)
                {
                    RepresentInstance represent = representInfoList[nIndex];
                    if (null == representInfoList[nIndex])
                    {
                        continue;
                    }
                    if (representInfoList[nIndex].IsEmpty)
                    {
                        continue;
                    }

                    arrRepresent.Add(represent.ToDictionary());
                }

                dicData["DIC_REPRESENT"] = arrRepresent;
            }
        }

        return dicData;
    }
    #endregion

    public float GetAttributionValue(string strKey)
    {
        // -1 signals no damage entry for the key or a max HP of 0; otherwise the share is a
        // percentage, e.g. 250 damage against 1000 HP gives 25.
        float fValue = -1;

        if (m_dicDamage.ContainsKey(strKey))
        {
            if (m_nMaxBossHP == 0)
                return fValue;

            fValue = ((float)m_dicDamage[strKey] / (float)m_nMaxBossHP) * 100;
        }

        return fValue;
    }
}
