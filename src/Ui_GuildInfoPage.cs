/*
 * Shows the player's own guild, including emblem, name, experience, level, leader, member count,
 * notice and skill icons, and handles quitting, dispersing, notice editing and emblem changes.
 * InitUI clears the display and fills the fixed popup texts. Refresh then reads every value again
 * from ClientGuildManager's MyGuildData and MyMemberData. Each action sends a request through
 * ClientGuildManager and acts in a result callback. On success the page refreshes itself, closes
 * the whole guild UI through Ui_GuildEventHandler, or moves to a follow-up popup. On failure it
 * shows the guild result UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ui_GuildInfoPage : Ui_GuildMemberBasePage
{
    [SerializeField]
    private UISprite m_EmblemSprite;

    [SerializeField]
    private UILabel m_GuildName;

    [SerializeField]
    private UILabel m_ExpLabel;

    [SerializeField]
    private UIProgressBar m_ExpProgress;

    [SerializeField]
    private UILabel m_LevelLabel;

    [SerializeField]
    private UILabel m_LeaderNameLabel;

    [SerializeField]
    private UILabel m_MemCount;

    [SerializeField]
    private UILabel m_NoticeLabel;

    [SerializeField]
    private GameObject m_DisperseButton;

    [SerializeField]
    private GameObject m_NoticeEditButton;

    [SerializeField]
    private List<GuildSkillIconUI> m_ListSkillIcon = new List<GuildSkillIconUI>();

    [SerializeField]
    private GameObject m_ConfirmQuit;

    [SerializeField]
    private UILabel m_ConfirmQuitTitle;

    [SerializeField]
    private UILabel m_ConfirmQuitText;

    [SerializeField]
    private GameObject m_ConfirmDisperse;

    [SerializeField]
    private UILabel m_ConfirmDisperseLabel_1;

    [SerializeField]
    private UILabel m_ConfirmDisperseLabel_2;

    [SerializeField]
    private UILabel m_ConfirmDisperseLabel_3;

    [SerializeField]
    private GameObject m_NoticeDisperse;

    [SerializeField]
    private UILabel m_NoticeDisperseLabel_1;

    [SerializeField]
    private UILabel m_NoticeDisperseLabel_2;

    [SerializeField]
    private Ui_GuildEmblemChange m_ChangeEmblem;

    [SerializeField]
    private HavanaTouchKeyboard m_KeyboardObject;

    /// <summary>
    /// Puts the page in a blank state before guild data is shown: data labels emptied, permission
    /// buttons and popups hidden. Every field is null-checked so a missing inspector reference is
    /// skipped rather than throwing.
    /// </summary>
    public override void InitUI()
    {
        base.InitUI();

        if (m_ListSkillIcon == null)
            m_ListSkillIcon = new List<GuildSkillIconUI>();

        if (m_EmblemSprite != null)
            m_EmblemSprite.spriteName = string.Empty;

        if (m_GuildName != null)
            m_GuildName.text = string.Empty;

        if (m_ExpLabel != null)
            m_ExpLabel.text = string.Empty;

        if (m_LevelLabel != null)
            m_LevelLabel.text = string.Empty;

        if (m_LeaderNameLabel != null)
            m_LeaderNameLabel.text = string.Empty;

        if (m_MemCount != null)
            m_MemCount.text = string.Empty;

        if (m_NoticeLabel != null)
            m_NoticeLabel.text = string.Empty;

        if (m_DisperseButton != null)
            m_DisperseButton.SetActive(false);

        if (m_NoticeEditButton != null)
            m_NoticeEditButton.SetActive(false);

        if (m_ConfirmQuit != null)
            m_ConfirmQuit.SetActive(false);

        // Popup texts here come from fixed string keys, not guild data, so they are set once here
        // instead of on every Refresh.
        if (m_ConfirmQuitTitle != null)
            m_ConfirmQuitTitle.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_POPUP_DROPOUT_OR_NOT);

        if (m_ConfirmQuitText != null)
            m_ConfirmQuitText.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_POPUP_DROPOUT_LIMIT);

        if (m_ConfirmDisperse != null)
            m_ConfirmDisperse.SetActive(false);
        if (m_ConfirmDisperseLabel_1 != null)
            m_ConfirmDisperseLabel_1.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_DISPERSE_1);
        if (m_ConfirmDisperseLabel_2 != null)
            m_ConfirmDisperseLabel_2.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_DISPERSE_2);
        if (m_ConfirmDisperseLabel_3 != null)
            m_ConfirmDisperseLabel_3.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_DISPERSE_TIME_LIMIT);

        if (m_NoticeDisperse != null)
            m_NoticeDisperse.SetActive(false);
        if (m_NoticeDisperseLabel_1 != null)
            m_NoticeDisperseLabel_1.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_DISPERSE_COMPLETE);                                    
        if (m_NoticeDisperseLabel_2 != null)
            m_NoticeDisperseLabel_2.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_DISPERSE_TIME_LIMIT);

        // The emblem editor is initialised and immediately closed so it starts hidden;
        // OpenChangeEmblem is what later shows it.
        if (m_ChangeEmblem != null)
        {
            m_ChangeEmblem.InitUI();
            m_ChangeEmblem.CloseUI();
        }
    }

    /// <summary>
    /// Rebuilds every displayed value from the current guild data. It is called again after a
    /// successful notice edit or emblem change so those edits appear at once.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();

        if (m_EmblemSprite != null)
            m_EmblemSprite.spriteName = GuildSettings.GetEmblemString(BaseManager<ClientGuildManager>.Instance.MyGuildData.EmblemIndex);

        if (m_GuildName != null)
            m_GuildName.text = BaseManager<ClientGuildManager>.Instance.MyGuildData.Name;

        if (m_ExpLabel != null)
        {
            // A MaxExp of -1 is shown as the max-level string instead of numbers. Otherwise {0:n0}
            // adds group separators for the current culture, e.g. 12345 and 20000 give "12,345 /
            // 20,000".
            if (BaseManager<ClientGuildManager>.Instance.MyGuildData.MaxExp == -1)
                m_ExpLabel.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_SKILL_LEVEL_MAX);
            else
                m_ExpLabel.text = string.Format("{0:n0} / {1:n0}", BaseManager<ClientGuildManager>.Instance.MyGuildData.CurExp, BaseManager<ClientGuildManager>.Instance.MyGuildData.MaxExp);
        }

        if (m_ExpProgress != null)
        {
            // Fill ratio is CurExp divided by MaxExp in floating point, e.g. 500 / 2000 gives
            // 0.25; both are cast to float so integer division does not truncate it to 0.
            float value = (float)BaseManager<ClientGuildManager>.Instance.MyGuildData.CurExp / (float)BaseManager<ClientGuildManager>.Instance.MyGuildData.MaxExp;
            m_ExpProgress.value = value;
        }

        if (m_LevelLabel != null)
            m_LevelLabel.text = BaseManager<ClientGuildManager>.Instance.MyGuildData.Level.ToString();

        if (m_LeaderNameLabel != null)
            m_LeaderNameLabel.text = BaseManager<ClientGuildManager>.Instance.MyGuildData.LeaderName;
        
        if (m_MemCount != null)
            m_MemCount.text = string.Format("{0:n0} / {1:n0}", BaseManager<ClientGuildManager>.Instance.MyGuildData.CurMember, BaseManager<ClientGuildManager>.Instance.MyGuildData.MaxMember);

        if (m_NoticeLabel != null)
            m_NoticeLabel.text = BaseManager<ClientGuildManager>.Instance.MyGuildData.Notice;

        // Disperse and notice-edit buttons are shown only when the member's permissions allow that
        // action; they are re-evaluated on each Refresh.
        if (m_DisperseButton != null)
            m_DisperseButton.SetActive(BaseManager<ClientGuildManager>.Instance.MyMemberData.IsAbleAction(eGuildPermissionType.DISPERSE));

        if (m_NoticeEditButton != null)
            m_NoticeEditButton.SetActive(BaseManager<ClientGuildManager>.Instance.MyMemberData.IsAbleAction(eGuildPermissionType.EDIT_NOTICE));

        // Skill lines are matched to icons by position: the n-th entry in the dictionary's
        // enumeration order goes to m_ListSkillIcon[n].
        var skillLineList = GuildSettings.SkillLineDictionary;

        int count = 0;
        foreach (var kv in skillLineList)
        {
            int level, exp;
            GuildSkillTemplate template = null;
            // When the guild has no data for a skill line, the level 0 template is shown so the
            // icon still has something to display.
            if (BaseManager<ClientGuildManager>.Instance.MyGuildData.GetSkillData(kv.Key, out level, out exp))
                template = GuildSettings.GetSkill(kv.Key, level);
            else
                template = GuildSettings.GetSkill(kv.Key, 0);

            // Skill lines beyond the number of icons are skipped, and icons beyond the number of
            // skill lines keep whatever they showed before.
            if (m_ListSkillIcon != null && m_ListSkillIcon.Count > count && m_ListSkillIcon[count] != null)
                m_ListSkillIcon[count].SetData(template, BaseManager<ClientGuildManager>.Instance.MyGuildData);
            ++count;                 
        }
    }

    public void OpenConfirmQuit()
    {
        if (m_ConfirmQuit != null)
            m_ConfirmQuit.SetActive(true);
    }

    public void CloseConfirmQuit()
    {
        if (m_ConfirmQuit != null)
            m_ConfirmQuit.SetActive(false);
    }

    /// <summary>
    /// On success the whole guild UI is closed first, then the completion popup is shown. On
    /// failure the result message is shown and only the quit confirmation closes, leaving the page
    /// open.
    /// </summary>
    public void OnClickQuit()
    {
        BaseManager<ClientGuildManager>.Instance.Action_QuitGuild(
            (ePacketResult result) =>
            {
                if (result == ePacketResult.PACKET_RESULT_SUCCESSED)
                {
                    Ui_GuildEventHandler.Instance.CloseUI();                                         
                    BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_POPUP_DROPOUT_COMPLETE));                                       
                }
                else
                {
                    BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(result);                   
                    CloseConfirmQuit();
                }
            }
        );
    }

    /// <summary>
    /// Opens the touch keyboard with _SendEditNotice as its callback; without a keyboard reference
    /// the click does nothing.
    /// </summary>
    public void OnClickEditNotice()
    {
        if (m_KeyboardObject == null)
            return;
        m_KeyboardObject.ShowInputField(_SendEditNotice);
        return;                    
    }

    /// <summary>
    /// Receives the typed notice and asks for confirmation. Only the OK branch sends the edit; the
    /// cancel branch is empty, so the text is discarded and the notice stays unchanged.
    /// </summary>
    private void _SendEditNotice(string content)
    {
        string strChangeContent = content;
        BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel(
                    HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_NOTICE_CHANGE_POPUP_TITLE),
                    HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_NOTICE_CHANGE_POPUP_TOOLTIP),
                     // 확인
                     delegate
                     {
                         BaseManager<ClientGuildManager>.Instance.Action_EditGuildNotice(strChangeContent, OnReceiveEditNotice);
                     },
                     // 취소
                     delegate
                     {
                     });
    }

    /// <summary>
    /// After a successful edit, Refresh redraws the notice label from guild data, which shows the
    /// stored notice and not the typed string.
    /// </summary>
    void OnReceiveEditNotice(ePacketResult result)
    {
        if (result == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_EDIT_NOTICE_SUCCESSED));
            Refresh();
        }
        else
        {
            BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(result);
        }
    }

    public void OpenConfirmDisperse()
    {
        if (m_ConfirmDisperse != null)
            m_ConfirmDisperse.SetActive(true);
    }

    public void CloseConfirmDisperse()
    {
        if (m_ConfirmDisperse != null)
            m_ConfirmDisperse.SetActive(false);
    }

    public void OpenNoticeDisperse()
    {
        if (m_NoticeDisperse != null)
            m_NoticeDisperse.SetActive(true);
    }

    public void CloseNoticeDisperse()
    {
        if (m_NoticeDisperse != null)
            m_NoticeDisperse.SetActive(false);
    }

    /// <summary>
    /// Closes the whole guild UI after dispersal, since the guild this page shows no longer exists.
    /// </summary>
    public void OnClickOK_NoticeDisperse()
    {
        Ui_GuildEventHandler.Instance.CloseUI();
    }

    /// <summary>
    /// Success swaps the confirmation popup for the dispersal notice, whose OK button closes the
    /// guild UI. Failure only shows the result and closes the confirmation.
    /// </summary>
    public void OnClickDisperse()
    {
        BaseManager<ClientGuildManager>.Instance.Action_DisperseGuild(
            (ePacketResult result) =>
            {
                if (result == ePacketResult.PACKET_RESULT_SUCCESSED)
                {
                    CloseConfirmDisperse();
                    OpenNoticeDisperse();
                }
                else
                {
                    BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(result);
                    CloseConfirmDisperse();
                }                  
            }
        );
    }

    /// <summary>
    /// Without emblem permission the call returns silently, with no message.
    /// </summary>
    public void OpenChangeEmblem()
    {
        if (!BaseManager<ClientGuildManager>.Instance.MyMemberData.IsAbleAction(eGuildPermissionType.EDIT_EMBLEM))
            return;

        if (m_ChangeEmblem != null)
        {
            m_ChangeEmblem.OpenUI(BaseManager<ClientGuildManager>.Instance.MyGuildData);
            // After a successful emblem edit, the editor calls back into this page's Refresh so
            // the new emblem sprite appears.
            m_ChangeEmblem.OnSuccessEditEmblemMethod = this.Refresh;
        }
    }

    public void CloseChangeEmblem()
    {
        if (m_ChangeEmblem != null)
            m_ChangeEmblem.CloseUI();
    }
}
