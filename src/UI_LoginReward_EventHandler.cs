/*
 * Wraps the login reward screen: it opens the monthly page, advances the UI stack on exit and
 * clears the tutorial's external play flag when disabled.
 */
using UnityEngine;

public class UI_LoginReward_EventHandler : CacheObject
{
    [SerializeField]
    public LoginReward_Monthly_Page m_MonthlyReward_eventHandler;

    public void Init()
    {
        if (m_MonthlyReward_eventHandler != null)
        {
            // Activated before Init so the page finds its day cells, since it collects only active
            // children.
            m_MonthlyReward_eventHandler.SelfObject.SetActive(true);
            m_MonthlyReward_eventHandler.Init();
        }    
    }

    public void OnClickExit()
    {
        BaseManager<UIManager>.Instance.Next();
    }

    public void OnDisable()
    {
        // 보상 받기 GUI 꺼질때 튜토리얼 외부에서 처리하는 스텝이면 외부에서 플래그 꺼줌.
        BaseManager<UITutorialManager>.Instance.ExternalPlayFlag = false;
    }
}
