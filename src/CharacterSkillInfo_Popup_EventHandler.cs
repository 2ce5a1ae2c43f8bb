/*
 * Displays one skill in a popup slot: its icon, localized name, description, level text and an
 * optional lock overlay with a required-rank number. Callers fill SkillDataNode, SKILL_DATA_ID,
 * SkillLevel and RequireRankValue through the properties, then call Init. Init activates the
 * object, blanks the labels, shows or hides the lock objects and then calls Refresh to write the
 * values. The handler type only changes how the level is written. OnSkillInfo and OffSkillInfo
 * show and hide a separate detail object.
 */
using UnityEngine;

public class CharacterSkillInfo_Popup_EventHandler : CacheObject
{
    /// <summary>
    /// Read only by Refresh, which gives ALLY_MASTER a "Lv." prefix and a not-learned string where
    /// other types show a bare number or nothing.
    /// </summary>
    private enum eHandlerType
    {
        DEFAULT = 0,
        ALLY_MASTER,
    }

	[SerializeField]
	private eHandlerType m_HandlerType;

    [SerializeField]
    private GameObject m_SkillinfoObj;

	[SerializeField]
	public GameObject	m_LockObj;
	
	[SerializeField]
	public GameObject	m_LockConditionObj;
	
	[SerializeField]
	public UILabel		m_LockConditionLabel;

	[SerializeField]
	public UISprite		m_SkillSprite;

	[SerializeField]
	public UILabel		m_SkillNameLabel;

	[SerializeField]
	public UILabel		m_SkillDescLabel;

	[SerializeField]
	public UILabel		m_SkillLVLabel;

    [SerializeField]
    public UILabel      m_SkillLV_TitleLabel;

    [SerializeField]
    public UILabel      m_SkillDefaultNameLabel;

    [SerializeField]
    public UILabel      m_SkillDefaultLVLabel;

    [SerializeField]
    public ePopUpInfoSkillTag m_SkillTag;

	/// <summary>
	/// A nonzero id makes Refresh format the tooltip with this skill's stat values; zero falls back
	/// to a plain string lookup.
	/// </summary>
	private int						m_nSkill_Data_ID;
	private SkillDataSet?			m_SkillDataNode		= null;
	private SkillInstanceData		m_SkillinstanceData	= null;
	
	/// <summary>
	/// -1 means no level: Refresh blanks the level labels, or shows the not-learned string for
	/// ALLY_MASTER.
	/// </summary>
	private int						m_nSkillLevel		= -1;
	/// <summary>
	/// -1 leaves the lock condition label empty; any other value is printed as the label text.
	/// </summary>
	private int						m_nRequireRankValue = -1;

	private bool					bLock				= false;

	public int SKILL_DATA_ID
	{ set { m_nSkill_Data_ID = value; } get { return m_nSkill_Data_ID; } }

	public SkillInstanceData SkillInstanceInfo
	{ set { m_SkillinstanceData = value; } get { return m_SkillinstanceData; } }

	public SkillDataSet? SkillDataNode
	{ set { m_SkillDataNode = value; } get { return m_SkillDataNode; } }

	public int SkillLevel
	{ set { m_nSkillLevel = value; } get { return m_nSkillLevel; } }

	public int RequireRankValue
	{ set { m_nRequireRankValue = value; } get { return m_nRequireRankValue; } }

	public void Init( bool _bLock = false )
	{
		// Without skill data nothing is touched, so the object keeps its current active state and
		// any earlier text.
		if( !m_SkillDataNode.HasValue )
			return;

		if( SelfObject.activeSelf == false )
		{
			SelfObject.SetActive( true );
		}

		// Blanking first keeps a previous skill's text from staying where Refresh leaves a label
		// unset, such as the lock condition label when RequireRankValue is -1.
		if( m_SkillSprite != null )			m_SkillSprite.spriteName = string.Empty;
		if( m_SkillNameLabel != null )		m_SkillNameLabel.text = string.Empty;
		if( m_SkillDescLabel != null )		m_SkillDescLabel.text = string.Empty;
		if( m_SkillLVLabel != null )		m_SkillLVLabel.text = string.Empty;
		if( m_LockConditionLabel != null )	m_LockConditionLabel.text = string.Empty;

		if( _bLock )
		{
			if( m_LockObj != null )
				m_LockObj.gameObject.SetActive( true );

			if( m_LockConditionObj != null )
			{
				m_LockConditionObj.gameObject.SetActive( true );

				if( m_LockConditionLabel != null )
					m_LockConditionLabel.text = string.Empty;
			}
		}
		else
		{
			if( m_LockObj != null )
				m_LockObj.gameObject.SetActive( false );

			if( m_LockConditionObj != null )
				m_LockConditionObj.gameObject.SetActive( false );
		}
		Refresh();
	}
	
	private void Refresh() 
	{
		if(m_SkillDataNode.HasValue == false)
			return;

		if( m_SkillSprite != null ) 
		{
			m_SkillSprite.spriteName = m_SkillDataNode.Value.ICON;
		}
		if( m_SkillNameLabel != null )
		{
			string skillName = m_SkillDataNode.Value.NAME;

			// NAME is used as a string table key, not as display text.
			m_SkillNameLabel.text = BaseManager<StringTable>.Instance.GetString( skillName );

			// The default-name label copies the localized name, and only when m_SkillNameLabel is
			// assigned.
			if( m_SkillDefaultNameLabel != null )
				m_SkillDefaultNameLabel.text = m_SkillNameLabel.text;
		}

		if( m_SkillDescLabel != null )
		{
			string skillDesc = m_SkillDataNode.Value.TOOLTIP;
			
			if ( m_nSkill_Data_ID != 0 )
			{
				// Example: with id 1001 and level 3, the tooltip text is filled with skill 1001's
				// stats at level 3.
				m_SkillDescLabel.text = BaseManager<StringTable>.Instance.GetStatApply(/*string format*/skillDesc, /*skill id*/m_nSkill_Data_ID, /*skill level*/m_nSkillLevel);
			}
			else
			{
				m_SkillDescLabel.text = BaseManager<StringTable>.Instance.GetString( skillDesc );
			}
		}
		
		if( m_nSkillLevel == -1 )
		{
            if (m_SkillLV_TitleLabel != null)
                m_SkillLV_TitleLabel.text = string.Empty;

            if (m_SkillLVLabel != null)
                m_SkillLVLabel.text = string.Empty;

            if ( m_SkillDefaultLVLabel != null )
            {
                if (m_HandlerType == eHandlerType.ALLY_MASTER)
                    m_SkillDefaultLVLabel.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_MASTER_NOT_LEARNED_SKILL);
                else
			        m_SkillDefaultLVLabel.text = string.Empty;
            }
		}
		else
		{
            if (m_SkillLVLabel != null)
                m_SkillLVLabel.text = m_nSkillLevel.ToString();

			if( m_SkillDefaultLVLabel != null )
            {
                // Example: level 3 gives "Lv.3" for ALLY_MASTER and "3" for any other handler
                // type.
                if (m_HandlerType == eHandlerType.ALLY_MASTER)
                    m_SkillDefaultLVLabel.text = StringUtils.Append("Lv.", m_nSkillLevel.ToString());
                else
    				m_SkillDefaultLVLabel.text = m_nSkillLevel.ToString();
            }
		}
		
		// Only written when a rank is given; otherwise it keeps the blank that Init set.
		if( m_LockConditionLabel != null && m_nRequireRankValue != -1 )
		{
			m_LockConditionLabel.text = m_nRequireRankValue.ToString();
		}
	}

    public void OnSkillInfo()
    {
        if (null != m_SkillinfoObj)
        {
            m_SkillinfoObj.gameObject.SetActive(true);
        }
    }

    public void OffSkillInfo()
    {
        if (null != m_SkillinfoObj)
        {
            m_SkillinfoObj.gameObject.SetActive(false);
        }
    }
}
