/*
 * Fills the fast-clear result panel: the main character's experience gain animation, icon, level
 * and name, the stage name, the reward item grid, the gold total and the hot-time/booster markers.
 * Init is the only entry point shown. It stores the stage template, hides every buff marker and
 * then runs the refresh methods, which turn back on only the markers that apply. Reward data comes
 * from the user's stage reward list: money is totalled into the gold label, and the other items
 * become grid entries. The grid entries are then revealed one after another by a coroutine.
 * OnClickOk refreshes the top menu and moves the UI on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UI_FastClear_Result_EventHandler : CacheObject {

    [SerializeField] protected UILabel m_StageIDLabel;
    [SerializeField]
    private UISprite m_MaincharacterIconSprite;
    [SerializeField]
    private UILabel m_UserLevelLabel;
    [SerializeField]
    private UILabel m_UserNameLabel;
    [SerializeField]
    private UIExpProgressAnimation m_UserExpProgress;

    [SerializeField]
    private UIGrid m_ItemGrid;
    [SerializeField]
    private GameObject m_RewardItemPrefab;
    /// <summary>
    /// Effect instantiated under each reward grid item by _ShowResultRewardEffect.
    /// </summary>
    [SerializeField] protected GameObject m_GridEffectPrefab;
    [SerializeField]
    private UILabel m_IsEmptyLabel;

    [SerializeField]
    private UILabel m_TotalExpLabel;

    [SerializeField]
    private UILabel m_GoldLabel;
    
    [Header("[HotTime UI]")]
    [SerializeField] private GameObject m_HottimeType_1;
    [SerializeField] private GameObject m_HottimeType_2;
    [SerializeField] private GameObject m_HottimeType_4;

    [Header("[HotTime UI]")]
    [SerializeField] private GameObject m_ExpBooster;
    [SerializeField] private GameObject m_ItemBooster;
    
    /// <summary>
    /// Set by Init. RefreshCharacter uses it for the experience total and the stage name, and skips
    /// those parts while it is null.
    /// </summary>
    private StageBaseTemplateData m_StageTemplate = null;
    private CharacterInstanceData maincharinstData = null;
    /// <summary>
    /// Items shown in the grid. Rebuilt on each RefreshItem.
    /// </summary>
    private List<ItemInstanceInfo> m_listGetItem = new List<ItemInstanceInfo>();
    private int m_nGold = 0;

    /// <summary>
    /// Grid items that had the expected component. _ShowResultRewardEffect walks this list.
    /// </summary>
    protected List<WorldMap_StageInfo_StageReward_GridItem_Eventhandler> m_ResultRewardGridItemList = new List<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>();
    
    public void Init(StageBaseTemplateData _StageTemplate)
    {
        m_StageTemplate = _StageTemplate;
        // Every marker is hidden first. RefreshHotTime and RefreshBooster only ever switch markers
        // on, so without this step markers from an earlier call would stay visible.
        BuffActiveOnOff(m_HottimeType_1);
        BuffActiveOnOff(m_HottimeType_2);
        BuffActiveOnOff(m_HottimeType_4);
        BuffActiveOnOff(m_ItemBooster);
        BuffActiveOnOff(m_ExpBooster);

        RefreshCharacter();
        RefreshItem();
        RefreshHotTime();
        RefreshBooster();
    }
    private void RefreshCharacter()
    {
        if (m_UserExpProgress != null)
        {
            // The selected tree index is used as the character id for the main character.
            int mainCharid = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
            maincharinstData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(mainCharid);
            if (maincharinstData != null)
            {
                long some_exp = maincharinstData.EXP;
                long back_up_exp = maincharinstData.GET_BACK_UP_EXP;
                // The backup experience gives the level and bar fill before the stage, and the
                // current EXP gives them after.
                int prelevel = maincharinstData.LEVEL_DATA.GetLevel(back_up_exp);
                long pre_restExp = maincharinstData.LEVEL_DATA.GetNextLevelRestExp(back_up_exp);
                long pre_totalExp = maincharinstData.LEVEL_DATA.GetNextLevelRestExpByLevel(prelevel);
                // Fraction of the starting level's bar already filled. A level needing 0 exp
                // counts as full (1.0).
                double value = (0 == pre_totalExp) ? 1.0 : ((Double)(pre_totalExp - pre_restExp) / pre_totalExp);

                int level = maincharinstData.LEVEL_DATA.GetLevel(some_exp);
                long restExp = maincharinstData.LEVEL_DATA.GetNextLevelRestExp(some_exp);
                long totalExp = maincharinstData.LEVEL_DATA.GetNextLevelRestExpByLevel(level);
                double to = 0;
                if (0 == totalExp)
                {
                    // When the current level needs 0 exp, the bar animates to full: 1.0 minus the
                    // starting fill.
                    to = 1.0f - value;
                }
                else
                {
                    to = (Double)(totalExp - restExp) / totalExp;
                    // The target becomes the advance from the starting fill, counting each level
                    // gained as 1.0. For example, level 5 at 0.4 to level 6 at 0.3 gives 0.3 - 0.4
                    // + 1 = 0.9.
                    to = to - value + (level - prelevel);
                }

                m_UserExpProgress.Play((float)value, (float)to);
                if (m_TotalExpLabel != null)
                {
                    // The label stays empty when there is no stage template, and shows +0 when the
                    // stage has no experience package.
                    m_TotalExpLabel.text = string.Empty;
                    if (null != m_StageTemplate)
                    {
                        string Str_RewardID = m_StageTemplate.STAGE_REWARD_ID;

                        ItemPackageInfo ExpIteminfo = BaseManager<ItemPackageManager>.Instance.GetStageClearExpItemPackage(Str_RewardID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
                        if (ExpIteminfo != null)
                        {
                            int ExpResult = 0;
                            int GuildExp = 0;
                            if (BaseManager<ClientGuildManager>.Instance.IsGuildExist())
                            {
                                int skillLevel = 0;
                                int skillValue = 0;
                                BaseManager<ClientGuildManager>.Instance.MyGuildData.GetSkillData(eGuildSkillLineType.TYPE_EXP_BONUS, out skillLevel, out skillValue);

                                float bonusPercent = GuildSettings.GetSkillAccumulateValue(eGuildSkillLineType.TYPE_EXP_BONUS, skillLevel, skillValue);
                                // Guild bonus is a percentage of the base package experience,
                                // rounded up. For example, 5% of 250 gives 13.
                                GuildExp = Mathf.CeilToInt(ExpIteminfo.DATA_ID_INT * (bonusPercent * 0.01f));
                            }

                            float fExpBoostValue = BaseManager<UserManager>.Instance.GetSelf().Booster_Instance_manager.GetBoosterEffect(eBoosterCategory.E_BOOSTER_CATEGORY_EXP, (int)m_StageTemplate.STAGE_TYPE);
                            
                            List<stHotTimeEffectInfo> hotTimeEffectInfo = new List<stHotTimeEffectInfo>();
                            
                            BaseManager<HotTimeManager>.Instance.IsHotTimeStage(m_StageTemplate, ref hotTimeEffectInfo);

                            // Only hot-time type 1 adds to experience. Its percentage is summed
                            // with the booster percentage.
                            int nHotTimeIndex = hotTimeEffectInfo.FindIndex(hotTimeEffect => hotTimeEffect.HOT_TIME_TYPE == 1);
                            if (nHotTimeIndex == -1)
                            {
                                ExpResult = (int)((ExpIteminfo.DATA_ID_INT * (1 + ((fExpBoostValue) * 0.01f))) + 0.49f) + GuildExp;
                            }
                            else
                            {
                                // Base × (1 + hot time% + booster%), plus 0.49 before truncation,
                                // plus the guild bonus. For example, 250 × 1.3 gives 325.48, which
                                // becomes 325. The 0.49 absorbs float error such as 324.99998.
                                ExpResult = (int)((ExpIteminfo.DATA_ID_INT * (1+(hotTimeEffectInfo[nHotTimeIndex].HOT_TIME_EFFECT*0.01f + fExpBoostValue * 0.01f))) + 0.49f) + GuildExp;
                            }

                            m_TotalExpLabel.text = string.Format("+{0:}", ExpResult.ToString());
                        }
                        else
                        {
                            m_TotalExpLabel.text = string.Format("+{0:}", 0);
                        }
                    }
                }
            }
        }

        // maincharinstData is only loaded inside the experience block above. Without
        // m_UserExpProgress, the icon and level are left as they are.
        if (m_MaincharacterIconSprite != null)
        {
            if (maincharinstData != null)
            {
                string strIconName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(maincharinstData.CharacterTemplate, eCharacterInfoDataType.ICON);
                m_MaincharacterIconSprite.spriteName = strIconName;

                if (m_UserLevelLabel != null)
                {
                    m_UserLevelLabel.text = maincharinstData.LEVEL.ToString();
                }
            }
        }

        if (m_UserNameLabel != null)
        {
            m_UserNameLabel.text = BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME;
        }

        if(m_StageIDLabel != null && m_StageTemplate != null)
        {
            string strStageName = m_StageTemplate.STAGE_NAME;            
            // The stage name is a string table key, not display text.
            m_StageIDLabel.text = BaseManager<StringTable>.Instance.GetString(strStageName);
        }
    }

    private void RefreshItem()
    {
        // Gold is refreshed before the grid checks, so the gold label updates even when the grid
        // or prefab is missing.
        _RefreshGold();

        if (m_ItemGrid == null)
            return;

        if (m_RewardItemPrefab == null)
            return;

        // Old grid children and both lists are cleared, so calling Init again does not duplicate
        // entries.
        NGUITools.DestroyChildren(m_ItemGrid.transform);
        m_listGetItem.Clear();
        m_ResultRewardGridItemList.Clear();

        foreach (ItemInstanceInfo info in BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listStageReward)
        {
            if (info == null)       continue;

            // Wealth items go to the grid only if they are cash. Money is shown through the gold
            // label and other wealth is skipped.
            if (info.Template.ItemType != eItemTypeData.E_ITEM_TYPE_WEALTH || info.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH)
            {
                if (m_RewardItemPrefab != null && m_ItemGrid != null)
                {
                    GameObject obj = NGUITools.AddChild(m_ItemGrid.gameObject, m_RewardItemPrefab);
                    WorldMap_StageInfo_StageReward_GridItem_Eventhandler GridItemEventHandler = obj.GetComponent<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>();
                    if (GridItemEventHandler != null)
                    {
                        GridItemEventHandler.Refresh(info, false,true);
                        m_ResultRewardGridItemList.Add(GridItemEventHandler);
                    }
                }

                // The item is recorded even when the spawned prefab lacks the grid item component.
                m_listGetItem.Add(info);
            }
        }

        m_ItemGrid.Reposition();
        StartCoroutine(_ShowResultRewardEffect());
    }

    private void _RefreshGold()
    {
        m_nGold = 0;
        foreach (ItemInstanceInfo info in BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listStageReward)
        {
            if (info == null)       continue;

            // Only money-type wealth is summed. Counts are cast to int.
            if (info.Template.ItemType == eItemTypeData.E_ITEM_TYPE_WEALTH && info.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY)
            {
                m_nGold += (int)info.Count;
            }
        }

        if (m_GoldLabel != null)
            m_GoldLabel.text = m_nGold.ToString("#,##0");
    }

    private IEnumerator _ShowResultRewardEffect()
    {
        float delayTime = 0.1f;
        GameObject GridEffect = null;

        if (m_GridEffectPrefab != null)
        {
            for (int i = 0; i < m_ResultRewardGridItemList.Count; ++i)
            {
                // Effects are added one per grid item, 0.1 seconds apart.
                GridEffect = NGUITools.AddChild(m_ResultRewardGridItemList[i].gameObject, m_GridEffectPrefab);
                yield return new WaitForSeconds(delayTime);
            }
        }

        // Waits only for the last spawned effect object to be destroyed. With no prefab or no
        // items, it ends at once.
        while(true)
        {
            if(GridEffect != null)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }
    }

    public void OnClickOk()
    {
        if (UI_TopMenu_EventHandler.TOP_MENU_EVENT != null)
        {
            UI_TopMenu_EventHandler.TOP_MENU_EVENT.RefreshMainCharacterInfo();
        }

        // The top menu's main character info is refreshed first, so it shows the new level and
        // experience before the UI moves on.
        BaseManager<UIManager>.Instance.Next();
    }

    protected void RefreshBooster()
    {
        foreach (var item in BaseManager<UserManager>.Instance.GetSelf().Booster_Instance_manager.DicBooster)
        {
            if (item.Value == null)
            {
                continue;
            }
            // Boosters with an AddTime of zero are skipped. Category 1 shows the experience
            // marker, category 2 shows the item marker, and other categories are ignored.
            if (item.Value.AddTime == 0)
            {
                continue;
            }
            // Exp
            if (item.Value.BoosterTemplate.CATEGORY == 1)
            {
                BuffActiveOnOff(m_ExpBooster, true);
            }
            else if (item.Value.BoosterTemplate.CATEGORY == 2)
            {
                BuffActiveOnOff(m_ItemBooster, true);
            }
        }
    }
    protected void RefreshHotTime()
    {
        // Leaves every hot-time marker hidden when there is no current hot time, no data for it,
        // or no effect list.
        if (string.IsNullOrEmpty(BaseManager<HotTimeManager>.Instance.CurrentHotTimeKey))
        {
            return;
        }
        HotTimeData hdata = BaseManager<HotTimeManager>.Instance.GetHotTimeData(BaseManager<HotTimeManager>.Instance.CurrentHotTimeKey);
        if (hdata == null)
        {
            return;
        }
        if (null == hdata.EFFECT_TEMPLATE_KEY)
        {
            return;
        }
        for (int i = 0; i < hdata.EFFECT_TEMPLATE_KEY.Count; i++)
        {
            int iEffectType = BaseManager<HotTimeManager>.Instance.GetResultTypeKey(hdata.EFFECT_TEMPLATE_KEY[i]);

            // Effect types 1, 2 and 4 each map to a marker. Any other type is ignored.
            switch (iEffectType)
            {
                case 1:
                    {
                        BuffActiveOnOff(m_HottimeType_1, true);
                    }
                    break;
                case 2:
                    {
                        BuffActiveOnOff(m_HottimeType_2, true);
                    }
                    break;
                case 4:
                    {
                        BuffActiveOnOff(m_HottimeType_4, true);
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Hides the object by default. A null object is ignored.
    /// </summary>
    protected void BuffActiveOnOff(GameObject _object, bool bActive = false)
    {
        if (_object != null)
        {
            _object.SetActive(bActive);
        }
    }
}
