/*
 * Shows one team passive skill slot: its icon, its level against the maximum, and its description.
 * The caller stores the skill tree instance, template, owner and parent formation handler with
 * SetTeamPassiveSkillGridItem, then calls Refresh. Refresh clears the widgets and looks up the
 * skill data by the template's SKILL_DATA_ID. It then uses the parent's colored or grayscale atlas
 * depending on whether the skill has any level.
 */
using UnityEngine;

/// <summary>
/// 준비 UI > 덱 조합 UI > 팀 스킬 UI > 스폰스터 스킬 슬롯 그리드 프리팹에 사용됩니다.
/// </summary>
public class DeckSetting_TeamPassiveSkill_GridItem : MonoBehaviour
{
	[SerializeField] private UISprite m_SkillIconSprite;
	[SerializeField] private UILabel m_SkillLevelLabel;
	[SerializeField] private UILabel m_SkillDescLabel;

	private eSkillIconAtlasType m_Atlas = eSkillIconAtlasType.GRAYSCALE;

	public SkillTreeInstance SKILL_TREE_INSTANCE { get; set; }
	public SkillTreeTemplate SKILL_TREE_TEMPLATE { get; set; }
	public CharacterInstanceData OWNER { get; set; }
	public DeckSetting_Formation_EventHandler PARENT_EVENTHANDLER { get; set; }

	public void SetTeamPassiveSkillGridItem(
		SkillTreeInstance skillTreeInstance,
		SkillTreeTemplate skillTreeTemplate,
		CharacterInstanceData characterInstanceData,
		DeckSetting_Formation_EventHandler deckSetting_Formation_EventHandler)
	{
		SKILL_TREE_INSTANCE = skillTreeInstance;
		SKILL_TREE_TEMPLATE = skillTreeTemplate;
		OWNER = characterInstanceData;
		PARENT_EVENTHANDLER = deckSetting_Formation_EventHandler;
	}

	public void Refresh()
	{
		// The widgets are cleared first, so an early return leaves an empty slot instead of the
		// previous skill's values.
		_Init();

		if( SKILL_TREE_TEMPLATE == null )
		{
			return;
		}

		// A missing instance counts as level 0. For example, a template with MAX_LEVEL 5 shows "0
		// / 5".
		int skillLevel = 0;
		if( SKILL_TREE_INSTANCE != null )
		{
			skillLevel = SKILL_TREE_INSTANCE.SKILL_LEVEL;
		}

		SkillDataSet skillDataSet;
		if( !BaseManager<SkillManager>.Instance.TryGetSkillDataSet( SKILL_TREE_TEMPLATE.SKILL_DATA_ID, out skillDataSet ) ) 
		{
			return;
		}

		if( null != m_SkillLevelLabel ) 
		{
			m_SkillLevelLabel.text = StringUtils.Append( skillLevel.ToString(), " / ", SKILL_TREE_TEMPLATE.MAX_LEVEL.ToString() );
		}

		string skillIconName = skillDataSet.ICON;
		if( null != m_SkillIconSprite )
		{
			m_SkillIconSprite.spriteName = skillIconName;
		}

		string skillDescString = skillDataSet.TOOLTIP;

		// Level 0 picks the grayscale atlas and an unlearned notice. Any other level picks the
		// colored atlas and a tooltip filled in for that level by GetStatApply.
		if( skillLevel == 0 )
		{
			// 비활성화 상태
			m_Atlas = eSkillIconAtlasType.GRAYSCALE;
		}
		else
		{
			// 활성
			m_Atlas = eSkillIconAtlasType.COLORED;
		}

		switch( m_Atlas )
		{
		case eSkillIconAtlasType.COLORED:
			// Both branches use the icon sprite, the description label and PARENT_EVENTHANDLER
			// without null checks, so all three must be assigned before Refresh reaches this
			// point.
			m_SkillIconSprite.atlas = PARENT_EVENTHANDLER.COLOR_ICON_ATLAS;

			m_SkillDescLabel.text = BaseManager<StringTable>.Instance.GetStatApply( skillDescString, SKILL_TREE_TEMPLATE.SKILL_DATA_ID, skillLevel );
			break;

		case eSkillIconAtlasType.GRAYSCALE:
			m_SkillIconSprite.atlas = PARENT_EVENTHANDLER.GRAYSCALE_ICON_ATLAS;

			m_SkillDescLabel.text = BaseManager<StringTable>.Instance.GetString( "STRING_UI_DECK_TEAMSKILL_UNLEARNED" );
			break;
		}
	}

	private void _Init()
	{
		if( m_SkillIconSprite != null ) 
		{
			m_SkillIconSprite.spriteName = null;
		}

		if( m_SkillLevelLabel != null ) 
		{
			m_SkillLevelLabel.text = string.Empty;
		}

		if( m_SkillDescLabel != null )
		{
			m_SkillDescLabel.text = string.Empty;
		}
	}
}
