/*
 * One chat row that works in one of two modes: normal, with a name label and a content label, or
 * announce, with a single label. The GridMode setter switches the mode objects on or off and
 * chooses which label receives the text. Init fills that label's text and colour and moves the row
 * under the table; OffThisGrid moves it under the handler's container for idle rows. The corner
 * and height getters report world-space bounds of the labels of the current mode.
 */
using UnityEngine;

public class UI_Chat_Grid_Handler : CacheObject
{
    ///< 상속받은 데이터의 스타일에 맞게 초기화 시키기 위한 API.
    UI_BaseChat_EventHandler m_ParentHandler = null;            // 부모..

    ///< Grid의 Line에 넣은 Label들의 Height를 얻어와서 다음 Grid에 지정.
    [SerializeField]
    UI_Chat_TableHandler m_ParentTable = null;                         ///< 최상단 panel

    [SerializeField]
    GameObject m_NormalModeObj;
    [SerializeField]
    UILabel m_name;
    [SerializeField]
    UILabel m_content;

    [SerializeField]
    GameObject m_AnnounceModeObj;
    [SerializeField]
    UILabel m_announce;

    UILabel m_TargetLabel = null;

    eChatGridMode m_GridMode;

    public UI_BaseChat_EventHandler PARENT_HANDLER
    {
        get { return m_ParentHandler; }
        set { m_ParentHandler = value; }
    }

    /// <summary>
    /// Any value other than the two modes changes neither the objects nor the target label.
    /// </summary>
    public eChatGridMode GridMode
    {
        get { return m_GridMode; }
        set
        {
            m_GridMode = value;
            switch (value)
            {
                case eChatGridMode.NORMAL_GRID:

                    if (m_NormalModeObj != null)
                        m_NormalModeObj.SetActive(true);
                    if (m_AnnounceModeObj != null)
                        m_AnnounceModeObj.SetActive(false);

                    m_TargetLabel = m_content;
                    break;
                case eChatGridMode.ANNOUNCE_GRID:

                    if (m_NormalModeObj != null)
                        m_NormalModeObj.SetActive(false);
                    if (m_AnnounceModeObj != null)
                        m_AnnounceModeObj.SetActive(true);

                    m_TargetLabel = m_announce;
                    break;
            }
        }
    }

    /// <summary>
    /// Uses NGUI's worldCorners order (bottom-left, top-left, top-right, bottom-right), so index 1
    /// is the top-left corner. Returns zero when the label for the current mode is missing.
    /// </summary>
    public Vector3 GetTopLeftVec3()
    {
        switch (GridMode)
        {
            case eChatGridMode.NORMAL_GRID:

                if (m_name != null)
                    return m_name.worldCorners[1];
                break;
            case eChatGridMode.ANNOUNCE_GRID:

                if (m_announce != null)
                    return m_announce.worldCorners[1];
                break;
        }

        return Vector3.zero;
    }

    public Vector3 GetBottomRightVec3()
    {
        switch (GridMode)
        {
            case eChatGridMode.NORMAL_GRID:
                if (m_content != null)
                    return m_content.worldCorners[3];
                break;
            case eChatGridMode.ANNOUNCE_GRID:
                if (m_announce != null)
                    return m_announce.worldCorners[3];
                break;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Gives the world-space height of the active mode's text label, taken from its right edge, or
    /// 0 when that label is missing.
    /// </summary>
    public float GetMarginHeight()
    {
        switch (GridMode)
        {
            case eChatGridMode.NORMAL_GRID:
                if (m_content != null)
                    return m_content.worldCorners[2].y - m_content.worldCorners[3].y;
                break;
            case eChatGridMode.ANNOUNCE_GRID:
                if (m_announce != null)
                    return m_announce.worldCorners[2].y - m_announce.worldCorners[3].y;
                break;
        }

        return 0.0f;
    }

    /// <summary>
    /// Only reparents the row and leaves it active. Once out of the table, the row is no longer
    /// laid out by the table. Nothing happens without a parent handler and its container.
    /// </summary>
    public void OffThisGrid()
    {
        if (PARENT_HANDLER == null || PARENT_HANDLER.DisabledGridPool == null)
            return;

        SelfTransform.SetParent(PARENT_HANDLER.DisabledGridPool);
    }

    /// <summary>
    /// Labels not assigned in the inspector are looked up by child name. Announce text is wrapped
    /// as "[ text ]", and a null colour becomes white. Finally the row becomes the last child of
    /// the table.
    /// </summary>
    public void Init(string name, string content, Color? contentColorTint)
    {
        if (PARENT_HANDLER == null || PARENT_HANDLER.TableParent == null)
            return;

        UI_Chat_TableHandler pt = PARENT_HANDLER.TableParent;
        if (pt == null)
            return;

        // Initializing UnityEngine.UI
        // The meaning of initializing is deactivating inner parts and activate target part by the mode
        if (m_name == null)
        {
            Transform objTmp = transform.Find("NameLabel");

            if (objTmp != null)
                m_name = objTmp.GetComponent<UILabel>();
        }
        if (m_content == null)
        {
            Transform objTmp = transform.Find("TextLabel");

            if (objTmp != null)
                m_content = objTmp.GetComponent<UILabel>();
        }
        if (m_announce == null)
        {
            Transform objTmp = transform.Find("AnnounceLabel");

            if (objTmp != null)
                m_announce = objTmp.GetComponent<UILabel>();
        }

        // Assigning the mode to itself reruns the setter, so the mode objects and m_TargetLabel
        // match the current mode, including labels that were only just found above.
        GridMode = GridMode;

        // The name label is written in both modes. Announce rows receive a null name from the
        // handler.
        m_name.text = name;
        if (m_TargetLabel != null)
        {
            if (GridMode == eChatGridMode.ANNOUNCE_GRID)
            {
                m_TargetLabel.text = StringUtils.Append("[ ", content, " ]");
            }
            else
            {
                m_TargetLabel.text = content;
            }
            if (contentColorTint != null)
            {
                m_TargetLabel.color = (Color)contentColorTint;
            }
            else
            {
                m_TargetLabel.color = Color.white;
            }
        }
        SelfTransform.SetParent(pt.UI_TABLE.transform);
    }
}
