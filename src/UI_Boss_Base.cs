/*
 * Base boss HUD. Assigning IConCharacter draws the name and icon from the character's template.
 * Update then polls HP every frame to fill the bar and the label, and destroys the HUD when HP
 * reaches zero. The anchor objects are exposed read-only, and subclasses override _Refresh and
 * Update.
 */
using UnityEngine;

public class UI_Boss_Base : CacheObject {

	[SerializeField] private GameObject	LeftAnchorObject;		
	[SerializeField] private GameObject	RightAnchorObject;
	[SerializeField] private GameObject	BottomAnchorObject;
	/// <summary>
	/// Boss battle mob characters come out from the Bottom anchor.
	/// </summary>
	[SerializeField] private GameObject CenterAnchorObject;		// 보스 전투 몹 캐릭틱 들은 Bottom에서 나옴

	[SerializeField] protected UISprite				m_BossHPSprite;				// 체력
	[SerializeField] protected UILabel 				m_BossHPLabel;
	[SerializeField] private UILabel				m_BossNameLabel;
	[SerializeField] private UISprite				m_BossIconSprite;
	
	protected GameCharacter 				m_Gamecharacter;		// 보스 캐릭터.
	
	public	GameObject 	LeftObject	{ get { return LeftAnchorObject;  } } 
	public	GameObject 	RightObject	{ get { return RightAnchorObject; } } 
	public	GameObject 	BottomObject{ get { return BottomAnchorObject;} } 
	public	GameObject 	CenterObject{ get { return CenterAnchorObject;} } 

	public GameCharacter IConCharacter
	{
		get { return m_Gamecharacter; }
		set { m_Gamecharacter = value; 

			_Refresh();
		
		}
	}

	protected virtual void _Refresh()
	{
		if (m_Gamecharacter == null )
			return;
		
		// Expects the character's Parent to be an HaObject, because its template id is read
		// through that cast.
		CharacterTemplateData ctd = BaseManager<CharacterManager>.Instance.GetTemplate((m_Gamecharacter.Parent as HaObject).CharacterTemplateID);
		if( ctd != null)
		{
			string strName = BaseManager<CharacterManager>.Instance.GetCharacterInfo( ctd , eCharacterInfoDataType.NAME );
			string strIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo( ctd , eCharacterInfoDataType.ICON );

			if(m_BossNameLabel != null)
				m_BossNameLabel.text = BaseManager<StringTable>.Instance.GetString(strName);

			if(m_BossIconSprite != null)
				m_BossIconSprite.spriteName = strIcon;
		}
	}

	protected virtual void Update()
	{
		if( m_Gamecharacter == null )
			return;

		// A default argument struct is passed to both HP lookups.
		stGetCustomData arg = new stGetCustomData();

		float fMaxHp    = (float) m_Gamecharacter.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, arg);
		float fCurHp	= (float) m_Gamecharacter.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP,arg);
		
		if(m_BossHPSprite != null)
			m_BossHPSprite.fillAmount = (fMaxHp > 0f) ? fCurHp / fMaxHp : 1f;
		
        if(m_BossHPLabel != null)
        {
            m_BossHPLabel.text = fCurHp.ToString("0");
        }

		// HP comes from integer data, so an exact zero comparison works. Destroying removes the
		// whole HUD object, not just this component.
		if(fCurHp == 0f)
		{
			Destroy(gameObject);
		}
	}
}
