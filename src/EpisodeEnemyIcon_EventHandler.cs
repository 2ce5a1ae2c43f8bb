/*
 * Fills an episode enemy icon from a monster template ID by setting its sprite, its localized name
 * and a boss marker, and shows the object.
 */
using UnityEngine;

public class EpisodeEnemyIcon_EventHandler : MonoBehaviour
{
    [SerializeField] private UISprite m_spriteIcon;
    [SerializeField] private UILabel m_spriteBossMarker;
    [SerializeField] private UILabel m_labelName;
    [SerializeField] private int m_nBossGrade = 1;
	
	public void UpdateEpisodeEnemy(int nMonsterTID)
    {
        // If any widget is unassigned, the method returns before activating the object, so the
        // icon keeps its previous state.
        if (m_spriteBossMarker == null)
            return;

        if (m_spriteIcon == null)
            return;

        if (m_labelName == null)
            return;

        gameObject.SetActive(true);

        // Both the icon and the name key come from the same template lookup; the name key is then
        // localized through StringTable.
        m_spriteIcon.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo
                                                                   (BaseManager<CharacterManager>.Instance.GetTemplate(nMonsterTID),
                                                                    eCharacterInfoDataType.ICON);

        string strName = BaseManager<CharacterManager>.Instance.GetCharacterInfo
                                                              (BaseManager<CharacterManager>.Instance.GetTemplate(nMonsterTID),
                                                               eCharacterInfoDataType.NAME);

        m_labelName.text = BaseManager<StringTable>.Instance.GetString(strName);

        CharacterTemplateData data = BaseManager<CharacterManager>.Instance.GetTemplate(nMonsterTID);

        int nGrade = data.GetInteger(eCharacterTemplateDataType.TYPE_GRADE);
        // The marker shows only on an exact grade match; with the default m_nBossGrade of 1, a
        // template of grade 1 shows it and any other grade hides it.
        if (nGrade == m_nBossGrade)
            m_spriteBossMarker.gameObject.SetActive(true);
        else
            m_spriteBossMarker.gameObject.SetActive(false);
    }
}
