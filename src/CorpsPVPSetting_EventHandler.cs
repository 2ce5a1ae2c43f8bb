/*
 * Builds a five-slot PvP setup panel from five fixed character ids. On Awake, RefreshCharacter
 * shows each slot's character icon. A slot click looks up its character and, if the player has
 * one, writes it as the only main character into both the arena attack camp and the arena defence
 * camp in the user's swap data. OnClickClose destroys the panel root. All lookups go through the
 * shared UserManager, CharacterManager and StageTemplateManager singletons, so what this panel
 * changes is state held outside it.
 */
using UnityEngine;

public class CorpsPVPSetting_EventHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject m_RootObject;

    /// <summary>
    /// Slot icon sprites, one per button. Slot n shows the character whose id OnClickPvp_n uses. A
    /// null field is skipped, so a slot may be left unassigned in the prefab.
    /// </summary>
    [SerializeField]
    private UISprite m_PvP_Button_1;

    [SerializeField]
    private UISprite m_PvP_Button_2;

    [SerializeField]
    private UISprite m_PvP_Button_3;

    [SerializeField]
    private UISprite m_PvP_Button_4;

    [SerializeField]
    private UISprite m_PvP_Button_5;

    /// <summary>
    /// Icons are set only here. RefreshCharacter is private and nothing else calls it, so roster
    /// changes made while the panel is open do not show until a new instance wakes.
    /// </summary>
    private void Awake()
    {
        RefreshCharacter();
    }

    private void RefreshCharacter()
    {
        // Reads the same five fixed ids, in the same order, that OnClickPvp_1 to OnClickPvp_5 use,
        // so each icon matches what its click will pick.
        CharacterInstanceData characterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(1);
        CharacterInstanceData characterData2 = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(0x65);
        CharacterInstanceData characterData3 = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(0xc9);
        CharacterInstanceData characterData4 = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(0x12d);
        CharacterInstanceData characterData5 = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(0x191);
        if (m_PvP_Button_1 != null)
        {
            // A null result blanks the sprite name. This keeps the slot from keeping whatever icon
            // the prefab held.
            if (characterData != null)
            {
                // The icon name comes from the character's template, not its instance, so two
                // instances of one template show the same icon.
                m_PvP_Button_1.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterData.CharacterTemplate, eCharacterInfoDataType.ICON);
            }
            else
            {
                m_PvP_Button_1.spriteName = string.Empty;
            }
        }
        if (m_PvP_Button_2 != null)
        {
            if (characterData2 != null)
            {
                m_PvP_Button_2.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterData2.CharacterTemplate, eCharacterInfoDataType.ICON);
            }
            else
            {
                m_PvP_Button_2.spriteName = string.Empty;
            }
        }
        if (m_PvP_Button_3 != null)
        {
            if (characterData3 != null)
            {
                m_PvP_Button_3.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterData3.CharacterTemplate, eCharacterInfoDataType.ICON);
            }
            else
            {
                m_PvP_Button_3.spriteName = string.Empty;
            }
        }
        if (m_PvP_Button_4 != null)
        {
            if (characterData4 != null)
            {
                m_PvP_Button_4.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterData4.CharacterTemplate, eCharacterInfoDataType.ICON);
            }
            else
            {
                m_PvP_Button_4.spriteName = string.Empty;
            }
        }
        if (m_PvP_Button_5 != null)
        {
            if (characterData5 != null)
            {
                m_PvP_Button_5.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterData5.CharacterTemplate, eCharacterInfoDataType.ICON);
            }
            else
            {
                m_PvP_Button_5.spriteName = string.Empty;
            }
        }
    }

    public void OnClickPvp_1()
    {
        // Nothing is written to the camps when the player has no character under this id. The
        // click is then silent.
        CharacterInstanceData characterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(1);
        if (characterData == null)
        {
            return;
        }
        // Attack is written before defence. Both end up holding the same single character, so the
        // arena match is the character against itself.
        _MakeSwapCharacter(characterData);
        _MakeEnemySwapCharacter(characterData);
        StageBaseTemplateData stage = BaseManager<StageTemplateManager>.Instance.GetStage(0x190, 1, 1);
    }

    public void OnClickPvp_2()
    {
        CharacterInstanceData characterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(0x65);
        if (characterData == null)
        {
            return;
        }
        _MakeSwapCharacter(characterData);
        _MakeEnemySwapCharacter(characterData);
        StageBaseTemplateData stage = BaseManager<StageTemplateManager>.Instance.GetStage(0x190, 1, 0x65);
    }

    public void OnClickPvp_3()
    {
        CharacterInstanceData characterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(0xc9);
        if (characterData == null)
        {
            return;
        }
        _MakeSwapCharacter(characterData);
        _MakeEnemySwapCharacter(characterData);
        StageBaseTemplateData stage = BaseManager<StageTemplateManager>.Instance.GetStage(0x190, 1, 0xc9);
    }

    public void OnClickPvp_4()
    {
        CharacterInstanceData characterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(0x12d);
        if (characterData == null)
        {
            return;
        }
        _MakeSwapCharacter(characterData);
        _MakeEnemySwapCharacter(characterData);
        StageBaseTemplateData stage = BaseManager<StageTemplateManager>.Instance.GetStage(0x190, 1, 0x12d);
    }

    public void OnClickPvp_5()
    {
        CharacterInstanceData characterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(0x191);
        if (characterData == null)
        {
            return;
        }
        _MakeSwapCharacter(characterData);
        _MakeEnemySwapCharacter(characterData);
        StageBaseTemplateData stage = BaseManager<StageTemplateManager>.Instance.GetStage(0x190, 1, 0x191);
    }

    public void OnClickClose()
    {
        if (m_RootObject != null)
        {
            NGUITools.Destroy(m_RootObject);
        }
    }

    /// <summary>
    /// Replaces the arena attack camp with just the given character. It leaves things unchanged if
    /// the character or the camp is null.
    /// </summary>
    private void _MakeSwapCharacter(CharacterInstanceData instanceData)
    {
        if (instanceData == null)
        {
            return;
        }
        CampDataInfo campDataInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_ATTACK_TEAM, true);
        if (campDataInfo == null)
        {
            return;
        }
        // Clearing first makes this a replace, not an append. Repeated clicks on different slots
        // leave only the last character, never a growing list.
        campDataInfo.Clear();
        campDataInfo.AddMainCharacter(instanceData.UUID);
        BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCorpsMemeberData(instanceData.UUID);
    }

    /// <summary>
    /// Same replace as _MakeSwapCharacter, but for the arena defence camp. It makes no corps-member
    /// lookup afterwards.
    /// </summary>
    private void _MakeEnemySwapCharacter(CharacterInstanceData instanceData)
    {
        if (instanceData == null)
        {
            return;
        }
        CampDataInfo campDataInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM, true);
        if (campDataInfo == null)
        {
            return;
        }
        campDataInfo.Clear();
        campDataInfo.AddMainCharacter(instanceData.UUID);
    }
}
