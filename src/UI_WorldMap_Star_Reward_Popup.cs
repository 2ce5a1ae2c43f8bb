/*
 * Shows the star-count rewards of one episode at one difficulty. Init sorts the reward slots set
 * in the inspector by required star count and fills slot i from mission level i+1. A slot is
 * marked received when the mission is complete or its level is below the player's mission level.
 * The slots are then renamed and repositioned in the grid. Each slot shows the first item of its
 * mission's package and keeps that item's template ID, so the four ShowItemInfo buttons can open
 * an item-info popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_WorldMap_Star_Reward_Popup : CacheObject {

    [System.Serializable]
    public class StarRewardItem
    {
        [SerializeField]
        public GameObject   m_StarRewardObject;
        [SerializeField]
        public UILabel      m_TitleLabel;
        [SerializeField]
        public UILabel      m_NameLabel;
        [SerializeField]
        public UILabel      m_CountLabel;
        [SerializeField]
        public UISprite     m_IconSprite;
        [SerializeField]
        public GameObject   m_CompleteObject;

        /// <summary>
        /// Set by Show and read by the receive comparer.
        /// </summary>
        public bool         m_IsReceive;
        /// <summary>
        /// Star count the mission requires; only set when the mission template is of the star-count
        /// subtype, otherwise it keeps its earlier value.
        /// </summary>
        public int          m_StartCount;

        /// <summary>
        /// Stays -1 until Show finds a reward item; ShowItemInfo does nothing while it is -1.
        /// </summary>
        int     m_nItemTemplateID = -1;

        public void Show(stMissionData missionData, string episodeName, int stageGrade, bool isReceive)
        {
            m_StarRewardObject.SetActive(true);
            m_IsReceive = isReceive;
            string packageID                                        = missionData.m_PackageID;
            List<ItemPackageInfo> rewardlist                        = BaseManager<ItemPackageManager>.Instance.GetPackageItemList(packageID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
            ItemPackageInfo rewardItem                              = null;
            // Only the first item of the package is displayed; an empty or missing package returns
            // early, leaving the slot active with its old texts.
            if(rewardlist != null && rewardlist.Count > 0)
                rewardItem                                          = rewardlist[0];            
            if( rewardItem == null) return;
            m_nItemTemplateID                                       = rewardItem.DATA_ID_INT;

            string stageName                                        = BaseManager<StringTable>.Instance.GetString(episodeName);
            // The stage grade picks a STORYMODE_DIFFICULTY_ key, e.g. grade 2 reads
            // STORYMODE_DIFFICULTY_2, and the result is wrapped in parentheses.
            string difficulty                                       = BaseManager<StringTable>.Instance.GetString("STORYMODE_DIFFICULTY_" + stageGrade);
            difficulty                                              = "(" + difficulty + ")";

            MissionTemplateData missionTemplate                     = BaseManager<MissionTemplateManager>.Instance.GetMissionTemplate(missionData.m_MissionTemplateID);
            if (missionTemplate == null) return;
            if (missionTemplate.MISSION_SUB_TYPE == eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_STAR_COUNT)
            {
                stMissionTemplateStage stageData                    = missionTemplate.STAGE_DATA;
                this.m_StartCount                                   = stageData.m_nReqStarCount;
            }
            // set title.
            if (m_TitleLabel != null)
                m_TitleLabel.text                                   = string.Format(BaseManager<StringTable>.Instance.GetString("STRING_EP_CLEAR_CONDITION_REWARD_LIST_STATE"), stageName, difficulty, m_StartCount);
            // set icon sprite.
            if (m_IconSprite != null)
                m_IconSprite.spriteName                             = BaseManager<ItemManager>.Instance.GetItemInfo(rewardItem.DATA_ID_INT, eItemInfoDataType.ICON);
            // set reward name.
            if (m_NameLabel != null)
                m_NameLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(rewardItem.DATA_ID_INT, eItemInfoDataType.NAME));
            // set count.
            if (m_CountLabel != null)
                m_CountLabel.text                                   = (rewardItem.MIN_COUNT).ToString();
            // The complete marker mirrors isReceive.
            if(m_CompleteObject != null )
            {
                if(isReceive)
                    m_CompleteObject.SetActive(true);
                else
                    m_CompleteObject.SetActive(false);
            }
        }
        public void Close()
        {
            m_StarRewardObject.SetActive(false);
        }
        public void ShowItemInfo()
        {
            if (m_nItemTemplateID == -1 ) return;
            BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(m_nItemTemplateID);
            if (itemTemplate == null) return;
            stUIItem itemInfo = new stUIItem();
            itemInfo.m_itemTemplate = itemTemplate;
            UIMessage uimessage = new UIMessage();
            uimessage.SetUpItem(itemInfo);
            // The popup is opened only when SetUpItem produced a template in POPUP_ITEM_INFO.
            if (uimessage.POPUP_ITEM_INFO.m_itemTemplate != null)
                BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Goods_Item_Info, uimessage);
        }
    }

    [SerializeField]
    UIGrid   m_Grid;
    [SerializeField]
    UILabel  m_TitleLabel;

    [SerializeField]
    List<StarRewardItem> m_StarRewardItemList = new List<StarRewardItem>();

    public void Init(MissionInstanceData missionInstanceData, StageBaseTemplateData stageData, int currentStageGrade)
    {
        if (m_StarRewardItemList == null)
            m_StarRewardItemList = new List<StarRewardItem>();

        // Sorts ascending by the m_StartCount values the slots already hold, before this call
        // refreshes them.
        m_StarRewardItemList.Sort(CompareToStartCount);
        string difficulty = BaseManager<StringTable>.Instance.GetString("STORYMODE_DIFFICULTY_" + currentStageGrade );
        difficulty        = "(" + difficulty + ")";

        if (m_TitleLabel != null)
            m_TitleLabel.text = string.Format(BaseManager<StringTable>.Instance.GetString("STRING_EP_CLEAR_CONDITION_REWARD_LIST_TITLE"), BaseManager<StringTable>.Instance.GetString(stageData.EPISODE_NAME), difficulty);

        for (int i = 0, count = m_StarRewardItemList.Count; i < count; ++i )
        {
            if (missionInstanceData != null && missionInstanceData.MISSION_DATA != null)
            {
                // Slot i maps to mission level i+1; e.g. with MAX_LEVEL 3, slots 0 to 2 show
                // levels 1 to 3 and a fourth slot is left as it was.
                if ((i + 1) <= missionInstanceData.MISSION_DATA.MAX_LEVEL)
                {
                    stMissionData missiondata = stMissionData.Empty;
                    if (missionInstanceData.MISSION_DATA.GetMissionData((i + 1), ref missiondata))
                    {
                        bool isReceive = false;
                        // 모든 보상을 받을 수 있는 완료 상태면 전부 받은 것으로 체크
                        if(missionInstanceData.COMPLETE > 0)
                        {
                            isReceive = true;
                        }
                        else
                        {
                            // Example: with LEVEL 3, levels 1 and 2 count as received and level 3
                            // does not.
                            isReceive = missiondata.m_nLevel < missionInstanceData.LEVEL;
                        }
                        m_StarRewardItemList[i].Show(missiondata, stageData.EPISODE_NAME, currentStageGrade, isReceive);
                    }
                }
            }
            else
                m_StarRewardItemList[i].Close();
        }
        Sort();
    }

    void Sort()
    {
        #region sort.
        for (int i = 0, count = m_StarRewardItemList.Count; i < count; ++i)
            m_StarRewardItemList[i].m_StarRewardObject.name = i.ToString();
        m_Grid.Reposition();
        #endregion
    }

    /// <summary>
    /// Puts slots not yet received before received ones (false compares below true), then orders by
    /// required star count.
    /// </summary>
    int SortComparer(StarRewardItem data1, StarRewardItem data2)
    {
        int nRet = CompareToReveive(data1, data2);

        if (nRet == 0)
            nRet = CompareToStartCount(data1, data2);

        return nRet;
    }

    int CompareToReveive(StarRewardItem data1, StarRewardItem data2)
    {
        return data1.m_IsReceive.CompareTo(data2.m_IsReceive);
    }

    int CompareToStartCount(StarRewardItem data1, StarRewardItem data2)
    {
        return data1.m_StartCount.CompareTo(data2.m_StartCount);
    }

    public void Close()
    {
        BaseManager<UIManager>.Instance.Next();
    }
    /// <summary>
    /// Button handlers 1 to 4 map to slots 0 to 3; ShowItemInfo ignores an index past the end of
    /// the list.
    /// </summary>
    public void ShowItemInfo_1()
    {
        ShowItemInfo(0);
    }
    public void ShowItemInfo_2()
    {
        ShowItemInfo(1);
    }
    public void ShowItemInfo_3()
    {
        ShowItemInfo(2);
    }
    public void ShowItemInfo_4()
    {
        ShowItemInfo(3);
    }
    void ShowItemInfo(int nIndex)
    {
        if (m_StarRewardItemList.Count <= nIndex)
            return;
        if (m_StarRewardItemList[nIndex] == null)
            return;
        m_StarRewardItemList[nIndex].ShowItemInfo();
    }
}
