/*
 * Drives one stage entry in the gold dungeon list. After the owner assigns a stage template and
 * calls Init, the template's first open condition decides whether the unlocked view (cost and
 * difficulty) or the locked view (tooltip) is shown. Clicking the entry opens the deck setting UI
 * and hands it the same template.
 */
using System;
using UnityEngine;
public class UI_Goblin_GridItem_EventHandler : MonoBehaviour
{
	[SerializeField]
	private GameObject On_Object;

	[SerializeField]
	private GameObject Off_Object;

	[SerializeField]
	private UILabel m_ExpValue;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_RequireCountLabel;

	[SerializeField]
	private UILabel m_RequireLvValue;

	private StageBaseTemplateData m_StageTemplate;

	private string strTitleLabel;

	private string strDifficultyLabel;

	private StageSettingData m_StageSettingData;

	private int nConditionIndex;

	public StageBaseTemplateData STAGE_TAMPLATE
	{
		get
		{
			return m_StageTemplate;
		}
		set
		{
			m_StageTemplate = value;
		}
	}

	public void Init()
	{
		// STAGE_TAMPLATE must be set before this call; without it, the labels keep their old text.
		if (m_StageTemplate == null)
		{
			return;
		}
		if (m_RequireCountLabel != null)
		{
			m_RequireCountLabel.text = string.Empty;
		}
		if (m_RequireLvValue != null)
		{
			m_RequireLvValue.text = string.Empty;
		}
		if (m_TitleLabel != null)
		{
			m_TitleLabel.text = string.Empty;
		}
		m_StageSettingData = BaseManager<StageSettingManager>.Instance.GetSettingData(m_StageTemplate.STAGE_SETTING_ID);
		strTitleLabel = BaseManager<StringTable>.Instance.GetString(m_StageTemplate.STAGE_NAME);
		// The key is the fixed prefix plus the difficulty id, so id 3 gives
		// "GOLDDUNGEON_DIFFICULTY_3".
		string key = StringUtils.Append("GOLDDUNGEON_DIFFICULTY_", m_StageTemplate.STAGE_DIFFICULTY_ID);
		strDifficultyLabel = BaseManager<StringTable>.Instance.GetString(key);
		OpenConditionCheck();
	}

	private void On_Refresh()
	{
		if (m_RequireCountLabel != null)
		{
			int costCount = m_StageTemplate.COST_COUNT;
			// The cost is shown as a negative, so a cost of 5 reads "-5".
			m_RequireCountLabel.text = "-" + costCount.ToString();
		}
		if (m_TitleLabel != null)
		{
			m_TitleLabel.text = strDifficultyLabel;
		}
	}

	private void Off_Refresh()
	{
		if (m_RequireLvValue != null && m_StageSettingData != null)
		{
			m_RequireLvValue.text = BaseManager<StringTable>.Instance.GetString(m_StageSettingData.OPEN_CONDITION_TOOLTIP);
		}
	}

	private void OpenConditionCheck()
	{
		// With no condition list, neither view is toggled; an empty list likewise changes nothing.
		if (m_StageTemplate.OPEN_CONDITION == null)
		{
			return;
		}
		foreach (string condition in m_StageTemplate.OPEN_CONDITION)
		{
			// Each condition is a numeric string; a non-numeric one makes Convert.ToInt32 throw.
			nConditionIndex = Convert.ToInt32(condition);
			int selectTreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
			if (!BaseManager<ConditionManager>.Instance.CheckCondition(nConditionIndex, null, selectTreeIndex))
			{
				if (On_Object != null)
				{
					On_Object.SetActive(false);
				}
				if (Off_Object != null)
				{
					Off_Refresh();
					Off_Object.SetActive(true);
				}
			}
			else
			{
				if (On_Object != null)
				{
					On_Refresh();
					On_Object.SetActive(true);
				}
				if (Off_Object != null)
				{
					Off_Object.SetActive(false);
				}
			}
			// Only the first condition is evaluated, because the loop always exits after one pass.
			break;
		}
	}

	public void OnClickDeckSetting()
	{
		BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Goblin_Stage_DeckSetting, eUIPriority.Pf_Ui_Priority_1, _GoblinStageDeckLoad);
	}

	/// <summary>
	/// Runs once the stack UI has loaded, and passes this entry's template to the deck setting
	/// component found under the new UI.
	/// </summary>
	private void _GoblinStageDeckLoad(GameObject uiObject, object[] paramData)
	{
		if (uiObject == null)
		{
			return;
		}
		BaseDeckSetting_EventHandler deckSetting = uiObject.GetComponentInChildren<BaseDeckSetting_EventHandler>();
		if (deckSetting == null)
		{
			return;
		}
		deckSetting.STAGE_TEMPLATE = m_StageTemplate;
	}
}
