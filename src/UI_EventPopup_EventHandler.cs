/*
 * Shows a carousel popup of lobby event banners. Init sorts the templates by PRIORITY, picks the
 * starting page from a PlayerPrefs counter that moves one page on with each opening, and starts a
 * coroutine that loads the banner textures from one asset bundle. When loading ends, the coroutine
 * builds the page-indicator toggles, shows the current page and fills the left and right previews.
 * Pages change with wraparound through GOLeft and GoRight, which a drag tracked in Update between
 * the DragController callbacks also triggers. A click acts by the current template's send type,
 * and the don't-show toggle decides whether leaving records the promotion save day.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_EventPopup_EventHandler : BasePopup
{
    [SerializeField]
    private GameObject m_DontShowCheck;
    [SerializeField]
    private UITexture m_EventTexture;
    [SerializeField]
    private UITexture m_LeftEventTexture;
    [SerializeField]
    private UITexture m_RightEventTexture;
    [SerializeField]
    private ScrollGridView m_PointGrid;
    [SerializeField]
    private GameObject m_PointObject;
    [SerializeField]
    private DragController m_DragController;
    /// <summary>
    /// Horizontal drag distance, in screen pixels, past which Update changes the page.
    /// </summary>
    [SerializeField]
    private float m_interval = 30f;
    /// <summary>
    /// Moved sideways by the current drag offset and snapped back to zero after a page change or
    /// drag end.
    /// </summary>
    [SerializeField]
    private GameObject m_Move;

    private string m_strImgName = string.Empty;
    private const string eventBundleName = "promotioneventbackimg";
    private string m_strShortCutID = string.Empty;
    private string m_strUrlLink = string.Empty;
    private string m_OptionKey = string.Empty;
    private Texture m_ImgTexture = null;
    private Texture m_LeftTexture = null;
    private Texture m_RightTexture = null;

    private eEventPopupUserSendType m_sendType;

    private List<LobbyEventTemplate> m_listTemplate = new List<LobbyEventTemplate>();
    /// <summary>
    /// Filled by _loadBackImg; Init starts a new load only while this is empty, so calling Init
    /// again on the same instance reuses the textures.
    /// </summary>
    private Dictionary<int, Texture> m_DicTexture = new Dictionary<int, Texture>();
    private List<UIToggle> m_listPointToggle = new List<UIToggle>();
    private bool m_bCheckClick = false;

    /// <summary>
    /// PlayerPrefs key holding the page the next opening starts on.
    /// </summary>
    private const string Prefs_ShowPromotion_Index = "HAVANA_PROMOTION_SHOW_INDEX";
    private int m_nShowIndex = 0;

    /// <summary>
    /// Gate key held closed while textures load and opened again once they are done.
    /// </summary>
    private readonly string TextureLoad_Wait_KEY = "TextureLoad_BLOCK_KEY";

    /// <summary>
    /// Sign used by _PrioritySort: with 1 lower PRIORITY values come first; a negative value would
    /// reverse the order.
    /// </summary>
    protected int OrderValue = 1;

    protected override void Awake()
    {
        base.Awake();

        if (m_EventTexture != null)
            m_EventTexture.mainTexture = null;

        if (m_LeftEventTexture != null)
            m_LeftEventTexture.mainTexture = null;

        if (m_RightEventTexture != null)
            m_RightEventTexture.mainTexture = null;

   
        // Drag start and end only set and clear bmoving; the per-frame tracking happens in Update.
        if (m_DragController != null)
        {
            m_DragController.StartFunc = OnDragStart;
            m_DragController.EndFunc = new DragController.DragEndFunc(OnDragEnd);
        }

        // Escape behaves like the exit button.
        m_ESCCallBack = OnClickExit;
    }
    public void Init()
    {
        m_listTemplate = BaseManager<ShopTemplateManager>.Instance.GetAllLobbyEventTemplate();
        m_listTemplate.Sort(_PrioritySort);

        if (m_DontShowCheck != null)
            m_DontShowCheck.SetActive(m_bCheckClick);

        // On first opening page 0 is shown and 1 is stored; later, with 3 templates and 3 stored,
        // the index wraps to 0 and 1 is stored again.
        if (!PlayerPrefs.HasKey(Prefs_ShowPromotion_Index))
        {
            m_nShowIndex = 0;
            PlayerPrefs.SetInt(Prefs_ShowPromotion_Index, m_nShowIndex + 1);
        }
        else
        {
            m_nShowIndex = PlayerPrefs.GetInt(Prefs_ShowPromotion_Index);
            if( m_nShowIndex >= m_listTemplate.Count)
            {
                m_nShowIndex = 0;
            }
            PlayerPrefs.SetInt(Prefs_ShowPromotion_Index, m_nShowIndex + 1);
        }

        // Textures are loaded once per instance; the coroutine also builds the indicators and
        // shows the first page.
        if (m_DicTexture.Count == 0)
        {
            StartCoroutine(_loadBackImg());
        }
    }
    /// <summary>
    /// Adds one indicator per template, keeping only those whose prefab carries a UIToggle, then
    /// selects the one for the current page.
    /// </summary>
    private void MakePoint()
    {
        if (m_PointGrid != null && m_PointObject != null)
        {
            for (int i = 0; i < m_listTemplate.Count; i++)
            {
                GameObject go = NGUITools.AddChild(m_PointGrid.gameObject, m_PointObject);
                if (go != null)
                {
                    UIToggle T = go.GetComponent<UIToggle>();
                    if (T != null)
                    {
                        m_PointGrid.PushBack(go);
                        m_listPointToggle.Add(T);
                    }
                }
            }
            m_PointGrid.Reposition();
            if (m_listPointToggle.Count != 0 && m_listPointToggle[m_nShowIndex] != null)
            {
                m_listPointToggle[m_nShowIndex].Set(true);
            }
        }
    }
    private IEnumerator _loadBackImg()
    {
        m_DicTexture.Clear();

        // Closed before any load starts so input is held until the coroutine reopens it below.
        UIGateKeeper.Close(TextureLoad_Wait_KEY);

        for (int i = 0; i < m_listTemplate.Count; i++)
        {
            if (m_listTemplate[i] == null) continue;
            m_strImgName = m_listTemplate[i].IMAGE_NAME;
            // Textures are keyed by PRIORITY, not list position, so two templates with the same
            // priority share one texture entry.
            int nIndex = m_listTemplate[i].PRIORITY;
            if (string.IsNullOrEmpty(m_strImgName))
                continue;

            AssetBundleLoadAssetOperation operation =
                AssetBundleManager.LoadAssetAsync(eventBundleName, m_strImgName, typeof(Texture));
            // A load that could not start just waits one frame and leaves no texture for this
            // template's priority.
            if (operation == null)
            {
                yield return null;
            }
            else
            {
                // Polls once per frame end until the asset is ready.
                while (!operation.IsDone())
                {
                    yield return new WaitForEndOfFrame();
                }

                Texture temp = operation.GetAsset<Texture>();
                m_DicTexture[nIndex] = temp;
                yield return new WaitForEndOfFrame();
            }
        }
        // Unloaded only after every texture has been taken from it.
        AssetBundleManager.UnloadAssetBundle(eventBundleName);

        // Indicators are built and the gate reopened only after every load has finished.
        MakePoint();
        UIGateKeeper.Open(TextureLoad_Wait_KEY);
        yield return null;
        // An empty list skips the banner, but SetCurrentPage still runs.
        if (m_listTemplate.Count > 0 && m_listTemplate.Count > m_nShowIndex)
        {
            m_strImgName = m_listTemplate[m_nShowIndex].IMAGE_NAME;
            m_strShortCutID = m_listTemplate[m_nShowIndex].SHORTCUT_ID;
            m_strUrlLink = m_listTemplate[m_nShowIndex].URL_ADDRESS;
            m_sendType = m_listTemplate[m_nShowIndex].USER_SEND_TYPE;
            m_OptionKey = m_listTemplate[m_nShowIndex].OPTION_KEY;
            // A priority with no loaded texture leaves m_ImgTexture null, which clears the banner
            // in Refresh.
            m_DicTexture.TryGetValue(m_listTemplate[m_nShowIndex].PRIORITY, out m_ImgTexture);
            Refresh();
        }
        SetCurrentPage();
    }

    /// <summary>
    /// Only the main banner is drawn here; the other fields taken from the template are used by the
    /// click handlers.
    /// </summary>
    protected override void Refresh()
    {

        if (m_EventTexture != null)
        {
            m_EventTexture.mainTexture = m_ImgTexture;
        }
    }

    /// <summary>
    /// The save day is recorded only when the don't-show box is ticked; the ESC callback is cleared
    /// before the popup destroys itself.
    /// </summary>
    public void OnClickExit()
    {
        if (m_bCheckClick)
        {
            BaseManager<UIManager>.Instance.SetPromotionSaveDay();
        }
        BaseManager<UITutorialManager>.Instance.ExternalPlayFlag = false;
        m_ESCCallBack = null;
        DeleteSelfObject();
    }

    /// <summary>
    /// Comparer for List.Sort; equal priorities return 0 and keep no defined order.
    /// </summary>
    protected int _PrioritySort(LobbyEventTemplate Data1, LobbyEventTemplate Data2)
    {
        if (Data1.PRIORITY > Data2.PRIORITY)
            return OrderValue;
        else if (Data1.PRIORITY < Data2.PRIORITY)
            return -OrderValue;

        return 0;
    }
    /// <summary>
    /// Drops every texture reference from the widgets and the dictionary when the popup is
    /// destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (m_EventTexture != null )
            m_EventTexture.mainTexture = null;

        if (m_LeftEventTexture != null )
            m_LeftEventTexture.mainTexture = null;

        if (m_RightEventTexture != null)
            m_RightEventTexture.mainTexture = null;

        if(m_DicTexture != null)
        {
            m_DicTexture.Clear();
            m_DicTexture = null;
        }

        m_ImgTexture = null;
        m_LeftTexture = null;
        m_RightTexture = null;
    }


    /// <summary>
    /// Needs both a non-empty shortcut ID and the matching send type; an unknown ID leaves the
    /// popup open.
    /// </summary>
    public void OnClickShortCut()
    {
        if (string.IsNullOrEmpty(m_strShortCutID))
            return;

        if (m_sendType != eEventPopupUserSendType.Use_ShortCut)
            return;

        ShortCutData temp = BaseManager<ShortCutManager>.Instance.GetShortCutData(m_strShortCutID);
        if (temp == null)
            return;

        BaseManager<ShortCutManager>.Instance.ShortCutFunction(temp, BaseManager<ShortCutManager>.Instance.ReturnFunc_Promotion);
        if (m_bCheckClick)
        {
            BaseManager<UIManager>.Instance.SetPromotionSaveDay();
        }
        m_ESCCallBack = null;
        DeleteSelfObject();
    }


    /// <summary>
    /// Opens the template's URL in the publisher web view, then closes the popup like the exit
    /// path.
    /// </summary>
    public void OnClickUrlLink()
    {
        if (string.IsNullOrEmpty(m_strUrlLink))
            return;

        if (m_sendType != eEventPopupUserSendType.Use_UrlLink)
            return;

        BaseManager<PublisherManager>.Instance.ShowWebView(m_strUrlLink);

        if (m_bCheckClick)
        {
            BaseManager<UIManager>.Instance.SetPromotionSaveDay();
        }

        m_ESCCallBack = null;
        DeleteSelfObject();
    }


    /// <summary>
    /// None and unknown send types do nothing, so the popup stays open.
    /// </summary>
    public void OnClickEvent()
    {
        switch (m_sendType)
        {
            case eEventPopupUserSendType.None:
                break;
            case eEventPopupUserSendType.Use_ShortCut:
                OnClickShortCut();
                break;
            case eEventPopupUserSendType.Use_UrlLink:
                OnClickUrlLink();
                break;
            case eEventPopupUserSendType.Use_AddminOptionKey:
                OnClickOptionKey();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The option key is turned into a URL by the publisher manager; an empty URL leaves the popup
    /// open.
    /// </summary>
    public void OnClickOptionKey()
    {
        if (m_sendType != eEventPopupUserSendType.Use_AddminOptionKey)
            return;

        if (string.IsNullOrEmpty(m_OptionKey))
            return;

        string strTemp = BaseManager<PublisherManager>.Instance.GetOptionKeyURL(m_OptionKey);

        if (string.IsNullOrEmpty(strTemp))
            return;

        BaseManager<PublisherManager>.Instance.ShowWebView(strTemp);
        if (m_bCheckClick)
        {
            BaseManager<UIManager>.Instance.SetPromotionSaveDay();
        }

        m_ESCCallBack = null;
        DeleteSelfObject();
    }
    

    /// <summary>
    /// XOR with true flips the flag, and the check mark follows it.
    /// </summary>
    public void OnClickDontShow()
    {
        bool b = true;
        m_bCheckClick ^= b;
        if (m_DontShowCheck != null)
            m_DontShowCheck.SetActive(m_bCheckClick);
    }

    /// <summary>
    /// True from drag start until drag end or until one page change fires.
    /// </summary>
    private bool bmoving = false;

    private float m_fStartx;
    private float m_fEndx;
    private float m_fDragAmount;

    /// <summary>
    /// While the left button is held the panel follows the pointer; e.g. start x 100, now 140,
    /// interval 30: 40 &gt; 30 and the drag is positive, so GOLeft runs.
    /// </summary>
    void Update()
    {
        if (bmoving)
        {
            if (Input.GetMouseButton(0))
            {
                m_fEndx = Input.mousePosition.x;
                m_fDragAmount = m_fEndx - m_fStartx;
                m_Move.transform.localPosition = new Vector3(m_fDragAmount, 0, 0);
            }

            if (Mathf.Abs(m_fDragAmount) > m_interval && bmoving)
            {
                // Cleared first so one drag changes the page only once.
                bmoving = false;
                if (m_fDragAmount >= 0)
                {
                    GOLeft();
                }
                else
                {
                    GoRight();
                }
            }
        }
    }

    /// <summary>
    /// Neighbours wrap: with 3 templates and page 0, left is 2 and right is 1.
    /// </summary>
    private void SetCurrentPage()
    {
        if (m_listTemplate == null || m_listPointToggle == null)
            return;

        int TempLeft = m_nShowIndex - 1;
        int TempRight = m_nShowIndex + 1;
        if (TempLeft < 0)
        {
            TempLeft = m_listTemplate.Count - 1;
        }
        if (TempRight >= m_listTemplate.Count)
        {
            TempRight = 0;
        }
        
        // A preview is only replaced when the dictionary has that key; otherwise it keeps its
        // earlier texture.
        if (m_LeftEventTexture != null && m_DicTexture.ContainsKey(TempLeft))
        {
            m_DicTexture.TryGetValue(TempLeft, out m_LeftTexture);
            m_LeftEventTexture.mainTexture = m_LeftTexture;
        }
        if (m_RightEventTexture != null && m_DicTexture.ContainsKey(TempRight))
        {
            m_DicTexture.TryGetValue(TempRight, out m_RightTexture);
            m_RightEventTexture.mainTexture = m_RightTexture;
        }
        // Snaps the dragged panel back once the page is set.
        m_Move.transform.localPosition = Vector3.zero;
        if (m_listPointToggle.Count != 0 && m_listPointToggle[m_nShowIndex] != null)
        {
            m_listPointToggle[m_nShowIndex].Set(true);
        }
    }
  

    /// <summary>
    /// Steps back one page, wrapping from 0 to the last, then copies that template's fields and
    /// texture as the coroutine does.
    /// </summary>
    public void GOLeft()
    {
        m_nShowIndex--;

        if(m_nShowIndex < 0)
        {
            m_nShowIndex = m_listTemplate.Count - 1;
        }
        else if(m_nShowIndex >= m_listTemplate.Count)
        {
            m_nShowIndex = 0;
        }
        if (m_listTemplate.Count > 0 && m_listTemplate.Count > m_nShowIndex)
        {
            m_strImgName = m_listTemplate[m_nShowIndex].IMAGE_NAME;
            m_strShortCutID = m_listTemplate[m_nShowIndex].SHORTCUT_ID;
            m_strUrlLink = m_listTemplate[m_nShowIndex].URL_ADDRESS;
            m_sendType = m_listTemplate[m_nShowIndex].USER_SEND_TYPE;
            m_OptionKey = m_listTemplate[m_nShowIndex].OPTION_KEY;
            m_DicTexture.TryGetValue(m_listTemplate[m_nShowIndex].PRIORITY, out m_ImgTexture);
            Refresh();
        }
        SetCurrentPage();
    }

    /// <summary>
    /// Steps forward one page, wrapping from the last to 0, then shows it like GOLeft.
    /// </summary>
    public void GoRight()
    {
        m_nShowIndex++;
        if (m_nShowIndex < 0)
        {
            m_nShowIndex = m_listTemplate.Count - 1;
        }
        else if( m_nShowIndex >= m_listTemplate.Count)
        {
            m_nShowIndex = 0;
        }
        if (m_listTemplate.Count > 0 && m_listTemplate.Count > m_nShowIndex)
        {
            m_strImgName = m_listTemplate[m_nShowIndex].IMAGE_NAME;
            m_strShortCutID = m_listTemplate[m_nShowIndex].SHORTCUT_ID;
            m_strUrlLink = m_listTemplate[m_nShowIndex].URL_ADDRESS;
            m_sendType = m_listTemplate[m_nShowIndex].USER_SEND_TYPE;
            m_OptionKey = m_listTemplate[m_nShowIndex].OPTION_KEY;
            m_DicTexture.TryGetValue(m_listTemplate[m_nShowIndex].PRIORITY,out m_ImgTexture);
            Refresh();
        }
        SetCurrentPage();
    }

    /// <summary>
    /// Records the pointer x where the drag began and resets the offset Update measures from it.
    /// </summary>
    private void OnDragStart()
    {
        bmoving = true;
        m_fDragAmount = 0;
        m_fStartx = Input.mousePosition.x;
    }
    /// <summary>
    /// Releasing before the threshold snaps the panel back with no page change.
    /// </summary>
    private void OnDragEnd()
    {
        bmoving = false;
        m_Move.transform.localPosition = Vector3.zero;
    }

}
