/*
 * Drives a choice-reward popup. Init fills the title and cost labels from game settings, hides the
 * rebuy and OK buttons, reads the stage currently being played, initializes each slot, and builds
 * the rewards. The reward packages for the current character's class become item instances, which
 * are all shown in a display grid. The same list is then shuffled and handed in order to the
 * selectable slots. Selection state is set from outside through the properties; SetSelectedItem
 * highlights the chosen slot, and OnClickBuy forwards the purchase to it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;


public class UI_Additional_Reward_EventHandler : CacheObject
{
    [SerializeField]
    List<UI_Additional_Reward_GridItem_EventHandler> m_listGridItem = null;

    [SerializeField]
    UIGrid m_StageRewardGrid = null;

    [SerializeField]
    GameObject m_StageRewardGridItem = null;

    [SerializeField]
    UILabel m_Title = null;

    [SerializeField]
    UILabel m_gettingItemTitle = null;

    [SerializeField]
    UISprite m_CostId = null;

    [SerializeField]
    UILabel m_CostLabel = null;
    
    [SerializeField]
    GameObject m_RebuyButton = null;

    [SerializeField]
    GameObject m_OkButton  = null;

    [SerializeField]
    GameObject m_SelectEffect = null;


    System.Action m_CB_ClosePopUp = null;

    
    StageBaseTemplateData m_StageTemplate = null;


    /// <summary>
    /// OnClickBuy compares this with 3 to decide whether to show the rebuy tooltip.
    /// </summary>
    int m_nTotalBuyCount = 0;

    bool m_bISFirstSelect = true;
    /// <summary>
    /// -1 means no slot is selected.
    /// </summary>
    int m_nSelectedIndex = -1;

    List<ItemInstanceInfo> m_listStageRewardItemInfo = new List<ItemInstanceInfo>();
    /// <summary>
    /// Static, so every popup instance shares one random sequence.
    /// </summary>
    protected static System.Random s_Random = new System.Random();


    public StageBaseTemplateData STAGE_TEMPLATE
    {
        get { return m_StageTemplate; }
        set { m_StageTemplate = value; }
    }

    public bool ISFirstSelect
    {
        get { return m_bISFirstSelect; }
        set { m_bISFirstSelect = value; }
    }

    public int SelectedIndex
    {
        get { return m_nSelectedIndex; }
        set { m_nSelectedIndex = value; }
    }

    public int TotalBuyCount
    {
        get { return m_nTotalBuyCount;}
        set { m_nTotalBuyCount = value; }
    }

    /////////////////////////////////////////////////////////////

    public void Init(System.Action cb_ClosePopUp = null)
    {
        // Labels and hidden buttons are set before the template check, so they apply even when no
        // stage is being played.
        _RefreshLabel();
        SetActiveButton(false);
        
        m_StageTemplate = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;

        if(m_StageTemplate == null)
        {
            return;
        }

        // The close callback is stored only when a stage template exists.
        m_CB_ClosePopUp = cb_ClosePopUp;
        
        if(m_listGridItem != null)
        {
            for(int i = 0; i< m_listGridItem.Count; ++i)
            {
                if(m_listGridItem[i] == null)
                {
                    continue;
                }

                m_listGridItem[i].Init();
            }
        }
        _SettingRewardItem();
    }

    void _RefreshLabel()
    {
        if( m_Title != null)
        {
            m_Title.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_CHOICE_REWARD_TITLE);
        }

        if(m_gettingItemTitle != null)
        {
            m_gettingItemTitle.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_CHOICE_REWARD_GETTING_TITTLE);
        }
        
        if(m_CostId != null)
        {
            // The cost item id and count come from game settings; a count of 50, for example,
            // shows as "x 50".
            int costID = HavanaGlobal.GetInteger(BaseManager<GameSetting>.Instance.GetGameData(eSettingData.CHOICE_REWARD_COST_ID));
            m_CostId.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(costID, eItemInfoDataType.ICON);
        }

        if(m_CostLabel != null)
        {
            int count = HavanaGlobal.GetInteger(BaseManager<GameSetting>.Instance.GetGameData(eSettingData.CHOICE_REWARD_COST_COUNT));

            m_CostLabel.text = StringUtils.Append("x ", count.ToString());
        }
    }

    void _SettingRewardItem()
    {
        if(m_StageTemplate == null)
        {
            return;
        }

        if(m_StageRewardGrid == null || m_StageRewardGridItem == null)
        {
            return;
        }

        // Old children are destroyed before the count-setting check, so a failed check leaves the
        // grid empty.
        NGUITools.DestroyChildren(m_StageRewardGrid.transform);
        if(!BaseManager<StageTemplateManager>.Instance.IsSame_ChoiceRewardCountSetting(m_StageTemplate))
        {
            return;
        }

        // The first entry stays 0; the second holds the selected character's class type.
        int[] classTypeList = new int[2] {0, 0};
        int treeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;

        CharacterInstanceData characterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(treeIndex);
        if(characterData == null)
        {
            return;
        }

        classTypeList[1] = characterData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);

        List<ItemPackageInstance> listPackage = new List<ItemPackageInstance>();


        for (int i = 0; i< m_StageTemplate.CHOICE_REWARD_ID.Count; ++i)
        {
            // CHOICE_REWARD_COUNT is read at the same index as CHOICE_REWARD_ID; null packages are
            // dropped.
            List<ItemPackageInstance> listClearReward = BaseManager<ItemPackageManager>.Instance.GetChoiceItemAtPackage(m_StageTemplate.CHOICE_REWARD_ID[i], m_StageTemplate.CHOICE_REWARD_COUNT[i], classTypeList, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);

            foreach (ItemPackageInstance package in listClearReward)
            {
                if(package == null)
                {
                    continue;
                }

                listPackage.Add(package);
            }            
        }

        m_listStageRewardItemInfo.Clear();

        if(listPackage != null)
        {
            foreach (ItemPackageInstance package in listPackage)
            {
                // Packages that are not item packages, or whose item template is missing, add
                // nothing.
                if (_GetItemList(package, m_listStageRewardItemInfo) == false)
                {
                    continue;
                }
            }
        }
        
        foreach(ItemInstanceInfo itemInfo in m_listStageRewardItemInfo)
        {
            // The display grid is filled in unshuffled order, before _settingSelectGridItem
            // shuffles the list.
            GameObject newGameObject = NGUITools.AddChild(m_StageRewardGrid.gameObject, m_StageRewardGridItem);
            if (newGameObject == null)
            {
                continue;
            }

            WorldMap_StageInfo_StageReward_GridItem_Eventhandler stageRewardGridItem = newGameObject.GetComponent<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>();
            if (stageRewardGridItem != null)
            {
                stageRewardGridItem.Refresh(itemInfo, false, true);
            }
        }
        
        m_StageRewardGrid.Reposition();
        _settingSelectGridItem();
    }

    void _settingSelectGridItem()
    {
        DebugCustom.Log(m_listStageRewardItemInfo.Count, DebugColor.red);
        // The shuffle changes the shared list in place, so later reads of
        // m_listStageRewardItemInfo see the shuffled order.
        _Shuffle(m_listStageRewardItemInfo);

        for (int i = 0; i< m_listStageRewardItemInfo.Count; ++i)
        {
            // Rewards beyond the number of slots, and null slots, are skipped.
            if(m_listGridItem.Count <= i)
            {
                continue;
            }

            if( m_listGridItem[i] == null)
            {
                continue;
            }

            m_listGridItem[i].SetSelected(false);
            m_listGridItem[i].Index = i;
            m_listGridItem[i].SetGridItem(m_listStageRewardItemInfo[i]);
        }
    }

    
    

    /// <summary>
    /// Creates an item with random abilities from the package's item id, sets its count to the
    /// package count, and adds it unless the list already contains it. Returns false only when the
    /// package is null, is not an item package, or has no template.
    /// </summary>
    bool _GetItemList(ItemPackageInstance packageInstance, List<ItemInstanceInfo> _listItem)
    {
        if (packageInstance == null || packageInstance.TYPE != eItemPackageType.E_ITEM_PACKAGE_ITEM)
        {
            return false;
        }

        int nItemID = packageInstance.DATA_ID_INT;

        BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetItemTemplate(nItemID);
        if (template == null)
        {
            return false;
        }

        ItemInstanceInfo item = BaseManager<ItemManager>.Instance.CreateItem(template, true, eGetAbilityMode.RANDOM);

        item.Count = packageInstance.COUNT;

        if(_listItem.Contains(item) == false)
        {
            _listItem.Add(item);
        }

        return true;
    }

    public void SetSelectedItem()
    {
        for(int i = 0; i< m_listGridItem.Count; ++i)
        {
            if( m_listGridItem[i] == null)
            {
                continue;
            }

            // Only the slot at m_nSelectedIndex is marked selected; with -1, every slot is
            // cleared.
            if ( m_nSelectedIndex == i )
            {
                m_listGridItem[i].SetSelected(true);
            }
            else
            {
                m_listGridItem[i].SetSelected(false);
            }
        }

        // Turning the effect off and then on disables and re-enables it even when it was already
        // active.
        SetSelectedEffect(false);
        SetSelectedEffect(true);
    }
    
    public void SetSelectedEffect(bool _Active)
    {
        if(m_SelectEffect != null)
        {
            m_SelectEffect.SetActive(_Active);
        }
    }

    public void SetSelectItemRefresh()
    {
        for (int i = 0; i < m_listGridItem.Count; ++i)
        {
            if (m_listGridItem[i] == null)
            {
                continue;
            }

            m_listGridItem[i].RefreshSelectItem();
        }
    }

    public void ShortCutToCrystalShop()
    {
        BaseManager<ShortCutManager>.Instance.ChangeUI( eShortCutUIType.E_UI_CRYSTAL_WEALTH_SHOP );
    }

    public void OnClickExit()
    {
        if(m_CB_ClosePopUp != null)
        {
            m_CB_ClosePopUp();
        }

        // The close callback runs before the popup's own GameObject is destroyed.
        Destroy(SelfObject);
    }

    /// <summary>
    /// Fisher-Yates shuffle. For 3 items: i=3 swaps a random index 0-2 into slot 2, then i=2 swaps
    /// a random index 0-1 into slot 1, and the loop stops at i=1. Lists of 0 or 1 items are left
    /// unchanged.
    /// </summary>
    private void _Shuffle<T>(IList<T> listData )  
    {  
        for (int i = listData.Count; i > 1; i--)  
        {
            int k = s_Random.Next(i);
            T value = listData[k];
            listData[k] = listData[i - 1];
            listData[i - 1] = value;
        }  
    }

    public void OnClickBuy()
    {

        // With no selection, the tooltip appears only once TotalBuyCount has reached 3; either way
        // nothing is bought.
        if(SelectedIndex == -1 )
        {
            if(TotalBuyCount >= 3)
            {
                BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_REBUY_CHOICE_REWARD_TOOLTIP));
            }
            
            return;
        }

        if(m_listGridItem.Count < SelectedIndex)
        {
            return;
        }

        if(m_listGridItem[SelectedIndex] == null)
        {
            return;
        }

        // The purchase itself is left to the selected slot.
        m_listGridItem[SelectedIndex].OnClickBuy();
    }


    public void SetActiveButton(bool _Active)
    {
        if(m_RebuyButton != null)
        {
            m_RebuyButton.SetActive(_Active);
        }

        if(m_OkButton != null)
        {
            m_OkButton.SetActive(_Active);
        }
    }
}
