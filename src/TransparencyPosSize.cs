/*
 * Sets a UIPanel's clip region to this object's local position and the size in m_Scale, on Start
 * and whenever UpdatePanel is called.
 */
using UnityEngine;

public class TransparencyPosSize : CacheObject
{
	[SerializeField]
	public string m_PanelName;
	[SerializeField]
	public UIPanel m_Panel;
	public Vector2 m_Scale = new Vector2(100f, 100f);

	private void Start()
	{
		UpdatePanel();
	}

	public void UpdatePanel()
	{
		if (m_Panel == null)
		{
			// With no panel assigned, it looks one up by GameObject name and keeps it for later
			// calls.
			GameObject panel = GameObject.Find(m_PanelName);
			if (panel != null)
			{
				m_Panel = panel.GetComponent<UIPanel>();
			}
		}

		if (m_Panel != null)
		{
			m_Panel.baseClipRegion = new Vector4(
				SelfTransform.localPosition.x,
				SelfTransform.localPosition.y,
				m_Scale.x, m_Scale.y
				);


			m_Panel.Refresh();
		}
	}
}
