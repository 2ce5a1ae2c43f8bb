/*
 * Shows a timed chat balloon with a character portrait and a translated comment, driven by the
 * Animator integer "State". Refresh resets the balloon through Init, fills it in, starts the idle
 * animation and starts the timer. Update then adds up smoothed frame time and, after m_fLifeTime
 * seconds, switches the animator to its ending state once.
 */
using UnityEngine;

public class UI_InGame_SocialSkill_Chat_EventHandler : BaseObject {
	[SerializeField]	private UISprite					m_IconSprite;
	[SerializeField]	private UILabel						m_CommentLabel;
	[SerializeField]	private Animator					m_Animator;
	[SerializeField]	private float						m_fLifeTime;


	private string				m_strIconName;
	private string				m_strComment;
	private bool				m_bCheckTime;
	private float				m_fElapsedtime;


	public override void Init()
    {
		if (m_Animator != null) {
			m_Animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), (int)eSocialSkillChatBalloonAnimation.NONE);
		}

		m_bCheckTime = false;
		m_fElapsedtime = 0.0f;

		// 한번 꺼줬다 키면 애니메이션 처음부터 보여줄수 있게.
		SelfObject.SetActive (false);
		SelfObject.SetActive(true);

		if( m_IconSprite != null) {
            m_IconSprite.spriteName = string.Empty;
        }

        if (m_CommentLabel != null) {
            m_CommentLabel.text = string.Empty;
        }
    }

	void Update() {
		if (m_bCheckTime) {
			m_fElapsedtime += Time.smoothDeltaTime;

			if (m_fElapsedtime >= m_fLifeTime) {
				m_bCheckTime = false;
				m_fElapsedtime = 0.0f;


				if (m_Animator != null) {
					m_Animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), (int)eSocialSkillChatBalloonAnimation.NONE_TO_END);
				}
			}
		}
	}
	
	public  void    Refresh( BaseObject _ChatCharater, string _Comment)
	{
		Init();
		
		if (_ChatCharater == null)
		{
			return;
		}
		// The character is found through the object's custom data; if it is missing, the balloon
		// stays reset and the timer does not start.
		GameCharacter CharController = _ChatCharater.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null,null,null) as GameCharacter;
		if(CharController == null)
		{
			return;
		}

		if (CharController.CHAR_INSTANCE_DATA.Rank < 4) {
			m_strIconName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CharController.ObjectData, eCharacterInfoDataType.ICON);
		} else {
			m_strIconName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CharController.ObjectData, eCharacterInfoDataType.ICON2);
		}

		m_IconSprite.spriteName = m_strIconName;

		if (_Comment != null)
		{
			// _Comment is a string table key; a key that gives null or empty text deactivates the
			// whole balloon, so its Update no longer runs.
			m_strComment = BaseManager<StringTable>.Instance.GetString(_Comment);
			if (string.IsNullOrEmpty(m_strComment))
			{
				SelfObject.SetActive(false);
			}
			else
			{
				m_CommentLabel.text = m_strComment;
			}
		}


		m_Animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), (int)eSocialSkillChatBalloonAnimation.NONE_TO_IDLE);
		
		m_bCheckTime = true;
	}
}
