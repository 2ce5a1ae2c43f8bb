/*
 * Shows one social skill slot of the formation. An empty slot shows its default object, while a
 * filled slot hands the character to its skill grid item and shows its icon. The empty-slot text
 * is picked from the slot position and refreshed on every change.
 */
using UnityEngine;

public class DeckSetting_MasterSocialSkill_GridItem : CacheObject
{
    [SerializeField] private GameObject                                     m_DefaultObject;
    [SerializeField] private DeckSetting_MasterSocialSkillGridItem_EventHandler    m_MasterSocialSkillGridItem;
    [SerializeField] private DeckSetting_Formation_EventHandler.eFormationPosType                  m_ePosType;
    [SerializeField] private UILabel m_EmptySlotLabel;
   

    private CharacterInstanceData               m_characterInstaceData      = null;

    /// <summary>
    /// Assigning a character, including null through Reset, redraws the slot at once.
    /// </summary>
    public CharacterInstanceData CHARACTER_INSTACE_DATA
    {
        get { return m_characterInstaceData; }
        set
        {
            m_characterInstaceData = value;
            _Refresh();
        }
    }

    void OnEnable()
    {
        _Refresh();
    }

    public void Reset()
    {
        CHARACTER_INSTACE_DATA = null;
    }

    void _Refresh()
    {
        if (m_characterInstaceData == null)
        {
            ShowMasterSocialSkillIcon(false);
        }
        else
        {
            ShowMasterSocialSkillIcon(true);

            // 마스터 아이콘 설정
            if (m_MasterSocialSkillGridItem != null)
            {
                m_MasterSocialSkillGridItem.CHARACTER_INSTANCE_DATA = m_characterInstaceData;
            }
        }

        // Runs in both branches, so the label text is set whether the slot is filled or not.
        _RefreshEmptySlot();
    }

    void ShowMasterSocialSkillIcon(bool bOn)
    {
        if (m_DefaultObject != null)
        {
            m_DefaultObject.SetActive(!bOn);
        }

        if (m_MasterSocialSkillGridItem != null)
        {
            m_MasterSocialSkillGridItem.SetActiveIcon(bOn);
        }
    }

    private void _RefreshEmptySlot()
    {
        if (m_EmptySlotLabel == null)
        {
            return;
        }

        string strTempData = string.Empty;
        // Only positions 1 to 3 have their own string keys. Positions 4 and above fall to the
        // default case with no key.
        switch (m_ePosType)
        { 
            case DeckSetting_Formation_EventHandler.eFormationPosType.E_POS_1:
                strTempData = "STRING_SOCIAL_CONDITION_DESC_EMPTY1";                
                break;

            case DeckSetting_Formation_EventHandler.eFormationPosType.E_POS_2:
                strTempData = "STRING_SOCIAL_CONDITION_DESC_EMPTY2";
                break;

            case DeckSetting_Formation_EventHandler.eFormationPosType.E_POS_3:
                strTempData = "STRING_SOCIAL_CONDITION_DESC_EMPTY3";
                break;

            default:
                break;
        }

        m_EmptySlotLabel.text = BaseManager<StringTable>.Instance.GetString(strTempData);        
    }


}
