/*
 * Spawns the world boss camp's current player character and its sub characters, then runs a short
 * staging event before handing control back. Each update that the base trigger passes waits for
 * monsters to exist. It then rebuilds the sub and main link lists from each non-link monster's
 * link dictionary and spawns the party once. When the stage start animation is complete it turns
 * on auto AI, may lock control and freeze teams, and sets EventComplete. Later updates see
 * EventComplete and, for timed events, wait out the life time and any camera animation. They then
 * restore control and states and return END. The link scan runs before the spawn, so the main link
 * found there becomes the spawned character's target.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldBossMainSpawnTrigger : HavanaTrigger
{
	[SerializeField]
	public eWorldBossMainType m_MainChar;

	[SerializeField]
	public Transform m_Sub_Transform_1;

	[SerializeField]
	public Transform m_Sub_Transform_2;

	[SerializeField]
	public Transform m_Sub_Transform_3;

	[SerializeField]
	public Transform m_Sub_Transform_4;

	[SerializeField]
	public Transform m_Sub_Transform_5;

	[SerializeField]
	public Transform m_Sub_Transform_6;

    [SerializeField]
    public Transform m_MovePosition;

    // 서브캐릭터 Link
    private List<HaObject>  m_listSubLink = new List<HaObject>();

    // 메인 캐릭터 Link.
    private HaObject m_MainLink;

	public eHavanaSpawnGroupEventType m_eSpawnEventType;

	public float m_fEventLifeTime;

	private bool m_bEventStart;

	private HaObject m_MainCharacter;

	public eHavanaSpawnGroupApplyTeamType m_eApplayTeamType;

	/// <summary>
	/// Guards the spawn so it runs once. InitTrigger does not reset it, so a trigger instance
	/// spawns only once.
	/// </summary>
	private bool m_bSpawn;

	private float m_fEventElapsedTime;

	public override eHavanaTriggerType GetTriggerType()
	{
		return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_WORLDBOSS_MAIN_CHARACTER_SPAWN;
	}

	public override eHavanaTriggerMode GetTriggerMode()
	{
		return eHavanaTriggerMode.E_HAVANA_TRIGGER_MODE_NONE;
	}

	public override void InitTrigger()
	{
		// The staging timer starts here and runs from the first passing update, not from when
		// EventComplete is set.
		m_fEventElapsedTime = 0f;
		m_bEventStart = false;
	}

	public override eHavanaTriggerUpdateResult UpdateTrigger()
	{
		// Any base result other than OK is passed through unchanged, and nothing below runs.
		eHavanaTriggerUpdateResult result = base.UpdateTrigger();
		if (result != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
		{
			return result;
		}
		// The timer also grows during the updates before EventComplete. With a life time of 5 and
		// the event completing at 3s of trigger time, the end waits only about 2 more seconds.
		m_fEventElapsedTime += DELTA_TIME;
		if (EventComplete)
		{
			bool bEndEvent = true;
			// Only timed events wait or restore per team; other event types end on the first
			// update after EventComplete.
			if (m_eSpawnEventType == eHavanaSpawnGroupEventType.E_HAVANA_TRIGGER_SPAWN_GROUP_EVENT_TIME)
			{
				if (m_fEventLifeTime > m_fEventElapsedTime)
				{
					return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
				}
				// An active camera animation holds the end back even after the life time has
				// passed.
				if (CameraController.Instance != null && CameraController.Instance.IS_ANIMATION)
				{
					return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
				}
                
				HaObject mainCharaoter = BaseManager<CharacterManager>.Instance.MainCharacter;
				if (mainCharaoter != null)
				{
					stGetCustomData stData = new stGetCustomData();
					stData.Temp_Object1 = eAIControlModeType.E_AI_CONTROL_ENABLE;
					// Hands control back to the main character, undoing the ALL_DISABLE control
					// mode sent when the event started.
					BaseObject.ThrowObject(mainCharaoter, eThrowEventType.E_THROW_EVENT_TYPE_CONTROL_MODE, stData);
				}
				// Undoes SetForceState for the configured team type before the global restore
				// below.
				SetRestoreState();
			}
			
            // 연출 끝.
			if (bEndEvent)
			{
				m_bEventStart = false;
			}
            
			// This global restore runs for every event type, so all AI search and force states are
			// restored even when only one team was frozen.
			BaseManager<HaObjectManager>.Instance.SetAllAISearchMode(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_ENABLE);
			BaseManager<HaObjectManager>.Instance.SetRestoreAllForceState();
			foreach (AutoSkillUser item in BaseManager<AutoSkillManager>.Instance.OTHER_USERS)
			{
				item.SetPlay(true);
			}
			if (BaseManager<UIManager>.Instance.GAME_GUI != null)
			{
				BaseManager<UIManager>.Instance.GAME_GUI.StartTweenAlpha(0f, 1f, 1f, 0f);
			}
			BaseManager<HavanaFactorManager>.Instance.ResetMainChar();
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
		}
		List<HaObject> monsterList = BaseManager<HaObjectManager>.Instance.GetMonster();
		// The trigger keeps waiting until at least one monster exists, so neither the link scan
		// nor the spawn happens before that.
		if (monsterList == null || monsterList.Count == 0)
		{
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
		}

        // 월드보스 Link Object Update and Add List.
        // 몬스터 리스트 중에서 월드보스 링크 오브젝트인지 검사
        monsterList.RemoveAll((HaObject obj) => (obj is HaObjectWBLink));
        // Both link records are rebuilt from scratch on every update, so they hold only links
        // found in this scan.
        m_listSubLink.Clear();
        m_MainLink = null;
		foreach (HaObject monster in monsterList)
		{
			string sub1 = string.Empty;
			string sub2 = string.Empty;
			string sub3 = string.Empty;
			string sub4 = string.Empty;
			string sub5 = string.Empty;
			string sub6 = string.Empty;
			string main = string.Empty;

			// Only WB_MAIN_CHAR_1 sets the link names; any other type leaves main empty, so no main
			// link is found.
			switch (m_MainChar)
			{
			case eWorldBossMainType.WB_MAIN_CHAR_1:
				{
					sub1 = "WB_LINK_1";
					sub2 = "WB_LINK_2";
					sub3 = "WB_LINK_3";
					sub4 = "WB_LINK_4";
					sub5 = "WB_LINK_5";
					sub6 = "WB_LINK_6";
					main = "WB_LINK_MAIN";
				}
				break;
			}
            
            // 월드보스에서 사용이 가능하다.
            BaseSwapCharacter bsc = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(eCampIndexType.CAMP_INDEX_WORLD_BOSS_1.ToString());
            // With no world boss camp character, the update returns the base OK result in the
            // middle of the loop. That skips the remaining monsters, the spawn and the start check
            // for this frame.
            if(bsc == null)
               return result;

            // 서브캐릭터 LinkObject 찾기
            BaseObject[] sub_characters = bsc.GetSubCharacter();
            if (sub_characters != null)
            {
                // Names follow sub slot numbers: slot 0 looks up WB_LINK_1 and slot 5 looks up
                // WB_LINK_6. A null slot is skipped but keeps its number, so later slots do not
                // shift down.
                string[] sub_link_names = new string[sub_characters.Length];
                for (int i = 0; i < sub_characters.Length; ++i)
                {
                    if (sub_characters[i] == null)
                        continue;

                    if (sub_link_names.Length <= i)
                        break;

                    sub_link_names[i] = "WB_LINK_" + (i + 1).ToString();

                    HaObject link = null;
                    monster.DicLinkObject.TryGetValue(sub_link_names[i], out link);
                    if (link == null)
                        continue;

                    link.InitWBLinkMoveComponent();

                    // The Contains check stops a link shared by several monsters from being added
                    // twice.
                    if(!m_listSubLink.Contains(link))
                        m_listSubLink.Add(link);
                }
            }

            // 트리거 오브젝트의 메인 링크 오브젝트 얻기
            HaObject mainLink = null;
            monster.DicLinkObject.TryGetValue(main, out mainLink);
            if(mainLink != null)
            {
                // Each later monster with a main link overwrites this, so the last one scanned
                // wins.
                m_MainLink = mainLink;
                m_MainLink.InitWBLinkMoveComponent();
            }


        }
        
		if (!m_bSpawn)
		{
			// Monsters are frozen and AI search is disabled even when the spawn returns null. In
			// that case CONDITION_FALSE is returned with m_bSpawn still false, so a later passing
			// update retries the spawn.
			m_MainCharacter = SpawnPlayerCharacter();
			BaseManager<HaObjectManager>.Instance.SetAllAISearchMode(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_DISABLE);
			BaseManager<HaObjectManager>.Instance.SetAllForceState(BaseManager<HaObjectManager>.Instance.GetMonster(), eHavanaObjectState.E_HAVANA_STATE_FORCE_IDLE, 1000f);
            if (m_MainCharacter == null)
            {
                return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_CONDITION_FALSE;
            }
			// Registering the spawned character as the main character is what the control-mode
			// throws at the event start and end later read.
			BaseManager<CharacterManager>.Instance.MainCharacter = m_MainCharacter;
			m_bSpawn = true;
			if (CameraController.Instance != null)
			{
				CameraController.Instance.DANGER_ENABLE = false;
			}
		}

		// Until the stage start animation completes, each update ends with OK below and the event
		// does not start.
		if (BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation)
		{
			if (m_MainCharacter != null)
			{
				BaseAI baseAi = m_MainCharacter.GetAI();
				if (baseAi != null)
				{
					baseAi.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
				}
			}
			// The zero value of the event type skips the control lock and sets the team type to
			// ALL. Any other value locks the player's control, cancels selected skills and applies
			// the team force state.
			if (m_eSpawnEventType != 0)
			{
				HaObject character = BaseManager<CharacterManager>.Instance.MainCharacter;
				if (character != null)
				{
					stGetCustomData data = new stGetCustomData();
					data.Temp_Object1 = eAIControlModeType.E_AI_CONTROL_ALL_DISABLE;
					BaseObject.ThrowObject(character, eThrowEventType.E_THROW_EVENT_TYPE_CONTROL_MODE, data);
					BaseManager<SkillManager>.Instance.AllCancelSelectedSkill();
				}
				SetForceState();
			}
			else
			{
				m_eApplayTeamType = eHavanaSpawnGroupApplyTeamType.E_TEAM_ALL;
			}
			// Returning WAIT here means the end branch above first runs on the next update.
			EventComplete = true;
			RunCallTime = true;
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
		}
		return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
	}

	/// <summary>
	/// Places the world boss camp's current character at this trigger's position and rotation and
	/// points it at the main link. It switches the camp to game mode and refreshes skills. It also
	/// sets each sub character's damage factor and carried-over HP, moves the subs to the six sub
	/// transforms and shows the HP boards. It returns the character's parent object, or null when
	/// the camp has no swap character.
	/// </summary>
	private HaObject SpawnPlayerCharacter()
	{
		GameCharacter sc = null;


		BaseSwapCharacter bsc = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(eCampIndexType.CAMP_INDEX_WORLD_BOSS_1.ToString());
		if (bsc != null)
		{
			sc = bsc.GetCurrentSwapCharacter();

            
            // 위치 초기화.
			sc.SelfTransform.position = Vector3.zero;
			sc.SelfTransform.localPosition = Vector3.zero;

			// After the transform is zeroed, the movable component warps to the trigger's own
			// position, so the trigger's placement in the scene sets the spawn point.
			BaseMove movable = sc.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;
			if (movable != null)
			{
				movable.Warp(base.transform.position);
			}
			sc.SelfTransform.localRotation = base.transform.localRotation;

			HaObject ho = sc.Parent as HaObject;
			if (ho != null && m_MainLink != null)
			{
				// 월드보스 Link ObjectData 세팅. AI에서 바라보도록 하기위함.
				ho.ONCE_TARGET = m_MainLink.OBJECT_DATA;
			}
			bsc.ModeChange(eSwapCharacterModeType.E_SWAP_CHARACTER_MODE_GAME);
			sc.CompleteRefreshSkill(false);
			var subchars = bsc.GetSubCharacter();
			if (subchars != null)
			{
				int cnt = 0;
				// The foreach casts each element to GameCharacter, so the sub character array may
				// hold only GameCharacter instances or nulls.
				foreach (GameCharacter subgc in subchars)
				{
					if (subgc == null)
						continue;

					subgc.CompleteRefreshSkill(false);
                    // World boss stages apply the stage setting's damage factor to sub characters;
                    // any other stage type resets it to 1.
                    if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS)
                    {
                        StageSettingData ssd = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageSettingData;
                        if (ssd != null)
                        {
                            BaseManager<CharacterManager>.Instance.SetApplyStageDamageFactor(subgc, ssd);
                        }
                    }
                    else
                    {
                        subgc.StageDamageFactor = 1f;
                    }

					HaObject hao = subgc.Parent as HaObject;
					if (hao != null)
					{
						// 월드보스 보스는 유지중인 HP값이 있다
						float resist = BaseManager<WorldBossManager>.Instance.GetSubCharacterHP(hao.TreeIndex);
						float maxHp = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, hao.FactorTable);
						// The stored value is a percentage of max HP: with maxHp 2000 and a stored
						// 40, curHp is 2000 × 40 × 0.01 = 800.
						float curHp = maxHp * resist * 0.01f;

						hao.FactorTable.SetValue(eGrowStatusType.CURRENT_HP, curHp);

						stGetCustomData data = new stGetCustomData();
						// The HP event gets the value truncated toward zero, so 800.6 is sent as
						// 800 while the factor table keeps 800.6.
						data.Temp_Int1 = (int)curHp;

						BaseObject.ThrowObject(hao, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, data);
						++cnt;
					}
				}
			}
			BaseManager<AutoSkillManager>.Instance.CURRENT_PLAYER.SetPlay(true);
			// Sub characters are moved to the six scene transforms after the mode change and skill
			// refresh above.
			bsc.WarpActiveSubCharacter(false, m_Sub_Transform_1, m_Sub_Transform_2, m_Sub_Transform_3, m_Sub_Transform_4, m_Sub_Transform_5, m_Sub_Transform_6);
			BaseManager<BoardManager>.Instance.ShowAllBoard(eBoardType.E_BOARD_TYPE_HP, true);
			BaseManager<BoardManager>.Instance.ShowAllBoard(eBoardType.E_BOARD_TYPE_SUB_HP, true);
			BaseManager<BoardManager>.Instance.ShowAllBoard(eBoardType.E_BOARD_TYPE_MAIN_HP, true);
            
            HaObject ai = sc.Parent as HaObject;
            
            return ai;
		}
		return null;
	}

	private void SetForceState()
	{
		// ALL disables search for everyone and force-idles the monsters for 1000. MONSTER only
		// disables monster search, with no force state. PLAYER disables player search and
		// force-idles the players. SetRestoreState reverses each case the same way.
		switch (m_eApplayTeamType)
		{
		case eHavanaSpawnGroupApplyTeamType.E_TEAM_ALL:
			BaseManager<HaObjectManager>.Instance.SetAllAISearchMode(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_DISABLE);
			BaseManager<HaObjectManager>.Instance.SetAllForceState(BaseManager<HaObjectManager>.Instance.GetMonster(), eHavanaObjectState.E_HAVANA_STATE_FORCE_IDLE, 1000f);
			break;
		case eHavanaSpawnGroupApplyTeamType.E_TEAM_MONSTER:
			BaseManager<HaObjectManager>.Instance.SetAiSearchModeByTeram(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_DISABLE, eHavanaTeamType.E_TEAM_MONSTER);
			break;
		case eHavanaSpawnGroupApplyTeamType.E_TEAM_PLAYER:
			BaseManager<HaObjectManager>.Instance.SetAiSearchModeByTeram(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_DISABLE, eHavanaTeamType.E_TEAM_PLAYER);
			BaseManager<HaObjectManager>.Instance.SetForceStateByTeam(null, eHavanaObjectState.E_HAVANA_STATE_FORCE_IDLE, eHavanaTeamType.E_TEAM_PLAYER, 1000f);
			break;
		}
	}

	private void SetRestoreState()
	{
		switch (m_eApplayTeamType)
		{
		case eHavanaSpawnGroupApplyTeamType.E_TEAM_ALL:
			BaseManager<HaObjectManager>.Instance.SetAllAISearchMode(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_ENABLE);
			BaseManager<HaObjectManager>.Instance.SetRestoreAllForceState();
			break;
		case eHavanaSpawnGroupApplyTeamType.E_TEAM_MONSTER:
			BaseManager<HaObjectManager>.Instance.SetAiSearchModeByTeram(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_ENABLE, eHavanaTeamType.E_TEAM_MONSTER);
			break;
		case eHavanaSpawnGroupApplyTeamType.E_TEAM_PLAYER:
			BaseManager<HaObjectManager>.Instance.SetAiSearchModeByTeram(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_ENABLE, eHavanaTeamType.E_TEAM_PLAYER);
			BaseManager<HaObjectManager>.Instance.SetRestoreForceStateByTeam(null, eHavanaTeamType.E_TEAM_PLAYER);
			break;
		}
	}
}
