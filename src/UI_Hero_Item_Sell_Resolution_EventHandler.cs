/*
 * Shows a confirmation popup for selling or disassembling ("resolution") one item, then sends the
 * matching request over the network. SetItem must run first: it builds the warning thresholds
 * once, stores the mode, puts the item in the detail grid item and, in resolution mode, works out
 * the expected yield. The OK button calls OnClickSellSelectedItem, which compares the item against
 * the thresholds. When any threshold is met, a message box lists the reasons, and its OK button
 * calls the same send method by name. Each receive callback closes that box and the parent info
 * window, registers a follow-up with the loading manager and deletes this popup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UI_Hero_Item_Sell_Resolution_EventHandler : BasePopup
{
    public UI_Hero_ItemInfo_EventHandler PARENT_EVENTHANDLER { get; set; }

    public enum MODE
    {
        SELL = 0,
        RESOLUTION = 1,
    }
    /// <summary>
    /// Set by SetItem. OnClickSellSelectedItem and _CreateMessagePopup read it to choose between
    /// the sell path and the resolution path; any other value makes both do nothing.
    /// </summary>
    private MODE m_eMode;

    [SerializeField]
    GameObject m_SellBackPopupPrefab;

    [SerializeField]
    GameObject m_ResolutionBackPopupPrefab;

    [SerializeField]
    GameObject m_Grid;

    [SerializeField]
    UILabel m_ButtonLabel;

    [SerializeField]
    UILabel m_TitleLabel;

    [SerializeField]
    UILabel m_DescLabel;

    [SerializeField]
    UIButton m_OKButton;

    [SerializeField]
    UILabel m_ResultLabel;

    [SerializeField]
    Hero_Item_GridItem m_HeroDetailGridItem;

    [Header("[Only Resolution]")]
    [SerializeField]
    Hero_Item_GridItem m_HeroSimpleGridItem;
    /// <summary>
    /// Holds at most one item, filled by _CreateResultResolutionItem. It is handed to the reward UI
    /// after the resolution reply arrives.
    /// </summary>
    List<ItemInstanceInfo> m_ResultResolutionItemList = new List<ItemInstanceInfo>();

    /// <summary>
    /// Created on the first SetItem call and reused by every later call on the same popup.
    /// </summary>
    CheckCondition m_CheckCondition = null;


    /// <summary>
    /// Reads the rank, enhance, level and max-count thresholds from game settings, plus an array of
    /// subtype strings that HavanaGlobal.GetInteger turns into enum values. If the array lookup
    /// fails or yields null, the subtype list stays null, and _IsCondition then never sets the
    /// subtype flag.
    /// </summary>
    void _InitCheckCondition()
    {
        if (m_CheckCondition == null)
        {
            List<string> ItemSubTypeList = null;
            bool isResult = BaseManager<GameSetting>.Instance.GetGameArrayData(eGameSettingArrayData.ITEM_SUBTYPE, ref ItemSubTypeList);

            List<eItemSubTypeData> newItemSubTypeList = null;
            if (isResult && ItemSubTypeList != null)
            {
                newItemSubTypeList = new List<eItemSubTypeData>();
                for (int i = 0; i < ItemSubTypeList.Count; ++i)
                {
                    newItemSubTypeList.Add((eItemSubTypeData)HavanaGlobal.GetInteger(ItemSubTypeList[i]));
                }
            }

            this.m_CheckCondition = new CheckCondition(
            BaseManager<GameSetting>.Instance.GetGameData(eSettingData.ITEM_RANK),
            BaseManager<GameSetting>.Instance.GetGameData(eSettingData.ITEM_ENHANCE),
            BaseManager<GameSetting>.Instance.GetGameData(eSettingData.ITEM_LEVEL),
            BaseManager<GameSetting>.Instance.GetGameData(eSettingData.MAX_COUNT),
            newItemSubTypeList
            );
        }
    }

    /// <summary>
    /// The detail grid item is filled before anything else because _IsCondition and both send
    /// methods read the item from it, not from the argument.
    /// </summary>
    public void SetItem(ItemInstanceInfo itemInfo, MODE eMode)
    {
        _InitCheckCondition();

        this.m_eMode = eMode;
        _CreateHeroDetailGridItem(itemInfo);
        switch (eMode)
        {
            case MODE.SELL:
                this.m_ButtonLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_UI_ITEM_SELL");
                this.m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_UI_ITEM_EQUIPMENT_SELL");
                this.m_DescLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(itemInfo.Template, eItemInfoDataType.NAME));
                this.m_ResultLabel.text = itemInfo.Template.SellPrice.ToString();
                break;
            case MODE.RESOLUTION:
                _CreateResultResolutionItem(itemInfo);
                this.m_ButtonLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_UI_ITEM_DISASSEMBLE");
                this.m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_UI_ITEM_EQUIPMENT_DISASSEMBLE");
                this.m_DescLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(itemInfo.Template, eItemInfoDataType.NAME));
                // The yield lookup runs a second time here; a null result from it shows a count
                // of zero.
                this.m_ResultLabel.text = _GetResultResolutionItemCount(itemInfo).ToString();
                break;
            default:
                break;
        }
        // Clearing first keeps exactly one handler on the button, even when SetItem is called
        // again on the same popup.
        this.m_OKButton.onClick.Clear();
        EventDelegate ed = new EventDelegate(this, "OnClickSellSelectedItem");
        this.m_OKButton.onClick.Add(ed);

        
    }

    /// <summary>
    /// If any threshold is met, the request waits for the confirmation box; otherwise it is sent at
    /// once.
    /// </summary>
    public void OnClickSellSelectedItem()
    {
        if (_IsCondition())
        {
            _CreateMessagePopup();
        }
        else
        {
            if (m_eMode == MODE.SELL)
            {
                _ResultSellItemToNetwork();
            }
            else if (m_eMode == MODE.RESOLUTION)
            {
                _ResultResolutionItemToNetwork();
            }
        }

    }

    /// <summary>
    /// If the package lookup returns no result, the reward list is left empty and the grid item is
    /// not changed.
    /// </summary>
    void _CreateResultResolutionItem(ItemInstanceInfo itemInfo)
    {
        ItemInstanceInfo resultItem = _GetResultResolutionItemNameCount(itemInfo);
        if (resultItem == null)
        {
            this.m_ResultResolutionItemList.Clear();
            return;
        }
        this.m_HeroSimpleGridItem.ITEM_INSTANCE = resultItem;
        this.m_HeroSimpleGridItem.DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;
        this.m_HeroSimpleGridItem.DETAIL_SELECTED_TYPE = eItemDetailSelectedType.SELECTED_MATERIAL;
        this.m_HeroSimpleGridItem.SelectedCount = resultItem.Count;
        this.m_HeroSimpleGridItem.Refresh();
        this.m_ResultResolutionItemList.Clear();
        this.m_ResultResolutionItemList.Add(resultItem);
    }

    int _GetResultResolutionItemCount(ItemInstanceInfo itemInfo)
    {
        ItemInstanceInfo resultItem = _GetResultResolutionItemNameCount(itemInfo);
        int Count = resultItem != null ? resultItem.Count : 0;
        return Count;
    }

    /// <summary>
    /// Looks up the resolution package using the item's ResolutionID and ResolutionCount and a
    /// two-slot job array. The first slot is 0; the second is the class type of the user's
    /// character at SelectTreeIndex. Only the first package entry is used: its DATA_ID is parsed
    /// with int.Parse, which throws on non-numeric text, and the created item gets the entry's
    /// COUNT. It returns null when the list is empty or item creation fails.
    /// </summary>
    ItemInstanceInfo _GetResultResolutionItemNameCount(ItemInstanceInfo itemInfo)
    {
        int[] job = new int[2];
        job[0] = 0;
        CharacterInstanceData charData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
        job[1] = charData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);

        List<ItemPackageInstance> resolIteminstance = BaseManager<ItemPackageManager>.Instance.GetPackageItem(
        itemInfo.Template.ResolutionID,
        job,
        itemInfo.Template.ResolutionCount,
        false, ePackageDataType.E_ITEM_PACKAGE_DATA_RESOLUTION);
        if (resolIteminstance.Count <= 0)
        {
            return null;
        }
        int ItemID = int.Parse(resolIteminstance[0].DATA_ID);
        ItemInstanceInfo item = BaseManager<ItemManager>.Instance.CreateItem(ItemID, false);
        if (item != null)
        {
            item.Count = resolIteminstance[0].COUNT;
            return item;
        }
        return null;
    }

    void _CreateHeroDetailGridItem(ItemInstanceInfo iteminstanceinfo)
    {
        this.m_HeroDetailGridItem.ITEM_INSTANCE = iteminstanceinfo;
        this.m_HeroDetailGridItem.DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;
        this.m_HeroDetailGridItem.Refresh();
    }




    /// <summary>
    /// These flags are reset and recomputed by each _IsCondition call, and _CreateMessageBoxText
    /// reads them. The text is therefore only correct when built after _IsCondition.
    /// </summary>
    bool m_IsConditionGrade = false;
    bool m_IsConditionEnhance = false;
    bool m_IsConditionLevel = false;
    bool m_IsConditionItemSubType = false;

    /// <summary>
    /// Every comparison uses &gt;=, so an item exactly at a threshold counts. For example, with
    /// ITEMRANK 4 an item of rank 4 sets the grade flag. The method returns true when at least one
    /// of the four flags is set.
    /// </summary>
    bool _IsCondition()
    {
        this.m_IsConditionGrade = false;
        this.m_IsConditionEnhance = false;
        this.m_IsConditionLevel = false;
        this.m_IsConditionItemSubType = false;

        if (this.m_HeroDetailGridItem.ITEM_INSTANCE.Template.ItemRank >= this.m_CheckCondition.ITEMRANK)
        {
            this.m_IsConditionGrade = true;
        }

        if (this.m_HeroDetailGridItem.ITEM_INSTANCE.ITEM_ENHANCE_LEVEL >= this.m_CheckCondition.ITEMENHANCE)
        {
            this.m_IsConditionEnhance = true;
        }

        if (this.m_HeroDetailGridItem.ITEM_INSTANCE.ItemLevel >= this.m_CheckCondition.ITEMLEVEL)
        {
            this.m_IsConditionLevel = true;
        }

        if (this.m_HeroDetailGridItem.ITEM_INSTANCE.Template != null)
        {
            if (this.m_CheckCondition.LIST_ITEM_SUB_TYPE != null)
            {
                if (this.m_CheckCondition.LIST_ITEM_SUB_TYPE.Contains(this.m_HeroDetailGridItem.ITEM_INSTANCE.Template.ItemSubType) == true)
                {
                    this.m_IsConditionItemSubType = true;
                }
            }
        }
        if ((this.m_IsConditionGrade == true) || (this.m_IsConditionEnhance == true) || (this.m_IsConditionLevel == true) || (this.m_IsConditionItemSubType == true))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds one reason per set flag, joins them with ", " and appends a closing sentence. The rank
    /// reason starts with the text for "STRING_RANK_" plus the threshold rank, for example
    /// "STRING_RANK_4" when the threshold is 4. The subtype reason is looked up by the enum name
    /// produced with the "F" format.
    /// </summary>
    string _CreateMessageBoxText()
    {
        List<string> ConditionTextList = new List<string>();
        StringBuilder MessageBoxText = new StringBuilder();

        if (this.m_IsConditionGrade == true)
        {
            ConditionTextList.Add(
                BaseManager<StringTable>.Instance.GetString("STRING_RANK_" + this.m_CheckCondition.ITEMRANK) +
                HavanaString.GetCommonString(eHavanaStringKey.STRING_SELL_ALERT_RANK));
        }
        if (this.m_IsConditionEnhance == true)
        {
            ConditionTextList.Add(HavanaString.GetCommonString(eHavanaStringKey.STRING_SELL_ALERT_ENHANCE));
        }
        if (this.m_IsConditionLevel == true)
        {
            ConditionTextList.Add(HavanaString.GetCommonString(eHavanaStringKey.STRING_SELL_ALERT_LEVEL));
        }
        if (this.m_IsConditionItemSubType == true)
        {
            ConditionTextList.Add(BaseManager<StringTable>.Instance.GetString(this.m_HeroDetailGridItem.ITEM_INSTANCE.Template.ItemSubType.ToString("F")));
        }

        foreach (string listString in ConditionTextList)
        {
            if (ConditionTextList[0].Equals(listString))
            {
                MessageBoxText.Append(listString);
            }
            else
            {
                MessageBoxText.Append(", " + listString);
            }
        }
        MessageBoxText.Append(HavanaString.GetCommonString(eHavanaStringKey.STRING_UI_ITEM_OVER_SENTENCE_2));

        return MessageBoxText.ToString();
    }

    /// <summary>
    /// Passes the name of the matching send method as a string; the message box invokes it on this
    /// object when its OK button is pressed.
    /// </summary>
    void _CreateMessagePopup()
    {
        if (m_eMode == MODE.SELL)
        {
            _MakeMessageBox(this.m_SellBackPopupPrefab, "_ResultSellItemToNetwork");
        }
        else if (m_eMode == MODE.RESOLUTION)
        {
            _MakeMessageBox(this.m_ResolutionBackPopupPrefab, "_ResultResolutionItemToNetwork");
        }
    }

    MessageBox_EventHandler messagePopup_eventHandler;
    /// <summary>
    /// NGUITools.AddChild is given a null parent. The method returns quietly if the prefab is null
    /// or creation fails. The handler is kept so the receive callbacks can close the box later.
    /// </summary>
    void _MakeMessageBox(GameObject prefab, string callMethodName)
    {
        if (prefab == null)
            return;

        GameObject open_prefab = NGUITools.AddChild(null, prefab);
        if (open_prefab == null)
            return;

        this.messagePopup_eventHandler = open_prefab.GetComponentInChildren<MessageBox_EventHandler>();

        messagePopup_eventHandler.SetText(_CreateMessageBoxText());
        messagePopup_eventHandler.OKButtonEvent(this, callMethodName, true, eMessageBoxExitMode.OnClickDestroy);
    }

    /// <summary>
    /// Public because it is invoked both directly and by name from the message box. It sends the
    /// item's whole stack count.
    /// </summary>
    public void _ResultSellItemToNetwork()
    {
        BaseManager<NetworkManager>.Instance.SendSellItem(m_HeroDetailGridItem.ITEM_INSTANCE, m_HeroDetailGridItem.ITEM_INSTANCE.Count, this, "_OnRecvSellItem");
    }

    /// <summary>
    /// Closes the warning box only if one was opened, then closes the parent info window and plays
    /// the sell sound. It registers a completion popup with the loading manager, keyed by the sell
    /// message type, and finally deletes this popup.
    /// </summary>
    void _OnRecvSellItem(object objectData)
    {
        if (messagePopup_eventHandler != null)
        {
            messagePopup_eventHandler.OnClickDestroy();            
        }
        this.PARENT_EVENTHANDLER.OnClickAllExit();
        HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Item_Sell.ToString());
        BaseManager<MiniLoadingManager>.Instance.SetCB_on(
               eMiniLoadingType.Packet,
               eTCP_MessageType.INVENTORY_SELL_ITEM.ToString(),
               delegate (object[] x)
               {
                   BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_ITEM_SELL_COMPLETION"));
               });

        base.DeleteSelfObject();
    }

    /// <summary>
    /// The server call takes a list, so the single item is wrapped in one.
    /// </summary>
    public void _ResultResolutionItemToNetwork()
    {
        List<ItemInstanceInfo> item = new List<ItemInstanceInfo>();
        item.Add(m_HeroDetailGridItem.ITEM_INSTANCE);
        BaseManager<NetworkManager>.Instance.SendResolutionItem(item, this, "_OnRecvResolutionItem");
        
    }

    /// <summary>
    /// The reward callback captures m_ResultResolutionItemList, the yield computed locally in
    /// SetItem, not data from objectData.
    /// </summary>
    void _OnRecvResolutionItem(object objectData)
    {
        if (messagePopup_eventHandler != null)
        {
            messagePopup_eventHandler.OnClickDestroy();
        }
        this.PARENT_EVENTHANDLER.OnClickAllExit();
        BaseManager<MiniLoadingManager>.Instance.SetCB_on(
         eMiniLoadingType.Packet,
         eTCP_MessageType.INVENTORY_RESOLUTION_ITEM.ToString(),
         delegate (object[] x)
         {
             BaseManager<UIManager>.Instance.OpenMissionRewardUI(m_ResultResolutionItemList);
         });
        base.DeleteSelfObject();
    }


    public void OnClickDestroy()
    {
        base.DeleteSelfObject();
    }

    /// <summary>
    /// Intentionally empty: all labels and grid items are set by SetItem.
    /// </summary>
    protected override void Refresh()
    {
    }
}
