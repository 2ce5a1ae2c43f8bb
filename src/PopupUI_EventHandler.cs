/*
 * Creates and manages popup UI. MakePopupObject with a UI name starts a coroutine that loads the
 * prefab of that name from the "ui_data" asset bundle and instantiates it. It then hands data from
 * the UIMessage to that popup's handler, with a case for each popup type. The prefab overload
 * instantiates a given prefab at once. GetWindow and ClosePopup work on the windows registered in
 * m_listWindows, and ClosePopup keeps reward windows open while they have a queued message to
 * show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupUI_EventHandler : MonoBehaviour
{
    /// <summary>
    /// Parent for loaded popups whose prefab has no UIRoot of its own. When it is null, the
    /// per-type data setup in _MakeBasePopupUI is skipped.
    /// </summary>
    [SerializeField]
    Transform m_PopupParent;

    // 슬롯씬에서 새로운 오브젝트가 생성된다고 해서 무조건 초기화를 하는 방식이 아님 (ex, PopupRewardItem)
    [SerializeField]
    Transform m_NoResetPopupParent;
    /// <summary>
    /// Searched in order by GetWindow and walked in full by ClosePopup.
    /// </summary>
    [SerializeField]
    List<PopupWindow> m_listWindows = new List<PopupWindow>();

    [SerializeField]
    List<GameObject> m_listPopupObject = new List<GameObject>();

    UIUtil m_uiUtil = new UIUtil();
    //-------------------------------------------------------------------------------------
    // member function
    public GameObject GetWindow( ePopupType popupType )
    {
        // Returns the first registered window of the given type, or null if none matches.
        foreach( PopupWindow Win in m_listWindows )
        {
            if( Win.POPUP_TYPE == popupType )
                return Win.gameObject;
        }

        return null;
    }

    public void MakePopupObject( eUIName uiName, UIMessage _uiMessage)
    {
        // MAX_eUIName is rejected, so no load is started for it.
        if (uiName != eUIName.MAX_eUIName)
        {
            // The popup is built asynchronously. This call returns before the object exists, so
            // the caller gets no handle to it.
            StartCoroutine(_MakeBasePopupUI(uiName, _uiMessage));
        }
    }

    public Transform PopupParent
    {
        get
        {
            return m_PopupParent;
        }
    }
    /// <summary>
    /// 임시 팝업을 만들수 있는 함수
    /// 사용할때 조심히 써야함
    /// </summary>
    /// <param name="_popupPrefab"></param>
    /// <returns></returns>
    public GameObject MakePopupObject(GameObject _popupPrefab)
    {
        GameObject go = null;
        if (_popupPrefab != null)
        {
            // A prefab that carries its own UIRoot is created at the top of the scene with no
            // parent. Other prefabs are instantiated and then placed under m_NoResetPopupParent.
            UIRoot uiroot = _popupPrefab.GetComponentInChildren<UIRoot>();
            // 프리팹에 루트가 있는지 확인
            if (uiroot != null)
            {
                go = NGUITools.AddChild(null, _popupPrefab);
            }
            else
            {
                go = Instantiate(_popupPrefab);
                if(m_NoResetPopupParent != null)
                {
                    // Passing false keeps the prefab's local position, rotation and scale relative
                    // to the new parent. When m_NoResetPopupParent is null, the object stays at
                    // the scene root.
                    go.transform.SetParent(m_NoResetPopupParent, false);
                }
            }
        }
        return go;
    }


    IEnumerator _MakeBasePopupUI(eUIName uiName, UIMessage _uiMessage)
    {
        string strName = uiName.ToString();

        GameObject uiObject = null;

        // The asset name is the enum value's name, so each eUIName must match a prefab name in the
        // "ui_data" bundle.
        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("ui_data", uiName.ToString(), typeof(GameObject));
        if (operation != null)
        {
            // Yielding the operation as a nested coroutine suspends this one until the asset has
            // loaded.
            yield return StartCoroutine(operation);

            uiObject = operation.GetAsset<GameObject>();
            if (uiObject != null)
            {
                // Same placement rule as the prefab overload: a prefab with its own UIRoot goes to
                // the scene root, and anything else goes under m_PopupParent.
                UIRoot uiroot = uiObject.GetComponentInChildren<UIRoot>();
                // 프리팹에 루트가 있는지 확인
                if (uiroot != null)
                {
                    uiObject = NGUITools.AddChild(null, uiObject);
                }
                else
                {
                    uiObject = NGUITools.AddChild(m_PopupParent.gameObject, uiObject);
                }
            }
            // The bundle is unloaded only after the prefab has been instantiated, and only when a
            // load operation was returned.
            AssetBundleManager.UnloadAssetBundle("ui_data");
        }


        // Per-type setup runs only when the popup was actually created and a popup parent exists.
        if (uiObject != null && m_PopupParent != null)
        {
            switch (uiName)
            {
                case eUIName.Pf_Popup_Equipment_Item_Info:
                    {
                        // Each yield break in this switch leaves the already-created popup in the
                        // scene without data.
                        if (_uiMessage.POPUP_ITEM_INFO.m_itemTemplate == null)
                            yield break;

                        StageInfo_ItemPopupInfo_EventHandler handler = uiObject.GetComponent<StageInfo_ItemPopupInfo_EventHandler>();

                        // Equipment and goods info popups share one handler type and are both
                        // initialized from the item template.
                        BaseItemTemplate item = _uiMessage.POPUP_ITEM_INFO.m_itemTemplate;
                        handler.Init(item);
                    }
                    break;

                case eUIName.Pf_Popup_Goods_Item_Info:
                    {
                        if (_uiMessage.POPUP_ITEM_INFO.m_itemTemplate == null)
                            yield break;

                        StageInfo_ItemPopupInfo_EventHandler handler = uiObject.GetComponent<StageInfo_ItemPopupInfo_EventHandler>();

                        BaseItemTemplate item = _uiMessage.POPUP_ITEM_INFO.m_itemTemplate;
                        handler.Init(item);
                    }
                    break;

                case eUIName.Pf_Popup_Master_Info:
                    {
                        if (_uiMessage.POPUP_CHARACTER_INFO.m_CharacterInstanceData == null)
                            yield break;
                        var handler = uiObject.GetComponent<DeckSetting_MasterPopupInfo_EventHandler>();
                        var templateData = _uiMessage.POPUP_CHARACTER_INFO.m_CharacterInstanceData;
                        // The enemy flag is passed with the character instance so the master popup
                        // can tell enemy info from the player's own.
                        var bEnenyInfo = _uiMessage.POPUP_CHARACTER_INFO.m_bEnemyInfo;

                        if( handler != null )
                        {
                            handler.Init( templateData, bEnenyInfo );
                        }
                    }
                    break;

                case eUIName.Pf_Popup_BossMonster_Info:
                    {
                        // Boss and normal monster popups share one handler and take the character
                        // template plus the level from the message.
                        if (_uiMessage.POPUP_CHARACTER_INFO.m_CharacterTemplateData == null)
                            yield break;

                        StageInfo_MonsterPopupInfo_EventHandler handler = uiObject.GetComponent<StageInfo_MonsterPopupInfo_EventHandler>();
                        CharacterTemplateData templateData = _uiMessage.POPUP_CHARACTER_INFO.m_CharacterTemplateData;
                        int level = _uiMessage.POPUP_CHARACTER_INFO.m_nCharacterLV;

                        handler.Init(templateData, level);
                    }
                    break;

                case eUIName.Pf_Popup_Monster_Info:
                    {
                        if (_uiMessage.POPUP_CHARACTER_INFO.m_CharacterTemplateData == null)
                            yield break;

                        StageInfo_MonsterPopupInfo_EventHandler handler = uiObject.GetComponent<StageInfo_MonsterPopupInfo_EventHandler>();
                        CharacterTemplateData templateData = _uiMessage.POPUP_CHARACTER_INFO.m_CharacterTemplateData;
                        int level = _uiMessage.POPUP_CHARACTER_INFO.m_nCharacterLV;

                        if (handler != null)
                        {
                            handler.Init(templateData, level);
                        }
                    }
                    break;

                // Popup types listed with an immediate break need no data from the message and are
                // only created.
                case eUIName.Pf_Popup_CharacterInfo:
                case eUIName.Pf_Popup_LogInReward:
                case eUIName.Pf_Popup_RewardItem:
                case eUIName.Pf_Popup_PostBoxNotice:
                    break;

                case eUIName.Pf_Popup_Message:
                    break;

                // 스테이지 클리어시 보여주는 퍼스트 보상 팝업
                case eUIName.Pf_Popup_FirstReward_Item:
                    {
                        Popup_FirstRewardItem_EventHandler firstRewardItem = uiObject.GetComponent<Popup_FirstRewardItem_EventHandler>();

                        if(firstRewardItem != null)
                        {
                            // The first-reward popup receives the item list and the message's
                            // callback, and it invokes that callback when it closes.
                            firstRewardItem.Init(_uiMessage.ITEMINSTANCEINFO_LIST, _uiMessage.m_CallBackFunc);
                        }
                    }
                    break;

                case eUIName.Pf_Popup_HavanaSton_Item_Info_Reward_Normal:
                case eUIName.Pf_Popup_HavanaSton_Item_Info_Reward:
                case eUIName.Pf_Popup_Weapon_Item_Info_Reward_Normal:
                case eUIName.Pf_Popup_Weapon_Item_Info_Reward_Normal_2:
                case eUIName.Pf_Popup_Weapon_Item_Info_Reward:
                case eUIName.Pf_Popup_Armor_Item_Info_Reward:
                case eUIName.Pf_Popup_Material_Item_Info_Reward:
                    {
                        // All seven reward item popup variants share ResultItem_PopupInfo_Base.
                        // Assigning a non-null ITEM_TEMPLATE triggers that popup's refresh.
                        if (_uiMessage.POPUP_ITEM_INFO.m_itemInstanceInfo == null)
                            yield break;

                        ResultItem_PopupInfo_Base itemInfo = uiObject.GetComponent<ResultItem_PopupInfo_Base>();
                        if (itemInfo != null)
                            itemInfo.ITEM_TEMPLATE = _uiMessage.POPUP_ITEM_INFO.m_itemInstanceInfo;
                    }
                    break;

                case eUIName.Pf_Popup_Arena_AutoPlay_Message:
                    break;

                case eUIName.Pf_Ui_GachaShop_Popup:
                    
                    break;

                case eUIName.Pf_Ui_Attendance:
                    {
                        UI_LoginReward_EventHandler popup = uiObject.GetComponent<UI_LoginReward_EventHandler>();
                        if (popup != null)
                            popup.Init();
                    }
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


                case eUIName.Pf_Ui_Additional_Reward:
                    {
                        // Only the message's callback is passed to this popup.
                        UI_Additional_Reward_EventHandler eventHandler = uiObject.GetComponent<UI_Additional_Reward_EventHandler>();
                        if (eventHandler != null)
                        {
                            eventHandler.Init(_uiMessage.m_CallBackFunc);
                        }
                    }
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
                    break;
                case eUIName.Pf_Ui_Not_Enough_Wealth_Popup:
                    {
                        UI_Not_Enough_Wealth_Popup popup = uiObject.GetComponent<UI_Not_Enough_Wealth_Popup>();

                        if (popup != null)
                        {
                            if (_uiMessage.GetItemInfo() == null)
                            {
                                yield break;
                            }

                            // The item template is taken from m_itemTemplate first and falls back
                            // to the instance's Template. When neither is present, the popup stays
                            // without a page type.
                            stUIItem uiItem = _uiMessage.GetItemInfo();

                            BaseItemTemplate itemTemplate = null;

                            if (uiItem.m_itemTemplate != null)
                            {
                                itemTemplate = uiItem.m_itemTemplate;
                            }
                            else if (uiItem.m_itemInstanceInfo != null && uiItem.m_itemInstanceInfo.Template != null)
                            {
                                itemTemplate = uiItem.m_itemInstanceInfo.Template;
                            }

                            if (itemTemplate == null)
                            {
                                yield break;
                            }

                            string additionalInfo = string.Empty;
                            // Only the first shortcut ID is used as extra info. When the list is
                            // null or empty, the extra info is an empty string.
                            if (itemTemplate.SHORTCUT_DATA_ID != null && itemTemplate.SHORTCUT_DATA_ID.Count > 0)
                            {
                                additionalInfo = itemTemplate.SHORTCUT_DATA_ID[0];
                            }

                            popup.SetPageType(itemTemplate.ItemSubType, additionalInfo);
                        }
                    }
                    break;

			    case eUIName.Pf_Popup_WorldBoss_SeasonReward:
				    {
					    // The season reward popup needs no message data, only its own Init call.
					    var popup = uiObject.GetComponent<UI_WorldBoss_SeasonReward_Popup_EventHandler>();
					    if( popup != null )
					    {
						    popup.Init();
					    }
				    }
				    break;
						
                case eUIName.Pf_Ui_Promotion_Shop_Thai:
                    break;

                case eUIName.Pf_Ui_CouponRegister:
                    break;

                case eUIName.Pf_Review_Popup_MessageBox_OKCANCEL:
                    {
                        MessageBox_EventHandler handler = uiObject.GetComponent<MessageBox_EventHandler>();
                        if (handler != null)
                        {
                            handler.SetTitle(_uiMessage.MESSAGEBOX_DATA_INFO.strTitle);
                            handler.SetText(_uiMessage.MESSAGEBOX_DATA_INFO.strText);
                            // Both buttons run their callbacks and then destroy the message box
                            // when clicked.
                            handler.OKButtonEvent(_uiMessage.MESSAGEBOX_DATA_INFO.OkFunction, true, eMessageBoxExitMode.OnClickDestroy);
                            handler.CancelButtonEvent(_uiMessage.MESSAGEBOX_DATA_INFO.CancelFunction, true, eMessageBoxExitMode.OnClickDestroy);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Walks every registered window, not only the visible one. Each window is hidden unless it is
    /// a reward window that has just switched to its next queued reward.
    /// </summary>
    public void ClosePopup()
    {
        foreach( PopupWindow Win in m_listWindows )
        {
            if( !ShowNextReward( Win ) )
                Toggler.ToggleObject( Win.gameObject, false );
        }
    }

    /// <summary>
    /// Returns true only for an ITEM_REWARD_INFO window that had a queued message, after displaying
    /// that message.
    /// </summary>
    bool ShowNextReward( PopupWindow window )
    {
        if( window.POPUP_TYPE != ePopupType.ITEM_REWARD_INFO )
            return false;
                        
        // The cast requires every window of type ITEM_REWARD_INFO to be an ItemRewardInfo. Any
        // other class would throw InvalidCastException here.
        ItemRewardInfo rewardWindow =  (ItemRewardInfo)window;

        if( rewardWindow.REWARD_MESSAGE_IS_QUEUED )
        {
            rewardWindow.RefreshItemRewardInfo( rewardWindow.REWARD_MESSAGE_QUE );
            return true;
        }

        return false;
    }
}
