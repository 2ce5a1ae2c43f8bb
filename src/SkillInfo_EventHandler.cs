/*
 * Displays one skill's icon, name, tooltip, cooldown, level and upgrade cost, and sends an upgrade
 * request. Refresh rereads everything and runs from Awake and from both property setters, so
 * assigning SKILL_INSTANCE and then SKILL_INSTANCE_DATA redraws twice. The name, icon, tooltip and
 * cooldown come from SKILL_INSTANCE, while the current level comes from SKILL_INSTANCE_DATA. The
 * upgrade section needs both that level and enhance data. OnReceivedUpgrade redraws after the
 * upgrade reply and plays the upgrade animation.
 */
using UnityEngine;

//==============================================================================
public class SkillInfo_EventHandler : MonoBehaviour
{
	/// <summary>
	/// 테스트용 스킬정보 UI
	/// </summary>

	//===========================================================================
	// UI
	//===========================================================================
	[SerializeField] UISprite									m_IconSprite;
	[SerializeField] UILabel									m_NameLabel;
	[SerializeField] UILabel									m_DescriptionLabel;
	[SerializeField] UILabel									m_CooltimeValueLabel;
	[SerializeField] GameObject									m_CooltimeGameObject;

	[SerializeField] UIButton									m_SkillUpgradeButton;
	[SerializeField] UILabel									m_SkillLevelLabel;
	[SerializeField] UILabel									m_UpgradeCostLabel;
	[SerializeField] Animation									m_UpgradeDirectionAnimation;
	[SerializeField] UISprite									m_CoinSprite;

	SkillInstanceData											m_skill_InstanceData;
	public SkillInstanceData									SKILL_INSTANCE_DATA
	{
		get { return m_skill_InstanceData; }
		set 
		{ 
			m_skill_InstanceData	= value;
			Refresh();
		}
	}

	SkillInstance												m_skill_Instance;
	public SkillInstance										SKILL_INSTANCE
	{
		get { return m_skill_Instance; }
		set 
		{ 
			m_skill_Instance		= value;
			Refresh();
		}
	}

	//==========================================================================================
	void Awake()
	{
		Refresh();
	}

	//==========================================================================================
	public void Refresh()
	{
		//==========================================================================================
		// Null 체크
		//==========================================================================================
		if( SKILL_INSTANCE == null ||
			SKILL_INSTANCE.DataSet == null )
		{
			// Without an instance or data set, only the icon, name, description and cooldown are
			// cleared. The level and upgrade widgets keep whatever the previous Refresh wrote.
			m_IconSprite.spriteName	= string.Empty;
			m_NameLabel.text		= string.Empty;
			m_DescriptionLabel.text	= string.Empty;
			m_CooltimeGameObject.SetActive( false );
			return;
		}

		//==========================================================================================
		// 쿨타임 라벨
		//==========================================================================================
		float cooltime				= SKILL_INSTANCE.GetCooltime();
		// A zero or negative cooldown hides the row. Otherwise the value is formatted with "0.",
		// so no fractional digits are shown.
		if( cooltime <= 0.0f )
		{
			m_CooltimeGameObject.SetActive(false);
		}
		else
		{
			//쿨타임 라벨.
			m_CooltimeGameObject.SetActive(true);

			// 쿨타임에 대한 증가, 감소 수치를 반영안되는 이슈가 발생되서, SKILL_INSTANCE.GetCooltime에서 반영함.
			m_CooltimeValueLabel.text = cooltime.ToString("0.");
		}

		//==========================================================================================
		// 스킬의 정보표시
		//==========================================================================================
		string skillName			= SKILL_INSTANCE.DataSet.Value.NAME;
		string skillToolTip			= SKILL_INSTANCE.DataSet.Value.TOOLTIP;
		string skillIcon			= SKILL_INSTANCE.DataSet.Value.ICON;

		string stringValue			= string.Empty;

		// An empty key leaves the label blank instead of querying the string table.
		if( false == string.IsNullOrEmpty(skillName) )
			stringValue				= BaseManager<StringTable>.Instance.GetString( skillName );
		m_NameLabel.text			= stringValue;

		stringValue					= string.Empty;
		if( false == string.IsNullOrEmpty(skillToolTip) )
			stringValue				= BaseManager<StringTable>.Instance.GetStatApply( skillToolTip, SKILL_INSTANCE );
		m_DescriptionLabel.text		= stringValue;

		m_IconSprite.spriteName		= skillIcon;

		// 스킬 업그레이드 하기
		SkillEnhanceSkillData enhance_data				= BaseManager<SkillEnhanceManager>.Instance.GetEnhanceData( SKILL_INSTANCE.SkillDataIndex );
		// Defaults 0 and 1 cover missing data: with neither source the label reads "0 / 1". Level
		// 3 of 5 reads "3 / 5", and a level equal to the maximum reads "MAX".
		if( m_SkillLevelLabel != null )
		{
			int currentLevel						= 0;
			int maxLevel							= 1;

			if( enhance_data != null )
			{
				maxLevel							= enhance_data.MaxLevel();
			}

			if( SKILL_INSTANCE_DATA != null )
			{
				currentLevel						= SKILL_INSTANCE_DATA.SKILL_LEVEL;
			}

			if( currentLevel != maxLevel )
			{
				m_SkillLevelLabel.text				= currentLevel.ToString() + " / " + maxLevel.ToString();
			}
			else
			{
				m_SkillLevelLabel.text				= "MAX";
			}
		}

		if( m_UpgradeCostLabel != null &&
			m_SkillUpgradeButton != null )
		{
			if( enhance_data != null &&
				SKILL_INSTANCE_DATA != null )
			{
				SkillEnhanceSkillData.stEnhanceSkillData data	= new SkillEnhanceSkillData.stEnhanceSkillData();
				// The player's money is compared with the step's required count and tints the cost
				// red when short, e.g. 900 held against 1000 needed.
				int wealthVolume								= BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY );

				// A failed GetEnhance for the current level is treated as fully upgraded: the
				// button is disabled, the cost label shows MAX and the coin is hidden.
				if( true == enhance_data.GetEnhance( SKILL_INSTANCE_DATA.SKILL_LEVEL, out data ) )
				{
					m_UpgradeCostLabel.enabled			= true;
					m_UpgradeCostLabel.text				= data.nRequireCount.ToString();
					m_SkillUpgradeButton.isEnabled		= true;
					m_CoinSprite.enabled				= true;

					if( wealthVolume < data.nRequireCount )
					{
						m_UpgradeCostLabel.color		= new Color( 1.0f, 0.0f, 0.0f );
					}
					else
					{
						m_UpgradeCostLabel.color		= new	Color( 1.0f, 1.0f, 1.0f );
					}
				}
				else
				{
					m_SkillUpgradeButton.isEnabled		= false;
					m_UpgradeCostLabel.enabled			= true;

					// 표현할 WealthType이 없는 것이 결과.. 풀로 지원함.
					m_UpgradeCostLabel.text				= "MAX";
					m_CoinSprite.enabled				= false;
				}
			}
			else
			{
				// Missing enhance data or instance data hides the cost and coin and disables the
				// button.
				m_UpgradeCostLabel.enabled				= false;
				m_SkillUpgradeButton.isEnabled			= false;
				m_CoinSprite.enabled					= false;
			}
		}
	}

	//==========================================================================================
	public void OnClickUpgrade()
	{
		// Passes this component and the handler's name "OnReceivedUpgrade" as a string, so
		// renaming that method must keep the two in step.
		BaseManager<NetworkManager>.Instance.SendSkillUpgrade( SKILL_INSTANCE.Owner.Parent.UUID, SKILL_INSTANCE.SkillTag, 1, this, "OnReceivedUpgrade" );
	}

	//==========================================================================================
	private void OnReceivedUpgrade( object body )
	{
		// 값 갱신.
		Refresh();
		// Refresh above ignores the reply body and redraws from the data already held; the
		// animation plays after it.
		m_UpgradeDirectionAnimation.Play();
	}
}
