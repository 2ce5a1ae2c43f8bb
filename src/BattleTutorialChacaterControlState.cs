/*
 * Tutorial step in which the player moves the main character while every unit outside the
 * exception list stays move-locked. The step ends a short delay after the character's AI reports
 * MOVE and then IDLE. InitState adds the main character to the exception list, locks everyone else
 * and registers a MOVE watch with the tutorial manager. The first update after start restores the
 * main character's state, sends the auto-search, control-enable and clear-target events, locks
 * skills, shows the tutorial sub camera and moves the other excepted units onto the "Tutorial"
 * layer. Once IDLE completes, those changes are undone and the end timer starts. DestoryState
 * releases the move lock for the same list.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleTutorialChacaterControlState : BaseBattleTutorialTriggerState
{
	//이동완료 시점을 살짝 뒤로 미루기위해서 만든 변수임. 조건변경 없이 가중치 값 두기 싫어서..
	[SerializeField] private float m_bEndDelaytime = 1.0f;
	//자동공격모드 설정 특정 조종유닛 통제가 필요할때가 있어서 추가됨
	[SerializeField] private bool m_bMainCharacterAutoSearchEnemy = true;

	/// <summary>
	/// Set once the MOVE watch has completed and been replaced by the IDLE watch, so the MOVE check
	/// does not run again.
	/// </summary>
	private bool m_CharacterMove = false;
    /// <summary>
    /// Seconds counted after the move ends; with the default delay of 1.0 and frames of about 0.016
    /// s, the step ends roughly 63 frames after idle.
    /// </summary>
    private float m_fElaspedTime = 0f;
    private bool m_bMoveEnd = false;

    public override eBattleTutorialStateType GetState()
    { return eBattleTutorialStateType.E_BATTLE_TUTORIAL_CHARACTER_MOVE; }
    public override void InitState()
    {
        base.InitState();
        
        //모두 멈추고
        HaObject objectMain = BaseManager<CharacterManager>.Instance.MainCharacter;
        //예외처리에 자신을 넣고
        m_listException.Add(objectMain);

        //예외처리 빼고 전부다 이동 잠금
        BaseManager<BattleTutorialManager>.Instance.AllCharacterMoveLock(m_listException, true, true);
        //타이밍 체크할건데 byRef 이슈때문에 여기서 등록함
        BaseManager<BattleTutorialManager>.Instance.RegistCharacterStatus(objectMain.OBJECT_DATA, eAIStatus.E_AI_STATUS_MOVE);

        m_bMoveEnd = false; ;
        m_fElaspedTime = 0f;
    }

    public override bool UpdateState()
    {
        // When the base update returns false, none of this step's logic runs that frame and false
        // goes back to the caller.
        bool checker = base.UpdateState();
        if (!checker)
        {   return false;   }

        HaObject objectMain = BaseManager<CharacterManager>.Instance.MainCharacter;
		// Monster 이동체크해서 유닛이 이탈했을때 Tuto 끝나도록 처리
		if (objectMain == null || objectMain.AI == null)
		{
			// Ending here when the main character or its AI is gone keeps the code below from
			// using a missing object.
			m_bEnd = true;
			return true;
		}

		//오브젝트가 합류 요청이 왔을시 이동이 멈추는 버그때문에 강제로 정보 복구시킴
		if (m_bStart)
		{
			//강제 복구
			BaseManager<HaObjectManager>.Instance.SetRestoreForceState(objectMain);
			// One struct carries three events in turn and is cleared between them, so no value
			// from one event carries into the next.
			stGetCustomData throwdata = new stGetCustomData();
			throwdata.Temp_Bool1 = m_bMainCharacterAutoSearchEnemy;
			BaseObject.ThrowObject(objectMain, eThrowEventType.E_THROW_EVENT_TYPE_AUTO_ENEMY_SEARCH_MODE, throwdata);
			
			throwdata.Clear();
			throwdata.Temp_Object1 = eAIControlModeType.E_AI_CONTROL_ENABLE;
			BaseObject.ThrowObject(objectMain, eThrowEventType.E_THROW_EVENT_TYPE_CONTROL_MODE, throwdata);

			// Skills are locked here and locked again after idle, so this step never unlocks them;
			// BattleTutorialEndState releases them.
			SkillLock(true);

			throwdata.Clear();
			throwdata.Temp_Object1 = null;
			BaseObject.ThrowObject(objectMain, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, throwdata);

			CameraController.Instance.ShowTutorialSubCamera(objectMain.SelfObject);

			// The main character is skipped; the other excepted units get the "Tutorial" effect
			// layer until RestoreLayerEffect runs after idle.
			foreach (HaObject evalData in m_listException)
			{
				if (objectMain == evalData)
					continue;

				evalData.OBJECT_DATA.ChangeLayerInEffect("Tutorial");
			}

			//강제 이동시키고 
			m_bStart = false;
		}

		// After the move ends, each frame only advances the timer and returns, so a delay of 0
		// ends on the first such frame.
		if (m_bMoveEnd)
        {
            m_fElaspedTime += Time.smoothDeltaTime;
            if (m_fElaspedTime >= m_bEndDelaytime)
            {
                m_bEnd = true;
            }
			DebugCustom.Log("ChracterControl : " + m_bEndDelaytime, DebugColor.blue);
            return true;
        }


        // This is a two-phase watch: the MOVE registration is cleared and replaced by IDLE, so the
        // step finishes only after the character has moved and then stopped.
        if (!m_CharacterMove && BaseManager<BattleTutorialManager>.Instance.RegistCharacterAIComplate(objectMain.OBJECT_DATA, eAIStatus.E_AI_STATUS_MOVE ) )
        {
            BaseManager<BattleTutorialManager>.Instance.RegistCharacterClear();
            BaseManager<BattleTutorialManager>.Instance.RegistCharacterStatus(objectMain.OBJECT_DATA, eAIStatus.E_AI_STATUS_IDLE);
            m_CharacterMove = true;            
        }

        // This runs in the same frame as the switch to IDLE, so no extra frame passes if the
        // manager already reports IDLE complete.
        if (m_CharacterMove && BaseManager<BattleTutorialManager>.Instance.RegistCharacterAIComplate( objectMain.OBJECT_DATA, eAIStatus.E_AI_STATUS_IDLE )  )
        { 
            m_bMoveEnd = true;
			CameraController.Instance.CloseTutorialSubCamera();
			stGetCustomData throwdata = new stGetCustomData();
			// Auto enemy search is switched back on here whatever m_bMainCharacterAutoSearchEnemy
			// was set to.
			throwdata.Temp_Bool1 = true;
			BaseObject.ThrowObject(objectMain, eThrowEventType.E_THROW_EVENT_TYPE_AUTO_ENEMY_SEARCH_MODE, throwdata);

			foreach (HaObject evalData in m_listException)
			{// 다른 유닛들 이동완료 됬으니까 원상복구
				if (objectMain == evalData)
					continue;

				evalData.OBJECT_DATA.RestoreLayerEffect();
			}
			SkillLock(true);
		}

        return true;
    }

    public override void DestoryState()
    {
		// The same exception list used in InitState is passed with false, before the base teardown
		// runs.
		BaseManager<BattleTutorialManager>.Instance.AllCharacterMoveLock(m_listException, false, true);

		base.DestoryState();
    }

	/// <summary>
	/// Applies one lock value to master touch and drag, main character touch and drag, and Havana
	/// skills; master auto skill is not part of it.
	/// </summary>
	private void SkillLock(bool bLock)
	{
		BaseManager<BattleTutorialManager>.Instance.LockMasterTouchSkill(bLock);
		BaseManager<BattleTutorialManager>.Instance.LockMasterDragSkill(bLock);
		BaseManager<BattleTutorialManager>.Instance.LockMainCharacterTouchSkill(bLock);
		BaseManager<BattleTutorialManager>.Instance.LockMainCharacterDragSkill(bLock);
		BaseManager<BattleTutorialManager>.Instance.LockHavanaSkill(bLock);
	}
}
