/*
 * Turns on crystal objects for the current episode's starred stages. Start hides every child of
 * each crystal group and caches the player's stage list. Update then polls until the user manager
 * reports a playing stage template, records its episode, and calls OnCrystalEffect, which turns on
 * one group per starred stage.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageCrystal_Controller : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_arrCrystal = null;

    private StageInfo m_StageInfo = null;

    private List<StageInfoData> m_listStageinfoData = null;
    

    private StageBaseTemplateData currentstagetemplate = null;
    private int m_nEP_ID = 0;

    void Start()
    {

        if (m_arrCrystal == null)
            return;

        for (int i=0;i< m_arrCrystal.Length; i++)
        {
            for (int j = 0;j< m_arrCrystal[i].transform.childCount; j++)
            {
                GameObject crystal = m_arrCrystal[i].transform.GetChild(j).gameObject;
                crystal.SetActive(false);
            }
        }



        m_StageInfo = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO;
        if(currentstagetemplate != null)
        {
            m_nEP_ID = currentstagetemplate.EPISODE_ID;
        }


        if (m_StageInfo == null)
            return;

        m_listStageinfoData = m_StageInfo.GetAllStage();

        if (m_listStageinfoData == null)
            return;



    }

    /// <summary>
    /// Walks the cached stage list in stored order. Each stage of the current episode with a
    /// nonzero star count lights the next group, except stage numbers 4 and 8, which are skipped.
    /// For example, starred stages 1, 2, 3 and 5 light groups 0 to 3. The array must hold at least
    /// one group per counted stage.
    /// </summary>
    private void OnCrystalEffect()
    {
        if (m_arrCrystal.Length == 0)
            return;

        if (m_listStageinfoData == null)
            return;


        int m_nArr = 0;
        foreach (var item in m_listStageinfoData)
        {

            if (item.EPISODE == m_nEP_ID)
            {
                if (item.STAGE == 4 || item.STAGE == 8)
                    continue;


                if (item.STAR_COUNT != 0)
                {
                    for (int j = 0; j < m_arrCrystal[m_nArr].transform.childCount; j++)
                    {
                        GameObject crystal = m_arrCrystal[m_nArr].transform.GetChild(j).gameObject;
                        crystal.SetActive(true);
                    }
                    m_nArr += 1;
                }
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        if(currentstagetemplate == null)
        {
            // Once a template is found, this branch is never entered again, so the effect runs a
            // single time. Unity has already called Start by now, so the stage list is cached if
            // one was available.
            currentstagetemplate = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
            if(currentstagetemplate != null)
            {
                m_nEP_ID = currentstagetemplate.EPISODE_ID;
                OnCrystalEffect();
            }
        }
        
    }
}
