/*
 * Drives the bottom information strip of a troop rank-up screen. It switches among five layouts
 * chosen by StateType: part progress, ex progress, a selected normal node, a selected ex-enhance
 * node, and the rank-up step. Each public Set method first resets the secondary-requirement panels
 * and m_EssenceID. It then sets StateType, and HideNotSelected shows only the matching layout root
 * before labels are filled from TroopManager's character data and from the user's item inventory.
 * The two progress modes spawn bottom icons under their layout root and pair each one with a node
 * of the parent handler's current hexaset. Refresh reloads the stone display and asks the parent
 * handler to rebuild the current mode, while the click handlers open shortcut routes through the
 * base panel handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class Troop_RankUp_BottomInfo : MonoBehaviour
{
    /// <summary>
    /// Hidden from the Inspector, so it must be assigned from code; it receives the soul and
    /// essence shortcut-route requests from the click handlers.
    /// </summary>
    [HideInInspector] public TroopDetail_BasePanel_EventHandler BASEPANEL_HANDLER = null;
    /// <summary>
    /// Supplies the current hexaset whose nodes the progress modes pair with bottom icons, and
    /// receives the rebuild requests that Refresh sends for the current mode.
    /// </summary>
    [HideInInspector] public Troop_RankUp_EventHandler PARENT_HANDLER = null;
    /// <summary>
    /// Current layout. HideNotSelected reads it to choose the visible root and Refresh dispatches
    /// on it, so every mode method assigns it before calling HideNotSelected.
    /// </summary>
    public eTroopRankBottomInfoType StateType = eTroopRankBottomInfoType.PART_PROGRESS;

    /// <summary>
    /// World-space start of the part-progress icon line. It falls back to this component's own
    /// position when no anchor is assigned; if both anchors are missing, the slant is zero and all
    /// icons land on one point apart from their x offset.
    /// </summary>
    private Vector3 Progress_Start
    {
        get
        {
            if(m_Progress_StartPosition == null)
            {
                return transform.position;
            }
            else
            {
                return m_Progress_StartPosition.position;
            }
        }
    }
    private Vector3 Progress_End
    {
        get
        {
            if (m_Progress_EndPosition == null)
            {
                return transform.position;
            }
            else
            {
                return m_Progress_EndPosition.position;
            }
        }
    }
    /// <summary>
    /// Same fallback rule as the part-progress anchors, applied to the ex-progress icon line used
    /// by SetExProgressMode.
    /// </summary>
    private Vector3 ExProgress_Start
    {
        get
        {
            if (m_ExProgress_StartPosition == null)
            {
                return transform.position;
            }
            else
            {
                return m_ExProgress_StartPosition.position;
            }
        }
    }
    private Vector3 ExProgress_End
    {
        get
        {
            if (m_ExProgress_EndPosition == null)
            {
                return transform.position;
            }
            else
            {
                return m_ExProgress_EndPosition.position;
            }
        }
    }

    /// <summary>
    /// Bottom icons spawned by SetProgress. They exist only at runtime and are not serialized;
    /// ClearBottomIcon empties the list and destroys the objects before each rebuild.
    /// </summary>
    [System.NonSerialized]
    public List<Troop_Enhance_HexaSet_IconHandler_bottom> m_ProgressListBottomIcon = new List<Troop_Enhance_HexaSet_IconHandler_bottom>();
    /// <summary>
    /// Bottom icons spawned by SetExProgressMode; ClearBottomExIcon empties the list and destroys
    /// the objects before each rebuild.
    /// </summary>
    [System.NonSerialized]
    public List<Troop_Enhance_HexaSet_IconHandler_bottom> m_ExProgressListBottomIcon = new List<Troop_Enhance_HexaSet_IconHandler_bottom>();

    /// <summary>
    /// Item ID of the secondary requirement found by the last mode that had one.
    /// _SecondaryRequirementInit resets it to 0, and OnClickEssenceRoute ignores clicks while it is
    /// 0.
    /// </summary>
    private int m_EssenceID = 0;
    [SerializeField]
	GameObject m_SecondaryRequire = null;
	[SerializeField]
	UISprite m_EssenceIcon = null;
	[SerializeField]
	UILabel m_EssenceCount = null;

    /// <summary>
    /// Soulstone icon and owned count, which Refresh fills regardless of the current layout.
    /// </summary>
    [Header("Common Info")]
    [SerializeField]
    CommonItemGrid m_SoulstoneItem = null;
    [SerializeField]
    UILabel m_SoulStoneCount = null;

	/// <summary>
	/// Part-progress layout root; SetProgress adds the new bottom icons as its children, so hiding
	/// it also hides them.
	/// </summary>
	[SerializeField]
	GameObject m_Type_Progress = null;
	[SerializeField]
	GameObject m_Progress_BotIconPrefab = null;
	[SerializeField]
	UILabel m_Progress_Percentage = null;
	[SerializeField]
	UILabel m_Progress_Count = null;

    [SerializeField]
    DeckSetting_MasterGridItem_EventHandler m_Progress_MasterGrid = null;

    [SerializeField]
    Transform m_Progress_StartPosition = null;
    [SerializeField]
    Transform m_Progress_EndPosition = null;

    /// <summary>
    /// Normal-node layout. _SetNormalMode shows the Having widgets when the node is already reached
    /// and the NonHaving widgets otherwise.
    /// </summary>
    [SerializeField]
    GameObject m_Type_NormalNode = null;
    [SerializeField]
    UISprite m_NormalHavingIcon = null;
    [SerializeField]
    UILabel m_NormalHavingLabel = null;
    [SerializeField]
    UIButton m_NormalHavingButton = null;
	[SerializeField]
	UISprite m_NormalNonHavingIcon = null;
	[SerializeField]
	UILabel m_NormalNonHavingLabel = null;
	[SerializeField]
	GameObject m_NormalNonHavingButton = null;
    [SerializeField]
    GameObject m_NormalNonHavingButtonChild = null;
    [SerializeField]
    GameObject m_NormalNonHavingButtonChild_2 = null;

    [SerializeField]
    CommonItemGrid m_NormalNonHavingMasterStone = null;
	[SerializeField]
	UILabel m_NormalNonHaving_enoughLabel = null;
	[SerializeField]
	UILabel m_NormalNonHaving_NotEnoughLabel = null;
	[SerializeField]
	UISprite m_NormalNonHaving_enoughSprite = null;
	[SerializeField]
	UISprite m_NormalNonHaving_NotEnoughSprite = null;

	/// <summary>
	/// Rank-up layout, filled by SetRankUpMode. The Prev and After grids show the character at its
	/// current rank and at the next rank.
	/// </summary>
	[SerializeField]
	GameObject m_Type_RankUpNode = null;
    [SerializeField]
    DeckSetting_MasterGridItem_EventHandler m_RankUp_PrevGrid = null;
    [SerializeField]
    DeckSetting_MasterGridItem_EventHandler m_RankUp_AfterGrid = null;

    [SerializeField]
    GameObject m_RankUp_AbleButton = null;

    [SerializeField]
    CommonItemGrid m_RankUp_MasterStone = null;
	[SerializeField]
	UILabel m_RankUp_ReqEnoughLabel = null;
	[SerializeField]
	UILabel m_RankUp_ReqNotEnoughLabel = null;
	[SerializeField]
	UISprite m_RankUp_ReqEnoughSprite = null;
	[SerializeField]
	UISprite m_RankUp_ReqNotEnoughSpirte = null;

	[SerializeField]
	GameObject m_RankUp_SecondaryRequire = null;
	[SerializeField]
	UISprite m_RankUp_EssenceIcon = null;
	[SerializeField]
	UILabel m_RankUp_EssenceCount = null;
    [SerializeField]
    UILabel m_RankUp_EssenceCount_NotEnough = null;

    [SerializeField]
    GameObject m_RankUp_DisableButton = null;

    /// <summary>
    /// Ex-progress and ex-enhance layouts, filled by SetExProgressMode and SetExEnhanceMode.
    /// </summary>
    [Header("Ex Enhance Zone")]
    [SerializeField]
    GameObject m_Type_ExProgress = null;
    [SerializeField]
    GameObject m_ExProgress_BotIconPrefab = null;

    [SerializeField]
    Transform m_ExProgress_StartPosition = null;
    [SerializeField]
    Transform m_ExProgress_EndPosition = null;

    [SerializeField]
    GameObject m_Type_ExEnhance = null;
    [SerializeField]
    UISprite m_ExEnhance_Icon_On = null;
    [SerializeField]
    UISprite m_ExEnhance_Icon_Off = null;
    [SerializeField]
    UILabel m_ExEnhance_LvLabel = null;
    [SerializeField]
    UILabel m_ExEnhance_Label_On = null;
    [SerializeField]
    UILabel m_ExEnhance_Label_Off = null;
    [SerializeField]
    UIButton m_ExEnhance_Button = null;
    [SerializeField]
    UIButton m_ExEnhance_FinishedButton = null;
    [SerializeField]
    UISprite m_ExEnhance_EssenceIcon = null;
    [SerializeField]
    UILabel m_ExEnhance_EssenceEnough = null;
    [SerializeField]
    UILabel m_ExEnhance_EssenceNotEnough = null;
    [SerializeField]
    CommonItemGrid m_ExEnhance_MasterIcon = null;
    [SerializeField]
    UILabel m_ExEnhance_MasterEnough = null;
    [SerializeField]
    UILabel m_ExEnhance_MasterNotEnough = null;

    /// <summary>
    /// Pops icons from the end of the list and destroys their objects. Unity destroys them at the
    /// end of the frame, so they may stay visible this frame, but the list no longer references
    /// them.
    /// </summary>
    private void ClearBottomExIcon()
    {        
        while (m_ExProgressListBottomIcon.Count > 0)
        {
            var iter = m_ExProgressListBottomIcon[m_ExProgressListBottomIcon.Count-1];
            m_ExProgressListBottomIcon.RemoveAt(m_ExProgressListBottomIcon.Count-1);
            GameObject.Destroy(iter.gameObject);
        }

        m_ExProgressListBottomIcon.Clear();
    }

    /// <summary>
    /// Same teardown for the part-progress list; SetProgress calls it before spawning a fresh set.
    /// </summary>
    private void ClearBottomIcon()
    {
        while(m_ProgressListBottomIcon.Count > 0)
        {
            var iter = m_ProgressListBottomIcon[m_ProgressListBottomIcon.Count - 1];
            m_ProgressListBottomIcon.RemoveAt(m_ProgressListBottomIcon.Count - 1);
            GameObject.Destroy(iter.gameObject);
        }

        m_ProgressListBottomIcon.Clear();
    }

    /// <summary>
    /// Builds the part-progress layout. It counts every level of every group at the current rank to
    /// get a progress ratio and collects the hexaset nodes that match those levels. It then spawns
    /// one bottom icon per collected node along the line from Progress_Start to Progress_End.
    /// </summary>
    public void SetProgress()
    {
        _SecondaryRequirementInit();

        StateType = eTroopRankBottomInfoType.PART_PROGRESS;
        // Visibility switches before the data check, so when data is missing the progress root is
        // shown while its old icons are left in place.
        HideNotSelected();

        if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null || BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE == null)
        {
            return;
        }

        if(m_Progress_MasterGrid != null)
        {
            // Gives the master grid the current character instance before the icons are rebuilt.
            m_Progress_MasterGrid.CHARACTER_INSTANCE_DATA = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA;
        }

        //Delete
        ClearBottomIcon();

        // Without a prefab the method returns after the old icons have already been cleared,
        // leaving the layout empty.
        if (m_Progress_BotIconPrefab == null)
        {
            return;
        }

        //Add
        CharacterEnhanceTemplate pTemplate = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE;
        List<int> groupList = pTemplate.GetGroupsAtRank(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.Rank);
        List<Troop_Enhance_HexaSet_IconHandler> listHexaIcon = new List<Troop_Enhance_HexaSet_IconHandler>();
        int nMaxLevel = 0;
        int nCurLevel = 0;
        // For each group, the last node's level is the group's maximum. Every level from 1 to that
        // maximum adds one to nMaxLevel, and every level up to the character's current group level
        // adds one to nCurLevel. Example: groups with maxima 3 and 2 and current levels 1 and 2
        // give 5 in total and 3 done.
        for (int i = 0; i < groupList.Count; ++i)
        {
            // Groups whose ID equals 65535 are skipped and add nothing to either count.
            if (groupList[i] == 65535)
            {
                continue;
            }

            CharacterEnhanceTemplate.stReinforceRequire? pLastNode = pTemplate.GetLastNode(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.Rank, groupList[i]);
            // A group with no last node at this rank adds nothing to the totals and produces no
            // icons.
            if (pLastNode.HasValue == false)
            {
                continue;
            }

            int groupMaxLevel = pLastNode.Value.Level;
            int groupCurLevel = 0;
            BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.TryGetGroupLevel(groupList[i], out groupCurLevel);

            for (int j = 1; j <= groupMaxLevel; ++j)
            {
                Troop_Enhance_HexaSet_IconHandler hexaIcon = null;
                // A level with no matching hexaset node still counts toward the totals, so the
                // counts can exceed the number of icons spawned.
                if(PARENT_HANDLER.CUR_HEXASET != null)
                {
                    hexaIcon = PARENT_HANDLER.CUR_HEXASET.FindCorrectNode(groupList[i], j);
                }

                if(hexaIcon != null)
                {
                    listHexaIcon.Add(hexaIcon);
                }

                ++nMaxLevel;

                if (j <= groupCurLevel)
                {
                    ++nCurLevel;
                }
            }
        }

        // The ratio is 0 when no levels were counted. With the example above, 3 / 5 = 0.6, which
        // shows "60%" and "(3/5)".
        float fPercentage = nMaxLevel == 0 ? 0f : (float)nCurLevel / (float)nMaxLevel;
        if (m_Progress_Percentage != null)
        {
            int nPercent = Mathf.RoundToInt(fPercentage * 100f);
            m_Progress_Percentage.text = StringUtils.Append(nPercent.ToString() + "%");
        }

        if (m_Progress_Count != null)
        {
            m_Progress_Count.text = StringUtils.Append("(", nCurLevel.ToString(), "/", nMaxLevel.ToString(), ")");
        }

        Vector3 vProgress_Start = Progress_Start;
        Vector3 vProgress_End = Progress_End;

        Vector3 vSlant = vProgress_End - vProgress_Start;

        float fAreaSize = 10f;

        // fScale is the square root of 10 divided by the icon count: 10 icons give 1 and 40 give
        // 0.5. Here it only feeds the x offset. With zero icons the division yields infinity, but
        // the loop below then never runs.
        float fScale = (float)System.Math.Sqrt(fAreaSize / (float)listHexaIcon.Count);

        float fShrink = 5f;   //노드가 적으면 커지고 노드가 많으면 작아진다.

        int nMax = listHexaIcon.Count;

        // The icon scale factor is (5 / count) to the power 0.25: 5 icons keep scale 1, 80 icons
        // give 0.5, and a single icon gives about 1.5.
        float nShrink = (float)System.Math.Pow(fShrink / (float)nMax, 0.25f);
        float height = 360f;
        GameObject root = NGUITools.GetRoot(this.gameObject);
        UIRoot sc = root.GetComponent<UIRoot>();
        // When a UIRoot is found, half its active height replaces the 360 default as the divisor
        // of the x offset.
        if (sc != null)
        {
            height = sc.activeHeight / 2;
        }
        for (int i = 0; i < listHexaIcon.Count; i++)
        {
            //Object Create
            GameObject go = NGUITools.AddChild(m_Type_Progress, m_Progress_BotIconPrefab);
            var hexa = go.GetComponent<Troop_Enhance_HexaSet_IconHandler_bottom>();

            // If the prefab lacks the bottom handler, the new object is destroyed and the method
            // stops, keeping the icons already added.
            if (hexa == null)
            {
                GameObject.Destroy(go);
                return;
            }

            //Position
            var iconWidth = hexa.ICON_WIDTH;
            // Example: icon width 80, fScale 1 and height 360 give 80 / 360 / 2, about 0.11, added
            // to the x position.
            var posOffset = iconWidth * fScale / height / 2f;    //x offset
            // Icon i sits at fraction i / count along the line, so four icons take 0, 0.25, 0.5
            // and 0.75 and none reaches the end point.
            Vector3 vPos = vProgress_Start + vSlant * ((float)i / (float)listHexaIcon.Count);
            vPos.x += posOffset;
            go.transform.position = vPos;

            //Scale
            go.transform.localScale = go.transform.localScale * nShrink;
            
            //Value setting
            listHexaIcon[i].SetPair(hexa);

            // Registering the icon lets ClearBottomIcon destroy it on the next rebuild; the
            // matching hexaset node has just received it through SetPair.
            m_ProgressListBottomIcon.Add(hexa);
        }
    }

    /// <summary>
    /// Builds the ex-progress layout with one bottom icon per group at the current rank rather than
    /// one per level, and shows no percentage or count.
    /// </summary>
    public void SetExProgressMode()
    {
        _SecondaryRequirementInit();
        ClearBottomExIcon();
        StateType = eTroopRankBottomInfoType.EX_PROGRESS;

        // The old ex icons are cleared and StateType is set before this check, but HideNotSelected
        // runs only after it. On missing data the layout roots therefore keep their previous
        // visibility.
        if(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null || BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.EX_ENHANCE_TEMPLATE == null)
        {
            return;
        }

        HideNotSelected();

        if(m_ExProgress_BotIconPrefab == null)
        {
            return;
        }

        CharacterEnhanceTemplate pTemplate = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.EX_ENHANCE_TEMPLATE;
        List<int> groupList = pTemplate.GetGroupsAtRank(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.Rank);
        List<Troop_Enhance_HexaSet_IconHandler> listHexaIcon = new List<Troop_Enhance_HexaSet_IconHandler>();

        for (int i = 0; i < groupList.Count; ++i)
        {
            // FindGroupNode gives at most one node per group; groups without a node produce no
            // icon.
            var node = PARENT_HANDLER.CUR_HEXASET.FindGroupNode(groupList[i]);
            if(node != null)
            {
                listHexaIcon.Add(node);
            }
        }

        Vector3 vProgress_Start = ExProgress_Start;
        Vector3 vProgress_End = ExProgress_End;

        Vector3 vSlant = vProgress_End - vProgress_Start;

        float fAreaSize = 6f;

        // The square root of 6 divided by the icon count serves both as the offset factor and as
        // the icon scale below: 6 icons keep scale 1 and 24 give 0.5.
        float fScale = (float)System.Math.Sqrt(fAreaSize / (float)listHexaIcon.Count);

        float height = 360f;
        GameObject root = NGUITools.GetRoot(this.gameObject);
        UIRoot sc = root.GetComponent<UIRoot>();
        if (sc != null)
        {
            height = sc.activeHeight / 2;
        }

        for (int i = 0; i < listHexaIcon.Count; i++)
        {
            //Object Create
            GameObject go = NGUITools.AddChild(m_Type_ExProgress, m_ExProgress_BotIconPrefab);
            var hexa = go.GetComponent<Troop_Enhance_HexaSet_IconHandler_bottom>();

            if (hexa == null)
            {
                GameObject.Destroy(go);
                return;
            }

            //Position
            var iconWidth = hexa.ICON_WIDTH;
            var posOffset = iconWidth * fScale / height / 2f;    //x offset
            // Same placement rule as the part-progress line: icon i sits at fraction i / count,
            // short of the end point.
            Vector3 vPos = vProgress_Start + vSlant * ((float)i / (float)listHexaIcon.Count);
            vPos.x += posOffset;
            go.transform.position = vPos;            

            //Scale
            go.transform.localScale = go.transform.localScale * fScale;

            //Value setting
            listHexaIcon[i].SetPair(hexa);

            m_ExProgressListBottomIcon.Add(hexa);
        }
    }

    /// <summary>
    /// Fills the ex-enhance layout for the selected node. Whether the node's level is above zero
    /// chooses the On or Off icon and label, and the rank-group limit chooses between the enhance
    /// and finished buttons. The requirement labels come from the node's required-item lists, where
    /// index 0 is the master stone and index 1 the secondary item.
    /// </summary>
    public void SetExEnhanceMode(Troop_Enhance_HexaSet_IconHandler selectNode)
    {
        _SecondaryRequirementInit();
        StateType = eTroopRankBottomInfoType.EX_ENHANCE;
        HideNotSelected();

        // With no node or no enhance data, the ex-enhance layout is shown with whatever it last
        // displayed.
        if (selectNode == null || selectNode.ENHANCE_DATA.HasValue == false)
        {
            return;
        }
        // bottom enhance values
        bool     bActive;
        int      nLevel = 0;
        string   strName;
        string   strValue;

        // secondary require values
        int      nReqCount ;
        int      nMyCount;
        bool     bIsEnoughReq2;
        ItemInstanceInfo selfItemInfo;

        // master stone require values
        int      masterStoneId ;
        int      masterStoneRegCount;
        int      masterStoneMyCount ;
        bool     bEnoughMasterStone ;
        ItemInstanceInfo masterStoneInfo;

        nLevel = selectNode.ENHANCE_DATA.Value.Level;
        // Level 0 shows the Off icon and label; any higher level shows the On pair.
        bActive = nLevel > 0 ? true : false;

        if (m_ExEnhance_Icon_On != null)
        {
            m_ExEnhance_Icon_On.gameObject.SetActive(bActive);
            // listStatIcon[1] is the On sprite and [0] the Off sprite. They are applied only when
            // the list has at least two entries; otherwise the previous sprite name stays.
            if (selectNode.ENHANCE_DATA.Value.listStatIcon != null)
            {
                if (selectNode.ENHANCE_DATA.Value.listStatIcon.Count >= 2)
                {
                    m_ExEnhance_Icon_On.spriteName = selectNode.ENHANCE_DATA.Value.listStatIcon[1];
                }
            }
        }

        if (m_ExEnhance_Icon_Off != null)
        {
            m_ExEnhance_Icon_Off.gameObject.SetActive(!bActive);
            if (selectNode.ENHANCE_DATA.Value.listStatIcon != null)
            {
                if (selectNode.ENHANCE_DATA.Value.listStatIcon.Count >= 2)
                {
                    m_ExEnhance_Icon_Off.spriteName = selectNode.ENHANCE_DATA.Value.listStatIcon[0];
                }
            }
        }

        if(m_ExEnhance_LvLabel != null)
        {
            m_ExEnhance_LvLabel.text = StringUtils.Append("Lv.", nLevel.ToString());
        }

        // Stays empty when GetAbilityData fails, which blanks both the On and Off labels.
        string totalString = string.Empty;

        int nGrowIdx = 0;
        float fCalcVal = 0.0f;
        // The stat name comes from the string table under "STRING_" joined with the grow-status
        // enum member's name. The amount comes from the formula manager, using the character's
        // factor table.
        if ( BaseManager<CharacterManager>.Instance.GetAbilityData( selectNode.ENHANCE_DATA.Value.nAbilityID, out nGrowIdx, out fCalcVal ) )
        {
            eGrowStatusType eType = (eGrowStatusType)nGrowIdx;
            strName = BaseManager<StringTable>.Instance.GetString( "STRING_" + eType.ToString( ) );
            strValue = BaseManager<FormulaTableManager>.Instance.CalcEnhanceAmountString(selectNode.ENHANCE_DATA.Value.nAbilityID, BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.FACTOR_TABLE);
            totalString = StringUtils.Append( strName, " + ", strValue );
        }

        if (m_ExEnhance_Label_On != null)
        {
            m_ExEnhance_Label_On.gameObject.SetActive(bActive);
            m_ExEnhance_Label_On.text = totalString;
        }

        if (m_ExEnhance_Label_Off != null)
        {
            m_ExEnhance_Label_Off.gameObject.SetActive(!bActive);
            m_ExEnhance_Label_Off.text = totalString;
        }

        if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA != null && BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.EX_ENHANCE_TEMPLATE != null)
        {
            // The node counts as finished once its level reaches the limit for its rank and group.
            // For example, level 5 against a limit of 5 hides the enhance button and shows the
            // finished one. Without an ex template, both buttons keep their state.
            int nLimit = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.EX_ENHANCE_TEMPLATE.GetExLimitLevel(selectNode.ENHANCE_DATA.Value.nRank, selectNode.ENHANCE_DATA.Value.Group);
            bool bIsFinished = nLevel >= nLimit ? true : false;

            if (m_ExEnhance_Button != null)
            {
                m_ExEnhance_Button.gameObject.SetActive(!bIsFinished);
            }

            if (m_ExEnhance_FinishedButton != null)
            {
                m_ExEnhance_FinishedButton.gameObject.SetActive(bIsFinished);
            }
        }

        //Require data
        nReqCount = 0;
        // These values are reset on every call; they decide the displays when the node's lists are
        // short or missing.
        nMyCount = 0;
        bIsEnoughReq2 = false;
        selfItemInfo = null;

        masterStoneId = 0;
        masterStoneRegCount = 0;
        masterStoneMyCount = 0;
        bEnoughMasterStone = false;
        masterStoneInfo= null;

        if (selectNode.ENHANCE_DATA.Value.nRequireItemID != null)
        {
            //MasterStone
            if (selectNode.ENHANCE_DATA.Value.nRequireItemID.Count >= 1)
            {
                masterStoneId = selectNode.ENHANCE_DATA.Value.nRequireItemID[0];
                // If the count list is missing, the required count stays 0, and since 0 >= 0 the
                // stone is marked as enough.
                if (selectNode.ENHANCE_DATA.Value.nRequireItemCount != null)
                {
                    if (selectNode.ENHANCE_DATA.Value.nRequireItemCount.Count >= 1)
                    {
                        masterStoneRegCount = selectNode.ENHANCE_DATA.Value.nRequireItemCount[0];
                    }
                }

                // The owned count comes from the user's inventory; an item the user does not hold
                // counts as 0.
                masterStoneInfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(masterStoneId);
                if (masterStoneInfo != null)
                {
                    masterStoneMyCount = masterStoneInfo.Count;
                }

                if (masterStoneMyCount >= masterStoneRegCount)
                {
                    bEnoughMasterStone = true;
                }
            }

            //SecondaryRequireItem
            if (selectNode.ENHANCE_DATA.Value.nRequireItemID.Count >= 2)
            {
                // Index 1 of the required lists is the secondary item. Its ID is kept in
                // m_EssenceID so that OnClickEssenceRoute can open its route.
                m_EssenceID = selectNode.ENHANCE_DATA.Value.nRequireItemID[1];

                if (selectNode.ENHANCE_DATA.Value.nRequireItemCount != null)
                {
                    if (selectNode.ENHANCE_DATA.Value.nRequireItemCount.Count >= 2)
                    {
                        nReqCount = selectNode.ENHANCE_DATA.Value.nRequireItemCount[1];
                    }
                }

                selfItemInfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(m_EssenceID);
                if (selfItemInfo != null)
                {
                    nMyCount = selfItemInfo.Count;
                }

                if (nMyCount >= nReqCount)
                {
                    bIsEnoughReq2 = true;
                }
            }
        }

        //Normal Values
        if (m_EssenceID != 0)
        {
            if (m_SecondaryRequire != null)
            {
                m_SecondaryRequire.SetActive(true);
            }

            if (m_EssenceIcon != null)
            {
                m_EssenceIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(m_EssenceID, eItemInfoDataType.ICON);
            }

            if (m_EssenceCount != null)
            {
                m_EssenceCount.text = nMyCount.ToString();
            }
        }

        //Ex Values
        if (m_ExEnhance_EssenceIcon != null)
        {
            if (m_EssenceID == 0)
            {
                m_ExEnhance_EssenceIcon.gameObject.SetActive(false);
            }
            else
            {
                m_ExEnhance_EssenceIcon.gameObject.SetActive(true);
                m_ExEnhance_EssenceIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(m_EssenceID, eItemInfoDataType.ICON);
            }
        }

        // When a secondary item exists, exactly one of the two essence labels is visible, both
        // reading "x" plus the required count. Owning 2 of a required 3 shows the not-enough label
        // with "x3".
        if (m_ExEnhance_EssenceEnough != null)
        {
            if (m_EssenceID == 0 || bIsEnoughReq2 == false)
            {
                m_ExEnhance_EssenceEnough.gameObject.SetActive(false);
            }
            else
            {
                m_ExEnhance_EssenceEnough.gameObject.SetActive(true);
                m_ExEnhance_EssenceEnough.text = StringUtils.Append("x", nReqCount.ToString());
            }
        }

        if (m_ExEnhance_EssenceNotEnough != null)
        {
            if (m_EssenceID == 0 || bIsEnoughReq2 == true)
            {
                m_ExEnhance_EssenceNotEnough.gameObject.SetActive(false);
            }
            else
            {
                m_ExEnhance_EssenceNotEnough.gameObject.SetActive(true);
                m_ExEnhance_EssenceNotEnough.text = StringUtils.Append("x", nReqCount.ToString());
            }
        }

        // The master icon comes from the enhance template's default stone ID, while the counts
        // above use the ID from the node's first requirement.
        if (m_ExEnhance_MasterIcon != null)
        {
            if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA != null && BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE != null)
            {
                int masterStoneItemId = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE.GetDefaultStoneID();
                BaseItemTemplate masterStoneTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(masterStoneItemId);
                if (masterStoneTemplate != null)
                {
                    m_ExEnhance_MasterIcon.SetData(masterStoneTemplate, false);
                }
            }
        }

        // bEnoughMasterStone chooses which of the two master labels is visible; both carry the
        // required count.
        if (m_ExEnhance_MasterEnough != null)
        {
            m_ExEnhance_MasterEnough.gameObject.SetActive(bEnoughMasterStone);
            m_ExEnhance_MasterEnough.text = StringUtils.Append("x", masterStoneRegCount.ToString());
        }

        if(m_ExEnhance_MasterNotEnough != null)
        {
            m_ExEnhance_MasterNotEnough.gameObject.SetActive(!bEnoughMasterStone);
            m_ExEnhance_MasterNotEnough.text = StringUtils.Append("x", masterStoneRegCount.ToString());
        }
    }

    /// <summary>
    /// Activates only the layout root that matches StateType and deactivates the other four;
    /// unassigned roots are skipped.
    /// </summary>
    public void HideNotSelected()
    {
        if (m_Type_Progress != null)
        {
            m_Type_Progress.SetActive(StateType == eTroopRankBottomInfoType.PART_PROGRESS);
        }

        if (m_Type_NormalNode != null)
        {
            m_Type_NormalNode.SetActive(StateType == eTroopRankBottomInfoType.ENHANCE_NORMAL);
        }

        if (m_Type_RankUpNode != null)
        {
            m_Type_RankUpNode.SetActive(StateType == eTroopRankBottomInfoType.ENHANCE_RANKUP);
        }

        if(m_Type_ExProgress != null)
        {
            m_Type_ExProgress.SetActive(StateType == eTroopRankBottomInfoType.EX_PROGRESS);
        }

        if(m_Type_ExEnhance != null)
        {
            m_Type_ExEnhance.SetActive(StateType == eTroopRankBottomInfoType.EX_ENHANCE);
        }
    }

    /// <summary>
    /// Fills the normal-node layout. On a null node or missing data it returns before StateType
    /// changes, so the previous layout stays visible.
    /// </summary>
    public void SetNormalNode(Troop_Enhance_HexaSet_IconHandler selectNode)
    {
        _SecondaryRequirementInit();

        if (selectNode == null || selectNode.ENHANCE_DATA.HasValue == false)
        {
            return;
        }

        StateType = eTroopRankBottomInfoType.ENHANCE_NORMAL;
        HideNotSelected();

        bool bHaving = false;
        bool bEnoughSoul = false;
        int itemID;

        //Blue - 이미 완료되어있는 노드
        int targetGroup = selectNode.ENHANCE_DATA.Value.Group;
        int currentLevel = 0;
        if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA != null)
        {
            BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.TryGetGroupLevel(targetGroup, out currentLevel);
        }

        // A node counts as reached when the group's current level is at least the node's level, so
        // group level 3 marks nodes 1 to 3 as reached.
        if (currentLevel >= selectNode.ENHANCE_DATA.Value.Level)
        {
            bHaving = true;
        }

        //Orange - 강화 요구 조각 충분도
        itemID = 0;

        if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA != null && BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE != null)
        {
            itemID = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE.GetDefaultStoneID();
        }
        
        // int.MaxValue remains the required count when the node lists no count. The enough check
        // then fails, and the labels print that number.
        int reqCount = int.MaxValue;
        if (itemID != 0)
        {
            int count = 0;
            ItemInstanceInfo info = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(itemID);
            if (info != null)
            {
                count = info.Count;
            }
            if (selectNode.ENHANCE_DATA.Value.nRequireItemCount != null)
            {
                if (selectNode.ENHANCE_DATA.Value.nRequireItemCount.Count > 0)
                {
                    reqCount = selectNode.ENHANCE_DATA.Value.nRequireItemCount[0];
                }
            }

            // Both conditions are needed: enough owned stones, and a node no more than one level
            // above the group's current level. With group level 2, node 3 passes, but node 4 fails
            // even with enough stones.
            if (count >= reqCount)
            {
                int nodeLevel = selectNode.ENHANCE_DATA.Value.Level;
                int groupLevel = 0;
                // CHARACTER_INST_DATA is non-null here, because itemID becomes non-zero only
                // inside the null check above.
                BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.TryGetGroupLevel(selectNode.ENHANCE_DATA.Value.Group, out groupLevel);
                if (groupLevel + 1 >= nodeLevel)
                {
                    bEnoughSoul = true;
                }
            }
        }

        //Values
        string strAbilityValue = string.Empty;

        int nGrowIdx = 0;
        float fCalcVal = 0.0f;
        if ( BaseManager<CharacterManager>.Instance.GetAbilityData( selectNode.ENHANCE_DATA.Value.nAbilityID, out nGrowIdx, out fCalcVal ) )
        {
            eGrowStatusType eType = (eGrowStatusType)nGrowIdx;
            string strName = BaseManager<StringTable>.Instance.GetString( "STRING_" + eType.ToString( ) );
            string abilityValue = string.Empty;
            abilityValue = BaseManager<FormulaTableManager>.Instance.CalcEnhanceAmountString(selectNode.ENHANCE_DATA.Value.nAbilityID, BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.FACTOR_TABLE);
            strAbilityValue = StringUtils.Append(strName, " + ", abilityValue);
        }

        // Passes the computed flags and count, plus the node's data for its stat sprites.
        _SetNormalMode(bHaving, strAbilityValue, bEnoughSoul, reqCount, selectNode.ENHANCE_DATA.Value);
    }

    /// <summary>
    /// Writes the normal-layout widgets. The Having widgets show for reached nodes and the
    /// NonHaving widgets for all others, and isEnoughSoul decides which of the enough and
    /// not-enough pairs is visible.
    /// </summary>
    void _SetNormalMode(bool isHavingEnhance, string abilityString, bool isEnoughSoul, int reqCount, CharacterEnhanceTemplate.stReinforceRequire reqData)
    {
        if (m_NormalHavingIcon != null)
        {
            m_NormalHavingIcon.gameObject.SetActive(isHavingEnhance); //Having sprite
            // The sprite is cleared first, so a node with fewer than two stat icons shows no
            // sprite instead of the previous node's sprite.
            m_NormalHavingIcon.spriteName = string.Empty;
            if (reqData.listStatIcon != null && reqData.listStatIcon.Count >= 2)
            {
                m_NormalHavingIcon.spriteName = reqData.listStatIcon[1];
            }
        }

        if (m_NormalHavingLabel != null)
        {
            m_NormalHavingLabel.gameObject.SetActive(isHavingEnhance);
            m_NormalHavingLabel.text = abilityString;
        }

        if (m_NormalHavingButton != null)
        {
            m_NormalHavingButton.gameObject.SetActive(isHavingEnhance); //Having button
        }

        if (m_NormalNonHavingIcon != null)
        {
            m_NormalNonHavingIcon.gameObject.SetActive(!isHavingEnhance); //Having X sprite
            m_NormalNonHavingIcon.spriteName = string.Empty;
            if (reqData.listStatIcon != null && reqData.listStatIcon.Count >= 2)
            {
                m_NormalNonHavingIcon.spriteName = reqData.listStatIcon[0];
            }
        }

        if (m_NormalNonHavingLabel != null)
        {
            m_NormalNonHavingLabel.gameObject.SetActive(!isHavingEnhance);
            m_NormalNonHavingLabel.text = abilityString;
        }

        if (m_NormalNonHavingButton != null)
        {
            // On a reached node, the NonHaving button's collider is disabled and its two children
            // are hidden, while the button object itself stays active.
            BoxCollider pCollider = m_NormalNonHavingButton.GetComponent<BoxCollider>();
            if (pCollider != null)
            {
                pCollider.enabled = !isHavingEnhance;
            }

            if (m_NormalNonHavingButtonChild != null)
            {
                m_NormalNonHavingButtonChild.SetActive(!isHavingEnhance);
            }

            if (m_NormalNonHavingButtonChild_2 != null)
            {
                m_NormalNonHavingButtonChild_2.SetActive(!isHavingEnhance);
            }
        }

        if (m_NormalNonHavingMasterStone != null)
        {
            if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA != null && BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE != null)
            {
                int masterStoneItemId = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE.GetDefaultStoneID();
                BaseItemTemplate masterStoneTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(masterStoneItemId);
                if (masterStoneTemplate != null)
                {
                    m_NormalNonHavingMasterStone.SetData(masterStoneTemplate, false);
                }
            }
        }

        if (m_NormalNonHaving_enoughLabel != null)
        {
            m_NormalNonHaving_enoughLabel.gameObject.SetActive(isEnoughSoul); //Enough count text
            // Both count labels read "x" plus reqCount, e.g. "x20"; isEnoughSoul picks which one
            // is visible.
            m_NormalNonHaving_enoughLabel.text = StringUtils.Append("x", reqCount.ToString());
        }

        if (m_NormalNonHaving_NotEnoughLabel != null)
        {
            m_NormalNonHaving_NotEnoughLabel.gameObject.SetActive(!isEnoughSoul); //Not enough count text
            m_NormalNonHaving_NotEnoughLabel.text = StringUtils.Append("x", reqCount.ToString());
        }

        if (m_NormalNonHaving_enoughSprite != null)
        {
            m_NormalNonHaving_enoughSprite.gameObject.SetActive(isEnoughSoul);
        }

        if (m_NormalNonHaving_NotEnoughSprite != null)
        {
            m_NormalNonHaving_NotEnoughSprite.gameObject.SetActive(!isEnoughSoul);
        }
    }

    /// <summary>
    /// Hides both secondary-requirement panels and clears m_EssenceID. Every public Set method
    /// calls this first, so no mode inherits the previous mode's secondary item.
    /// </summary>
    void _SecondaryRequirementInit()
    {
        if (m_SecondaryRequire != null)
        {
            m_SecondaryRequire.SetActive(false);
        }

        if (m_RankUp_SecondaryRequire != null)
        {
            m_RankUp_SecondaryRequire.SetActive(false);
        }

        m_EssenceID = 0;
    }

	/// <summary>
	/// Fills the rank-up layout. It checks the character's rank against a threshold and compares
	/// owned default stones with the rank-up node's first required count. When a second requirement
	/// exists, it also shows that item.
	/// </summary>
	public void SetRankUpMode()
	{
		_SecondaryRequirementInit();
		StateType = eTroopRankBottomInfoType.ENHANCE_RANKUP;
		HideNotSelected();

        if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null || BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE == null)
        {
            return;
        }

        // Blue - 이미 완료되어있는 노드
        bool bAbleRankUp = false;
		bool bEnoughSoul = false;

        // A rank of 6 or above sets bAbleRankUp. That flag hides m_RankUp_AbleButton and shows
        // m_RankUp_DisableButton at the end of the method.
        if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.Rank >= 6)
        {
            bAbleRankUp = true;
        }
        
        //Orange - 강화 요구 조각 충분도
        int masterStoneItemId = 0;
        masterStoneItemId = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE.GetDefaultStoneID();

        // Stays int.MaxValue when there is no rank-up node or no count, so the stone check fails
        // and the labels print that number.
        int reqCount = int.MaxValue;
        // True unless a second requirement exists and is not met, so a node without essence
        // depends on stones alone.
        bool bHaveEssense = true;

        // A default stone ID of 0 skips the whole requirement block, leaving bEnoughSoul false.
        if (masterStoneItemId != 0)
        {
            ItemInstanceInfo masterStoneInstance = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(masterStoneItemId);
            int masterStoneCount = 0;
            if (masterStoneInstance != null)
            {
                masterStoneCount = masterStoneInstance.Count;
            }

            CharacterEnhanceTemplate.stReinforceRequire? rankUpInfo = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE.GetRankUpNode(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.Rank);
            if(rankUpInfo.HasValue)
            {
                if(rankUpInfo.Value.nRequireItemCount != null)
                {
                    if(rankUpInfo.Value.nRequireItemCount.Count > 0)
                    {
                        reqCount = rankUpInfo.Value.nRequireItemCount[0];
                    }
                }

                if(rankUpInfo.Value.nRequireItemCount != null)
                {
                    // 2 개 이상의 Item 을 가져오면 Essence 를 노출.
                    if(rankUpInfo.Value.nRequireItemCount.Count > 1)
                    {
                        // When a second requirement exists, the rank-up secondary panel is shown
                        // in place of the normal one.
                        if (m_SecondaryRequire != null)
                        {
                            m_SecondaryRequire.SetActive(false);
                        }

                        if (m_RankUp_SecondaryRequire != null)
                        {
                            m_RankUp_SecondaryRequire.SetActive(true);
                        }

                        m_EssenceID = rankUpInfo.Value.nRequireItemID[1];
                        int reqCount_Secondary = rankUpInfo.Value.nRequireItemCount[1];
                        int reqMyCount_Secondary = 0;

                        // A secondary ID of 0 hides both panels and returns at once. This skips
                        // the grids, buttons and stone labels below, which keep what earlier calls
                        // set.
                        if (m_EssenceID != 0)
                        {
                            ItemInstanceInfo itemInstInfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(m_EssenceID);
                            if (itemInstInfo != null)
                            {
                                reqMyCount_Secondary = itemInstInfo.Count;
                            }
                        }
                        else
                        {
                            // Essence 가 없으면 보여줄 필요 없음.
                            if (m_SecondaryRequire != null)
                            {
                                m_SecondaryRequire.SetActive(false);
                            }

                            if (m_RankUp_SecondaryRequire != null)
                            {
                                m_RankUp_SecondaryRequire.SetActive(false);
                            }

                            return;
                        }

                        // Example: owning 1 of a required 2 gives false. The essence not-enough
                        // label shows, and the overall sprite reads not-enough even when the
                        // stones suffice.
                        bHaveEssense = reqMyCount_Secondary >= reqCount_Secondary ? true : false;

                        // 2 다 이상 있으면 Essence 노출.
                        if (m_EssenceIcon != null)
                        {
                            m_EssenceIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(m_EssenceID, eItemInfoDataType.ICON);
                        }

                        if (m_EssenceCount != null)
                        {
                            // The normal-layout essence label shows the owned count, while the
                            // rank-up labels below show the required count.
                            m_EssenceCount.text = reqMyCount_Secondary.ToString();
                        }

                        if (m_RankUp_EssenceIcon != null)
                        {
                            m_RankUp_EssenceIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(m_EssenceID, eItemInfoDataType.ICON);
                        }

                        if (m_RankUp_EssenceCount != null)
                        {
                            m_RankUp_EssenceCount.gameObject.SetActive(bHaveEssense);
                            m_RankUp_EssenceCount.text = StringUtils.Append("x", reqCount_Secondary.ToString());
                        }

                        if(m_RankUp_EssenceCount_NotEnough != null)
                        {
                            m_RankUp_EssenceCount_NotEnough.gameObject.SetActive(!bHaveEssense);
                            m_RankUp_EssenceCount_NotEnough.text = StringUtils.Append("x", reqCount_Secondary.ToString());
                        }
                    }
                }
            }

            // Example: 10 owned stones against a required 8 shows the enough label with "x8".
            if (masterStoneCount >= reqCount)
            {
                bEnoughSoul = true;
            }
        }

        if (m_RankUp_PrevGrid != null)
        {
            m_RankUp_PrevGrid.CHARACTER_INSTANCE_DATA = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA;
        }

        if (m_RankUp_AfterGrid != null)
        {
            // The after-grid shows the same character one rank higher, so rank 4 gives FakeRank 5.
            m_RankUp_AfterGrid.FakeRank = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.Rank + 1;
            m_RankUp_AfterGrid.CHARACTER_INSTANCE_DATA = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA;
        }

        if (m_RankUp_AbleButton != null)
        {
            m_RankUp_AbleButton.SetActive(!bAbleRankUp);
        }
        
        if (m_RankUp_MasterStone != null)
        {
            if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA != null && BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE != null)
            {
                BaseItemTemplate masterStoneTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE.GetDefaultStoneID());
                if (masterStoneTemplate != null)
                {
                    m_RankUp_MasterStone.SetData(masterStoneTemplate, false);
                }
            }
        }

		if (m_RankUp_ReqEnoughLabel != null)
		{
			m_RankUp_ReqEnoughLabel.gameObject.SetActive(bEnoughSoul);
            m_RankUp_ReqEnoughLabel.text = StringUtils.Append("x", reqCount.ToString());
		}

		if (m_RankUp_ReqNotEnoughLabel != null)
		{
			m_RankUp_ReqNotEnoughLabel.gameObject.SetActive(!bEnoughSoul);
            m_RankUp_ReqNotEnoughLabel.text = StringUtils.Append("x", reqCount.ToString());
        }

		if (m_RankUp_ReqEnoughSprite != null)
		{
			// The overall sprites need both enough stones and enough essence, while the stone
			// labels above reflect only the stones.
			m_RankUp_ReqEnoughSprite.gameObject.SetActive(bEnoughSoul && bHaveEssense);
		}

		if (m_RankUp_ReqNotEnoughSpirte != null)
		{
			m_RankUp_ReqNotEnoughSpirte.gameObject.SetActive(!bEnoughSoul || !bHaveEssense);
		}

        if (m_RankUp_DisableButton != null)
        {
            m_RankUp_DisableButton.SetActive(bAbleRankUp);
        }
	}

    /// <summary>
    /// Clears the soulstone display, then, when a parent handler exists, fills in the default
    /// stone's icon and the owned count. It finally asks the parent to rebuild the current mode.
    /// </summary>
    public void Refresh()
    {
        if (m_SoulstoneItem != null)
        {
            //Clear out
            m_SoulstoneItem.Init();
        }
        
        if(m_SoulStoneCount != null)
        {
            m_SoulStoneCount.text = string.Empty;
        }

        // Without a parent handler, the soulstone display stays cleared and no mode is rebuilt.
        if(PARENT_HANDLER == null)
        {
            return;
        }


        //Set
        if (m_SoulstoneItem != null && BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA != null && BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE != null)
        {
            BaseItemTemplate data = BaseManager<ItemManager>.Instance.GetItemTemplate(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE.GetDefaultStoneID());
            if (data != null)
            {
                m_SoulstoneItem.SetData(data, false);
            }
        }
        
        if (m_SoulStoneCount != null && BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA != null && BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE != null)
        {
            int count = 0;
            ItemInstanceInfo info = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE.GetDefaultStoneID());
            if (info != null)
            {
                count = info.Count;
            }
            // Shows the owned count of the default stone, or 0 when the inventory has none.
            m_SoulStoneCount.text = count.ToString();
        }

        //Mode				
		//Refresh hexaset, and with this bottom infoset
		switch (StateType)
		{
			// Both progress modes go to ChangeProgressMode. The two node modes reselect the
			// parent's current icon, and the rank-up mode goes to ChangeSelectCenter.
			case eTroopRankBottomInfoType.PART_PROGRESS:
			case eTroopRankBottomInfoType.EX_PROGRESS:
				PARENT_HANDLER.ChangeProgressMode();
				break;

			case eTroopRankBottomInfoType.ENHANCE_NORMAL:
			case eTroopRankBottomInfoType.EX_ENHANCE:
                PARENT_HANDLER.ChangeSelectedIcon(PARENT_HANDLER.CurHexaIcon);
				break;

			case eTroopRankBottomInfoType.ENHANCE_RANKUP:
				PARENT_HANDLER.ChangeSelectCenter();
				break;
        }
    }

    /// <summary>
    /// Forwards the soul-route click to the base panel when one is assigned.
    /// </summary>
    public void OnClickRoute()
    {
        if(BASEPANEL_HANDLER != null)
        {
            BASEPANEL_HANDLER.ShowSoulShortcutRoute();
        }
    }

	/// <summary>
	/// Opens the shortcut route for the secondary item chosen by the last mode. It does nothing
	/// when the ID is 0, when no template is found, or when no base panel is assigned.
	/// </summary>
	public void OnClickEssenceRoute()
	{
		if (m_EssenceID == 0)
		{
			return;
		}

		BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetItemTemplate(m_EssenceID);
		if (template == null)
		{
			return;
		}

		if (BASEPANEL_HANDLER != null)
		{
			BASEPANEL_HANDLER.ShowEssenceShortcutRoute(template);
		}
	}
}
