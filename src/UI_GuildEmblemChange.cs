/*
 * Runs the guild emblem picker window. OpenUI stores the guild and rebuilds the grid so it has one
 * row per entry in GuildSettings.EmblemDictionary. It marks each emblem locked or open by its
 * template condition, preselects the guild's current emblem and then shows the window. Row clicks
 * go to _SelectGrid with a list position, and m_SelGridNum tracks which row is highlighted.
 * Applying sends an edit request only when the chosen emblem differs from the guild's current one;
 * on success OnSuccessEditEmblemMethod runs and the window closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ui_GuildEmblemChange : CacheObject
{
    [SerializeField] ScrollGridView m_Grid;
    [SerializeField] GameObject m_PrefabGrid;
    List<Ui_GuildEmblem_GridItem> m_ListGrid = new List<Ui_GuildEmblem_GridItem>();
    BaseGuildData m_GuildData;
    /// <summary>
    /// List position of the highlighted row, or -1 when no row is selected; it indexes m_ListGrid
    /// and is not an emblem number.
    /// </summary>
    int m_SelGridNum = -1;
    public Action OnSuccessEditEmblemMethod;

    public void InitUI()
    {
        if (null == m_ListGrid)
        {
            m_ListGrid = new List<Ui_GuildEmblem_GridItem>();
        }
    }

    /// <summary>
    /// This pool both grows and shrinks to exactly emblemNum rows; a negative count returns before
    /// the grid is repositioned.
    /// </summary>
    void _ApplyEmblemCount(int emblemNum)
    {
        if (null == m_ListGrid)
        {
            m_ListGrid = new List<Ui_GuildEmblem_GridItem>();
        }

        if (0 > emblemNum)
        {
            return;
        }

        if (m_ListGrid.Count < emblemNum)
        {
            int gapSize = emblemNum - m_ListGrid.Count;
            if (null == m_PrefabGrid || null == m_Grid)
            {
                return;
            }
            for (int i = 0; i < gapSize; ++i)
            {
                GameObject newChild = NGUITools.AddChild(m_Grid.gameObject, m_PrefabGrid);
                if (null == newChild)
                {
                    break;
                }

                Ui_GuildEmblem_GridItem newGrid = newChild.GetComponent<Ui_GuildEmblem_GridItem>();
                if (null == newGrid)
                {
                    GameObject.Destroy(newChild);
                    break;
                }

                m_ListGrid.Add(newGrid);
            }
        }
        else
        {
            // Trims from the end so the remaining indices stay valid: with 5 rows and 3 emblems, i
            // runs 5 then 4, which destroys rows 4 and 3.
            for (int i = m_ListGrid.Count; i > emblemNum; --i)
            {
                GameObject.Destroy(m_ListGrid[i - 1].SelfObject);
                m_ListGrid.RemoveAt(i - 1);
            }
        }

        if (null != m_Grid)
        {
            m_Grid.Reposition();
        }

    }

    public void OpenUI(BaseGuildData guildData)
    {
        m_GuildData = guildData;
        this.Refresh();
        this.SelfObject.SetActive(true);
    }

    public void CloseUI()
    {
        this.SelfObject.SetActive(false);
    }

    public void Refresh()
    {
        int maxEmblemNum = GuildSettings.EmblemDictionary.Count;
        this._ApplyEmblemCount(maxEmblemNum);

        // Without guild data, the rows keep whatever they showed before; only the list is made to
        // exist.
        if (null == m_GuildData)
        {
            InitUI();
            return;
        }

        // The selection is reset before binding so a stale one cannot survive; if no template
        // matches the guild's emblem, nothing stays selected and applying just closes.
        m_SelGridNum = -1;
        int targetCount = 0;
        foreach (var element in GuildSettings.EmblemDictionary)
        {
            GuildEmblemTemplate template = element.Value;
            if (null == template)
            {
                ++targetCount;
                continue;
            }

            // Binding ends early when there are more templates than rows, since rows are matched
            // by dictionary position.
            if (null == m_ListGrid || m_ListGrid.Count <= targetCount)
            {
                break;
            }

            Ui_GuildEmblem_GridItem targetGrid = m_ListGrid[targetCount];
            if (null == targetGrid)
            {
                ++targetCount;
                continue;
            }

            targetGrid.EmblemIndex = template.EmblemIndex;
            targetGrid.IsLocked = !template.IsConditionTrue(m_GuildData);
            targetGrid.MyListNum = targetCount;
            targetGrid.OnClickFunc = _SelectGrid;
            if (m_GuildData.EmblemIndex == template.EmblemIndex)
            {
                m_SelGridNum = targetCount;
                targetGrid.Select();
            }
            else
            {
                targetGrid.Cancel();
            }
            targetGrid.Refresh();

            ++targetCount;
        }
    }

    void _SelectGrid(int selNum)
    {
        if (0 > selNum)
        {
            return;
        }

        // 이전 그리드 선택 해제
        if ((0 <= m_SelGridNum) && (null != m_ListGrid) && (m_ListGrid.Count > m_SelGridNum))
        {
            Ui_GuildEmblem_GridItem preSelGrid = m_ListGrid[m_SelGridNum];
            if (null != preSelGrid)
            {
                preSelGrid.Cancel();
            }
        }

        // An out-of-range position is still stored, but then no row is highlighted and applying
        // closes without sending a request.
        m_SelGridNum = selNum;

        // 현재 그리드 선택 활성화
        if ((0 <= m_SelGridNum) && (null != m_ListGrid) && (m_ListGrid.Count > m_SelGridNum))
        {
            Ui_GuildEmblem_GridItem preSelGrid = m_ListGrid[m_SelGridNum];
            if (null != preSelGrid)
            {
                preSelGrid.Select();
            }
        }
    }

    public void OnClickApplyEmblem()
    {
        int selectedEmblemIndex = -1;
        if ((0 <= m_SelGridNum) && (null != m_ListGrid) && (m_ListGrid.Count > m_SelGridNum))
        {
            Ui_GuildEmblem_GridItem selGrid = m_ListGrid[m_SelGridNum];
            if (null != selGrid)
            {
                selectedEmblemIndex = selGrid.EmblemIndex;
            }
        }

        if (0 > selectedEmblemIndex)
        {
            CloseUI();
            return;
        }

        // The comparison uses ClientGuildManager's own guild data rather than the m_GuildData
        // passed to OpenUI.
        if (BaseManager<ClientGuildManager>.Instance.MyGuildData.EmblemIndex == selectedEmblemIndex)
        {
            // 문장 번호 변경 없음
            CloseUI();
            return;
        }

        // 문장 변경 요청
        BaseManager<ClientGuildManager>.Instance.Action_EditGuildEmblem(selectedEmblemIndex, OnReceiveEditEmblemResult);
    }

    void OnReceiveEditEmblemResult(ePacketResult result)
    {
        if (ePacketResult.PACKET_RESULT_SUCCESSED == result)
        {
            // 문장 변경 완료
            if (null != OnSuccessEditEmblemMethod)
            {
                OnSuccessEditEmblemMethod();
            }
            CloseUI();
        }
        else
        {
            // On failure the window stays open and the current selection is kept.
            BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(result);
        }
    }

}
