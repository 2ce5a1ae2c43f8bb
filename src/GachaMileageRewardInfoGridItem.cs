/*
 * Fills a grid item's icon, localized title, crystal price label and localized tooltip from its
 * mission data, skipping unassigned widgets.
 */
using System.Text;

public class GachaMileageRewardInfoGridItem : BaseMissionInfoGridItem
{
    protected override void RefreshBaseInfo()
    {
        if (m_MissionIcon != null)
            m_MissionIcon.spriteName = m_CurrentMissionData.m_IconName;

        if (m_Title != null)
            m_Title.text = BaseManager<StringTable>.Instance.GetString(m_CurrentMissionData.m_Title);


        if (m_CountLabel != null)
        {
            // Price depends on the current mission level and fills the format string's first
            // placeholder.
            int nPrice = m_MissionInstaceData.GetRequireCountByLevel(m_nMissionLevel);
            m_CountLabel.text = string.Format(BaseManager<StringTable>.Instance.GetString("STRING_SUMMON_MILEAGE_POPUP_USE_CRYSTAL"),nPrice);
        }

        if (m_RewardString != null)
        {
            m_RewardString.text = BaseManager<StringTable>.Instance.GetString(m_CurrentMissionData.m_Tooltip);

        }
    }
}
