/*
 * Keeps repeat-battle settings per stage type in a static dictionary. ToggleRepeat either opens
 * the exit-condition UI or flips the enabled flag of an existing entry. Confirming in that UI
 * calls OnUIConfirm, which stores a fresh RepeatSaveData and marks that stage type as current.
 * During play, the Notice methods record a defeat or a max-level hit into the entry; the level
 * notices write only to the current stage type. OnStageEnd weighs these together with inventory
 * space, cost items and daily entries to pick an exit reason, which ShowExitUI turns into a popup.
 */
using System;
using System.Collections.Generic;

public delegate void OnToggleRepeatMethod(bool bToastMSG, bool _isRepeat);
public delegate void ConfirmRepeatExitCondition(eStageTemplateTypeData eStageType, eRepeatExitCondition exitCondition, OnToggleRepeatMethod toggleUIMethod=null);

/// <summary>
/// Per-stage-type repeat state: whether repeat is on, which exit conditions were chosen, and the
/// defeat and max-level hits recorded during the run.
/// </summary>
class RepeatSaveData
{
    private eStageTemplateTypeData StageType = eStageTemplateTypeData.STAGE_TYPE_NORMAL;
    public bool isEnabled = true;

    private eRepeatExitCondition SetExitFlag;

    private eRepeatExitReason RecentExitReason;
    /// <summary>
    /// Set by the Notice methods in RepeatBattle. OnStageEnd only tests these for null, while
    /// ShowExitUI uses MasterLevelMaxHit's value as a character lookup key.
    /// </summary>
    public int? HeroLevelMaxHit = null;
    public int? MasterLevelMaxHit = null;
    public bool IsFailed;
    /// <summary>
    /// 안건드리면 모든 자동스테이지 반복 이유를 체크
    /// </summary>
    /// <param name="eSetExitFlag"></param>
    public RepeatSaveData(eStageTemplateTypeData eStageType, eRepeatExitCondition eSetExitFlag = eRepeatExitCondition.ALL)
    {
        StageType = eStageType;
        SetExitFlag = eSetExitFlag;
    }
    /// <summary>
    /// 반복 멈춤 사유 세팅
    /// </summary>
    /// <param name="exitFlag"></param>
    public void SetExitCondition(eRepeatExitCondition exitFlag)
    {
        SetExitFlag = exitFlag;
    }

    public bool HasExitCondition(eRepeatExitCondition exitFlag)
    {
        // True only when every bit of exitFlag is also set in SetExitFlag, so a query with several
        // bits needs all of them chosen.
        return ((SetExitFlag & exitFlag) == exitFlag);
    }
}

public static class RepeatBattle
{
    
    private const string StringKeyRepeatEndTitle = "STRING_KEY_REPEAT_COMBAT_END";
    /// <summary>
    /// Holds at most one entry per stage type. IsRepeatingBattle and IsRepeatBattle_existInfo
    /// report whether an entry exists, whether or not it is enabled.
    /// </summary>
    private static Dictionary<eStageTemplateTypeData, RepeatSaveData> m_dicRepeatData = new Dictionary<eStageTemplateTypeData, RepeatSaveData>();
    /// <summary>
    /// The stage type last confirmed in OnUIConfirm. The level max-hit notices write only to this
    /// type's entry, and ShowExitUI or a flush clears it.
    /// </summary>
    private static eStageTemplateTypeData? m_CurStageType = null;
    #region Repeat Menu
    public static void ToggleRepeat(eStageTemplateTypeData eStageType, OnToggleRepeatMethod uiToggleMethod = null)
    {
        bool bToastMSG = true;

        RepeatSaveData outData = null;

        // Only the five listed stage types may repeat. Any other type reports (false, false) to
        // the UI callback and stores nothing.
        switch(eStageType)
        {
        case eStageTemplateTypeData.STAGE_TYPE_NORMAL:
        case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE:
        case eStageTemplateTypeData.STAGE_TYPE_INFINITY:
        case eStageTemplateTypeData.STAGE_TYPE_GOBLIN:
        case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:
            break;
        // 반복 불가능한 컨텐츠임
        default:
                if (uiToggleMethod != null)
                    uiToggleMethod(false, false);
            
            return;
        }
        
        // With no entry yet, the exit-condition UI opens, and the stage type and callback travel
        // to OnShowRepeatUI as paramData. Nothing is stored until the player confirms.
        if (m_dicRepeatData.TryGetValue(eStageType, out outData) == false)
        {
            BaseManager<UIManager>.Instance.ShowIngameUI(eUIName.Pf_Ui_Repeat_Exit_Condition, OnShowRepeatUI, new object[] { eStageType, uiToggleMethod });
        }
        else
        {
            // bToastMSG is always true here, so the XOR inverts isEnabled. The entry's exit
            // conditions and recorded hits stay as they were.
            outData.isEnabled ^= bToastMSG;

            
            if (uiToggleMethod != null)
                uiToggleMethod(bToastMSG, outData.isEnabled);
        }

    }

    static void OnShowRepeatUI(UnityEngine.GameObject uiObject, object[] paramData)
    {
        if (paramData == null)
            return;

        if (paramData.Length < 1)
            return;

        if (paramData[0] == null)
            return;

        if (uiObject == null)
            return;

        eStageTemplateTypeData eStageType = eStageTemplateTypeData.STAGE_TYPE_NORMAL;

        try
        {
            // An unboxing cast that throws if paramData[0] is not this enum type, in which case
            // the UI object is destroyed rather than left without data.
            eStageType = (eStageTemplateTypeData)paramData[0];
        }
        catch (Exception)
        {
            UnityEngine.Object.Destroy(uiObject);
            return;
        }

        Ui_Repeat_EventHandler handler = uiObject.GetComponent<Ui_Repeat_EventHandler>();

        if(handler==null)
        {
            UnityEngine.Object.Destroy(uiObject);
            return;
        }

        ConfirmRepeatExitCondition onConfirm = OnUIConfirm;
        OnToggleRepeatMethod ontoggleRepeat = null;

        if (paramData != null && paramData.Length > 1 && paramData[1] != null)
        {
            // The as-cast yields null for a value that is not this delegate type, so a wrong
            // second parameter only means there is no toggle callback.
            ontoggleRepeat = paramData[1] as OnToggleRepeatMethod;
        }

        handler.SetData(eStageType, onConfirm, ontoggleRepeat);
    }

    #endregion

    #region Query

    static public bool IsRepeatingBattle()
    {
        // Counts disabled entries too, so a stage whose repeat was toggled off still makes this
        // true until it is flushed.
        return m_dicRepeatData.Count > 0;
    }

    static public bool IsRepeatBattle_existInfo(eStageTemplateTypeData eStageType)
    {
        return m_dicRepeatData.ContainsKey(eStageType);
    }

    static public bool IsRepeatBattle_enabled(eStageTemplateTypeData eStageType)
    {
        RepeatSaveData outData = null;

        if (!m_dicRepeatData.TryGetValue(eStageType, out outData))
            return false;

        return outData.isEnabled;
    }

    #endregion

    #region Command

    static public void FlushRepeatData()
    {
        if (m_dicRepeatData != null)
            m_dicRepeatData.Clear();

        m_CurStageType = null;

    }
    static public void FlushRepeatData(eStageTemplateTypeData eStageType)
    {
        if (m_dicRepeatData.ContainsKey(eStageType))
            m_dicRepeatData.Remove(eStageType);

        if (m_CurStageType == eStageType)
            m_CurStageType = null;
    }

    #endregion

    static private void OnUIConfirm(eStageTemplateTypeData eStageType, eRepeatExitCondition exitCond, OnToggleRepeatMethod toggleUIMethod=null)
    {
        // Always builds a fresh entry, so reconfirming a stage type resets isEnabled to true and
        // clears IsFailed and both max-hit values.
        RepeatSaveData saveData = new RepeatSaveData(eStageType);
        saveData.SetExitCondition(exitCond);

        if (m_dicRepeatData.ContainsKey(eStageType) == false)
        {
            m_dicRepeatData.Add(eStageType, saveData);
        }
        else
        {
            m_dicRepeatData[eStageType] = saveData;
        }

        if(toggleUIMethod!=null)
        {
            // Passes true for both bToastMSG and _isRepeat, matching the new entry's enabled
            // state.
            toggleUIMethod(true, true);
        }

        m_CurStageType = eStageType;
    }

    static public void NoticeMainLevelMAXhit(int treeIndex)
    {
        RepeatSaveData outData = null;

        // With no current stage type (none confirmed yet, or cleared by ShowExitUI or a flush),
        // the hit is dropped.
        if (m_CurStageType == null)
            return;

        eStageTemplateTypeData eStageType = m_CurStageType.Value;

        if (m_dicRepeatData.TryGetValue(eStageType,out outData)==false)
            return;

        outData.HeroLevelMaxHit = treeIndex;
    }

    static public void NoticeMasterLevelMAXhit(int treeIndex)
    {
        RepeatSaveData outData = null;

        if (m_CurStageType == null)
            return;

        eStageTemplateTypeData eStageType = m_CurStageType.Value;

        if (m_dicRepeatData.TryGetValue(eStageType, out outData) == false)
            return;

        outData.MasterLevelMaxHit = treeIndex;
    }

    static public void NoticeStageFailed(eStageTemplateTypeData eStageType)
    {
        RepeatSaveData outData = null;

        if (m_dicRepeatData.TryGetValue(eStageType, out outData) == false)
            return;

        // Unlike the level notices, this keys on the given stage type rather than the current one.
        // The flag stays set until the entry is replaced or flushed.
        outData.IsFailed = true;
    }

    /// <summary>
    /// 스테이지가 끝나면 나머지 처리.
    /// </summary>
    static public eRepeatExitReason OnStageEnd(StageBaseTemplateData StageTemplate)
    {
        // Checks run in a fixed order and the first hit wins: a missing or disabled entry, then
        // defeat, then inventory space (if chosen), then max level (if chosen), then the cost
        // item, then daily entries. NO_CONDITION_HIT means repeating may go on.
        if (StageTemplate == null)
            return eRepeatExitReason.NO_REPEAT_INFO;

        RepeatSaveData outData = null;

        if (m_dicRepeatData.TryGetValue(StageTemplate.STAGE_TYPE, out outData) == false)
            return eRepeatExitReason.NO_REPEAT_INFO;

        if (outData.isEnabled == false)
            return eRepeatExitReason.NO_REPEAT_INFO;

        if(outData.IsFailed)
        {
            return eRepeatExitReason.BATTLE_DEFEATED;
        }


        /// 반복조건이 포함하는 조건이 있으면.
        if (outData.HasExitCondition(eRepeatExitCondition.INVENTORY_FULL))
        {
            if (BaseManager<UserManager>.Instance.GetSelf().Item_Instance.IsEquipSlotRemained(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex) == false)
            {
                // Equipment space is checked before rune space, so with both inventories full the
                // reason is SLOT_FULL_EQUIP.
                return eRepeatExitReason.SLOT_FULL_EQUIP;   //빈 슬롯이 없습니다. => 장비 인벤토리가 가득참.
            }
            if (BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetRemainSlot(eItemRestrictCategory.COMMON_RUNE) < 1)
            {
                return eRepeatExitReason.SLOT_FULL_RUNE;    //빈 슬롯이 없습니다. => 룬 인벤토리가 가득참.
            }
        }
        
        if (outData.HasExitCondition(eRepeatExitCondition.CHARACTER_LEVEL_MAX))
        {
            // The hero hit is checked before the master hit, so when both were recorded,
            // LEVEL_MAX_HERO is returned.
            if (outData.HeroLevelMaxHit != null)
                return eRepeatExitReason.LEVEL_MAX_HERO;    //영웅의 레벨이 최대 레벨 입니다.

            if(outData.MasterLevelMaxHit!=null)
                return eRepeatExitReason.LEVEL_MAX_MASTER;  //$$$$의 마스터 레벨이 최대 레벨입니다.
        }

        int nActionPointID = StageTemplate.COST_TYPE;
        int nActionPointCost = StageTemplate.COST_COUNT;
        int nStageJoinCount = 0;

        StageInfoData stageInfo = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetStageInfo(StageTemplate, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
        if(stageInfo != null)
        {
            nStageJoinCount = stageInfo.DAILY_JOIN_COUNT;
        }

        // The cost item's sub type picks the reason. A cost item with no template, or with any
        // other sub type, falls back to NOT_ENOUGH_CHANCE.
        if (BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(nActionPointID) < nActionPointCost)
        {
            //보유행동력이 소모행동력보다 작음. 
            BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(nActionPointID);
            if(itemTemplate != null)
            {
                if( itemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST)
                    return eRepeatExitReason.NOT_ENOUGH_ACTION_POINT;

                if( itemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GOLD_DONGEUN_TICKET)
                    return eRepeatExitReason.NOT_ENOUGH_GOBLIN_TICKET;
            }

            return eRepeatExitReason.NOT_ENOUGH_CHANCE;

        }

        // 일일도전횟수 = 0이면 무한 x ( 실제는 999회, 무한던전은 횟수에 제한이 없음)
        // 일일도전횟수 >= 연속전투 횟수 -> 제한없음
        if (nStageJoinCount != 0 && nStageJoinCount >= StageTemplate.DAILY_JOIN_MAX_COUNT)
        {
            // Reached only for a non-zero join count; a count of 0, which also results when no
            // stage info was found, skips the check. For example, with DAILY_JOIN_MAX_COUNT 5, a
            // count of 5 or more ends here.
            return eRepeatExitReason.NOT_ENOUGH_CHANCE;         //일일 도전 횟수가 모두 소모 됨.           
        }

        return eRepeatExitReason.NO_CONDITION_HIT;

    }

    static public void ShowExitUI(eStageTemplateTypeData stageType, eRepeatExitReason exitReason)
    {
        // The two reasons that do not stop repeating leave all state untouched. Every other reason
        // clears the current stage type before the lookup, even if no entry is found.
        if (exitReason == eRepeatExitReason.NO_REPEAT_INFO || exitReason == eRepeatExitReason.NO_CONDITION_HIT)
            return;

        m_CurStageType = null;

        RepeatSaveData outData = null;

        if (m_dicRepeatData.TryGetValue(stageType, out outData) == false)
            return;

        string strTitle = BaseManager<StringTable>.Instance.GetString(StringKeyRepeatEndTitle);
        string strMag = BaseManager<StringTable>.Instance.GetString(HavanaString.GetStringKey(exitReason.ToString()));

        switch (exitReason)
        {
            case eRepeatExitReason.LEVEL_MAX_MASTER:
                {
                    if (outData.MasterLevelMaxHit == null)
                        return;

                    // MasterLevelMaxHit, recorded by NoticeMasterLevelMAXhit, is used as the
                    // character key, and its name is passed to StringUtils.Replace for '$' in the
                    // message. Without a recorded value, no popup is shown.
                    string strCharacteName = BaseManager<StringTable>.Instance.GetString(BaseManager<CharacterManager>.Instance.GetCharacterInfo(outData.MasterLevelMaxHit.Value, eCharacterInfoDataType.NAME));

                    strMag = StringUtils.Replace(strMag, '$', strCharacteName);
                }
                break;
            default:
                break;
        }

        BaseManager<UIManager>.Instance.ShowRemainingPopup(strTitle, strMag, null);
    }

    static public bool IsPrisonerRoom(StageBaseTemplateData stageTemplate)
    {
        // 무한 게이트 중
        if( stageTemplate.STAGE_TYPE != eStageTemplateTypeData.STAGE_TYPE_INFINITY && stageTemplate.STAGE_TYPE != eStageTemplateTypeData.STAGE_TYPE_INFINITY_2)
        {
            // Any stage type other than the two infinity types is never a prisoner room.
            return false;
        }

        // 스테이지 최소 기준
        if( stageTemplate.STAGE_ID == 1 )
        {
            // 1층을 3성으로 클리어했다면 즉시반복
            if(BaseManager<UserManager>.Instance.PlayStageInfo.m_nStartStarCount == 3)
                return false;

            // Stage 1 counts as a prisoner room for any start star count other than 3, for example
            // 0 or 2. Every other stage ID returns false below.
            return true;
        }

        return false;
    }
}
