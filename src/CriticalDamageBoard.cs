/*
 * Shows a critical-hit damage number next to a sprite and tints both by the target's state. It can
 * also swap the label's gradient between shield colors and the label's starting colors. Init saves
 * the label's gradient and outline colors before BaseBoard.Init runs. A later RESET_DAMAGE_COLOR
 * request writes exactly those saved colors back, so SHIELD_DAMAGE_COLOR followed by
 * RESET_DAMAGE_COLOR returns the label to how it looked at Init. Each SetData call forwards to
 * BaseBoard.SetData first and then handles only the data types in its switch.
 */
using UnityEngine;

public class CriticalDamageBoard : BaseBoard
{
    /// <summary>
    /// Last damage value written to the label.
    /// </summary>
    private int m_nDamage = 0;

    private float m_fElaspedTime = 0.0f;

    [SerializeField]
    private UILabel m_label = null;

    [SerializeField]
    private UISprite m_criticalSprite = null;

    private float m_fMaxHeight = 0.2f;

    /// <summary>
    /// Inspector tints shared by the label and the critical sprite for the matching state.
    /// </summary>
    [SerializeField]
    private Color m_StunColor = Color.white;

    [SerializeField]
    private Color m_DownColor = Color.white;

    [SerializeField]
    private Color m_ParalysisColor = Color.white;

    /// <summary>
    /// Inspector gradient and outline colors applied on SHIELD_DAMAGE_COLOR.
    /// </summary>
    [SerializeField]
    private Color m_LabelColor_Top = Color.white;

    [SerializeField]
    private Color m_LabelColor_Bottom = Color.white;

    [SerializeField]
    private Color m_LabelColor_Effect = Color.white;


    /// <summary>
    /// Colors captured from the label in Init and restored on RESET_DAMAGE_COLOR. They stay white
    /// if no label is assigned.
    /// </summary>
    private Color m_Prev_LabelColor_Top = Color.white;

    private Color m_Prev_LabelColor_Bottom = Color.white;

    private Color m_Prev_LabelColor_Line = Color.white;

    public override eBoardType GetBoardType()
    {
        return eBoardType.E_BOARD_TYPE_CRITICAL_DAMAGE;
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
                    // Temp_Int1 carries the damage. The label shows it as plain digits, so 1234
                    // becomes "1234".
                    int? nDamage = stSetData.Temp_Int1;
                    if (nDamage.HasValue == true)
                    {
                        m_nDamage = (int)nDamage;

                        if (m_label != null)
                            m_label.text = m_nDamage.ToString();
                    }
                    break;
                }

            case eBoardDataType.E_BOARD_DATA_SET_DAMAGE_STATE:
                {
                    int nState = stSetData.Temp_Int1;
                    // A code of 0, or of 100 and above, turns both the sprite and the label white.
                    // Any other value below 100, negatives included, is cast to
                    // eHavanaObjectState. Only STUN, DOWN and PARALYSIS change the tint, so other
                    // codes in that range leave the previous colors in place.
                    if (nState == 0)
                    {
                        if (m_criticalSprite != null)
                            m_criticalSprite.color = Color.white;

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

                            if (m_criticalSprite != null)
                                m_criticalSprite.color = m_StunColor;
                        }
                        else if (eState == eHavanaObjectState.E_HAVANA_STATE_DOWN)
                        {
                            if (m_label != null)
                                m_label.color = m_DownColor;

                            if (m_criticalSprite != null)
                                m_criticalSprite.color = m_DownColor;
                        }
                        else if (eState == eHavanaObjectState.E_HAVANA_STATE_PARALYSIS)
                        {
                            if (m_label != null)
                                m_label.color = m_ParalysisColor;

                            if (m_criticalSprite != null)
                                m_criticalSprite.color = m_ParalysisColor;
                        }
                    }
                    else
                    {
                        if (m_criticalSprite != null)
                            m_criticalSprite.color = Color.white;

                        if (m_label != null)
                            m_label.color = Color.white;
                    }
                    break;
                }

            // Overwrites the gradient and outline with the shield colors. The saved originals are
            // not touched, so a later reset can still restore them.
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

            // Puts back the colors captured in Init. If Init has not run, the fields still hold
            // white.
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
