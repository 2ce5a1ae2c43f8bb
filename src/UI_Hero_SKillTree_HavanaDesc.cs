/*
 * Shows one special skill of a character and its matching stone item in a detail panel, and links
 * to the hero base panel's stone tab. SetSkill blanks every widget through _InitView and then
 * fills them from the character's skill list, the skill table and the string table; a missing
 * piece stops it and leaves the remaining widgets blank. OnClickEquipLink opens the base panel
 * with _HavanaTabLoad as its load callback, and registers _CBRefresh as the skill tree screen's
 * stack callback, which refreshes that screen's current tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Hero_SKillTree_HavanaDesc : CacheObject
{
    #region SerializeField

    [SerializeField]
    private UILabel m_SkillName;
    [SerializeField]
    private UISprite m_SkillIcon;
    [SerializeField]
    private UILabel m_SkillDesc;

    [SerializeField]
    private UILabel m_StoneName;
    [SerializeField]
    private UISprite m_StoneIcon;
    [SerializeField]
    private UILabel m_StoneDesc;

    #endregion SerializeField

    #region Method
    /// <summary>
    /// Fills the special-skill panel for one slot; selectedSkill is a zero-based index into the
    /// character's LANLEFEN_SKILL list, and the text lookups use it as one-based (slot 0 asks for
    /// entry 1).
    /// </summary>
    public void SetSkill(CharacterInstanceData charInstData, int selectedSkill)
    {
        // Clearing first means every early return below leaves empty widgets rather than the
        // previous slot's text and icons.
        _InitView();

        if (charInstData == null)
        {
            return;
        }

        string skillList = charInstData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
        if (string.IsNullOrEmpty(skillList))
        {
            return;
        }
        // The template's CHARACTER_SKILL string is the key for the character's skill data, whose
        // LANLEFEN_SKILL entries are skill IDs stored as strings.
        CharacterSkillData charSkillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill(skillList);
        List<string> passiveList = charSkillData.GetListString(eCharacterSkillProperty.LANLEFEN_SKILL);
        // Slots past the end of the list leave the panel blank; with 3 entries, selectedSkill 3
        // returns here.
        if (selectedSkill >= passiveList.Count)
        {
            return;
        }

        int skillID = 0;
        // If the entry is not a number, skillID stays 0 and that ID goes to the lookup as is.
        int.TryParse(passiveList[selectedSkill], out skillID);
        SkillDataSet skillData;
        if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skillID, out skillData) == false)
        {
            return;
        }

        string icon = skillData.ICON;
        string name = skillData.NAME;

        if (m_SkillName != null)
        {
            // The skill name is a string-table key, while the icon is used directly as a sprite
            // name.
            m_SkillName.text = BaseManager<StringTable>.Instance.GetString(name);
        }

        if (m_SkillIcon != null)
        {
            m_SkillIcon.spriteName = icon;
        }

        if (m_SkillDesc != null)
        {
            // The description and the three stone fields all come from the string table, keyed by
            // the character's TreeIndex, a suffix and the one-based slot number.
            m_SkillDesc.text = BaseManager<StringTable>.Instance.GetHavanaString(charInstData.TreeIndex, eHavanaSuffix.SKILL_DESC, selectedSkill + 1);
        }

        if (m_StoneName != null)
        {
            m_StoneName.text = BaseManager<StringTable>.Instance.GetHavanaString(charInstData.TreeIndex, eHavanaSuffix.ITEM_TITLE, selectedSkill + 1);
        }

        if (m_StoneIcon != null)
        {
            // Here the string table's result is used as a sprite name rather than as text.
            m_StoneIcon.spriteName = BaseManager<StringTable>.Instance.GetHavanaString(charInstData.TreeIndex, eHavanaSuffix.ITEM_ICON, selectedSkill + 1);
        }

        if (m_StoneDesc != null)
        {
            m_StoneDesc.text = BaseManager<StringTable>.Instance.GetHavanaString(charInstData.TreeIndex, eHavanaSuffix.ITEM_DESC, selectedSkill + 1);
        }
    }

    private void _InitView()
    {
        if (m_SkillName != null)
        {
            m_SkillName.text = string.Empty;
        }

        if (m_SkillIcon != null)
        {
            m_SkillIcon.spriteName = string.Empty;
        }

        if (m_SkillDesc != null)
        {
            m_SkillDesc.text = string.Empty;
        }

        if (m_StoneName != null)
        {
            m_StoneName.text = string.Empty;
        }

        if (m_StoneIcon != null)
        {
            m_StoneIcon.spriteName = string.Empty;
        }

        if (m_StoneDesc != null)
        {
            m_StoneDesc.text = string.Empty;
        }
    }

    public void OnClickEquipLink()
    {
        // The refresh callback for the skill tree screen is registered before the base panel is
        // shown.
        BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_Hero_SkillTree, _CBRefresh);
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Hero_BasePanel_2D, eUIPriority.Pf_Ui_Priority_1, _HavanaTabLoad);
    }

    private void _HavanaTabLoad(GameObject uiObject, object[] paramData)
    {
        // Runs the lobby's normal base panel setup first, then queues the hero detail handler's
        // OnclickStone action through ReserveAction; without that handler only the normal setup
        // happens.
        UI_Lobby_EventHandler.HeroBasePanelLoad(uiObject, paramData);
        UI_HeroDetail_EventHandler eventHandler = uiObject.GetComponentInChildren<UI_HeroDetail_EventHandler>();
        if (eventHandler == null)
        {
            return;
        }
        eventHandler.ReserveAction(eventHandler.OnclickStone);
    }

    private void _CBRefresh(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }
        // Looks up the skill tree handler under the returned object and refreshes its current tab;
        // a missing object or handler skips both the refresh and the call below.
        UI_Hero_SkillTree_EventHandler eventHandler = uiObject.GetComponentInChildren<UI_Hero_SkillTree_EventHandler>();
        if (eventHandler == null)
        {
            return;
        }
        eventHandler.RefreshCurrentTabPage();

        BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_Hero_SkillTree);
    }

    #endregion Method
}
