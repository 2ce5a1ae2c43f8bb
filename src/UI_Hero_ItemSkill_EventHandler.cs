/*
 * Shows one item skill's icon, localized name, level and tooltip from the data assigned through
 * ITEM_SKILL_DATA. Each assignment calls Refresh, which first blanks the widget and hides the
 * level and enhance objects. Refresh then fills the widget and shows those objects only when
 * SkillManager finds the skill ID.
 */
using UnityEngine;

/// <summary>
/// UI_Hero_ItemSkill_EventHandler.
/// </summary>
public class UI_Hero_ItemSkill_EventHandler : CacheObject 
{
	// ui
	[SerializeField] private UISprite m_SkillIconSprite = null;
	[SerializeField] private UILabel m_SkillNameLabel = null;
	[SerializeField] private GameObject m_SkillStaticLevelObject = null;
	[SerializeField] private UILabel m_SkillLevelLabel = null;
	[SerializeField] private UILabel m_SkillDescLabel = null;
	[SerializeField] private GameObject m_SkillEnhanceButtonObject = null;

	// data
	private stItemSkillData m_SkillData = new stItemSkillData();

	#region [프로퍼티]
	public stItemSkillData ITEM_SKILL_DATA 
	{
		get
		{
			return m_SkillData;
		}
		set
		{
			m_SkillData = value;
			Refresh();
		}
	}
	#endregion

	void Awake()
	{
		_Init();
	}

	private void _Init()
	{
		if (m_SkillIconSprite != null)
		{
			m_SkillIconSprite.spriteName = string.Empty;
		}
		
		if (m_SkillNameLabel != null)
		{
			m_SkillNameLabel.text = string.Empty;
		}
		
		if (m_SkillLevelLabel != null)
		{
			m_SkillLevelLabel.text = string.Empty;
		}
		
		if (m_SkillDescLabel != null)
		{
			m_SkillDescLabel.text = string.Empty;
		}

		if (m_SkillStaticLevelObject != null)
		{
			m_SkillStaticLevelObject.SetActive(false);
		}

		if (m_SkillEnhanceButtonObject != null)
		{
			m_SkillEnhanceButtonObject.SetActive(false);
		}
	}

	public void Refresh()
	{
		_Init();

		int nSkillID = 0;
		// A non-numeric SKILL_ID leaves nSkillID at 0, and the lookup below decides whether
		// anything is shown.
		int.TryParse(ITEM_SKILL_DATA.SKILL_ID, out nSkillID);
		SkillDataSet skillDataSet;

		if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(nSkillID, out skillDataSet) == false)
		{
			// On a failed lookup the widget stays in the cleared state left by _Init, with the
			// level and enhance objects hidden.
			return;
		}

		string strIcon = skillDataSet.ICON;
		string strName = skillDataSet.NAME;
		string strDesc = skillDataSet.TOOLTIP;

		if (m_SkillIconSprite != null)
		{
			m_SkillIconSprite.spriteName = strIcon;
		}

		if (m_SkillNameLabel != null)
		{
			m_SkillNameLabel.text = BaseManager<StringTable>.Instance.GetString(strName);
		}

		if (m_SkillLevelLabel != null)
		{
			// Shows e.g. "LV. 3" for level 3.
			m_SkillLevelLabel.text = "LV. " + ITEM_SKILL_DATA.SKILL_LEVEL.ToString();
		}

		if (m_SkillDescLabel != null)
		{
			// The tooltip key goes through GetStatApply together with the skill ID, converted
			// again from SKILL_ID, and the level, rather than through a plain GetString lookup.
			m_SkillDescLabel.text = BaseManager<StringTable>.Instance.GetStatApply(strDesc, System.Convert.ToInt32(ITEM_SKILL_DATA.SKILL_ID), ITEM_SKILL_DATA.SKILL_LEVEL);
		}

		if (m_SkillStaticLevelObject != null)
		{
			m_SkillStaticLevelObject.SetActive(true);
		}

		if (m_SkillEnhanceButtonObject != null)
		{
			m_SkillEnhanceButtonObject.SetActive(true);
		}
	}
}
