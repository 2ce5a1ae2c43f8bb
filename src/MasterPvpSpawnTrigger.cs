/*
 * Prepares the player's side of a PvP stage. Each update first runs the positioning steps. Only
 * once the stage's start animation has completed does it tween the game GUI, run the enemy and
 * friendly init steps and return END, so it finishes on the first OK update after that flag is
 * set. Friendly work happens only for the self corps type and reads the sub slots of the first
 * explore-mode camp, looking up each slot's objects through the object manager. InitChar resets
 * each player-team object it gets by throwing a fixed run of events and by adjusting its agent and
 * animator.
 */
using UnityEngine;
using UnityEngine.AI;

public class MasterPvpSpawnTrigger : HavanaTrigger
{
	[SerializeField]
	public eCorpsPVPType m_CorpsType = eCorpsPVPType.CORPS_PVP_SELF;//Set In Unity

	bool m_bEnemiesPositioned;
	/// <summary>
	/// Set after the first full pass so later updates skip the camp lookup; nothing in this class
	/// clears it.
	/// </summary>
	bool m_bFriendliesPositioned;

	public override void InitTrigger ()
	{
	}

	public override eHavanaTriggerUpdateResult UpdateTrigger ()
	{
		eHavanaTriggerUpdateResult ret = base.UpdateTrigger();
		
		if( ret != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK )
		{
			return ret;
		}

		PositionEnemies ();
		PositionFriendlies ();

		// Until the start animation flag is set the trigger returns OK each update, so positioning
		// is retried, within its own guards, while init waits.
		if (!BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation)
		{
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
		}

		if (BaseManager<UIManager>.Instance.GAME_GUI != null)
		{
			BaseManager<UIManager>.Instance.GAME_GUI.StartTweenAlpha(0f, 1f, 1f, 0f, false);
		}

		InitEnemies ();
		InitFriendlies ();

		return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
	}

	private void InitChar( HaObject[] arrObjChar, eHavanaTeamType teamType)
	{
		if (arrObjChar == null)
			return;

		foreach (HaObject obj in arrObjChar)
		{
			// Objects of another team that share the same character data are left untouched.
			if( obj.TeamType != teamType)
				continue;

			BaseObject.ThrowObject(obj, eThrowEventType.E_THROW_EVENT_TYPE_INIT_HP, new stGetCustomData() );

			// One struct is reused for the enable and target events, so Temp_Bool1 is still false
			// when it is thrown again with a null Temp_Object1.
			stGetCustomData stTemp = new stGetCustomData();
			stTemp.Temp_Bool1 = false;
			BaseObject.ThrowObject(obj, eThrowEventType.E_THROW_EVENT_TYPE_ENABLE, stTemp);

			NavMeshAgent pAgent = obj.GetComponent<NavMeshAgent>();
			if( pAgent != null)
			{
				// Nothing in this method turns the agent back on.
				pAgent.enabled = false;
			}

			BaseObject.ThrowObject(obj, eThrowEventType.E_THROW_EVENT_TYPE_GAME_MODE, new stGetCustomData() );
			
			Animator pAnimator = obj.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR, null, null, null) as Animator;
			// The Animator comes from the object's custom data; State is set to 1 only when that
			// lookup returns an Animator.
			if( pAnimator != null)
			{
				pAnimator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), 1);
			}

			BaseObject.ThrowObject(obj, eThrowEventType.E_THROW_EVENT_TYPE_RENDER_ENABLE, new stGetCustomData() );
			
			stTemp.Temp_Object1 = null;
			BaseObject.ThrowObject(obj, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stTemp);
		}
	}

	void InitFriendlies()
	{
		// Any corps type other than self returns at once with no friendlies initialised.
		if (m_CorpsType != eCorpsPVPType.CORPS_PVP_SELF)
			return;
		
		// A null camp from this lookup ends the method before any slot is read.
		CampDataInfo campInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_EXPLORE_MODE_1, true);
		if (campInfo == null) 
		{
			return;
		}

		System.Collections.Generic.List<string> main = campInfo.GetMainCharacter();
		int[] arrSubSlot = campInfo.GetSubSlots();

		foreach( int nSubID in arrSubSlot)
		{
			// A slot value of 0 is skipped here, so no character data is fetched for it.
			if( nSubID == 0 )
				continue;

			CharacterInstanceData pData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(nSubID);
			HaObject[] arrObjChar = BaseManager<HaObjectManager>.Instance.GetObject(pData);

			InitChar(arrObjChar, eHavanaTeamType.E_TEAM_PLAYER);
		}
	}

	void InitEnemies()
	{
	}

	void PositionEnemies()
	{
	}

	void PositionFriendlies()
	{
		if (m_CorpsType != eCorpsPVPType.CORPS_PVP_SELF)
			return;

		if (m_bFriendliesPositioned)
			return;

		CampDataInfo campInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_EXPLORE_MODE_1, true);
		if (campInfo == null) 
		{
			return;
		}

		System.Collections.Generic.List<string> main = campInfo.GetMainCharacter();
		int[] arrSubSlot = campInfo.GetSubSlots();

		foreach( int nSubID in arrSubSlot)
		{
			// In positioning the skipped slot value is -1.
			if( nSubID == -1 )
				continue;

			CharacterInstanceData pData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(nSubID);
			HaObject[] arrObjChar = BaseManager<HaObjectManager>.Instance.GetObject(pData);
			foreach(HaObject Obj in arrObjChar)
			{
				if( Obj.TeamType != eHavanaTeamType.E_TEAM_PLAYER )
				{
					continue;
				}
			}
		}
		m_bFriendliesPositioned = true;
	}

	private Vector3 GetSpawnPos(int nTotalSubs, int nSubIndex)
	{
		SpawnEnd trSpawnEnd = gameObject.GetComponentInChildren<SpawnEnd>();
		// Without a SpawnEnd child every index gets this transform's own position.
		if( trSpawnEnd == null)
		{
			return transform.position;
		}

		float distanceBetweenTwoPos = Vector3.Distance(transform.position,	trSpawnEnd.gameObject.transform.position);
		// The segment from this transform to SpawnEnd is cut into nTotalSubs + 1 equal steps; with
		// 10 units and 4 subs each step is 2, so index 1 sits 2 units along and index 4 sits 8
		// units along, leaving both endpoints free.
		float distance = distanceBetweenTwoPos / (nTotalSubs + 1f );

		Vector3 dir = (trSpawnEnd.gameObject.transform.position) - (transform.position);
		// If SpawnEnd sits exactly on this transform the normalised direction is zero and every
		// index lands on this position.
		dir = Vector3.Normalize(dir);
		
		Vector3 vTempPos1 = dir * (distance * nSubIndex);
		Vector3 vTempPos2 = transform.position;
		
		Vector3 vPos = vTempPos1 + vTempPos2;
		
		return vPos;
	}
};
