/*
 * Owns the chat window and its tabs. PrepareHandler wires the exit button and the first two tab
 * buttons, prepares and hides each chat tab, and registers itself as UIManager.ChatHandler; Awake
 * then opens the channel tab. SelectTab swaps the active button, disabled button and tab object by
 * the integer value of eChatTabType, so all three lists must be ordered by that enum. Incoming
 * announcements and messages go to the tab at the same index.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Chat_Total_EventHandler : CacheObject
{
	public static int MAX_CHANNEL_NUM = 100;

	/// <summary>
	/// The setter stores the value first, so the channel changes even when no chat handler is
	/// registered. The announcement replaces '$' in the common string with the channel number, for
	/// example 7.
	/// </summary>
	public static int CUR_CHANNEL 
	{
		get {
			return m_curChannel;
		}
		set {
			m_curChannel = value;

			if(BaseManager<UIManager>.Instance.ChatHandler != null) {
				if(BaseManager<UIManager>.Instance.ChatHandler.m_ChatTabs == null)
					return;


				if(BaseManager<UIManager>.Instance.ChatHandler.m_ChatTabs.Count > 0 && BaseManager<UIManager>.Instance.ChatHandler.m_ChatTabs[0] != null)
				{
					BaseManager<UIManager>.Instance.ChatHandler.m_ChatTabs[0].DisplayMsg(eChatGridMode.ANNOUNCE_GRID, null, StringUtils.Replace(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_ON_SUCCESS_CHAT_CHANNEL_CHANGE), '$', m_curChannel.ToString()), Color.yellow);

					UI_ChannelChat_EventHandler lootChat = BaseManager<UIManager>.Instance.ChatHandler.m_ChatTabs[0] as UI_ChannelChat_EventHandler;
					if(lootChat != null)
						lootChat.RefreshPageState();
				}
			}
		}
	}

	private static int	m_curChannel = 0;

	public eChatTabType SelectedTab {
		get {
			return m_SelectedTab;
		}
	}

	// 채팅 탭
	[SerializeField]
	private List<UI_BaseChat_EventHandler> m_ChatTabs = new List<UI_BaseChat_EventHandler>();
	// 열림 상태의 탭 딜레이트
	[SerializeField]
	private List<UIButton> m_ActiveTabs = new List<UIButton>();
	// 닫힘 상태의 탭 딜레이트
	[SerializeField]
	private List<UIButton> m_DisableTabs = new List<UIButton>();

	// 창 종료 버튼
	[SerializeField]
	private UIButton m_ExitButton = null;

	private eChatTabType m_SelectedTab = eChatTabType.E_TYPE_CHANNEL;

	#region 초기화
	/// <summary>
	/// Guards PrepareHandler so that repeat calls do not rewire delegates or hide the tabs again.
	/// </summary>
	private bool m_IsInitted = false;
	public void PrepareHandler()
	{
		if(m_IsInitted)
			return;

		if(m_ExitButton != null)
		{
			m_ExitButton.onClick.Clear();
			m_ExitButton.onClick.Add(new EventDelegate(this.OnClickXButton));
		}

		if(m_ChatTabs != null)
		{
			for(int i = 0 ; i < m_ChatTabs.Count ; i++)
			{
				// Tab indices with no matching eChatTabType value are left untouched.
				if(!System.Enum.IsDefined(typeof(eChatTabType), i))
					continue;

				if(m_ChatTabs[i] != null)
				{
					m_ChatTabs[i].Parent_Total_Handler = this;
					m_ChatTabs[i].PrepareUI();

					m_ChatTabs[i].SelfObject.SetActive(false);
				}
			}
		}

		// Active 그룹 초기화
		if(m_ActiveTabs != null)
		{
			for(int i = 0 ; i < m_ActiveTabs.Count ; i++)
			{
				if(m_ActiveTabs[i] != null)
				{
					m_ActiveTabs[i].gameObject.SetActive(false);
				}
			}
		}

		// Disable 그룹 초기화
		if(m_DisableTabs != null)
		{
			for(int i = 0 ; i < m_DisableTabs.Count ; i++)
			{
				if(m_DisableTabs[i] != null)
				{
					// Only the first two disabled buttons get click delegates, for the channel and
					// guild tabs; the rest are hidden.
					if(i < 2)
					{
						m_DisableTabs[i].gameObject.SetActive(true);

						m_DisableTabs[i].onClick.Clear();
						EventDelegate tabDelegate = _GetTabDelegate(i);
						if(tabDelegate != null) {
							m_DisableTabs[i].onClick.Add(tabDelegate);
						}
					}
					else
					{
						m_DisableTabs[i].gameObject.SetActive(false);
					}
				}
			}
		}

		BaseManager<UIManager>.Instance.ChatHandler = this;

		m_IsInitted = true;
	}
	#endregion

	#region Unity 함수
	void Awake()
	{
		PrepareHandler();

		SelectTab(eChatTabType.E_TYPE_CHANNEL);
	}

	void OnEnable()
	{
		// While the window is enabled, the back button acts like the X button and calls
		// UIManager.Next.
		BaseManager<UIManager>.Instance.SetBackButtonMode(() => {
			BaseManager<UIManager>.Instance.Next();
		});
	}
	#endregion

	#region 기능(일반)
	public void SelectTab(eChatTabType selectTab)
	{
		// The old selection is turned off before the new one is turned on. Selecting the current
		// tab again therefore ends with it shown, as happens in Awake, where m_SelectedTab already
		// starts at E_TYPE_CHANNEL.
		if(m_ActiveTabs != null)
		{
			if(m_ActiveTabs.Count > (int)m_SelectedTab && m_ActiveTabs[(int)m_SelectedTab] != null)
			{
				m_ActiveTabs[(int)m_SelectedTab].gameObject.SetActive(false);
			}

			if(m_ActiveTabs.Count > (int)selectTab && m_ActiveTabs[(int)selectTab] != null)
			{
				m_ActiveTabs[(int)selectTab].gameObject.SetActive(true);
			}
		}

		if(m_DisableTabs != null)
		{
			if(m_DisableTabs.Count > (int)m_SelectedTab && m_DisableTabs[(int)m_SelectedTab] != null)
			{
				m_DisableTabs[(int)m_SelectedTab].gameObject.SetActive(true);
			}

			if(m_DisableTabs.Count > (int)selectTab && m_DisableTabs[(int)selectTab] != null)
			{
				m_DisableTabs[(int)selectTab].gameObject.SetActive(false);
			}
		}

		if(m_ChatTabs != null)
		{
			if(m_ChatTabs.Count > (int)m_SelectedTab && m_ChatTabs[(int)m_SelectedTab] != null)
			{
				m_ChatTabs[(int)m_SelectedTab].SelfObject.SetActive(false);
			}

			if(m_ChatTabs.Count > (int)selectTab && m_ChatTabs[(int)selectTab] != null)
			{
				m_ChatTabs[(int)selectTab].SelfObject.SetActive(true);
			}
		}

		m_SelectedTab = selectTab;
	}

	private EventDelegate _GetTabDelegate(int tabNum)
	{
		EventDelegate dele = null;

		switch(tabNum)
		{
			case 0:
				dele = new EventDelegate(this.SelectNormalTab);
				break;
			case 1:
				dele = new EventDelegate(this.SelectGuildTab);
				break;
			default:
				break;
		}

		return dele;
	}
	#endregion

	#region 기능(탭 전용)
	private void SelectNormalTab()
	{
		SelectTab(eChatTabType.E_TYPE_CHANNEL);
	}
	private void SelectGuildTab()
	{
		SelectTab(eChatTabType.E_TYPE_GUILD);
	}
	private void SelectCheatTab()
	{
	}
	#endregion

	#region 수신
	public void ShowAnnouncement(eChatTabType targetTab, string content, Color? conColor)
	{
		if(m_ChatTabs == null)
			return;

		// A message for a tab index that is out of range or null is dropped silently.
		if(m_ChatTabs.Count > (int)targetTab && m_ChatTabs[(int)targetTab] != null)
		{
			m_ChatTabs[(int)targetTab].OnReceiveAnnounceMsg(content, conColor);
		}
	}

	public void ReceivedChatMsg(eChatTabType targetTab, string sender, string content, Color conColor, bool bIncludeSelf = true)
	{
		if(m_ChatTabs == null)
			return;

		if(m_ChatTabs.Count > (int)targetTab && m_ChatTabs[(int)targetTab] != null)
		{
			m_ChatTabs[(int)targetTab].OnReceiveNormalMsg(sender, content, conColor, bIncludeSelf);
		}
	}
	#endregion

	#region Delegate From inspector
	public void OnClickXButton()
	{
		BaseManager<UIManager>.Instance.Next();
	}
	#endregion
}
