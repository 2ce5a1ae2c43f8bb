/*
 * Drives the battle panel for the player's main character: its small portrait, the skill icons and
 * the cooldown overlay of each slot. Refresh first stores the current swap character in
 * m_MainCharacter and then rebuilds the skill slots from it, so the slot code reads whatever
 * character the last refresh stored. Once the game GUI raises its start flag, each frame
 * recomputes every slot's fill, countdown label and ready effect from the skill at the same index.
 * The three ready handlers play a slot's click effect only after the start animation, outside hero
 * auto mode and when the AI control mode allows skills.
 */
using UnityEngine;
public class UI_GameGUI_CorpsInfo_EventHandler : CacheObject
{
	[SerializeField]
	private UISprite m_miniCharIcon;

	[SerializeField]
	private UISprite[] m_arrSkillIconSprite;

	[SerializeField]
	private UISprite[] m_arrSkillCooltimeSprite;

	[SerializeField]
	private UIAtlas m_NormalAtlas;

	[SerializeField]
	private UIAtlas m_GrayScaleAtlas;

	[SerializeField]
	private UILabel[] m_arrSkillCooltimeLabel;

	[SerializeField]
	private SkillPropertyEffectSelector[] m_arrSkillCoolEffect;

	/// <summary>
	/// Cached by SWAP_CHARACTER; while it is null, the manager lookup runs again on every access.
	/// </summary>
	private BaseSwapCharacter m_SwapCharacter;

	private GameCharacter m_MainCharacter;

	[SerializeField]
	private GameStage_UI_SkillButtonInfo SkillInfo_1;

	[SerializeField]
	private GameStage_UI_SkillButtonInfo SkillInfo_2;

	[SerializeField]
	private GameStage_UI_SkillButtonInfo SkillInfo_3;

	[SerializeField]
	private GameStage_UI_SkillButtonInfo[] m_arrSkillInfo;

	public GameGUI GAME_GUI
	{
		get
		{
			return BaseManager<UIManager>.Instance.GAME_GUI;
		}
	}

	public BaseSwapCharacter SWAP_CHARACTER
	{
		get
		{
			if (m_SwapCharacter == null)
			{
				m_SwapCharacter = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
			}
			return m_SwapCharacter;
		}
	}

	/// <summary>
	/// Order matters: the skill slots are built from the character that RefreshCharacterInstance
	/// has just stored.
	/// </summary>
	public void Refresh()
	{
		RefreshCharacterInstance();
		RefreshSkillInfo();
	}

	public void RefreshCharacterInstance()
	{
		if (SWAP_CHARACTER == null)
		{
			return;
		}
		m_MainCharacter = SWAP_CHARACTER.GetCurrentSwapCharacter();
		// With no current character, the portrait's sprite name is cleared to empty rather than
		// left on the previous one.
		string iconName = string.Empty;
		if (m_MainCharacter != null)
		{
			iconName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_MainCharacter.ObjectData, eCharacterInfoDataType.INGAME_IMAGE);
		}
		if (m_miniCharIcon != null)
		{
			m_miniCharIcon.spriteName = iconName;
		}
	}

	private void Update()
	{
		if (!GAME_GUI.StartSkillColltimeEffect)
		{
			return;
		}
		UpdateCooltime();
	}

	public void SetMainCharacterDie(bool bDie)
	{
		if (m_arrSkillIconSprite == null)
		{
			return;
		}
		for (int i = 0; i < m_arrSkillIconSprite.Length; i++)
		{
			// Only icons that already show a skill change atlas; the sprite name is kept, so the
			// same name is looked up in the gray or the normal atlas.
			if (m_arrSkillIconSprite[i] != null && !string.IsNullOrEmpty(m_arrSkillIconSprite[i].spriteName))
			{
				if (bDie)
				{
					m_arrSkillIconSprite[i].atlas = m_GrayScaleAtlas;
				}
				else
				{
					m_arrSkillIconSprite[i].atlas = m_NormalAtlas;
				}
			}
		}
		if (m_arrSkillCooltimeLabel == null || m_arrSkillCoolEffect == null)
		{
			return;
		}
		// Whether the character is dying or reviving, every slot's overlay is reset: empty fill,
		// hidden label, effect hidden and switched off.
		for (int j = 0; j < m_arrSkillCooltimeSprite.Length; j++)
		{
			m_arrSkillCooltimeSprite[j].fillAmount = 0f;
			m_arrSkillCooltimeLabel[j].enabled = false;
			m_arrSkillCoolEffect[j].gameObject.SetActive(false);
			m_arrSkillCoolEffect[j].EffectAllOff();
		}
	}

	private void _UpdateMainCooltime()
	{
		if (SWAP_CHARACTER == null || m_MainCharacter == null)
		{
			return;
		}
		float globalSwapCooltime = SWAP_CHARACTER.GLOBAL_SWAP_COOLTIME;
		float minRestTime = SWAP_CHARACTER.GetSwapCooltime(m_MainCharacter);
		// This is the floor for the cooldown used as the fill denominator; with a 6 s skill and 3
		// s left, the denominator becomes 10 and the fill 0.3.
		float minCooltime = 10f;
		BaseObject currentSwapCharacter = SWAP_CHARACTER.GetCurrentSwapCharacter();
		if (currentSwapCharacter == m_MainCharacter)
		{
			// While the main character is the active one and is dead, the overlays are left as
			// they were.
			if (m_MainCharacter.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
			{
				return;
			}
		}
		else
		{
			// For a character that is not active, the cooldown floor drops to 2 when the global
			// swap cooldown is longer than its own swap cooldown, and the rest-time floor ends at
			// zero.
			if (globalSwapCooltime > minRestTime)
			{
				minRestTime = globalSwapCooltime;
				minCooltime = 2f;
			}
			minRestTime = 0f;
		}
		UISprite sprite = null;
		UILabel label = null;
		if (m_arrSkillCooltimeSprite == null)
		{
			return;
		}
		if (m_arrSkillCooltimeLabel == null)
		{
			return;
		}
		if (m_arrSkillCoolEffect == null)
		{
			return;
		}
		for (int i = 0; i < m_arrSkillCooltimeSprite.Length; i++)
		{
			if (m_arrSkillCooltimeSprite[i] == null || m_arrSkillCooltimeLabel[i] == null || m_arrSkillCoolEffect[i] == null)
			{
				continue;
			}
			SkillInstance skillByIndex = m_MainCharacter.GetSkillByIndex(eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE, i);
			if (skillByIndex != null && skillByIndex.DataSet.HasValue)
			{
				int skillProperty = skillByIndex.DataSet.Value.SKILL_PROPERTY;
				sprite = m_arrSkillCooltimeSprite[i];
				label = m_arrSkillCooltimeLabel[i];
				float fill = 0f;
				float restTime = skillByIndex.GetRestCooltime();
				float cooltime = skillByIndex.GetCooltime();
				if (restTime < minRestTime)
				{
					restTime = minRestTime;
				}
				if (cooltime < minCooltime)
				{
					cooltime = minCooltime;
				}
				// Both values are first raised to their floors; a zero on either side gives fill 0
				// instead of a division, and 4 s left of a 20 s cooldown gives 0.2.
				fill = ((restTime == 0f || cooltime == 0f) ? 0f : (restTime / cooltime));
				sprite.fillAmount = fill;
				// A ready slot hides the countdown and shows the effect for the skill's property.
				// A cooling slot shows the rest time rounded to whole seconds, so 2.6 reads "3",
				// and hides the effect while still setting its property.
				if (fill == 0f)
				{
					label.enabled = false;
					m_arrSkillCoolEffect[i].gameObject.SetActive(true);
					m_arrSkillCoolEffect[i].SetEffect(skillProperty);
				}
				else
				{
					label.enabled = true;
					label.text = restTime.ToString("0");
					m_arrSkillCoolEffect[i].gameObject.SetActive(false);
					m_arrSkillCoolEffect[i].SetEffect(skillProperty);
				}
				continue;
			}
			// A slot with no usable skill at this index is cleared, and its effect is switched
			// off.
			m_arrSkillCooltimeSprite[i].fillAmount = 0f;
			m_arrSkillCooltimeLabel[i].enabled = false;
			m_arrSkillCoolEffect[i].EffectAllOff();
		}
	}

	private int GetSkillPropertyEffect(SkillInstance _instance)
	{
		return 0;
	}

	public void UpdateCooltime()
	{
		_UpdateMainCooltime();
	}

	private void _InitSkillInfo()
	{
		// Icons are blanked and every skill info is reset first, so slots the current character
		// does not fill end up empty.
		if (m_arrSkillIconSprite != null)
		{
			for (int i = 0; i < m_arrSkillIconSprite.Length; i++)
			{
				if (m_arrSkillIconSprite[i] != null)
				{
					m_arrSkillIconSprite[i].spriteName = string.Empty;
				}
			}
		}
		if (m_arrSkillInfo != null)
		{
			for (int j = 0; j < m_arrSkillInfo.Length; j++)
			{
				if (m_arrSkillInfo[j] != null)
				{
					m_arrSkillInfo[j].Init();
				}
			}
		}
		if (m_MainCharacter != null)
		{
			// This needs m_MainCharacter from RefreshCharacterInstance; the loop walks the icon
			// array, so each skill info entry is read at the same index as its icon.
			for (int k = 0; k < m_arrSkillIconSprite.Length; k++)
			{
				SkillInstance skillByIndex = m_MainCharacter.GetSkillByIndex(eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE, k);
				if (skillByIndex != null && skillByIndex.DataSet.HasValue)
				{
					if (m_arrSkillInfo != null && m_arrSkillInfo[k] != null)
					{
						m_arrSkillInfo[k].SetSkillDataInfo(skillByIndex, m_MainCharacter);
					}
					m_arrSkillIconSprite[k].spriteName = skillByIndex.DataSet.Value.ICON;
				}
			}
		}
	}

	public void RefreshSkillInfo()
	{
		_InitSkillInfo();
	}

	public void BubbleChargingEffectOn(SkillInstance _instance)
	{
		if (m_arrSkillInfo == null)
		{
			return;
		}
		for (int i = 0; i < m_arrSkillInfo.Length; i++)
		{
			if (m_arrSkillInfo[i] != null)
			{
				m_arrSkillInfo[i].BubbleChargingEffectOn(_instance);
			}
		}
	}

	public void ReadySKill_1()
	{
		// Skill input is ignored until the start UI sets the start-animation flag, and it is also
		// ignored while hero auto mode is on.
		if (!BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation || BaseManager<AutoSkillManager>.Instance.HeroAuto)
		{
			return;
		}
		eAIControlModeType? aiControlMode = m_MainCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI_CONTROL_MODE, null, null, null) as eAIControlModeType?;
		// The nullable tests reduce to this: play the click effect when no AI control mode is
		// stored, or when the mode is neither skill-disabled nor all-disabled.
		if (!aiControlMode.HasValue || ((aiControlMode != eAIControlModeType.E_AI_CONTROL_SKILL_DISABLE || !aiControlMode.HasValue) && (aiControlMode != eAIControlModeType.E_AI_CONTROL_ALL_DISABLE || !aiControlMode.HasValue)))
		{
			// Slot 0 pairs with tree skill index 0; the other two handlers repeat this for indices
			// 1 and 2.
			SkillInstance skillByIndex = m_MainCharacter.GetSkillByIndex(eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE, 0);
			if (skillByIndex != null && skillByIndex.DataSet.HasValue && m_arrSkillCoolEffect[0] != null)
			{
				m_arrSkillCoolEffect[0].OnClickEffect(skillByIndex.DataSet.Value.SKILL_PROPERTY);
			}
		}
	}

	public void ReadySkill_2()
	{
		if (!BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation || BaseManager<AutoSkillManager>.Instance.HeroAuto)
		{
			return;
		}
		eAIControlModeType? aiControlMode = m_MainCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI_CONTROL_MODE, null, null, null) as eAIControlModeType?;
		if (!aiControlMode.HasValue || ((aiControlMode != eAIControlModeType.E_AI_CONTROL_SKILL_DISABLE || !aiControlMode.HasValue) && (aiControlMode != eAIControlModeType.E_AI_CONTROL_ALL_DISABLE || !aiControlMode.HasValue)))
		{
			SkillInstance skillByIndex = m_MainCharacter.GetSkillByIndex(eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE, 1);
			if (skillByIndex != null && skillByIndex.DataSet.HasValue && m_arrSkillCoolEffect[1] != null)
			{
				m_arrSkillCoolEffect[1].OnClickEffect(skillByIndex.DataSet.Value.SKILL_PROPERTY);
			}
		}
	}

	public void ReadySkill_3()
	{
		if (!BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation || BaseManager<AutoSkillManager>.Instance.HeroAuto)
		{
			return;
		}
		eAIControlModeType? aiControlMode = m_MainCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI_CONTROL_MODE, null, null, null) as eAIControlModeType?;
		if (!aiControlMode.HasValue || ((aiControlMode != eAIControlModeType.E_AI_CONTROL_SKILL_DISABLE || !aiControlMode.HasValue) && (aiControlMode != eAIControlModeType.E_AI_CONTROL_ALL_DISABLE || !aiControlMode.HasValue)))
		{
			SkillInstance skillByIndex = m_MainCharacter.GetSkillByIndex(eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE, 2);
			if (skillByIndex != null && skillByIndex.DataSet.HasValue && m_arrSkillCoolEffect[2] != null)
			{
				m_arrSkillCoolEffect[2].OnClickEffect(skillByIndex.DataSet.Value.SKILL_PROPERTY);
			}
		}
	}
}
