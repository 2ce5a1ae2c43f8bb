/*
 * Hides the UI after a stretch with no input and brings it back on the next key press, by passing
 * 0.4 or 1.0 as the last argument of UIManager's OrthographicCameraSizeSet for the lobby camera
 * and, once found, the top menu camera. Update counts idle time only while shown, and m_bHide
 * freezes the timer until ShowUI clears it.
 */
using UnityEngine;


public class UI_ShowHide_EventHandler : MonoBehaviour {
    #region inspector 인자
    /// <summary>
    /// Idle seconds before hiding; with the default 5, about five seconds of smoothed frame time
    /// without input hides the UI.
    /// </summary>
    [SerializeField] private float m_WaitTime = 5.0f;		// Wait Seconds
    #endregion

    #region field
    private float m_ElapsedTime;
    private Camera m_Camera;
    private Camera m_TopMenuCamera;

    private UI_Lobby_EventHandler m_lobby_handler;
    private UI_TopMenu_EventHandler m_topmenu_handler;

    private bool m_bHide;
    #endregion
    #region property
    public UI_Lobby_EventHandler LOBBY_HANDLER {
        get {
            if (m_lobby_handler == null) {
                m_lobby_handler = GetComponentInChildren<UI_Lobby_EventHandler>();
            }

            return m_lobby_handler;
        }
        set
        {
            m_lobby_handler = value;
            // Hands the current m_Camera to the new handler, so it gets null if assigned before
            // any child camera is found.
            m_lobby_handler.CAMERA = m_Camera;
        }
    } 

    public UI_TopMenu_EventHandler TOPMENU_HANDLER {
        get
        {
            if (m_topmenu_handler == null && LOBBY_HANDLER != null)
            {
                m_topmenu_handler = LOBBY_HANDLER.TOP_MENU;
            }

            return m_topmenu_handler;
        }
        set
        {
            m_topmenu_handler = value;
        }
    }
    #endregion

    private void OnEnable() {
        // camera setting
        if (m_Camera == null) {
            m_Camera = GetComponentInChildren<Camera>();
        }
    }

    private void Update() {
        if (m_Camera == null) {
            m_Camera = GetComponentInChildren<Camera>();
        }

        if (m_Camera == null)
        {
            return;
        }

        // The lobby handler's USEHIDE turns the whole idle behaviour off, and the timer keeps its
        // value meanwhile.
        if (!LOBBY_HANDLER.USEHIDE)
        {
            return;
        }

        if (m_TopMenuCamera == null && TOPMENU_HANDLER != null)
        {
            m_TopMenuCamera = TOPMENU_HANDLER.GetComponentInChildren<Camera>();
        }

        if (Input.anyKeyDown || Input.anyKey) {
            if (!m_bHide) {
                m_ElapsedTime = 0.0f;
            }
        }

        // Two or more touches reset the timer even while hidden, but they do not show the UI by
        // themselves.
        if(Input.touchCount >= 2)
        {
            m_ElapsedTime = 0.0f;
        }

        if (!Input.anyKeyDown && !Input.anyKey && !m_bHide) {
            m_ElapsedTime += Time.smoothDeltaTime;
            if(m_ElapsedTime >= m_WaitTime) {
                // During a tutorial, timing out calls ShowUI, which resets the timer, so the UI
                // never hides.
                if (UITutorialManager.IS_PLAYTING_TUTORIAL)
                {
                    ShowUI();
                }
                else
                {
                    HideUI();
                }
            }
        }

        if (Input.anyKeyDown || Input.anyKey) {
            if (m_bHide) {
                ShowUI();
            }
        }
    }


    private void ShowUI()
    {
        BaseManager<UIManager>.Instance.OrthographicCameraSizeSet(m_Camera, 0.2f, 1.0f);
        if (m_TopMenuCamera != null)
        {
            BaseManager<UIManager>.Instance.OrthographicCameraSizeSet(m_TopMenuCamera, 0.2f, 1.0f);
        }

        m_bHide = false;
        m_ElapsedTime = 0.0f;
    }

    private void HideUI()
    {
        BaseManager<UIManager>.Instance.OrthographicCameraSizeSet(m_Camera, 0.2f, 0.4f);
        if (m_TopMenuCamera != null)
        {
            BaseManager<UIManager>.Instance.OrthographicCameraSizeSet(m_TopMenuCamera, 0.2f, 0.4f);
        }

        m_bHide = true;
    }
   
}
