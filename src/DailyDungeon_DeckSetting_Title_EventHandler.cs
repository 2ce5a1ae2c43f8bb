/*
 * Daily-dungeon variant of the stage title. It shows the episode name instead of the stage name,
 * plus the difficulty icon. It then looks up the episode's details by grade and episode ID to set
 * one main and two side decoration sprites.
 */
using UnityEngine;

public class DailyDungeon_DeckSetting_Title_EventHandler : BaseDeckSetting_Title_EventHandler
{
    [Header( "[DailyDungeon_DeckSetting_Title]" )]
    [SerializeField] private UISprite m_LeftDeco;
    [SerializeField] private UISprite m_RightDeco;
    [SerializeField] private UISprite m_MainDeco;

    protected override void _Refresh()
    {
        // Does not call the base refresh, because the name and icon are set here with the episode
        // name instead.
        if( m_StageTemplate == null )
            return;

        if( m_StageName != null )
        {
            m_StageName.text = BaseManager<StringTable>.Instance.GetString( m_StageTemplate.EPISODE_NAME );
        }

        if( m_StageLevel != null )
        {
            m_StageLevel.spriteName = BaseManager<GameSetting>.Instance.GetStageDifficultyData( m_StageTemplate.STAGE_DIFFICULTY_ID, eStageDifficultyData.STAGE_DIFFICULTY_ICON );
        }

        stDailyEpisodeInfo episodeInfo = new stDailyEpisodeInfo();

        // If the lookup fails, the decorations keep their previous sprites even though the name
        // and icon are already updated.
        if( BaseManager<DailyStageManager>.Instance.GetEpisodeDetailInfo( m_StageTemplate.GRADE_ID, m_StageTemplate.EPISODE_ID, out episodeInfo ) == false )
            return;

        if( m_MainDeco != null )
        {
            // The sprite names come from string-table lookups of the episode's image keys. Both
            // side decorations use the same side image.
            m_MainDeco.spriteName = BaseManager<StringTable>.Instance.GetString( episodeInfo.TITLE_IMAGE );
        }

        if( m_LeftDeco != null )
        {
            m_LeftDeco.spriteName = BaseManager<StringTable>.Instance.GetString( episodeInfo.TITLE_SIDE_IMAGE );
        }

        if( m_RightDeco != null )
        {
            m_RightDeco.spriteName = BaseManager<StringTable>.Instance.GetString( episodeInfo.TITLE_SIDE_IMAGE );
        }
    }
}
