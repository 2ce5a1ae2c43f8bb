/*
 * Base controller for the deck-setting screen shown before a stage. On enable it makes itself the
 * parent of its child panels. Each refresh pushes the stage template and camp index down to the
 * title, monster preview, start button, character list and formation panels. Starting a stage
 * passes through a slot check, a game-start network request and a scene change on success.
 * Repeat-battle buttons show whether saved repeat data exists for the stage's type.
 */
using UnityEngine;

public class BaseDeckSetting_EventHandler : CacheObject
{
    [Header( "[BaseDeckSetting_EventHandler]" )]
    [SerializeField] protected BaseDeckSetting_Title_EventHandler                   m_Title_EventHandler;           // 스테이지 정보
    [SerializeField] protected DeckSetting_Formation_EventHandler                   m_Formation_EventHandler;       // 출전 리스트
    [SerializeField] protected BaseMasterList_EventHandler                          m_MasterList_EventHandler;      // 육성된 캐릭터 리스트
    [SerializeField] protected BaseDeckSetting_AppearanceMonster_EventHandler       m_Appearance_EventHandler;      // 출연 보스 정보
    [SerializeField] private GameStartButton_EventHandler                   m_StartBtn;                     // 스테이지 시작 버튼 이벤트 핸들러

    [SerializeField] protected GameObject                                           m_RepeatEnabled;                // 활성화 되었을시 반복전투버튼
    [SerializeField] protected GameObject                                           m_RepeatDisabled;               // 비활성화 되었을시 반복전투버튼

    /// <summary>
    /// Every refresh, start and repeat action returns early while this is null.
    /// </summary>
    protected StageBaseTemplateData                                                 m_StageBaseTemplate;            // 탬플릿 정보
    protected ArenaTeamInstance                                                     m_ArenaEnemyInstance;
    protected CampDataInfo                                                          m_CopyCampInfo;

    /// <summary>
    /// Camp the deck is edited for and started with; it is handed to the list and formation panels
    /// on each refresh and copied onto the template at start.
    /// </summary>
    protected eCampIndexType                                                        m_eCampIndex;

    CampDataInfo FirstcampDataInfo;

    /// <summary>
    /// With a null template, the camp resets to CAMP_INDEX_STORY_1. If a stage is being played and
    /// its type differs from the new template's, the new template's camp is used; otherwise the
    /// played stage's camp is kept. With no played stage, the index is left unchanged.
    /// </summary>
    public StageBaseTemplateData STAGE_TEMPLATE { get { return m_StageBaseTemplate; } set { m_StageBaseTemplate = value; if( value == null ) { m_eCampIndex = eCampIndexType.CAMP_INDEX_STORY_1; } else if( BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null ) { if( BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE != m_StageBaseTemplate.STAGE_TYPE ) { m_eCampIndex = m_StageBaseTemplate.CAMP_INDEX; } else { m_eCampIndex = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.CAMP_INDEX; } } _Refresh(); } }
    public ArenaTeamInstance ArenaEnemyInstanceInfo { get { return m_ArenaEnemyInstance; } set { m_ArenaEnemyInstance = value; } }
    public CampDataInfo CopyCampInfo { get { return m_CopyCampInfo; } set { m_CopyCampInfo = value; } }
    /// <summary>
    /// Changing the camp re-runs _Refresh so the list and formation panels switch to that camp.
    /// </summary>
    public eCampIndexType CAMP_INDEX { get { return m_eCampIndex; } set { m_eCampIndex = value; _Refresh(); } }

    protected virtual void OnEnable()
    {
        // On enable, the played stage's camp overrides any camp chosen earlier, and the formation
        // toggle below is set to that value.
        if ( BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null )
        {
            m_eCampIndex = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.CAMP_INDEX;
        }        
        if( m_MasterList_EventHandler != null )
        {
            m_MasterList_EventHandler.PARENT = this;
        }

        if( m_Appearance_EventHandler != null )
        {
            m_Appearance_EventHandler.PARENT = this;
        }
        if( m_Formation_EventHandler != null )
        {
            m_Formation_EventHandler.PARENT = this;
            m_Formation_EventHandler.SetToggle( m_eCampIndex );
        }
    }

    public virtual void OnClickCharacter( CharacterInstanceData characterData )
    {
        if( m_Formation_EventHandler == null )
            return;

        // Toggles membership: if the character's tree index is already a sub character of the
        // current camp, it is removed, otherwise added. Nothing happens without a formation panel
        // or a camp.
        CampDataInfo dataInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp( m_eCampIndex );
        if( dataInfo == null )
            return;

        if( dataInfo.HasSubCharacter( characterData.TreeIndex ) )
        {
            m_Formation_EventHandler.RemoveCharacter( characterData );
        }
        else
        {
            m_Formation_EventHandler.AddCharacter( characterData );
        }
    }

    public virtual void _SaveDeckSetting()
    {
    }

    protected virtual void _Refresh()
    {
        if( m_StageBaseTemplate == null )
            return;

        if( m_Title_EventHandler != null )
        {
            m_Title_EventHandler.STAGE_TEMPLATE = m_StageBaseTemplate;
        }

        if( m_Appearance_EventHandler != null )
        {
            // The title panel refreshes on every call, but the appearance panel refreshes only
            // when the template reference changes, because its setter compares first.
            m_Appearance_EventHandler.STAGE_TEMPLATE = m_StageBaseTemplate;
        }
        if( m_StartBtn != null )
        {
            m_StartBtn.UpdateButton( m_StageBaseTemplate );
        }

        if( m_MasterList_EventHandler != null )
        {
            m_MasterList_EventHandler.CAMP_INDEX = m_eCampIndex;
        }

        if( m_Formation_EventHandler != null )
        {
            m_Formation_EventHandler.CAMP_INDEX = m_eCampIndex;
        }
        
        RefreshRepeat();
        
    }


    /// <summary>
    /// Asks the template whether the item inventory has enough slots, passing a pair of 0 and the
    /// selected character's class type. If not, an OK/Cancel box calls ActualStart or DoNothing by
    /// their string names on this object. Renaming either method therefore breaks that box.
    /// </summary>
    void CheckEnoughSlot()
    {
        if( m_StageBaseTemplate == null )
            return;

        int iSkillSelectFactorCount = 0;                //skill 셀렉트 하는 부분 장착하는 이큅먼트 합.

        int[] iEquipSkillypeClass = new int[2];

        iEquipSkillypeClass[0] = iSkillSelectFactorCount;
        iEquipSkillypeClass[1] = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData( BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex ).CharacterTemplate.GetInteger( eCharacterTemplateDataType.TYPE_CLASS );

        bool bEnoughSlot = m_StageBaseTemplate.IsEnoughSlotIn( BaseManager<UserManager>.Instance.GetSelf().Item_Instance, iEquipSkillypeClass );

        if( !bEnoughSlot )
        {
            BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel( HavanaString.GetCommonString( eHavanaStringKey.STRING_KEY_STAGE_NOT_ENOUGH_SLOT_TITLE ), HavanaString.GetCommonString( eHavanaStringKey.STRING_KEY_STAGE_NOT_ENOUGH_SLOT_CONTENT ), this, "ActualStart", "DoNothing", false );
        }
        else
        {
            ActualStart();
        }

    }

    public virtual void ActualStart()
    {
        if( m_StageBaseTemplate == null )
            return;
        
        // The selected camp is written onto the template before the lookup, so the start request
        // and the later scene change carry it.
        m_StageBaseTemplate.CAMP_INDEX = m_eCampIndex;
        CampDataInfo campInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp( m_StageBaseTemplate.CAMP_INDEX );
        if( campInfo == null )
            return;

        // Only for GRADE_ID 1000 does an empty camp stop the start, silently; other grades go on
        // with an empty camp.
        if( m_StageBaseTemplate.GRADE_ID == 1000 )
        {
            if( campInfo.IsEmpty() )
                return;
        }

        // The camp data is sent only when its MODIFIER flag is set; otherwise null is passed. The
        // reply is routed by name to OnReceivedStage.
        if( campInfo.MODIFIER )
        {
            BaseManager<NetworkManager>.Instance.SendGameStart( m_StageBaseTemplate, campInfo, true, this, "OnReceivedStage" );
        }
        else
        {
            BaseManager<NetworkManager>.Instance.SendGameStart( m_StageBaseTemplate, null, true, this, "OnReceivedStage" );
        }
    }

    public void DoNothing()
    {}

    public virtual void OnClickStart()
    {
        CheckEnoughSlot();
    }

    void OnRecvCamp( object recvBody )
    {
        _GameStart();
    }

    void _GameStart()
    {
        if( m_StageBaseTemplate != null )
        {
        }
    }

    void OnReceivedStage( object recvBody )
    {
        // A failed start changes nothing, except for the world-boss reset-time result, which moves
        // the UI on to the world-boss screens. Only success reaches the scene change.
        if( !BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bLastPacketSuccess )
        {
            if( BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_WORLDBOSS_RESET_TIME )
            {
                BaseManager<UIManager>.Instance.NextSkipUI( eUIName.Pf_Ui_WorldBoss, eUIName.Pf_Ui_WorldBoss_NormalStageInfo, eUIName.Pf_Ui_WorldBoss_InfinityStageInfo );
            }
            return;
        }

        if( m_StageBaseTemplate != null )
        {
            // Scene Change
            BaseManager<StateManager>.Instance.SceneNameChange( eStateType.E_STATE_TYPE_STAGE, m_StageBaseTemplate );
        }
    }

    public void OnExitClick()
    {
        BaseManager<UIManager>.Instance.Next();
    }

    void RefreshRepeat()
    {
        if( m_StageBaseTemplate == null )
            return;
        
        // Exactly one of the two repeat objects ends up active, depending on whether repeat data
        // exists for this stage type.
        bool isExist = RepeatBattle.IsRepeatBattle_existInfo(m_StageBaseTemplate.STAGE_TYPE);

        _ShowRepeatButton(isExist, false);
    }

    void _ShowRepeatButton( bool isExist, bool isEnabled )
    {
        if ( m_RepeatEnabled != null )
        {
            m_RepeatEnabled.SetActive( isExist );
        }

        if ( m_RepeatDisabled != null )
        {
            m_RepeatDisabled.SetActive( !isExist );
        }
    }

    public void OnShowRepeatUI()
    {
        if( m_StageBaseTemplate == null )
            return;
        
        // _ShowRepeatButton is handed over as the callback, so the repeat toggle updates the same
        // two button objects.
        RepeatBattle.ToggleRepeat( m_StageBaseTemplate.STAGE_TYPE, new OnToggleRepeatMethod( _ShowRepeatButton ));
    }

    public void OnClickDisableRepeat()
    {
        if( m_StageBaseTemplate == null )
            return;
        
        // After the saved data is flushed, the refresh shows the disabled button again.
        RepeatBattle.FlushRepeatData( m_StageBaseTemplate.STAGE_TYPE );

        RefreshRepeat();
    }
}
