/*
 * Keeps a player's per-stage progress records, grouped into StageKeyContainer buckets keyed by a
 * character tree index; stages whose template is not character-based all share bucket 0. Every
 * lookup goes through GetStageKeyContainer, which creates and registers an empty bucket on a miss
 * and raises CHANGE_DATA, so even read-only queries can add buckets. New records are flagged
 * MODIFIER so GetModifiedStage returns them for saving, and CompleteModifierStage clears those
 * flags afterwards. The reset and total methods walk every bucket for one grade, and the GetLast*
 * methods scan records for the highest grade, episode and stage numbers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
[System.Serializable]
public class StageInfo : BaseInstanceManager
{
    /// <summary>
    /// Maps an owner tree index to its bucket of stage records; key 0 holds the stages that are not
    /// character-based, as AddStageInfo, GetStageInfo and IsStageClear choose it.
    /// </summary>
    [SerializeField]
    Dictionary<int, StageKeyContainer> m_dicStageKey;

    public StageInfo () 
    {
        m_dicStageKey = new Dictionary<int, StageKeyContainer>();        
    }


	public override eInstanceManagerType MANAGER_TYPE 
	{
		get { return eInstanceManagerType.STAGE; }
	}

    //! InstanceKey 가져오기
    StageKeyContainer GetStageKeyContainer(int mainCharacterTreeIndex)
    {
        // Returns the existing bucket or creates one owned by the given index, adds it to the
        // dictionary and raises CHANGE_DATA, so this never returns null and a lookup with an
        // unknown index leaves an empty bucket behind.
        StageKeyContainer stageInfoContainer = null;
        if (m_dicStageKey.TryGetValue(mainCharacterTreeIndex, out stageInfoContainer) == false)
        {
            stageInfoContainer = new StageKeyContainer();
            stageInfoContainer.OwnerTreeIndex = mainCharacterTreeIndex;
            m_dicStageKey.Add(mainCharacterTreeIndex, stageInfoContainer);
            CHANGE_DATA = true;
        }
        
        return stageInfoContainer;
    }


    #region 일일 초기화
    /// <summary>
    /// Zeroes the daily init and join counts of every record of this grade in all buckets. Each
    /// field is written only when nonzero because the StageInfoData setters raise MODIFIER on any
    /// assignment, so unconditional writes would flag every record for saving.
    /// </summary>
    public void DailyInitStage(int nStageGrade)
    {
        var iter = m_dicStageKey.GetEnumerator();
        while(iter.MoveNext()) 
        {
            var stageKeyContainer = iter.Current.Value;
            if(null == stageKeyContainer)
                continue;

            var stageInfoList = stageKeyContainer.GetStageInfoList(nStageGrade);
            for(int i = 0; i < stageInfoList.Count; ++i)
            {
                var stageInfo = stageInfoList[i];
                if(stageInfo == null)
                    continue;

                if(stageInfo.DAILY_INIT_COUNT != 0)
                    stageInfo.DAILY_INIT_COUNT = 0;

                if(stageInfo.DAILY_JOIN_COUNT != 0)
                    stageInfo.DAILY_JOIN_COUNT = 0;
            }
            stageInfoList.Clear();
        }
    }

    /// <summary>
    /// Same walk as DailyInitStage, applied to the fast-clear init and use counts; counts already
    /// at zero are left untouched so those records stay unflagged.
    /// </summary>
    public void InitFastClear(int nStageGrade)
    {
		var iter = m_dicStageKey.GetEnumerator();
		while(iter.MoveNext()) 
		{
			var stageKeyContainer = iter.Current.Value;
            if(null == stageKeyContainer)
                continue;

            var stageInfoList = stageKeyContainer.GetStageInfoList(nStageGrade);
            for(int i = 0; i < stageInfoList.Count; ++i)
            {
                var stageInfo = stageInfoList[i];
                if(stageInfo == null)
                    continue;

                if(stageInfo.FAST_CLEAR_INIT_COUNT != 0)
                    stageInfo.FAST_CLEAR_INIT_COUNT = 0;

                if(stageInfo.FAST_CLEAR_USE_COUNT != 0)
                    stageInfo.FAST_CLEAR_USE_COUNT = 0;
            }
            stageInfoList.Clear();
		}
    }

    /// <summary>
    /// Zeroes only the join count for this grade; the weekly boss count lives in the same
    /// DAILY_JOIN_COUNT field that DailyInitStage also clears.
    /// </summary>
    public void InitWeeklyBossJoinCount(int nStageGrade)
    {
        var iter = m_dicStageKey.GetEnumerator();
        while(iter.MoveNext()) 
        {
            var stageKeyContainer = iter.Current.Value;
            if(null == stageKeyContainer)
                continue;

            var stageInfoList = stageKeyContainer.GetStageInfoList(nStageGrade);
            for(int i = 0; i < stageInfoList.Count; ++i)
            {
                var stageInfo = stageInfoList[i];
                if(stageInfo == null)
                    continue;

                if(stageInfo.DAILY_JOIN_COUNT != 0)
                    stageInfo.DAILY_JOIN_COUNT = 0;
            }
            stageInfoList.Clear();
        }
    }

    /// <summary>
    /// Sums DAILY_JOIN_COUNT over the records of this grade in every bucket, so all characters are
    /// counted together; for example, join counts of 2 under index 0 and 3 under index 5 give 5.
    /// </summary>
    public int GetTotalWeeklyBossJoinCount(int nStageGrade)
    {
        var iter = m_dicStageKey.GetEnumerator();
        int totalJoinCount = 0;
        while(iter.MoveNext()) 
        {
            var stageKeyContainer = iter.Current.Value;
            if(null == stageKeyContainer)
                continue;

            var stageInfoList = stageKeyContainer.GetStageInfoList(nStageGrade);
            for(int i = 0; i < stageInfoList.Count; ++i)
            {
                var stageInfo = stageInfoList[i];
                if(stageInfo == null)
                    continue;

                totalJoinCount += stageInfo.DAILY_JOIN_COUNT;
            }
            stageInfoList.Clear();
        }

        DebugCustom.Log(nStageGrade + " Stage JoinCount : " + totalJoinCount, DebugColor.red);
        return totalJoinCount;
    }

    /// <summary>
    /// Same sum as GetTotalWeeklyBossJoinCount but over DAILY_INIT_COUNT, so totalJoinCount holds
    /// the init total here.
    /// </summary>
    public int GetTotalWeeklyBossInitCount(int nStageGrade)
    {
        var iter = m_dicStageKey.GetEnumerator();
        int totalJoinCount = 0;
        while(iter.MoveNext()) 
        {
            var stageKeyContainer = iter.Current.Value;
            if(null == stageKeyContainer)
                continue;

            var stageInfoList = stageKeyContainer.GetStageInfoList(nStageGrade);
            for(int i = 0; i < stageInfoList.Count; ++i)
            {
                var stageInfo = stageInfoList[i];
                if(stageInfo == null)
                    continue;

                totalJoinCount += stageInfo.DAILY_INIT_COUNT;
            }
            stageInfoList.Clear();
        }

        DebugCustom.Log(nStageGrade + " Stage InitCount : " + totalJoinCount, DebugColor.red);
        return totalJoinCount;
    }
    #endregion

    /// <summary>
    /// Files a loaded record into the bucket named by its own OWNER_TREE_INDEX, creating that
    /// bucket if needed; null input is ignored and this method itself sets no MODIFIER flag.
    /// </summary>
    public void AddData(StageInfoData stageInfoData)
    {
        if(stageInfoData == null)
            return;

		StageKeyContainer stageContainer = GetStageKeyContainer(stageInfoData.OWNER_TREE_INDEX);
		if(stageContainer != null)
            stageContainer.Add(stageInfoData);
    }

    /// <summary>
    /// Returns the record for a template's stage, creating it when absent. Character-based stages
    /// go to the caller's tree index and need a nonzero one, otherwise null is returned before any
    /// bucket is touched; other stages go to bucket 0 whatever index is passed, so index 7 with a
    /// shared stage still lands in bucket 0.
    /// </summary>
    public StageInfoData AddStageInfo(StageBaseTemplateData templateData, int mainCharacterTreeIndex)
    {
        if(templateData == null)
            return null;

        int selectIndex = 0;
        if(templateData.IsCharacterBaseSavedStage == true)
        {
            if(0 == mainCharacterTreeIndex)
                return null;

            selectIndex = mainCharacterTreeIndex;
        }

        StageKeyContainer stageKeyContainer = GetStageKeyContainer(selectIndex);
        if(stageKeyContainer == null)
            return null;

        StageInfoData stageInfo = stageKeyContainer.GetStageInfo(templateData.GRADE_ID,
                                                        templateData.EPISODE_ID,
                                                        templateData.STAGE_ID);
        // A new record is marked MODIFIER so GetModifiedStage returns it for saving, and
        // CHANGE_DATA is raised; an existing record is returned without raising either flag.
        if(stageInfo == null)
        {
	        stageInfo = new StageInfoData();
            stageInfo.OWNER_TREE_INDEX = selectIndex;
            stageInfo.GRADE = templateData.GRADE_ID;
            stageInfo.EPISODE = templateData.EPISODE_ID;
            stageInfo.STAGE = templateData.STAGE_ID;
            stageKeyContainer.Add(stageInfo);

            stageInfo.MODIFIER = true;
	        CHANGE_DATA = true;
        }

        return stageInfo;
    }
    /// <summary>
    /// Resolves the template from the three ids first; unknown ids give null and create nothing.
    /// </summary>
    public StageInfoData AddStageInfo(int nGrade, int nEpisode, int nStage, int mainCharacterTreeIndex)
    {
        StageBaseTemplateData templateData = StageTemplateManager.Instance.GetStage(nGrade, nEpisode, nStage);
        if(templateData == null)
            return null;

        return AddStageInfo(templateData, mainCharacterTreeIndex);
    }

    /// <summary>
    /// Chooses the bucket the same way as AddStageInfo, except that a zero index is not rejected,
    /// so a character-based stage asked with index 0 is looked up in bucket 0. No record is
    /// created, though the bucket lookup may add an empty bucket.
    /// </summary>
    public StageInfoData GetStageInfo(StageBaseTemplateData templateData, int mainCharacterTreeIndex)
    {
        if(templateData == null)
            return null;

        int selectIndex = 0;
        if(templateData.IsCharacterBaseSavedStage == true)
        {
            selectIndex = mainCharacterTreeIndex;
        }

        StageKeyContainer stageKeyContainer = GetStageKeyContainer(selectIndex);
        if(stageKeyContainer == null)
            return null;

        return stageKeyContainer.GetStageInfo(templateData.GRADE_ID,
                                     templateData.EPISODE_ID,
                                     templateData.STAGE_ID);
    }
    public StageInfoData GetStageInfo(int nGrade, int nEpisode, int nStage, int mainCharacterTreeIndex)
    {
        StageBaseTemplateData templateData = StageTemplateManager.Instance.GetStage(nGrade, nEpisode, nStage);
        if(templateData == null)
            return null;

        return GetStageInfo(templateData, mainCharacterTreeIndex);
    }

    /// <summary>
    /// Uses the index as given, with no template-based choice of bucket, and returns whatever that
    /// bucket reports as its LastStageInfo.
    /// </summary>
    public StageInfoData GetLastStageInfo(int mainCharacterTreeIndex)
    {
        StageKeyContainer stageKeyContainer = GetStageKeyContainer(mainCharacterTreeIndex);
        if(stageKeyContainer == null)
            return null;

        return stageKeyContainer.LastStageInfo;        
    }

    /// <summary>
    /// Removes the first record whose UUID matches, searching every bucket and each inner key
    /// group, and stops at that match; a UUID found nowhere changes nothing.
    /// </summary>
    public void RemoveStage(string strUUID)
    {
        var iter = m_dicStageKey.GetEnumerator();
        while (iter.MoveNext())
        {
            var iter2 = iter.Current.Value.DIC_STAGE_KEY_DATA.GetEnumerator();
            while(iter2.MoveNext())
            {
               // Iterates a copy of the entries so an entry can be removed from the inner
               // dictionary from inside the loop.
               var list = iter2.Current.Value.DIC_STAGE_INFO.ToList();
                foreach (KeyValuePair<int, StageInfoData> kv in list)
                {
                    if (kv.Value.UUID == strUUID)
                    {
                        iter2.Current.Value.DIC_STAGE_INFO.Remove(kv.Key);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A stage counts as cleared only when its record exists and STAR_COUNT is nonzero; a record
    /// created by AddStageInfo but never given stars reads as not cleared.
    /// </summary>
    public bool IsStageClear(StageBaseTemplateData templateData, int mainCharacterTreeIndex)
    {
        if(templateData == null)
            return false;

        int selectTreeIndex = 0;
        if(templateData.IsCharacterBaseSavedStage == true)
        {
            selectTreeIndex = mainCharacterTreeIndex;
        }

        StageKeyContainer stageKeyContainer = GetStageKeyContainer(selectTreeIndex);
        if(stageKeyContainer == null)
            return false;

        StageInfoData stageInfo = stageKeyContainer.GetStageInfo(templateData.GRADE_ID,
                                                        templateData.EPISODE_ID,
                                                        templateData.STAGE_ID);
        if(stageInfo == null || stageInfo.STAR_COUNT == 0) 
            return false;

        return true;
    }
    public bool IsStageClear(int nGrade, int nEpisode, int nStage, int mainCharacterTreeIndex)
    {
        StageBaseTemplateData templateData = StageTemplateManager.Instance.GetStage(nGrade, nEpisode, nStage);
        if(templateData == null)
            return false;

        return IsStageClear(templateData, mainCharacterTreeIndex);
    }

    /// <summary>
    /// True when every open condition of the stage passes and the stage is not yet cleared, that
    /// is, it is reachable but unfinished. A null condition list gives false, while an empty one
    /// goes straight to the clear check.
    /// </summary>
    public bool IsLastStage(StageBaseTemplateData templateData, int mainCharacterTreeIndex)
    {
        if(templateData == null || templateData.OPEN_CONDITION == null)
            return false;

        foreach(string condition in templateData.OPEN_CONDITION)
        {
            int nCondit = 0;
            // An entry that does not parse as an integer makes the stage count as not reachable
            // instead of throwing; Convert.ToInt32 turns a null entry into 0.
            try
            {
                nCondit = Convert.ToInt32(condition);
            }
            catch(Exception)
            {
                return false;
            }

            if(ConditionManager.Instance.CheckCondition(nCondit, null, 0, null) == false)
                return false;
        }

        if(IsStageClear(templateData, mainCharacterTreeIndex) == true)
            return false;

        return true;
    }

    #region 세이브 관련

    //! 모든 스테이지 정보를 가져옵니다.
    public List<StageInfoData> GetAllStage()
    {
        List<StageInfoData> results = new List<StageInfoData>();
        var iter = m_dicStageKey.Values.GetEnumerator();
        while (iter.MoveNext())
        {
            var stageContainer = iter.Current;
            if(stageContainer == null)
                continue;

            stageContainer.FillAllStageInfoAt(results);
        }
        return results;
    }

    //! Modifier된 스테이지 정보를 가져옵니다.
    public List<StageInfoData> GetModifiedStage()
    {
        // Each bucket appends its own modified records; CompleteModifierStage walks this same list
        // to clear the flags.
        List<StageInfoData> results = new List<StageInfoData>();
        var iter = m_dicStageKey.Values.GetEnumerator();
        while (iter.MoveNext())
        {
            var stageContainer = iter.Current;
            if(stageContainer == null)
                continue;

            stageContainer.FillModifiedStageInfoAt(results);
        }

        return results;
	}   


    public void RemoveStagesCampIndexType(eCampIndexType ecampindextype)
    {

    }

    //! 세이브 한 후에 업데이트 해야할 사항들을 처리합니다.(Modifier = false)
    public void CompleteModifierStage()
    {
        // Clears MODIFIER on every record GetModifiedStage returned; run this only after those
        // records have been saved, since the flag is what marks them as changed.
        List<StageInfoData> modifiedStageList = GetModifiedStage();
        if(modifiedStageList == null)
            return;

        foreach (StageInfoData data in modifiedStageList)
        {
            data.MODIFIER = false;
        }
    }
    
    #endregion

    /// <summary>
    /// Sums STAR_COUNT over one grade and episode in the bucket of the index as given, with no
    /// template check; stars of 3, 2 and 0 give 5, and a missing list gives 0.
    /// </summary>
    public int CountClearStar(int nGrade, int nEpisode, int mainCharacterTreeIndex)
    {
        StageKeyContainer stageKeyContainer = GetStageKeyContainer(mainCharacterTreeIndex);
        if(stageKeyContainer == null)
            return 0;

        List<StageInfoData> stageList = stageKeyContainer.GetStageInfoList(nGrade, nEpisode);
        if(stageList == null)
            return 0;

        int nCount = 0;

        foreach (StageInfoData stage in stageList)
        {
            
            if (stage == null) continue;
            nCount += stage.STAR_COUNT;
        }
        return nCount;
    }

    //! mainCharacterTreeIndex번호의 캐릭터가 가진 StageInfo중 가장 마지막으로 클리어 한 스테이지를 가져옵니다.
    public StageInfoData GetLastClearEpisodeStage(int mainCharacterTreeIndex)
    {
        StageKeyContainer stageKeyContainer = GetStageKeyContainer(mainCharacterTreeIndex);
        if(stageKeyContainer == null)
            return null;

        List<StageInfoData> arrStageInfo = new List<StageInfoData>();
        stageKeyContainer.FillAllStageInfoAt(arrStageInfo);

        if (arrStageInfo.Count == 0)            
            return null;

        StageInfoData tempData = null;

        // Tracks the highest episode seen and the highest stage within it, and moving to a higher
        // episode resets the stage maximum. With normal records (ep 1, st 5), (ep 2, st 1), (ep 1,
        // st 9), the result is ep 2 st 1, because the later episode-1 record fails the episode
        // check. STAR_COUNT is not consulted, a tie on stage keeps the first record, and stage 0
        // is never picked because the maximum starts at 0.
        int nMaxEpisode = 0;
        int nMaxStage = 0;

        for(int i = 0; i < arrStageInfo.Count; ++i)
        {
            if (arrStageInfo[i].TEMPLATE.STAGE_TYPE != eStageTemplateTypeData.STAGE_TYPE_NORMAL)
                continue;

            if (arrStageInfo[i].EPISODE >= nMaxEpisode)
            {
                if (nMaxEpisode != arrStageInfo[i].EPISODE)
                {
                    nMaxStage = 0;
                }

                nMaxEpisode = arrStageInfo[i].EPISODE;

                if (arrStageInfo[i].STAGE > nMaxStage)
                {
                    nMaxStage = arrStageInfo[i].STAGE;
                    tempData = arrStageInfo[i];
                }
            }
        }

        return tempData;
    }

    //! mainCharacterTreeIndex번호의 캐릭터가 가진 StageInfo중 nGrade/eStageType의 가장 마지막으로 클리어 한 스테이지를 가져옵니다.
    public StageInfoData GetLastClearEpisodeStage(int nGrade, eStageTemplateTypeData eStageType, int mainCharacterTreeIndex)
    {
        StageKeyContainer stageKeyContainer = GetStageKeyContainer(mainCharacterTreeIndex);
        if(stageKeyContainer == null)
            return null;

        List<StageInfoData> arrStageInfo = new List<StageInfoData>();
        stageKeyContainer.FillAllStageInfoAt(arrStageInfo);

        if (arrStageInfo.Count == 0)
            return null;

        StageInfoData tempData = null;

        int nMaxEpisode = 0;
        int nMaxStage = 0;

        for(int i = 0; i < arrStageInfo.Count; ++i)
        {
            if (arrStageInfo[i].TEMPLATE.STAGE_TYPE != eStageType)
                continue;

            // Same scan as the one-argument overload, narrowed to one stage type and to the grade
            // taken from each record's template.
            if (arrStageInfo[i].TEMPLATE.GRADE_ID != nGrade)
                continue;

            if (arrStageInfo[i].EPISODE >= nMaxEpisode)
            {
                if (nMaxEpisode != arrStageInfo[i].EPISODE)
                {
                    nMaxStage = 0;
                }

                nMaxEpisode = arrStageInfo[i].EPISODE;

                if (arrStageInfo[i].STAGE > nMaxStage)
                {
                    nMaxStage = arrStageInfo[i].STAGE;
                    tempData = arrStageInfo[i];
                }
            }
        }

        return tempData;
    }

    //! mainCharacterTreeIndex번호의 캐릭터가 가진 StageInfo중 eStageType의 가장 마지막으로 클리어 한 스테이지를 가져옵니다.
    public StageInfoData GetLastClearEpisodeStage(eStageTemplateTypeData eStageType, int mainCharacterTreeIndex)
    {
        StageKeyContainer stageKeyContainer = GetStageKeyContainer(mainCharacterTreeIndex);
        if(stageKeyContainer == null)
            return null;

        List<StageInfoData> arrStageInfo = new List<StageInfoData>();
        stageKeyContainer.FillAllStageInfoAt(arrStageInfo);

        if (arrStageInfo.Count == 0)
            return null;

        StageInfoData tempData = null;

        // Three-level maximum: grade first, then episode, then stage, with each lower level reset
        // when a higher one rises. Records (g1, e3, s2) then (g2, e1, s1) give g2 e1 s1, and a
        // record in the current grade with a lower episode is skipped.
        int nMaxGrade   = 0;
        int nMaxEpisode = 0;
        int nMaxStage   = 0;

        for(int i = 0; i < arrStageInfo.Count; ++i)
        {
            if(arrStageInfo[i].TEMPLATE.STAGE_TYPE != eStageType)
                continue;

            if(arrStageInfo[i].GRADE >= nMaxGrade)
            {
                if(nMaxGrade != arrStageInfo[i].GRADE)
                {
                    nMaxEpisode = 0;
                    nMaxStage = 0;
                }

                nMaxGrade = arrStageInfo[i].GRADE;

                if (arrStageInfo[i].EPISODE >= nMaxEpisode)
                {
                    if (nMaxEpisode != arrStageInfo[i].EPISODE)
                    {
                        nMaxStage = 0;
                    }

                    nMaxEpisode = arrStageInfo[i].EPISODE;

                    if (arrStageInfo[i].STAGE > nMaxStage)
                    {
                        nMaxStage = arrStageInfo[i].STAGE;
                        tempData = arrStageInfo[i];
                    }
                }
            }
        }

        return tempData;
    }

    //! mainCharacterTreeIndex번호의 캐릭터가 가진 StageInfo중 nGrade / nEpisode / eStageType에 해당하는 스테이지중 가장 마지막으로 클리어 한 스테이지를 가져옵니다.
    public StageInfoData GetLastClearStage(int nGrade, int nEpisode, eStageTemplateTypeData eStageType, int mainCharacterTreeIndex)
    {
        StageKeyContainer stageKeyContainer = GetStageKeyContainer(mainCharacterTreeIndex);
        if(stageKeyContainer == null)
            return null;

        // Only one grade and episode are searched, so only the stage number is compared; the list
        // comes from the bucket of the index as given.
        List<StageInfoData> arrStageInfo = stageKeyContainer.GetStageInfoList(nGrade, nEpisode);
        if(arrStageInfo == null || arrStageInfo.Count == 0)
            return null;

        StageInfoData tempData = null;

        int nMaxStage = 0;

        for(int i = 0; i < arrStageInfo.Count; ++i)
        {
            if (arrStageInfo[i].TEMPLATE.STAGE_TYPE != eStageType)
                continue;

            if (arrStageInfo[i].STAGE > nMaxStage)
            {
                nMaxStage = arrStageInfo[i].STAGE;
                tempData = arrStageInfo[i];
            }
        }

        return tempData;
    }

    public bool ProcessFastClearDataReset()
    {
          return false;
    }

    public bool ProcessGoblinSpawnDateReset()
    {
        return false;
    }
    // 고블린 사냥 이벤트에 사용되는 함수
    public bool CheckGoblinSpawnEvent(StageBaseTemplateData templateData, VirtualDatabase database = null)
    {
        if (templateData == null)
            return false;

        // The tree index comes from the passed database when one is given, otherwise from the
        // local user; an index of 0 ends the check with false.
        int selectTreeIndex = 0;
        if (database != null)
        {
            selectTreeIndex = database.User_Instance.SelectTreeIndex;
        }
        else
        {
            selectTreeIndex = UserManager.Instance.GetSelf().User_Instance.SelectTreeIndex;
        }

        if (selectTreeIndex == 0)
            return false;


        // The stage must already have a record, under the character's index or under bucket 0 for
        // shared stages; GetStageInfo is used, so no record is created here.
        StageInfoData data = GetStageInfo(templateData.GRADE_ID, templateData.EPISODE_ID,
                                    templateData.STAGE_ID, selectTreeIndex);
        if (data == null)
            return false;

        if (templateData.GOBLIN_PERCENT > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so the roll runs from 1 to
            // 100 and GOBLIN_PERCENT acts as a percent chance: 30 succeeds on rolls 1 to 30, 100
            // or more always succeeds, and 0 or below never rolls.
            int nPercent = UnityEngine.Random.Range(1, 101);
            if (templateData.GOBLIN_PERCENT >= nPercent)
                return true;
        }
        
        return false;
    }

    public override string ToString()
    {
        return System.String.Empty;
    }
}
