/*
 * Fills one tower or character slot of the arena defence screen and keeps its selection in a
 * toggle. Refresh builds sprite names by joining icon names from the character's property and
 * soldier tables, sets the level text, hides the star objects and shows the selection marker.
 * Callers then read the toggle with GetSelected, or set it with either SetSelectedTower overload,
 * to decide which tower is chosen.
 */
using UnityEngine;

public class PVP_DefenceTower_GridItem_EventHandler : DeckSetting_MasterGridItem_EventHandler
{
    [SerializeField]
    UIToggle                    m_ToggleButton              = null;

    public override void Refresh()
    {
        // Without instance data nothing is touched, so an unbound slot keeps whatever sprites and
        // labels it already showed.
        if (m_CharacterInstanceData == null)
            return;

        // The shared master info gets both data objects before any lookups, so it matches the slot
        // even if a later early return leaves the sprites unchanged.
        m_Masterinfo.m_CharacterInstanceData = m_CharacterInstanceData;
        m_Masterinfo.m_CharacterTemplateData = m_CharacterTemplateData;

        eCharacterProperty cProperty = (eCharacterProperty)m_CharacterTemplateData.GetInteger(eCharacterTemplateDataType.PROPERTY);
        eCharacterSoldier cSoldierType = (eCharacterSoldier)m_CharacterTemplateData.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);

        CharacterPropertyInfo cPropertyInfo = BaseManager<CharacterManager>.Instance.GetPropertyInfo(cProperty.ToString());
        CharacterSoldierInfo cSoldierInfo = BaseManager<CharacterManager>.Instance.GetSoldierInfo(cSoldierType.ToString());

        // Both table rows are needed to build every sprite name below; if either is missing the
        // whole visual update is skipped.
        if (cPropertyInfo == null || cSoldierInfo == null)
            return;

        string strProperty = cPropertyInfo.GetString(eCharacterPropertyInfo.GRID_IMAGE); //1단 아이콘 속성 이미지 얻어오기
        string strProperty2 = cPropertyInfo.GetString(eCharacterPropertyInfo.ICON_2);  //2단 아이콘 속성 이미지 얻어오기
        string strSoldier = cSoldierInfo.GetString(eCharacterSoldierInfo.ICON_1); //1단 아이콘 등급 이미지 얻어오기


        string strRank = ((eCharacterRarity)m_CharacterTemplateData.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER)).ToString();

        string strBackgraund = string.Empty;
        eCharacterCategory eType = (eCharacterCategory)m_CharacterInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY);

        // Towers join the property grid image with the property's second icon, while other
        // characters join it with the rank text; for example grid image "A" and icon "B" give the
        // sprite name "AB".
        if (eType == eCharacterCategory.E_CHARACTER_CATEGORY_TOWER)
            strBackgraund = StringUtils.Append(strProperty, strProperty2);
        else
            strBackgraund = StringUtils.Append(strProperty, strRank);
        
        if (m_BackGround != null)
        {
            m_BackGround.spriteName = strBackgraund;
        }

        string strType = StringUtils.Append(strSoldier, strProperty2);
        if (m_TypeIcon != null)
        {            
            m_TypeIcon.spriteName = strType;
        }
        
        string strSoldierIcon = string.Empty;

        // Rank chooses the portrait: ranks 0 to 3 use ICON, and rank 4 or higher uses ICON2.
        if (m_CharacterInstanceData.Rank < 4)
            strSoldierIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_CharacterTemplateData, eCharacterInfoDataType.ICON);
        else
            strSoldierIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_CharacterTemplateData, eCharacterInfoDataType.ICON2);

		if (m_MasterIcon != null)
		{
			m_MasterIcon.spriteName = strSoldierIcon;
		}


		// 캐릭터 레벨
		if (m_LevelLabel != null)
		{
            // A character at its level cap shows the text "MAX" instead of a number.
            if (m_CharacterInstanceData.IsMaxLvl())
            {
                m_LevelLabel.text = "MAX";
            }
            else
			    m_LevelLabel.text = m_CharacterInstanceData.LEVEL.ToString();
		}
		// 클리어 별 끄기
		if (m_starBack != null)
		{
			// Star back and grade objects are always hidden for this slot type, whatever the
			// instance data holds.
			m_starBack.gameObject.SetActive(false);
		}
		if (m_starGrade != null)
		{
			m_starGrade.gameObject.SetActive(false);
		}

        // 선택 표시
        SetSelect(true);
	}

    /// <summary>
    /// The selection marker is only a visual; it is independent of the toggle value that
    /// GetSelected reads.
    /// </summary>
    public override void SetSelect(bool bSelect)
    {
        if (m_SelectObject == null)
            return;

        m_SelectObject.SetActive(bSelect);
    }

    /// <summary>
    /// With no toggle assigned, the slot always reports itself as not selected.
    /// </summary>
    public bool GetSelected()
    {
        if (m_ToggleButton != null)
            return m_ToggleButton.value;

        return false;
    }

    /// <summary>
    /// XOR with true flips the current toggle value, so a selected slot becomes unselected and an
    /// unselected one becomes selected.
    /// </summary>
    public void SetSelectedTower()
    {
        bool bSelected = true;
        if (m_ToggleButton != null)
            m_ToggleButton.value = m_ToggleButton.value ^ bSelected;
    }

    /// <summary>
    /// Sets the toggle to the given value rather than flipping it; the tower list uses this form to
    /// mark the saved tower.
    /// </summary>
    public override void SetSelectedTower(bool m_bselected)
    {
        if (m_ToggleButton != null)
            m_ToggleButton.value = m_bselected;
    }
}
