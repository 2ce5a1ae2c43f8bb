/*
 * Spawns a group of monsters from this trigger's own child objects, then watches them until they
 * are all dead. InitTrigger hides every non-trigger child, optionally leaving one representative
 * visible. The first UpdateTrigger that gets past the base and camera gates activates each child
 * or a copy of it, sets it up as a monster with stats, AI and stage-specific HP, registers it, and
 * records it in m_SpawnMonster. Later updates run the post-spawn steps once (queued moves, a timed
 * control lock through SetForceState and SetRestoreState) and return WAIT until the group is wiped
 * out with no plays left. GetSpawnCharacterPer reports the group's remaining HP as a fraction of
 * its total.
 */
using System.Collections.Generic;
using UnityEngine;

//몬스터 그룹 소환 트리거
public class SpawnGroupTrigger : HavanaTrigger
{
	/// <summary>
	/// Effect taken from the effect pool at each non-representative spawn and at each linked
	/// object's position; null turns those effects off.
	/// </summary>
	[SerializeField]
	GameObject m_ParticlePrefab = null;
	public GameObject ParticlePrefab
	{
		get { return m_ParticlePrefab; }
		set { m_ParticlePrefab = value; }
	}
	/// <summary>
	/// When set together with m_MonsterMovePosition, every spawned monster is queued to walk once
	/// the whole group has finished its spawn animation.
	/// </summary>
	public bool m_bMoveAfterSpawn = false;
	[SerializeField]
	Transform m_MonsterMovePosition = null;
	public Transform MonsterMovePosition
	{
		get { return m_MonsterMovePosition; }
		set { m_MonsterMovePosition = value; }
	}
	/// <summary>
	/// Lets the representative child stay visible after InitTrigger hides the rest.
	/// </summary>
	public bool m_ViewRepresentationMonster = true;
	/// <summary>
	/// Compared against the child template, not the spawned copy, so every copy made from this
	/// child counts as the representative: it gets the representative throw instead of the normal
	/// one and no spawn particle.
	/// </summary>
	public GameObject m_RepresentationSpawnMonster = null;
	public eHavanaSpawnGroupRepresentationSpawnType m_eRepresentationSpawnType;
	public eHavanaSpawnGroupEventType m_eSpawnEventType;
	/// <summary>
	/// Length of a timed event in DELTA_TIME's units; the trigger returns WAIT until the elapsed
	/// time reaches it, then restores control.
	/// </summary>
	public float m_fEventLifeTime = 0f;
	/// <summary>
	/// Picks who SetForceState locks and SetRestoreState releases; overwritten with E_TEAM_ALL when
	/// the event type is the default.
	/// </summary>
	public eHavanaSpawnGroupApplyTeamType m_eApplayTeamType;
	/// <summary>
	/// Reset only in InitTrigger and advanced on every update that gets past the base, camera and
	/// transform checks, so time before the spawn also counts toward the lifetime.
	/// </summary>
	float m_fEventElapsedTime = 0f;
	/// <summary>
	/// Set when the group spawns; while true, the monitoring branch runs its once-only post-spawn
	/// steps.
	/// </summary>
	bool m_bEventStart = false;
	Dictionary<GameObject, GameObject> m_dicArea = new Dictionary<GameObject, GameObject>();

	/// <summary>
	/// When false, no boss UI event is shown even for boss-grade spawns.
	/// </summary>
	public bool m_bAutoUseBossEvent = true;

	/// <summary>
	/// Every monster spawned since the last InitTrigger or wipe-out end; read by the wipe-out
	/// check, the HP ratio and the force-state calls.
	/// </summary>
	List<HaObject> m_SpawnMonster = new List<HaObject>();

	public override eHavanaTriggerType GetTriggerType(){ return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_SPAWN_GROUP; }
	public override eHavanaTriggerMode GetTriggerMode(){ return eHavanaTriggerMode.E_HAVANA_TRIGGER_MODE_NONE; }

	/// <summary>
	/// Passed to representative spawns in Temp_Object3 of the game-mode throw.
	/// </summary>
	public Transform m_bossWarpPosition;

	public override bool IsNetworkTrigger(){ return true; }
	/// <summary>
	/// Puts the group back to its pre-spawn state: clears the spawn list and flags, then
	/// reallocates the shader of and hides each direct child that has no HavanaTrigger component;
	/// children that are triggers are left untouched.
	/// </summary>
	public override void InitTrigger()
	{
		base.InitTrigger();
		m_SpawnMonster.Clear();
		m_bEventStart = false;
		m_bAllSpawnComplate = false;

		if (this == null || SelfTransform == null) return;

		Transform temp_Child = null;
		HavanaTrigger temp_Trigger = null;
		for (int i = 0; i < SelfTransform.childCount; ++i)
		{
			temp_Child = SelfTransform.GetChild(i);
			temp_Trigger = temp_Child.GetComponent<HavanaTrigger>();
			if( temp_Trigger != null ) continue;

			GameObject temp_Obj = temp_Child.gameObject;
			if (temp_Obj != null)
			{
				HavanaGlobal.ReAllocShader(temp_Obj);
                
				temp_Obj.SetActive(false);
        
				// Every child is deactivated first, so the representative ends up active only when
				// m_ViewRepresentationMonster is true.
				if (m_RepresentationSpawnMonster == temp_Obj && m_ViewRepresentationMonster == true){ temp_Obj.SetActive(true); }
			}
		}
		m_fEventElapsedTime = 0f;
	}

	/// <summary>
	/// Summed max HP of the monsters from the latest spawn; the denominator of
	/// GetSpawnCharacterPer.
	/// </summary>
	float m_AllMonsterHP = 0;
	/// <summary>
	/// Guards the queued move so it is issued once per init, after all spawn animations finish.
	/// </summary>
	bool m_bAllSpawnComplate = false;
	/// <summary>
	/// Runs one frame. Until EventComplete is set it performs the spawn and returns OK; afterwards
	/// it runs the monitoring branch, which returns WAIT until every spawned monster is dead and
	/// m_PlayCount is 0, and then END.
	/// </summary>
	public override eHavanaTriggerUpdateResult UpdateTrigger()
	{
		eHavanaTriggerUpdateResult ret = base.UpdateTrigger();		
		if( ret != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK ) return ret;
		
		// Nothing advances, not even the event timer, while the camera plays an animation.
		if (CameraController.Instance != null && CameraController.Instance.IS_ANIMATION) return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
		if (this == null || SelfTransform == null) return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;

		m_fEventElapsedTime += DELTA_TIME;

		if ( EventComplete == true )
		{
			bool temp_IsStageClear = true;
			if (m_bEventStart == true)
			{
				bool temp_IsCompleteSpawnAnimation = true;
				// Monsters are moved only after every spawned AI reports m_SpawnComplete; until
				// then temp_IsCompleteSpawnAnimation stays false, so m_bEventStart remains set and
				// this is retried next update.
				if (m_bMoveAfterSpawn && m_MonsterMovePosition != null && m_bAllSpawnComplate == false)
				{
					if (MonsterSpawnAnimationComplate() == false)
					{
						temp_IsCompleteSpawnAnimation = false;
					}
					else
					{
						for (int i = 0; i < m_SpawnMonster.Count; ++i)
						{
							if (m_SpawnMonster[i] == null) continue;
							BaseAI temp_AI = m_SpawnMonster[i].GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
							if (temp_AI == null) continue;
							Vector3 temp_MovePos = Vector3.zero;
							if (m_MonsterMovePosition != null)
							{
								// Flattened offset from the trigger to the move target; scaling
								// its normal by its length gives back the same offset. Example:
								// trigger at (0,0,0) and target at (3,5,4) give offset (3,0,4)
								// with length 5, so a monster at (10,0,0) is sent to (13,0,4).
								Vector3 temp_SpawnDir = (m_MonsterMovePosition.position - SelfTransform.position);
								temp_SpawnDir.y = 0f;
								float temp_Range = temp_SpawnDir.magnitude;
								temp_MovePos = m_SpawnMonster[i].SelfTransform.position + (temp_SpawnDir.normalized * temp_Range);
							}

							if (temp_AI != null)
							{
								stGetCustomData temp_stCustomData = new stGetCustomData();
								temp_stCustomData.Temp_Object1 = temp_MovePos;
								temp_stCustomData.Temp_Bool1 = false;
								temp_stCustomData.Temp_Object2 = null;
								temp_stCustomData.Temp_Object3 = null;
								temp_stCustomData.Temp_Bool2 = false;
								// Queued as the AI's next status rather than forced, with only the
								// destination filled in the custom data.
								temp_AI.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, temp_stCustomData);
							}
						}
						m_bAllSpawnComplate = true;
					}
				}

				// A timed event holds here until the lifetime is reached, skipping the wipe-out
				// check; then the locked team is released and the flag cleared, so SetRestoreState
				// is not called again.
				if (m_eSpawnEventType == eHavanaSpawnGroupEventType.E_HAVANA_TRIGGER_SPAWN_GROUP_EVENT_TIME)
				{
					if (m_fEventLifeTime > m_fEventElapsedTime)
					{
						return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
					}
					else
					{
						SetRestoreState();
						m_bEventStart = false;
					}
				}

				// When no move is pending this clears the flag on the first monitoring pass, so
				// the block above runs only once.
				if (temp_IsCompleteSpawnAnimation == true)
				{
					m_bEventStart = false;
				}

				
			}

			//전멸체크!! 살아있으면 이벤트를 진행중으로해야함!
			HaObject temp_SpawnMonsterObj = null;
			// Null entries are skipped, so an empty or all-null list counts as wiped out.
			for (int i = 0; i < m_SpawnMonster.Count; ++i)
			{
				temp_SpawnMonsterObj = m_SpawnMonster[i];
				if (temp_SpawnMonsterObj == null) continue;

				if(temp_SpawnMonsterObj.ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE)
				{
					temp_IsStageClear = false;                    
				}
			}
			
			//플레이 카운트가 0일경우 죽은시체 치우기. 
			if (temp_IsStageClear == true && m_PlayCount == 0)
			{
				// Clearing the list here makes later GetSpawnCharacterPer calls return 0.
				m_SpawnMonster.Clear();
				return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
			}
			// A wiped-out group with m_PlayCount above 0 still returns WAIT, not END.
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
		}


		bool temp_IsClone = true;
		m_AllMonsterHP = 0;

		// While m_PlayCount is above 1, each child is copied and the hidden children stay as
		// templates for later plays; at 1 or below, the children themselves are spawned and
		// detached from this trigger.
		if (m_PlayCount <= 1)
		{
			temp_IsClone = false;
		}

		Transform temp_Child = null;
		HavanaTrigger temp_Trigger = null;
		for ( int i = 0; i < SelfTransform.childCount; ++i )
		{
            temp_Child = SelfTransform.GetChild(i);
			temp_Trigger = temp_Child.GetComponent<HavanaTrigger>();
			if( temp_Trigger != null ) continue;

			GameObject temp_Obj = temp_Child.gameObject;
			if( temp_Obj != null )
			{
				GameObject m_Clone = null;
				if (temp_IsClone)
				{
					m_Clone = GameObject.Instantiate(temp_Obj, temp_Obj.transform.position, temp_Obj.transform.rotation);
					HavanaGlobal.ReAllocShader(m_Clone);
				}
				else
				{
					m_Clone = temp_Obj;
					// Detached with its world pose kept. This removes it from SelfTransform's
					// children and shifts the rest down one index, so i steps back. Example:
					// children A, B, C with i at 0: A leaves, B becomes index 0, and i-- followed
					// by ++i visits it.
					temp_Child.SetParent(null, true);
					i--;
				}
				// Instantiating an inactive child yields an inactive copy, so both paths activate
				// here.
				m_Clone.SetActive(true);

				Vector3 temp_Position = m_Clone.transform.position;
				Quaternion temp_Rotation = m_Clone.transform.rotation;
				HaObject temp_Character = m_Clone.GetComponent<HaObject>();
				// A child without HaObject is activated but neither registered nor counted.
				if (temp_Character == null) continue;

				// Joins the position to one decimal with the play count: a spawn at (2, 0, 5) on
				// play count 3 gets "(2.0, 0.0, 5.0)_3". Two spawns sharing a rounded position in
				// the same play get the same UUID.
				temp_Character.UUID = StringUtils.Append(new string[]
				{
					temp_Position.ToString("F1"),"_",
					m_PlayCount.ToString()
				});

				MonsterTemplateData temp_MonsterTemplate = MonsterTemplates.Get(temp_Character.MonsterTemplateID);
                CharacterTemplateData temp_CharacterTemplate = BaseManager<CharacterManager>.Instance.GetTemplate(temp_Character.CharacterTemplateID);
                if (temp_CharacterTemplate == null) continue;
				string m_GrowTemplate = temp_CharacterTemplate.GetString(eCharacterTemplateDataType.GROW_TEMPLATE_ID);

                // Stats come from the character template's grow template, at the level and
                // difficulty set on the object itself.
                CharacterFactorTable temp_FactorTable = new CharacterFactorTable(m_GrowTemplate, temp_Character.MonsterLevel, 0, 1, null, null, temp_Character.MonsterDifficulty, 1);
                
                eAIType temp_AIType = temp_MonsterTemplate.AI_INDEX;
				// Only the host runs the template's AI; other clients give the monster network AI.
				if (BaseManager<UserManager>.Instance.SelfHost == false)
				{
					temp_AIType = eAIType.E_AI_TYPE_NETWORK;
				}
                temp_Character.InitObject(temp_FactorTable, temp_Character.CharacterTemplateID, eHavanaTeamType.E_TEAM_MONSTER, eLanlefenObjectType.E_OBJECT_TYPE_MONSTER, temp_AIType, true, true, true);
				
				// A host in a multiplayer session adds the network character component if it is
				// missing.
				if (BaseManager<UserManager>.Instance.SelfHost == true && BaseManager<UserManager>.Instance.MultiPlaying == true)
				{
					NGUITools.AddMissingComponent<HaObjectNeworkCharacter>(temp_Character.SelfObject);
				}

				// Linked objects under the monster are initialised here and are thrown into game
				// mode later, outside server mode.
				HaObjectLink[] temp_ObjectLink = temp_Character.GetComponentsInChildren<HaObjectLink>();
				if( temp_ObjectLink != null )
				{
					for( int l = 0; l < temp_ObjectLink.Length; ++l )
					{
						if( temp_ObjectLink[l] == null ) continue;
						temp_ObjectLink[l].InitLink();
					}
				}

				HaObjectWBLink[] temp_ObjectWBLink = temp_Character.GetComponentsInChildren<HaObjectWBLink>();
				if (temp_ObjectWBLink != null)
				{
					for (int l = 0; l < temp_ObjectWBLink.Length; ++l)
					{
						if (temp_ObjectWBLink[l] == null) continue;
						temp_ObjectWBLink[l].InitLink();
					}
				}


				BaseManager<CharacterManager>.Instance.SetDefaultMaterialColor(temp_Character.OBJECT_DATA);
				
				BaseManager<HaObjectManager>.Instance.AddObject(temp_Character);

				m_SpawnMonster.Add(temp_Character);

				if(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null)
				{
					eStageTemplateTypeData stageTemplateType = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE;

					// The stage type decides whether saved progress overrides the fresh stats;
					// other stage types keep them as built.
					switch (stageTemplateType)
					{

					case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:
						// 월클 보스 전에 사용하는 세이브 정보 채용(세이브 마지막 처치 웨이브, 보스 HP)
						WorldBossInstance temp_worldBossInfo = BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.GetWorldBossInstance(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.GRADE_ID, BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.EPISODE_ID);
						int topWave = 0;
						// The HP left is the player's record that the play's end keeps (its instance of the grade holds none).
						float remainBossHp = BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.REMAIN_BOSS_HP_PER;
						if (temp_worldBossInfo != null)
						{
							topWave = temp_worldBossInfo.TopClearWave;
						}

						// 저장된 마지막 레벨로 초기화
						if (topWave != 0)
						{
							// A nonzero top cleared wave becomes the boss level, so the max HP
							// below is computed at that level.
							temp_Character.FactorTable.ChangeLevel(topWave, 0, 1, null, null);
						}

						// 보스 HP 세팅
						float monsterMaxHp = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, temp_Character.FactorTable);
						
						// The remaining HP is a percentage of max HP: max 20000 with 37.5
						// remaining gives round(20000 * 37.5 * 0.01) = 7500. Zero leaves current
						// HP untouched here.
						if (remainBossHp != 0)
						{
							float temp_CurrentBossHP = remainBossHp;
							float m_CurrentHP = Mathf.Round(monsterMaxHp * temp_CurrentBossHP * 0.01f);
							temp_Character.FactorTable.SetValue(eGrowStatusType.CURRENT_HP, m_CurrentHP);
						}
						break;

					case eStageTemplateTypeData.STAGE_TYPE_EMERGENCE_RAID:
						// 돌발 레이드 HP 셋팅
						if (BaseManager<EmergenceRaid_Manager>.Instance.SelectedRaidBoss_CurrentHPRatio != 0)
						{
							// Same percentage rule as the world boss, using the selected raid
							// boss's ratio; a zero ratio skips it.
							float emergenceBossMaxHp = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, temp_Character.FactorTable);
							float emergenceBossRatio = BaseManager<EmergenceRaid_Manager>.Instance.SelectedRaidBoss_CurrentHPRatio;

							// Rounded: the float ratio's product may fall a fraction short (9280 of 10000 gives
							// 9279.999), which the HP's int reads would take as a point of damage.
							float m_EmergenceCurrentHP = Mathf.Round(emergenceBossMaxHp * emergenceBossRatio * 0.01f);
							temp_Character.FactorTable.SetValue(eGrowStatusType.CURRENT_HP, m_EmergenceCurrentHP);
						}
						break;
					case eStageTemplateTypeData.STAGE_TYPE_GOBLIN:
						// Hands the stage's setting data to the gold dungeon manager when that
						// data exists.
						StageSettingData settingData = BaseManager<StageSettingManager>.Instance.GetSettingData(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_SETTING_ID);
						if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_GOBLIN)
						{
							// 골드 던전 정보 셋팅
							if(settingData != null) 
								BaseManager<GoldDungeonManager>.Instance.SettingInfo(settingData);
						}
						break;
					}


				}
				// The group total adds up max HP over every spawn of the current play; it is
				// reset before each play spawns.
				m_AllMonsterHP += temp_Character.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, new stGetCustomData());

				// The first argument is the child template's HaObject and the second the spawned
				// one; they are the same object when no copy was made.
				BaseManager<TriggerManager>.Instance.MonsterHPInvokeSet(temp_Obj.GetComponent<HaObject>(), temp_Character);

				if (BaseManager<TriggerManager>.Instance.SERVER_MODE == true) { } //서버모드일경우 이펙트나 인포 표시를 하지 않는다. 
				else
				{
					
					if (m_bAutoUseBossEvent == true)
					{
						// The boss UI event plays only for boss-grade templates and only when the
						// UI manager reports one; its play type comes from the template.
						eCharacterGrade m_Grade = (eCharacterGrade)temp_CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_GRADE);
                        if (m_Grade == eCharacterGrade.E_CHARACTER_GRADE_BOSS && BaseManager<UIManager>.Instance.HasBossEvent()){

                        eCharacterBossEventPlayType playType = (eCharacterBossEventPlayType)temp_CharacterTemplate.GetInteger(eCharacterTemplateDataType.BOSS_EVENT);
                        BaseManager<UIManager>.Instance.ShowBossEvent(temp_Character.OBJECT_DATA,playType,0);
                        }
				    }

					//대표 캐릭터 소환 스킬. 
					if (m_RepresentationSpawnMonster == temp_Obj)
					{
						// E_SPAWN_ANI and E_SPAWN_INTRO_ANI each set one of the two flags; any
						// other type sends both as false.
						bool bAnimation = (m_eRepresentationSpawnType == eHavanaSpawnGroupRepresentationSpawnType.E_SPAWN_ANI) ? true : false;
						bool bIntroPlay = (m_eRepresentationSpawnType == eHavanaSpawnGroupRepresentationSpawnType.E_SPAWN_INTRO_ANI) ? true : false;
						stGetCustomData temp_CustomData = new stGetCustomData();
						temp_CustomData.Temp_Object1 = bAnimation;
						temp_CustomData.Temp_Object2 = bIntroPlay;
						temp_CustomData.Temp_Object3 = m_bossWarpPosition;
						BaseObject.ThrowObject(temp_Character, eThrowEventType.E_THROW_EVENT_TYPE_GAME_MODE, temp_CustomData);
					}
					else //일반 몹 소환스킬. 
					{
						stGetCustomData temp_CustomData = new stGetCustomData();
						// Normal spawns always send animation on and intro off.
						temp_CustomData.Temp_Object1 = true; 
						temp_CustomData.Temp_Object2 = false; 
						BaseObject.ThrowObject(temp_Character, eThrowEventType.E_THROW_EVENT_TYPE_GAME_MODE, temp_CustomData);
					}
					// Kinematic and gravity-free so physics does not move the spawned body, with
					// its collider made a trigger; server mode skips this along with the effects.
					Rigidbody temp_Rigidbody = NGUITools.AddMissingComponent<Rigidbody>(temp_Character.SelfObject);
					if (temp_Rigidbody != null)
					{
						temp_Rigidbody.useGravity = false;
						temp_Rigidbody.isKinematic = true;
					}
					Collider temp_Collider = temp_Character.GetComponent<Collider>();
					if (temp_Collider != null) temp_Collider.isTrigger = true;

					if (m_ParticlePrefab != null && m_RepresentationSpawnMonster != temp_Obj)
					{
						GameObject m_Effect = null;
                        // Taken from the pool at the origin and moved to the spawn point
                        // afterwards; its DeadTime, if present, is enabled.
                        m_Effect = BaseManager<EffectPoolManager>.Instance.GetEffect(ParticlePrefab, Vector3.zero, Quaternion.identity);
						if (m_Effect != null)
						{
							m_Effect.transform.position = temp_Position;
							DeadTime temp_Dead = m_Effect.GetComponent<DeadTime>();
							if (temp_Dead != null) temp_Dead.enabled = true;
						}
					}

					if (temp_ObjectLink != null)
					{
						for (int j = 0; j < temp_ObjectLink.Length; ++j)
						{
							if (temp_ObjectLink[j] == null) continue;

							stGetCustomData l_CustomData = new stGetCustomData();
							BaseObject.ThrowObject(temp_ObjectLink[j], eThrowEventType.E_THROW_EVENT_TYPE_GAME_MODE, l_CustomData);

							if (m_ParticlePrefab != null)
							{
								GameObject m_Effect = null;
                                m_Effect = BaseManager<EffectPoolManager>.Instance.GetEffect(ParticlePrefab, Vector3.zero, Quaternion.identity);
								if (m_Effect != null)
								{
									m_Effect.transform.position = temp_ObjectLink[j].SelfTransform.position;
									DeadTime temp_Dead = m_Effect.GetComponent<DeadTime>();
									if (temp_Dead != null) temp_Dead.enabled = true;
								}
							}
						}
					}
				}
			}
		}

		// A non-default event type locks the chosen team now; the default type sets the team field
		// to E_TEAM_ALL without locking.
		if (m_eSpawnEventType != default(eHavanaSpawnGroupEventType))
			SetForceState();
		else
			m_eApplayTeamType = eHavanaSpawnGroupApplyTeamType.E_TEAM_ALL;
	 
		// EventComplete sends later updates to the monitoring branch, and m_bEventStart arms its
		// once-only steps.
		EventComplete = true;
		RunCallTime = true;
		m_bEventStart = true;


		// Only the host announces the trigger by name through the user manager; PlayDataDecrease
		// runs on host and clients alike.
		if (BaseManager<UserManager>.Instance.SelfHost)
            BaseManager<UserManager>.Instance.InvokeTrigger(Trigger_Name);


		{
			//데이터 Decrease 

			PlayDataDecrease();
		}
		return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
	}

	/// <summary>
	/// True when every non-null spawned monster with an AI reports m_SpawnComplete; monsters
	/// without AI are ignored, an empty list gives true and a null list false.
	/// </summary>
	bool MonsterSpawnAnimationComplate()
	{
		if (m_SpawnMonster == null) return false;
		for (int i = 0; i < m_SpawnMonster.Count; ++i)
		{
			if (m_SpawnMonster[i] == null) continue;
			BaseAI temp_AI = m_SpawnMonster[i].GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
			if (temp_AI == null) continue;

			if (temp_AI.m_SpawnComplete == false) return false;
		}
		return true;
	}

    /// <summary>
    /// Locks control by m_eApplayTeamType, passing 1000 to the force-state calls. E_TEAM_ALL and
    /// E_TEAM_PLAYER also disable the main character's control and cancel its selected skills;
    /// E_TEAM_MONSTER only turns off monster auto-search; E_SPAWN_MONSTER turns off auto-search on
    /// each living spawned monster alone.
    /// </summary>
    void SetForceState()
    {
		switch (m_eApplayTeamType)
		{
			case eHavanaSpawnGroupApplyTeamType.E_TEAM_ALL:

				HaObject character = BaseManager<CharacterManager>.Instance.MainCharacter;
				if (character != null)
				{
					stGetCustomData temp_CustomData = new stGetCustomData();
					temp_CustomData.Temp_Object1 = eAIControlModeType.E_AI_CONTROL_ALL_DISABLE;
					BaseObject.ThrowObject(character, eThrowEventType.E_THROW_EVENT_TYPE_CONTROL_MODE, temp_CustomData);
					BaseManager<SkillManager>.Instance.AllCancelSelectedSkill();
				}

				BaseManager<HaObjectManager>.Instance.SetAllAISearchMode(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_DISABLE);
				BaseManager<HaObjectManager>.Instance.SetAllForceState(m_SpawnMonster, eHavanaObjectState.E_HAVANA_STATE_FORCE_IDLE, 1000);
				break;
			case eHavanaSpawnGroupApplyTeamType.E_TEAM_MONSTER:
				BaseManager<HaObjectManager>.Instance.SetAiSearchModeByTeram(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_DISABLE, eHavanaTeamType.E_TEAM_MONSTER);
				break;
			case eHavanaSpawnGroupApplyTeamType.E_TEAM_PLAYER:

				HaObject temp_Character = BaseManager<CharacterManager>.Instance.MainCharacter;
				if (temp_Character != null)
				{
					stGetCustomData temp_CustomData = new stGetCustomData();
					temp_CustomData.Temp_Object1 = eAIControlModeType.E_AI_CONTROL_ALL_DISABLE;
					BaseObject.ThrowObject(temp_Character, eThrowEventType.E_THROW_EVENT_TYPE_CONTROL_MODE, temp_CustomData);
					BaseManager<SkillManager>.Instance.AllCancelSelectedSkill();
				}

				BaseManager<HaObjectManager>.Instance.SetAiSearchModeByTeram(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_DISABLE, eHavanaTeamType.E_TEAM_PLAYER);
				BaseManager<HaObjectManager>.Instance.SetForceStateByTeam(m_SpawnMonster, eHavanaObjectState.E_HAVANA_STATE_FORCE_IDLE, eHavanaTeamType.E_TEAM_PLAYER, 1000);
				break;
			case eHavanaSpawnGroupApplyTeamType.E_SPAWN_MONSTER:
				{
					for (int i = 0; i < m_SpawnMonster.Count; ++i)
					{
						if (m_SpawnMonster[i].ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) continue;
						stGetCustomData m_CustomData = new stGetCustomData();
						m_CustomData.Temp_Bool1 = false;  
						BaseObject.ThrowObject(m_SpawnMonster[i], eThrowEventType.E_THROW_EVENT_TYPE_AUTO_ENEMY_SEARCH_MODE, m_CustomData);
					}
				}
				break;
		}
    }

	/// <summary>
	/// Undoes SetForceState per team type by enabling control and search and restoring forced
	/// states; cancelled skill selections are not restored. Does nothing while m_bUnlockCharacter
	/// is set.
	/// </summary>
	void SetRestoreState()
	{
		if (m_bUnlockCharacter) return;
        
		switch (m_eApplayTeamType)
		{
			case eHavanaSpawnGroupApplyTeamType.E_TEAM_ALL:

				HaObject character = BaseManager<CharacterManager>.Instance.MainCharacter;
				if (character != null)
				{
					stGetCustomData temp_CustomData = new stGetCustomData();
					temp_CustomData.Temp_Object1 = eAIControlModeType.E_AI_CONTROL_ENABLE;
					BaseObject.ThrowObject(character, eThrowEventType.E_THROW_EVENT_TYPE_CONTROL_MODE, temp_CustomData);
				}

				BaseManager<HaObjectManager>.Instance.SetAllAISearchMode(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_ENABLE);
				BaseManager<HaObjectManager>.Instance.SetRestoreAllForceState(m_SpawnMonster);
				break;
			case eHavanaSpawnGroupApplyTeamType.E_TEAM_MONSTER:
				BaseManager<HaObjectManager>.Instance.SetAiSearchModeByTeram(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_ENABLE, eHavanaTeamType.E_TEAM_MONSTER);
				break;
			case eHavanaSpawnGroupApplyTeamType.E_TEAM_PLAYER:

				HaObject temp_Character = BaseManager<CharacterManager>.Instance.MainCharacter;
				if (temp_Character != null)
				{
					stGetCustomData temp_CustomData = new stGetCustomData();
					temp_CustomData.Temp_Object1 = eAIControlModeType.E_AI_CONTROL_ENABLE;
					BaseObject.ThrowObject(temp_Character, eThrowEventType.E_THROW_EVENT_TYPE_CONTROL_MODE, temp_CustomData);
				}
				BaseManager<HaObjectManager>.Instance.SetAiSearchModeByTeram(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_ENABLE, eHavanaTeamType.E_TEAM_PLAYER);
				BaseManager<HaObjectManager>.Instance.SetRestoreForceStateByTeam(m_SpawnMonster, eHavanaTeamType.E_TEAM_PLAYER);
				break;
			case eHavanaSpawnGroupApplyTeamType.E_SPAWN_MONSTER:
				{
					for (int i = 0; i < m_SpawnMonster.Count; ++i)
					{
						if (m_SpawnMonster[i].ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) continue;
						stGetCustomData m_CustomData = new stGetCustomData();
						m_CustomData.Temp_Bool1 = true;
						BaseObject.ThrowObject(m_SpawnMonster[i], eThrowEventType.E_THROW_EVENT_TYPE_AUTO_ENEMY_SEARCH_MODE, m_CustomData);
					}
				}
				break;
		}
	}

	/// <summary>
	/// Counts direct children that are not triggers, active or not; children detached by a spawn
	/// are no longer counted.
	/// </summary>
	int _GetMonsterCount()
	{
		int l_Count = 0;

		foreach (Transform child in SelfTransform)
		{
			HavanaTrigger temp_Trigger = child.GetComponent<HavanaTrigger>();
			if (temp_Trigger != null) continue;

			l_Count++;
		}
		return l_Count;
	}

	/// <summary>
	/// Before the spawn it defers to the base. After it, returns the living monsters' current HP
	/// over m_AllMonsterHP: two monsters of 1000 max HP give a total of 2000, and with one dead and
	/// the other at 500 the result is 0.25. A zero total or an empty list returns 0.
	/// </summary>
	public override float GetSpawnCharacterPer()
	{
		if(EventComplete == false){ return base.GetSpawnCharacterPer(); }

		float l_AliveMonstreHP = 0;

		if(m_AllMonsterHP <= 0)
		{
			return l_AliveMonstreHP;
		}

		if (m_SpawnMonster != null && m_SpawnMonster.Count > 0)
		{
			for (int i = 0; i < m_SpawnMonster.Count; ++i)
			{
				if (m_SpawnMonster[i].ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE)
				{
					l_AliveMonstreHP += m_SpawnMonster[i].GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, new stGetCustomData());
				}
			}

			l_AliveMonstreHP /= m_AllMonsterHP;
		}

		return l_AliveMonstreHP;
	}




	public List<ItemInstanceInfo> m_listPackageInstance = new List<ItemInstanceInfo>();
	/// <summary>
	/// When true, SetRestoreState returns at once, leaving whatever SetForceState locked in place.
	/// </summary>
	public bool m_bUnlockCharacter = false;
}
