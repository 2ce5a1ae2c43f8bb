/*
 * Holds two pieces of the guild member UI: a scroll row that shows one member's emblem, level,
 * nickname, rank, donated experience and last login, and a base class for member pages. The row
 * stores its data and click callback in SetData and draws only on Refresh, which resets every
 * widget first. The page base refreshes before activating its object and simply deactivates on
 * close.
 */
using UnityEngine;

public class Ui_GuildMember_GridItem : BaseScrollItem
{
	[SerializeField]
	protected Ui_Represent_GridItem m_EmblemGrid;
	[SerializeField]
	protected UILabel m_CharLevel;
	[SerializeField]
	protected UILabel m_CharNickname;
	[SerializeField]
	protected UILabel m_MemberRank;
	[SerializeField]
	protected UISprite m_DonateIcon;
	[SerializeField]
	protected UILabel m_DonateAmount;
	[SerializeField]
	protected UILabel m_ConnectTime;

	private GuildMemberData m_MemberData = null;

	private OnClickMethod m_OnClickMethod = null;
	
	public delegate void OnClickMethod(GuildMemberData memData);



	public void SetData(GuildMemberData memData, OnClickMethod onClick)
	{
		m_MemberData = memData;
		m_OnClickMethod = onClick;
	}

	public void InitUI()
	{
		if (m_EmblemGrid != null)
			m_EmblemGrid.UIInit();
		if (m_CharLevel != null)
			m_CharLevel.text = string.Empty;
		if (m_CharNickname != null)
			m_CharNickname.text = string.Empty;
		if (m_MemberRank != null)
			m_MemberRank.text = string.Empty;
		
		if (m_DonateIcon != null)
			m_DonateIcon.spriteName = GuildSettings.GuildExpSpriteString;
		if (m_DonateAmount != null)
			m_DonateAmount.text = string.Empty;

		if (m_ConnectTime != null)
			m_ConnectTime.text = string.Empty;
	}

	public void Refresh()
	{
		InitUI();

		if (m_MemberData == null)
		{
			return;
		}

		if (m_EmblemGrid != null)
		{
			m_EmblemGrid.Icon = m_MemberData.RepresentInfo.EmblemIconIndex;
			m_EmblemGrid.Outline = m_MemberData.RepresentInfo.EmblemOutlineIndex;
		}


		if (m_CharLevel != null)
		{
			m_CharLevel.text = string.Format("Lv.{0}", m_MemberData.RepresentInfo.GetAccountLevel());
		}

		if (m_CharNickname != null)
		{
			m_CharNickname.text = m_MemberData.RepresentInfo.VIEW_NICKNAME;
		}
		
		if (m_MemberRank != null)
		{
			m_MemberRank.text = m_MemberData.GetMemberRankString();
		}

		if (m_DonateAmount != null)
		{
			m_DonateAmount.text = string.Format("{0:n0}", m_MemberData.DonateExp);
		}

		if (m_ConnectTime != null)
		{
			m_ConnectTime.text = _GetLastConnectString();
		}
	}

	protected virtual string _GetLastConnectString()
	{
		if (m_MemberData == null)
		{
			return string.Empty;
		}

		// LastLoginTicks is read as DateTime ticks, which count 100-nanosecond intervals from the
		// start of year 1.
		System.DateTime lastTime = new System.DateTime(m_MemberData.RepresentInfo.LastLoginTicks);
		
		return HavanaString.GetLastConnectString(lastTime);
	}

	public virtual void OnClickShowDetailView()
	{
		if (m_MemberData != null)
		{
			BaseManager<UIManager>.Instance.ShowRepresentInfoUI(m_MemberData.RepresentInfo, true);
		}
	}

	public void OnClickThis()
	{
		// The callback receives the stored member data, which is null if SetData was given none.
		if (m_OnClickMethod != null)
		{
			m_OnClickMethod(m_MemberData);
		}
	}
}



public class Ui_GuildMemberBasePage : CacheObject
{
	public Ui_GuildMemberPage ParentPage = null;

	public virtual void InitUI()
	{

	}
	
	public virtual void OpenUI()
	{
		// Refresh runs before the object is activated, so a page appears already filled.
		Refresh();
		SelfObject.SetActive(true);
	}

	public virtual void Refresh()
	{
	}

	public virtual void CloseUI()
	{
		SelfObject.SetActive(false);
	}
}
