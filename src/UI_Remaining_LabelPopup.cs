/*
 * A confirm popup: SetLabel fills the title and content (null becomes empty) and stores a
 * callback, and OnClickConfirmButton destroys the popup and then invokes that callback.
 */
using UnityEngine;

public class UI_Remaining_LabelPopup : MonoBehaviour {

	[SerializeField]
	private UILabel m_TitleLabel;
	
	[SerializeField]
	private UILabel m_ContentLabel;
	private System.Action m_EndCB;

	public void SetLabel(string strTitle, string strContent, System.Action endCB = null)
	{
		if(strTitle == null)
			strTitle = string.Empty;
		if(strContent == null)
			strContent = string.Empty;
		
		if(m_TitleLabel != null)
		{
			m_TitleLabel.text = strTitle;
		}

		if(m_ContentLabel != null)
		{
			m_ContentLabel.text = strContent;
		}
		
		m_EndCB = endCB;
	}

	public void OnClickConfirmButton()
	{		
		// Destroy is deferred until after the current update, so the callback below runs while the
		// popup still exists.
		GameObject.Destroy(this.gameObject);

		if(m_EndCB != null)
			m_EndCB();			
	}
}
