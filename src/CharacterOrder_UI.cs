/*
 * Shows one character's slot in the order panel: the portrait, switched to a grayscale atlas on
 * death, plus an HP bar, an active-skill cooldown bar and, for sub characters, a social-skill
 * button. Init must run after CharacterOrderType is set, because it branches on it to bind the
 * skill button. UpdateDie is polled by the manager to track HP and report death once. Update polls
 * the social skill's cooldown and hides the button while it runs. RefreshBubble shows the button
 * only when there are enough bubbles and no cooldown pending. bDie and bWaitCoolTime are shared by
 * these paths and gate one another.
 */
using UnityEngine;

public class CharacterOrder_UI : CacheObject
{
    [SerializeField] private UISprite m_CharacterIcon;
    [SerializeField] private UIAtlas m_NormalAtlas;
    [SerializeField] private UIAtlas m_GrayScaleAtlas;
    [SerializeField] private UISprite m_SkillIconSprite;
    [SerializeField] private UISprite m_SkillCooltimeSprite;
    [SerializeField] private UILabel m_SkillCooltimeTimeLabel;
    [SerializeField] private UISprite m_MasterHPBar;
    [SerializeField] private UISprite m_MasterActiveSkillCooltimeBar;
    [SerializeField] private UILabel m_ConsumeLabel;
    [SerializeField] private GameStage_UI_SkillButtonInfo m_SocialSkillButtonInfo;
    [SerializeField] private GameObject m_SkillActiveEffect;
    [SerializeField] private GameObject m_SkillActiveLoopEffect;

    /// <summary>
    /// Taken from the social skill button and enabled or disabled with the skill's visibility, so
    /// the button can't be tapped while hidden.
    /// </summary>
    private Collider m_Collider;
    private GameCharacter m_SocialTargetCharacter;
    private SkillInstance       m_SocialSkill;
    private SkillInstance	    m_ActiveSkill;
    private UIButton            m_MasterOrderButton;
    /// <summary>
    /// Read once in Init. UpdateDie divides the polled current HP by it.
    /// </summary>
    private float               maxHP;
    private float               currentHP;

    //current character order buttonType
    private eCharacterOrderType m_eCharacterOrderType;

    //get social button infomation
    public GameStage_UI_SkillButtonInfo SocialSkillButtonInfo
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
    public eCharacterOrderType  CharacterOrderType
    {
        get   
        {
            return m_eCharacterOrderType;    
        }
        set
        {
            m_eCharacterOrderType = value;
        }
    }
    /// <summary>
    /// Latched true on death by UpdateDie. SetAtlas resyncs it from the character's ObjectState.
    /// </summary>
    private bool bDie;
    /// <summary>
    /// A slot with no character counts as dead.
    /// </summary>
    public bool IsDie
    {
        get
        {
            if (OrderCharacter == null)
            {
                return true;
            }
            return bDie;
        }
    }
    private GameCharacter  m_characterData;
    public  GameCharacter OrderCharacter
    {
        get
        {
            return m_characterData;    
        }
    }
   
    //CharacterOrder_UI InitSet
    public void Init(GameCharacter _Gamecharacter)
    {
        // A slot with no character is hidden, and all its fields keep their previous values.
        if (_Gamecharacter == null)
        {
            SelfObject.SetActive(false);
            return;
        }

        //get max hp
        m_characterData = _Gamecharacter;
        // Max HP is taken from the character's parent custom data, not from the character itself.
        maxHP = m_characterData.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);

        //notice isLive Character
        if (m_characterData.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
        {
            bDie = true;
        }

        //if type is MasterOrder
        if (m_eCharacterOrderType == eCharacterOrderType.E_MainCharacter)
        {
            // The main slot binds only the collider. It never sets m_SocialSkill, so Update and
            // RefreshBubble do nothing for it.
            if (m_SocialSkillButtonInfo != null)
            {
                //bind master button & collider
                m_Collider = m_SocialSkillButtonInfo.GetComponent<Collider>();  
            }
        }
        //if type in subCharacter
        else
        {
                //get Character Skill
                m_SocialSkill = m_characterData.GetSocialSkill();
                // The skill button is filled and its collider bound only when the character has a
                // social skill. m_ActiveSkill is read either way.
                if (m_SocialSkill != null &&  m_SocialSkillButtonInfo != null)
                {
                    //get SocialButtonDefaultSkill Info
                    m_SocialSkillButtonInfo.SetSkillDataInfo(m_SocialSkill, m_characterData);

                    //bind SocialButton && SetSocialButton Collider
                    m_Collider = m_SocialSkillButtonInfo.GetComponent<Collider>();  
                }
                // Skill instance 1 drives the active-skill cooldown bar in UpdateDie.
                m_ActiveSkill = m_characterData.GetSkillInstance(1);
        }

        //SocialSkillButton Off
        OffSoicalSkill();

        //Character Atlas Setting
        SetAtlas(bDie);

        // The order matters: the skill is hidden first, then the icon atlas is set, then Refresh
        // fills the icon and cost.
        Refresh();
    }

    //Active On/Off
    public void SetActive(bool bActive)
    {
        SelfObject.SetActive(bActive);
    }

    //Update character live/die
    public void UpdateDie(ref bool _bdie)
    {
        // No character, or a death already recorded, means nothing is updated. The bars then keep
        // their last values.
        if (OrderCharacter == null)
        {
            return;
        }
        if (bDie) 
        {
            return;
        }

        // HP is polled every call. The first value of 0 or less latches death.
        currentHP = OrderCharacter.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);

        // SetAtlas resyncs bDie from ObjectState, so bDie is forced true after it. This keeps
        // death latched even if the state has not switched to die yet.
        if (currentHP <= 0)
        {
            SetAtlas(true);
            bDie = true;
            _bdie = true;
            OffSoicalSkill();
        }
        if (m_MasterHPBar != null)
        {
            // For example, 300 of 1200 HP fills a quarter of the bar. A max HP of 0 or less shows
            // a full bar.
            m_MasterHPBar.fillAmount = maxHP > 0 ? currentHP / maxHP : 1;
        }
        if (m_MasterActiveSkillCooltimeBar != null)
        {
            if (m_ActiveSkill == null)
            {
                m_MasterActiveSkillCooltimeBar.fillAmount = 0.0f;
            }
            else
            {
                float restCoolTime = m_ActiveSkill.GetRestCooltime();
                float fcoolTime = m_ActiveSkill.GetCooltime();
                // The bar fills as the cooldown runs out. For example, 3 s left of 12 s gives 1 -
                // 0.25 = 0.75.
                m_MasterActiveSkillCooltimeBar.fillAmount = 1 - (restCoolTime / fcoolTime);

            }
        }
    }

    public void SetAtlas(bool _bDie = false)
    {
        if (m_characterData == null)
        {
            return;
        }
        string strSpriteName = string.Empty;
        // Ranks below 4 use the ICON sprite name and higher ranks use ICON2.
        if (m_characterData.CHAR_INSTANCE_DATA.Rank < 4)
        {
            strSpriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_characterData.CHAR_INSTANCE_DATA.CharacterTemplate, eCharacterInfoDataType.ICON);
        }
        else
        {
            strSpriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_characterData.CHAR_INSTANCE_DATA.CharacterTemplate, eCharacterInfoDataType.ICON2);
        }
        if (m_CharacterIcon != null)
        {
            // The sprite name is the same in both cases; only the atlas changes, so a dead
            // character shows the same icon in grayscale.
            if (!_bDie)
            {
                m_CharacterIcon.atlas = m_NormalAtlas;
            }
            else
            {
                m_CharacterIcon.atlas = m_GrayScaleAtlas;
            }
         
            m_CharacterIcon.spriteName = strSpriteName;
        }
        // bDie follows ObjectState here, whatever argument was passed. SetAtlas(false) therefore
        // revives a slot only if the character is alive again.
        if(OrderCharacter != null)
        {
            if (OrderCharacter.ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE)
            {
                bDie = false;
            }
            else
            {
                bDie = true;
            }
        }
      
    }

    /// <summary>
    /// Runs every frame, but only for slots with a social skill.
    /// </summary>
    void Update()
    {
        if (m_SocialSkill == null)
        {
            return;
        }
        // When a cooldown this slot was waiting on reaches zero, the wait is cleared and bubbles
        // are re-checked, which may show the button again. That frame skips the fill update.
        if (bWaitCoolTime && m_SocialSkill.GetRestCooltime() == 0.0f)
        {
            bWaitCoolTime = false;

            if (BaseManager<UIManager>.Instance != null &&
                BaseManager<UIManager>.Instance.GAME_GUI != null &&
                BaseManager<UIManager>.Instance.GAME_GUI.MAIN_CHARACTER != null && 
                BaseManager<UIManager>.Instance.GAME_GUI.MAIN_CHARACTER.SwapObject)
            {
                RefreshBubble(BaseManager<UIManager>.Instance.GAME_GUI.MAIN_CHARACTER.SwapObject.BUBBLE_COUNT);
            }
            return;
        }
        float fCoolTimePercent = 0.0f;
        float restCoolTime = m_SocialSkill.GetRestCooltime();
        float fcoolTime = m_SocialSkill.GetCooltime();
        // A zero total cooldown is treated as ready instead of being divided by. For example, 4 s
        // left of 10 s gives a fill of 0.4.
        if (restCoolTime == 0.0f || fcoolTime == 0.0f )
        {
            fCoolTimePercent = 0.0f;
        }
        else
        {
            fCoolTimePercent = restCoolTime / fcoolTime;
        }
        if (m_SkillCooltimeSprite)
        {
            m_SkillCooltimeSprite.fillAmount = fCoolTimePercent;
        }
        if (m_SkillCooltimeTimeLabel != null)
        {
            if (fCoolTimePercent == 0.0f)
            {
                m_SkillCooltimeTimeLabel.enabled = false;
            }
            else
            {
                // The button is hidden before bWaitCoolTime is set. On later frames OffSoicalSkill
                // sees the flag and returns at once. The flag is only set when the label exists.
                m_SkillCooltimeTimeLabel.enabled = true;
                OffSoicalSkill();
                bWaitCoolTime = true;
            }
            // The remaining seconds are rounded up. For example, 2.3 shows as "3".
            m_SkillCooltimeTimeLabel.text = System.Math.Ceiling(restCoolTime).ToString("f0");
        }
    }

    public void OffSoicalSkill()
    {
        // While a cooldown is pending the button is already hidden, so the call returns without
        // touching anything.
        if (bWaitCoolTime)
        {
            return;
        }
        if (m_SkillIconSprite != null)
        {
            m_SkillIconSprite.gameObject.SetActive(false);
        }
        if (m_SkillActiveEffect != null)
        {
            m_SkillActiveEffect.SetActive(false);
        }
        if (m_SkillActiveLoopEffect != null)
        {
            m_SkillActiveLoopEffect.SetActive(false);
        }
        if (m_Collider != null)
        {
            m_Collider.enabled = false;
        }
    }
    public void OnSocialSkill()
    {
        if (m_SkillIconSprite != null)
        {
            m_SkillIconSprite.gameObject.SetActive(true);
        }
        // The effects are switched off and on again so that their components get OnDisable and
        // OnEnable, even when they were already active.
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
        if (m_Collider != null)
        {
            m_Collider.enabled = true; 
        }
    }
    private void Refresh()
    {
        // The main slot never shows the cooldown fill or the skill icon.
        if (m_eCharacterOrderType == eCharacterOrderType.E_MainCharacter)
        {
          
            if (m_SkillCooltimeSprite != null)
            {
                m_SkillCooltimeSprite.gameObject.SetActive(false);
            }
            if (m_SkillIconSprite != null)
            {
                m_SkillIconSprite.gameObject.SetActive(false);
            }
        }
        else
        {
            if (m_SocialSkill != null)
            {
                if (m_SocialSkill.DataSet != null)
                {
                    // DataSet is nullable, and its value supplies the icon name. The label shows
                    // the bubble cost of the skill.
                    string icon = m_SocialSkill.DataSet.Value.ICON;
                    if (m_SkillIconSprite != null)
                    {
                        m_SkillIconSprite.spriteName = icon;
                    }
                    if (m_ConsumeLabel != null)
                    {
                        int nbubble = m_SocialSkill.GetConsumeBubbleCount();
                        m_ConsumeLabel.text = nbubble.ToString();
                    }
                }           
              
            }
        }
       
    }
    /// <summary>
    /// True while the social skill cooldown shown by Update is running. It blocks both
    /// OffSoicalSkill and OnSocialSkill through RefreshBubble.
    /// </summary>
    private bool bWaitCoolTime;
    /// <summary>
    /// Ignored for slots with no social skill or a dead character. For example, a cost of 3 with 2
    /// bubbles hides the button.
    /// </summary>
    public void RefreshBubble(int nBubbleCount)
    {
        if (m_SocialSkill == null)
        {
            return;
        }
        if (bDie)
        {
            return;
        }
        //Character order can't support skill isActive because of few bubble
        int nConsumeBubble = m_SocialSkill.GetConsumeBubbleCount();
        if (nConsumeBubble > nBubbleCount)
        {
            OffSoicalSkill();
            //OffSoicalSkill Not enough BubbleCount
        }
        else
        {
            //To Check CoolTime
            if (bWaitCoolTime)
            {
                // During a cooldown this call returns immediately inside OffSoicalSkill, so the
                // button stays hidden until Update clears the wait.
                OffSoicalSkill();
                return;
            }
            //on Active Skill 
            OnSocialSkill();
        }
    }
}
