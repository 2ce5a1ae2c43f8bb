/*
 * Enables or disables an episode button based on the open conditions of stage 1 of that episode in
 * the current grade. The button starts enabled, and it stays enabled when no stage template is
 * found. The first failed condition disables it. Refresh runs in Awake with the default grade 1,
 * and again each time GRADE_ID is set.
 */
using UnityEngine;
using System;

public class EpisodeMapButton_EventHandler : MonoBehaviour 
{
    [SerializeField]
    private int m_EpisodeID = 0;
    private int m_nGradeID = 1;

    public int GRADE_ID
    {
        get
        {
            return m_nGradeID;
        }
        // Setting the grade re-checks the conditions at once, even when the value is unchanged.
        set
        {
            m_nGradeID = value;

            Refresh();
        }
    }

    public int EpisodeID
    {
        get
        {
            return m_EpisodeID;
        }
    }

    void Refresh()
    {
        UIButton btnEpisode = GetComponent<UIButton>();
        if (btnEpisode != null)
            btnEpisode.isEnabled = true;

        // Only stage 1's conditions decide whether the whole episode is reachable. Missing
        // template data leaves the button enabled, because it was enabled just above.
        StageBaseTemplateData dataTemplate = BaseManager<StageTemplateManager>.Instance.GetStage(GRADE_ID, EpisodeID, 1);
        if (dataTemplate == null)
            return;

        #region 기능 오픈 조건 확인

        if (dataTemplate.OPEN_CONDITION != null)
        {
            foreach (string s in dataTemplate.OPEN_CONDITION)
            {
                int nConditionID        = System.Convert.ToInt32(s);

                //못연다.
                if (!BaseManager<ConditionManager>.Instance.CheckCondition(nConditionID))
                {
                    if (btnEpisode != null)
                        btnEpisode.isEnabled = false;

                    break;
                }
            }            
        }
        #endregion
    }

    void Awake()
    {
        Refresh();
    }
}
