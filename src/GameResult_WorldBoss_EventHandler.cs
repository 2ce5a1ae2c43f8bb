/*
 * Ends a world boss battle and reports it to the server in either normal or infinity mode, chosen
 * by a serialized field. Awake stores the boss's remaining HP as a percentage and the
 * sub-character end state in the world boss manager, and sets the clear flag. It then starts
 * ProcessResult, which restores time scale and waits for the end of the frame before SendResult.
 * SendResult reads those stored values back to build the mode-specific end packet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class GameResult_WorldBoss_EventHandler : GameResult_Base_EventHandler
{
    /// <summary>
    /// Chosen in the inspector. It decides both how Awake works out the clear state and which end
    /// packet SendResult sends.
    /// </summary>
    [Header("[WorldBoss Type]")]
    [SerializeField] private eWorldBossStageType m_WorldBossType;

    protected override void Awake()
    {
        base.Awake();
        if(m_WorldBossType == eWorldBossStageType.E_WORLDBOSS_STAGETYPE_NORMAL)
        {
            BaseObject worldboss = BaseManager<HaObjectManager>.Instance.GetWorldBossMonster();
            if(null != worldboss && worldboss.Parent != null)
            {
                HaObject _object = worldboss.Parent as HaObject;
                if(_object != null)
                {
                    float max_hp = _object.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);
                    float cur_hp = _object.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);

                    // Zero remaining HP counts as a clear, so both the handler's flag and the
                    // play-stage info are set.
                    if(cur_hp == 0.0f)
                    {
                        m_bStageClear = BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear = true;
                    }

                    // HP is stored as a percentage. For example, 2500 of 10000 gives 25.0. A max
                    // HP of zero stores 0 and avoids a division by zero.
                    if (max_hp != 0.0f)
                    {
                        BaseManager<WorldBossManager>.Instance.WorldBossCurrentHPRatio = (cur_hp / max_hp) * 100.0f;
                    }
                    else
                    {
                        BaseManager<WorldBossManager>.Instance.WorldBossCurrentHPRatio = 0.0f;
                    }
                }
            }
        }
        else
        {
            // Any mode other than normal is always treated as cleared.
            m_bStageClear = BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear = true;
        }

        // Stored for every mode. Only the normal-mode packet sends it.
        BaseManager<WorldBossManager>.Instance.WorldBossOnceSubCharacterHPState = BaseManager<HaObjectManager>.Instance.GetWorldBossSubCharacterEndState();

        StartCoroutine(ProcessResult());
    }

    protected override IEnumerator ProcessResult()
    {
        yield return null;
       
        BaseManager<OptionManager>.Instance.SetTimeScale(1.0f);
        BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL = false;

        // Waits until the end of the frame after time scale is restored, and only then sends the
        // result.
        yield return new WaitForEndOfFrame();
        SendResult();
    }

    public override void SendResult()
    {
        BaseManager<NetworkManager>.Instance.IsOKDisPopup = true;

        if(m_WorldBossType == eWorldBossStageType.E_WORLDBOSS_STAGETYPE_NORMAL)
        {
            float fHP = BaseManager<WorldBossManager>.Instance.WorldBossCurrentHPRatio;

            // The reply is passed as a delegate here, not by name as in the other result handlers.
            BaseManager<NetworkManager>.Instance.SendWorldBossNormalModeEnd(BaseManager<UserManager>.Instance.PlayStageInfo, 0, fHP, BaseManager<WorldBossManager>.Instance.WorldBossOnceSubCharacterHPState, PacketComplete);
        }
        else if(m_WorldBossType == eWorldBossStageType.E_WORLDBOSS_STAGETYPE_INFINITY)
        {
            int nGradeID = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.GRADE_ID;
            int nWaveCount = BaseManager<UserManager>.Instance.PlayStageInfo.m_nWorldBossInfinity_WaveCount;
            float fHP = BaseManager<WorldBossManager>.Instance.WorldBossCurrentHPRatio;
            int nEpisodeID = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.EPISODE_ID;
            
            // Infinity mode also sends the damage ratio held by the world boss manager. A mode
            // matching neither branch sends nothing.
            BaseManager<NetworkManager>.Instance.SendWorldBossInfinityModeEnd(nGradeID, nEpisodeID, nWaveCount, BaseManager<WorldBossManager>.Instance.WorldBossInfinityDamageRatio, fHP, null, PacketComplete);
        }
    }
}
