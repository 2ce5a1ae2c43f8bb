/*
 * Switches the guild screen for a player with no guild between an entrance and two subpages,
 * founding and the recommended list. InitUI hides all three, points each subpage's ParentPage back
 * here and re-initializes it, so every opening path starts from a reset state. ResetUI returns to
 * the entrance and makes the back button close the whole guild UI.
 */
using UnityEngine;

public class Ui_GuildNoneMember : CacheObject
{
    [SerializeField]
    private GameObject m_Entrance = null;
    [SerializeField]
    private Ui_GuildCreatePage m_GuildCreate = null;
    [SerializeField]
    private Ui_GuildRecommendListPage m_GuildList = null;

    public void InitUI()
    {
        if (m_Entrance != null)
        {
            m_Entrance.SetActive(false);
        }
        if (m_GuildCreate != null)
        {
            m_GuildCreate.SelfObject.SetActive(false);
            m_GuildCreate.ParentPage = this;
            m_GuildCreate.InitUI();
        }
        if (m_GuildList != null)
        {
            m_GuildList.SelfObject.SetActive(false);
            m_GuildList.ParentPage = this;
            m_GuildList.InitUI();
        }
    }

    public void OpenEntrance()
    {
        SelfObject.SetActive(true);

        if (m_Entrance != null)
        {
            m_Entrance.SetActive(true);
        }
    }

    public void ResetUI()
    {
        InitUI();
        OpenEntrance();

        if (Ui_GuildEventHandler.Instance != null)
        {
            // The back button is rebound only while the guild handler instance exists.
            BaseManager<UIManager>.Instance.SetBackButtonMode(Ui_GuildEventHandler.Instance.CloseUI);
        }
    }

    // 컨텐트 진입 버튼
    public void OpenGuildCreate()
    {
        InitUI();

        if (m_GuildCreate != null)
        {
            m_GuildCreate.OpenUI();
        }
    }

    public void OpenGuildList()
    {
        InitUI();
        if (m_GuildList != null)
        {
            m_GuildList.OpenUI();
            // The list page opens at once and is redrawn when the recommended guilds reply
            // arrives; the result code is not checked.
            BaseManager<ClientGuildManager>.Instance.Action_UpdateRecommendGuild((result) =>
            {
                if (m_GuildList != null)
                {
                    m_GuildList.Refresh();
                }
            });
        }
    }
}
