/*
 * Runs a boss introduction. On Awake, the boss event UI prefab starts loading asynchronously from
 * an asset bundle. ShowBossEvent chooses between the camera sequence, the HP UI alone, or both.
 * The camera sequence points the boss-view trigger at the boss, hides the swap characters and the
 * main game GUI, and spawns the prefab, whose handler receives this object. While the sequence is
 * loaded and not yet restored, Update keeps the HP boards hidden. RestoreCamera brings the time
 * scale, characters, camera and GUI back. If ShowBossEvent runs before the prefab has loaded, the
 * boss UI is built at once and the camera sequence is skipped.
 */
using UnityEngine;
using System.Collections;

public class BossEvent : CacheObject
{
    /// <summary>
    /// The boss-view trigger is fired by code through Call, not automatically. The optional restore
    /// trigger prefab is instantiated when the camera is restored.
    /// </summary>
    [SerializeField]
    private CameraTrigger m_BossView_Trigger;
    [SerializeField]
    private GameObject m_Boss_UI_Prefab;
    [SerializeField]
    private GameObject m_RestoreCamera_Trigger;

    private GameObject m_BossObject;


    private GameObject  m_MainGameGUI;
    private bool        m_bRestore;
    private bool        m_bLoaded;

    private GameObject  m_Boss_UI_Object;
    private GameCharacter m_IconChar;

    private GameObject m_pfBossEvent;
    /// <summary>
    /// Set only when the boss-view trigger was fired. RestoreCamera uses it to choose between
    /// restoring the camera from the player's side and using the controller's default restore.
    /// </summary>
    private bool bchangecam = false;

    /// <summary>
    /// True for E_BOSS_EVENT_ALL, so that RestoreCamera builds the boss UI; otherwise RestoreCamera
    /// only shows the HP boards again.
    /// </summary>
    private bool m_bMakeUI;

    /// <summary>
    /// The trigger is set to be invoked by a call and not to start its camera on its own, so
    /// nothing plays until SetBossObject fires it.
    /// </summary>
    void Awake()
    {
        if (m_BossView_Trigger != null)
        {
            m_BossView_Trigger.InvokeType = eHavanaTriggerInvokeType.E_HAVANA_TRIGGER_INVOKE_CALL;
            m_BossView_Trigger.m_StartCamera = false;
        }

        StartCoroutine(_LoadPrefabBossUI());
    }

    /// <summary>
    /// Polls at each frame end until the load is done, then takes the asset and unloads the bundle.
    /// If no load operation is returned, the prefab stays null, and InitBossEvent always falls back
    /// to MakeBossUI.
    /// </summary>
    IEnumerator _LoadPrefabBossUI()
    {
        AssetBundleLoadAssetOperation bundleOp = AssetBundleManager.LoadAssetAsync("ui_data", "Pf_Ui_BossEvent", typeof(GameObject));
        if (bundleOp != null)
        {
            while (bundleOp.IsDone() == false)
            {
                yield return new WaitForEndOfFrame();
            }

            m_pfBossEvent = bundleOp.GetAsset<GameObject>();
            AssetBundleManager.UnloadAssetBundle("ui_data");
        }
    }

    /// <summary>
    /// A null character is ignored. NONE does nothing. SHOW_HP_UI builds the HP UI without the
    /// camera sequence and leaves m_bMakeUI unchanged.
    /// </summary>
    public void ShowBossEvent(GameCharacter character,
        eCharacterBossEventPlayType eEventType = eCharacterBossEventPlayType.E_BOSS_EVENT_ALL, float fLimitTime = 0)
    {
        if (character == null)
            return;
        
        switch(eEventType)
        {
            case eCharacterBossEventPlayType.E_BOSS_EVENT_NONE: 
                break;
            case eCharacterBossEventPlayType.E_BOSS_EVENT_CAMEA_ANIMATION:
                m_bMakeUI       = false;
                InitBossEvent(character, fLimitTime);
                break;
            case eCharacterBossEventPlayType.E_BOSS_EVENT_SHOW_HP_UI:
                MakeBossUI(character);
                break;
            case eCharacterBossEventPlayType.E_BOSS_EVENT_ALL:
                m_bMakeUI       = true;
                InitBossEvent(character, fLimitTime);
                break;
        }
    }

    /// <summary>
    /// The camera sequence needs both the trigger and the loaded prefab; otherwise the boss UI is
    /// made at once. The time scale is forced to 1 here, and RestoreCamera later sets it back to
    /// the camera controller's current value.
    /// </summary>
    public void InitBossEvent(GameCharacter character = null, float fLimitTime = 0)
    {
        if (m_BossView_Trigger != null && m_pfBossEvent != null)
        {
            SetBossObject(character.SelfObject, m_pfBossEvent, fLimitTime);
        }
        else
        {
            MakeBossUI(character);
        }

        m_IconChar = character;

        Time.timeScale = 1;
    }

    /// <summary>
    /// A null prefab makes the method return before anything changes, so m_bLoaded stays false and
    /// Update does nothing. A limit time of 0 leaves the handler's own Limit_Time as it is. The
    /// main GUI object is kept so that RestoreCamera can reactivate it.
    /// </summary>
    public void SetBossObject(GameObject bossObject, GameObject prefabBossUI, float fLimitTime = 0)
    {
        if (prefabBossUI == null)
            return;

        if (m_BossView_Trigger != null)
        {
            m_BossView_Trigger.m_StartCamera = false;
            m_BossView_Trigger.m_CameraTarget = bossObject;
            m_BossView_Trigger.Call = true;
            bchangecam = true;

            System.Collections.Generic.List<BaseSwapCharacter> listBossSwapCharacter = SwapCharacterManager.Instance.LIST_SWAP_CHARACTER;
            for (int ii = 0; ii < listBossSwapCharacter.Count; ++ii)
            {
                if (listBossSwapCharacter[ii] != null)
                {
                    listBossSwapCharacter[ii].RenderDisable();
                }
            }
        }

        GameObject newEventUI = NGUITools.AddChild(null, prefabBossUI);
        if (newEventUI != null)
        {
            BossEvent_EventHandler eventHandler = newEventUI.GetComponent<BossEvent_EventHandler>();
            if (eventHandler != null)
            {
                if (fLimitTime != 0)
                {
                    eventHandler.Limit_Time = fLimitTime;
                }

                eventHandler.BOSS_OBJECT = bossObject;
                eventHandler.BOSS_EVENT = this;

                eventHandler.Show();
            }
        }

        GameGUI gameGUI = UIManager.Instance.GAME_GUI;
        if (gameGUI != null)
        {
            m_MainGameGUI = gameGUI.SelfObject;
            if (m_MainGameGUI != null)
            {
                m_MainGameGUI.SetActive(false);
            }
        }

        m_bLoaded = true;
    }

    /// <summary>
    /// Between the load and the restore, the three kinds of HP board are hidden again on every
    /// frame. Neither flag is ever reset, so after the first restore this stops for good.
    /// </summary>
    void Update()
    {
        if (m_bLoaded == false)
            return;

        if (m_bRestore == false)
        {
            BoardManager.Instance.ShowAllBoard(eBoardType.E_BOARD_TYPE_MAIN_HP, false);
            BoardManager.Instance.ShowAllBoard(eBoardType.E_BOARD_TYPE_SUB_HP, false);
            BoardManager.Instance.ShowAllBoard(eBoardType.E_BOARD_TYPE_HP, false);
        }
    }

    /// <summary>
    /// Undoes the boss sequence: it sets the time scale back to the controller's value and shows
    /// the swap characters again. Then it restores the camera, using either the player's object or
    /// the restore trigger, and reactivates the GUI.
    /// </summary>
    public void RestoreCamera()
    {
        Time.timeScale = CameraController.Instance.m_CurrentTimeScale;
        m_bRestore = true;

        System.Collections.Generic.List<BaseSwapCharacter> listBossSwapCharacter = SwapCharacterManager.Instance.LIST_SWAP_CHARACTER;
        for (int ii = 0; ii < listBossSwapCharacter.Count; ++ii)
        {
            if (listBossSwapCharacter[ii] != null)
            {
                listBossSwapCharacter[ii].RenderEnable();
                listBossSwapCharacter[ii].WarpActiveSubCharacter(false);
            }
        }

        BaseSwapCharacter mySwapCharacter = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(UserManager.Instance.SELF_LOGIN_ID);
        // With no main swap for the logged-in user, the controller's default restore is used.
        BaseObject myCharObject = (mySwapCharacter != null) ? mySwapCharacter.GetCurrentSwapCharacter() : null;
        // The player-side restore is used only when the player's current character was found and
        // the boss camera was actually used.
        if (myCharObject != null && bchangecam == true)
        {
            HaObject parentHaObject = myCharObject.Parent as HaObject;
            if (parentHaObject != null)
            {
                // With no restore trigger prefab, the parent object restores the camera itself.
                // Otherwise a copy of the trigger is created under this object and fired by
                // setting Call.
                if (m_RestoreCamera_Trigger == null)
                {
                    parentHaObject.RestoreBossEvent();
                }
                else
                {
                    GameObject newObject = GameObject.Instantiate(m_RestoreCamera_Trigger) as GameObject;
                    newObject.transform.SetParent(SelfTransform, true);

                    CameraTrigger RestoreCameraTrigger = newObject.GetComponent<CameraTrigger>();
                    RestoreCameraTrigger.Call = true;
                }
            }
            else
            {
                // Falls back to the main character when the current swap character's parent is not
                // an HaObject. If that is null as well, no camera restore runs.
                parentHaObject = CharacterManager.Instance.MainCharacter;
                if (parentHaObject != null)
                {
                    if (m_RestoreCamera_Trigger == null)
                    {
                        parentHaObject.RestoreBossEvent();
                    }
                    else
                    {
                        GameObject newObject = GameObject.Instantiate(m_RestoreCamera_Trigger) as GameObject;
                        newObject.transform.SetParent(SelfTransform, true);

                        CameraTrigger RestoreCameraTrigger = newObject.GetComponent<CameraTrigger>();
                        RestoreCameraTrigger.Call = true;
                    }
                }
            }
        }
        else
        {
            CameraController.Instance.RestoreDefaultActionBossEvent();
        }

        // The GUI comes back only if SetBossObject found it. m_bMakeUI then decides whether the
        // boss UI is built or the HP boards are simply shown again.
        if (m_MainGameGUI != null)
        {
            m_MainGameGUI.SetActive(true);

            if (m_bMakeUI)
            {
                MakeBossUI(m_IconChar);
            }
            else
            {
                BoardManager.Instance.ShowAllBoard(eBoardType.E_BOARD_TYPE_MAIN_HP, true);
                BoardManager.Instance.ShowAllBoard(eBoardType.E_BOARD_TYPE_SUB_HP, true);
                BoardManager.Instance.ShowAllBoard(eBoardType.E_BOARD_TYPE_HP, true);
            }

        }
    }

    /// <summary>
    /// Creates a new copy of the boss UI under the top anchor on each call while the prefab and
    /// anchor exist; otherwise it reuses any object kept from an earlier call. The right and bottom
    /// parts are then moved onto the GUI's right and bottom anchors, and all HP boards are shown.
    /// </summary>
    private void MakeBossUI(GameCharacter _character = null)
    {
        if (BaseManager<UIManager>.Instance.GAME_GUI != null)
        {
            GameObject parentAnchor = BaseManager<UIManager>.Instance.GAME_GUI.Top_Anchor;
            if (parentAnchor != null)
            {
                if (m_Boss_UI_Prefab != null)
                {
                    m_Boss_UI_Object = NGUITools.AddChild(parentAnchor, m_Boss_UI_Prefab);
                }
            }
        }


        if (m_Boss_UI_Object != null)
        {
            UI_Boss_Base m_BossUI = m_Boss_UI_Object.GetComponent<UI_Boss_Base>();
            if (m_BossUI != null)
            {
                if (_character != null)
                    m_BossUI.IConCharacter = _character;

                GameObject m_AnchorRight = BaseManager<UIManager>.Instance.GAME_GUI.Right_Anchor;
                GameObject m_AnchorBottom = BaseManager<UIManager>.Instance.GAME_GUI.Bottom_Anchor;

                if (m_AnchorRight != null && m_BossUI.RightObject != null)
                {
                    // Passing false keeps the local transform values, so each part sits at the
                    // anchor's origin once its local position is zeroed.
                    m_BossUI.RightObject.transform.SetParent(m_AnchorRight.transform, false);
                    m_BossUI.RightObject.transform.localPosition = Vector3.zero;
                }

                if (m_AnchorBottom != null && m_BossUI.BottomObject != null)
                {
                    m_BossUI.BottomObject.transform.SetParent(m_AnchorBottom.transform, false);
                    m_BossUI.BottomObject.transform.localPosition = Vector3.zero;
                }
            }

            BoardManager.Instance.ShowAllBoard(eBoardType.E_BOARD_TYPE_MAIN_HP, true);
            BoardManager.Instance.ShowAllBoard(eBoardType.E_BOARD_TYPE_SUB_HP, true);
            BoardManager.Instance.ShowAllBoard(eBoardType.E_BOARD_TYPE_HP, true);
        }
    }
}
