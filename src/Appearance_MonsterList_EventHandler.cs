/*
 * Fills a stage's monster preview panel. After the base refresh hides the detail object, it writes
 * the recommended attack value and resets the stage-property icons, then sets them from the
 * template. It then rebuilds the monster grid from the template's boss, elite and normal lists.
 * The refresh runs whenever the base STAGE_TEMPLATE setter receives a different template, or when
 * SimpleArenaEnemyInstance is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class Appearance_MonsterList_EventHandler : BaseDeckSetting_AppearanceMonster_EventHandler
{
    [SerializeField] ScrollGridView     m_Monster_Grid      = null;
    [SerializeField] GameObject         m_MonsterGridItem   = null;

    [SerializeField] UISprite[]         m_EncourageIcon;
    [SerializeField] UILabel            m_EncourageATKLabel = null;

    protected override void _Refresh()
    {
        // With no template there is nothing to show, so the label, icon and grid work is skipped
        // entirely.
        if( m_StageTemplate == null )
            return;

        base._Refresh();

        if( m_EncourageATKLabel != null )
        {
            m_EncourageATKLabel.text = GetEncourageProperty().ToString( "#,##0" );
        }

        if( m_EncourageIcon != null )
        {
            // Every icon is blanked first, so a stage with fewer properties than the previous one
            // leaves no stale sprites in the unused slots.
            for( int i = 0; i < m_EncourageIcon.Length; ++i )
            {
                m_EncourageIcon[i].spriteName = string.Empty;
            }

            List<int> stageProperty = m_StageTemplate.STAGE_PROPERTY;

            for( int i = 0; i < stageProperty.Count; ++i )
            {
                eStageProperty pproperty = ( eStageProperty )stageProperty[i];

                string spriteName = BaseManager<GameSetting>.Instance.GetStageProperty( pproperty.ToString() );

                // A stage can list more properties than there are icon slots; the extra entries
                // are looked up but not shown.
                if( m_EncourageIcon.Length > i && m_EncourageIcon[i] != null )
                {
                    m_EncourageIcon[i].spriteName = spriteName;
                }
            }
        }


        if( m_Monster_Grid == null )
            return;

        // The grid is cleared before the three groups are added, and the call order sets the
        // display order: bosses, then elites, then normal monsters.
        m_Monster_Grid.ClearData( true );
        {
            _AddMonsterGridItem( m_StageTemplate.VIEW_BOSS_TID, m_StageTemplate.VIEW_BOSS_LV );
            _AddMonsterGridItem( m_StageTemplate.VIEW_ELITE_TID, m_StageTemplate.VIEW_ELITE_LV );
            _AddMonsterGridItem( m_StageTemplate.VIEW_NORMAL_TID, m_StageTemplate.VIEW_NORMAL_LV );
        }
    }

    /// <summary>
    /// Adds one child per ID, and a missing level falls back to 0: IDs [5, 6] with levels [10] give
    /// (5, 10) and (6, 0). A child without the grid-item component is still pushed, as a bare
    /// GameObject.
    /// </summary>
    void _AddMonsterGridItem( List<int> listID, List<int> listLv )
    {
        if( listID == null || m_Monster_Grid == null )
            return;

        for( int i = 0; i < listID.Count; ++i )
        {
            GameObject itemGo = NGUITools.AddChild( m_Monster_Grid.gameObject, m_MonsterGridItem );
            if( itemGo == null )
                continue;

            WorldMap_StageInfo_MonsterGridItem_EventHandler spawnGridItem = itemGo.GetComponent<WorldMap_StageInfo_MonsterGridItem_EventHandler>();
            if( spawnGridItem == null )
            {
                m_Monster_Grid.PushBack( itemGo );
            }
            else
            {
                if( listLv.Count >= i + 1 )
                {
                    spawnGridItem.Refresh( listID[i], m_StageTemplate, listLv[i] );
                }
                else
                {
                    spawnGridItem.Refresh( listID[i], m_StageTemplate, 0 );
                }

                m_Monster_Grid.PushBack( spawnGridItem );
            }

        }
    }
}
