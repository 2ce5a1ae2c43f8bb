/*
 * Fills one character slot in an NGUI troop list from the CharacterInstanceData assigned to
 * CHAR_INST_DATA, and handles clicks on it. UpdateNode records the node type and looks up the
 * property and soldier info for the character's template. It then builds sprite names by joining a
 * per-property prefix with the property's ICON_2 suffix, and writes those names plus the name,
 * level and reinforce text into the serialized widgets. Clicking a node whose type is BATTLE hands
 * its data to the TroopManager and swaps the windows registered in the parent
 * TroopDetail_BasePanel_EventHandler's DIC_TROOP_WINDOWS. CHAR_INST_DATA must be set before
 * UpdateNode is called, or the widgets keep their prefab look.
 */
using System.Collections.Generic;
using UnityEngine;



public class TroopSelectionNode : MonoBehaviour
{

    [SerializeField]
    private UISprite m_spriteLine = null; // 속성별 임시 테두리
    [SerializeField]
    private UISprite m_starBack = null; // 배경 별
    [SerializeField]
    private UISprite m_starGrade = null; // 진화등급 별
    [SerializeField]
    private UISprite m_spriteIcon = null; // 캐릭터 이미지
    [SerializeField]
    private UISprite m_nameBar = null; // 직급 겸 속성
    [SerializeField]
    private UILabel m_labelName = null; // 캐릭터 이름
    [SerializeField]
    private UISprite m_spriteProperty = null; // 공격방어지원
    [SerializeField]
    private UILabel m_labelLvl = null; // 캐릭터 레벨
    [SerializeField]
    private List<UISprite> m_listStars = null;
    [SerializeField]
    private UILabel m_labelReinforce = null;
    [SerializeField]
    private GameObject m_pf_GridItem_Star = null;
    [SerializeField]
    private UIGrid m_RankStar_Grid = null;


    private CharacterInstanceData m_charInstData = null; // 노드에 뿌린 정보
    private TroopDetail_BasePanel_EventHandler m_basePanel = null;
    /// <summary>
    /// Written only by UpdateNode and read by OnClick_TroopIcon, so a node that has never been
    /// updated keeps the enum's default value.
    /// </summary>
    private eTroopNodeType m_eNodeType;
    /// <summary>
    /// Reads through CHAR_INST_DATA, so this throws a NullReferenceException while no character
    /// data is assigned.
    /// </summary>
    public int TREE_INDEX { get { return CHAR_INST_DATA.TreeIndex; } }

    public TroopDetail_BasePanel_EventHandler TROOPDETAIL_BASE
    {
        get
        {
            // The parent panel is searched once and then cached; if no ancestor carries the
            // component the field stays null and the search repeats on every access.
            if (m_basePanel == null)
                m_basePanel = gameObject.GetComponentInParent<TroopDetail_BasePanel_EventHandler>();
            return m_basePanel;
        }
    }
    public CharacterInstanceData CHAR_INST_DATA { set { m_charInstData = value; } get { return m_charInstData; } }
    
    public void UpdateNode(eTroopNodeType nodeType)
    {
        m_eNodeType = nodeType;
        // The node type is stored before this check, so it takes effect even when no character is
        // assigned and every widget is left untouched.
        if (CHAR_INST_DATA == null)
            return;
        
        // 텍스트 순서 바꾸기, 스프라이트 이름 변경(사용자에 따른 속성값으로)
        eCharacterProperty nSelfProperty = (eCharacterProperty)CHAR_INST_DATA.CharacterTemplate.GetInteger(eCharacterTemplateDataType.PROPERTY);
        eCharacterSoldier nSelfSoldier = (eCharacterSoldier)CHAR_INST_DATA.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);

        //속성 정보
        CharacterPropertyInfo propertyInfo = BaseManager<CharacterManager>.Instance.GetPropertyInfo(nSelfProperty.ToString());
        //공격방어지원 정보
        CharacterSoldierInfo soldierInfo = BaseManager<CharacterManager>.Instance.GetSoldierInfo(nSelfSoldier.ToString());
        // If either lookup fails, all widgets keep their previous sprites and text, but the node
        // type from above is already stored.
        if (propertyInfo == null || soldierInfo == null)
            return;

        //임시 그리드커스터
        string sprite_GridImage = propertyInfo.GetString(eCharacterPropertyInfo.GRID_IMAGE);//COLOR_WIND 그리드 어플라이
        string sprite_Icon2 = propertyInfo.GetString(eCharacterPropertyInfo.ICON_2);//NAME_WIND 공용
        string sprite_Icon1 = soldierInfo.GetString(eCharacterSoldierInfo.ICON_1);//공격방어지원 공용
        string sprite_NameBar = propertyInfo.GetString(eCharacterPropertyInfo.NAME_BAR);//BG_1 공용
        string sprite_StarBack = propertyInfo.GetString(eCharacterPropertyInfo.STAR_BACK);//WIND_2
        string sprite_StarGrade = propertyInfo.GetString(eCharacterPropertyInfo.STAR_GRADE);//WIND_1

        string sprite_NameBarCached = string.Empty; // BG_1 + NAME_WIND --> 공용+속성

        // The name bar sprite is the NAME_BAR prefix followed directly by ICON_2, with no
        // separator. The line, star background and property sprites below are built the same way.
        sprite_NameBarCached = StringUtils.Append(new string[] { sprite_NameBar, sprite_Icon2 });
        if(m_nameBar != null)
        {
            m_nameBar.spriteName = sprite_NameBarCached;
        }

        // Format "F" yields the enum member name, the same key form passed to the two info lookups
        // above.
        Color textColor = BaseManager<GameSetting>.Instance.GetCharacterNameFontPropertyColor(nSelfProperty.ToString("F"));


        string characterIcon = string.Empty;
        // Rank picks the portrait: rank 3 or lower uses ICON, and rank 4 and higher uses ICON2.
        if(CHAR_INST_DATA.Rank < 4)//get Character_Icon
        {
            characterIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CHAR_INST_DATA.CharacterTemplate, eCharacterInfoDataType.ICON);
        }
        else //get Character_Icon2
        {
            characterIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CHAR_INST_DATA.CharacterTemplate, eCharacterInfoDataType.ICON2);
        }
        string sprite_Name = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CHAR_INST_DATA.CharacterTemplate, eCharacterInfoDataType.NAME);
        // Without a name label the method stops here, so the icon, property, line, star, level and
        // reinforce widgets are not updated, although the name bar above already was.
        if (m_labelName == null)
            return;

        // The property colour goes to the label's effect colour (its shadow or outline), not to
        // the text colour itself.
        m_labelName.effectColor = textColor;
        Toggler.SetSprite(m_spriteIcon, characterIcon);
        Toggler.SetLabel(m_labelName, BaseManager<StringTable>.Instance.GetString(sprite_Name));


        // The attack/defence/support icon combines the soldier type's ICON_1 with the property's
        // ICON_2 suffix.
        Toggler.SetSprite(m_spriteProperty, StringUtils.Append(new string[] { sprite_Icon1, sprite_Icon2 }));

        // 여기까지. 이미지에 속성/속성색상 넣기. + 캐릭터 이미지 변경.

        // 색상, Icon2
        string sprite_targetBar = string.Empty;
        sprite_targetBar = StringUtils.Append(new string[] { sprite_GridImage, sprite_Icon2 });
        if(m_spriteLine != null)
        {
            m_spriteLine.spriteName = sprite_targetBar;
        }
        // 별 백그라운드, Icon2
        string sprite_starBackBar = StringUtils.Append(new string[] { sprite_StarBack, sprite_Icon2 });
        if (m_starBack != null)
        {
            m_starBack.spriteName = sprite_starBackBar;
        }
        // 별 등급, 인스턴스데이터.Rank
        string sprite_starGrade = StringUtils.Append(new string[] { sprite_StarGrade, CHAR_INST_DATA.Rank.ToString(), "_", CHAR_INST_DATA.AwakeningRank.ToString() });
        if (m_starGrade != null)
        {
            m_starGrade.spriteName = sprite_starGrade;
        }
        Toggler.SetLabel(m_labelLvl, CHAR_INST_DATA.LEVEL.ToString());
        // The reinforce count is shown with a leading plus, so 3 becomes "+3".
        Toggler.SetLabel(m_labelReinforce, StringUtils.Append(new string[] { "+", CHAR_INST_DATA.Reinforce.ToString() }));

        for (int i=0;i<m_listStars.Count;i++)
        {
        }

    }
    public void OnClick_TroopIcon()
    {
        if (m_eNodeType == eTroopNodeType.NONE)
        {
            return;
        }
        // Only BATTLE nodes react; any other type falls through the switch and does nothing.
        switch (m_eNodeType)
        {
            case eTroopNodeType.BATTLE:
                RefreshTroop();
                break;
        }
    }
    /// <summary>
    /// Makes this node's character the TroopManager's current character, hides every window in the
    /// parent's dictionary, starts the manager's dummy update, then shows the windows keyed 2 and
    /// 3. Key 1 is the selection list registered by TroopSelection_EventHandler.Awake, so that list
    /// is hidden by this step.
    /// </summary>
    private void RefreshTroop()
    {
        BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA = CHAR_INST_DATA;
        UIWindows.HideAllWindows(TROOPDETAIL_BASE.DIC_TROOP_WINDOWS);
        BaseManager<TroopManager>.Instance.StartDummyUpdate();
        UIWindows.ShowWindow(2, TROOPDETAIL_BASE.DIC_TROOP_WINDOWS, false);
        UIWindows.ShowWindow(3, TROOPDETAIL_BASE.DIC_TROOP_WINDOWS, false);
    }
    private void RefreshFarmingTroop()
    {
    }
}
