/*
 * Drives the stage clear-condition popup. Once StageTemplate is assigned, Init fills the title and
 * condition icons from the stage setting data, writes one tooltip per rank condition, and can mark
 * the conditions already met. All three steps read only the stored template, so it must be set
 * before Init. The button handlers either advance the UI manager or hide this object for in-game
 * use.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_StageClearCondition_EventHandler : CacheObject
{
    [SerializeField] private UILabel m_TitleLabel;
    [SerializeField] private List<UISprite> m_listConditionSprite;
    [SerializeField] private List<UILabel> m_listConditionToolTip = new List<UILabel>();
    [SerializeField] private List<GameObject> m_listConditionCheckObject = new List<GameObject>();

    private StageBaseTemplateData m_StageTemplate = null;
    public StageBaseTemplateData StageTemplate
    {
        set { m_StageTemplate = value; }
        get { return m_StageTemplate; }
    }

    /// <summary>
    /// Does nothing until StageTemplate has been set. Pass true to evaluate the conditions, or
    /// false to leave every check mark off.
    /// </summary>
    public void Init(bool bCheckCondition = false)
    {
        if (m_StageTemplate == null)
            return;

        _SetStageConditionOption();
        _SetTooltip();
        _CheckCondition(bCheckCondition);
    }

    private void _SetStageConditionOption()
    {
        // Without a stage setting id, the title label and icons keep their current contents.
        if (string.IsNullOrEmpty(m_StageTemplate.STAGE_SETTING_ID))
            return;

        StageSettingData oStageSettingData = BaseManager<StageSettingManager>.Instance.GetSettingData(m_StageTemplate.STAGE_SETTING_ID);

        string szTitle = oStageSettingData.CLEAR_CONDITION_TITLE;
        if (m_TitleLabel != null)
            m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(szTitle);

        string strIconName = oStageSettingData.CLEAR_CONDITION_ICON;
        // Every non-null sprite in the list gets the same icon name.
        if (m_listConditionSprite != null)
        {
            for (int i = 0; i < m_listConditionSprite.Count; ++i)
            {
                if (m_listConditionSprite[i] == null)
                    continue;

                m_listConditionSprite[i].spriteName = strIconName;
            }
        }
    }

    private void _SetTooltip()
    {
        // 조건식
        List<int> nRankConditionList = m_StageTemplate.RANK_CONDITION;

        // Tooltip label i shows rank condition i, so RANK_CONDITION needs at least as many entries
        // as there are labels. An empty tooltip keeps the label's current text.
        for (int i = 0; i < m_listConditionToolTip.Count; ++i)
        {
            if (m_listConditionToolTip[i] == null)
                continue;

            string szCondition = BaseManager<ConditionManager>.Instance.GetConditionToolTip(nRankConditionList[i]);

            if (string.IsNullOrEmpty(szCondition) == false)
                m_listConditionToolTip[i].text = szCondition;
        }
    }

    private void _CheckCondition(bool bCheckCondition)
    {
        for (int i = 0; i < m_listConditionCheckObject.Count; ++i)
        {
            if (m_listConditionCheckObject[i] == null)
                return;

            m_listConditionCheckObject[i].SetActive(false);
        }

        if (bCheckCondition == true)
        {
            // Check object i belongs to rank condition i, so there must be at least as many check
            // objects as conditions. Each condition that is met shows its mark.
            for (int i = 0; i < m_StageTemplate.RANK_CONDITION.Count; ++i)
            {
                bool isSatisfy = BaseManager<ConditionManager>.Instance.CheckCondition(m_StageTemplate.RANK_CONDITION[i], null, 0, null);

                if (isSatisfy)
                {
                    m_listConditionCheckObject[i].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// OK and Exit both move the UI manager on by calling Next.
    /// </summary>
    public void OnClickOKButton()
    {
        BaseManager<UIManager>.Instance.Next();
    }

    public void OnClickExit()
    {
        BaseManager<UIManager>.Instance.Next();
    }

    public void OnClickIngameOKButton()
    {
        SelfObject.SetActive(false);
    }
}
