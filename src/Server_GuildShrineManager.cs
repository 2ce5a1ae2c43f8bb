/*
 * Tracks a weekly guild shrine open window built from template season times, switching between
 * open and closed as the clock passes its bounds. Init computes the window, Start opens it if the
 * server starts inside it, and Update rechecks at most once a minute. Each opening snapshots and
 * saves the previous reward list, reloads the rewards and resets shrine data on every guild and
 * every member.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

class Server_GuildShrineManager : BaseManager<Server_GuildShrineManager>
{
	DateTime m_CheckTime;

	DateTime m_timeNextOpen;
	DateTime m_timeNextClose;
	DateTime m_timeOpen;
	DateTime m_timeClose;

	bool m_bOpen;

	List<GuildShrineRewardTemplate> m_listShrineReward = new List<GuildShrineRewardTemplate>();
	List<GuildShrineRewardTemplate> m_PrevlistShrineReward = new List<GuildShrineRewardTemplate>();

	public Server_GuildShrineManager()
	{

	}
	public DateTime GetOpenTime()
	{
		return m_timeOpen;
	}
	public DateTime GetCloseTime()
	{
		return m_timeClose;
	}
	public DateTime GetNextOpenTime()
	{
		return m_timeNextOpen;
	}
	public DateTime GetNextCloseTime()
	{
		return m_timeNextClose;
	}
	public bool IsOpened()
	{
		return m_bOpen;
	}
	public void SettingPrevShrineReward()
	{
		m_PrevlistShrineReward.Clear();
		if (m_listShrineReward != null)
		{
			foreach (GuildShrineRewardTemplate gtd in m_listShrineReward)
			{
				m_PrevlistShrineReward.Add(gtd);
			}
		}
		ServerBaseManager<Server_GuildManager>.Instance.SaveShrinePeriod(m_PrevlistShrineReward);
	}
	public override void Init()
	{
		DateTime? open = BaseManager<ContentsTemplateManager>.Instance.GetSeasonStartTime(eStageTemplateTypeData.STAGE_TYPE_GUILD_SHRINE);
		DateTime? close = BaseManager<ContentsTemplateManager>.Instance.GetNextInitTime(eStageTemplateTypeData.STAGE_TYPE_GUILD_SHRINE);

		if (!open.HasValue || !close.HasValue)
			return;

		DateTime open_time = open.Value;
		DateTime close_time = close.Value;

		// When the season start is not before the next init time, the open time is moved back one
		// week. For example, a start 2 days after the close becomes 5 days before it.
		if (close_time > open_time)
		{
			m_timeOpen = open_time;
		}
		else
		{
			m_timeOpen = open_time.AddDays(-7);
		}
		m_timeClose = close_time;
		// Setting the check time here delays the first Update check by about one minute.
		m_CheckTime = DateTime.Now;


		GuildSettings.SettingShrineReward(m_listShrineReward);
	}
	public void Start()
	{
		if (m_timeOpen <= DateTime.Now && m_timeClose > DateTime.Now)
		{
			m_bOpen = true;
			ShrineOpenProcess();
		}
	}
	public bool CheckShrineState()
	{
		if (m_bOpen)
		{
			// Closing moves both bounds forward one week, so the next open check compares against
			// next week's open time.
			if (DateTime.Now > m_timeClose)
			{
				m_bOpen = false;
				m_timeOpen = m_timeOpen.AddDays(7);
				m_timeClose = m_timeClose.AddDays(7);
			}
		}
		else
		{
			if (DateTime.Now >= m_timeOpen)
			{
				m_bOpen = true;
				ShrineOpenProcess();
			}
		}
		m_CheckTime = DateTime.Now;
		return true;
	}
	public void Update()
	{
		if (DateTime.Now > (m_CheckTime + new TimeSpan(0, 1, 0)))
		{
			CheckShrineState();
		}
	}
	public void SetShirineReward(List<GuildShrineRewardTemplate> list)
	{
		// The caller's list is cleared and refilled with the same template objects, not copies.
		list.Clear();
		foreach (GuildShrineRewardTemplate gtd in m_listShrineReward)
		{
			list.Add(gtd);
		}
	}
	public GuildShrineRewardTemplate GetShrineReward(int index)
	{
		foreach (GuildShrineRewardTemplate gtd in m_listShrineReward)
		{
			if (gtd.Index == index)
			{
				return gtd;
			}
		}
		return null;
	}
	public void ShrineOpenProcess()
	{
		// The snapshot must be taken before the clear below; otherwise the saved previous rewards
		// would be empty.
		SettingPrevShrineReward();
		m_listShrineReward.Clear();
		GuildSettings.SettingShrineReward(m_listShrineReward);

		Dictionary<string, GuildInstanceInfo> guildDic = BaseManager<GuildManager>.Instance.GetTotalGuildDic();
		Dictionary<string, GuildMemberInstanceInfo> memberDic = BaseManager<GuildMemberManager>.Instance.GetTotalGuildMemberDic();

		if (guildDic != null)
		{
			foreach (KeyValuePair<string, GuildInstanceInfo> item in guildDic)
			{
				GuildInstanceInfo info = item.Value;
				if (info == null)
					continue;
				info.InitShrineData();
			}
		}
		if (memberDic != null)
		{
			foreach (KeyValuePair<string, GuildMemberInstanceInfo> item in memberDic)
			{
				GuildMemberInstanceInfo info = item.Value;
				if (info == null)
					continue;
				info.InitShrineData();
			}
		}
	}
}
