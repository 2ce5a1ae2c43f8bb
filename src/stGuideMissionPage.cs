/*
 * Serializable link of a toggle button, page object and mission page.
 */
using UnityEngine;

[System.Serializable]
public struct stGuideMissionPage
{
	public UIToggle	m_ToggleButton;
	public GameObject m_GuideMissionPageObject;
	public BaseGuideMissionPage m_BaseMissionPage;
}
