/*
 * Holds one item's static table data as settable properties and list fields, and decides whether a
 * character class may use the item. Most members are plain storage filled by whoever builds the
 * template. ClassCheck is the only logic: it maps the class to a restriction category through
 * HavanaGlobal and compares that with RestrictCategory. It is virtual so subclasses such as the
 * costume template can try their own mapping before falling back to it.
 */
using System;
using System.Collections.Generic;


public class BaseItemTemplate
{
    public int ItemInfoID { get; set; }
    /// <summary>
    /// Starts as an empty list, so ITEM_GROUP_ID yields null only if a caller assigns null through
    /// the setter, which replaces the list reference outright.
    /// </summary>
    private List<string> m_listItemGroupId = new List<string>();

    public List<string> ITEM_GROUP_ID
    {
        get { return m_listItemGroupId; }
        set { m_listItemGroupId = value; }
    }
    public int ItemTemplateID { get; set; }
    public int ItemResourceID { get; set; }
    public eItemTypeData ItemType { get; set; }     //아이템 대분류
    public eItemSubTypeData ItemSubType { get; set; }   //아이템 중분류
    public eItemDeleteType ItemDeleteType { get; set; } //펫이나 장비 아이템 삭제처리시 원복처리 타입
    public int ItemRank { get; set; }   //장비 아이템 등급 - > 전체 등급에서 사용
    public int ItemLevel { get; set; }  //장비 아이템 강화 레벨
    public int MaxCount { get; set; }
    public string ResolutionID { get; set; }
    public int ResolutionCount { get; set; }
    public int PostType { get; set; }
    public string SetID { get; set; }
    public int ResolutionPriceID { get; set; }  //분해 가격
    public int ResolutionPriceCount { get; set; }   //분해 가격 갯수
    public int Exp { get; set; }
    public float ExpFactor { get; set; }
    public string LevelUpTableID { get; set; }
    public string EnhanceID { get; set; }
    public int EnhanceCost { get; set; }    //강화 가격
    public int RankupNextItem { get; set; }
    public int RankupRequireWealthID { get; set; }//진급 가격
    public int RankupRequireWealthCost { get; set; }    //진급 가격갯수
    private List<int> m_listMasterEquipRankupRequireItemID = new List<int>();
    private List<int> m_listMasterEquipRankupRequireItemCount = new List<int>();
    /// <summary>
    /// Getter-only, so callers cannot swap the list and must fill or read this same instance in
    /// place. The same holds for the count list below and for the enhance, shortcut and class
    /// lists.
    /// </summary>
    public List<int> ListRankupRequireItemID
    {
        get { return m_listMasterEquipRankupRequireItemID; }
    }
    public List<int> ListRankupRequireItemCount
    {
        get { return m_listMasterEquipRankupRequireItemCount; }
    }

    public int Master_Type { get; set; }
    public eItemSubTypeData RankupRequireItemType { get; set; }//진급 아이템 타입
    public int RankupRequireItemRank { get; set; }  //진급 아이템 등급
    public int RankupRequireItemCount { get; set; }    //진급 아이템 갯수
    public string ItemEnhanceID { get; set; }
    public int MAX_ENHANCE { get; set; }    //Max 강화 횟수
    public int OptionCount { get; set; }
    private List<string> m_listEnhanceRequireItemID = new List<string>();
    public List<string> REINFORCE_REQUIRE_ITEM_ID
    {
        get { return m_listEnhanceRequireItemID; }
    }

    private List<string> m_listShortCutDataID = new List<string>();
    public List<string> SHORTCUT_DATA_ID
    {
        get { return m_listShortCutDataID; }
    }

    public int SellPrice { get; set; }  //판매가
    public int LEVELUP_COST { get; set; }   //레벨업 시 필요한 골드
    public eItemRestrictCategory RestrictCategory { get; set; } //착용 불가 등급
    private List<int> m_listClass = new List<int>();    //착용 가능한 클래스 리스트

    public List<int> UsableClassList
    {
        get
        {
            return m_listClass;
        }
    }

    public int STACK_TYPE { get; set; }
    public string AssetBundleName { get; set; }
    public float ConversionRatio { get; set; }

    public int InitialEnhance { get; set; }
    public int InitialLevel { get; set; }

    public int CATALOGUE_ID { get; set; }
    public string BOOSTER_ID { get; set; }
    public string DROP_MAX_LEVEL { get; set; }

    List<int> m_itemBenefitList = new List<int>();

    /// <summary>
    /// Unlike the getter-only lists, this one can be replaced wholesale through its setter.
    /// </summary>
    public List<int> ItemBenefitList
    {
        get { return m_itemBenefitList; }
        set { m_itemBenefitList = value; }
    }

    public eItemDurationType ItemDurationType { get; set; }
    public int ItemDurationTime { get; set; }

    /// <summary>
    /// With bExclusive false, the four COMMON_ categories and ONLY_MASTER accept every class. Any
    /// other category, and every exclusive check, needs the class's mapped category to equal
    /// RestrictCategory, and a class with no mapping fails. Example: a COMMON_RUNE item returns
    /// true when bExclusive is false, but when it is true the item passes only if the class maps to
    /// COMMON_RUNE.
    /// </summary>
    public virtual bool ClassCheck(eCharacterClass characterClass, bool bExclusive = false) //private 이면 안됨. override 해야하니까 ;ㅅ;
    {
        eItemRestrictCategory? eRestrictCategory = HavanaGlobal.ConvertClassRestrict(characterClass);

        if (!bExclusive)
        {
            switch (RestrictCategory)
            {
                case eItemRestrictCategory.COMMON_MATERIAL:
                case eItemRestrictCategory.COMMON_ACCESSORY:
                case eItemRestrictCategory.COMMON_RUNE:
                case eItemRestrictCategory.COMMON_WEALTH:
                    return true;
                default:
                    break;
            }

            if(RestrictCategory == eItemRestrictCategory.ONLY_MASTER)
            {
                return true;
            }
        }

        // Restrict 가 없으면 false
        if (!eRestrictCategory.HasValue)
            return false;

        return (RestrictCategory == eRestrictCategory.Value);
    }

    /// <summary>
    /// Static, so every template and every subclass draws from the same System.Random sequence
    /// rather than seeding its own.
    /// </summary>
    protected static System.Random s_Random = new System.Random();
}
