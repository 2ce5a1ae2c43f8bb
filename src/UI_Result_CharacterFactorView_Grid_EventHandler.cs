/*
 * Fills one result-screen row for a character. Init stores the character and blanks every label,
 * then SetLabel writes the combat totals and SetMaster writes the icon and name. Labels that are
 * not assigned are skipped, and a null character leaves the row blank.
 */
using UnityEngine;

public class UI_Result_CharacterFactorView_Grid_EventHandler : MonoBehaviour
{
    [SerializeField] UISprite m_Icon;					// 아이콘
    [SerializeField] UILabel m_CharacterName;			// 캐릭터 이름
    [SerializeField] UILabel m_DamageValue_Label;		// 딜량
    [SerializeField] UILabel m_ReceivedDamageValue_Label; //	받은 딜량
    [SerializeField] UILabel m_CriticalCount_Label;			// 크리블 발생량
    [SerializeField] UILabel m_SkillDamage_Label; //	스킬 딜량
    [SerializeField] UILabel m_Normal_Label;	//	일반 딜량
    [SerializeField] UILabel m_Heal_Label;		//	회복량
    [SerializeField] UILabel m_ReceivedHeal_Label; //	받은 회복량
    [SerializeField] UILabel m_DrainHeal_Label;		// 흡수량

    /// <summary>
    /// Set only through Init; both setters read from it and return early when it is null.
    /// </summary>
    private GameCharacter m_Character;

    /// <summary>
    /// Blanks every label first, so a reused row given a null character shows empty text rather
    /// than the previous character's values.
    /// </summary>
    public void Init( GameCharacter _Character )
    {
        m_Character = _Character;

        if ( m_CharacterName != null )
        {
            m_CharacterName.text = string.Empty;
        }

        if ( m_DamageValue_Label != null )
        {
            m_DamageValue_Label.text = string.Empty;
        }

        if ( m_ReceivedDamageValue_Label != null )
        {
            m_ReceivedDamageValue_Label.text = string.Empty;
        }

        if ( m_CriticalCount_Label != null )
        {
            m_CriticalCount_Label.text = string.Empty;
        }

        if ( m_SkillDamage_Label != null )
        {
            m_SkillDamage_Label.text = string.Empty;
        }

        if ( m_Normal_Label != null )
        {
            m_Normal_Label.text = string.Empty;
        }

        if ( m_Heal_Label != null )
        {
            m_Heal_Label.text = string.Empty;
        }

        if ( m_ReceivedHeal_Label != null )
        {
            m_ReceivedHeal_Label.text = string.Empty;
        }

        if ( m_DrainHeal_Label != null )
        {
            m_DrainHeal_Label.text = string.Empty;
        }

        SetLabel();
        SetMaster();
    }


    void SetMaster()
    {
        if ( m_Character == null )
        {
            return;
        }

        string icon = string.Empty;
        string name = string.Empty;

        // Sub-category characters above rank 3 use ICON2; the rest, including sub-category rank 3,
        // use ICON. Example: a rank 4 sub-category character gets ICON2.
        if ( m_Character.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB && m_Character.CHAR_INSTANCE_DATA.Rank > 3 )
        {
            icon = BaseManager<CharacterManager>.Instance.GetCharacterInfo( m_Character.ObjectData, eCharacterInfoDataType.ICON2 );
        }
        else
        {
            icon = BaseManager<CharacterManager>.Instance.GetCharacterInfo( m_Character.ObjectData, eCharacterInfoDataType.ICON );
        }

        if ( m_Icon != null )
        {
            m_Icon.spriteName = icon;
        }

        // The NAME value is passed through the StringTable before it is shown.
        name = BaseManager<CharacterManager>.Instance.GetCharacterInfo( m_Character.ObjectData, eCharacterInfoDataType.NAME );
        if ( m_CharacterName != null )
        {
            m_CharacterName.text = BaseManager<StringTable>.Instance.GetString(name);
        }
    }

    /// <summary>
    /// Each total from m_Result_ViewFactor is formatted by StringTable.GetConvertintValue before it
    /// is written to its label.
    /// </summary>
    void SetLabel()
    {
        if ( m_Character == null )
            return;


        if ( m_DamageValue_Label != null )
        {
            m_DamageValue_Label.text = BaseManager<StringTable>.Instance.GetConvertintValue( m_Character.m_Result_ViewFactor.TotalDamage );
        }
        if ( m_ReceivedDamageValue_Label != null )
        {
            m_ReceivedDamageValue_Label.text = BaseManager<StringTable>.Instance.GetConvertintValue( m_Character.m_Result_ViewFactor.TotalReceivedDamage );
        }
        

        if ( m_CriticalCount_Label != null )
        {
            m_CriticalCount_Label.text = BaseManager<StringTable>.Instance.GetConvertintValue( m_Character.m_Result_ViewFactor.nTotalCriticalCount );
        }

        if ( m_SkillDamage_Label != null )
        {
            m_SkillDamage_Label.text = BaseManager<StringTable>.Instance.GetConvertintValue( m_Character.m_Result_ViewFactor.TotalSkillDamage );
        }


        if ( m_Normal_Label != null )
        {
            m_Normal_Label.text = BaseManager<StringTable>.Instance.GetConvertintValue( m_Character.m_Result_ViewFactor.TotalNormalDamage );
        }


        if ( m_Heal_Label != null )
        {
            m_Heal_Label.text = BaseManager<StringTable>.Instance.GetConvertintValue( m_Character.m_Result_ViewFactor.TotalHeal );
        }


        if ( m_ReceivedHeal_Label != null )
        {
            m_ReceivedHeal_Label.text = BaseManager<StringTable>.Instance.GetConvertintValue( m_Character.m_Result_ViewFactor.TotalReceivedHeal );
        }


        if ( m_DrainHeal_Label != null )
        {
            m_DrainHeal_Label.text = BaseManager<StringTable>.Instance.GetConvertintValue( m_Character.m_Result_ViewFactor.TotalDrainHeal );
        }
    }

}
