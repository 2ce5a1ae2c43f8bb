/*
 * Shows the sub character's portrait and social-skill icon, and fires that skill on request.
 * Assigning SUB_CHARACTER caches the character's social skill, plays the tween in reverse and
 * redraws the icons. FireSocialSkill sends the cached skill and SocialTargetCharacter to the sub
 * character's parent as a social-skill throw event. It does not send the event while the skill is
 * cooling down or while the main character's AI control mode disables skills.
 */
using UnityEngine;

public class Game_GUI_Master_EventHandler : CacheObject
{

	[SerializeField] private TweenPosition m_Tweenposition;	

	[SerializeField] private UISprite m_MasterIconSprite;
	[SerializeField] private UISprite m_SkillIconSprite;

	private GameCharacter m_SubCharacter = null;
	private GameCharacter m_SocialTargetCharacter = null;
	private SkillInstance m_SocialSkill = null;

	// Property
	public TweenPosition Tweenposition { get { return m_Tweenposition; } }
	public GameCharacter SocialTargetCharacter { get { return m_SocialTargetCharacter; } set { m_SocialTargetCharacter = value; } }

	public GameCharacter SUB_CHARACTER
	{
		get { return m_SubCharacter; }
		set 
		{ 
			m_SubCharacter = value;
			// A null assignment leaves the previously cached skill in place; Refresh and
			// FireSocialSkill both return early for a null sub character, so it is not read then.
			if( m_SubCharacter != null ) { m_SocialSkill = SUB_CHARACTER.GetSocialSkill(); }
			OffSoicalSkill(); 
			Refresh();
		}
	}

	public void OnSocialSkill()
	{
		if( m_Tweenposition != null ) { m_Tweenposition.PlayForward(); }
	}

	public void OffSoicalSkill()
	{
		if( m_Tweenposition != null ) { m_Tweenposition.PlayReverse(); }
	}

	public void Refresh()
	{
		if( m_SubCharacter == null )
		{
			m_SkillIconSprite.spriteName = null;
			m_MasterIconSprite.spriteName = "Ui_Icon_Skill_AlphaFrame";
			return;
		}

		string icon = string.Empty;
		// Rank below 4 uses the ICON entry and rank 4 or higher uses ICON2; rank 3 gives ICON,
		// rank 5 gives ICON2.
		if( SUB_CHARACTER.CHAR_INSTANCE_DATA.Rank < 4 ) { icon = BaseManager<CharacterManager>.Instance.GetCharacterInfo( SUB_CHARACTER.CHAR_INSTANCE_DATA.CharacterTemplate, eCharacterInfoDataType.ICON ); }
		else { icon = BaseManager<CharacterManager>.Instance.GetCharacterInfo( SUB_CHARACTER.CHAR_INSTANCE_DATA.CharacterTemplate, eCharacterInfoDataType.ICON2 ); }
		if( m_MasterIconSprite != null ) { m_MasterIconSprite.spriteName = icon; }

		if( m_SocialSkill != null )
		{
			if( m_SocialSkill.DataSet.HasValue == true )
			{
				if( m_SkillIconSprite != null ) { m_SkillIconSprite.spriteName = m_SocialSkill.DataSet.Value.ICON; }
			}
		}

	}



	public void FireSocialSkill()
	{
		if( m_SubCharacter == null ) { return; }

		// A null skill does not block firing; only a positive remaining cooldown does.
		if( m_SocialSkill != null && m_SocialSkill.GetRestCooltime() > 0 ) { return; }

		GameCharacter mainChar = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter( BaseManager<UserManager>.Instance.SELF_LOGIN_ID );

		object customData = mainChar.Parent.GetCustomData( eCustomDataType.E_CUSTOM_DATA_TYPE_AI_CONTROL_MODE );
		// The as-cast gives null when no mode is stored or the stored object is another type, and
		// a null mode lets the skill fire.
		eAIControlModeType? aiControlMode = customData as eAIControlModeType?;

		if( aiControlMode.HasValue && ( 
			( aiControlMode == eAIControlModeType.E_AI_CONTROL_SKILL_DISABLE && aiControlMode.HasValue ) ||
			( aiControlMode == eAIControlModeType.E_AI_CONTROL_ALL_DISABLE && aiControlMode.HasValue ) ) ) {
			return; 
		}

		stGetCustomData stData = new stGetCustomData();
		stData.Temp_Object1 = m_SocialSkill;
		stData.Temp_Object2 = m_SocialTargetCharacter;
		BaseObject.ThrowObject( m_SubCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_USE_SOCIAL_SKILL, stData );

		// The panel slides back only after the event has been sent; every early return leaves it
		// as it was.
		OffSoicalSkill();
	}
}
