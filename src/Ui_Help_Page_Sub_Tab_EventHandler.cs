/*
 * One tab in the help sub page list. It shows its entry's title from the string table on both the
 * normal and disabled labels. It turns its toggle on when the owning page reports the entry as
 * selected. A click hands the entry back to the page.
 */
using UnityEngine;

public class Ui_Help_Page_Sub_Tab_EventHandler : BaseScrollItem
{
    public Ui_Help_Page_Sub_Eventhandler SubHelpPage_Eventhandler { get; set; }

    [SerializeField]UILabel m_SubTabName;
    [SerializeField]UILabel m_DisableSubTabName;

    [SerializeField]UIToggle m_Toggle;
    stHelpSubContentsData m_HelpSubContetnsData = new stHelpSubContentsData();
    public void SetSubTab(stHelpSubContentsData subData)
    {
        m_HelpSubContetnsData = subData;

        if (m_SubTabName != null)
        {
            string str = BaseManager<StringTable>.Instance.GetString(subData.strToolTie_Title);
            m_SubTabName.text = str;
            if (m_DisableSubTabName != null)
                m_DisableSubTabName.text = str;
        }
        // The toggle is set only when the owner was assigned before this call, as the page does
        // when building tabs.
        if (SubHelpPage_Eventhandler != null && SubHelpPage_Eventhandler.IsSelectedTab(subData.strToolTie_Title) && m_Toggle != null)
        {
            m_Toggle.Set(true, true);
        }
    }

    public void OnClickSubTab()
    {
        // Clicks do nothing until an owner is assigned.
        if (SubHelpPage_Eventhandler != null)
            SubHelpPage_Eventhandler.SetHelpPage(m_HelpSubContetnsData);
    }
}
