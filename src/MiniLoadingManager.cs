/*
 * Owns two overlays indexed by the int value of eMiniLoadingType. Init loads them asynchronously
 * from the "ui_data" bundle, and until its load finishes a slot stays null and requests for that
 * type are dropped. The Show, Finish and callback methods pass caller names to the matching
 * overlay. Update drives every loaded overlay and closes UIGateKeeper while any of them is
 * visible, opening it otherwise. A manager clean destroys the overlays through CLEAN_TARGET and
 * then loads them again.
 */
using UnityEngine;
using System.Collections;

public class MiniLoadingManager : BaseManager<MiniLoadingManager>
{
	private MiniLoading[] m_arr_Miniloading;

	/// <summary>
	/// Recomputed on every Update from the overlays' results.
	/// </summary>
	private bool m_isMiniLoadingOn_AtLeastOne = false;

	public bool IS_MINILOADING_AT_LEAST_ONE {
		get {
			return m_isMiniLoadingOn_AtLeastOne;
		}
	}

	protected override void OnCleanManager()
	{
		base.OnCleanManager();
		// The clean destroyed the overlays (CLEAN_TARGET): they are loaded again, as at the start.
		Init();
	}

    /// <summary>
    /// Destroys both overlays and clears the array, so Update and the queries stop. The gate is
    /// opened because nothing can be showing.
    /// </summary>
    public void ClearMiniLoadingUI()
    {
        if (m_arr_Miniloading != null)
        {
            for (int i = 0; i < m_arr_Miniloading.Length; i++)
            {
                if (m_arr_Miniloading[i] != null)
                    Object.Destroy(m_arr_Miniloading[i].gameObject);
            }
            m_arr_Miniloading = null;
            m_isMiniLoadingOn_AtLeastOne = false;
            UIGateKeeper.Open(this);
        }
    }

    public bool isTurnedOn(eMiniLoadingType type)
    {
        if (m_arr_Miniloading == null)
            return false;
        // Guards the enum-as-index read against a short array.
        if (m_arr_Miniloading.Length < 2)
            return false;
        return m_arr_Miniloading[(int)type].isTurnedOn;
    }

    public override void Init()
	{
		base.Init();

		// A new array replaces any earlier one. Slots fill as each coroutine finishes, in no fixed
		// order.
		m_arr_Miniloading = new MiniLoading[2];
       
        for (int i = 0; i < 2; i++)
        {
            eMiniLoadingType type = (eMiniLoadingType)i;
            StartCoroutine(_LoadMiniLoadingUI(type));
        }
	}

    private IEnumerator _LoadMiniLoadingUI(eMiniLoadingType type)
    {
        GameObject uiObject = null;
        // The asset name is the prefix followed by the enum name.
        var operation = AssetBundleManager.LoadAssetAsync("ui_data", StringUtils.Append(new string[] { "Pf_Ui_MiniLoading_", type.ToString() }), typeof(GameObject));
        if (operation != null)
        {
            yield return StartCoroutine(operation);

            uiObject = operation.GetAsset<GameObject>();
            if(uiObject != null)
            {
                // The prefab is instantiated with no parent and hidden, and the bundle is released
                // after the copy exists.
                uiObject = NGUITools.AddChild(null, uiObject);
                uiObject.SetActive(false);
            }
            AssetBundleManager.UnloadAssetBundle("ui_data");
        }

        if (uiObject != null)
        {
			// The overlay survives scene loads and is registered for the manager clean. Init
			// captures the widget alphas before SetAlpha(0) keeps it hidden, and isTurnedOn lets
			// requests through.
			HavanaGlobal.ReAllocShader(uiObject);
            Object.DontDestroyOnLoad(uiObject);
            CLEAN_TARGET.Add(uiObject);
            var loading = uiObject.GetComponent<MiniLoading>();
            m_arr_Miniloading[(int)type] = loading;
            loading.Init();
            loading.SetAlpha(0f);
            loading.isTurnedOn = true;
        }
    }

    public void Show_UI_MiniLoading(eUIName uiName)
    {
        MiniLoading loading = m_arr_Miniloading[(int)eMiniLoadingType.UI];
        if (loading == null)
            return;
        if (!loading.isTurnedOn)
            return;
    }
    /// <summary>
    /// Uses the object name as the key on the Packet overlay. Without a hide delay the fade starts
    /// at once: 0.5 s of fade-in, then at least 0.5 s at full.
    /// </summary>
    public void Show_Object_MiniLoading(string objectName)
	{
		var m_keyName = objectName.ToString();
        MiniLoading loading = m_arr_Miniloading[(int)eMiniLoadingType.Packet];
        if (loading == null)
            return;
        if (!loading.isTurnedOn)
            return;
        DebugCustom.Log("Miniloading Caller : " + m_keyName, DebugColor.yellow);
        loading.AddNewCaller(m_keyName, null, 0.5f, 0.5f);
    }

	public void Show_Packet_MiniLoading(eTCP_MessageType tcp_Type)
	{
		var m_keyName = tcp_Type.ToString();
        MiniLoading loading = m_arr_Miniloading[(int)eMiniLoadingType.Packet];
        if (loading == null)
            return;
        if (!loading.isTurnedOn)
            return;
        switch (tcp_Type)
        {
            // These message types return without registering a caller, so no overlay appears for
            // them.
            case eTCP_MessageType.INVENTORY_EXP_ITEM_USE:
            case eTCP_MessageType.INVENTORY_POSTBOX_RECV:
            case eTCP_MessageType.INVENTORY_POSTBOX_GROUP_RECV:
            case eTCP_MessageType.INVENTORY_MISSION_RECV:
            case eTCP_MessageType.CHARACTER_RANK_UP:
            case eTCP_MessageType.CHARACTER_AWAKENING_RANK_UP:
			case eTCP_MessageType.ADMIN_CHEATCODE:
			case eTCP_MessageType.MAIN_CHARACTER_CHANGE:
                return;

		    case eTCP_MessageType.GAME_REVIVAL:
			    return;
        }
        DebugCustom.Log("Miniloading Caller : " + m_keyName, DebugColor.yellow);
        loading.AddNewCaller(m_keyName, null, 0.5f, 0.5f);
	}

    /// <summary>
    /// The &amp;&amp; order means only loaded, turned-on overlays are updated, and each one
    /// switches its own object on or off.
    /// </summary>
    public void Update()
	{
		if(m_PauseUpdate)
			return;

        if (m_arr_Miniloading == null)
            return;

        m_isMiniLoadingOn_AtLeastOne = false;
        for (int i = 0; i < m_arr_Miniloading.Length; i++)
        {
            if (m_arr_Miniloading[i] != null && m_arr_Miniloading[i].isTurnedOn == true && m_arr_Miniloading[i].Update_MiniLoading())
                m_isMiniLoadingOn_AtLeastOne = true;
        }

        if (m_isMiniLoadingOn_AtLeastOne)
            UIGateKeeper.Close(this);
        else
            UIGateKeeper.Open(this);
    }

    /// <summary>
    /// Marks every caller finished and hides the overlays at once. The next Update can show one
    /// again while a caller is still inside its minimum display time.
    /// </summary>
    public void AllFinishMiniLoading()
    {
        if (m_arr_Miniloading == null)
            return;

        for (int i = 0; i < m_arr_Miniloading.Length; i++)
        {
            MiniLoading loading = m_arr_Miniloading[i];
            if (loading == null)
                continue;
            if (!loading.isTurnedOn)
                continue;
            loading.DisableAllCaller();
            loading.SetAlpha(0f);
        }
    }

    /// <summary>
    /// DisableCaller ignores an unknown caller name.
    /// </summary>
    public void FinishMiniLoading(eMiniLoadingType type, string strCaller)
    {
        if (m_arr_Miniloading == null)
            return;
        
        if (m_arr_Miniloading[(int)type] == null)
            return;
        
        if (!m_arr_Miniloading[(int)type].isTurnedOn)
            return;
        DebugCustom.Log("Miniloading closed : " + strCaller, DebugColor.brown);
        m_arr_Miniloading[(int)type].DisableCaller(strCaller);
    }

    /// <summary>
    /// A callback attaches only to a caller that is already registered, so it has to follow the
    /// matching Show call.
    /// </summary>
    public void SetCB_on(eMiniLoadingType type, string strCaller, stMiniLoadingCBInfo stCB)
    {
        if (m_arr_Miniloading == null)
            return;

        if (m_arr_Miniloading[(int)type] == null)
            return;

        if (!m_arr_Miniloading[(int)type].isTurnedOn)
            return;

        m_arr_Miniloading[(int)type].SetCallBack_for(strCaller, stCB);
	}

    public void SetCB_on(eMiniLoadingType type, string strCaller, MiniLoadingCallBack miniCB, object[] arrParams = null)
    {
        stMiniLoadingCBInfo stCB = new stMiniLoadingCBInfo();
        stCB.miniCB = miniCB;
        stCB.arrParams = arrParams;
        SetCB_on(type, strCaller, stCB);
    }

    public bool IsActiveMiniLoading(eMiniLoadingType type)
    {
        if (m_arr_Miniloading == null)
            return false;

        if (m_arr_Miniloading[(int)type] == null)
            return false;

        if (!m_arr_Miniloading[(int)type].isTurnedOn)
            return false;

        // Reflects the active state that Update_MiniLoading and SetAlpha set.
        return m_arr_Miniloading[(int)type].gameObject.activeSelf;
    }
}
