/*
 * A popup that shows one skill's details and lets the player choose a target level with a slider,
 * then sends an upgrade request for it. SetSkillInfo stores the grid item, seeds virtualCurLevel
 * and sizes the slider. The slider and the plus and minus buttons move virtualCurLevel, and
 * RefreshInfo and RefreshDesc rebuild the cached strings, the level-up cost and the labels from
 * it. OnClickUpgrade checks the cost from the last RefreshInfo against owned items before sending.
 * _OnReceivedUpgrade reloads the skill and plays the glow and level-up effects, and Update hides
 * the glow after m_PlayTime.
 */
using UnityEngine;

public class Troop_SkillDesc : BasePopup
{
	#region Variable - Const

	/// <summary>
	/// Member names match sprite names: ToString() on a value is assigned directly as the button's
	/// normalSprite.
	/// </summary>
	enum eUpgradeButtonSpriteType
	{
		Ui_All_TapButton_A_a,
		Ui_All_TapButton_A_off
	}

	/// <summary>
	/// States the upgrade button can show; _SetUpgradeButtonChange maps each one to a look and a
	/// clickable flag.
	/// </summary>
	enum eUpgradeLockType
	{
		NONE,
		MASTER_NOT_ENOUGH_LEVEL,
		SKILL_MAX_LEVEL,
		SKILL_LOCKED
	}
	#endregion

	#region Variable Inspector : Desc
	[SerializeField]
	private UILabel m_SkillName;
	
	[SerializeField]
	private UISprite m_SkillIcon;
	
	[SerializeField]
	private UILabel m_SkillType;

	[SerializeField]
	private UILabel m_BubbleCost;

	[SerializeField]
	private GameObject m_BubbleObject;
	
	[SerializeField]
	private UILabel m_SkillDescription;
	
	[SerializeField]
	private UILabel m_SkillLevel;
	
	[SerializeField]
	private UILabel m_Skill_LvUpCost;

	#endregion

	#region Variable Inspector : Level
	[SerializeField]
	private UI_WealthColorEnable m_WealthColorEnable;

	[SerializeField]
	private UILabel m_CurLevelLabel;

	[SerializeField]
	private UILabel m_ToLevelLabel;

	[SerializeField]
	private UIButton m_UpgradeButton;
	private UIToggleLabel m_UpgradeButtonToggler;		// 껐다켜기하기 귀찮게 만들어진 것

	[SerializeField]
	private UISlider m_LevelSlider;
	#endregion

	#region Variable Inspector : Effect
	[SerializeField]
	private GameObject m_GlowEffect;

	[SerializeField]
	private TweenAlpha m_twn_Alpha;
	
	[SerializeField]
	private TweenPosition m_twn_Position;
	
	/// <summary>
	/// Seconds the glow has been active; _OnReceivedUpgrade resets it to zero and Update adds to
	/// it.
	/// </summary>
	private float m_elapsedTime;
	#endregion

	#region Variable Datas
	private Troop_SkillTab_EventHandler m_parentHandler;

	private string m_strName = string.Empty;
	private string m_strIcon = string.Empty;
	private string m_strType = string.Empty;
	private eCharacterSkillProperty m_enum_skillType = eCharacterSkillProperty.SKILL;
	private string m_strTooltip = string.Empty;
	private string m_strLevel = string.Empty;
	private string m_strCost = string.Empty;

	[SerializeField]
	private float m_PlayTime = 1f;


	[SerializeField]
	private GameObject m_LevelUpEffect;
	
	[SerializeField]
	private TweenAlpha m_LevelUpAlphaTween;

	[SerializeField]
	private TweenPosition m_LevelUpPositionTween;


	/// <summary>
	/// The target level picked on the slider. It starts at the skill's real level and is clamped to
	/// the enhance table's MaxLevel in RefreshInfo.
	/// </summary>
	private int virtualCurLevel;
	/// <summary>
	/// Total cost from the skill's real level up to virtualCurLevel. It is written by _GetLvUpCost
	/// and read later by OnClickUpgrade, so it only holds a current value after RefreshInfo has
	/// run.
	/// </summary>
	private int costSum;

	#endregion

	#region Variable Data
	private SkillGridItem m_ReferGrid;
	#endregion
	eUpgradeLockType m_UpgradeButtonLockType;

	#region Accessor
	/// <summary>
	/// Fetches the toggler from the upgrade button's GameObject on first access and caches it. It
	/// stays null while m_UpgradeButton is unassigned.
	/// </summary>
	public UIToggleLabel UPGRADE_TOGGLER
	{
		get
		{
			if (m_UpgradeButtonToggler == null)
			{
				if (m_UpgradeButton != null)
				{
					m_UpgradeButtonToggler = m_UpgradeButton.gameObject.GetComponent<UIToggleLabel>();
					// 상용적 스크립트를 이용하면서도 고정적 토글 릴레이션 옵션으로 조작 - 기본적으로 상용적 스크립트와 같이 쓰면 컴포넌트 껐다켜기만 해서는 화면에 보이거나 안 보이는 상황이 생김.
					m_UpgradeButtonToggler.TOGGLE_MODE = eLabelToggleMode.TOGGLE_BY_SCRIPT;
				}
			}

			return m_UpgradeButtonToggler;
		}
	}
	public Troop_SkillTab_EventHandler PARENT_HANDLER
	{
		get { return m_parentHandler; }
		set { m_parentHandler = value; }
	}
	#endregion


	#region Mono
	public void OnDisable()
	{
		_ResetLevelupTween();
		if( m_LevelUpEffect != null )
		{
			m_LevelUpEffect.SetActive(false);
		}
	}
	#endregion

	#region In The Module...
	/// <summary>
	/// Enables both level-up tweens and rewinds them to their start values, so the next activation
	/// plays from the beginning.
	/// </summary>
	private void _ResetLevelupTween()
	{
		if( m_LevelUpAlphaTween != null )
		{
			m_LevelUpAlphaTween.enabled = true;
			m_LevelUpAlphaTween.ResetToBeginning();
		}
		
		if( m_LevelUpPositionTween != null )
		{
			m_LevelUpPositionTween.enabled = true;
			m_LevelUpPositionTween.ResetToBeginning();
		}
	}
	public void StartLevelupTween()
	{
		if( m_LevelUpEffect != null )
		{
			m_LevelUpEffect.SetActive(true);
		}
		
		_ResetLevelupTween();
	}
	/// <summary>
	/// Closes the popup once the level-up animation ends, through the same path as the X button.
	/// </summary>
	public void OnFinishLevelupTween()
	{
		_ResetLevelupTween();
		if( m_LevelUpEffect != null )
		{
			m_LevelUpEffect.SetActive(false);
		}
		
		OnClickXButton();
	}

	/// <summary>
	/// The look (sprite and label) and the clickability are set independently. This allows a greyed
	/// button that can still be pressed.
	/// </summary>
	public void SetUpgradeButtonEnableMode(bool _EnableLook, bool _EnablePush)
	{
		if( _EnableLook )
		{
			if(m_UpgradeButton != null)
			{
				m_UpgradeButton.normalSprite = eUpgradeButtonSpriteType.Ui_All_TapButton_A_a.ToString();
			}
			
			if(UPGRADE_TOGGLER != null)
			{
				UPGRADE_TOGGLER.ToggleLabel_By_Script(true, false);
			}
		}
		else
		{
			if(m_UpgradeButton != null)
			{
				m_UpgradeButton.normalSprite = eUpgradeButtonSpriteType.Ui_All_TapButton_A_off.ToString();
			}
			
			if(UPGRADE_TOGGLER != null)
			{
				UPGRADE_TOGGLER.ToggleLabel_By_Script(false, false);
			}
		}
		
		if( m_UpgradeButton != null )
			m_UpgradeButton.isEnabled = _EnablePush;
	}
	#endregion	

	#region Override
	/// <summary>
	/// Copies the strings cached by RefreshInfo into the labels, so RefreshInfo must run first for
	/// current text. The bubble cost and the target level label come straight from virtualCurLevel.
	/// </summary>
	public void RefreshDesc()
	{
		if(m_ReferGrid == null)
			return;

		if (m_SkillName != null)
		{
			m_SkillName.text = m_strName;
		}
		if (m_SkillIcon != null)
		{
			m_SkillIcon.spriteName = m_strIcon;
		}
		if (m_SkillType != null)
		{
			m_SkillType.text = m_strType;
			m_SkillType.effectStyle = UILabel.Effect.Outline8;
			m_SkillType.effectColor = PARENT_HANDLER.GetOutlineColor(m_ReferGrid.SKILL_TYPE);
		}

		int bubbleCost = BaseManager<BubbleSystemManager>.Instance.GetConsumeBubble(m_ReferGrid.SKILL_INDEX, virtualCurLevel);
		if (m_BubbleCost != null)
		{
			m_BubbleCost.text = bubbleCost.ToString();
		}
		if(m_BubbleObject != null)
		{
			// A skill with no bubble cost hides the whole bubble group instead of showing 0.
			if(bubbleCost == 0)
			{
				m_BubbleObject.SetActive(false);
			}
			else
			{
				m_BubbleObject.SetActive(true);
			}
		}

		if (m_SkillDescription != null)
		{
			m_SkillDescription.text = m_strTooltip;
		}
		if (m_SkillLevel != null)
		{
			m_SkillLevel.text = m_strLevel;
		}
		if (m_Skill_LvUpCost != null)
		{
			m_Skill_LvUpCost.text = m_strCost;
		}

		if( m_CurLevelLabel != null )
		{
			// The left label shows the real stored level, and the right label shows the slider's
			// target level.
			m_CurLevelLabel.text = StringUtils.Append("Lv." , m_ReferGrid.SKILL_INSTANCE_DATA.SKILL_LEVEL.ToString());
		}
		if( m_ToLevelLabel != null )
		{
			m_ToLevelLabel.text = StringUtils.Append("Lv." , virtualCurLevel.ToString());
		}
	}

	/// <summary>
	/// Repeated requests for the current state return early. Both SKILL_MAX_LEVEL and SKILL_LOCKED
	/// grey the button out and block clicks. MASTER_NOT_ENOUGH_LEVEL only greys it, so a click
	/// still gets through.
	/// </summary>
	private void _SetUpgradeButtonChange(eUpgradeLockType lockType)
	{
		if( m_UpgradeButtonLockType == lockType )
			return;
		
		m_UpgradeButtonLockType = lockType;
		
		switch( lockType )
		{
		case eUpgradeLockType.NONE:
		{
			SetUpgradeButtonEnableMode(true, true);
		}
			break;
		case eUpgradeLockType.MASTER_NOT_ENOUGH_LEVEL:
		{
			SetUpgradeButtonEnableMode(false, true);
		}
			break;
		case eUpgradeLockType.SKILL_MAX_LEVEL:
		{
			SetUpgradeButtonEnableMode(false, false);
		}
			break;
		case eUpgradeLockType.SKILL_LOCKED:
		{
			SetUpgradeButtonEnableMode(false, false);
		}
			break;
		}
	}

	/// <summary>
	/// Uses the not-enough-level packet result name as a string-table key: the key with "_TITLE"
	/// appended gives the title, and the bare key gives the body. RefreshDesc is passed as the OK
	/// callback on this popup.
	/// </summary>
	public void ShowLimitedPopup()
	{
		string errorString = ePacketResult.PACKET_RESULT_NOT_ENOUGH_LEVEL.ToString();
		string messageStr = BaseManager<StringTable>.Instance.GetString(StringUtils.Append(errorString,"_TITLE"));
		string subMessageStr = BaseManager<StringTable>.Instance.GetString(errorString);
		BaseManager<UIManager>.Instance.ShowMessageBox_OK(messageStr,subMessageStr,this,"RefreshDesc", false);		
	}
	#endregion

	/// <summary>
	/// The reference is stored before the null check. Passing null therefore makes later refreshes
	/// return early.
	/// </summary>
	public void SetSkillInfo(SkillGridItem refer)
	{
		m_ReferGrid = refer;
		if (null == refer)
			return;

		if(m_UpgradeButton != null)
		{
			m_UpgradeButton.isEnabled = true;
		}

		// Without instance data the skill counts as level 1.
		int curLevel = 1;
		if (null != refer.SKILL_INSTANCE_DATA)
			curLevel = refer.SKILL_INSTANCE_DATA.SKILL_LEVEL;

		virtualCurLevel = curLevel;

		if(m_LevelSlider != null)
		{
			m_LevelSlider.value = 0f;
			// One step per level from the current skill level up to the character level. Example:
			// character level 10 and skill level 4 give 7 steps, for targets 4 through 10.
			m_LevelSlider.numberOfSteps = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.LEVEL - curLevel + 1;
		}
		

		RefreshInfo();
	}
	public void OnSliderChange()
	{
		if(m_LevelSlider == null || m_ReferGrid == null || m_ReferGrid.SKILL_INSTANCE_DATA == null)
		{
			return;
		}

		// Maps slider 0..1 onto the level gap and rounds. With a gap of 6, a value of 0.5 gives 3,
		// so virtualCurLevel is 4 + 3 = 7.
		float curslider = m_LevelSlider.value * (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.LEVEL - m_ReferGrid.SKILL_INSTANCE_DATA.SKILL_LEVEL);
		int tmp = Mathf.RoundToInt(curslider);

		virtualCurLevel = m_ReferGrid.SKILL_INSTANCE_DATA.SKILL_LEVEL + tmp;

		RefreshInfo();
		RefreshDesc();
	}
	public void OnClickMinus()
	{
		// With a single step there is no range to move through, and the step size below would
		// divide by zero.
		if( m_LevelSlider == null || m_LevelSlider.numberOfSteps == 1 )
			return;

		// Moves exactly one step. Example: with 7 steps, each press changes the value by 1/6.
		// Setting the value is expected to trigger OnSliderChange, which recomputes the level.
		m_LevelSlider.value -= 1f / (m_LevelSlider.numberOfSteps - 1);
	}
	public void OnClickPlus()
	{
		if( m_LevelSlider == null || m_LevelSlider.numberOfSteps == 1 )
			return;

		m_LevelSlider.value += 1f / (m_LevelSlider.numberOfSteps - 1);
	}

	protected override void Refresh()
	{
		RefreshInfo();
		RefreshDesc();
	}

	#region Inner Module - RefreshInfo
	public void RefreshInfo()
	{
		if(m_ReferGrid == null)
			return;

		if (m_ReferGrid.SKILL_INSTANCE_DATA == null || !m_ReferGrid.DATA_SET.HasValue)
			return;

		// The slider can reach the character level, which may exceed the skill's cap. The target
		// is therefore clamped here before the cost and tooltip use it.
		if(virtualCurLevel > m_ReferGrid.SKILL_ENHANCE_DATA.MaxLevel())
		{
			virtualCurLevel = m_ReferGrid.SKILL_ENHANCE_DATA.MaxLevel();
		}

		string tooltip = m_ReferGrid.DATA_SET.Value.TOOLTIP;
		m_strName = BaseManager<StringTable>.Instance.GetString(m_ReferGrid.DATA_SET.Value.NAME);
		m_strIcon = m_ReferGrid.DATA_SET.Value.ICON;
		m_strType = BaseManager<StringTable>.Instance.GetString(m_ReferGrid.DATA_SET.Value.SKILL_TYPE_TOOLTIP);
		m_enum_skillType = m_ReferGrid.SKILL_TYPE;
		// The tooltip's stat values are filled in for the target level, not the stored one.
		m_strTooltip = BaseManager<StringTable>.Instance.GetStatApply(tooltip, m_ReferGrid.SKILL_INDEX, virtualCurLevel);

		int curLevel = 1;
		if (null != m_ReferGrid.SKILL_INSTANCE_DATA)
			curLevel = m_ReferGrid.SKILL_INSTANCE_DATA.SKILL_LEVEL;

		m_strLevel = _GetLevelString(curLevel ,m_ReferGrid.SKILL_ENHANCE_DATA.MaxLevel());
		int cost = 0;
		// At the stored max level no cost is computed, so costSum keeps whatever value it held
		// before.
		if (curLevel == m_ReferGrid.SKILL_ENHANCE_DATA.MaxLevel())
			m_strCost = "MAX";
		else
		{
			cost = _GetLvUpCost(m_ReferGrid, curLevel, m_ReferGrid.SKILL_ENHANCE_DATA.MaxLevel());
			m_strCost = cost.ToString("#,##0");
		}

		if( m_WealthColorEnable != null )
		{
			int wealthItem = 0;
			SkillEnhanceSkillData.stEnhanceSkillData data;
			// With no enhance entry at the current level, the cost is shown against the money
			// wealth item. Otherwise it uses the entry's required item. OnClickUpgrade makes the
			// same choice.
			if( m_ReferGrid.SKILL_ENHANCE_DATA.GetEnhance( m_ReferGrid.SKILL_INSTANCE_DATA.SKILL_LEVEL, out data) == false )
			{
				BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY);
				if( template != null )
				{
					wealthItem = (int)template.ItemTemplateID;
				}
			}
			else
			{
				wealthItem = data.nRequireID;
			}

			m_WealthColorEnable.SetWealthItem( wealthItem, cost, true );
			m_WealthColorEnable.Refresh();
		}
	}
	#endregion

	private string _GetLevelString( int cur, int max)
	{
		if( cur == max )
		{
			return "MAX";
		}

		return StringUtils.Append("Lv." , virtualCurLevel.ToString(), "/" , max.ToString());
	}
	/// <summary>
	/// Sums nRequireCount from each enhance entry for levels curLevel through virtualCurLevel - 1.
	/// Example: going from 4 to 6 adds the entries for levels 4 and 5. Levels with no entry add
	/// nothing. The total is also stored in costSum.
	/// </summary>
	int _GetLvUpCost(SkillGridItem refer, int curLevel, int maxLevel)
	{
		if (refer == null)
			return 0;

		if (curLevel == maxLevel)
			return 0;

		if (refer.SKILL_INSTANCE_DATA == null)
			return 0;

		costSum = 0;

		SkillEnhanceSkillData.stEnhanceSkillData stSkillEnhanceSkillData;
		for( int i = curLevel ; i < virtualCurLevel ; ++i )
		{
			if (refer.SKILL_ENHANCE_DATA.GetEnhance(i, out stSkillEnhanceSkillData))
				costSum += stSkillEnhanceSkillData.nRequireCount;
		}

		return costSum;
	}

	#region BUTTON FUNCTIONS
	/// <summary>
	/// Deletes the popup first, then clears the parent's selection so no skill stays highlighted.
	/// </summary>
	public void OnClickXButton()
	{
		base.DeleteSelfObject();
		if( PARENT_HANDLER != null )
		{
			PARENT_HANDLER.ToggleSelect(null);
		}
	}

	public void OnClickUpgrade()
	{
		if(m_ReferGrid == null || m_ReferGrid.SKILL_INSTANCE_DATA == null)
			return;

		// 현재 레벨보다 높지 않다면
		int tmpSkillLevel = virtualCurLevel - m_ReferGrid.SKILL_INSTANCE_DATA.SKILL_LEVEL;
		// A target at or below the stored level sends nothing.
		if( tmpSkillLevel < 1 )
			return;

		SkillEnhanceSkillData.stEnhanceSkillData stSkillEnhanceSkillData;
		int itemIndex = 0;
		int ownCount = 0;

		if (m_ReferGrid.SKILL_ENHANCE_DATA.GetEnhance(m_ReferGrid.SKILL_INSTANCE_DATA.SKILL_LEVEL, out stSkillEnhanceSkillData) == false)
		{
			ownCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY);
			BaseItemTemplate moneyTemplate = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY);
			if (moneyTemplate != null)
				itemIndex = (int)moneyTemplate.ItemTemplateID;
		}
		else
		{
			itemIndex = stSkillEnhanceSkillData.nRequireID;
			ownCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(itemIndex);
		}

		// 돈이 부족하다면
		if (ownCount < costSum)
		{
			BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(itemIndex);
			return;
		}
		
		// 아직 해금 조건 전(잠겨있음)
		if (m_ReferGrid.LOCKED)
		{
			_FailUpgrade();
		}
		// 스킬업그레이드
		else
		{
			SkillInstanceData stInstanceData = m_ReferGrid.SKILL_INSTANCE_DATA;
			string stringTag = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.UUID;
			// The server receives the number of levels to gain, not the target level, and replies
			// through _OnReceivedUpgrade on this object.
			BaseManager<NetworkManager>.Instance.SendSkillUpgrade(stringTag, stInstanceData.SKILL_TAG, virtualCurLevel - m_ReferGrid.SKILL_INSTANCE_DATA.SKILL_LEVEL, this, "_OnReceivedUpgrade");
		}
	}
	void _OnReceivedUpgrade(object body)
	{
		// The result is read from the user data's last packet result, not from the body argument.
		ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;

		if ((int)result != (int)ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			return;
		}

		m_ReferGrid.RefreshItem();

		// Re-seeding from the refreshed item resets the slider to zero and the target to the new
		// real level.
		SetSkillInfo(m_ReferGrid);

		RefreshDesc();

		if(m_GlowEffect != null)
		{
			if(m_twn_Alpha != null)
			{
				m_twn_Alpha.ResetToBeginning();			
				m_twn_Alpha.enabled = true;		
			}

			if(m_twn_Position != null)
			{
				m_twn_Position.ResetToBeginning();
				m_twn_Position.enabled = true;	
			}

			// Turning the glow off and on restarts it even when it is already active.
			m_GlowEffect.SetActive(false);
			m_GlowEffect.SetActive(true);
			m_elapsedTime = 0f;
		}

		StartLevelupTween();

		HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Character_Master_Skill_Level_Up.ToString() );
		//변경일 경우 상세 페이지 리프레시
		if( BaseManager<TroopManager>.Instance != null && BaseManager<TroopManager>.Instance != null
		   && BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA != null && BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.FACTOR_TABLE != null)
		{
			BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.FACTOR_TABLE.SetSubCharacterViewPassiveGrowTemplate(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA);
			if(BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW != null)
			{
				BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW.Refresh();
			}
		}

		if(BaseManager<TroopManager>.Instance.TROOP_VIEW != null)
		{
			//NEW마크 관련
			BaseManager<TroopManager>.Instance.TROOP_VIEW.UpdateTroopTabDot();
			BaseManager<TroopManager>.Instance.TROOP_VIEW.RefreshLeftIconRedPoint();
		}
	}

	private void _FailUpgrade()
	{
	}

	#endregion

	#region Effect
	public void Update()
	{
		// Time is only counted while the glow is active.
		if(m_GlowEffect != null)
		{
			if(m_GlowEffect.activeSelf)
			{
				m_elapsedTime += Time.smoothDeltaTime;
			}
		}

		// The glow is hidden once it has been active longer than m_PlayTime seconds (1 by
		// default).
		if(m_elapsedTime > m_PlayTime)
		{
			m_GlowEffect.SetActive(false);
		}
	}
	#endregion	
	/// <summary>
	/// Hides any glow left over from a previous upgrade each time the popup opens.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();

		if(m_GlowEffect != null)
		{
			m_GlowEffect.SetActive(false);
		}
	}
}
