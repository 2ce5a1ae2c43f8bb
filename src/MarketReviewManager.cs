/*
 * Loads review-popup condition entries from the MARKET_REVIEW_POPUP_TEMPLATE data file and decides
 * when a store review message box may appear. Each loaded key carries a condition id that
 * ConditionManager evaluates, and a per-key used flag that blocks repeat popups. MarketReviewPopup
 * shows the box at once and remembers its key in m_MakeReviewPopupKey. The SavedMakePopup
 * overloads only pick a key, store it in m_strSavedKey and set SAVEDKEY, so the box can be shown
 * later. Cancelling the box reports the pending key as used to the server and clears it. Once
 * IsVisitReviewPopup is true, every entry point returns without acting.
 */
using UnityEngine;

using System.Collections.Generic;
using System;
using SimpleJSON;

using ePacketHandler = System.UInt16;

public class MarketReviewManager : BaseManager<MarketReviewManager>
{

    //-----------------------------------------------------------------------------------
    //member variable - primitive 
    //-----------------------------------------------------------------------------------
    public bool IsVisitReviewPopup = false;

    //-----------------------------------------------------------------------------------
    //member variable - Non primitive 
    //-----------------------------------------------------------------------------------
    private bool m_bFreshData = false;
    /// <summary>
    /// Set to true whenever review state changes, in SetVisitReviewPopup, SetReviewUsable and
    /// OnClick_Disappoint; nothing in this class resets it.
    /// </summary>
    public bool FreshData { get { return m_bFreshData; } set { m_bFreshData = value; } }

    //json file member - reference loaded constance file
    private Dictionary<string, stMarketReviewConditionData> m_dicMarketReviewConditionData = new Dictionary<string, stMarketReviewConditionData>();

    //MarketReview의 개별적 상태 저장함.
    private Dictionary<string, bool> m_dicMarketReviewUsed = new Dictionary<string, bool>();
    /// <summary>
    /// LoadJSONtoFile adds each key here with false at the same moment it adds the key to the
    /// condition dictionary, so both hold the same keys. SetReviewUsable changes existing keys but
    /// never adds new ones.
    /// </summary>
    public Dictionary<string, bool> MarketReviewUsedDictionary { get { return m_dicMarketReviewUsed; } set { m_dicMarketReviewUsed = value; } }


    //----------------------------------------------------------------
    //! 서버로부터 받아온 값들
    //----------------------------------------------------------------
    private MarketReviewData m_reviewData = new MarketReviewData();

    //----------------------------------------------------------------
    //! 팝업 소환을 위해 설정한 키 값. 팝업 호출하고 제거.
    //----------------------------------------------------------------
    private string m_MakeReviewPopupKey = string.Empty;

    //----------------------------------------------------------------
    //! 세이브 된 팝업을 띄우기 위해 설정한 키값.
    //----------------------------------------------------------------
    private string m_strSavedKey = string.Empty;

    //-----------------------------------------------------------------------------------
    //property method
    //-----------------------------------------------------------------------------------
    public MarketReviewData GetCurrentMarketReviewData()
    {
        return m_reviewData;
    }
    /// <summary>
    /// 팝업을 봤음을 실시간 갱신 해준다.
    /// </summary>
    public void SetVisitReviewPopup()
    {
        IsVisitReviewPopup = true;
        this.m_bFreshData = true;
    }
    public override void Init()
    {
        // LoadJSONtoFile runs as the loader callback, so the dictionaries stay empty until the
        // file has been delivered.
        LoadDataFile("MARKET_REVIEW_POPUP_TEMPLATE", new DataFileLoaderFunc(LoadJSONtoFile), eLoadDataPriority.NORMAL);
    }

    /// <summary>
    /// Expects a root object of groups, where each group is an object mapping entry keys to entry
    /// data. Duplicate keys across groups keep the first one seen. Entries that fail SetData or
    /// have USE_OR_NOT equal to 0 are never registered, so IsUsableReviewData returns false for
    /// them.
    /// </summary>
    private void LoadJSONtoFile(SimpleJSON.JSONNode root)
    {
        if (root == null)
        {
            return;
        }

        JSONNode jsonArray = root as JSONObject;
        if (jsonArray == null)
        {
            return;
        }
        foreach (KeyValuePair<string, JSONNode> pair0 in jsonArray as JSONObject)
        {
            if (pair0.Value == null)
            {
                continue;
            }
            foreach (KeyValuePair<string, JSONNode> pair1 in pair0.Value as JSONObject)
            {
                if (pair1.Value == null)
                {
                    continue;
                }
                if (this.m_dicMarketReviewConditionData.ContainsKey(pair1.Key) == true)
                {
                    continue;
                }
                stMarketReviewConditionData data = new stMarketReviewConditionData();
                bool ok = data.SetData(pair1.Key, pair1.Value);
                if (ok == false)
                {
                    continue;
                }
                if (data.USE_OR_NOT == 0)
                {//sample 
                    continue;
                }

                this.m_dicMarketReviewConditionData.Add(pair1.Key, data);
                m_dicMarketReviewUsed.Add(pair1.Key, false);

            }
        }
    }

    /// <summary>
    /// Checks run in this order: the global visit flag, an unknown key, an already-used key, and
    /// finally the condition. For example, a key loaded and never used reaches CheckCondition,
    /// while a key set used through SetReviewUsable(key, true) stops before it.
    /// </summary>
    public bool IsUsableReviewData(string key)
    {
        if (IsVisitReviewPopup)
        {
            return false;
        }
        if (m_dicMarketReviewUsed.ContainsKey(key) == false)
        {
            return false;
        }

        if (m_dicMarketReviewUsed[key])
        {
            return false; //이미 팝업 되었다면 더이상 팝업 할 수 없다.
        }

        return IsConditionCheck(key);
    }

    /// <summary>
    /// Returns -1 for keys absent from the condition data, which IsConditionCheck treats as a
    /// failed condition without asking ConditionManager.
    /// </summary>
    private int GetConditionKey(string key)
    {
        int iConditionKey = -1;
        if (m_dicMarketReviewConditionData.ContainsKey(key))
        {
            iConditionKey = m_dicMarketReviewConditionData[key].CONDITION;
        }

        return iConditionKey;

    }

        private bool IsConditionCheck(string key)
    {

        int iConditionKey = GetConditionKey(key);

        if (iConditionKey == -1)
        {
            return false;
        }
        return BaseManager<ConditionManager>.Instance.CheckCondition(iConditionKey);
    }

    /// <summary>
    /// 사용이 된 경우라면 바로 체크해주기 위해서 둠.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="bUsed"></param>
    /// <returns></returns>
    public bool SetReviewUsable(string key, bool bUsed)
    {
        if (m_dicMarketReviewUsed.ContainsKey(key))
        {
            m_dicMarketReviewUsed[key] = bUsed;
            FreshData = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 게임 플레이 중 호출하여 인앱뷰처럼 팝업을 띄운다.
    /// </summary>
    /// <param name="_checkerConditionType"></param>
    /// <returns></returns>
    public bool MarketReviewPopup(eConditionType _checkerConditionType)
    {
        if (IsVisitReviewPopup)
        {
            return false;
        }

        foreach (var item in m_dicMarketReviewConditionData)
        {
            int conditionType = BaseManager<ConditionManager>.Instance.GetConditionType(item.Value.CONDITION);

            if (conditionType == -1)
            {
                continue;
            }

            if (conditionType != (int)_checkerConditionType)
            {
                continue;
            }



            if (IsUsableReviewData(item.Key))
            {
                // Kept so CloseReviewPopup knows which key to report as used when the box is
                // cancelled.
                m_MakeReviewPopupKey = item.Key;
                ShowReviewPopup();
                return true;
            }
        }


        return false;
    }


    //세이브된 팝업을 띄우기 위해 사용함.
    public bool SAVEDKEY { get; set; }
    /// <summary>
    /// Picks a key but does not show anything. It returns false while an earlier saved key is still
    /// pending, so only one saved key exists at a time until CloseReviewPopup clears it.
    /// </summary>
    public bool SavedMakePopup(eConditionType _checkerConditionType)
    {
        if(IsVisitReviewPopup)
            return false;
        if (string.IsNullOrEmpty(m_strSavedKey) == false)
            return false;

        foreach (var item in m_dicMarketReviewConditionData)
        {
            int conditionType = BaseManager<ConditionManager>.Instance.GetConditionType(item.Value.CONDITION);

            if (conditionType == -1)
            {
                continue;
            }

            if (conditionType != (int)_checkerConditionType)
            {
                continue;
            }

            if (IsUsableReviewData(item.Key))
            {
                SAVEDKEY = true;
                m_strSavedKey = item.Key;
                return true;
            }
        }


        return false;
    }

    //세이브된 팝업을 띄우기 위해 사용함.
    public bool SavedMakePopup(eConditionType _checkerConditionType, eUITutorialState _currentTutorialState)
    {
        if (IsVisitReviewPopup)
            return false;

        if (string.IsNullOrEmpty(m_strSavedKey) == false)
            return false;

        foreach (var item in m_dicMarketReviewConditionData)
        {
            int conditionType = BaseManager<ConditionManager>.Instance.GetConditionType(item.Value.CONDITION);

            if (conditionType == -1)
            {
                continue;
            }

            if (conditionType != (int)_checkerConditionType)
            {
                continue;
            }

            // Adds a tutorial-state filter to the same selection: an entry qualifies only when
            // ConditionManager reports the same tutorial state for its condition.
            if ((int)_currentTutorialState != BaseManager<ConditionManager>.Instance.GetMarket_Review_TutorialState(item.Value.CONDITION))
            {
                continue;
            }

            if (IsUsableReviewData(item.Key))
            {
                //튜토리얼 상황에서 팝업은 한번 호출 되겠금함.
                SAVEDKEY = true;
                m_strSavedKey = item.Key;
                return true;
            }
        }


        return false;
    }


    /// <summary>
    /// Builds an OK/Cancel box, with OK wired to ClickReviewPopup and Cancel to CloseReviewPopup,
    /// and clears SAVEDKEY to mark a pending saved key as displayed. It does not set
    /// IsVisitReviewPopup itself.
    /// </summary>
    public void ShowReviewPopup()
    {
        if (IsVisitReviewPopup)
        {
            return;
        }
        stMessageBoxDataInfo messageBoxData = new stMessageBoxDataInfo();

        messageBoxData.strTitle = HavanaString.GetCommonString(eHavanaStringKey.STRING_REVIEW_POPUP_TITLE);
        messageBoxData.strText = HavanaString.GetCommonString(eHavanaStringKey.STRING_REVIEW_POPUP_TOOLTIP);
        messageBoxData.OkFunction = this.ClickReviewPopup;// OnClick 을 호출할 MarketReview
        messageBoxData.CancelFunction = CloseReviewPopup;

        UIMessage msg = new UIMessage();
        msg.SetMessageBoxData(messageBoxData);

        SAVEDKEY = false;

        BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Review_Popup_MessageBox_OKCANCEL, msg);

    }

    /// <summary>
    /// m_MakeReviewPopupKey takes precedence; if both keys are set, only the immediate one is sent
    /// and cleared on this close, and the saved key waits for a later close.
    /// </summary>
    void CloseReviewPopup()
    {
        //저장 안하고 호출 할 수 있는 상황이면 저장.
        if (string.IsNullOrEmpty(m_MakeReviewPopupKey) == false)
        {
            BaseManager<NetworkManager>.Instance.SendSaveReviewUsed(m_MakeReviewPopupKey, true, null);
            m_MakeReviewPopupKey = string.Empty;
        }
        else if (string.IsNullOrEmpty(m_strSavedKey) == false)
        {
            BaseManager<NetworkManager>.Instance.SendSaveReviewUsed(m_strSavedKey, true, null);
            m_strSavedKey = string.Empty;
        }
    }

    void RecvSavedState(object recvBody)
    {
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_INVALID_MARKETREVIEW_KEY)
        {
        }

    }

    //자동으로 호출되며, 저장하고 팝업에서 띄울지 참조함.
    void ClickReviewPopup()
    {
        //한번 보냈으면 더이상 출력 안하도록 함.
        BaseManager<NetworkManager>.Instance.SendSaveVisitReviewPopup(_RecvReviewPopup);
    }

    void _RecvReviewPopup(object recvBody)
    {
    }
    /// <summary>
    /// Sends the visit-review save with no callback and raises FreshData, but leaves
    /// IsVisitReviewPopup unchanged here.
    /// </summary>
    public void OnClick_Disappoint()
    {
        BaseManager<NetworkManager>.Instance.SendSaveVisitReviewPopup(null);
        this.FreshData = true;
    }

}

/// <summary>
/// Message box handler whose disappoint action informs the manager first and then deletes its own
/// popup object.
/// </summary>
public class MarketReviewPopup_eventHandler : MessageBox_EventHandler
{
    public void OnClickDisappoint()
    {
        BaseManager<MarketReviewManager>.Instance.OnClick_Disappoint();
        BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
    }

}


//게임화면에 있는 오브젝트들에 배치하기 위해서 만듬.
//체크 조건을 검색하여 스크립트 단에서 체크해 보도록함.
//enabled 될때 체크해보도록 진행함.
public class MarketReviewPopupChecker : CacheObject
{
    /// <summary>
    /// Condition type this component asks about; set per scene object in the inspector, with stage
    /// conditions as the default.
    /// </summary>
    [SerializeField]
    eConditionType m_ConditionType = eConditionType.CONDITION_STAGE;

    /// <summary>
    /// Runs on every enable, so reactivating the object retries selection. Calls made while a saved
    /// key is already pending return false without effect.
    /// </summary>
    void OnEnable()
    {
        BaseManager<MarketReviewManager>.Instance.SavedMakePopup(this.m_ConditionType);
    }
}
