/*
 * Tracks which UI tutorials the player has finished and started in two 128-bit arrays, decides
 * when queued tutorials play, and loads tutorial settings from the "TUTORIAL_INIT" data file. Init
 * hands that file to LoadJsonToFile, which splits it into battle-tutorial init data, per-tree main
 * info, start conditions and per-state reward item lists keyed by state name. ShowMovie does
 * nothing until the movie event handler is assigned, which Init_Movie_List does once its prefab
 * has loaded. Update drains listTutorialChecker in key order whenever neither play flag is set.
 * SavePlayingTutorial marks a state done and sends it to the server, and the send also clears
 * TutorialPlayFlag. IsPrevCondition gates each tutorial focus step on the player's current game
 * data.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SimpleJSON;
using FendeVio.User;

/// <summary>
/// Other code reaches this manager through BaseManager&lt;UITutorialManager&gt;.Instance, as
/// CheckTroopTutorial does; Init overrides the base manager's Init and only starts the data load.
/// </summary>
public class UITutorialManager : BaseManager<UITutorialManager>
{
    /// <summary>
    /// Skip_UITutorial passes this key to UIGateKeeper.Open.
    /// </summary>
    public const string UI_TUTORIAL_EVENT_LOCK = "UI_TUTORIAL_EVENT_LOCK";

    public const string UI_TUTORIAL_START_LOCK = "UI_TUTORIAL_START_LOCK";

    //튜토리얼 정보 저장될 파일 명
    public const string UI_TUTORIAL_SAVE = "UserIdSever";

    //튜토리얼 화면 블락
    public const string UI_TUTORIAL_SCREENBLOCK = "UI_TUTORIAL_SCREEN_BLOCK";

    //강제 배치 운빨 마스터 PostTemplateID
    public const int ForceTopPostTemplateID = 1091;

    // 목표 마스터가 반드시 뽑혀야만 하는 MasterTree_index
    public const int ForceTopMasterTreeIndex = 20120;

    //강제 배치 조엘 소울스톤 아이템 TID
    public const int ForceJoelSoulStoneTID = 113;


    // first init tutorial manager 에 등록된 최초의 튜토리얼 타입 
    private eUITutorialState m_FirstInitTutorialType;

    /// <summary>
    /// Assigned by SetMovieList after the movie prefab is instantiated; ShowMovie and
    /// VirtualTroopSummonEffect both check it for null because it stays unset until that load
    /// completes.
    /// </summary>
    public UI_TutorialMovie_EventHandler m_UI_TutorialMovie_EventHandler;

    public static int PLAYING_TUTORIAL_COUNT;

    //현재 진행중인 튜토리얼의 status info 
    public eUITutorialState m_CurUITutorialState = eUITutorialState.MAX;

    /// <summary>
    /// Update reads this right after each ShowMovie call; once it is true the loop stops, so at
    /// most one queued tutorial starts in a pass that sets it.
    /// </summary>
    public static bool IS_PLAYTING_TUTORIAL = false;

    //튜토리얼 정보를 저장하여 표시 
    public BitArray m_SavedTutorialBitArray = new BitArray(128);

    //튜토리얼 정보를 시작후 저장한다. 
    public BitArray m_StartTutorialBitArray = new BitArray(128);

    // 재생해야하는 튜토리얼 항목 queue 
    public Queue<eUITutorialState> TutorialStateQueue = new Queue<eUITutorialState>();

    // 특정 튜토리얼 State 특정 조건 
    public Dictionary<string, int> m_dicTutorialCondition = new Dictionary<string, int>();

    // 현재 접속한 user 의 UID 저장 
    public string m_PlayerID = string.Empty;

    // 서버에 보낼 튜토리얼 State   (서버에 저장 시킬 목적으로 보낸다.)
    private eUITutorialState tutorialState = eUITutorialState.TUTORIAL_STATE_NONE;

    //튜토리얼의 생성 항목정보 
    private Dictionary<string, List<TutorialCreateItemInfoData>> m_dicTutorialCreateItemInfo = new Dictionary<string, List<TutorialCreateItemInfoData>>();

    //시트에 등록된 튜토리얼 정보 
    private Dictionary<string, stBattleTutorialMainInfo> m_dicTutorialMainInfo = new Dictionary<string, stBattleTutorialMainInfo>();

    /// <summary>
    /// DicUITutorialSelectObject returns this same instance, so entries added through that property
    /// land here.
    /// </summary>
    private Dictionary<string, MovieAction_TUTORIAL_SELECTED_OBJECT> m_DicUiTutorialSelectedObject = new Dictionary<string, MovieAction_TUTORIAL_SELECTED_OBJECT>();

    //가상으로 지급될 생성 아이템 목록
    private List<ItemInstanceInfo> m_listVirtualCreatedItem = new List<ItemInstanceInfo>();


    public static bool NO_USE_TUTORIAL
    {
        get
        {
            // Always false, so this flag never switches tutorials off.
            return false;
        }
    }

    public eUITutorialState CUR_UITUTORIAL_STATE
    {
        set { m_CurUITutorialState = value; }
        get { return m_CurUITutorialState; }
    }

    public void ClearTutorial()
    {
        // Resets only the completed bits; m_StartTutorialBitArray keeps its values, and nothing is
        // sent to the server.
        m_SavedTutorialBitArray.SetAll(false);
    }

    public void ClearTutorial(eUITutorialState eTutorialState)
    {
        // Only 0 to 127 fit the 128-bit array; any other value is ignored rather than throwing.
        if ((int)eTutorialState <= -1 ||
            (int)eTutorialState >= 128)
            return;

        m_SavedTutorialBitArray.Set((int)eTutorialState, false);
    }

    public void SetStartTutorial(eUITutorialState eTutorialState)
    {
        // Marks the start in memory only; unlike SavePlayingTutorial, this makes no server call.
        if ((int)eTutorialState <= -1 ||
            (int)eTutorialState >= 128)
            return;

        m_StartTutorialBitArray.Set((int)eTutorialState, true);
    }

    public bool GetStartTutorial(eUITutorialState eTutorialState)
    {
        // Out-of-range states count as not started here, whereas CheckPlayedTutorial counts them
        // as played.
        if ((int)eTutorialState <= -1 ||
            (int)eTutorialState >= 128)
            return false;

        return m_StartTutorialBitArray.Get((int)eTutorialState);
    }


    public byte[] _GetSavedTutorialData()
    {
        // Rounds the bit count up to whole bytes: with 128 bits, (128 - 1) / 8 + 1 = 16 bytes.
        byte[] bitArr = new byte[(m_SavedTutorialBitArray.Length - 1) / 8 + 1];
        // BitArray.CopyTo puts bit i into byte i / 8 at position i % 8, lowest bit first; for
        // example, state 10 lands in byte 1, bit 2.
        m_SavedTutorialBitArray.CopyTo(bitArr, 0);
        return bitArr;
    }

    public void UpdateTutorialBitArray(byte[] bitValue)
    {
        // The new array has 8 bits per byte, so a 16-byte buffer from _GetSavedTutorialData
        // restores the full 128 states that the range checks in this class assume.
        BitArray result = new BitArray(bitValue);
        m_SavedTutorialBitArray = result;
    }

    public void SavePlayingTutorial(eUITutorialState eTutorialState)
    {
        if ((int)eTutorialState <= -1 ||
            (int)eTutorialState >= 128)
            return;

        // An already saved state returns early, so the server request goes out only once per state
        // until the bit is cleared or the array is replaced.
        if (m_SavedTutorialBitArray.Get((int)eTutorialState) == true)
            return;

        // The bit is set before the send, so a repeat call made while the reply is pending is
        // already filtered by the check above.
        m_SavedTutorialBitArray.Set((int)eTutorialState, true); //저장
        SaveUITutorialState(m_PlayerID, eTutorialState);
    }

    public bool CheckPlayedTutorial(eUITutorialState eTutorialState)
    {
        // Out-of-range values and TUTORIAL_STATE_NONE report as played, so Update never tries to
        // show them.
        if ((int)eTutorialState <= -1 ||
            (int)eTutorialState >= 128)
            return true;

        if (eTutorialState == eUITutorialState.TUTORIAL_STATE_NONE)
        {
            return true;
        }

        return m_SavedTutorialBitArray.Get((int)eTutorialState);
    }

    public void PlayTutorial(eUITutorialState eTutorialState)
    {
        // Skips the played check that Update applies; the movie handler decides what happens for
        // an already seen state.
        ShowMovie(eTutorialState);
    }

    /// <summary>
    /// Set to true at the end of _MakeUITutorial, even when no prefab was loaded.
    /// </summary>
    public bool INIT_LOADED { get; set; }

    public bool IsUITutorialState(string uitutorialState)
    {
        // Enum.IsDefined on a string needs an exact, case-sensitive member name, and the name must
        // also have an entry from the default branch of LoadJsonToFile.
        if (Enum.IsDefined(typeof(eUITutorialState), uitutorialState) &&
            m_dicTutorialCreateItemInfo.ContainsKey(uitutorialState))
        {
            return true;
        }

        return false;
    }

    public bool IsUITutorialState(int uitutorialState)
    {
        if (Enum.IsDefined(typeof(eUITutorialState), uitutorialState))
        {
            // The number is converted to its enum member name first, because
            // m_dicTutorialCreateItemInfo is keyed by name strings.
            if (m_dicTutorialCreateItemInfo.ContainsKey(((eUITutorialState)uitutorialState).ToString()))
            {
                return true;
            }
        }

        return false;
    }

    public bool CheckUITutorialStartCondition(string strTutorialState)
    {
        if (m_dicTutorialCondition == null)
            return true;

        int iConditionID = 0;
        // A state with no stored condition may always start; condition ID 0 is never stored, so a
        // 0 in the data has the same effect.
        if (!m_dicTutorialCondition.TryGetValue(strTutorialState, out iConditionID))
            return true;

        // Only states with a nonzero condition from UI_TUTORIAL_CONDITION reach ConditionManager.
        return BaseManager<ConditionManager>.Instance.CheckCondition(iConditionID);
    }

    public override void Init()
    {
        // The root JSON node of "TUTORIAL_INIT" is passed to LoadJsonToFile.
        LoadDataFile("TUTORIAL_INIT", LoadJsonToFile);
    }
    // 튜토리얼 진행 정보 최대 128개 피할 목적으로 
    //2차 개선 튜토리얼이 재생되는 도중에 다른곳에서 retur 하거나 튜토리얼코그이펙트가 나오면 체크 해서 다른 튜토리얼과 엮이지 
    // 않도록 제한 한다.

    // 0이상일때 true 리턴     time  -scale 에 제한 주지 않도록 
    private bool bExternalPlayFlag = false;
    /// <summary>
    /// Nesting depth behind ExternalPlayFlag; the setter keeps it at 0 or above.
    /// </summary>
    private int nExternalCount = 0;
    /// <summary>
    /// While true, Update starts no queued tutorial; SaveUITutorialState sets it back to false.
    /// </summary>
    public bool TutorialPlayFlag;

    public bool ExternalPlayFlag
    {
        set
        {
            // Works as a counter rather than a plain bool: for example true, true, false leaves
            // the count at 1 and the flag still true, and a second false brings it to 0 and false.
            if (value == true)
            {
                nExternalCount++;
            }
            else
            {
                nExternalCount--;
            }

            // A false with no matching true resets the count to 0 instead of leaving it negative,
            // so later true calls are not offset by it.
            if (nExternalCount <= 0)
            {
                bExternalPlayFlag = false;
                nExternalCount = 0;
            }
            else
            {
                bExternalPlayFlag = true;
            }
        }
        get
        {
            return bExternalPlayFlag;
        }
    }

    void Update()
    {

        if (listTutorialChecker.Count > 0)
        {
            // Returning here leaves the list intact, so entries wait until both flags are clear
            // instead of being dropped.
            if (TutorialPlayFlag)
                return;

            if (bExternalPlayFlag)
                return;

            // SortedList keys ascend, so the lowest key is shown first; for example key 8 is tried
            // before key 33.
            for (int a = 0; a < listTutorialChecker.Keys.Count; a++)
            {
                int nKey = listTutorialChecker.Keys[a];
                if (listTutorialChecker.ContainsKey(nKey))
                {
                    if (CheckPlayedTutorial(listTutorialChecker[nKey]) == false)
                    {
                        // If the handler does not set IS_PLAYTING_TUTORIAL, the loop continues and
                        // may call ShowMovie for several states in one pass.
                        ShowMovie(listTutorialChecker[nKey]);

                        if (IS_PLAYTING_TUTORIAL)
                        {
                            break;
                        }
                    }
                }
            }
            // The list is cleared whether or not every entry was reached, so entries after the
            // break are dropped, not retried.
            listTutorialChecker.Clear();
        }
    }

    #region new_method 

    public void ShowMovie(eUITutorialState _eUITutorialState)
    {
        if (m_UI_TutorialMovie_EventHandler != null)
        {
            m_UI_TutorialMovie_EventHandler.ShowTutorialMovie(_eUITutorialState);
        }
    }

    //boundle 불러와서 씬에 올린다.
    public Coroutine Init_Movie_List()
    {
        // Returns the Coroutine so that a caller can yield on it until the movie prefab is in the
        // scene.
        return StartCoroutine(_MakeUITutorial("Pf_UI_TutorialMovie", SetMovieList));
    }

    private void SetMovieList(GameObject uiObject, object[] paramData)
    {
        // Parents the instance under this manager so it shares the manager's place in the
        // hierarchy.
        uiObject.transform.parent = this.transform;
        m_UI_TutorialMovie_EventHandler = uiObject.GetComponent<UI_TutorialMovie_EventHandler>();
        // Init is called on the handler as soon as the component is taken from the new object.
        m_UI_TutorialMovie_EventHandler.Init();

        if (m_UI_TutorialMovie_EventHandler == null)
        {
            DebugCustom.Log("m_UI_TutorialMovie_EventHandler == null", DebugColor.yellow);
        }
    }

    /// <summary>
    /// Polls the async load once per frame, instantiates a copy of the loaded prefab, unloads the
    /// "uitutorialmovie" bundle, then passes the copy and paramData to the callback.
    /// </summary>
    IEnumerator _MakeUITutorial(string uiName, Action<GameObject, object[]> callback, params object[] paramData)
    {
        GameObject uiObject = null;

        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("uitutorialmovie", uiName.ToString(), typeof(GameObject));
        if (operation != null)
        {
            while (!operation.IsDone())
            {
                yield return null;
            }

            uiObject = operation.GetAsset<GameObject>();
            if (uiObject != null)
                uiObject = Instantiate(uiObject);

            // The bundle is unloaded only after the prefab has been instantiated.
            AssetBundleManager.UnloadAssetBundle("uitutorialmovie");
        }

        // The callback is skipped when the load operation or the asset is null, yet INIT_LOADED
        // below still becomes true.
        if (uiObject != null && callback != null)
        {
            callback(uiObject, paramData);
        }
        INIT_LOADED = true;
    }

    #endregion new_method


    public void SaveUITutorialState(string playerID, eUITutorialState _CurUITutorialState)
    {
        //userID에 대한 현재 튜토리얼정보를 서버에 보내자.
        tutorialState = _CurUITutorialState;
        // The state goes out as its int value; tutorialState is stored first so recvSaveTutorial
        // knows which state was sent.
        BaseManager<NetworkManager>.Instance.SendUiTutorialSave((int)_CurUITutorialState, recvSaveTutorial);
        // Cleared at send time, not when the reply arrives, so Update may resume queued tutorials
        // straight away.
        TutorialPlayFlag = false;
    }

    private void recvSaveTutorial(object recvBody)
    {
        // NONE is a sent state that is neither logged nor checked for a review popup.
        if (tutorialState == eUITutorialState.TUTORIAL_STATE_NONE)
            return;

        // Logs the completion through BranovikUser before the packet result is checked, so this
        // event fires even for a failed save.
        BranovikUser.LogCompletedTutorialEvent(tutorialState.ToString(), true);

        // The review popup path runs only when the user data reports the last packet as
        // successful.
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            BaseManager<MarketReviewManager>.Instance.SavedMakePopup(eConditionType.CONDITION_REVIEW_END_TUTORIAL, tutorialState);
            // SAVEDKEY is read after SavedMakePopup, so the popup shows only when that call leaves
            // it true.
            if (BaseManager<MarketReviewManager>.Instance.SAVEDKEY == true)
                BaseManager<MarketReviewManager>.Instance.ShowReviewPopup();
        }
    }

    // 튜토리얼 보상 지급 
    public List<ItemPackageInstance> GetPackageItemGachaSummon(int[] arrCharclass, string tutorialGachaKey)
    {
        // Both values keep their empty defaults unless a matching first entry of type ITEM_PACKAGE
        // exists.
        string strItemDataId = string.Empty;
        int nItemCount = 0;
        // Enum.Parse throws on an undefined name; it also accepts a numeric string, so "3" becomes
        // the member with value 3 and is looked up under that member's name.
        eUITutorialState myeTutorialState = (eUITutorialState)Enum.Parse(typeof(eUITutorialState), tutorialGachaKey);
        if (m_dicTutorialCreateItemInfo.ContainsKey(myeTutorialState.ToString()))
        {
            List<TutorialCreateItemInfoData> listTutorialCreateItemInfoData = m_dicTutorialCreateItemInfo[myeTutorialState.ToString()];

            // Only the first configured entry of the state is read; any later entries in its list
            // are ignored here.
            if (listTutorialCreateItemInfoData[0].TYPE == eTutorialCreateItemInfoDataType.ITEM_PACKAGE)
            {
                strItemDataId = listTutorialCreateItemInfoData[0].ITEM_DATA_ID;
                nItemCount = listTutorialCreateItemInfoData[0].ITEM_COUNT;
            }
        }

        // With no match, ItemPackageManager receives an empty item data id and a count of 0.
        return BaseManager<ItemPackageManager>.Instance.GetPackageItem(strItemDataId, arrCharclass, nItemCount, false, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
    }

    //튜토리얼 보상 지급
    public List<ItemPackageInstance> GetPackageItem(int[] arrCharclass, int nFixedTutorialStageReward)
    {
        // Same lookup as GetPackageItemGachaSummon, but the state comes in as an int that is cast
        // to the enum.
        string strItemDataId = string.Empty;
        int nItemCount = 0;

        //unique값으로 data에서 읽어온다.
        if (m_dicTutorialCreateItemInfo.ContainsKey(((eUITutorialState)nFixedTutorialStageReward).ToString()))
        {
            // An int that matches no member turns into its digits when converted to a string, for
            // example 999 becomes "999", which finds no entry.
            List<TutorialCreateItemInfoData> listTutorialCreateItemInfoData = m_dicTutorialCreateItemInfo[((eUITutorialState)nFixedTutorialStageReward).ToString()];

            if (listTutorialCreateItemInfoData[0].TYPE == eTutorialCreateItemInfoDataType.ITEM_PACKAGE)
            {
                strItemDataId = listTutorialCreateItemInfoData[0].ITEM_DATA_ID;
                nItemCount = listTutorialCreateItemInfoData[0].ITEM_COUNT;
            }
        }

        return BaseManager<ItemPackageManager>.Instance.GetPackageItem(strItemDataId, arrCharclass, nItemCount, false, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
    }

    // Simulator 전용 Gold 생성
    public ItemPackageInfo GetStageClearGoldItemPackage(int nFixedTutorialStageReward)
    {
        // Uses the same state lookup as GetPackageItem, but asks ItemPackageManager for a
        // stage-clear gold package built from the item data id alone.
        string strItemDataId = string.Empty;
        int nItemCount = 0;

        //unique값으로 data에서 읽어온다.
        if (m_dicTutorialCreateItemInfo.ContainsKey(((eUITutorialState)nFixedTutorialStageReward).ToString()))
        {
            List<TutorialCreateItemInfoData> listTutorialCreateItemInfoData = m_dicTutorialCreateItemInfo[((eUITutorialState)nFixedTutorialStageReward).ToString()];

            if (listTutorialCreateItemInfoData[0].TYPE == eTutorialCreateItemInfoDataType.ITEM_PACKAGE)
            {
                strItemDataId = listTutorialCreateItemInfoData[0].ITEM_DATA_ID;
                nItemCount = listTutorialCreateItemInfoData[0].ITEM_COUNT;
            }
        }

        return BaseManager<ItemPackageManager>.Instance.GetStageClearGoldItemPackage(strItemDataId, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
    }
    // 배틀 튜토리얼 초기화 정보를 가져오는 함수
    public BattleTutorialInitData GetBattileTutorialInitData()
    {
        // Stays null until LoadJsonToFile finds a BATTLE_TUTORIAL_INIT array.
        return m_BattleTutorialinitData;
    }

    public bool GetBattletutorialMainInfo(string strTreeIndex, out stBattleTutorialMainInfo mainInfo)
    {
        // Keys are the tree-index strings from BATTLE_TUTORIAL_MAIN_INFO; mainInfo is left at its
        // default when the key is missing.
        return m_dicTutorialMainInfo.TryGetValue(strTreeIndex, out mainInfo);
    }

    //Json 파싱하여 isCreateItem 정보 로드 
    BattleTutorialInitData m_BattleTutorialinitData;

    /// <summary>
    /// Four fixed top-level keys get their own parsers, and every other key is taken as a tutorial
    /// state name holding a list of item entries.
    /// </summary>
    private void LoadJsonToFile(JSONNode root)
    {
        JSONObject rootObj = root as JSONObject;
        // A root that is not a JSON object loads nothing.
        if (rootObj == null) return;
        foreach (KeyValuePair<string, JSONNode> pair in rootObj)
        {
            JSONNode value = pair.Value;
            if (value == null)
                continue;
            switch (pair.Key)
            {
                case "BATTLE_TUTORIAL_INIT":
                    JSONArray battleInit = value as JSONArray;
                    if (battleInit == null)
                        break;

                   // Only the first array element is used to build the init data.
                   m_BattleTutorialinitData = new BattleTutorialInitData(battleInit[0]);
                    break;

                case "BATTLE_TUTORIAL_MAIN_INFO":
                    {
                        JSONObject obj = value as JSONObject;
                        if (obj == null)
                            break;

                        _LoadBattletutorialMainInfo(obj);
                    }
                    break;

                case "UI_TUTORIAL_SETTING":
                    {
                        JSONNode obj = value;
                        if (obj == null)
                            break;

                        // START_TUTORIAL must be an exact member name; if it is not,
                        // m_FirstInitTutorialType keeps its earlier value.
                        string strValue = (string)obj["START_TUTORIAL"];
                        if (Enum.IsDefined(typeof(eUITutorialState), strValue))
                        {
                            m_FirstInitTutorialType = (eUITutorialState)Enum.Parse(typeof(eUITutorialState), strValue);
                        }
                    }
                    break;

                case "UI_TUTORIAL_CONDITION":
                    {
                        JSONObject obj = value as JSONObject;

                        if (obj == null)
                            break;
                        _LoadUITutorialCondition(obj);
                    }
                    break;

                default:
                    // A value that is not an array still registers an empty list under its key, so
                    // IsUITutorialState returns true for that name.
                    List<TutorialCreateItemInfoData> createItemInfoList = new List<TutorialCreateItemInfoData>();
                    JSONArray arr = value as JSONArray;
                    if (arr != null)
                    {
                        foreach (JSONNode node in arr)
                        {
                            TutorialCreateItemInfoData createItemInfodata = new TutorialCreateItemInfoData(pair.Key, node);
                            createItemInfoList.Add(createItemInfodata);
                        }
                    }
                    // Dictionary.Add throws on a key that is already present, so this load must
                    // run only once unless the dictionary is cleared first.
                    m_dicTutorialCreateItemInfo.Add(pair.Key, createItemInfoList);
                    break;
            }
        }
    }

    /// <summary>
    /// Builds one entry per tree index; the first occurrence of an index wins and later ones are
    /// skipped.
    /// </summary>
    private void _LoadBattletutorialMainInfo(JSONObject node)
    {
        if (node == null)
            return;

        foreach (KeyValuePair<string, JSONNode> iter in node)
        {
            if (iter.Value == null)
                continue;

            string strTreeIndex = iter.Key;
            if (m_dicTutorialMainInfo.ContainsKey(strTreeIndex))
                continue;

            stBattleTutorialMainInfo clsData = new stBattleTutorialMainInfo();
            clsData.m_strTreeIndex = strTreeIndex;

            // ToString("F") gives the member name, which is the JSON field name read here.
            List<string> listStr = JSONDataStruct.GetDataArrayString(iter.Value, eBattleTutorialMainCharacterProperty.MAIN_ITEM_LIST.ToString("F"));
            clsData.m_listItem = new List<int>();
            for (int i = 0; i < listStr.Count; i++)
            {
                int nTID = HavanaGlobal.GetInteger(listStr[i]);
                // Zero is dropped, so ["101","0","205"] becomes [101, 205].
                if (nTID == 0)
                    continue;

                clsData.m_listItem.Add(nTID);
            }
            listStr.Clear();

            // The skill list is read the same way, and zeros are dropped here too.
            listStr = JSONDataStruct.GetDataArrayString(iter.Value, eBattleTutorialMainCharacterProperty.MAIN_SKILL_LIST.ToString("F"));
            clsData.m_listSkill = new List<int>();
            for (int i = 0; i < listStr.Count; i++)
            {
                int nTID = HavanaGlobal.GetInteger(listStr[i]);
                if (nTID == 0)
                    continue;

                clsData.m_listSkill.Add(nTID);
            }

            m_dicTutorialMainInfo.Add(strTreeIndex, clsData);
        }
    }

    /// <summary>
    /// Maps a tutorial state name to a condition ID; the first value per key is kept and a value of
    /// 0 is skipped.
    /// </summary>
    private void _LoadUITutorialCondition(JSONObject node)
    {
        if (node == null)
            return;

        foreach (KeyValuePair<string, JSONNode> iter in node)
        {
            int nConditionID = iter.Value.AsInt;
            if (nConditionID == 0)
                continue;

            if (m_dicTutorialCondition.ContainsKey(iter.Key))
                continue;

            m_dicTutorialCondition.Add(iter.Key, nConditionID);
        }
    }

    /// <summary>
    /// ContextMenu lets this run from the component's menu in the Unity editor.
    /// </summary>
    [ContextMenu("Skip_UITutorial")]
    public void Skip_UITutorial()
    {
        // If a focus action is active, its events and selected object are restored before the lock
        // is opened.
        if (MovieAction_TUTORIAL_FOCUS_UI.current != null)
        {
            MovieAction_TUTORIAL_FOCUS_UI.current.RestoreEvent();
            MovieAction_TUTORIAL_FOCUS_UI.current.ReverseTutorialSelectedObject();
        }
        UIGateKeeper.Open(UI_TUTORIAL_EVENT_LOCK);
    }

    public Dictionary<string, MovieAction_TUTORIAL_SELECTED_OBJECT> DicUITutorialSelectObject
    {
        get 
        { 
            return m_DicUiTutorialSelectedObject; 
        }
    }

    public List<ItemInstanceInfo> ListVirtualCreatedItem
    {
        get { return m_listVirtualCreatedItem; }
    }


    /// <summary>
    /// Cached result for VirtualTroopSummonEffect, filled on the first read.
    /// </summary>
    bool m_bVirtualTroopSummonEffect;
    private bool bfirstCheck = false;

    public bool VirtualTroopSummonEffect
    {
        get
        {
            // On the first read the cache becomes whether GO_TO_MASTER was played, or true when
            // the handler's NO_EXCUTE_TUTORIAL is set; later reads reuse it.
            if (bfirstCheck == false)
            {
                m_bVirtualTroopSummonEffect = CheckPlayedTutorial(eUITutorialState.GO_TO_MASTER);

                if (m_UI_TutorialMovie_EventHandler != null && m_UI_TutorialMovie_EventHandler.NO_EXCUTE_TUTORIAL == true)
                {
                    m_bVirtualTroopSummonEffect = m_UI_TutorialMovie_EventHandler.NO_EXCUTE_TUTORIAL;
                }
                bfirstCheck = true;
            }

            return m_bVirtualTroopSummonEffect;
        }
        set
        {
            // The setter leaves bfirstCheck false, so a value set before the first read is
            // replaced by that first read.
            m_bVirtualTroopSummonEffect = value;
        }
    }

    // 튜트리얼 만 가상 소환효과 임시 추가 
    public eTroopTutorialType CheckTroopTutorial()
    {
        // Until the cached effect value is true, which needs GO_TO_MASTER played or
        // NO_EXCUTE_TUTORIAL set, the troop screen gets the summon tutorial type.
        if (!UITutorialManager.Instance.VirtualTroopSummonEffect)
        {
            return eTroopTutorialType.E_TROOP_TUTORIALTYPE_JOEL_SUMMON;
        }
        return eTroopTutorialType.E_TROOP_TUTORIALTYPE_NONE;
    }


    //컨텐츠 오픈 (신규 재화,카드...)     팝업이 열렸는가 
    private bool bIsOpenContentsPopup = false;
    public bool IS_OpenContentsPopup
    {
        set
        {
            bIsOpenContentsPopup = value;
        }
        get
        {
            return bIsOpenContentsPopup;
        }
    }

    /// <summary>
    /// IsPrevCondition compares these keys with the focus key; the "Scene_Lobby" one is compared
    /// with the movie action key instead.
    /// </summary>
    private const string strGuideMissionType = "GUIDE_MISSION_MAIN";
    private const string strAutoEquipButtonTutoKey = "EQUIPMENT_AUTO_EQUIP";
    private const string strEquipWeaponTutoKey = "EQUIPMENT_WEAPON";
    private const string strHeroSkillSelectedTutoKey = "SKILL_2_BUTTON";
    private const string strHavanaStoneGridItemTutoKey = "EQUIPMENT_AUTO_EQUIP_HAVANASTONE";
    private const string strPartEvolutionTutoKey = "PART_EVOLUTION";
    private const string strDefenceMasterSummonKey = "SUMMON_MASTER";
    private const string strHeroEquipReinforceTutoKey = "REINFORCE_ITEM_SELECT";
    private const string strHeroEquipReinforceEquipButtonTutoKey = "HERO_EQUIP_BUTTON_3";
    private const string strHeroAutoEquip_1_4After_MovieActionKey = "Scene_Lobby";

    /// <summary>
    /// Pending states keyed by priority, lowest played first by Update; IsPrevCondition writes keys
    /// 33 and 8.
    /// </summary>
    public SortedList<int, eUITutorialState> listTutorialChecker = new SortedList<int, eUITutorialState>();

    /// <summary>
    /// Returns false to hold the focus step for CUR_UITUTORIAL_STATE; states with no check, or a
    /// focus key that none of the checks use, fall through to true. Some branches also queue a
    /// follow-up state or switch the hero detail tab.
    /// </summary>
    public bool IsPrevCondition(string strFocusUI_TutorialKey, string _strMovieActionKey)
    {
        switch (CUR_UITUTORIAL_STATE)
        {
            case eUITutorialState.ADVENTURE_START:
                #region ADVENTURE
                // Blocked once the selected tree has any cleared episode stage.
                StageInfoData stageAdventure = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetLastClearEpisodeStage(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
                if (stageAdventure != null)
                {
                    return false;
                }
                #endregion
                break;
            case eUITutorialState.STAGE_EQUIP_AUTO:
                break;
            case eUITutorialState.GUIDE:
                MissionInstanceData guideMissionInstance = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionByDataId(strGuideMissionType);
                // The guide mission must exist and be at level 1; otherwise the master tutorial is
                // queued.
                if (guideMissionInstance == null)
                {
                    // The indexer replaces any existing key 33 entry, so this case may run again
                    // before Update clears the list.
                    listTutorialChecker[33] = eUITutorialState.MASTER_RUNE_COMPOUND; //가이드 튜토리얼을 못보게 되면 마스터 튜토리얼로 넘어감.
                    return false;
                }

                if (guideMissionInstance.LEVEL != 1)
                {
                    listTutorialChecker[33] = eUITutorialState.MASTER_RUNE_COMPOUND; //가이드 튜토리얼을 못보게 되면 마스터 튜토리얼로 넘어감.
                    return false;
                }
                break;
            case eUITutorialState.GO_TO_HERO_EQUIP:
                if (strFocusUI_TutorialKey.Equals(strAutoEquipButtonTutoKey))
                {
                    //2-1 튜토리얼의 장비하기 버튼으로 가야 튜토리얼이 재생, 1-4 튜토리얼의 장비가기 버튼으로 가는 경우도 있으니 1-4에서도 장비 자동버튼에서 튜토리얼 재생
                    if (_strMovieActionKey.Equals(strHeroAutoEquip_1_4After_MovieActionKey))
                    {
                        // When reached from the "Scene_Lobby" action, the step needs the lobby to
                        // be the top UI.
                        if (BaseManager<UIManager>.Instance.PeekStackUI().uiName != eUIName.Pf_Ui_Lobby)
                        {
                            return false;
                        }
                    }

                    bool bFlag = false;
                    // Without the hero detail handler bFlag stays false, so the step is blocked
                    // and the level-up tutorial is queued.
                    if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
                    {
                        bFlag = UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.IsCanAutoEquip();
                    }
                    //1-4의 영웅장비 튜토리얼에서 장비를 자동으로 하고 난 다음 레벨업으로 가라는 튜토리얼을 위해, 강제 레벨업 변경 목록에 안넣어 줌.
                    if (!bFlag)
                    {
                        // As with key 33, setting key 8 a second time before Update clears the list
                        // replaces the entry.
                        listTutorialChecker[8] = eUITutorialState.AUTO_EQUIP_LEVELUP;
                    }
                    return bFlag;
                }
                break;
            case eUITutorialState.AUTO_EQUIP_LEVELUP:
                if (strFocusUI_TutorialKey.Equals(strEquipWeaponTutoKey))
                {
                    // The weapon step needs the selected character to exist and already have a
                    // weapon part.
                    CharacterInstanceData charTempData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
                    if (charTempData == null)
                        return false;
                    ItemInstanceInfo iteminstancedata = charTempData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);
                    if (iteminstancedata == null)
                        return false;
                }
                break;
            case eUITutorialState.MASTER_RUNE_COMPOUND:
            case eUITutorialState.MASTER_RUNE_RANKUP:
                if (strFocusUI_TutorialKey.Equals(strDefenceMasterSummonKey))
                {
                    // Allowed only if post box 1 holds an entry whose ITEM_TID equals
                    // ForceTopPostTemplateID.
                    List<PostBoxInstanceData> listPostBoxData = BaseManager<UserManager>.Instance.GetSelf().PostBox_Instance.GetPostBox(1);
                    bool bFlag = false;
                    for (int i = 0; i < listPostBoxData.Count; i++)
                    {
                        if (listPostBoxData[i] == null)
                            continue;
                        if (listPostBoxData[i].ITEM_TID == ForceTopPostTemplateID)
                        {
                            bFlag = true;
                        }
                    }
                    return bFlag;
                }
                break;
            case eUITutorialState.GO_TO_HERO_SKILL:
                if (strFocusUI_TutorialKey.Equals(strHeroSkillSelectedTutoKey))
                {  //char instance data를 이용, 현재 수치가 1이상이 되어야 한다.
                    int selectedNIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
                    CharacterInstanceData charInstacnd = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(selectedNIndex);
                    if (charInstacnd == null)
                    {
                        return false;
                    }
                    // The selected character must be at least level 4 before the skill point
                    // check.
                    if (charInstacnd.LEVEL < 4)
                    {
                        return false;
                    }

                    SkillTreePointData skillTreeData = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreePointData(charInstacnd.UUID);
                    int nTotalPoint = 0;
                    int nRemainPoint = 0;
                    if (skillTreeData == null)  //스킬포인트 정보가 없다.
                    { //화살표 유지
                        return false;
                    }
                    else  //스킬포인트 정보가 있다.
                    {
                        stCharacterCreateData createData;
                        BaseManager<CharacterCreateManager>.Instance.GetCreateData(selectedNIndex, out createData);

                        // Total points are level plus bought points plus initial points; for
                        // example level 4, 0 bought, 1 initial and 4 used leave 1 point, so the
                        // step passes, while 5 used leave 0 and block it.
                        nTotalPoint = charInstacnd.LEVEL + BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.BUY_SKILL_POINT + createData.INIT_SKILLPOINT;
                        nRemainPoint = nTotalPoint - skillTreeData.USE_SKILL_POINT;
                        if (nRemainPoint < 1)
                        {
                            //화살표 유지
                            return false;
                        }
                    }
                }
                break;
            case eUITutorialState.HERO_EQUIP_HAVANASTONE:
                if (strFocusUI_TutorialKey.Equals(strHavanaStoneGridItemTutoKey))
                {
                    int selectedNIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
                    CharacterInstanceData charInstacnd = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(selectedNIndex);
                    // The character's class picks which restricted item set is searched; any other
                    // class blocks the step.
                    int nClass = charInstacnd.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);
                    IEnumerable<ItemInstanceInfo> itemIEnum = null;
                    switch ((eCharacterClass)nClass)
                    {
                        case eCharacterClass.E_CHARACTER_CLASS_KNIGHT:
                            itemIEnum = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.ONLY_KEI);
                            break;
                        case eCharacterClass.E_CHARACTER_CLASS_ARCHER:
                            itemIEnum = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.ONLY_IRENE);
                            break;
                        case eCharacterClass.E_CHARACTER_CLASS_MAGE:
                            itemIEnum = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.ONLY_LEAH);
                            break;
                        default:
                            break;
                    }

                    if (itemIEnum == null)
                    {
                        return false;
                    }
                    bool bhaveStone = false;
                    // Passes if any item in that set is a havana stone.
                    foreach (ItemInstanceInfo item in itemIEnum)
                    {
                        if (item.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE)
                        {
                            bhaveStone = true;
                        }
                    }
                    return bhaveStone;
                }

                break;
            case eUITutorialState.GO_TO_RECEIVE_STONE:
                // Checked for every focus key: post box 0 must hold an entry with
                // ForceJoelSoulStoneTID and an ITEM_COUNT of exactly 12.
                List<PostBoxInstanceData> listPostBoxDataa = BaseManager<UserManager>.Instance.GetSelf().PostBox_Instance.GetPostBox(0);
                bool bFlagg = false;
                for (int i = 0; i < listPostBoxDataa.Count; i++)
                {
                    if (listPostBoxDataa[i] == null)
                        continue;
                    if (listPostBoxDataa[i].ITEM_TID == ForceJoelSoulStoneTID && listPostBoxDataa[i].ITEM_COUNT == 12)
                    {
                        bFlagg = true;
                    }
                }
                return bFlagg;
            case eUITutorialState.MASTER_RANKUP:
                if (strFocusUI_TutorialKey.Equals(strPartEvolutionTutoKey))
                {
                    // Uses the troop manager's selected character, which needs both enhance data
                    // present and a last level of 1 in group 1.
                    CharacterInstanceData selectedCharData = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA;
                    if (selectedCharData == null)
                        return false;
                    if (selectedCharData.ENHANCE_TEMPLATE == null)
                        return false;
                    if (selectedCharData.ENHANCE_GROUP == null)
                        return false;
                    int nIitialEnhanceGetValue = -1;
                    nIitialEnhanceGetValue = selectedCharData.GetGroupLastLevel(1);
                    if (nIitialEnhanceGetValue != 1)
                    {
                        return false;
                    }
                }
                break;
            case eUITutorialState.MASTER_1:
                StageInfoData STORY_1_1ClearData = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetLastClearEpisodeStage(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
                // Blocked when no episode stage has been cleared for the selected tree.
                if (STORY_1_1ClearData == null)
                {
                    return false;
                }
                else
                {
                    if (STORY_1_1ClearData.EPISODE != 1 && STORY_1_1ClearData.STAGE != 1)
                    {
                        return false;
                    }
                }
                break;
            case eUITutorialState.SKILL:
            case eUITutorialState.MASTER_UNSUMMON:
                // Both states are blocked while IS_REAL_MASTER is true.
                if (BaseManager<TroopManager>.Instance.IS_REAL_MASTER == true)
                {
                    return false;
                }
                break;
            case eUITutorialState.PVP:
                break;
            case eUITutorialState.PVP_DEFENSE:
                break;
            case eUITutorialState.GO_TO_REINFORCE:
                if (strFocusUI_TutorialKey.Equals(strHeroEquipReinforceEquipButtonTutoKey))
                {
                    // For the equip button key this switches the hero detail screen to the weapon
                    // tab and never blocks.
                    if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
                    {
                        if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SELECT_TAB != eHeroDetailSelectTab.TAB_WEAPON)
                        {
                            UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SELECT_TAB = eHeroDetailSelectTab.TAB_WEAPON;
                        }
                    }
                }
                if (strFocusUI_TutorialKey.Equals(strHeroEquipReinforceTutoKey))
                {
                    if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
                    {
                        // The reinforce step waits until the weapon tab is selected, then needs a
                        // weapon item in the class's restricted set.
                        if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SELECT_TAB != eHeroDetailSelectTab.TAB_WEAPON)
                        {
                            return false;
                        }
                    }
                    int selectedNIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
                    CharacterInstanceData charInstacnd = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(selectedNIndex);
                    int nClass = charInstacnd.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);
                    IEnumerable<ItemInstanceInfo> itemIEnum = null;
                    switch ((eCharacterClass)nClass)
                    {
                        case eCharacterClass.E_CHARACTER_CLASS_KNIGHT:
                            itemIEnum = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.ONLY_KEI);
                            break;
                        case eCharacterClass.E_CHARACTER_CLASS_ARCHER:
                            itemIEnum = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.ONLY_IRENE);
                            break;
                        case eCharacterClass.E_CHARACTER_CLASS_MAGE:
                            itemIEnum = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.ONLY_LEAH);
                            break;
                        default:
                            break;
                    }

                    if (itemIEnum == null)
                    {
                        return false;
                    }
                    bool bhasweapon = false;
                    foreach (ItemInstanceInfo item in itemIEnum)
                    {
                        if (item.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON)
                        {
                            bhasweapon = true;
                        }
                    }
                    return bhasweapon;
                }
                break;
        }
        // Reached by every case that ends in break, so the step is allowed by default.
        return true;
    }
}
