/*
 * Switches the help popup between its main page and a sub page by toggling their GameObjects, and
 * hands the selection to the sub page when it opens.
 */
using UnityEngine;

public class Ui_Help_Page_EventHandler : BasePopup {
	[SerializeField]
	private GameObject m_MainPage;
	[SerializeField]
	private Ui_Help_Page_Sub_Eventhandler m_SubPage;

	[SerializeField]
	private System.Collections.Generic.List<UI_ContentsConditionChecker> m_listContentesChecker =
		new System.Collections.Generic.List<UI_ContentsConditionChecker>();

	protected override void Refresh() {
	}

	public void SetMainHelpPage() {
		if(m_MainPage != null) {
			// The condition checkers are refreshed before the main page becomes visible, and null
			// entries are skipped.
			refreshCondition();
			m_MainPage.SetActive(true);
		}

		if(m_SubPage != null) {
			m_SubPage.SelfObject.SetActive(false);
		}
		
	}

	public void SetHelpSubPage(HelpContentslist contentslist) {

		// The main page is hidden first, and the sub page is activated before it receives the
		// selection.
		if (m_MainPage != null) {
			m_MainPage.SetActive(false);
		}

		if (m_SubPage != null) {
			m_SubPage.SelfObject.SetActive(true);
			m_SubPage.SetHelpPage(contentslist);
		}
	}
	#region ButtonCallback
	public void OnClickMainHelpButton() {
	}

	public void OnClickSubPageBackButton() {

		if (m_MainPage != null) {
			refreshCondition();
			m_MainPage.SetActive(true);
		}

		if (m_SubPage != null) {
			m_SubPage.SelfObject.SetActive(false);
		}
	}



	public void OnClickExit() {
		DeleteSelfObject();
	}
	#endregion

	private void refreshCondition() {
		if (m_listContentesChecker != null) {
			for (int i = 0; i < m_listContentesChecker.Count; i++) {
				if (m_listContentesChecker[i] == null) {
					continue;
				}
				m_listContentesChecker[i].Refresh();
			}
		}
	}
}
