/*
 * Creates and tracks popup UI objects. Popups named by an eUIName are loaded from the "ui_data"
 * asset bundle inside a coroutine. Each one is placed either as its own root or under the popup
 * UI's parent or a priority-3 object, then set up for its type from the fields of a UIMessage.
 * Priority-2 popups go through UIManager.ShowStackUI instead and are configured in a load-complete
 * callback. A stack of GameObjects records open popups, and DeletePopupPrefab closes the top entry
 * or prunes one from deeper down; Popup_Message calls it to close itself.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopupManager : BaseManager<PopupManager>
{
    /// <summary>
    /// Cached popup UI handler, filled by POPUP_UI on the first lookup that finds one and reused
    /// after that.
    /// </summary>
    PopupUI_EventHandler m_popupUI = null;

    /// <summary>
    /// Open popups with the most recent on top. ShowPopupPrefab pushes onto it, as does
    /// MakePopupObject(GameObject) for objects without a BasePopup. DeletePopupPrefab pops or
    /// prunes entries, and GetCountPopState reports the count.
    /// </summary>
    Stack<GameObject> m_PopupStack = new Stack<GameObject>();

    bool m_bIgnoreEsc = false;
    public bool IgnoreEsc
    {
        get { return m_bIgnoreEsc; }
        set { m_bIgnoreEsc = value; }
    }

    public PopupUI_EventHandler POPUP_UI
    {
        get
        {
            // While UIManager has no popup UI, this stays null and the lookup is retried on every
            // access, so callers must null-check the result.
            if (m_popupUI == null)
            {
                var popupUI = BaseManager<UIManager>.Instance.GetPopupUI();
                if (popupUI != null)
                {
                    // The cache is set only when the popup UI object exists, even if it has no
                    // PopupUI_EventHandler, in which case null is cached and returned.
                    m_popupUI = popupUI.GetComponent<PopupUI_EventHandler>();
                }
            }

            return m_popupUI;
        }
    }
    /// <summary>
    /// Returns at once without a result; the popup appears only after the coroutine has loaded and
    /// instantiated it.
    /// </summary>
    public void MakePopupObject(eUIName PopupName, UIMessage _uiMessage = null)
    {
        StartCoroutine(_MakeBasePopupUI(PopupName, _uiMessage));
    }

    /// <summary>
    /// Loads the prefab named by uiName, instantiates it under a suitable parent, unloads the
    /// bundle and then runs the type-specific setup in the switch below.
    /// </summary>
    IEnumerator _MakeBasePopupUI(eUIName uiName, UIMessage _uiMessage)
    {
        string strName = uiName.ToString();
        GameObject uiObject = null;

        //common assetbundle에서 먼저 찾아보고
        var operation = AssetBundleManager.LoadAssetAsync("ui_data", uiName.ToString(), typeof(GameObject));
        // A null operation skips loading, leaves uiObject null, and so skips all setup.
        if (operation != null)
        {
            // Waits for the asynchronous load to finish before the asset can be read.
            yield return StartCoroutine(operation);
            uiObject = operation.GetAsset<GameObject>();
            if (uiObject != null)
            {
                // A prefab carrying its own UIRoot is created with no parent; any other prefab
                // must be placed inside an existing UI hierarchy.
                UIRoot uiRoot = uiObject.GetComponentInChildren<UIRoot>();
                //독립적으로 만들어지는 ui의 경우
                if (uiRoot != null)
                {
                    // From here on uiObject refers to the new instance rather than the loaded
                    // prefab.
                    uiObject = NGUITools.AddChild(null, uiObject);
                }
                //독립적으로 만들어지지 않는 경우
                else
                {
                    // Preferred parent is the popup UI's PopupParent.
                    if (POPUP_UI != null)
                    {
                        uiObject = NGUITools.AddChild(POPUP_UI.PopupParent.gameObject, uiObject);
                    }
                    //임시 추
                    else
                    {
                        // Fallback parent when no popup UI exists: the priority-3 UI object.
                        GameObject parent = BaseManager<UIManager>.Instance.GetPriorityObject(eUIPriority.Pf_Ui_Priority_3);
                        if (parent != null)
                            uiObject = NGUITools.AddChild(parent, uiObject);
                        else
                        {
                            // With no parent available, the bundle is still unloaded before the
                            // coroutine ends, and no popup is created.
                            AssetBundleManager.UnloadAssetBundle("ui_data");
                            yield break;
                        }
                    }
                }
            }
            // Reached whether or not the asset was found; a null prefab leaves uiObject null, so
            // the switch below is skipped.
            AssetBundleManager.UnloadAssetBundle("ui_data");
        }

        //로드한 Object와 Name을 체크해 예외 작업
        if (uiObject != null)
        {
            // Each case reads its own fields from _uiMessage. Names with empty cases or no case
            // are shown exactly as loaded.
            switch (uiName)
            {
                case eUIName.Pf_Popup_Equipment_Item_Info:
                    {
                        // A missing template ends the coroutine, leaving the instantiated popup in
                        // the hierarchy without Init.
                        if (_uiMessage.POPUP_ITEM_INFO.m_itemTemplate == null)
                            yield break;

                        var p_Itemhandler = uiObject.GetComponent<StageInfo_ItemPopupInfo_EventHandler>();
                        BaseItemTemplate p_data = _uiMessage.POPUP_ITEM_INFO.m_itemTemplate;
                        p_Itemhandler.Init(p_data);
                    }
                    break;
                // Same setup as the equipment case: the item template from the message initializes
                // the item popup handler.
                case eUIName.Pf_Popup_Goods_Item_Info:
                    {
                        if (_uiMessage.POPUP_ITEM_INFO.m_itemTemplate == null)
                            yield break;

                        var p_Itemhandler = uiObject.GetComponent<StageInfo_ItemPopupInfo_EventHandler>();
                        BaseItemTemplate p_data = _uiMessage.POPUP_ITEM_INFO.m_itemTemplate;
                        p_Itemhandler.Init(p_data);
                    }
                    break;
                case eUIName.Pf_Popup_Master_Info:
                    {
                        // A message without character instance data ends the coroutine before the
                        // handler is looked up.
                        if (_uiMessage.POPUP_CHARACTER_INFO.m_CharacterInstanceData == null)
                            yield break;

                        var p_MasterHandler = uiObject.GetComponent<DeckSetting_MasterPopupInfo_EventHandler>();
                        CharacterInstanceData p_data = _uiMessage.POPUP_CHARACTER_INFO.m_CharacterInstanceData;
                        // m_bEnemyInfo is passed as the second Init argument, under the local name
                        // p_OpenForeignMaster.
                        bool p_OpenForeignMaster = _uiMessage.POPUP_CHARACTER_INFO.m_bEnemyInfo;

                        if(p_MasterHandler != null)
                            p_MasterHandler.Init(p_data, p_OpenForeignMaster);

                    }
                    break;
                case eUIName.Pf_Popup_BossMonster_Info:
                    {
                        if (_uiMessage.POPUP_CHARACTER_INFO.m_CharacterTemplateData == null)
                            yield break;

                        // Boss and normal monster popups share
                        // StageInfo_MonsterPopupInfo_EventHandler and take the template plus the
                        // level from the message.
                        var p_MonsterHandler = uiObject.GetComponent<StageInfo_MonsterPopupInfo_EventHandler>();
                        CharacterTemplateData data = _uiMessage.POPUP_CHARACTER_INFO.m_CharacterTemplateData;
                        int p_nCharacterLv = _uiMessage.POPUP_CHARACTER_INFO.m_nCharacterLV;

                        p_MonsterHandler.Init(data, p_nCharacterLv);
                    }
                    break;

                case eUIName.Pf_Popup_Monster_Info:
                    {
                        if (_uiMessage.POPUP_CHARACTER_INFO.m_CharacterTemplateData == null)
                            yield break;

                        var p_MonsterHandler = uiObject.GetComponent<StageInfo_MonsterPopupInfo_EventHandler>();
                        CharacterTemplateData data = _uiMessage.POPUP_CHARACTER_INFO.m_CharacterTemplateData;
                        int p_nCharacterLv = _uiMessage.POPUP_CHARACTER_INFO.m_nCharacterLV;

                        // Unlike the boss case, this one checks for the handler before calling
                        // Init.
                        if(p_MonsterHandler != null)
                            p_MonsterHandler.Init(data, p_nCharacterLv);
                    }
                    break;
                case eUIName.Pf_Popup_CharacterInfo:
                    {
                    }
                    break;
                case eUIName.Pf_Popup_LogInReward:
                    {
                    }
                    break;
                case eUIName.Pf_Popup_RewardItem:
                    {
                    }
                    break;
                case eUIName.Pf_Popup_PostBoxNotice:
                    {
                    }
                    break;
                case eUIName.Pf_Popup_Message:
                    {
                    }
                    break;
                case eUIName.Pf_Popup_FirstReward_Item:
                    {
                        // The message's item list and callback are forwarded unchanged.
                        var popup_FirstRewardItem_EventHandler = uiObject.GetComponent<Popup_FirstRewardItem_EventHandler>();
                        if (popup_FirstRewardItem_EventHandler != null)
                            popup_FirstRewardItem_EventHandler.Init(_uiMessage.ITEMINSTANCEINFO_LIST, _uiMessage.m_CallBackFunc);
                    }
                    break;
                case eUIName.Pf_Ui_Additional_Reward:
                    {
                        var popup_AdditionalReward_EventHandler = uiObject.GetComponent<UI_Additional_Reward_EventHandler>();
                        // Only the callback is handed over; no item data is read for this popup.
                        if (popup_AdditionalReward_EventHandler != null)
                            popup_AdditionalReward_EventHandler.Init(_uiMessage.m_CallBackFunc);
                    }
                    break;
                // Seven reward-info prefabs share ResultItem_PopupInfo_Base.
                case eUIName.Pf_Popup_HavanaSton_Item_Info_Reward_Normal:
                case eUIName.Pf_Popup_HavanaSton_Item_Info_Reward:
                case eUIName.Pf_Popup_Weapon_Item_Info_Reward_Normal:
                case eUIName.Pf_Popup_Weapon_Item_Info_Reward_Normal_2:
                case eUIName.Pf_Popup_Weapon_Item_Info_Reward:
                case eUIName.Pf_Popup_Armor_Item_Info_Reward:
                case eUIName.Pf_Popup_Material_Item_Info_Reward:
                    {
                        var result_ItemInfo = uiObject.GetComponent<ResultItem_PopupInfo_Base>();
                        // The instance info is assigned only when both the component and the info
                        // exist; otherwise the popup stays as loaded.
                        if (result_ItemInfo != null && _uiMessage.POPUP_ITEM_INFO.m_itemInstanceInfo != null)
                            result_ItemInfo.ITEM_TEMPLATE = _uiMessage.POPUP_ITEM_INFO.m_itemInstanceInfo;
                    }
                    break;
                case eUIName.Pf_Popup_Arena_AutoPlay_Message:
                    {
                    }
                    break;
                case eUIName.Pf_Ui_GachaShop_Popup:
                    {
                    }
                    break;
                case eUIName.Pf_Ui_Attendance:
                    {
                        // Init takes no message data here.
                        var login_Reward_Evet_Handler = uiObject.GetComponent<UI_LoginReward_EventHandler>();
                        if (login_Reward_Evet_Handler != null)
                            login_Reward_Evet_Handler.Init();
                        break;
                    }
                case eUIName.Pf_Ui_Not_Enough_Wealth_Popup:
                    {
                        var notEnough_Popup = uiObject.GetComponent<UI_Not_Enough_Wealth_Popup>();
                        if (notEnough_Popup != null)
                        {
                            // A message with no item info ends the coroutine before SetPageType
                            // runs.
                            if (_uiMessage.GetItemInfo() == null)
                                yield break;

                            stUIItem uiItem = _uiMessage.GetItemInfo();
                            BaseItemTemplate itemData = null;
                            // A template set directly wins, and an instance's template is the
                            // fallback. For example, a message holding only an ItemInstanceInfo
                            // with a Template resolves to that Template, while one with neither
                            // ends the coroutine.
                            if (uiItem.m_itemTemplate != null)
                                itemData = uiItem.m_itemTemplate;
                            else if (uiItem.m_itemInstanceInfo != null && uiItem.m_itemInstanceInfo.Template != null)
                                itemData = uiItem.m_itemInstanceInfo.Template;

                            if (itemData == null)
                                yield break;

                            // Only the first shortcut id is used; a null or empty list leaves the
                            // empty string.
                            string strShortcutDataID = string.Empty;
                            if (itemData.SHORTCUT_DATA_ID != null && itemData.SHORTCUT_DATA_ID.Count > 0)
                                strShortcutDataID = itemData.SHORTCUT_DATA_ID[0];

                            // The page is chosen from the item's sub type together with that
                            // shortcut id.
                            notEnough_Popup.SetPageType(itemData.ItemSubType, strShortcutDataID);
                        }
                    }
                    break;
                case eUIName.Pf_Popup_WorldBoss_SeasonReward:
                    {
                        var seasonReward = uiObject.GetComponent<UI_WorldBoss_SeasonReward_Popup_EventHandler>();
                        if (seasonReward != null)
                            seasonReward.Init();
                        break;
                    }
                // Cases that only break need no setup after instantiation.
                case eUIName.Pf_Ui_CouponRegister:
                    break;
                case eUIName.Pf_Popup_StageClearCondition_Info:
                    break;
                case eUIName.Pf_Popup_DefenceTower_LevelUp:
                    break;
                case eUIName.Pf_Ui_Hero_Buy_SkillPoint_Popup:
                    break;
                case eUIName.Pf_Ui_GachaSop_Mileage_Popup:
                    break;
                case eUIName.Pf_Ui_HotTimePopup:
                    break;
                case eUIName.Pf_Ui_NotImplemented:
                    break;
                case eUIName.Pf_Ui_Popup_Total_Help_Page:
                    break;
                case eUIName.Pf_Ui_GuildShrine:
                    break;
                case eUIName.Pf_Ui_Friend_Kakao:
                    break;
                case eUIName.Pf_Ui_Friend_FaceBook:
                    break;
                case eUIName.Pf_Ui_GoodsShop_new:
                    {
                    }
                    break;
                case eUIName.Pf_Ui_Promotion_Shop_Thai:
                    break;
                // Three message-box prefabs share one setup.
                case eUIName.Pf_Review_Popup_MessageBox_OKCANCEL:
                case eUIName.Pf_Gui_MessageBox_OK:
                case eUIName.Pf_Gui_MessageBox_OKCANCEL:
                    {
                        var messageBox = uiObject.GetComponent<MessageBox_EventHandler>();
                        if (messageBox != null)
                        {
                            // Title and text come from MESSAGEBOX_DATA_INFO.
                            messageBox.SetTitle(_uiMessage.MESSAGEBOX_DATA_INFO.strTitle);
                            messageBox.SetText(_uiMessage.MESSAGEBOX_DATA_INFO.strText);
                            // Both buttons get their function with
                            // eMessageBoxExitMode.OnClickDestroy.
                            messageBox.OKButtonEvent(_uiMessage.MESSAGEBOX_DATA_INFO.OkFunction, true, eMessageBoxExitMode.OnClickDestroy);
                            messageBox.CancelButtonEvent(_uiMessage.MESSAGEBOX_DATA_INFO.CancelFunction, true, eMessageBoxExitMode.OnClickDestroy);

                            // The ESC callback is set only when one was supplied.
                            if (_uiMessage.MESSAGEBOX_DATA_INFO.escCallBack != null)
                                messageBox.SetEscCallBack(_uiMessage.MESSAGEBOX_DATA_INFO.escCallBack);
                        }
                    }
                    break;
                case eUIName.Pf_Lobby_EventPopup:
                    {
                        var popup_EventPopup = uiObject.GetComponent<UI_EventPopup_EventHandler>();
                        if (popup_EventPopup != null)
                            popup_EventPopup.Init();
                    }
                    break;
                case eUIName.Pf_Ui_BuffInfo_Popup:
                    {
                        var popupBuffInfo_Popup = uiObject.GetComponent<Popup_buffInfo_EventHandler>();
                        if (popupBuffInfo_Popup != null)
                            popupBuffInfo_Popup.Init();
                    }
                    break;
            };
        }
    }

    /// <summary>
    /// Priority-2 popups are shown through UIManager's stacked UI rather than the coroutine above,
    /// with _returnPriority2Func as the load-complete callback and paramData passed along.
    /// </summary>
    public void MakePopupPriority_2(eUIName popupName, params object[] paramData)
    {
        // MAX_eUIName is rejected, and nothing is requested for it.
        if (popupName == eUIName.MAX_eUIName)
            return;

        BaseManager<UIManager>.Instance.ShowStackUI(
            popupName,
            eUIPriority.Pf_Ui_Priority_2,
            new CB_UILoadComplete(_returnPriority2Func),
            paramData
        );
    }

    /// <summary>
    /// Dispatches on param[0] read as an eUIName, and any other name gets no setup.
    /// StageClearCondition expects param[1] to be a StageBaseTemplateData. DefenceTower_LevelUp
    /// expects param[1] to be the appearance handler and param[2] a
    /// List&lt;CharacterInstanceData&gt;.
    /// </summary>
    void _returnPriority2Func(GameObject uiObject, params object[] param)
    {
        if (uiObject != null)
        {
            // An empty param array gives no name to dispatch on.
            if (param.Length <= 0)
                return;

            switch ((eUIName)param[0])
            {
                case eUIName.Pf_Popup_StageClearCondition_Info:
                    {
                        if (uiObject == null)
                            return;

                        var popup = uiObject.GetComponent<Popup_StageClearCondition_EventHandler>();
                        if (popup != null)
                        {
                            // The as-cast yields null for a wrong type as well as for a null
                            // value.
                            StageBaseTemplateData stageTemplate = param[1] as StageBaseTemplateData;
                            if (stageTemplate != null)
                            {
                                popup.StageTemplate = stageTemplate;
                                popup.Init(false);
                            }
                            //원하는 값이 없을때
                            else
                            {
                                // Without a template the popup is closed through its own exit
                                // handler rather than shown empty.
                                popup.OnClickExit();
                            }
                        }
                    }
                    break;

                case eUIName.Pf_Popup_DefenceTower_LevelUp:
                    {
                        if (uiObject == null)
                            return;

                        var popup = uiObject.GetComponent<Popup_PVP_DefenceTower_LevelUp_EventHandler>();
                        if (popup != null)
                        {
                            var handler = param[1] as PVP_Defence_Decksetting_Appearance_EventHandler;
                            var list = param[2] as List<CharacterInstanceData>;
                            // Both values must have the expected types; otherwise the popup stays
                            // open without Init.
                            if (handler != null && list != null)
                            {
                                // The parent handler is set before Init.
                                popup.ParentHandler = handler;
                                popup.Init(list);
                            }
                        }
                    }
                    break;
            }


        }
    }

    /// <summary>
    /// Instantiates a raw prefab through the popup UI and returns the instance, or null when no
    /// popup UI exists.
    /// </summary>
    public GameObject MakePopupObject(GameObject _popupPrefab)
    {
        GameObject objecqt = null;
        if (POPUP_UI != null)
        {
            objecqt = POPUP_UI.MakePopupObject(_popupPrefab);
            BasePopup popup = objecqt.GetComponent<BasePopup>();
            if (popup == null)
            {
                // Only objects without a BasePopup are pushed here; those with one are left off
                // the stack by this method.
                m_PopupStack.Push(objecqt);
            }
        }
        return objecqt;
    }

    /// <summary>
    /// Item 구매시 UI_ResultItem_EventHandler에서 호출.
    /// </summary>
    /// <param name="PopupName"></param>
    /// <param name="itemInstanceInfo"></param>
    public void MakePopupObject(eUIName PopupName, ItemInstanceInfo itemInstanceInfo)
    {
        // Wraps the single instance info in a new message and passes it to the popup UI's own
        // MakePopupObject. Nothing happens without a popup UI.
        UIMessage uimessage = new UIMessage();
        uimessage.ITEMINSTANCEINFO = itemInstanceInfo;

        if (POPUP_UI != null)
        {
            POPUP_UI.MakePopupObject(PopupName, uimessage);
        }
    }

    public void MakePopupObject(eUIName PopupName, List<ItemInstanceInfo> itemInstanceInfoList, Action callBackFunc)
    {
        // The list and completion callback are stored in the message unchanged.
        UIMessage uimessage = new UIMessage();
        uimessage.ITEMINSTANCEINFO_LIST = itemInstanceInfoList;
        uimessage.m_CallBackFunc = callBackFunc;

        if (POPUP_UI != null)
        {
            POPUP_UI.MakePopupObject(PopupName, uimessage);
        }
    }

    /// <summary>
    /// Opens the not-enough-wealth popup for the item template with id nCostTID.
    /// </summary>
    public void MakePopupNotEnoughObject(int nCostTID)
    {

        UIMessage uimessage = new UIMessage();
        stUIItem p_StuiItem = new stUIItem();

        BaseItemTemplate p_Item = BaseManager<ItemManager>.Instance.GetItemTemplate(nCostTID);
        // An unknown id returns before any popup is requested.
        if (p_Item == null)
            return;

        p_StuiItem.m_itemTemplate = p_Item;

        // The template is handed over wrapped in an stUIItem through SetUpItem.
        uimessage.SetUpItem(p_StuiItem);

        if (POPUP_UI != null)
        {
            POPUP_UI.MakePopupObject(eUIName.Pf_Ui_Not_Enough_Wealth_Popup, uimessage);
        }
    }

    /// <summary>
    /// Same as the id overload, except the template is looked up by wealth sub type.
    /// </summary>
    public void MakePopupNotEnoughObject(eItemSubTypeData wealthSubType)
    {

        UIMessage uimessage = new UIMessage();
        stUIItem p_StuiItem = new stUIItem();

        BaseItemTemplate p_Item = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(wealthSubType);
        if (p_Item == null)
            return;

        p_StuiItem.m_itemTemplate = p_Item;

        uimessage.SetUpItem(p_StuiItem);

        if (POPUP_UI != null)
        {
            POPUP_UI.MakePopupObject(eUIName.Pf_Ui_Not_Enough_Wealth_Popup, uimessage);
        }
    }
    /// <summary>
    /// Makes an already created popup the new top of the stack. There is no duplicate check, so
    /// pushing the same object twice leaves two entries.
    /// </summary>
    public void ShowPopupPrefab(GameObject _object)
    {
        m_PopupStack.Push(_object);
    }
    /// <summary>
    /// Closes the most recent popup. An empty stack returns false, and so does a null or destroyed
    /// top entry, which then stays on the stack.
    /// </summary>
    public bool DeletePopupPrefab()
    {        
        if ( m_PopupStack.Count > 0 )
        {
            GameObject _object = m_PopupStack.Peek();
            if ( _object != null )
            {
                return DeletePopupPrefab( _object );
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true only when popobject was the top entry. Removing it from deeper in the stack
    /// destroys it but returns false.
    /// </summary>
    public bool DeletePopupPrefab(GameObject popobject)
    {
        if (popobject == null)
            return false;
        if (m_PopupStack.Count == 0)
            return false;

        // Only the top entry may be popped; any other object is destroyed and taken out of the stack
        // wherever it sits.
        if (m_PopupStack.Peek() == popobject)
        {
            // A BasePopup on the object decides how it closes.
            BasePopup popup = popobject.GetComponent<BasePopup>();

            if (popup != null)
            {
                // Disable-type popups are popped and their DisableFunc runs; this method does not
                // destroy them.
                if (popup.PopupDeleteType == ePopupDeleteType.ePopupDeleteType_Disable)
                {
                    m_PopupStack.Pop();
                    popup.DisableFunc();
                    return true;
                }
                else
                {
                    // With an ESC callback set, only the callback runs. The entry stays on the
                    // stack and the object is not destroyed here, yet the method returns true.
                    if (popup.m_ESCCallBack != null)
                        popup.m_ESCCallBack();
                    else
                    {
                        m_PopupStack.Pop();
                        GameObject.Destroy(popobject);
                    }
                }
                    
            }
            else
            {
                // Objects without a BasePopup, such as raw prefabs pushed by
                // MakePopupObject(GameObject), are popped and destroyed.
                m_PopupStack.Pop();
                GameObject.Destroy(popobject);
            }
            return true;
        }
        else
        {
            // Rebuilds the stack without popobject. A Stack enumerates from the top and its
            // constructor pushes in list order, so the list is reversed first. For example, stack
            // A,B,C with C on top enumerates as C,B,A, becomes C,A after removing B and A,C after
            // reversing, and the new stack has C on top again. Only the occurrence nearest the top
            // is removed, and an object not in the stack is still destroyed.
            List<GameObject> kept = new List<GameObject>(m_PopupStack);
            kept.Remove(popobject);
            kept.Reverse();
            m_PopupStack = new Stack<GameObject>(kept);
            GameObject.Destroy(popobject);
        }

        return false;
    }

    /// <summary>
    /// Counts the tracked entries, which can include objects destroyed outside this class.
    /// </summary>
    public int GetCountPopState()
    {
        return m_PopupStack.Count;
    }

    public void ClearPopupStack()
    {
        if (m_PopupStack == null)
            return;
        // Drops every entry without destroying or disabling its object.
        m_PopupStack.Clear();
    }
}
