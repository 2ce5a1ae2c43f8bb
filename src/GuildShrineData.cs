/*
 * Holds the guild shrine state: accumulated points, the next reset time, whether the shrine is
 * open, the reward indices already obtained, and the reward templates for the current period.
 * ParseData and ToDictionary use the same keys and store times through ToBinary and FromBinary, so
 * data written by one reads back through the other. The list properties rebuild their backing
 * lists if these are ever null. ParseData resizes the template list to match the incoming array
 * while reusing the existing template objects.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public class GuildShrineData
{
    public int AccumulatePoint;
    public DateTime NextTime;

    private List<int> m_OptainedShrineIndex = new List<int>();
    public List<int> ObtainedIdx
    {
        get
        {
            if (m_OptainedShrineIndex == null) {
                m_OptainedShrineIndex = new List<int>();
            }
            return m_OptainedShrineIndex;
        }
    }
    public bool IsOpened;

    private List<GuildShrineRewardTemplate> m_TotalShrineTemplate = new List<GuildShrineRewardTemplate>();
    public List<GuildShrineRewardTemplate> TotalIdx
    {
        get
        {
            if (m_TotalShrineTemplate == null) {
                m_TotalShrineTemplate = new List<GuildShrineRewardTemplate>();
            }
            return m_TotalShrineTemplate;
        }
    }

    /// <summary>
    /// 제단 시간 m_NextTime 에 지금 시간보다 현재 시간이 작으면, TimeSpan.Zero 를 반환
    /// </summary>
    public TimeSpan UntilNextTime
    {
        get {
            if (NextTime > DateTime.Now) {
                return (NextTime - DateTime.Now);
            } else {
                return TimeSpan.Zero;
            }   
        }
    }

    /// <summary>
    /// The lists are cleared in place, so the same list instances stay in use.
    /// </summary>
    public void Init()
    {
        AccumulatePoint = 0;
        NextTime = DateTime.MinValue;
        IsOpened = false;
        ObtainedIdx.Clear();
        TotalIdx.Clear();
    }

    public JSONObject ToDictionary()
    {
        JSONObject ret = JSONDataStruct.MakeDictionary();
        ret["POINT"] = AccumulatePoint;
        ret["NEXT_TIME"] = NextTime.ToBinary();
        ret["IS_OPENED"] = IsOpened;

        JSONArray arrOpenedIdx = JSONDataStruct.MakeArray();
        foreach (int curIdx in ObtainedIdx) {
            arrOpenedIdx.Add(curIdx);
        }
        ret["INDEX_OBTAINED"] = arrOpenedIdx;

        JSONArray arrPeriod = JSONDataStruct.MakeArray();
        foreach (GuildShrineRewardTemplate curIdxData in TotalIdx)
        {
            JSONObject dicIdxData = curIdxData.ToDictionary();
            arrPeriod.Add(dicIdxData);
        }
        ret["INDEX_PERIOD"] = arrPeriod;

        return ret;
    }

    public void ParseData(JSONNode jNode)
    {
        if (jNode == null) {
            return;
        }

        if (JSONDataStruct.ContainsKey(jNode, "POINT")) {
            AccumulatePoint = JSONDataStruct.GetDataInt(jNode, "POINT");
        }
        if (JSONDataStruct.ContainsKey(jNode, "NEXT_TIME")) {
            NextTime = DateTime.FromBinary(JSONDataStruct.GetDataLong(jNode, "NEXT_TIME"));
        }
        if (JSONDataStruct.ContainsKey(jNode, "IS_OPENED")) {
            IsOpened = JSONDataStruct.GetDataBool(jNode, "IS_OPENED");
        }

        // #2. INDEX_OBTAINED : 현재 제단 시간에서 얻은 인덱스
        if (JSONDataStruct.ContainsKey(jNode, "INDEX_OBTAINED")) {
            // Whenever the key is present, the obtained list is replaced as a whole.
            ObtainedIdx.Clear();
            JSONArray arrObtained = JSONDataStruct.GetDataObject(jNode, "INDEX_OBTAINED").AsArray;
            if (arrObtained != null) {
                for (int i = 0; i < arrObtained.Count; ++i) {
                    int idx = arrObtained[i].AsInt;
                    ObtainedIdx.Add(idx);
                }
            }
        }

        // #3. INDEX_PERIOD : 현재 제단 시간에 갖는 전체 인덱스
        if (JSONDataStruct.ContainsKey(jNode, "INDEX_PERIOD")) {
            JSONArray arrPeriodIdx = JSONDataStruct.GetDataObject(jNode, "INDEX_PERIOD").AsArray;
            // Resizes TotalIdx to the array length before parsing. Going from 2 to 4 entries
            // appends two new templates; going from 5 to 3, the loop removes index 4 and then
            // index 3. A null array counts as 0 entries and empties the list.
            int prevPeriodCount = TotalIdx.Count;
            int curPeriodCount = (arrPeriodIdx != null ? arrPeriodIdx.Count : 0);

            int subRecreateCount = (curPeriodCount - prevPeriodCount);
            if (subRecreateCount > 0) {
                for (int i = 0; i < subRecreateCount; ++i) {
                    TotalIdx.Add(new GuildShrineRewardTemplate());
                }
            } else {
                for (int i = prevPeriodCount; i > curPeriodCount; --i) {
                    TotalIdx.RemoveAt(i - 1);
                }
            }

            if (arrPeriodIdx != null) {
                for (int i = 0; i < arrPeriodIdx.Count; ++i) {
                    JSONNode curIdxData = arrPeriodIdx[i];
                    // Templates kept from the previous parse are re-parsed in place rather than
                    // replaced.
                    if (TotalIdx[i] == null) {
                        TotalIdx[i] = new GuildShrineRewardTemplate();
                    }

                    if (TotalIdx[i].Parse(curIdxData) == false) {
                        continue;
                    }
                }
            }
        }
    }
}
