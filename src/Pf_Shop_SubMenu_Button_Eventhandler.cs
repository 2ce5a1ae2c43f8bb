/*
 * Shop sub-menu button that stores one template ID and a click callback from SetMenu. It fills
 * both the normal and disabled labels from the string table, using the sub-menu prefix joined with
 * that ID. When clicked, it hands the ID back to the callback.
 */
using UnityEngine;


public class Pf_Shop_SubMenu_Button_Eventhandler : CacheObject {

	public delegate void Click_Func(string _TemplateKey);
	[SerializeField] UILabel		m_GridName;
	[SerializeField] UILabel		m_DisableGridName;
	[SerializeField] UIToggle		m_Toggle;

	string							m_strShopTemplateID = string.Empty;
	Click_Func 						m_ClickFunc;
	readonly string					subMenuName = "STRING_SUBMENU_";

	public void SetMenu(string strTemplateID, Click_Func _ClickEvent)
	{
		m_strShopTemplateID = strTemplateID;
		m_ClickFunc = _ClickEvent;
		string strName = StringUtils.Append (subMenuName, strTemplateID);

		if (null != m_GridName)
		{
			m_GridName.text = BaseManager<StringTable>.Instance.GetString(strName) ;
		}
		
		if (null != m_DisableGridName)
		{
			m_DisableGridName.text = BaseManager<StringTable>.Instance.GetString(strName);
		}
		// Each SetMenu call resets the toggle to off, so a re-used button never keeps an earlier
		// selection.
		SetToggle (false);
	}

	public void SetToggle(bool _bActive)
	{
		if (null != m_Toggle)
		{
			m_Toggle.Set(_bActive, true);
		}
	}



	public void OnClickMenu()
	{
		if (null != m_ClickFunc)
		{
			m_ClickFunc.Invoke (m_strShopTemplateID);
		}
	}

}
