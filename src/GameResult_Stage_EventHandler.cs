/*
 * Drives the result flow for regular stages: it sets up the star/key info UI, then decides whether
 * to send the game-end packet at once or first offer a revival. Awake prepares the UI and starts
 * ProcessResult. ProcessResult waits one frame and branches on the result type and on whether the
 * stage was cleared. CheckIsPossibleRevival has side effects of its own: it may show a popup or
 * send the result itself. PacketComplete reports failures of infinity and attribute stages to
 * repeat battle before the base handler runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SimpleJSON;

public class GameResult_Stage_EventHandler : GameResult_Base_EventHandler
{    
    /// <summary>
    /// Popup listing the stage's clear conditions. It is built in Awake and shown or hidden by
    /// OnClickToggleTypeStarInfo.
    /// </summary>
    [Header("[Star/Key Info]")]
    [SerializeField] private Popup_StageClearCondition_EventHandler m_stageClearConditionEventHandler;
    [SerializeField] private GameObject m_KeyInfoButton;

    protected override void Awake()
    {
        base.Awake();
        if(m_KeyInfoButton != null)
        {
            // Only infinity stage types touch the key info button: STAGE_ID 1 shows it and any
            // other ID hides it. Other stage types leave it in its scene state.
            if (m_stageType == eStageTemplateTypeData.STAGE_TYPE_INFINITY ||
                m_stageType == eStageTemplateTypeData.STAGE_TYPE_INFINITY_2)
            {
                if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_ID == 1)
                {
                    m_KeyInfoButton.SetActive(true);
                }
                else
                {
                    m_KeyInfoButton.SetActive(false);
                }
            }
        }

        if (m_stageClearConditionEventHandler != null)
        {
            m_stageClearConditionEventHandler.StageTemplate = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
            m_stageClearConditionEventHandler.Init();
            // The popup is initialised with the current stage template and then hidden, so the
            // result screen opens without it.
            m_stageClearConditionEventHandler.SelfObject.SetActive(false);
        }

        StartCoroutine(ProcessResult());
    }

    protected override IEnumerator ProcessResult()
    {
        yield return null;

        // Only star-type results can offer a revival. Every other result type sends the result
        // straight away.
        if (m_ResultType == eGameResultType.E_GAME_RESULT_TYPE_STAR)
        {
            // The stored count is the number of revivals already used, so the next attempt is
            // always m_nRevivalCount + 1.
            m_nRevivalCount = BaseManager<UserManager>.Instance.PlayStageInfo.m_nRevivalCount;

            if (BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear)
            {
                BaseManager<OptionManager>.Instance.SetTimeScale(1.0f);
                BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL = false;
                SendResult();
            }
            else
            {
                // A failed stage sends nothing here. Either the revival popup opens, or
                // CheckIsPossibleRevival has already handled the other outcomes. Time scale is not
                // restored while the revival popup is open.
                if (CheckIsPossibleRevival() == true)
                {
                    StageRevivalData revivalData = BaseManager<StageTemplateManager>.Instance.GetRevivalData(m_stageType);
                    // Costs are looked up for the next attempt. For example, after one revival
                    // (count 1), the cost of revival 2 is shown.
                    int nRevivalCostItemID = revivalData.GetRevivalCostItemID(m_nRevivalCount + 1);
                    int nRevivalCostItemCount = revivalData.GetRevivalCostItemCount(m_nRevivalCount + 1);
                    int nRevivalCount = revivalData.GetRevivalCount();

                    m_RevivalEventHandler.Show(nRevivalCostItemID, nRevivalCostItemCount, m_nRevivalCount + 1, nRevivalCount, m_stageType);
                }
            }
        }
        else
        {
            BaseManager<OptionManager>.Instance.SetTimeScale(1.0f);
            BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL = false;
            SendResult();
        }
    }

    /// <summary>
    /// Returns true only when the stage has revival data and the next revival number is still
    /// valid. If the limit is exceeded, it shows a notice whose OK and Esc buttons call the
    /// renounce handlers. If the stage has no revival data, it ends the game and sends the result
    /// itself.
    /// </summary>
    private bool CheckIsPossibleRevival()
    {
        if(BaseManager<StageTemplateManager>.Instance.HasRevivalData(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate))
        {
            bool bIsValidRevival = BaseManager<StageTemplateManager>.Instance.IsValidRevival(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate, m_nRevivalCount + 1);
            if (bIsValidRevival == false)
            {
                stMessageBoxDataInfo box;
                box = new stMessageBoxDataInfo();

                box.strTitle = BaseManager<StringTable>.Instance.GetString("STRING_REVIVAL_EXCEED_NOTICE_TITLE");
                box.strText = BaseManager<StringTable>.Instance.GetString("STRING_REVIVAL_EXCEED_NOTICE_POPUP");
                box.OkFunction = OnClickRenounce;
                box.escCallBack = OnClickEscRenounce;

                UIMessage message = new UIMessage();
                message.SetMessageBoxData(box);
                BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Gui_MessageBox_OK, message);
                return false;
            }

            return true;
        }

        // A stage with no revival data cannot be revived, so the failure result is sent
        // immediately.
        BaseManager<OptionManager>.Instance.SetTimeScale(1.0f);
        BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL = false;
        SendResult();

        return false;
    }
    public override void SendResult()
    {
        BaseManager<NetworkManager>.Instance.IsOKDisPopup = true;
        // The reply callback is named by string, so it must match the PacketComplete override.
        BaseManager<NetworkManager>.Instance.SendGameEnd(BaseManager<UserManager>.Instance.PlayStageInfo, this, "PacketComplete");
    }

    public void OnClickToggleTypeStarInfo()
    {
        if (m_stageClearConditionEventHandler == null)
            return;

        m_stageClearConditionEventHandler.SelfObject.SetActive(!m_stageClearConditionEventHandler.SelfObject.activeSelf);
    }

    public override void PacketComplete(object recvBody)
    {
        if (false == m_bStageClear)
        {
            if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null)
            {
                // Only infinity, attribute and infinity 2 stages report a failure to repeat
                // battle.
                if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_INFINITY
                    || BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE
                    || BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_INFINITY_2)
                {
                    RepeatBattle.NoticeStageFailed(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE);
                }
            }
        }

        base.PacketComplete(recvBody);
    }
}
