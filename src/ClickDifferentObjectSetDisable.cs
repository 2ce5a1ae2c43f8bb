/*
 * Each frame, closes this object once the UI selection moves elsewhere: it unticks the button's
 * toggle if one exists, otherwise deactivates this object.
 */
using UnityEngine;

public class ClickDifferentObjectSetDisable : MonoBehaviour 
{
	[SerializeField]
	public GameObject m_ButtonObject;

	void Update()
	{	
		if (m_ButtonObject != null)
		{
			// Objects are compared by name, so any other object sharing either name also keeps
			// this open.
			if (UICamera.selectedObject == null || (UICamera.selectedObject.name != gameObject.name && UICamera.selectedObject.name != m_ButtonObject.name))
			{
				UIToggle toggle = m_ButtonObject.GetComponent<UIToggle> ();
				if (toggle != null) 
				{
					toggle.value = false;
				}
				else
				{
					gameObject.SetActive (false);
				}
			}
		}
		else 
		{
			if (UICamera.selectedObject == null || UICamera.selectedObject.name != gameObject.name)
				gameObject.SetActive (false);
		}
	}
}
