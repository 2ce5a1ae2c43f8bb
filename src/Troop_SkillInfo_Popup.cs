/*
 * A tooltip panel with two text lines that hides itself when the first touch ends; mouse input
 * never closes it.
 */
using UnityEngine;

public class Troop_SkillInfo_Popup : MonoBehaviour
{
	[SerializeField]
	private UILabel m_ToolTip1;
	[SerializeField]
	private UILabel m_ToolTip2;

	/// <summary>
	/// 들어온 스트링을 기준으로 설명 텍스트 설정
	/// </summary>
	public void	SetStrInfo(string strData1, string strData2 = null)
	{
		if (m_ToolTip1 != null)
		{
			m_ToolTip1.text = strData1;
		}
		if (m_ToolTip2 != null)
		{
			// A null second string clears the label.
			if(strData2 == null)
			{
				m_ToolTip2.text = string.Empty;
			}
			else
			{
				m_ToolTip2.text = strData2;
			}
		}
	}

	void Update()
	{
		if (_InputUp())
		{
			gameObject.SetActive(false);
		}
	}
	
	bool _IsTouch()
	{
		return Input.touchCount > 0;
	}

	bool _InputUp()
	{
		if (_IsTouch())
		{
			// Only touch 0 is checked.
			return Input.GetTouch(0).phase == TouchPhase.Ended;
		}
		else
		{
			return false;
		}
	}
}
