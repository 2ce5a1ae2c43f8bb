/*
 * Shows the detail panel for one hero skill-tree entry. Setting SKILL_TREE_INSTANCE_INFO stores
 * the entry and calls Refresh. Refresh blanks the main labels through _Init, finds the skill's
 * data set by SKILL_DATA_ID, and then fills the name, icon, lock state, current/max level,
 * descriptions, cooldown and bubble-charge labels. An entry with an instance at level 1 or higher
 * gets current and next-level text. Any other entry gets unlearned or precondition text, a level 1
 * preview and the locked-level title. Every widget is null-checked in Refresh, so any of them may
 * be left unassigned.
 */
using System;
using UnityEngine;
using uLink;

public class UI_Hero_SkillTree_SkillDesc : CacheObject
{
	/// <summary>
	/// The member name itself, through ToString(), is the string-table key for the locked title, so
	/// renaming a member changes which string is looked up.
	/// </summary>
	private enum eSkillLimitType
	{
		NONE = 0,
		SKILL_TOOLTIP_LEVEL_LIMIT = 1
	}

	[SerializeField]
	private GameObject m_Unlocked_Object;
	[SerializeField]
	private GameObject m_Locked_Object;
	[SerializeField]
	private UISprite m_SelectSkillIcon;
	[SerializeField]
	private UILabel m_SkillNameLabel;
	[SerializeField]
	private UILabel m_SkillDescLabel;
	[SerializeField]
	private UILabel m_SkillNextDescLabel;
	[SerializeField]
	private UILabel m_LockedDescLabel;
	[SerializeField]
	private UILabel m_LockedLevelLabel;
	[SerializeField]
	private UILabel m_LockedTitleLabel;
	[SerializeField]
	private GameObject m_UnlearnedByLevel_TotalObject;
	[SerializeField]
	private UILabel m_UnlearnedByLevel_Desc;
	[SerializeField]
	private UILabel m_UnlearnedByLevel_CoolLabel;
	[SerializeField]
	private UILabel m_UnlearnedByLevel_Cool;
	[SerializeField]
	private UILabel m_UnlearnedByLevel_BubbleLabel;
	[SerializeField]
	private UILabel m_UnlearnedByLevel_Bubble;
	[SerializeField]
	private UILabel m_SkillLevelLabel;
	[SerializeField]
	private UILabel m_SkillNextLevelLabel;
	[SerializeField]
	private UILabel m_SKill_Cur_Max_Label;

	[SerializeField]
	private UILabel m_SKillCurCoolTimeNameLabel;
	[SerializeField]
	private UILabel m_SKillNextCollTimeNameLabel;
	[SerializeField]
	private UILabel m_SKillCurGenerateBubbleCoutNameLabel;
	[SerializeField]
	private UILabel m_SKilNextGenerateBubbleCoutNameLabel;
	[SerializeField]
	private UILabel m_SKillCurCoolTimeLabel;
	[SerializeField]
	private UILabel m_SKillNextCollTimeLabel;
	[SerializeField]
	private UILabel m_SKillCurGenerateBubbleCoutLabel;
	[SerializeField]
	private UILabel m_SKilNextGenerateBubbleCoutLabel;

	private eSkillIconAtlasType m_Atlas = eSkillIconAtlasType.GRAYSCALE;
	private int m_ReqLevel;

	private UI_Hero_SkillTree_InstanceInfo	m_SkillTreeInstanceInfo;

	/// <summary>
	/// The setter always triggers a full Refresh, even when the same object is assigned again.
	/// </summary>
	public UI_Hero_SkillTree_InstanceInfo SKILL_TREE_INSTANCE_INFO
	{
		get
		{
			return m_SkillTreeInstanceInfo;
		}
		set
		{
			m_SkillTreeInstanceInfo = value;
			Refresh();
		}
	}

	/// <summary>
	/// Clears only the name, icon, description, level and current/max widgets. Refresh rewrites the
	/// cooldown and bubble labels every time it gets past its lookups. The lock objects, locked
	/// level/title and unlearned description are not cleared here, so an early return in Refresh
	/// leaves them showing the previous skill.
	/// </summary>
	private void _Init()
	{
		if(m_SkillNameLabel != null)
		{
			m_SkillNameLabel.text = string.Empty;
		}

		if(m_SelectSkillIcon != null)
		{
			m_SelectSkillIcon.spriteName = string.Empty;
		}

		if(m_SkillDescLabel != null)
		{
			m_SkillDescLabel.text = string.Empty;
		}

		if(m_SkillNextDescLabel != null)
		{
			m_SkillNextDescLabel.text = string.Empty;
		}

		if(m_LockedDescLabel != null)
		{
			m_LockedDescLabel.text = string.Empty;
		}

		if(m_SkillLevelLabel != null)
		{
			m_SkillLevelLabel.text = string.Empty;
		}

		if(m_SkillNextLevelLabel != null)
		{
			m_SkillNextLevelLabel.text = string.Empty;
		}

		if(m_SKill_Cur_Max_Label != null)
		{
			m_SKill_Cur_Max_Label.text = string.Empty;
		}
	}

	public void Refresh()
	{
		_Init();

		// Refresh stops after the clear when the entry is null, when its template is null, or when
		// no data set exists for the id. In each case it stops before the lock objects are
		// toggled.
		if(SKILL_TREE_INSTANCE_INFO == null) return;

		SkillTreeTemplate _SkillTreeTemplate = SKILL_TREE_INSTANCE_INFO.SKILL_TREE_TEMPLATE;

		SkillTreeInstance _SkillTreeInstance = SKILL_TREE_INSTANCE_INFO.SKILL_TREE_INSTANCE;

		if(_SkillTreeTemplate == null) return;

		SkillDataSet _skill_data_set;
		if(false == BaseManager<SkillManager>.Instance.TryGetSkillDataSet(_SkillTreeTemplate.SKILL_DATA_ID, out _skill_data_set)) return;

		// Without a tree instance the skill is treated as level 0.
		int cur_skill_level = 0;

		bool has_instance = false;

		if(_SkillTreeInstance != null)
		{
			has_instance = true;
			cur_skill_level = _SkillTreeInstance.SKILL_LEVEL;
		}

		string _skill_icon = _skill_data_set.ICON;
		string _skill_name = _skill_data_set.NAME;
		// TOOLTIP feeds the level descriptions; TOOLTIP_NOTICE feeds only the locked description.
		string _skill_tooltip = _skill_data_set.TOOLTIP;
		string _skill_tooltip_notice = _skill_data_set.TOOLTIP_NOTICE;

		if(m_SkillNameLabel != null)
		{
			m_SkillNameLabel.text = BaseManager<StringTable>.Instance.GetString(_skill_name);	
		}

		if(m_SelectSkillIcon != null)
		{
			m_SelectSkillIcon.spriteName = _skill_icon;
		}

		// 스킬 툴팁 제한 타입정보.
		eSkillLimitType eSkillTooltipLimitType = eSkillLimitType.NONE;

		// A locked entry swaps the two roots and switches the title key from NONE to
		// SKILL_TOOLTIP_LEVEL_LIMIT.
		if(SKILL_TREE_INSTANCE_INFO.LOCKED)// 스킬 잠금 정보.
		{
			if(m_Locked_Object != null)
			{
				m_Locked_Object.SetActive(true);
			}
			if(m_Unlocked_Object != null)
			{
				m_Unlocked_Object.SetActive(false);
			}
			eSkillTooltipLimitType = eSkillLimitType.SKILL_TOOLTIP_LEVEL_LIMIT;
		}
		else
		{
			if(m_Locked_Object != null)
			{
				m_Locked_Object.SetActive(false);
			}
			if(m_Unlocked_Object != null)
			{
				m_Unlocked_Object.SetActive(true);
			}
		}

		if(m_SKill_Cur_Max_Label != null)
		{
			// The current level is wrapped in an NGUI color tag when the parent page's handler
			// reports this skill as modified; otherwise only "[-]", which closes a color, is used.
			// Example: level 3 of 10, modified, gives "[73ff3c]3[-] / 10".
			string highlight_tag = "[-]";
			if(null != SKILL_TREE_INSTANCE_INFO.PARENT_PAGE
			&& SKILL_TREE_INSTANCE_INFO.PARENT_PAGE.EVENT_HANDLER.wasModified(_SkillTreeTemplate.SKILL_DATA_ID))
			{
				highlight_tag = "[73ff3c]";
			}
			m_SKill_Cur_Max_Label.text = StringUtils.Append(highlight_tag, cur_skill_level.ToString(), "[-] / ", _SkillTreeTemplate.MAX_LEVEL.ToString());
		}

		// An instance at level 0 takes the same branch as having no instance.
		if(has_instance == true && cur_skill_level >= 1)
		{
			if(m_SkillDescLabel != null)
			{
				// Here the tooltip is formatted from the skill id and an explicit level, not from
				// a skill instance.
				m_SkillDescLabel.text = BaseManager<StringTable>.Instance.GetStatApply(_skill_tooltip, _SkillTreeTemplate.SKILL_DATA_ID, cur_skill_level);
			}

			if(m_SkillNextDescLabel != null)
			{
				// At max level the next description shows "MAX" instead of a level preview.
				if(cur_skill_level < _SkillTreeTemplate.MAX_LEVEL)
				{
					m_SkillNextDescLabel.text = BaseManager<StringTable>.Instance.GetStatApply(_skill_tooltip, _SkillTreeTemplate.SKILL_DATA_ID, cur_skill_level + 1);
				}
				else
				{
					m_SkillNextDescLabel.text = "MAX";
				}
			}

			if(m_SkillLevelLabel != null)
			{
				// Builds two digits from tens and units: level 7 gives "0" + "7" = "07", and 12
				// gives "12".
				int _10_digit = cur_skill_level / 10;
				int _1_digit = cur_skill_level % 10;
				m_SkillLevelLabel.text = _10_digit.ToString() + _1_digit.ToString();
			}

			if(m_SkillNextLevelLabel != null)
			{
				int next_level;
				if (cur_skill_level < _SkillTreeTemplate.MAX_LEVEL)
				{
					next_level = cur_skill_level + 1;
				}
				else
				{
					// At max level the next level equals the current one, so both labels show the
					// same value.
					next_level = cur_skill_level;
				}
				int _10_digit = next_level / 10;
				int _1_digit = next_level % 10;
				m_SkillNextLevelLabel.text = _10_digit.ToString() + _1_digit.ToString();
			}
		}
		else
		{
			if(m_SkillDescLabel != null)
			{
				stSkillTreeTemplateData _SkillTreeTemplateData;
				// The precondition checks use the template data at index 0.
				_SkillTreeTemplate.GetSkillTreeTemplateData(0, out _SkillTreeTemplateData);

				// The character checked is the self user's character for the currently selected
				// tree index.
				CharacterInstanceData _CharacterInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
				// If either the parent-skill check or the condition check fails, the skill's
				// precondition tooltip is shown; otherwise the generic unlearned string is shown.
				if (UI_Hero_SkillTree_EventHandler.isParentSkill_Satisfied(_CharacterInstanceData, _SkillTreeTemplate, _SkillTreeTemplateData) == false ||
					UI_Hero_SkillTree_EventHandler.isCondition_Satisfied(_SkillTreeTemplateData) == false)
				{
					string preCond_unsatisfied_tooltip = _skill_data_set.PRECONDITION_UNSATISFIED_TOOLTIP;
					m_SkillDescLabel.text = BaseManager<StringTable>.Instance.GetString(preCond_unsatisfied_tooltip);
				}
				else
				{
					m_SkillDescLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_SKILLTREE_UNLEARNED");
				}
			}

			// The level 1 preview is shared by the next description and the unlearned-by-level
			// description.
			string _SkillNextDesc = BaseManager<StringTable>.Instance.GetStatApply(_skill_tooltip, _SkillTreeTemplate.SKILL_DATA_ID, 1);
			if(m_SkillNextDescLabel != null)
			{
				m_SkillNextDescLabel.text = _SkillNextDesc;
			}
			if(m_UnlearnedByLevel_Desc != null)
			{
				m_UnlearnedByLevel_Desc.text = _SkillNextDesc;
			}

			if(m_LockedDescLabel != null)
			{
				m_LockedDescLabel.text = BaseManager<StringTable>.Instance.GetStatApply(_skill_tooltip_notice, _SkillTreeTemplate.SKILL_DATA_ID, 1);
			}

			// The condition level is padded to two digits: 5 gives "05", used in both the level
			// label and the title.
			int iConLevel = SKILL_TREE_INSTANCE_INFO.CONDITION_DATA.nConLevel;
			string lvl_str = iConLevel.ToString("00");

			if(m_LockedLevelLabel != null)
			{
				m_LockedLevelLabel.text = lvl_str;
			}

			if(m_LockedTitleLabel != null)
			{
				// The key is "NONE" or "SKILL_TOOLTIP_LEVEL_LIMIT" depending on the lock, and each
				// '$' in the looked-up text is replaced by the padded level. The title is filled
				// only in this unlearned branch.
				string lvl_def_str = BaseManager<StringTable>.Instance.GetString(eSkillTooltipLimitType.ToString());
				lvl_def_str = StringUtils.Replace(lvl_def_str, '$', lvl_str);
				m_LockedTitleLabel.text = lvl_def_str;
			}

			if(m_SkillLevelLabel != null)
			{
				// An unlearned skill always shows "00" for the current level and "01" for the
				// next.
				m_SkillLevelLabel.text = "00";
			}

			if(m_SkillNextLevelLabel != null)
			{
				m_SkillNextLevelLabel.text = "01";
			}
		}


		//소모 쿨타임
		float fCoolTime =_skill_data_set.COOLTIME;
		// A cooldown of exactly 0 blanks the label pairs. A nonzero cooldown shows the same
		// COOLTIME for current and next, because the value does not vary with level here.
		if(fCoolTime!=0)
		{
			if(m_SKillCurCoolTimeNameLabel != null)
			{
				m_SKillCurCoolTimeNameLabel.text =StringUtils.Append(BaseManager<StringTable>.Instance.GetString("STRING_SKILL_COOLTIME_TOOLTIP")," :");
			}
			if(m_SKillCurCoolTimeLabel != null)
			{
				m_SKillCurCoolTimeLabel.text = fCoolTime.ToString();
			}
		}
		else
		{
			if(m_SKillCurCoolTimeNameLabel != null)
			{
				m_SKillCurCoolTimeNameLabel.text = string.Empty;
			}
			if(m_SKillCurCoolTimeLabel != null)
			{
				m_SKillCurCoolTimeLabel.text = string.Empty;
			}
		}

		// The unlearned-by-level cooldown widgets are filled together with the next-level ones.
		if(fCoolTime!=0)
		{
			if(m_SKillNextCollTimeNameLabel != null)
			{
				m_SKillNextCollTimeNameLabel.text =StringUtils.Append(BaseManager<StringTable>.Instance.GetString("STRING_SKILL_COOLTIME_TOOLTIP")," :");
			}
			if(m_SKillNextCollTimeLabel != null)
			{
				m_SKillNextCollTimeLabel.text = fCoolTime.ToString();
			}
			
			if(m_UnlearnedByLevel_CoolLabel != null)
			{
				m_UnlearnedByLevel_CoolLabel.text = StringUtils.Append(BaseManager<StringTable>.Instance.GetString("STRING_SKILL_COOLTIME_TOOLTIP")," :");
			}
			if(m_UnlearnedByLevel_Cool != null)
			{
				m_UnlearnedByLevel_Cool.text = fCoolTime.ToString();
			}
		}
		else
		{
			if(m_SKillNextCollTimeNameLabel != null)
			{
				m_SKillNextCollTimeNameLabel.text = string.Empty;
			}
			if(m_SKillNextCollTimeLabel != null)
			{
				m_SKillNextCollTimeLabel.text = string.Empty;
			}
			if(m_UnlearnedByLevel_CoolLabel != null)
			{
				m_UnlearnedByLevel_CoolLabel.text = string.Empty;
			}
			if(m_UnlearnedByLevel_Cool != null)
			{
				m_UnlearnedByLevel_Cool.text = string.Empty;
			}
		}


		// The bubble template is looked up by skill data id; if none exists, all bubble labels are
		// blanked. The current charge uses cur_skill_level, so an unlearned skill asks for level
		// 0.
		BubbleSystemTemplate _BubbleSystemTemplate=	BaseManager<BubbleSystemManager>.Instance.GetTemplate(_SkillTreeTemplate.SKILL_DATA_ID);
		if(_BubbleSystemTemplate!=null)
		{
			if(m_SKillCurGenerateBubbleCoutNameLabel != null)
			{
				m_SKillCurGenerateBubbleCoutNameLabel.text=StringUtils.Append(BaseManager<StringTable>.Instance.GetString("STRING_SKILL_BUBBLE_MAKE_TOOLTIP")," :");
			}
			if(m_SKillCurGenerateBubbleCoutLabel != null)
			{
				m_SKillCurGenerateBubbleCoutLabel.text=_BubbleSystemTemplate.GetBubbleCharge(cur_skill_level).ToString();
			}
		}
		else
		{
			if(m_SKillCurGenerateBubbleCoutNameLabel != null)
			{
				m_SKillCurGenerateBubbleCoutNameLabel.text = string.Empty;
			}
			if(m_SKillCurGenerateBubbleCoutLabel != null)
			{
				m_SKillCurGenerateBubbleCoutLabel.text = string.Empty;
			}
		}

		
		// The next-level and unlearned bubble charges both use cur_skill_level + 1, so an
		// unlearned skill shows its level 1 charge.
		BubbleSystemTemplate _TempBubbleSystemTemplate=	BaseManager<BubbleSystemManager>.Instance.GetTemplate(_SkillTreeTemplate.SKILL_DATA_ID);
		if(_TempBubbleSystemTemplate!=null)
		{
			if(m_SKilNextGenerateBubbleCoutNameLabel != null)
			{
				m_SKilNextGenerateBubbleCoutNameLabel.text=StringUtils.Append(BaseManager<StringTable>.Instance.GetString("STRING_SKILL_BUBBLE_MAKE_TOOLTIP")," :");
			}
			if(m_SKilNextGenerateBubbleCoutLabel != null)
			{
				m_SKilNextGenerateBubbleCoutLabel.text=_TempBubbleSystemTemplate.GetBubbleCharge(cur_skill_level+1).ToString();
			}
			
			if(m_UnlearnedByLevel_BubbleLabel != null)
			{
				m_UnlearnedByLevel_BubbleLabel.text = StringUtils.Append(BaseManager<StringTable>.Instance.GetString("STRING_SKILL_BUBBLE_MAKE_TOOLTIP"), " :");
			}
			if(m_UnlearnedByLevel_Bubble != null)
			{
				m_UnlearnedByLevel_Bubble.text = _TempBubbleSystemTemplate.GetBubbleCharge(cur_skill_level + 1).ToString();
			}
		}
		else
		{
			if(m_SKilNextGenerateBubbleCoutNameLabel != null)
			{
				m_SKilNextGenerateBubbleCoutNameLabel.text = string.Empty;
			}
			if(m_SKilNextGenerateBubbleCoutLabel != null)
			{
				m_SKilNextGenerateBubbleCoutLabel.text = string.Empty;
			}
			if(m_UnlearnedByLevel_BubbleLabel != null)
			{
				m_UnlearnedByLevel_BubbleLabel.text = string.Empty;
			}
			if(m_UnlearnedByLevel_Bubble != null)
			{
				m_UnlearnedByLevel_Bubble.text = string.Empty;
			}
		}


	}
}
