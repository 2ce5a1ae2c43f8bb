/*
 * Keeps a list of every BaseAI registered with it and uses that list to push overlapping AIs
 * apart. MakeAI attaches the BaseAI subclass for a type to a GameObject, registers it through
 * AddAI and calls InitAI. GetAdjustPosition looks for an active, non-moving neighbour closer than
 * 90% of the two radii. It then asks _CheckPosition or _CheckTargetPosition for a nearby NavMesh
 * point, and both test their candidates with GetDuplicatePosition. Init starts a coroutine that
 * loads two death-effect prefabs from the effect_data asset bundle, and their properties stay null
 * until it finishes.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;

public class AIManager : BaseManager<AIManager>
{
	/// <summary>
	/// Registry scanned by GetDuplicatePosition and GetAdjustPosition; it is filled by AddAI,
	/// including every MakeAI result, and null entries are skipped by both scans.
	/// </summary>
	private List<BaseAI> m_listAI = new List<BaseAI>();

	/// <summary>
	/// Both prefabs are null until _LoadDieEffectData has completed, so code reading them right
	/// after Init can see null.
	/// </summary>
	public GameObject PREFAB_DIE_OBJECT { get; set; }
	public GameObject PREFAB_DAILY_DIE_OBJECT {get; set; }

	public override void Init()
	{
		// Runs as a coroutine, so Init returns before either prefab is loaded.
		StartCoroutine(_LoadDieEffectData());
	}

	public void AddAI(BaseAI ai)
	{
		// No duplicate check: an AI added twice appears twice in every scan, and one RemoveAI call
		// takes out only the first entry.
		m_listAI.Add(ai);
	}

	public void RemoveAI(BaseAI ai)
	{
		m_listAI.Remove(ai);
	}

	/// <summary>
	/// 해당 포지션에 ai가 있는지를 확인하는 함수
	/// 충돌 이동 중이거나 move 중이거나 정상 상태가 아니면 체크하지 않는다.
	/// </summary>
	public bool GetDuplicatePosition(Vector3 position, float fSelfRadius, params BaseAI[] arrExceptCharacter)
	{
		// Returns true as soon as one eligible AI lies within 90% of fSelfRadius plus its own
		// radius from position. Example: fSelfRadius 0.5 and a neighbour radius of 0.5 give a
		// limit of 0.9, so a neighbour 0.8 away blocks the point and one 1.0 away does not.
		// fMinimumDistance stays at 99999 in this method.
		float fMinimumDistance = 99999.0f;
		for (int i = 0; i < m_listAI.Count; i++)
		{
			BaseAI ai = m_listAI[i];

			if (ai == null)
				continue;

			// AIs that are collision-moving, moving or not active are ignored, so only settled AIs
			// can block a position.
			if (ai.m_bCollisionMove)
				continue;

			if (ai.CurrentStatus == eAIStatus.E_AI_STATUS_MOVE || ai.ObjectState != eBaseObjectState.E_OBJECT_STATE_ACTIVE)
				continue;

			// 예외리스트에 있으면 패스
			if (arrExceptCharacter != null)
			{
				// Callers pass the AI being placed and the AI it is placed around, so neither of
				// them blocks its own candidate point.
				bool bFind = false;
				for (int j = 0; j < arrExceptCharacter.Length; j++)
				{
					if (arrExceptCharacter[j] == ai)
					{
						bFind = true;
						break;
					}
				}

				if (bFind)
					continue;
			}

			float fRadius = 0.0f;
			// A missing move component counts as radius 0, leaving fSelfRadius alone to set the
			// limit.
			if (ai.MOVE_COMPONENT != null)
				fRadius = ai.MOVE_COMPONENT.GetRadius();
			float fDistance = Vector3.Distance(ai.SelfTransform.position, position);

			// An AI standing exactly on the tested point is skipped instead of being reported as
			// an overlap.
			if (fDistance == 0.0f)
				continue;

			// 체크한 최소거리보다 더 크다면 pass
			if (fDistance > fMinimumDistance)
				continue;

			if (fDistance < (fSelfRadius + fRadius) * 0.9f)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Searches a circle of radius fSelfRadius + fRadius around aiData, starting in the direction
	/// from aiData toward ai. Each of the 12 steps tests +i*15° and then -i*15°, which covers up to
	/// ±165°; step 0 tests the same point twice. Returns the first candidate that
	/// GetDuplicatePosition accepts, or Vector3.zero when all 24 fail, and GetAdjustPosition treats
	/// zero as no result.
	/// </summary>
	Vector3 _CheckPosition(BaseAI ai, BaseAI aiData, float fSelfRadius, float fRadius)
	{
		Vector3 bestPosition = Vector3.zero;

		// 목표점 설정
		Vector3 targetForwardVector = ai.SelfTransform.position - aiData.SelfTransform.position;
		// Flattened so that rotating about Y stays in the ground plane. If both AIs share the same
		// x/z, the vector is zero and ai's forward is used, because a zero vector has no direction
		// to normalize.
		targetForwardVector.y = 0.0f;

		if (targetForwardVector == Vector3.zero)
			targetForwardVector = ai.SelfTransform.forward;

		targetForwardVector.Normalize();

		for (int i = 0; i < 12; i++)
		{
			Quaternion qRotate = Quaternion.Euler(0.0f, i * 15.0f, 0.0f);
			Quaternion qInverseRotate = Quaternion.Euler(0.0f, i * -15.0f, 0.0f);

			Vector3 targetPosition = qRotate * targetForwardVector;
			Vector3 targetInversePosition = qInverseRotate * targetForwardVector;

			targetPosition = targetPosition * (fSelfRadius + fRadius);
			targetInversePosition = targetInversePosition * (fSelfRadius + fRadius);

			targetPosition = aiData.SelfTransform.position + targetPosition;
			targetInversePosition = aiData.SelfTransform.position + targetInversePosition;

			// Each candidate is snapped to the nearest NavMesh point within 5 units; when none is
			// found, the unsnapped point is kept and still tested.
			NavMeshHit hit;

			// NavMesh 위의 점확인
			if (NavMesh.SamplePosition(targetPosition, out hit, 5.0f, NavMesh.AllAreas))
				targetPosition = hit.position;

			if (NavMesh.SamplePosition(targetInversePosition, out hit, 5.0f, NavMesh.AllAreas))
				targetInversePosition = hit.position;

			// 겹치는지 체크
			bool bDump01 = GetDuplicatePosition(targetPosition, fSelfRadius, ai, aiData);
			bool bDump02 = GetDuplicatePosition(targetInversePosition, fSelfRadius, ai, aiData);

			// At each step the positive angle is preferred over the negative one.
			if (!bDump01)
			{
				bestPosition = targetPosition;
				break;
			}

			if (!bDump02)
			{
				bestPosition = targetInversePosition;
				break;
			}
		}

		return bestPosition;
	}

	/// <summary>
	/// Uses the same 24-candidate search as _CheckPosition, but the circle is centred on targetAI
	/// with radius fLength. It starts from the caller's forward, used as given; GetAdjustPosition
	/// passes a normalized vector. Returns Vector3.zero when either AI is null or no candidate is
	/// free.
	/// </summary>
	Vector3 _CheckTargetPosition(BaseAI ai, BaseAI targetAI, float fSelfRadius, Vector3 forward, float fLength)
	{
		if (ai == null || targetAI == null)
			return Vector3.zero;

		Vector3 bestPosition = Vector3.zero;

		for (int i = 0; i < 12; i++)
		{
			Quaternion qRotate = Quaternion.Euler(0.0f, i * 15.0f, 0.0f);
			Quaternion qInverseRotate = Quaternion.Euler(0.0f, i * -15.0f, 0.0f);

			Vector3 targetPosition = qRotate * forward;
			Vector3 targetInversePosition = qInverseRotate * forward;

			targetPosition = targetPosition * fLength;
			targetInversePosition = targetInversePosition * fLength;

			targetPosition = targetAI.SelfTransform.position + targetPosition;
			targetInversePosition = targetAI.SelfTransform.position + targetInversePosition;

			NavMeshHit hit;

			// NavMesh 위의 점확인
			if (NavMesh.SamplePosition(targetPosition, out hit, 5.0f, NavMesh.AllAreas))
				targetPosition = hit.position;

			if (NavMesh.SamplePosition(targetInversePosition, out hit, 5.0f, NavMesh.AllAreas))
				targetInversePosition = hit.position;

			// 겹치는지 체크
			bool bDump01 = GetDuplicatePosition(targetPosition, fSelfRadius, ai, targetAI);
			bool bDump02 = GetDuplicatePosition(targetInversePosition, fSelfRadius, ai, targetAI);

			if (!bDump01)
			{
				bestPosition = targetPosition;
				break;
			}

			if (!bDump02)
			{
				bestPosition = targetInversePosition;
				break;
			}
		}

		return bestPosition;
	}

	///<summary>
	/// AI별 위치조정
	/// 일정거리 이하로 붙으면 피해감.
	/// 1. 추적유저와 가장 가까운 유저를 검색
	/// 2. 거리 제한 안에 있는 유저를 검색
	/// </summary>
	public Vector3 GetAdjustPosition(BaseAI ai)
	{
		// Vector3.zero is returned both when there is no target and when no free spot was found.
		if (ai == null || ai.AI_TARGET == null)
			return Vector3.zero;

		// ai must have a move component; unlike the neighbours' components, this one is not
		// null-checked.
		float fSelfRadius = ai.MOVE_COMPONENT.GetRadius();

		Vector3 bestPosition = Vector3.zero;
		// Lowered only when a free spot is found. After that, neighbours farther away are skipped
		// and a closer or equally close one can still replace the spot. The result therefore comes
		// from the nearest overlapping neighbour that yielded a spot, with ties going to the later
		// list entry.
		float fMinimumDistance = 99999.0f;

		// 어그로를 가지고 있는 캐릭터
		GameCharacter aggroCharacter = ai.AI_TARGET.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;

		// aggroCharacter selects the strategy: without one, ai is moved around the overlapping
		// neighbour; with one, ai is placed around the aggro character's AI within attack range.
		for (int i = 0; i < m_listAI.Count; i++)
		{
			BaseAI targetAI = m_listAI[i];

			// 목표대상
			if (targetAI == ai || targetAI == null)
				continue;

			if (targetAI.m_bCollisionMove)
				continue;

			if (targetAI.CurrentStatus == eAIStatus.E_AI_STATUS_MOVE || targetAI.ObjectState != eBaseObjectState.E_OBJECT_STATE_ACTIVE)
				continue;

			// A neighbour whose next queued status is MOVE is also skipped.
			if (targetAI.IsNextAI(eAIStatus.E_AI_STATUS_MOVE))
				continue;

			float fRadius = 0.0f;
			if (targetAI.MOVE_COMPONENT != null)
				fRadius = targetAI.MOVE_COMPONENT.GetRadius();

			float fDistance = Vector3.Distance(targetAI.SelfTransform.position, ai.SelfTransform.position);

			if (fDistance == 0.0f)
				continue;

			// 체크한 최소거리보다 더 크다면 pass
			if (fDistance > fMinimumDistance)
				continue;

			// 일정 거리 이하면 위치를 조정해준다.
			// 타일 사이즈를 어느정도 정해준다면 큰 몬스터는 체크 반경을 더 크게해줘야 한다.
			// radius 사이즈
			if (fDistance < (fSelfRadius + fRadius) * 0.9)
			{
				// 타켓 캐릭터가 없으면
				if (aggroCharacter == null)
				{
					// Pushes ai out around the overlapping neighbour at contact distance
					// fSelfRadius + fRadius.
					Vector3 targetPosition = _CheckPosition(ai, targetAI, fSelfRadius, fRadius);

					// 0이 아닐때 유저의 가장 가까운 위치를 Best에 세팅
					if (targetPosition != Vector3.zero)
					{
						bestPosition = targetPosition;
						fMinimumDistance = fDistance;
					}
				}
				else
				{
					BaseAI aggroObject = aggroCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
					// If no BaseAI is found on the aggro character, this neighbour is skipped and
					// the scan continues.
					if (aggroObject == null)
						continue;

					// The distance from the aggro character is clamped to stay outside contact and
					// inside attack range. Example with radii summing to 1.0 and a range of 3.0: a
					// distance of 0.5 becomes 1.0, 4.0 becomes 2.7, and 2.0 is kept.
					Vector3 direction = ai.SelfTransform.position - aggroCharacter.SelfTransform.position;

					float fDirMag = direction.magnitude;
					float fRange = ai.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_RANGE);

					if (fDirMag < (fSelfRadius + fRadius) * 0.9)
						fDirMag = (fSelfRadius + fRadius);
					else if (fDirMag > (fRange))
						fDirMag = (fRange) * 0.9f;

					// Normalized after the clamp so that fDirMag alone sets the circle radius; the
					// y component is not zeroed.
					direction.Normalize();

					// The circle is centred on aggroObject, and ai's current direction from the
					// aggro character is the first direction tried.
					Vector3 targetPosition = _CheckTargetPosition(ai, aggroObject, fSelfRadius, direction, fDirMag);

					// 0이 아닐때 유저의 가장 가까운 위치를 Best에 세팅
					if (targetPosition != Vector3.zero)
					{
						bestPosition = targetPosition;
						fMinimumDistance = fDistance;
					}
				}
			}
		}

		return bestPosition;
	}

	#region Create AI
	/// <summary>
	/// Adds the BaseAI subclass for aiType as a component on targetObject, registers it, then calls
	/// InitAI after registration. Several types share one class: both main-character types use
	/// MainCharacterAI, and DAILY_AI_1 to 5 all use SubCorpsPVPAI. A type with no case returns null
	/// and adds nothing.
	/// </summary>
	public BaseAI MakeAI(eAIType aiType, GameObject targetObject)
	{
		BaseAI resultAI = null;
		switch (aiType)
		{
			case eAIType.E_AI_TYPE_DEFAULT:
				resultAI = _MakeAI<DefaultAI>(targetObject);
				break;
			case eAIType.E_AI_TYPE_MAIN_CHARACTER:
				resultAI = _MakeAI<MainCharacterAI>(targetObject);
				break;
			case eAIType.E_AI_TYPE_MAIN_CHARACTER_AUTO:
				resultAI = _MakeAI<MainCharacterAI>(targetObject);
				break;
			case eAIType.E_AI_TYPE_RUSH:
				resultAI = _MakeAI<RushAI>(targetObject);
				break;
			case eAIType.E_AI_TYPE_SKILL_TOOL:
				resultAI = _MakeAI<SkillTestAI>(targetObject);
				break;
			case eAIType.E_AI_TYPE_CREATE_MAIN:
				resultAI = _MakeAI<CreateMainAI>(targetObject);
				break;
			case eAIType.E_AI_TYPE_ANIMATION_TOOL:
				resultAI = _MakeAI<AnimationToolAI>(targetObject);
				break;
			case eAIType.E_AI_TYPE_SUB_CHARACTER:
				resultAI = _MakeAI<SubCharacterAI>(targetObject);
				break;
			// 월드보스 : 크레용
			case eAIType.E_AI_TYPE_WB_CRAYON:
				resultAI = _MakeAI<CrayonAI>(targetObject);
				break;
			// PVP Kei
			case eAIType.E_AI_TYPE_MAIN_CHARACTER_PVP_KEI:
				resultAI = _MakeAI<MainCharacterPVP_Kei_AI>(targetObject);
				break;
			// PVP Original
			case eAIType.E_AI_TYPE_MAIN_CHARACTER_CONTENTS:
				resultAI = _MakeAI<MainCharacter_ContentsAI>(targetObject);
				break;
			// PVP 이레네
			case eAIType.E_AI_TYPE_MAIN_CHARACTER_PVP_IRENE:
				resultAI = _MakeAI<MainCharacterPVP_Irene_AI>(targetObject);
				break;
			// PVP 리아
			case eAIType.E_AI_TYPE_MAIN_CHARACTER_PVP_LEAH:
				resultAI = _MakeAI<MainCharacterPVP_Leah_AI>(targetObject);
				break;
			// Corps PVP 메인
			case eAIType.E_AI_TYPE_MAIN_CORPS_PVP:
				resultAI = _MakeAI<MainCorpsPVPAI>(targetObject);
				break;
			// Corps PVP Sub
			case eAIType.E_AI_TYPE_SUB_CORPS_PVP:
				resultAI = _MakeAI<SubCorpsPVPAI>(targetObject);
				break;
			// Daily Pvp AI 1
			case eAIType.E_AI_TYPE_DAILY_AI_1:
				resultAI = _MakeAI<SubCorpsPVPAI>(targetObject);
				break;
			//---------------일일던전용 AI 추가-------------
			// Daily Pvp AI 2
			case eAIType.E_AI_TYPE_DAILY_AI_2:
				resultAI = _MakeAI<SubCorpsPVPAI>(targetObject);
				break;
			// Daily Pvp AI 3
			case eAIType.E_AI_TYPE_DAILY_AI_3:
				resultAI = _MakeAI<SubCorpsPVPAI>(targetObject);
				break;
			// Daily Pvp AI 4
			case eAIType.E_AI_TYPE_DAILY_AI_4:
				resultAI = _MakeAI<SubCorpsPVPAI>(targetObject);
				break;
			// Daily Pvp AI 5
			case eAIType.E_AI_TYPE_DAILY_AI_5:
				resultAI = _MakeAI<SubCorpsPVPAI>(targetObject);
				break;
			// Daily Pvp AI Animation 탬플릿용
			case eAIType.E_AI_TYPE_DAILY_AI_TEMPLATE:
				resultAI = _MakeAI<DailyTemplateAI>(targetObject);
				break;
			// Normal 보스 스테이지 AI 1
			case eAIType.E_AI_TYPE_StageBoss_AI_1:
				resultAI = _MakeAI<StageBossAI1>(targetObject);
				break;
			// GoldBossAI
			case eAIType.E_AI_TYPE_GOLD_BOSS_AI:
				resultAI = _MakeAI<GoldBossAI>(targetObject);
				break;
			//고블린 도적
			case eAIType.E_AI_TYPE_GOBLIN_AI:
				resultAI = _MakeAI<GoblinAI>(targetObject);
				break;
			// 용병 커스텀 AI
			case eAIType.E_AI_TYPE_SUB_CUSTOM_BASE:
				resultAI = _MakeAI<SubCharacterCustomAI>(targetObject);
				break;
			// 용병 커스텀 AI. 힐용작.
			case eAIType.E_AI_TYPE_SUB_CUSTOM_HEAL:
				resultAI = _MakeAI<SubCharacterCustomAI_Heal>(targetObject);
				break;
			// 용병 커스텀 AI. 1회 힐용작.
			case eAIType.E_AI_TYPE_SUB_CUSTOM_ONCEHEAL:
				resultAI = _MakeAI<SubCharacterCustomAI_OnceHeal>(targetObject);
				break;
			// 용병 커스텀 AI. 원거리 유닛이 가까이 있는 근거리 유닛의 AI를 Idle->Move 로 변환.
			case eAIType.E_AI_TYPE_SUB_CUSTOM_ENCOUNTERMELEE:
				resultAI = _MakeAI<SubCharacterCustomAI_EncounterMelee>(targetObject);
				break;
			// 용병 커스텀 AI. Stun or Freeze 해법.
			case eAIType.E_AI_TYPE_SUB_CUSTOM_CUREMAINSTUN:
				resultAI = _MakeAI<SubCharacterCustomAI_CureMainStun>(targetObject);
				break;
			// 용병 커스텀 AI. 메인캐릭터가 캐스팅 상태라면 스킬발동.
			case eAIType.E_AI_TYPE_SUB_CUSTOM_MAINSTATECASTING:
				resultAI = _MakeAI<SubCharacterCustomAI_MainStateCasting>(targetObject);
				break;
			// 네트워크 AI
			case eAIType.E_AI_TYPE_NETWORK:
				resultAI = _MakeAI<NetworkAI>(targetObject);
				break;
			// 투척무기
			case eAIType.E_AI_TYPE_CATAPULT:
				resultAI = _MakeAI<CatapultAI>(targetObject);
				break;
			// 강림몬스터
			case eAIType.E_AI_TYPE_SUMMON:
				resultAI = _MakeAI<SummonAI>(targetObject);
				break;
			// 타워
			case eAIType.E_AI_TYPE_TOWER:
				resultAI = _MakeAI<TowerAI>(targetObject);
				break;
			// 공성 몬스터
			case eAIType.E_AI_TYPE_SIEGE:
				resultAI = _MakeAI<SiegeMonsterAI>(targetObject);
				break;
			// 자폭 몬스터
			case eAIType.E_AI_TYPE_SUICIDE:
				resultAI = _MakeAI<SuicideAI>(targetObject);
				break;
			// 아레나 타워
			case eAIType.E_AI_TYPE_DEFENCETOWER:
				resultAI = _MakeAI<ArenaDefenceTowerAI>(targetObject);
				break;
			// 주간 보스 스킬도우미
			case eAIType.E_AI_TYPE_WEEKLY_WORLDBOSS_SKILL_HELPER:
				resultAI = _MakeAI<Weekly_Skill_Helper_AI>(targetObject);
				break;
			// 스토리
			case eAIType.E_AI_TYPE_STORY:
				resultAI = _MakeAI<StoryAI>(targetObject);
				break;
			// 무비 액터
			case eAIType.E_AI_TYPE_MOIVIE_ACTOR:
				resultAI = _MakeAI<MovieActorAI>(targetObject);
				break;
			// World boss AI - normal mode
			case eAIType.E_AI_TYPE_WB_NORMAL_MODE_CRAYON:
				resultAI = _MakeAI<WorldBossAI_Normal>(targetObject);
				break;
			case eAIType.E_AI_TYPE_WB_INFINITY_MODE_CRAYON:
				resultAI = _MakeAI<WorldBossAI_Infinity>(targetObject);
				break;
		}

		// 모든 ai 얘기 바로 이 구간에서 처리하자.
		if (resultAI != null)
		{
			resultAI.InitAI();
		}

		return resultAI;
	}

	T _MakeAI<T>(GameObject targetObject) where T : BaseAI
	{
		// Each call adds a new component, so making an AI twice for one object attaches and
		// registers two AIs.
		T ai = targetObject.AddComponent<T>();
		AddAI(ai);

		return ai;
	}
	#endregion

	/// <summary>
	/// Both asset requests are issued before either is awaited, and they are then awaited in order.
	/// The properties are set only after both complete, and the bundle is unloaded once the prefabs
	/// have been taken out.
	/// </summary>
	private IEnumerator _LoadDieEffectData()
	{
		AssetBundleLoadAssetOperation asset_02 = AssetBundleManager.LoadAssetAsync("effect_data", "Pf_CharacterDie_Object", typeof(GameObject));
		AssetBundleLoadAssetOperation asset_03 = AssetBundleManager.LoadAssetAsync("effect_data", "Pf_CharacterDie_Daily_Object", typeof(GameObject));
		yield return StartCoroutine(asset_02);
		yield return StartCoroutine(asset_03);
		PREFAB_DIE_OBJECT = asset_02.GetAsset<GameObject>();
		PREFAB_DAILY_DIE_OBJECT = asset_03.GetAsset<GameObject>();

		AssetBundleManager.UnloadAssetBundle("effect_data");
		AssetBundleManager.UnloadAssetBundle("effect_data");
	}
}
