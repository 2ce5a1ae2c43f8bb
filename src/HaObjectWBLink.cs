/*
 * Turns this HaObject into an extension of a serialized target HaObject. InitLink builds its
 * character data from monster and character templates, takes the target's team and object type,
 * registers with HaObjectManager, detaches from its parent and lists itself in the target's
 * DicLinkObject. Skill hits are calculated against this object's own data, but HitProcess applies
 * the HP loss to the target. OnDestroy undoes the registrations and the owned data in turn.
 */
using System;
using SimpleJSON;
using UnityEngine;

// Token: 0x02000246 RID: 582
public class HaObjectWBLink : HaObject
{
	// Token: 0x06001521 RID: 5409 RVA: 0x000BB464 File Offset: 0x000B9664
	public HaObject GetTarget()
	{
		return this.m_TargetHaObject;
	}

	// Token: 0x06001522 RID: 5410 RVA: 0x000BB46C File Offset: 0x000B966C
	public void InitLink()
	{
		// Without a target nothing is initialised, so the object stays unregistered and InitObject
		// never runs.
		if (this.m_TargetHaObject == null)
		{
			return;
		}
		MonsterTemplateData monsterTemplateData = MonsterTemplates.Get(base.MonsterTemplateID);
		CharacterTemplateData template = BaseManager<CharacterManager>.Instance.GetTemplate(base.CharacterTemplateID);
		string growTemplateID = template.GetString(eCharacterTemplateDataType.GROW_TEMPLATE_ID);
		// The factor table takes the growth template named by the character template, the monster
		// level and the difficulty; ChangeAttribute then replaces its attribute with the
		// monster's.
		CharacterFactorTable factorTable = new CharacterFactorTable(growTemplateID, base.MonsterLevel, 0, 1, null, null, base.MonsterDifficulty, 1);
		factorTable.ChangeAttribute(base.MonsterAttribute);
		eAIType aitype = monsterTemplateData.AI_INDEX;
		// Clients that are not SelfHost use E_AI_TYPE_NETWORK instead of the monster template's
		// AI_INDEX.
		if (!BaseManager<UserManager>.Instance.SelfHost)
		{
			aitype = eAIType.E_AI_TYPE_NETWORK;
		}
		// The target must hold a boxed eHavanaTeamType as its TEAM data, since the unboxing cast
		// throws for any other type.
		eHavanaTeamType team = (eHavanaTeamType)this.m_TargetHaObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);
		base.InitObject(factorTable, base.CharacterTemplateID, team, this.m_TargetHaObject.LanlefenObjectType, aitype, true, true, true);
		BaseManager<HaObjectManager>.Instance.AddObject(this);
		// Detaching lets this object move independently of the target's transform.
		base.SelfTransform.SetParent(null);
		if (!string.IsNullOrEmpty(this.m_LinkName))
		{
			// Registration happens only with a non-empty link name; OnDestroy removes the same key
			// under the same condition.
			this.m_TargetHaObject.DicLinkObject.Add(this.m_LinkName, this);
		}
	}

	// Token: 0x06001523 RID: 5411 RVA: 0x000BB554 File Offset: 0x000B9754
	private void OnDestroy()
	{
		// Teardown order: unlink from the target, clear boards and skill state, destroy the AI
		// object, remove the character, delete equipment, deregister, then destroy the GameObject.
		if (this.m_TargetHaObject != null && !string.IsNullOrEmpty(this.m_LinkName))
		{
			this.m_TargetHaObject.DicLinkObject.Remove(this.m_LinkName);
		}
		if (this.OBJECT_DATA != null)
		{
			if (BaseManager<BoardManager>.Instance != null)
			{
				BaseManager<BoardManager>.Instance.ClearBoard(this.OBJECT_DATA);
			}
			if (BaseManager<SkillManager>.Instance != null)
			{
				BaseManager<SkillManager>.Instance.RemoveAllSkillStat(this.OBJECT_DATA);
				BaseManager<SkillManager>.Instance.RemoveAllConditionSkill(this.OBJECT_DATA);
			}
		}
		// The Unity Object bool conversion is also false for an AI that was already destroyed.
		if (this.AI)
		{
			UnityEngine.Object.Destroy(this.AI.gameObject);
		}
		if (this.OBJECT_DATA != null && this.OBJECT_DATA.GetObjectType() == eObjectType.E_OBJECT_TYPE_CHARACTER)
		{
			BaseManager<CharacterManager>.Instance.RemoveCharacter(this.OBJECT_DATA, true, true);
		}
		foreach (ItemClientInfo itemClientInfo in this.m_listEquipItem)
		{
			if (itemClientInfo != null)
			{
				itemClientInfo.DeleteObjectAll();
			}
		}
		this.m_listEquipItem.Clear();
		if (BaseManager<HaObjectManager>.Instance != null)
		{
			BaseManager<HaObjectManager>.Instance.RemoveObject(this, true);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	// Token: 0x06001524 RID: 5412 RVA: 0x000BB6E0 File Offset: 0x000B98E0
	protected override void _EventSkillHit(GameCharacter Attacker, Skill_TemplateData skillTemplate, SkillInstance skillInstance, int applyState)
	{
		if (this.m_TargetHaObject == null)
		{
			return;
		}
		if (Attacker == null || skillTemplate == null || skillInstance == null || skillInstance.DataSet == null)
		{
			return;
		}
		// Hits whose attacker is this object's own data or the target are ignored.
		if (Attacker == this.OBJECT_DATA || Attacker == this.m_TargetHaObject)
		{
			return;
		}
		this.m_AttackerSkillProperty = skillInstance.DataSet.Value.SKILL_PROPERTY;
		this.m_AttackerSkillUseType = skillInstance.SkillUseType;
		// An attacker whose swap set contains the target's character also deals no damage here.
		BaseSwapCharacter baseSwapCharacter = Attacker.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET, null, null, null) as BaseSwapCharacter;
		if (baseSwapCharacter != null && baseSwapCharacter.HasCharacter(this.m_TargetHaObject.OBJECT_DATA))
		{
			return;
		}
		// The attacker's current layer-0 animation length, or 0 without an animator, is passed to
		// CalcDamage.
		float animLength = 0f;
		Animator animator = Attacker.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR, null, null, null) as Animator;
		if (animator != null)
		{
			animLength = animator.GetCurrentAnimatorStateInfo(0).length;
		}
		int skillLevel = skillInstance.SkillLevel;
		GrowTemplateData instanceSkillAbility = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(skillInstance, skillTemplate, skillLevel);
		if (instanceSkillAbility == null)
		{
			return;
		}
		// Single player always calculates. In multiplayer only the side that owns a party member
		// calculates: the attacker or this object must have a nonzero TreeIndex and appear in the
		// local user's character instance data.
		bool bCalcDamage = true;
		if (BaseManager<UserManager>.Instance.MultiPlaying)
		{
			bCalcDamage = false;
			if (Attacker.TreeIndex != 0)
			{
				CharacterInstanceData characterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(Attacker.Parent.UUID);
				if (characterData != null)
				{
					bCalcDamage = true;
				}
			}
			if (!bCalcDamage && this.TreeIndex != 0)
			{
				CharacterInstanceData characterData2 = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(this.UUID);
				if (characterData2 != null)
				{
					bCalcDamage = true;
				}
			}
		}
		// damage stays -9999 unless the check succeeds; HitProcess then skips the HP change and
		// returns false.
		int damage = -9999;
		float drainRate = 0f;
		if (bCalcDamage)
		{
			CharacterFactorTable characterFactorTable = Attacker.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE, null, null, null) as CharacterFactorTable;
			// The skill's ability data is added under the SKILL_HIT event name so damage and drain
			// lookups include it, and it is removed at 551; anything added between must stay
			// within that pair.
			characterFactorTable.AddGrowTemplateData(eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HIT.ToString("F"), instanceSkillAbility);
			stDamageInfo damageInfo = BaseManager<FormulaTableManager>.Instance.CalcDamage(Attacker, this.OBJECT_DATA, skillInstance, skillTemplate, animLength);
			// The three drain rates are summed; only a positive total triggers the drain event at
			// 585.
			drainRate = characterFactorTable.GetValue(eGrowStatusType.SKILL_PER_ACTIVE_DRAIN);
			drainRate += characterFactorTable.GetValue(eGrowStatusType.SKILL_PER_PASSIVE_ATTACK_DRAIN);
			drainRate += characterFactorTable.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_DRAIN);
			characterFactorTable.RemoveGrowTemplateData(eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HIT.ToString("F"));
			eFormulaResultDataType resultDataType = eFormulaResultDataType.E_FORMULA_RESULT_DATA_NONE;
			eAttackSuccessCheck successCheck = damageInfo.successCheck;
			if (successCheck == eAttackSuccessCheck.SUCCESS)
			{
				damage = damageInfo.nDamage;
				BaseManager<HavanaFactorManager>.Instance.Charge_By_Hit(Attacker, skillTemplate, skillInstance, damageInfo);
			}
			int damageState = 0;
			// Because -(-9999) is nonzero, missed hits are queued too, with ATTACK_CHECK but no
			// DAMAGE, in the list shared by all HaObjects.
			if (-damage != 0 && BaseManager<UserManager>.Instance.MultiPlaying)
			{
				JSONObject jsonobject = JSONDataStruct.MakeDictionary();
				jsonobject.Add("UUID", this.UUID);
				jsonobject.Add("RESULT_DATA", (int)resultDataType);
				jsonobject.Add("ATTACK_CHECK", (int)successCheck);
				if (successCheck == eAttackSuccessCheck.SUCCESS)
				{
					jsonobject.Add("DAMAGE_TYPE", (int)damageInfo.damageTypeCheck);
					jsonobject.Add("DAMAGE", damage);
				}
				HaObject.m_listMultiIncreaseHP.Add(jsonobject);
			}
			bool bDie = this.HitProcess(successCheck, damageInfo.damageTypeCheck, damage, damageState);
			damageInfo.bDie = bDie;
			// One customData is reused. The drain throw still carries the damage info and this
			// object's data, and the later get-hit throw can still carry the drain values.
			stGetCustomData customData = default(stGetCustomData);
			if (Attacker.Parent != null)
			{
				customData.Temp_Object1 = damageInfo;
				customData.Temp_Object3 = this.OBJECT_DATA;
				BaseObject.ThrowObject(Attacker.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUN_PASSIVE_SKILL_OPTION, customData);
				if (drainRate > 0f)
				{
					customData.Temp_Float1 = drainRate;
					customData.Temp_Int1 = damage;
					BaseObject.ThrowObject(Attacker.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_DRAIN, customData);
				}
			}
			if (skillTemplate.D_TEMPLATE)
			{
				// Templates with D_TEMPLATE receive owner, target and damage info in the skill's
				// TermsTypeInfo.
				skillInstance.TermsTypeInfo.Owner = skillInstance.Owner;
				skillInstance.TermsTypeInfo.Target = this.OBJECT_DATA;
				skillInstance.TermsTypeInfo.damageInfo = damageInfo;
			}
			customData.Temp_Object1 = damageInfo;
			customData.Temp_Object3 = Attacker;
			BaseObject.ThrowObject(this, eThrowEventType.E_THROW_EVENT_TYPE_CHECK_GETHIT_PASSIVE, customData);
			BaseManager<HavanaStoneOptionManager>.Instance.CheckRankOptionCondition(eHavanaStoneRankOptionType.HAVANA_OPTION_BUBBLE_PER_ATTACK_MISS, new object[]
			{
				this.OBJECT_DATA,
				damageInfo,
				skillInstance
			});
			BaseManager<HavanaStoneOptionManager>.Instance.CheckRankOptionCondition(eHavanaStoneRankOptionType.HAVANA_OPTION_BUBBLE_PER_CRI_ATTACK, new object[]
			{
				Attacker,
				damageInfo,
				skillInstance
			});
			// Once the hit is processed, this skill's entry is removed from the boss casting
			// check.
			if (BaseManager<HavanaStoneOptionManager>.Instance.DicBossSkillCastingCheck.ContainsKey(skillInstance.SkillDataIndex))
			{
				BaseManager<HavanaStoneOptionManager>.Instance.DicBossSkillCastingCheck.Remove(skillInstance.SkillDataIndex);
			}
		}
	}

	// Token: 0x06001525 RID: 5413 RVA: 0x000BBBD0 File Offset: 0x000B9DD0
	public override bool HitProcess(eAttackSuccessCheck successCheck, eAttackDamageTypeCheck damageResult, int nDamage, int nDamageState)
	{
		// A failed check shows an evade board and restarts the AI's Evade coroutine; the HP step
		// at the end still runs.
		if (successCheck != eAttackSuccessCheck.SUCCESS)
		{
			BaseManager<BoardManager>.Instance.AddBoard(this.OBJECT_DATA, eBoardType.E_BOARD_TYPE_EVADE, default(Vector3));
			BaseAI ai = this.GetAI();
			if (ai != null)
			{
				ai.StopCoroutine("Evade");
				ai.StartCoroutine("Evade");
			}
		}
		else
		{
			if (this.SelfObject.activeSelf)
			{
				base.StartCoroutine(this.AddHitColorAnimation());
			}
			BaseBoard baseBoard = null;
			// Board type depends on two things: critical or advantage results get the critical
			// style, and the player team gets the SELF variants.
			if (damageResult == eAttackDamageTypeCheck.CRITICAL || damageResult == eAttackDamageTypeCheck.ADVANTAGE)
			{
				if (this.m_Team == eHavanaTeamType.E_TEAM_PLAYER)
				{
					baseBoard = BaseManager<BoardManager>.Instance.AddBoard(this.OBJECT_DATA, eBoardType.E_BOARD_TYPE_SELF_CRITICAL_DAMAGE, default(Vector3));
				}
				else
				{
					baseBoard = BaseManager<BoardManager>.Instance.AddBoard(this.OBJECT_DATA, eBoardType.E_BOARD_TYPE_CRITICAL_DAMAGE, default(Vector3));
				}
			}
			else if (this.m_Team == eHavanaTeamType.E_TEAM_PLAYER)
			{
				baseBoard = BaseManager<BoardManager>.Instance.AddBoard(this.OBJECT_DATA, eBoardType.E_BOARD_TYPE_SELF_DAMAGE, default(Vector3));
			}
			else
			{
				baseBoard = BaseManager<BoardManager>.Instance.AddBoard(this.OBJECT_DATA, eBoardType.E_BOARD_TYPE_DAMAGE, default(Vector3));
			}
			if (baseBoard != null)
			{
				stGetCustomData customData = default(stGetCustomData);
				// Only the displayed number is zeroed while invincible; the HP step at the end
				// uses nDamage either way.
				if (this.m_HavanaState == eHavanaObjectState.E_HAVANA_STATE_INVINCIBLE)
				{
					customData.Temp_Int1 = 0;
					BaseManager<BoardManager>.Instance.SetBoardData(baseBoard, eBoardDataType.E_BOARD_DATA_SET_DAMAGE, customData);
				}
				else
				{
					customData.Temp_Int1 = nDamage;
					BaseManager<BoardManager>.Instance.SetBoardData(baseBoard, eBoardDataType.E_BOARD_DATA_SET_DAMAGE, customData);
				}
			}
			// hitType is 1 for a normal hit and 2 for ADVANTAGE; it drives the animator's Hit
			// value and the AI's Hit coroutine.
			int hitType = 1;
			if (damageResult == eAttackDamageTypeCheck.ADVANTAGE)
			{
				hitType = 2;
			}
			this.CharacterAnimator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("Hit"), hitType);
			BaseAI ai2 = this.GetAI();
			if (ai2 != null)
			{
				ai2.StopCoroutine("Hit");
				ai2.StartCoroutine("Hit", hitType);
			}
		}
		// The loss is applied to the target, not this object. For example, nDamage 150 calls
		// IncreaseHP(-150), and its result becomes the caller's death flag.
		return nDamage != -9999 && this.m_TargetHaObject.IncreaseHP(-nDamage);
	}

	// Token: 0x06001526 RID: 5414 RVA: 0x000BBDF0 File Offset: 0x000B9FF0
	public override BaseObject InitObject(CharacterFactorTable factorTable, int nTemplateID, eHavanaTeamType team, eLanlefenObjectType lanlefenType, eAIType aiType, bool bTargetingObject = true, bool bCheckSkillCondition = true, bool bNavMeshMove = true)
	{
		// Removes any earlier character data first, so a second initialisation replaces it rather
		// than adding a duplicate.
		if (this.OBJECT_DATA != null)
		{
			BaseManager<CharacterManager>.Instance.RemoveCharacter(this.OBJECT_DATA, false, false);
			this.OBJECT_DATA = null;
		}
		this.m_TemplateID = nTemplateID;
		this.m_Team = team;
		this.m_AIType = aiType;
		this.m_Type = lanlefenType;
		this.OBJECT_DATA = BaseManager<CharacterManager>.Instance.AddCharacter(this.m_TemplateID, factorTable, this, bCheckSkillCondition);
		this.m_factorTable = factorTable;
		this.m_objectData = this.OBJECT_DATA.ObjectData;
		// The bone cache is rebuilt from the BONE_ROOT child each time.
		this.m_dicBone.Clear();
		base._GetBone(this.m_dicBone, BaseObject.GetChildByName(this.SelfTransform, HavanaGlobal.BONE_ROOT));
		// The Rigidbody is made kinematic, so physics does not move it; interpolation and
		// continuous detection only affect how it is tracked and collides.
		Rigidbody rigidbody = NGUITools.AddMissingComponent<Rigidbody>(this.SelfObject);
		if (rigidbody != null)
		{
			rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
			rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
			rigidbody.isKinematic = true;
		}
		return this.OBJECT_DATA;
	}

	// Token: 0x040015C1 RID: 5569
	[SerializeField]
	private HaObject m_TargetHaObject;

	// Token: 0x040015C2 RID: 5570
	[SerializeField]
	private string m_LinkName;
}
