/*
 * A pooled hot-time icon that shows one effect template's UI icon on its button and opens the
 * hot-time popup when clicked.
 */
using UnityEngine;

public class UI_HotTimeIcon_EventHandler : BaseScrollItem 
{
    [SerializeField]    private UISprite                            m_Icon = null;
	private UIButton							m_ButtonObject		= null;

	private void Awake()
	{
		m_ButtonObject = SelfObject.GetComponentInChildren<UIButton>();
	}

	public void SetHotTimeIcon(string Key)
	{
		if (string.IsNullOrEmpty(Key)) return;
		if (BaseManager<HotTimeManager>.Instance.DicHotTimeEffectInfo.ContainsKey(Key) == false) return;

		// The template key leads to a UI key whose HOT_TIME_ICON name becomes the button sprite;
		// unknown keys leave the sprite unchanged.
		int nUIDataKey = BaseManager<HotTimeManager>.Instance.DicHotTimeEffectInfo[Key].HOT_TIME_UI_KEY;

		if (m_ButtonObject != null)
			m_ButtonObject.normalSprite = BaseManager<HotTimeManager>.Instance.GetUIName(nUIDataKey);
	}

	public void OnClickHotTime()
	{
		BaseManager<UIManager>.Instance.ShowHotTimePopup();
	}
}
