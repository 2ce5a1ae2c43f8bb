/*
 * Shows one post box entry and drives receiving it. Assigning POSTBOX_INSTANCE_DATA redraws the
 * icon, title, text, reward item and remaining time. OnClickRecv checks free inventory slots,
 * closes the UI gate locks and sends the receive request. OnReceivedPostBox reopens the locks and,
 * depending on the item kind, starts the gacha scene, shows lottery rewards, or hands the item to
 * the callback set through SetCallBack; it then refreshes the parent post box. UseBooster puts a
 * confirm box before receiving when a booster effect would overlap.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UI_PostBoxGridItem_EventHandler : BaseScrollItem
{    
    [SerializeField]
    UISprite m_MissionIconSprite;
    [SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_TextLabel;
    [SerializeField]
    UILabel m_restTimeLabel;
    [SerializeField]
    CommonItemGrid m_ItemGrid;

    /// <summary>
    /// Name of the gate lock that is closed while a receive request is pending and reopened with
    /// the response, alongside the SuperClose/SuperOpen pair.
    /// </summary>
    public const string UI_TUTORIAL_POST_EVENT_LOCK = "UI_TUTORIAL_POST_EVENT_LOCK";

    private UI_PostBox_EventHandler m_PostBoxHandler; 
    /// <summary>
    /// Resolves lazily: if no parent was assigned, the first read searches the transform's
    /// ancestors for the post box handler and caches the result.
    /// </summary>
    public UI_PostBox_EventHandler PARENT
    {
        get
        {
            if(m_PostBoxHandler == null)
            {
                m_PostBoxHandler = SelfTransform.GetComponentInParent<UI_PostBox_EventHandler>();
            }
            return m_PostBoxHandler;
        }
        set
        {
            m_PostBoxHandler = value;
        }
    }
    UIMessage m_uiMessage;

    /// <summary>
    /// Callback for a received item that is not a usable item; the post box sets it to its
    /// ShowRewardEffect.
    /// </summary>
    public delegate void CBFunction(ItemInstanceInfo iteminfo);
    public void SetCallBack(CBFunction callback)
    {
        m_CallbackFunc = callback;
    }
    CBFunction m_CallbackFunc = null;

    /// <summary>
    /// Template found by the last Refresh; OnItemInfo uses it when the entry has no ITEM_INFO.
    /// </summary>
    BaseItemTemplate m_ItemTemplate;

    PostBoxInstanceData m_instanceData;
    public PostBoxInstanceData POSTBOX_INSTANCE_DATA
    {
        get
        {
            return m_instanceData;
        }
        // Setting the data redraws immediately, so the entry shows it as soon as the post box
        // assigns it.
        set
        {
            m_instanceData = value;

            Refresh();
        }
    }


    public void Refresh()
    {
        // The grid is reset before the null check, so clearing the data also clears the shown
        // item.
        if (m_ItemGrid != null)
        {
            m_ItemGrid.Init();
        }

        if (POSTBOX_INSTANCE_DATA == null)
        {
            return;
        }

        if (m_MissionIconSprite != null)
            m_MissionIconSprite.spriteName = POSTBOX_INSTANCE_DATA.ICON_NAME;

        if (m_TitleLabel != null)
        {
            // Title and text each come either from the string table by key or verbatim as custom
            // text; any other string type leaves the label as it was.
            if (POSTBOX_INSTANCE_DATA.POSTBOX_TITLE_STRING_TYPE == ePostBoxStringType.E_POST_BOX_STRING_TABLE)
            {
                m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(POSTBOX_INSTANCE_DATA.TITLE);
            }
            else if (POSTBOX_INSTANCE_DATA.POSTBOX_TITLE_STRING_TYPE == ePostBoxStringType.E_POST_BOX_STRING_CUSTOM)
            {
                m_TitleLabel.text = POSTBOX_INSTANCE_DATA.TITLE;
            }

        }
        if (m_TextLabel != null)
        {
            if (POSTBOX_INSTANCE_DATA.POSTBOX_TEXT_STRING_TYPE == ePostBoxStringType.E_POST_BOX_STRING_TABLE)
            {
                m_TextLabel.text = BaseManager<StringTable>.Instance.GetString(POSTBOX_INSTANCE_DATA.TEXT);
            }
            else if (POSTBOX_INSTANCE_DATA.POSTBOX_TEXT_STRING_TYPE == ePostBoxStringType.E_POST_BOX_STRING_CUSTOM)
            {
                m_TextLabel.text = POSTBOX_INSTANCE_DATA.TEXT;
            }
        }
        

        BaseItemTemplate ItemTemplate = null;
        int count = 0;
        // Entries without ITEM_INFO carry only a template id and a count; otherwise both the
        // template and the count come from the item instance.
        if (POSTBOX_INSTANCE_DATA.ITEM_INFO == null)
        {
            int tid = POSTBOX_INSTANCE_DATA.ITEM_TID;
            ItemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(tid);
            count = POSTBOX_INSTANCE_DATA.ITEM_COUNT;
        }
        else
        {
            ItemTemplate = POSTBOX_INSTANCE_DATA.ITEM_INFO.Template;
            count = POSTBOX_INSTANCE_DATA.ITEM_INFO.Count;
        }

        if (ItemTemplate != null)
        {
            // Kept only when a template was found, so a failed lookup leaves the previous template
            // for OnItemInfo.
            m_ItemTemplate = ItemTemplate;

            if (m_ItemGrid != null)
            {
                m_ItemGrid.SetData(ItemTemplate);
            }
        }

        if (m_ItemGrid != null)
        {
            m_ItemGrid.SetCount(true, count);
        }
        
        #region 남은 시간 표시 
        if (m_restTimeLabel != null)
        {
            // An END_TIME of -1 hides the label; other values are tick counts compared against
            // local DateTime.Now ticks.
            if (POSTBOX_INSTANCE_DATA.END_TIME == -1L)
            {
                m_restTimeLabel.enabled = false;
            }
            else
            {
                m_restTimeLabel.enabled = true;
                long ticksNow = DateTime.Now.Ticks;
                long remainTicks = POSTBOX_INSTANCE_DATA.END_TIME - ticksNow;
                // Clamped so an expired entry shows zero instead of a negative span.
                if (remainTicks < 0) { remainTicks = 0; }
                TimeSpan postboxTimeSpan = TimeSpan.FromTicks(remainTicks);
                string strTimeComment = string.Empty;


                // Shows the two largest units. For example, 1 day 5 hours left gives "1"+day+"
                // "+"5"+hour, 2 hours 30 minutes gives "2"+hour+" "+"30"+minute, and 45 seconds
                // gives "0" plus the minute string.
                if(postboxTimeSpan.Days > 0)
                {
                    strTimeComment = StringUtils.Append(postboxTimeSpan.Days.ToString(),
                        BaseManager<StringTable>.Instance.GetString(eStringTableData.STRING_DAY),
                        " ",
                        postboxTimeSpan.Hours.ToString(),
                        BaseManager<StringTable>.Instance.GetString(eStringTableData.STRING_HOUR));
                }
                else if (postboxTimeSpan.Hours > 0)
                {
                    strTimeComment = StringUtils.Append(postboxTimeSpan.Hours.ToString(),
                        BaseManager<StringTable>.Instance.GetString(eStringTableData.STRING_HOUR),
                        " ",
                        postboxTimeSpan.Minutes.ToString(),
                        BaseManager<StringTable>.Instance.GetString(eStringTableData.STRING_MINUTE));
                }
                else
                {
                    strTimeComment = StringUtils.Append(postboxTimeSpan.Minutes.ToString(),
                        BaseManager<StringTable>.Instance.GetString(eStringTableData.STRING_MINUTE));
                }

                m_restTimeLabel.text = strTimeComment;
            }
        }
        #endregion
    }

    /// <summary>
    /// Reports whether the inventory has room for this entry's reward; it returns false when there
    /// is no data, or when a PostType 1 item is not usable.
    /// </summary>
    private bool JudgeSlotEnough()
    {
        if (POSTBOX_INSTANCE_DATA == null)
        {
            return false;
        }


        BaseItemTemplate ItemTemplate = null;
        if (POSTBOX_INSTANCE_DATA.ITEM_INFO != null)
        {
            ItemTemplate  = POSTBOX_INSTANCE_DATA.ITEM_INFO.Template;
        }
        else
        {
            ItemTemplate =  BaseManager<ItemManager>.Instance.GetItemTemplate(POSTBOX_INSTANCE_DATA.ITEM_TID);
        }

        int itemtype = ItemTemplate.PostType;
        // PostType 1 needs LotteryItemCount free slots in the category the usable item gives for
        // the selected character's class; for example, 5 lottery items with 3 free slots fails. A
        // null category skips the check.
        if (itemtype == 1)
        {
            UsableItemTemplate UsableItemTmp = ItemTemplate as UsableItemTemplate;
            if (UsableItemTmp == null)
            {
                return false;
            }

            int charIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
            CharacterInstanceData charData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(charIndex);
            int class_type = charData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);
            eItemRestrictCategory? checkType = UsableItemTmp.GetSlotCategory(class_type);
            int lotteryCount = UsableItemTmp.LotteryItemCount();
            if ((checkType != null) &&
                BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetRemainSlot((eItemRestrictCategory)checkType) < lotteryCount)
            {
                return false;
            }
        }
        else
        {
            //슬롯여유 있는지 체크
            if (BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetRemainSlot(ItemTemplate.RestrictCategory) < 1)
            {
                return false;
            }
        }

        return true;
    }

    public void UseBooster()
    {
        if (POSTBOX_INSTANCE_DATA != null)
        {
            // Looks the template up by ITEM_TID even when the entry has ITEM_INFO; only templates
            // with a BOOSTER_ID go on.
            BaseItemTemplate itemtype = BaseManager<ItemManager>.Instance.GetItemTemplate(POSTBOX_INSTANCE_DATA.ITEM_TID);
            if (itemtype == null)
                return;

            // 부스터 데이터 검사
            if (!string.IsNullOrEmpty(itemtype.BOOSTER_ID))
            {
                // 부스터 중복 효과 검사
                if (BaseManager<BoosterManager>.Instance.CheckOverLapEffect(itemtype.BOOSTER_ID))
                {
                    // 부스터 타입 가져오기
                    BoosterTemplate boostertemplate = BaseManager<BoosterManager>.Instance.GetBoosterTemplate(itemtype.BOOSTER_ID);
                    if (boostertemplate != null)
                    {
                        BoosterUITemplate boosterUItemplate = BaseManager<BoosterManager>.Instance.GetBoosterUITemplate(boostertemplate.BoosterType.ToString());
                        if (boosterUItemplate != null)
                        {
                            // UI 출력하기.
                            string strTitle = BaseManager<StringTable>.Instance.GetString(boosterUItemplate.BOOSTER_CHANGE_POPUP_TITLE);
                            string strText = BaseManager<StringTable>.Instance.GetString(boosterUItemplate.BOOSTER_CHANGE_POPUP_TOOLTIP);
                            // OnClickRecv is passed by method name, so on overlap the receive
                            // happens only through the message box's callback.
                            BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel(strTitle, strText, this, "OnClickRecv");
                        }
                    }
                }
                else
                {
                    // With no overlap, the entry is received at once without asking.
                    OnClickRecv();
                }
            }
        }

    }

    public void OnClickRecv()
    {

        if (POSTBOX_INSTANCE_DATA != null)
        {
            // A full inventory shows the slot popup and returns before any lock is closed or any
            // request is sent.
            if (!JudgeSlotEnough())
            {
                BaseManager<UIManager>.Instance.ShowItemSlotPopup();
                return;
            }

            m_uiMessage = new UIMessage();

            List<PostBoxInstanceData> selectDatas = new List<PostBoxInstanceData>();
            selectDatas.Add(POSTBOX_INSTANCE_DATA);
            m_uiMessage.SetUpPostBoxRewardData(selectDatas);

            //T270 패킷지연. 응답오기전엔 군터닫고 오면 응답받고 군터열어줌 
            UIGateKeeper.SuperClose();
            UIGateKeeper.Close(UI_TUTORIAL_POST_EVENT_LOCK);
            // Both gate locks stay closed until OnReceivedPostBox, which the network layer calls
            // by name with the response.
            BaseManager<NetworkManager>.Instance.SendPostBoxRecv(POSTBOX_INSTANCE_DATA.UUID, this, "OnReceivedPostBox");
        }
    }

    void OnReceivedPostBox(object recvData)
    {
        // A failed receive only reopens the locks; the entry and the parent stay as they were.
        ePacketResult lastResult = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        if (lastResult != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            UIGateKeeper.SuperOpen();
            UIGateKeeper.Open(UI_TUTORIAL_POST_EVENT_LOCK);
            return;
        }
     

        BaseItemTemplate template = null;
        ItemInstanceInfo iteminfo = null;
        // Without ITEM_INFO, a new item is built from ITEM_TID with the entry's count, to be
        // handed to the callback below.
        if (POSTBOX_INSTANCE_DATA.ITEM_INFO == null)
        {
            template = BaseManager<ItemManager>.Instance.GetItemTemplate(POSTBOX_INSTANCE_DATA.ITEM_TID);
            iteminfo = BaseManager<ItemManager>.Instance.CreateItem(POSTBOX_INSTANCE_DATA.ITEM_TID, true);
            iteminfo.Count = POSTBOX_INSTANCE_DATA.ITEM_COUNT;
        }
        else
        {
            template = POSTBOX_INSTANCE_DATA.ITEM_INFO.Template;
            iteminfo = POSTBOX_INSTANCE_DATA.ITEM_INFO;

        }

        UsableItemTemplate usable = template as UsableItemTemplate;
        if (usable != null)
        {
            // Lottery soul stone and lottery item entries load the gacha scene; the locks stay
            // closed until _SceneLoad has finished loading it.
            if (usable.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_USABLE_LOTTERY_SOUL_STONE
               || usable.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_USABLE_LOTTERY_ITEM
                )
            {
                AssetBundleLoadOperation op = AssetBundleManager.LoadLevelAsync("gacha", "Gacha", true);
                StartCoroutine(_SceneLoad(op));
            }
            else
            {
                // 우편함 박스의 통상 체크를 한다. 아이템 당첨 되어 바로 리프레시
                UIGateKeeper.SuperOpen();
                UIGateKeeper.Open(UI_TUTORIAL_POST_EVENT_LOCK);
                // Other usable items show the lottery reward list stored in DATA_SET. Unity's bool
                // test on PARENT also skips a destroyed parent.
                if(PARENT)
                {
                    PARENT.ShowRewardEffectList_AllRecive(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward);
                    PARENT.Refresh();
                }
            }
        }
        else
        {
            // Items that are not usable go to the callback, and the parent refreshes afterwards;
            // without a callback, only the locks are reopened.
            if (m_CallbackFunc != null)
            {
                // Both locks are reopened before the callback runs, as in the other branches.
                UIGateKeeper.SuperOpen();
                UIGateKeeper.Open(UI_TUTORIAL_POST_EVENT_LOCK);
                m_CallbackFunc(iteminfo);

                //리프레시
                if (PARENT)
                {
                    PARENT.Refresh();
                }
                return;
            }
            UIGateKeeper.SuperOpen();
            UIGateKeeper.Open(UI_TUTORIAL_POST_EVENT_LOCK);
        }
    }

    /// <summary>
    /// Waits for the gacha scene load, reopens the super lock, and waits one more frame before
    /// reopening the named lock.
    /// </summary>
    IEnumerator _SceneLoad(AssetBundleLoadOperation sceneOperation)
    {
        if (sceneOperation == null)
            yield break;

        yield return sceneOperation;
        UIGateKeeper.SuperOpen();

        yield return null;

        UIGateKeeper.Open(UI_TUTORIAL_POST_EVENT_LOCK);

        // 화면상 포탈 이펙트가 출력된 후 가챠 연출 시작
        Gacha_EventHandler eventHandler = FindObjectOfType<Gacha_EventHandler>();
        // Sets the handler up as a non-shop gacha and starts the portal effect. GachaStart waits
        // frame by frame until the particle checker reports TimeCheck true.
        if (eventHandler != null)
        {
            eventHandler.IsGachaShop = false;
            eventHandler.EVENT_TYPE = eGachaEventType.GACHA;

            eventHandler.GachaEffectOn();

            if (eventHandler.ParticleStateChecker != null)
            {
                while (eventHandler.ParticleStateChecker.TimeCheck == false)
                {
                    yield return null;
                }
            }

            eventHandler.GachaStart();
        }


        // 모두 버튼에 활성화 해준 것을 여기로 옮김
        if (null != PARENT)
        {
            // The parent's touch-blocking area is switched on only after the gacha has started,
            // and then the list is redrawn.
            if (null != PARENT.TouchDisableArea)
            {
                PARENT.TouchDisableArea.SetActive(true);
            }

            PARENT.Refresh();
        }
    }

    /// <summary>
    /// Opens the item info popup. Entries with ITEM_INFO pass it directly; others wrap the template
    /// cached by Refresh, and nothing opens if none was found.
    /// </summary>
    public void OnItemInfo()
    {
        if (POSTBOX_INSTANCE_DATA.ITEM_INFO == null)
        {
            if (m_ItemTemplate == null)
                return;

            stUIItem item = new stUIItem();
            item.m_itemTemplate = m_ItemTemplate;

            UIMessage info = new UIMessage();
            info.SetUpItem(item);
            if (info.POPUP_ITEM_INFO.m_itemTemplate != null)
            {
                BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Goods_Item_Info, info);
            }
        }
        else
        {
            BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Goods_Item_Info, POSTBOX_INSTANCE_DATA.ITEM_INFO);
        }
    }
}
