/*
 * Shows one hero slot in the defence hero selection popup: its level, its combat value, and
 * whether it meets the level limit. The parent sets ConditionLevel before calling Init. Init
 * stores the character and computes the combat value as its TOTAL_DAMAGE stat plus an attack value
 * weight. It then updates the condition images and labels. The parent toggles _SelectedEffect to
 * mark the chosen slot.
 */
using UnityEngine;


public class Popup_PVP_Defence_Decksetting_HeroSelect_Grid_EventHandler : CacheObject
{
	[SerializeField]
	private int m_nMainTreeIndex;		//!< 캐릭터 인덱스

	[SerializeField]
	private GameObject m_SelectedEffect;		//!< 버튼 눌렀을 때 이펙트

	[SerializeField]
	private GameObject m_ConditionDisable;		//!< 와이어 풀림 이미지
	[SerializeField]
	private GameObject m_ConditionEnable;		//!< 와이어 풀림 이미지

	[SerializeField]
	private UILabel m_CharacterLevelLabel;		//!< 캐릭터 레벨 라벨
	[SerializeField]
	private UILabel m_CharacterCombatValueLabel;		//!< 캐릭터 전투력 라벨
	[SerializeField]
	private UILabel m_ConditionDisableLabel;		//!< 캐릭터 조건에미치지못하는애들 조건라벨

	private CharacterInstanceData m_characterInstanceData;		//!< 캐릭터 인스턴스 데이터
	private int m_nLevel;		//!< 레벨
	private float m_fCombatValue;					//!< 전투력

	private int m_nConditionLevel;								//!< 제한 레벨

	public int ConditionLevel { get { return m_nConditionLevel; } set { m_nConditionLevel = value; } }

	public void Init( CharacterInstanceData _InstanceData )
	{
		if( null == _InstanceData ) 
		{
			return;
		}

		// A null argument returns early and leaves the slot's earlier data and display unchanged.
		m_characterInstanceData = _InstanceData;

		if( null != m_ConditionDisable )
		{
			m_ConditionDisable.SetActive(false);
		}

		if( null != m_ConditionEnable )
		{
			m_ConditionEnable.SetActive(false);
		}
		m_nLevel	= m_characterInstanceData.LEVEL;
		m_fCombatValue = BaseManager<FormulaTableManager>.Instance.CalcStat( eStatCalcType.TOTAL_DAMAGE, m_characterInstanceData.FACTOR_TABLE ) + BaseManager<FormulaTableManager>.Instance.GetAttackValueWeight( _InstanceData );

		_ConditionCheck();

		_RefreshLabel();
	}

	void ChangeConditionImage( bool bConditionOn )
	{
		if( null != m_ConditionDisable )
		{
			m_ConditionDisable.SetActive( !bConditionOn );
		}

		if( null != m_ConditionEnable )
		{
			m_ConditionEnable.SetActive( bConditionOn );
		}

		if( null != m_ConditionDisableLabel )
		{
			if( bConditionOn )
			{
				m_ConditionDisableLabel.enabled = false;
			}
			else
			{
				// A hero below the limit has its UIButton disabled so it cannot be picked. The
				// label shows the limit number followed by the localized text.
				UIButton pButton = SelfObject.GetComponent<UIButton>();
				if( null != pButton )
				{
					pButton.enabled = false;
				}

				m_ConditionDisableLabel.enabled = true;
				string strConditionTitle = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.HERO_LEVEL_LIMIT;
				m_ConditionDisableLabel.text = m_nConditionLevel + BaseManager<StringTable>.Instance.GetString( strConditionTitle );
			}
		}
	}

	private void _ConditionCheck()
	{
		// Reaching the limit exactly counts as meeting it. For example, limit 30 and level 30
		// unlock the slot.
		if( m_nConditionLevel <= m_nLevel )
		{
			ChangeConditionImage(true);
		}
		else
		{
			ChangeConditionImage(false);
		}
	}


	public void _SelectedEffect( bool bActive )
	{
		if( null != m_SelectedEffect )
		{
			m_SelectedEffect.SetActive(bActive);
		}
	}

	private void _RefreshLabel()
	{
		if( null != m_CharacterLevelLabel )
		{
			m_CharacterLevelLabel.text = m_nLevel.ToString();
		}

		if( null != m_CharacterCombatValueLabel )
		{
			// "#,##0" rounds to a whole number with group separators. For example, 12345.6 shows
			// as 12,346 in a culture that groups with commas.
			m_CharacterCombatValueLabel.text = m_fCombatValue.ToString("#,##0");
		}
	}
}
