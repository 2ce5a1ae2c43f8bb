/*
 * Fills one row of the shrine ranking with a one-based rank, the member's nickname and rank name,
 * and shrine points with group separators.
 */
using UnityEngine;

public class Ui_GuildShrineDetailRanking_GridItem : BaseScrollItem
{
    #region Member Fields

    [SerializeField] private UILabel m_PointRankingLabel;
    [SerializeField] private UILabel m_NameLabel;
    [SerializeField] private UILabel m_RankNameLabel;
    [SerializeField] private UILabel m_PointAmountLabel;

    #endregion
    //------------------------------------------------------------------------------
    #region Unity Methods

    #endregion
    //------------------------------------------------------------------------------
    #region Public Methods

    public void SetData(GuildMemberData memData, int rankIdx)
    {
        if(m_PointRankingLabel != null)
        {
            // rankIdx is zero-based, so index 0 is shown as 1.
            m_PointRankingLabel.text = (rankIdx + 1).ToString();
        }

        if (m_NameLabel != null)
        {
            m_NameLabel.text = memData.RepresentInfo.VIEW_NICKNAME;
        }

        if (m_RankNameLabel != null)
        {
            m_RankNameLabel.text = memData.GetMemberRankString();
        }

        if (m_PointAmountLabel != null)
        {
            // The "n0" format adds group separators and no decimals, so 12345 shows as 12,345
            // under an English culture.
            m_PointAmountLabel.text = memData.ShrinePoint.ToString("n0");
        }
    }
    #endregion
    //------------------------------------------------------------------------------
    #region Private Methods

    #endregion
}
