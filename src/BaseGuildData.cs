/*
 * Holds a guild's summary state as read from server JSON: identity, level, emblem, leader, member
 * counts, ranking, skill progress for each skill line, and the join rule. ParseData overwrites
 * only the fields whose keys are present, then takes MaxMember from the level table in
 * GuildSettings, so Init is how an instance returns to blanks. Skill progress is kept as one step
 * and one level per skill line. GetSkillData finds that entry, and GetSkillLevel turns it into a
 * level for any step. GetTotalUsedSkillPoint and GetRemainedSkillPoint price the progress against
 * the guild level, which also serves as the skill point budget.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class BaseGuildData
{
    public string UUID;
    public string Name;
    public int Level = 1;
    public int EmblemIndex = 0;
    public string LeaderName;
    public int CurMember = 0;
    public int MaxMember = 0;
    public int Ranking;
    /// <summary>
    /// One entry per skill line. Step is the step currently being raised and Level is the level
    /// reached within it; GetSkillLevel treats every lower step of the line as finished.
    /// </summary>
    public struct GuildSkillInfo
    {
        public eGuildSkillLineType LineType;
        public int Step;
        public int Level;
    }
    public List<GuildSkillInfo> SkillInfo = new List<GuildSkillInfo>();
    public struct MemberJoinRule
    {
        public eGuildMemberJoinRule Type;
        public int RestrictionLv;
    }
    public MemberJoinRule JoinRule;

    /// <summary>
    /// Resets every field to its empty value, with Ranking set to -1 rather than 0. An existing
    /// SkillInfo list is cleared in place, so other holders of the same list also see it emptied.
    /// </summary>
    public virtual void Init()
    {
        UUID = string.Empty;
        Name = string.Empty;
        Level = 1;
        EmblemIndex = 0;
        LeaderName = string.Empty;
        CurMember = 0;
        MaxMember = 0;
        Ranking = -1;
        if(SkillInfo == null) SkillInfo = new List<GuildSkillInfo>();
        SkillInfo.Clear();
        JoinRule.Type = eGuildMemberJoinRule.None;
        JoinRule.RestrictionLv = 0;
    }

    /// <summary>
    /// Searches linearly and uses the first entry for the line; any later entries for the same line
    /// are ignored. On a miss, both out values are 0 and the result is false.
    /// </summary>
    public bool GetSkillData(eGuildSkillLineType lineType, out int step, out int lv)
    {
        step = 0;
        lv = 0;
        if (SkillInfo == null) {
            return false;
        }
        bool isGetted = false;
        for (int i = 0; i < SkillInfo.Count; i++) {
            if (SkillInfo[i].LineType == lineType) {
                isGetted = true;
                step = SkillInfo[i].Step;
                lv = SkillInfo[i].Level;
                break;
            }
        }
        return isGetted;
    }

    /// <summary>
    /// Gives the level of the given step as the guild has it. Example: with step 3 stored at level
    /// 2, step 2 gives that step's template MaxLevel, step 3 gives 2, and step 4 gives 0. The
    /// result is also 0 when the line has no entry or when the template for a passed step is
    /// missing.
    /// </summary>
    public int GetSkillLevel(eGuildSkillLineType lineType, int step)
    {
        int getStep;
        int getLevel;
        if (GetSkillData(lineType, out getStep, out getLevel)) {
            if (getStep > step) {
                GuildSkillTemplate template = GuildSettings.GetSkill(lineType, step);
                if (template == null) {
                    return 0;
                }
                return template.MaxLevel;
            } else if (getStep == step) {
                return getLevel;
            } else {
                return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// Adds up the points spent on each line, as GuildSettings prices a line at its current step
    /// and level.
    /// </summary>
    public int GetTotalUsedSkillPoint()
    {
        int usedSkillPoint = 0;
        for (int i = 0; i < SkillInfo.Count; ++i) {
            int step = SkillInfo[i].Step;
            int level = SkillInfo[i].Level;
            usedSkillPoint += GuildSettings.GetTotalUsedPoint_InLine(SkillInfo[i].LineType, step, level);
        }
        return usedSkillPoint;
    }

    /// <summary>
    /// The guild level is the point budget: level 5 with 3 points used leaves 2. The result is not
    /// clamped, so it goes negative when the points used exceed the level.
    /// </summary>
    public int GetRemainedSkillPoint()
    {
        return (Level - GetTotalUsedSkillPoint());
    }

    /// <summary>
    /// Null input leaves every field unchanged.
    /// </summary>
    public virtual void ParseData(JSONNode dicData)
    {
        if (null == dicData) {
            return;
        }

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_UUID")) {
            UUID = JSONDataStruct.GetDataString(dicData, "GUILD_UUID");
        }

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_NAME")) {
            Name = JSONDataStruct.GetDataString(dicData, "GUILD_NAME");
        }

        GuildLevelTemplate template = null;
        if (JSONDataStruct.ContainsKey(dicData, "GUILD_LEVEL")) {
            Level = JSONDataStruct.GetDataInt(dicData, "GUILD_LEVEL");
        }

        // This runs on every call, even when GUILD_LEVEL is absent, so MaxMember always follows
        // the current Level; a level with no table data gives 0.
        if (GuildSettings.TryGetLevelData(Level, out template) == false) { MaxMember = 0; }
        else if (template == null) MaxMember = 0;
        else MaxMember = template.MaxMember;

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_EMBLEM")) {
            EmblemIndex = JSONDataStruct.GetDataInt(dicData, "GUILD_EMBLEM");
        }

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_LEADER")) {
            LeaderName = JSONDataStruct.GetDataString(dicData, "GUILD_LEADER");
        }

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_CUR_MEMBER")) {
            CurMember = JSONDataStruct.GetDataInt(dicData, "GUILD_CUR_MEMBER");
        }

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_RANKING")) {
            Ranking = JSONDataStruct.GetDataInt(dicData, "GUILD_RANKING");
        }

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_SKILL_INFO")) {
            // The list is emptied before the array is read, so a present key replaces every
            // existing entry.
            SkillInfo.Clear();
            JSONArray skillInfo = JSONDataStruct.GetDataObject<JSONArray>(dicData, "GUILD_SKILL_INFO");
            if (skillInfo != null) {
                for (int i = 0; i < skillInfo.Count; i++) {
                    GuildSkillInfo info = new GuildSkillInfo();
                    JSONNode dicSkillInfo = skillInfo[i];
                    // A null element is still added, as an entry with the default line type and
                    // with step and level 0.
                    if (dicSkillInfo != null) {
                        int lineType = JSONDataStruct.GetDataInt(dicSkillInfo, "LINE_TYPE");
                        // Line types the enum does not define become TYPE_NONE instead of being
                        // cast as unknown values.
                        if (Enum.IsDefined(typeof(eGuildSkillLineType), lineType)) {
                            info.LineType = (eGuildSkillLineType)lineType;
                        } else {
                            info.LineType = eGuildSkillLineType.TYPE_NONE;
                        }

                        info.Step = JSONDataStruct.GetDataInt(dicSkillInfo, "STEP");
                        info.Level = JSONDataStruct.GetDataInt(dicSkillInfo, "LEVEL");
                    }
                    SkillInfo.Add(info);
                }
            }
        }

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_JOIN_RULE")) {
            int joinRuleType = JSONDataStruct.GetDataInt(dicData, "GUILD_JOIN_RULE");
            // Rule codes the enum does not define fall back to 0.
            if (Enum.IsDefined(typeof(eGuildMemberJoinRule), joinRuleType) == false) {
                joinRuleType = 0;
            }
            JoinRule.Type = (eGuildMemberJoinRule)joinRuleType;
        }

        if (JSONDataStruct.ContainsKey(dicData, "GUILD_JOIN_LEVEL")) {
            JoinRule.RestrictionLv = JSONDataStruct.GetDataInt(dicData, "GUILD_JOIN_LEVEL");
        }
    }

    /// <summary>
    /// Asks the level template for the current Level whether the content is unlocked; a level with
    /// no template unlocks nothing.
    /// </summary>
    public bool IsAbleContent(eGuildContent contentType)
    {
        GuildLevelTemplate template = null;
        if (GuildSettings.TryGetLevelData(Level, out template) == false) {
            return false;
        }
        return template.IsAbleContent(contentType);
    }
}
