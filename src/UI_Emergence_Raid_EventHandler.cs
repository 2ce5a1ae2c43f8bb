/*
 * Lists the current emergence raid bosses in a grid and counts down until the player can discover
 * another one. Init sets up the cooldown timer from the stored discovery time and the template's
 * cooldown minutes. It then either asks the server for a fresh list or, if the last refresh was
 * less than a minute ago, reuses the manager's cached list. Both paths end in Refresh, which
 * rebuilds the grid from scratch, skips entries with zero boss HP, and shows the empty marker when
 * no rows remain. Update keeps the countdown label ticking until the timer stops.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class UI_Emergence_Raid_EventHandler : CacheObject
{
	// external member

	[SerializeField]
	private GameObject m_StageGridItem;

	[SerializeField]
	private ScrollGridView m_GridView;

	[SerializeField]
	private GameObject m_EmptyOn;

	[SerializeField]
	private UILabel m_EmptyTooltip;

	[SerializeField]
	private TimeChecker m_DiscoverRestTimeChecker;

	[SerializeField]
	private UILabel m_DiscoverRestTimeLabel;

    [SerializeField]
    private UILabel m_SeasonResetTimeLabel;

    private string m_strRemainToolTip = string.Empty;
	private bool bDiscoverTimeCheck = false;

	private List<EmergenceRaidInfo> m_listEmergenceRaidInfo = new List<EmergenceRaidInfo>();
    /// <summary>
    /// OnEnable sets this and OnDisable and OnDestroy clear it, so it is non-null only while an
    /// instance is enabled.
    /// </summary>
    public static UI_Emergence_Raid_EventHandler Emergence_Raid_Eventhandler = null;

    private void OnEnable()
    {
        Emergence_Raid_Eventhandler = this;
    }

    private void OnDisable()
    {
        Emergence_Raid_Eventhandler = null;
    }

    private void OnDestroy()
    {
        Emergence_Raid_Eventhandler = null;
    }

    public void Init()
	{
		if (BaseManager<EmergenceRaid_Manager>.Instance != null)
		{
			m_strRemainToolTip = BaseManager<StringTable>.Instance.GetString(BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.DISCOVER_REMAIN_TIME);
		}

		if (m_EmptyOn != null)
		{
			m_EmptyOn.SetActive(false);
		}
				
		bDiscoverTimeCheck = false;

		// 타임 체커
		if (m_DiscoverRestTimeChecker != null)
		{
			// Cooldown minutes are turned into ticks, the unit SetTimeChecker receives both values
			// in: for example, 30 minutes is 30 × 600,000,000 = 18,000,000,000 ticks.
			long	stageDiscoverCoolTime = System.TimeSpan.FromMinutes(BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_TemplateData.STAGE_DISCOVER_COOLTIME).Ticks;
			// This stays 0 when the player has no emergence instance.
			long	discoverTime = 0L;

			if (BaseManager<EmergenceRaid_Manager>.Instance.m_selfEmergenceInstance != null)
				discoverTime = BaseManager<EmergenceRaid_Manager>.Instance.m_selfEmergenceInstance.GetDiscoverTime();

			m_DiscoverRestTimeChecker.SetTimeChecker(discoverTime, stageDiscoverCoolTime);

			// If the cooldown is already over, the available tooltip is written once and Update
			// never starts counting.
			if (!m_DiscoverRestTimeChecker.IsTimeChecking())
			{
				if (m_DiscoverRestTimeLabel != null)
				{
					m_DiscoverRestTimeLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.DISCOVER_AVAILABLE_TOOLTIP);
				}
			}
			else
			{
				bDiscoverTimeCheck = true;
			}
		}

		// 서버에 이전 갱신 리스트 요청에서 1분이 지나면 실시간 리스트를 요청하고 1분이 안지났으면 이전 리스트 유지
		if (BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaidListRefreshTime == 0 || System.DateTime.Now.Ticks > BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaidListRefreshTime + System.TimeSpan.TicksPerMinute)
		{
			// The reply handler stamps the refresh time, so the one-minute window starts when the
			// reply arrives, not when the request is sent. A value of 0 means no refresh has been
			// recorded yet, which always forces a request.
			BaseManager<NetworkManager>.Instance.SendEmergenceRaidListRefresh(_RecvEmergenceRaidListRefresh);
		}
		else
		{
			m_listEmergenceRaidInfo = BaseManager<EmergenceRaid_Manager>.Instance.ListEmergenceRaidInfo;

			Refresh();
		}
	}

	private void Update()
	{
		if (bDiscoverTimeCheck && m_DiscoverRestTimeChecker != null && m_DiscoverRestTimeLabel != null)
		{
			if (m_DiscoverRestTimeLabel != null)
			{
				string strTimeRemainToolTip = m_DiscoverRestTimeChecker.CustomTimeLabel(eCustomLabelType.CustomLabel_HH_MM_SS_REST);
				m_DiscoverRestTimeLabel.text = StringUtils.Append(m_strRemainToolTip, strTimeRemainToolTip);
			}

			// This is checked after the countdown is written, so on the frame the timer ends the
			// available tooltip overwrites the last countdown text and further updates stop.
			if (!m_DiscoverRestTimeChecker.IsTimeChecking())
			{
				m_DiscoverRestTimeLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.DISCOVER_AVAILABLE_TOOLTIP);
				bDiscoverTimeCheck = false;
			}
		}
	}

	/// <summary>
	/// Rebuilds from the manager's current list, skipping both the one-minute check and the server
	/// request.
	/// </summary>
	public void ForceInit()
	{
		m_listEmergenceRaidInfo = BaseManager<EmergenceRaid_Manager>.Instance.ListEmergenceRaidInfo;
		Refresh();
	}

	private void _RecvEmergenceRaidListRefresh(object recvbody)
	{
		BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaidListRefreshTime = System.DateTime.Now.Ticks;
		
		m_listEmergenceRaidInfo = BaseManager<EmergenceRaid_Manager>.Instance.ListEmergenceRaidInfo;
		
		Refresh();
	}

	public void Refresh()
	{
        if (m_SeasonResetTimeLabel != null)
        {
            m_SeasonResetTimeLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.EMERGENCE_RAID_RESET_TIME_TOOLTIP);
        }

        if (m_GridView == null || m_StageGridItem == null)
            return;
		
		// 그리드 뷰 초기화 화면을 계속 켜놓을 경우 생기는 플레임 때문에 클리어
		NGUITools.DestroyChildren(m_GridView.transform);
		// Clearing both the child objects and the view's data keeps old rows from piling up each
		// time Refresh runs.
		m_GridView.DestroyData();

		for (int i = 0; i < m_listEmergenceRaidInfo.Count; i++)
		{
			// 총알은 갯수 0개여도 정보가 있기때문에 최신화된 리스트상 HP 정보만 필터링
			if (m_listEmergenceRaidInfo[i] == null)
				continue;
			// Only entries whose current boss HP is exactly 0 are dropped; every other non-null
			// entry gets a row.
			if (m_listEmergenceRaidInfo[i].CurrentBossHP == 0)
				continue;

			GameObject newGridItem = NGUITools.AddChild(m_GridView.gameObject, m_StageGridItem);
			if (newGridItem == null)
				continue;

			UI_Emergence_Raid_StageGridItem_EventHandler emergenceGridItem = newGridItem.GetComponent<UI_Emergence_Raid_StageGridItem_EventHandler>();
			if (emergenceGridItem != null)
			{
				// Each row gets a back-reference to this handler and its own raid entry.
				emergenceGridItem.ParentHandler = this;
				emergenceGridItem.RaidInfo = m_listEmergenceRaidInfo[i];
			}

			m_GridView.PushBack(emergenceGridItem);
		}
		
		if (m_EmptyOn != null)
			m_EmptyOn.SetActive(false);

		// The grid's children are counted after the rebuild, so a list whose entries were all null
		// or at zero HP also shows the empty marker.
		if (m_GridView.GetChildList().Count == 0)
		{
			// The empty marker is turned off above on every refresh and turned on here when the
			// list has no rows.
			m_EmptyOn.SetActive(true);
			if (m_EmptyTooltip != null)
			{
				
				m_EmptyTooltip.text = BaseManager<StringTable>.Instance.GetString(BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.NO_RAID_TOOLTIP);
			}
		}

		// Reposition runs whether or not the list is empty, laying out the rows that were just
		// added.
		m_GridView.Reposition();
	}
	
	public void ForceRefresh()
	{
	}
}
