/*
 * Decides each frame, through UpdateTrigger, whether a trigger may act, and chains triggers
 * together by setting Call on other triggers. UpdateTrigger first advances the timed entries in
 * m_ListCallTrigger, then adds DELTA_TIME to StartElapsedTime, tests Condition() for the
 * InvokeType, and finally checks PlayType timing in PlayCheck. CompleteTrigger passes control on
 * once m_PlayCount reaches zero, calling linked triggers or arming their countdowns.
 * OnTriggerEnter raises Collision when the main player-team object enters. Start registers the
 * trigger with TriggerManager, and DELTA_TIME must be assigned from outside before each update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HavanaTrigger : BaseObject
{	
    /// <summary>
    /// One link to another trigger: m_CallType picks when m_CallTrigger gets Call set, m_fTime is
    /// the delay for the timed types, m_bCall records that the call has fired, and m_fRestTime
    /// counts down from m_fTime, with -1 meaning the countdown has not started.
    /// </summary>
    [System.Serializable]
	public class CallTriggerData
	{
        public eHavanaTriggerCallType	m_CallType;
        public HavanaTrigger			m_CallTrigger;
		public float					m_fTime;
		public bool						m_bCall;
		public float					m_fRestTime = -1f;
	}
	
	#region Inspector Infomation
	[SerializeField] public bool			m_AutoDeleteChildTriggerIgnore = false;
	[SerializeField] public bool			m_AutoDelete = true;
	[SerializeField] public bool			m_SaveObject = false;
	
	[SerializeField] public eHavanaTriggerPlayType	PlayType = eHavanaTriggerPlayType.E_HAVANA_TRIGGER_PLAY_ONCE;				// PlayData1, 2, 3
	[SerializeField] public float					PlayData1 = 0f;															// 동작 딜레이(Play Time), Count 간 시간
	[SerializeField] public int						PlayData2;																// 동작 반복 수
	[SerializeField] public float					PlayData3 = 0f;															// 사용 안함.
	/// <summary>
	/// Remaining plays, loaded from PlayData2 by ValueInit and lowered by PlayDataDecrease;
	/// EndCheck and CompleteTrigger compare it with zero.
	/// </summary>
	public int										m_PlayCount;
	
	[SerializeField] public eHavanaTriggerInvokeType		InvokeType;											// InvokeData1, 2, 3
	[SerializeField] public float					InvokeData1 = 0f;														// 동작시간
	[SerializeField] public HaObject				InvokeData2 = null;														// 타겟몬스터
	[SerializeField] public HavanaTrigger			InvokeData3 = null;														// 몬스터 스폰그룹 트리거
	/// <summary>
	/// The monster-HP invoke types read HP from this object, not from InvokeData2, and act only
	/// when both are set; being non-serialized, it has to be assigned at runtime.
	/// </summary>
	[System.NonSerialized]public HaObject			InvokeCloneData = null;													//타겟몬스터 복사본
	#endregion
	
	#region 저장되지 않는 Data
	
	[SerializeField] public List<CallTriggerData>	m_ListCallTrigger = new List<CallTriggerData>();
	
	/// <summary>
	/// Frame step for every timer here (start, play and call countdowns); it is assigned from
	/// outside rather than read from Time.
	/// </summary>
	public float	DELTA_TIME		{ get; set; }
	public float	UNSCALE_DELTA_TIME;

	bool			m_bRunCallTime	= false;
	/// <summary>
	/// Only while this is true does UpdateTrigger advance the timed call entries; LineUpTrigger
	/// sets it when its action starts.
	/// </summary>
	protected bool	RunCallTime		{ get { return m_bRunCallTime; } set { m_bRunCallTime = value; } }

    public string   Trigger_Name     { get; set; }
    /// <summary>
    /// When set, UpdateTrigger returns END before any other check.
    /// </summary>
    public bool     ForceEnd        { get; set; }
    /// <summary>
    /// For a network trigger on a client that is not the host, Condition returns this flag instead
    /// of evaluating InvokeType.
    /// </summary>
    public bool     NetworkCall     { get; set; }

	#endregion
	
	#region Play, Invoke Check Data
	public bool		Pause				{ get; set; }	// 막는 Flag.(다른 트리거들 종료 후 사용되는 트리거용)
	public bool		Collision			{ get; set; }	// 충돌 체크 Flag
	
	// Call
	bool			bCall				= false;
	public bool		Call				{ get { return bCall; } set { bCall = value; } }
	/// <summary>
	/// Set by CompleteTrigger when a COMPLETE_TIME entry exists; until then, those entries do not
	/// count down.
	/// </summary>
	public bool		CompleteTimeCall	{ get; set; }
	/// <summary>
	/// Latched: once an HP check passes it stays true until ValueInit or InitTrigger, even if HP
	/// rises again.
	/// </summary>
	public bool		CallMonsterHP		{ get; set; }
	public bool		CallSpawnGroupHP	{ get; set; }
	/// <summary>
	/// Set by WaitMode; UpdateTrigger holds on pending timed entries only while this is true.
	/// </summary>
	public bool		Wait				{ get; set; }			// trigger 작동중 Wait 완료
	float			m_fStartElapsedTime = 0f;
	/// <summary>
	/// Grows by DELTA_TIME on each update that passes ForceEnd and the call wait; CALL_OR_TIME
	/// compares it with InvokeData1, and InfinityTrigger rewrites it to bring spawns forward.
	/// </summary>
	public float	StartElapsedTime	{ get { return m_fStartElapsedTime; } set { m_fStartElapsedTime = value; } }
	float			m_fPlayElapsedTime	= 0;
	public float	PlayElapsedTime		{ get { return m_fPlayElapsedTime; } set { m_fPlayElapsedTime = value; } }
	public float	MonsterHP			{ get; set; }
	
	/// <summary>
	/// CompleteTrigger skips PLAY_ONCE targets that already have this set, and clears it on each
	/// target it calls or arms.
	/// </summary>
	public bool		EventComplete		{ get; set; }

	#endregion

    /// <summary>
    /// Subclasses returning true make Condition defer to NetworkCall on non-host clients.
    /// </summary>
    public virtual bool IsNetworkTrigger()
    {
        return false;
    }
	
	/// <summary>
	/// Unlike InitTrigger, this also reloads m_PlayCount from PlayData2, so it starts a fresh run
	/// rather than resetting between plays.
	/// </summary>
	public virtual void ValueInit()
	{
		m_PlayCount = PlayData2;
		Collision = false;
		CallMonsterHP = false;
		Call = false;
        NetworkCall = false;
		CallSpawnGroupHP = false;
		EventComplete = false;
	}
	
	public virtual void InitTrigger()
	{
		Collision = false;
		Call = false;
		CallMonsterHP = false;
        NetworkCall = false;
		CallSpawnGroupHP = false;
		EventComplete = false;
	}
	
	void Start()
	{
        InitStart();
        
	}

    public void InitStart()
    {
        // Vector3.ToString("F1") gives a name like "(12.3, 0.0, -4.5)", so the name comes from the
        // trigger's world position at start.
        string vec3 = SelfTransform.position.ToString("F1");

       
        Trigger_Name = vec3;

        // Without a TriggerManager instance at this point, the trigger is not registered.
        if(BaseManager<TriggerManager>.Instance != null)
        {
            BaseManager<TriggerManager>.Instance.AddTrigger(this);
        }

		// Clears every m_bCall so each call link can fire again.
		InitCallTrigger();
    }
	
	public virtual eHavanaTriggerMode	GetTriggerMode()	{ return eHavanaTriggerMode.E_HAVANA_TRIGGER_MODE_NONE; 	}

	public virtual eHavanaTriggerType	GetTriggerType()	{ return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_NONE;	}
	
	public override eObjectType	GetObjectType() { return eObjectType.E_OBJECT_TYPE_TRIGGER; }
	
	/// <summary>
	/// Returns whether the invoke rule is met this frame; HP and spawn-group checks also latch
	/// their flags as a side effect.
	/// </summary>
	public virtual bool Condition()
	{
        bool bNetworkCondition = true;
        if(IsNetworkTrigger() && !BaseManager<UserManager>.Instance.SelfHost)
        {
            bNetworkCondition = false;
        }

        if(bNetworkCondition)
        {
            switch(InvokeType)
            {
                case eHavanaTriggerInvokeType.E_HAVANA_TRIGGER_INVOKE_CALL:
                    return Call;
                case eHavanaTriggerInvokeType.E_HAVANA_TRIGGER_INVOKE_CALL_AND_COLLISION:
                    return Call && Collision;
                case eHavanaTriggerInvokeType.E_HAVANA_TRIGGER_INVOKE_CALL_OR_COLLISION:
                    return Call || Collision;
                case eHavanaTriggerInvokeType.E_HAVANA_TRIGGER_INVOKE_CALL_OR_TIME:
                    // With InvokeData1 = 3, this passes on the first update where StartElapsedTime
                    // exceeds 3, even if no one set Call.
                    if(StartElapsedTime > InvokeData1)
                    {
                        return true;
                    }
                    return Call;
                case eHavanaTriggerInvokeType.E_HAVANA_TRIGGER_INVOKE_COLLISION:
                    return Collision;
                case eHavanaTriggerInvokeType.E_HAVANA_TRIGGER_INVOKE_IMMEDIATELY:
                    return true;
                case eHavanaTriggerInvokeType.E_HAVANA_TRIGGER_INVOKE_MONSTER_HP:
                    if(InvokeData2 != null && InvokeCloneData != null)
                    {
                        stGetCustomData kValtHp = new stGetCustomData();
                        int? nCurrentHp = InvokeCloneData.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, kValtHp);
                        int? nMaxHp = InvokeCloneData.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, kValtHp);
                        // InvokeData1 is compared with a fraction of max HP: 300 of 1000 gives
                        // 0.3, which meets a threshold of 0.3.
                        if(nCurrentHp != null && nMaxHp != null && (float)nCurrentHp.Value / (float)nMaxHp.Value <= InvokeData1)
                        {
                            CallMonsterHP = true;
                        }
                    }
                    return CallMonsterHP;
                case eHavanaTriggerInvokeType.E_HAVANA_TRIGGER_INVOKE_SPAWN_GROUP_HP:
                    // Without a spawn group trigger the condition counts as met at once; the base
                    // GetSpawnCharacterPer returns 1.0, so only overriding triggers can lower the
                    // ratio.
                    if(InvokeData3 == null)
                    {
                        CallSpawnGroupHP = true;
                    }
                    else
                    {
                        float fSpawnCharacterPer = InvokeData3.GetSpawnCharacterPer();
                        if(fSpawnCharacterPer <= InvokeData1)
                        {
                            CallSpawnGroupHP = true;
                        }
                    }
                    return CallSpawnGroupHP;
                case eHavanaTriggerInvokeType.E_HAVANA_TRIGGER_INVOKE_CALL_OR_SPAWN_GROUP_HP:
                    if(InvokeData3 == null)
                    {
                        CallSpawnGroupHP = true;
                    }
                    else
                    {
                        float fSpawnCharacterPer = InvokeData3.GetSpawnCharacterPer();
                        if(fSpawnCharacterPer <= InvokeData1)
                        {
                            CallSpawnGroupHP = true;
                        }
                    }
                    return Call || CallSpawnGroupHP;
                case eHavanaTriggerInvokeType.E_HAVANA_TRIGGER_INVOKE_CALL_OR_MONSTER_HP:
                    if(InvokeData2 != null && InvokeCloneData != null)
                    {
                        stGetCustomData kValtHp = new stGetCustomData();
                        int? nCurrentHp = InvokeCloneData.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, kValtHp);
                        int? nMaxHp = InvokeCloneData.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, kValtHp);
                        if(nCurrentHp != null && nMaxHp != null && (float)nCurrentHp.Value / (float)nMaxHp.Value <= InvokeData1)
                        {
                            CallMonsterHP = true;
                        }
                    }
                    return Call || CallMonsterHP;
                case eHavanaTriggerInvokeType.E_HAVANA_TRIGGER_INVOKE_MOVIE_CALL:
                    // Passes only while a movie callback is assigned; EndTriggerCallBackOnce
                    // clears it again.
                    if(m_EndTriggerCallBackOnce != null)
                    {
                        return true;
                    }
                    return false;
            }
        }
        else
        {
            return NetworkCall;
        }

		// Invoke types not listed in the switch never pass.
		return false;
	}
	
	/// <summary>
	/// Order matters: ForceEnd, then call timers, then the start timer, then Condition, then
	/// PlayCheck, so StartElapsedTime does not advance while the trigger is held in WAIT by pending
	/// calls.
	/// </summary>
	public virtual eHavanaTriggerUpdateResult	UpdateTrigger()
	{
        if(ForceEnd)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
        }

		if(RunCallTime)
		{				
			int nWaitCount = 0;
			foreach(CallTriggerData trigger in m_ListCallTrigger)
			{
				if(trigger == null)
					continue;
				if(trigger.m_CallTrigger == null )
					continue;
				
				nWaitCount += UpdateCallTriggerData(trigger);
			}
			// An entry that fires during this loop returns 0, so the update in which the last
			// countdown ends goes on without waiting.
			if(Wait == true && nWaitCount > 0)
			{
				return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
			}
		}
		
		
		// Advanced before Condition so that CALL_OR_TIME sees this frame's time.
		StartElapsedTime += DELTA_TIME ;
		
		if(Condition() == false)
		{
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_CONDITION_FALSE;
		}
		
		if(PlayCheck() == false)
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
		
		return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
	}
	
	/// <summary>
	/// For COUNT_TIME and LOOP_TIME, holds until PlayElapsedTime reaches PlayData1: with PlayData1
	/// = 2 and DELTA_TIME = 0.5 it returns false at 0.5, 1.0 and 1.5 and true at 2.0.
	/// </summary>
	bool PlayCheck()
	{
		PlayElapsedTime += DELTA_TIME ;
		
		switch(PlayType)
		{
		case eHavanaTriggerPlayType.E_HAVANA_TRIGGER_PLAY_ONCE:
			return true;
		case eHavanaTriggerPlayType.E_HAVANA_TIRGGER_PLAY_COUNT_TIME:
		case eHavanaTriggerPlayType.E_HAVANA_TRIGGER_PLAY_LOOP_TIME:
			if(PlayElapsedTime < PlayData1)
				return false;
			else
				return true;
		}

		return true;
	}
	
	/// <summary>
	/// Returns 1 while a timed entry is still pending and 0 once it has fired; COMPLETE entries are
	/// handled by CompleteTrigger. With m_fTime = 1.5 and DELTA_TIME = 0.5, the rest time goes 1.0
	/// and 0.5 (pending), then 0.0, when the target's Call is set.
	/// </summary>
	int UpdateCallTriggerData(CallTriggerData triggerData)
	{
		if(triggerData == null)
			return 0;

		if(triggerData.m_CallType == eHavanaTriggerCallType.E_HAVANA_TRIGGER_CALL_COMPLETE)
			return 0;
				
		switch(triggerData.m_CallType)
		{
		case eHavanaTriggerCallType.E_HAVANA_TRIGGER_CALL_TIME:
			if(triggerData.m_fRestTime == -1f)
			{
				// The -1 sentinel loads the delay on first use, so an entry counts down from
				// m_fTime.
				triggerData.m_fRestTime = triggerData.m_fTime;
			}
			triggerData.m_fRestTime -= DELTA_TIME;
			
			if(triggerData.m_fRestTime <= 0f && false == triggerData.m_bCall)
			{
				if(triggerData.m_CallTrigger != null)
				{
					triggerData.m_CallTrigger.Call = true;
				}
				triggerData.m_bCall = true;
			}
			else if(triggerData.m_bCall == false)
			{
				return 1;
			}
			break;
		case eHavanaTriggerCallType.E_HAVANA_TRIGGER_CALL_COMPLETE_TIME:
			// Before CompleteTrigger arms CompleteTimeCall, the entry counts as pending, so Wait
			// can hold the trigger.
			if(CompleteTimeCall == true)
			{
				if(triggerData.m_fRestTime == -1f)
				{
					triggerData.m_fRestTime = triggerData.m_fTime;
				}
				
				triggerData.m_fRestTime -= DELTA_TIME;
				
				if(triggerData.m_fRestTime <= 0f && false == triggerData.m_bCall)
				{
					if(triggerData.m_CallTrigger != null)
					{
						triggerData.m_CallTrigger.Call = true;
					}
					triggerData.m_bCall = true;
				}
				else if(triggerData.m_bCall == false)
				{
					return 1;
				}
			}
			else
			{
				return 1;
			}
			
			break;
		}

		return 0;
	}
	
	public virtual void	DestroyTrigger()
	{
		InitCallTrigger();
	}
	
	/// <summary>
	/// Clamped so that repeated completion cannot push the count below zero.
	/// </summary>
	public void PlayDataDecrease()
	{
		m_PlayCount--;
		if(m_PlayCount < 0)
			m_PlayCount = 0;
	}
	
	/// <summary>
	/// Resets per-play flags and, only once m_PlayCount is zero, passes control on. COMPLETE
	/// targets get Call at once, unless they are PLAY_ONCE and already completed or PLAY_COUNT with
	/// no plays left; COMPLETE_TIME entries only start their countdown.
	/// </summary>
	public void CompleteTrigger()
	{
		InitTrigger();
		
		if(m_PlayCount == 0)
		{
			foreach(CallTriggerData cData in m_ListCallTrigger)
			{
				if(cData.m_CallTrigger == null)
					continue;
					
				if(cData.m_CallType == eHavanaTriggerCallType.E_HAVANA_TRIGGER_CALL_COMPLETE)					// 실행
				{
					if(cData.m_CallTrigger.PlayType == eHavanaTriggerPlayType.E_HAVANA_TRIGGER_PLAY_ONCE && cData.m_CallTrigger.EventComplete == true)
					{
						continue;
					}
					
					if(cData.m_CallTrigger.PlayType == eHavanaTriggerPlayType.E_HAVANA_TRIGGER_PLAY_COUNT &&
						cData.m_CallTrigger.m_PlayCount == 0)
					{
						continue;
					}
					
					cData.m_CallTrigger.Call = true;
					cData.m_CallTrigger.EventComplete = false;
				}
				else if(cData.m_CallType == eHavanaTriggerCallType.E_HAVANA_TRIGGER_CALL_COMPLETE_TIME)
				{
					CompleteTimeCall = true;
					cData.m_CallTrigger.EventComplete = false;
				}
			}
			
			// One immediate pass, so an entry with m_fTime = 0 fires within this call instead of
			// on the next update.
			if(RunCallTime)
			{
				int nWaitCount = 0;
				foreach(CallTriggerData trigger in m_ListCallTrigger)
				{
					nWaitCount += UpdateCallTriggerData(trigger);
				}
			}
		}
	}
	
	/// <summary>
	/// Reports whether any timed entry with a target has not fired yet, and sets Wait when one is
	/// found.
	/// </summary>
	public bool	WaitMode()
	{
		CallTriggerData trigger = null;
		for(int i = 0; i < m_ListCallTrigger.Count; i++)
		{
			trigger = m_ListCallTrigger[i];
			if(trigger.m_CallTrigger == null)
				continue;

			if(trigger.m_CallType == eHavanaTriggerCallType.E_HAVANA_TRIGGER_CALL_TIME ||
			   trigger.m_CallType == eHavanaTriggerCallType.E_HAVANA_TRIGGER_CALL_COMPLETE_TIME)
			{
				if(trigger.m_bCall == false)
				{
					Wait = true;
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// COUNT and COUNT_TIME end once m_PlayCount is zero, LOOP_TIME never ends here, and every
	/// other type, PLAY_ONCE included, ends after one play.
	/// </summary>
	public bool EndCheck()
	{
		switch(PlayType)
		{
			case eHavanaTriggerPlayType.E_HAVANA_TRIGGER_PLAY_COUNT:
			case eHavanaTriggerPlayType.E_HAVANA_TIRGGER_PLAY_COUNT_TIME:
				if(m_PlayCount <= 0)
					return true;
				else
					return false;
			case eHavanaTriggerPlayType.E_HAVANA_TRIGGER_PLAY_LOOP_TIME:
				return false;
		}
		
		return true;
	}
	
	void InitCallTrigger()
	{
		foreach(CallTriggerData trigger in m_ListCallTrigger)
		{
			trigger.m_bCall = false;
		}
	}
	
	/// <summary>
	/// Unity physics callback; Collision latches and stays set until ValueInit or InitTrigger, and
	/// entries are ignored while TriggerManager sets IGNORE_TRIGGER_COLLISION.
	/// </summary>
	protected virtual void OnTriggerEnter(Collider collider)
	{
		if(Collision == true)
			return;
			
		if(BaseManager<TriggerManager>.Instance.IGNORE_TRIGGER_COLLISION == true)
		{
			return;
		}

		BaseObject obj = collider.gameObject.GetComponent<BaseObject>();
		if(obj != null && obj.GetObjectType() == eObjectType.E_OBJECT_TYPE_HA_OBJECT)
		{
			HaObject haObj = obj as HaObject;
			if(haObj == null)
			{
				return;
			}
	
			// The `as` cast yields null when the team data is missing or of another type, and that
			// case is skipped.
			eHavanaTeamType? teamType = haObj.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM) as eHavanaTeamType?;
			if(teamType != null)
			{
				if(teamType == eHavanaTeamType.E_TEAM_PLAYER)
				{
					// A player object counts if it is the main instance or has no instance data at
					// all.
					if(haObj.InstanceData != null && haObj.InstanceData.IsMain == true)
					{
						Collision = true;
					}
					else if(haObj.InstanceData == null)
					{
						Collision = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Fraction used by SPAWN_GROUP_HP; the base returns 1.0 so that subclasses can report lower
	/// values.
	/// </summary>
	public virtual float GetSpawnCharacterPer()
	{
		return 1.0f;
	}
	
#region Movie &  MovieTrigger
	[HideInInspector]
	public Action m_EndTriggerCallBackOnce = null;
	
	/// <summary>
	/// Runs the callback at most once: it is cleared and the trigger unregistered, so a second call
	/// does nothing.
	/// </summary>
	public void EndTriggerCallBackOnce()
	{
		if(m_EndTriggerCallBackOnce != null)
		{
			m_EndTriggerCallBackOnce();
			
			m_EndTriggerCallBackOnce = null;		
			BaseManager<TriggerManager>.Instance.RemoveTrigger(this);
		}
	}
#endregion
}
