/*
 * Draws one master character cell in a deck-setting list: background, type icon, grade, level,
 * star rank, portrait and a selection marker. Assigning CHARACTER_INSTANCE_DATA caches the
 * template and calls Init, which destroys leftover level-up effect clones and then calls Refresh.
 * Refresh branches on IS_REAL_MASTER: owned masters get an EXP progress bar, and unowned ones get
 * a soul stone count against the required amount. The selection marker tracks whether the
 * character is in the current camp. Update re-checks this every frame using PARENT_MASTER_LIST's
 * camp index unless IGNORE_CAMP_INFO is set. RefreshBySimpleInfo draws the same visuals from an
 * arena summary. Clicks go to the ReceiveFunc delegate, and a long press opens the master info
 * popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DeckSetting_MasterGridItem_EventHandler : BaseScrollItem
{
    /// <summary>
    /// Star background sprite used by both Refresh and RefreshBySimpleInfo.
    /// </summary>
    public const string strStarBackKey = "Ui_Ingame_MasterStarBack";

    [SerializeField]
    protected UILabel m_LevelLabel;
    [SerializeField]
    protected UILabel m_GradeLabel;
    [SerializeField]
    protected UISprite m_BackGround;
    [SerializeField]
    protected UISprite m_MasterIcon;
    [SerializeField]
    protected UISprite m_TypeIcon;
    [SerializeField]
    protected UIGrid m_Grid;

    [SerializeField]
    protected GameObject m_SelectObject;

    [SerializeField]
    protected UISprite m_starBack;
    [SerializeField]
    protected UISprite m_starGrade;

    [SerializeField]
    protected GameObject m_RankIcon;

    [SerializeField]
    protected GameObject m_LevelUpEffect;

    private readonly string strStarAwakeningName = "Ui_Ingame_MasterStarGrade_Red";


    /// <summary>
    /// Copied into the popup info on long press, so the info popup knows whether it shows an enemy.
    /// </summary>
    protected bool m_bEnemyInfo;

    /// <summary>
    /// Holds clones made by ShowEffect with bInstance set, so Init and DestroyAllEffect can remove
    /// clones whose timer has not run out yet.
    /// </summary>
    private List<GameObject> m_listLevelUpEffect = new List<GameObject>();
    protected UIMessage m_uiMessage = new UIMessage();
    protected stPopupCharacterInfo m_Masterinfo = new stPopupCharacterInfo();

    public BaseMasterList_EventHandler PARENT_MASTER_LIST
    {
        get;
        set;
    }

    protected bool m_bSelect;

    protected CharacterInstanceData m_CharacterInstanceData;
    protected CharacterTemplateData m_CharacterTemplateData;

    /// <summary>
    /// When true, Update does nothing and Refresh forces the selection off.
    /// </summary>
    private bool m_bIgnoreCampInfo;

    public bool IGNORE_CAMP_INFO
    {
        get { return m_bIgnoreCampInfo; }
        set { m_bIgnoreCampInfo = value; }
    }

    private bool m_bUseLongPress = true;
    public bool USE_LONGPRESS
    {
        get { return m_bUseLongPress; }
        set { m_bUseLongPress = value; }
    }

    /// <summary>
    /// Backing field of IS_REAL_MASTER; it starts true, so cells draw as owned unless a caller sets
    /// it false.
    /// </summary>
    private bool m_isHaving = true;

    /// <summary>
    /// Multicast delegate: SetEventFunc replaces the handlers, AddEventFunc appends one and
    /// ClearEventFunc drops all of them.
    /// </summary>
    private ReceiveFunc CallFunc = null;

    private eCampIndexType m_eCampIndex;

    /// <summary>
    /// When set, camp membership is checked against this camp instead of the user's swap-data camp
    /// for m_eCampIndex.
    /// </summary>
    private CampDataInfo m_ArenaDefenceCampData;

    public eCampIndexType CampIndex
    {
        get { return m_eCampIndex; }
        set { m_eCampIndex = value; }
    }

    public CharacterInstanceData CHARACTER_INSTANCE_DATA
    {
        get { return m_CharacterInstanceData; }
        set
        {
            m_CharacterInstanceData = value;
            m_CharacterTemplateData = m_CharacterInstanceData.CharacterTemplate;
            Init();
        }
    }

    public CampDataInfo ArenaDefenceCampData
    {
        get { return m_ArenaDefenceCampData; }
        set { m_ArenaDefenceCampData = value; }
    }

    private void Awake()
    {
        // Applies the initial selection state and hides the dot before any data arrives.
        if (null != m_SelectObject)
            m_SelectObject.SetActive(m_bSelect);

        ToggleDot(false);
    }

    public override void Init()
    {
        // Clears clones left from a previous character before redrawing, so a reused cell shows no
        // stale effect.
        for (int i = 0; i < m_listLevelUpEffect.Count; ++i)
        {
            NGUITools.Destroy(m_listLevelUpEffect[i]);
        }
        m_listLevelUpEffect.Clear();
        Refresh();
    }

    public void DestroyAllEffect()
    {
        for (int i = 0; i < m_listLevelUpEffect.Count; ++i)
        {
            NGUITools.Destroy(m_listLevelUpEffect[i]);
        }
        m_listLevelUpEffect.Clear();
    }

    void Update()
    {
        // Runs every frame, so the marker follows camp changes even when Refresh is not called.
        if (PARENT_MASTER_LIST != null && !m_bIgnoreCampInfo)
        {
            if (PARENT_MASTER_LIST.CAMP_INDEX != m_eCampIndex)
                m_eCampIndex = PARENT_MASTER_LIST.CAMP_INDEX;

            SetSelect(_CheckIncludeInCampInfo());
        }
    }

    /// <summary>
    /// Returns true only when a camp is found and it contains this character's tree index;
    /// m_CharacterInstanceData must then be non-null.
    /// </summary>
    bool _CheckIncludeInCampInfo()
    {
        CampDataInfo campInfo = null;
        if (null == m_ArenaDefenceCampData)
            campInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_eCampIndex, true);
        else
            campInfo = m_ArenaDefenceCampData;

        if (campInfo != null)
            return campInfo.HasSubCharacter(m_CharacterInstanceData.TreeIndex);
        return false;
    }

    public TroopProgress PROGRESS_BAR;

    public void ShowLevelUpEffect(bool bInstance = false)
    {
        if (null == m_LevelUpEffect)
            return;

        // The effect lives for one second.
        StartCoroutine(ShowEffect(m_LevelUpEffect, 1.0f, bInstance));
    }

    /// <summary>
    /// With bInstance, clones the template under this object, tracks the clone and destroys it
    /// after LifeTime; without it, switches the template itself on and then off.
    /// </summary>
    IEnumerator ShowEffect(GameObject effectObj, float LifeTime, bool bInstance = false)
    {
        GameObject effect = effectObj;
        if (null != effect)
        {
            if (bInstance)
            {
                effect = NGUITools.AddChild(SelfObject, effectObj);
                // The clone is placed on the template's world position and rotation, so it appears
                // exactly where the template sits.
                effect.transform.SetParent(SelfTransform);
                effect.transform.position = effectObj.transform.position;
                effect.transform.rotation = effectObj.transform.rotation;

                effect.SetActive(true);

                m_listLevelUpEffect.Add(effect);

            }
            else
            {
                effectObj.SetActive(true);
            }
        }

        yield return new WaitForSeconds(LifeTime);

        // If Init or DestroyAllEffect destroyed the clone during the wait, Unity's null comparison
        // is true here and cleanup is skipped.
        if (null != effect)
        {
            if (bInstance)
            {
                m_listLevelUpEffect.Remove(effect);
                NGUITools.Destroy(effect);
            }
            else
            {
                effect.SetActive(false);
            }
        }
        yield break;
    }

    public Transform tempGridPos;

    public GameObject m_Flash_EffectObject;
    public virtual void  Refresh()
    {
        if (m_CharacterInstanceData == null)
            return;


        // An unowned master shows the soul stone layer; an owned one shows the progress layer.
        if (false == IS_REAL_MASTER)
        {
            _SetVirtualInstance();
        }
        else
        {
            _SetRealInstance();
        }

        // Kept current so that LongPressed hands the popup this cell's data.
        m_Masterinfo.m_CharacterInstanceData = m_CharacterInstanceData;
        m_Masterinfo.m_CharacterTemplateData = m_CharacterTemplateData;

        eCharacterProperty e_property = (eCharacterProperty)m_CharacterTemplateData.GetInteger(eCharacterTemplateDataType.PROPERTY);
        eCharacterSoldier e_soldier = (eCharacterSoldier)m_CharacterTemplateData.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);

        CharacterPropertyInfo PropertyInfo = BaseManager<CharacterManager>.Instance.GetPropertyInfo(e_property.ToString());
        CharacterSoldierInfo SoldierInfo = BaseManager<CharacterManager>.Instance.GetSoldierInfo(e_soldier.ToString());

        // Both lookups are keyed by enum name; if either is missing, Refresh stops before drawing
        // anything else and leaves the selection untouched.
        if (PropertyInfo == null || SoldierInfo == null)
            return;

        string gridBackImage = PropertyInfo.GetString(eCharacterPropertyInfo.GRID_IMAGE);
        string propertyIcon = PropertyInfo.GetString(eCharacterPropertyInfo.ICON_2);
        string subPropertyIcon = SoldierInfo.GetString(eCharacterSoldierInfo.ICON_1);
        string gradeImage = PropertyInfo.GetString(eCharacterPropertyInfo.STAR_GRADE);
        string strTemp = ((eCharacterRarity)m_CharacterTemplateData.GetInteger(eCharacterTemplateDataType.RARITY)).ToString();



        if (m_Flash_EffectObject != null)
        {
            // The flash effect is on only for a rarity value of 3.
            if (m_CharacterTemplateData.GetInteger(eCharacterTemplateDataType.RARITY) == 3)
            {
                m_Flash_EffectObject.SetActive(true);
            }
            else
            {
                m_Flash_EffectObject.SetActive(false);
            }
        }
        string strKey = string.Empty;
        // The type icon key is the soldier icon followed by the property icon.
        string ImageKey = StringUtils.Append(subPropertyIcon, propertyIcon);

        // icon
        if (m_TypeIcon != null)
        {
            m_TypeIcon.spriteName = ImageKey;
        }
        //Rarity
        if (m_GradeLabel != null)
        {
            string gradetext = ((eCharacterRarity)m_CharacterTemplateData.GetInteger(eCharacterTemplateDataType.RARITY)).ToString();
            // Maps Normal to "R", Rare to "SR" and Legendary to "SSR"; any other rarity keeps its
            // enum name.
            switch ((eCharacterRarity)m_CharacterTemplateData.GetInteger(eCharacterTemplateDataType.RARITY))
            {
                case eCharacterRarity.Normal:
                    gradetext = "R";
                    break;
                case eCharacterRarity.Rare:
                    gradetext = "SR";
                    break;
                case eCharacterRarity.Legendary:
                    gradetext = "SSR";
                    break;
                default:
                    break;
            }
            m_GradeLabel.text = gradetext;
        }

        if (m_LevelLabel != null)
        {
            if (m_CharacterInstanceData.IsMaxLvl())
            {
                m_LevelLabel.text = "MAX";
            }
            else
            {
                m_LevelLabel.text = StringUtils.Append("Lv.", m_CharacterInstanceData.LEVEL.ToString());
            }
        }
        if(m_starBack != null)
        {
            m_starBack.spriteName = strStarBackKey;
        }

        // Sprite name is grade image, rank, "_", awakening rank; for example, grade image G, rank
        // 5 and awakening 2 give "G5_2".
        string StrStarRank = StringUtils.Append(gradeImage,m_CharacterInstanceData.Rank.ToString(),"_",m_CharacterInstanceData.AwakeningRank.ToString());
		int nRealStarRank = m_CharacterInstanceData.Rank;
		int nAwakeningRank = m_CharacterInstanceData.AwakeningRank;

		// FakeRank replaces the shown rank only when it is set and at most 6. It changes the star
		// sprite, the background key, the portrait choice and the star grid, but not the awakening
		// rank.
		if( FakeRank != null && FakeRank <= 6)
		{
			StrStarRank = StringUtils.Append(gradeImage,FakeRank.Value.ToString(), "_",m_CharacterInstanceData.AwakeningRank.ToString());
			nRealStarRank = FakeRank.Value;
		}

		if( m_starGrade != null )
		{
			m_starGrade.spriteName = StrStarRank;
		}




        eCharacterCategory eCategory = ( eCharacterCategory )m_CharacterInstanceData.CharacterTemplate.GetInteger(
                                    eCharacterTemplateDataType.TYPE_CATEGORY);
        // Towers key the background by property icon. Unowned masters key it by rarity name and
        // clear the grade label. Owned masters use the star text, rank and "_Add".
        if (eCategory == eCharacterCategory.E_CHARACTER_CATEGORY_TOWER)
        {
            strKey = StringUtils.Append(gridBackImage, propertyIcon);
        }
        else
        {
            if (false == IS_REAL_MASTER)
            {
                strKey = StringUtils.Append(gridBackImage, strTemp);

                if (null != m_GradeLabel)
                {
                    m_GradeLabel.text = string.Empty;
                }
            }
            else
            {
    	        strKey = StringUtils.Append(gridBackImage, StringTable.Star, nRealStarRank.ToString(),"_Add");
            }
        }

        if (m_BackGround != null)
        {
            m_BackGround.spriteName = strKey;
        }

        string strIcon = string.Empty;
		// Ranks below 4 use the ICON portrait; rank 4 and up use ICON2.
		if( nRealStarRank < 4 )
		{
			strIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_CharacterTemplateData, eCharacterInfoDataType.ICON);
		}
		else
		{
			strIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_CharacterTemplateData, eCharacterInfoDataType.ICON2);
		}

		if (m_MasterIcon != null)
        {
            m_MasterIcon.spriteName = strIcon;
        }

        if (m_Grid != null)
        {
	           BaseManager<UIManager>.Instance.SetCharacterStarRank(nRealStarRank, nAwakeningRank, m_Grid, m_RankIcon, IS_REAL_MASTER);
        }

        // Re-evaluated at the end so the marker matches camp membership right after any data
        // change.
        if (false == m_bIgnoreCampInfo)
        {
            SetSelect(_CheckIncludeInCampInfo());
        }
        else
        {
            SetSelect(false);
        }
    }

    public void LongPressed()
    {
        // Does nothing when disabled or when no character is bound.
        if (!USE_LONGPRESS)
            return;

        if (null != m_CharacterInstanceData && null != m_CharacterTemplateData)
        {
            // The enemy flag is copied at press time, so the latest SetEnemyInfoPopup value is
            // used.
            m_Masterinfo.m_bEnemyInfo = m_bEnemyInfo;
            m_uiMessage.SetPopupCharacterInfo(m_Masterinfo);

            //캐릭터 정보 출력 
            if (null != m_uiMessage.POPUP_CHARACTER_INFO.m_CharacterInstanceData)
            {
                BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Master_Info, m_uiMessage);
            }
        }
    }

    public void OnClicked()
    {
        if (null != CallFunc)
        {
            CallFunc(this);
        }
    }

    /// <summary>
    /// Without a selection object, m_bSelect is not updated either.
    /// </summary>
    public virtual void SetSelect(bool bSelect)
    {
        if (null == m_SelectObject)
            return;

        m_bSelect = bSelect;
        m_SelectObject.SetActive(m_bSelect);
    }

    public void SetEnemyInfoPopup(bool bEnemyInfo = true)
    {
        m_bEnemyInfo = bEnemyInfo;
    }

    public void ClearEventFunc()
    {
        CallFunc = null;

    }
    public void SetEventFunc(ReceiveFunc func)
    {
        CallFunc = func;
    }
    public void AddEventFunc(ReceiveFunc func)
    {
        CallFunc += func;
    }

	public virtual void SetSelectedTower( bool m_bselected ){}

    public delegate void ReceiveFunc(DeckSetting_MasterGridItem_EventHandler handler);

    private void _SetVirtualInstance()
    {
        if (null == m_CharacterInstanceData)
            return;

        // Example: 12 current and 30 required souls show "12/30", and the same counts go to the
        // progress bar with the property id.
        int nRequiredSoulCount = BaseManager<CharTreeManager>.Instance.GetReqSoulCount(m_CharacterInstanceData);

        if (null != m_AlphaFront)
            m_AlphaFront.SetActive(true);

        if (null != m_RealMasterObject)
            m_RealMasterObject.SetActive(false);

        if (null != m_VirtualMasterObject)
            m_VirtualMasterObject.SetActive(true);

        int i = BaseManager<CharTreeManager>.Instance.GetCurSoulCount( m_CharacterInstanceData );
        string CurSoulCount = i.ToString();
        string ReqSoulCount = nRequiredSoulCount.ToString();

        if (null != m_SoulStoneCount)
            m_SoulStoneCount.text = StringUtils.Append(CurSoulCount, "/", ReqSoulCount);

        int nPropertyID = m_CharacterTemplateData.GetInteger(eCharacterTemplateDataType.PROPERTY);

        // The grid shows the default stone of the character's enhance template, and only when both
        // the grid and the template exist.
        if (null != m_SoulstoneGrid && null != m_CharacterInstanceData.ENHANCE_TEMPLATE)
        {
            BaseItemTemplate soulStone = BaseManager<ItemManager>.Instance.GetItemTemplate(
                m_CharacterInstanceData.ENHANCE_TEMPLATE.GetDefaultStoneID());

            m_SoulstoneGrid.SetData(soulStone, false);
        }

        if (null != PROGRESS_BAR)
            PROGRESS_BAR.SetUnsummonData(i, nRequiredSoulCount, nPropertyID);
    }

    private void _SetRealInstance()
    {
        if (null != m_AlphaFront)
            m_AlphaFront.SetActive(false);

        if (null != m_RealMasterObject)
            m_RealMasterObject.SetActive(true);

        if (null != m_VirtualMasterObject)
            m_VirtualMasterObject.SetActive(false);

        // The bar receives the current EXP as a percentage from the level data.
        if (null != PROGRESS_BAR)
            PROGRESS_BAR.SetSummonData(m_CharacterInstanceData.LEVEL_DATA.GetPercentage((int)m_CharacterInstanceData.EXP));
    }

    [SerializeField]
    protected CommonItemGrid m_SoulstoneGrid;

    /// <summary>
    /// True draws the cell as an owned master; false draws it as unowned, with soul stone progress.
    /// </summary>
    public bool IS_REAL_MASTER
    {
        get { return m_isHaving; }
        set { m_isHaving = value; }
    }

    [SerializeField]
    protected GameObject m_RealMasterObject;
    [SerializeField]
    protected GameObject m_AlphaFront;
    [SerializeField]
    protected GameObject m_VirtualMasterObject;
    [SerializeField]
    protected UILabel m_SoulStoneCount;

    /// <summary>
    /// Draws from an arena summary with no instance data. The template is picked by indexing the
    /// tree node's prefab list with Rank, so Rank must be a valid index there. Selection, flash,
    /// grade label and popup info are left as they are.
    /// </summary>
    public void RefreshBySimpleInfo(ArenaCharacterSimpleInfo _SimpleInfo)
    {
        if (null == _SimpleInfo)
            return;

        int nLv = _SimpleInfo.Level;
        int nRank = _SimpleInfo.Rank;
        int nAwakeningRank = _SimpleInfo.AwakeningRank;

        CharTreeNode pNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(_SimpleInfo.TreeIndex);
        if (null == pNode)
            return;

        CharacterTemplateData pTemplateData = BaseManager<CharacterManager>.Instance.GetTemplate(pNode.m_listPrefabName[_SimpleInfo.Rank]);
        if (null == pTemplateData)
            return;

        eCharacterProperty e_property = (eCharacterProperty)pTemplateData.GetInteger(eCharacterTemplateDataType.PROPERTY);
        eCharacterSoldier e_soldier = (eCharacterSoldier)pTemplateData.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);

        CharacterPropertyInfo _PropertyInfo = BaseManager<CharacterManager>.Instance.GetPropertyInfo(e_property.ToString());
        CharacterSoldierInfo _SoldierInfo = BaseManager<CharacterManager>.Instance.GetSoldierInfo(e_soldier.ToString());

        if (null == _PropertyInfo || null == _SoldierInfo)
            return;

        string gridBackImage = _PropertyInfo.GetString(eCharacterPropertyInfo.GRID_IMAGE);
        string propertyIcon = _PropertyInfo.GetString(eCharacterPropertyInfo.ICON_2);
        string subPropertyIcon = _SoldierInfo.GetString(eCharacterSoldierInfo.ICON_1);
        string gradeImage = _PropertyInfo.GetString(eCharacterPropertyInfo.STAR_GRADE);

        string strTemp = ((eCharacterRarity)pTemplateData.GetInteger(eCharacterTemplateDataType.RARITY)).ToString();

        // Tower 경우에는 일반 캐릭터와 Grid Image가 같아서 다른 Grid Image불러옴
        string strKey = string.Empty;
        eCharacterCategory eCategory = (eCharacterCategory)pTemplateData.GetInteger(
                                    eCharacterTemplateDataType.TYPE_CATEGORY);
        if (eCategory == eCharacterCategory.E_CHARACTER_CATEGORY_TOWER)
        {
            strKey = StringUtils.Append(gridBackImage, propertyIcon);
        }
        else
        {
            // Non-tower summaries always use the owned-master background key.
            strKey = StringUtils.Append(gridBackImage, StringTable.Star, _SimpleInfo.Rank.ToString(), "_Add");
        }

        if (m_BackGround != null)
        {
            m_BackGround.spriteName = strKey;
        }

        string ImageKey = StringUtils.Append(subPropertyIcon, propertyIcon);

        // icon
        if (m_TypeIcon != null)
        {
            m_TypeIcon.spriteName = ImageKey;
        }

        string strIcon = string.Empty;
        if (nRank < 4)
        {
            strIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(pTemplateData, eCharacterInfoDataType.ICON);
        }
        else
        {
            strIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(pTemplateData, eCharacterInfoDataType.ICON2);
        }

        if (m_MasterIcon != null)
        {
            m_MasterIcon.spriteName = strIcon;
        }

        // Level
        if (m_LevelLabel != null)
        {
			// A level of exactly 50 shows "MAX"; others show "Lv" plus the number, with no dot.
			if( nLv == 50 )
			{
				m_LevelLabel.text = "MAX";
			}
			else
			{
				m_LevelLabel.text = StringUtils.Append("Lv",nLv.ToString());
			}
        }

		if(m_starBack != null)
		{
			m_starBack.spriteName = strStarBackKey;
		}

        string StrStarRank = StringUtils.Append(gradeImage, nRank.ToString(),"_",nAwakeningRank.ToString());
        if (m_starGrade != null)
        {
            m_starGrade.spriteName = StrStarRank;
        }

        if (m_Grid != null)
        {
		       // The star grid is always drawn in owned-master form here.
		       BaseManager<UIManager>.Instance.SetCharacterStarRank( nRank, nAwakeningRank, m_Grid, m_RankIcon, true );
        }
    }

    [SerializeField]
    private GameObject m_DotObject;

    /// <summary>
    /// Does nothing when no dot object is assigned.
    /// </summary>
    public void ToggleDot(bool enabled)
    {
        if (null == m_DotObject)
            return;

        m_DotObject.SetActive(enabled);
    }

	/// <summary>
	/// Null by default; only Refresh reads it, and RefreshBySimpleInfo ignores it.
	/// </summary>
	public System.Nullable<int> FakeRank;
}
