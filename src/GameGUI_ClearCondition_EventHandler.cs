/*
 * Shows one UI object per satisfied rank condition of the stage being played, filling the list
 * from its end. Init hides every object, caches the stage template from the user manager's play
 * stage info and sets the start flag. From then on, Update re-counts the satisfied conditions
 * every frame and rebuilds which objects are visible.
 */
#pragma warning disable 1591

using UnityEngine;
using System.Collections.Generic;

public class GameGUI_ClearCondition_EventHandler : MonoBehaviour {

    [SerializeField]
    List<GameObject> m_ClearConditionObject;
    /// <summary>
    /// Stays false until Init runs, so Update does nothing before then.
    /// </summary>
    bool bCkeckStart = false;

    StageBaseTemplateData m_stageTemplate;
    public void Init() {

        if(m_ClearConditionObject != null) {
            for(int i = 0; i < m_ClearConditionObject.Count; i++) {
                if(m_ClearConditionObject[i] == null)
                    continue;

                m_ClearConditionObject[i].SetActive(false);
            }
        }

        if(BaseManager<UserManager>.Instance.PlayStageInfo != null) {
            m_stageTemplate = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
        }

        bCkeckStart = true;
    }


    void Update() {
        if (bCkeckStart && m_stageTemplate != null) {
            // Starts at the object count and loses one for each condition that fails.
            int ClearConditionCount = m_ClearConditionObject.Count;

            // 클리어 조건 모두 판별하여 만족임에도 불구하고 UI가 보여지지 못했을 때 켜준다
            for (int i = 0; i < m_stageTemplate.RANK_CONDITION.Count; i++) {
                if (BaseManager<ConditionManager>.Instance.CheckCondition(m_stageTemplate.RANK_CONDITION[i])) {}
                else {
                    ClearConditionCount--;
                }
            }
            if (m_ClearConditionObject != null) {
                for (int i = 0; i < m_ClearConditionObject.Count; i++) {
                    if (m_ClearConditionObject[i] == null)
                        continue;

                    m_ClearConditionObject[i].SetActive(false);
                }
                // Enables the last ClearConditionCount objects. Example: 3 objects and 3
                // conditions with one failing gives a count of 2. The loop runs i from 2 while i >
                // 3-2-1 = 0, so indices 2 and 1 are shown.
                for (int i = m_ClearConditionObject.Count - 1; i > m_ClearConditionObject.Count - ClearConditionCount - 1; i--) {
                    if (m_ClearConditionObject[i] == null)
                        continue;

                    m_ClearConditionObject[i].SetActive(true);
                }
            }
        }
    }
}
