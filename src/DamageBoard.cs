/*
 * Shows a damage number whose color, font size, state icon and gradient can each be changed by a
 * separate SetData request. Damage and size come from Temp_Int1, and a direct color comes from
 * Temp_Object1 as a boxed Color. A state code picks both a tint and a sprite name from serialized
 * fields. Init saves the label's gradient and outline colors before BaseBoard.Init.
 * RESET_DAMAGE_COLOR restores those saved colors after SHIELD_DAMAGE_COLOR has replaced them.
 */
using UnityEngine;

public class DamageBoard : BaseBoard
{
    private int m_nDamage = 0;

    [SerializeField]
    private UILabel m_label = null;

    /// <summary>
    /// Icon for the target's state. Its sprite name is cleared on state 0.
    /// </summary>
    [SerializeField]
    public UISprite m_StateSprite = null;

    /// <summary>
    /// HideInInspector together with SerializeField keeps these names serialized but hides them in
    /// the Inspector.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private string m_StunSpriteName = null;

    [HideInInspector]
    [SerializeField]
    private string m_DownSpriteName = null;

    [HideInInspector]
    [SerializeField]
    private string m_ParalysisSpriteName = null;

    /// <summary>
    /// Label tints for the matching state codes.
    /// </summary>
    [SerializeField]
    private Color m_StunColor = Color.white;

    [SerializeField]
    private Color m_DownColor = Color.white;

    [SerializeField]
    private Color m_ParalysisColor = Color.white;

    /// <summary>
    /// Inspector gradient and outline colors used on SHIELD_DAMAGE_COLOR.
    /// </summary>
    [SerializeField]
    private Color m_LabelColor_Top = Color.white;

    [SerializeField]
    private Color m_LabelColor_Bottom = Color.white;

    [SerializeField]
    private Color m_LabelColor_Effect = Color.white;


    /// <summary>
    /// Label colors captured in Init for RESET_DAMAGE_COLOR. They stay white without a label.
    /// </summary>
    private Color m_Prev_LabelColor_Top = Color.white;

    private Color m_Prev_LabelColor_Bottom = Color.white;

    private Color m_Prev_LabelColor_Line = Color.white;

    public override eBoardType GetBoardType()
    {
        return eBoardType.E_BOARD_TYPE_DAMAGE;
    }

    public override void Init()
    {
       
        if (m_label != null)
        {
            m_Prev_LabelColor_Top = m_label.gradientTop;
            m_Prev_LabelColor_Bottom = m_label.gradientBottom;
            m_Prev_LabelColor_Line = m_label.effectColor;
        }

        base.Init();
    }

    public override void SetData(eBoardDataType boardDataType, stGetCustomData stSetData = default(stGetCustomData))
    {
        base.SetData(boardDataType, stSetData);

        switch (boardDataType)
        {
            case eBoardDataType.E_BOARD_DATA_SET_DAMAGE:
                {
                    // Temp_Int1 carries the damage. For example, 87 shows as "87".
                    int? nDamage = stSetData.Temp_Int1;
                    if (nDamage.HasValue == true)
                    {
                        m_nDamage = (int)nDamage;

                        if(m_label != null)
                            m_label.text = m_nDamage.ToString();
                    }
                    break;
                }

            case eBoardDataType.E_BOARD_DATA_SET_DAMAGE_COLOR:
                {
                    Color? nColor = null;
                    // The as-cast gives null unless Temp_Object1 holds a boxed Color, so any other
                    // type leaves the label color unchanged.
                    nColor = stSetData.Temp_Object1 as System.Nullable<Color>;

                    if (nColor.HasValue == true && m_label != null)
                        m_label.color = nColor.Value;

                    break;
                }

            case eBoardDataType.E_BOARD_DATA_SET_DAMAGE_SIZE:
                {
                    // Temp_Int1 is used directly as the label's font size.
                    int? nSize = stSetData.Temp_Int1;
                    if (nSize.HasValue == true && m_label != null)
                        m_label.fontSize = (int)nSize;

                    break;
                }

            case eBoardDataType.E_BOARD_DATA_SET_DAMAGE_STATE:
                {
                    int nState = stSetData.Temp_Int1;
                    // A code of 0 clears the icon and whitens the label. Codes of 100 and above
                    // change nothing here, unlike the critical board. Any other value is cast to
                    // eHavanaObjectState, and only STUN, DOWN and PARALYSIS set both the tint and
                    // the icon.
                    if (nState == 0)
                    {
                        if (m_StateSprite != null)
                            m_StateSprite.spriteName = string.Empty;

                        if (m_label != null)
                            m_label.color = Color.white;
                    }
                    else if (nState < 100)
                    {
                        eHavanaObjectState eState = (eHavanaObjectState)nState;
                        if (eState == eHavanaObjectState.E_HAVANA_STATE_STUN)
                        {
                            if (m_label != null)
                                m_label.color = m_StunColor;

                            if (m_StateSprite != null)
                                m_StateSprite.spriteName = m_StunSpriteName;
                        }
                        else if (eState == eHavanaObjectState.E_HAVANA_STATE_DOWN)
                        {
                            if (m_label != null)
                                m_label.color = m_DownColor;

                            if (m_StateSprite != null)
                                m_StateSprite.spriteName = m_DownSpriteName;
                        }
                        else if (eState == eHavanaObjectState.E_HAVANA_STATE_PARALYSIS)
                        {
                            if (m_label != null)
                                m_label.color = m_ParalysisColor;

                            if (m_StateSprite != null)
                                m_StateSprite.spriteName = m_ParalysisSpriteName;
                        }
                    }
                    break;
                }

            // Applies the shield gradient and outline. The saved originals are kept for the reset
            // request.
            case eBoardDataType.E_BOARD_DATA_SET_SHIELD_DAMAGE_COLOR:
                {
                    if (m_label != null)
                    {
                        m_label.gradientTop = m_LabelColor_Top;
                        m_label.gradientBottom = m_LabelColor_Bottom;
                        m_label.effectColor = m_LabelColor_Effect;
                    }
                    break;
                }

            // Restores the colors captured in Init.
            case eBoardDataType.E_BOARD_DATA_SET_RESET_DAMAGE_COLOR:
                {
                    if (m_label != null)
                    {
                        m_label.gradientTop = m_Prev_LabelColor_Top;
                        m_label.gradientBottom = m_Prev_LabelColor_Bottom;
                        m_label.effectColor = m_Prev_LabelColor_Line;
                    }
                    break;
                }
        }
    }
}
