/*
 * Shows mission-clear pop-ups one at a time from a queue. Callers add missions with AddMissionData
 * or AddMissionDataList and then call ShowQuickMessage, which activates the object and has
 * _Refresh take the first queued mission and play the open animation. Update watches the animator:
 * when the close clip finishes, _Refresh shows the next queued mission, or stops and hides the
 * object once the queue is empty. Closing comes from a click, from the auto-delete timer, or from
 * OnClickMission, which also empties the queue and may open the mission UI on the matching tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_MissionQuickMessage : CacheObject
{
    public enum eQuickMessageState
    {
        E_QUICK_MESSAGE_STATE_STOP,
        E_QUICK_MESSAGE_STATE_PLAY
    }

    [SerializeField]
    Animator m_Animator;

    [SerializeField]
    UILabel m_TitleLabel;

    [SerializeField]
    UISprite m_MissionIcon;

    /// <summary>
    /// The time after a message opens during which OnClickClose is ignored.
    /// </summary>
    [SerializeField]
    float m_fIgnoreClickTime;
    [SerializeField]
    float m_fAutoDeleteTime = 1.0f;
    [SerializeField]
    bool m_bAutoDelete;


    /// <summary>
    /// Seconds since the current message opened. It does not advance while the close animation is
    /// set, and it is reset on every refresh and close.
    /// </summary>
    float m_fElapsedTime;

    eQuickMessageState m_eQuickMessageState = eQuickMessageState.E_QUICK_MESSAGE_STATE_STOP;
    eMissionQuickMessageAniType m_eAniType;

    /// <summary>
    /// Pending messages in arrival order; index 0 is shown next.
    /// </summary>
    List<MissionInstanceData> m_listMissionData = new List<MissionInstanceData>();

    MissionInstanceData m_CurrentMissionInstanceData;

    /// <summary>
    /// A latch for the clip end. It is set while normalizedTime is below 1 and consumed on the
    /// first frame the time reaches 1, so each clip end is handled once.
    /// </summary>
    bool m_bChange = false;

    /// <summary>
    /// Starts hidden; ShowQuickMessage makes it visible.
    /// </summary>
    void Awake()
    {
        SelfObject.SetActive(false);
    }

    /// <summary>
    /// Disabling drops all pending messages and resets to the stopped, closed state, so a later
    /// show starts fresh.
    /// </summary>
    void OnDisable()
    {
        SelfObject.SetActive(false);

        m_listMissionData.Clear();

        m_eQuickMessageState = eQuickMessageState.E_QUICK_MESSAGE_STATE_STOP;
        _ChangeAniState(eMissionQuickMessageAniType.E_QUICK_MESSAGE_ANI_TYPE_CLOSE);

        m_CurrentMissionInstanceData = null;
    }

    void Update()
    {
        if (m_eQuickMessageState == eQuickMessageState.E_QUICK_MESSAGE_STATE_STOP)
            return;

        // Time is frozen during the close animation, so auto-delete cannot fire again while
        // closing.
        if (m_eAniType != eMissionQuickMessageAniType.E_QUICK_MESSAGE_ANI_TYPE_CLOSE)
        {
            m_fElapsedTime  += Time.smoothDeltaTime;
        }

        var info = m_Animator.GetCurrentAnimatorStateInfo(0);
        // Example: while the close clip plays, normalizedTime goes to 0.2, which sets the latch,
        // and then to 1.0, which clears it and runs _Refresh. So the next message opens exactly
        // once per finished close.
        if(info.normalizedTime >= 1.0f && m_bChange == true)
        {
            if(m_eAniType == eMissionQuickMessageAniType.E_QUICK_MESSAGE_ANI_TYPE_CLOSE)
            {
                _Refresh();
            }

            m_bChange = false;
        }
        else if(info.normalizedTime < 1.0f)
        {
            m_bChange = true;
        }

        // With the defaults, an auto-deleting message closes after 1 second. If m_fIgnoreClickTime
        // is larger, OnClickClose keeps returning each frame until that time is reached.
        if(m_bAutoDelete == true && m_fElapsedTime >= m_fAutoDeleteTime)
        {
            OnClickClose();
        }
    }

    void _Refresh()
    {
        m_fElapsedTime = 0.0f;

        // 띄우고 또 띄우지 않음.
        if (m_listMissionData == null || m_listMissionData.Count == 0)
        {
            // With nothing left, the state returns to STOP, which lets the next ShowQuickMessage
            // start again.
            m_eQuickMessageState    = eQuickMessageState.E_QUICK_MESSAGE_STATE_STOP;

            SelfObject.SetActive(false);
            return;
        }

        // The mission leaves the queue as it becomes current; AddMissionData then blocks it by
        // UUID instead.
        m_CurrentMissionInstanceData    = m_listMissionData[0];
        m_listMissionData.RemoveAt(0);


        MissionInfo info = BaseManager<MissionTemplateManager>.Instance.GetMissionInfo(m_CurrentMissionInstanceData.INFO_TYPE);
        // If the info or the level data is missing, the open animation is not started for this
        // mission.
        if (info == null)
            return;

        string strMissionName = BaseManager<StringTable>.Instance.GetString(info.CLEAR_QUICK_MESSAGE);

        // 이름 세팅
        if(m_TitleLabel != null)
        {
            m_TitleLabel.text = strMissionName;
        }

        stMissionData missionData = stMissionData.Empty;
        if (!(m_CurrentMissionInstanceData.MISSION_DATA.GetMissionData(m_CurrentMissionInstanceData.LEVEL, ref missionData)))
            return;

        string sIconType = BaseManager<StringTable>.Instance.GetString(missionData.m_IconName);
        if (m_MissionIcon != null)
        {
            m_MissionIcon.spriteName = sIconType;
        }

        _ChangeAniState(eMissionQuickMessageAniType.E_QUICK_MESSAGE_ANI_TYPE_OPEN);
    }

    void _ChangeAniState(eMissionQuickMessageAniType eType)
    {
        if (m_Animator == null)
            return;

        // The animator's integer parameter "state" receives the enum's numeric value; m_eAniType
        // only changes when an Animator is assigned.
        m_Animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("state"), (int)(eType));

        m_eAniType = eType;
    }

    public void AddMissionData(MissionInstanceData missionData)
    {
        // A mission is queued only if it has info with QUICK_MESSAGE_USE, passes the login check
        // for Google featured missions, is not already in the queue, and is not the one on screen,
        // matched by UUID.
        if (missionData == null)
            return;

        MissionInfo info = BaseManager<MissionTemplateManager>.Instance.GetMissionInfo(missionData.INFO_TYPE);
        if (info == null || !info.QUICK_MESSAGE_USE)
            return;

        // 구글 업적일떈 구글 로그인 되어 있을 때만.
        if (missionData.INFO_TYPE == (int)eMissionInfoType.E_MISSION_INFO_TYPE_GOOGLE_FEATURED)
        {
            if(BaseManager<PublisherManager>.Instance.IsGooglePlayLogin() == false)
            {
                return;
            }
        }
        if(m_listMissionData.Contains(missionData))
        {
            return;
        }

        if(m_CurrentMissionInstanceData != null && m_CurrentMissionInstanceData.UUID == missionData.UUID)
        {
            return;
        }

        m_listMissionData.Add(missionData);
    }

    public void AddMissionDataList(List<MissionInstanceData> listMissionData)
    {
        // Each entry goes through the same filters as AddMissionData.
        for (int i = 0; i < listMissionData.Count; ++i)
        {
            AddMissionData(listMissionData[i]);
        }
    }

    public void ShowQuickMessage()
    {
        // If there is nothing to show, or a message is already playing, new entries simply wait in
        // the queue.
        if (m_listMissionData == null || m_listMissionData.Count == 0)
            return;

        // play 중이면 재외.
        if (m_eQuickMessageState == eQuickMessageState.E_QUICK_MESSAGE_STATE_PLAY)
            return;

        m_eQuickMessageState    = eQuickMessageState.E_QUICK_MESSAGE_STATE_PLAY;

        SelfObject.SetActive(true);

        _Refresh();
    }

    public void OnClickClose()
    {
        // 중복클릭 방지
        if (m_fElapsedTime < m_fIgnoreClickTime)
            return;

        // Clearing the current mission lets AddMissionData queue the same UUID again. The actual
        // advance happens in Update when the close clip ends.
        m_fElapsedTime                 = 0.0f;
        m_CurrentMissionInstanceData    = null;

        _ChangeAniState(eMissionQuickMessageAniType.E_QUICK_MESSAGE_ANI_TYPE_CLOSE);
    }

    public void OnClickMission()
    {
        m_fElapsedTime = 0.0f;
        // The queue is cleared and the state set to STOP before the shortcut is checked, so
        // tapping a message always ends the whole sequence.
        m_listMissionData.Clear();

        m_eQuickMessageState            = eQuickMessageState.E_QUICK_MESSAGE_STATE_STOP;
        _ChangeAniState(eMissionQuickMessageAniType.E_QUICK_MESSAGE_ANI_TYPE_CLOSE);


        if (m_CurrentMissionInstanceData == null)
            return;

        MissionInfo info = BaseManager<MissionTemplateManager>.Instance.GetMissionInfo(m_CurrentMissionInstanceData.INFO_TYPE);
        if (info == null)
            return;
        // A mission with no clear shortcut stops here; the object stays active, but Update ignores
        // it in STOP.
        if (string.IsNullOrEmpty(info.CLEAR_QUICK_MESSAGE_SHORT_CUT))
            return;

        // The info type is passed as the parameter that _LoadMission reads to pick the tab.
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Mission, eUIPriority.Pf_Ui_Priority_1, _LoadMission, info.MISSION_INFO_TYPE);
        m_CurrentMissionInstanceData    = null;

        SelfObject.SetActive(false);
    }

    void _LoadMission(GameObject uiObject, params object[] paramData)
    {
        if (uiObject == null)
            return;

        UI_Mission_EventHandler eventHandler = uiObject.GetComponent<UI_Mission_EventHandler>();
        if (eventHandler == null)
            return;

       
        eMissionInfoType eType;
        // Without a non-null first parameter, the mission UI keeps whatever tab it opens on.
        if (paramData != null && paramData.Length > 0 && paramData[0] != null)
        {
            eType = (eMissionInfoType)paramData[0];
            eventHandler.SetTap(eType);
        }
        
        
    }
}
