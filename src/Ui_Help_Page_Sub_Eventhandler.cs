/*
 * Fills a help sub page from one help topic: the main title, a tab list of sub entries, and the
 * selected entry's image and tooltip labels. The list-based SetHelpPage loads the topic from
 * HelpManager, picks the selected sub entry, sets the title, rebuilds the tabs and refreshes. A
 * tab click calls the other overload, which swaps only the sub entry and refreshes. Refresh lays
 * out the tables at once. Its coroutine repeats the layout at the end of the frame, fits a
 * collider to the table and resets the scroll view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ui_Help_Page_Sub_Eventhandler : CacheObject
{
    [SerializeField] GameObject m_SubTabObject;
    [SerializeField] ScrollGridView m_Grid;
    [SerializeField] UISprite m_DescImg;
    [SerializeField] UILabel m_MainHelpContentsLabel;
    [SerializeField] List<UILabel> m_listToolTip;

    [SerializeField] UIScrollView m_ScrollView;
    [SerializeField] UITable m_Table;

    [SerializeField] UITable m_TextTable;

    HelpContentslist CurrentHelpContents = new HelpContentslist();
    HelpContentsData m_ContentsData = new HelpContentsData();
    stHelpSubContentsData m_SubcontentsData = new stHelpSubContentsData();
    /// <summary>
    /// Prefix for the title's string table key, so a contents key K is looked up as String_K.
    /// </summary>
    readonly string strMainContentsName = "String_";
    public void SetHelpPage(HelpContentslist contentslist)
    {
        CurrentHelpContents = contentslist;

        // A selected sub key of 0 leaves the page content unchanged.
        if (CurrentHelpContents.SelectedSubKey == 0)
            return;

        m_ContentsData = BaseManager<HelpManager>.Instance.GetHelpContentsData(CurrentHelpContents.HelpContentsKey);
        // The selected entry must be set before SetSubTab, because each new tab compares its title
        // with it through IsSelectedTab.
        m_SubcontentsData = m_ContentsData.GetSubHelpContentsData(CurrentHelpContents.SelectedSubKey);

        if (m_MainHelpContentsLabel != null)
        {
            string key = StringUtils.Append(strMainContentsName, m_ContentsData.ConTentsKey);
            m_MainHelpContentsLabel.text = BaseManager<StringTable>.Instance.GetString(key); 
        }
        SetSubTab();        
        Refresh();
    }
    public void SetHelpPage(stHelpSubContentsData _subContentsData)
    {
        m_SubcontentsData = _subContentsData;
        Refresh();
    }
   
    void SetSubTab()
    {
        if (m_Grid == null || m_SubTabObject == null)
            return;

        // Clearing first keeps repeat calls from stacking duplicate tabs.
        m_Grid.ClearData(true);
        foreach (KeyValuePair<string, stHelpSubContentsData> data in m_ContentsData.DicSubContentsData)
        {
            GameObject obj = NGUITools.AddChild(m_Grid.gameObject, m_SubTabObject);
            if (obj == null)
                continue;

            Ui_Help_Page_Sub_Tab_EventHandler sub = obj.GetComponent<Ui_Help_Page_Sub_Tab_EventHandler>();
            if (sub != null)
            {
                // The back reference is set before SetSubTab, so the tab can check its selection
                // and later report clicks.
                sub.SubHelpPage_Eventhandler = this;
                sub.SetSubTab(data.Value);
            }
            m_Grid.PushBack(sub);
        }
    }
    void Refresh()
    {
        StopCoroutine(RefreshTable()); 

        if (m_DescImg != null)
        {
            // An entry without a texture name hides the image.
            if (string.IsNullOrEmpty(m_SubcontentsData.strTextureName))
                m_DescImg.gameObject.SetActive(false);
            else
            {
                m_DescImg.gameObject.SetActive(true);
                m_DescImg.spriteName = m_SubcontentsData.strTextureName;
            }
        }

        // Every label is cleared and hidden first, so an entry with fewer tooltips leaves the
        // extra labels hidden.
        if (m_listToolTip != null)
        {
            for (int i = 0; i < m_listToolTip.Count; i++)
            {
                if (m_listToolTip[i] == null)
                    continue;
                m_listToolTip[i].text = string.Empty;
                m_listToolTip[i].gameObject.SetActive(false);
            }
        }
        if (m_listToolTip != null && m_SubcontentsData.listToolTip != null)
        {
            // If the entry has more tooltips than labels, for example 4 against 3, the method
            // returns here. All labels stay hidden and the tables are not laid out.
            if (m_listToolTip.Count < m_SubcontentsData.listToolTip.Count)
                return;

            for (int i = 0; i < m_SubcontentsData.listToolTip.Count; i++)
                SetToolTipLabel(m_SubcontentsData.listToolTip[i], m_listToolTip[i]);
        }
        if (m_TextTable != null)
            m_TextTable.Reposition();
        // The table is laid out now and again at the end of the frame by RefreshTable.
        if (m_Table != null)
        {
            m_Table.Reposition();
            StartCoroutine(RefreshTable());
        }
    }
    IEnumerator RefreshTable()
    {
        yield return new WaitForEndOfFrame();
        if (m_Table != null)
        {
            m_Table.Reposition();

            // A BoxCollider is added only if the table lacks one, then sized to the table's
            // widgets.
            BoxCollider boxCollider = NGUITools.AddMissingComponent<BoxCollider>(m_Table.gameObject);
            NGUITools.UpdateWidgetCollider(m_Table.gameObject);
        }
        if (m_ScrollView != null)
            m_ScrollView.ResetPosition();
    }
   
    /// <summary>
    /// An empty key hides the label, and any other key is shown through the string table.
    /// </summary>
    void SetToolTipLabel(string _str, UILabel _label)
    {
        if (_label == null)
            return;
        if (string.IsNullOrEmpty(_str))
            _label.gameObject.SetActive(false);
        else
        {
            _label.gameObject.SetActive(true);
            _label.text = BaseManager<StringTable>.Instance.GetString(_str); 
        }
    }
    public bool IsSelectedTab(string strSubTabName)
    {
        // Selection is an exact, case-sensitive match on the title key; strSubTabName must not be
        // null.
        return strSubTabName.Equals(m_SubcontentsData.strToolTie_Title);
    }
   
}
