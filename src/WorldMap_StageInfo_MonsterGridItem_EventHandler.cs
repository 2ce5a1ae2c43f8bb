/*
 * Shows one monster entry in a stage's info list and opens its info popup on request. Refresh
 * looks up the character template by id, then sets the face, property, soldier and grade sprites
 * from lookup tables keyed by enum names. It also fills the popup payload that OnInfoPopup sends
 * to PopupManager.
 */
using UnityEngine;

public class WorldMap_StageInfo_MonsterGridItem_EventHandler : BaseScrollItem
{
    [SerializeField]
    UISprite m_Sprite_SelfProperty;
    [SerializeField]
    GameObject m_pf_GridItem_Star;
    [SerializeField]
    GameObject m_RankStar_Grid;

    [SerializeField]
    UISprite m_Sprite_Grade;

    [SerializeField]
    UISprite m_Sprite_Face;
    [SerializeField]
    UISprite m_Sprite_Property;

    StageBaseTemplateData m_StageTemplate;
    CharacterTemplateData m_charTemplateData;

    string m_strIcon = null;

    int m_nGrade;
    int m_nMonsterID;
    int m_nProperty;

    int m_nMonsterLV;

    /// <summary>
    /// One message and one payload are kept per item and reused for every popup it opens.
    /// </summary>
    UIMessage m_uiMessage = new UIMessage();

    /// <summary>
    /// Filled by Refresh; OnInfoPopup sends it only after Refresh has set its template.
    /// </summary>
    stPopupCharacterInfo _Monsterinfo = new stPopupCharacterInfo();

    #region Get/Set Message

    public StageBaseTemplateData STAGE_TEMPLATE
    {
        get { return m_StageTemplate; }
        set { m_StageTemplate = value; }
    }

    #endregion


    public void InitPopup(int nMonsterLV)
    {
    }

    /// <summary>
    /// The stagetemplate argument is not used here. Each early return leaves the sprites from any
    /// earlier call in place.
    /// </summary>
    public void Refresh(int nMonsterID, StageBaseTemplateData stagetemplate, int nMonsterLV = 0)
    {
        m_nMonsterID = nMonsterID;
        m_nMonsterLV = nMonsterLV;

        m_charTemplateData = BaseManager<CharacterManager>.Instance.GetTemplate(nMonsterID);

        if (m_charTemplateData == null)
            return;

        _Monsterinfo.m_CharacterTemplateData = m_charTemplateData;
        _Monsterinfo.m_nCharacterLV = m_nMonsterLV;

        m_strIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(
            m_charTemplateData,
            eCharacterInfoDataType.ICON);

        if (m_strIcon == null)
            return;

        m_Sprite_Face.spriteName = m_strIcon;

        // The template's integer fields are cast to enums, whose ToString names are the keys for
        // the info lookups below.
        eMonsterGradeSprieName nGradeType = (eMonsterGradeSprieName)m_charTemplateData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE);
        eCharacterProperty nPropertyType = (eCharacterProperty)m_charTemplateData.GetInteger(eCharacterTemplateDataType.PROPERTY);
        eCharacterSoldier nSoldierType = (eCharacterSoldier)m_charTemplateData.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);

        CharacterPropertyInfo propertyInfo;
        propertyInfo = BaseManager<CharacterManager>.Instance.GetPropertyInfo(nPropertyType.ToString());

        CharacterSoldierInfo soldierInfo;
        soldierInfo = BaseManager<CharacterManager>.Instance.GetSoldierInfo(nSoldierType.ToString());

        // If either lookup fails, the face sprite and payload have been set, but the property,
        // soldier and grade sprites keep their earlier values.
        if (propertyInfo == null || soldierInfo == null)
            return;

        string strGridImage = propertyInfo.GetString(eCharacterPropertyInfo.GRID_IMAGE);
        string strIcon2 = propertyInfo.GetString(eCharacterPropertyInfo.ICON_2);

        string strSoldierIcon = soldierInfo.GetString(eCharacterSoldierInfo.ICON_1);

        // The sprite names are built by appending the property's ICON_2 value: to the grid image
        // for the self-property sprite, and to the soldier icon for the property sprite.
        string strSelfResult = StringUtils.Append(strGridImage, strIcon2);
        string strPropertyResult = StringUtils.Append(strSoldierIcon, strIcon2);

        if (m_Sprite_SelfProperty != null)
            m_Sprite_SelfProperty.spriteName = strSelfResult;

        if (m_Sprite_Property != null)
            m_Sprite_Property.spriteName = strPropertyResult;

        if (m_Sprite_Grade != null)
        {
            // Normal monsters show no grade sprite; boss and elite take GRADE_IMAGE from their
            // grade info. Any other grade value leaves the previous sprite.
            if (nGradeType == eMonsterGradeSprieName.E_MONSTER_GRADE_NORMAL)
            {
                m_Sprite_Grade.spriteName = string.Empty;
            }
            else if (nGradeType == eMonsterGradeSprieName.E_MONSTER_GRADE_BOSS)
            {
                MonsterGradeInfo monsterGradeInfo = BaseManager<CharacterManager>.Instance.GetMonsterGradeInfo(eMonsterGradeSprieName.E_MONSTER_GRADE_BOSS.ToString());
                string _Sprite = monsterGradeInfo.GetPropertyString(eMonsterGradeInfoPropertyType.GRADE_IMAGE);

                m_Sprite_Grade.spriteName = _Sprite;
            }
            else if (nGradeType == eMonsterGradeSprieName.E_MONSTER_GRADE_ELITE)
            {
                MonsterGradeInfo monsterGradeInfo = BaseManager<CharacterManager>.Instance.GetMonsterGradeInfo(eMonsterGradeSprieName.E_MONSTER_GRADE_ELITE.ToString());
                string _Sprite = monsterGradeInfo.GetPropertyString(eMonsterGradeInfoPropertyType.GRADE_IMAGE);

                m_Sprite_Grade.spriteName = _Sprite;
            }

        }

    }

    /// <summary>
    /// The popup is chosen by grade: normal opens the monster info popup, while elite and boss
    /// share the boss popup. Other grade values open nothing, although the payload is still set.
    /// </summary>
    public void OnInfoPopup()
    {
        if (m_charTemplateData != null && _Monsterinfo.m_CharacterTemplateData != null)
        {
            m_uiMessage.SetPopupCharacterInfo(_Monsterinfo);
            int nTemplate = m_charTemplateData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE);

            if (nTemplate == (int)eMonsterGradeSprieName.E_MONSTER_GRADE_NORMAL)
                BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Monster_Info, m_uiMessage);
            else if (nTemplate == (int)eMonsterGradeSprieName.E_MONSTER_GRADE_ELITE
                || nTemplate == (int)eMonsterGradeSprieName.E_MONSTER_GRADE_BOSS)
                BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_BossMonster_Info, m_uiMessage);
        }

    }

    /// <summary>
    /// This closes whatever popup PopupManager currently holds, not only one opened by this item.
    /// </summary>
    public void OffInfoPopup()
    {
        if (BaseManager<PopupManager>.Instance.POPUP_UI != null)
        {
            BaseManager<PopupManager>.Instance.POPUP_UI.ClosePopup();
        }
    }
}
