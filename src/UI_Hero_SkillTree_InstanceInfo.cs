/*
 * Drives one node of the hero skill tree: its icon, level text, lock overlay, selection check and
 * the arrow that links it to its parent node. A page sets SKILL_TREE_TEMPLATE,
 * SKILL_TREE_INSTANCE, OWNER and PARENT_PAGE and then calls Refresh, which resets every widget
 * through _Init and rebuilds it from the skill table, the user's saved skill tree data and the
 * condition manager. Refresh also sets LOCKED, COLOR_MODE and CONDITION_DATA for others to read.
 * Clicks go back to the parent page through OnClickSkill, and SELECT_SKILL_TREE redraws only the
 * check mark.
 */
using UnityEngine;

public class UI_Hero_SkillTree_InstanceInfo : CacheObject
{
    public stConditionData CONDITION_DATA
    {
        get { return m_conditionData; }
    }

    [SerializeField]
    private UISprite m_SkillIconSprite;
    [SerializeField]
    private UILabel m_skillLevelLabel;
    [SerializeField]
    private GameObject m_SelectCheckObject;
    [SerializeField]
    private GameObject m_DisableObject;
    [SerializeField]
    private GameObject m_EnableArrowObject;
    /// <summary>
    /// Not serialized; fetched from m_EnableArrowObject on first use in Refresh and then cached.
    /// </summary>
    private UISprite m_ArrowFillSprite;
    [SerializeField]
    private GameObject m_DisableArrowObject;
    [SerializeField]
    private GameObject m_LockObject;
    [SerializeField]
    private UILabel m_ConditionLevelLabel;

    /// <summary>
    /// Starts locked; Refresh sets it only after the skill data lookup succeeds, so an earlier
    /// return keeps the value from the last full refresh.
    /// </summary>
    private bool isLocked = true;
    /// <summary>
    /// Stored only when the first required condition fails; otherwise it keeps whatever was stored
    /// before.
    /// </summary>
    private stConditionData m_conditionData;

    private SkillTreeInstance m_treeInstance;
    public SkillTreeInstance SKILL_TREE_INSTANCE
    {
        get { return m_treeInstance; }
        set { m_treeInstance = value; }
    }

    private SkillTreeTemplate m_treeTemplate;
    public SkillTreeTemplate SKILL_TREE_TEMPLATE
    {
        get { return m_treeTemplate; }
        set { m_treeTemplate = value; }
    }

    /// <summary>
    /// Like isLocked, changed only by a Refresh that gets past the skill data lookup.
    /// </summary>
    private eSkillIconAtlasType m_Atlas = eSkillIconAtlasType.GRAYSCALE;

    public eSkillIconAtlasType COLOR_MODE
    {
        get { return m_Atlas; }
    }

    private CharacterInstanceData m_ownerInstanceData;
    public CharacterInstanceData OWNER
    {
        get { return m_ownerInstanceData; }
        set { m_ownerInstanceData = value; }
    }

    private bool m_bSelect;
    [SerializeField]
    private UI_Hero_SkillTree_BasePage m_ParentPage;
    public UI_Hero_SkillTree_BasePage PARENT_PAGE
    {
        get { return m_ParentPage; }
        set { m_ParentPage = value; }
    }

    /// <summary>
    /// Whether the parent node has reached the level this node requires; stays true when there is
    /// no owner or no parent ID.
    /// </summary>
    private bool m_bEnable;
    public bool SELECT_SKILL_TREE
    {
        get
        {
            return m_bSelect;
        }
        set
        {
            // Setting the flag redraws just the check mark, not the rest of the node.
            m_bSelect = value;

            _RefreshSelect();
        }
    }

    public bool LOCKED
    {
        get { return isLocked; }
    }

    private void _Init()
    {
        if (m_SkillIconSprite != null)
        {
            m_SkillIconSprite.spriteName = null;
        }

        if (m_skillLevelLabel != null)
        {
            m_skillLevelLabel.text = string.Empty;
        }

        if (m_SelectCheckObject != null)
        {
            m_SelectCheckObject.SetActive(false);
        }

        if (m_DisableObject != null)
        {
            m_DisableObject.SetActive(true);
        }

        if (m_EnableArrowObject != null)
        {
            m_EnableArrowObject.SetActive(false);
        }

        if (m_DisableArrowObject != null)
        {
            m_DisableArrowObject.SetActive(true);
        }

        if (m_LockObject != null)
        {
            m_LockObject.SetActive(true);
        }

        if (m_ConditionLevelLabel != null)
        {
            // Placeholder text; a failing condition overwrites it below with the required level.
            m_ConditionLevelLabel.text = StringUtils.Append("LV.00");
        }
    }

    public void Refresh()
    {
        _Init();
        // _Init hides the check mark, so the current selection is reapplied straight away, before
        // any early return.
        _RefreshSelect();

        // Without a template the node stays in its reset look: disabled overlay and arrow, lock
        // shown and no icon.
        if (SKILL_TREE_TEMPLATE == null)
        {
            return;
        }

        int skillLevel = 0;
        if (SKILL_TREE_INSTANCE != null)
        {
            skillLevel = SKILL_TREE_INSTANCE.SKILL_LEVEL;
        }

        SkillDataSet skillDataSet;
        if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(SKILL_TREE_TEMPLATE.SKILL_DATA_ID, out skillDataSet) == false)
        {
            return;
        }

        stSkillTreeTemplateData treeNextData;
        // Row data looked up with the node's current level; it supplies the parent level this node
        // needs and the conditions checked below.
        SKILL_TREE_TEMPLATE.GetSkillTreeTemplateData(skillLevel, out treeNextData);

        m_bEnable = true;
        float fillAmount = 0f;
        // Checks the parent node in the user's saved skill tree for this character. The fill shows
        // progress toward the needed parent level: parent at 3 with 5 needed gives 3 / 5 = 0.6 and
        // a disabled node; at 5 or more the fill is 1 and the node is enabled. With no owner or no
        // parent ID the node stays enabled and the fill stays 0.
        if (OWNER != null && SKILL_TREE_TEMPLATE.PARENT_SKILL_DATA_ID != 0)
        {
            SkillTreeInstance parantTreeInstance = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreeData(OWNER.UUID, SKILL_TREE_TEMPLATE.PARENT_SKILL_DATA_ID);
            if (parantTreeInstance == null || parantTreeInstance.SKILL_LEVEL < treeNextData.CON_PARENT_TREE_DATA_LEVEL)
            {
                m_bEnable = false;

                if (parantTreeInstance == null)
                {
                    fillAmount = 0f;
                }
                else
                {
                    fillAmount = parantTreeInstance.SKILL_LEVEL / (float)treeNextData.CON_PARENT_TREE_DATA_LEVEL;
                }
            }
            else
            {
                fillAmount = 1f;
            }
        }

        if (m_DisableObject != null)
        {
            m_DisableObject.SetActive(m_bEnable == false);
        }
        if (m_EnableArrowObject != null)
        {
            // The enable arrow is always shown and carries the fill; the disable arrow is shown
            // alongside it only when the parent requirement is not met.
            m_EnableArrowObject.SetActive(true);
            if (m_ArrowFillSprite == null)
            {
                m_ArrowFillSprite = m_EnableArrowObject.GetComponent<UISprite>();
            }

            if (m_ArrowFillSprite != null)
            {
                m_ArrowFillSprite.fillAmount = fillAmount;
            }
        }
        if (m_DisableArrowObject != null)
        {
            m_DisableArrowObject.SetActive(m_bEnable == false);
        }

        if (m_skillLevelLabel != null)
        {
            // NGUI colour tags: "[73ff3c]" colours the level when the event handler reports this
            // skill as modified, and "[-]" ends a colour. Level 3 of 10 unmodified gives "[-]3[-]
            // / 10".
            string prefix = "[-]";
            if (PARENT_PAGE != null && PARENT_PAGE.EVENT_HANDLER != null && PARENT_PAGE.EVENT_HANDLER.wasModified(SKILL_TREE_TEMPLATE.SKILL_DATA_ID))
            {
                prefix = "[73ff3c]";
            }
            m_skillLevelLabel.text = StringUtils.Append(prefix, skillLevel.ToString(), "[-] / ", SKILL_TREE_TEMPLATE.MAX_LEVEL.ToString());
        }

        int[] conds = treeNextData.ARR_REQUIRE_CONDITION;
        // Only the first required condition is checked. When it passes, the node unlocks and is
        // grey at level 0 and coloured above it; when it fails, the node locks and shows the
        // condition's level in two digits, such as "LV 07".
        if (conds != null && conds.Length > 0)
        {
            bool check = BaseManager<ConditionManager>.Instance.CheckCondition(conds[0], null, 0);
            if (check == true)
            {
                isLocked = false;
                if (m_LockObject != null)
                {
                    m_LockObject.SetActive(false);
                }
                if (skillLevel == 0)
                {
                    m_Atlas = eSkillIconAtlasType.GRAYSCALE;
                }
                else
                {
                    m_Atlas = eSkillIconAtlasType.COLORED;
                }
            }
            else
            {
                isLocked = true;
                m_conditionData = BaseManager<ConditionManager>.Instance.GetConditionData(conds[0]);
                if (m_LockObject != null)
                {
                    m_LockObject.SetActive(true);
                }
                if (m_ConditionLevelLabel != null)
                {
                    m_ConditionLevelLabel.text = StringUtils.Append("LV ", m_conditionData.nConLevel.ToString("00"));
                }
                m_Atlas = eSkillIconAtlasType.GRAYSCALE;
            }
        }
        else
        {
            // A node with no conditions is unlocked and coloured even at level 0.
            isLocked = false;
            if (m_LockObject != null)
            {
                m_LockObject.SetActive(false);
            }
            m_Atlas = eSkillIconAtlasType.COLORED;
        }

        string icon = skillDataSet.ICON;
        if (m_SkillIconSprite != null)
        {
            m_SkillIconSprite.spriteName = icon;
            // The atlas is swapped only when the parent page has an event handler holding that
            // atlas; otherwise the sprite keeps its current atlas.
            if (PARENT_PAGE != null && PARENT_PAGE.EVENT_HANDLER != null)
            {
                switch (m_Atlas)
                {
                    case eSkillIconAtlasType.COLORED:
                        if (PARENT_PAGE.EVENT_HANDLER.COLOR_ICON_ATLAS != null)
                        {
                            m_SkillIconSprite.atlas = PARENT_PAGE.EVENT_HANDLER.COLOR_ICON_ATLAS;
                        }
                        break;
                    case eSkillIconAtlasType.GRAYSCALE:
                        if (PARENT_PAGE.EVENT_HANDLER.GRAYSCALE_ICON_ATLAS != null)
                        {
                            m_SkillIconSprite.atlas = PARENT_PAGE.EVENT_HANDLER.GRAYSCALE_ICON_ATLAS;
                        }
                        break;
                }
            }
        }
    }

    private void _RefreshSelect()
    {
        if (m_SelectCheckObject == null)
        {
            return;
        }

        m_SelectCheckObject.SetActive(SELECT_SKILL_TREE);
    }

    public void OnClickSkill()
    {
        if (PARENT_PAGE == null)
        {
            return;
        }

        // The page decides the selection; PassivePage's override sets SELECT_SKILL_TREE on each
        // node. A node with no page ignores the click.
        PARENT_PAGE.RefreshSelect(this);
    }
}
