/*
 * Handles requests to raise a character's rank or awakening rank, to equip one item or a list of
 * items, to unequip an item, and to replace all of a character's runes at once. Each handler reads
 * its request fields from m_DataSet by message type, checks them, changes the character and item
 * instance data, and replies through m_TcpPublicHandler with the shared DicBody filled by
 * m_BodyMaker. Every handler clears DicBody first, because that one dictionary is reused for every
 * reply. A failed check is reported only as a packet result code, and the method still returns
 * true. After a successful change, a handler refreshes the arena defence team when the character
 * is a member of it.
 */
using System;
using System.Collections.Generic;
using Havana;
using SimpleJSON;
using uLink;
using UnityEngine;
using uZone;

public partial class VirtualServerManager : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Raises a character's rank by one, with no material cost in this method. Checks run in a
	/// fixed order and the first failure replies at once: missing UUID, unknown character, missing
	/// enhance table, then rank already full. Side effects come after all checks, so a rejected
	/// request leaves the character unchanged.
	/// </summary>
	private bool _CharacterRankUp(eTCP_MessageType messageType, JSONNode recvBody)
	{
		// DicBody is shared by every handler, so entries left over from the previous reply must be
		// removed before this one is built.
		this.DicBody.Clear();
		string characterUUID = (string)this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
		if (string.IsNullOrEmpty(characterUUID))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		CharacterInstanceData characterData = this.m_DataBase.Character_Instance.GetCharacterData(characterUUID);
		if (characterData == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		// The enhance table is chosen per character template, so characters from different
		// templates can have different rank caps.
		string enhanceTableID = characterData.CharacterTemplate.GetString(eCharacterTemplateDataType.ENHANCE_TABLE_ID);
		CharacterEnhanceTemplate characterEnhance = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterEnhance(enhanceTableID);
		if (characterEnhance == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_ENHANCE_DATA_ERROR);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		// IsRankFullCheck is given the rank the character has now, before the increment, so a
		// character at the cap is refused rather than pushed past it.
		if (characterEnhance.IsRankFullCheck(characterData.Rank))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_ENHANCE_MAX);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		// Mission progress is applied before Rank is incremented, so it receives the current rank
		// and current awakening rank plus each of them increased by one. For example, Rank 4 and
		// AwakeningRank 2 pass 4, 2, 5, 3.
		this.DATA_BASE.Mission_Instance.ApplyCharacterRankUP(this.DATA_BASE.User_Instance.SelectTreeIndex, characterData.CharacterTemplate.TEMPLATE_INDEX, characterData.Rank, characterData.AwakeningRank, characterData.Rank + 1, characterData.AwakeningRank + 1, characterData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_GROUP), 1, this.DATA_BASE);
		characterData.Rank++;
		// The announcement check runs after the increment, so it sees the new rank.
		if (characterData.DoesCharAnnounceRank())
		{
			this._AnnounceMasterRankUp(this.DATA_BASE.User_Instance, characterData);
		}
		// The guild journal entry is written only in server mode. TempGuildJournal is a reused
		// object, so InitData resets it before its fields are filled, and Data_1 carries the rank
		// after the increment.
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
		// The defence team is refreshed only when this character is one of its members, so the
		// team reflects the new rank.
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

	/// <summary>
	/// Raises a character's awakening rank by one. It first checks every required material, and
	/// only then spends any of them, so a request that fails a check spends nothing. The awakening
	/// rank may never reach the regular rank: the request is accepted only while AwakeningRank is
	/// below Rank.
	/// </summary>
	private bool _CharacterAwakeningRankUp(eTCP_MessageType messageType, JSONNode recvBody)
	{
		this.DicBody.Clear();
		string characterUUID = (string)this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
		if (string.IsNullOrEmpty(characterUUID))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		CharacterInstanceData characterData = this.m_DataBase.Character_Instance.GetCharacterData(characterUUID);
		if (characterData == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		// Precondition AwakeningRank < Rank. For example, Rank 3 with AwakeningRank 3 is refused,
		// while Rank 3 with AwakeningRank 2 goes on and ends at AwakeningRank 3.
		if (characterData.AwakeningRank >= characterData.Rank)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_INVALID_CHARACTER_AWAKENING);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		// Awakening reads a separate enhance table ID from the template, not the one that rank-up
		// uses.
		string awakeningTableID = characterData.CharacterTemplate.GetString(eCharacterTemplateDataType.AWAKENING_ENHANCE_TABLE_ID);
		CharacterEnhanceTemplate characterEnhance = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterEnhance(awakeningTableID);
		if (characterEnhance == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_ENHANCE_DATA_ERROR);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		// The cap check is given the awakening rank before the increment.
		if (characterEnhance.IsMaxAwakeningRequireRank(characterData.AwakeningRank))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_AWAKENING_MAX);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		ItemInstance itemInstance = this.DATA_BASE.Item_Instance;
		// The requirement is nullable. When no requirement exists for this awakening rank, the
		// whole material block is skipped and the rank still rises at no cost.
		CharacterEnhanceTemplate.stReinforceRequire? awakeningRequireRank = characterEnhance.GetAwakeningRequireRank(characterData.AwakeningRank);
		// The three lists are borrowed from RecycledObjectPool, and the using blocks return them
		// when the method leaves the scope, including on the early returns inside it.
		using (ContainerObject<List<string>> nameContainer = RecycledObjectPool.GetContainer<List<string>>())
		{
			using (ContainerObject<List<int>> countContainer = RecycledObjectPool.GetContainer<List<int>>())
			{
				using (ContainerObject<List<int>> remainContainer = RecycledObjectPool.GetContainer<List<int>>())
				{
					List<string> materialNames = (List<string>)nameContainer;
					List<int> materialCounts = (List<int>)countContainer;
					List<int> materialRemainCounts = (List<int>)remainContainer;
					if (awakeningRequireRank != null)
					{
						CharacterEnhanceTemplate.stReinforceRequire reinforceRequire = awakeningRequireRank.Value;
						List<int> nRequireItemID = reinforceRequire.nRequireItemID;
						List<int> nRequireItemCount = reinforceRequire.nRequireItemCount;
						// Item IDs and counts are matched by index. Lists of different lengths
						// cannot be paired, so the request is refused before any item is looked
						// up.
						if (nRequireItemID.Count != nRequireItemCount.Count)
						{
							this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
							this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
							return true;
						}
						int moneyCount = 0;
						// First pass, validation only. Each required item must exist, have a
						// template and be held in at least the required count. For example, a
						// requirement of 5 against 4 held replies NOT_ENOUGH_ITEM, and nothing has
						// been spent yet.
						for (int i = 0; i < nRequireItemID.Count; i++)
						{
							ItemInstanceInfo item = itemInstance.GetItem(nRequireItemID[i]);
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
								moneyCount = nRequireItemCount[i];
							}
						}
						// Second pass, which spends the materials. It runs only after every item
						// passed the first pass, so the null check here cannot reject part of the
						// way through.
						for (int j = 0; j < nRequireItemID.Count; j++)
						{
							ItemInstanceInfo materialItem = this.DATA_BASE.Item_Instance.GetItem(nRequireItemID[j]);
							if (materialItem == null)
							{
								continue;
							}
							// Money is spent like any other material, but it is left out of the
							// master log name, count and remain lists.
							if (materialItem.Template.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY)
							{
								string materialName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(materialItem.Template, eItemInfoDataType.NAME));
								// Names are deduplicated by display string. When two required IDs
								// share a name, only the first one's count is recorded.
								if (!materialNames.Contains(materialName))
								{
									materialNames.Add(materialName);
									materialCounts.Add(nRequireItemCount[j]);
								}
							}
							// Each requirement is deducted in full through _DecreaseItemCount
							// before the remaining count is read, so materialRemainCounts holds
							// the total left after this deduction.
							this._DecreaseItemCount(nRequireItemID[j], nRequireItemCount[j], SydeRex_Log_WriteCnRLog.eSubReason.None, 0, true);
							if (materialItem.Template.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY)
							{
								// The remaining count is looked up by template ID, so it covers
								// every stack of that template and not only the instance that was
								// deducted.
								materialRemainCounts.Add(this.DATA_BASE.Item_Instance.GetItemCount(materialItem.TemplateID));
							}
							if (HavanaGlobal.SERVER_MODE)
							{
								this.WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, nRequireItemID[j], nRequireItemCount[j], string.Empty);
							}
						}
					}
					// The pre-increment value is kept because the master log records both the old
					// awakening rank and, through characterData, the new one.
					int awakeningRank = characterData.AwakeningRank;
					characterData.AwakeningRank++;
					// Unlike rank-up, mission progress here is applied after the increment, so the
					// awakening rank it receives is already the new value.
					this.DATA_BASE.Mission_Instance.ApplyCharacterAwakeningRankUP(this.DATA_BASE.User_Instance.SelectTreeIndex, characterData.CharacterTemplate.TEMPLATE_INDEX, characterData.Rank, characterData.AwakeningRank, characterData.Rank + 1, characterData.AwakeningRank + 1, characterData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_GROUP), 1, this.DATA_BASE);
					if (HavanaGlobal.SERVER_MODE)
					{
						// The pooled lists are copied to arrays while they are still in scope,
						// before the using blocks hand them back to the pool.
						string[] pMaterialItemArray = materialNames.ToArray();
						int[] pMaterialItemValueArray = materialCounts.ToArray();
						int[] pMaterialItemTotalValueArray = materialRemainCounts.ToArray();
						ServerInterfaces.GameLogManager.AddMasterLog(this.DATA_BASE, eMasterLogType.AwakeningRankUp, characterData, eMasterLogReasonCode.MasterAwakening, characterData.Rank, 0L, 0, awakeningRank, 0, 0, null, pMaterialItemArray, pMaterialItemValueArray, pMaterialItemTotalValueArray, null, null, null, 0L, null, 0, string.Empty);
					}
				}
			}
		}
		// The defence team refresh and the announcement check both run after the increment, so
		// they see the new awakening rank.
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

	/// <summary>
	/// Equips one inventory item on a character. Both UUIDs are checked for emptiness, then both
	/// are looked up, and only then are the results checked, so an unknown character is reported
	/// before an unknown item. The reply is always sent under CHARACTER_EQUIP_ITEM, whatever
	/// messageType was passed in.
	/// </summary>
	private bool _EquipItem(eTCP_MessageType messageType, JSONNode recvBody)
	{
		this.DicBody.Clear();
		string characterUUID = (string)this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
		string itemUUID = (string)this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID);
		if (string.IsNullOrEmpty(characterUUID))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM, this.DicBody);
			return true;
		}
		if (string.IsNullOrEmpty(itemUUID))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM, this.DicBody);
			return true;
		}
		CharacterInstanceData characterData = this.m_DataBase.Character_Instance.GetCharacterData(characterUUID);
		ItemInstanceInfo item = this.m_DataBase.Item_Instance.GetItem(itemUUID);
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
		List<ItemInstanceInfo> unequippedItems = null;
		// EquipItem reports whether the item was equipped and hands back any items it displaced.
		// When it returns false, the inventory and mission updates are skipped, but the reply
		// below still carries success.
		if (characterData.EquipItem(item, out unequippedItems))
		{
			// The newly equipped item leaves the inventory, and each displaced item is added back
			// to it, so an item is held either by the character or by the inventory.
			this.m_DataBase.Item_Instance.CheckAndRemoveItem(item, false);
			if (unequippedItems != null)
			{
				for (int i = 0; i < unequippedItems.Count; i++)
				{
					this.m_DataBase.Item_Instance.AddItem(unequippedItems[i]);
				}
			}
			// Mission progress uses the equipped item's template type, subtype, rank and both
			// enhance levels, and counts one equip.
			this.DATA_BASE.Mission_Instance.ApplyItemEquip(this.DATA_BASE.User_Instance.SelectTreeIndex, item.TemplateID, (int)item.Template.ItemType, (int)item.Template.ItemSubType, item.Template.ItemRank, item.ITEM_ENHANCE_LEVEL, item.ITEM_EX_ENHANCE_LEVEL, 1, this.DATA_BASE);
		}
		// Defence team membership is checked here by character UUID, while the rank handlers check
		// it by TreeIndex.
		if (this.DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(characterUUID))
		{
			this.DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();
		}
		this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		this.m_BodyMaker.SetChangeCharacter(this.DicBody, true);
		this.m_BodyMaker.SetChangeItem(this.DicBody, true);
		this.m_BodyMaker.SetChangeMission(this.DicBody, true);
		// Besides the general change flags, the reply carries the character item changes and
		// deletions that m_BodyMaker records.
		this.m_BodyMaker.SetChangeCharacterItem(this.DicBody);
		this.m_BodyMaker.SetDeleteCharacterItem(this.DicBody);
		this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM, this.DicBody);
		return true;
	}

	/// <summary>
	/// Equips several inventory items on one character in list order. Every UUID is resolved before
	/// the character is touched, so one unknown item rejects the whole batch and nothing is
	/// equipped.
	/// </summary>
	private bool _EquipItemList(eTCP_MessageType messageType, JSONNode recvBody)
	{
		this.DicBody.Clear();
		string characterUUID = (string)this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
		JSONArray itemUUIDList = this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID_LIST) as JSONArray;
		using (RecycledObjectPool.GetContainer<Dictionary<string, object>>())
		{
			using (ContainerObject<List<ItemInstanceInfo>> containerObject = RecycledObjectPool.GetContainer<List<ItemInstanceInfo>>())
			{
				List<ItemInstanceInfo> itemsToEquip = (List<ItemInstanceInfo>)containerObject;
				// An empty list replies at once with DicBody still empty, because no result code
				// has been set yet.
				if (itemUUIDList.Count == 0)
				{
					this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_LIST, this.DicBody);
					return true;
				}
				if (string.IsNullOrEmpty(characterUUID))
				{
					this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
					this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_LIST, this.DicBody);
					return true;
				}
				for (int i = 0; i < itemUUIDList.Count; i++)
				{
					// Items are looked up only in the inventory, so an item the character already
					// wears counts as unknown.
					string pUUID = (string)itemUUIDList[i];
					ItemInstanceInfo item = this.m_DataBase.Item_Instance.GetItem(pUUID);
					if (item == null)
					{
						this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
						this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_LIST, this.DicBody);
						return true;
					}
					itemsToEquip.Add(item);
				}
				// The character is looked up only after every item has been resolved, so an
				// unknown item is reported before an unknown character.
				CharacterInstanceData characterData = this.m_DataBase.Character_Instance.GetCharacterData(characterUUID);
				if (characterData == null)
				{
					this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
					this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_LIST, this.DicBody);
					return true;
				}
				// Items are equipped one at a time. A later item can displace an earlier one from
				// the same request, and the displaced item then goes back to the inventory.
				foreach (ItemInstanceInfo itemToEquip in itemsToEquip)
				{
					List<ItemInstanceInfo> unequippedItems = null;
					if (characterData.EquipItem(itemToEquip, out unequippedItems))
					{
						this.m_DataBase.Item_Instance.CheckAndRemoveItem(itemToEquip, false);
						if (unequippedItems != null)
						{
							for (int j = 0; j < unequippedItems.Count; j++)
							{
								this.m_DataBase.Item_Instance.AddItem(unequippedItems[j]);
							}
						}
						this.DATA_BASE.Mission_Instance.ApplyItemEquip(this.DATA_BASE.User_Instance.SelectTreeIndex, itemToEquip.TemplateID, (int)itemToEquip.Template.ItemType, (int)itemToEquip.Template.ItemSubType, itemToEquip.Template.ItemRank, itemToEquip.ITEM_ENHANCE_LEVEL, itemToEquip.ITEM_EX_ENHANCE_LEVEL, 1, this.DATA_BASE);
					}
				}
			}
			if (this.DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(characterUUID))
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

	/// <summary>
	/// Moves one equipped item from a character back into the inventory. The item is searched for
	/// only among the character's equipped items, so a UUID that belongs to an inventory item is
	/// reported as unknown.
	/// </summary>
	private bool _UnequipItem(eTCP_MessageType messageType, JSONNode recvBody)
	{
		this.DicBody.Clear();
		string characterUUID = (string)this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
		string itemUUID = (string)this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID);
		if (string.IsNullOrEmpty(characterUUID))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM, this.DicBody);
			return true;
		}
		if (string.IsNullOrEmpty(itemUUID))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM, this.DicBody);
			return true;
		}
		CharacterInstanceData characterData = this.m_DataBase.Character_Instance.GetCharacterData(characterUUID);
		ItemInstanceInfo itemInstanceInfo = null;
		// The search is skipped when the character is missing, and the null check below then
		// reports UNKNOWN_CHARACTER.
		if (characterData != null)
		{
			foreach (ItemInstanceInfo equippedItem in characterData.ListItemInfo)
			{
				if (equippedItem.UUID == itemUUID)
				{
					itemInstanceInfo = equippedItem;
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
		// A template is required because the free slot check below needs its RestrictCategory.
		if (itemInstanceInfo == null || itemInstanceInfo.Template == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM, this.DicBody);
			return true;
		}
		// The inventory category that matches the item must have at least one free slot, or the
		// item stays equipped and NOT_ENOUGH_ITEM_SLOT is returned.
		if (this.m_DataBase.Item_Instance.GetRemainSlot(itemInstanceInfo.Template.RestrictCategory) < 1)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM, this.DicBody);
			return true;
		}
		// UnEquipItem returns the item it removed. A null return adds nothing to the inventory,
		// and the reply still reports success.
		itemInstanceInfo = characterData.UnEquipItem(itemInstanceInfo);
		if (itemInstanceInfo != null)
		{
			this.m_DataBase.Item_Instance.AddItem(itemInstanceInfo);
		}
		if (this.DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(characterUUID))
		{
			this.DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();
		}
		// No mission change flag is set here, unlike the equip handlers.
		this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		this.m_BodyMaker.SetChangeCharacter(this.DicBody, true);
		this.m_BodyMaker.SetChangeItem(this.DicBody, true);
		this.m_BodyMaker.SetChangeCharacterItem(this.DicBody);
		this.m_BodyMaker.SetDeleteCharacterItem(this.DicBody);
		this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM, this.DicBody);
		return true;
	}

	/// <summary>
	/// Replaces all of a character's runes with a requested mapping from slot to rune. It resolves
	/// the request, prices each current rune that will be removed, checks slots and money, then
	/// unequips every rune, equips the requested ones and charges the price. Every check comes
	/// before the first change, so a rejected request changes nothing.
	/// </summary>
	private bool _EquipItemRuneAll(eTCP_MessageType messageType, JSONNode recvBody)
	{
		this.DicBody.Clear();
		string characterUUID = (string)this.m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
		if (string.IsNullOrEmpty(characterUUID))
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE_ALL, this.DicBody);
			return true;
		}
		CharacterInstanceData characterData = this.m_DataBase.Character_Instance.GetCharacterData(characterUUID);
		if (characterData == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			this.m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE_ALL, this.DicBody);
			return true;
		}
		// The payload is read straight from recvBody under the EQUIP_RUNE_ALL key, not through
		// m_DataSet like the other fields.
		JSONObject equipRuneAll = JSONDataStruct.GetDataObject<JSONObject>(recvBody, ePacket_BodyType_Client.EQUIP_RUNE_ALL.ToString());
		if (equipRuneAll == null)
		{
			this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
			this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
			return true;
		}
		int unequipCount = 0;
		int unequipPrice = 0;
		using (ContainerObject<List<ItemInstanceInfo>> runeListContainer = RecycledObjectPool.GetContainer<List<ItemInstanceInfo>>())
		{
			using (ContainerObject<Dictionary<int, ItemInstanceInfo>> runeSlotContainer = RecycledObjectPool.GetContainer<Dictionary<int, ItemInstanceInfo>>())
			{
				Dictionary<int, ItemInstanceInfo> runesBySlot = (Dictionary<int, ItemInstanceInfo>)runeSlotContainer;
				List<ItemInstanceInfo> currentRunes = (List<ItemInstanceInfo>)runeListContainer;
				int requestCount = 0;
				JSONObject changeRunes = JSONDataStruct.GetDataObject<JSONObject>(equipRuneAll, "DIC_CHANGE_RUNE");
				if (changeRunes == null)
				{
					this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
					this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
					return true;
				}
				// Each key in DIC_CHANGE_RUNE is a slot number as a string, and each value is a
				// rune UUID. A rune is searched for in the inventory first and then among the
				// character's equipped parts, so a rune can also be moved from one slot to
				// another.
				foreach (KeyValuePair<string, JSONNode> keyValuePair in changeRunes)
				{
					requestCount++;
					int runeSlot = HavanaGlobal.GetInteger(keyValuePair.Key);
					string runeUUID = (string)keyValuePair.Value;
					ItemInstanceInfo itemInstanceInfo = this.DATA_BASE.Item_Instance.GetItem(runeUUID);
					if (itemInstanceInfo == null)
					{
						itemInstanceInfo = characterData.GetPartItem(runeUUID);
						if (itemInstanceInfo == null)
						{
							continue;
						}
					}
					// Only the first rune for a slot is kept. A duplicate slot or an unresolved
					// UUID leaves runesBySlot smaller than requestCount.
					if (!runesBySlot.ContainsKey(runeSlot))
					{
						runesBySlot.Add(runeSlot, itemInstanceInfo);
					}
				}
				// Every requested entry must have become its own slot entry. For example, 3
				// entries with one unknown UUID give 2 slot entries against a requestCount of 3,
				// and the request is refused.
				if (requestCount != runesBySlot.Count)
				{
					this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
					this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
					return true;
				}
				// This replaces the pooled list with the list that GetRuneItems returns, so the
				// pooled container stays empty and is only returned to the pool.
				currentRunes = characterData.GetRuneItems();
				if (currentRunes != null)
				{
					for (int i = 0; i < currentRunes.Count; i++)
					{
						if (currentRunes[i] != null)
						{
							// A current rune is charged its UnEquipPrice when its slot will hold a
							// different UUID, or when its slot is not in the request at all. A
							// rune that is requested again in its own slot is free. For example,
							// current runes A in slot 1 and B in slot 2, with a request of slot 1
							// to A and slot 2 to C, charge only B's price, so unequipCount is 1.
							if (runesBySlot.ContainsKey(currentRunes[i].RUNE_SLOT))
							{
								if (runesBySlot[currentRunes[i].RUNE_SLOT] != null)
								{
									if (runesBySlot[currentRunes[i].RUNE_SLOT].UUID != currentRunes[i].UUID)
									{
										if (currentRunes[i].Template != null)
										{
											RuneItemTemplate runeItemTemplate = currentRunes[i].Template as RuneItemTemplate;
											if (runeItemTemplate != null)
											{
												unequipPrice += runeItemTemplate.UnEquipPrice;
												unequipCount++;
											}
										}
									}
								}
							}
							else
							{
								if (currentRunes[i].Template != null)
								{
									RuneItemTemplate runeItemTemplate = currentRunes[i].Template as RuneItemTemplate;
									if (runeItemTemplate != null)
									{
										unequipPrice += runeItemTemplate.UnEquipPrice;
										unequipCount++;
									}
								}
							}
						}
					}
				}
				// The slot and money checks run only when at least one rune will be charged. When
				// every current rune stays in place, neither check applies.
				if (unequipCount > 0)
				{
					// The free COMMON_RUNE slots are compared with GetUnEquipItemRuneCount() minus
					// unequipCount.
					if (this.m_DataBase.Item_Instance.GetRemainSlot(eItemRestrictCategory.COMMON_RUNE) < characterData.GetUnEquipItemRuneCount() - unequipCount)
					{
						this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT);
						this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
						return true;
					}
					// The total price is compared with the money held before anything is removed.
					if (unequipPrice > this.m_DataBase.Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY))
					{
						this.m_BodyMaker.SetPacketResult(this.DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
						this.m_TcpPublicHandler.Invoke(messageType, this.DicBody);
						return true;
					}
				}
				// Every current rune, including those requested again, goes back to the inventory
				// before any requested rune is equipped.
				List<ItemInstanceInfo> unequippedRunes = characterData.UnEquipItemRuneAll();
				if (unequippedRunes != null)
				{
					for (int j = 0; j < unequippedRunes.Count; j++)
					{
						this.m_DataBase.Item_Instance.AddItem(unequippedRunes[j]);
					}
				}
				foreach (KeyValuePair<int, ItemInstanceInfo> slotRune in runesBySlot)
				{
					ItemInstanceInfo pUnEquipItem = null;
					// The displaced item returned through pUnEquipItem is not used, because all
					// runes were already unequipped above.
					characterData.EquipItemRune(slotRune.Value, slotRune.Key, out pUnEquipItem);
					// Each requested rune is removed from the inventory after it is equipped,
					// whether it came from the inventory or from the character's own parts.
					this.m_DataBase.Item_Instance.CheckAndRemoveItem(slotRune.Value, false);
				}
			}
		}
		// The charge is applied after the using blocks close, and only on the success path,
		// because every early return above comes before it. When no rune was charged, unequipPrice
		// is 0 and the call is still made.
		this._DecreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY, unequipPrice, SydeRex_Log_WriteCnRLog.eSubReason.S_RUNE, 3, true);
		if (this.DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(characterUUID))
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
