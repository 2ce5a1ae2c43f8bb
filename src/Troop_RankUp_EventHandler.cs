/*
 * Drives the troop rank-up page for the character currently held by the troop manager. It decides
 * whether that character's rank is full and shows either a max-rank panel or a hexagon node board
 * with a bottom info panel. Refresh rebuilds the debug label, the board through HexaSetRefresh and
 * the bottom panel, then records whether the character has enough soul. When an enhance animation
 * ends, a change in that flag reloads the troop master list. The three Change methods keep the
 * selected icon, the center-node highlight and the bottom panel mode in step.
 */
using UnityEngine;

public class Troop_RankUp_EventHandler : MonoBehaviour
{
    /// <summary>
    /// The max and non-max roots are always toggled as opposites by SetEnabled_Max, which touches
    /// neither if either one is unassigned.
    /// </summary>
    public GameObject m_MaxGameObject;
    public GameObject m_NoMaxGameObject;

    [SerializeField]
    private Troop_RankUp_BottomInfo m_BottomInfo;

    [SerializeField]
    private UILabel m_debugTestLabel;

    [SerializeField]
    private TroopStatMessage m_MessageScript;

    [SerializeField]
    private GameObject m_RankupEffectPrefab;

    [System.Serializable]
    public class MaxUI
    {
        public UISprite m_IconSprite;
        public UISprite m_GradeLineSprite;
        public UILabel m_DescLabel;
        public void Refresh(CharacterInstanceData characterInstanceData)
        {
            if (m_IconSprite != null)
            {
                string charIconName = string.Empty;
                // Ranks below 4 take the ICON entry and rank 4 and above take ICON2. For example,
                // rank 3 uses ICON and rank 4 uses ICON2.
                if (characterInstanceData.Rank < 4)
                    charIconName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterInstanceData.CharacterTemplate, eCharacterInfoDataType.ICON);
                else
                    charIconName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterInstanceData.CharacterTemplate, eCharacterInfoDataType.ICON2);

                if (m_IconSprite != null)
                {
                    m_IconSprite.spriteName = charIconName;
                }
            }

            // The template stores the property as an integer. It is cast to the enum, and the
            // enum's name is the lookup key for the property info.
            eCharacterProperty charProperty = (eCharacterProperty)characterInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.PROPERTY);
            CharacterPropertyInfo property = BaseManager<CharacterManager>.Instance.GetPropertyInfo(charProperty.ToString());
            if (property != null)
            {
                string propertyIcon = property.GetString(eCharacterPropertyInfo.ICON_2);

                if (m_GradeLineSprite != null)
                {                                        
                    string gradeLineName = property.GetString(eCharacterPropertyInfo.GRID_IMAGE);
                    // The sprite name joins the GRID_IMAGE name, StringTable.Star and the rank
                    // number, so at rank 5 the name ends in "5".
                    string gradeLineFinalName = StringUtils.Append(gradeLineName, StringTable.Star, characterInstanceData.Rank.ToString() );
                    m_GradeLineSprite.spriteName = gradeLineFinalName;
                }                
            }

            if (m_DescLabel != null)
            {
                m_DescLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_ENHANCE_MAX");
            }
        }
    }

    /// <summary>
    /// Created inline, so Refresh_MaxUI has an instance to call even before the inspector assigns
    /// one.
    /// </summary>
    public MaxUI m_MaxUI = new MaxUI();

    #region Instance Variables

    [SerializeField]
    private System.Collections.Generic.List<Troop_Enhance_HexaSet> m_HexaSetList = new System.Collections.Generic.List<Troop_Enhance_HexaSet>();
    /// <summary>
    /// The selected normal node. It is null when nothing is selected or when the center rank-up
    /// node is selected.
    /// </summary>
    private Troop_Enhance_HexaSet_IconHandler m_CurHexaIcon;
    /// <summary>
    /// A zero-based index into m_HexaSetList, taken from a one-based hexa-set number. CUR_HEXASET
    /// turns an out-of-range value into null.
    /// </summary>
    private int curHexaSet;
    /// <summary>
    /// The tree index and rank the board was last built for. HexaSetRefresh compares against them
    /// to choose between a full rebuild and a state-only refresh.
    /// </summary>
    private int savedCharacter;
    private int savedRank;
    /// <summary>
    /// Set to true only by ChangeSelectCenter. Every other selection path clears it.
    /// </summary>
    private bool isRankUpNodeSelected = false;
    /// <summary>
    /// The HasEnoughSoul result captured at the end of the last Refresh.
    /// </summary>
    private bool hasNewNotice;

    #endregion

    #region Properties

    public Troop_Enhance_HexaSet_IconHandler CurHexaIcon
    {
        get
        {
            return m_CurHexaIcon;
        }
    }

    /// <summary>
    /// Read from the troop manager on every access, so the page always follows whichever character
    /// the manager currently holds.
    /// </summary>
    private CharacterInstanceData CHAR_INST_DATA
    {
        get
        {
            return BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA;
        }
    }

    private CharacterEnhanceTemplate ENHANCE_TEMPLATE
    {
        get
        {
            if (CHAR_INST_DATA == null)
                return null;

            return CHAR_INST_DATA.ENHANCE_TEMPLATE;
        }
    }

    private CharacterEnhanceTemplate EX_ENHANCE_TEMPLATE
    {
        get
        {
            if (CHAR_INST_DATA == null)
                return null;

            return CHAR_INST_DATA.EX_ENHANCE_TEMPLATE;
        }
    }

    public Troop_Enhance_HexaSet CUR_HEXASET
    {
        get
        {
            // Guards both ends of the index, so a negative curHexaSet or one past the list yields
            // null instead of throwing.
            if (m_HexaSetList != null && m_HexaSetList.Count > curHexaSet && curHexaSet >= 0)
            {
                return m_HexaSetList[curHexaSet];
            }
            return null;
        }
    }
    #endregion

    #region Functions

    /// <summary>
    /// Clears every selection, including the center highlight, and then shows the progress panel
    /// or, at full rank, the max panel.
    /// </summary>
    public void ChangeProgressMode()
    {
        if (m_CurHexaIcon != null)
            m_CurHexaIcon.SetSelect(false);

        if (CUR_HEXASET != null)
            CUR_HEXASET.SelectCenter(false);

        m_CurHexaIcon = null;
        isRankUpNodeSelected = false;

        // With no template or character data IsMaxRank returns false, so the progress panel is
        // shown.
        if (IsMaxRank() == false)
        {
            if (m_BottomInfo != null)
                m_BottomInfo.SetProgress();
        }
        else
        {
            SetEnabled_Max(true);
            Refresh_MaxUI();
        }
    }

    public void ChangeSelectCenter()
    {
        // At full rank there is no rank-up node to pick, so the call falls back to progress mode.
        if (IsMaxRank())
        {
            ChangeProgressMode();
            return;
        }

        if (m_CurHexaIcon != null)
            m_CurHexaIcon.SetSelect(false);

        m_CurHexaIcon = null;
        isRankUpNodeSelected = true;

        if (CUR_HEXASET != null)
            CUR_HEXASET.SelectCenter(true);

        if (m_BottomInfo != null)
            m_BottomInfo.SetRankUpMode();
    }

    /// <summary>
    /// The old icon is deselected before the new one is selected. Passing the already selected icon
    /// therefore leaves it selected.
    /// </summary>
    public void ChangeSelectedIcon(Troop_Enhance_HexaSet_IconHandler newSelected)
    {
        isRankUpNodeSelected = false;

        if (m_CurHexaIcon != null)
            m_CurHexaIcon.SetSelect(false);

        if (newSelected != null)
            newSelected.SetSelect(true);

        m_CurHexaIcon = newSelected;

        if (CUR_HEXASET != null)
            CUR_HEXASET.SelectCenter(false);

        // At full rank the selection does not drive the bottom panel; the max panel is shown
        // instead.
        if (IsMaxRank() == false)
        {
            if (m_BottomInfo != null)
                m_BottomInfo.SetNormalNode(newSelected);
        }
        else
        {
            SetEnabled_Max(true);
            Refresh_MaxUI();
            return;
        }
    }

    /// <summary>
    /// Unlike ChangeSelectCenter, this only drops the icon selection. It leaves the rank-up flag,
    /// the center highlight and the bottom panel as they are.
    /// </summary>
    public void SelectRankupNode()
    {
        if (m_CurHexaIcon != null)
            m_CurHexaIcon.SetSelect(false);

        m_CurHexaIcon = null;
    }

    public void ClearHexaSet()
    {
        if (CUR_HEXASET != null)
        {
            CUR_HEXASET.ClearChildNodes();
        }
    }

    /// <summary>
    /// Plays the animation on the selected icon and finishes in _EndEnhanceAnimation. With no
    /// selection, nothing happens.
    /// </summary>
    public void EnhanceUpgrade()
    {
        if (m_CurHexaIcon == null)
            return;
        m_CurHexaIcon.EnhanceAnimation(_EndEnhanceAnimation);
    }

    private void _EndEnhanceAnimation()
    {
        // The selection can be cleared while the animation runs. In that case the callback stops
        // here and no refresh happens.
        if (m_CurHexaIcon == null)
            return;

        m_CurHexaIcon.SetEnabled(true);

        // The master list is reloaded only when the soul flag differs from the value stored by the
        // last Refresh. The Refresh below then stores the new value.
        if (hasNewNotice != BaseManager<TroopManager>.Instance.HasEnoughSoul(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA, false))
        {
            BaseManager<TroopManager>.Instance.TROOP_VIEW_FIRST = true;
            BaseManager<TroopManager>.Instance.TROOP_VIEW.ReloadMasterList();
        }

        Refresh();
    }

    /// <summary>
    /// Rebuilds the node board only when the character's tree index or rank changed. Otherwise it
    /// just refreshes which nodes are enhanceable.
    /// </summary>
    public void HexaSetRefresh()
    {
        if (ENHANCE_TEMPLATE == null) return;
        // CHAR_INST_DATA is non-null here, because ENHANCE_TEMPLATE returns null when it is
        // missing.
        if (CHAR_INST_DATA.ENHANCE_GROUP == null) return;

        //관리 대상이 변경되었으면 리프레쉬하고
        if (CHAR_INST_DATA.TreeIndex == savedCharacter && CHAR_INST_DATA.Rank == savedRank)
        {
            //바뀐게 전혀 없으면 노드상태만 리프레쉬
            if (CUR_HEXASET != null)
            {
                CUR_HEXASET.RefreshEnhanceable();
            }
            return;
        }
        else
        {
            if (CUR_HEXASET != null)
            {
                // The old board is emptied and hidden before a new one is chosen, so a different
                // hexa set can take its place.
                ClearHexaSet();
                CUR_HEXASET.gameObject.SetActive(false);
            }
            //마스터가 바뀌거나 랭크가 바뀌면 리프레쉬
            m_BottomInfo.SetProgress();
        }

        // The pair is saved before building, so an early return below still counts as built. The
        // next call will then only refresh state.
        savedCharacter = CHAR_INST_DATA.TreeIndex;
        savedRank = CHAR_INST_DATA.Rank;

        if (ENHANCE_TEMPLATE.IsRankFullCheck(CHAR_INST_DATA.Rank) == false)
        {
            // GetHexaSet is one-based, so set 1 maps to index 0. A result of 0 or below leaves no
            // board active.
            curHexaSet = ENHANCE_TEMPLATE.GetHexaSet(CHAR_INST_DATA.Rank) - 1;

            if (curHexaSet < 0)
                return;
            if (CUR_HEXASET == null)
                return;

            CUR_HEXASET.gameObject.SetActive(true);

            //동일 랭크의 해당그룹들
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.SortedDictionary<int, CharacterEnhanceTemplate.stReinforceRequire>> curTable = ENHANCE_TEMPLATE.GetRankDict(CHAR_INST_DATA.Rank);
            // Each group of this rank becomes node icons. The group keyed 65535 is built as the
            // center node instead.
            foreach (System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.SortedDictionary<int, CharacterEnhanceTemplate.stReinforceRequire>> Kvp in curTable)
            {
                int group = Kvp.Key;
                int reinforcedLevel = 0;
                if (group != 65535)
                {
                    CHAR_INST_DATA.TryGetGroupLevel(group, out reinforcedLevel);

                    foreach (System.Collections.Generic.KeyValuePair<int, CharacterEnhanceTemplate.stReinforceRequire> reinforceMap in Kvp.Value)
                    {
                        // A node counts as enhanced when its level key is at or below the reached
                        // level. For example, with a reached level of 2, levels 1 and 2 are
                        // enhanced and level 3 is not.
                        bool isEnhanced = reinforceMap.Key <= reinforcedLevel ? true : false;
                        CUR_HEXASET.MakeNodeIcon(reinforceMap.Value, isEnhanced);
                    }
                }
                else
                {
                    CUR_HEXASET.MakeCenterNode();
                }
            }

            // Lines and enhanceable state are computed only after every node exists.
            CUR_HEXASET.MakeLines();
            CUR_HEXASET.RefreshEnhanceable();
        }
        else
        {//랭크가 가득 찼으면
            // At full rank the board comes from the EX template, with one node per ex group plus
            // the center.
            if (EX_ENHANCE_TEMPLATE == null) return;
            if (CHAR_INST_DATA.EX_ENHANCE_GROUP == null) return;

            System.Collections.Generic.List<int> curEGList = EX_ENHANCE_TEMPLATE.GetGroupsAtRank(CHAR_INST_DATA.Rank);
            if (curEGList == null || curEGList.Count == 0)
                return;

            System.Nullable<CharacterEnhanceTemplate.stReinforceRequire> tmpRequire = null;
            // The hexa set to show comes from the first node of the first group.
            if (EX_ENHANCE_TEMPLATE.TryGetFirstNode(CHAR_INST_DATA.Rank, curEGList[0], out tmpRequire) == false)
            {
                return;
            }

            if (tmpRequire == null)
                return;

            curHexaSet = tmpRequire.Value.nHexaSetNumber - 1;
            if (curHexaSet < 0)
                return;
            if (CUR_HEXASET == null)
                return;

            CUR_HEXASET.gameObject.SetActive(true);
            
            for (int ii = 0; ii < curEGList.Count; ii++)
            {
                tmpRequire = null;

                int groupLevel = 0;
                // Passed as the enhanced flag; it is false only while the group's level is 0.
                bool Sentinel = true;

                CHAR_INST_DATA.TryGetExGroupLevel(curEGList[ii], out groupLevel);

                if (groupLevel == 0)
                    Sentinel = false;

                System.Collections.Generic.List<int> crossIndexList = null;
                // Looks up the node for the next level, so a group at level 2 shows its level-3
                // node. A group with no such node is skipped.
                if (EX_ENHANCE_TEMPLATE.TryGetNodeNear(CHAR_INST_DATA.Rank, curEGList[ii], groupLevel + 1, out tmpRequire, out crossIndexList) == false)
                {
                    continue;
                }

                if (tmpRequire == null)
                    return;

                CharacterEnhanceTemplate.stReinforceRequire newTemp = tmpRequire.Value;
                // Nullable requires a value type, so newTemp is a copy. SetLevelBit changes only
                // what is handed to MakeNodeIcon.
                newTemp.SetLevelBit(curEGList[ii], groupLevel);

                CUR_HEXASET.MakeNodeIcon(newTemp, Sentinel);
            }

            // The center node and its lines are made after all group icons.
            CUR_HEXASET.MakeCenterNode();
            CUR_HEXASET.MakeCenterLines();
        }
    }

    void OnEnable()
    {
        // Registers the page with the troop manager before deciding which panel to show.
        BaseManager<TroopManager>.Instance.TROOP_RANK_UP_PAGE = this;
        Init();
        if (IsMaxRank())
        {
            SetEnabled_Max(true);
            Refresh_MaxUI();
            Refresh_Max();
        }
        else
        {
            SetEnabled_Max(false);
            Refresh_NoMax();
        }
    }

    public void Refresh_MaxUI()
    {
        if (m_MaxUI != null)
        {
            m_MaxUI.Refresh(CHAR_INST_DATA);
        }
    }

    private void SetEnabled_Max(bool enabled)
    {
        // Both roots are required, so one is never shown without the other being hidden.
        if (m_MaxGameObject == null || m_NoMaxGameObject == null)
            return;

        m_MaxGameObject.SetActive(enabled);
        m_NoMaxGameObject.SetActive(!enabled);
    }

    public void Refresh_Max()
    {

    }

    /// <summary>
    /// The selection is cleared first so the bottom panel is not left on a stale node. The board is
    /// then rebuilt and progress mode applied.
    /// </summary>
    public void Refresh_NoMax()
    {
        ChangeSelectedIcon(null);
        Refresh();
        ChangeProgressMode();
    }

    public bool IsMaxRank()
    {
        // Returns false when either the template or the character data is missing, so callers
        // treat that case as not full.
        if (ENHANCE_TEMPLATE == null || CHAR_INST_DATA == null)
            return false;

        return ENHANCE_TEMPLATE.IsRankFullCheck(CHAR_INST_DATA.Rank);
    }

    /// <summary>
    /// Unity runs Awake before OnEnable, so the bottom panel has its parent before the first
    /// refresh.
    /// </summary>
    public void Awake()
    {
        if (m_BottomInfo != null)
        {
            m_BottomInfo.PARENT_HANDLER = this;
        }
    }

    void _ResetView()
    {

    }

    public void Init()
    {

    }

    private void _ShowNotEnoughtLevelPopup()
    {
        BaseManager<TroopManager>.Instance.ShowNotEnoughPrecedePopup();
    }

    /// <summary>
    /// Sends an ex-enhance request for the selected icon's group with 1. Nothing is sent without an
    /// icon or its data.
    /// </summary>
    public void OnClickExEnhance()
    {
        if (m_CurHexaIcon != null)
        {
            if (m_CurHexaIcon.ENHANCE_DATA.HasValue)
            {
                BaseManager<TroopManager>.Instance.SendTroopExEnhance(m_CurHexaIcon.ENHANCE_DATA.Value.Group, 1);
            }
        }
    }

    public void OnClickEnhance()
    {
        // An icon selection takes precedence. A rank-up request with group 65535 and 0 is sent
        // only when no icon is selected and the hexa set allows it.
        bool bRankUp = false;
        if (CUR_HEXASET != null)
        {
            bRankUp = CUR_HEXASET.IsAbleRankUp;
        }

        if (m_CurHexaIcon != null)
        {
            if (m_CurHexaIcon.ENHANCE_DATA.HasValue)
            {
                int targetLevel = m_CurHexaIcon.ENHANCE_DATA.Value.Level;
                int curLevel = 0;
                BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.TryGetGroupLevel(m_CurHexaIcon.ENHANCE_DATA.Value.Group, out curLevel);

                // The target may be at most one above the current level. With a current level of
                // 1, target 2 is sent and target 3 shows the popup.
                if (curLevel + 1 < targetLevel)
                {
                    // 있으면서 해당 셀에 누적단계 강화 단계를 밟지 않았을때 메시지 강화 수치가 부족합니다. 
                    _ShowNotEnoughtLevelPopup();
                }
                else
                {
                    BaseManager<TroopManager>.Instance.SendTroopEnhance(m_CurHexaIcon.ENHANCE_DATA.Value.Group, 1);
                }
            }
        }
        else if (bRankUp)
        {
            BaseManager<TroopManager>.Instance.SendTroopEnhance(65535, 0);
        }
        else
        {
            // 두가지 케이스가 존재
            // 유니크 노드 선택하고 강화버튼 누른상태.
            // 있으면서 해당 셀에 누적단계 강화 단계를 밟지 않았을때 메시지 강화 수치가 부족합니다.
            _ShowNotEnoughtLevelPopup();
        }
    }
    #endregion

    public void MakeTroopRankUpEffectPrefab(stTroopBackup _backup)
    {
        if (m_RankupEffectPrefab == null)
            return;

        // Spawned with no parent. The OK callback set below destroys it.
        GameObject summonPopup = NGUITools.AddChild(null, m_RankupEffectPrefab);
        if (summonPopup == null)
            return;

        UI_Troop_Summon_EventHandler summonHandler = summonPopup.GetComponent<UI_Troop_Summon_EventHandler>();
        if (summonHandler == null)
            return;
        // The backup is handed to the popup before Init runs, so Init can use it.
        summonHandler.PrevInfo = _backup;
        summonHandler.SetOkCallBack(_AnyTouch);
        summonHandler.Init(eSummonPopupType.TROOP_RANKUP);
    }

    private void _AnyTouch(GameObject UIObject, params object[] arrParams)
    {
        // Destroys whichever object the popup reports, which here is the spawned effect.
        if (UIObject != null)
            Destroy(UIObject);
    }

    public void Refresh()
    {
        if (ENHANCE_TEMPLATE == null)
            return;

        System.Collections.Generic.List<int> nodeIndexList = ENHANCE_TEMPLATE.GetEnhancedAbilityByGroupList(CHAR_INST_DATA.Rank, CHAR_INST_DATA.ENHANCE_GROUP);
        string nodeIndex = string.Empty;
        // Each index is preceded by a newline, so [3, 7] becomes "\n3\n7".
        for (int ii = 0; ii < nodeIndexList.Count; ii++)
        {
            nodeIndex = StringUtils.Append(nodeIndex, "\n", nodeIndexList[ii].ToString());
        }

        if (m_debugTestLabel != null)
            m_debugTestLabel.text = nodeIndex;

        HexaSetRefresh();
        BottomInfoRefresh();
        // Stored after the rebuild. _EndEnhanceAnimation compares against it.
        hasNewNotice = BaseManager<TroopManager>.Instance.HasEnoughSoul(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA, false);
    }

    private void BottomInfoRefresh()
    {
        if (m_BottomInfo != null)
            m_BottomInfo.Refresh();
    }

    //능력이름을 출력하는옛날 기능
    private void _show_Stat_Message(int abilityID)
    {
        // Fetches the popup text for the ability id and shows it in the message script if one is
        // assigned.
        string ageneratestr = BaseManager<StringTable>.Instance.GetMasterEnhancePopupText(abilityID);
        if (m_MessageScript != null)
            m_MessageScript.SetMessageLabel(ageneratestr);
    }

    #region 일시 누락된 부분. 지금 자식 오브젝트 중 이게 필요한곳이 있는지가 불확실해 우선 생성해두기만함.
    public void ShowRankUPEffect()
    {

    }

    public void SetBottom_Progress()
    {

    }
    #endregion
}
