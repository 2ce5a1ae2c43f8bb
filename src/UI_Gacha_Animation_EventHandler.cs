using UnityEngine;

/// <summary>
/// UI_Gacha_Animation_EventHandler.cs
/// 도감핸들러의 가챠머신 애니메이션의 이벤트 핸들러
/// DESC:: 프리팹 경로-{NONE}
/// </summary>
public class UI_Gacha_Animation_EventHandler : MonoBehaviour {
    /// <summary>
    /// 도감 핸들러
    /// </summary>
    public UI_Gacha_EventHandler m_UI_Gacha_EventHandler;

    public GameObject m_TutorialOpenButton;

#region PUBLIC_METHOD
    /// <summary>
    /// Called from an animation event and passed straight on; m_UI_Gacha_EventHandler must be
    /// assigned.
    /// </summary>
    public void EnabledAllCardCollider_AnimationEvent()
    {
        m_UI_Gacha_EventHandler.EnabledAllCardCollider_AnimationEvent();
    }

    /// <summary>
    /// 튜토리얼의 찾고 있는 이벤트임을 세팅
    /// </summary>
    public void SetIsFindEvent()
    {
        // The button is switched on first, then every tutorial action on it is flagged as the
        // awaited event.
        m_TutorialOpenButton.SetActive(true);
        var actions = m_TutorialOpenButton.GetComponents<MovieAction_TUTORIAL_SELECTED_OBJECT>();
        for (int i = 0; i < actions.Length; i++)
            actions[i].SetIsFindEvent();
    }
#endregion
}
