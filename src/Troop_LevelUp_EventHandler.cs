/*
 * Runs a popup that levels up the character held in TroopManager.CHARACTER_INST_DATA by feeding it
 * drinks. It registers itself with TroopManager in Awake and fills the level, experience and drink
 * slots on enable. When disabled, it has the manager send the pending drink use. Update polls the
 * manager for a character switch, detected by TreeIndex, and applies a deferred button refresh
 * that the click handlers request through a flag. The one-level and max-level handlers ask
 * TroopManager which drinks to use, press the matching slots, then send the change in one call and
 * refresh the detail view.
 */
using System.Collections.Generic;
using UnityEngine;


public class Troop_LevelUp_EventHandler : BasePopup
{
	[SerializeField] private UILabel m_NameLabel;
	[SerializeField] private UILabel m_LevelLabel;
	[SerializeField] private UILabel m_MaxLevelLabel;
	[SerializeField] private UILabel m_IntimacyLabel;
	[SerializeField] private UILabel m_ExpAmountLabel;
	[SerializeField] private UILabel m_ExpPercentageLabel;
	[SerializeField] private UILabel m_ExpReqLabel;
	[SerializeField] private UISprite m_ExpBarSprite;
	[SerializeField] private UISprite m_PropertyIcon;

	/// <summary>
	/// Drink slots. Each refresh gives a slot its list position as ORDER, and the click handlers
	/// address slots by that same position.
	/// </summary>
	[SerializeField] private List<GrowItemNode> m_listDrinks = new List<GrowItemNode>();

	[SerializeField] private DeckSetting_MasterGridItem_EventHandler m_MasterEventHandler;
	[SerializeField] private Troop_TopInfo_EventHandler m_TopInfo_EventHandler;

	[SerializeField] private GameObject m_DrinkDisableObject;
	[SerializeField] private GameObject m_LevelupEnableObject;
	[SerializeField] private GameObject m_LevelupDisableObject;

	private TroopDetail_BasePanel_EventHandler m_baseWindow;
	private TroopView m_troopView;
	/// <summary>
	/// Character as of the last redraw. Update compares its TreeIndex with the manager's current
	/// character to spot a switch.
	/// </summary>
	private CharacterInstanceData m_characterInstanceData;
	/// <summary>
	/// Set by SignalButtonRefresh and consumed in the next Update. RefreshUpButtons clears it only
	/// after its null check passes, so while no character is selected the refresh is retried every
	/// frame.
	/// </summary>
	private bool m_SignalButtonRefresh;

	/// <summary>
	/// Lazily finds the first TroopView in the scene and caches it. The search repeats on each
	/// access while none exists.
	/// </summary>
	public TroopView TROOP_VIEW { get { if(m_troopView==null) m_troopView = FindObjectOfType<TroopView>(); return m_troopView; } }
	public TroopDetail_BasePanel_EventHandler TROOP_DETAIL_BASE_WINDOW { get { if(m_baseWindow==null) m_baseWindow = gameObject.GetComponentInParent<TroopDetail_BasePanel_EventHandler>(); return m_baseWindow; } }

	protected override void Refresh()
	{
	}

	protected override void Awake()
	{
		// Lets TroopManager reach this page once it has been loaded.
		BaseManager<TroopManager>.Instance.TROOP_LEVELUP_PAGE = this;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		this.RefreshLevel();

		this.RefreshUpButtons();
	}

	private void OnDisable()
	{
		// Closing the popup hands any queued drink use to the manager for sending.
		BaseManager<TroopManager>.Instance.SendTroopGrowDrink();

		if(m_MasterEventHandler != null)
		{
			m_MasterEventHandler.DestroyAllEffect();
		}
	}

	public void SignalButtonRefresh()
	{
		m_SignalButtonRefresh = true;
	}

	private void Update()
	{
		// A switch is detected only when both the cached and the current character exist. If the
		// cache is null, only OnEnable reloads it.
		if(m_characterInstanceData != null && BaseManager<TroopManager>.Instance != null && BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA != null &&
			(m_characterInstanceData.TreeIndex != BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.TreeIndex))
		{
			this.RefreshLevel();
		}

		if(m_SignalButtonRefresh)
		{
			this.RefreshUpButtons();
		}
	}

	private void RefreshUpButtons()
	{
		if(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null) return;

		//드링크 버튼 상태 갱신.
		var isEnableEXP = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.CanGetMoreExpDrink(BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel());
		//레벨 업 버튼 상태 갱신.
		var isEnableLv = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.LEVEL < BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel();
		// Level-up stays enabled only while the character level is below the account level. For
		// example, level 29 with account level 30 is enabled, and 30 with 30 is disabled.
		if(m_DrinkDisableObject != null) m_DrinkDisableObject.SetActive(!isEnableEXP);
		if(m_LevelupEnableObject != null) m_LevelupEnableObject.SetActive(isEnableLv);
		if(m_LevelupDisableObject != null) m_LevelupDisableObject.SetActive(!isEnableLv);
		m_SignalButtonRefresh = false;
	}

	public void ShowLevelUpEffect()
	{
		//캐릭터(레벨) 이펙트 표시.
		if (m_MasterEventHandler != null)
		{
			m_MasterEventHandler.ShowLevelUpEffect(true);
		}

		//상단 정보 갱신.
		if(m_TopInfo_EventHandler != null)
		{
			m_TopInfo_EventHandler.Init();
		}
	}

	public void RefreshLevel()
	{
		CharInfoRefresh();
		this.RefreshLvl();
		if (m_TopInfo_EventHandler != null)
		{
			m_TopInfo_EventHandler.Init();
		}
	}

	private void CharInfoRefresh()
	{
		m_characterInstanceData = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA;
		if(m_characterInstanceData == null) return;
		//상단 정보 갱신.
		if (m_TopInfo_EventHandler != null)
		{
			m_TopInfo_EventHandler.Init();
		}

		//술 목록 갱신..
		for (int i = 0; i < m_listDrinks.Count; i++)
		{
			if (m_listDrinks[i] == null)
			{
				continue;
			}

			// ORDER is set before RefreshGrowDrink so the slot refreshes for its own position.
			m_listDrinks[i].ORDER = i;
			m_listDrinks[i].RefreshGrowDrink();
		}
	}

	private void RefreshLvl()
	{
		if(m_characterInstanceData == null) return;
		//레벨.
		if(m_LevelLabel != null)
		{
			m_LevelLabel.text = m_characterInstanceData.LEVEL.ToString();
		}

		if(m_MaxLevelLabel != null)
		{
			m_MaxLevelLabel.text = "/" + m_characterInstanceData.LEVEL_DATA.GetMaxLavel().ToString();
		}
		//레벨 경험치(누적, 다음 레벨까지 남은 경험치).
		long NéedNextLevelExp = m_characterInstanceData.LEVEL_DATA.GetNextLevelRestExpByLevel(m_characterInstanceData.LEVEL);
		// This is the experience earned inside the current level. For example, a level span of
		// 1000 with 250 still remaining gives 750, shown as "750/1000", and the requirement label
		// shows 250.
		long nextLevelExp = NéedNextLevelExp - m_characterInstanceData.LEVEL_DATA.GetNextLevelRestExp(m_characterInstanceData.EXP);
		if(m_ExpAmountLabel != null)
		{
			m_ExpAmountLabel.text = StringUtils.Append(nextLevelExp.ToString(), "/", NéedNextLevelExp.ToString());
		}
		if(m_ExpReqLabel != null)
		{
			// "n0" adds group separators and no decimals, so 12345 shows as "12,345" under an
			// English culture.
			m_ExpReqLabel.text = (NéedNextLevelExp- nextLevelExp).ToString("n0");
		}
		//경험치(퍼센트) 계산.
		float exp = m_characterInstanceData.LEVEL_DATA.GetPercentage((int)m_characterInstanceData.EXP);
		if(m_ExpPercentageLabel != null)
		{
			// The percentage is truncated, not rounded: 0.756 shows as "(75%)". The bar below uses
			// the unscaled fraction.
			m_ExpPercentageLabel.text = StringUtils.Append("(", ((int)(exp * 100)).ToString(), "%)");
		}
		//경험치 바
		if(m_ExpBarSprite != null)
		{
			m_ExpBarSprite.fillAmount = exp;
		}

		//술 목록 갱신..
		for (int i = 0; i < m_listDrinks.Count; i++)
		{
			if (m_listDrinks[i] == null)
			{
				continue;
			}

			m_listDrinks[i].ORDER = i;
			m_listDrinks[i].RefreshGrowDrink();
		}
	}
	
	public void OnClickExit()
	{
		// Ignores exit clicks while the popup object is already hidden.
		if(!this.SelfObject.activeSelf) return;

		base.DeleteSelfObject();
	}

	public void OnClickAdd_1_Level()
	{
		if(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null) return;

		//유저 레벨이 부족 또는 hero가 max점일 때.
		if (BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel() <= BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.LEVEL || BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.IsMaxLvl())
		{
			// This is the same rule that disables the level-up button. It fails when the account
			// level is at or below the character level, or when the character is at max level.
			BaseManager<TroopManager>.Instance.ShowCannotExpMessage();
			return;
		}

		List<int> IndexList = null;
		if (BaseManager<TroopManager>.Instance.AutoDrink_1_judge(out IndexList))
		{
			for (int i = 0; i < IndexList.Count; i++)
			{
				// The i-th chosen index goes to the i-th drink slot, so the judge's list lines up
				// with m_listDrinks by position.
				m_listDrinks[i].OnClickGrowItem(IndexList[i]);
			}

			//(수량 변경/서버 전송) 아이템 정보 변경사항 한번에 전송.
			BaseManager<TroopManager>.Instance.RefreshDrinkList();

			//캐릭터 상세 갱신.
			if(BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW != null)
			{
				BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW.Refresh();
			}
		}
		else
		{
			this._Message_Levelup_Failed();
		}

		// Button states are updated on the next Update, whether the level-up succeeded or failed.
		this.SignalButtonRefresh();
	}

	public void OnClickAdd_Max_Level()
	{
		if(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null) return;

		//유저 레벨이 부족 또는 hero가 max점일 때.
		if (BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel() <= BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.LEVEL || BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.IsMaxLvl())
		{
			BaseManager<TroopManager>.Instance.ShowCannotExpMessage();
			return;
		}

		List<int> IndexList = null;
		int judge = BaseManager<TroopManager>.Instance.AutoDrink_Max_judge(out IndexList);
		// A null list returns silently, with no message and no button refresh. A zero result with
		// a list counts as failure.
		if (IndexList == null) return;
		if (judge != 0)
		{
			for (int i = 0; i < IndexList.Count; i++)
			{
				m_listDrinks[i].OnClickGrowItem(IndexList[i]);
			}

			//(수량 변경/서버 전송) 아이템 정보 변경사항 한번에 전송.
			BaseManager<TroopManager>.Instance.RefreshDrinkList();

			//캐릭터 상세 갱신.
			if(BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW != null)
			{
				BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW.Refresh();
			}
		}
		else
		{
			this._Message_Levelup_Failed();
		}

		this.SignalButtonRefresh();
	}

	private void _Message_Levelup_Failed()
	{
	}
}
