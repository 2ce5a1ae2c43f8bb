/*
 * Holds the inspector references for an item information panel: stat, skill, set and special
 * handlers, a grid cell for the item itself, an experience display, popup prefabs and lock
 * markers, plus private fields for the character, the item and a second item to compare against.
 */
using UnityEngine;

public class UI_Troop_SelectItemInfo_EventHandler : CacheObject
{
    [SerializeField] private UI_Hero_ItemStat_EventHandler  m_MainStatEventHandler;
    [SerializeField] private UI_Hero_ItemStat_EventHandler[] m_arrSubStatEventHandler;
    [SerializeField] private UI_Hero_ItemStat_EventHandler[] m_arrRankStatEventHandler;

    [SerializeField] private UI_Hero_ItemStat_EventHandler  m_CompareStatEventHandler;
    /// <summary>
    /// The compare fields mirror the main item's single stat handler and two handler arrays, one
    /// for one.
    /// </summary>
    [SerializeField] private UI_Hero_ItemStat_EventHandler[] m_arrCompareStatEventHandler;
    [SerializeField] private UI_Hero_ItemStat_EventHandler[] m_arrCompareRankStatEventHandler;

    [SerializeField] private UI_Hero_ItemSkill_EventHandler[] m_arrItemSkillEventHandler;

    [SerializeField] private UI_Hero_ItemSet_EventHandler   m_ItemSetEventHandler;

    [SerializeField] private UI_Hero_ItemSpecial_EventHandler[] m_arrItemSpecialEventHandler;

    /// <summary>
    /// A UI_Troop_Equipment_GridItem, so its Refresh blanks and redraws the icon, rank, enhance and
    /// level badges for the item it holds.
    /// </summary>
    [SerializeField] private UI_Troop_Equipment_GridItem    m_EquipItemInfo;
    [SerializeField] private UISprite   m_ItemExpSprite;
    [SerializeField] private UILabel    m_ItemExpLabel;

    [SerializeField] private GameObject m_prefabOptionChangePopup;
    [SerializeField] private GameObject m_prefabRankOptionChangePopup;

    [SerializeField] private GameObject m_prefabEnhancePopup;

    [SerializeField] private GameObject m_prefabSellPopup;
    [SerializeField] private GameObject m_prefabSellMaterialPopup;
    [SerializeField] private GameObject m_prefabResolutionPopup;

    [SerializeField] private GameObject m_prefabLevelUpPopup;

    [SerializeField] private GameObject m_prefabRankUpPopup;

    [SerializeField] private GameObject m_LockObject;       // 아이템 잠금처리
    [SerializeField] private GameObject m_LockObjectMini;   // 아이템 잠금처리(미니버전)

    private CharacterInstanceData   m_CharacterInstanceData;
    private ItemInstanceInfo        m_ItemInstanceInfo;

    private ItemInstanceInfo        m_CompareItemInstanceInfo;
}
