/*
 * Shows a "+N" heal label. A SET_HEAL request stores Temp_Int1 and raises a refresh flag. The next
 * UpdateBoard call that the base update allows then rewrites the label once and clears the flag.
 */
using UnityEngine;

public class HealBoard : BaseBoard
{
    private int m_nAddHeal = 0;

    /// <summary>
    /// Set by SET_HEAL and cleared after the label is rewritten, so the text is written at most
    /// once per request.
    /// </summary>
    private bool m_bRefresh = false;

    [SerializeField]
    private UILabel m_HealLabel = null;

    public override eBoardType GetBoardType()
    {
        return eBoardType.E_BOARD_TYPE_HEAL;
    }

    public override void SetData(eBoardDataType boardDataType, stGetCustomData stSetData = default(stGetCustomData))
    {
        base.SetData(boardDataType, stSetData);

        switch (boardDataType)
        {
            case eBoardDataType.E_BOARD_DATA_SET_HEAL:
                {
                    m_nAddHeal = stSetData.Temp_Int1;

                    m_bRefresh = true;

                    break;
                }
        }
    }

    public override bool UpdateBoard()
    {
        // When the base update returns false, the flag stays set, so the text is applied on a
        // later successful update.
        bool bResult = base.UpdateBoard();
        if(bResult == false)
            return false;

        if (m_bRefresh == true)
        {
            _RefreshHeal();

            m_bRefresh = false;
        }

        return true;
    }

    private void _RefreshHeal()
    {
        if (m_HealLabel == null)
            return;

        // For example, a heal of 150 gives "+150".
        m_HealLabel.text = StringUtils.Append("+", m_nAddHeal.ToString());
    }
}
