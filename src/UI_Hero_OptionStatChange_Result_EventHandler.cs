/*
 * Result popup for a stat change. While it is open, it hides the panel that opened it, and it
 * shows that panel again when it is destroyed. Init shows the changed item in a fresh grid cell
 * and copies the before and after stat rows from the caller's rows.
 */
using UnityEngine;

public class UI_Hero_OptionStatChange_Result_EventHandler : BasePopup
{
    UI_Hero_OptionChange_EventHandler m_Parent;
    public UI_Hero_OptionChange_EventHandler PARENT_HANDLER
    {
        get { return m_Parent; }
        set { m_Parent = value; }
    }

    [SerializeField]
    GameObject m_ResultGridItemPrefab;
    [SerializeField]
    Transform m_ResultGridParent;

    Hero_Item_GridItem m_ResultItem;

    [SerializeField]
    UI_Hero_ItemStat_EventHandler[] m_arrPrev;
    [SerializeField]
    UI_Hero_ItemStat_EventHandler[] m_arrNext;

    protected override void Refresh()
    {
    }

    public void Init(UI_Hero_ItemStat_EventHandler[] prevOptions, UI_Hero_ItemStat_EventHandler[] nextOptions, ItemInstanceInfo RankUpItem, bool isSuccess = true)
    {
        // The parent is hidden before any argument check, so it stays hidden even when Init
        // returns early.
        if (PARENT_HANDLER != null)
        {
            PARENT_HANDLER.gameObject.SetActive(false);
        }

        if ((prevOptions == null) || (nextOptions == null | RankUpItem == null))
            return;

        if (m_arrNext == null || m_arrPrev == null)
            return;

        if (m_ResultGridItemPrefab != null && m_ResultGridParent != null)
        {
            m_ResultItem = null;
            // Old children are removed first, so the grid holds only one result cell.
            NGUITools.DestroyChildren(m_ResultGridParent);
            GameObject result = NGUITools.AddChild(m_ResultGridParent.gameObject, m_ResultGridItemPrefab);
            m_ResultItem = result.GetComponent<Hero_Item_GridItem>();

            if (m_ResultItem != null)
            {
                m_ResultItem.ITEM_INSTANCE = RankUpItem;
            }
        }

        if (prevOptions != null)
        {
            // Popup rows beyond the caller's row count are destroyed; with 4 popup rows and 3
            // source rows, the fourth is removed.
            for (int ii = 0; ii < m_arrPrev.Length; ii++)
            {
                if(prevOptions.Length > ii )
                {
                    m_arrPrev[ii].Copy(prevOptions[ii], prevOptions[ii]);
                }
                else
                {
                    GameObject.Destroy(m_arrPrev[ii].gameObject);
                }
            }
        }

        if(nextOptions != null)
        {
            for (int ii = 0; ii < m_arrNext.Length; ii++)
            {
                if (nextOptions.Length > ii)
                {
                    // The matching before row is passed as the second argument so the after row
                    // has something to compare against; a before row is passed its own source
                    // twice.
                    if (prevOptions != null && prevOptions.Length > ii)
                        m_arrNext[ii].Copy(nextOptions[ii], prevOptions[ii]);
                    else
                        m_arrNext[ii].Copy(nextOptions[ii]);
                }
                else
                {
                    GameObject.Destroy(m_arrNext[ii].gameObject);
                }
            }
        }
    }


    public void OnClickExit()
    {
        OnCancleClick();
    }

    /// <summary>
    /// Shows the parent panel again however the popup is closed.
    /// </summary>
    private void OnDestroy()
    {
        if (PARENT_HANDLER != null)
        {
            PARENT_HANDLER.gameObject.SetActive(true);
        }
    }

}
