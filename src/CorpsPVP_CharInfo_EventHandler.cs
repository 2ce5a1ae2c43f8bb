/*
 * Displays one side's corps in PVP: the main character's icon, name, level, flag and HP bar, plus
 * an icon and HP bar for each sub character. Assigning SWAP_CHARACTER resets every widget, fills
 * the static info from the group's current and sub characters, and draws the HP bars. Update then
 * redraws only the HP bars each frame. Icons, name and level are written only when SWAP_CHARACTER
 * is assigned.
 */
using UnityEngine;

public class CorpsPVP_CharInfo_EventHandler : MonoBehaviour {

    [SerializeField]
    private UISprite    m_MainIconSprite    = null;
    [SerializeField]
    private UISprite    m_MainHPBarSprite   = null;
    [SerializeField]
    private UISprite    m_CorpsFlagSprite   = null;

    [SerializeField]
    private UILabel     m_MainLevelLabel    = null;
    [SerializeField]
    private UILabel     m_MainNameLabel     = null;

    [SerializeField]
    private UISprite [] m_arrSubIconSprite  = null;
    [SerializeField]
    private UISprite [] m_arrSubHPBarSprite = null;

    private BaseSwapCharacter m_swapCharacter = null;

    /// <summary>
    /// _RefreshInfo clears the old values before writing new ones. Assigning null therefore leaves
    /// the panel blank, and its bars stay at the zero that _InitInfo set.
    /// </summary>
    public BaseSwapCharacter SWAP_CHARACTER
    {
        set
        {
            m_swapCharacter = value;
            _RefreshInfo();
            _UpdateHPBar();
        }

        get { return (m_swapCharacter); }
    }

	void Update () 
    {
        _UpdateHPBar();
	}

    private void _InitInfo()
    {
        m_MainIconSprite.spriteName = string.Empty;
        m_MainHPBarSprite.fillAmount = 0.0f;

        m_MainNameLabel.text = string.Empty;
        m_MainLevelLabel.text = string.Empty;

        // The HP bar array is indexed with the icon array's index, so there must be at least as
        // many HP bar sprites as icon sprites.
        for (int i = 0; i < m_arrSubIconSprite.Length; ++i )
        {
            UISprite iconSprite = m_arrSubIconSprite[i];
            UISprite hpSprite = m_arrSubHPBarSprite[i];

            // Empty sub slots get this fixed sprite name, while the main icon is set to an empty
            // name.
            iconSprite.spriteName = "Gui_Ingame_Skill_UnLock_1";
            hpSprite.fillAmount = 0.0f;
        }
    }

    private void _RefreshInfo()
    {
        _InitInfo();

        if (null == m_swapCharacter)
            return;

        GameCharacter current = m_swapCharacter.GetCurrentSwapCharacter();

        if (null == current)
            return;

        int level = current.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_LEVEL);
        string nameId = BaseManager<CharacterManager>.Instance.GetCharacterInfo(current.ObjectData, eCharacterInfoDataType.NAME);
        string iconId = BaseManager<CharacterManager>.Instance.GetCharacterInfo(current.ObjectData, eCharacterInfoDataType.ICON);
        string flagEffectId = BaseManager<CharacterManager>.Instance.GetCharacterInfo(current.ObjectData, eCharacterInfoDataType.FLAG_ICON);

        m_MainNameLabel.text = BaseManager<StringTable>.Instance.GetString(nameId);
        m_MainLevelLabel.text = level.ToString();
        m_MainIconSprite.spriteName = iconId;
        m_CorpsFlagSprite.spriteName = flagEffectId;

        // Sub characters map to sprite slots by array position. Null entries and positions past
        // the sprite array are skipped and keep the placeholder from _InitInfo.
        BaseObject [] subObjs = m_swapCharacter.GetSubCharacter();

        if (null != subObjs)
        {
            for (int i = 0; i < subObjs.Length; ++i )
            {
                BaseObject curSubObj = subObjs[i];

                if (null == curSubObj)
                    continue;

                if (m_arrSubIconSprite.Length <= i)
                    continue;

                iconId = BaseManager<CharacterManager>.Instance.GetCharacterInfo(curSubObj.ObjectData, eCharacterInfoDataType.ICON);

                if (null != m_arrSubIconSprite[i])
                    m_arrSubIconSprite[i].spriteName = iconId;
            }
        }
    }

    private void _UpdateHPBar()
    {
        if (null == m_swapCharacter)
            return;

        BaseObject current = m_swapCharacter.GetCurrentSwapCharacter();

        if (null == current)
            return;

        stGetCustomData param = new stGetCustomData();

        // Storing the values as floats makes curHP / maxHP below a floating division: 50 of 200
        // gives 0.25.
        float maxHP = current.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);
	    float curHP = current.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);

        if (null != m_MainHPBarSprite)
        {
            // A max HP of zero or less shows a full bar instead of dividing by zero.
            m_MainHPBarSprite.fillAmount = maxHP > 0 ? curHP / maxHP : 1.0f;
        }

        BaseObject[] subObjs = m_swapCharacter.GetSubCharacter();

        if (null != subObjs)
        {
            for (int i = 0; i < subObjs.Length; ++i)
            {
                BaseObject curSubObj = subObjs[i];

                if (null == curSubObj)
                    continue;

                if (m_arrSubHPBarSprite.Length <= i)
                    continue;

                maxHP = curSubObj.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);
                curHP = curSubObj.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);

                if (null != m_arrSubHPBarSprite[i])
                    m_arrSubHPBarSprite[i].fillAmount = maxHP > 0 ? curHP / maxHP : 1.0f;
            }
        }
    }
}
