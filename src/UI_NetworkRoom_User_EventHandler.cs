/*
 * Shows one player slot in the network room. SetUser stores a login ID and stage template and then
 * refreshes. Refresh hides the slot for an unknown ID. For a known user it shows the main
 * character's icon and the first sub-slot character from the camp at the template's CAMP_INDEX,
 * plus the login ID and combat value.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_NetworkRoom_User_EventHandler : CacheObject
{
    [SerializeField]
    UISprite                            m_MainIconSprite        = null;
    [SerializeField]
    DeckSetting_MasterGridItem_EventHandler m_MasterGridItem  = null;

    [SerializeField]
    UILabel                             m_CorpsLevelLabel       = null;
    [SerializeField]
    UILabel                             m_UserNameLabel         = null;
    [SerializeField]
    UILabel                             m_CombatLabel           = null;

    [SerializeField]
    GameObject                          m_UserEnableObject      = null;

    string                              m_strLoginID            = string.Empty;
    StageBaseTemplateData               m_StageTemplateData     = null;
    /// <summary>
    /// For a known user the template must be non-null, because Refresh reads its CAMP_INDEX.
    /// </summary>
    public void SetUser(string strLoginID, StageBaseTemplateData stageTemplateData)
    {
        m_strLoginID        = strLoginID;
        m_StageTemplateData = stageTemplateData;
        _InitSlot();
        Refresh();
    }

    private void _InitSlot()
    {

    }

    public void Refresh()
    {
        // An unknown ID, such as the empty one used for free slots, hides the slot and stops; the
        // labels keep their old text but are not visible.
        bool bUser = BaseManager<UserManager>.Instance.IsUser(m_strLoginID);


        if (m_UserEnableObject != null)
        {
            m_UserEnableObject.SetActive(bUser);
        }

        if (bUser == false)
        {
            return;
        }

        UserManagerData ownerUserData = BaseManager<UserManager>.Instance.GetUser(m_strLoginID);
        CampDataInfo loginCampInfo = ownerUserData.SwapDataInfo.GetCamp(m_StageTemplateData.CAMP_INDEX, true);
        if (loginCampInfo == null)
        {
            return;
        }

        List<string> mainCharacterSolt = loginCampInfo.GetMainCharacter();
        // Only the first main-character entry is shown, so the list needs at least one key.
        string strMainCharacterKey = mainCharacterSolt[0];
        int[]  subSlot = loginCampInfo.GetSubSlots();

        CharacterInstanceData mainCharacterInstance = ownerUserData.Character_Instance.GetCharacterData(strMainCharacterKey);
        if (mainCharacterInstance != null)
        {
            string strIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo (mainCharacterInstance.CharacterTemplate, eCharacterInfoDataType.ICON);
            if (m_MainIconSprite != null)
            {
                m_MainIconSprite.spriteName = strIcon;
            }
        }

        if (subSlot != null && subSlot.Length > 0)
        {
            CharacterInstanceData subCharacterInstance  = ownerUserData.Character_Instance.GetCharacterData(subSlot[0]);
            if (subCharacterInstance != null)
            {                
                // Only the first sub slot is shown in the grid item; an empty or null sub-slot
                // array leaves the item as it was.
                m_MasterGridItem.CHARACTER_INSTANCE_DATA = subCharacterInstance;
                    
            }
        }

        if(m_UserNameLabel != null)
        {
            m_UserNameLabel.text = ownerUserData.LOGIN_ID;
        }
        if(m_CombatLabel != null)
        {
            // F0 rounds to a whole number, e.g. 1234.6 is shown as "1235".
            m_CombatLabel.text = ownerUserData.GetCombat(m_StageTemplateData.CAMP_INDEX).ToString("F0");
        }
    }

}
