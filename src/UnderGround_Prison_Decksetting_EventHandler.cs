/*
 * Sets up the deck screen for an underground prison stage. It shows the key info button only on
 * certain stage IDs, turns off repeat battle for prisoner rooms, and sets the title from the stage
 * grade.
 */
using UnityEngine;

public class UnderGround_Prison_Decksetting_EventHandler : BaseDeckSetting_EventHandler
{
	[Header("[UnderGround_Prison_Decksetting_EventHandler]")]

	[SerializeField]
	UILabel						m_MainTitle				= null;

	[SerializeField]
	DeckSetting_Star_EventHandler		m_Star_EventHandler		= null;

	[SerializeField]
	GameObject					m_KeyInfoButton			= null;

    [SerializeField]
    GameObject                  m_StarInfoPopup         = null;    

    #region override

    protected override void _Refresh()
	{
		// Without a stage template even the base refresh is skipped, since every step below reads
		// the template.
		if (STAGE_TEMPLATE == null)
			return;

		base._Refresh();

		if (m_KeyInfoButton != null)
		{
			// The button shows only when the stage ID leaves remainder 1 when divided by 4; for
			// example ID 5 shows it and ID 8 hides it.
			int index =	STAGE_TEMPLATE.STAGE_ID % 4;
			if (index != 1)
			{
				m_KeyInfoButton.SetActive(false);
			}
			else
			{
				m_KeyInfoButton.SetActive(true);
			}
		}


		// In prisoner rooms both repeat toggles are hidden, and stored repeat data for the stage
		// type is flushed.
		if (RepeatBattle.IsPrisonerRoom(STAGE_TEMPLATE) == true)
		{
			if (m_RepeatEnabled != null)	m_RepeatEnabled.SetActive(false);
			if (m_RepeatDisabled != null)	m_RepeatDisabled.SetActive(false);
		
			RepeatBattle.FlushRepeatData(STAGE_TEMPLATE.STAGE_TYPE);
		}

		if (m_MainTitle != null)
		{
			// A grade with no title ID leaves the label text unchanged.
			string strTitleId = BaseManager<InfiniteDungeonManager>.Instance.GetMainTitleByStageGrade(STAGE_TEMPLATE.GRADE_ID);
			if (string.IsNullOrEmpty(strTitleId) == false)
			{
				m_MainTitle.text = BaseManager<StringTable>.Instance.GetString(strTitleId);
			}
		}
	}

    /// <summary>
    /// The popup receives the stage template; the popup field only decides whether it may open.
    /// </summary>
    public void OnClickStarInfo()
    {
        if (m_StarInfoPopup == null)
            return;

        BaseManager<PopupManager>.Instance.MakePopupPriority_2(eUIName.Pf_Popup_StageClearCondition_Info, eUIName.Pf_Popup_StageClearCondition_Info, STAGE_TEMPLATE);
    }
	
	#endregion // override
}
