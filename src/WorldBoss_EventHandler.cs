/*
 * Drives the world-boss battle HUD. Every frame WorldBoss_EventHandler looks up three swap groups
 * by the names of the WB_MAIN_CHAR enum values and hands each to its own
 * WorldBoss_Corps_EventHandler. It then refreshes the boss score, difficulty and HP bar from the
 * first monster. Each corps handler redraws the icons, cooldown fills and HP fills for one main
 * character and up to two sub slots. The skill buttons go through the same cached swap groups, and
 * a skill fires only when its rest cooldown is zero or below.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Shows one swap group: a main character with two skills and two sub-character slots. It keeps no
/// state of its own, so every ApplyCharacter call redraws everything from the characters passed in.
/// </summary>
public class WorldBoss_Corps_EventHandler : MonoBehaviour
{
	[SerializeField]
	UISprite m_Main_Icon;

	[SerializeField]
	UISprite m_Sub_Icon_1;

	[SerializeField]
	UISprite m_Sub_Icon_2;

	[SerializeField]
	UISprite m_Main_HP_Bar;

	[SerializeField]
	UISprite m_Sub_HP_Bar_1;

	[SerializeField]
	UISprite m_Sub_HP_Bar_2;

	[SerializeField]
	UISprite m_Main_Skill_1;

	[SerializeField]
	UISprite m_Main_Skill_2;

	[SerializeField]
	UISprite m_Sub_Skill_1;

	[SerializeField]
	UISprite m_Sub_Skill_2;

	[SerializeField]
	UISprite m_Main_Skill_Cooltime_1;

	[SerializeField]
	UISprite m_Main_Skill_Cooltime_2;

	[SerializeField]
	UISprite m_Sub_Skill_Cooltime_1;

	[SerializeField]
	UISprite m_Sub_Skill_Cooltime_2;

	[SerializeField]
	UISprite m_Flag_Sprite_1;

	[SerializeField]
	UISprite m_Flag_Sprite_2;

	[SerializeField]
	GameObject	m_MainSkill_Active_1;
	[SerializeField]
	GameObject	m_MainSkill_Active_2;

	[SerializeField]
	GameObject m_SubSkill_Active_1;
	[SerializeField]
	GameObject m_SubSkill_Active_2;

	/// <summary>
	/// Called every frame by WorldBoss_EventHandler; the main character is the group's current one,
	/// and the sub array may be null or contain null entries.
	/// </summary>
	public void ApplyCharacter(BaseSwapCharacter swapCharacter)
	{
		var mainCharacter = swapCharacter.GetCurrentSwapCharacter();
		var subCharacters = swapCharacter.GetSubCharacter();

		_RefreshIcon(mainCharacter, subCharacters);
		_RefreshCooltime(mainCharacter, subCharacters);
		_RefreshBar(mainCharacter, subCharacters);
	}

	// check bar
	void _RefreshBar(GameCharacter mainCharacter, BaseObject[] subCharacters)
	{
		// A null main character leaves the main HP bar at its last fill.
		if (mainCharacter != null)
		{
			stGetCustomData dummyParam = new stGetCustomData();
			float maxhp = mainCharacter.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, dummyParam);
			float hp = mainCharacter.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, dummyParam);

			if (m_Main_HP_Bar != null)
			{
				// Fill is the HP ratio, so 300 of 1200 gives 0.25; a max of zero or less shows a
				// full bar instead of dividing by zero.
				m_Main_HP_Bar.fillAmount = maxhp > 0.0f ? hp / maxhp : 1.0f;
			}
		}

		if (subCharacters != null)
		{
			// i counts only non-null entries, so the first present sub fills slot 1 and every
			// later one goes to slot 2, each overwriting the one before; with three subs the third
			// is what slot 2 shows.
			int i = 0;
			stGetCustomData dummyParam = new stGetCustomData();

			// The foreach casts each element to GameCharacter, so every non-null entry must be one
			// or the loop throws.
			foreach (GameCharacter character in subCharacters)
			{
				if (character == null)
					continue;

				UISprite target = null;
				if (i == 0)
				{
					target = m_Sub_HP_Bar_1;
				}
				else
				{
					target = m_Sub_HP_Bar_2;
				}


				// HP is read from the character's Parent object, the same way as for the main
				// character.
				float maxhp = character.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, dummyParam);
				float hp = character.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, dummyParam);
				if (target != null)
				{
					target.fillAmount = maxhp > 0.0f ? hp / maxhp : 1.0f;
				}

				++i;
			}
		}
	}

	// check and update skill cooltime
	void _RefreshCooltime(GameCharacter mainCharacter, BaseObject[] subCharacters)
	{
		// Main slots show skill instances 1 and 2, while each sub slot shows that sub's active
		// rush skill.
		if (mainCharacter != null)
		{
			this._UpdateSkillCooltime(m_Main_Skill_Cooltime_1, m_MainSkill_Active_1, mainCharacter.GetSkillInstance(1));
			this._UpdateSkillCooltime(m_Main_Skill_Cooltime_2, m_MainSkill_Active_2, mainCharacter.GetSkillInstance(2));
		}

		if (subCharacters != null)
		{
			int i = 0;

			foreach (GameCharacter character in subCharacters)
			{
				if (character == null)
					continue;

				UISprite target = null;
				GameObject targetObject = null;
				if (i == 0)
				{
					target = m_Sub_Skill_Cooltime_1;
					targetObject = m_SubSkill_Active_1;
				}
				else
				{
					target = m_Sub_Skill_Cooltime_2;
					targetObject = m_SubSkill_Active_2;
				}

				this._UpdateSkillCooltime(target, targetObject, character.GetActiveRushSkill());

				++i;
			}
		}
	}

	// change icons
	void _RefreshIcon( GameCharacter mainCharacter, BaseObject[] subCharacters)
	{
		if (mainCharacter != null)
		{
			string icon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(mainCharacter.ObjectData, eCharacterInfoDataType.ICON);

			if (m_Main_Icon != null)
			{
				m_Main_Icon.spriteName = icon;
			}

			// The main character's flag icon is copied to both flag sprites.
			string flagicon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(mainCharacter.ObjectData, eCharacterInfoDataType.FLAG_ICON);

			if (m_Flag_Sprite_1 != null)
			{
				m_Flag_Sprite_1.spriteName = flagicon;
			}

			if (m_Flag_Sprite_2 != null)
			{
				m_Flag_Sprite_2.spriteName = flagicon;
			}

			SkillInstance main_skill_instance = mainCharacter.GetSkillInstance(1);
			SkillInstance main_skill_instance2 = mainCharacter.GetSkillInstance(2);

			if (main_skill_instance != null && m_Main_Skill_1 != null)
			{
				// A skill icon changes only when the instance has data; otherwise the sprite keeps
				// its previous name.
				if (main_skill_instance.DataSet.HasValue)
				{
					m_Main_Skill_1.spriteName = main_skill_instance.DataSet.Value.ICON;
				}
			}

			if (main_skill_instance2 != null && m_Main_Skill_2 != null)
			{
				if (main_skill_instance2.DataSet.HasValue)
				{
					m_Main_Skill_2.spriteName = main_skill_instance2.DataSet.Value.ICON;
				}
			}
		}
		else
		{

		}

		if (subCharacters != null)
		{
			int i = 0;

			foreach (GameCharacter character in subCharacters)
			{
				if (character == null)
					continue;

				// Slot choice uses the same non-null counting as the HP and cooldown loops, so
				// icon, bar and cooldown stay on the same slot for each sub.
				UISprite target_icon = null;
				UISprite target_skill = null;
				if (i == 0)
				{
					target_icon = m_Sub_Icon_1;
					target_skill = m_Sub_Skill_1;
				}
				else
				{
					target_icon = m_Sub_Icon_2;
					target_skill = m_Sub_Skill_2;
				}

				// The sub's character icon is written to both its icon sprite and its skill-button
				// sprite; the skill data is not used here.
				string icon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(character.ObjectData, eCharacterInfoDataType.ICON);
				if (target_icon != null)
				{
					target_icon.spriteName = icon;
				}

				if (target_skill != null)
				{
					target_skill.spriteName = icon;
				}

				++i;
			}
		}
		else
		{

		}
	}

	// common update function for skill cooltime
	void _UpdateSkillCooltime(UISprite cooltimeSprite, GameObject activeObject, SkillInstance instance)
	{
		// Without a fill sprite nothing is updated, including the active marker.
		if (cooltimeSprite == null)
			return;

		if (instance != null)
		{
			float percent = 0.0f;
			float current = instance.GetRestCooltime();
			float max = instance.GetCooltime();
			// Remaining time over total time gives the fill, so 2.5 of 10 seconds left gives 0.25;
			// a finished or zero-length cooldown reads as 0.
			if (current <= 0.0f || max == 0.0f)
			{
				current = 0.0f;
				percent = 0.0f;
			}
			else
			{
				percent = current / max;
			}
			cooltimeSprite.fillAmount = percent;
			// A zero fill means the skill is ready and the marker is shown. activeSelf is checked
			// first so SetActive runs only on a change, and activeObject must be assigned whenever
			// cooltimeSprite is.
			if (percent == 0.0f)
			{
				if (activeObject.activeSelf == false)
				{
					activeObject.SetActive(true);
				}

			}
			else
			{
				if( activeObject.activeSelf == true )
				{
					activeObject.SetActive(false);
				}
			}
		}
		else
		{
			// With no skill instance the fill is emptied and the marker hidden.
			cooltimeSprite.fillAmount = 0.0f;
			activeObject.SetActive(false);
		}
	}

	void Awake()
	{

	}
}

/// <summary>
/// Top-level battle HUD; corps handler 1 pairs with swap group 1, 2 with 2 and 3 with 3, both for
/// drawing and for the skill buttons.
/// </summary>
public class WorldBoss_EventHandler : MonoBehaviour {
	[SerializeField]
	UISprite m_Boss_HP_Bar;

	[SerializeField]
	UILabel m_Boss_Difficulty_Label;

	[SerializeField]
	UILabel m_Boss_Score_Label;

	[SerializeField]
	WorldBoss_Corps_EventHandler m_Corps_Event_1;

	[SerializeField]
	WorldBoss_Corps_EventHandler m_Corps_Event_2;

	[SerializeField]
	WorldBoss_Corps_EventHandler m_Corps_Event_3;

	[SerializeField]
	UITweener m_ScoreTween;

	[SerializeField]
	UILabel m_AngerRestTimeLabel;

	/// <summary>
	/// Swap groups cached by _CheckSwap and shared by the HUD refresh and the skill buttons; until
	/// a group is found, its buttons do nothing.
	/// </summary>
	BaseSwapCharacter m_Swap_1;
	BaseSwapCharacter m_Swap_2;
	BaseSwapCharacter m_Swap_3;

	void Awake()
	{

	}

	void Update()
	{
		// The lookup runs first so that a group found this frame is drawn in the same frame.
		_CheckSwap();

		// 3개의 변동이 없는 캐릭터들을 갱신한다.
		_UpdateSwap(m_Swap_1, m_Corps_Event_1);
		_UpdateSwap(m_Swap_2, m_Corps_Event_2);
		_UpdateSwap(m_Swap_3, m_Corps_Event_3);

		// boss hp bar 갱신
		_BossInfoUpdate();
	}

	void _CheckSwap()
	{
		// A group not yet found in SwapCharacterManager is looked up again every frame; once
		// found, this class never clears the reference.
		if (m_Swap_1 == null)
		{
			// ToString("F") yields the enum member's name, which is the key used to search the
			// swap manager.
			m_Swap_1 = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName( eWorldBossMainType.WB_MAIN_CHAR_1.ToString("F") );
		}

		if (m_Swap_2 == null)
		{
			m_Swap_2 = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(eWorldBossMainType.WB_MAIN_CHAR_2.ToString("F"));
		}

		if (m_Swap_3 == null)
		{
			m_Swap_3 = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(eWorldBossMainType.WB_MAIN_CHAR_3.ToString("F"));
		}
	}

	void _UpdateSwap(BaseSwapCharacter swapCharacter, WorldBoss_Corps_EventHandler corps_EventHandler)
	{
		if (swapCharacter == null)
			return;

		if (corps_EventHandler == null)
			return;

		corps_EventHandler.ApplyCharacter(swapCharacter);
	}

	void _BossInfoUpdate()
	{
		List<HaObject> monsterList = BaseManager<HaObjectManager>.Instance.GetMonster();
		HaObject bossObject = null;

		// The boss is taken to be the first monster in the list; with no monsters, the score,
		// difficulty and HP bar all keep their last values.
		if (monsterList != null && monsterList.Count > 0  )
		{
			bossObject = monsterList[0];
		}

		if( bossObject == null)
		{
			return;
		}


		if (m_Boss_Score_Label != null)
		{
			// The old text is kept so the score tween restarts only when the shown score changes,
			// not on every frame.
			string capture = m_Boss_Score_Label.text;
			m_Boss_Score_Label.text = BaseManager<UserManager>.Instance.PlayStageInfo.nScore.ToString();

			if( capture != m_Boss_Score_Label.text && m_ScoreTween != null)
			{
				m_ScoreTween.ResetToBeginning();
				m_ScoreTween.PlayForward();
			}
		}

		if (m_Boss_Difficulty_Label != null)
		{
			m_Boss_Difficulty_Label.text = bossObject.MonsterDifficulty.ToString();
		}

		if (m_Boss_HP_Bar != null)
		{
			stGetCustomData dummyParam = new stGetCustomData();
			float hp = bossObject.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, dummyParam);
			float maxhp = bossObject.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, dummyParam);
			// Uses the same ratio as the corps bars: 300 of 1200 HP fills a quarter, and a max of
			// zero shows a full bar.
			m_Boss_HP_Bar.fillAmount = maxhp > 0.0f ? hp / maxhp : 1.0f;
		}
	}

	public void OnClickPause()
	{
		// The pause popup is fetched from UIManager; when GetOtherUI returns null, the click does
		// nothing.
		var pauseObject = BaseManager<UIManager>.Instance.GetOtherUI(eUIName.pf_Gui_Pause_pop);
		if( pauseObject != null )
		{
			pauseObject.SetActive(true);
		}
	}

	/// <summary>
	/// Main-skill buttons pass skill indexes 1 and 2, the same indexes the corps handler reads for
	/// icons and cooldowns.
	/// </summary>
	public void OnClickMainSkill_1_1()
	{
		_MainSkill(m_Swap_1, 1);
	}

	public void OnClickMainSkill_1_2()
	{
		_MainSkill(m_Swap_1, 2);
	}

	public void OnClickMainSkill_2_1()
	{
		_MainSkill(m_Swap_2, 1);
	}

	public void OnClickMainSkill_2_2()
	{
		_MainSkill(m_Swap_2, 2);
	}

	public void OnClickMainSkill_3_1()
	{
		_MainSkill(m_Swap_3, 1);
	}

	public void OnClickMainSkill_3_2()
	{
		_MainSkill(m_Swap_3, 2);
	}

	void _MainSkill(BaseSwapCharacter swapCharacter, int nIndex )
	{
		if (swapCharacter == null)
			return;

		var mainCharacter = swapCharacter.GetCurrentSwapCharacter();
		if (mainCharacter == null)
			return;

		var skillInstance = mainCharacter.GetSkillInstance(nIndex);
		// A skill fires only when its rest cooldown is zero or below, matching the HUD rule that
		// shows the active marker.
		if (skillInstance == null || skillInstance.GetRestCooltime() > 0.0f)
			return;

		// The skill index is carried to the thrown event in Temp_Int1, and the event goes to the
		// main character's Parent object.
		stGetCustomData dummyParam = new stGetCustomData();
		dummyParam.Temp_Int1 = nIndex;

		BaseObject.ThrowObject(mainCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_USE_SKILL, dummyParam);
	}

	/// <summary>
	/// Fires the active rush skill of one sub character of the group, chosen by slot.
	/// </summary>
	void _ActiveSkill(BaseSwapCharacter swapCharacter, int nIndex)
	{
		if (swapCharacter == null)
			return;

		var mainCharacter = swapCharacter.GetCurrentSwapCharacter();
		if (mainCharacter == null)
			return;

		BaseObject[] subCharacters = swapCharacter.GetSubCharacter();
		if (subCharacters == null)
			return;


		// nIndex is zero-based here (0 or 1), unlike the 1 and 2 used for main skills.
		// Null entries are skipped and later entries land on slot 2, the same way the HUD fills
		// its slots.
		BaseObject subCharacter = null;
		// Example: with subs [A, null, B, C] and nIndex 1, A is count 0 and is passed over, B is
		// count 1 and is chosen, and C is count 2, past nIndex, so it replaces B; with nIndex 0
		// only A matches.
		int count = 0;
		foreach (BaseObject sub in subCharacters)
		{
			if (sub == null)
				continue;
			if (count == nIndex || (nIndex > 0 && count > nIndex))
				subCharacter = sub;
			++count;
		}

		if (subCharacter != null)
		{
			// The sub's Parent must be an HaObject, and a sub already in the rush state is not
			// sent again.
			HaObject target = subCharacter.Parent as HaObject;
			if (target == null)
				return;

			if (target.ObjectState == eBaseObjectState.E_OBJECT_STATE_RUSH)
				return;

			// The rush skill and its cooldown come from the GameCharacter stored in the HaObject's
			// custom data, not from the sub entry itself.
			GameCharacter gameCharacter = target.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
			if (gameCharacter == null)
				return;
			SkillInstance skillInstance = gameCharacter.GetActiveRushSkill();
			if (skillInstance == null)
				return;
			if (skillInstance.GetRestCooltime() > 0.0f)
				return;
			// Unlike main skills, no index is passed; the event is thrown at the HaObject itself.
			BaseObject.ThrowObject(target, eThrowEventType.E_THROW_EVENT_TYPE_USE_ACTIVE_RUSH);
		}
	}

	/// <summary>
	/// Sub-skill buttons pass 0 and 1, the zero-based slot index that _ActiveSkill expects.
	/// </summary>
	public void OnClickSubSkill_1_1()
	{
		_ActiveSkill(m_Swap_1, 0);
	}

	public void OnClickSubSkill_1_2()
	{
		_ActiveSkill(m_Swap_1, 1);
	}

	public void OnClickSubSkill_2_1()
	{
		_ActiveSkill(m_Swap_2, 0);
	}

	public void OnClickSubSkill_2_2()
	{
		_ActiveSkill(m_Swap_2, 1);
	}

	public void OnClickSubSkill_3_1()
	{
		_ActiveSkill(m_Swap_3, 0);
	}

	public void OnClickSubSkill_3_2()
	{
		_ActiveSkill(m_Swap_3, 1);
	}
}
