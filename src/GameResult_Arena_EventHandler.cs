/*
 * Runs the result screen after an arena battle. Awake captures the rival's ArenaUUID and starts
 * ProcessResult, which waits one frame, resets the time scale and then sends the battle end with
 * SUCCESS or FAILED taken from the stage clear flag. The server reply reaches PacketComplete. A
 * success or arena-reset-time result goes to the base class, which shows victory or lose. Any
 * other result is logged, and OnClickExit runs two seconds later. Retry and exit both tear down
 * pooled battle objects, then pick the next mode-list state from the last packet result.
 */
using System.Collections;
using UnityEngine;

public class GameResult_Arena_EventHandler : GameResult_Base_EventHandler
{
    /// <summary>
    /// Stays empty when there is no battle target at Awake. OnClickRetry passes this copy, not a
    /// fresh read, to the deck setting state.
    /// </summary>
    private string strenemyNickname = string.Empty;

    protected override void Awake()
    {
        base.Awake();
        ArenaInstanceManager arenaInstance = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance;
        if(arenaInstance.BattleTarget != null)
        {
            strenemyNickname = arenaInstance.BattleTarget.ArenaUUID;    
        }
        // Sending runs inside a coroutine so that it happens after one frame has passed.
        StartCoroutine(ProcessResult());
    }

    protected override IEnumerator ProcessResult()
    {
        yield return null;
        // Restores the normal speed of 1 and turns TIME_SCALE_CONTROL off before the result is
        // sent.
        BaseManager<OptionManager>.Instance.SetTimeScale(1f, true);
        BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL = false;

        SendResult();
    }

    /// <summary>
    /// 결과 패킷 전송
    /// </summary>
    public override void SendResult()
    {
        BaseManager<NetworkManager>.Instance.IsOKDisPopup = true;

        eArenaBattleResult arenaBattleResult = eArenaBattleResult.NONE;
        string battleRivalUUID = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.GetBattleTargetUUID();

        // With no rival UUID the method returns before sending, so PacketComplete is never called
        // and the result type is not set on this path.
        if (string.IsNullOrEmpty(battleRivalUUID))
        {
            return;
        }

        if (BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear)
        {
            arenaBattleResult = eArenaBattleResult.SUCCESS;
        }
        else
        {
            arenaBattleResult = eArenaBattleResult.FAILED;
        }
        if (arenaBattleResult == eArenaBattleResult.NONE)
        {
            return;
        }

        if (string.IsNullOrEmpty(battleRivalUUID))
        {
            return;
        }

        // PacketComplete is registered as the reply callback.
        BaseManager<NetworkManager>.Instance.SendArenaBattleEnd(battleRivalUUID, arenaBattleResult, new OnCBMethod(this.PacketComplete));
    }
    public override void PacketComplete(object recvBody)
    {
        // An arena reset time counts like success here, so the victory or lose UI is still shown.
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED
            || BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_ARENA_RESET_TIME)
        {
            base.PacketComplete(recvBody);
        }
        else
        {
            Debug.ForceLogError(string.Format("ARENA_BATTLE_COMPLETE] packet = {0}", BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult));

            // OnClickExit is invoked by name after 2 seconds. Because LastPacketResult is not a
            // success, it sends the player to the plain mode list.
            Invoke("OnClickExit", 2);
        }
    }

    public override void OnClickRetry()
    {
        // The object is destroyed first, then skill, board and effect pools, monsters, skills,
        // paths and triggers are cleared in that order.
        Destroy(gameObject);
        BaseManager<SkillManager>.Instance.AllDespawnPoolData();
        BaseManager<BoardManager>.Instance.AllDespawnPoolData();
        BaseManager<EffectPoolManager>.Instance.AllDespawnData();
        BaseManager<HaObjectManager>.Instance.ClearMonsters();
        BaseManager<SkillManager>.Instance.ClearSkill();
        BaseManager<PathManager>.Instance.ClearPath();
        BaseManager<TriggerManager>.Instance.RemoveTriggerAll();
        // On success the player goes to PVP deck setting with the same stage template and the
        // rival UUID saved in Awake. A reset time leads to the plain mode list, and any other
        // result changes no state.
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            StageBaseTemplateData stageInfo = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;

            string enemyNickname = strenemyNickname;                                
            BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, eModeListParamType.PVP_DECKSETTING, stageInfo, enemyNickname);
        }
        else if(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_ARENA_RESET_TIME)
        {
            BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_MODE_LIST);
        }

    }

    public override void OnClickExit()
    {
        Destroy(gameObject);
        BaseManager<SkillManager>.Instance.AllDespawnPoolData();
        BaseManager<BoardManager>.Instance.AllDespawnPoolData();
        BaseManager<EffectPoolManager>.Instance.AllDespawnData();
        BaseManager<HaObjectManager>.Instance.ClearMonsters();
        BaseManager<SkillManager>.Instance.ClearSkill();
        BaseManager<PathManager>.Instance.ClearPath();
        BaseManager<TriggerManager>.Instance.RemoveTriggerAll();
        // Unlike retry, any non-success result goes to the plain mode list.
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            StageBaseTemplateData stageInfo = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
            BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, eModeListParamType.PVP_MODE, stageInfo);
        }
        else
        {
            BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_MODE_LIST);
        }
    }


}
