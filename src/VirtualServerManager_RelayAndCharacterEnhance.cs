using System.Collections.Generic;
using System;
using UnityEngine;
using Facebook.Unity;
using SimpleJSON;
using uLink;
using System.Text;
#if EDITOR_MODE
#endif

public partial class VirtualServerManager : UnityEngine.MonoBehaviour
{
	public bool SendRelayPacket(eTCP_MessageType messageType, JSONNode node)
	{
        switch (messageType)
        {
            case eTCP_MessageType.GUILD_INFO_REFRESH:
                BaseManager<GuildManager>.Instance.ProcessGuildServerLoginReturnPacket(DATA_BASE, node);
                break;
            case eTCP_MessageType.GUILD_SERVER_CONNECTED:
                if (_IsGuildPacketResultSucceed(node))
                {
                    BaseManager<GuildManager>.Instance.ProcessGuildServerLoginReturnPacket(DATA_BASE, node);
                    BaseManager<GuildManager>.Instance.SendGuildChatChannel(DATA_BASE);
                }
                break;
            case eTCP_MessageType.GUILD_FOUNDATION:
                if (_IsGuildPacketResultSucceed(node))
                {
                    int foundationCost = GuildSettings.GuildFoundationCostID;
                    int amountCost = GuildSettings.GuildFoundationCostAmount;

                    _DecreaseItemCount(foundationCost, amountCost, SydeRex_Log_WriteCnRLog.eSubReason.S_GUILD, 2);

                    m_BodyMaker.SetChangeItem(node);

                    bool bSentMessage = BaseManager<GuildManager>.Instance.ProcessFoundationReturnPacket(DATA_BASE, node);
                    if (bSentMessage)
                    {
                        BaseManager<GuildManager>.Instance.SendGuildChatChannel(DATA_BASE);
                    }
                }
                break;
            case eTCP_MessageType.GUILD_APPLY:
                bool bNotice = BaseManager<GuildManager>.Instance.ProcessGuildApplyReturnPacket(DATA_BASE, node);
                if (bNotice)
                {
                    BaseManager<GuildManager>.Instance.SendGuildChatChannel(DATA_BASE);
                }
                break;
            case eTCP_MessageType.GUILD_DONATE:
                if (_IsGuildPacketResultSucceed(node))
                {
                    int donateID = JSONDataStruct.GetDataInt(node, "D_I");

                    if (GuildSettings.DonateDictionary.ContainsKey(donateID))
                    {
                        GuildDonateTemplate donate = GuildSettings.DonateDictionary[donateID];

                        _DecreaseItemCount(donate.DonateItemTemplateID, (int)donate.DonateItemAmount, SydeRex_Log_WriteCnRLog.eSubReason.S_GUILD, 1);

                        for (int i = 0; i < donate.RewardID.Count; i++)
                        {
                            var userInfo = DATA_BASE.RepresentInfo_Instance;
                            var guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByName(userInfo.GuildName);

                            long rewardCount = donate.RewardAmount[i];
                            if (guildInfo != null)
                            {
                                if (donate.RewardID[i] == GuildSettings.GuildCrystalTemplateID)
                                {
                                    float bonusRate = BaseManager<GuildManager>.Instance.GetGuildSkillValue(guildInfo, eGuildSkillLineType.TYPE_GUILD_CRYSTAL_BONUS);
                                    rewardCount = Mathf.CeilToInt((donate.RewardAmount[i]) * (1.0f + (bonusRate * 0.01f)));
                                }
                            }

                            _IncreaseItemCount(donate.RewardID[i], (int)rewardCount, null, SydeRex_Log_WriteCnRLog.eAddReason.A_GUILD, 1);
                        }

                        m_BodyMaker.SetChangeItem(node);
                    }
                }
                break;
            case eTCP_MessageType.GUILD_SHRINE_CLAIM_REWARD:
                if (_IsGuildPacketResultSucceed(node))
                {
                    int itemShrineIndex = JSONDataStruct.GetDataInt(node, "INDEX");

                    GuildShrineRewardTemplate shrineTemplate = null;
                    GuildSettings.TryGetShrineData(itemShrineIndex, out shrineTemplate);

                    if (shrineTemplate != null)
                    {
                        PostTemplateData postTemplate = BaseManager<PostTemplateManager>.Instance.GetGuildShrinePostTemplate(shrineTemplate.RewardPostTemplateID);
                        if (postTemplate != null)
                        {
                            PostBoxInstanceData[] insertPostBoxIndex = null;
                            insertPostBoxIndex = DATA_BASE.PostBox_Instance.CreatePostBox(postTemplate, DATA_BASE, ePostReasonType.GuildShrineReward);
                        }
                    }
                }
                break;
            case eTCP_MessageType.GUILD_SKILL_RESET:
                if (_IsGuildPacketResultSucceed(node))
                {
                    int skillResetCostItemID = GuildSettings.SkillResetReq_TemplateID;
                    int amountCost = GuildSettings.SkillResetReq_ItemAmount;

                    _DecreaseItemCount(skillResetCostItemID, amountCost, SydeRex_Log_WriteCnRLog.eSubReason.S_GUILD, 3);

                    m_BodyMaker.SetChangeItem(node);
                }
                break;
            case eTCP_MessageType.GUILD_DISPERSE:
                if (_IsGuildPacketResultSucceed(node))
                {
                    DATA_BASE.RepresentInfo_Instance.InitGuildName();
                    BaseManager<GuildManager>.Instance.SendGuildChatChannel(DATA_BASE, true);
                }
                break;
            case eTCP_MessageType.GUILD_QUIT:
                if (_IsGuildPacketResultSucceed(node))
                {
                    DATA_BASE.RepresentInfo_Instance.InitGuildName();
                    BaseManager<GuildManager>.Instance.SendGuildChatChannel(DATA_BASE, true);
                }
                break;
            case eTCP_MessageType.GUILD_ACCEPT_APPLY:
                if (_IsGuildPacketResultSucceed(node))
                {
                    BaseManager<GuildManager>.Instance.SendGuildChatChannel(DATA_BASE);
                }
                break;
            
            default:
                break;
        }

        BaseManager<GameServerGuildManager>.Instance.GuildInfoUpdate(node);

        DATA_BASE.Save();
        m_TcpPublicHandler.Invoke(messageType, node);
        node.Dispose();
        return true;
    }

    private bool _IsGuildPacketResultSucceed(JSONNode node)
    {
        ePacketResult ePacket = ePacketResult.PACKET_RESULT_SUCCESSED;
        JSONObject jsonRootResult = null;
        if (JSONDataStruct.ContainsKey(node, "RESULT"))
        {
            jsonRootResult = JSONDataStruct.GetDataObject<JSONObject>(node, "RESULT");
            if (JSONDataStruct.ContainsKey(jsonRootResult, "PACKET_RESULT"))
            {
                ePacket = (ePacketResult)JSONDataStruct.GetDataInt(jsonRootResult, "PACKET_RESULT");
            }
        }

        if (ePacket == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            return true;
        }
        return false;
    }

    bool SendFutureReleased(eTCP_MessageType messageType, JSONNode node)
    {
        DicBody.Clear();

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_FUTURE_RELEASED);
        m_TcpPublicHandler.Invoke(messageType, DicBody);
        m_dicBody.Dispose();
        m_dicBody = JSONDataStruct.MakeDictionary();
        return true;
    }

	public void SendGift()
	{
		JSONObject dicBody = JSONDataStruct.MakeDictionary();

		m_BodyMaker.SetChangePostBox(dicBody);
		m_BodyMaker.SetPacketResult(dicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		m_TcpPublicHandler.Invoke(eTCP_MessageType.ECHO, dicBody);
		DATA_BASE.Save();
	}

	#region character

	bool _CharacterCreate(eTCP_MessageType messageType, JSONNode recvBody)
	{
		DicBody.Clear();

        int iTreeIndex = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_TREE_INDEX) as JSONNode);
        string szNickName = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
        if (!string.IsNullOrEmpty(szNickName))
        {
            DATA_BASE.User_Instance.VIEW_NICKNAME = szNickName;
        }

		//캐릭터는 중복생성 안된다.
        CharacterInstanceData kCharacterData = DATA_BASE.Character_Instance.GetCharacterData(iTreeIndex);
        if (kCharacterData != null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ALREADY_CHARACTER);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

		bool bIsMainCharacter = BaseManager<CharacterManager>.Instance.IsMainCharacter(iTreeIndex);
		if (bIsMainCharacter)
		{
			List<CharacterInstanceData> pList = DATA_BASE.Character_Instance.GetMainCharacterList();
			int iMainCharacterCount = 0;
			if (pList != null)
			{
				iMainCharacterCount = pList.Count;
			}
			stCharacterCreateBuy pBuy = new stCharacterCreateBuy();
			BaseManager<CharacterCreateManager>.Instance.GetCreateBuy(iMainCharacterCount, out pBuy);
			if (pBuy.ITEM_ID != 0 && pBuy.ITEM_COUNT != 0)
			{
				int iItemCount = DATA_BASE.Item_Instance.GetItemCount(pBuy.ITEM_ID);
				if (iItemCount < pBuy.ITEM_COUNT)
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
					m_TcpPublicHandler.Invoke(messageType, DicBody);
					return true;
				}
				_DecreaseItemCount(pBuy.ITEM_ID, pBuy.ITEM_COUNT);
			}

			AddCharacter( iTreeIndex, 1, out kCharacterData );

			#region 초기 스킬 삽입

			stCharacterCreateData kCreateData;
			if (BaseManager<CharacterCreateManager>.Instance.GetCreateData(iTreeIndex, out kCreateData))
			{
				DATA_BASE.Skill_Tree_Instance_Manager.AddSKillTreePointData(kCharacterData.UUID);
				for (int i = 0; i < kCreateData.LIST_INIT_SKILLID.Count; i++)
				{
					//스킬습득
					DATA_BASE.Skill_Tree_Instance_Manager.AddSkillTreeData(kCharacterData.UUID, kCreateData.LIST_INIT_SKILLID[i]);
					
					//스킬포인트삭감
					SkillTreePointData pointData = DATA_BASE.Skill_Tree_Instance_Manager.GetSkillTreePointData(kCharacterData.UUID);
					if (pointData != null)
					{
						pointData.USE_SKILL_POINT++;
					}
				}
			}
			#endregion

			#region 기본 설정 : 최초획득Troop을 출전Troop 슬롯에 넣는다.
			DATA_BASE.User_Instance.SelectTreeIndex = iTreeIndex;
			#endregion

			DATA_BASE.RepresentFresh = true; //메인캐릭터 설정을 위해 false -> true 변경
		}
		else
		{
			int iReqSoulCount = BaseManager<CharTreeManager>.Instance.GetReqSoulCount(iTreeIndex);
			int iSoulItemTemplateID = BaseManager<CharTreeManager>.Instance.GetSoulstoneID(iTreeIndex);

			int iItemCount = DATA_BASE.Item_Instance.GetItemCount(iSoulItemTemplateID);
			if (iItemCount < iReqSoulCount)
			{
				m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_SOULSTONE);
				m_TcpPublicHandler.Invoke(messageType, DicBody);
				return true;
			}

			_DecreaseItemCount(iSoulItemTemplateID, iReqSoulCount, SydeRex_Log_WriteCnRLog.eSubReason.None, 0, true);

			#region SydeRex - Use Soulstone
			if (HavanaGlobal.SERVER_MODE)
			{
				WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, iSoulItemTemplateID, iReqSoulCount);
			} 
			#endregion

			AddCharacter( iTreeIndex, 1, out kCharacterData );

			#region SydeRex - Add Summoner
			if (HavanaGlobal.SERVER_MODE && kCharacterData != null && !kCharacterData.IsMain)
			{
				ItemInstanceInfo pItemInfo = DATA_BASE.Item_Instance.GetItem(iSoulItemTemplateID);
				ServerInterfaces.GameLogManager.AddMasterLog(DATA_BASE, eMasterLogType.Get, kCharacterData, eMasterLogReasonCode.GetSummon, kCharacterData.Rank, 0, 0, 0, 0,
					iReqSoulCount, pItemInfo, null, null, null, null, null, null, 0, null, 0, string.Empty);
			}
			#endregion
		} // else (bIsMainCharacter)
		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetSelfUserInfo(DicBody, false);
		m_BodyMaker.SetChangeItem(DicBody);
		m_BodyMaker.SetChangeCharacter(DicBody);
		m_BodyMaker.SetChangeCharacterItem(DicBody);
		m_BodyMaker.SetChangeCharacterSkillTree(DicBody, kCharacterData.UUID);
		m_BodyMaker.SetSkillTreePoint(DicBody, kCharacterData.UUID);
        m_BodyMaker.SetChangeMission(DicBody);
		m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }

	bool _CharacterEnhance(eTCP_MessageType messageType, JSONNode recvBody)
	{
		DicBody.Clear();

		string szUUID = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
		JSONObject kEnhanceData = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TROOP_ENHANCE_DATA) as JSONObject;
		int iEnhanceGroup = 0;
		int iEnhanceCount = 0;
		if (kEnhanceData != null)
		{
			iEnhanceGroup = JSONDataStruct.GetDataInt(kEnhanceData, "GROUP");
			iEnhanceCount = JSONDataStruct.GetDataInt(kEnhanceData, "COUNT");
		}

		if (string.IsNullOrEmpty(szUUID))
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		CharacterInstanceData kCharData = DATA_BASE.Character_Instance.GetCharacterData(szUUID);
		if (kCharData == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		if (!kCharData.ContainsGroup(iEnhanceGroup))
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ENHANCE_GROUP_NUM);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		CharacterEnhanceTemplate pTemplate = kCharData.ENHANCE_TEMPLATE;
		if (pTemplate == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ENHANCE_DATA_ERROR);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}
		
		using (var poolContainer = RecycledObjectPool.GetContainer<List<CharacterEnhanceTemplate.stReinforceRequire>>())
		{
			var enhanceNodes = ((List<CharacterEnhanceTemplate.stReinforceRequire>)poolContainer);

			CharacterEnhanceTemplate.stReinforceRequire? kNextNode = null;
			bool bMasterRankUp = false;
			int iOriginLevel = kCharData.GetGroupLastLevel(iEnhanceGroup);
			
			int iCurLevel = 0;
			bool bHasGroupLevel = kCharData.TryGetGroupLevel(iEnhanceGroup, out iCurLevel);
			
			if (iEnhanceGroup == CharacterEnhanceTemplate.BIT_MAX)
			{
				if (pTemplate.IsRankUpSatisfied(kCharData.Rank, kCharData.ENHANCE_GROUP) == false)
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ENHANCE_NOT_ENOUGH_PRECEDENCE);
					m_TcpPublicHandler.Invoke(messageType, DicBody);
					return true;
				}

				kNextNode = pTemplate.GetRankUpNode(kCharData.Rank);
				if (kNextNode == null)
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ENHANCE_TEMPLATE);
					m_TcpPublicHandler.Invoke(messageType, DicBody);
					return true;
				}
				bMasterRankUp = true;
				enhanceNodes.Add(kNextNode.Value);
			}
			else
			{
				if (iEnhanceCount < 1)
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ENHANCE_INVALID_GROUP_COUNT);
					m_TcpPublicHandler.Invoke(messageType, DicBody);
					return true;
				}
				if (iCurLevel + iEnhanceCount > iOriginLevel)
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ENHANCE_GROUP_LEVEL_MAX);
					m_TcpPublicHandler.Invoke(messageType, DicBody);
					return true;
				}

				for (int i = iCurLevel; i < iCurLevel + iEnhanceCount; ++i)
				{
					if (!kCharData.ENHANCE_TEMPLATE.TryGetNodeAt(kCharData.Rank, iEnhanceGroup, i + 1, out kNextNode))
					{
						m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ENHANCE_TEMPLATE);
						m_TcpPublicHandler.Invoke(messageType, DicBody);
						return true;
					}
					enhanceNodes.Add(kNextNode.Value);
				}
			}
			
			int iAddZenny = 0;
			int iAddSoulStoneCount = 0;
			int iAddSoulStoneTemplateID = 0;
			using (var require_Item_Container = RecycledObjectPool.GetContainer<Dictionary<int, int>>())
			{
				var requireItemDict = (Dictionary<int, int>)require_Item_Container;

				for (int i = 0; i < enhanceNodes.Count; ++i)
				{
					var enhanceCostList = kCharData.ENHANCE_TEMPLATE.GetRequireForLevel(enhanceNodes[i].nRank, enhanceNodes[i].Group, enhanceNodes[i].Level);
					for (int j = 0; j < enhanceCostList.Count; ++j)
					{
						if (requireItemDict.ContainsKey(enhanceCostList[j].ItemID) == false)
						{
							requireItemDict.Add(enhanceCostList[j].ItemID, enhanceCostList[j].Count);
						}
						else
						{
							requireItemDict[enhanceCostList[j].ItemID] = requireItemDict[enhanceCostList[j].ItemID] + enhanceCostList[j].Count;
						}
					}
				}


				var itemInventory = DATA_BASE.Item_Instance;
				foreach (var kvPair in requireItemDict)
				{
					ItemInstanceInfo invenItem = itemInventory.GetItem(kvPair.Key);
					if (invenItem == null)
					{
						m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
						m_TcpPublicHandler.Invoke(messageType, DicBody);
						return true;
					}
					
					if (invenItem.Template == null)
					{
						m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
						m_TcpPublicHandler.Invoke(messageType, DicBody);
						return true;
					}

					if (invenItem.Count < kvPair.Value)
					{
						m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
						m_TcpPublicHandler.Invoke(messageType, DicBody);
						return true;
					}

					if (invenItem.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_SOUL_STONE)
					{
						iAddSoulStoneTemplateID = kvPair.Key;
						iAddSoulStoneCount = kvPair.Value;
					}
					if (invenItem.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY)
					{
						iAddZenny = kvPair.Value;
					}
				}


				foreach (var kvPair in requireItemDict)
				{
					ItemInstanceInfo itemData = DATA_BASE.Item_Instance.GetItem(kvPair.Key);
					if (itemData == null)
					{
						continue;
					}

					if (bMasterRankUp == true)
					{
						_DecreaseItemCount(kvPair.Key, kvPair.Value, SydeRex_Log_WriteCnRLog.eSubReason.S_MASTER, 1);
					}
					else
					{
						_DecreaseItemCount(kvPair.Key, kvPair.Value, SydeRex_Log_WriteCnRLog.eSubReason.None, 0);
					}
					#region SydeRex - Use Item
					if (HavanaGlobal.SERVER_MODE)
					{
						WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, kvPair.Key, kvPair.Value);
					} 
					#endregion
				}
			}
			if (bHasGroupLevel)
			{
				kCharData.SetGroupLevel(iEnhanceGroup, 0);
			}
			// 미션 적용
			DATA_BASE.Mission_Instance.ApplyCharacterEnhance(DATA_BASE.User_Instance.SelectTreeIndex, kCharData.CharacterTemplate.TEMPLATE_INDEX, kCharData.Rank, kCharData.AwakeningRank, kCharData.Rank, kCharData.AwakeningRank, kCharData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_GROUP), 1, DATA_BASE);
			if (bMasterRankUp == true)
			{
				if (!kCharData.SetGroupLevel(enhanceNodes[0].Group, 0))
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_MASTER_RANKUP);
					m_TcpPublicHandler.Invoke(messageType, DicBody);
					return true;
				}
			}
			else
			{
				if (!kCharData.SetGroupLevel(iEnhanceGroup, iCurLevel + iEnhanceCount))
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_MASTER_ENHANCEUP);
					m_TcpPublicHandler.Invoke(messageType, DicBody);
					return true;
				}
			}
			
			if (bMasterRankUp == true)
			{
				DATA_BASE.Mission_Instance.ApplyCharacterRankUP(DATA_BASE.User_Instance.SelectTreeIndex, kCharData.CharacterTemplate.TEMPLATE_INDEX, kCharData.Rank, kCharData.AwakeningRank, kCharData.Rank + 1, kCharData.AwakeningRank + 1, kCharData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_GROUP), 1, DATA_BASE);

				kCharData.Rank += 1;

				if (kCharData.DoesCharAnnounceRank())
				{
					_AnnounceMasterRankUp(DATA_BASE.User_Instance, kCharData);
				}

				if (HavanaGlobal.SERVER_MODE)
				{
					TempGuildJournal.InitData();

					TempGuildJournal.Type = eGuildJournalType.Master_Enhanced;
					TempGuildJournal.SubjectName = DATA_BASE.User_Instance.VIEW_NICKNAME;
					TempGuildJournal.Data_0 = kCharData.TreeIndex;
					TempGuildJournal.Data_1 = kCharData.Rank;
					TempGuildJournal.Time = System.DateTime.Now;
					BaseManager<GuildManager>.Instance.SendGuildJournal(DATA_BASE, TempGuildJournal);
				}
			}

			#region SydeRex - MasterLog
			if (HavanaGlobal.SERVER_MODE)
			{
				ItemInstanceInfo pItemInfo = DATA_BASE.Item_Instance.GetItem(iAddSoulStoneTemplateID);

				if (bMasterRankUp == true)
				{
					ServerInterfaces.GameLogManager.AddMasterLog(DATA_BASE, eMasterLogType.RankUp, kCharData, eMasterLogReasonCode.MasterEnhance, kCharData.Rank - 1,
						0, 0, 0, iAddZenny, iAddSoulStoneCount, pItemInfo, null, null, null, null, null, null, 0, null, 0, string.Empty);
				}
				else
				{
					ServerInterfaces.GameLogManager.AddMasterLog(DATA_BASE, eMasterLogType.RankUp, kCharData, eMasterLogReasonCode.MasterEnhance, kCharData.Rank,
						0, 0, 0, iAddZenny, iAddSoulStoneCount, pItemInfo, null, null, null, null, null, null, 0, null, 0, string.Empty);
				}
			} 
			#endregion

			if (DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(kCharData.TreeIndex))
			{
				DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();
			}

			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
			m_BodyMaker.SetChangeItem(DicBody);
			m_BodyMaker.SetChangeMission(DicBody);
			m_BodyMaker.SetChangeCharacter(DicBody);
			DicBody["PARAM_0"] = bMasterRankUp;
			m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_ENHANCE, DicBody);
			return true;
		}
	}

	bool _CharacterExEnhance(eTCP_MessageType messageType, JSONNode recvBody)
	{
		DicBody.Clear();

		string szUUID = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
		JSONObject kEnhanceData = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TROOP_EX_ENHANCE_DATA) as JSONObject;
		int iEnhanceGroup = 0;
		int iEnhanceCount = 0;

		if (kEnhanceData != null)
		{
			iEnhanceGroup = JSONDataStruct.GetDataInt(kEnhanceData, "GROUP");
			iEnhanceCount = JSONDataStruct.GetDataInt(kEnhanceData, "COUNT");
		}

		if (iEnhanceCount <= 0) 
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ENHANCE_INVALID_GROUP_DATA);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		if (string.IsNullOrEmpty(szUUID)) 
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		CharacterInstanceData kCharData = DATA_BASE.Character_Instance.GetCharacterData(szUUID);
		if (kCharData == null) 
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}
		
		if (!kCharData.ContainsExGroup(iEnhanceGroup)) 
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ENHANCE_INVALID_GROUP_DATA);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		CharacterEnhanceTemplate pTemplate = kCharData.EX_ENHANCE_TEMPLATE;
		if (pTemplate == null) 
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ENHANCE_DATA_ERROR);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		CharacterEnhanceTemplate.stReinforceRequire? kNextNode = null;
		List<int> lstLevels = null;
		int iCurLevel = 0;
		kCharData.TryGetExGroupLevel(iEnhanceGroup, out iCurLevel);
		int iNextLv = iCurLevel + iEnhanceCount;
		int iMaxLevel = pTemplate.GetExLimitLevel(kCharData.Rank, iEnhanceGroup);
		if( iMaxLevel <= iNextLv )
			iNextLv = iMaxLevel;

		if( iNextLv <= iCurLevel )
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ENHANCE_DATA_ERROR);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		if (!pTemplate.TryGetNodeNear(kCharData.Rank, iEnhanceGroup, iNextLv, out kNextNode, out lstLevels) )
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ENHANCE_DATA_ERROR);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		if( lstLevels == null || lstLevels.Count < 2 )
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ENHANCE_DATA_ERROR);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}
	
		using (var require_Item_Container = RecycledObjectPool.GetContainer<Dictionary<int, int>>())
		{
			var requireItemDict = (Dictionary<int, int>)require_Item_Container;

			// 하나의 capacity의 범위를 lstLevel[i-1]+1 ~ lstLevel[i] 이다. 현재레벨~최대차이 cap 에 포함하고 있는것만 체크한다.
			for( int i = 0; i < lstLevels.Count; ++i )
			{
				if( iCurLevel+1 >= lstLevels[i] )
					continue;	//안에 다 포함된 것.

				if( i == 0 )
					continue;	//Exception

				int iPrevCap = lstLevels[i-1];
				int iCapLv = lstLevels[i];
				if( iCurLevel+1 >= iPrevCap )
					iPrevCap = iCurLevel+1;
				if( iNextLv+1 <= iCapLv )
					iCapLv = iNextLv+1;

				int iSub = iCapLv - iPrevCap;		//iPrevCap~iCapLv 까지의 갯수 * (iPrevCap-1)의 capacity

				CharacterEnhanceTemplate.stReinforceRequire? kNode = null;
				if( pTemplate.TryGetNodeAt(kCharData.Rank, iEnhanceGroup, lstLevels[i-1], out kNode) )
				{
					List<int> v_itemId = kNode.Value.nRequireItemID;
					List<int> v_itemCount = kNode.Value.nRequireItemCount;
					if( v_itemId != null )
					{
						for( int j = 0; j < v_itemId.Count; ++j )
						{
							int iItemCount = 0;
							if( v_itemCount !=  null && v_itemCount.Count > j )
								iItemCount = v_itemCount[j] * iSub;

							if (requireItemDict.ContainsKey(v_itemId[j]) == false)
							{
								requireItemDict.Add(v_itemId[j], iItemCount);
							}
							else
							{
								requireItemDict[v_itemId[j]] = requireItemDict[v_itemId[j]] + iItemCount;
							}
						}
					}
				}
			}

			var itemInventory = DATA_BASE.Item_Instance;
			foreach (var kvPair in requireItemDict)
			{
				ItemInstanceInfo invenItem = itemInventory.GetItem(kvPair.Key);
				if (invenItem == null)
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
					m_TcpPublicHandler.Invoke(messageType, DicBody);
					return true;
				}
					
				if (invenItem.Template == null)
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
					m_TcpPublicHandler.Invoke(messageType, DicBody);
					return true;
				}

				if (invenItem.Count < kvPair.Value)
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
					m_TcpPublicHandler.Invoke(messageType, DicBody);
					return true;
				}
			}

			foreach (var kvPair in requireItemDict)
			{
				_DecreaseItemCount(kvPair.Key, kvPair.Value, SydeRex_Log_WriteCnRLog.eSubReason.None, 0);
			}
		}

		// 미션 적용
		DATA_BASE.Mission_Instance.ApplyCharacterEnhance(DATA_BASE.User_Instance.SelectTreeIndex, kCharData.CharacterTemplate.TEMPLATE_INDEX, kCharData.Rank, kCharData.AwakeningRank, kCharData.Rank, kCharData.AwakeningRank+1, kCharData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_GROUP), 1, DATA_BASE);

		if( !kCharData.SetExGroupLevel(iEnhanceGroup, iNextLv) )
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ENHANCE_INVALID_GROUP_DATA);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		// 거점전 퇴각 처리
		if (DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(kCharData.TreeIndex))
		{
			DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();
		}

		m_BodyMaker.SetChangeItem(DicBody);
		m_BodyMaker.SetChangeMission(DicBody);
		m_BodyMaker.SetChangeCharacter(DicBody);
		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EX_ENHANCE, DicBody);
		return true;
	}
	#endregion
}
