/*
 * Fills one time-slot panel of the hot-time popup: a label with the slot's start and end times,
 * and a grid with one item per effect template, each lit when this slot is the active event.
 */
using System.Collections.Generic;
using UnityEngine;

// 핫타임 정보 팝업 - 시간대별
public class UI_HotTimePopup_Info_Eventhandler : CacheObject 
{
    [SerializeField]    private UILabel                             m_TimeLabel = null;
	[SerializeField]	private ScrollGridView						m_Grid	= null;
	[SerializeField]	private GameObject							m_GridItem = null;

	private List<string> effectInfoKey								= new List<string>();
	private HotTimeData m_HottimeData								= null;
	private stHotTimeEffectInfo m_HottimeEffectInfo;

	public void Init(HotTimeData hotTimeData)
	{
		m_HottimeData = hotTimeData;
		if (m_HottimeData == null) return;

		effectInfoKey = m_HottimeData.EFFECT_TEMPLATE_KEY;

		Refresh();
	}

	private void Refresh()
	{
		// Hours are not padded but minutes are padded to two digits, so a 9:05 to 14:00 slot shows
		// as (9:05) ~ (14:00).
		if (m_HottimeData == null) return;
		// 타이틀기간
		if(m_TimeLabel != null)
		    m_TimeLabel.text							= string.Format("({0}:{1:D2}) ~ ({2}:{3:D2})", m_HottimeData.START_HOUR, m_HottimeData.START_MINUTE, m_HottimeData.END_HOUR, m_HottimeData.END_MINUTE);

		if (m_Grid == null) return;
		if (m_GridItem == null) return;

		// 적용될 이벤트들
		if (effectInfoKey == null) return;

		// Existing children are destroyed and the grid's data cleared, so each Refresh rebuilds
		// the list from scratch.
		NGUITools.DestroyChildren(m_Grid.transform);
		m_Grid.ClearData(true, true);

		bool hotTimeActive = false;
		if (HotTimeManager.Instance.CurrentHotTimeKey == m_HottimeData.DATA_KEY)
			hotTimeActive = true;

		for (int i = 0; i < effectInfoKey.Count; i++)
		{
			if (effectInfoKey[i] == null) continue;

			// Keys without a template are skipped, so the grid can hold fewer items than the slot
			// lists.
			if(HotTimeManager.Instance.DicHotTimeEffectInfo.ContainsKey(effectInfoKey[i]) == false)
				continue;

			int nUIDataKey = HotTimeManager.Instance.DicHotTimeEffectInfo[effectInfoKey[i]].HOT_TIME_UI_KEY;

			GameObject clone = NGUITools.AddChild(m_Grid.gameObject, m_GridItem);
			if(clone != null)
			{
				UI_HotTimePopup_Info_GridItem gridItem = clone.GetComponent<UI_HotTimePopup_Info_GridItem>();
				if (gridItem != null)
				{
					gridItem.Init(nUIDataKey);
					gridItem.ActiveEffect(hotTimeActive);
					m_Grid.PushBack(gridItem);
				}
			}		
		}
	}
}
