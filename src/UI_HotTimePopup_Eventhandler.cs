/*
 * A hot-time popup that shows the two fixed time slots, HOT_TIME_1 and HOT_TIME_2, each in its own
 * info panel, and shows a no-event message when either slot's data is missing.
 */
using UnityEngine;

public class UI_HotTimePopup_Eventhandler : BasePopup 
{
	[SerializeField]	private UILabel							m_Title								= null;
	[SerializeField]	private UI_HotTimePopup_Info_Eventhandler m_AfternoonHotTimeInfo			= null;
	[SerializeField]	private UI_HotTimePopup_Info_Eventhandler m_EveningHotTimeInfo				= null;
	[SerializeField]	private GameObject						m_NotEventObject					= null;
	[SerializeField]	private UILabel							m_NotEventLabel						= null;

	private HotTimeData		m_afternoonHottimeData					= null;
	private HotTimeData		m_eveningHottimeData					= null;

	protected override void Refresh()
	{
	}

	public void Init()
	{	
		if(m_Title != null)
		    m_Title.text							= BaseManager<StringTable>.Instance.GetString(eHavanaStringKey.STRING_HOT_TIME_POPUP_TITLE.ToString());
		if (m_NotEventObject != null)
			m_NotEventObject.SetActive(false);

		// A missing slot leaves its panel uninitialized, while the other slot still fills its
		// panel.
		m_afternoonHottimeData					= HotTimeManager.Instance.GetHotTimeData(HotTimeManager.HotTimeKey1);

		if ( (m_AfternoonHotTimeInfo != null) && (m_afternoonHottimeData != null) )
		    m_AfternoonHotTimeInfo.Init(m_afternoonHottimeData);

		m_eveningHottimeData					= HotTimeManager.Instance.GetHotTimeData(HotTimeManager.HotTimeKey2);

		if ( (m_EveningHotTimeInfo != null) && (m_eveningHottimeData != null) )
			m_EveningHotTimeInfo.Init(m_eveningHottimeData);

		if (IsHottimeExist() == false)
		{
			if (m_NotEventLabel != null)
				m_NotEventLabel.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_NOT_EXIST_HOTTIME_EVENT);
			if (m_NotEventObject != null)
				m_NotEventObject.SetActive(true);
		}
	}

	public bool IsHottimeExist()
	{
		// Both slots are required: if one is missing, the popup treats it as no hot time at all,
		// so the message can appear next to a filled panel.
		if (m_afternoonHottimeData == null || m_eveningHottimeData == null)
			return false;

		return true;
	}

	public void OnClickXButton()
	{
		DeleteSelfObject();
	}
}
