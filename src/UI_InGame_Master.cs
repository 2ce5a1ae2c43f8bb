/*
 * Drives the in-game panel for the current sub character: its portrait, HP bar and active-skill
 * cooldown bar, and a social-skill button whose icon, cost and cooldown come from a SkillInstance.
 * Assigning SUB_CHARACTER caches the social and active skills and max HP, turns the social skill
 * off and calls Refresh to pick the portrait. After that, RefreshBubble switches the social skill
 * on or off from the bubble count, and Update redraws its cooldown every frame.
 * UpdateHPAndCooltime redraws HP and the active cooldown until it sees HP at or below zero; it
 * then grays the portrait and latches m_bDie, and from then on both it and RefreshBubble do
 * nothing.
 */
using UnityEngine;

public class UI_InGame_Master : CacheObject {
    [SerializeField] private GameGUI_Order		m_MasterOrder;
	[SerializeField] private UISprite			m_MasterIconSprite;
	[SerializeField] private UISprite			m_SkillIconSprite;
	[SerializeField] private UISprite			m_SkillCooltimeSprite;
	[SerializeField] private UILabel			m_SkillCooltimeTimeLabel;
	[SerializeField] private UISprite			m_MasterHPBar;
	[SerializeField] private UISprite			m_MasterActiveSkillCooltimeBar;
	[SerializeField] private UIAtlas			m_NormalAtlas;
	[SerializeField] private UIAtlas			m_GrayScaleAtlas;
	[SerializeField] private UILabel			m_ConsumeLabel;
	[SerializeField] private GameStage_UI_SkillButtonInfo	m_SocialSkillButtonInfo;
    [SerializeField] private GameObject         m_SkillActiveEffect;
    [SerializeField] private GameObject         m_SkillActiveLoopEffect;
   

    private Collider		    m_Collider;
    private GameCharacter 	    m_SubCharacter;
    private GameCharacter 	    m_SocialTargetCharacter;
    private SkillInstance 	    m_SocialSkill;
	private SkillInstance       m_ActiveSkill;
    private UIButton            m_MasterOrderButton;
	/// <summary>
	/// maxHP is read once, when SUB_CHARACTER is assigned; currentHP is read again on each
	/// UpdateHPAndCooltime call.
	/// </summary>
	private float 			    maxHP;
	private float 			    currentHP;
    private GameCharacter       m_gamecharacter;
	/// <summary>
	/// Once true, RefreshBubble and UpdateHPAndCooltime return at once; it is cleared only through
	/// Master_Die, which the SUB_CHARACTER setter calls when the new character is not in the die
	/// state.
	/// </summary>
	private bool                m_bDie;


	public  GameStage_UI_SkillButtonInfo SocialSkillButtonInfo
	{
		get
		{
			return m_SocialSkillButtonInfo;
		}

		set
		{
			m_SocialSkillButtonInfo = value;
		}
	}

	public  GameCharacter SocialTargetCharacter
    {
        get { return m_SocialTargetCharacter; }
        set { m_SocialTargetCharacter = value; }
    }

    public  GameCharacter SUB_CHARACTER
    {
        get
        {
            return m_SubCharacter;
        }
        set
        {
            m_SubCharacter = value;

            if (m_SubCharacter != null) {
                m_SocialSkill = m_SubCharacter.GetSocialSkill();
                
                if(m_SocialSkill != null) {
					if (m_SocialSkillButtonInfo != null) {
						m_SocialSkillButtonInfo.SetSkillDataInfo(m_SocialSkill, m_SubCharacter);
					}
                }

				// The active skill comes from skill slot 1 of the sub character and feeds the
				// cooldown bar in UpdateHPAndCooltime.
				m_ActiveSkill = m_SubCharacter.GetSkillInstance(1);
				maxHP = m_SubCharacter.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);
                m_gamecharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);

				// Only a living character clears the death flag; assigning a character already in
				// the die state leaves m_bDie as it was.
				if (m_SubCharacter.ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE) {
					Master_Die = false;
				}
			}

			// After every assignment the button starts off, and it stays off until a later
			// RefreshBubble finds enough bubbles.
			OffSoicalSkill();

            Refresh();
        }
    }
		
    /// <summary>
    /// Effects start hidden, and the collider is cached here so that OffSoicalSkill and
    /// OnSocialSkill can toggle it later.
    /// </summary>
    void Awake()
    {
        if (m_SkillActiveEffect != null)
            m_SkillActiveEffect.SetActive(false);
        if (m_SkillActiveLoopEffect != null)
            m_SkillActiveLoopEffect.SetActive(false);

        m_Collider = GetComponent<Collider>();
    }

    /// <summary>
    /// Shows the portrait in place of the skill icon, hides both effects and disables the collider,
    /// so the button no longer receives touches.
    /// </summary>
    public  void    OffSoicalSkill()
    {
        if( m_MasterIconSprite != null ) m_MasterIconSprite.enabled = true;
        if( m_SkillIconSprite != null ) m_SkillIconSprite.enabled = false;
        
        if (m_SkillActiveEffect != null)
            m_SkillActiveEffect.SetActive(false);
        if (m_SkillActiveLoopEffect != null)
            m_SkillActiveLoopEffect.SetActive(false);
        if (m_Collider != null) m_Collider.enabled = false;
    }

    public  void    OnSocialSkill()
    {
        if( m_MasterIconSprite != null ) m_MasterIconSprite.enabled = false;
        if( m_SkillIconSprite != null ) m_SkillIconSprite.enabled = true;

        // Deactivating and then reactivating restarts each effect from its beginning, even if it
        // was already showing.
        if (m_SkillActiveEffect != null)
        {
            m_SkillActiveEffect.SetActive(false);
            m_SkillActiveEffect.SetActive(true);
        }
        if (m_SkillActiveLoopEffect != null)
        {
            m_SkillActiveLoopEffect.SetActive(false);
            m_SkillActiveLoopEffect.SetActive(true);
        }
        if (m_Collider != null) m_Collider.enabled = true;
    }


	public void		IconInit()
	{
		if( m_MasterIconSprite != null) m_MasterIconSprite.spriteName = string.Empty;
		if( m_MasterHPBar != null) m_MasterHPBar.fillAmount = 0.0f;
		if( m_MasterActiveSkillCooltimeBar != null) m_MasterActiveSkillCooltimeBar.fillAmount = 0.0f;
		
		// 스킬버튼초기화
		m_SocialSkillButtonInfo.Init();
	}

	public void Refresh()
    {
		// With no sub character, the portrait is hidden and set back to the normal atlas, so a
		// later Refresh cannot show a leftover grayscale icon.
		if (m_SubCharacter == null) {
            m_SkillIconSprite.spriteName = null;
			if( m_MasterIconSprite != null) {
                m_MasterIconSprite.atlas = m_NormalAtlas;
                m_MasterIconSprite.gameObject.SetActive( false);
            }
            return;
        }

		string MasterInfoString = string.Empty;

		// Rank picks the icon kind: rank 3 uses ICON, and rank 4 or above uses ICON2.
		// UpdateHPAndCooltime repeats the same choice for the grayscale icon.
		if (SUB_CHARACTER.CHAR_INSTANCE_DATA.Rank < 4) {
			MasterInfoString = BaseManager<CharacterManager>.Instance.GetCharacterInfo((SUB_CHARACTER.CHAR_INSTANCE_DATA.CharacterTemplate), eCharacterInfoDataType.ICON);
        } else {
			MasterInfoString = BaseManager<CharacterManager>.Instance.GetCharacterInfo(SUB_CHARACTER.CHAR_INSTANCE_DATA.CharacterTemplate, eCharacterInfoDataType.ICON2);
        }

		if (m_MasterIconSprite != null) {
            m_MasterIconSprite.gameObject.SetActive(true);
            m_MasterIconSprite.atlas = m_NormalAtlas;
            m_MasterIconSprite.spriteName = MasterInfoString;
        }

		if(m_SocialSkill != null) {
            if( m_SocialSkill.DataSet != null) {
                string  sprite = m_SocialSkill.DataSet.Value.ICON;

				if (m_SkillIconSprite != null) {
                    m_SkillIconSprite.spriteName = sprite;
                }

				if (m_ConsumeLabel != null) {
                    // The label shows the bubble cost that RefreshBubble compares against the
                    // bubbles available.
                    int nConsumeSkillBubbleCount = m_SocialSkill.GetConsumeBubbleCount();

                    m_ConsumeLabel.text = nConsumeSkillBubbleCount.ToString();
                }
            }		  
        }
    }

	public void RefreshBubble(int nBubbleCount)
    {
        if( m_SocialSkill == null )
            return;
		if (m_bDie) {
			return;
		}

		// Example: with a cost of 3, a count of 2 turns the skill off and a count of 3 or more
		// turns it on. Each call with enough bubbles restarts the effects through OnSocialSkill.
		int nConsumeSkillBubbleCount = m_SocialSkill.GetConsumeBubbleCount();
		if (nConsumeSkillBubbleCount > nBubbleCount) {
            OffSoicalSkill();
        } else {
            OnSocialSkill();
        }
    }

	public void FireSocialSkill()
    {
    }

    void Update()
    {
        if( m_SocialSkill == null)
            return;

        // The social cooldown fill is the fraction still remaining: 2.3 s left of 10 s gives 0.23,
        // and the label shows Ceiling(2.3) as "3". A remaining time of zero or a maximum of zero
        // gives 0, which empties the fill and hides the label.
        float   nNormalizeCooltime = 0.0f;

        float   nCurrent = m_SocialSkill.GetRestCooltime();
        float   nMax = m_SocialSkill.GetCooltime();

        if (nCurrent == 0.0f || nMax == 0.0f)
        {
            nNormalizeCooltime = 0.0f;
        }
        else
        {
            nNormalizeCooltime = nCurrent / nMax;
        }

        if (m_SkillCooltimeSprite)
        {
            m_SkillCooltimeSprite.fillAmount = nNormalizeCooltime;
       }

        if (m_SkillCooltimeTimeLabel != null)
        {
            if (nNormalizeCooltime == 0.0f)
            {
                m_SkillCooltimeTimeLabel.enabled = false;
            }
            else
            {
                m_SkillCooltimeTimeLabel.enabled = true;
            }

            m_SkillCooltimeTimeLabel.text = (System.Math.Ceiling(nCurrent)).ToString("f0");
        }
    }

	public bool Master_Die
	{
		get {
			return m_bDie;
		}
		set {
			m_bDie = value;
		}
	}

    public void     UpdateHPAndCooltime()
    {
		if (m_bDie) {
			return;
		}
		if (m_SubCharacter == null) {
            return ;
        }

		// The HP fill is currentHP divided by maxHP, so 450 of 600 gives 0.75; with maxHP at zero
		// the bar shows full. The bar still updates on the call that detects death, then stays
		// frozen because m_bDie makes later calls return early.
		currentHP = m_SubCharacter.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);
		// On death the portrait switches to the grayscale atlas, keeping the same rank-based icon
		// name, and the social skill is forced off.
		if (currentHP <= 0.0f) {
			if (m_MasterOrderButton != null) m_MasterOrderButton.enabled = false;
			


			string MasterInfoString = string.Empty;

			if (SUB_CHARACTER.CHAR_INSTANCE_DATA.Rank < 4) {
				MasterInfoString = BaseManager<CharacterManager>.Instance.GetCharacterInfo((SUB_CHARACTER.CHAR_INSTANCE_DATA.CharacterTemplate), eCharacterInfoDataType.ICON);
			} else {
				MasterInfoString = BaseManager<CharacterManager>.Instance.GetCharacterInfo(SUB_CHARACTER.CHAR_INSTANCE_DATA.CharacterTemplate, eCharacterInfoDataType.ICON2);
			}

			if(m_MasterIconSprite != null) {
                m_MasterIconSprite.atlas = m_GrayScaleAtlas;
                m_MasterIconSprite.spriteName = MasterInfoString;
			}
		
			OffSoicalSkill();
			m_bDie = true;
		}
		// 체력
		if( m_MasterHPBar != null)
			m_MasterHPBar.fillAmount = maxHP>0.0f ? ( currentHP/ maxHP ) : 1.0f;
        // 쿨타임
		if (m_MasterActiveSkillCooltimeBar != null) {
			if (m_ActiveSkill == null) {
				m_MasterActiveSkillCooltimeBar.fillAmount = 0.0f;
			} else {
				float currentCooltime = m_ActiveSkill.GetRestCooltime();
				float maxCooldown = m_ActiveSkill.GetCooltime();

				// Unlike the social cooldown sprite, this bar fills as the cooldown runs out: 2.5
				// s left of 10 s gives 0.75, and a maximum of zero shows it full.
				m_MasterActiveSkillCooltimeBar.fillAmount = maxCooldown > 0.0f ? 1.0f - (currentCooltime / maxCooldown) : 1.0f;
			}
		}
	}

}
