/*
 * Extends the base stage monster view: after the base refresh it rebuilds the monster grid from
 * the stage template and loads the episode background texture. Monsters are added in three groups,
 * boss first, then elite, then normal, each from a matching pair of type-ID and level lists. The
 * grid is repositioned once, after all groups are added.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_InfiniteDungeon_MonsterInfo_EventHandler : BaseStageMonsterInfo
{
    [SerializeField]
    private ScrollGridView m_MonsterGrid;
    [SerializeField]
    private GameObject m_MonsterDetailGridItem;

    [SerializeField]
    private UITexture m_BackGround;

    protected override void Refresh()
    {
        base.Refresh();

        // m_StageTemplate comes from the base class; without it, nothing runs beyond the base
        // refresh.
        if(m_StageTemplate == null)     return;

        RefreshMonsterList();

        if (m_BackGround != null)
        {
            // 배경 세팅
            string strTexturePath = BaseManager<StageTemplateManager>.Instance.GetEpisodeMonsterBackImage(m_StageTemplate.EPISODE_NAME);
            // The background loads in a coroutine, so it can appear after the grid has been
            // filled.
            StartCoroutine(LoadTexture(strTexturePath, m_StageTemplate.EPISODE_NAME, m_BackGround));
        }
    }

    private void RefreshMonsterList()
    {
        if (m_StageTemplate == null)    return;

        if (m_MonsterGrid == null || m_MonsterDetailGridItem == null)   return;

        // Clearing first keeps a repeated refresh from stacking new items on top of the previous
        // stage's items.
        m_MonsterGrid.ClearData(true, false);

		// 거인의 무덤 수정사항 반영
		// VIEW_TID and VIEW_LV will be formatted accordingly
		// - BOSS first, followed by ELITE and then NORMAL
		List<int> tBOSSTIDList = m_StageTemplate.VIEW_BOSS_TID;
		List<int> tBOSSLVList = m_StageTemplate.VIEW_BOSS_LV;

		List<int> tELITETIDList = m_StageTemplate.VIEW_ELITE_TID;
		List<int> tELITELVList = m_StageTemplate.VIEW_ELITE_LV;

		List<int> tNORMALTIDList = m_StageTemplate.VIEW_NORMAL_TID;
		List<int> tNORMALLVList = m_StageTemplate.VIEW_NORMAL_LV;

		_AddMonsterGridItem (tBOSSTIDList, tBOSSLVList, m_MonsterGrid, m_MonsterDetailGridItem, 1.0f);
		_AddMonsterGridItem (tELITETIDList, tELITELVList, m_MonsterGrid, m_MonsterDetailGridItem, 1.0f);
		_AddMonsterGridItem (tNORMALTIDList, tNORMALLVList, m_MonsterGrid, m_MonsterDetailGridItem, 1.0f);

        // Called once after all three groups so the layout is computed over the complete item set.
        m_MonsterGrid.Reposition();
    }
}
