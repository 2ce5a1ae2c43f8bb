/*
 * Holds guild configuration read from one data file: scalar constants plus lookup tables for
 * member ranks, emblems, levels, donations, skill lines, shrine rewards and shrine points.
 * LoadTemplateData asks ManagerManager to load the file, and _LoadTemplateData receives the parsed
 * JSON and hands each top-level section to a loader that clears and refills one static collection.
 * The public query methods then read those collections. Skill queries index per-line lists by
 * step, and level queries walk the SortedList in ascending level order. Shrine point queries look
 * up a key built from type and grade, then index by episode. Most accessors re-create a collection
 * when it is null, so a query before loading returns an empty or default result instead of
 * throwing.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Reflection;
using SimpleJSON;

/// <summary>
/// 길드 데이터 
/// </summary>
public static class GuildSettings 
{
    #region Constants

    /// <summary>
    /// Name of the data file requested by LoadTemplateData; its parsed content arrives in
    /// _LoadTemplateData.
    /// </summary>
    const string templateFileName = "GUILD_TEMPLATE";

	public const int DefaultGuildLevel = 1;
	#endregion

	#region Tables

	// Constants

	/// <summary>
	/// 길드 크리스털 아이템 ID
	/// </summary>
	public static int GuildCrystalTemplateID = 0;

	/// <summary>
	/// 경험치 스프라이트 명칭
	/// </summary>
	public static string GuildExpSpriteString = string.Empty;

	/// <summary>
	/// 신전 포인트 스프라이트 명칭
	/// </summary>
	public static string GuildShrinePointSpriteString = string.Empty;

	/// <summary>
	/// 길드 저널 최대 개수
	/// </summary>
	public static int GuildJournalMax = 50;
	
	/// <summary>
	/// 길드 이름 최소 길이
	/// </summary>
	public static int GuildNameMinLength = 4;

	/// <summary>
	/// 길드 이름 최대 길이
	/// </summary>
	public static int GuildNameMaxLength = 12;

	/// <summary>
	/// 길드 생성 비용 재화 아이템 ID
	/// </summary>
	public static int GuildFoundationCostID = 2;

	/// <summary>
	/// 길드 생성 비용
	/// </summary>
	public static int GuildFoundationCostAmount = 1000;

	/// <summary>
	/// 길드 공지 문구 최대 길이
	/// </summary>
	public static int GuildNoticeStringLengthRestriction = 300;

	/// <summary>
	/// 길드 스킬 초기화 비용 (아이템 ID)
	/// </summary>
	public static int SkillResetReq_TemplateID = 0;

	/// <summary>
	/// 길드 스킬 초기화 비용 (아이템 개수)
	/// </summary>
	public static int SkillResetReq_ItemAmount = 0;

	/// <summary>
	/// 마지막 갱신 요청 후 스팸 방지 (현재는 1초)
	/// </summary>
	public static long GuildInfoRefreshCooltimeTicks = 10000000;

	/// <summary>
	/// 길드 추천 정보 요청 스팸 방지 (현재는 1초)
	/// </summary>
	public static long RecommendGuildRefreshCooltimeTicks = 10000000;

	/// <summary>
	/// 길드 이름 검색 스팸 방지 (현재는 1초)
	/// </summary>
	public static long GuildSearchCooltimeTicks = 10000000;

	/// <summary>
	/// 길드 가입 제한 - 최소 레벨 
	/// </summary>
	public static int JoinRestrictionMinLevel = 1;

	/// <summary>
	/// 길드 가입 제한 - 최대 레벨 
	/// </summary>
	public static int JoinRestrictionMaxLevel = 50;

	/// <summary>
	/// 하루에 기부 구매 (to Guild Exp) 최대 횟수 
	/// </summary>
	public static int DonationMaxCountPerDay = 5;

	/// <summary>
	/// 출석 시 획득하는 길드 경험치. 
	/// </summary>
	public static long ExpGainByAttendance = 100;

	/// <summary>
	/// 길드 재가입 제한 시간. ( 분). 
	/// </summary>
	public static int RestrictionReJoinTime = 1440;

    // Templates

    static Dictionary<eGuildMemberRank, GuildMemberRankTemplate> m_Dict_GuildRankTemplate = new Dictionary<eGuildMemberRank, GuildMemberRankTemplate>();
	/// <summary>
	/// Filled by _LoadEmblemSettings only with emblems whose condition is LEVEL and is already met
	/// at level 1; each of them is also stored in m_Dict_GuildEmblem.
	/// </summary>
	static List<GuildEmblemTemplate> m_List_DefaultGuildEmblem = new List<GuildEmblemTemplate>();
	/// <summary>
	/// Emblems keyed by EmblemIndex; when two rows share an index, the row loaded later replaces
	/// the earlier one.
	/// </summary>
	static Dictionary<int, GuildEmblemTemplate> m_Dict_GuildEmblem = new Dictionary<int, GuildEmblemTemplate>();
	/// <summary>
	/// Level templates keyed by their Level column. A SortedList is used so that enumeration runs
	/// in ascending level order, which GetLevel, FindFirstPermissionEnabledLevel and
	/// GetShopSlotAbleLevel rely on.
	/// </summary>
	static SortedList<int, GuildLevelTemplate> m_Dict_GuildLevelTemplate = new SortedList<int, GuildLevelTemplate>();
	/// <summary>
	/// Donation templates keyed by TemplateCode and enumerated in ascending code order.
	/// </summary>
	static SortedList<int, GuildDonateTemplate> m_DonateTemplates = new SortedList<int,GuildDonateTemplate>();
	/// <summary>
	/// One list per skill line, indexed by step number; steps missing from the data stay as null
	/// entries, so every reader must handle null elements.
	/// </summary>
	static SortedList<eGuildSkillLineType, List<GuildSkillTemplate>> m_SkillLineTemplate = new SortedList<eGuildSkillLineType, List<GuildSkillTemplate>>();
    /// <summary>
    /// Shrine reward templates keyed by their Index value.
    /// </summary>
    static Dictionary<int, GuildShrineRewardTemplate> m_Dict_Shrine_Reward = new Dictionary<int, GuildShrineRewardTemplate>();
    /// <summary>
    /// Win point templates, keyed by GuildShrinePointTemplate.GetDictionaryKey(type, grade); each
    /// list is indexed by StageEpisode and padded with null for missing episodes.
    /// </summary>
    static Dictionary<long, List<GuildShrinePointTemplate>> m_Dict_Win_Shrine_Point = new Dictionary<long, List<GuildShrinePointTemplate>>();
    /// <summary>
    /// Same layout as the win table, but filled only from rows whose ClearType is FAIL.
    /// </summary>
    static Dictionary<long, List<GuildShrinePointTemplate>> m_Dict_Lose_Shrine_Point = new Dictionary<long, List<GuildShrinePointTemplate>>();

    /// <summary>
    /// Appends every loaded shrine reward to the caller's list, skipping any the list already
    /// Contains, so calling it twice does not add the same template again; the order follows
    /// dictionary enumeration.
    /// </summary>
    public static void SettingShrineReward(List<GuildShrineRewardTemplate> list)
    {
        foreach (var a in m_Dict_Shrine_Reward)
        {
            if (!list.Contains(a.Value))
                list.Add(a.Value);
        }
    }

    /// <summary>
    /// Returns false with a null template when no reward with that index was loaded.
    /// </summary>
    public static bool TryGetShrineData(int idx, out GuildShrineRewardTemplate outTemplate)
    {
        outTemplate = null;
        if (m_Dict_Shrine_Reward == null)
            m_Dict_Shrine_Reward = new Dictionary<int, GuildShrineRewardTemplate>();
        
        return m_Dict_Shrine_Reward.TryGetValue(idx, out outTemplate);
    }

    /// <summary>
    /// Returns the live collection rather than a copy, so any change a caller makes is seen by
    /// every other skill lookup in this class.
    /// </summary>
    public static SortedList<eGuildSkillLineType, List<GuildSkillTemplate>> SkillLineDictionary
	{
		get
		{
			if( m_SkillLineTemplate == null )
			{
				m_SkillLineTemplate = new SortedList<eGuildSkillLineType, List<GuildSkillTemplate>>();
			}

			return m_SkillLineTemplate;
		}
	}
	
	/// <summary>
	/// 해당 스킬 라인 정보 획득 
	/// </summary>
	/// <param name="skillLine"></param>
	/// <returns>is null, No data</returns>
	public static List<GuildSkillTemplate> GetSkillLineList( eGuildSkillLineType skillLine )
	{
		if( m_SkillLineTemplate == null )
		{
			m_SkillLineTemplate = new SortedList<eGuildSkillLineType, List<GuildSkillTemplate>>();
		}

		// Returns null for a line with no loaded rows; otherwise it returns the stored list
		// itself, which may contain null gaps for missing steps.
		if( !m_SkillLineTemplate.ContainsKey( skillLine ) )
		{
			return null;
		}

		return m_SkillLineTemplate[skillLine];
	}
	

	/// <summary>
	/// 스킬 정보 획득. 
	/// </summary>
	/// <param name="skillLine"></param>
	/// <param name="step"></param>
	/// <returns>is null, No data</returns>
	public static GuildSkillTemplate GetSkill( eGuildSkillLineType skillLine, int step )
	{
		List<GuildSkillTemplate> lineList = GetSkillLineList( skillLine );
		if( lineList == null )
		{
			return null;
		}

		// Only the upper bound of step is checked, so step must not be negative. A null result can
		// mean an unknown line, a step past the end, or a step gap padded with null by
		// _LoadSkillTemplate.
		if( lineList.Count <= step )
		{
			return null;
		}

		return lineList[step];
	}

	/// <summary>
	/// 해당 스킬 레벨에 대한 효과값 확인. 
	/// </summary>
	/// <param name="lineType"></param>
	/// <param name="step"></param>
	/// <param name="lv"></param>
	/// <returns></returns>
	public static float GetSkillValue( eGuildSkillLineType lineType, int step, int lv )
	{
		// A missing line or step yields 0 instead of an error, so callers cannot tell "no data"
		// from a real zero value.
		GuildSkillTemplate skillTemplate = GetSkill( lineType, step );
		if( skillTemplate != null )
		{
			return skillTemplate.GetValueOnLevel( lv );
		}

		return 0.0f;
	}

	/// <summary>
	/// 이전 스킬 단계까지 스킬 라인에서 얻을 수 있는 추가 누적치 반환. 
	/// </summary>
	/// <param name="lineType"></param>
	/// <param name="step"></param>
	/// <returns></returns>
	public static float GetSkillAccumulateValue_UntilPrevStep( eGuildSkillLineType lineType, int step )
	{
		// Example: step 3 gives prevSkillStep 2, and the loop adds MaxValue of steps 1 and 2. Step
		// 1 or lower returns 0 immediately. Step 0 is never part of the sum, and missing steps add
		// nothing.
		int prevSkillStep = step -1;
		if( prevSkillStep <= 0 )
			return 0.0f;

		float add = 0.0f;
		for( int count = 0; count < prevSkillStep; ++count )
		{
			// Each pass looks up step count + 1, so steps 1 through prevSkillStep each add their
			// own MaxValue once.
			GuildSkillTemplate skillTemplate = GetSkill( lineType, count + 1 );
			if( skillTemplate == null )
				continue;
			
			add += skillTemplate.MaxValue;
		}
		return add;
	}


	/// <summary>
	/// 누적 스킬 값
	/// </summary>
	/// <param name="lineType"></param>
	/// <param name="step"></param>
	/// <param name="lv"></param>
	/// <returns></returns>
	public static float GetSkillAccumulateValue( eGuildSkillLineType lineType, int step, int lv )
	{
		// Example: step 2 at level 3 gives MaxValue of step 1 plus step 2's GetValueOnLevel(3).
		// Each missing piece contributes 0.
		return GetSkillAccumulateValue_UntilPrevStep( lineType, step ) + GetSkillValue( lineType, step, lv );
	}

	/// <summary>
	/// 스킬 한계 레벨 확인. 데이터가 없을 시 0으로 반환. 
	/// </summary>
	/// <param name="lineType"></param>
	/// <param name="step"></param>
	/// <returns>skillTemplate.MaxLevel. if skillTemplate is null return 0. </returns>
	public static int GetSkillLimitLevel( eGuildSkillLineType lineType, int step )
	{
		// Returns 0 when the line or step has no template, which callers cannot tell apart from a
		// real MaxLevel of 0.
		GuildSkillTemplate skillTemplate = GetSkill( lineType, step );
		if( skillTemplate == null )
			return 0;

		return skillTemplate.MaxLevel;
	}
	
	/// <summary>
	/// 해당 길드 레벨, 스킬 상황에서 대상 스킬을 레벨업 할 수 있는지 체크. 
	/// </summary>
	/// <param name="skillType"></param>
	/// <param name="targetSkillStep"></param>
	/// <param name="curGuildLv"></param>
	/// <param name="curGuildSkillStep"></param>
	/// <param name="curGuildSkillLevel"></param>
	public static void CheckGuildAbleImproveSkill( eGuildSkillLineType skillType, int targetSkillStep, int curGuildLv, int curGuildSkillStep, int curGuildSkillLevel, out bool isLevelSatisfied, out bool isPrevStepSatisfied )
	{
		// Both flags start false, so any path that finds no data reports the requirement as unmet.
		isLevelSatisfied = false;
		isPrevStepSatisfied = false;

		// When the target is the very next step, the current step must be fully levelled. Example:
		// if the current step has MaxLevel 5, level 5 unlocks the target and level 4 does not. A
		// missing current-step template leaves the flag false.
		if( curGuildSkillStep == ( targetSkillStep - 1 ) )
		{
			GuildSkillTemplate guildCurrentSkillTemplate = GuildSettings.GetSkill( skillType, curGuildSkillStep );
			if( guildCurrentSkillTemplate != null )
			{
				if( curGuildSkillLevel >= guildCurrentSkillTemplate.MaxLevel )
				{
					isPrevStepSatisfied = true;
				}
			}
		}
		else if( curGuildSkillStep >= targetSkillStep )
		{
			// The guild already holds the target step or a later one, so the previous-step
			// requirement counts as met.
			isPrevStepSatisfied = true;
		}
		else
		{
			// The target is two or more steps beyond the current one, so the steps in between are
			// not yet learned.
			isPrevStepSatisfied = false;
		}

		// The level check does not depend on the previous-step result. It needs both the target
		// skill template and a level template for curGuildLv, and it asks that level's
		// IsAbleContent about the skill's NeedContentPermission.
		GuildSkillTemplate guildTargetSkillTemplate = GuildSettings.GetSkill( skillType, targetSkillStep );
		GuildLevelTemplate guildLevelTemplate = null;

		if( ( guildTargetSkillTemplate != null ) &&
		    TryGetLevelData( curGuildLv, out guildLevelTemplate ))
		{
			isLevelSatisfied = guildLevelTemplate.IsAbleContent( guildTargetSkillTemplate.NeedContentPermission );
		}
	}

	/// <summary>
	/// 해당 요구 권한을 해결할 수 있는 가장 낮은 길드 레벨 찾기. 길드 레벨, 스킬 상황 무시. 
	/// </summary>
	/// <param name="targetPermission">Permission to find.</param>
	/// <returns>level to find can has permission. (-1 is error)</returns>
	public static int FindFirstPermissionEnabledLevel(eGuildContent targetPermission)
	{
		// Walks levels in ascending order and returns the key of the first level whose template
		// grants the permission. It returns -1 when no level grants it or nothing is loaded.
		if (m_Dict_GuildLevelTemplate == null)
		{
			m_Dict_GuildLevelTemplate = new SortedList<int, GuildLevelTemplate>();
		}

		// Find
		foreach (var iter in m_Dict_GuildLevelTemplate)
		{
			GuildLevelTemplate levelTemplate = iter.Value;

			if (levelTemplate == null)
				continue;

			if (levelTemplate.IsAbleContent(targetPermission))
			{
				return iter.Key;
			}
		}

		return -1;
	}

	/// <summary>
	/// 길드가 해당 스킬을 레벨업 할 수 있는지 여부. 
	/// </summary>
	/// <param name="skillType"></param>
	/// <param name="targetSkillStep"></param>
	/// <param name="curGuildLv"></param>
	/// <param name="curGuildSkillStep"></param>
	/// <param name="curGuildSkillLevel"></param>
	/// <returns></returns>
	public static bool IsGuildAbleImproveSkill( eGuildSkillLineType skillType, int targetSkillStep, int curGuildLv, int curGuildSkillStep, int curGuildSkillLevel )
	{
		bool isLevelSatisfied = false;
		bool isPrevStepSatisfied = false;
		// Combines both checks from CheckGuildAbleImproveSkill; the skill can be improved only
		// when the level requirement and the previous-step requirement both hold.
		CheckGuildAbleImproveSkill( skillType, targetSkillStep, curGuildLv, curGuildSkillStep, curGuildSkillLevel, out isLevelSatisfied, out isPrevStepSatisfied );
		
		if( !isLevelSatisfied || !isPrevStepSatisfied )
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// 해당 스킬 라인 및 단계 현재 레벨을 기준으로 누적 사용포인트 확인. 
	/// </summary>
	/// <param name="lineType"></param>
	/// <param name="curStep"></param>
	/// <param name="curLv"></param>
	/// <returns></returns>
	public static int GetTotalUsedPoint_InLine( eGuildSkillLineType lineType, int curStep, int curLv )
	{
		// The total starts from the current level and adds MaxLevel of every step before curStep.
		// Example: MaxLevels [3, 5, 5], curStep 2, curLv 1 gives 1 + 3 + 5 = 9. If curStep is past
		// the end, every step is added; null steps add nothing.
		List<GuildSkillTemplate> skillLine = GetSkillLineList( lineType );
		int ret = curLv;
		if( skillLine == null )
			return ret;
		
		for( int index = 0, maxCount = skillLine.Count; index < maxCount; ++index )
		{
			if( index == curStep )
				break;

			if( skillLine[index] == null )
				continue;

			ret += skillLine[index].MaxLevel;
		}

		return ret;
	}
	#endregion

	#region Templates
	/// <summary>
	/// Exposes the live emblem table, so callers share and can change the same instance that
	/// TryGetEmblem and GetEmblemString read.
	/// </summary>
	public static Dictionary<int, GuildEmblemTemplate> EmblemDictionary
	{
		get
		{
			if( m_Dict_GuildEmblem == null )
			{
				m_Dict_GuildEmblem = new Dictionary<int, GuildEmblemTemplate>();
			}
			return m_Dict_GuildEmblem;
		}
	}

	/// <summary>
	/// Live list of the emblems available at level 1, rebuilt by each call to _LoadEmblemSettings.
	/// </summary>
	public static List<GuildEmblemTemplate> DefaultEmblem
	{
		get
		{
			if( m_List_DefaultGuildEmblem == null )
			{
				m_List_DefaultGuildEmblem = new List<GuildEmblemTemplate>();
			}
			
			return m_List_DefaultGuildEmblem;
		}
	}
	
	/// <summary>
	/// Live donation table in ascending TemplateCode order.
	/// </summary>
	public static SortedList<int, GuildDonateTemplate> DonateDictionary
	{
		get
		{
			if( m_DonateTemplates == null )
			{
				m_DonateTemplates = new SortedList<int, GuildDonateTemplate>();
			}
			
			return m_DonateTemplates;
		}
	}
	
	/// <summary>
	/// 내 DBID 셋팅 등의 문제로 데이터는 미리 로드하기. 
	/// </summary>
	public static void LoadTemplateData()
	{
        // Only requests the load; the tables are filled later, when the loader calls
        // _LoadTemplateData with the parsed JSON.
        ManagerManager.LoadDataFile(eLoadDataPriority.NORMAL, templateFileName, _LoadTemplateData, null, null);
	}

	/// <summary>
	/// 레벨 별 정의된 설정 정보 획득. 
	/// </summary>
	/// <param name="level"></param>
	/// <param name="lvTemplate"></param>
	/// <returns></returns>
	public static bool TryGetLevelData( int level, out GuildLevelTemplate lvTemplate )
	{
		// Exact key lookup only; a level with no row returns false with a null template.
		if( m_Dict_GuildLevelTemplate == null )
		{
			m_Dict_GuildLevelTemplate = new SortedList<int, GuildLevelTemplate>();
		}

		return m_Dict_GuildLevelTemplate.TryGetValue( level, out lvTemplate );
	}

	/// <summary>
	/// 문양 별 정의된 설정 정보 획득. 
	/// </summary>
	/// <param name="idx"></param>
	/// <param name="emblemTemplate"></param>
	/// <returns></returns>
	public static bool TryGetEmblem( int idx, out GuildEmblemTemplate emblemTemplate )
	{
		// Returns false with a null template for an index that no emblem row defined.
		if( m_Dict_GuildEmblem == null )
		{
			m_Dict_GuildEmblem = new Dictionary<int, GuildEmblemTemplate>();
		}

		return m_Dict_GuildEmblem.TryGetValue( idx, out emblemTemplate );
	}

	/// <summary>
	/// 신전 승리 포인트 획득. 
	/// </summary>
	/// <param name="type"></param>
	/// <param name="grade"></param>
	/// <param name="episode"></param>
	/// <returns></returns>
	public static GuildShrinePointTemplate GetWinShrinePointTemplate( int type, int grade, int episode )
	{
		// Looks in the win table built from rows whose ClearType is SUCCESS.
		return GetShrinePointTemplate( GuildShrinePointTemplate.eClearType.SUCCESS, type, grade, episode );
	}

	/// <summary>
	/// 신전 실패 포인트 획득. 
	/// </summary>
	/// <param name="type"></param>
	/// <param name="grade"></param>
	/// <param name="episode"></param>
	/// <returns></returns>
	public static GuildShrinePointTemplate GetLoseShrinePointTemplate( int type, int grade, int episode )
	{
		// Looks in the lose table built from rows whose ClearType is FAIL.
		return GetShrinePointTemplate( GuildShrinePointTemplate.eClearType.FAIL, type, grade, episode );
	}

	private static GuildShrinePointTemplate GetShrinePointTemplate( GuildShrinePointTemplate.eClearType cType, int type, int grade, int episode )
	{
		Dictionary<long, List<GuildShrinePointTemplate>> templates = null;

		if( cType == GuildShrinePointTemplate.eClearType.SUCCESS )
		{
			templates = m_Dict_Win_Shrine_Point;
		}
		else if( cType == GuildShrinePointTemplate.eClearType.FAIL )
		{
			templates = m_Dict_Lose_Shrine_Point;
		}
		else
		{
			// Clear types other than SUCCESS and FAIL have no table, which matches the loader's
			// dropping of such rows.
			return null;
		}

		if( templates == null )
		{
			return null;
		}
		
		// Uses the same key function as the loader, so type and grade must match what the loaded
		// rows produced.
		long tKey = GuildShrinePointTemplate.GetDictionaryKey( type, grade );
		if( templates.ContainsKey( tKey ) )
		{
			List<GuildShrinePointTemplate> tempTemplate = templates[tKey];
			if( tempTemplate == null )
			{
				return null;
			}
			
			// An episode past the end of the list falls back to entry 0. Example: with 3 entries,
			// episode 5 returns entry 0. Entry 0 or an in-range entry may still be a null padding
			// gap, and episode must not be negative.
			if( tempTemplate.Count < episode + 1 )
			{
				if( tempTemplate.Count > 0 )
				{
					return tempTemplate[0];
				}
				else
				{
					return null;
				}
			}
			else
			{
				return tempTemplate[episode];
			}
		}

		return null;
	}
	#endregion
	

	/// <summary>
	/// 해당 경험치 정보로 예상될 레벨. 
	/// </summary>
	/// <param name="exp">add exp to guild</param>
	/// <returns></returns>
	public static int GetLevel( float exp )
	{
		// Walks levels in ascending order and stops at the first one whose ExpToNext exceeds exp.
		// Example: levels 1, 2, 3 with ExpToNext 100, 300, 600 give level 2 for exp 250 and level
		// 1 for exp 50. Exp beyond every threshold gives the highest level, and an empty table
		// gives 0.
		if( m_Dict_GuildLevelTemplate == null )
		{
			m_Dict_GuildLevelTemplate = new SortedList<int, GuildLevelTemplate>();
		}
		
		int level = 0;
		
		foreach( var iter in m_Dict_GuildLevelTemplate )
		{
			if( iter.Value == null )
				continue;
			
			level = iter.Value.Level;
			
			if( iter.Value.ExpToNext > exp )
				break;
		}
		return level;
	}
	
	/// <summary>
	/// 최대 레벨 확인. 
	/// </summary>
	/// <returns></returns>
	public static int GetMaxLevel()
	{
		// Counts the loaded level rows rather than reading the highest key, so this matches the
		// top level only when levels run 1..N without gaps.
		if( m_Dict_GuildLevelTemplate != null )
		{
			return m_Dict_GuildLevelTemplate.Count;
		}
		return 0;
	}

	/// <summary>
	/// 현재 레벨 달성하기 위해 필요한 예상 경험치 획득. 
	/// </summary>
	/// <param name="guildLevel">guild level</param>
	/// <returns></returns>
	public static long GetReqExp( int guildLevel )
	{
		// Returns -1 when the level has no row or a null row, so callers must check for that
		// before doing arithmetic with the result.
		if( m_Dict_GuildLevelTemplate == null )
		{
			m_Dict_GuildLevelTemplate = new SortedList<int, GuildLevelTemplate>();
		}

		if( !m_Dict_GuildLevelTemplate.ContainsKey( guildLevel ) )
		{
			return -1;
		}

		if( m_Dict_GuildLevelTemplate[ guildLevel ] == null )
		{
			return -1;
		}

		return m_Dict_GuildLevelTemplate[ guildLevel ].ExpToNext;
	}
	
	public static string GetCrystalIconString()
	{
		// Resolves the crystal's icon through ItemManager using GuildCrystalTemplateID, which
		// _LoadConstants sets from GUILD_CRYSTAL_ID.
		return BaseManager<ItemManager>.Instance.GetItemInfo( GuildCrystalTemplateID, eItemInfoDataType.ICON );
	}
	
	public static string GetEmblemString( int emblemIndex )
	{
		if( m_Dict_GuildEmblem == null )
		{
			m_Dict_GuildEmblem = new Dictionary<int, GuildEmblemTemplate>();
		}

		if( !m_Dict_GuildEmblem.ContainsKey( emblemIndex ) )
		{
			// An unknown emblem index is returned as its own number in text form instead of a
			// sprite name.
			return emblemIndex.ToString();
		}
		
		return m_Dict_GuildEmblem[emblemIndex].SpriteName;
	}
	
	public static bool IsValidGuildNameString( string guildName )
	{
		// The nickname filter runs first, and the length check is reached only for strings it
		// accepts.
		if( !BaseManager<StringFilteringManager>.Instance.Check_Validation_NicknameString( guildName ) )
		{
			return false;
		}
		
		// Length is measured with GetThaiCount rather than string.Length, and the check is
		// inclusive. With the defaults 4 and 12, lengths 4 and 12 pass while 3 and 13 fail.
		int cnt = BaseManager<StringFilteringManager>.Instance.GetThaiCount( guildName ); 

		if( cnt > GuildNameMaxLength ||
		    cnt < GuildNameMinLength )
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// 길드 창설에 필요한 모든 체크 (문양, 이름, 재화 아이템 소비)
	/// </summary>
	/// <param name="emblemIndex"></param>
	/// <param name="guildName"></param>
	/// <param name="inventoryData"></param>
	/// <returns></returns>
	public static ePacketResult IsValidGuildFoundationData( int emblemIndex, string guildName, ItemInstance inventoryData )
	{
		// The checks run in a fixed order and the first failure's code is returned: emblem, then
		// name, then missing inventory, then currency.
		GuildEmblemTemplate emblem;
		if( !TryGetEmblem( emblemIndex, out emblem ) )
		{
			return ePacketResult.PACKET_RESULT_EMBLEM_INVALID;
		}
		
		if( !IsValidGuildNameString( guildName ) )
		{
			return ePacketResult.PACKET_RESULT_GUILDNAME_INVALID;
		}
		
		if( inventoryData == null )
		{
			return ePacketResult.PACKET_RESULT_INVALID_PACKET;
		}
		
		// Requires at least GuildFoundationCostAmount of item GuildFoundationCostID, which is 1000
		// of item 2 before constants are loaded. Nothing is consumed here.
		if( inventoryData.GetItem( GuildFoundationCostID ).Count < GuildFoundationCostAmount ) 
		{
			return ePacketResult.PACKET_RESULT_NOT_ENOUGH_CASH;
		}

		return ePacketResult.PACKET_RESULT_SUCCESSED;
	}

	/// <summary>
	/// Returns false for a rank with no loaded template; otherwise the rank template's IsAbleAction
	/// decides.
	/// </summary>
	public static bool IsAbleGuildAction( eGuildMemberRank memRank, eGuildPermissionType actionType )
	{
		if( m_Dict_GuildRankTemplate == null )
		{
			m_Dict_GuildRankTemplate = new Dictionary<eGuildMemberRank, GuildMemberRankTemplate>();
		}
		
		GuildMemberRankTemplate rankTemplate = null;
		if( !m_Dict_GuildRankTemplate.TryGetValue( memRank, out rankTemplate ) )
		{
			return false;
		}
		
		if( rankTemplate == null )
		{
			return false;
		}
		
		return rankTemplate.IsAbleAction( actionType );
	}

	/// <summary>
	/// targetShopSlotIndex is zero-based. Example: a level with ShopSlotCount 3 allows indexes 0, 1
	/// and 2. An unknown level allows none.
	/// </summary>
	public static bool IsAbleShopSlot( int guildLevel, int targetShopSlotIndex )
	{
		if( m_Dict_GuildLevelTemplate == null )
		{
			m_Dict_GuildLevelTemplate = new SortedList<int, GuildLevelTemplate>();
		}
		
		GuildLevelTemplate levelTemplate;
		if( !TryGetLevelData( guildLevel, out levelTemplate ) )
		{
			return false;
		}
		
		if( levelTemplate.ShopSlotCount > targetShopSlotIndex )
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the lowest level whose ShopSlotCount exceeds the index, or 99 when no loaded level
	/// opens that slot.
	/// </summary>
	public static int GetShopSlotAbleLevel( int targetShopSlotIndex )
	{
		if( m_Dict_GuildLevelTemplate == null )
		{
			m_Dict_GuildLevelTemplate = new SortedList<int, GuildLevelTemplate>();
		}

		foreach( var iter in m_Dict_GuildLevelTemplate )
		{
			if( iter.Value == null )
				continue;

			if( iter.Value.ShopSlotCount > targetShopSlotIndex )
			{
				return iter.Key;
			}
		}
		return 99;
	}

	/// <summary>
	/// Unknown ranks and null templates both give an empty string rather than null.
	/// </summary>
	public static string GetRankString( eGuildMemberRank memRank )
	{
		if( m_Dict_GuildRankTemplate == null )
		{
			m_Dict_GuildRankTemplate = new Dictionary<eGuildMemberRank, GuildMemberRankTemplate>();
		}
		
		GuildMemberRankTemplate rankTemplate = null;
		if( !m_Dict_GuildRankTemplate.TryGetValue( memRank, out rankTemplate ) )
		{
			return string.Empty;
		}
		
		if( rankTemplate == null )
		{
			return string.Empty;
		}
		
		return rankTemplate.GetRankName();
	}

	/// <summary>
	/// 마지막 출석 일자 기준으로 출석 가능 여부 체크. 
	/// </summary>
	/// <param name="LastAttendance"></param>
	/// <returns></returns>
	public static bool IsAbleTimeToAttendance( DateTime LastAttendance )
	{
		// The next attendance opens at the midnight after the day of the last one, whatever time
		// of day that was. Example: attending at 23:50 allows the next attendance right after the
		// following midnight. The comparison uses local DateTime.Now and is strict, so the exact
		// midnight instant still returns false.
		DateTime nextAttendanceTime = LastAttendance.Date.AddDays( 1 );
		
		if( DateTime.Now.CompareTo(nextAttendanceTime) > 0 )
		{
			return true;
		}
		
		return false;
	}
	


	/// <summary>
	/// DataFileLoaderFunc 과 연동. 
	/// </summary>
	/// <param name="jsonNode"></param>
	private static void _LoadTemplateData(JSONNode jsonNode)
	{
		// A null root returns before any loader runs, so the tables keep whatever they held
		// before.
		if (jsonNode == null)
		{
			return;
		}
		
		// TYPE in templateVersions.lua
		
		// SETTING_VALUE
		JSONNode jsonTemp = jsonNode[ "SETTING_VALUE" ].AsArray;
		// Only the first element of SETTING_VALUE is used. If the array is empty, the constants
		// keep their current values.
		if( jsonTemp.Count > 0 )
		{
			jsonTemp = jsonTemp[ 0 ];
			_LoadConstants( jsonTemp  );
		}
		
		// RANK_SETTING
		jsonTemp = jsonNode[ "RANK_SETTING" ];
		// Each loader clears its own table before checking its node, so a missing or empty section
		// leaves that table empty. The sections do not depend on each other, so their order here
		// does not matter.
		_LoadRankSettings( jsonTemp );
		
		// EMBLEM_SETTING
		jsonTemp = jsonNode[ "EMBLEM_SETTING" ];
		_LoadEmblemSettings( jsonTemp );
		
		// LEVEL_SETTING
		jsonTemp = jsonNode[ "LEVEL_SETTING" ];
		_LoadLevelSettings( jsonTemp );
		
		// DONATION_SETTING
		jsonTemp = jsonNode[ "DONATION_SETTING" ];
		_LoadDonationSettings( jsonTemp );

		// SKILL_SETTING
		jsonTemp = jsonNode[ "SKILL_SETTING" ];
		_LoadSkillTemplate( jsonTemp );
		
		// SHRINE_REWARD_SETTING
		jsonTemp = jsonNode[ "SHRINE_REWARD" ];
		_LoadShrineRewardTemplate( jsonTemp );
		
		
		// SHRINE_POINT_SETTING
		jsonTemp = jsonNode[ "SHRINE_POINT_SETTING" ];
		_LoadShrinePointTemplate( jsonTemp );
	}


	/// <summary>
	/// 상수 로드.
	/// </summary>
	/// <param name="jsonNode"></param>
	private static void _LoadConstants(JSONNode jsonNode)
	{
		if( jsonNode == null )
		{
			return;
		}
		
		// Every field listed here is overwritten with whatever the JSONDataStruct getter returns
		// for its key. JoinRestrictionMinLevel and the three cooldown tick values are not
		// assigned, so they keep their initializer values.
		GuildCrystalTemplateID = JSONDataStruct.GetDataInt( jsonNode, "GUILD_CRYSTAL_ID" );
		GuildExpSpriteString = JSONDataStruct.GetDataString( jsonNode, "GUILD_EXP_SPRITE" );
		GuildShrinePointSpriteString = JSONDataStruct.GetDataString( jsonNode, "GUILD_SHRINE_POINT_SPRITE" );
		GuildJournalMax = JSONDataStruct.GetDataInt( jsonNode, "GUILD_JOURNAL_MAX" );
		GuildNameMinLength = JSONDataStruct.GetDataInt( jsonNode, "GUILD_NAME_MIN_LENGTH" );
		GuildNameMaxLength = JSONDataStruct.GetDataInt( jsonNode, "GUILD_NAME_MAX_LENGTH" );
		GuildFoundationCostID = JSONDataStruct.GetDataInt( jsonNode, "GUILD_FOUNDATION_COST_ID" );
		GuildFoundationCostAmount = JSONDataStruct.GetDataInt( jsonNode, "GUILD_FOUNDATION_COST_AMOUNT" );
		GuildNoticeStringLengthRestriction = JSONDataStruct.GetDataInt( jsonNode, "GUILD_NOTICE_LENGTH_LIMIT" );
		
		SkillResetReq_TemplateID = JSONDataStruct.GetDataInt( jsonNode, "GUILD_SKILL_RESET_COST_ID" );
		SkillResetReq_ItemAmount = JSONDataStruct.GetDataInt( jsonNode, "GUILD_SKILL_RESET_COST_AMOUNT" ); 
		
		JoinRestrictionMaxLevel = JSONDataStruct.GetDataInt( jsonNode, "JOIN_RESTRICTION_MAX_LEVEL" );
		
		DonationMaxCountPerDay = JSONDataStruct.GetDataInt( jsonNode, "DONATION_MAX_COUNT" );
		
		ExpGainByAttendance = JSONDataStruct.GetDataLong( jsonNode, "ATTENDANCE_EXP" );
		RestrictionReJoinTime = JSONDataStruct.GetDataInt( jsonNode, "RESTRICTION_REJOIN_TIME" );
	}

	/// <summary>
	/// 등급 정보 로드. 
	/// </summary>
	/// <param name="jsonNode"></param>
	private static void _LoadRankSettings(JSONNode jsonNode)
	{
		if( m_Dict_GuildRankTemplate == null )
		{
			m_Dict_GuildRankTemplate = new Dictionary<eGuildMemberRank, GuildMemberRankTemplate>();
		}
		
		// The table is cleared first, so a reload replaces every rank instead of merging with the
		// old ones.
		m_Dict_GuildRankTemplate.Clear();
		
		if( jsonNode == null )
		{
			return;
		}

		JSONArray rows = jsonNode.AsArray;
		if( rows == null || rows.Count < 1 )
		{
			return;
		}

		GuildMemberRankTemplate temp;
		for( int i = 0; i < rows.Count; ++ i )
		{
			if( !_ParseRankTemplate( rows[ i ], out temp ) )
			{
				continue;
			}
			// A later row with the same RANK_NUMBER replaces the earlier one.
			m_Dict_GuildRankTemplate[ temp.RankType ] = temp;
		}
	}
	
	private static bool _ParseRankTemplate( JSONNode jsonNode, out GuildMemberRankTemplate outTemplate )
	{
		outTemplate = null;
		
		if( jsonNode == null )
		{
			return false;
		}
		
		outTemplate = new GuildMemberRankTemplate();
		
		int rankType = JSONDataStruct.GetDataInt( jsonNode, "RANK_NUMBER" );
		// Rows whose RANK_NUMBER is not a defined eGuildMemberRank value are rejected and skipped
		// by the caller.
		if( !Enum.IsDefined( typeof( eGuildMemberRank ), rankType ) )
		{
			outTemplate = null;
			return false;
		}
		outTemplate.RankType = (eGuildMemberRank)rankType;
		
		outTemplate.RankStringKey = JSONDataStruct.GetDataString( jsonNode, "RANK_NAME_STRING" );
		
		// Permissions start empty, and each following call adds one flag only if its column is
		// positive.
		outTemplate.PermissionFlag = eGuildPermissionType.NONE;
		
		// 길드 마스터 권한 변경. 
		outTemplate.EnablePermission( _ParseRankPermission( jsonNode, eGuildPermissionType.CHANGE_RANK ) );
		
		outTemplate.EnablePermission( _ParseRankPermission( jsonNode, eGuildPermissionType.ACCEPT_APPLY ) );
		outTemplate.EnablePermission( _ParseRankPermission( jsonNode, eGuildPermissionType.DENY_APPLY ) );
		
		outTemplate.EnablePermission( _ParseRankPermission( jsonNode, eGuildPermissionType.BANISH ) );
		outTemplate.EnablePermission( _ParseRankPermission( jsonNode, eGuildPermissionType.DISPERSE ) );
		
		outTemplate.EnablePermission( _ParseRankPermission( jsonNode, eGuildPermissionType.EDIT_EMBLEM ) );
		outTemplate.EnablePermission( _ParseRankPermission( jsonNode, eGuildPermissionType.EDIT_NOTICE ) );
		outTemplate.EnablePermission( _ParseRankPermission( jsonNode, eGuildPermissionType.EDIT_JOIN_RULE ) );
		outTemplate.EnablePermission( _ParseRankPermission( jsonNode, eGuildPermissionType.EDIT_SKILL ) );
		
		return true;
	}
	
	/// <summary>
	/// 주어진 타입 권한 활성화. 
	/// </summary>
	/// <param name="jsonNode"></param>
	/// <param name="permissionType"></param>
	/// <returns>그냥 처리 다른 것과 포맷 통일 하려다 보니 함수가 이렇게 됨. </returns>
	private static eGuildPermissionType _ParseRankPermission( JSONNode jsonNode, eGuildPermissionType permissionType )
	{
		if( jsonNode == null )
		{
			return eGuildPermissionType.NONE;
		}
		
		// The column name is the enum member's own name, so renaming an eGuildPermissionType
		// member changes which JSON key is read.
		int enable = JSONDataStruct.GetDataInt( jsonNode, permissionType.ToString() );
		
		// Any value above 0 enables the permission; 0 and negative values give NONE.
		if( enable > 0 )
		{
			return permissionType;
		}
		
		return eGuildPermissionType.NONE;
	}
	
	
	
	/// <summary>
	/// 엠블럼 정보 로딩. 
	/// </summary>
	/// <param name="jsonNode"></param>
	private static void _LoadEmblemSettings(JSONNode jsonNode)
	{
		if( m_List_DefaultGuildEmblem == null )
		{
			m_List_DefaultGuildEmblem = new List<GuildEmblemTemplate>();
		}
		
		if( m_Dict_GuildEmblem == null )
		{
			m_Dict_GuildEmblem = new Dictionary<int, GuildEmblemTemplate>();
		}
		
		// Both emblem collections are cleared together, so the default list never keeps emblems
		// from an earlier load.
		m_List_DefaultGuildEmblem.Clear();
		m_Dict_GuildEmblem.Clear();
		
		if( jsonNode == null )
		{
			return;
		}

		JSONArray rows = jsonNode.AsArray;
		if( rows == null || rows.Count < 1 )
		{
			return;
		}

		GuildEmblemTemplate temp;
		for( int i = 0; i < rows.Count; ++ i )
		{
			if( !_ParseEmblemTemplate( rows[ i ], out temp ) )
			{
				continue;
			}
			// Rows with the same INDEX overwrite each other in the dictionary.
			m_Dict_GuildEmblem[ temp.EmblemIndex ] = temp;
			
			// 기본 엠블럼 리스트 기본 이미지 로드. 
			if( temp.ConditionType == GuildEmblemTemplate.eConditionType.LEVEL &&
			    temp.IsConditionTrue( 1 ) )
			{
				m_List_DefaultGuildEmblem.Add( temp );
			}
		}
	}
	
	private static bool _ParseEmblemTemplate( JSONNode jsonNode, out GuildEmblemTemplate outTemplate )
	{
		outTemplate = null;
		
		if( jsonNode == null )
		{
			return false;
		}
		
		outTemplate = new GuildEmblemTemplate();
		
		outTemplate.EmblemIndex = JSONDataStruct.GetDataInt( jsonNode, "INDEX" );
		
		int type = JSONDataStruct.GetDataInt( jsonNode, "CONDITION_TYPE" );
		// An undefined CONDITION_TYPE becomes NONE instead of rejecting the row, so an emblem row
		// is skipped only when its node is null.
		if( !Enum.IsDefined( typeof( GuildEmblemTemplate.eConditionType ), type ) )
		{
			outTemplate.ConditionType = GuildEmblemTemplate.eConditionType.NONE;
		}
		else
		{
			outTemplate.ConditionType = (GuildEmblemTemplate.eConditionType)type;
		}
		
		outTemplate.SpriteName = JSONDataStruct.GetDataString( jsonNode, "SPRITE_NAME" );
		outTemplate.Restriction = JSONDataStruct.GetDataInt( jsonNode, "CONDITION_RESTRICTION" );
		
		return true;
	}

	/// <summary>
	/// 레벨 단위 제한 설정. 
	/// </summary>
	/// <param name="jsonNode"></param>
	private static void _LoadLevelSettings(JSONNode jsonNode)
	{
		if( m_Dict_GuildLevelTemplate == null )
		{
			m_Dict_GuildLevelTemplate = new SortedList<int, GuildLevelTemplate>();
		}
		
		m_Dict_GuildLevelTemplate.Clear();
		
		if( jsonNode == null )
		{
			return;
		}

		JSONArray rows = jsonNode.AsArray;
		if( rows == null || rows.Count < 1 )
		{
			return;
		}

		GuildLevelTemplate temp;
		for( int i = 0; i < rows.Count; ++ i )
		{
			if( !_ParseLevelTemplate( rows[ i ], out temp ) )
			{
				continue;
			}
			// Rows are keyed by their LEVEL column, so a later row with the same level replaces
			// the earlier one.
			m_Dict_GuildLevelTemplate[temp.Level] = temp;
		}
	}
	
	private static bool _ParseLevelTemplate( JSONNode jsonNode, out GuildLevelTemplate outTemplate )
	{
		outTemplate = null;
		
		if( jsonNode == null )
		{
			return false;
		}
		
		outTemplate = new GuildLevelTemplate();
		outTemplate.Level = JSONDataStruct.GetDataInt( jsonNode, "LEVEL" );
		outTemplate.MaxMember = JSONDataStruct.GetDataInt( jsonNode, "MEMBER" );
		
		outTemplate.ExpToNext = JSONDataStruct.GetDataLong( jsonNode, "EXP_TO_NEXT" );
	
		JSONArray jsonArray = JSONDataStruct.GetDataObject( jsonNode, "PERMISSION" ).AsArray;
		// The PERMISSION strings are combined into one eGuildContent flag set, and unknown names
		// are ignored.
		outTemplate.ContentFlag = ParseContentPermissionStringArray( jsonArray );

		outTemplate.ShopSlotCount = JSONDataStruct.GetDataInt( jsonNode, "SHOP_SLOT_COUNT" );
		
		return true;
	}

	/// <summary>
	/// 기부(자본금) 설정 읽기. 
	/// </summary>
	/// <param name="jsonNode"></param>
	private static void _LoadDonationSettings(JSONNode jsonNode)
	{
		if( m_DonateTemplates == null )
		{
			m_DonateTemplates = new SortedList<int, GuildDonateTemplate>();
		}
		
		m_DonateTemplates.Clear();
		
		if( jsonNode == null )
		{
			return;
		}

		JSONArray rows = jsonNode.AsArray;
		if( rows == null || rows.Count < 1 )
		{
			return;
		}

		GuildDonateTemplate temp;
		for( int i = 0; i < rows.Count; ++ i )
		{
			if( !_ParseDonationTemplate( rows[ i ], out temp ) )
			{
				continue;
			}
			// Keyed by CODE, so a later row with the same code replaces the earlier one.
			m_DonateTemplates[temp.TemplateCode] = temp;
		}
	}
	
	private static bool _ParseDonationTemplate( JSONNode jsonNode, out GuildDonateTemplate outTemplate )
	{
		outTemplate = null;
		
		if( jsonNode == null )
		{
			return false;
		}
		
		outTemplate = new GuildDonateTemplate();
		outTemplate.TemplateCode = JSONDataStruct.GetDataInt( jsonNode, "CODE" );        
		
		outTemplate.DonateItemTemplateID = JSONDataStruct.GetDataInt( jsonNode, "COST_ID" ); 
		outTemplate.DonateItemAmount = JSONDataStruct.GetDataLong( jsonNode, "COST_AMOUNT" ); 

		// RewardID and RewardAmount are filled separately from two arrays, and nothing here checks
		// that they have the same length.
		outTemplate.RewardID = new List<int>();

		JSONArray jsonArray = JSONDataStruct.GetDataObject( jsonNode, "REWARD_ID" ).AsArray; 

		if (jsonArray != null)
		{
			for (int i = 0; i < jsonArray.Count; i ++)
			{
				int itemID = jsonArray [i].AsInt;
				outTemplate.RewardID.Add (itemID);
			}
		}
		
		outTemplate.RewardAmount = new List<long>();

		jsonArray = JSONDataStruct.GetDataObject( jsonNode, "REWARD_AMOUNT" ).AsArray; 

		if (jsonArray != null)
		{
			for (int i = 0; i < jsonArray.Count; i ++)
			{
				long itemAmount = jsonArray [i].AsLong;
				outTemplate.RewardAmount.Add (itemAmount);
			}
		}
	
		// REWARD_EXP is read as its own value, separate from the item reward lists.
		outTemplate.RewardExpAmount = JSONDataStruct.GetDataLong( jsonNode, "REWARD_EXP" );		
		return true;
	}
	

	/// <summary>
	/// 스킬 설명자 enum 기준으로 list<template>-s.
	/// </summary>
	/// <param name="jsonNode"></param>
	private static void _LoadSkillTemplate( JSONNode jsonNode )
	{
		if( m_SkillLineTemplate == null )
		{
			m_SkillLineTemplate = new SortedList<eGuildSkillLineType, List<GuildSkillTemplate>>();
		}
		
		m_SkillLineTemplate.Clear();
		
		if( jsonNode == null )
		{
			return;
		}
		
		JSONArray rows = jsonNode.AsArray;
		if( rows == null || rows.Count < 1 )
		{
			return;
		}
		
		for( int i = 0; i < rows.Count; ++ i )
		{
			// Every row is kept; the GuildSkillTemplate constructor reads the line type and step
			// from the row itself.
			GuildSkillTemplate data = new GuildSkillTemplate( rows[ i ] );

			List<GuildSkillTemplate> tempSkillList;

			if( !m_SkillLineTemplate.ContainsKey( data.SkillLineType ) )
			{
				tempSkillList = new List<GuildSkillTemplate>();
				m_SkillLineTemplate[ data.SkillLineType ] = tempSkillList;
			}
			else
			{
				tempSkillList = m_SkillLineTemplate[ data.SkillLineType ];
			}

			// Pads the list with null up to the row's step. Example: steps 0 and 3 give [s0, null,
			// null, s3]. A later row with the same step overwrites the earlier one.
			while( tempSkillList.Count <= data.Step )
			{
				tempSkillList.Add( null );
			}

			tempSkillList[ data.Step ] = data;
		}
	}

    private static void _LoadShrineRewardTemplate(JSONNode jsonNode)
    {
        if (m_Dict_Shrine_Reward == null)
        {
            m_Dict_Shrine_Reward = new Dictionary<int, GuildShrineRewardTemplate>();
        }

        m_Dict_Shrine_Reward.Clear();

        if (jsonNode == null)
        {
            return;
        }

        JSONArray rows = jsonNode.AsArray;
        if (rows == null || rows.Count < 1)
        {
            return;
        }

        for (int i = 0; i < rows.Count; ++i)
        {
            GuildShrineRewardTemplate data = new GuildShrineRewardTemplate(rows[i]);

            // Keyed by each template's Index, so duplicate indexes keep the last row.
            m_Dict_Shrine_Reward[data.Index] = data;
        }
    }
    
	/// <summary>
	/// 신전 포인트 설정 읽기. 
	/// </summary>
	/// <param name="jsonNode"></param>
	private static void _LoadShrinePointTemplate(JSONNode jsonNode)
	{
		if( m_Dict_Win_Shrine_Point == null )
		{
			m_Dict_Win_Shrine_Point = new Dictionary<long,List<GuildShrinePointTemplate>>();
		}
		if( m_Dict_Lose_Shrine_Point == null )
		{
			m_Dict_Lose_Shrine_Point = new Dictionary<long,List<GuildShrinePointTemplate>>();
		}
		
		m_Dict_Win_Shrine_Point.Clear();
		m_Dict_Lose_Shrine_Point.Clear();
		
		if( jsonNode == null )
		{
			return;
		}
		
		JSONArray rows = jsonNode.AsArray;
		if( rows == null || rows.Count < 1 )
		{
			return;
		}
		
		for( int i = 0; i < rows.Count; ++ i )
		{
			GuildShrinePointTemplate spTemplate = new GuildShrinePointTemplate( rows[ i ] );

			long key = spTemplate.GetDictionaryKey();

			Dictionary<long, List<GuildShrinePointTemplate>> tempDictionary = null;
			List<GuildShrinePointTemplate> tempPointList = null;

			if( spTemplate.ClearType == GuildShrinePointTemplate.eClearType.SUCCESS )
			{
				tempDictionary = m_Dict_Win_Shrine_Point;
			}
			else if( spTemplate.ClearType == GuildShrinePointTemplate.eClearType.FAIL )
			{
				tempDictionary = m_Dict_Lose_Shrine_Point;
			}
			else
			{
				// Rows whose clear type is neither SUCCESS nor FAIL are dropped.
				continue;
			}

			if( !tempDictionary.ContainsKey( key ) )
			{
				tempPointList = new List<GuildShrinePointTemplate>();
				tempDictionary.Add( key, tempPointList );
			}
			else
			{
				tempPointList = tempDictionary[ key ];
				if( tempPointList == null )
				{
					tempPointList = new List<GuildShrinePointTemplate>();
					tempDictionary[ key ] = tempPointList;
				}
			}

			// Pads the list so StageEpisode can be used as an index. Example: episode 2 on an
			// empty list gives [null, null, template].
			while( tempPointList.Count < spTemplate.StageEpisode + 1 )
			{
				tempPointList.Add( null );
			}
			
			tempPointList[ spTemplate.StageEpisode ] = spTemplate;
		}
	}

	/// <summary>
	/// JSON에 있는 문자열 정보를 이용한 권한 정보 제작. 
	/// </summary>
	/// <param name="srcArray"></param>
	/// <returns></returns>
	public static eGuildContent ParseContentPermissionStringArray( JSONArray srcArray )
	{
		// A null array gives None.
		if( srcArray == null )
		{
			return eGuildContent.None;
		}
		
		eGuildContent outPermission = eGuildContent.None;

		for( int i = 0; i < srcArray.Count; ++ i )
		{
			string token = (string)srcArray[ i ];
			
			// Enum.IsDefined with a string matches member names exactly and is case-sensitive, so
			// unknown or differently cased tokens are skipped.
			if( !Enum.IsDefined( typeof( eGuildContent ), token ) )
			{
				continue;
			}
			
			eGuildContent curPermssion = (eGuildContent)Enum.Parse( typeof( eGuildContent ), token );
			// The matching flags are combined with OR, so duplicate tokens have no extra effect
			// and an empty array gives None.
			outPermission |= curPermssion;
		}
		
		return outPermission;
	}
	
}
