/*
 * Result popup for the dismantle screen: Refresh writes the received count to its label, and exit
 * reactivates the smith UI when it is found, then destroys the popup.
 */
using UnityEngine;

public class UI_ResolutionResult_EventHandler : MonoBehaviour
{
	[SerializeField]
	private	UILabel			m_ItemCountLabel = null;

	public	void	Refresh(int nCount)
	{
		if (m_ItemCountLabel != null)
		{
			m_ItemCountLabel.text = nCount.ToString();
		}
	}
	public	void	OnClickExit()
	{
		GameObject smith = BaseManager<UIManager>.Instance.GetOtherUI(eUIName.Pf_Gui_Smith);
		if(smith)
		{
			smith.gameObject.SetActive(true);
		}
		Destroy(gameObject);
	}

	public	void	OnClickGoToInventory()
	{
	}

}
