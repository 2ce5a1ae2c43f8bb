/*
 * Shows a character's evolution result: setting CHARACTER_INSTANCE_DATA refreshes the icon, the
 * rank sprite, the name and rank label, and one of two objects chosen by whether the name ends in
 * a batchim. A timer restarts each time the object is enabled and holds off OnClickClose until
 * m_WaitTime seconds have passed.
 */
using System.Text;
using UnityEngine;

public class TroopDetail_Evolution_Effect_EventHandler : CacheObject
{
    #region Members
    [SerializeField] Animator m_Animator = null;

    [SerializeField] UISprite m_MasterIcon = null;
    [SerializeField] UISprite m_RankIcon   = null;

    [SerializeField] UILabel m_MasterName = null;
    [SerializeField] UILabel m_RankLabel  = null;

    [SerializeField] GameObject m_HasBatchim = null;
    [SerializeField] GameObject m_NoBatchim = null;

    [SerializeField] float m_WaitTime = 1.0f;

    /// <summary>
    /// Seconds since OnEnable, summed from Time.smoothDeltaTime in Update.
    /// </summary>
    float m_fElaspedTime                         = 0.0f;
    CharacterInstanceData m_CharacterInstanceData = null;
    #endregion

    #region Properties
    public CharacterInstanceData CHARACTER_INSTANCE_DATA
    {
        get { return m_CharacterInstanceData; }
        // The setter refreshes every visual at once, so assigning the same instance again redraws
        // it.
        set { m_CharacterInstanceData = value; Refresh(); }
    }
    #endregion

    #region Mono behaviours
    void OnEnable()
    {
        m_fElaspedTime = 0.0f;
    }

    void Update()
    {
        m_fElaspedTime += Time.smoothDeltaTime;
    }
    #endregion

    #region LOGIC
    /// <summary>
    /// Stops with no visual changed if the instance is null, or if the property or soldier info for
    /// the template's enum values is missing.
    /// </summary>
    void Refresh()
    {
        if (m_CharacterInstanceData == null) return;
        CharacterTemplateData characterTemplate = m_CharacterInstanceData.CharacterTemplate;
        eCharacterProperty enumCharacterType = (eCharacterProperty)characterTemplate.GetInteger(eCharacterTemplateDataType.PROPERTY);
        eCharacterSoldier enumSoldierType = (eCharacterSoldier)characterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);

        CharacterPropertyInfo propertyInfo = BaseManager<CharacterManager>.Instance.GetPropertyInfo(enumCharacterType.ToString());
        CharacterSoldierInfo soldierInfo = BaseManager<CharacterManager>.Instance.GetSoldierInfo(enumSoldierType.ToString());

        if (propertyInfo == null || soldierInfo == null)
        {
            return;
        }
        string strStarGrade = propertyInfo.GetString(eCharacterPropertyInfo.STAR_GRADE);

        string iconimgName = "";
        BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterTemplate, eCharacterInfoDataType.ICON);

        // The icon depends on rank: rank 3 uses ICON and rank 4 or above uses ICON2.
        if (m_CharacterInstanceData.Rank < 4)
        {
            iconimgName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterTemplate, eCharacterInfoDataType.ICON);
        }
        else
        {
            iconimgName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterTemplate, eCharacterInfoDataType.ICON2);
        }

        if (m_MasterIcon != null)
        {
            m_MasterIcon.spriteName = iconimgName;
        }

        // The rank sprite name is built from the property's STAR_GRADE string, the rank, "_" and
        // the awakening rank, appended in that order.
        string strRank = StringUtils.Append(strStarGrade, m_CharacterInstanceData.Rank.ToString(), "_", m_CharacterInstanceData.AwakeningRank.ToString());

        if (m_RankIcon != null)
        {
            m_RankIcon.spriteName = strRank;
        }

        // Both batchim objects are hidden first, so exactly one is shown when IsEndBatchim returns
        // true or false. A null result leaves both hidden.
        if (m_HasBatchim != null) m_HasBatchim.SetActive(false);
        if (m_NoBatchim != null) m_NoBatchim.SetActive(false);

        if (m_MasterName != null)
        {
            m_MasterName.text = BaseManager<StringTable>.Instance.GetString(
                BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterTemplate, eCharacterInfoDataType.NAME));
            
            bool? isEndBatchim = HavanaGlobal.IsEndBatchim(m_MasterName.text);
            if (isEndBatchim == true)
            {
                if (m_HasBatchim != null) m_HasBatchim.SetActive(true);
            }
            else if (isEndBatchim == false)
            {
                if (m_NoBatchim != null) m_NoBatchim.SetActive(true);
            }
        }

        if (m_RankLabel != null)
        {
            m_RankLabel.text = m_CharacterInstanceData.Rank.ToString();
        }
    }
    #endregion

    #region UI CALLBACK FUNC
    public void OnClickClose()
    {
        // Clicks are ignored until m_WaitTime has passed since the object was enabled (the default
        // is 1 second).
        if (m_fElaspedTime < m_WaitTime) return;

    }
    #endregion

}
