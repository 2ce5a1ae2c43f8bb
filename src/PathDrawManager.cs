/*
 * Draws the navmesh route of tracked characters as a trail of pooled effects. Callers register a
 * character with a draw type and a destination: an AI move point, a clicked position, a target
 * character or one or two fixed points. Every 0.1 s of unscaled time, _UpdatePathEffect recomputes
 * each path into two shared NavMeshPath buffers. It then replaces the old trail objects with new
 * ones spaced every 0.5 units, the one nearest the destination being a head marker. Characters
 * that have died, lost their AI, are AI-disabled, have a reserved skill or reached a clicked point
 * are removed after the loop. Removal despawns their trail.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Per-character draw state. A zero position means "no destination". listPathObject holds the trail
/// of the first path and listPathObject_2 the trail of the second; the second list is created only
/// by _ClearSecondPathEffect.
/// </summary>
public class stPathDrawInfo
{
	public GameCharacter gameCharacter;
	public ePathDrawType drawType;
	public GameCharacter targetCharacter;
	public Vector3 position = Vector3.zero;
	public Vector3 position_2 = Vector3.zero;
	public List<GameObject> listPathObject;
	public List<GameObject> listPathObject_2;
}

public class PathDrawManager : BaseManager<PathDrawManager>
{
	private Dictionary<GameCharacter, stPathDrawInfo> m_dicPathDraw = new Dictionary<GameCharacter, stPathDrawInfo>();
	/// <summary>
	/// Unscaled time gathered since the last redraw, reset each time the 0.1 s threshold is passed.
	/// </summary>
	private float m_fElapsedTime;
	/// <summary>
	/// Scratch list of characters to remove, shared by ClearPath and _UpdatePathEffect.
	/// </summary>
	private List<GameCharacter> listDeleteTemp = new List<GameCharacter>();

	/// <summary>
	/// Reused for every character on each redraw. Until Init creates them, the first-path branch is
	/// skipped.
	/// </summary>
	private NavMeshPath m_Path = null;
	private NavMeshPath m_Path_2 = null;

	public override void Init()
	{
		m_Path = new NavMeshPath();
		m_Path_2 = new NavMeshPath();
	}

	/// <summary>
	/// A character already tracked keeps its current entry and draw type.
	/// </summary>
	public void AddCharacter(GameCharacter gameCharacter, ePathDrawType drawType)
	{
		if(m_dicPathDraw.ContainsKey(gameCharacter) == true)
		{
			return;
		}
		stPathDrawInfo pathDraw = new stPathDrawInfo();
		pathDraw.listPathObject = new List<GameObject>();
		pathDraw.gameCharacter = gameCharacter;
		pathDraw.drawType = drawType;

		m_dicPathDraw.Add(gameCharacter, pathDraw);
	}

	public stPathDrawInfo GetDrawInfo(GameCharacter gameCharacter)
	{
		stPathDrawInfo stDrawInfo = null;
		m_dicPathDraw.TryGetValue(gameCharacter, out stDrawInfo);
		return stDrawInfo;
	}

	/// <summary>
	/// If the character is not tracked yet, it is added and the method calls itself once. That
	/// second call finds the entry and sets the position. The null check keeps a null key out of
	/// the dictionary.
	/// </summary>
	public void ChangePosition(GameCharacter gameCharacter, Vector3 position)
	{
		if(gameCharacter == null)
		{
			return;
		}
		stPathDrawInfo pathDraw = null;
		if(m_dicPathDraw.TryGetValue(gameCharacter, out pathDraw))
		{
			pathDraw.drawType = ePathDrawType.CUSTOM_MOVE_POSITION;
			pathDraw.position = position;
		}
		else
		{
			AddCharacter(gameCharacter, ePathDrawType.CUSTOM_MOVE_POSITION);
			ChangePosition(gameCharacter, position);
		}
	}

	public void ChangeTargetPosition(GameCharacter gameCharacter, GameCharacter targetCharacter)
	{
		if(gameCharacter == null)
		{
			return;
		}
		stPathDrawInfo pathDraw = null;
		if(m_dicPathDraw.TryGetValue(gameCharacter, out pathDraw))
		{
			pathDraw.drawType = ePathDrawType.TARGET_SELECT;
			pathDraw.targetCharacter = targetCharacter;
		}
		else
		{
			AddCharacter(gameCharacter, ePathDrawType.TARGET_SELECT);
			ChangeTargetPosition(gameCharacter, targetCharacter);
		}
	}

	/// <summary>
	/// Sets a single fixed point and leaves any earlier position_2 untouched, so a second path may
	/// still be drawn.
	/// </summary>
	public void ChangeTargetObjectPosition(GameCharacter gameCharacter, Vector3 position)
	{
		if(gameCharacter == null)
		{
			return;
		}
		stPathDrawInfo pathDraw = null;
		if(m_dicPathDraw.TryGetValue(gameCharacter, out pathDraw))
		{
			pathDraw.drawType = ePathDrawType.TARGET_POSITION;
			pathDraw.position = position;
		}
		else
		{
			AddCharacter(gameCharacter, ePathDrawType.TARGET_POSITION);
			ChangeTargetObjectPosition(gameCharacter, position);
		}
	}

	public void ChangeTargetObjectPosition(GameCharacter gameCharacter, Vector3 position, Vector3 position_2)
	{
		if(gameCharacter == null)
		{
			return;
		}
		stPathDrawInfo pathDraw = null;
		if(m_dicPathDraw.TryGetValue(gameCharacter, out pathDraw))
		{
			pathDraw.drawType = ePathDrawType.TARGET_POSITION;
			pathDraw.position = position;
			pathDraw.position_2 = position_2;
		}
		else
		{
			AddCharacter(gameCharacter, ePathDrawType.TARGET_POSITION);
			ChangeTargetObjectPosition(gameCharacter, position, position_2);
		}
	}

	/// <summary>
	/// The entry is taken out of the dictionary before its effects are cleared. For
	/// CUSTOM_MOVE_POSITION the head marker lingers 1.5 s instead of despawning at once.
	/// </summary>
	public void RemoveCharacter(GameCharacter gameCharacter)
	{
		if(gameCharacter == null)
		{
			return;
		}
		stPathDrawInfo pathDraw = null;
		if(m_dicPathDraw.TryGetValue(gameCharacter, out pathDraw))
		{
			m_dicPathDraw.Remove(gameCharacter);
			float fDeadTime = 0.0f;
			if(pathDraw.drawType == ePathDrawType.CUSTOM_MOVE_POSITION)
			{
				fDeadTime = 1.5f;
			}
			_ClearPathEffect(ref pathDraw, fDeadTime);
		}
	}

	public void ClearPathEffect(GameCharacter gameCharacter)
	{
		if(gameCharacter == null)
		{
			return;
		}
		stPathDrawInfo pathDraw = null;
		if(m_dicPathDraw.TryGetValue(gameCharacter, out pathDraw))
		{
			_ClearPathEffect(ref pathDraw);
		}
	}

	/// <summary>
	/// Walks the corners backwards from the destination. On each segment it places floor(length /
	/// 0.5) effects stepping toward the previous corner, with the very first one placed being the
	/// head marker. Example: corners (0,0,0) and (0,0,2) give length 2 and 4 steps. Step 1 is
	/// skipped on this last segment, leaving effects at z = 2, 1 and 0.5, each raised 0.2 and
	/// facing back toward the start. Segments shorter than 0.5 and paths with fewer than two
	/// corners get none.
	/// </summary>
	private void _MakePathEffect(ref stPathDrawInfo drawInfo, Vector3[] corners, bool bDoublePath = false)
	{
		GameObject pEffect = null;
		GameObject pHeadEffect = null; // 헤드 이펙트 추가
		if(drawInfo.drawType == ePathDrawType.TARGET_SELECT)
		{
			pEffect = BaseManager<MainCharacterController>.Instance.PREFAB_TARGET_PATH_EFFECT;
			pHeadEffect = BaseManager<MainCharacterController>.Instance.PREFAB_TARGET_PATH_POINT_EFFECT;
		}
		else
		{
			pEffect = BaseManager<MainCharacterController>.Instance.PREFAB_PATH_EFFECT;
			pHeadEffect = BaseManager<MainCharacterController>.Instance.PREFAB_PATH_POINT_EFFECT;
		}
		if(pEffect == null || pHeadEffect == null)
		{
			return;
		}
		bool bPointEffect = true;
		for(int i = corners.Length - 1; i > 0; --i)
		{
			Vector3 vecDir = corners[i] - corners[i-1];
			float fDist = vecDir.magnitude;
			vecDir.Normalize();
			int nLoopCount = (int)(fDist / 0.5f);
			for(int j = 0; j < nLoopCount; ++j)
			{
				// Because the head marker is placed at step 0 before this check, it always stays
				// at index 0 of the list, which _ClearPathEffect relies on.
				if(i == corners.Length - 1 && j == 1) continue; // 도착지점 파티클 몇개는 빼버린다.
				GameObject pNewEffect = null;
				if(bPointEffect)
				{
					pNewEffect = BaseManager<EffectPoolManager>.Instance.GetEffect(pHeadEffect, Vector3.zero, Quaternion.identity, false);
					bPointEffect = false;
				}
				else
				{
					pNewEffect = BaseManager<EffectPoolManager>.Instance.GetEffect(pEffect, Vector3.zero, Quaternion.identity, false);
				}
				// An empty pool stops drawing here, leaving the part of the trail already placed.
				if(pNewEffect == null)
				{
					return;
				}
				// 이펙트 프리팹에서 그냥 게임오브젝트의 레이어에 Effect 를 조정할 수만 있으면 이곳은 삭제해도 됨
				if(BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL == true)
				{
					if(BaseManager<BattleTutorialManager>.Instance.SHOW_CAMERA_BLACK_BRIGHT == true)
					{
						pNewEffect.layer = LayerMask.NameToLayer("Tutorial");
					}
					else
					{
						pNewEffect.layer = LayerMask.NameToLayer("Effect");
					}
				}
				Vector3 newPos = corners[i] - vecDir * 0.5f * j;
				newPos.y += 0.2f;
				pNewEffect.transform.position = newPos;
				pNewEffect.transform.forward = vecDir * -1f;

				if(bDoublePath == false)
				{
					drawInfo.listPathObject.Add(pNewEffect);
				}
				else
				{
					// The caller must have created listPathObject_2 first; _ClearSecondPathEffect
					// does so before every double-path call.
					drawInfo.listPathObject_2.Add(pNewEffect);
				}
			}
		}
	}

	/// <summary>
	/// Effects are released through their DeadTime component; objects without one are only dropped
	/// from the list. With a nonzero time, index 0 (the head marker) has its timer reset and set to
	/// that time so it stays visible.
	/// </summary>
	private void _ClearPathEffect(ref stPathDrawInfo drawInfo, float fPointEffectDeadTime = 0f)
	{
		if(drawInfo.listPathObject != null)
		{
			for(int i = 0; i < drawInfo.listPathObject.Count; ++i)
			{
				GameObject pGameObject = drawInfo.listPathObject[i];
				if(pGameObject == null)
				{
					continue;
				}
				DeadTime pDeadTime = pGameObject.GetComponent<DeadTime>();
				if(pDeadTime == null)
				{
					continue;
				}
				if(i == 0 && fPointEffectDeadTime != 0.0f)
				{
					pDeadTime.END = false;
					pDeadTime.ELAPSED_TIME = 0.0f;
					pDeadTime.SetDeadTime(fPointEffectDeadTime);
				}
				else
				{
					pDeadTime.DespawnEffect();
				}
			}
			drawInfo.listPathObject.Clear();
		}
		if(drawInfo.listPathObject_2 != null)
		{
			for(int i = 0; i < drawInfo.listPathObject_2.Count; ++i)
			{
				GameObject pGameObject = drawInfo.listPathObject_2[i];
				if(pGameObject == null)
				{
					continue;
				}
				DeadTime pDeadTime = pGameObject.GetComponent<DeadTime>();
				if(pDeadTime == null)
				{
					continue;
				}
				pDeadTime.DespawnEffect();
			}
			drawInfo.listPathObject_2.Clear();
		}
	}

	/// <summary>
	/// Creates the second list when it is missing, so later double-path drawing can add to it.
	/// </summary>
	private void _ClearSecondPathEffect(stPathDrawInfo drawInfo)
	{
		if(drawInfo.listPathObject_2 == null)
		{
			drawInfo.listPathObject_2 = new List<GameObject>();
			return;
		}
		for(int i = 0; i < drawInfo.listPathObject_2.Count; ++i)
		{
			GameObject pGameObject = drawInfo.listPathObject_2[i];
			if(pGameObject == null)
			{
				continue;
			}
			DeadTime pDeadTime = pGameObject.GetComponent<DeadTime>();
			if(pDeadTime == null)
			{
				continue;
			}
			pDeadTime.DespawnEffect();
		}
		drawInfo.listPathObject_2.Clear();
	}

	/// <summary>
	/// Nothing is redrawn while m_PauseUpdate is set.
	/// </summary>
	private void Update()
	{
		if(m_PauseUpdate)
		{
			return;
		}

		_UpdatePathEffect();
	}

	/// <summary>
	/// Keys are collected first because RemoveCharacter removes from the dictionary, which is not
	/// allowed during a foreach over it.
	/// </summary>
	public void ClearPath()
	{
		foreach(var Pair in m_dicPathDraw)
		{
			GameCharacter gameCharacter = Pair.Key;
			listDeleteTemp.Add(gameCharacter);
		}
		for(int i = 0; i < listDeleteTemp.Count; ++i)
		{
			GameCharacter gameCharacter = listDeleteTemp[i];
			RemoveCharacter(gameCharacter);
		}
		m_dicPathDraw.Clear();
	}

	private void _UpdatePathEffect()
	{
		m_fElapsedTime += Time.unscaledDeltaTime;
		// Using unscaled time keeps redraws going even when Time.timeScale is 0. At 60 fps this is
		// roughly every sixth frame.
		if(m_fElapsedTime < 0.1f) // 0.25 에서 0.1 로 앞당김. 동접이 많아질수록 끊기는 현상 있어서 개선요청
		{
			return;
		}
		m_fElapsedTime = 0.0f;

		listDeleteTemp.Clear();
		foreach(var Pair in m_dicPathDraw)
		{
			GameCharacter pGameCharacter = Pair.Key;
			stPathDrawInfo pDrawInfo = Pair.Value;
			// A null character or parent is skipped but kept in the dictionary.
			if(pGameCharacter == null || pGameCharacter.Parent == null)
			{
				continue;
			}
			HaObject pHaObject = pGameCharacter.Parent as HaObject;
			if(pHaObject == null)
			{
				listDeleteTemp.Add(pGameCharacter);
				continue;
			}
			if(pHaObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
			{
				listDeleteTemp.Add(pGameCharacter);
				continue;
			}
			if(pHaObject.AI == null)
			{
				listDeleteTemp.Add(pGameCharacter);
				continue;
			}
			if(pHaObject != null)
			{
				// The cast yields null when the custom data is missing or of another type, and a
				// null mode matches neither disabled value.
				eAIControlModeType? ControlMode = pHaObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI_CONTROL_MODE) as eAIControlModeType?;
				if(ControlMode == eAIControlModeType.E_AI_CONTROL_ALL_DISABLE || ControlMode == eAIControlModeType.E_AI_CONTROL_SKILL_DISABLE)
				{
					listDeleteTemp.Add(pGameCharacter);
					continue;
				}
			}
			if(pHaObject.AI.m_nReservationSkill != 0)
			{
				// 연출중인 방패병이 움직이는 현상 수정
				listDeleteTemp.Add(pGameCharacter);
				DebugCustom.Log("asdfawefasdfawefasdfawefawefawe", DebugColor.aqua);
				continue;
			}

			NavMeshMove pNavMeshMove = pHaObject.MOVE_COMPONENT as NavMeshMove;
			if(pNavMeshMove == null)
			{
				continue;
			}
			// Off the navmesh, the old trail is left as it is until the character is back on.
			if(pNavMeshMove.IsON() == false)
			{
				continue;
			}

			bool bMove = false;
			bool bMove_2 = false;
			Vector3 movePosition = Vector3.zero;
			Vector3 movePosition_2 = Vector3.zero;
			if(pDrawInfo != null)
			{
				switch(pDrawInfo.drawType)
				{
				case ePathDrawType.AI_MOVE_POSITION:
					// AI move paths are drawn only while the AI runs in joystick auto mode.
					bMove = pHaObject.AI.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK ? true : false;
					movePosition = pHaObject.AI.MovePosition;
					break;
				case ePathDrawType.CUSTOM_MOVE_POSITION:
					// Queued for removal, but the path is still redrawn this tick. The trail
					// disappears when the removal runs after the loop.
					if(Vector3.Distance(pDrawInfo.position, pGameCharacter.SelfTransform.position) < 0.5f) // 해당위치에 거의 도달을 했으면 패스파인딩 탈거 
					{
						if(listDeleteTemp.Contains(pGameCharacter) == false)
						{
							listDeleteTemp.Add(pGameCharacter);
						}
					}
					// A destination exactly at the origin counts as "none" and is not drawn.
					bMove = pDrawInfo.position != Vector3.zero;
					movePosition = pDrawInfo.position;
					break;
				case ePathDrawType.TARGET_SELECT:
					bMove = pDrawInfo.targetCharacter != null;
					// The fallback to the character's own position is never drawn, because bMove
					// is false in that case.
					movePosition = bMove ? (pDrawInfo.targetCharacter.SelfTransform == null ? Vector3.zero : pDrawInfo.targetCharacter.SelfTransform.position) : (pHaObject.SelfTransform == null ? Vector3.zero : pHaObject.SelfTransform.position);
					break;
				case ePathDrawType.TARGET_POSITION:
					bMove = pDrawInfo.position != Vector3.zero;
					movePosition = pDrawInfo.position;
					bMove_2 = pDrawInfo.position_2 != Vector3.zero;
					movePosition_2 = pDrawInfo.position_2;
					break;
				}
			}
			if(bMove == true)
			{
				// If no path is found, the previous trail stays as drawn.
				if(m_Path != null && pNavMeshMove.NAV_MESH_AGENT != null && pNavMeshMove.NAV_MESH_AGENT.CalculatePath(movePosition, m_Path))
				{
					_ClearPathEffect(ref pDrawInfo);
					_MakePathEffect(ref pDrawInfo, m_Path.corners);
				}
				if(bMove_2 == true)
				{
					if(m_Path_2 != null)
					{
						if(pNavMeshMove.NAV_MESH_AGENT == null) continue;
						// continue here only skips the second path, since nothing follows it in
						// the loop body.
						if(!pNavMeshMove.NAV_MESH_AGENT.CalculatePath(movePosition_2, m_Path_2)) continue;
						_ClearSecondPathEffect(pDrawInfo);
						_MakePathEffect(ref pDrawInfo, m_Path_2.corners, true);
					}
				}
			}
			else
			{
				// No destination clears the trail but keeps the character tracked.
				_ClearPathEffect(ref pDrawInfo);
			}
		}
		// Removals run after enumeration so the dictionary is not changed while it is being
		// iterated.
		for(int i = 0; i < listDeleteTemp.Count; ++i)
		{
			GameCharacter gameCharacter = listDeleteTemp[i];
			RemoveCharacter(gameCharacter);
		}
		listDeleteTemp.Clear();
	}
}
