/*
 * Base panel that previews the monsters appearing in a stage. It holds the stage template or an
 * arena team, and shows or hides a detail object through a scale tween. It also computes a
 * recommended attack value from the template's monster lists. Setting a different STAGE_TEMPLATE,
 * or any SimpleArenaEnemyInstance, calls the virtual _Refresh that subclasses extend. The info
 * button flips a toggle that drives TweenOn. OnEnable resets that toggle to closed, and OnDisable
 * snaps the tween to an x-scale of 0.
 */
using UnityEngine;
using System.Collections.Generic;


public class BaseDeckSetting_AppearanceMonster_EventHandler : CacheObject
{
    [SerializeField] protected TweenScale m_Tween = null;
    [SerializeField] protected GameObject m_AppearanceObj;

    protected StageBaseTemplateData m_StageTemplate;
    BaseDeckSetting_EventHandler    m_Parent;
    protected ArenaTeamInstance     m_ArenaEnemyInstance;

    /// <summary>
    /// Whether the detail panel was last toggled open. OnClickInfoBtn flips it and OnEnable forces
    /// it back to false, so the first click after enabling always opens.
    /// </summary>
    bool                            m_bClickAppearanceButton = true;

    public BaseDeckSetting_EventHandler PARENT { get { return m_Parent; } set { m_Parent = value; } }
    /// <summary>
    /// Reassigning the same template reference does not refresh. Because of this, the parent's
    /// repeated _Refresh calls only rebuild this panel when the stage actually changes.
    /// </summary>
    public StageBaseTemplateData STAGE_TEMPLATE { get { return m_StageTemplate; } set { if( m_StageTemplate == value ) return; m_StageTemplate = value; _Refresh(); } }
    public ArenaTeamInstance SimpleArenaEnemyInstance { get { return m_ArenaEnemyInstance; } set { m_ArenaEnemyInstance = value; _Refresh(); } }

    void OnEnable()
    {
        //클릭한 상태를 기억하기 때문에 항상 상세 정보를 켜지 않은 상태로 꺼질 수 있도록 한다.
        m_bClickAppearanceButton = false;
    }

    void OnDisable()
    {
        // Resets the tween to a collapsed x-scale, so the next PlayForward starts from closed
        // rather than from wherever the panel was left.
        if( m_Tween != null )
            m_Tween.value = new Vector3( 0.0f, 1.0f, 1.0f );
    }

    public virtual void _DefenceDeckSettingRefresh()
    { }

    protected virtual void _Refresh()
    {
        if( m_StageTemplate == null )
            return;

        // Every refresh hides the detail object; it only becomes active again through
        // TweenOn(true).
        m_AppearanceObj.SetActive( false );
    }

    public virtual void SelectedTower()
    {}

    public void OnClickInfoBtn()
    {
        m_bClickAppearanceButton = !m_bClickAppearanceButton;

        TweenOn( m_bClickAppearanceButton );
    }

    public void TweenOn(bool bOn)
    {
        if( m_StageTemplate == null )
            return;

        if( m_Tween == null )
            return;

        if( bOn == true )
        {
            // The object is activated before PlayForward so the growing tween is visible;
            // PlayReverse leaves it active.
            if( m_AppearanceObj.activeSelf == false )
            {
                m_AppearanceObj.SetActive( bOn );
            }
            m_Tween.PlayForward();
        }
        else
        {
            m_Tween.PlayReverse();
        }
    }

    /// <returns>장려전투력</returns>
    public int GetEncourageProperty()
    {
        if( m_StageTemplate == null )
            return 0;

        // Sums each monster's total damage. Bosses and elites count fully, while each normal
        // monster is scaled by a weight looked up from the number of normal monsters. A group is
        // skipped when its ID or level list is null, empty or of a different length. Example: one
        // boss at 1000, two elites at 300 each, and three normals at 200 with weight 0.5 give 1000
        // + 600 + 300 = 1900.
        List<int> bossList      = m_StageTemplate.VIEW_BOSS_TID;
        List<int> bossLvList    = m_StageTemplate.VIEW_BOSS_LV;

        List<int> eliteList     = m_StageTemplate.VIEW_ELITE_TID;
        List<int> eliteLvList   = m_StageTemplate.VIEW_ELITE_LV;

        List<int> normalList    = m_StageTemplate.VIEW_NORMAL_TID;
        List<int> normalLvList  = m_StageTemplate.VIEW_NORMAL_LV;

        int bossAttackValue = 0;
        int eliteAttackValue = 0;
        float normalMonsterAttackValue = 0f;

        //보스몬스터
        if( bossList != null && bossLvList != null && bossList.Count != 0 && bossList.Count == bossLvList.Count )
        {
            for( int i = 0; i < bossList.Count; i++ )
            {
                int monsterValue = GetMonsterAttackValue( bossList[i], bossLvList[i] );
                bossAttackValue += monsterValue;
            }
        }

        //엘리트 몬스터
        if( eliteList != null && eliteLvList != null && eliteList.Count != 0 && eliteList.Count == eliteLvList.Count )
        {
            for( int i = 0; i < eliteList.Count; i++ )
            {
                int monsterValue = GetMonsterAttackValue( eliteList[i], eliteLvList[i] );
                eliteAttackValue += monsterValue;
            }
        }

        //노멀 몬스터
        if( normalList != null && normalLvList != null && normalList.Count != 0 && normalList.Count == normalLvList.Count )
        {
            for( int i = 0; i < normalList.Count; i++ )
            {
                float monsterValue = GetMonsterAttackValue( normalList[i], normalLvList[i] );
                // The weight depends on the count of normal monsters, not on the index, so every
                // normal monster in the stage gets the same factor.
                monsterValue *= BaseManager<GameSetting>.Instance.GetWeight_Mon_AttackValue( normalList.Count );
                normalMonsterAttackValue += monsterValue;
            }
        }

        // The normal total is kept as a float and truncated only once here; for example, 150.6
        // adds 150.
        int totalValue = bossAttackValue + eliteAttackValue + ( int )normalMonsterAttackValue;

        return totalValue;
    }

    /// <summary>
    /// Resolves the character template by ID, builds its growth factor at the given level with
    /// fixed extra arguments, and truncates the TOTAL_DAMAGE stat to an int.
    /// </summary>
    int GetMonsterAttackValue( int nTID, int nLevel )
    {
        CharacterTemplateData templateData = BaseManager<CharacterManager>.Instance.GetTemplate( nTID );
        CharacterFactorTable factor = BaseManager<CharacterManager>.Instance.GetGrowFactor( templateData, nLevel, 0, 1, null, null );

        return ( int )BaseManager<FormulaTableManager>.Instance.CalcStat( eStatCalcType.TOTAL_DAMAGE, factor );
    }
}
