using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
/// <summary>
/// A HaObject whose own hits lower the HP of m_TargetHaObject rather than its own.
/// </summary>
public class HaObjectLink : HaObject
{
	#region Member Variables
	[SerializeField]
	private HaObject m_TargetHaObject;
	[SerializeField]
	private string m_LinkName;
	#endregion
	public HaObjectLink()
	{
	}
	/// <summary>
	/// Sets this object up from the inherited monster fields; call it once m_TargetHaObject is
	/// assigned.
	/// </summary>
	public void InitLink()
	{
		if(m_TargetHaObject == null)
			return;	

		MonsterTemplateData templateData = MonsterTemplates.Get(MonsterTemplateID);
		CharacterManager characterManager = BaseManager<CharacterManager>.Instance;
		CharacterTemplateData characterTemplate = characterManager.GetTemplate(CharacterTemplateID);
	
		string strGrowID = characterTemplate.GetString(eCharacterTemplateDataType.GROW_TEMPLATE_ID);
		// The grow ID from the character template plus the monster level and difficulty drive the
		// stat table.
		CharacterFactorTable factorTable = new CharacterFactorTable(strGrowID, MonsterLevel, 0, 1, null, null, MonsterDifficulty, 1);

		factorTable.ChangeAttribute(MonsterAttribute);

		eAIType aiType = templateData.AI_INDEX;
		// Clients that are not the host get network-driven AI instead of the template's AI.
		if(!BaseManager<UserManager>.Instance.SelfHost)
			aiType = eAIType.E_AI_TYPE_NETWORK;
		
		// Team is read from the target so the link fights on the same side.
		eHavanaTeamType eTeamType= (eHavanaTeamType)m_TargetHaObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM);
		
		InitObject(factorTable, CharacterTemplateID, eTeamType, m_TargetHaObject.LanlefenObjectType, aiType);
		// Only the host adds the network character component.
		if(BaseManager<UserManager>.Instance.SelfHost)
			NGUITools.AddMissingComponent<HaObjectNeworkCharacter>(SelfObject);

		BaseManager<HaObjectManager>.Instance.AddObject(this);
		// Detaches from any parent so it no longer follows a parent transform.
		SelfTransform.SetParent(null);

		if(!string.IsNullOrEmpty(m_LinkName))
			m_TargetHaObject.DicLinkObject.Add(m_LinkName, this);
	}
	/// <summary>
	/// Undoes InitLink and the object's runtime state in order: link entry, boards and skill stats,
	/// AI object, character record, equipment, then manager entry and the game object.
	/// </summary>
	void OnDestroy()
	{
		if(m_TargetHaObject != null && !string.IsNullOrEmpty(m_LinkName))
			m_TargetHaObject.DicLinkObject.Remove(m_LinkName);
			
		// Board and skill cleanup checks each manager for null, since managers may already be gone
		// during shutdown.
		if(OBJECT_DATA != null)
		{
			if(BaseManager<BoardManager>.Instance != null)
				BaseManager<BoardManager>.Instance.ClearBoard(OBJECT_DATA);

			if(BaseManager<SkillManager>.Instance != null)
			{
				BaseManager<SkillManager>.Instance.RemoveAllSkillStat(OBJECT_DATA);
				BaseManager<SkillManager>.Instance.RemoveAllConditionSkill(OBJECT_DATA);				
			}
		}

		if(AI)
			Destroy(AI.gameObject);
		
		if(OBJECT_DATA != null && OBJECT_DATA.GetObjectType() == eObjectType.E_OBJECT_TYPE_CHARACTER)
		{
			BaseManager<CharacterManager>.Instance.RemoveCharacter(OBJECT_DATA, true, true);
		}
		
		foreach(var item in m_listEquipItem)
		{
			if(item == null)
				continue;
			item.DeleteObjectAll();
		}

		m_listEquipItem.Clear();

		if(BaseManager<HaObjectManager>.Instance != null)
			BaseManager<HaObjectManager>.Instance.RemoveObject(this, true);

		Destroy(gameObject);
	}
	/// <summary>
	/// Resolves a skill hit on this link; hits from this object, from the target, or from an
	/// attacker whose swap set holds the target are ignored.
	/// </summary>
	protected override void _EventSkillHit(GameCharacter Attacker, Skill_TemplateData skillTemplate, SkillInstance skillInstance, int applyState)
	{
		if(m_TargetHaObject == null)
			return;

		if(Attacker == null || skillTemplate == null || skillInstance == null || !skillInstance.DataSet.HasValue)
			return;

		if(Attacker == OBJECT_DATA || Attacker == m_TargetHaObject)
			return;

		m_AttackerSkillProperty = skillInstance.DataSet.Value.SKILL_PROPERTY;
		m_AttackerSkillUseType = skillInstance.SkillUseType;
	
		BaseSwapCharacter swapChar = Attacker.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET) as BaseSwapCharacter;
		if(swapChar != null && swapChar.HasCharacter(m_TargetHaObject.OBJECT_DATA))
			return;

		float fDamageDelay = 0;

		// The attacker's current animation length on layer 0 becomes the damage delay; it stays 0
		// with no animator.
		Animator attacker_animator = Attacker.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
		if(attacker_animator != null)
		{
			fDamageDelay = attacker_animator.GetCurrentAnimatorStateInfo(0).length;
		}

		int skillLevel = skillInstance.SkillLevel;
		GrowTemplateData growData = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(skillInstance, skillTemplate, skillLevel);
		if(growData == null)
			return;

		// Outside multiplayer this client always resolves the hit; in multiplayer it does so only
		// if the local user owns the attacker or, when this is not the master, owns this object.
		bool bClitoControl = true;

		// 멀티 플레이
		if(BaseManager<UserManager>.Instance.MultiPlaying)
		{
			bClitoControl = false;

			// 공격자가 남이라면 공격자
			if(Attacker.TreeIndex != (int)eSkillAttackerType.ME)
			{
				CharacterInstanceData charInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(Attacker.Parent.UUID);
				if(charInstanceData != null)
					bClitoControl = true;
			}

			if(!bClitoControl && TreeIndex != (int)eSkillTargetType.MASTER)
			{
				CharacterInstanceData charInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(this.UUID);
				if(charInstanceData != null)
					bClitoControl = true;
			}
		}

		// Stays at the sentinel unless the attack succeeds, so HitProcess can tell a miss and skip
		// the HP change.
		int nDamage = (int)BaseDefine.VALUE_CANT_CHECK;
		float drain_per = 0f;
		if(bClitoControl)
		{
			// The skill's grow data is added to the attacker's table only while damage and drain
			// are read, then removed under the same key.
			CharacterFactorTable factorTable = Attacker.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;
			factorTable.AddGrowTemplateData(eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HIT.ToString("F"), growData);
		
			stDamageInfo damageInfo = BaseManager<FormulaTableManager>.Instance.CalcDamage(Attacker, m_TargetHaObject.OBJECT_DATA, skillInstance, skillTemplate, fDamageDelay);


			
			// Drain percent is the sum of active, passive and item drain stats; a value of 0 skips
			// the drain event below.
			drain_per = factorTable.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_DRAIN);
			drain_per += factorTable.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ATTACK_DRAIN);
			drain_per += factorTable.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_DRAIN);
			factorTable.RemoveGrowTemplateData(eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HIT.ToString("F"));

			eFormulaResultDataType eFormulaResult = eFormulaResultDataType.E_FORMULA_RESULT_DATA_NONE;
			eAttackSuccessCheck eCheckSuccess = damageInfo.successCheck;
			if(eCheckSuccess == eAttackSuccessCheck.SUCCESS)
			{
				nDamage = damageInfo.nDamage;
				BaseManager<HavanaFactorManager>.Instance.Charge_By_Hit(Attacker, skillTemplate, skillInstance, damageInfo);
			}

			int nDamageState = 0;
			// 멀티일 경우
			if(-nDamage != 0 && BaseManager<UserManager>.Instance.MultiPlaying)
			{
				// Queues an HP change message keyed by this UUID for multiplayer; damage type and
				// amount are added only on success.
				JSONObject hpMulti = JSONDataStruct.MakeDictionary();
				hpMulti.Add("UUID", UUID);
				hpMulti.Add("RESULT_DATA", (int)eFormulaResult);
				hpMulti.Add("ATTACK_CHECK", (int)eCheckSuccess);
				if(eCheckSuccess == eAttackSuccessCheck.SUCCESS)
				{
					hpMulti.Add("DAMAGE_TYPE", (int)damageInfo.damageTypeCheck);
					hpMulti.Add("DAMAGE", nDamage);
				}

				m_listMultiIncreaseHP.Add(hpMulti);
			}

			// Damage is applied to the target's HP inside HitProcess; its result marks the hit as
			// lethal.
			bool bDie = HitProcess(eCheckSuccess, damageInfo.damageTypeCheck, nDamage, nDamageState);
			damageInfo.bDie = bDie;
			
			// 공격자 타격 시.
			if(Attacker.Parent != null)
			{
				// One custom data struct carries the damage info and this object to the passive
				// options, and is reused for the drain event with percent and damage added.
				stGetCustomData GetCustomData;
				GetCustomData = new stGetCustomData();
				GetCustomData.Temp_Object1 = damageInfo;
				GetCustomData.Temp_Object3 = OBJECT_DATA;
				
				// 패시브 스킬 옵션 실행. ( 타격, 치명타, 회피, 흡혈 실행 가능.)
				BaseObject.ThrowObject(Attacker.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUN_PASSIVE_SKILL_OPTION, GetCustomData);

				// 흡혈
				if(drain_per > 0f)
				{
					GetCustomData.Temp_Float1 = drain_per;
					GetCustomData.Temp_Int1 = nDamage; 
					BaseObject.ThrowObject(Attacker.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_DRAIN, GetCustomData);
				}
			}			

			if(skillTemplate.D_TEMPLATE)
			{
				skillInstance.TermsTypeInfo.Owner = skillInstance.Owner;
				skillInstance.TermsTypeInfo.Target = OBJECT_DATA;
				skillInstance.TermsTypeInfo.damageInfo = damageInfo;
			}

			if(bDie)
			{
				// On death the object turns toward the attacker on the horizontal plane only,
				// since y is zeroed before normalizing.
				Vector3 vecDir = Attacker.SelfTransform.position - SelfTransform.position;
				vecDir.y = 0f;
				SelfTransform.forward = vecDir.normalized;

				if(TeamType != eHavanaTeamType.E_TEAM_PLAYER)
				{
					// 정예 혹은 보스를 잡았을 경우.
					int nGradeID = ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE);
					if( nGradeID == (int)eCharacterGrade.E_CHARACTER_GRADE_ELITE || nGradeID == (int)eCharacterGrade.E_CHARACTER_GRADE_BOSS )
						BaseManager<HavanaStoneOptionManager>.Instance.CheckRankOptionCondition(eHavanaStoneRankOptionType.HAVANA_OPTION_BUBBLE_PER_ELITE_BOSS_DIE, new object[]{Attacker, OBJECT_DATA});
				}
				else
				{
					BaseManager<HavanaStoneOptionManager>.Instance.CheckRankOptionCondition(eHavanaStoneRankOptionType.HAVANA_OPTION_BUBBLE_PER_MASTER_DIE, new object[]{OBJECT_DATA});
				}
			}

			// Miss and critical options are checked for every resolved hit, lethal or not.
			BaseManager<HavanaStoneOptionManager>.Instance.CheckRankOptionCondition(eHavanaStoneRankOptionType.HAVANA_OPTION_BUBBLE_PER_ATTACK_MISS, new object[]{OBJECT_DATA, damageInfo, skillInstance});
			BaseManager<HavanaStoneOptionManager>.Instance.CheckRankOptionCondition(eHavanaStoneRankOptionType.HAVANA_OPTION_BUBBLE_PER_CRI_ATTACK, new object[]{Attacker, damageInfo, skillInstance});
			// Once a hit resolves, this skill's entry is cleared from the boss casting check.
			if(BaseManager<HavanaStoneOptionManager>.Instance.DicBossSkillCastingCheck.ContainsKey(skillInstance.SkillDataIndex))
			{
				BaseManager<HavanaStoneOptionManager>.Instance.DicBossSkillCastingCheck.Remove(skillInstance.SkillDataIndex);
			}
		}
	}
	/// <summary>
	/// Shows evade or damage feedback on this object, then lowers the target's HP by nDamage unless
	/// it is the sentinel; returns whether the target died.
	/// </summary>
	public override bool HitProcess(eAttackSuccessCheck successCheck, eAttackDamageTypeCheck damageResult, int nDamage,  int nDamageState)
	{
		// Not attack, 회피
		if(successCheck != eAttackSuccessCheck.SUCCESS)
		{
			BaseManager<BoardManager>.Instance.AddBoard(OBJECT_DATA, eBoardType.E_BOARD_TYPE_EVADE, Vector3.zero);
			BaseAI ai = GetAI();
			if(ai != null)
			{
				// Stopping before starting restarts the coroutine, so a new evade replaces one
				// already running.
				ai.StopCoroutine("Evade");
				ai.StartCoroutine("Evade");
			}
		}
		else
		{
			if(SelfObject.activeSelf)
				StartCoroutine(AddHitColorAnimation());

			BaseBoard board = null;

			// Critical and advantage hits use the critical board; player team objects get the self
			// variant in both cases.
			if(damageResult == eAttackDamageTypeCheck.CRITICAL || damageResult == eAttackDamageTypeCheck.ADVANTAGE)
			{
				if(m_Team == eHavanaTeamType.E_TEAM_PLAYER)
					board = BaseManager<BoardManager>.Instance.AddBoard(OBJECT_DATA, eBoardType.E_BOARD_TYPE_SELF_CRITICAL_DAMAGE, Vector3.zero);	
				else
					board = BaseManager<BoardManager>.Instance.AddBoard(OBJECT_DATA, eBoardType.E_BOARD_TYPE_CRITICAL_DAMAGE, Vector3.zero);	
			}
			else
			{
				if(m_Team == eHavanaTeamType.E_TEAM_PLAYER)
					board = BaseManager<BoardManager>.Instance.AddBoard(OBJECT_DATA, eBoardType.E_BOARD_TYPE_SELF_DAMAGE, Vector3.zero);	
				else
					board = BaseManager<BoardManager>.Instance.AddBoard(OBJECT_DATA, eBoardType.E_BOARD_TYPE_DAMAGE, Vector3.zero);	
			}
	
			if(board != null)
			{
				stGetCustomData GetCustomData;
				
				GetCustomData = new stGetCustomData();
				// While invincible only the shown number is 0; the HP change below is not gated
				// here.
				if(m_HavanaState == eHavanaObjectState.E_HAVANA_STATE_INVINCIBLE)
				{
					GetCustomData.Temp_Int1 = 0;
					BaseManager<BoardManager>.Instance.SetBoardData(board, eBoardDataType.E_BOARD_DATA_SET_DAMAGE, GetCustomData);
				}
				else
				{
					GetCustomData.Temp_Int1 = nDamage;
					BaseManager<BoardManager>.Instance.SetBoardData(board, eBoardDataType.E_BOARD_DATA_SET_DAMAGE, GetCustomData);
				}
			}

			{
				// Advantage hits use a distinct hit animation state, and the same value goes to
				// the animator and the AI's Hit coroutine.
				int nHitCount = (int)eDamageAniState.HIT;
				if(damageResult == eAttackDamageTypeCheck.ADVANTAGE)
					nHitCount = (int)eDamageAniState.ADVANTAGEHIT;

				CharacterAnimator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("Hit"), nHitCount);				

				BaseAI ai = GetAI();
				if(ai != null)
				{
					ai.StopCoroutine("Hit");
					ai.StartCoroutine("Hit", nHitCount);					
				}
			}
		}

		if(nDamage != (int)BaseDefine.VALUE_CANT_CHECK)
		{
			bool bDie = m_TargetHaObject.IncreaseHP(-nDamage);		

			return bDie;
		}
		return false;

	}
}
/// <summary>
/// Pairs an object with a completion flag.
/// </summary>
public class HaObjectResult
{
	public HaObject m_Data;
	public bool m_bComplete;
}
