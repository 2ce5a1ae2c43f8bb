/*
 * One row in a hot-time slot panel, showing a UI entry's icon sprite and tooltip text, both looked
 * up through the string table, with an indicator object for the active slot.
 */
using UnityEngine;

public class UI_HotTimePopup_Info_GridItem : BaseScrollItem 
{
	[SerializeField]	private UISprite							m_IconSprite					= null;
    [SerializeField]    private UILabel                             m_ToolTipLabel					= null;
	[SerializeField]	private GameObject							m_CurrentApplyEffect			= null;
	
	private string m_strIconName									= string.Empty;
	private string m_strToolTip										= string.Empty;

	public void Init(int nKey)
	{
		// Effect Off
		if (m_CurrentApplyEffect != null)
			m_CurrentApplyEffect.SetActive(false);

		// For an unknown key, or when either translated name is empty, Refresh is skipped and the
		// sprite and label keep whatever they showed before.
		if (BaseManager<HotTimeManager>.Instance.DicHotTimeUIData.ContainsKey(nKey) == false)
		{
			return;
		}

		m_strIconName = BaseManager<StringTable>.Instance.GetString(BaseManager<HotTimeManager>.Instance.DicHotTimeUIData[nKey].HOT_TIME_ICON);
		m_strToolTip = BaseManager<StringTable>.Instance.GetString(BaseManager<HotTimeManager>.Instance.DicHotTimeUIData[nKey].HOT_TIME_STRING);

		if (string.IsNullOrEmpty(m_strIconName) || string.IsNullOrEmpty(m_strToolTip))
		{
			return;
		}

		Refresh();
	}

	private void Refresh()
	{
		if (m_IconSprite != null)
			m_IconSprite.spriteName = m_strIconName;
		
		if (m_ToolTipLabel != null)
		    m_ToolTipLabel.text = m_strToolTip;
	}

	/// <summary>
	/// Called after Init, which always turns the indicator off first.
	/// </summary>
	public void ActiveEffect(bool bActive)
	{				
		if (m_CurrentApplyEffect != null)
			m_CurrentApplyEffect.SetActive(bActive);
	}
}
