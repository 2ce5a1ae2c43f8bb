/*
 * Reports the end of a goblin stage to the server and passes the rewards it returns to the result
 * UI. Awake stores the boss's remaining HP in the play-stage info, then starts ProcessResult.
 * ProcessResult waits one frame, restores normal time scale and calls SendResult. The server reply
 * comes back through PacketComplete, which reads the damage and time rewards, handles a failed
 * stage and then hands over to the base handler.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class GameResult_Goblin_EventHandler : GameResult_Base_EventHandler
{
    protected override void Awake()
    {
        base.Awake();
        BaseObject goblinMonster = BaseManager<HaObjectManager>.Instance.GetBossMonster();
        // HP is only recorded when the boss has a parent object. The value is read as an int and
        // stored as a float.
        if (null != goblinMonster && null != goblinMonster.Parent)
        {
            HaObject _object = goblinMonster.Parent as HaObject;
            float cur_hp = _object.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);
            BaseManager<UserManager>.Instance.PlayStageInfo.SetEndGoblinHP(cur_hp);
        }
        else if ((null != BaseManager<UserManager>.Instance.PlayStageInfo) && (BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear))
        {
            BaseManager<UserManager>.Instance.PlayStageInfo.SetEndGoblinHP(0.0f);
        }
        StartCoroutine(ProcessResult());
    }

    protected override IEnumerator ProcessResult()
    {
        yield return null;

        BaseManager<OptionManager>.Instance.SetTimeScale(1.0f);
        BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL = false;

        SendResult();
    }

    public override void SendResult()
    {
        BaseManager<NetworkManager>.Instance.IsOKDisPopup = true;
        // The reply callback is passed by its string name, so renaming the PacketComplete override
        // stops the reply from being handled.
        BaseManager<NetworkManager>.Instance.SendGoblinGameEnd(BaseManager<UserManager>.Instance.PlayStageInfo, this, "PacketComplete");
    }

    public void SetGoblinRewardInfo(int nDamageReward, int nTimeReward)
    {
        // Rewards reach the UI only when the attached result UI is the goblin variant. Any other
        // UI silently drops them.
        UI_GameResult_Goblin_EventHandler eventHandler = m_ResultEventHandler as UI_GameResult_Goblin_EventHandler;
        if(eventHandler != null)
        {
            eventHandler.SetGoblinRewardInfo(nDamageReward, nTimeReward);
        }
    }
    public override void PacketComplete(object recvBody)
    {
        JSONObject jsonObj = recvBody as JSONObject;
        // A reply that is not a JSONObject returns here, so base.PacketComplete is skipped as
        // well.
        if (null == jsonObj)
            return;

        int nDamageReward = JSONDataStruct.GetDataInt(jsonObj, "DAMAGE_REWARD");
        int nTimeReward = JSONDataStruct.GetDataInt(jsonObj, "TIME_REWARD");

        SetGoblinRewardInfo(nDamageReward, nTimeReward);

        // On a failed stage, repeat battle is notified and the in-game GUI is hidden before the
        // base handler runs.
        if (false == m_bStageClear)
        {
            if(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null)
            {
                RepeatBattle.NoticeStageFailed(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE);
            }

            if(BaseManager<UIManager>.Instance.GAME_GUI != null)
            {
                BaseManager<UIManager>.Instance.GAME_GUI.gameObject.SetActive(false);
            }
        }

        base.PacketComplete(recvBody);
    }
}
