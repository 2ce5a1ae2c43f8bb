/*
 * Runs the troop detail panel, which holds a selection view, a troop view and a master info view,
 * and opens the equipment, rune and shortcut route screens. Init fills TroopManager's shared state
 * if it is empty: the selected sub character and the dummy character. It then resets the lobby
 * camera, starts the dummy update and shows the troop view. OnEnable hides the lobby character and
 * makes OnClick_BackButton the back action, and OnClick_BackButton undoes this and moves the
 * UIManager on. Equipment and rune screens open in a coroutine that fades out, opens a stacked UI
 * and fades back in from that UI's completion callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TroopDetail_BasePanel_EventHandler : iUIBase
{
    #region Inspecter

    /// <summary>
    /// Init gives this to TroopManager.DUMMY_CHAR when none is set yet, and the back button clears
    /// its troop view dictionary.
    /// </summary>
    [SerializeField] DummyCharacter_EventHandler        m_DummayCharacterEventHandler = null;
    [SerializeField] GameObject m_SelectionObject = null;
    [SerializeField] GameObject m_TroopView = null;
    [SerializeField] GameObject m_MasterInfo = null;

    [SerializeField] Troop_Route_EventHandler m_RouteHandler = null;

    /// <summary>
    /// Not serialized: Init finds it in the scene once. If the scene has none it stays null, and
    /// the back button then skips the default camera reset.
    /// </summary>
    UI_Lobby_Stage_EventHandler        m_LobbyStageEventHandler = null;

    [SerializeField] UIToggle      m_DetailInfoToggle = null;
    [SerializeField] TweenPosition m_DetailInfoTweenPosion = null;
    #endregion

    #region Members
    /// <summary>
    /// Keyed by eTroopWindowType cast to int and exposed by DIC_TROOP_WINDOWS; this class only
    /// reads it, in HasBackableComponent.
    /// </summary>
    Dictionary<int, GameObject> m_dicTroopWindows = new Dictionary<int, GameObject>();
    #endregion

    #region Method

    /// <summary>
    /// Sends the grow drink to TroopManager before any view is torn down. It ends with
    /// E_UI_LOBBY_CHARACTER_SHOW, which reverses the HIDE event sent in OnEnable. StateManager is
    /// null-checked here but not in OnEnable.
    /// </summary>
    public override void OnClick_BackButton()
    {
        BaseManager<TroopManager>.Instance.SendTroopGrowDrink();
        if (m_DummayCharacterEventHandler) m_DummayCharacterEventHandler.ClearTroopViewDic();
        if (m_LobbyStageEventHandler != null) m_LobbyStageEventHandler.ChangeDefaultCamera();
        BaseManager<UIManager>.Instance.Next();

        BaseManager<ShortCutManager>.Instance.RETURN_COMPLETE = true;
        if (BaseManager<StateManager>.Instance != null)
            BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_LOBBY_CHARACTER_SHOW);
    }

    #endregion

    #region OVERRIDE_CLASS_METHOD

    /// <summary>
    /// Consumes the back press only while the TROOP_SELECTION window is active: it runs the full
    /// back action and returns true. Otherwise it returns false and leaves the press to the caller.
    /// </summary>
    public override bool HasBackableComponent()
    {
        if (UIWindows.WindowIsActive((int)eTroopWindowType.TROOP_SELECTION, DIC_TROOP_WINDOWS))
        {
            OnClick_BackButton();
            return true;
        }
        return false;
    }

    public override bool HasPopupBackground()
    {
        return false;
    }
    #endregion

    #region Properties
    public Dictionary<int, GameObject> DIC_TROOP_WINDOWS
    { 
        get { return m_dicTroopWindows; }
    }
    #endregion

    #region MonoBehaviour Methods
    void OnEnable()
    {
        // Hides the lobby character while this panel is shown, and registers OnClick_BackButton as
        // the back action.
        BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_LOBBY_CHARACTER_HIDE);

        
        BaseManager<UIManager>.Instance.SetBackButtonMode(OnClick_BackButton);
    }

    /// <summary>
    /// Keeps an existing selection and uses the first sub character only when none is set. For
    /// example, with three sub characters and CHARACTER_INST_DATA null it picks subList[0]. A null
    /// or empty list leaves it null, and ShowSoulShortcutRoute then returns without showing
    /// anything.
    /// </summary>
    public void Init()
    {
        List<CharacterInstanceData> subList = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetSubCharacterList(false);
        if (subList != null && subList.Count > 0)
        {
            if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null)
            {
                BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA = subList[0];
            }
               
        }
        if (BaseManager<TroopManager>.Instance.DUMMY_CHAR == null)
        {
            BaseManager<TroopManager>.Instance.DUMMY_CHAR = m_DummayCharacterEventHandler;
        }

        if (m_LobbyStageEventHandler == null) m_LobbyStageEventHandler = GameObject.FindObjectOfType<UI_Lobby_Stage_EventHandler>();
        if (LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER != null) LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.ChangeMasterDetailCamera(eLobbyMasterCameType.E_LOBBY_MASTER_DEFAULT_CAM);

        // Hiding everything first and then calling ShowTroopView leaves the selection view off and
        // the troop view and master info on.
        HideAllWindows();
        BaseManager<TroopManager>.Instance.StartDummyUpdate();
        ShowTroopView();
    }

    void OnDisable()
    {
    }

    #endregion

    void HideAllWindows()
    {
        if (m_SelectionObject != null) m_SelectionObject.SetActive(false);
        if (m_TroopView != null) m_TroopView.SetActive(false);
        if (m_MasterInfo != null) m_MasterInfo.SetActive(false);
    }

    void ShowTroopView()
    {
        if (m_SelectionObject != null) m_SelectionObject.SetActive(false);
        if (m_TroopView != null) m_TroopView.SetActive(true);
        if (m_MasterInfo != null) m_MasterInfo.SetActive(true);
    }

    /// <summary>
    /// The inverse of ShowTroopView; nothing in this class calls it.
    /// </summary>
    void ShowSelectionView()
    {
        if (m_SelectionObject != null) m_SelectionObject.SetActive(true);
        if (m_TroopView != null) m_TroopView.SetActive(false);
        if (m_MasterInfo != null) m_MasterInfo.SetActive(false);
    }

    /// <summary>
    /// Goes from the selected character's tree index to its soulstone ID, and from that to the item
    /// template. It opens the route handler for the master page. The template is passed on without
    /// a null check.
    /// </summary>
    public void ShowSoulShortcutRoute()
    {
        CharacterInstanceData characterInstance = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA;
        if (characterInstance == null) return;

        int SoulstoneID = BaseManager<CharTreeManager>.Instance.GetSoulstoneID(characterInstance.TreeIndex);
        BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(SoulstoneID);

        if (m_RouteHandler != null)
        {
            m_RouteHandler.SetData(itemTemplate, eShortCutUIType.E_UI_MASTER_PAGE);
            m_RouteHandler.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Does the same as ShowSoulShortcutRoute, but with a template supplied by the caller.
    /// </summary>
    public void ShowEssenceShortcutRoute(BaseItemTemplate itemTemplate)
    {
        if (m_RouteHandler != null)
        {
            m_RouteHandler.SetData(itemTemplate, eShortCutUIType.E_UI_MASTER_PAGE);
            m_RouteHandler.gameObject.SetActive(true);
        }
    }

    public void OnClickEquipment()
    {
        // TROOP_VIEW_FIRST is set before the coroutine starts, so it is already set when the
        // equipment UI opens.
        BaseManager<TroopManager>.Instance.TROOP_VIEW_FIRST = true;
        Coroutiner.StartCoroutine(OpenMasterEquip());
    }

    IEnumerator OpenMasterEquip()
    {
        // Waits for the 0.5 fade out to finish before it switches the back action and opens the
        // stacked UI. The back action becomes _SetEquipmentBack, which only calls UIManager.Next.
        yield return StartCoroutine(BaseManager<FadeManager>.Instance.FadeOutCoroutine(0.0f, 0.5f, eFadeType.SPRITE_CHENCHEN));
        BaseManager<UIManager>.Instance.SetBackButtonMode(_SetEquipmentBack);
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Troop_Equipment, eUIPriority.Pf_Ui_Priority_1, OnComplateEquip);
    }

    /// <summary>
    /// When uiObject is null it returns before the fade in, so the screen stays faded out.
    /// </summary>
    void OnComplateEquip(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null) return;
        UI_Troop_Equipment_EventHandler evenHander = uiObject.GetComponent<UI_Troop_Equipment_EventHandler>();
        if (evenHander != null)
        {
            evenHander.Init();
        }
        Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(0.0f, 0.5f));
    }

    void _SetEquipmentBack()
    {
        BaseManager<UIManager>.Instance.Next();
    }

    public void OnClickRune()
    {
        BaseManager<TroopManager>.Instance.TROOP_VIEW_FIRST = true;
        Coroutiner.StartCoroutine(OpenMasterRune());
    }

    /// <summary>
    /// Matches OpenMasterEquip, except that the back action is not changed here.
    /// </summary>
    IEnumerator OpenMasterRune()
    {
        yield return StartCoroutine(BaseManager<FadeManager>.Instance.FadeOutCoroutine(0.0f, 0.5f, eFadeType.SPRITE_CHENCHEN));
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Troop_Rune, eUIPriority.Pf_Ui_Priority_1, OnComplateRune);
    }

    void OnComplateRune(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null) return;
        UI_Troop_Rune_EventHandler evenHander = uiObject.GetComponent<UI_Troop_Rune_EventHandler>();
        if (evenHander != null)
        {
            // SetCallbackFunc runs before Init on the rune handler.
            evenHander.SetCallbackFunc();
            evenHander.Init();
        }

        Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(0.0f, 0.5f));
    }
}
