/*
 * Shows a stage's title. Setting STAGE_TEMPLATE always calls the virtual _Refresh, which writes
 * the localized stage name and the difficulty icon sprite. Subclasses override _Refresh to change
 * what is shown. A null template leaves the current label and icon unchanged.
 */
using UnityEngine;

public class BaseDeckSetting_Title_EventHandler : CacheObject
{
    protected StageBaseTemplateData m_StageTemplate;

    [SerializeField] protected UISprite m_StageLevel;
    [SerializeField] protected UILabel m_StageName;

    public StageBaseTemplateData STAGE_TEMPLATE { get { return m_StageTemplate; } set { m_StageTemplate = value; _Refresh(); } }

    public virtual void _DefenceDeckRefresh()
    {
    }

    protected virtual void _Refresh()
    {
        if( m_StageTemplate == null )
            return;

        if( m_StageName != null )
        {
            m_StageName.text = BaseManager<StringTable>.Instance.GetString( m_StageTemplate.STAGE_NAME );
        }

        if( m_StageLevel != null )
        {
            m_StageLevel.spriteName = BaseManager<GameSetting>.Instance.GetStageDifficultyData( m_StageTemplate.STAGE_DIFFICULTY_ID, eStageDifficultyData.STAGE_DIFFICULTY_ICON );
        }
    }
}
