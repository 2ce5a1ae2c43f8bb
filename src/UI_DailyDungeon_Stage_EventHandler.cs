/*
 * Runs the daily dungeon stage page for one grade and episode. It loads the episode's stage data,
 * sets the title and side decorations, pushes detail info and templates into each stage button and
 * picks a selected button. For that selection it lists the viewable reward items and two tooltips.
 * Refresh runs on enable, from SetEpisodeInfo and after a successful ticket purchase, and ends in
 * ChangeSelectStage, which owns m_SelectGridItem and feeds RefreshRewardItem and RefreshToopTip.
 * The deck button checks the selected stage's cost item and opens the deck setting UI; that UI's
 * load callback hands it the stage template.
 */
using System.Collections.Generic;
using UnityEngine;

// UI_DailyDungeon_Stage_EventHandler
public class UI_DailyDungeon_Stage_EventHandler : MonoBehaviour
{
    /// <summary>
    /// Buttons are matched to the stage data's LIST_DETAIL_INFO by array position, while each
    /// button's own STAGE_INDEX picks its template.
    /// </summary>
    [SerializeField]
    private UI_DailyDungeon_Stage_Detail_GridItem[] m_arrDatailGridItem;

    [SerializeField]
    private ScrollGridView m_Grid;

    [SerializeField]
    private GameObject m_ReardItem;

    [SerializeField]
    private UILabel m_TitleName;

    [SerializeField]
    private UISprite m_TitleDecoSprite;

    [SerializeField]
    private UISprite m_LeftDecoSprite;

    [SerializeField]
    private UISprite m_LeftDecoSprite_2;

    [SerializeField]
    private UISprite m_RightDecoSprite;

    [SerializeField]
    private UISprite m_RightDecoSprite_2;

    [SerializeField]
    private UILabel m_Tooltip_1;

    [SerializeField]
    private UILabel m_Tooltip_2;

    [SerializeField]
    private GameObject m_BuyTicketPopup;

    /// <summary>
    /// Current selection. Once set it survives Refresh, so the automatic choice of the highest open
    /// stage applies only while this is null.
    /// </summary>
    private UI_DailyDungeon_Stage_Detail_GridItem m_SelectGridItem;

    /// <summary>
    /// Grade and episode queried by Refresh; OnEnable can run before SetEpisodeInfo, and then these
    /// initial values are used.
    /// </summary>
    private int m_nGrade = 100;

    private int m_nEpisode;

    private stDailyEpisodeInfo m_stDailyEpisodeInfo = default(stDailyEpisodeInfo);

    /// <summary>
    /// One-shot, 1-based button position requested through SetEpisodeInfo; Refresh consumes it and
    /// clears it.
    /// </summary>
    private int? m_ExternalSelectGrid;

    // Method
    public void SetEpisodeInfo(int nGrade, int nEpisode, int? nSelectGrid = null, bool nOpenDeck = false)
    {
        this.m_nGrade = nGrade;
        this.m_nEpisode = nEpisode;
        this.m_ExternalSelectGrid = nSelectGrid;
        // Refresh runs first so that OnClickDeckSetting finds a selected button; with no
        // selection, the deck request does nothing.
        this.Refresh();
        if (nOpenDeck)
        {
            OnClickDeckSetting();
        }
    }

    private void OnEnable()
    {
        this.Refresh();
    }

    private void Refresh()
    {
        stDailyStageData dailyStageData = new stDailyStageData();
        // Without stage data for this grade and episode, nothing on the page is updated, including
        // the buttons.
        bool bOk = BaseManager<DailyStageManager>.Instance.GetStageData(this.m_nGrade, this.m_nEpisode, out dailyStageData);
        if (bOk == false)
        {
            return;
        }
        // A missing episode description only skips the title art; the buttons are still filled in
        // below.
        bOk = BaseManager<DailyStageManager>.Instance.GetEpisodeDetailInfo(dailyStageData.EPISODE_DETAIL_INFO, out this.m_stDailyEpisodeInfo);
        if (bOk)
        {
            if (this.m_TitleName != null)
            {
                this.m_TitleName.text = BaseManager<StringTable>.Instance.GetString(this.m_stDailyEpisodeInfo.NAME);
            }
            if (this.m_TitleDecoSprite)
            {
                this.m_TitleDecoSprite.spriteName = BaseManager<StringTable>.Instance.GetString(this.m_stDailyEpisodeInfo.TITLE_IMAGE);
            }
            if (this.m_LeftDecoSprite != null && this.m_LeftDecoSprite_2 != null)
            {
                this.m_LeftDecoSprite.spriteName = BaseManager<StringTable>.Instance.GetString(this.m_stDailyEpisodeInfo.TITLE_SIDE_IMAGE);
                this.m_LeftDecoSprite_2.spriteName = BaseManager<StringTable>.Instance.GetString(this.m_stDailyEpisodeInfo.TITLE_SIDE_IMAGE);
            }
            if (this.m_RightDecoSprite != null && this.m_RightDecoSprite_2 != null)
            {
                this.m_RightDecoSprite.spriteName = BaseManager<StringTable>.Instance.GetString(this.m_stDailyEpisodeInfo.TITLE_SIDE_IMAGE);
                this.m_RightDecoSprite_2.spriteName = BaseManager<StringTable>.Instance.GetString(this.m_stDailyEpisodeInfo.TITLE_SIDE_IMAGE);
            }
            
        }
        if (this.m_arrDatailGridItem == null)
        {
            return;
        }
        int maxStage = 0;
        // Starts from the current selection, so an existing choice is kept unless an external
        // request overrides it.
        UI_DailyDungeon_Stage_Detail_GridItem profferGridItem = this.m_SelectGridItem;
        for (int i = 0; i < this.m_arrDatailGridItem.Length; i++)
        {
            if (this.m_arrDatailGridItem[i] == null)
            {
                continue;
            }
            int nStage = this.m_arrDatailGridItem[i].STAGE_INDEX;
            stDailyStageDetailInfo detailInfo = new stDailyStageDetailInfo();
            BaseManager<DailyStageManager>.Instance.GetStageDetailInfo(dailyStageData.LIST_DETAIL_INFO[i], out detailInfo);
            // Detail info and parent are set before the template because the template setter
            // refreshes the button, and that refresh reads the detail info.
            this.m_arrDatailGridItem[i].DAILY_STAGE_DETAIL_INFO = detailInfo;
            this.m_arrDatailGridItem[i].PARENT = this;
            this.m_arrDatailGridItem[i].STAGE_TEMPLATE_DATA = BaseManager<StageTemplateManager>.Instance.GetStage(this.m_nGrade, this.m_nEpisode, nStage);
            // With no selection yet, the open button with the largest stage index wins: for open
            // stages 1, 2 and 3, the button for stage 3 is chosen. maxStage starts at 0, so a
            // stage index of 0 is never picked here.
            if (this.m_arrDatailGridItem[i].IS_OPEN == true && this.m_SelectGridItem == null && maxStage < nStage)
            {
                maxStage = nStage;
                profferGridItem = this.m_arrDatailGridItem[i];
            }
        }
        if(this.m_ExternalSelectGrid != null) {
            // The request is 1-based, so a value of 2 selects the second button. It overrides both
            // the kept and the automatic choice, and is cleared so later refreshes fall back to
            // those.
            if(this.m_ExternalSelectGrid.Value - 1 < this.m_arrDatailGridItem.Length){
                profferGridItem = this.m_arrDatailGridItem[this.m_ExternalSelectGrid.Value - 1];
            }
            this.m_ExternalSelectGrid = null;
        }
        // A null candidate, as when no button is open and nothing was selected, leaves the
        // selection and its rewards unchanged.
        this.ChangeSelectStage(profferGridItem);
    }

    public void ChangeSelectStage(UI_DailyDungeon_Stage_Detail_GridItem selectGridItem)
    {
        if (selectGridItem == null)
        {
            return;
        }
        // Only one highlight shows at a time: the previous one is turned off before the new one is
        // set.
        if (this.m_SelectGridItem != null)
        {
            this.m_SelectGridItem.ShowSelectEffect(false);
        }
        this.m_SelectGridItem = selectGridItem;
        this.m_SelectGridItem.ShowSelectEffect(true);
        this.RefreshRewardItem();
        this.RefreshToopTip();
    }

    private void RefreshRewardItem()
    {
        if (this.m_Grid == null)
        {
            return;
        }
        // The grid is cleared before the selection check, so an empty selection leaves an empty
        // reward list.
        this.m_Grid.ClearData(true, false);
        if (this.m_SelectGridItem == null)
        {
            return;
        }
        List<int> rewardList = this.m_SelectGridItem.STAGE_TEMPLATE_DATA.VIEW_ITEM_ID;
        if (rewardList == null || rewardList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < rewardList.Count; i++)
        {
            // Ids without an item template are skipped, and a spawned child lacking the reward
            // handler isn't pushed into the grid.
            BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(rewardList[i]);
            if (itemTemplate == null)
            {
                continue;
            }
            GameObject obj = NGUITools.AddChild(this.m_Grid.SelfObject, this.m_ReardItem);
            WorldMap_StageInfo_StageReward_GridItem_Eventhandler gridItem = obj.GetComponent<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>();
            if (gridItem == null)
            {
                continue;
            }
            gridItem.ITEM_TEMPLATE = itemTemplate;
            this.m_Grid.PushBack(obj);
        }
        this.m_Grid.Reposition();
    }

    private void RefreshToopTip()
    {
        if (this.m_SelectGridItem == null)
        {
            if (this.m_Tooltip_1 != null)
            {
                this.m_Tooltip_1.text = string.Empty;
            }
            if (this.m_Tooltip_2 != null)
            {
                this.m_Tooltip_2.text = string.Empty;
            }
            return;
        }
        if (this.m_Tooltip_1 != null)
        {
            this.m_Tooltip_1.text = BaseManager<StringTable>.Instance.GetString(this.m_SelectGridItem.DAILY_STAGE_DETAIL_INFO.TOOLTIP_1);
        }
        if (this.m_Tooltip_2 != null)
        {
            this.m_Tooltip_2.text = BaseManager<StringTable>.Instance.GetString(this.m_SelectGridItem.DAILY_STAGE_DETAIL_INFO.TOOLTIP_2);
        }
    }

    public void OnClickDeckSetting()
    {
        if (this.m_SelectGridItem == null)
        {
            return;
        }
        // The level-select screen is registered on the UI stack with the grade and episode before
        // the cost check, so it is set up even when the deck screen doesn't open.
        BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_DailyDungeon_Level_Select, new CB_UILoadComplete(UI_Daily_Dungeon_GridItem.OnLoadSelectUI), new object[] { this.m_nGrade, this.m_nEpisode });
        int nCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(this.m_SelectGridItem.STAGE_TEMPLATE_DATA.COST_TYPE);
        // The player must hold at least one of the stage's cost item; otherwise a not-enough popup
        // for that item is shown.
        if (nCount <= 0)
        {
            BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(this.m_SelectGridItem.STAGE_TEMPLATE_DATA.COST_TYPE);
            return;
        }
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_DailyDungeon_DeckSetting, eUIPriority.Pf_Ui_Priority_1, new CB_UILoadComplete(this.OnLoadDeckSettingUI), new object[] { this.m_SelectGridItem.STAGE_TEMPLATE_DATA });
    }

    private void OnLoadDeckSettingUI(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }
        StageBaseTemplateData templateData = paramData[0] as StageBaseTemplateData;
        if (templateData == null)
        {
            return;
        }
        BaseDeckSetting_EventHandler deckSetting = uiObject.GetComponent<BaseDeckSetting_EventHandler>();
        if (deckSetting == null)
        {
            return;
        }
        // The deck screen receives the stage template that OnClickDeckSetting passed through
        // paramData.
        deckSetting.STAGE_TEMPLATE = templateData;
        // Any camp other than story 1, 2 or 3 is reset to story 1.
        if (deckSetting.CAMP_INDEX != eCampIndexType.CAMP_INDEX_STORY_1
            && deckSetting.CAMP_INDEX != eCampIndexType.CAMP_INDEX_STORY_2
            && deckSetting.CAMP_INDEX != eCampIndexType.CAMP_INDEX_STORY_3)
        {
            deckSetting.CAMP_INDEX = eCampIndexType.CAMP_INDEX_STORY_1;
        }
    }

    private void OnBuyResetTicket(GameObject popupObject, object[] paramData)
    {
        // paramData is read by position as grade, ticket id, cost type and cost; all four must be
        // boxed ints or the casts throw.
        int nGrade = (int)paramData[0];
        int nNeedTicketID = (int)paramData[1];
        int nCostType = (int)paramData[2];
        int nCost = (int)paramData[3];
        int currentTicketCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(nNeedTicketID);
        // A purchase needs at least one of the required ticket item and enough of the cost item. A
        // cost of 100 against 80 held shows the shortage popup and keeps the popup open.
        if (currentTicketCount <= 0)
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_TICKET_DAILY_RECOVERY_LIMIT"), null);
            return;
        }
        int nCostLeftCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(nCostType);
        if (nCost > nCostLeftCount)
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_CASH_SHORTAGE"), null);
            return;
        }
        // The last argument names the response handler by string and matches OnReciveBuyTicket
        // below. The popup is destroyed only after the request is sent.
        BaseManager<NetworkManager>.Instance.SendBuyRestTicket(nGrade, nNeedTicketID, nCostType, nCost, this, "OnReciveBuyTicket");
        NGUITools.Destroy(popupObject);
    }

    private void OnReciveBuyTicket(object recvBody)
    {
        // The outcome is read from the user's stored last packet result rather than from recvBody.
        ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            return;
        }
        this.Refresh();
    }
}
