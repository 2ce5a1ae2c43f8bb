/*
 * Lists every guild donation option as a row and shows how many donations the player has left.
 * OpenUI first grows the row pool to match GuildSettings.DonateDictionary, then binds each
 * template to the row at the same position, and only then runs the base open. Each row gets this
 * page's Refresh as its result callback, so a successful donation in any row updates the remaining
 * count, every row and the top menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ui_GuildDonationPage : Ui_GuildMemberBasePage
{
    [SerializeField] UILabel m_RemainedCount;
    [SerializeField] ScrollGridView m_Grid;
    [SerializeField] GameObject m_GridPrefab;
    List<Ui_GuildDonation_GridItem> m_ListGrid = new List<Ui_GuildDonation_GridItem>();

    public override void InitUI()
    {
        base.InitUI();

        if (null == m_ListGrid)
        {
            m_ListGrid = new List<Ui_GuildDonation_GridItem>();
        }

        if (null != m_RemainedCount)
        {
            m_RemainedCount.text = string.Empty;
        }
    }

    public override void Refresh()
    {
        base.Refresh();

        if (null != m_RemainedCount)
        {
            string strResult = HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_DONATE_REMAINED_COUNT);
            // The '$' in the localized text is swapped for the player's remaining donation count
            // from ClientGuildManager.
            strResult = StringUtils.Replace(strResult, '$', BaseManager<ClientGuildManager>.Instance.MyMemberData.RemainedDonationCount.ToString());
            m_RemainedCount.text = strResult;
        }

        if (null != m_ListGrid)
        {
            for (int i = 0; i < m_ListGrid.Count; ++i)
            {
                if (null == m_ListGrid[i])
                {
                    continue;
                }

                m_ListGrid[i].Refresh();
            }
        }

        UI_TopMenu_EventHandler.TOP_MENU_EVENT.Refresh();
    }

    public override void OpenUI()
    {
        _PrepareGrid();
        _FillGridData();

        base.OpenUI();
    }

    /// <summary>
    /// Only ever adds rows: when the pool already holds as many rows as there are templates, or
    /// more, nothing is created or removed and surplus rows stay in the grid.
    /// </summary>
    void _PrepareGrid()
    {
        int needAmount = GuildSettings.DonateDictionary.Count;

        if (null == m_ListGrid)
        {
            m_ListGrid = new List<Ui_GuildDonation_GridItem>();
        }

        int gapSize = needAmount - m_ListGrid.Count;
        if (0 < gapSize)
        {
            if (null == m_Grid || null == m_GridPrefab)
            {
                return;
            }
            for (int i = 0; i < gapSize; ++i)
            {
                GameObject newChild = NGUITools.AddChild(m_Grid.gameObject, m_GridPrefab);
                // Creation stops at the first failure and leaves fewer rows than templates; the
                // bounds check in _FillGridData then skips the templates that have no row.
                if (null == newChild)
                {
                    break;
                }

                Ui_GuildDonation_GridItem newGrid = newChild.GetComponent<Ui_GuildDonation_GridItem>();
                if (null == newGrid)
                {
                    GameObject.Destroy(newChild);
                    break;
                }

                m_ListGrid.Add(newGrid);
            }
        }

        if (null != m_Grid)
        {
            m_Grid.Reposition();
        }
    }

    void _FillGridData()
    {
        int targetCount = 0;
        foreach (var element in GuildSettings.DonateDictionary)
        {
            GuildDonateTemplate template = element.Value;
            if (null == template)
            {
                // A null template still advances the position, so later templates keep matching
                // rows by dictionary order; the null template's row keeps whatever data it had.
                ++targetCount;
                continue;
            }

            if (null != m_ListGrid && m_ListGrid.Count > targetCount && null != m_ListGrid[targetCount])
            {
                m_ListGrid[targetCount].SetData(template, Refresh);
            }

            ++targetCount;
        }
    }
}
