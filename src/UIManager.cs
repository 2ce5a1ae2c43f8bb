/*
 * Runs the game's NGUI screens: prefabs come from the "ui_data" asset bundle, each is created
 * under one cached root object per priority level, and full screens are tracked both in a cache
 * keyed by name and in a navigation stack. ShowStackUI pushes a name, then reactivates the cached
 * instance or loads it through the _MakeLateUI coroutine, which caches it and runs the caller's
 * callback. Next pops back and re-runs the stored callback of the new top, and pushes and Next
 * rewire the top-menu back button through SetTopMenuModeChange. Most popups, message boxes and
 * effects load the same way but stay outside the cache and stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class UIManager : BaseManager<UIManager> {
	/// <summary>
	/// Cache entry for one loaded screen. Being a struct, a copy read from m_dicLoadUI must be
	/// written back to the dictionary for changes to CB_Complete or arrParams to stick, which
	/// ShowStackUI and SetStackUI_CBMethod both do.
	/// </summary>
	public struct stLoadUIInfo {
		public GameObject m_UIObject;
		public CB_UILoadComplete CB_Complete;
		public object[] arrParams;
		/// <summary>
		/// True only for the top menu (set in _MakeLateUI and MakeUI); _HideOtherAllUI skips such
		/// entries, so the top menu stays visible when other screens are hidden.
		/// </summary>
		public bool m_bExceptUI;
	}

	/// <summary>
	/// Subscribers called by RefreshGoods; AddGoodsUpdateCallback refuses duplicates.
	/// </summary>
	private List<UICallbackMethod> m_listGoodsCallbackMethod = new List<UICallbackMethod>();
	/// <summary>
	/// Loaded screen instances by name. Filled by _MakeLateUI when bAdd is true and by MakeUI;
	/// HideUI removes single entries and ClearStackUI empties it.
	/// </summary>
	private Dictionary<eUIName, stLoadUIInfo> m_dicLoadUI = new Dictionary<eUIName, stLoadUIInfo>();
	/// <summary>
	/// One instantiated root per priority level, created on first use by _MakeLateUI, kept across
	/// scene loads and destroyed by OnCleanManager.
	/// </summary>
	private Dictionary<eUIPriority, GameObject> m_dicPriorityObject = new Dictionary<eUIPriority, GameObject>();
	/// <summary>
	/// Navigation history of full screens, with the current one on top. Only _AddStack pushes, so
	/// the overlay names it filters out never enter; Next never removes Pf_Ui_Lobby from it.
	/// </summary>
	private Stack<stStackUI> m_stackUI = new Stack<stStackUI>();

	private bool m_bWaitAnnounceWait = false;

	public bool WaitAnnounceWait {
		get {
			return m_bWaitAnnounceWait;
		}
		set {
			m_bWaitAnnounceWait = value;
		}
	}

	private bool m_bHavanaRendervisible;

	public bool HavanaRenderVisible {
		get {
			return m_bHavanaRendervisible;
		}
		set {
			m_bHavanaRendervisible = value;
		}
	}

	public Material GachaPrevSkyBoxMaterial { get; set; }

	public Material GameSceneSkyBoxMaterial { get; set; }

	public Color EpCameraBackGroundColor { get; set; }

	public bool TOOL_MODE { get; set; }

	private GameGUI m_GameGUI;

	/// <summary>
	/// Looked up with FindObjectOfType on each read while null, so it resolves lazily once a
	/// GameGUI exists in the scene; the setter can override it.
	/// </summary>
	public GameGUI GAME_GUI {
		get {
			if (m_GameGUI == null) {
				m_GameGUI = GameObject.FindObjectOfType<GameGUI>();
			}
			return m_GameGUI;
		}
		set {
			m_GameGUI = value;
		}
	}

	public UICallbackMethod RESULT_UI_CALLBACK { get; set; }

	public bool LOADING_ASSET { get; set; }

	public bool LOADING_TWEEN_UI { get; set; }

	private long m_lArenaEnemyInfoRefreshTime = 0;

	public long ArenaEnemyInfoRefreshTime {
		get {
			return m_lArenaEnemyInfoRefreshTime;
		}
		set {
			m_lArenaEnemyInfoRefreshTime = value;
		}
	}

	private long m_lArenaHistoryRefreshTime = 0;

	public long ArenaHistoryRefreshTime {
		get {
			return m_lArenaHistoryRefreshTime;
		}
		set {
			m_lArenaHistoryRefreshTime = value;
		}
	}

	private long m_lArenaRankingRefreshTime = 0;

	public long ArenaRankingRefreshTime {
		get {
			return m_lArenaRankingRefreshTime;
		}
		set {
			m_lArenaRankingRefreshTime = value;
		}
	}

	private long m_lWaitStartTime = 0;

	public long WaitStartTime {
		get {
			return m_lWaitStartTime;
		}
		set {
			m_lWaitStartTime = value;
		}
	}

	public Camera Priority1_Camera { get; set; }

	void Update() {
		if(m_PauseUpdate) { return; }
	}

	public void Start() {
	}

	private const int m_nPoolMaxCount = 5;

	/// <summary>
	/// Each of the three top-menu helpers below does nothing while
	/// UI_TopMenu_EventHandler.TOP_MENU_EVENT is null.
	/// </summary>
	public void SetBackButtonMode(CB_Back cbBack) {
		UI_TopMenu_EventHandler Handler = UI_TopMenu_EventHandler.TOP_MENU_EVENT;
		if(Handler == null) {
			return;
		}
		Handler.SetBackButtonMode(cbBack);
	}

	public void SetAccountInfoMode() {
		UI_TopMenu_EventHandler Handler = UI_TopMenu_EventHandler.TOP_MENU_EVENT;
		if(Handler == null) {
			return;
		}
		Handler.SetAccountInfoMode();
	}
	public void SetAccountInfoModeBackButton(CB_Back cbBack) {
		UI_TopMenu_EventHandler Handler = UI_TopMenu_EventHandler.TOP_MENU_EVENT;
		if(Handler == null) {
			return;
		}
		Handler.SetAccountInfoModeBackButton(cbBack);
	}


	private GameObject m_PopupUI;

	/// <summary>
	/// Loads the popup base once; later calls return while m_PopupUI is set. PopupBase is skipped
	/// by _AddStack, so it goes into m_dicLoadUI but never onto the navigation stack.
	/// </summary>
	public void ShowPopupUI() {
		if(m_PopupUI != null) {
			return;
		}
		ShowStackUI(eUIName.Pf_Ui_PopupBase, eUIPriority.Pf_Ui_Priority_3, SetPopupUI);
	}

	private void SetPopupUI(GameObject uiObject, System.Object[] param) {
		if(uiObject != null) {
			m_PopupUI = uiObject;
		}
	}

	public GameObject GetPopupUI() {
		return m_PopupUI;
	}

	/// <summary>
	/// Loads a popup outside _MakeLateUI: instantiates the prefab itself, unloads the bundle, keeps
	/// the object across scene loads and stores it in m_PopupUI. Nothing is stored when the load
	/// operation or the asset is null.
	/// </summary>
	private IEnumerator _MakePopupUI(eUIName uiName) {
		GameObject uiObject = null;

		AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("ui_data", uiName.ToString(), typeof(GameObject));
		if(operation != null) {
			yield return StartCoroutine(operation);

			uiObject = operation.GetAsset<GameObject>();

			if(uiObject != null) {
				uiObject = (GameObject)GameObject.Instantiate(uiObject);
			}
			AssetBundleManager.UnloadAssetBundle("ui_data");
		}

		if(uiObject != null) {
			HavanaGlobal.ReAllocShader(uiObject);

			GameObject.DontDestroyOnLoad(uiObject);
			CLEAN_TARGET.Add(uiObject);

			m_PopupUI = uiObject;
		}
	}

	//Game 내부에서 사용할 UI Load
	public void ShowIngameUI(eUIName uiName, CB_UILoadComplete uiComplete_CB = null, params System.Object[] paramData) {
		// bAdd is false, so the instance is neither cached in m_dicLoadUI nor pushed on the stack,
		// and _MakeLateUI does not itself mark it DontDestroyOnLoad; each call creates a new
		// object under the priority-2 root.
		StartCoroutine(_MakeLateUI(uiName, eUIPriority.Pf_Ui_Priority_2, false, uiComplete_CB, paramData));

	}

	/// <summary>
	/// With bDelete false only the bookkeeping is dropped and the objects stay in the scene. Either
	/// way the cache is emptied, so the next ShowStackUI for any name loads a fresh instance.
	/// </summary>
	public void ClearStackUI(bool bDelete = true) {
		m_stackUI.Clear();
		if(bDelete) {
			foreach(KeyValuePair<eUIName, stLoadUIInfo> uiInfo in m_dicLoadUI) {
				GameObject.Destroy(uiInfo.Value.m_UIObject);
			}
		}

		m_dicLoadUI.Clear();
	}

	/// <summary>
	/// Pushes first, then shows: _AddStack runs before the cached or uncached branch, so the stack
	/// already names this screen while its asset is still loading. The gate closed here is reopened
	/// at the end of the cached branch or by _MakeLateUI.
	/// </summary>
	public void ShowStackUI(eUIName uiName, eUIPriority priority = eUIPriority.Pf_Ui_Priority_1, CB_UILoadComplete uiComplete_CB = null, params System.Object[] paramData) {
		// Exception 처리
		UIGateKeeper.UI_LoadingClose(uiName);

		_AddStack(uiName, priority);

		if(m_dicLoadUI.ContainsKey(uiName)) {
			//메모리에 로드된 UI가 있을 경우
			stLoadUIInfo stLoadUIInfo = m_dicLoadUI[uiName];
			GameObject groupUIObject = stLoadUIInfo.m_UIObject;
			if(groupUIObject != null)
				groupUIObject.SetActive(true);


			// The new callback and parameters replace the stored ones, and the struct copy is
			// written back so that Next later re-invokes these rather than the ones from the first
			// load.
			stLoadUIInfo.CB_Complete = uiComplete_CB;
			stLoadUIInfo.arrParams = paramData;
			m_dicLoadUI[uiName] = stLoadUIInfo;

			if(stLoadUIInfo.CB_Complete != null)
				stLoadUIInfo.CB_Complete(groupUIObject, paramData);


			// Same promotion trigger that _MakeLateUI fires after a fresh load, so opening from
			// cache and opening by loading behave alike here.
			BaseManager<PromotionManager>.Instance.ShowPromotionPopup(PromotionStartType_Key.PROMOTION_START_UI_OPEN, uiName);

			UIGateKeeper.UI_LoadingOpen(uiName);

		}
		else {
			//메모리에 로드된 UI가 없을 경우
			StartCoroutine(_MakeLateUI(uiName, priority, true, uiComplete_CB, paramData));
		}
	}

	/// <summary>
	/// The four overlay screens tested here are never stacked, and they do not change the top-menu
	/// mode through this path.
	/// </summary>
	private void _AddStack(eUIName uiName, eUIPriority priority) {
		if(uiName == eUIName.Pf_Ui_TopMenu || uiName == eUIName.Pf_Ui_Atlas || uiName == eUIName.Pf_Ui_PopupBase || uiName == eUIName.Pf_Popup_Message)
			return;

		if(m_stackUI.Count > 0) {

			stStackUI curPeekUI = m_stackUI.Peek();

			//미들에 uiName과 스텍의 Top에 uiName이 같을 경우 PushStack 하지 않고 Exception Return
			if(curPeekUI.uiName == uiName) {
				return;
			}

			//스택리스트에 uiName에 해당하는 UI가 중간에 있을경우
			//중간에 해당하는 UI를 hide하고 상단으로 올려준다
			stStackUI[] arrStackUI = m_stackUI.ToArray();

			// ToArray lists the stack top first, so arrStackUI[0] is the entry just peeked and the
			// inner test holds whenever it is reached. Example: stack C, B, A (top first) and
			// uiName B: B is found at index 1, C is popped and destroyed through HideUI, and the
			// method returns without pushing, leaving B, A with B on top.
			if(arrStackUI != null) {

				for(int i = 0 ; i < arrStackUI.Length ; i++) {
					if(arrStackUI[i].uiName == uiName) {

						if(curPeekUI.uiName == arrStackUI[0].uiName) {

							m_stackUI.Pop();
							HideUI(curPeekUI.uiName);
						}
						return;
					}
				}
			}

			// Only a priority-1 screen deactivates the one below it; higher priorities open over
			// it and leave it visible. The previous screen is deactivated, not destroyed, so Next
			// can reactivate it.
			if(priority == eUIPriority.Pf_Ui_Priority_1) {
				HideOtherUI(curPeekUI.uiName);
			}
		}

		stStackUI stackUI = new stStackUI();
		stackUI.uiName = uiName;

		// The top-menu mode is updated only when a new entry is pushed; the early returns above
		// leave it as it was.
		m_stackUI.Push(stackUI);

		SetTopMenuModeChange(uiName);

		return;
	}

	//Stack UI를 삭제(ResultUI에서 사용하기 위해 추가)
	public void RemoveStackUI(eUIName uiName) {
		// Rebuilds the stack without any entry named uiName. ToArray is top first, so pushing from
		// the last index back to 0 restores the original order: C, B, A with B removed becomes C,
		// A. The screen object itself is neither hidden nor destroyed.
		if(m_stackUI.Count == 0) {
			return;
		}

		stStackUI[] arrStackUI = m_stackUI.ToArray();
		m_stackUI.Clear();

		for(int i = arrStackUI.Length - 1 ; i >= 0 ; --i) {

			if(arrStackUI[i].uiName != uiName) {
				m_stackUI.Push(arrStackUI[i]);
			}
		}
	}

	/// <summary>
	/// Back navigation. The popped screen is deactivated but stays cached, so ShowStackUI can bring
	/// it back without a reload. The lobby is pushed straight back, so with the lobby on top the
	/// stack is unchanged and the lobby is shown again.
	/// </summary>
	public void Next() {
		if(m_stackUI.Count > 0) {
			stStackUI CurPeekUI = m_stackUI.Pop();

			if(CurPeekUI.uiName == eUIName.Pf_Ui_Lobby) {
				m_stackUI.Push(CurPeekUI);
			}
			else {
				HideOtherUI(CurPeekUI.uiName);
			}
		}

		// The new top gets its top-menu mode and, if cached, is reactivated and its stored
		// CB_Complete runs again with the stored parameters, so callbacks passed to ShowStackUI
		// must tolerate being called more than once.
		if(m_stackUI.Count > 0) {
			stStackUI curPeekUI = m_stackUI.Peek();
			eUIName curUIName = curPeekUI.uiName;

			SetTopMenuModeChange(curUIName);


			if(m_dicLoadUI.ContainsKey(curUIName)) {
				//메모리에 로드된 UI가 있을 경우
				stLoadUIInfo stLoadUIInfo = m_dicLoadUI[curUIName];
				GameObject groupUIObject = stLoadUIInfo.m_UIObject;
				if(groupUIObject != null && groupUIObject.activeSelf == false)
					groupUIObject.SetActive(true);

				if(stLoadUIInfo.CB_Complete != null)
					stLoadUIInfo.CB_Complete(groupUIObject, stLoadUIInfo.arrParams);
			}
			// Returning to the lobby runs ShortCutManager.ExecuteCB.
			if(curUIName == eUIName.Pf_Ui_Lobby) {
				BaseManager<ShortCutManager>.Instance.ExecuteCB();
			}
		}
	}

	/// <summary>
	/// Removes every listed name from the stack first, leaving their objects as they are, then acts
	/// like Next on what remains, except that the new top is activated unconditionally and
	/// ShortCutManager is not called. Example: stack D, C, B, A with NextSkipUI(C) rebuilds D, B,
	/// A, pops and deactivates D, and B becomes top.
	/// </summary>
	public void NextSkipUI(params eUIName[] arrUIName) {
		stStackUI[] arrStackUI = m_stackUI.ToArray();
		m_stackUI.Clear();
		for(int i = arrStackUI.Length - 1 ; i >= 0 ; --i) {
			bool bPush = true;
			for(int j = 0 ; j < arrUIName.Length ; j++) {
				if(arrStackUI[i].uiName == arrUIName[j]) {
					bPush = false;
					break;
				}
			}
			if(bPush) {
				m_stackUI.Push(arrStackUI[i]);
			}
		}

		if(m_stackUI.Count > 0) {
			stStackUI CurPeekUI = m_stackUI.Pop();

			if(CurPeekUI.uiName == eUIName.Pf_Ui_Lobby) {
				m_stackUI.Push(CurPeekUI);
			}
			else {
				HideOtherUI(CurPeekUI.uiName);
			}
		}

		if(m_stackUI.Count > 0) {
			stStackUI curPeekUI = m_stackUI.Peek();
			eUIName curUIName = curPeekUI.uiName;

			SetTopMenuModeChange(curUIName);


			if(m_dicLoadUI.ContainsKey(curUIName)) {
				//메모리에 로드된 UI가 있을 경우
				stLoadUIInfo stLoadUIInfo = m_dicLoadUI[curUIName];
				GameObject groupUIObject = stLoadUIInfo.m_UIObject;
				if(groupUIObject != null)
					groupUIObject.SetActive(true);

				if(stLoadUIInfo.CB_Complete != null)
					stLoadUIInfo.CB_Complete(groupUIObject, stLoadUIInfo.arrParams);
			}
		}
	}

	public bool IsStackUIEmpty() {
		if(m_stackUI.Count == 0) {
			return true;
		}
		else {
			return false;
		}
	}

	/// <summary>
	/// Throws NullReferenceException on an empty stack; PopStackUI below does no check and lets
	/// Stack.Pop throw InvalidOperationException instead.
	/// </summary>
	public stStackUI PeekStackUI() {
		if((null == m_stackUI) || (m_stackUI.Count <= 0)) {
			throw new System.NullReferenceException();
		}

		return m_stackUI.Peek();
	}

	public stStackUI PopStackUI() {
		return m_stackUI.Pop();
	}

	/// <summary>
	/// Chooses the top-menu back behaviour for the screen now on top. The first group switches to
	/// account-info mode, the second leaves the menu untouched, the two panel cases route the back
	/// button to their own handler when cached, and any other screen gets back mode bound to Next,
	/// so pressing back pops the stack.
	/// </summary>
	public void SetTopMenuModeChange(eUIName uiName) {
		switch(uiName) {
			case eUIName.Pf_Ui_PopupBase:
			case eUIName.Pf_Ui_StageInfo_BasePanel:
			case eUIName.Pf_Gui_MessageBox_OK:
			case eUIName.Pf_Gui_MessageBox_OKCANCEL:
			case eUIName.Pf_Ui_Chat_Administrator:
			case eUIName.Pf_Ui_Lobby:
			case eUIName.Pf_Ui_UserInfo:
				SetAccountInfoMode();
				break;
			case eUIName.Pf_Ui_HotTimePopup:
			case eUIName.Pf_Ui_Option:
			case eUIName.Pf_Ui_Represent_Change:
			case eUIName.Pf_Ui_Popup_Total_Help_Page:
			case eUIName.Pf_Popup_Message:
			case eUIName.Pf_Ui_Not_Enough_Wealth_Popup:
			case eUIName.Pf_App_ExitDialog:
				break;
			case eUIName.Pf_Ui_ModeList:
				if(m_dicLoadUI.ContainsKey(uiName)) {
					stLoadUIInfo stLoadUIInfo = m_dicLoadUI[uiName];
					GameObject groupUIObject = stLoadUIInfo.m_UIObject;
					if(groupUIObject != null) {
						UI_ModeList_EventHandler ModeList = groupUIObject.GetComponent<UI_ModeList_EventHandler>();
						if(ModeList != null) {
							BaseManager<UIManager>.Instance.SetBackButtonMode(ModeList.OnClick_BackButton);
						}
					}
				}
				break;
			case eUIName.Pf_Ui_TroopDetail_BasePanel:
				if(m_dicLoadUI.ContainsKey(uiName)) {
					stLoadUIInfo stLoadUIInfo = m_dicLoadUI[uiName];
					GameObject groupUIObject = stLoadUIInfo.m_UIObject;
					if(groupUIObject != null) {
						TroopDetail_BasePanel_EventHandler Troop = groupUIObject.GetComponent<TroopDetail_BasePanel_EventHandler>();
						if(Troop != null) {
							BaseManager<UIManager>.Instance.SetBackButtonMode(Troop.OnClick_BackButton);
						}
					}
				}
				break;
			default:
				SetBackButtonMode(this.Next);
				break;
		}
	}

	/// <summary>
	/// Only deactivates; the entry remains in m_dicLoadUI. HideUI, by contrast, destroys the object
	/// and drops the entry.
	/// </summary>
	public void HideOtherUI(eUIName uiName) {

		if(m_dicLoadUI.ContainsKey(uiName)) {
			//메모리에 로드된 UI가 있을 경우
			stLoadUIInfo stLoadUIInfo = m_dicLoadUI[uiName];
			GameObject groupUIObject = stLoadUIInfo.m_UIObject;
			if(groupUIObject != null)
				groupUIObject.SetActive(false);
		}
	}

	//해당 UI를 제외한 모든 UI를 숨김
	private void _HideOtherAllUI(eUIName exceptUIName) {
		// Deactivates every cached screen except exceptUIName and entries flagged m_bExceptUI.
		foreach(KeyValuePair<eUIName, stLoadUIInfo> stLoadUIInfo in m_dicLoadUI) {
			if(stLoadUIInfo.Key == exceptUIName)
				continue;

			if(stLoadUIInfo.Value.m_bExceptUI) {
				continue;
			}

			GameObject groupUIObject = stLoadUIInfo.Value.m_UIObject;
			if(groupUIObject != null) {
				groupUIObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Destroys the cached instance and removes its entry, so the next ShowStackUI for this name
	/// reloads it; the stack is not touched here.
	/// </summary>
	public void HideUI(eUIName uiName) {
		if(m_dicLoadUI.ContainsKey(uiName) == false) {
			return;
		}

		//메모리에 로드된 UI가 있을 경우
		stLoadUIInfo stLoadUIInfo = m_dicLoadUI[uiName];
		if(stLoadUIInfo.m_UIObject != null) {
			NGUITools.Destroy(stLoadUIInfo.m_UIObject);
		}
		m_dicLoadUI.Remove(uiName);



	}

	/// <summary>
	/// Set only by MakeNewLoadingUI; until it completes, the loading-screen methods below return
	/// without effect.
	/// </summary>
	private LoadingUI_EventHandler m_LoadingUI = null;
	/// <summary>
	/// Polls IsDone once per end of frame, then unloads the bundle before instantiating, since the
	/// prefab reference has already been taken. The instance is created at the scene root, kept
	/// across scene loads and discarded when it lacks LoadingUI_EventHandler.
	/// </summary>
	public IEnumerator MakeNewLoadingUI() {
		AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("ui_data", "LoadingUI", typeof(GameObject));
		if(operation == null) {
			AssetBundleManager.UnloadAssetBundle("ui_data");
			yield break;
		}

		while (operation.IsDone() == false) {
			yield return new WaitForEndOfFrame();
		}

		GameObject uiObject = operation.GetAsset<GameObject>();

		AssetBundleManager.UnloadAssetBundle("ui_data");

		if(uiObject == null) {
			yield break;
		}

		uiObject = NGUITools.AddChild(null, uiObject);
		if(uiObject != null) {
			m_LoadingUI = uiObject.GetComponent<LoadingUI_EventHandler>();
			if(m_LoadingUI == null) {
				GameObject.Destroy(uiObject);
				yield break;
			}

			m_LoadingUI.TurnOffCamera();

			GameObject.DontDestroyOnLoad(uiObject);
			CLEAN_TARGET.Add(uiObject);
		}
	}

	public void ShowLoadingUI() {
		if(m_LoadingUI == null) {
			return;
		}

		m_LoadingUI.ShowLoadingUI();
	}

	public void HideLoadingUI() {
		if(m_LoadingUI == null) {
			return;
		}
		m_LoadingUI.HideLoadingUI();
	}

	public void SetLoadingUIValue(float fProgressValue = 0.0f) {
		if(m_LoadingUI == null) {
			return;
		}
		m_LoadingUI.SetProgressValue(fProgressValue);
	}

	public void SetLoadingMessage(string strMessage) {
		if(m_LoadingUI == null || m_LoadingUI.LOADING_DESC == null) {
			return;
		}
		m_LoadingUI.LOADING_DESC.text = string.Empty;
	}

	/// <summary>
	/// The callbacks travel as paramData[0] inside a boxed stMessageBoxDataInfo, which
	/// OnLoadDisconnectPopup unboxes with an as-cast to the nullable type; a missing or different
	/// value leaves the callbacks unset but the popup is still shown.
	/// </summary>
	public void ShowServerDisconnectPopup(Action okCallback, Action cancleCallBack) {

		stMessageBoxDataInfo stMessageBox = new stMessageBoxDataInfo();

		stMessageBox.OkFunction = okCallback;
		stMessageBox.CancelFunction = cancleCallBack;

		ShowIngameUI(eUIName.Pf_UI_Server_Disconnect_Popup, OnLoadDisconnectPopup, stMessageBox);
	}

	private void OnLoadDisconnectPopup(GameObject uiObject, System.Object[] paramData) {
		if(uiObject == null) {
			return;
		}

		var disConnect = uiObject.GetComponent<UI_ServerDisconnect_Popup>();
		if(disConnect == null) {
			return;
		}
		stMessageBoxDataInfo? stMessageBox = null;
		if(paramData != null && paramData.Length > 0)
			stMessageBox = paramData[0] as stMessageBoxDataInfo?;

		if(stMessageBox != null)
			disConnect.SetCallBack(stMessageBox.Value.OkFunction, stMessageBox.Value.CancelFunction);

		uiObject.SetActive(true);
	}

	//해당 팝업 메세지가 보여지다가 닫힐 경우 target과 임의로 지정한 임의의 Stirng Method가 호출 됨.
	//ex) target.method();
	public void ShowMessageBox_OK(string strTitle, string strText, MonoBehaviour target = null, string strOKMethod = "", bool isDontDestroy = false) {
		stMessageBoxDataInfo stMessageBox = new stMessageBoxDataInfo();
		stMessageBox.strTitle = strTitle;
		stMessageBox.strText = strText;
		stMessageBox.target = target;
		stMessageBox.strOKMethod = strOKMethod;
		// Cancel is bound to the OK method name too, so closing the box either way calls
		// strOKMethod on target.
		stMessageBox.strCancelMethod = strOKMethod;
		stMessageBox.OkFunction = null;
		stMessageBox.CancelFunction = null;

		// The target is closed through UIGateKeeper now and reopened by _MessageBoxLoad once the
		// box has loaded.
		if(target != null) {
			UIGateKeeper.Close(target);
		}

		// isDontDestroy becomes paramData[1] and is read back in _MessageBoxLoad.
		ShowIngameUI(eUIName.Pf_Gui_MessageBox_OK, _MessageBoxLoad, stMessageBox, isDontDestroy);
	}

	//해당 팝업 메세지가 보여지다가 닫힐 경우 target과 임의로 지정한 임의의 Stirng Method가 호출 됨.
	//ex) target.method();
	public void ShowMessageBox_OKCancel(string strTitle, string strText, MonoBehaviour target = null, string strOKMethod = "", string strCancelMethod = "", bool isDontDestroy = false) {

		stMessageBoxDataInfo stMessageBox = new stMessageBoxDataInfo();
		stMessageBox.strTitle = strTitle;
		stMessageBox.strText = strText;
		stMessageBox.target = target;
		stMessageBox.strOKMethod = strOKMethod;
		stMessageBox.strCancelMethod = strCancelMethod;
		stMessageBox.OkFunction = null;
		stMessageBox.CancelFunction = null;

		if(target != null) {
			UIGateKeeper.Close(target);
		}

		ShowIngameUI(eUIName.Pf_Gui_MessageBox_OKCANCEL, _MessageBoxLoad, stMessageBox, isDontDestroy);
	}

	public void ShowMessageBox_OKCancel(string strTitle, string strText, Action OkFunction, Action CancelFuntion, bool isDontDestroy = false) {

		stMessageBoxDataInfo stMessageBox = new stMessageBoxDataInfo();
		stMessageBox.strTitle = strTitle;
		stMessageBox.strText = strText;
		stMessageBox.target = null;
		stMessageBox.strOKMethod = string.Empty;
		stMessageBox.strCancelMethod = string.Empty;
		stMessageBox.OkFunction = OkFunction;
		stMessageBox.CancelFunction = CancelFuntion;

		ShowIngameUI(eUIName.Pf_Gui_MessageBox_OKCANCEL, _MessageBoxLoad, stMessageBox, isDontDestroy);
	}

	public void ShowMessageBox_OK_CustomMethod(string strTitle, string strText, Action OkFunction, bool isDontDestroy = false) {
		stMessageBoxDataInfo stMessageBox = new stMessageBoxDataInfo();
		stMessageBox.strTitle = strTitle;
		stMessageBox.strText = strText;
		stMessageBox.target = null;
		stMessageBox.strOKMethod = string.Empty;
		stMessageBox.OkFunction = OkFunction;

		ShowIngameUI(eUIName.Pf_Gui_MessageBox_OK, _MessageBoxLoad, stMessageBox, isDontDestroy);
	}

	/// <summary>
	/// Configures a box created by one of the ShowMessageBox methods. A non-null target selects the
	/// string-method wiring, otherwise the Action delegates are used; both buttons close the box on
	/// click.
	/// </summary>
	private void _MessageBoxLoad(GameObject uiObject, System.Object[] paramData) {
		MessageBox_EventHandler messageBoxEventHandler = uiObject.GetComponent<MessageBox_EventHandler>();
		if(messageBoxEventHandler == null) {
			return;
		}

		stMessageBoxDataInfo? stMessageBox = null;
		if(paramData != null && paramData.Length > 0)
			stMessageBox = paramData[0] as stMessageBoxDataInfo?;


		if(stMessageBox != null) {
			messageBoxEventHandler.SetTitle(stMessageBox.Value.strTitle);
			messageBoxEventHandler.SetText(stMessageBox.Value.strText);

			if(stMessageBox.Value.target != null) {
				//메시지 박스 종료 시 호출되는 파라메터는 Override가 되므로 setting해 줄 필요가 없음.
				//대신 OK/Cancel 판단은 asBoolen_prmA에 넣어주면 됨.
				messageBoxEventHandler.OKButtonEvent(stMessageBox.Value.target, stMessageBox.Value.strOKMethod, true, eMessageBoxExitMode.OnClickDestroy);
				messageBoxEventHandler.CancelButtonEvent(stMessageBox.Value.target, stMessageBox.Value.strCancelMethod, true, eMessageBoxExitMode.OnClickDestroy);

				UIGateKeeper.Open(stMessageBox.Value.target);
			}
			else {
				messageBoxEventHandler.OKButtonEvent(stMessageBox.Value.OkFunction, true, eMessageBoxExitMode.OnClickDestroy);
				messageBoxEventHandler.CancelButtonEvent(stMessageBox.Value.CancelFunction, true, eMessageBoxExitMode.OnClickDestroy);
			}
		}

		//DontDestroyOnlOad 설정
		if(paramData != null && paramData.Length > 1) {
			try {
				bool isDontDestroy = (bool)paramData[1];
				if(isDontDestroy) {
					GameObject.DontDestroyOnLoad(uiObject);
				}
			}
			catch(Exception) {
			}
		}

		uiObject.SetActive(true);
	}

	/// <summary>
	/// Delegate equality compares target and method, so the same method on the same instance is
	/// registered once.
	/// </summary>
	public void AddGoodsUpdateCallback(UICallbackMethod callbackMethod) {
		if(!m_listGoodsCallbackMethod.Contains(callbackMethod)) {
			m_listGoodsCallbackMethod.Add(callbackMethod);
		}
	}

	public void RemoveGoodsUpdateCallback(UICallbackMethod callbackMethod) {
		if(m_listGoodsCallbackMethod.Contains(callbackMethod)) {
			m_listGoodsCallbackMethod.Remove(callbackMethod);
		}
	}

	public void ClearGoodsUpdateCallback() {
		if(m_listGoodsCallbackMethod != null) {
			m_listGoodsCallbackMethod.Clear();
		}
	}

	/// <summary>
	/// Count is read on every pass, so callbacks added during the loop are called in the same
	/// refresh.
	/// </summary>
	public void RefreshGoods() {
		for(int i = 0 ; i < m_listGoodsCallbackMethod.Count ; ++i) {
			UICallbackMethod funcDelegate = m_listGoodsCallbackMethod[i];
			if(funcDelegate != null) {
				funcDelegate();
			}
		}
	}

	public GameObject GetOtherUI(eUIName uiName) {
		GameObject returnGameObject = null;

		if(!m_dicLoadUI.ContainsKey(uiName)) {
			return returnGameObject;
		}

		returnGameObject = m_dicLoadUI[uiName].m_UIObject;

		return returnGameObject;
	}

	/// <summary>
	/// Replaces any child already stored under nKey: the old object is destroyed and its key
	/// removed, then a new instance of objPrefab is created under transformPos and stored. Null
	/// transformPos or objPrefab returns null and leaves the dictionary untouched.
	/// GameObject.Destroy takes effect at the end of the frame, so the old child still exists until
	/// then.
	/// </summary>
	public GameObject AttachUI(Transform transformPos, GameObject objPrefab, ref Dictionary<string, GameObject> UIDictionary, string nKey) {
		if(transformPos == null) {
			return null;
		}

		if(objPrefab == null) {
			return null;
		}

		GameObject objChild = null;
		if(UIDictionary.TryGetValue(nKey, out objChild)) {
			GameObject.Destroy(objChild);
			objChild = null;
			UIDictionary.Remove(nKey);
		}

		objChild = NGUITools.AddChild(transformPos.gameObject, objPrefab);
		UIDictionary.Add(nKey, objChild);

		return objChild;
	}

	/// <summary>
	/// Same steps as the string-keyed overload, for int keys.
	/// </summary>
	public GameObject AttachUI(Transform transformPos, GameObject objPrefab, ref Dictionary<int, GameObject> UIDictionary, int nKey) {
		if(transformPos == null) {
			return null;
		}

		if(objPrefab == null) {
			return null;
		}

		GameObject objChild = null;
		if(UIDictionary.TryGetValue(nKey, out objChild)) {
			GameObject.Destroy(objChild);
			objChild = null;
			UIDictionary.Remove(nKey);
		}

		objChild = NGUITools.AddChild(transformPos.gameObject, objPrefab);
		UIDictionary.Add(nKey, objChild);

		return objChild;
	}

	public void DetachUI(ref Dictionary<int, GameObject> UIDictionary, int nKey) {
		GameObject objChild = null;
		if(UIDictionary.TryGetValue(nKey, out objChild)) {
			GameObject.Destroy(objChild);
			objChild = null;
			UIDictionary.Remove(nKey);
		}
	}

	public void InitStatAnimation(UILabel uiLabel) {
		AnimatedStat_EventHandler animatedStat = uiLabel.gameObject.GetComponent<AnimatedStat_EventHandler>();
		if(animatedStat == null) {
			return;
		}
		animatedStat.InitAnimation();
	}

	public void RefreshAllCharacterInstanceData() {
		// Re-runs RefreshFactor on each main character instance of the local user.
		List<CharacterInstanceData> mainCharInstance = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetMainCharacterList(false);
		if(mainCharInstance != null) {
			foreach(CharacterInstanceData aNode in mainCharInstance) {
				aNode.RefreshFactor();
			}
		}
	}

	public void OpenContentsOpenUI(List<ContentsInfoData> listContentsInfo, Action callBack = null, System.Object callObject = null) {
		StartCoroutine(_OpenContentsOpenUI(listContentsInfo, callBack, callObject));
	}

	public void OpenMissionRewardUI(IEnumerable<ItemInstanceInfo> immediatelylistItemInstanceInfo, IEnumerable<ItemInstanceInfo> sendPostBoxlistItemInstanceInfo = null, Action callback = null) {
		StartCoroutine(_OpenMissionRewardUI(immediatelylistItemInstanceInfo, sendPostBoxlistItemInstanceInfo, callback));
	}

	public void OpenRewarAllReciveUI(List<ItemInstanceInfo> immediatelylistItemInstanceInfo, Action callback = null) {
		StartCoroutine(_OpenRewardAllReciveUI(immediatelylistItemInstanceInfo, callback));
	}

	/// <summary>
	/// Polls IsDone every end of frame, instantiates the reward prefab at the scene root and hands
	/// it the item lists and callback; the bundle is unloaded after instantiation. The two
	/// coroutines below follow the same steps with their own prefab and handler.
	/// </summary>
	private IEnumerator _OpenMissionRewardUI(IEnumerable<ItemInstanceInfo> immediatelylistItemInstanceInfo, IEnumerable<ItemInstanceInfo> sendPostBoxlistItemInstanceInfo = null, Action callback = null) {
		AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("ui_data", eUIName.Pf_Reward_result_a.ToString(), typeof(GameObject));
		while(operation.IsDone() == false) {
			yield return new WaitForEndOfFrame();
		}

		GameObject data = operation.GetAsset<GameObject>();

		GameObject addObject = NGUITools.AddChild(null, data);
		if(addObject != null) {
			UI_Mission_Reward_EventHandler uiReward = addObject.GetComponent<UI_Mission_Reward_EventHandler>();
			if(uiReward != null) {
				uiReward.SetItemInstanceList(immediatelylistItemInstanceInfo, sendPostBoxlistItemInstanceInfo, callback);
			}

		}

		AssetBundleManager.UnloadAssetBundle("ui_data");
	}

	private IEnumerator _OpenRewardAllReciveUI(List<ItemInstanceInfo> immediatelylistItemInstanceInfo, Action callback = null) {
		AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("ui_data", eUIName.Pf_Reward_All_Recive_result.ToString(), typeof(GameObject));
		while(operation.IsDone() == false) {
			yield return new WaitForEndOfFrame();
		}

		GameObject data = operation.GetAsset<GameObject>();

		GameObject addObject = NGUITools.AddChild(null, data);
		if(addObject != null) {
			UI_Reward_All_Recive_Result_EventHandler uiReward = addObject.GetComponent<UI_Reward_All_Recive_Result_EventHandler>();
			if(uiReward != null) {
				uiReward.Init(immediatelylistItemInstanceInfo, callback);
			}
		}

		AssetBundleManager.UnloadAssetBundle("ui_data");
	}

	private IEnumerator _OpenContentsOpenUI(List<ContentsInfoData> listContentsInfo, Action callBack = null, System.Object callObject = null) {
		AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("ui_data", eUIName.Pf_Ui_MainEvent_Popup_a.ToString(), typeof(GameObject));
		while(operation.IsDone() == false) {
			yield return new WaitForEndOfFrame();
		}

		GameObject data = operation.GetAsset<GameObject>();

		GameObject addObject = NGUITools.AddChild(null, data);
		if(addObject != null) {
			UI_ContentsOpen_EventHandler uiContentsOpen = addObject.GetComponent<UI_ContentsOpen_EventHandler>();
			if(uiContentsOpen != null) {
				uiContentsOpen.LIST_CONTENTS_INFO_DATA = listContentsInfo;
				uiContentsOpen.m_CallBack = callBack;
				if(callObject != null) {
					// Only a GameResult_Base_EventHandler caller is linked: its repeat button is
					// hooked to the popup's repeat object and countdown label, and the popup keeps
					// a reference back to it.
					GameResult_Base_EventHandler cObjectResult = callObject as GameResult_Base_EventHandler;
					if(cObjectResult != null) {
						cObjectResult.HookRepeatButton(uiContentsOpen.RepeatObject, uiContentsOpen.RepeatCountDownLabel);
						uiContentsOpen.CallerResultUI = cObjectResult;
					}
				}
			}
		}

		AssetBundleManager.UnloadAssetBundle("ui_data");
	}

	/// <summary>
	/// Returns true in tool mode. Otherwise true only when nSkillIndex equals the integer stored
	/// under LANLEFEN_SKILL for the local user's current main character, and false when that
	/// character or its skill data is missing.
	/// </summary>
	public bool CheckComboSkill(int nSkillIndex) {
		if(TOOL_MODE) {
			return true;
		}

		//Input
		GameCharacter mainCharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
		if(mainCharacter == null || mainCharacter.CharacterSkillNodeData == null) {
			return false;
		}

		int nCurrentSkillIndex = mainCharacter.CharacterSkillNodeData.GetInteger(eCharacterSkillProperty.LANLEFEN_SKILL);
		if(nSkillIndex == nCurrentSkillIndex) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Core loader for ShowStackUI, ShowIngameUI and the popup helpers. It sets LOADING_ASSET,
	/// shows the mini loading indicator, ensures the priority root exists, instantiates the screen
	/// under it, caches it when bAdd is true, runs the callback, then clears the loading state and
	/// reopens the gate. The callback is invoked only when the screen object was created.
	/// </summary>
	private IEnumerator _MakeLateUI(eUIName uiName, eUIPriority priority, bool bAdd, CB_UILoadComplete callback, params System.Object[] paramData) {
		// Exception 처리
		UIGateKeeper.UI_LoadingClose(uiName);

		LOADING_ASSET = true;
		BaseManager<MiniLoadingManager>.Instance.Show_UI_MiniLoading(uiName);

		GameObject uiObject = null;

		GameObject parentUI = null;

		// The root prefab is named after the priority enum value (format "F" yields its name);
		// each root is instantiated once per priority and reused afterwards.
		if(m_dicPriorityObject.ContainsKey(priority) == false) {
			AssetBundleLoadAssetOperation parentOperation = AssetBundleManager.LoadAssetAsync("ui_data", priority.ToString("F"), typeof(GameObject));
			if(parentOperation == null) {
				Debug.FabricLog("ui_data assetbundle is null [" + priority.ToString("F") + "]");
				// This early exit skips the end of the method, so the loading state, the mini
				// loading indicator and the input gate are released here.
				BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.UI, uiName.ToString());
				LOADING_ASSET = false;
				UIGateKeeper.UI_LoadingOpen(uiName);
				yield break;
			}
			yield return parentOperation;

			GameObject prefabParent = parentOperation.GetAsset<GameObject>();
			if(prefabParent != null) {
				// Checked again after the yield: another _MakeLateUI for the same priority may
				// have created the root meanwhile, and reusing it avoids a second root.
				if(m_dicPriorityObject.ContainsKey(priority)) {
					parentUI = m_dicPriorityObject[priority];
				}
				else {
					parentUI = (GameObject)GameObject.Instantiate(prefabParent);
					if(parentUI != null) {
						GameObject.DontDestroyOnLoad(parentUI);
						m_dicPriorityObject.Add(priority, parentUI);

						// The priority-1 camera is exposed through Priority1_Camera.
						if(priority == eUIPriority.Pf_Ui_Priority_1) {
							Priority1_Camera = parentUI.GetComponentInChildren<Camera>();
						}
					}
				}
			}
			AssetBundleManager.UnloadAssetBundle("ui_data");
		}
		else {
			parentUI = m_dicPriorityObject[priority];
		}

		AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("ui_data", uiName.ToString(), typeof(GameObject));
		if(operation != null) {
			yield return operation;

			uiObject = operation.GetAsset<GameObject>();
			if(uiObject != null) {
				// A prefab carrying its own UIRoot is created at the scene root instead of under
				// the priority root, and therefore skips FirstUICameraSet further down.
				UIRoot uiRoot = uiObject.GetComponentInChildren<UIRoot>();
				if(uiRoot != null) {
					parentUI = null;
				}

				//UIRoot를 가진 오브젝트인 경우 parent가 없도록
				uiObject = NGUITools.AddChild(parentUI, uiObject);
			}
			AssetBundleManager.UnloadAssetBundle("ui_data");
		}

		if(uiObject != null) {

			// Only parentless objects go to DontDestroyOnLoad, which acts on root objects;
			// parented ones persist with their priority root. Assigning through the indexer
			// overwrites an existing entry for the same name.
			if(bAdd) {

				if(uiObject.transform.parent == null)
					GameObject.DontDestroyOnLoad(uiObject);

				CLEAN_TARGET.Add(uiObject);

				var stLoadUIInfo = new stLoadUIInfo();
				stLoadUIInfo.m_UIObject = uiObject;

				if(uiName == eUIName.Pf_Ui_TopMenu) {
					stLoadUIInfo.m_bExceptUI = true;
				}
				else {
					stLoadUIInfo.m_bExceptUI = false;
				}

				stLoadUIInfo.CB_Complete = callback;
				stLoadUIInfo.arrParams = paramData;
				m_dicLoadUI[uiName] = stLoadUIInfo;
			}

			// Anchors of a parented screen are pointed at the priority root's camera before the
			// callback runs, so the callback sees them configured.
			if(parentUI != null) {
				FirstUICameraSet(uiObject);
			}

			if(callback != null) {
				callback.Invoke(uiObject, paramData);
			}

			BaseManager<PromotionManager>.Instance.ShowPromotionPopup(PromotionStartType_Key.PROMOTION_START_UI_OPEN, uiName);
		}

		// Reached after both a successful and a failed asset load, so on this path the loading
		// flag, indicator and gate are released either way.
		BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.UI, uiName.ToString());

		LOADING_ASSET = false;

		UIGateKeeper.UI_LoadingOpen(uiName);

	}

	public void UnCheckedToggle() {

		if(UIToggle.GetActiveToggle(1106) != null) {
			UIToggle.GetActiveToggle(1106).value = false;

			if(GAME_GUI == null) {
				return;
			}
		}
	}

	public void OrthographicCameraSizeSet(Camera _Cam, float fTime, float fSize) {
		StartCoroutine(_OrthographicCameraSizeSet(_Cam, fTime, fSize));
	}

	/// <summary>
	/// Interpolates orthographicSize from its starting value to fSize over fTime seconds using
	/// Time.smoothDeltaTime, clamping elapsed time so the last step lands exactly on fSize.
	/// Example: start 5, fSize 3, fTime 1 and elapsed 0.5 gives Lerp(5, 3, 0.5) = 4. With fTime
	/// zero or less the loop never runs and the size is unchanged.
	/// </summary>
	private IEnumerator _OrthographicCameraSizeSet(Camera _Cam, float fTime, float fSize) {
		float fElapsedTime = 0.0f;

		if(_Cam == null) {
			yield break;
		}

		if(_Cam != null) {
			float OriginSize = _Cam.orthographicSize;

			while(fElapsedTime < fTime) {
				fElapsedTime += Time.smoothDeltaTime;
				if(fElapsedTime > fTime) {
					fElapsedTime = fTime;
				}
				_Cam.orthographicSize = Mathf.Lerp(OriginSize, fSize, fElapsedTime / fTime);

				yield return new WaitForEndOfFrame();
			}

		}
		yield return null;
	}

	/// <summary>
	/// Preloads the hero panel into the cache inactive, so a later ShowStackUI for it takes the
	/// cached branch and only activates it. DataLoader is tried first and the asset bundle only
	/// when that returns null.
	/// </summary>
	public IEnumerator MakeUI() {
		//hero_basepanel을 Load하다가 time over가 발생하면 Hero_Basepanel 팝업이 2개가 Load됨.
		string uiName = eUIName.Pf_Ui_Hero_BasePanel_2D.ToString();
		GameObject uiObject = DataLoader.LoadGameObjectInstantiate(uiName);
		if(uiObject == null) {
			AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("ui_data", uiName, typeof(GameObject));
			//hero_basepanel이 두번 Load되어 중복 탐색을 방지하기 위해 System.Enum.Parse()를 수행하기 전에
			//위치 변경.
			if(operation != null) {
				yield return operation;

				uiObject = operation.GetAsset<GameObject>();

				if(uiObject != null) {
					uiObject = (GameObject)GameObject.Instantiate(uiObject);
				}
			}
		}

		if(uiObject != null) {
			HavanaGlobal.ReAllocShader(uiObject);

			uiObject.SetActive(false);
			GameObject.DontDestroyOnLoad(uiObject);
			CLEAN_TARGET.Add(uiObject);

			try {
				var stLoadUIInfo = new stLoadUIInfo();
				stLoadUIInfo.m_UIObject = uiObject;

				// The enum name is parsed back from the same string. Dictionary.Add throws when
				// this name is already cached, and the catch then leaves the existing entry in
				// place.
				var eUIName = (eUIName)System.Enum.Parse(typeof(eUIName), uiName);
				if(eUIName == eUIName.Pf_Ui_TopMenu) {
					stLoadUIInfo.m_bExceptUI = true;
				}
				else {
					stLoadUIInfo.m_bExceptUI = false;
				}
				m_dicLoadUI.Add(eUIName, stLoadUIInfo);
			}
			catch(Exception) {
			}
		}
	}

	/// <summary>
	/// Swaps the callback and parameters stored for a cached screen, which Next and NextSkipUI
	/// invoke when it becomes top again; does nothing when the screen is not cached.
	/// </summary>
	public void SetStackUI_CBMethod(eUIName uiName, CB_UILoadComplete uiComplete_CB = null, params System.Object[] paramData) {
		if(!m_dicLoadUI.ContainsKey(uiName)) {
			return;
		}

		stLoadUIInfo stLoadUIInfo = m_dicLoadUI[uiName];
		stLoadUIInfo.CB_Complete = uiComplete_CB;
		stLoadUIInfo.arrParams = paramData;
		m_dicLoadUI[uiName] = stLoadUIInfo;
	}

	public int GetStackUICount() {
		return m_stackUI.Count;
	}

	/// <summary>
	/// Static, so the lock is shared; set by LockInput and read by FixedUpdate.
	/// </summary>
	static bool m_IsInputLocked = false;

	public void OnOkButtonClick_ShutDownMessageBox() {
		Application.Quit();
	}

	/// <summary>
	/// Destroys the priority roots, then clears the stack and cache with bDelete false, leaving the
	/// cached screen objects themselves in the scene, before the base cleanup.
	/// </summary>
	protected override void OnCleanManager() {
		foreach(KeyValuePair<eUIPriority, GameObject> priorityObject in m_dicPriorityObject) {
			if(priorityObject.Value != null) {
				GameObject.Destroy(priorityObject.Value);
			}
		}
		m_dicPriorityObject.Clear();
		ClearStackUI(false);

		base.OnCleanManager();
	}

	public void ShowCloudUI() {
		//GameState가 바뀌는 과정에서만 호출할 것.
		StartCoroutine(_MakeLateUI(eUIName.Pf_Ui_WorldMap_Fadeout, eUIPriority.Pf_Ui_Priority_2, false, CloudControl));
	}

	public void MakeInGameTouchEventArea() {
		// 게임 인터럽트 방지를 위한 예외 추가
		StartCoroutine(_MakeLateUI(eUIName.Pf_UI_TouchEvent, eUIPriority.Pf_Ui_Priority_2, false, null));
	}

	/// <summary>
	/// Destroys the fade object when it lacks UI_FadeOut_Handler, otherwise starts it with Init.
	/// </summary>
	private void CloudControl(GameObject uiObject, System.Object[] paramData) {
		UI_FadeOut_Handler uiFade = uiObject.GetComponent<UI_FadeOut_Handler>();
		if(uiFade == null) {
			//EFF_Disappear_DontDestroyOnLoad에
			//UI_FadeOut_Handler 컴포넌트가 붙어있으므로 문제 발생했을 경우... 해당 오브젝트 Destroy.
			GameObject.Destroy(uiObject);
			return;
		}

		uiFade.Init();
	}

	public void ShowHotTimePopup() {
		ShowIngameUI(eUIName.Pf_Ui_HotTimePopup, HotTimeInit);
	}

	private void HotTimeInit(GameObject uiObject, System.Object[] paramData) {
		if(uiObject == null) {
			return;
		}

		UI_HotTimePopup_Eventhandler hotTimePopup = uiObject.GetComponent<UI_HotTimePopup_Eventhandler>();
		if(hotTimePopup != null) {
			hotTimePopup.Init();
		}
	}

	public void ShowVolatilePopup(string strData, Action endCB = null) {
		if(strData == null) {
			return;
		}

		// The array is passed as the params argument itself, so the callback receives it unchanged
		// as paramData: index 0 is the text and index 1 the end callback.
		StartCoroutine(_MakeLateUI(eUIName.Pf_Ui_StringPopup, eUIPriority.Pf_Ui_Priority_3, false, _SetVolatilePopupData, new System.Object[] { strData, endCB }));
	}

	public void ShowBattleTutorialString(string strData, Action endCB = null) {
		if(strData == null) {
			return;
		}

		StartCoroutine(_MakeLateUI(eUIName.Pf_Ui_BattleTutorial_StringPopup, eUIPriority.Pf_Ui_Priority_3, false, _SetVolatilePopupData, new System.Object[] { strData, endCB }));
	}


	public void ShowIconStringPopup(string strData, int nItemID, int nCount, Action endCB = null) {
		if(strData == null) {
			return;
		}

		// paramData layout is 0 text, 1 item id, 2 count, 3 end callback, the order
		// _SetIconStringPopup reads.
		StartCoroutine(_MakeLateUI(eUIName.Pf_Ui_ChoiceRewardPopup, eUIPriority.Pf_Ui_Priority_3, false, _SetIconStringPopup, new System.Object[] { strData, nItemID, nCount, endCB }));
	}

	/// <summary>
	/// Missing entries fall back to an empty string, zero and a null callback; the int casts unbox
	/// and need the values to be boxed ints. A popup without UI_Flexible_LabelPopup is destroyed.
	/// </summary>
	private void _SetIconStringPopup(GameObject uiObject, System.Object[] paramData) {
		if(uiObject == null) {
			return;
		}

		UI_Flexible_LabelPopup volatilePopup = uiObject.GetComponent<UI_Flexible_LabelPopup>();

		if(volatilePopup == null) {
			Destroy(uiObject);
			return;
		}

		string strData = string.Empty;
		if(paramData != null && paramData.Length > 0) {
			strData = paramData[0] as string;
		}

		int nItemID = 0;
		if(paramData != null && paramData.Length > 1) {
			nItemID = (int)paramData[1];
		}

		int nItemCount = 0;
		if(paramData != null && paramData.Length > 2) {
			nItemCount = (int)paramData[2];
		}

		Action callback = null;
		if(paramData != null && paramData.Length > 3) {
			callback = paramData[3] as Action;
		}


		volatilePopup.SetIcon(nItemID, nItemCount);
		volatilePopup.SetLabel(strData, callback);
	}

	/// <summary>
	/// Reads the text from index 0 and the end callback from index 1; a popup without
	/// UI_Flexible_LabelPopup is destroyed.
	/// </summary>
	private void _SetVolatilePopupData(GameObject uiObject, System.Object[] paramData) {
		if(uiObject == null) {
			return;
		}

		UI_Flexible_LabelPopup volatilePopup = uiObject.GetComponent<UI_Flexible_LabelPopup>();

		if(volatilePopup == null) {
			Destroy(uiObject);
			return;
		}

		string strData = string.Empty;
		if(paramData != null && paramData.Length > 0) {
			strData = paramData[0] as string;
		}

		Action callback = null;
		if(paramData != null && paramData.Length > 1) {
			callback = paramData[1] as Action;
		}

		volatilePopup.SetLabel(strData, callback);
	}

	public void ShowRemainingPopup(string strTitle, string strContent, Action endCB = null) {
		if(strTitle == null || strContent == null) {
			return;
		}

		StartCoroutine(_MakeLateUI(eUIName.Pf_Ui_RemainingStringPopup, eUIPriority.Pf_Ui_Priority_3, false, _SetRemainingPopupData, new System.Object[] { strTitle, strContent, endCB }));
	}

	/// <summary>
	/// Reads title, content and callback from indices 0 to 2, matching ShowRemainingPopup.
	/// </summary>
	private void _SetRemainingPopupData(GameObject uiObject, System.Object[] paramData) {
		if(uiObject == null) {
			return;
		}

		UI_Remaining_LabelPopup remainingPopup = uiObject.GetComponent<UI_Remaining_LabelPopup>();

		if(remainingPopup == null) {
			Destroy(uiObject);
			return;
		}

		string strTitle = string.Empty;
		if(paramData != null && paramData.Length > 0) {
			strTitle = paramData[0] as string;
		}

		string strContent = string.Empty;
		if(paramData != null && paramData.Length > 1) {
			strContent = paramData[1] as string;
		}

		Action callback = null;
		if(paramData != null && paramData.Length > 2) {
			callback = paramData[2] as Action;
		}

		remainingPopup.SetLabel(strTitle, strContent, callback);
	}

	public void MakeInGameClearConditionUI(string strPrefabName) {
		StartCoroutine(_MakeClearConditionUI(strPrefabName));
	}

	/// <summary>
	/// Yields one frame at a time until the asset is ready, then attaches the instance under
	/// GAME_GUI.TopRightAnchorPos, which needs a GameGUI in the scene.
	/// </summary>
	private IEnumerator _MakeClearConditionUI(string strPrefabName) {
		GameObject uiObject = null;

		AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("ui_data", strPrefabName, typeof(GameObject));
		if(operation != null) {
			while(operation.IsDone() == false) {
				yield return null;
			}

			uiObject = operation.GetAsset<GameObject>();
			AssetBundleManager.UnloadAssetBundle("ui_data");
		}

		if(uiObject != null) {
			GameObject clearObject = NGUITools.AddChild(GAME_GUI.TopRightAnchorPos, uiObject);
			if(clearObject != null) {
				GameGUI_ClearCondition_EventHandler clearEventHandler = clearObject.GetComponent<GameGUI_ClearCondition_EventHandler>();
				if(clearEventHandler != null) {
					clearEventHandler.Init();
				}
			}
		}
		yield return null;
	}

	public bool BOSS_EVENT_LOAD { get; set; }

	/// <summary>
	/// Resets BOSS_EVENT_LOAD to false and returns the coroutine, so callers can yield on it or
	/// poll the flag. A null or empty name returns null without starting anything.
	/// </summary>
	public Coroutine MakeBossEvent(string strBossEvent) {
		if(string.IsNullOrEmpty(strBossEvent)) {
			return null;
		}

		BOSS_EVENT_LOAD = false;
		
		return StartCoroutine(_LoadBossEvent(strBossEvent));
	}



	//보스 연출 먼저 읽어놓음
	private IEnumerator _LoadBossEvent(string strBossEvent) {
		GameObject objectBoss = null;
		
		AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("ui_data", strBossEvent, typeof(GameObject));
		if(operation != null) {
			while(operation.IsDone() == false) {
				yield return new WaitForEndOfFrame();
			}

			objectBoss = operation.GetAsset<GameObject>();
		}

		if(objectBoss != null) {
			BossEventObject = (GameObject)GameObject.Instantiate(objectBoss);
			// worldPositionStays is true, so the instance keeps its world position when parented
			// under this manager.
			BossEventObject.transform.SetParent(SelfTransform, true);
			
			AssetBundleManager.UnloadAssetBundle("ui_data");

			if(BossEventObject != null) {
				m_BossEvent = BossEventObject.GetComponent<BossEvent>();
			}
		}

		//이떄 까지 로딩된 정보
		BOSS_EVENT_LOAD = true;
	}

	public GameObject BossEventObject { get; set; }
	private BossEvent m_BossEvent;

	public void ShowBossEvent(GameCharacter character, eCharacterBossEventPlayType eEventType = eCharacterBossEventPlayType.E_BOSS_EVENT_ALL, float fLimitTime = 0) {
		if(m_BossEvent == null) {
			return;
		}

		m_BossEvent.ShowBossEvent(character, eEventType, fLimitTime);
	}

	public bool HasBossEvent() {
		if(m_BossEvent == null) {
			return false;
		}

		return true;
	}

	public void RemoveBossEvent() {
		if(m_BossEvent != null) {
			GameObject.Destroy(m_BossEvent.SelfObject);
		}
	}

	/// <summary>
	/// Sets NGUI's UICamera.ignoreAllEvents and, when locking, clears input axes; FixedUpdate keeps
	/// clearing them every physics step while the lock is on.
	/// </summary>
	public static void LockInput(bool isEnabled) {
		m_IsInputLocked = isEnabled;
		UICamera.ignoreAllEvents = isEnabled;
		if(isEnabled == true) Input.ResetInputAxes();
	}

	void FixedUpdate() {
		if(m_IsInputLocked == true) Input.ResetInputAxes();
	}

	public static void LockUICamera(bool isEnabled) {
		UICamera.CustomignoreAllEvents = isEnabled;
	}

	/// <summary>
	/// Yields on _MakeLateUI, which invokes the lambda before it finishes, so lvlHandler is
	/// assigned by the time the yield returns. If the prefab fails to load or lacks the handler,
	/// lvlHandler stays null and the effect is skipped.
	/// </summary>
	public IEnumerator ShowLevelUPEffect(stLvlEffect stData) {
		UI_LevelUPEffect_Handler lvlHandler = null;
		yield return StartCoroutine(_MakeLateUI(eUIName.Pf_Ui_LevelEffect, eUIPriority.Pf_Ui_Priority_2, false, (uiObject, paramData) => {
			if(uiObject == null) {
				return;
			}
			lvlHandler = uiObject.GetComponent<UI_LevelUPEffect_Handler>();
			if(lvlHandler == null) {
				GameObject.Destroy(uiObject);
			}
			return;
		}));

		if(lvlHandler == null) {
			yield break;
		}

		lvlHandler.SetData(stData);

		yield return StartCoroutine(lvlHandler.ShowEffect());
	}

	// 돌발 레이드 발견 이펙트
	public IEnumerator ShowDiscoverEmergenceRaidEffect() {

		UI_Emergence_Raid_Direction_Eventhandler eventhandler = null;
		yield return StartCoroutine(_MakeLateUI(eUIName.Pf_Ui_Emergence_Raid_direction, eUIPriority.Pf_Ui_Priority_2, false, (uiObject, paramData) => {
			if(uiObject == null) {
				return;
			}
			eventhandler = uiObject.GetComponent<UI_Emergence_Raid_Direction_Eventhandler>();
			if(eventhandler == null) {
				GameObject.Destroy(uiObject);
			}
			return;
		}));

		if(eventhandler == null) {
			yield break;
		}

		eventhandler.Init();

		// Polls each frame until the cancel button has been clicked; the coroutine does not end
		// any other way.
		while(true) {
			if(eventhandler.IsClickCancelButton) {
				yield break;
			}
			yield return null;
		}
	}

	public void ShowItemSlotPopup() {
		BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_NOT_ENOUGH_INVENTORY_SLOT));
	}

	private bool m_bIsShowingDisconnectPopup = false;
	public bool IS_SHOW_DISCONNECT_POPUP {
		get {
			return m_bIsShowingDisconnectPopup;
		}
		set {
			m_bIsShowingDisconnectPopup = value;
		}
	}

	/// <summary>
	/// The flag lets the popup appear once until ReconnectLobbyProcess_OnNetworkManager clears it.
	/// In the title state the OK box calls ResetClient_OnNetworkManager by name on this object for
	/// both buttons, so renaming that method breaks the link; elsewhere the disconnect popup maps
	/// OK to reconnect and cancel to reset.
	/// </summary>
	public void ShowDisconnectedPopup() {
		if(m_bIsShowingDisconnectPopup == false) {
			BaseManager<MiniLoadingManager>.Instance.AllFinishMiniLoading();
			m_bIsShowingDisconnectPopup = true;
			BaseManager<NetworkManager>.Instance.StopReconnectCoutine();
			if(BaseManager<StateManager>.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_TITLE) {
				BaseManager<UIManager>.Instance.ShowMessageBox_OK(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_CONNECT_FAILED_POPUP_TITLE), HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_CONNECT_FAILED_POPUP_CONTENT), this, "ResetClient_OnNetworkManager");
			}
			else {
				BaseManager<UIManager>.Instance.ShowServerDisconnectPopup(ReconnectLobbyProcess_OnNetworkManager, ResetClient_OnNetworkManager);
			}
		}
	}

	/// <summary>
	/// In the title state it retries through MainTitle_EventHandler, or resets the client when that
	/// handler does not exist; otherwise it asks NetworkManager to reconnect.
	/// </summary>
	public void ReconnectLobbyProcess_OnNetworkManager() {
		m_bIsShowingDisconnectPopup = false;
		BaseManager<NetworkManager>.Instance.IsExistDisPopupCaller = false;
		if(BaseManager<StateManager>.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_TITLE) {
			if(MainTitle_EventHandler.instance == null) {
				ResetClient_OnNetworkManager();
				return;
			}
			MainTitle_EventHandler.instance.ResetConnect();
		}
		else
			BaseManager<NetworkManager>.Instance.ReconnectServer();
	}

	public void ResetClient_OnNetworkManager() {
		Debug.ForceLogError("Reset On ResetClient_OnNetworkManager");
		BaseManager<PublisherManager>.Instance.ResetApplication();
	}

	/// <summary>
	/// Assigns the camera found under the screen's parent to every UIAnchor in the screen, inactive
	/// ones included. Expects _uiObject to have a parent; _MakeLateUI calls it only in that case.
	/// The loop stops at the first null entry.
	/// </summary>
	public void FirstUICameraSet(GameObject _uiObject) {
		if(_uiObject == null) {
			return;
		}

		UIAnchor[] anchors = _uiObject.GetComponentsInChildren<UIAnchor>(true);

		Camera parentCamera = _uiObject.transform.parent.GetComponentInChildren<Camera>();

		if(anchors != null && parentCamera != null) {
			for(int i = 0 ; i < anchors.Length ; i++) {
				if(anchors[i] == null) {
					return;
				}
				anchors[i].runOnlyOnce = false;
				anchors[i].uiCamera = parentCamera;
				anchors[i].runOnlyOnce = true;
			}
		}
	}

	readonly string strStarAwakeningName = "Ui_Ingame_MasterStarGrade_Red";
	/// <summary>
	/// Rebuilds the star row: clears the grid and, with isReal false, leaves it empty. The first
	/// nAwakeningRank stars use the awakening sprite. Example: nRank 5 and nAwakeningRank 2 give
	/// stars 0 and 1 awakened, 2 to 4 default, and cell width 13; with nRank 4 the width is 17.
	/// </summary>
	public void SetCharacterStarRank(int nRank, int nAwakeningRank, UIGrid _Grid, GameObject StarPrefab, bool isReal = true) {
		if(_Grid == null || StarPrefab == null) {
			return;
		}

		NGUITools.DestroyChildren(_Grid.transform);

		if(!isReal) {
			return;
		}

		for(int i = 0 ; i < nRank ; i++) {
			GameObject obj = NGUITools.AddChild(_Grid.gameObject, StarPrefab);
			if(nAwakeningRank > 0 && nAwakeningRank - 1 >= i) {
				UISprite StarSprite = obj.GetComponent<UISprite>();
				if(StarSprite != null) {
					StarSprite.spriteName = strStarAwakeningName;
				}
			}
		}

		if(nRank >= 5)
			_Grid.cellWidth = 13.0f;
		else
			_Grid.cellWidth = 17.0f;
		_Grid.Reposition();
	}

	public void ShowLobbyChatMessage(string contents, Color? conColor) {
	}

	/// <summary>
	/// BaseState 및 ingame chat UI에 채팅을 보냅니다.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="content"></param>
	/// <param name="color"></param>
	public void ShowChannelChatMessage(string sender, string content, Color color) {
		if(ChatHandler != null) {
			ChatHandler.ReceivedChatMsg(eChatTabType.E_TYPE_CHANNEL, sender, content, color);
		}

		// Queued to StringTable even while ChatHandler is null.
		BaseManager<StringTable>.Instance.EnQueueString(sender, content);
	}

	public void ShowGuildChatMessage(string sender, string guildName, string content, Color color) {
		if(ChatHandler != null) {
			ChatHandler.ReceivedChatMsg(eChatTabType.E_TYPE_GUILD, sender, content, color);
		}

		BaseManager<StringTable>.Instance.EnQueueGuildString(sender, content);
	}

	public void ShowInGameSystemMessage(string sender, string guildName, string content, Color color) {
		if(ChatHandler != null) {
			ChatHandler.ReceivedChatMsg(eChatTabType.E_TYPE_CHANNEL, sender, content, color, true);
		}
		BaseManager<StringTable>.Instance.EnQueueString(sender, content);
	}

	public void ShowChatChannelChange(int index) {
		UI_Chat_Total_EventHandler.CUR_CHANNEL = index;
	}
	public UI_Chat_Total_EventHandler ChatHandler;

	/// <summary>
	/// Posted to both the channel and guild tabs; nothing happens while ChatHandler is null.
	/// </summary>
	public void ShowSystemMessage(string content, Color? announceColor = null) {
		if(ChatHandler != null) {
			ChatHandler.ShowAnnouncement(eChatTabType.E_TYPE_CHANNEL, content, announceColor);
			ChatHandler.ShowAnnouncement(eChatTabType.E_TYPE_GUILD, content, announceColor);
		}
	}

	/// <summary>
	/// The lambda is stored with the cached entry, so it runs again with the captured representInfo
	/// whenever Next returns to this screen. It runs after _AddStack has set account-info mode and
	/// replaces that with one of two back-button modes chosen by setTopBackButton. Without the
	/// handler component it pops back with Next.
	/// </summary>
	public void ShowRepresentInfoUI(UserInfoInstance representInfo, bool setTopBackButton = false) {
		if(representInfo == null) {
			return;
		}

		ShowStackUI(eUIName.Pf_Ui_UserInfo, eUIPriority.Pf_Ui_Priority_2, (uiObject, paramData) => {
			//진입 후 처리할 코드 C# Lambda Expressions
			UI_UserInfo_EventHandler representInfoEventHandler = uiObject.GetComponent<UI_UserInfo_EventHandler>();
			if(representInfoEventHandler == null) {
				BaseManager<UIManager>.Instance.Next();
				return;
			}

			representInfoEventHandler.SetData(representInfo);
			representInfoEventHandler.SetOnExitMethod(null);
			if(UI_TopMenu_EventHandler.TOP_MENU_EVENT != null)
				representInfoEventHandler.DelegateAction = UI_TopMenu_EventHandler.TOP_MENU_EVENT.BACK_DELEGATE;

			if(setTopBackButton == false) {
				BaseManager<UIManager>.Instance.SetAccountInfoModeBackButton(representInfoEventHandler.OnClickConfirm);
			}
			else {
				BaseManager<UIManager>.Instance.SetBackButtonMode(representInfoEventHandler.OnClickConfirm);
			}

		});
	}

	public GameObject GetPriorityObject(eUIPriority _priority) {
		if(m_dicPriorityObject.ContainsKey(_priority)) {
			return m_dicPriorityObject[_priority];
		}

		return null;
	}

	public void TutorialExitDialog() {
		ShowIngameUI(eUIName.Pf_App_ExitDialog);
	}

	/// <summary>
	/// Only templates with a PERIOD_COUNT of 7 or 28 open a popup; other counts show nothing.
	/// popupType is boxed into paramData[0].
	/// </summary>
	public void ShowPremiumLoginRewardPopup(eLogInRewardType popupType) {

		LogInRewardTemplate template = LogInRewardTemplate.GetTemplate(popupType);
		if(template == null) {
			return;
		}

		LogInReward_Instance instance = BaseManager<UserManager>.Instance.GetSelf().Login_Instance.GetLoginRewardInstance(popupType);
		if(instance == null) {
			return;
		}

		switch(template.PERIOD_COUNT) {
			case 7:
				ShowStackUI(eUIName.Pf_Popup_PackageReward_7day, eUIPriority.Pf_Ui_Priority_1, _OpenLoginRewardPopup, popupType);
				break;
			case 28:
				ShowStackUI(eUIName.Pf_Popup_PackageReward_28day, eUIPriority.Pf_Ui_Priority_1, _OpenLoginRewardPopup, popupType);
				break;
		}
	}

	private void _OpenLoginRewardPopup(GameObject uiObject, System.Object[] paramData) {
		if(uiObject == null) {
			return;
		}

		if(paramData == null || paramData.Length < 1) {
			GameObject.Destroy(uiObject);
			return;
		}

		eLogInRewardType rewardType;

		// Unboxing a value of another type throws; the popup is destroyed in that case.
		try {
			rewardType = (eLogInRewardType)paramData[0];
		}
		catch {
			GameObject.Destroy(uiObject);
			return;
		}

		UI_PremiumLoginReward_EventHandler loginRreward = uiObject.GetComponent<UI_PremiumLoginReward_EventHandler>();
		if(loginRreward != null) {
			loginRreward.RewardType = rewardType;
			loginRreward.Init();
		}
	}

	public bool SHOW_PROMOTION { get; set; }

	/// <summary>
	/// PlayerPrefs key holding the day number written by SetPromotionSaveDay.
	/// </summary>
	const string Prefs_ShowPromotion_Save = "HAVANA_PROMOTION_SHOW";

	/// <summary>
	/// Only DateTime.Now.Day (1 to 31) is stored and compared. Example: stored 14 and today the
	/// 14th gives SHOW_PROMOTION false; stored 13, or no key at all, gives true.
	/// </summary>
	public void SetLogin() {
		int nLastSaveData = 0;
		int nTodayDay = System.DateTime.Now.Day;
		if(PlayerPrefs.HasKey(Prefs_ShowPromotion_Save)) {
			nLastSaveData = PlayerPrefs.GetInt(Prefs_ShowPromotion_Save);
			if(nLastSaveData == nTodayDay) {
				SHOW_PROMOTION = false;
			}
			else {
				SHOW_PROMOTION = true;
			}
		}
		else {
			nLastSaveData = 0;
			SHOW_PROMOTION = true;
		}
	}

	public void SetPromotionSaveDay() {
		int nTodayDay = System.DateTime.Now.Day;
		PlayerPrefs.SetInt(Prefs_ShowPromotion_Save, nTodayDay);
	}

	/// <summary>
	/// Lighter loader than _MakeLateUI: no priority parent, no cache or stack entry, no gate or
	/// mini loading; the instance is created at the scene root and kept across scene loads.
	/// </summary>
	private IEnumerator _MakeSeperatedUI(eUIName uiName,  CB_UILoadComplete callback, params System.Object[] paramData) {
		LOADING_ASSET = true;

		GameObject uiObject = null;

		AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("ui_data", uiName.ToString(), typeof(GameObject));
		if(operation != null) {
			yield return operation;

			uiObject = operation.GetAsset<GameObject>();
			if(uiObject != null) {
				uiObject = NGUITools.AddChild(null, uiObject);
			}

			AssetBundleManager.UnloadAssetBundle("ui_data");
		}

		if(uiObject != null) {			
			GameObject.DontDestroyOnLoad(uiObject);
			CLEAN_TARGET.Add(uiObject);

			if(callback != null) {
				callback.Invoke(uiObject, paramData);
			}
		}
		LOADING_ASSET = false;
	}

	UI_TopMenu_FloatingAnnounceHandler m_CenterAnnounceObject = null;
	/// <summary>
	/// The first call loads the announce prefab and keeps its handler in m_CenterAnnounceObject,
	/// which is set only inside the callback after loading; later calls reuse it. The content
	/// travels as paramData[0] and is converted with HavanaGlobal.GetString; empty text or a
	/// missing handler destroys the instance.
	/// </summary>
	public void ShowCenterAnnounceMsg(string strContent) {
		if(m_CenterAnnounceObject == null) {
			StartCoroutine(_MakeSeperatedUI(eUIName.Pf_Ui_CenterAnnounce, (uiObject, paramData) => {

				if(uiObject == null) {
					return;
				}

				if(paramData == null ||
					paramData.Length < 1 ||
					paramData[0] == null) {
					GameObject.Destroy(uiObject);
					return;
				}


				string strParam = HavanaGlobal.GetString(paramData[0]);

				m_CenterAnnounceObject = uiObject.GetComponent<UI_TopMenu_FloatingAnnounceHandler>();
				if(m_CenterAnnounceObject == null || string.IsNullOrEmpty(strParam)) {
					GameObject.Destroy(uiObject);
					return;
				}
				m_CenterAnnounceObject.ShowGeneralMsg(strParam);

				return;
			}, strContent));
		}
		else {
			m_CenterAnnounceObject.ShowGeneralMsg(strContent);
		}	
	}

	public void SetCloseUICamera() {
		UIGateKeeper.UICameraClose();
		BaseManager<PopupManager>.Instance.IgnoreEsc = true;
	}

	/// <summary>
	/// Invoke looks the method up by name, so renaming _SetOpenUICamera stops the reopen without
	/// any compile error; the delay is 0.5 seconds.
	/// </summary>
	public void SetOpenUICamera() {
		this.Invoke("_SetOpenUICamera", 0.5f);
	}
	private void _SetOpenUICamera() {
		UIGateKeeper.UICameraOpen();
		BaseManager<PopupManager>.Instance.IgnoreEsc = false;
	}
	
	public void OnClickEvent() {
		Coroutiner.StartCoroutine(OpenEvent());
	}

	/// <summary>
	/// Waits for the fade coroutine to finish before loading the event; OpenAnnounceMent below does
	/// the same before loading the announcement.
	/// </summary>
	private IEnumerator OpenEvent() {
		yield return StartCoroutine(BaseManager<FadeManager>.Instance.FadeOutCoroutine(0.0f, 0.5f, eFadeType.SPRITE_CHENCHEN));
		BaseManager<TelneLioManager>.Instance.LoadEvent();
	}

	public void OnClickAnnounceMent() {
		Coroutiner.StartCoroutine(OpenAnnounceMent());
	}

	private IEnumerator OpenAnnounceMent() {
		yield return StartCoroutine(BaseManager<FadeManager>.Instance.FadeOutCoroutine(0.0f, 0.5f, eFadeType.SPRITE_CHENCHEN));
		BaseManager<TelneLioManager>.Instance.LoadAnnouncement();
	}
}
