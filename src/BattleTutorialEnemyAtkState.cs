/*
 * Tutorial step that stops all characters and ends once the main character's AI reports the
 * registered ATTACK status complete. When m_bConfineTarget is set, each listed monster that
 * carries a HaObject goes into the exception list along with the main character, and every other
 * character's movement is locked. If none qualify, confinement is turned off and nothing is
 * locked. The first update after start turns off the main character's auto enemy search and
 * restores its forced state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleTutorialEnemyAtkState : BaseBattleTutorialTriggerState
{
    [SerializeField] private bool m_bConfineTarget = false;
    [SerializeField] private List<GameObject> m_ListConfineMonster = new List<GameObject>();

    public override eBattleTutorialStateType GetState()
    { return eBattleTutorialStateType.E_BATTLE_TUTORIAL_ENEMY_ATK; }
    public override void InitState()
    {
        base.InitState();

        BaseManager<BattleTutorialManager>.Instance.AllCharacterStop(null, true);

        HaObject objectMain = BaseManager<CharacterManager>.Instance.MainCharacter;
        BaseManager<BattleTutorialManager>.Instance.RegistCharacterStatus(objectMain.OBJECT_DATA, eAIStatus.E_AI_STATUS_ATTACK);

        //RC대응용 플래그를 걸었을때
        if(m_bConfineTarget && m_ListConfineMonster.Count > 0)
        {
            // Null entries and objects without a HaObject component are skipped rather than
            // failing the step.
            for(int i = 0; i < m_ListConfineMonster.Count; ++i)
            {
                if (m_ListConfineMonster[i] == null)
                {
                    continue;
                }

                HaObject monsterObject = m_ListConfineMonster[i].GetComponent<HaObject>();
                if (monsterObject == null)
                {
                    continue;
                }

                m_listException.Add(monsterObject);
            }

            // The main character is added only after this count check, so it can't turn
            // confinement on when no monster was found.
            if (m_listException.Count == 0)
            {
                m_bConfineTarget = false;
            }
            else
            {
                m_listException.Add(objectMain);
                BaseManager<BattleTutorialManager>.Instance.AllCharacterMoveLock(m_listException, true, true);
            }
        }
    }

    public override bool UpdateState()
    {
        bool checker = base.UpdateState();
        if (!checker)
        { return false; }

        HaObject objectMain = BaseManager<CharacterManager>.Instance.MainCharacter;
        if (m_bStart)
        {
            stGetCustomData throwdata = new stGetCustomData();
            // Auto enemy search is switched off before the forced state is restored.
            throwdata.Temp_Bool1 = false;
            BaseObject.ThrowObject(objectMain, eThrowEventType.E_THROW_EVENT_TYPE_AUTO_ENEMY_SEARCH_MODE, throwdata);
            BaseManager<HaObjectManager>.Instance.SetRestoreForceState(objectMain);
            //강제 이동시키고 
            m_bStart = false;
        }

        // Checked every frame, including the start frame, so the step can end as soon as the
        // manager reports ATTACK complete.
        if (BaseManager<BattleTutorialManager>.Instance.RegistCharacterAIComplate(objectMain.OBJECT_DATA, eAIStatus.E_AI_STATUS_ATTACK))
        {
            m_bEnd = true;
        }

            return true;
    }

    public override void DestoryState()
    {
        base.DestoryState();
    }
}
