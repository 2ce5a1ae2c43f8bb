/*
 * Builds the reward packages and guild requests for the virtual server. Stage, first-clear,
 * goblin, gold dungeon and world boss wave rewards follow one path: a package id from a template
 * goes through ItemPackageManager.GetPackageItem into a list of item instances. That list goes to
 * _GetItemPackageProcess, which is told whether to send to the post box or grant directly, and the
 * direct path also writes the item log through _IndicateWriteItemReward. EXP rewards are added
 * straight to the characters of the selected camp, and emergency raids are opened by chance after
 * a chain of checks. Guild handlers clear DicBody and validate the packet, answering failures
 * through m_BodyMaker and m_TcpPublicHandler, and forward the request to the guild server only in
 * server mode.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public partial class VirtualServerManager : MonoBehaviour
{
    /// <summary>
    /// 스테이지 보상 패키지를 만든다.
    /// </summary>
    JSONObject _SetStageReward(StageBaseTemplateData templateData, eStageRewardSendType rewardSendType, List<stHotTimeEffectInfo> listHotTimeEffect, int nFixedTutorialStageReward = 0)
    {
        // A null template gives no package, so callers must handle a null result as well as an
        // empty roll.
        if (templateData == null)
            return null;

        // The character class array is passed to every package lookup in this method.
        var nCharacterArray = GetCharacterClassArray();

        List<ItemPackageInstance> lstPackageItem = new List<ItemPackageInstance>();

		// A fixed tutorial reward replaces the stage's own package entirely, and the hot time,
		// booster and guild bonuses below are never applied to it.
		if (nFixedTutorialStageReward > 0)
		{
			// The tutorial manager's list replaces the empty list created above.
			lstPackageItem = BaseManager<UITutorialManager>.Instance.GetPackageItem(nCharacterArray, nFixedTutorialStageReward);

			// The tutorial gold package is looked up by the same tutorial id and added once, at
			// count 1.
			ItemPackageInfo packageData = BaseManager<UITutorialManager>.Instance.GetStageClearGoldItemPackage(nFixedTutorialStageReward);
			if (packageData != null)
			{
				ItemPackageInstance item = BaseManager<ItemPackageManager>.Instance.MakeItemInstance(packageData, 1);
				if (item != null)
				{
					// Unlike the normal path, this adds the gold item without checking the list
					// for an item with the same DATA_ID.
					lstPackageItem.Add(item);
				}
			}
		}
		else
		{
	        // FindIndex returns -1 when no ITEM_COUNT hot time is active, so listHotTimeEffect
	        // must not be null on this path even when no hot time applies.
	        int idxTimeEffect = listHotTimeEffect.FindIndex(hotTimeEffect => hotTimeEffect.HOT_TIME_TYPE == (int)eHotTimeEffectType.ITEM_COUNT);

	        float fReward = 0;
	        // The item booster is looked up per stage type and is a percentage, like the hot time
	        // effect.
	        float boosterEffect = DATA_BASE.Booster_Manager.GetBoosterEffect(eBoosterCategory.E_BOOSTER_CATEGORY_ITEM, ((int)templateData.STAGE_TYPE));
	        if (idxTimeEffect != -1)
	        {
	            // Hot time and booster percentages are added before multiplying, not stacked. For
	            // example, a count of 2 with a 10% hot time and a 5% booster gives 2 × 1.15 = 2.3.
	            fReward = (templateData.STAGE_REWARD_ID_COUNT * (1f + ((listHotTimeEffect[idxTimeEffect].HOT_TIME_EFFECT * 0.01f) + (boosterEffect * 0.01f))));
	        }
	        else
	        {
	            // Without an item hot time only the booster applies. For example, a count of 2
	            // with a 5% booster gives 2 × 1.05 = 2.1.
	            fReward = (templateData.STAGE_REWARD_ID_COUNT * (1 + (boosterEffect * 0.01f)));
	        }

	        // The fractional part of the reward count is settled by chance. The count goes up by
	        // one when the fraction is above a draw from Random.Range(0, 1), and the cast below
	        // drops any fraction that is left. For example, 2.3 becomes 3 when the draw is below
	        // 0.3, which is about 30% of draws, and stays 2 otherwise. Whole numbers are never
	        // changed.
	        if ((fReward - (int)fReward) != 0f && (fReward - (int)fReward) > UnityEngine.Random.Range(0f, 1f))
	        {
	            fReward++;
	        }

			// The rounded count from the random step above is what is passed to the package lookup
			// as its count.
			lstPackageItem = BaseManager<ItemPackageManager>.Instance.GetPackageItem(templateData.STAGE_REWARD_ID, nCharacterArray, ((int)fReward));

			// The clear-gold item for the same reward id is looked up separately from the rolled
			// items and made with count 1.
			ItemPackageInfo packageInfo = BaseManager<ItemPackageManager>.Instance.GetStageClearGoldItemPackage(templateData.STAGE_REWARD_ID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
			if (packageInfo != null)
			{
				ItemPackageInstance item = BaseManager<ItemPackageManager>.Instance.MakeItemInstance(packageInfo, 1);
				if (item != null)
				{
					// bFind is set when any rolled item has the same DATA_ID as the gold item. The
					// loop keeps scanning after a match, which only costs time.
					bool	bFind = false;
					foreach (var iter in lstPackageItem)
					{
						if( iter.DATA_ID == item.DATA_ID)
						{
							bFind = true;
						}
					}
					
					// When the gold item was already rolled, it is not added again, and neither
					// the guild gold bonus nor the gold hot time below is applied.
					if( bFind == false )
					{
						// The guild bonus stays 0 without represent info, without a guild found by
						// that name, or on any stage type other than normal.
						int		nExpBonus = 0;
						if(DATA_BASE.RepresentInfo_Instance != null )
						{
							GuildInstanceInfo	guild = BaseManager<GuildManager>.Instance.GetGuildInfoByName( DATA_BASE.RepresentInfo_Instance.GuildName );
							if( guild != null && templateData.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_NORMAL )
							{
								// 길드의 골드 보너스
								float	fExpBonus = BaseManager<GuildManager>.Instance.GetGuildSkillValue( guild, eGuildSkillLineType.TYPE_MONEY_BONUS );
								// The bonus is taken from the base count before any hot time and
								// rounded up. For example, a count of 100 with a skill value of 15
								// gives 15, and 101 gives ceil(15.15) = 16.
								nExpBonus = Mathf.CeilToInt( item.COUNT * (fExpBonus * 0.01f) );
							}
						}
						
						// idxTimeEffect is reused, this time for the GOLD hot time.
						idxTimeEffect = listHotTimeEffect.FindIndex(hotTimeEffect => hotTimeEffect.HOT_TIME_TYPE == (int)eHotTimeEffectType.GOLD);
						
						if (idxTimeEffect != -1)
						{
							// The hot time scales the base count, the result is truncated, and
							// then the guild bonus is added unscaled. For example, 100 with a 50%
							// gold hot time and a bonus of 15 gives 150 + 15 = 165.
							item.COUNT = (int)((float)item.COUNT * (1f + (listHotTimeEffect[idxTimeEffect].HOT_TIME_EFFECT * 0.01f))) + nExpBonus;
							lstPackageItem.Add(item);
						}
						else
						{
							// Without a gold hot time only the guild bonus is added.
							item.COUNT = item.COUNT + nExpBonus;
							lstPackageItem.Add(item);
						}
					}
				}
			}
		}

        // Returns null when nothing was rolled. Otherwise the reward goes by the send type, to the
        // post box or the inventory, and the item log is written for the direct-grant path.
        if (lstPackageItem.Count > 0)
        {
			// The post reason depends on the template and is used by both send branches.
			ePostReasonType ePostReason = PostBoxInstanceData.GetPostReason(templateData);			
			
            JSONObject rewardPackage = null;
			if (rewardSendType == eStageRewardSendType.E_STAGE_REWARD_SEND_TYPE_POSTBOX)
			{
				// The post box path passes false and empty title, description and icon strings, so
				// the mail gets no custom text.
				rewardPackage = (JSONObject)_GetItemPackageProcess(lstPackageItem, false, false, string.Empty, string.Empty, string.Empty, SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY, SydeRex_Log_WriteCnRLog.GetA_PLAY_SubReason(templateData), ePostReason );
			}
			else
			{
				rewardPackage = (JSONObject)_GetItemPackageProcess(lstPackageItem, true, false, string.Empty, string.Empty, string.Empty, SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY, SydeRex_Log_WriteCnRLog.GetA_PLAY_SubReason(templateData), ePostReason );
				// The item log is written only when the reward is granted directly. The post box
				// path does not write it here.
				_IndicateWriteItemReward(rewardPackage, SydeRex_Log_WriteItemLog.eAddReason.A_PLAY, SydeRex_Log_WriteItemLog.GetA_PLAY_SubReason(templateData));
			}

            return rewardPackage;
        }

        return null;
    }

	/// <summary>
	/// 스테이지 최초 클리어 보상 패키지를 만듦
	/// </summary>
	public JSONObject _SetStageFirstReward(StageBaseTemplateData templateData, eStageRewardSendType rewardSendType, string strFristRewardTitle = "", string strFirstRewardDesc = "", string strFirstRewardIconName = "", SydeRex_Log_WriteCnRLog.eAddReason reason = SydeRex_Log_WriteCnRLog.eAddReason.None, int subReason = 0)
	{
		// A null template gives no first-clear package.
		if (templateData == null)
			return null;

		var nCharacterArray = GetCharacterClassArray();

		// 최초 보상
		List<ItemPackageInstance> lstPackageItem = null;
		// The first-clear package is always requested with count 1, and no hot time, booster or
		// guild bonus is applied.
		lstPackageItem = BaseManager<ItemPackageManager>.Instance.GetPackageItem(templateData.STAGE_FIRST_REWARD_ID, nCharacterArray, 1);

		JSONObject firstRewardPackage = null;
		// A null list still goes through to _GetItemPackageProcess. Only an empty list skips it
		// and returns null.
		if (lstPackageItem == null || lstPackageItem.Count > 0)
		{
			ePostReasonType ePostReason = PostBoxInstanceData.GetPostReason(templateData);

			if (rewardSendType == eStageRewardSendType.E_STAGE_REWARD_SEND_TYPE_POSTBOX)
			{
				// Only the post box path uses the caller's title, description and icon. The
				// caller's reason and subReason go to this call on both branches.
				firstRewardPackage = (JSONObject)_GetItemPackageProcess(lstPackageItem, false, false, strFristRewardTitle, strFirstRewardDesc, strFirstRewardIconName, reason, subReason, ePostReason, null, true );
			}
			else
			{
				firstRewardPackage = (JSONObject)_GetItemPackageProcess(lstPackageItem, true, false, string.Empty, string.Empty, string.Empty, reason, subReason, ePostReason, null, true);
                // The item log uses A_PLAY and the template's sub reason regardless of the reason
                // passed in.
                _IndicateWriteItemReward(firstRewardPackage, SydeRex_Log_WriteItemLog.eAddReason.A_PLAY, SydeRex_Log_WriteItemLog.GetA_PLAY_SubReason(templateData));
			}
		}

		return firstRewardPackage;
	}

    /// <summary>
    /// Set Stage Goblin Reward And Get Reward Package
    /// </summary>
    /// <param name="templateData">StageBaseTemplateData</param>
    /// <returns>Item Package JSONObject</returns>
    JSONObject _SetStageGoblinReward(StageBaseTemplateData templateData, eStageRewardSendType rewardSendType)
    {
        // A null template gives no goblin package.
        if (templateData == null)
            return null;

        var nCharacterArray = GetCharacterClassArray();

        // The goblin count is taken straight from the template, with no hot time, booster or
        // random rounding.
        List<ItemPackageInstance> lstGoblinPackage = BaseManager<ItemPackageManager>.Instance.GetPackageItem(templateData.GOBLIN_REWARD_ID, nCharacterArray, templateData.GOBLIN_REWARD_ID_COUNT);

        JSONObject goblinRewardPackage = null;
        // As with the first-clear reward, a null list proceeds and only an empty list returns
        // null.
        if (lstGoblinPackage == null || lstGoblinPackage.Count > 0)
        {
			if (rewardSendType == eStageRewardSendType.E_STAGE_REWARD_SEND_TYPE_POSTBOX)
            {
                // The post reason is fixed to GamePlay_Stage here instead of being derived from
                // the template.
                goblinRewardPackage = (JSONObject)_GetItemPackageProcess(lstGoblinPackage, false, false, string.Empty, string.Empty, string.Empty, SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY, SydeRex_Log_WriteCnRLog.GetA_PLAY_SubReason(templateData), ePostReasonType.GamePlay_Stage );
            }
			else
			{
				goblinRewardPackage = (JSONObject)_GetItemPackageProcess(lstGoblinPackage, true, false, string.Empty, string.Empty, string.Empty, SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY, SydeRex_Log_WriteCnRLog.GetA_PLAY_SubReason(templateData), ePostReasonType.GamePlay_Stage);
                // The item log is written only on the direct-grant path.
                _IndicateWriteItemReward(goblinRewardPackage, SydeRex_Log_WriteItemLog.eAddReason.A_PLAY, SydeRex_Log_WriteItemLog.GetA_PLAY_SubReason(templateData));
			}
        }

        return goblinRewardPackage;
    }

    /// <summary>
    /// 골드 던전 보상 패키지 생성
    /// </summary>
    /// <param name="templateData"></param>
    /// <returns></returns>
    JSONObject _SetGoldDungeonReward(StageBaseTemplateData templateData, eStageRewardSendType rewardSendType)
    {
        // A null template gives no gold dungeon package.
        if (templateData == null)
            return null;

        var nCharacterArray = GetCharacterClassArray();

        // The stage reward id and count are used unchanged here. This path has no bonuses and no
        // separate clear-gold lookup, unlike _SetStageReward.
        var lstStageClearGold = BaseManager<ItemPackageManager>.Instance.GetPackageItem(templateData.STAGE_REWARD_ID, nCharacterArray, templateData.STAGE_REWARD_ID_COUNT);

        JSONObject clearGoldPackage = null;
        if (lstStageClearGold == null || lstStageClearGold.Count > 0)
        {
			if (rewardSendType == eStageRewardSendType.E_STAGE_REWARD_SEND_TYPE_POSTBOX)
            {
                // Post box delivery is tagged GamePlay_GoldGoblin.
                clearGoldPackage = (JSONObject)_GetItemPackageProcess(lstStageClearGold, false, false, string.Empty, string.Empty, string.Empty, SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY, SydeRex_Log_WriteCnRLog.GetA_PLAY_SubReason(templateData), ePostReasonType.GamePlay_GoldGoblin );
            }
			else
			{
				clearGoldPackage = (JSONObject)_GetItemPackageProcess(lstStageClearGold, true, false, string.Empty, string.Empty, string.Empty, SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY, SydeRex_Log_WriteCnRLog.GetA_PLAY_SubReason(templateData), ePostReasonType.GamePlay_GoldGoblin);
                // The item log is written only on the direct-grant path.
                _IndicateWriteItemReward(clearGoldPackage, SydeRex_Log_WriteItemLog.eAddReason.A_PLAY, SydeRex_Log_WriteItemLog.GetA_PLAY_SubReason(templateData));
			}
        }

        return clearGoldPackage;
    }

	/// <summary>
	/// No template argument is taken. The log sub reasons below come from
	/// m_DataSet.m_BaseTemplateData, so the current stage template must be set before calling.
	/// </summary>
	public JSONObject _SetWorldBossInfinityWaveReward(int nWave, eStageRewardSendType rewardSendType)
	{			
		var nCharacterArray = GetCharacterClassArray();
		
		List<ItemPackageInstance>	lstPackageItem = new List<ItemPackageInstance>();
			
		// Wave reward data is looked up by wave number from the world boss manager.
		stWorldBossInfinityWaveRewardInfoData waveInfo = BaseManager<WorldBossManager>.Instance.WorldBossInfinityWaveRewardInfo.GetWorldBossWaveRewardInfo(nWave);
		
		// An empty package id leaves the list empty, so the method returns null.
		if (string.IsNullOrEmpty(waveInfo.REWARD_PACKAGE_ID) == false)
		{
			string strPackageId = waveInfo.REWARD_PACKAGE_ID;
			int nCount = waveInfo.REWARD_PACKAGE_ID_COUNT;
			
			lstPackageItem = BaseManager<ItemPackageManager>.Instance.GetPackageItem(strPackageId, nCharacterArray, nCount);
			
			ItemPackageInfo packageInfo = BaseManager<ItemPackageManager>.Instance.GetStageClearGoldItemPackage(strPackageId, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
			if (packageInfo != null)
			{
				ItemPackageInstance item = BaseManager<ItemPackageManager>.Instance.MakeItemInstance(packageInfo, 1);
				if (item != null)
				{
					bool	bFind = false;
					// This uses the same duplicate check as the stage reward, but the gold item
					// added here gets no guild or hot time bonus.
					foreach (var iter in lstPackageItem)
					{
						if( iter.DATA_ID == item.DATA_ID)
						{
							bFind = true;
						}
					}
					
					if( bFind == false )
					{
						lstPackageItem.Add(item);
					}
				}
			}
		}
		
		JSONObject rewardPackage = null;
		// A non-empty list is sent with post reason GamePlay_Worldboss.
		if (lstPackageItem == null || lstPackageItem.Count > 0)
		{
			if (rewardSendType == eStageRewardSendType.E_STAGE_REWARD_SEND_TYPE_POSTBOX)
			{
				rewardPackage = (JSONObject)_GetItemPackageProcess(lstPackageItem, false, false, string.Empty, string.Empty, string.Empty, SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY, SydeRex_Log_WriteCnRLog.GetA_PLAY_SubReason(m_DataSet.m_BaseTemplateData), ePostReasonType.GamePlay_Worldboss);
			}
			else
			{
				rewardPackage = (JSONObject)_GetItemPackageProcess(lstPackageItem, true, false, string.Empty, string.Empty, string.Empty, SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY, SydeRex_Log_WriteCnRLog.GetA_PLAY_SubReason(m_DataSet.m_BaseTemplateData), ePostReasonType.GamePlay_Worldboss);
                // The item log is written only on the direct-grant path.
                _IndicateWriteItemReward(rewardPackage, SydeRex_Log_WriteItemLog.eAddReason.A_PLAY, SydeRex_Log_WriteItemLog.GetA_PLAY_SubReason(m_DataSet.m_BaseTemplateData));
			}
		}
		
		return rewardPackage;
	}

    /// <summary>
    /// 스테이지 경험치 보상을 지급 함.
    /// </summary>
    /// <returns>실제 지급된 경험치양</returns>
    long _SetStageEXPReward(StageBaseTemplateData stageTemplateData, List<stHotTimeEffectInfo> listHotTimeEffect)
    {
        // Returns the EXP amount reported by _SetEXPReward, or 0 for a null template.
        if (stageTemplateData == null)
            return 0;

		if (string.IsNullOrEmpty(stageTemplateData.STAGE_REWARD_ID) == false)
		{
			string	strPackageId = stageTemplateData.STAGE_REWARD_ID;
			
			// The stage's reward package id is also the key for its EXP package, and the stage
			// type selects the booster and guild rules.
			return _SetEXPReward(strPackageId, listHotTimeEffect, (int)stageTemplateData.STAGE_TYPE);
		}
		
		return 0;
    }
	/// <summary>
	/// Grants wave EXP only when the grade matches the current stage template's GRADE_ID. Otherwise
	/// it returns 0 and grants nothing.
	/// </summary>
	long _SetWorldBossWaveEXPReward(int _StageGrade, int _Wave )
	{
		if( m_DataSet.m_BaseTemplateData == null)
		{
			return 0;
		}
		
		if( _StageGrade != m_DataSet.m_BaseTemplateData.GRADE_ID )
		{
			return 0;
		}
		
		string	strPackageId;

		// Wave reward data is looked up the same way as in _SetWorldBossInfinityWaveReward.
		stWorldBossInfinityWaveRewardInfoData waveInfo = BaseManager<WorldBossManager>.Instance.WorldBossInfinityWaveRewardInfo.GetWorldBossWaveRewardInfo( _Wave );
			
			
		if (string.IsNullOrEmpty(waveInfo.REWARD_PACKAGE_ID) == false)
		{
			strPackageId = waveInfo.REWARD_PACKAGE_ID;
			
			// The hot time list is borrowed from a pool and released when the using block ends,
			// including on the return inside it.
			using (var scopedListHotTimeEffect = RecycledObjectPool.GetContainer<List<stHotTimeEffectInfo>>())
			{
				var listHotTimeEffect = (List<stHotTimeEffectInfo>)scopedListHotTimeEffect;
				
				// IsHotTimeStage fills listHotTimeEffect through ref for the current template.
				// Only the filled list is used afterwards.
				bool bHotTimeStage = BaseManager<HotTimeManager>.Instance.IsHotTimeStage(m_DataSet.m_BaseTemplateData, ref listHotTimeEffect);
				
				return _SetEXPReward( strPackageId, listHotTimeEffect, (int)m_DataSet.m_BaseTemplateData.STAGE_TYPE);
			}
		}
		
		return 0;
	}

    /// <summary>
    /// 지정된 아이템 패키지의 보상을 반영함.
    /// </summary>
    /// <param name="packageID">패키지 아이디</param>
    /// <param name="listHotTimeEffect">핫타임 이펙트 리스트</param>
    /// <param name="stageType">스테이지 타입</param>
    /// <returns></returns>
    long _SetEXPReward(string packageID, List<stHotTimeEffectInfo> listHotTimeEffect, int stageType)
    {
        // An empty package id returns 0 before any character is touched.
        if (string.IsNullOrEmpty(packageID) == true)
            return 0;
		
		// The EXP package's DATA_ID_INT is used as the base EXP amount in the formulas below.
		ItemPackageInfo packageInfo = BaseManager<ItemPackageManager>.Instance.GetStageClearExpItemPackage(packageID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);

        long expReward = 0;

        if (packageInfo != null)
        {
            // The EXP item created here only holds the computed count, which is then copied into
            // expReward.
            ItemInstanceInfo expItem = BaseManager<ItemManager>.Instance.CreateExpItem();

            float boosterEffect = DATA_BASE.Booster_Manager.GetBoosterEffect(eBoosterCategory.E_BOOSTER_CATEGORY_EXP, stageType);
            int		nExpBonus = 0;
            if(DATA_BASE.RepresentInfo_Instance != null )
            {
				GuildInstanceInfo	guild = BaseManager<GuildManager>.Instance.GetGuildInfoByName( DATA_BASE.RepresentInfo_Instance.GuildName );
				// The guild EXP bonus applies only on normal stages, compared as the integer stage
				// type.
				if( guild != null && stageType == (int)eStageTemplateTypeData.STAGE_TYPE_NORMAL)
				{
					// 길드의 경험치 보너스
					float	fExpBonus = BaseManager<GuildManager>.Instance.GetGuildSkillValue( guild, eGuildSkillLineType.TYPE_EXP_BONUS );
					// The bonus is based on the base amount and rounded up. For example, a base of
					// 200 with a skill value of 10 gives 20.
					nExpBonus = Mathf.CeilToInt( packageInfo.DATA_ID_INT * (fExpBonus * 0.01f) );
				}
            }
            
            // An EXP hot time adds its percentage to the booster's before scaling.
            int idxTimeEffect = listHotTimeEffect.FindIndex(hotTimeEffect => hotTimeEffect.HOT_TIME_TYPE == (int)eHotTimeEffectType.EXP);
            if (idxTimeEffect == -1)
            {
                // Adding 0.49 before truncating rounds up only fractions of 0.51 or more. For
                // example, 201 × 1.05 = 211.05 becomes 211, and 211.6 would become 212.
                expItem.Count = (int)(packageInfo.DATA_ID_INT * (1f + (boosterEffect * 0.01f)) + 0.49f) + nExpBonus;
            }
            else
            {
                // For example, a base of 200 with a 20% hot time and a 5% booster gives 250 +
                // 0.49, truncated to 250, plus a guild bonus of 20 for 270.
                expItem.Count = (int)(packageInfo.DATA_ID_INT * (1f + (listHotTimeEffect[idxTimeEffect].HOT_TIME_EFFECT * 0.01f + (boosterEffect * 0.01f))) + 0.49f) + nExpBonus;
            }
            // expReward stays 0 when no EXP package exists. The method still continues but grants
            // nothing below.
            expReward = (long)expItem.Count;
        }

		// The camp chosen in m_DataSet decides who receives EXP. Without a camp, both slot lists
		// stay null and no one is added.
		CampDataInfo selectedCamp = DATA_BASE.SwapDataInfo.GetCamp(m_DataSet.m_selectedCamp, true);
		
		List < string > mainSlot = null;
		List < int > subSlot = null;
		
		if( selectedCamp != null)
		{
			subSlot = selectedCamp.GetAllSubSlots();
			mainSlot = selectedCamp.GetMainCharacter();
		}
		
		// The list of EXP receivers is pooled and released when the using block ends.
		using (var outContainerCharacterList = RecycledObjectPool.GetContainer<List<CharacterInstanceData>>())
		{
			var listExpGetList = (List<CharacterInstanceData>)outContainerCharacterList;

			CharacterInstanceData mainCharacter = null;
			
			// Only the first entry of the main slot list is used.
			if( mainSlot != null && mainSlot.Count > 0 )
			{
				mainCharacter = DATA_BASE.Character_Instance.GetCharacterData(mainSlot[0]);
				if (mainCharacter != null)
					listExpGetList.Add(mainCharacter);
			}
			
			if( subSlot != null )
			{
				// Sub slot characters that are missing from the character instance data are
				// skipped.
				for (int i = 0; i < subSlot.Count; ++i)
				{
					var slavePosition = subSlot[i];
					CharacterInstanceData slaveCharacter = DATA_BASE.Character_Instance.GetCharacterData(slavePosition);
					if (slaveCharacter != null)
						listExpGetList.Add(slaveCharacter);
				}
			}
			
			// The returned amount becomes 0 when the main character is already at max level, but
			// every listed character, including the main one, is still given expReward below.
			long	returnExp = expReward;
			if( mainCharacter != null && mainCharacter.LEVEL_DATA.IsMaxLevel( mainCharacter.LEVEL ) )
			{
				returnExp = 0;
			}
			
			// Each listed character receives the full expReward, not a share of it.
			if (expReward != 0)
			{
				for (int i = 0; i < listExpGetList.Count; ++i)
				{
					// The level before the gain is kept so level-up handling and logs can compare
					// against it.
					int beforeLevel = listExpGetList[i].LEVEL;
					long beforeExp = listExpGetList[i].EXP;
					// A true result from AddExp is handled as a level-up. The account level is
					// passed as an input to the gain.
					if (listExpGetList[i].AddExp(expReward, DATA_BASE.User_Instance.GetAccountLevel()))
					{
						// Character level-up effects are applied first, then the account-level
						// changes.
						DATA_BASE.ApplyCharacterLevelUp(listExpGetList[i], beforeLevel);
						DATA_BASE.ApplyChangesByAcountLevel();

						// Logs are written only in server mode. The main character gets hero logs
						// and the others get master logs.
						if (HavanaGlobal.SERVER_MODE)
						{
							if (listExpGetList[i].IsMain)
							{
								ServerInterfaces.GameLogManager.AddHeroLog(DATA_BASE, eHeroLogType.LevelUp, string.Empty, 0, expReward, string.Empty);
							}
							else
							{
								ServerInterfaces.GameLogManager.AddMasterLog(DATA_BASE, eMasterLogType.LevelUp, listExpGetList[i], GameLogEnum.GetMasterLogReason(stageType), listExpGetList[i].Rank,
										 expReward, beforeLevel, listExpGetList[i].AwakeningRank);
							}
						}
					}

					// A GetEXP log is written for every character, so a character that leveled up
					// gets both a LevelUp and a GetEXP entry.
					if (HavanaGlobal.SERVER_MODE)
					{
						if (listExpGetList[i].IsMain)
						{
							ServerInterfaces.GameLogManager.AddHeroLog(DATA_BASE, eHeroLogType.GetEXP, string.Empty, 0, expReward, string.Empty);
						}
						else
						{
							ServerInterfaces.GameLogManager.AddMasterLog(DATA_BASE, eMasterLogType.GetEXP, listExpGetList[i], GameLogEnum.GetMasterLogReason(stageType), listExpGetList[i].Rank, expReward, beforeLevel, listExpGetList[i].AwakeningRank );
						}
					}
				}
			}
			
			return returnExp;
		}
    }

    /// <summary>
    /// 스테이지 보상 긴급침공 돌입 오픈 시킴
    /// </summary>
    /// <param name="templateData"></param>
    /// <param name="bForceRegister"></param>
    /// <returns></returns>
    StageBaseTemplateData _CheckAndOpenEmergenceRaid(StageBaseTemplateData templateData, bool bForceRegister = false)
    {
        // Only normal stages can open an emergency raid, and a null template returns null.
        if (templateData == null || templateData.STAGE_TYPE != eStageTemplateTypeData.STAGE_TYPE_NORMAL)
            return null;

        //긴급 침공 돌입 조건 체크
        if (DATA_BASE.EmergenceRaid_Instance.CheckCondition(DATA_BASE) == false)
            return null;

        //긴급 침공 오픈 체크
        if (DATA_BASE.EmergenceRaid_Instance.CheckOpenable() == false)
            return null;

        //확률을 체크. ( 테스트 시 bForceRegister = true 로 사용하면 됨 )
        if (bForceRegister == false)
        {
            // The draw is a float from 0 to 100. For example, with EMERGENCE_RAID_PERCENT at 30
            // the raid opens when the draw is 30 or below, and returns null above that.
            float fRandomValue = UnityEngine.Random.Range(0.0f, 100.0f);
            if (fRandomValue > templateData.EMERGENCE_RAID_PERCENT)
                return null;
        }

        //스테이지 번호 1 ~ BOSS_COUNT 사이 랜덤
        int nStageId = UnityEngine.Random.Range(0, BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_TemplateData.BOSS_COUNT) + 1;

        //보스 레벨 다음것을 가져옴 ( 초기 값에서 업데이트 됨 )
        int nBossLevel = DATA_BASE.EmergenceRaid_Instance.GetNextBossLevel(nStageId);

        //돌입 스테이지 이벤트 긴급 침공으로 데이터 가져옴.
        StageBaseTemplateData emergenceStageData = BaseManager<StageTemplateManager>.Instance.GetStage(EmergenceRaid_Manager.StageGrade, nBossLevel, nStageId);
        // The register packet is sent with a callback, and the stage data is returned right away
        // without waiting for the registration result.
        if (emergenceStageData != null)
        {
            //레이드 등록 패킷.
            BaseManager<Client_EmergenceManager>.Instance.Send_RegistEmergenceInfo(DATA_BASE.PLAYER_ID, emergenceStageData, DATA_BASE.RepresentInfo_Instance, _EmergenceRegisterCallback);
        }

        // Returns null when no stage matches the grade, boss level and stage number.
        return emergenceStageData;
    }

    /// <summary>
    /// 긴급침공 강제 생성
    /// </summary>
    /// <param name="nStageId">스테이지 번호</param>
    /// <param name="nBossLevel">보스 레벨</param>
    public bool _MakeEmergenceRaid(int nStageId, int nBossLevel)
    {
        // Skips the condition, openable and chance checks of _CheckAndOpenEmergenceRaid and uses
        // the given stage number and boss level directly.
        StageBaseTemplateData emergenceStageData = BaseManager<StageTemplateManager>.Instance.GetStage(EmergenceRaid_Manager.StageGrade, nBossLevel, nStageId);
        if (emergenceStageData == null)
            return false;

        // DicBody is cleared and then filled with discovery data for this stage before the
        // register packet is sent.
        DicBody.Clear();
        m_BodyMaker.SetEmergenceRaidDiscovery(DicBody, emergenceStageData);
        //레이드 등록 패킷.
        BaseManager<Client_EmergenceManager>.Instance.Send_RegistEmergenceInfo(DATA_BASE.PLAYER_ID, emergenceStageData, DATA_BASE.RepresentInfo_Instance, _EmergenceRegisterCallback);
        // true means the stage was found and the request was sent, not that registration
        // succeeded.
        return true;
    }

    /// <summary>
    /// 남은 시간 조절 ( - 날림, + 더함 )
    /// </summary>
    /// <param name="strEmergenceUUID"></param>
    /// <param name="nAddTime"></param>
    public bool _SetEmergenceRaidTime(string strEmergenceUUID, int nAddTime)
    {
        // An empty UUID is rejected without sending anything.
        if (String.IsNullOrEmpty(strEmergenceUUID))
            return false;

        DicBody.Clear();
        // The time change is sent to the emergency manager, and the result arrives through the
        // list refresh callback.
        BaseManager<Client_EmergenceManager>.Instance.Send_Cheat_SetEmergenceTime(DATA_BASE.PLAYER_ID, strEmergenceUUID, nAddTime, _EmergenceRaidListRefreshComplete);
        return true;
    }

    /// <summary>
    /// 길드 정보 갱신 조회
    /// </summary>
    /// <param name="messageType"></param>
    /// <param name="node"></param>
    /// <returns></returns>
    public bool _GuildInfoRefresh(eTCP_MessageType messageType, JSONNode node)
    {
        // The guild handlers below share one pattern. They return false on the wrong message type,
        // and a true result means only that local checks passed. Outside server mode nothing is
        // forwarded.
        if (messageType != eTCP_MessageType.GUILD_INFO_REFRESH)
            return false;

        DicBody.Clear();

        if (HavanaGlobal.SERVER_MODE)
        {
            // The client node is forwarded unchanged as a string, routed by the player's current
            // guild name.
            ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_REQUEST_GUILD_INFO_REFRESH, node.ToString());
        }

        return true;
    }

    void _GuildConnect()
    {
        // Logs the current player in as a guild member through the guild manager.
        BaseManager<GuildManager>.Instance.LoginGuildMember(DATA_BASE);
    }

    bool _GuildFoundation(eTCP_MessageType messageType, JSONNode node)
    {
        if (messageType != eTCP_MessageType.GUILD_FOUNDATION)
            return false;

        DicBody.Clear();

        // Missing player, represent or account data is answered with PACKET_RESULT_INVALID_PACKET
        // through the public TCP handler.
        if (DATA_BASE == null || DATA_BASE.RepresentInfo_Instance == null || DATA_BASE.AccountInfo == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
            m_TcpPublicHandler(messageType, DicBody);
            return false;
        }

        // The emblem and guild name are read from the client node's TEMP fields.
        int nEmblemIndex = JSONDataStruct.GetDataInt(node, ePacket_BodyType_Client.TEMP_INTEGER_1);
        string strGuildName = JSONDataStruct.GetDataString(node, ePacket_BodyType_Client.TEMP_STRING_1);
        int nDatabaseIndex = DATA_BASE.AccountInfo.DatabaseIndex;

        // Any result other than success is sent back to the client as it is, and nothing goes to
        // the guild server.
        ePacketResult addResult = BaseManager<GuildMemberManager>.Instance.IsAbleFoundationGuild(nEmblemIndex, strGuildName, DATA_BASE.Item_Instance);
        if (addResult != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            m_BodyMaker.SetPacketResult(DicBody, addResult);
            m_TcpPublicHandler(messageType, DicBody);
            return false;
        }

        // A dedicated packet object carries the emblem, name, database index and represent info in
        // place of the raw node.
        FoundationPacketGameServerToGuildServer Data = new FoundationPacketGameServerToGuildServer();
        Data.emblemIndex = nEmblemIndex;
        Data.guildName = strGuildName;
        Data.dbIndex = nDatabaseIndex;
        Data.representInfo = DATA_BASE.RepresentInfo_Instance;

        if (HavanaGlobal.SERVER_MODE)
        {
            // Routing uses the new guild name from the request.
            ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, strGuildName, eGuildMessageType.TYPE_GUILD_FOUNDATION, Data.ToString());
        }
        return true;
    }

    public bool _GuildEmblemChange(eTCP_MessageType messageType, JSONNode node)
    {
        if (messageType != eTCP_MessageType.GUILD_EDIT_EMBLEM)
            return false;

        DicBody.Clear();

        // The emblem index is read from m_DataSet's stored packet data, while the raw node is what
        // gets forwarded.
        int nEmblemIndex = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_1) as JSONNode);

        GuildEmblemTemplate Data = new GuildEmblemTemplate();

        // The lookup only validates the index. An index with no emblem template is rejected with
        // PACKET_RESULT_EMBLEM_INVALID.
        if (GuildSettings.TryGetEmblem(nEmblemIndex, out Data) == false)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_EMBLEM_INVALID);
            m_TcpPublicHandler(messageType, DicBody);
            return false;
        }

        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_EMBLEM_CHANGE, node.ToString());
        }

        return true;
    }

    public bool _GuildNoticeChange(eTCP_MessageType messageType, JSONNode node)
    {
        if (messageType != eTCP_MessageType.GUILD_EDIT_NOTICE)
            return false;

        DicBody.Clear();

        // The notice is read as a string from the stored packet data.
        string strGuildNotice = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;

        // Notices at or above the limit are rejected. For example, with a limit of 100, a
        // 100-character notice fails and a 99-character one passes.
        if (GuildSettings.GuildNoticeStringLengthRestriction <= strGuildNotice.Length)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_GUILD_NOTICE_TOO_LONG);
            m_TcpPublicHandler(messageType, DicBody);
            return false;
        }

        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_NOTICE_CHANGE, node.ToString());
        }

        return true;
    }

    public bool _GuildQuit(eTCP_MessageType messageType, JSONNode node)
    {
        if (messageType != eTCP_MessageType.GUILD_QUIT)
            return false;

        DicBody.Clear();

        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_QUIT, node.ToString());
        }

        return true;
    }

    public bool _GuildJoinRuleChange(eTCP_MessageType messageType, JSONNode node)
    {
        if (messageType != eTCP_MessageType.GUILD_CHANGE_JOIN_RULE)
            return false;

        DicBody.Clear();

        int nJoinRule = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_1) as JSONNode);

        int nRequireCombatPower = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_2) as JSONNode);

        // Join rules outside 0 to 3 inclusive are rejected as invalid packets.
        if (0 > nJoinRule || 3 < nJoinRule)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
            m_TcpPublicHandler(messageType, DicBody);
            return false;
        }

        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_RULE_CHANGE, node.ToString());
        }

        return true;
    }

    public bool _GuildApplyAccept(eTCP_MessageType messageType, JSONNode node)
    {
        if (messageType != eTCP_MessageType.GUILD_ACCEPT_APPLY)
            return false;

        DicBody.Clear();

        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_APPLY_ACCEPT, node.ToString());
        }

        return true;
    }

    public bool _GuildApplyDeny(eTCP_MessageType messageType, JSONNode node)
    {
        if (messageType != eTCP_MessageType.GUILD_DENY_APPLY)
            return false;

        DicBody.Clear();

        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_APPLY_DENY, node.ToString());
        }

        return true;
    }

    public bool _GuildMemberRankChange(eTCP_MessageType messageType, JSONNode node)
    {
        if (messageType != eTCP_MessageType.GUILD_CHANGE_MEMBER_RANK)
            return false;

        DicBody.Clear();

        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_MEMBER_RANK_CHANGE, node.ToString());
        }

        return true;
    }

    public bool _GuildChangeLeader(eTCP_MessageType messageType, JSONNode node)
    {
        if (messageType != eTCP_MessageType.GUILD_CHANGE_LEADER)
            return false;

        DicBody.Clear();

        // The target player id comes from the stored packet data for this message type.
        string strTargetPlayerID = m_DataSet.GetPacketData(eTCP_MessageType.GUILD_CHANGE_LEADER, ePacket_BodyType_Client.TEMP_STRING_1) as string;

        DicBody.Add(ePacket_BodyType_Client.TEMP_STRING_1.ToString("F"), strTargetPlayerID);

        // A leader change is sent as a rank change that gives the target TYPE_RANK_1.
        DicBody.Add(ePacket_BodyType_Client.TEMP_INTEGER_1.ToString("F"), (int)eGuildMemberRank.TYPE_RANK_1);

        if (HavanaGlobal.SERVER_MODE)
        {
            // The rebuilt DicBody is forwarded instead of the client node.
            ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_MEMBER_RANK_CHANGE, DicBody.ToString());
        }

        return true;
    }

    public bool _GuildMemberBanish(eTCP_MessageType messageType, JSONNode node)
    {
        if (messageType != eTCP_MessageType.GUILD_BANISH_MEMBER)
            return false;

        DicBody.Clear();

        // The target player id is read the same way as in _GuildChangeLeader.
        string strTargetPlayerID = m_DataSet.GetPacketData(eTCP_MessageType.GUILD_BANISH_MEMBER, ePacket_BodyType_Client.TEMP_STRING_1) as string;

        DicBody.Add(ePacket_BodyType_Client.TEMP_STRING_1.ToString("F"), strTargetPlayerID);

        // Banishing is sent as the same rank-change message, giving the target the banished rank.
        DicBody.Add(ePacket_BodyType_Client.TEMP_INTEGER_1.ToString("F"), (int)eGuildMemberRank.TYPE_APPLICATION_BANISH);

        if (HavanaGlobal.SERVER_MODE)
        {
            // Like the leader change, the rebuilt DicBody is forwarded instead of the client node.
            ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_MEMBER_RANK_CHANGE, DicBody.ToString());
        }

        return true;
    }
}
