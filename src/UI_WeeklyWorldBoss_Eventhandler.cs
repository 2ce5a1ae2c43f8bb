/*
 * Fills the weekly world boss panel. Init first writes the buff titles and helper skill slots
 * through _RefreshTip, then hands each grid item the grade and episode of the stage data at the
 * same index. _RefreshTip loads one fixed character template and reads its skill list. It sorts
 * each skill by property into the attack, defence or utility slot arrays, keeping a separate
 * running index for each.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_WeeklyWorldBoss_Eventhandler : CacheObject
{
	[SerializeField] private UI_WeeklyWorldBoss_GridItem[]	m_arrWorldBossDailyDungeonGridItem;
	[SerializeField] private UILabel						m_Attack_Buff_Label;
	[SerializeField] private UILabel						m_Utility_Buff_Label;
	[SerializeField] private UILabel						m_Defence_Buff_Label;

	[SerializeField] private CharacterSkillInfo_Popup_EventHandler[] m_Attack_SkillInfo;
	[SerializeField] private CharacterSkillInfo_Popup_EventHandler[] m_Utility_SkillInfo;
	[SerializeField] private CharacterSkillInfo_Popup_EventHandler[] m_Defence_SkillInfo;

	/// <summary>
	/// Template id of the character whose skill list supplies the buff tips; if that template is
	/// absent, _RefreshTip changes nothing.
	/// </summary>
	private readonly int	nBuffHelperTID = 91011005;
	

	public void Init()
	{
		if ( m_arrWorldBossDailyDungeonGridItem == null || m_arrWorldBossDailyDungeonGridItem.Length == 0 )
		{
			return;
		}

		// Tips are refreshed only when the grid array is non-empty, because of the early return
		// above.
		_RefreshTip();

		for ( int i = 0; i < m_arrWorldBossDailyDungeonGridItem.Length; ++i )
		{
			// The test is strictly greater, so an index equal to the count still reaches the
			// lookup below; with count 3 and five items, indices 0 to 3 are tried and the loop
			// stops at 4.
			if ( i > BaseManager<DailyStageManager>.Instance.GetWeeklyWorldBossStageDataCount() )
			{
				break;
			}
			if ( m_arrWorldBossDailyDungeonGridItem[i] == null )
			{
				continue;
			}

			stDailyStageData stageData = new stDailyStageData();
			// A failed lookup skips this item and leaves its current display untouched.
			if ( false == BaseManager<DailyStageManager>.Instance.GetWeeklyWorldBossStageDataByIndex( i, out stageData ) )
			{
				continue;
			}

			m_arrWorldBossDailyDungeonGridItem[i].SetDungenInfo( stageData.GRADE_ID, stageData.EPISODE_ID );
		}
	}

	public void SelectStageTemplate( StageBaseTemplateData templateData, bool OpenDeck )
	{
		if ( templateData == null )
		{
			return;
		}

		object[] value = new object[]
		{
			templateData.GRADE_ID,
			templateData.EPISODE_ID,
			templateData.STAGE_ID,
			OpenDeck,
		};
	}

	public void _RefreshTip()
	{
		CharacterTemplateData pumData = BaseManager<CharacterManager>.Instance.GetTemplate( nBuffHelperTID );
		if ( pumData == null )
		{
			return;
		}

		if ( m_Attack_Buff_Label != null )
		{
			m_Attack_Buff_Label.text = BaseManager<StringTable>.Instance.GetString( BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WEEKLY_BOSS_ATTACK_BUFF_TITLE );
		}
		if ( m_Utility_Buff_Label != null )
		{
			m_Utility_Buff_Label.text = BaseManager<StringTable>.Instance.GetString( BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WEEKLY_BOSS_UTILITY_BUFF_TITLE );
		}
		if ( m_Defence_Buff_Label != null )
		{
			m_Defence_Buff_Label.text = BaseManager<StringTable>.Instance.GetString( BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WEEKLY_BOSS_DEFENCE_BUFF_TITLE );
		}

		string strSkillId = pumData.GetString( eCharacterTemplateDataType.CHARACTER_SKILL );
		CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkillList( strSkillId );
		if ( skillData != null )
		{
			List<string> listSkill = skillData.GetListString( eCharacterSkillProperty.SKILL );
			int nAttack = 0;
			int nUtillity = 0;
			int nDefence = 0;
			for ( int i = 0; i < listSkill.Count; ++i )
			{
				int itemID = 0;
				// A non-numeric entry leaves itemID at 0, which is still passed to
				// TryGetSkillDataSet.
				int.TryParse( listSkill[i], out itemID );

				SkillDataSet skillDataSet;
				if ( BaseManager<SkillManager>.Instance.TryGetSkillDataSet( itemID, out skillDataSet ) )
				{
					switch ( skillDataSet.SKILL_PROPERTY )
					{
					// Each case fills the next free slot of its array; once the array is full or
					// the next slot is null, the counter stops advancing, so every later skill of
					// that property is dropped.
					case (int)eSkillProperty.Attack:
						{
							if ( m_Attack_SkillInfo.Length <= nAttack )
							{
								break;
							}
							if ( m_Attack_SkillInfo[nAttack] == null )
							{
								break;
							}
							m_Attack_SkillInfo[nAttack].SkillDataNode = skillDataSet;
							m_Attack_SkillInfo[nAttack].Init( false );
							nAttack++;
						} break;
					// Physical skills go to the defence slots.
					case (int)eSkillProperty.Physical:
						{
							if ( m_Defence_SkillInfo.Length <= nDefence )
							{
								break;
							}
							if ( m_Defence_SkillInfo[nDefence] == null )
							{
								break;
							}
							m_Defence_SkillInfo[nDefence].SkillDataNode = skillDataSet;
							m_Defence_SkillInfo[nDefence].Init( false );
							nDefence++;
						} break;
					case (int)eSkillProperty.Utility :
						{
							if ( m_Utility_SkillInfo.Length <= nUtillity )
							{
								break;
							}
							if ( m_Utility_SkillInfo[nUtillity] == null )
							{
								break;
							}
							m_Utility_SkillInfo[nUtillity].SkillDataNode = skillDataSet;
							m_Utility_SkillInfo[nUtillity].Init( false );
							nUtillity++;
						} break;
					default:
						break;
					}
				}
			}
		}
	}
}
