using System;
using System.Collections.Generic;
using Havana;
using SimpleJSON;
using uLink;
using UnityEngine;
using uZone;

public partial class VirtualServerManager : UnityEngine.MonoBehaviour
{
	private bool _CharacterRankUp(eTCP_MessageType messageType, JSONNode recvBody)
	{
		this.DicBody.Clear();
		string text = (string)this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
		if (string.IsNullOrEmpty(text))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		CharacterInstanceData characterData = this.m_DataBase.Character_Instance.GetCharacterData(text);
		if (characterData == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		string @string = characterData.CharacterTemplate.GetString(eCharacterTemplateDataType.ENHANCE_TABLE_ID);
		CharacterEnhanceTemplate characterEnhance = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterEnhance(@string);
		if (characterEnhance == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_ENHANCE_DATA_ERROR);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		if (characterEnhance.IsRankFullCheck(characterData.Rank))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_ENHANCE_MAX);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		this.DATA_BASE.Mission_Instance.ApplyCharacterRankUP(this.DATA_BASE.User_Instance.SelectTreeIndex, characterData.CharacterTemplate.TEMPLATE_INDEX, characterData.Rank, characterData.AwakeningRank, characterData.Rank + 1, characterData.AwakeningRank + 1, characterData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_GROUP), 1, this.DATA_BASE);
		characterData.Rank++;
		if (characterData.DoesCharAnnounceRank())
		{
			this._AnnounceMasterRankUp(this.DATA_BASE.User_Instance, characterData);
		}
		if (HavanaGlobal.SERVER_MODE)
		{
			this.TempGuildJournal.InitData();
			this.TempGuildJournal.Type = eGuildJournalType.Master_Enhanced;
			this.TempGuildJournal.SubjectName = this.DATA_BASE.User_Instance.VIEW_NICKNAME;
			this.TempGuildJournal.Data_0 = characterData.TreeIndex;
			this.TempGuildJournal.Data_1 = characterData.Rank;
			this.TempGuildJournal.Time = DateTime.Now;
			BaseManager<GuildManager>.Instance.SendGuildJournal(this.DATA_BASE, this.TempGuildJournal);
		}
		if (this.DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(characterData.TreeIndex))
		{
			this.DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();
		}
		this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		this.m_BodyMaker.SetChangeCharacter(this.DicBody, true);
		this.m_BodyMaker.SetChangeItem(this.DicBody, true);
		this.m_BodyMaker.SetChangeMission(this.DicBody, true);
		this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
		return true;
	}

	private bool _CharacterAwakeningRankUp(eTCP_MessageType messageType, JSONNode recvBody)
	{
		this.DicBody.Clear();
		string text = (string)this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
		if (string.IsNullOrEmpty(text))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		CharacterInstanceData characterData = this.m_DataBase.Character_Instance.GetCharacterData(text);
		if (characterData == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		if (characterData.AwakeningRank >= characterData.Rank)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_INVALID_CHARACTER_AWAKENING);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		string @string = characterData.CharacterTemplate.GetString(eCharacterTemplateDataType.AWAKENING_ENHANCE_TABLE_ID);
		CharacterEnhanceTemplate characterEnhance = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterEnhance(@string);
		if (characterEnhance == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_ENHANCE_DATA_ERROR);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		if (characterEnhance.IsMaxAwakeningRequireRank(characterData.AwakeningRank))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_AWAKENING_MAX);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		ItemInstance item_Instance = this.DATA_BASE.Item_Instance;
		CharacterEnhanceTemplate.stReinforceRequire? awakeningRequireRank = characterEnhance.GetAwakeningRequireRank(characterData.AwakeningRank);
		using (ContainerObject<List<string>> containerObject = RecycledObjectPool.GetContainer<List<string>>())
		{
			using (ContainerObject<List<int>> containerObject2 = RecycledObjectPool.GetContainer<List<int>>())
			{
				using (ContainerObject<List<int>> containerObject3 = RecycledObjectPool.GetContainer<List<int>>())
				{
					List<string> list = (List<string>)containerObject;
					List<int> list2 = (List<int>)containerObject2;
					List<int> list3 = (List<int>)containerObject3;
					if (awakeningRequireRank != null)
					{
						CharacterEnhanceTemplate.stReinforceRequire value = awakeningRequireRank.Value;
						List<int> nRequireItemID = value.nRequireItemID;
						List<int> nRequireItemCount = value.nRequireItemCount;
						if (nRequireItemID.Count != nRequireItemCount.Count)
						{
							this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
							this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
							return true;
						}
						int num = 0;
						for (int i = 0; i < nRequireItemID.Count; i++)
						{
							ItemInstanceInfo item = item_Instance.GetItem(nRequireItemID[i]);
							if (item == null)
							{
								this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
								this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
								return true;
							}
							if (item.Template == null)
							{
								this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
								this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
								return true;
							}
							if (item.Count < nRequireItemCount[i])
							{
								this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
								this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
								return true;
							}
							if (item.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY)
							{
								num = nRequireItemCount[i];
							}
						}
						for (int j = 0; j < nRequireItemID.Count; j++)
						{
							ItemInstanceInfo item2 = this.DATA_BASE.Item_Instance.GetItem(nRequireItemID[j]);
							if (item2 == null)
							{
								continue;
							}
							if (item2.Template.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY)
							{
								string text2 = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(item2.Template, eItemInfoDataType.NAME));
								if (!list.Contains(text2))
								{
									list.Add(text2);
									list2.Add(nRequireItemCount[j]);
								}
							}
							this._DecreaseItemCount(nRequireItemID[j], nRequireItemCount[j], SydeRex_Log_WriteCnRLog.eSubReason.None, 0, true);
							if (item2.Template.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY)
							{
								list3.Add(this.DATA_BASE.Item_Instance.GetItemCount(item2.TemplateID));
							}
							if (HavanaGlobal.SERVER_MODE)
							{
								this.WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, nRequireItemID[j], nRequireItemCount[j], string.Empty);
							}
						}
					}
					int awakeningRank = characterData.AwakeningRank;
					characterData.AwakeningRank++;
					this.DATA_BASE.Mission_Instance.ApplyCharacterAwakeningRankUP(this.DATA_BASE.User_Instance.SelectTreeIndex, characterData.CharacterTemplate.TEMPLATE_INDEX, characterData.Rank, characterData.AwakeningRank, characterData.Rank + 1, characterData.AwakeningRank + 1, characterData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_GROUP), 1, this.DATA_BASE);
					if (HavanaGlobal.SERVER_MODE)
					{
						string[] pMaterialItemArray = list.ToArray();
						int[] pMaterialItemValueArray = list2.ToArray();
						int[] pMaterialItemTotalValueArray = list3.ToArray();
						ServerInterfaces.GameLogManager.AddMasterLog(this.DATA_BASE, eMasterLogType.AwakeningRankUp, characterData, eMasterLogReasonCode.MasterAwakening, characterData.Rank, 0L, 0, awakeningRank, 0, 0, null, pMaterialItemArray, pMaterialItemValueArray, pMaterialItemTotalValueArray, null, null, null, 0L, null, 0, string.Empty);
					}
				}
			}
		}
		if (this.DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(characterData.TreeIndex))
		{
			this.DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();
		}
		if (characterData.DoesCharAnnounceAwaken())
		{
			this._AnnounceMasterAwakening(this.DATA_BASE.User_Instance, characterData);
		}
		this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		this.m_BodyMaker.SetChangeCharacter(this.DicBody, true);
		this.m_BodyMaker.SetChangeItem(this.DicBody, true);
		this.m_BodyMaker.SetChangeMission(this.DicBody, true);
		this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
		return true;
	}

	private bool _EquipItem(eTCP_MessageType messageType, JSONNode recvBody)
	{
		this.DicBody.Clear();
		string text = (string)this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
		string text2 = (string)this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID);
		if (string.IsNullOrEmpty(text))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM, this.DicBody);
			return true;
		}
		if (string.IsNullOrEmpty(text2))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM, this.DicBody);
			return true;
		}
		CharacterInstanceData characterData = this.m_DataBase.Character_Instance.GetCharacterData(text);
		ItemInstanceInfo item = this.m_DataBase.Item_Instance.GetItem(text2);
		if (characterData == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM, this.DicBody);
			return true;
		}
		if (item == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM, this.DicBody);
			return true;
		}
		List<ItemInstanceInfo> list = null;
		if (characterData.EquipItem(item, out list))
		{
			this.m_DataBase.Item_Instance.CheckAndRemoveItem(item, false);
			if (list != null)
			{
				for (int i = 0; i < list.Count; i++)
				{
					this.m_DataBase.Item_Instance.AddItem(list[i]);
				}
			}
			this.DATA_BASE.Mission_Instance.ApplyItemEquip(this.DATA_BASE.User_Instance.SelectTreeIndex, item.TemplateID, (int)item.Template.ItemType, (int)item.Template.ItemSubType, item.Template.ItemRank, item.ITEM_ENHANCE_LEVEL, item.ITEM_EX_ENHANCE_LEVEL, 1, this.DATA_BASE);
		}
		if (this.DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(text))
		{
			this.DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();
		}
		this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		this.m_BodyMaker.SetChangeCharacter(this.DicBody, true);
		this.m_BodyMaker.SetChangeItem(this.DicBody, true);
		this.m_BodyMaker.SetChangeMission(this.DicBody, true);
		this.m_BodyMaker.SetChangeCharacterItem(this.DicBody);
		this.m_BodyMaker.SetDeleteCharacterItem(this.DicBody);
		this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM, this.DicBody);
		return true;
	}

	private bool _EquipItemList(eTCP_MessageType messageType, JSONNode recvBody)
	{
		this.DicBody.Clear();
		string text = (string)this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
		JSONArray jSONArray = this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID_LIST) as JSONArray;
		using (RecycledObjectPool.GetContainer<Dictionary<string, object>>())
		{
			using (ContainerObject<List<ItemInstanceInfo>> containerObject = RecycledObjectPool.GetContainer<List<ItemInstanceInfo>>())
			{
				List<ItemInstanceInfo> list = (List<ItemInstanceInfo>)containerObject;
				if (jSONArray.Count == 0)
				{
					this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_LIST, this.DicBody);
					return true;
				}
				if (string.IsNullOrEmpty(text))
				{
					this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
					this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_LIST, this.DicBody);
					return true;
				}
				for (int i = 0; i < jSONArray.Count; i++)
				{
					string pUUID = (string)jSONArray[i];
					ItemInstanceInfo item = this.m_DataBase.Item_Instance.GetItem(pUUID);
					if (item == null)
					{
						this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
						this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_LIST, this.DicBody);
						return true;
					}
					list.Add(item);
				}
				CharacterInstanceData characterData = this.m_DataBase.Character_Instance.GetCharacterData(text);
				if (characterData == null)
				{
					this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
					this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_LIST, this.DicBody);
					return true;
				}
				foreach (ItemInstanceInfo item2 in list)
				{
					List<ItemInstanceInfo> list2 = null;
					if (characterData.EquipItem(item2, out list2))
					{
						this.m_DataBase.Item_Instance.CheckAndRemoveItem(item2, false);
						if (list2 != null)
						{
							for (int j = 0; j < list2.Count; j++)
							{
								this.m_DataBase.Item_Instance.AddItem(list2[j]);
							}
						}
						this.DATA_BASE.Mission_Instance.ApplyItemEquip(this.DATA_BASE.User_Instance.SelectTreeIndex, item2.TemplateID, (int)item2.Template.ItemType, (int)item2.Template.ItemSubType, item2.Template.ItemRank, item2.ITEM_ENHANCE_LEVEL, item2.ITEM_EX_ENHANCE_LEVEL, 1, this.DATA_BASE);
					}
				}
			}
			if (this.DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(text))
			{
				this.DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();
			}
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
			this.m_BodyMaker.SetChangeCharacter(this.DicBody, true);
			this.m_BodyMaker.SetChangeItem(this.DicBody, true);
			this.m_BodyMaker.SetChangeMission(this.DicBody, true);
			this.m_BodyMaker.SetChangeCharacterItem(this.DicBody);
			this.m_BodyMaker.SetDeleteCharacterItem(this.DicBody);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_LIST, this.DicBody);
			return true;
		}
	}

	private bool _UnequipItem(eTCP_MessageType messageType, JSONNode recvBody)
	{
		this.DicBody.Clear();
		string text = (string)this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
		string text2 = (string)this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID);
		if (string.IsNullOrEmpty(text))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM, this.DicBody);
			return true;
		}
		if (string.IsNullOrEmpty(text2))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM, this.DicBody);
			return true;
		}
		CharacterInstanceData characterData = this.m_DataBase.Character_Instance.GetCharacterData(text);
		ItemInstanceInfo itemInstanceInfo = null;
		if (characterData != null)
		{
			foreach (ItemInstanceInfo itemInstanceInfo2 in characterData.ListItemInfo)
			{
				if (itemInstanceInfo2.UUID == text2)
				{
					itemInstanceInfo = itemInstanceInfo2;
					break;
				}
			}
		}
		if (characterData == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM, this.DicBody);
			return true;
		}
		if (itemInstanceInfo == null || itemInstanceInfo.Template == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM, this.DicBody);
			return true;
		}
		if (this.m_DataBase.Item_Instance.GetRemainSlot(itemInstanceInfo.Template.RestrictCategory) < 1)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM, this.DicBody);
			return true;
		}
		itemInstanceInfo = characterData.UnEquipItem(itemInstanceInfo);
		if (itemInstanceInfo != null)
		{
			this.m_DataBase.Item_Instance.AddItem(itemInstanceInfo);
		}
		if (this.DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(text))
		{
			this.DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();
		}
		this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		this.m_BodyMaker.SetChangeCharacter(this.DicBody, true);
		this.m_BodyMaker.SetChangeItem(this.DicBody, true);
		this.m_BodyMaker.SetChangeCharacterItem(this.DicBody);
		this.m_BodyMaker.SetDeleteCharacterItem(this.DicBody);
		this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM, this.DicBody);
		return true;
	}

	private bool _EquipItemRuneAll(eTCP_MessageType messageType, JSONNode recvBody)
	{
		this.DicBody.Clear();
		string text = (string)this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
		if (string.IsNullOrEmpty(text))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE_ALL, this.DicBody);
			return true;
		}
		CharacterInstanceData characterData = this.m_DataBase.Character_Instance.GetCharacterData(text);
		if (characterData == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE_ALL, this.DicBody);
			return true;
		}
		JSONObject jSONObject = JSONDataStruct.GetDataObject<JSONObject>(recvBody, ePacket_BodyType_Client.EQUIP_RUNE_ALL.ToString());
		if (jSONObject == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		int num = 0;
		int num2 = 0;
		using (ContainerObject<List<ItemInstanceInfo>> containerObject = RecycledObjectPool.GetContainer<List<ItemInstanceInfo>>())
		{
			using (ContainerObject<Dictionary<int, ItemInstanceInfo>> containerObject2 = RecycledObjectPool.GetContainer<Dictionary<int, ItemInstanceInfo>>())
			{
				Dictionary<int, ItemInstanceInfo> dictionary = (Dictionary<int, ItemInstanceInfo>)containerObject2;
				List<ItemInstanceInfo> list = (List<ItemInstanceInfo>)containerObject;
				int num3 = 0;
				JSONObject jSONObject2 = JSONDataStruct.GetDataObject<JSONObject>(jSONObject, "DIC_CHANGE_RUNE");
				if (jSONObject2 == null)
				{
					this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
					this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
					return true;
				}
				foreach (KeyValuePair<string, JSONNode> keyValuePair in jSONObject2)
				{
					num3++;
					int integer = HavanaGlobal.GetInteger(keyValuePair.Key);
					string text2 = (string)keyValuePair.Value;
					ItemInstanceInfo itemInstanceInfo = this.DATA_BASE.Item_Instance.GetItem(text2);
					if (itemInstanceInfo == null)
					{
						itemInstanceInfo = characterData.GetPartItem(text2);
						if (itemInstanceInfo == null)
						{
							continue;
						}
					}
					if (!dictionary.ContainsKey(integer))
					{
						dictionary.Add(integer, itemInstanceInfo);
					}
				}
				if (num3 != dictionary.Count)
				{
					this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
					this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
					return true;
				}
				list = characterData.GetRuneItems();
				if (list != null)
				{
					for (int i = 0; i < list.Count; i++)
					{
						if (list[i] != null)
						{
							if (dictionary.ContainsKey(list[i].RUNE_SLOT))
							{
								if (dictionary[list[i].RUNE_SLOT] != null)
								{
									if (dictionary[list[i].RUNE_SLOT].UUID != list[i].UUID)
									{
										if (list[i].Template != null)
										{
											RuneItemTemplate runeItemTemplate = list[i].Template as RuneItemTemplate;
											if (runeItemTemplate != null)
											{
												num2 += runeItemTemplate.UnEquipPrice;
												num++;
											}
										}
									}
								}
							}
							else
							{
								if (list[i].Template != null)
								{
									RuneItemTemplate runeItemTemplate2 = list[i].Template as RuneItemTemplate;
									if (runeItemTemplate2 != null)
									{
										num2 += runeItemTemplate2.UnEquipPrice;
										num++;
									}
								}
							}
						}
					}
				}
				if (num > 0)
				{
					if (this.m_DataBase.Item_Instance.GetRemainSlot(eItemRestrictCategory.COMMON_RUNE) < characterData.GetUnEquipItemRuneCount() - num)
					{
						this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT);
						this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
						return true;
					}
					if (num2 > this.m_DataBase.Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY))
					{
						this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
						this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
						return true;
					}
				}
				List<ItemInstanceInfo> list2 = null;
				list2 = characterData.UnEquipItemRuneAll();
				if (list2 != null)
				{
					for (int j = 0; j < list2.Count; j++)
					{
						this.m_DataBase.Item_Instance.AddItem(list2[j]);
					}
				}
				foreach (KeyValuePair<int, ItemInstanceInfo> keyValuePair2 in dictionary)
				{
					ItemInstanceInfo pUnEquipItem = null;
					characterData.EquipItemRune(keyValuePair2.Value, keyValuePair2.Key, out pUnEquipItem);
					this.m_DataBase.Item_Instance.CheckAndRemoveItem(keyValuePair2.Value, false);
				}
			}
		}
		this._DecreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY, num2, SydeRex_Log_WriteCnRLog.eSubReason.S_RUNE, 3, true);
		if (this.DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(text))
		{
			this.DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();
		}
		this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		this.m_BodyMaker.SetChangeCharacter(this.DicBody, true);
		this.m_BodyMaker.SetChangeItem(this.DicBody, true);
		this.m_BodyMaker.SetChangeCharacterItem(this.DicBody);
		this.m_BodyMaker.SetDeleteCharacterItem(this.DicBody);
		this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE_ALL, this.DicBody);
		return true;
	}
}
