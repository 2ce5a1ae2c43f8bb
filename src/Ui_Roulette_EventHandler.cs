/*
 * Drives a prize-wheel popup. Init reads the roulette row for a key from RouletteManager and fills
 * the cost, prize slots, event period, join count and ticket widgets. It then shows either the buy
 * and change buttons or their blocked twins. A buy goes to NetworkManager with OnReciveBuy named
 * as the reply handler; a successful reply maps the first lottery reward to a slot index, turns it
 * into a target angle and sets bStartRoulette. Update spins m_SpinRoulette through timed speed
 * phases until it lands on that angle, or OnClickRouletteSkip snaps there at once, and both paths
 * end in _RefreshRewardItem. Init must run first, since the other paths index DicRouletteData with
 * the key it stores.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Ui_Roulette_EventHandler : CacheObject
{
    [SerializeField]
    [Header("[Roulette_Setting]")]
    private float m_fRotateSpeed = 100f;
    /// <summary>
    /// Seconds after which Update uses m_fMinAcceleation and starts checking for the target angle;
    /// m_f1 and m_f2 are fractions of this time.
    /// </summary>
    [SerializeField]
    private float m_fLimitTime = 5f;
    /// <summary>
    /// Seconds of full m_fMaxAcceleation spin before any slowing begins.
    /// </summary>
    [SerializeField]
    private float m_fSpeedDownTime = 1.2f;
    [SerializeField]
    private float m_fMaxAcceleation = 500f;
    [SerializeField]
    private float m_fMinAcceleation = 60f;
    /// <summary>
    /// Ratios of elapsed time to m_fLimitTime that bound the slowing phases; with the defaults 0.6
    /// and 0.9 of 5 seconds they fall at 3 and 4.5 seconds.
    /// </summary>
    [SerializeField]
    private float m_f1 = 0.6f;
    [SerializeField]
    private float m_f2 = 0.9f;
    /// <summary>
    /// Floors for the per-frame slowdown: m_f1Speed inside the [m_f1, m_f2) band and m_f2Speed
    /// before m_f1 is reached; m_fLastSpeed is used past m_f2 until m_fLimitTime.
    /// </summary>
    [SerializeField]
    private float m_f1Speed = 300f;
    [SerializeField]
    private float m_f2Speed = 200f;
    [SerializeField]
    private float m_fLastSpeed = 80f;

    [SerializeField]
    private UILabel m_RewardItem_Label;
    [SerializeField]
    private UISprite m_RewardIcon;
    [SerializeField]
    private List<UILabel> m_listItemCountLabel;
    [SerializeField]
    private List<UISprite> m_listItemSprite;

    [SerializeField]
    private Transform m_SpinRoulette;
    [SerializeField]
    private GameObject m_SkipObject;
    [SerializeField]
    private UISprite m_CostIcon;
    [SerializeField]
    private UILabel m_CostLabel;
    [SerializeField]
    private UILabel m_LimitCountLabel;
    /// <summary>
    /// Alternative wheel layouts; Init hides all of them and shows only the one at the row's
    /// UI_INDEX.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_listRouletteObject;

    [SerializeField]
    [Header("[Ticket page Setting]")]
    private GameObject m_TicketSettingObject;
    [SerializeField]
    private UILabel m_ExpiredTimeLabel;
    [SerializeField]
    private UILabel m_TicketCountLabel;
    [SerializeField]
    private UISprite m_TicketIcon;
    [SerializeField]
    private UILabel m_TicketChangeLabel;
    [SerializeField]
    private GameObject m_TicketChangeButtonObject;

    /// <summary>
    /// Each real button has a blocked twin that SetButtonValid shows in its place.
    /// </summary>
    [SerializeField]
    private GameObject m_BuyButtonObject;
    [SerializeField]
    private GameObject m_BlockBuyButtonObject;

    [SerializeField]
    private GameObject m_ChangeButtonObject;
    [SerializeField]
    private GameObject m_BlockChangeButtonObject;

    /// <summary>
    /// Cover shown by _InitSetting and hidden by SetBlockEvent only while the event is running.
    /// </summary>
    [SerializeField]
    private GameObject m_EventBlockObject;

    /// <summary>
    /// Set by Init; every later lookup of the event ID indexes RouletteManager.DicRouletteData with
    /// this key.
    /// </summary>
    private string m_strRouletteDataKey = string.Empty;
    private string m_strTemplateKey = string.Empty;

    /// <summary>
    /// Gates OnClickBuy and OnClickChangeLuckyTicket and decides which button set SetButtonValid
    /// shows.
    /// </summary>
    private bool m_bValidEventTime = false;    
    /// <summary>
    /// True only for UI_INDEX 2, where the ticket page is shown and button validity follows the
    /// event window.
    /// </summary>
    private bool m_bShowObject = false;
    /// <summary>
    /// First cost item ID of the gacha template, used as the ticket whose icon and owned count the
    /// ticket page shows.
    /// </summary>
    private int m_nCostID = 0;
    /// <summary>
    /// Items of the last lottery package read in Init; OnReciveBuy looks up the reward's position
    /// here to pick the slot.
    /// </summary>
    private List<ItemPackageInstance> listLottery = new List<ItemPackageInstance>();

    /// <summary>
    /// Current spin speed in degrees per second; Update treats 0.0001 as the stop signal, and 500
    /// is the reset value after each stop.
    /// </summary>
    private float m_fAccelation = 500f;
    private float m_fElapsedTime = 0;
    /// <summary>
    /// Slot index of the target, set by Onclicktest or from the reward's position in listLottery,
    /// and otherwise kept from the previous spin.
    /// </summary>
    private int nTestRandom = 0;
    /// <summary>
    /// Target z angle in degrees, always the slot index times 45.
    /// </summary>
    private float m_nfinalangle = 0f;
    private bool bStartRoulette = false;
    private bool bClick = false;

    public Ui_Roulette_EventHandler()
    {
    }
    /// <summary>
    /// Clears the reward display and period text, hides the skip button and shows the event block
    /// cover; used by Init and after a failed buy reply.
    /// </summary>
    private void _InitSetting()
    {
        if (m_SkipObject != null)
        {
            m_SkipObject.SetActive(false);
        }
        if (m_RewardItem_Label != null)
        {
            m_RewardItem_Label.text = string.Empty;
        }
        if (m_RewardIcon != null)
        {
            m_RewardIcon.spriteName = string.Empty;
        }
        if (m_EventBlockObject != null)
        {
            m_EventBlockObject.SetActive(true);
        }
        if (m_ExpiredTimeLabel != null)
            m_ExpiredTimeLabel.text = string.Empty;
    }
    /// <summary>
    /// Builds the popup for one roulette key; the key must exist in DicRouletteData, because it is
    /// indexed directly.
    /// </summary>
    public void Init(string strRouletteKey)
    {
        if (m_SkipObject != null)
        {
            m_SkipObject.SetActive(false);
        }
        listLottery.Clear();

        _InitSetting();

        if (m_listRouletteObject != null)
        {
            for (int nCount = 0; nCount < m_listRouletteObject.Count; nCount++)
            {
                if (m_listRouletteObject[nCount] == null)
                    continue;

                m_listRouletteObject[nCount].SetActive(false);
            }
        }


        m_strRouletteDataKey = strRouletteKey;

        // GACHA_TEMPLATE_ID names the purchase template read below and sent with every buy
        // request.
        m_strTemplateKey = BaseManager<RouletteManager>.Instance.DicRouletteData[strRouletteKey].GACHA_TEMPLATE_ID;
        int UiIndex = BaseManager<RouletteManager>.Instance.DicRouletteData[strRouletteKey].UI_INDEX;

        // This runs before m_bShowObject and m_nCostID are set for this key, so the
        // Refresh_TicketSetting it triggers uses the values left by the previous Init; the later
        // call applies the current ones.
        _RefreshLimitCount();

        // An index past the end of the list leaves every layout hidden.
        if (m_listRouletteObject.Count > UiIndex)
        {
            if(m_listRouletteObject[UiIndex]!= null)
                m_listRouletteObject[UiIndex].SetActive(true);
        }

        // -- 구입 템플릿 정보 얻어오기
        GachaShopTemplate template = BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopTemplate(m_strTemplateKey);
        if (template == null)
            return;

        if (template.LIST_COST_ID != null && template.LIST_COST_COUNT != null)
        {
            if (template.LIST_COST_ID.Count != 0 && m_CostIcon != null)
            {
                // Only the first cost entry is shown; for example, a cost count of 1500 prints as
                // x 1,500.
                m_nCostID = template.LIST_COST_ID[0];

                m_CostIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(template.LIST_COST_ID[0], eItemInfoDataType.ICON);
            }
            if (template.LIST_COST_COUNT.Count != 0 && m_CostLabel != null)
            {
                m_CostLabel.text = StringUtils.Append("x " + template.LIST_COST_COUNT[0].ToString("#,##0"));
            }
        }

        // UI Index 2 번은 티켓시스템이 적용된  보상인경우 해당

        if (UiIndex == 2)
        {
            m_bShowObject = true;
        }
        else
        {
            // Outside ticket mode the buttons are enabled whatever the event window, because
            // Refresh_TicketSetting leaves this flag untouched when m_bShowObject is false.
            m_bShowObject = false;
            m_bValidEventTime = true;
        }

        Refresh_TicketSetting();

        SetBlockEvent();

        UsableItemTemplate pTemplate = null;

        pTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(template.ITEM_ID) as UsableItemTemplate;

        // Filter passed to GetAllItemAtPackage: a zero and the selected character's class type, so
        // the slot items can differ per class.
        int[] invenCondition = new int[2];
        invenCondition[0] = 0;

        CharacterInstanceData pCharacterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
        invenCondition[1] = pCharacterData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);

        using (ContainerObject<List<LotteryTemplate>> container = RecycledObjectPool.GetContainer<List<LotteryTemplate>>())
        {
            List<LotteryTemplate> listevents = (List<LotteryTemplate>)container;

            // A missing lottery template ends Init here, before any slot is filled.
            for (int i = 0; i < pTemplate.LOTTERY_ID.Count; ++i)
            {
                LotteryTemplate pLotteryTemplate = BaseManager<LotteryTemplateManager>.Instance.GetLotteryTemplate(pTemplate.LOTTERY_ID[i]);

                if (pLotteryTemplate == null)
                    return;

                listevents.Add(pLotteryTemplate);
            }
            for (int i = 0; i < listevents.Count; i++)
            {
                LotteryTemplate pLotteryTemplate = listevents[i];
                // listLottery is replaced for each lottery template, so after the loop it holds
                // only the items of the last package.
                listLottery = BaseManager<ItemPackageManager>.Instance.GetAllItemAtPackage(pLotteryTemplate.PACKAGE_ID, invenCondition, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);

                for (int nCount = 0; nCount < listLottery.Count; nCount++)
                {
                    if (listLottery[nCount] == null)
                        continue;

                    // Slot widgets and package items must match one to one; a count mismatch stops
                    // Init before any slot of this package is written.
                    if (m_listItemSprite.Count != listLottery.Count)
                        return;
                    if (m_listItemCountLabel.Count != listLottery.Count)
                        return;


                    string strName = BaseManager<ItemManager>.Instance.GetItemInfo(listLottery[nCount].DATA_ID_INT, eItemInfoDataType.NAME);
                    string strIcon = BaseManager<ItemManager>.Instance.GetItemInfo(listLottery[nCount].DATA_ID_INT, eItemInfoDataType.ICON);

                    if (m_listItemSprite[nCount] != null)
                    {
                        m_listItemSprite[nCount].spriteName = strIcon;
                    }

                    if (m_listItemCountLabel[nCount] != null)
                    {
                        m_listItemCountLabel[nCount].text = StringUtils.Append("x" + listLottery[nCount].COUNT.ToString("#,##0"));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the cover and shows the period as start~end in short date format only while the
    /// current time lies strictly between the event dates; otherwise the cover from _InitSetting
    /// stays up.
    /// </summary>
    private void SetBlockEvent()
    {
        int nEventID = BaseManager<RouletteManager>.Instance.DicRouletteData[m_strRouletteDataKey].EVENT_ID;

        GameEventTemplate pGameEventTemplate = GameEventTemplate.GetTemplate(nEventID);

        if (pGameEventTemplate == null)
            return;
        
        if (pGameEventTemplate.m_eventStartDate < DateTime.Now && DateTime.Now < pGameEventTemplate.m_eventEndDate)
        {
            if (m_EventBlockObject != null)
            {
                m_EventBlockObject.SetActive(false);
            }

            if (m_ExpiredTimeLabel != null)
            {
                string Time = HavanaString.GetCommonString(eHavanaStringKey.STRING_BONUS_WHEEL_PERIOD_TOOLTIP);
                m_ExpiredTimeLabel.text = StringUtils.Append(Time, " : ", pGameEventTemplate.m_eventStartDate.ToString("d"), "~", pGameEventTemplate.m_eventEndDate.ToString("d"));
            }
        }
    }

    /// <summary>
    /// Shows or hides the ticket page from m_bShowObject. In ticket mode it shows the owned count
    /// of m_nCostID and recomputes validity from the event window. If the event template is
    /// missing, it returns before SetButtonValid and the buttons stay as they were.
    /// </summary>
    private void Refresh_TicketSetting()
    {
        if (m_TicketSettingObject != null)
        {
            m_TicketSettingObject.SetActive(m_bShowObject);
        }

        if (m_bShowObject)
        {
            m_bValidEventTime = false;
            int nEventID = BaseManager<RouletteManager>.Instance.DicRouletteData[m_strRouletteDataKey].EVENT_ID;

            if (m_TicketIcon != null)
            {
                m_TicketIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(m_nCostID, eItemInfoDataType.ICON);
            }

            if (m_TicketCountLabel != null)
            {
                m_TicketCountLabel.text = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(m_nCostID).ToString("#,##0");
            }
            
            if (m_TicketSettingObject != null)
            {
                m_TicketSettingObject.SetActive(true);
            }

            GameEventTemplate pGameEventTemplate = GameEventTemplate.GetTemplate(nEventID);

            if (pGameEventTemplate == null)
                return;

            if (pGameEventTemplate.m_eventStartDate < DateTime.Now && DateTime.Now < pGameEventTemplate.m_eventEndDate)
            {
                m_bValidEventTime = true;
            }
            else
            {
                m_bValidEventTime = false;
            }

            if (m_TicketChangeLabel != null)
            {
                m_TicketChangeLabel.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_LUCKY_TICKET_CHECK_TITLE);
            }
            
        }
        
        SetButtonValid(m_bValidEventTime);
    }

    /// <summary>
    /// Uses unscaled frame time, so a zero time scale does not stop the wheel.
    /// </summary>
    void Update()
    {
        if (bStartRoulette)
        {
            m_fElapsedTime += Time.unscaledDeltaTime;

            // Speed phases with the defaults (limit 5 s, slow-down 1.2 s, m_f1 0.6, m_f2 0.9): 500
            // until 1.2 s. From 1.2 s to 3 s the speed drops 10 per frame to a floor of 200. From
            // 3 s to 4.5 s the floor is 300, so a speed already at 200 is lifted to 300. Then 80
            // until 5 s, and 60 afterwards. The drop is per frame, so how fast it happens depends
            // on the frame rate.
            if (m_fElapsedTime >= m_fSpeedDownTime)
            {
                if (m_fElapsedTime > m_fLimitTime)// 종료시간보다 길어지면
                {
                    // 감속시키고 특정위치에 두게
                    m_fAccelation = m_fMinAcceleation;
                }
                else if (m_fElapsedTime / m_fLimitTime >= m_f1 && m_fElapsedTime / m_fLimitTime < m_f2)
                {
                    m_fAccelation -= 10f;
                    if (m_fAccelation <= m_f1Speed)
                    {
                        m_fAccelation = m_f1Speed;
                    }
                }
                else if (m_fElapsedTime / m_fLimitTime <= m_f2)
                {
                    m_fAccelation -= 10f;
                    if (m_fAccelation <= m_f2Speed)
                    {
                        m_fAccelation = m_f2Speed;
                    }
                }
                else
                {
                    m_fAccelation = m_fLastSpeed;
                }
            }
            else
            {
                // 정속도로 돌림
                m_fAccelation = m_fMaxAcceleation;
            }


            // Only after m_fLimitTime is the target checked: within 5 degrees of m_nfinalangle the
            // speed becomes the 0.0001 signal. The difference does not wrap around 360, so a
            // target of 0 matches z from 0 to 5 only.
            if (m_fElapsedTime > m_fLimitTime)
            {
                if (Mathf.Abs(m_SpinRoulette.localRotation.eulerAngles.z - m_nfinalangle) <= 5f)
                {
                    m_fAccelation = 0.0001f;
                }
            }

            // Vector3.back turns the wheel toward decreasing z, by speed times frame time in
            // degrees.
            m_SpinRoulette.Rotate(Vector3.back * Time.unscaledDeltaTime * m_fAccelation);

            // The exact float compare holds because the signal is assigned, never computed. The
            // wheel then snaps to the target, the spin state resets for the next spin and the
            // reward is shown.
            if (m_fAccelation == 0.0001f)
            {
                m_SpinRoulette.eulerAngles = Vector3.forward * m_nfinalangle;

                bStartRoulette = false;
                m_fElapsedTime = 0f;
                m_fAccelation = 500f;

                _RefreshRewardItem();

                if (m_SkipObject != null)
                {
                    m_SkipObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Sends the buy with this object and the method name OnReciveBuy for the reply; nothing is
    /// sent while m_bValidEventTime is false.
    /// </summary>
    public void OnClickBuy()
    {
        if (m_bValidEventTime == false)
            return;

        BaseManager<NetworkManager>.Instance.SendBuyRouletteItem(m_strTemplateKey, m_strRouletteDataKey, this, "OnReciveBuy");
    }

    /// <summary>
    /// Spins to a random slot 0–7 without a server request; the result display still reads the last
    /// reward in DATA_SET.
    /// </summary>
    public void Onclicktest()
    {
        if (m_SkipObject != null)
        {
            m_SkipObject.SetActive(true);
        }

        nTestRandom = UnityEngine.Random.Range(0, 8);
        m_nfinalangle = nTestRandom * 45f;

        bStartRoulette = true;
    }

    /// <summary>
    /// Ends a spin at once with the same snap and reset as the stop branch in Update.
    /// </summary>
    public void OnClickRouletteSkip()
    {
        m_SpinRoulette.eulerAngles = Vector3.forward * m_nfinalangle;

        bStartRoulette = false;
        m_fElapsedTime = 0f;
        m_fAccelation = 500f;

        _RefreshRewardItem();

        if (m_SkipObject != null)
        {
            m_SkipObject.SetActive(false);
        }
    }

    /// <summary>
    /// A failed packet result clears the display through _InitSetting and does not spin.
    /// </summary>
    void OnReciveBuy(object recvBody)
    {
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            _InitSetting();

            return;
        }

        if (m_SkipObject != null)
        {
            m_SkipObject.SetActive(true);
        }

        // With an empty reward list the spin targets whatever slot nTestRandom held before.
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward.Count != 0)
        {
            if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward[0] == null || BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward[0].Template == null)
                return;

            bool bFound = false;
            // Matches the reward's TemplateID against each slot's DATA_ID_INT and takes the first
            // match; a reward equal to the item in slot 5 gives a target of 225 degrees.
            for (int nIndex = 0; nIndex < listLottery.Count; nIndex++)
            {
                if (listLottery[nIndex] == null)
                    continue;

                if(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward[0].TemplateID == listLottery[nIndex].DATA_ID_INT)
                {
                    nTestRandom = nIndex;
                    bFound = true;
                    break;
                }

                else
                    continue;
            }

            if (!bFound)
            {
                _RefreshRewardItem();

                if (m_SkipObject != null)
                {
                    m_SkipObject.SetActive(false);
                }

                return;
            }
        }

        // Each prize slot spans 45 degrees, so the wheel holds eight slots; slot 3 gives a final
        // angle of 135. If the reward was not found in listLottery, the wheel does not spin and
        // the reward is shown directly.
        m_nfinalangle = nTestRandom * 45f;

        bStartRoulette = true;
    }

    /// <summary>
    /// All of this work, including the event-window check and Refresh_TicketSetting, runs only when
    /// m_LimitCountLabel is assigned. An event ID of 0 or an m_maxJoinCount of 0 leaves the label
    /// empty. Otherwise it reads joined/max: 3 joins of 10 shows 3/10, and no event instance shows
    /// 0/10.
    /// </summary>
    void _RefreshLimitCount()
    {
        if (m_LimitCountLabel != null)
        {
            m_LimitCountLabel.text = string.Empty;

            int nEventID = BaseManager<RouletteManager>.Instance.DicRouletteData[m_strRouletteDataKey].EVENT_ID;

        
            if (nEventID == 0)
            {
                return;
            }

            GameEventTemplate pGameEventTemplate = GameEventTemplate.GetTemplate(nEventID);

            if (pGameEventTemplate == null)
                return;

            if (pGameEventTemplate.m_eventStartDate < DateTime.Now && DateTime.Now < pGameEventTemplate.m_eventEndDate)
            {
                m_bValidEventTime = true;
            }
            else
            {
                m_bValidEventTime = false;
            }

            Refresh_TicketSetting();

            if (pGameEventTemplate.m_maxJoinCount == 0)
                return;

            var pEventInstance = BaseManager<UserManager>.Instance.GetSelf().GameEvent_Instance_manager.GetGameEvent(nEventID);

            if (pEventInstance == null)
            {
                m_LimitCountLabel.text = StringUtils.Append("0" , "/" , pGameEventTemplate.m_maxJoinCount.ToString());
            }
            else
            {
                m_LimitCountLabel.text = StringUtils.Append(pEventInstance.CURRNET_JOIN_TIME.ToString() , "/" , pGameEventTemplate.m_maxJoinCount.ToString());
            }
        }
    }
    /// <summary>
    /// Shows the name and icon of the first lottery reward in DATA_SET, then calls
    /// _RefreshLimitCount so the join count and buttons reflect the current user data.
    /// </summary>
    void _RefreshRewardItem()
    {
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward.Count != 0)
        {
            if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward[0] == null ||
                BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward[0].Template == null)
                return;

            if (m_RewardItem_Label != null)
            {
                // The NAME result is passed to StringTable as a key, which gives the displayed
                // text.
                string strName = BaseManager<ItemManager>.Instance.GetItemInfo(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward[0].Template, eItemInfoDataType.NAME);
                m_RewardItem_Label.text = BaseManager<StringTable>.Instance.GetString(strName);
            }
            if (m_RewardIcon != null)
            {
                string spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward[0].Template, eItemInfoDataType.ICON);
                m_RewardIcon.spriteName = spriteName;
            }
        }

        _RefreshLimitCount();
    }

    /// <summary>
    /// Shows the real buy and change buttons when bValid is true and their blocked twins otherwise,
    /// so one of each pair is active when all four are assigned.
    /// </summary>
    public void SetButtonValid(bool bValid)
    {
        if (m_BuyButtonObject != null)
            m_BuyButtonObject.SetActive(bValid);

        if (m_ChangeButtonObject != null)
            m_ChangeButtonObject.SetActive(bValid);

        if (m_BlockBuyButtonObject != null)
            m_BlockBuyButtonObject.SetActive(!bValid);

        if (m_BlockChangeButtonObject != null)
            m_BlockChangeButtonObject.SetActive(!bValid);
    }

    /// <summary>
    /// Confirms a ticket change. Available tickets are the purchase cost within the event period
    /// divided by the benefit VALUE, minus rewards already taken. For example, a cost of 25,000
    /// with a VALUE of 10,000 gives 2 by integer division, leaving 1 if 1 was taken. Zero or less
    /// shows a volatile popup and stops.
    /// </summary>
    public void OnClickChangeLuckyTicket()
    {
        if (m_bValidEventTime == false)
            return;

        int nEventID = BaseManager<RouletteManager>.Instance.DicRouletteData[m_strRouletteDataKey].EVENT_ID;

        if (nEventID == 0)
        {
            return;
        }

        GameEventTemplate pGameEventTemplate = GameEventTemplate.GetTemplate(nEventID);

        if (pGameEventTemplate == null)
            return;

        Benefit benefit = BaseManager<BenefitManager>.Instance.GetBenefit(pGameEventTemplate.m_benefitTemplateID);

        if (benefit == null)
        {            
            return;
        }

        long nGetRewardCount = 0;

        var pEventInstance = BaseManager<UserManager>.Instance.GetSelf().GameEvent_Instance_manager.GetGameEvent(nEventID);

        if (pEventInstance != null)
        {
            nGetRewardCount = pEventInstance.GET_REWARD_COUNT;
        }

        string strTitle = HavanaString.GetCommonString(eHavanaStringKey.STRING_LUCKY_TICKET_CHECK_TITLE);        
        long nCost = BaseManager<UserManager>.Instance.GetSelf().Billing_Instance_manager.GetPurchaseTotalCostByTerm(pGameEventTemplate.m_eventStartDate.Ticks, pGameEventTemplate.m_eventEndDate.Ticks);
        long nValue = nCost / (long)benefit.VALUE - nGetRewardCount;

        if (nValue <= 0)
        {
            string strMsg = HavanaString.GetCommonString(eHavanaStringKey.STRING_LUCKY_TICKET_NOGET_MESSAGE);
            BaseManager<UIManager>.Instance.ShowVolatilePopup(strMsg);
            return;
        }

        string msg = string.Format(HavanaString.GetCommonString(eHavanaStringKey.STRING_LUCKY_TICKET_CHECK_MESSAGE), nValue.ToString("#,##0"));
        // The OK/Cancel box is given this object and the method name ChangeLuckyTicket as its
        // handler.
        BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel(strTitle, msg, this, "ChangeLuckyTicket");
    }

    /// <summary>
    /// Sends the change request for the roulette's event, skipping event ID 0, with
    /// OnReciveChangeTicket as the reply callback.
    /// </summary>
    void ChangeLuckyTicket()
    {
        int nEventID = BaseManager<RouletteManager>.Instance.DicRouletteData[m_strRouletteDataKey].EVENT_ID;

        if (nEventID == 0)
        {
            return;
        }
        BaseManager<NetworkManager>.Instance.SendChangeRoulette(nEventID, new OnCBMethod(OnReciveChangeTicket));
    }

    /// <summary>
    /// On success only the ticket page is refreshed, updating the owned ticket count and the
    /// buttons; a failure changes nothing here.
    /// </summary>
    void OnReciveChangeTicket(object recvBody)
    {
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            return;
        }

        Refresh_TicketSetting();
    }
}
