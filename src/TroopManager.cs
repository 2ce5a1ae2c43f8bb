/*
 * Runs the troop growth screens. Experience potions are applied to the selected character locally,
 * collected, and then sent to the server in one batch. Partial enhancement, EX enhancement and
 * awakening rank-up requests are checked against held items before they are sent. Every send first
 * takes a snapshot of the selected character through SetBackupCharacterInstData. If the server
 * result fails, the potion, enhance and EX enhance callbacks restore experience, enhancement
 * groups and item counts from that snapshot, and then refresh whichever UI pages are registered. A
 * greedy planner works out how many of each potion tier to drink, and other methods check whether
 * awakening, destiny, rune or skill progress is possible; the file also keeps a spawn pool of
 * summon prefabs loaded from asset bundles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using PathologicalGames;

public class TroopManager : BaseManager<TroopManager>
{
    /// <summary>
    /// Page references are assigned from outside; the callbacks below check most of them for null
    /// or inactive objects before using them.
    /// </summary>
    public Troop_LevelUp_EventHandler TROOP_LEVELUP_PAGE { get; set; }
    public Troop_SkillTab_EventHandler TROOP_SKILL_PAGE { get; set; }
    public Troop_RankUp_EventHandler TROOP_RANK_UP_PAGE { get; set; }
    public Troop_Awakening_EventHandler TROOP_AWAKENING_PAGE { get; set; }
    public TroopView TROOP_VIEW { get; set; }
    public UI_Hero_CharInfo_EventHandler TROOP_DETAIL_VIEW { get; set; }
    /// <summary>
    /// Potion tiers use consecutive item IDs starting here, so tier i is DRINK_BASE_ID + i. With
    /// DRINK_ORDERS = 4 that gives IDs 351 to 354, lowest tier first.
    /// </summary>
    public static int DRINK_BASE_ID = 351; // 1단 포션의 ItemInst ID ( unity의 ItemCommon 참조 )
    /// <summary>
    /// Number of potion tiers. It sizes the per-tier arrays in FindSuitableExp and the length of
    /// every RequiredCount list it returns.
    /// </summary>
    public static int DRINK_ORDERS = 4;
    private Coroutine m_drinkRoutine;

    /// <summary>
    /// Holds only the tiers the player currently owns, so a list index matches the tier index only
    /// when no lower tier is missing.
    /// </summary>
    private List<ItemInstanceInfo> m_List_DrinkItems; // 현재 보유중인 포션만큼의 ItemInstanceInfo
    /// <summary>
    /// The list is built lazily on first read and then cached. It is not rebuilt when item counts
    /// change, so RefreshDrinkList must be called to pick up a tier that was gained or lost.
    /// </summary>
    private List<ItemInstanceInfo> LIST_DRINKS {
        get {
            if (m_List_DrinkItems == null) {
                m_List_DrinkItems = new List<ItemInstanceInfo> ();
                // Each tier is looked up by ID; a tier with no item instance is simply left out of
                // the list.
                for(var nBaseID = 0; nBaseID < DRINK_ORDERS; nBaseID++) {
                    // ID 순으로 순차 숫자가 증가하므로 이를 바탕으로 ItemInstanceInfo 가져온다.
                    var itemInfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(DRINK_BASE_ID + nBaseID);
                    if(itemInfo != null)
                        m_List_DrinkItems.Add(itemInfo);
                }
            }
            return m_List_DrinkItems;
        }            
    }
    /// <summary>
    /// Setting the cache to null makes the next LIST_DRINKS read rebuild the list from the player's
    /// current items.
    /// </summary>
    public void RefreshDrinkList() { m_List_DrinkItems = null; }

    public Coroutine DRINK_ROUTINE
    {
        get { return m_drinkRoutine; }
        set { m_drinkRoutine = value; }
    }

    /// <summary>
    /// Maps potion template ID to the number of that potion applied locally but not yet sent.
    /// OnClickGrowItem adds to it, SendTroopGrowDrink sends it, and _OnReceivedExpItemUse clears
    /// it.
    /// </summary>
    private Dictionary<int, int> m_dicDrinkItemInfo = new Dictionary<int, int>();
    public Dictionary<int, int> DIC_DRINK_ITEM_INFO
    {
        get { return m_dicDrinkItemInfo; }
    }

    /// <summary>
    /// Cleared after every enhance and EX enhance response; nothing else in the shown code writes
    /// to it.
    /// </summary>
    private Dictionary<int, int> m_dicSountStoneItemInfo = new Dictionary<int, int>();
    public Dictionary<int, int> DIC_SOUL_STONE_ITEM_INFO
    {
        get { return m_dicSountStoneItemInfo; }
    }

    private List<CharacterInstanceData> m_listAllTroops = new List<CharacterInstanceData>();
    /// <summary>
    /// A count of zero is treated as "not loaded", so while the player has no troops every read
    /// fetches the list again from UserManager.
    /// </summary>
    public List<CharacterInstanceData> LIST_ALL_TROOPS
    {
        get
        {
            // The argument false is passed straight to GetSubCharacterList, and the returned list
            // replaces the cached one.
            if (m_listAllTroops.Count == 0)
                m_listAllTroops = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetSubCharacterList(false);
            return m_listAllTroops;
        }

        set
        {
            m_listAllTroops = value;
        }
    }
    #region Tab
    public TroopTab TroopTabScript { get; set; }
    private eTroopTab m_tab = eTroopTab.INFO;
    public eTroopTab TROOP_TAB
    {
        get { return m_tab; }
        set
        {
            m_tab = value;
        }
    }
    #endregion

    /// <summary>dummy haobject</summary>
    private DummyCharacter_EventHandler m_dummyChar;
    public DummyCharacter_EventHandler DUMMY_CHAR
    {
        get { return m_dummyChar; }
        set { m_dummyChar = value; }
    }

    /// <summary>선택된 CharacterInstanceData</summary>
    private CharacterInstanceData m_charInstData = null;
    /// <summary>
    /// Setting the selected character also takes a new backup snapshot and recomputes the master
    /// prefab name. Because of this, assigning null throws inside SetBackupCharacterInstData.
    /// </summary>
    public CharacterInstanceData CHARACTER_INST_DATA
    {
        get { return m_charInstData; }
        set
        {
            m_charInstData = value;
            SetBackupCharacterInstData();
        }
    }
    /// <summary>
    /// Snapshot of the selected character taken before an action is applied. The failure branches
    /// of the callbacks restore from it, and the rank-up effects receive it as the state from
    /// before the action.
    /// </summary>
    private stTroopBackup m_backupInfo = null;
    private bool m_bIsRealChar = true;
    public bool IS_REAL_MASTER
    {
        get { return m_bIsRealChar; }
        set { m_bIsRealChar = value; }
    }
    public bool m_bFirstView = false;
    public bool TROOP_VIEW_FIRST
    {
        get { return m_bFirstView; }
        set { m_bFirstView = value; }
    }

    /// <summary>
    /// Needs a non-null CHARACTER_INST_DATA. It also records the current prefab name, which
    /// _OnReceivedGroupEnhance compares against after a limit break to see whether the model
    /// changed.
    /// </summary>
    public void SetBackupCharacterInstData()
    {
        m_backupInfo = new stTroopBackup(CHARACTER_INST_DATA);
        m_MasterPrefabString = GetMasterPrefabString(CHARACTER_INST_DATA.TreeIndex, CHARACTER_INST_DATA.Rank);
    }

    /// <summary>
    /// Returns true only when a character is selected, a dummy exists and that dummy is not already
    /// updating; the dummy is then rebuilt from the character's tree index.
    /// </summary>
    public bool StartDummyUpdate()
    {
        if (CHARACTER_INST_DATA == null)
            return false;

        if (DUMMY_CHAR == null)
            return false;

        if (DUMMY_CHAR.IsUpdating())
            return false;

        DUMMY_CHAR.UpdateDummyCharacter(CHARACTER_INST_DATA.TreeIndex);
        return true;
    }

    /// <summary>
    /// Sends every locally applied potion in one request. Nothing is sent when no potions are
    /// pending.
    /// </summary>
    public void SendTroopGrowDrink()
    {
        if (DIC_DRINK_ITEM_INFO.Count == 0)
            return;

        BaseManager<DebugManager>.Instance.Log("sending troop drink");

        List<ItemInstanceInfo> listItemInstToUse = new List<ItemInstanceInfo>();
        List<int> listDrinkCount = new List<int>();

        // The two lists are filled in the same loop, so entry i of the count list belongs to entry
        // i of the item list.
        foreach (var pair in DIC_DRINK_ITEM_INFO)
        {
            ItemInstanceInfo drinkInstance = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(pair.Key);
            // If any pending potion's item is no longer found, the whole send is dropped and the
            // pending dictionary is left as it is.
            if (drinkInstance == null) return;

            listItemInstToUse.Add(drinkInstance);
            listDrinkCount.Add(pair.Value);
        }

        // The backup is taken in OnClickGrowItem before the first pending potion is applied, so
        // a rollback restores the state from before the locally applied potions.
        BaseManager<NetworkManager>.Instance.SendExpItemUse(CHARACTER_INST_DATA, listItemInstToUse, listDrinkCount, this, "_OnReceivedExpItemUse");
    }

    /// <summary>
    /// Response handler for the potion batch. The name is passed to SendExpItemUse as a string, so
    /// renaming this method requires changing that string too.
    /// </summary>
    private void _OnReceivedExpItemUse(object body)
    {
        ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        // On failure, experience and enhancement groups are restored first, then every item count
        // saved in the backup. This undoes the local potion use made in OnClickGrowItem.
        if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            if (m_backupInfo != null)
            {
                ResetExpUsingBackUpInstData();
                foreach (var item in m_backupInfo.DIC_ITEM_COUNT)
                {
                    ItemInstanceInfo iteminfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(item.Key);
                    if (iteminfo != null)
                        iteminfo.Count = item.Value;
                }
            }
        }

        // The pending potions are cleared whether the request succeeded or failed. On failure they
        // have just been rolled back, so nothing is left to resend.
        DIC_DRINK_ITEM_INFO.Clear();

        if(TROOP_LEVELUP_PAGE != null)
            TROOP_LEVELUP_PAGE.RefreshLevel();

        if (TROOP_VIEW != null) {
            TROOP_VIEW.ReSelectCurCharacter ();
        }
    }

    /// <summary>
    /// Works out what raising EX group nGroup by levelCount levels would cost, checks that the
    /// items are held, and only then sends the request. Most checks that fail return without any
    /// message.
    /// </summary>
    public void SendTroopExEnhance(int nGroup, int levelCount)
    {
        if (CHARACTER_INST_DATA == null)
        {
            return;
        }

        if (CHARACTER_INST_DATA.EX_ENHANCE_TEMPLATE == null)
        {
            return;
        }

        if (!CHARACTER_INST_DATA.ContainsExGroup(nGroup))
        {
            return;
        }

        CharacterEnhanceTemplate.stReinforceRequire? stCurLevelNode = null;
        int nCurEx = 0;
        CHARACTER_INST_DATA.TryGetExGroupLevel(nGroup, out nCurEx);

        // The target level is capped at the group's limit for the current rank. For example,
        // current 18, levelCount 5 and limit 20 give a target of 20.
        int nCountUpLevel = nCurEx + levelCount;
        int nLimitLevel = CHARACTER_INST_DATA.EX_ENHANCE_TEMPLATE.GetExLimitLevel(CHARACTER_INST_DATA.Rank, nGroup);
        if (nLimitLevel <= nCountUpLevel)
            nCountUpLevel = nLimitLevel;

        // When the cap leaves no room above the current level, nothing is sent.
        if (nCountUpLevel <= nCurEx) //서버와 상의하여 결정
        {
            return;
        }

        List<int> listNodeNear = null;
        // listNodeNear holds the levels at which cost tiers begin. Each cost span runs from one
        // boundary up to the next.
        if (!CHARACTER_INST_DATA.EX_ENHANCE_TEMPLATE.TryGetNodeNear(CHARACTER_INST_DATA.Rank, nGroup, nCountUpLevel, out stCurLevelNode, out listNodeNear))
        {
            return;
        }

        Dictionary<int, int> dicConsumeList = new Dictionary<int, int>();
        // Each span is clipped to the levels being bought, from nCurEx+1 up to nCountUpLevel+1
        // exclusive. For example, boundaries [1,5,10], current 2 and target 7 give 2 levels from
        // the span starting at 1 (levels 3 and 4) and 3 levels from the span starting at 5 (levels
        // 5, 6 and 7). That is 5 in total.
        for (int nNodeIndex = 0; nNodeIndex < listNodeNear.Count; nNodeIndex++)
        {
            // Spans that end at or below the first level being bought add no cost.
            if (nCurEx + 1 >= listNodeNear[nNodeIndex])
                continue;

            // The first boundary has no earlier boundary to form a span with, so only index 1
            // onward is costed.
            if (nNodeIndex == 0)
                continue;

            int nSearchMin = listNodeNear[nNodeIndex - 1];
            int nSearchMax = listNodeNear[nNodeIndex];

            if (nCurEx + 1 >= nSearchMin)
                nSearchMin = nCurEx + 1;

            if (nCountUpLevel + 1 <= nSearchMax)
                nSearchMax = nCountUpLevel + 1;

            // Number of levels that fall inside this span. The per-level cost of the span's
            // starting node is multiplied by it.
            int nChangeCount = nSearchMax - nSearchMin;

            CharacterEnhanceTemplate.stReinforceRequire? stNode = null;
            if (CHARACTER_INST_DATA.EX_ENHANCE_TEMPLATE.TryGetNodeAt(CHARACTER_INST_DATA.Rank, nGroup, listNodeNear[nNodeIndex - 1], out stNode))
            {
                List<int> listReqItems = stNode.Value.nRequireItemID;
                List<int> listReqCount = stNode.Value.nRequireItemCount;
                if (listReqItems != null)
                {
                    for (int nReqIndex = 0; nReqIndex < listReqItems.Count; nReqIndex++)
                    {
                        int nRequireCount = 0;
                        // When the count list is shorter than the item list, the item is still
                        // recorded, but with a cost of zero.
                        if( listReqCount != null && listReqCount.Count > nReqIndex)
                            nRequireCount = listReqCount[nReqIndex] * nChangeCount;

                        //최종 합산
                        if (dicConsumeList.ContainsKey(listReqItems[nReqIndex]))
                            dicConsumeList[listReqItems[nReqIndex]] += nRequireCount;
                        else
                            dicConsumeList.Add(listReqItems[nReqIndex], nRequireCount);
                    }
                }
            }
        }

        ItemInstance itemInstances = BaseManager<UserManager>.Instance.GetSelf().Item_Instance;
        // The first required item that is missing or short ends the check and shows the soul stone
        // shortage popup. An item with a null template ends it without a popup.
        foreach (var item in dicConsumeList)
        {
            ItemInstanceInfo pair = itemInstances.GetItem(item.Key);
            if (pair == null)
            {
                //소울스톤 부족
                ShowNotEnoughSoulPopup();
                return;
            }
            else
            {
                if (pair.Template == null)
                    return;

                if (pair.Count >= item.Value)
                    continue;
            }

            //소울스톤 부족
            ShowNotEnoughSoulPopup();
            return;
        }

        // The backup is taken just before sending, so a failed response goes back to the state at
        // this point.
        SetBackupCharacterInstData();
        BaseManager<NetworkManager>.Instance.SendExEnhanceCharacter(CHARACTER_INST_DATA, nGroup, levelCount, this, "_OnReceivedGroupExEnhance");
    }
    /// <summary>
    /// Response handler for EX enhancement. On failure it restores from the backup. On success it
    /// refreshes the rank-up page and its hexa set node data, but only while that page is active.
    /// </summary>
    private void _OnReceivedGroupExEnhance(object body)
    {
        ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            if (m_backupInfo != null)
            {
                ResetExpUsingBackUpInstData();
                foreach (var item in m_backupInfo.DIC_ITEM_COUNT)
                {
                    ItemInstanceInfo iteminfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(item.Key);
                    if (iteminfo != null)
                    {
                        iteminfo.Count = item.Value;
                    }
                }
            }
        }
        else
        {
            if (TROOP_RANK_UP_PAGE != null && TROOP_RANK_UP_PAGE.gameObject.activeSelf)
            {
                TROOP_RANK_UP_PAGE.EnhanceUpgrade();

                if (TROOP_RANK_UP_PAGE.CUR_HEXASET != null)
                    TROOP_RANK_UP_PAGE.CUR_HEXASET.RefreshExNodeData();
            }
        }

        // The soul stone dictionary is cleared on both success and failure.
        DIC_SOUL_STONE_ITEM_INFO.Clear();
    }

    /// <summary>
    /// nGroup equal to BIT_MAX means a rank-up request; any other group is a partial enhancement by
    /// levelCount levels. Costs are checked against held items before sending.
    /// </summary>
    public void SendTroopEnhance(int nGroup, int levelCount)
    {
        if(CHARACTER_INST_DATA == null) {
            return;
        }

        if (CHARACTER_INST_DATA.ENHANCE_TEMPLATE == null)
            return;

        if (!CHARACTER_INST_DATA.ContainsGroup(nGroup)) //그룹이 없을떈 완전히 잘못된 값이 온다.
            return;

        // A rank-up first needs the required earlier nodes to be complete, and is then charged the
        // cost of the current rank's rank-up node.
        if (nGroup == CharacterEnhanceTemplate.BIT_MAX)
        {
            if (!CHARACTER_INST_DATA.ENHANCE_TEMPLATE.IsRankUpSatisfied(CHARACTER_INST_DATA.Rank, CHARACTER_INST_DATA.ENHANCE_GROUP))
            {
                //특정노드까지 완성요구가 나오면 그렇지 않을경우 경고창을 띄운다.
                ShowNotEnoughPrecedePopup();
                return;
            }

            CharacterEnhanceTemplate.stReinforceRequire? stRecentRankUp = CHARACTER_INST_DATA.ENHANCE_TEMPLATE.GetRankUpNode(CHARACTER_INST_DATA.Rank);
            if (stRecentRankUp == null)
                return;

            List<stEnhanceCost> listEnhanceCost = CHARACTER_INST_DATA.ENHANCE_TEMPLATE.GetRequireForLevel(stRecentRankUp.Value.nRank, stRecentRankUp.Value.Group, stRecentRankUp.Value.Level);

            ItemInstance itemInstances = BaseManager<UserManager>.Instance.GetSelf().Item_Instance;
            // Each cost item must be held in at least the required amount. A shortfall in item ID
            // 1 shows the money popup; a shortfall in any other item shows the soul stone popup.
            for (int nCount = 0; nCount < listEnhanceCost.Count; nCount++)
            {
                ItemInstanceInfo pair = itemInstances.GetItem(listEnhanceCost[nCount].ItemID);
                if (pair != null)
                {
                    if (pair.Count >= listEnhanceCost[nCount].Count)
                        continue;
                }

                if (listEnhanceCost[nCount].ItemID == 1)
                    ShowNotEnoughMoneyPopup();
                else
                    ShowNotEnoughSoulPopup();
                return;
            }
        }
        else
        {
            // Partial enhancement must ask for at least one level, and the total must not go past
            // the group's last level. For example, current 3, count 2 and limit 4 is refused.
            if (levelCount < 1)
                return;

            int nLimitLevel = CHARACTER_INST_DATA.GetGroupLastLevel(nGroup);
            int nCurrentLevel = 0;
            // A group with no stored level is given level 0 before costing starts.
            if (!CHARACTER_INST_DATA.TryGetGroupLevel(nGroup, out nCurrentLevel))
            {
                CHARACTER_INST_DATA.SetGroupLevel(nGroup, 0);
            }

            if (nCurrentLevel + levelCount > nLimitLevel)
                return;

            Dictionary<int, int> dicConsumeList = new Dictionary<int, int>();
            // The loop costs levels current+1 through current+levelCount. For example, current 3
            // and count 2 sum the costs of levels 4 and 5 for each item ID.
            for(int nFromCurrentToObject = nCurrentLevel; nFromCurrentToObject < (nCurrentLevel + levelCount); nFromCurrentToObject++)
            {
                CharacterEnhanceTemplate.stReinforceRequire? stGroupNode = null;
                // If any level in the range has no node, the request is dropped without a message.
                if (!CHARACTER_INST_DATA.ENHANCE_TEMPLATE.TryGetNodeAt(CHARACTER_INST_DATA.Rank, nGroup, nFromCurrentToObject + 1, out stGroupNode))
                    return;

                List<stEnhanceCost> listEnhanceCost = CHARACTER_INST_DATA.ENHANCE_TEMPLATE.GetRequireForLevel(CHARACTER_INST_DATA.Rank, nGroup, (nFromCurrentToObject + 1));
                for (int nCount = 0; nCount < listEnhanceCost.Count; nCount++)
                {
                    if (!dicConsumeList.ContainsKey(listEnhanceCost[nCount].ItemID))
                        dicConsumeList.Add(listEnhanceCost[nCount].ItemID, listEnhanceCost[nCount].Count);
                    else
                        dicConsumeList[listEnhanceCost[nCount].ItemID] += listEnhanceCost[nCount].Count;
                }
            }

            ItemInstance itemInstances = BaseManager<UserManager>.Instance.GetSelf().Item_Instance;
            foreach (var item in dicConsumeList)
            {
                int nHasCount = 0;
                ItemInstanceInfo pair = itemInstances.GetItem(item.Key);
                if (pair != null)
                    nHasCount = pair.Count;

                int nConsumeCount = item.Value;
                // Items not held count as zero. Any shortfall, money included, shows the soul
                // stone popup here.
                if (nHasCount < nConsumeCount) //소울스톤 부족
                {
                    ShowNotEnoughSoulPopup();
                    return;
                }
            }
        }

        SetBackupCharacterInstData();
        BaseManager<NetworkManager>.Instance.SendEnhanceCharacter(CHARACTER_INST_DATA, nGroup, levelCount, this, "_OnReceivedGroupEnhance");
    }

    /// <summary>
    /// The prefab name recorded at the last backup. It is compared with the name after a limit
    /// break to decide whether the dummy model must be rebuilt.
    /// </summary>
    private string m_MasterPrefabString = string.Empty;
    private void _OnReceivedGroupEnhance(object body)
    {
        // A body that is not a JSONObject ends handling at once: no rollback, no refresh, and the
        // soul stone dictionary is not cleared.
        JSONObject infor = body as JSONObject;
        if (infor == null)
        {
            return;
        }

        bool IsLimitedBreak = false;
        ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            if (m_backupInfo != null)
            {
                ResetExpUsingBackUpInstData();
                foreach (var item in m_backupInfo.DIC_ITEM_COUNT)
                {
                    ItemInstanceInfo iteminfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(item.Key);
                    if (iteminfo != null)
                        iteminfo.Count = item.Value;
                }
            }
        }
        else
        {
            // PARAM_0 in the response marks a limit break. When it is set, the success sound is
            // skipped and the heavier refresh below runs instead.
            IsLimitedBreak = JSONDataStruct.GetDataBool(infor, "PARAM_0");
            if (TROOP_RANK_UP_PAGE != null && TROOP_RANK_UP_PAGE.gameObject.activeSelf)
            {
                TROOP_RANK_UP_PAGE.EnhanceUpgrade();
            }

            if (!IsLimitedBreak)
                HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.System_Success.ToString());
        }

		// The limit break path expects TROOP_VIEW to be assigned. The dummy is rebuilt only when
		// the prefab name for the new rank differs from the one recorded before sending.
		if (IsLimitedBreak)
		{
			string prefabname = GetMasterPrefabString (CHARACTER_INST_DATA.TreeIndex, CHARACTER_INST_DATA.Rank);
			if (prefabname != null && !m_MasterPrefabString.Equals (prefabname)) {
				m_MasterPrefabString = prefabname;
				BaseManager<TroopManager>.Instance.StartDummyUpdate();
			}

			TROOP_VIEW.RefreshView();
			TROOP_VIEW.CurrentCharRefresh();

			if (TROOP_RANK_UP_PAGE != null && TROOP_RANK_UP_PAGE.gameObject.activeSelf) {
				TROOP_RANK_UP_PAGE.Refresh ();
				// The effect receives the backup taken before sending, so it can compare the
				// pre-rank-up state with the refreshed character.
				TROOP_RANK_UP_PAGE.MakeTroopRankUpEffectPrefab (m_backupInfo);
			}

			// TROOP_VIEW_FIRST is set before ReloadMasterList so the reloaded list sees the flag.
			BaseManager<TroopManager>.Instance.TROOP_VIEW_FIRST = true;
			TROOP_VIEW.ReloadMasterList ();
		}
		else 
		{
			TROOP_VIEW.RefreshView();
			TROOP_VIEW.CurrentCharRefresh();
		}

		DIC_SOUL_STONE_ITEM_INFO.Clear();
    }

    /// <summary>
    /// Takes the backup and sends the awakening rank-up for the selected character.
    /// </summary>
    public void SendAwakeningRankUpCharacter()
    {
        SetBackupCharacterInstData();

        BaseManager<NetworkManager>.Instance.SendAwakeningRankUpCharacter(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA, this, "_OnReceivedAwakeningRankUp");
    }

    /// <summary>
    /// Unlike the other handlers, a failed awakening result only returns; nothing is restored from
    /// the backup. On success the view is refreshed and the awakening page plays its effect with
    /// the backup state, if that page is active.
    /// </summary>
    private void _OnReceivedAwakeningRankUp(object body)
    {
        ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            return;
        }

        TROOP_VIEW.RefreshView();
        TROOP_VIEW.CurrentCharRefresh();

        if (TROOP_AWAKENING_PAGE != null && TROOP_AWAKENING_PAGE.gameObject.activeSelf)
        {
            TROOP_AWAKENING_PAGE.Refresh();
            TROOP_AWAKENING_PAGE.MakeTroopRankUpEffectPrefab(m_backupInfo);
        }
    }

    public void ShowCannotExpMessage()
    {
        BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_NO_MORE_LEVEL), null);
    }

    /// <summary>
    /// Applies potions to the selected character locally, right away. They are only recorded in
    /// DIC_DRINK_ITEM_INFO for a later SendTroopGrowDrink. This expects CHARACTER_INST_DATA and
    /// TROOP_LEVELUP_PAGE to be assigned.
    /// </summary>
    public void OnClickGrowItem(eGrowItem growItemType, BaseItemTemplate itemTemplate, ItemInstanceInfo itemInfo, int nCumulCount)
    {
        int nLevelLimit = BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel();
        // The account level is passed as the limit; when the character cannot take more potion
        // experience under it, the click does nothing.
        if (!CHARACTER_INST_DATA.CanGetMoreExpDrink(nLevelLimit))
        {
            return;
        }

        switch (growItemType)
        {
            case eGrowItem.DRINKS:
                if (itemTemplate != null && itemInfo != null)
                {
                    // The requested count is clamped to what the player owns. For example, asking
                    // for 5 with 3 held uses 3.
                    if (nCumulCount >= itemInfo.Count)
                        nCumulCount = itemInfo.Count; // clamping

                    if (itemInfo.Count > 0)
                    {
                        // The backup is taken only when no potions are pending yet. A chain of
                        // clicks therefore rolls back to the state from before the first click,
                        // not the last one.
                        if (DIC_DRINK_ITEM_INFO.Count == 0)
                            SetBackupCharacterInstData();

                        // 해당 요리(藥) 최대 개수에 도달할 때까지 반복해서 사용한다. (모든 드링크에 적용됨)
                        if (CHARACTER_INST_DATA.AddExp(itemTemplate.Exp * nCumulCount, nLevelLimit))
                        {
                            TROOP_LEVELUP_PAGE.ShowLevelUpEffect();
                        }

                        // The owned count is lowered locally now. The server request comes later,
                        // and _OnReceivedExpItemUse restores the count if that request fails.
                        itemInfo.Count -= nCumulCount; // item info

                        if (!DIC_DRINK_ITEM_INFO.ContainsKey(itemInfo.TemplateID))
                            DIC_DRINK_ITEM_INFO.Add(itemInfo.TemplateID, nCumulCount);
                        else
                            DIC_DRINK_ITEM_INFO[itemInfo.TemplateID] += nCumulCount;

                        TROOP_LEVELUP_PAGE.RefreshLevel();
                        if (TROOP_VIEW != null)
                            TROOP_VIEW.CurrentCharRefresh();

                        HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Item_Use_Exp_Potion.ToString());
                    }
                }
                break;

            // Reinforce stones are accepted but do nothing.
            case eGrowItem.REINFORCE_STONES: // 사용 안하는 타입
                break;
        }
    }

    /// <summary>
    /// Restores only experience and enhancement groups. Item counts are restored separately by the
    /// callbacks, from the backup's item dictionary.
    /// </summary>
    public void ResetExpUsingBackUpInstData()
    {
        if (m_backupInfo == null)
            return;

        CHARACTER_INST_DATA.EXP = m_backupInfo.EXP;
        CHARACTER_INST_DATA.ENHANCE_GROUP = m_backupInfo.GroupList;
    }

    /// <summary>
    /// When the manager pauses, any potions applied locally but not yet sent are sent.
    /// </summary>
    protected override void OnPauseManager()
    {
        base.OnPauseManager();
        SendTroopGrowDrink();
    }

    /// <summary>
    /// Pairs the experience one potion tier gives with a count: the amount held in HasExp, and the
    /// amount to drink in RequireExp.
    /// </summary>
    private struct DrinkExpCount
    {
        public long EXP;
        public int COUNT;
        public DrinkExpCount(long exp, int count)
        {
            EXP = exp;
            COUNT = count;
        }
    }

    // 요리(藥) 사용하기 계산 알고리즘
    private bool FindSuitableExp(long expRequired, out List<int> RequiredCount)
    {
        RequiredCount = new List<int>();
        RequiredCount.Clear();

        // 임의의 블럭을 정렬했을 때 앞쪽 블럭부터 점수가 높아야 한다가 조건
        // 즉, 블럭이 1, 10, 100 이렇게 10배씩 경험치를 주지 않으면 재귀 사용으로 돌려야한다. < 현재는 재귀 사용 없이 돌림

        long totalExp = 0;
        // The total uses the cached LIST_DRINKS, so its counts are only as current as the last
        // RefreshDrinkList.
        for (int nIndex = 0; nIndex < LIST_DRINKS.Count; nIndex++)
            totalExp += LIST_DRINKS[nIndex].Template.Exp * LIST_DRINKS[nIndex].Count;

        if (totalExp < expRequired) // 재료가 부족한 상태이면 false
        {
            return false;
        }

        DrinkExpCount[] RequireExp = new DrinkExpCount[DRINK_ORDERS];
        DrinkExpCount[] HasExp = new DrinkExpCount[DRINK_ORDERS];

        // Both arrays are filled from the item templates and the player's current items. A tier
        // with no template keeps 0 experience, and a tier not held keeps count 0.
        for (int i = 0; i < DRINK_ORDERS; i++)
        {
            RequireExp[i].COUNT = 0;
            RequireExp[i].EXP = 0;

            HasExp[i].COUNT = 0;
            HasExp[i].EXP = 0;

            BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetItemTemplate(DRINK_BASE_ID + i);
            if (template != null)
            {
                RequireExp[i].EXP = template.Exp;
                HasExp[i].EXP = template.Exp;
            }

            ItemInstanceInfo iteminfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(DRINK_BASE_ID + i);
            if (iteminfo != null)
                HasExp[i].COUNT = iteminfo.Count;
        }

        long expTargeted = expRequired;

        // 기존 방식인 재귀 사용은 재귀 호출이 가능한 상위 갯수 순으로 정렬했을 때
        // 하위 갯수 기준으로 상위 갯수와의 비율 정보에 따라 함수 재호출로 구현이 가능하지만
        // 설계 자체가 꼭 필요 재료를 다 소비할 때까지 재귀를 수행하는 구조이므로
        // 일단은 request 재료의 경험치를 모두 합친 것이 전체 경험치에서 만족할 경우에만 사용자에게 우선 사용 여부를 확인해야 한다.
        // 이때 우선 사용에 의해 소비된 후 부족한 양을 상위 규모 기준으로 다시 재산정해야한다.

        // 따라서 재귀는 사용하지 않고 다단계 판단 알고리즘을 구상한다.
        // 1. 특수 포션 우선 소비 조건 ( STEP 1 )
        //    - 최상위 갯수의 소유 개수가 필요 경험치보다 적을 경우 수량만큼 해당 층수 요구량에 대입
        //    - 다음으로 넘어가며 최하위 갯수 층까지 모든 레벨에 대해 반복

        // 2. 순차적 경험치 소비 ( STEP 2 ) ( A ~ B )
        //    - 현재 남은 경험치 (A) > 포션 경험치 (B)인 경우
        //      - B = 현재 남은 경험치 / 포션 경험치 ( 소수점 버림; 반복시키면 실수가 누적되어 중간에 오차가 발생할 수 있다. )
        //      - B를 현재 남은 경험치 (A)에 적용
        //        - 하위 갯수 x 재료갯수 < 현재 남은 경험치 (D)라면 A = (A - B * C) 수행
        //        - 하위 갯수 x 재료갯수 > 현재 남은 경험치 (D)라면 B = B + 1 ( 하위 포션 사용 여부 판단 후 계산 비효율을 줄인다. )
        //        - 남은 경험치 충족한 경우 즉시 종료
        //
        //    - 현재 남은 경험치 < 포션의 경험치(esm) 이라면
        //      1) 해당 낮은 갯수 포션을 모두 소비하는 방식 X
        //      2) 긴급하게 소비한다는 것은 상위 갯수를 더 사용할 수 있다는 입장에서 성립하므로 하나만 소비한다.
        //          - ex> 이미 레벨은 최대 경험치로 도달한 상태에서 경험치 20만짜리 투약을 마시려 하는 경우를 생각하가

        //       => 해당 방식 적용 큰 단위 포션을 남김 없이 순차적으로 먹을 수 있으므로 최적화된 알고리즘이다.

        for (int nIndex = DRINK_ORDERS - 1; nIndex >= 0; nIndex--)
        {
            // When a tier holds more experience than is still needed, only as many whole potions
            // as fit are taken. If it holds the same amount or less, every potion in that tier is
            // taken (else branch).
            if (HasExp[nIndex].COUNT * HasExp[nIndex].EXP > expTargeted)
            {
                int Count = (int)(expTargeted / HasExp[nIndex].EXP);// exp는 int 범위 이내에서만 사용되므로 int로 캐스팅해도 된다.
                RequireExp[nIndex].COUNT = Count;

                long expSearch = expTargeted - Count * HasExp[nIndex].EXP;

                long expTotalLower = 0;

                for (int nLower = 0; nLower < nIndex; nLower++)
                {
                    expTotalLower += HasExp[nLower].EXP * HasExp[nLower].COUNT;
                }

                // If the lower tiers together can cover the remainder, the loop moves down a tier
                // with that remainder.
                if (expTotalLower >= expSearch)
                {
                    expTargeted = expSearch;
                    continue;
                }
                else
                {
                    // If they cannot, one more potion of this tier covers the need with some
                    // excess. expTargeted becomes zero or negative and the lower tiers keep count
                    // 0.
                    RequireExp[nIndex].COUNT++;
                    expSearch -= HasExp[nIndex].EXP;
                    expTargeted = expSearch;
                    break; // 만족하므로 남은 낮은 갯수의 녀석들에게 대입하는 연산을 안해도 된다.
                }
            }
            else
            {
                // Taking every held potion of this tier still leaves some need, or exactly none,
                // for the lower tiers.
                int nTotalCount = HasExp[nIndex].COUNT;
                RequireExp[nIndex].COUNT = nTotalCount;
                expTargeted -= nTotalCount * HasExp[nIndex].EXP;
            }
        }

        for (int nIndex = 0; nIndex < DRINK_ORDERS; nIndex++)
        {
            RequiredCount.Add(RequireExp[nIndex].COUNT);
        }

        return true;
    }

    /// <summary>
    /// Plans potions to reach the next level. When no experience is needed and the character is at
    /// max level, it returns false with a null list.
    /// </summary>
    public bool AutoDrink_1_judge(out List<int> RequiredCount)
    {
        // When the rest is 0 but the character is not at max level, FindSuitableExp is still
        // called with 0 and returns all-zero counts.
        long restExp = CHARACTER_INST_DATA.LEVEL_DATA.GetNextLevelRestExp(CHARACTER_INST_DATA.EXP);
        if (restExp == 0)
        {
            if (CHARACTER_INST_DATA.IsMaxLvl())
            {
                RequiredCount = null;
                return false;
            }
        }

        return FindSuitableExp(restExp, out RequiredCount);
    }

    /// <summary>
    /// Plans potions toward a capped level and returns the level the character would reach, or 0
    /// when there is no character or level data or it is already maxed.
    /// </summary>
    public int AutoDrink_Max_judge(out List<int> RequiredCount)
    {
        if (CHARACTER_INST_DATA == null || CHARACTER_INST_DATA.LEVEL_DATA == null)
        {
            RequiredCount = null;
            return 0;
        }

        long maxLevelExp = CHARACTER_INST_DATA.LEVEL_DATA.GetMaxLevelExp();

        // The cap is the lower of the max level's experience and one below the experience for the
        // account level. For example, 50000 and 30000-1 cap at 29999.
        long accountLevelToMaxExp = CHARACTER_INST_DATA.LEVEL_DATA.GetExp(BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel()) - 1;

        long maxExp = maxLevelExp < accountLevelToMaxExp ? maxLevelExp : accountLevelToMaxExp;
        // if level is max already
        long restExp = maxExp - CHARACTER_INST_DATA.EXP;
        if (restExp == 0)
        {
            if (CHARACTER_INST_DATA.IsMaxLvl())
            {
                RequiredCount = null;
                return 0;
            }
        }

        long totalExp = 0;
        for (int nIndex = 0; nIndex < LIST_DRINKS.Count; nIndex++)
            totalExp += LIST_DRINKS[nIndex].Template.Exp * LIST_DRINKS[nIndex].Count;

        // When the potions cover the need, the optimised plan is used and the level reached at
        // the capped experience is reported.
        if (totalExp >= restExp)
        {
            FindSuitableExp(restExp, out RequiredCount);
            return CHARACTER_INST_DATA.LEVEL_DATA.GetLevel(maxExp);
        }
        else
        {
            // When they do not, every held potion is planned, and the returned level is the one
            // reached with all their experience added. Tiers not held get 0, and held tiers take
            // their counts from LIST_DRINKS in order, so each list entry lines up with its tier.
            RequiredCount = new List<int>();
            int nAll = 0;
            int nHaveCount = 0;
            for (; nAll < DRINK_ORDERS; nAll++)
            {
                ItemInstanceInfo iteminfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(DRINK_BASE_ID + nAll);
                if (iteminfo != null)
                {
                    if (LIST_DRINKS.Count > nHaveCount)
                    {
                        if (LIST_DRINKS[nHaveCount] != null)
                            RequiredCount.Add(LIST_DRINKS[nHaveCount].Count);
                    }

                    nHaveCount++;
                }
                else
                    RequiredCount.Add(0);
            }

            return CHARACTER_INST_DATA.LEVEL_DATA.GetLevel(CHARACTER_INST_DATA.EXP + totalExp);
        }
    }
    // 요리(藥) 사용하기 계산 알고리즘 종료

    public void ShowLimitedPopup(ePacketResult cause)
    {
        BaseManager<PacketResultDataManager>.Instance.ShowPopup(cause);
    }

    /// <summary>
    /// For a troop the player owns, enhancement feasibility is left to the character's template.
    /// For one not owned, required soul stones are compared with current ones. A null target is
    /// false.
    /// </summary>
    public bool HasEnoughSoul(CharacterInstanceData target, bool IsIgnoreMoney = false)
    {
        if (target == null) return false;

        bool hasCharacter = false;
        if (LIST_ALL_TROOPS.Contains(target))
            hasCharacter = true;

        bool hasEnough = false;
        if (hasCharacter)
        {
            // IsIgnoreMoney is passed through so the check can leave out money.
            return target.ENHANCE_TEMPLATE.IsAbleEnhance(target.Rank, target, BaseManager<UserManager>.Instance.GetSelf().Item_Instance, IsIgnoreMoney);
        }
        else
        {
            // 그룹 음수가 소울스톤 보유 음수보다 크면 통과
            if (BaseManager<CharTreeManager>.Instance.GetReqSoulCount(target) <= BaseManager<CharTreeManager>.Instance.GetCurSoulCount(target))
                hasEnough = true;
        }

        return hasEnough;
    }

    /// <summary>
    /// With no target, the selected character is checked. Awakening is possible only while the
    /// awakening rank is below the rank and every required item is held. When the template gives no
    /// requirement for the current awakening rank, the result is true.
    /// </summary>
    public bool IsCanAwakeningRank(CharacterInstanceData target = null)
    {
        CharacterInstanceData charInstData = null;
        if (target == null)
            charInstData = CHARACTER_INST_DATA;
        else
            charInstData = target;

        CharacterEnhanceTemplate awakeningEnhance = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterAwakeningEnhance(charInstData.CharacterTemplate);

        if (charInstData.AwakeningRank >= charInstData.Rank)
            return false;

        CharacterEnhanceTemplate.stReinforceRequire? requireStone = awakeningEnhance.GetAwakeningRequireRank(charInstData.AwakeningRank);
        if (requireStone != null)
        {
            for (int i = 0; i < requireStone.Value.nRequireItemID.Count; i++)
            {
                int nRequireItemID = requireStone.Value.nRequireItemID[i];
                int nHaveItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(nRequireItemID);
                // Item counts are read by position, so required item i must line up with required
                // count i.
                if (nHaveItemCount < requireStone.Value.nRequireItemCount[i])
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Checks the main destiny, then the first sub list, then the second sub list. It returns true
    /// at the first destiny whose conditions all pass and whose instance exists but is not
    /// complete. A destiny with an empty condition list counts as passing.
    /// </summary>
    public bool IsCanDestiny(CharacterInstanceData target = null)
    {
        CharacterInstanceData charInstData = null;
        if (target == null)
            charInstData = CHARACTER_INST_DATA;
        else
            charInstData = target;

        DestinyData destinyData = BaseManager<DestinyDataManager>.Instance.GetDestinyData(charInstData.CharacterTemplate.GetString(eCharacterTemplateDataType.DESTINY_DATA_ID));
        DestinyTemplateData destinyTemplateData = BaseManager<DestinyTemplateManager>.Instance.GetTemplateData(destinyData.MAIN_DESTINY_TID);
        // 메인
        int cnt = 0;
        for (int i = 0; i < destinyTemplateData.LIST_CONDITION.Count; i++)
        {
            // An entry of zero is not checked and adds nothing to cnt.
            if (destinyTemplateData.LIST_CONDITION[i] == 0) continue;

            if (BaseManager<ConditionManager>.Instance.CheckCondition(destinyTemplateData.LIST_CONDITION[i]))
                ++cnt;
        }

        if (destinyTemplateData.LIST_CONDITION.Count == cnt)
        {
            DestinyInstanceData destinyInstanceData = charInstData.GetDestinyInstanceData(destinyTemplateData.TEMPLATE_ID);
            if (destinyInstanceData != null && destinyInstanceData.COMPLETE == false)
                return true;
        }

        // 일반 하위
        for (int i = 0; i < destinyData.LIST_FIRST_SUB_DESTINY_TID.Count; i++)
        {
            destinyTemplateData = BaseManager<DestinyTemplateManager>.Instance.GetTemplateData(destinyData.LIST_FIRST_SUB_DESTINY_TID[i]);
            cnt = 0;
            for (int j = 0; j < destinyTemplateData.LIST_CONDITION.Count; j++)
            {
                if (destinyTemplateData.LIST_CONDITION[j] == 0) continue;

                if (BaseManager<ConditionManager>.Instance.CheckCondition(destinyTemplateData.LIST_CONDITION[j]))
                    ++cnt;
            }

            if (destinyTemplateData.LIST_CONDITION.Count == cnt)
            {
                DestinyInstanceData destinyInstanceData = charInstData.GetDestinyInstanceData(destinyTemplateData.TEMPLATE_ID);
                if (destinyInstanceData != null && destinyInstanceData.COMPLETE == false)
                    return true;
            }
        }
        // 특수 하위
        for (int i = 0; i < destinyData.LIST_SECOND_SUB_DESTINY_TID.Count; i++)
        {
            destinyTemplateData = BaseManager<DestinyTemplateManager>.Instance.GetTemplateData(destinyData.LIST_SECOND_SUB_DESTINY_TID[i]);
            cnt = 0;
            for (int j = 0; j < destinyTemplateData.LIST_CONDITION.Count; j++)
            {
                if (destinyTemplateData.LIST_CONDITION[j] == 0) continue;

                if (BaseManager<ConditionManager>.Instance.CheckCondition(destinyTemplateData.LIST_CONDITION[j]))
                    ++cnt;
            }

            if (destinyTemplateData.LIST_CONDITION.Count == cnt)
            {
                DestinyInstanceData destinyInstanceData = charInstData.GetDestinyInstanceData(destinyTemplateData.TEMPLATE_ID);
                if (destinyInstanceData != null && destinyInstanceData.COMPLETE == false)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the character has at least one empty rune slot and at least one owned common rune
    /// that IsEquipItemRuneSlot accepts for it.
    /// </summary>
    public bool IsCanRune(CharacterInstanceData target = null)
    {
        CharacterInstanceData charInstData = null;
        if (target == null)
            charInstData = CHARACTER_INST_DATA;
        else
            charInstData = target;

        // 룬 슬롯이 꽉찾나요?
        List<int> viewRuneSlot = charInstData.GetEmptyRuneSlotList();
        if (viewRuneSlot == null || viewRuneSlot.Count == 0)
            return false;

        // 있는 룬을 갖고 체크
        List<ItemInstanceInfo> ownRuneInfoList = new List<ItemInstanceInfo>();
        IEnumerable<ItemInstanceInfo> temp = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COMMON_RUNE);

        ownRuneInfoList.AddRange(temp);

        for (int i = 0; i < ownRuneInfoList.Count; i++)
        {
            if (ownRuneInfoList[i] != null)
            {
                if (charInstData.IsEquipItemRuneSlot(ownRuneInfoList[i]))
                    return true;
            }
        }

        return false;
    }
    private bool _HasRune()
    {
        return false;
    }

    /// <summary>
    /// Checks social skills, then active skills, then passives, and stops at the first one that can
    /// level up. A null character gives false.
    /// </summary>
    public bool IsCanSkill(CharacterInstanceData target = null)
    {
        CharacterInstanceData charInstData = null;
        if (target == null)
            charInstData = CHARACTER_INST_DATA;
        else
            charInstData = target;

        if (charInstData == null)
            return false;

        string _skillIndex = charInstData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
        CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill(_skillIndex);

        List<string> _socialSkillIndex = skillData.GetListString(eCharacterSkillProperty.SOCIAL_SKILL);
        List<string> _socialSkillOpenCondition = skillData.GetListString(eCharacterSkillProperty.SOCIAL_SKILL_OPEN_CONDITION);

        List<string> _SkillIndex = skillData.GetListString(eCharacterSkillProperty.SKILL);
        List<string> _SkillOpenCondition = skillData.GetListString(eCharacterSkillProperty.SKILL_CONDITION);

        List<string> _PassiveIndex = skillData.GetListString(eCharacterSkillProperty.PASSIVE);
        List<string> _PassiveOpenCondition = skillData.GetListString(eCharacterSkillProperty.PASSIVE_CONDITION);

        if (_IsCanSkillLevelup(charInstData, _socialSkillIndex, _socialSkillOpenCondition, eCharacterSkillProperty.SOCIAL_SKILL))
            return true;

        if (_IsCanSkillLevelup(charInstData, _SkillIndex, _SkillOpenCondition, eCharacterSkillProperty.SKILL))
            return true;

        if (_IsCanSkillLevelup(charInstData, _PassiveIndex, _PassiveOpenCondition, eCharacterSkillProperty.PASSIVE))
            return true;

        return false;
    }

    /// <summary>
    /// The index and condition lists must be non-empty and of equal length; entry i of one matches
    /// entry i of the other. Text that fails to parse becomes 0, as int.TryParse sets its output to
    /// 0 on failure.
    /// </summary>
    private bool _IsCanSkillLevelup(CharacterInstanceData targetchar, List<string> listSkillIndex, List<string> listSkillOpenCondition, eCharacterSkillProperty _Type)
    {
        if (targetchar == null)
            return false;

        if (listSkillIndex.Count == 0 || listSkillOpenCondition.Count == 0)
            return false;

        if (listSkillIndex.Count != listSkillOpenCondition.Count)
            return false;

        List<SkillInstanceData> listInstSkillData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataList(targetchar.UUID);

        int nOpenCondition = 0;
        int nSkillEnhanceIndex = 0;
        for (int nIndex = 0; nIndex < listSkillOpenCondition.Count; nIndex++)
        {
            int.TryParse(listSkillIndex[nIndex], out nSkillEnhanceIndex);
            int.TryParse(listSkillOpenCondition[nIndex], out nOpenCondition);
            if (BaseManager<ConditionManager>.Instance.CheckCondition(nOpenCondition, null, targetchar.TreeIndex))
            {
                string TagString = string.Empty;
                // Social and active skills are always looked up under their first tag. Passives
                // use PASSIVE_ followed by the position plus one; for example, index 1 gives
                // PASSIVE_2.
                switch (_Type)
                {
                    case eCharacterSkillProperty.SOCIAL_SKILL: TagString = eSkillTag.SOCIAL_SKILL_1.ToString(); break;
                    case eCharacterSkillProperty.SKILL: TagString = eSkillTag.SKILL_1.ToString(); break;
                    case eCharacterSkillProperty.PASSIVE: TagString = "PASSIVE_" + (nIndex + 1).ToString(); break;
                }

                if (string.IsNullOrEmpty(TagString))
                    return false;

                SkillInstanceData SkillInstData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataBySkillTag(targetchar.UUID, TagString);

                // A skill can level only while its level is below the character's level, and only
                // when the money held meets the enhancement cost at the current skill level.
                if (SkillInstData != null && SkillInstData.SKILL_LEVEL < targetchar.LEVEL)
                {
                    SkillEnhanceSkillData skillEnhanceData = BaseManager<SkillEnhanceManager>.Instance.GetEnhanceData(nSkillEnhanceIndex);
                    if (skillEnhanceData != null)
                    {
                        SkillEnhanceSkillData.stEnhanceSkillData stEnhance;
                        // A missing enhancement step ends the whole check with false, and later
                        // entries are not looked at.
                        if (!skillEnhanceData.GetEnhance(SkillInstData.SKILL_LEVEL, out stEnhance))
                            return false;

                        int RequireCount = stEnhance.nRequireCount;
                        int HaveCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY);

                        if (HaveCount >= RequireCount)
                            return true;
                    }
                }
            }
        }

        return false;
    }


    /// <summary>
    /// Returns the prefab name for the given rank in the tree node's PREFAB_NAME list. It returns
    /// null when the table or node is missing or the rank is out of range; for example, 3 names
    /// allow ranks 0 to 2.
    /// </summary>
    public string GetMasterPrefabString(int nTreeindex, int nRank)
    {
		var dicNodeTable = BaseManager<CharTreeManager>.Instance.m_templates;
		if (dicNodeTable == null)
			return null;

		CharTreeTemplateData nodeData = new CharTreeTemplateData();
		if (!dicNodeTable.TryGetValue (nTreeindex, out nodeData))
			return null;

		if (nodeData.PREFAB_NAME.Count - 1 < nRank)
			return null;

		return nodeData.PREFAB_NAME [nRank];
    }

    public void ShowNotEnoughPrecedePopup()
    {
        string sstr = BaseManager<StringTable>.Instance.GetString(eTroopPopupStringKey.STRING_UI_CHA_PARTIAL_ENHANCE_PREVIOUS_STEP_COMPLETE.ToString());
        BaseManager<UIManager>.Instance.ShowVolatilePopup(sstr, null);
    }
    public void ShowNotEnoughSoulPopup()
    {
        string sstr = BaseManager<StringTable>.Instance.GetString(eTroopPopupStringKey.STRING_UI_CHA_PARTIAL_ENHANCE_SOULSTONE_SHORTAGE.ToString());
        BaseManager<UIManager>.Instance.ShowVolatilePopup(sstr, null);
    }
    public void ShowNotEnoughMoneyPopup()
    {
        string sstr = BaseManager<StringTable>.Instance.GetString(eTroopPopupStringKey.STRING_UI_CHA_PARTIAL_ENHANCE_GOLD_SHORTAGE.ToString());
        BaseManager<UIManager>.Instance.ShowVolatilePopup(sstr, null);
    }


    // SUMMON
    private PathologicalGames.SpawnPool GachaSummonSpawnPool = null;
    /// <summary>
    /// Copies of summon objects made by AddSummonPrefab. ClearGachaSummonPrefab destroys and
    /// removes them.
    /// </summary>
    private HashSet<HaObject> m_hashCopySummonHaobject = new HashSet<HaObject>();
    /// <summary>
    /// Prefab HaObjects by tree index, filled by _MakeDummyCharacter. _MakeCopySummonCharacter
    /// spawns from them.
    /// </summary>
    private Dictionary<int, HaObject> m_DicCopySummonHaobject = new Dictionary<int, HaObject>();

    //SPAWN 생성후 사용
    public void ClearGachaSummonPrefab()
    {
        // Destroys the game object of every stored entry, including any object that was added with
        // skip set, and then empties the set.
        foreach (var itemhaobject in m_hashCopySummonHaobject)
        {
            if (itemhaobject != null)
                GameObject.Destroy(itemhaobject.gameObject);
        }
        m_hashCopySummonHaobject.Clear();
    }
    /// <summary>
    /// Linear search for the first stored object with a matching tree index; null when there is
    /// none.
    /// </summary>
    public HaObject GetGachaSummonPrefab(int nTreeIndex)
    {
        foreach (var itemHaObject in m_hashCopySummonHaobject)
        {
            if (itemHaObject == null)
                continue;

            if (itemHaObject.TreeIndex == nTreeIndex)
                return itemHaObject;
        }

        return null;
    }

    /// <summary>
    /// Adds nothing when an object with the same tree index is already stored. It also adds nothing
    /// when the loop reaches a null entry before finding a match.
    /// </summary>
    public void AddSummonPrefab(HaObject haObject, bool skip = false)
    {
        foreach (var itemHaObject in m_hashCopySummonHaobject)
        {
            if (itemHaObject == null)
                return;

            if (itemHaObject.TreeIndex == haObject.TreeIndex)
                return;
        }

        // With skip, the given object itself is stored instead of a copy, so a later
        // ClearGachaSummonPrefab destroys that object.
        if (skip)
        {
            m_hashCopySummonHaobject.Add(haObject);
            return;
        }

        // Otherwise a copy is made at the origin and set up as a character with the source's tree
        // index, instance data, factor table, template and team. Its decal is turned off.
        GameObject go = GameObject.Instantiate(haObject.SelfObject, Vector3.zero, Quaternion.identity) as GameObject;
        HaObject ho = go.GetComponent<HaObject>();
        ho.TreeIndex = haObject.TreeIndex;
        ho.InstanceData = haObject.InstanceData;
        ho.InitObject(haObject.FactorTable, haObject.CharacterTemplateID, haObject.TeamType, eLanlefenObjectType.E_OBJECT_TYPE_CHARACTER, eAIType.E_AI_TYPE_SUB_CHARACTER, true);
      
        //Head Disable.
        ho.DisableDecal(false);
        m_hashCopySummonHaobject.Add(ho);
    }

    /// <summary>
    /// Coroutine that loads a tree node's prefab from its asset bundle and registers it in the
    /// summon spawn pool under the character's tree index. It must finish before
    /// _MakeCopySummonCharacter can spawn that index.
    /// </summary>
    public IEnumerator _MakeDummyCharacter(CharacterInstanceData _characterInstanceData)
    {
        if (_characterInstanceData == null)
            yield break;

        int templateId = 0;
        string bundleName = string.Empty;
        string strPrefabName = string.Empty;

        CharTreeNode nodeData = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(_characterInstanceData.TreeIndex);

        if (nodeData == null)
            yield break;

        // The character's own rank must have a non-empty prefab name, although the prefab that
        // gets loaded is chosen from the initial rank.
        if (nodeData.m_listPrefabName == null || nodeData.m_listPrefabName.Count <= _characterInstanceData.Rank || string.IsNullOrEmpty(nodeData.m_listPrefabName[_characterInstanceData.Rank]))
            yield break;

        int nInitRank = BaseManager<CharacterManager>.Instance.GetCharacterInitRank(_characterInstanceData.TreeIndex);

        templateId = BaseManager<CharacterManager>.Instance.GetTemplateIDByPrefabName(nodeData.m_listPrefabName[nInitRank]);

        // Dummy data loads the node's disabled prefab instead of the initial-rank prefab.
        if (_characterInstanceData.DummyData)
        {
            strPrefabName = nodeData.m_disablePrefabName;
        }
        else
        {
            strPrefabName = nodeData.m_listPrefabName[nInitRank];
        }

        bundleName = nodeData.m_AssetBundleName;

        BaseManager<UIManager>.Instance.SetLoadingMessage("LoadAssetAsync" + bundleName);

        if (string.IsNullOrEmpty(strPrefabName))
            yield break;

        AssetBundleLoadAssetOperation operation;
        operation = AssetBundleManager.LoadAssetAsync(bundleName, strPrefabName, typeof(GameObject));
        if (operation == null)
            yield break;

        // Polls once per frame until the bundle load completes.
        while (!operation.IsDone())
            yield return null;

        GameObject prefabgo = operation.GetAsset<GameObject>();
        if (prefabgo != null)
        {
            //base
            if (GachaSummonSpawnPool == null)
            {
                // The pool is created once, on first use. Its object is added to CLEAN_TARGET, and
                // ClearPool destroys it and resets the field.
                GachaSummonSpawnPool = PathologicalGames.PoolManager.Pools.Create("SUMMON_PREFAB");
                this.CLEAN_TARGET.Add(GachaSummonSpawnPool.gameObject);
            }

            HaObject ho = prefabgo.GetComponent<HaObject>();
            PathologicalGames.PrefabPool prefabPool = new PathologicalGames.PrefabPool(ho.SelfTransform);
            // Each loaded prefab gets its own prefab pool with limitFIFO turned on.
            prefabPool.limitFIFO = true;
            GachaSummonSpawnPool.CreatePrefabPool(prefabPool);

            // Dictionary.Add throws when the tree index is already present, so loading the same
            // index twice without ClearPool fails here.
            m_DicCopySummonHaobject.Add(_characterInstanceData.TreeIndex, ho);
        }
    }

    /// <summary>
    /// Returns null unless the tree index was loaded and the pool exists. Otherwise it spawns an
    /// instance and resets its local position, rotation and scale.
    /// </summary>
    public GameObject _MakeCopySummonCharacter(int nTreeIndex)
    {
        if (!m_DicCopySummonHaobject.ContainsKey(nTreeIndex))
            return null;

        if (GachaSummonSpawnPool == null)
            return null;

        Transform _traSpawn = GachaSummonSpawnPool.Spawn(m_DicCopySummonHaobject[nTreeIndex].SelfTransform);
        GameObject _goSpawn = _traSpawn.gameObject;

        //fix pos
        HaObject haoSpawn = _goSpawn.GetComponent<HaObject>();
        if (haoSpawn != null)
            haoSpawn.SelfTransform.localPosition = Vector3.zero;

        _traSpawn.localPosition = Vector3.zero;
        _traSpawn.localRotation = Quaternion.identity;
        _traSpawn.localScale = Vector3.one;

        return _goSpawn;
    }

    public void DespawnPrefab(HaObject _object)
    {
        if (GachaSummonSpawnPool == null)
            return;

        // The despawned object is parented back under the pool's own transform.
        GachaSummonSpawnPool.Despawn(_object.SelfTransform, GachaSummonSpawnPool.transform);
    }

    public void DespawnAll()
    {
        if (GachaSummonSpawnPool == null)
            return;

        GachaSummonSpawnPool.DespawnAll(GachaSummonSpawnPool.transform);
    }

    /// <summary>
    /// Forgets every loaded prefab and destroys the pool, so the next _MakeDummyCharacter builds a
    /// new one. Copies in the summon set are not touched.
    /// </summary>
    public void ClearPool()
    {
        if (m_DicCopySummonHaobject != null)
            m_DicCopySummonHaobject.Clear();

        if (GachaSummonSpawnPool == null)
            return;

        GameObject.Destroy(GachaSummonSpawnPool.gameObject);
        GachaSummonSpawnPool = null;
    }
}
