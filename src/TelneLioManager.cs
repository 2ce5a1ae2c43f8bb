/*
 * Adds a FendeVio loader to the manager's own object on demand and routes announcement and event
 * requests to it. InitManager initialises that loader. InitAnnouncement and InitEvent bind a
 * button, while LoadAnnouncement and LoadEvent load content into AnnouncementObject or
 * EventObject, which callers must set beforehand. Each of these four first requires
 * fendeviomanager and points AssetBundleManager at its configurationPath before calling the
 * loader.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Opens the publisher's announcement and event pages through FendeVio loader components added to
/// this object. The reset type is STABLE.
/// </summary>
public class TelneLioManager : BaseManager<TelneLioManager>
{
    private bool m_bShowPopupFirst;

    public FendeVio.FendeVioManager fendeviomanager;

    private GameObject m_AnnouncementObject;
    private GameObject m_EventObject;

    public TelneLioManager()
    {
    }

	public bool ShowPopupFirst
    {
        get
        {
            return m_bShowPopupFirst;
        }
        set
        {
            m_bShowPopupFirst = value;
        }
    }

	protected override eManagerResetType GetResetType()
    {
        return eManagerResetType.STABLE;
    }

    public GameObject AnnouncementObject
    {
        get
        {
            return m_AnnouncementObject;
        }
        set
        {
            m_AnnouncementObject = value;
        }
    }

    public GameObject EventObject
    {
        get
        {
            return m_EventObject;
        }
        set
        {
            m_EventObject = value;
        }
    }

    /// <summary>
    /// Adds the loader if it is missing and waits for it to initialise with fendeviomanager. If
    /// fendeviomanager is unset, it is passed as null.
    /// </summary>
    public IEnumerator InitManager()
    {
        // AddMissingComponent returns the existing loader when there is one, so every call here
        // shares a single loader.
        FendeVio.FendeVioLoader loader = NGUITools.AddMissingComponent<FendeVio.FendeVioLoader>(gameObject);

        if (loader != null)
        {
            yield return loader.Initialize(fendeviomanager);
        }
    }

    /// <summary>
    /// Returns early with nothing changed when fendeviomanager or btn is null; a null button is not
    /// logged.
    /// </summary>
    public void InitAnnouncement(GameObject btn)
    {
        if (fendeviomanager == null)
        {
            Debug.ForceLogError("fendeviomanager null");
            return;
        }

        if (btn == null)
            return;

        // PopupManager's escape handling is switched on to ignore before the loader takes the
        // button; nothing in this class switches it back.
        BaseManager<PopupManager>.Instance.IgnoreEsc = true;

        FendeVio.FendeVioLoader loader = NGUITools.AddMissingComponent<FendeVio.FendeVioLoader>(gameObject as GameObject);


        // The asset bundle source is set on every call, before the loader uses it.
        AssetBundleManager.SetSourceAssetBundleURL(fendeviomanager.configurationPath);
        loader.setAnnouncement(fendeviomanager, btn);
    }

    public void LoadAnnouncement()
    {
        if (fendeviomanager == null)
        {
            Debug.ForceLogError("fendeviomanager null");
            return;
        }

        // The UI camera is closed before loading, as in LoadEvent.
        BaseManager<UIManager>.Instance.SetCloseUICamera();

		FendeVio.FendeVioLoader loader = NGUITools.AddMissingComponent<FendeVio.FendeVioLoader>(gameObject);
        AssetBundleManager.SetSourceAssetBundleURL(fendeviomanager.configurationPath);
        loader.LoadAnnouncement(fendeviomanager, m_AnnouncementObject);
    }

    public void InitEvent(GameObject btn)
    {
        if (fendeviomanager == null)
        {
            Debug.ForceLogError("fendeviomanager null");
            return;
        }

        // As in InitAnnouncement, a null button returns silently after the manager check.
        if (btn == null)
            return;

        BaseManager<PopupManager>.Instance.IgnoreEsc = true;

        FendeVio.FendeVioLoader loader = NGUITools.AddMissingComponent<FendeVio.FendeVioLoader>(gameObject as GameObject);


        AssetBundleManager.SetSourceAssetBundleURL(fendeviomanager.configurationPath);
        loader.setEvent(fendeviomanager, btn);
    }

    public void LoadEvent()
    {
        if (fendeviomanager == null)
        {
            Debug.ForceLogError("fendeviomanager null");
            return;
        }

        BaseManager<UIManager>.Instance.SetCloseUICamera();

		FendeVio.FendeVioLoader loader = NGUITools.AddMissingComponent<FendeVio.FendeVioLoader>(gameObject);
        AssetBundleManager.SetSourceAssetBundleURL(fendeviomanager.configurationPath);
        // Loads into whatever EventObject holds at call time, which may be null if it was never
        // set.
        loader.LoadEvent(fendeviomanager, m_EventObject);
    }
}
