using UnityEngine;
/// <summary>
/// PVP 덱세팅 핸들러
/// </summary>
public class PVP_Decksetting_EventHandler : BaseDeckSetting_EventHandler
{
    #region [Pvp LogicSeverRun 분리 및 그에 따른 컨텐츠 이용 시 유용 창 모듈화]
    #region [Variable]
    private eArenaBattleAttackType              m_AttackType    = eArenaBattleAttackType.ATTACK;
    #endregion [Variable]

    #region [Get_Set]
    public eArenaBattleAttackType AttackType
    {
        get { return m_AttackType; }
        set { m_AttackType = value; }
    }
    #endregion [Get_Set]
    #region [Event_Function]
    /// <summary>
    /// 갱신
    /// </summary>
    protected override void _Refresh()
    {
        // 부모 함수 호출
        base._Refresh();

        // The enemy instance is handed to the appearance panel after the base refresh, so it shows
        // the current opponent.
        if (m_Appearance_EventHandler != null)
        {
            // 아레나 deck 연출용
            m_Appearance_EventHandler.SimpleArenaEnemyInstance = ArenaEnemyInstanceInfo;
        }
    }
    #endregion [Event_Function]
    #endregion [Pvp LogicSeverRun 분리 및 그에 따른 컨텐츠 이용 시 유용 창 모듈화]
    #region [Event_Function]

    #region [Button_Function]
    /// <summary>
    /// 플레이ㄹ 버튼 클릭
    /// </summary>
    public override void OnClickStart()
    {
        // 스테이지 템플릿
        if (m_StageBaseTemplate == null)
            return;

        // 진영 인덱스 세팅
        m_StageBaseTemplate.CAMP_INDEX = m_eCampIndex;

        // The camp is looked up with the camp index that was just written to the template, so the
        // start request sends the chosen deck.
        CampDataInfo rCampDataInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_StageBaseTemplate.CAMP_INDEX, true);
        if (rCampDataInfo == null)
            return;

        // 수비편성에 캐릭터가 하나도 없으면 리턴
        if (m_StageBaseTemplate.GRADE_ID == 1000 && rCampDataInfo.IsEmpty())                // 아레나인데 캐릭터가 하나도 없으면 리턴
        {
            return;
        }

        _PVPGameStart(rCampDataInfo);
    }
    #endregion [Button_Function]

    #region [PVP_GameStart]
    /// <summary>
    /// 게임 시작함수
    /// </summary>
    private void _PVPGameStart(CampDataInfo _campDataInfo)
    {
        // 아레나 팀테이블 필요
        if (m_StageBaseTemplate != null && m_StageBaseTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP && m_ArenaEnemyInstance != null)
        {
            // The request is sent only for arena PVP stages with a known opponent; otherwise
            // pressing start does nothing.
            BaseManager<NetworkManager>.Instance.SendArenaBattleStart(m_ArenaEnemyInstance.ArenaInfo.UUID, m_AttackType, _campDataInfo, OnReceivedStage);
        }
    }

    /// <summary>
    /// 실제 스테이지 진입
    /// </summary>
    private void OnReceivedStage(object recvBody)
    {
        //전투 시작 패킷 응답 성공
        if(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bLastPacketSuccess)                       // 전투 시작 패킷 응답 성공
        {
            // The scene changes only after the server reports success.
            if(m_StageBaseTemplate != null)
            {
                BaseManager<StateManager>.Instance.SceneNameChange(eStateType.E_STATE_TYPE_STAGE, m_StageBaseTemplate);
            }
        }
        else // 아레나 쿨타임 초기화 패킷 응답 처리
        {
            // When the arena cooldown has been reset, the PVP UI is shown instead of entering the
            // stage; any other failure leaves the screen as it is.
            if(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_ARENA_RESET_TIME)       // 아레나 쿨타임 초기화 패킷 응답 처리
            {
                BaseManager<UIManager>.Instance.NextSkipUI(eUIName.Pf_Ui_PVP);
            }
        }
    }
    #endregion [PVP_GameStart]
    #endregion [Event_Function]
}
