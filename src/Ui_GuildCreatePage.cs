/*
 * Builds and drives the guild founding screen. InitUI clears the completion notice, rebuilds one
 * emblem grid item per non-null default emblem template, shows the founding cost and selects the
 * first emblem. Emblem clicks go back through SelectEmblem, and _SelectedEmblemNum is the only
 * selection state. Founding is sent from the button, or when the name input gains a newline, with
 * the trimmed name and the selected item's emblem index. The reply callback either shows an error
 * or reveals the notice with the new guild's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ui_GuildCreatePage : CacheObject
{
    /// <summary>
    /// Set by the owning page, not the inspector; OpenUI hands the back button this page's ResetUI
    /// only when it is set.
    /// </summary>
    [NonSerialized]
    public Ui_GuildNoneMember ParentPage = null;

    [SerializeField]
    private GameObject m_EmblemPrefab = null;
    [SerializeField]
    private ScrollGridView m_Grid = null;
    [SerializeField]
    private UIInput m_InputField = null;
    [SerializeField]
    private UISprite m_CostIcon = null;
    [SerializeField]
    private UILabel m_CostAmount = null;

    [SerializeField]
    private GameObject m_NoticeCreatedObject = null;
    [SerializeField]
    private UILabel m_NoticeCreatedLabel_1 = null;
    [SerializeField]
    private UILabel m_NoticeCreatedLabel_2 = null;

    /// <summary>
    /// Position in m_ListEmblemGrid of the highlighted item, not an emblem index; only SelectEmblem
    /// replaces it, so it survives InitUI.
    /// </summary>
    private int _SelectedEmblemNum = 0;
    private List<Ui_GuildEmblem_GridItem> m_ListEmblemGrid = new List<Ui_GuildEmblem_GridItem>();
    #region InitialUI

    /// <summary>
    /// Resets the notice: the guild-name label is emptied, the completion text is filled in, and
    /// the notice stays hidden until a founding succeeds.
    /// </summary>
    void _InitNoticeCreate()
    {
        if (m_NoticeCreatedLabel_1 != null)
        {
            m_NoticeCreatedLabel_1.text = string.Empty;
        }
        if (m_NoticeCreatedLabel_2 != null)
        {
            m_NoticeCreatedLabel_2.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_FOUNDATION_COMPLETE);
        }

        if (m_NoticeCreatedObject != null)
        {
            m_NoticeCreatedObject.SetActive(false);
        }
    }

    void _ShowNoticeCreated()
    {
        if (m_NoticeCreatedLabel_1 != null)
        {
            // The name is read from the guild manager's own guild data rather than the input,
            // which OnClickFoundation has already emptied; a guild named Alpha shows as "[Alpha]".
            m_NoticeCreatedLabel_1.text = string.Format("[{0}]", BaseManager<ClientGuildManager>.Instance.MyGuildData.Name);
        }
        if (m_NoticeCreatedObject != null)
        {
            m_NoticeCreatedObject.SetActive(true);
        }
    }

    public void OnClickCreatedConfirm()
    {
        if (Ui_GuildEventHandler.Instance != null)
        {
            // Re-initializes and then reopens the whole guild UI through its handler; nothing
            // happens while no handler instance exists.
            Ui_GuildEventHandler.Instance.InitUI();
            Ui_GuildEventHandler.Instance.OpenUI();
        }
    }
    #endregion


    public void InitUI()
    {
        _InitNoticeCreate();

        List<GuildEmblemTemplate> templates = GuildSettings.DefaultEmblem;

        if (m_Grid != null)
        {
            // The grid's data is emptied before the old emblem objects below are destroyed.
            m_Grid.ClearData(true, false);
        }
        if (m_ListEmblemGrid == null)
        {
            m_ListEmblemGrid = new List<Ui_GuildEmblem_GridItem>();
        }
        else
        {
            // Every emblem object from an earlier InitUI is destroyed, so repeated calls don't
            // stack duplicates under the grid.
            for (int i = 0; i < m_ListEmblemGrid.Count; ++i)
            {
                NGUITools.Destroy(m_ListEmblemGrid[i].SelfObject);
            }
        }
        m_ListEmblemGrid.Clear();

        if (m_EmblemPrefab != null)
        {

            // Null templates are skipped, so MyListNum is the template index and can differ from
            // the list position; templates [A, null, C] give C MyListNum 2 at list position 1.
            for (int i = 0; i < templates.Count; ++i)
            {
                if (templates[i] != null)
                {
                    var newObj = NGUITools.AddChild(m_Grid.gameObject, m_EmblemPrefab);
                    // A failed spawn, or a prefab without the grid item component, stops the
                    // building, and only the emblems made so far remain.
                    if (newObj == null)
                    {
                        break;
                    }
                    var newItem = newObj.GetComponent<Ui_GuildEmblem_GridItem>();
                    if (newItem == null)
                    {
                        GameObject.Destroy(newObj);
                        break;
                    }

                    m_ListEmblemGrid.Add(newItem);

                    newItem.EmblemIndex = templates[i].EmblemIndex;
                    newItem.MyListNum = i;
                    newItem.OnClickFunc = SelectEmblem;
                    newItem.Refresh();
                }
            }
        }

        if (m_InputField != null)
        {
            m_InputField.value = string.Empty;
        }
        if (m_CostIcon != null)
        {
            // The icon sprite name comes from the item table, looked up by the founding cost item
            // ID.
            m_CostIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(GuildSettings.GuildFoundationCostID, eItemInfoDataType.ICON);
        }
        if (m_CostAmount != null)
        {
            // The n0 format adds group separators with no decimals, so 10000 shows as "10,000"
            // under an English culture.
            m_CostAmount.text = string.Format("{0:n0}", GuildSettings.GuildFoundationCostAmount);
        }

        if (m_Grid != null)
        {
            m_Grid.Reposition();
        }

        // SelectEmblem first cancels whatever _SelectedEmblemNum held; with an empty list only the
        // stored number changes.
        SelectEmblem(0);
    }

    public void OpenUI()
    {
        SelfObject.SetActive(true);

        if (ParentPage != null)
        {
            BaseManager<UIManager>.Instance.SetBackButtonMode(ParentPage.ResetUI);
        }
    }

    /// <summary>
    /// Negative numbers are ignored. An out-of-range number cancels the old item and selects
    /// nothing, yet it is still stored, so OnClickFoundation later returns early.
    /// </summary>
    void SelectEmblem(int num)
    {
        if (num < 0)
        {
            return;
        }

        if (m_ListEmblemGrid.Count > _SelectedEmblemNum && m_ListEmblemGrid[_SelectedEmblemNum] != null)
        {
            m_ListEmblemGrid[_SelectedEmblemNum].Cancel();
        }
        if (m_ListEmblemGrid.Count > num && m_ListEmblemGrid[num] != null)
        {
            m_ListEmblemGrid[num].Select();
        }

        _SelectedEmblemNum = num;
    }


    public void OnInputChanged()
    {
        // Pressing Enter puts a newline in the value, which submits the founding.
        if (m_InputField != null && m_InputField.value.Contains("\n") == true)
        {
            OnClickFoundation();
        }
    }

    public void OnClickFoundation()
    {
        if (m_ListEmblemGrid == null)
        {
            m_ListEmblemGrid = new List<Ui_GuildEmblem_GridItem>();
        }

        // An empty grid or a stored selection past its end aborts with no message.
        if (m_ListEmblemGrid.Count <= _SelectedEmblemNum)
        {
            return;
        }

        int emblemIndex = 0;
        if (m_ListEmblemGrid[_SelectedEmblemNum] != null)
        {
            emblemIndex = m_ListEmblemGrid[_SelectedEmblemNum].EmblemIndex;
        }
        else
        {
            return;
        }

        string guildName = string.Empty;
        if (m_InputField != null)
        {
            guildName = m_InputField.value;
        }
        else
        {
            return;
        }
        // Trim also removes a newline left at either end by the Enter submit.
        guildName = guildName.Trim();
        // The field is emptied before the request, so the typed name is gone whatever the reply.
        m_InputField.value = string.Empty;

        BaseManager<ClientGuildManager>.Instance.Action_GuildFoundation(emblemIndex, guildName, _OnReceiveFoundationResult);
    }

    // On Handling
    void _OnReceiveFoundationResult(ePacketResult resultCode)
    {
        // Any result other than success goes to the guild manager's shared result display, and the
        // notice stays hidden.
        if (resultCode != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(resultCode);
            return;
        }

        _ShowNoticeCreated();
    }
}
