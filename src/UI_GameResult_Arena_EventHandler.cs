/*
 * Arena variant of the game result UI. It hides the win, lose and time-over objects on Awake. When
 * the result is set, it shows the button that matches victory or loss. For a revenge battle it
 * then forces the win button on, refreshes the player's arena info and clears the stored battle
 * target. Its WaitSocialMotion override waits for the social motion to finish before tweening the
 * buttons in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class UI_GameResult_Arena_EventHandler : UI_GameResult_Base_EventHandler
{
    [Header("[Arena Result Refresh]")]

    [SerializeField] private UI_PVP_ResultReward_UserInfo_EventHandler m_SelfInfo;
    [SerializeField] private GameObject m_LoseButton;
    [SerializeField] private GameObject m_WinButton;
    [SerializeField] private GameObject m_TimeOverObject;

    protected override void Awake()
    {
        base.Awake();
        // All result buttons start hidden. Only SetResultUI and RefreshArena reveal them.
        if(m_WinButton != null)
            m_WinButton.SetActive(false);
        if(m_LoseButton != null)
            m_LoseButton.SetActive(false);

        if (m_TimeOverObject != null)
            m_TimeOverObject.SetActive(false);
    }

    protected override void SetResultUI()
    {
        base.SetResultUI();

        // Results other than victory or lose leave both buttons hidden, unless the revenge case
        // below applies.
        if(m_ResultType == eUIGameResultType.E_UI_GAME_RESULT_TYPE_VICTORY)
        {
            if(m_LoseButton != null)
                m_LoseButton.SetActive(false);
            if(m_WinButton != null)
                m_WinButton.SetActive(true);
        }
        else if(m_ResultType == eUIGameResultType.E_UI_GAME_RESULT_TYPE_LOSE)
        {
            if (m_LoseButton != null)
                m_LoseButton.SetActive(true);
            if (m_WinButton != null)
                m_WinButton.SetActive(false);
        }
        // RefreshArena runs after the win/lose choice, so its revenge override of the buttons
        // wins.
        RefreshArena();

        StartCoroutine(WaitSocialMotion());
    }

    protected override IEnumerator WaitSocialMotion()
    {
        // Polls once per frame until the base handler reports the social motion done.
        while (!EndSocialMotion)
            yield return null;

        if(m_ButtonTweener != null)
        {
            m_ButtonTweener.PlayForward();
            // The coroutine finishes only after the tween's full duration.
            yield return new WaitForSeconds(m_ButtonTweener.duration);
        }
    }

    private void RefreshArena()
    {
        if(BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.RecentBattleHistory != null && BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.RecentBattleHistory.HistoryType == eArenaHistoryType.REVENGE)
        {
            if (m_LoseButton != null)
                m_LoseButton.SetActive(false);
            if (m_WinButton != null)
                m_WinButton.SetActive(true);
        }
        m_SelfInfo._RefreshSelf();
        // The battle target is cleared only after the self info has been refreshed.
        BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ClearBattleTarget();
    }
}
