/*
 * Loads the contents template file into per-stage reset templates and into the arena and world
 * boss ranking tables; its top-level keys name ContentsTableKey sections. LoadContentsTemplate
 * sends each section's array to its loader. The public getters look up a stage's
 * ContentsInitTemplate and then either pass time queries to it or use its CONTENTS_TERM_REWARD
 * name to choose which ranking table to return.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using UnityEngine;

public class ContentsTemplateManager : BaseManager<ContentsTemplateManager>
{
    private Dictionary<eStageTemplateTypeData, ContentsInitTemplate> m_dicContentsInitData = new Dictionary<eStageTemplateTypeData, ContentsInitTemplate>();
    private ArenaRankingData m_ArenaRankingData = null;
    private WorldBossRankingData m_WorldBossRankingData = null;

    public override void Init()
    {
        LoadDataFile(ContentsTableKey.CONTENTS_INIT_TEMPLATE.ToString(), LoadContentsTemplate, eLoadDataPriority.NORMAL);
    }

    private void LoadContentsTemplate(JSONNode root)
    {
        JSONObject rootObject = root as JSONObject;

        if (rootObject == null)
        {
            return;
        }

        foreach (var pair in rootObject)
        {
            if (string.IsNullOrEmpty(pair.Key))
                continue;

            ContentsTableKey eTableKey;

            // Enum.Parse throws for a key that names no ContentsTableKey member, and such sections
            // are skipped.
            try
            {
                eTableKey = (ContentsTableKey)Enum.Parse(typeof(ContentsTableKey), pair.Key);
            }
            catch (Exception)
            {
                continue;
            }

            // A section that is not an array becomes null, and every loader returns on null.
            JSONArray arrayNode = pair.Value as JSONArray;
            switch (eTableKey)
            {
                case ContentsTableKey.CONTENTS_INIT_TEMPLATE: LoadContentsInitTemplate(arrayNode); break;
                case ContentsTableKey.ARENA_RANKING: LoadArenaRankingData(arrayNode); break;
                case ContentsTableKey.WORLD_BOSS_SEASON_RANKING: LoadWorldBossRankingData(arrayNode); break;
            }
        }
    }

    private void LoadContentsInitTemplate(JSONArray arraynNode)
    {
        if (null == arraynNode)
            return;

        foreach (JSONNode pair in arraynNode)
        {
            if (null == pair)
                continue;

            ContentsInitTemplate initalTemplate = new ContentsInitTemplate(pair);
            // Dictionary.Add throws on a second row with the same STAGE_TYPE.
            m_dicContentsInitData.Add(initalTemplate.STAGE_TYPE, initalTemplate);
        }
    }

    private void LoadArenaRankingData(JSONArray arraynNode)
    {
        if (arraynNode == null)
            return;

        // Each arena section replaces any table loaded earlier rather than adding to it.
        m_ArenaRankingData = new ArenaRankingData();

        foreach (JSONNode pair in arraynNode)
        {
            // ToString("F") yields the member name, which serves as the JSON field key.
            int nGrade = pair[eArenaRankingDataProperty.ARENA_GRADE.ToString("F")].AsInt;

            ArenaRankingDataInfo dataInfo = new ArenaRankingDataInfo();
            dataInfo.ARENA_GRADE = nGrade;
            dataInfo.SCORE_LIMIT = pair[eArenaRankingDataProperty.SCORE_LIMIT.ToString("F")].AsFloat;
            dataInfo.RANK_LIMIT = pair[eArenaRankingDataProperty.RANK_LIMIT.ToString("F")].AsInt;
            dataInfo.RESET_SCORE = pair[eArenaRankingDataProperty.RESET_SCORE.ToString("F")].AsFloat;
            dataInfo.POST_ID = pair[eArenaRankingDataProperty.POST_ID.ToString("F")];

            // Each integer in the TYPE array is cast to eRankingData_TypeProperty. AddTierLevel
            // needs a RANK_LIMIT entry here to set the champion-league start.
            JSONArray typeNode = pair[eArenaRankingDataProperty.TYPE.ToString("F")].AsArray;

            if (typeNode != null)
            {
                for (int i = 0; i < typeNode.Count; i++)
                {
                    eRankingData_TypeProperty TypeProperty = (eRankingData_TypeProperty)typeNode[i].AsInt;
                    dataInfo.TYPE.Add(TypeProperty);
                }
            }

            m_ArenaRankingData.AddTierLevel(dataInfo);
        }
    }

    private void LoadWorldBossRankingData(JSONArray arraynNode)
    {
        if (arraynNode == null)
            return;

        // Like the arena table, this is replaced by each world boss section.
        m_WorldBossRankingData = new WorldBossRankingData();

        foreach (JSONNode pair in arraynNode)
        {
            int nGrade = pair[eWorldBossRankingDataProperty.WORLD_BOSS_GRADE.ToString("F")].AsInt;

            WorldBossRankingDataInfo dataInfo = new WorldBossRankingDataInfo();
            dataInfo.WORLD_BOSS_GRADE = nGrade;
            dataInfo.RANK_LIMIT = pair[eWorldBossRankingDataProperty.RANK_LIMIT.ToString("F")].AsInt;
            dataInfo.RATIO_LIMIT = pair[eWorldBossRankingDataProperty.RATIO_LIMIT.ToString("F")].AsFloat;
            dataInfo.POST_ID = pair[eWorldBossRankingDataProperty.POST_ID.ToString("F")];

            JSONArray typeNode = pair[eArenaRankingDataProperty.TYPE.ToString("F")].AsArray;

            if (typeNode != null)
            {
                for (int i = 0; i < typeNode.Count; i++)
                {
                    eRankingData_TypeProperty TypeProperty = (eRankingData_TypeProperty)typeNode[i].AsInt;
                    dataInfo.TYPE.Add(TypeProperty);
                }
            }

            m_WorldBossRankingData.AddData(dataInfo);
        }
    }

    public ContentsInitTemplate GetContentsInitTemplate(eStageTemplateTypeData stageType)
    {
        ContentsInitTemplate resultTemplete = null;
        m_dicContentsInitData.TryGetValue(stageType, out resultTemplete);
        return resultTemplete;
    }

    public ArenaRankingData GetArenaRankingData()
    {
        // Returns null unless the arena template's CONTENTS_TERM_REWARD is ARENA_RANKING. The
        // world boss name yields the world boss table, which the as cast turns into null.
        return this._GetRankingData(eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP) as ArenaRankingData;
    }

    public WorldBossRankingData GetWorldBossRankingData()
    {
        return this._GetRankingData(eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS) as WorldBossRankingData;
    }

    /// <summary>
    /// Chooses the table by the template's reward name rather than by stage type, so any stage
    /// whose template names ARENA_RANKING gets the arena table. The result is also null when that
    /// table's section was never loaded.
    /// </summary>
    private object _GetRankingData(eStageTemplateTypeData stageType)
    {
        ContentsInitTemplate template = GetContentsInitTemplate(stageType);
        if (template == null)
            return null;

        // A missing or empty reward name yields null.
        string rewardFuncName = template.GetString(ContentsInitDataType.CONTENTS_TERM_REWARD);
        if (string.IsNullOrEmpty(rewardFuncName)) return null;
        switch (rewardFuncName)
        {
            case "ARENA_RANKING":
                return m_ArenaRankingData;

            case "WORLD_BOSS_SEASON_RANKING":
                return m_WorldBossRankingData;
        }

        return null;
    }

    /// <summary>
    /// This getter and the two below return null when no template is loaded for the stage type.
    /// </summary>
    public DateTime? GetNextInitTime(eStageTemplateTypeData stageType)
    {
        ContentsInitTemplate template = GetContentsInitTemplate(stageType);
        if (template == null)
            return null;

        return template.GetNextInitTime();
    }

    public DateTime? GetSeasonStartTime(eStageTemplateTypeData stageType)
    {
        ContentsInitTemplate template = GetContentsInitTemplate(stageType);
        if (template == null)
            return null;

        return template.GetSeasonStartTime();
    }


    public string[] GetSeasonCycle(eStageTemplateTypeData stageType)
    {
        ContentsInitTemplate template = GetContentsInitTemplate(stageType);
        if (template == null)
            return null;

        return template.GetSeasonCycle();
    }
}
