/*
 * Fills one stat row with a growth stat's localized title, its current value and its next-level
 * value. The next-level arrow and label are cleared when the stat is at max level. Each update
 * method returns without change when any label or sprite it needs is missing.
 */
using UnityEngine;

public class TroopSkillStat_EventHandler : MonoBehaviour
{
    #region InLineDeclare
    [SerializeField]
    private UILabel     m_labelSkillStat_Title;
    [SerializeField]
    private UILabel     m_labelSkillStat_Data;
    [SerializeField]
    private UILabel     m_labelSkillStat_Next_Data;
    [SerializeField]
    private UISprite    m_spriteSideArrow;
    #endregion

    #region RefInstanceDeclare
    #endregion

    #region PublicFunc
    public void UpdateCurrentSkillStat(eGrowStatusType growStatusType, float fValue)
    {
        if (this.m_labelSkillStat_Title == null)
        {
            return;
        }
        if (this.m_labelSkillStat_Data == null)
        {
            return;
        }

        // The title key is "STRING_" followed by the enum member's name, and that key is looked up
        // in the string table.
        m_labelSkillStat_Title.text = BaseManager<StringTable>.Instance.GetString(StringUtils.Append("STRING_" , growStatusType.ToString()));
        // "F0" rounds to a whole number, so 12.6 shows as "13".
        m_labelSkillStat_Data.text = fValue.ToString("F0");
    }

    public void UpdateNextSkillStat(SkillInstance skillInstance, SkillInstanceData skillInstanceData, float fValue_NEXT, bool bIsMaxLvl)
    {
        if (this.m_labelSkillStat_Next_Data == null)
        {
            return;
        }
        if (this.m_spriteSideArrow == null)
        {
            return;
        }

        // At max level the arrow is hidden and the next-value text is emptied, so the row shows
        // only the current value.
        if (!bIsMaxLvl)
        {
            m_spriteSideArrow.gameObject.SetActive(true);
            m_labelSkillStat_Next_Data.text = fValue_NEXT.ToString("F0");
        }
        else
        {
            m_spriteSideArrow.gameObject.SetActive(false);
            m_labelSkillStat_Next_Data.text = string.Empty;
        }
    }
    #endregion
}
