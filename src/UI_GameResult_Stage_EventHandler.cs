/*
 * Builds the stage result panel. After the base setup it refreshes hot time and booster, lists
 * eligible earned items in a grid, sets the next-level button for normal stages and opens the lose
 * tab on a loss. Listing items starts _ShowResultRewardEffect, which sequences everything that
 * follows. It plays an effect on each reward cell and settles the repeat-battle reason. It then
 * runs either the level-up, choice-reward, contents and emergence raid steps, or the first-reward,
 * additional-reward, auto-equip, level-up and contents steps. The button tween and an optional
 * review popup close it. The choice reward is drawn at random and sent to the server, and
 * _RecvSelectRewardID clears RepeatCountWait when the reply comes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UI_GameResult_Stage_EventHandler : UI_GameResult_Base_EventHandler
{
    [Header("[Item Refresh]")]
    [SerializeField]
    UIGrid m_ItemGrid = null;
    [SerializeField]
    GameObject m_RewardItemPrefab = null;
    [SerializeField]
    protected GameObject m_GridEffectPrefab = null;

    [Header("[Button]")]
    [SerializeField]
    UIButton m_buttonNextLevel;

    /// <summary>
    /// Template ID and count of the drawn choice reward, kept from the draw until the server reply
    /// shows them in the popup.
    /// </summary>
    int m_nIconstringPopupValue;
    int m_nIconstringPopupCount;

    protected override void SetResultUI()
    {
        base.SetResultUI();

        RefreshHotTime();
        RefreshBooster();
        RefreshItem();

        if (m_buttonNextLevel != null)
        {
            if (m_StageType == eStageTemplateTypeData.STAGE_TYPE_NORMAL)
            {
                RefreshNextButton();
            }
        }

        if (m_ResultType == eUIGameResultType.E_UI_GAME_RESULT_TYPE_LOSE)
        {
            RefreshLoseTap();
        }
    }

    /// <summary>
    /// Polls each frame until EndSocialMotion is set, then opens the lose tab for a loss.
    /// </summary>
    protected override IEnumerator WaitSocialMotion()
    {
        while (EndSocialMotion == false)
        {
            yield return null;
        }

        if (m_ResultType == eUIGameResultType.E_UI_GAME_RESULT_TYPE_LOSE)
        {
            RefreshLoseTap();
        }
    }

    void RefreshItem()
    {
        if (m_ItemGrid == null)
            return;
        
        // The kept-item list is cleared and the grid emptied so a second call does not add
        // duplicates.
        m_listGetItem.Clear();
        
        NGUITools.DestroyChildren(m_ItemGrid.transform);

        foreach (var item in m_listItem)
        {
            if (item == null || item.Template == null)
                continue;

            // Non-wealth items always pass; wealth items pass only for the listed sub types, and
            // other wealth items are neither shown nor recorded.
            if (item.Template.ItemType != eItemTypeData.E_ITEM_TYPE_WEALTH ||
                item.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GOLD_DONGEUN_TICKET ||
                item.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_MASTER ||
                item.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_ARMOR ||
                item.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_WEAPON ||
                item.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_ACC ||
                item.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH ||
                item.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_FASTCLEAR_TICKET)
            {
                int rankIndex = item.Template.ItemRank - 1;
                
                if (rankIndex < 0)
                    rankIndex = 0;

                if (m_RewardItemPrefab != null && m_ItemGrid != null)
                {
                    GameObject obj = NGUITools.AddChild(m_ItemGrid.gameObject, m_RewardItemPrefab);
                    
                    WorldMap_StageInfo_StageReward_GridItem_Eventhandler eventHandler = obj.GetComponent<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>();
                    if (eventHandler != null)
                    {
                        eventHandler.Refresh(item, false, true);
                        // Handlers are collected so that _ShowResultRewardEffect can attach an
                        // effect to each cell.
                        m_ResultRewardGridItemList.Add(eventHandler);
                    }
                }

                // The item is recorded even when the prefab is missing and no cell was created.
                m_listGetItem.Add(item);
            }
        }

        m_ItemGrid.Reposition();

        StartCoroutine(_ShowResultRewardEffect());
    }

    /// <summary>
    /// Appends cells for the choice rewards in ChoiceRewardInfo; a template the user holds no item
    /// for is skipped. The shown count is set to the reward count instead of the held count.
    /// </summary>
    void RefreshAddChoiceItem()
    {
        if (m_ItemGrid == null)
            return;

        for(int i = 0; i < BaseManager<ItemManager>.Instance.ChoiceRewardInfo.Count; i++)
        {
            ItemInstanceInfo item = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(BaseManager<ItemManager>.Instance.ChoiceRewardInfo[i].m_nTemplateID);

            if (item != null)
            {
                if (m_RewardItemPrefab != null)
                {
                    GameObject obj = NGUITools.AddChild(m_ItemGrid.gameObject, m_RewardItemPrefab);

                    WorldMap_StageInfo_StageReward_GridItem_Eventhandler eventHandler = obj.GetComponent<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>();

                    if (eventHandler != null)
                    {
                        eventHandler.Refresh(item, false, true);
                        eventHandler.SetForceItemCount(BaseManager<ItemManager>.Instance.ChoiceRewardInfo[i].m_nCount);
                    }
                }
            }
        }

        m_ItemGrid.Reposition();
    }
    IEnumerator _ShowResultRewardEffect()
    {
        // Effects start 0.1 s apart, so five cells take about half a second.
        float delayTime = 0.1f;
        GameObject GridEffect = null;
        if (m_GridEffectPrefab != null)
        {
            for (int i = 0; i < m_ResultRewardGridItemList.Count; ++i)
            {

                GridEffect = NGUITools.AddChild(m_ResultRewardGridItemList[i].gameObject, m_GridEffectPrefab);

                yield return new WaitForSeconds(delayTime);
            }
        }


        // Waits until the last spawned effect is destroyed; with no effect created, GridEffect
        // stays null and the loop exits at once.
        while (true)
        {
            if (GridEffect != null)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }

        // 반복하기 옵션에 대한 할 일
        if(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null)
        {
            // RepeatBattle decides from the played stage whether repeating stops and why.
            m_RepeatEndReason = RepeatBattle.OnStageEnd(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate);
            
            // A saved review key forces NO_REPEAT_INFO, so the repeat UI opens and the review
            // popup shows at the end.
            if (BaseManager<MarketReviewManager>.Instance.SAVEDKEY)
            {
                m_RepeatEndReason = eRepeatExitReason.NO_REPEAT_INFO;
            }

            if (m_RepeatEndReason != eRepeatExitReason.NO_CONDITION_HIT)
                PARENT_RESULT_UI.InitRepeatUI();
        }
        
        // NO_CONDITION_HIT takes the shorter path of level-up, choice reward and contents; any
        // other reason clears the cell list and runs the longer sequence.
        if (m_RepeatEndReason == eRepeatExitReason.NO_CONDITION_HIT)
        {
            yield return StartCoroutine(ShowLevelUpUI());

            yield return StartCoroutine(MakeAutoBattle_ChoiceRewardPopup());

            yield return StartCoroutine(_OpenContents());

			// In this path the emergence raid direction also requires both emergence tutorials to
			// be unplayed, and the repeat is ended before it plays.
			if (BaseManager<UITutorialManager>.Instance != null && BaseManager<UITutorialManager>.Instance.IS_OpenContentsPopup == false &&
				UITutorialManager.IS_PLAYTING_TUTORIAL == false &&
				BaseManager<UITutorialManager>.Instance.CheckPlayedTutorial(eUITutorialState.GO_TO_EMERGENCE) == false &&
				BaseManager<UITutorialManager>.Instance.CheckPlayedTutorial(eUITutorialState.EMERGENCE_RAID) == false &&
				BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_Discovery_StageTemplate != null)
            {
                if (PARENT_RESULT_UI != null)
                    PARENT_RESULT_UI.OnClickRepeatEnd();
                yield return StartCoroutine(_ShowEmergenceRaidDirectionPrefab());
			}
		}
        else
        {
            m_ResultRewardGridItemList.Clear();

            if (m_FirstRewardItemList.Count > 0)
            {
                yield return StartCoroutine(FirstRewardPopUp());
            }

            if (m_ResultType == eUIGameResultType.E_UI_GAME_RESULT_TYPE_VICTORY
                && m_StageType == eStageTemplateTypeData.STAGE_TYPE_NORMAL)
            {
                // Cleared before the additional reward UI so RefreshAddChoiceItem lists only the
                // choices made in this round.
                BaseManager<ItemManager>.Instance.ChoiceRewardInfo.Clear();
                yield return StartCoroutine(_AdditionalRewardUI());
                RefreshAddChoiceItem();
            }
            yield return StartCoroutine(_AutoEquipMessage());
            yield return StartCoroutine(ShowLevelUpUI());
            yield return StartCoroutine(_OpenContents());

			if (BaseManager<UITutorialManager>.Instance != null && BaseManager<UITutorialManager>.Instance.IS_OpenContentsPopup == false &&
				UITutorialManager.IS_PLAYTING_TUTORIAL == false &&
				BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_Discovery_StageTemplate != null)
            {
                yield return StartCoroutine(_ShowEmergenceRaidDirectionPrefab());
			}
		}

		if (m_ButtonTweener != null)
		{
			m_ButtonTweener.PlayForward();
			yield return new WaitForSeconds (m_ButtonTweener.duration);
		}

        if(BaseManager<MarketReviewManager>.Instance.SAVEDKEY)
        {
            BaseManager<MarketReviewManager>.Instance.ShowReviewPopup();
        }
	}

    /// <summary>
    /// Draws one auto-battle choice reward for the played stage and sends it to the server. It
    /// stops early when the stage has no choice reward IDs or the count setting check fails. From
    /// the second check on it sets RepeatCountWait to hold the repeat countdown until a result is
    /// known.
    /// </summary>
    IEnumerator MakeAutoBattle_ChoiceRewardPopup()
    {
        StageBaseTemplateData stageDungeonTemplate = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
        if (stageDungeonTemplate != null)
        {
            if (stageDungeonTemplate.CHOICE_REWARD_ID.Count == 0)
            {
                yield break;
            }

            if(!BaseManager<StageTemplateManager>.Instance.IsSame_ChoiceRewardCountSetting(stageDungeonTemplate) )
            {
                yield break;
            }

            if (PARENT_RESULT_UI != null)
                PARENT_RESULT_UI.RepeatCountWait = true;

            // Two class values go to the package lookup: 0 and the selected character's class.
            int[] characterClass = new int[2];
            characterClass[0] = 0;
            int nSelectIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
            CharacterInstanceData selectCharacter = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(nSelectIndex);
            if (selectCharacter == null)
            {
                yield break;
            }

            characterClass[1] = selectCharacter.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);

            List<ItemPackageInstance> ItemPackageList = new List<ItemPackageInstance>();

            for (int i = 0; i < stageDungeonTemplate.CHOICE_REWARD_ID.Count; i++)
            {
                // CHOICE_REWARD_COUNT is indexed alongside CHOICE_REWARD_ID, so it needs at least
                // as many entries.
                List<ItemPackageInstance> listInstance = BaseManager<ItemPackageManager>.Instance.GetChoiceItemAtPackage(
                    stageDungeonTemplate.CHOICE_REWARD_ID[i],
                    stageDungeonTemplate.CHOICE_REWARD_COUNT[i],
                    characterClass,
                    ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);

                foreach (var item in listInstance)
                {
                    if (item == null)
                        continue;

                    ItemPackageList.Add(item);
                }
            }

            // Every entry from every package has equal weight. An empty list ends the draw and
            // releases the countdown.
            if (ItemPackageList.Count == 0)
            {
                if (PARENT_RESULT_UI != null)
                    PARENT_RESULT_UI.RepeatCountWait = false;
                yield break;
            }
            // The upper bound is exclusive, so with four entries the index is 0 to 3.
            int nIndex = UnityEngine.Random.Range(0, ItemPackageList.Count);
            m_nIconstringPopupValue = ItemPackageList[nIndex].DATA_ID_INT;
            m_nIconstringPopupCount = ItemPackageList[nIndex].COUNT;
            
            bool isAddItem = BaseManager<ItemManager>.Instance.IsEnoughSlotIn(
                BaseManager<UserManager>.Instance.GetSelf().Item_Instance,
                m_nIconstringPopupValue,
                m_nIconstringPopupCount);

            // The reply arrives in _RecvSelectRewardID, which shows the popup and releases the
            // countdown.
            BaseManager<NetworkManager>.Instance.SendSelectStageRewardID(
                stageDungeonTemplate, 
                m_nIconstringPopupValue, 
                m_nIconstringPopupCount, 
                true ,new OnCBMethod(_RecvSelectRewardID));
        }
    }
    /// <summary>
    /// On a failed packet it only releases RepeatCountWait; on success it shows the drawn item in
    /// an icon popup before releasing it.
    /// </summary>
    void _RecvSelectRewardID(object recvBody)
    {
        ePacketResult lastPacket = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;

        if (lastPacket != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            if (PARENT_RESULT_UI != null)
                PARENT_RESULT_UI.RepeatCountWait = false;

            return;
        }

        string autoMakeString = HavanaString.GetCommonString(eHavanaStringKey.STRING_CHOICE_REWARD_POPUP_TOOLTIP);
        
        BaseManager<UIManager>.Instance.ShowIconStringPopup(
            autoMakeString, 
            m_nIconstringPopupValue, 
            m_nIconstringPopupCount,
            null);        

        if (PARENT_RESULT_UI != null)
            PARENT_RESULT_UI.RepeatCountWait = false;
    }

    /// <summary>
    /// The next-level button is enabled and shown once the played stage has at least one star; with
    /// zero stars it is disabled. Missing stage info leaves the button as it is.
    /// </summary>
    void RefreshNextButton()
    {
        if (m_buttonNextLevel == null)
            return;

		if (BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO == null)
			return;

        StageInfoData info = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetStageInfo(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate, 0);
		if (info == null)
			return;

		int starCount = info.STAR_COUNT;
		if (0 < starCount)
		{
			m_buttonNextLevel.isEnabled = true;
			m_buttonNextLevel.gameObject.SetActive(true);
		}
		// 요구하신 기획에 따라 , 클리어 하지 않으면 잠금창 대신 비활성화 됩니다.
		else
		{
			m_buttonNextLevel.isEnabled = false;
			m_buttonNextLevel.SetState(UIButtonColor.State.Disabled, true);
		}  
	}

	public void OnClick_FacebookShare()
	{
		BaseManager<PublisherManager>.Instance.FaceBookShare(new PublisherCB(_facebookshare), eFaceBookShareType.adventure_result.ToString());
	}

	/// <summary>
	/// SUCCESS and RETRY only log; FAILED and RESET return without further action.
	/// </summary>
	void _facebookshare(ePublisherResult result, params object[] param)
	{
		switch (result)
		{
		case ePublisherResult.SUCCESS:
			{
				Debug.ForceLogError("ScreenShot Success");
				break;
			}
		case ePublisherResult.FAILED:
			{
				return;
			}
		case ePublisherResult.RESET:
			{
				return;
			}
		case ePublisherResult.RETRY:
			{
				Debug.ForceLogError("none login");
				break;
			}
		}
	}
}
