/*
 * Keeps one player's item inventory in two indexes: every item instance by UUID, and the same
 * instances grouped by restriction category in ItemCategoryContainer objects. Each container holds
 * per-template lists and enforces a slot limit counted in instances, not quantities. Adds by
 * template fill partial stacks or create new instances, and AddItem registers each instance in
 * both indexes. Count decreases and removals run the other way through _RemoveItem, which also
 * reapplies item benefits. Slot limits come from ItemManager restrict info and can be raised
 * together across shared categories. Items with an expiry time are tracked separately for
 * ProcessRemoveExpiredItem, and CHANGE_DATA is set whenever stored data changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;

////////////////////////////////////////////////////////////////////////
[Serializable]
public class ItemCategoryContainer
{
    /// <summary>
    /// Fallback limits used when ItemManager has no restrict info for a category: GetMinSlot falls
    /// back to DEFAULT_INVENTORY and GetMaxSlot to MAX_INVENTORY, so such a category starts at 40
    /// and can never move.
    /// </summary>
    public const int DEFAULT_INVENTORY = 40;
    public const int MAX_INVENTORY = 40;

    [SerializeField]
    private eItemRestrictCategory m_Category;

    [SerializeField]
    private int m_LimitCount;

    /// <summary>
    /// Items of this category grouped by template ID; each list holds separate instances (stacks)
    /// of one template. Read it through DicItemListByTID, which builds a new empty map after
    /// ClearData has set this to null.
    /// </summary>
    [SerializeField]
    private Dictionary<int, List<ItemInstanceInfo>> m_dicItemListByTID = new Dictionary<int, List<ItemInstanceInfo>>(); 
    private Dictionary<int, List<ItemInstanceInfo>> DicItemListByTID
    {
        get
        {
            if (m_dicItemListByTID == null)
                m_dicItemListByTID = new Dictionary<int, List<ItemInstanceInfo>>();

            return m_dicItemListByTID;
        }
    }

    /// <summary>
    /// The starting limit is the category's InitialSlot, or 40 when no restrict info exists.
    /// </summary>
    public ItemCategoryContainer(eItemRestrictCategory eCategory)
    {
        m_Category = eCategory;
        m_LimitCount = GetMinSlot(eCategory);
    }

    /// <summary>
    /// A category listed in InfiniteSlotCategories has no slot limit; Limit then reports
    /// int.MaxValue and SetLimit refuses any change.
    /// </summary>
    public static bool JudgeInfiniteSlot(eItemRestrictCategory eCategory)
    {
        return BaseManager<ItemManager>.Instance.InfiniteSlotCategories.Contains(eCategory);
    }

    /// <summary>
    /// Example: restrict info with InitialSlot 20 gives 20; a category without restrict info gives
    /// 40.
    /// </summary>
    public static int GetMinSlot(eItemRestrictCategory eCategory)
    {
        int retSlot = DEFAULT_INVENTORY;

        stItemRestrictInfo tempInfo;
        if (BaseManager<ItemManager>.Instance.TryGetRestrictInfo(eCategory, out tempInfo))
        {
            retSlot = tempInfo.InitialSlot;
        }
        return retSlot;
    }

    public static int GetMaxSlot(eItemRestrictCategory eCategory)
    {
        int retSlot = MAX_INVENTORY;

        stItemRestrictInfo tempInfo;
        if (BaseManager<ItemManager>.Instance.TryGetRestrictInfo(eCategory, out tempInfo))
        {
            retSlot = tempInfo.MaximumSlot;
        }
        return retSlot;
    }

    /// <summary>
    /// Calls ClearData on every held instance, empties each list and then drops the map itself; the
    /// property getter creates a fresh empty map on the next access, so the container stays usable.
    /// </summary>
    public void ClearData()
    {
        if(m_dicItemListByTID != null)
        {
            foreach (List<ItemInstanceInfo> itemList in m_dicItemListByTID.Values)
            {
                if (itemList == null)
                    continue;

                for (int i = 0; i < itemList.Count; ++i)
                {
                    itemList[i].ClearData();
                }

                itemList.Clear();
            }

            m_dicItemListByTID.Clear();
            m_dicItemListByTID = null;
        }
    }

    public eItemRestrictCategory Category
    {
        get { return m_Category; }
    }

    /// <summary>
    /// Infinite categories report int.MaxValue regardless of m_LimitCount, so a remaining-slot
    /// figure computed from Limit minus Count is very large for them.
    /// </summary>
    public int Limit
    {
        get
        {
            if (ItemCategoryContainer.JudgeInfiniteSlot(Category) == true
                )
            {
                return int.MaxValue;
            }

            return m_LimitCount;
        }
    }

    /// <summary>
    /// Counts instances, not stack quantities: one stack holding 99 takes one slot.
    /// </summary>
    public int Count
    {
        get
        {
            int itemCount = 0;
            foreach (List<ItemInstanceInfo> Output in DicItemListByTID.Values)
            {
                if (Output != null)
                    itemCount += Output.Count;
            }
            return itemCount;
        }
    }

    public void Clear()
    {
        DicItemListByTID.Clear();
    }

    /// <summary>
    /// addCount is the number of new instances wanted. Example: Limit 40 and Count 38; addCount 3
    /// gives 41 &gt; 40 and returns false, addCount 2 fits.
    /// </summary>
    public bool EnoughSpace(int addCount = 1)
    {
        if (Limit < 0)
            return true;

        if (Count + addCount > Limit) return false;

        return true;
    }

    /// <summary>
    /// Refused outright for infinite categories; otherwise the number is applied only when
    /// IsAble_SetLimit accepts it.
    /// </summary>
    public bool SetLimit(int setNumber)
    {
        if (Limit == int.MaxValue)
            return false;

        if (IsAble_SetLimit(setNumber))
        {
            m_LimitCount = setNumber;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Example: 12 items held, category min 10 and max 30. A value of 25 is accepted, 11 is refused
    /// because the 12 items would not fit, and 35 is refused as above the maximum.
    /// </summary>
    public bool IsAble_SetLimit(int setNumber)
    {
        // 강제로 제거할 수는 없다.
        if (Count > setNumber)
            return false;

        if (setNumber < GetMinSlot(Category) || setNumber > GetMaxSlot(Category))
            return false;

        return true;
    }

    /// <summary>
    /// Refuses null items, items whose template belongs to another category, adds beyond the limit,
    /// and an item already present in its template's list. The list for a new template ID is
    /// created on first add.
    /// </summary>
    public bool AddItem(ItemInstanceInfo itemInfo)
    {
        if (itemInfo == null || itemInfo.Template == null || Category != itemInfo.Template.RestrictCategory)
        {
            return false;
        }

        if (EnoughSpace(1) == false)
        {
            return false;
        }

        List<ItemInstanceInfo> itemList = null;
        if (DicItemListByTID.TryGetValue(itemInfo.TemplateID, out itemList) == false)
        {
            itemList = new List<ItemInstanceInfo>();

            DicItemListByTID.Add(itemInfo.TemplateID, itemList);
        }

        if (itemList.Contains(itemInfo))
        {
            return false;
        }

        itemList.Add(itemInfo);

        return true;
    }

    /// <summary>
    /// Only the list for the item's template ID is searched; a list emptied this way stays in the
    /// map with no entries.
    /// </summary>
    public bool RemoveItem(ItemInstanceInfo itemInfo)
    {
        if (itemInfo == null)
        {
            return false;
        }

        List<ItemInstanceInfo> itemList = null;
        if (DicItemListByTID.TryGetValue(itemInfo.TemplateID, out itemList))
        {
            return itemList.Remove(itemInfo);
        }

        return false;
    }

    /// <summary>
    /// Returns the live list, not a copy, or null when the template was never added; a caller
    /// removing items while looping over it has to copy it first.
    /// </summary>
    public List<ItemInstanceInfo> GetItemAll(int templateId)
    {
        List<ItemInstanceInfo> itemList = null;
        DicItemListByTID.TryGetValue(templateId, out itemList);
        return itemList;
    }

    /// <summary>
    /// Flattens the per-template lists lazily, so the sequence reflects the map at the time it is
    /// enumerated.
    /// </summary>
    public IEnumerable<ItemInstanceInfo> GetItemAll()
    {
        return DicItemListByTID.SelectMany(pair => pair.Value);
    }
}



////////////////////////////////////////////////////////////////////////////
[Serializable]
public class ItemInstance : BaseInstanceManager
{
    override public eInstanceManagerType MANAGER_TYPE { get { return eInstanceManagerType.ITEM; } }

    /*
     * 이 객체로 관리되는 아이템을 uuid로 검색하기 위한 dictionary.
     */
    [SerializeField]
    private Dictionary<string, ItemInstanceInfo> m_dicItemByUUID = new Dictionary<string, ItemInstanceInfo>();

    /// <summary>
    /// One container per restriction category, created on first request by GetCategoryContainer.
    /// </summary>
    [SerializeField]
    private Dictionary<eItemRestrictCategory, ItemCategoryContainer> m_dicCategoryContainer = new Dictionary<eItemRestrictCategory, ItemCategoryContainer>();

    /*
     * 해당 유저가 착용한 아이템 객체 목록. 
     * (서버단에서는 참조 하지 않는다.) 서버단에서 아이템 착용은 itemBag에 지정되는 것으로 이루어 진다.
     * ex) 유저가 A 무기를 착용한다 (클라->GM) -> 서버에서는 A 무기가 통과 -> 해당 아이템 착용한 아이템 객체 목록에 A 무기가 추가 됨 (서버단에서 참조 하지 않는다.!!)
     */
    [NonSerialized]
    private Dictionary<string, ItemInstanceInfo> m_dicEquipItemByUUID = new Dictionary<string, ItemInstanceInfo>();
    
    /*
     * 소멸일시 있는 아이템으로 관리되는 아이템 목록을 보관하기 위한 list.
     */
    [NonSerialized]
    private Dictionary<string, ItemInstanceInfo> m_dicExpiredHasItem = new Dictionary<string, ItemInstanceInfo>();

    public ItemInstance()
    {
    }

    /// <summary>
    /// Clears the items reachable from the UUID map, then has each container clear its own lists,
    /// and finally sets both maps to null.
    /// </summary>
    public override void ClearData()
    {
        //실체가 있는 대상 찾아서 제거해 준다.
        if (m_dicItemByUUID != null)
        {
            var itEnum = m_dicItemByUUID.GetEnumerator();
            while (itEnum.MoveNext())
            {
                itEnum.Current.Value.ClearData();
            }
            m_dicItemByUUID.Clear();
            m_dicItemByUUID = null;
        }

        if (m_dicCategoryContainer != null)
        {
            var itEnum = m_dicCategoryContainer.GetEnumerator();
            while (itEnum.MoveNext())
            {
                itEnum.Current.Value.ClearData();
            }
            m_dicCategoryContainer.Clear();
            m_dicCategoryContainer = null;
        }
    }

    /// <summary>
    /// Keyed by UUID, so registering the same item twice keeps a single entry.
    /// </summary>
    public void AddExpiredDateHasItem(ItemInstanceInfo itemInstanceInfo)
    {
        if (itemInstanceInfo == null)
            return;

        // The list is [NonSerialized]: a loaded ItemInstance (BinaryFormatter runs no field initializer) has none yet.
        if (m_dicExpiredHasItem == null)
            m_dicExpiredHasItem = new Dictionary<string, ItemInstanceInfo>();

        if (m_dicExpiredHasItem.ContainsKey(itemInstanceInfo.UUID))
            return;

        m_dicExpiredHasItem.Add(itemInstanceInfo.UUID, itemInstanceInfo);
    }

    /// <summary>
    /// Only stops expiry tracking; the item itself stays in the inventory.
    /// </summary>
    public void RemoveExpiredDateHasItem(ItemInstanceInfo itemInstanceInfo)
    {
        if (itemInstanceInfo == null)
            return;

        if (m_dicExpiredHasItem.ContainsKey(itemInstanceInfo.UUID) == false)
            return;

        m_dicExpiredHasItem.Remove(itemInstanceInfo.UUID);
    }

    /// <summary>
    /// Returns true when at least one tracked item had reached its expiry time.
    /// </summary>
    public bool ProcessRemoveExpiredItem()
    {
        bool bResult = false;

        if (m_dicExpiredHasItem == null)
            return false;

        // _CheckAndRemoveExpiredItem removes entries from this same dictionary, so the loop walks
        // a copy of its entries.
        foreach (KeyValuePair <string, ItemInstanceInfo> obj in m_dicExpiredHasItem.ToList())
        {
            bResult |= _CheckAndRemoveExpiredItem(obj.Value);
        }

        return bResult;
    }

    /// <summary>
    /// EXPIRE_TIME is in DateTime ticks and 0 means no expiry; the comparison uses local time from
    /// DateTime.Now. An expired item goes through RemoveItem, which keeps E_SAVE templates, but is
    /// dropped from expiry tracking either way so it is not checked again.
    /// </summary>
    bool _CheckAndRemoveExpiredItem(ItemInstanceInfo itemInstanceInfo)
    {
        bool bResult = false;

        if (itemInstanceInfo == null)
            return false;

        //현재 일시가 만료 일시 이상에 해당되면
        if(itemInstanceInfo.EXPIRE_TIME != 0)
        {
            if(itemInstanceInfo.EXPIRE_TIME <= System.DateTime.Now.Ticks)
            {
                RemoveItem(itemInstanceInfo.UUID);
                RemoveExpiredDateHasItem(itemInstanceInfo);

                bResult = true;
            }
        }

        return bResult;
    }

    /// <summary>
    /// Sets each category that has restrict info to its InitialSlot. Categories without info are
    /// skipped; infinite ones get a container, but SetLimit leaves their limit alone.
    /// </summary>
    public void InitRestrictCount()
    {
        foreach (var enumValue in System.Enum.GetValues(typeof(eItemRestrictCategory)))
        {
            stItemRestrictInfo info;
            if (BaseManager<ItemManager>.Instance.TryGetRestrictInfo((eItemRestrictCategory)enumValue, out info) == false)
                continue;

            SetRestrictCount((eItemRestrictCategory)enumValue, info.InitialSlot);
        }
    }

    /// <summary>
    /// Never returns null: a missing container is created with the category's initial limit and
    /// CHANGE_DATA is raised. Even read-only calls such as GetRestrictCount, GetItemAll or ToString
    /// can therefore mark the data as changed.
    /// </summary>
    private ItemCategoryContainer GetCategoryContainer(eItemRestrictCategory restrictCategory)
    {
        ItemCategoryContainer container = null;
        if (m_dicCategoryContainer.TryGetValue(restrictCategory, out container) == false)
        {
            container = new ItemCategoryContainer(restrictCategory);
            m_dicCategoryContainer.Add(restrictCategory, container);

            CHANGE_DATA = true;
        }
        return container;
    }

    /// <summary>
    /// Applies the same bounds SetRestrictCount would, without creating a container. The number
    /// must lie within InitialSlot..MaximumSlot, and an existing container must still hold all its
    /// current items.
    /// </summary>
    public bool IsAble_SetRestrictCount(eItemRestrictCategory eCategory, int limitNumber)
    {
        if (ItemCategoryContainer.JudgeInfiniteSlot(eCategory) == true)
            return false;

        stItemRestrictInfo stInfo;
        if (BaseManager<ItemManager>.Instance.TryGetRestrictInfo(eCategory, out stInfo) == false)
        {
            return false;
        }

        if (limitNumber < stInfo.InitialSlot || limitNumber > stInfo.MaximumSlot)
            return false;

        ItemCategoryContainer category = null;
        if (m_dicCategoryContainer.TryGetValue(eCategory, out category))
        {
            if (category.IsAble_SetLimit(limitNumber) == false)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// CHANGE_DATA is raised only when the container's SetLimit accepts the number.
    /// </summary>
    public bool SetRestrictCount(eItemRestrictCategory eCategory, int limitNumber)
    {
        ItemCategoryContainer category = GetCategoryContainer(eCategory);
        if (category == null)
            return false;

        if (category.SetLimit(limitNumber))
        {
            CHANGE_DATA = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// ex) IncreaseShareRestrict(eItemRestrictCategory.ONLY_IRENE, 1) - 수호 에도/ 승리 에도 구매 > 각각 1칸씩
    /// </summary>
    public bool IncreaseShareRestrict(eItemRestrictCategory eCategory, int nIncrease)
    {
        // Example: a current limit of 12 with nIncrease 2 asks for a limit of 14.
        int currSlot = GetRestrictCount(eCategory);
        int toSlot = currSlot + nIncrease;

        return IncreaseShareRestrictToCount(eCategory, toSlot);
    }

    /// <summary>
    /// Example: category A with initial 10 and max 30 set to 14 gives diffSlot 4. A shared category
    /// B with initial 8 and max 10 computes 12, capped to 10. B is set to 10 unless its limit is
    /// already above that, so shared categories are raised here but never lowered.
    /// </summary>
    public bool IncreaseShareRestrictToCount(eItemRestrictCategory eCategory, int toSlot)
    {
        // 해당 슬롯의 인벤 정보
        stItemRestrictInfo stInfo;
        if (BaseManager<ItemManager>.Instance.TryGetRestrictInfo(eCategory, out stInfo) == false)
            return false;

        if (SetRestrictCount(eCategory, toSlot) == false)   // 하우스 더이상 증가 불가(더하기 가능 인벤을 벗어나는 경우 그냥 return)
            return false;

        // Taken from the limit actually in effect after the set, relative to the category's
        // initial slot count.
        int diffSlot = GetRestrictCount(eCategory) - stInfo.InitialSlot;

        List<eItemRestrictCategory> slotShareList = BaseManager<ItemManager>.Instance.GetSlotShareList(eCategory);
        foreach (var key in slotShareList)
        {
            // The category itself was already set above.
            if (key == eCategory)
                continue;

            stItemRestrictInfo kInfo;
            if (BaseManager<ItemManager>.Instance.TryGetRestrictInfo(key, out kInfo) == false) continue;

            int to = kInfo.InitialSlot + diffSlot;
            if (to > kInfo.MaximumSlot)  // 붙어있다면 는 동일한 최대값을 가짐
                to = kInfo.MaximumSlot;

            if (GetRestrictCount(key) > to) // 슬롯 다사용중..
                continue;

            SetRestrictCount(key, to);
        }

        return true;
    }

    public int GetRestrictCount(eItemRestrictCategory eCategory)
    {
        ItemCategoryContainer container = GetCategoryContainer(eCategory);
        if (container == null)
            return 0;

        return container.Limit;
    }

    public int GetOccupiedSlots(eItemRestrictCategory eCategory)
    {
        ItemCategoryContainer container = GetCategoryContainer(eCategory);
        if (container == null)
            return 0;

        return container.Count;
    }

    // 현재 사용가능한 수량
    public int GetRemainSlot(eItemRestrictCategory eCategory)
    {
        int maxValue = GetRestrictCount(eCategory);     // 최대값
        int currValue = GetOccupiedSlots(eCategory);    // 현재 사용중인것

        // For an infinite category this is int.MaxValue minus the item count.
        return maxValue - currValue;
    }

    /// <summary>
    /// COMMON_ACCESSORY needs a free slot in every case. treeIndex 1, 101 and 201 each check one
    /// character category. Any other value, including the default 0, requires a free slot in all
    /// three.
    /// </summary>
    public bool IsEquipSlotRemained(int treeIndex = 0)
    {
        // 키이의 무속성 남은 칸 판정
        if (GetRemainSlot(eItemRestrictCategory.COMMON_ACCESSORY) < 1)
            return false;

        switch(treeIndex)
        {
            case 1 :
                return (GetRemainSlot(eItemRestrictCategory.ONLY_KEI) >= 1);

            case 101 :
                return (GetRemainSlot(eItemRestrictCategory.ONLY_IRENE) >= 1);

            case 201 :
                return (GetRemainSlot(eItemRestrictCategory.ONLY_LEAH) >= 1);

            default :
                if (GetRemainSlot(eItemRestrictCategory.ONLY_KEI) < 1 || GetRemainSlot(eItemRestrictCategory.ONLY_IRENE) < 1 || GetRemainSlot(eItemRestrictCategory.ONLY_LEAH) < 1)
                    return false;
                break;
        }

        return true;
    }

    /*
     * 수정이 일어난 객체에 대한 환원 목록을 가져온다.
     */
    public IEnumerable<ItemInstanceInfo> GetModifiedItems(bool bModifierCheck = true)
    {
        // Iterator: filtering runs while the caller enumerates, so IsModifier flags are read then,
        // not when the method is called. With bModifierCheck false, every item is returned.
        foreach (KeyValuePair<string, ItemInstanceInfo> kvPair in m_dicItemByUUID)
        {
            if (bModifierCheck && kvPair.Value.IsModifier() == false)
                continue;

            yield return kvPair.Value;
        }
    }

    /// <summary>
    /// Call this only after the GetModifiedItems result has been consumed, since that sequence is
    /// lazy and would yield nothing once the flags are cleared here.
    /// </summary>
    public void CompleteModifiedItems()
    {
        foreach (KeyValuePair<string, ItemInstanceInfo> kvPair in m_dicItemByUUID)
        {
            if (kvPair.Value.IsModifier())
            {
                kvPair.Value.SetModifier(false);
            }
        }
    }

    ////////////////////////////////////////////////////////////////////////////////////////
    //item 가져오기 관련

    /*
     * UUID로 ItemInstanceInfo 객체(실제 아이템 객체)를 획득한다.
     */
    public ItemInstanceInfo GetItem(string itemUUID)
    {
        if (string.IsNullOrEmpty(itemUUID)) return null;

        ItemInstanceInfo Output = null;
        m_dicItemByUUID.TryGetValue(itemUUID, out Output);
        return Output;
    }

    public ItemInstanceInfo GetItem(int templateId)
    {
        BaseItemTemplate tempTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(templateId);
        return GetItem(tempTemplate);
    }

    /// <summary>
    /// True as soon as any template ID in the member card list for this subtype has an instance; a
    /// null list means nothing of that subtype can be owned.
    /// </summary>
    public bool HasAlreadyItem(eItemSubTypeData subType)
    {
        // 멤버쉽의 경우 테이블 등급에 상관없이 하나만 소유할 수 있기 때문
        List<int> membercardTid = BaseManager<ItemManager>.Instance.GetMembercardTemplate(subType);

        if (membercardTid == null)
        {
            return false;
        }

        for ( int i = 0 ; i < membercardTid.Count ; ++i )
        {
            ItemInstanceInfo targetItem = GetItem(membercardTid[i]);

            if (targetItem == null)
                continue;

            return true;
        }

        return false;
    }

    /* 서브타입으로 유저가 점유중인 현금성 아이템(hp 아이템 등)을 가져온다. */
    public ItemInstanceInfo GetWealthItem(eItemSubTypeData subType)
    {
        BaseItemTemplate tempTemplate = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(subType);
       return GetItem(tempTemplate);
    }

    /// <summary>
    /// Returns the first instance in the template's list. Templates with STACK_TYPE 0 always give
    /// null here, so this lookup yields items of other stack types only.
    /// </summary>
    public ItemInstanceInfo GetItem(BaseItemTemplate template)
    {
        if (template == null) return null;
        if (template.STACK_TYPE == 0) return null;

        List<ItemInstanceInfo> Output = GetItemAll(template);
        if (Output == null || Output.Count == 0) return null;
        return Output[0];
    }

    /// <summary>
    /// Totals the quantity across every instance of the same template, not just the given one.
    /// </summary>
    public int GetSameItemCount(ItemInstanceInfo itemInfo)
    {
        if (itemInfo == null)
            return 0;

        return GetItemCount(itemInfo.Template);
    }

    public int GetWealthItemCount(eItemSubTypeData subType)
    {
        BaseItemTemplate tempTemplate = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(subType);
        return GetItemCount(tempTemplate);
    }

    public int GetItemCount(int templateId)
    {
        BaseItemTemplate tempTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(templateId);
        return GetItemCount(tempTemplate);
    }

    /// <summary>
    /// Sums the Count of each stack, and a template never added gives 0. Example: stacks of 10 and
    /// 4 give 14.
    /// </summary>
    public int GetItemCount(BaseItemTemplate itemTemplate)
    {
        List<ItemInstanceInfo> OutputList = GetItemAll(itemTemplate);
        if (OutputList == null)
            return 0;

        int resultCount = 0;

        for (int i = 0; i < OutputList.Count; ++i)
        {
            if (OutputList[i] == null) continue;
            resultCount += OutputList[i].Count;
        }
        return resultCount;
    }

    public List<ItemInstanceInfo> GetItemAll(int templateId)
    {
        BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetItemTemplate(templateId);
        return GetItemAll(template);
    }

    /// <summary>
    /// Goes through GetCategoryContainer, so asking about a category without a container creates
    /// one.
    /// </summary>
    public List<ItemInstanceInfo> GetItemAll(BaseItemTemplate itemTemplate)
    {
        if(itemTemplate == null)
            return null;

        ItemCategoryContainer container = GetCategoryContainer(itemTemplate.RestrictCategory);
        if (container == null)
            return null;

        return container.GetItemAll(itemTemplate.ItemTemplateID);
    }

    public IEnumerable<ItemInstanceInfo> GetItemAll(eItemRestrictCategory category)
    {
        ItemCategoryContainer container = GetCategoryContainer(category);
        if (container == null)
            return null;

        return container.GetItemAll();
    }

    /// <summary>
    /// Every stored item across all categories, as a live view of the UUID map's values.
    /// </summary>
    public IEnumerable<ItemInstanceInfo> GetItemAll()
    {
        return m_dicItemByUUID.Values;
    }

    /// <summary>
    /// Only E_GAME_BENEFIT_TYPE_MAX_ALLOW_ENTER benefits trigger work: the stage manager
    /// recalculates its joint max count from this inventory. Other types and unknown benefit
    /// indexes are skipped, and any non-null item returns true.
    /// </summary>
    public bool ApplyBenefitItem(ItemInstanceInfo itemInstance)
    {
        if (itemInstance == null)
            return false;

        List<int> ItemBenefitList = itemInstance.Template.ItemBenefitList;

        if (ItemBenefitList != null)
        {
            foreach (int nBenefitIndex in ItemBenefitList)
            {
                Benefit benefit = BaseManager<BenefitManager>.Instance.GetBenefit(nBenefitIndex);
                if (benefit == null) continue;

                switch (benefit.BENEFIT_TYPE)
                {
                    case eGameBenefitType.E_GAME_BENEFIT_TYPE_MAX_ALLOW_ENTER:
                        {
                            BaseManager<StageTemplateManager>.Instance.ProcessRecalcStageJointMaxCount(this);
                        }
                        break;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// True when the item's template lists at least one benefit index.
    /// </summary>
    public bool IsBenefitItem(ItemInstanceInfo itemInstance)
    {
        if (itemInstance == null)
            return false;

        if (itemInstance.Template.ItemBenefitList.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Collects matching benefits from every held item's template, once per item, so the same
    /// benefit can appear several times. Null is returned, not an empty list, when nothing matches.
    /// </summary>
    public List<Benefit> GetItemBenefitList(eGameBenefitType type)
    {
        List<Benefit> Output = null;

        foreach (ItemInstanceInfo itemInstance in m_dicItemByUUID.Values)
        {
            if (itemInstance.Template == null) continue;
            if (itemInstance.Template.ItemBenefitList.Count == 0) continue;

            for (int i = 0; i < itemInstance.Template.ItemBenefitList.Count; ++i )
            {
                Benefit benefit = BaseManager<BenefitManager>.Instance.GetBenefit(itemInstance.Template.ItemBenefitList[i]);
                if (benefit == null) continue;

                if (benefit.BENEFIT_TYPE == type)
                {
                    if (Output == null) Output = new List<Benefit>();
                    Output.Add(benefit);
                }
            }
        }
        return Output;
    }

    //======================================================================================

    public void ClearItem()
    {
        // Empties the UUID map and each category's lists while keeping their limits; looping over
        // every enum value creates any missing container.
        CHANGE_DATA = true;

        m_dicItemByUUID.Clear();

        foreach (var enumValue in System.Enum.GetValues(typeof(eItemRestrictCategory)))
        {
            ItemCategoryContainer container = GetCategoryContainer((eItemRestrictCategory)enumValue);
            if (container == null)
                continue;

            container.Clear();
        }
    }

    /// <summary>
    /// The UUID duplicate check and the container add, which checks category, space and duplicates,
    /// come before anything is recorded, so a refused item leaves both indexes unchanged. The item
    /// is then marked as stored and, when it has an expiry time, tracked for
    /// ProcessRemoveExpiredItem.
    /// </summary>
    public bool AddItem(ItemInstanceInfo itemInfo)
    {
        if (itemInfo == null || itemInfo.Template == null)
            return false;

        if (m_dicItemByUUID.ContainsKey(itemInfo.UUID) == true)
        {
            return false;
        }

        ItemCategoryContainer container = GetCategoryContainer(itemInfo.Template.RestrictCategory);
        if (container == null)
        {
            return false;
        }
        // 공간이 부족하면 false를 리턴한다.
        if (container.AddItem(itemInfo) == false)
        {
            return false;
        }

        //인벤 저장 종류
        itemInfo.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_NONE;

        //시간 제한 유료 아이템 (ItemDeleteTime = true && AvtiveTime 0 보다 클때)
        if (itemInfo.EXPIRE_TIME != 0)
        {
            AddExpiredDateHasItem(itemInfo);
        }

        m_dicItemByUUID.Add(itemInfo.UUID, itemInfo);

        CHANGE_DATA = true;
        return true;
    }

    /// <summary>
    /// Records the item only in the equip map; it is not added to the inventory or counted against
    /// any slot limit.
    /// </summary>
    public bool AddEquipItem(ItemInstanceInfo itemInfo)
    {
        if (itemInfo == null || itemInfo.Template == null)
            return false;

        if (m_dicEquipItemByUUID.ContainsKey(itemInfo.UUID) == true)
        {
            return false;
        }

        m_dicEquipItemByUUID.Add(itemInfo.UUID, itemInfo);

        return true;
    }

    /// <summary>
    /// Null when no equipped item has this UUID.
    /// </summary>
    public ItemInstanceInfo GetEquipItem(string strUUID)
    {
        ItemInstanceInfo tempItemObject = null;
        m_dicEquipItemByUUID.TryGetValue(strUUID, out tempItemObject);
        return tempItemObject;
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 방어구/치장/악세사리 추가
    /// </summary>
    private bool CreateNewItem(BaseItemTemplate itemTemplate, int count, List<ItemInstanceInfo> outputList)
    { 
        if (itemTemplate == null || count <= 0) 
            return false;

        int restCount = count;
        //Unstackable타입의 템플릿은 스택이 하나다. 하나로만들어 버린다.
        int setCount = (itemTemplate.MaxCount == 0) ? 1 : itemTemplate.MaxCount;
        // The slot need is the ceiling of restCount / setCount: 25 items with MaxCount 10 need 24
        // / 10 + 1 = 3 new stacks.
        ItemCategoryContainer container = GetCategoryContainer(itemTemplate.RestrictCategory);
        // Every stack must fit before any is added, so a refused add leaves nothing half done.
        if (container.EnoughSpace((restCount - 1) / setCount + 1) == false)
            return false;

        // Example: count 25 with setCount 10 creates stacks of 10, 10 and 5, each a fresh instance
        // made with RANDOM ability mode.
        while (restCount > 0)
        {
            ItemInstanceInfo newItemInfo = BaseManager<ItemManager>.Instance.CreateItem(itemTemplate, true, eGetAbilityMode.RANDOM);

            if (newItemInfo == null)
            {
                return false;
            }

            // Each stack takes at most setCount of the remaining quantity; a rejected stack ends
            // the method with false.
            newItemInfo.Count = (restCount > setCount) ? setCount : restCount;

            bool CanAdd = AddItem(newItemInfo);
            if (CanAdd == false)
                return false;
            
            // Levels are rolled only when the caller passed an output list.
            if (outputList != null && CanAdd)
            {
                _RandomLevel(newItemInfo);

                outputList.Add(newItemInfo);
            }

            restCount -= newItemInfo.Count;
        }
        return true;
    }

    /// <summary>
    /// Weighted pick of a level from 1 to the table's maxLevel. Example: weights 50, 30 and 20 sum
    /// to 100; a roll of 70 passes 50, reaches 80 at level 2 and sets level 2. With all weights 0
    /// no level is reached and ItemLevel is left unchanged.
    /// </summary>
    private void _RandomLevel(ItemInstanceInfo _info)
    {
        if (_info == null) return;
        if (_info.Template == null) return;

        if (string.IsNullOrEmpty(_info.Template.DROP_MAX_LEVEL)) return;

        string maxLevelTable = _info.Template.DROP_MAX_LEVEL;

        int maxLevel = BaseManager<ItemManager>.Instance.GetMaxLevel(maxLevelTable);
        int sumRate = 0;

        for ( int i = 1 ; i <= maxLevel ; ++ i )
        {
            sumRate += BaseManager<ItemManager>.Instance.GetDropItemProbability(maxLevelTable, i);
        }

        // The int overload of Range excludes its upper bound, so sumRate + 1 makes the roll run
        // from 1 to sumRate inclusive.
        int randomValue = UnityEngine.Random.Range(1, sumRate + 1);
        int testValue = 0;

        for (int i = 1; i <= maxLevel; ++i)
        {
            testValue += BaseManager<ItemManager>.Instance.GetDropItemProbability(maxLevelTable, i);

            if (testValue >= randomValue)
            {
                _info.ItemLevel = i;
                break;
            }
        }
    }

    public bool AddItem(int templateId, int count, List<ItemInstanceInfo> modifiedItemList = null)
    {
        BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(templateId);
        return AddItem(itemTemplate, count, modifiedItemList);
    }

    /// <summary>
    /// STACK_TYPE 0 fills existing partial stacks before creating new ones, while STACK_TYPE 1 adds
    /// to the one existing instance; any other value adds nothing and returns false.
    /// </summary>
    public bool AddItem(BaseItemTemplate itemTemplate, int count, List<ItemInstanceInfo> modifiedItemList = null )
    {
        if (itemTemplate == null || count <= 0)
        {
            return false;
        }

        switch (itemTemplate.STACK_TYPE)
        {
            case 0: return AddStackableItem(itemTemplate, count, modifiedItemList);
            case 1: return AddUnstackableItem(itemTemplate, count, modifiedItemList);
        }

        return false;
    }


    /// <summary>
    /// 재화/버프아이템/보상상자 추가
    /// </summary>
    private bool AddStackableItem(BaseItemTemplate itemTemplate, int count, List<ItemInstanceInfo> modifiedList)
    {
        if (itemTemplate == null || itemTemplate.ItemTemplateID <= 0 || itemTemplate.STACK_TYPE != 0 || count <= 0) 
            return false;

        int restCount = count;
        int maxValue = (itemTemplate.MaxCount == 0) ? 1 : itemTemplate.MaxCount;

        // A null list means this template was never added. An existing but emptied list goes
        // through the fill loop instead and then reaches CreateNewItem.
        List<ItemInstanceInfo> itemList = GetItemAll(itemTemplate);
        if (itemList == null)   // 해당 아이템이 하나도 없다면 새로 만듬
        {
            return CreateNewItem(itemTemplate, count, modifiedList);
        }
        else
        {
            // MaxCount에 도달하지 않은 아이템들 검색
            List<ItemInstanceInfo> itemList2 = itemList.FindAll((item) => item.Count < itemTemplate.MaxCount);

            if (itemList2 != null)
            {
                for (int i = 0; i < itemList2.Count; ++i)
                {
                    ItemInstanceInfo inst = itemList2[i];
                    if (inst == null)
                        continue;

                    // Example: MaxCount 10, a stack holding 7, and 8 to add. dt is 3, so the stack
                    // becomes 10 and 5 remain, which go to a new stack through CreateNewItem. With
                    // only 2 to add, the stack becomes 9.
                    int dt = maxValue - inst.Count;      // 채워질 수량

                    if (dt < restCount)  // 한개로 채워지지 않음
                    {
                        inst.Count = maxValue;
                        restCount -= dt;
                    }
                    else
                    {
                        inst.Count += restCount;
                        restCount = 0;
                    }

                    // Each stack that was topped up is reported, so the caller's list holds
                    // modified stacks as well as new ones.
                    if (modifiedList != null)
                    {
                        modifiedList.Add(inst);
                    }

                    if (restCount <= 0) // 다채웠으면 빠저나가기
                    {
                        return true;
                    }
                }
            }
            if (restCount > 0) // MaxCount수량이 남았을 경우
            {
                return CreateNewItem(itemTemplate, restCount, modifiedList);
            }
        }
        return false;
    }

    /// <summary>
    /// Keeps one instance per template: later adds raise its Count, capped at MaxCount (or 1 when
    /// MaxCount is 0), and the method still returns true when the cap cuts the amount.
    /// </summary>
    private bool AddUnstackableItem(BaseItemTemplate itemTemplate, int count, List<ItemInstanceInfo> modifiedList)
    {
        if (itemTemplate == null || itemTemplate.ItemTemplateID <= 0 || itemTemplate.STACK_TYPE != 1 || count <= 0) 
            return false;

        //Unstackable타입의 템플릿은 스택이 하나다. 하나로만들어 버린다.
        int maxValue = (itemTemplate.MaxCount == 0) ? 1 : itemTemplate.MaxCount;

        // GetItem(template) finds an instance here because STACK_TYPE is 1.
        ItemInstanceInfo item = GetItem(itemTemplate);
        if (item == null)
        {
            return CreateNewItem(itemTemplate, count, modifiedList);
        }
        else
        {
            item.Count += count;

            if (maxValue < item.Count) item.Count = maxValue;

            if (modifiedList != null)
            {
                modifiedList.Add(item);
            }
        }

        return true;
    }

    /* 아이템 갯수를 감소시킨다. */
    public bool DecreaseItemCount(ItemInstanceInfo itemInstanceInfo, int decreaseCount)
    {
        if (itemInstanceInfo == null)
            return false;

        // When this stack cannot cover the amount, the decrease is spread over all stacks of the
        // template instead; a stack reaching 0 goes through CheckAndRemoveItem.
        if (itemInstanceInfo.Count >= decreaseCount)
        {
            itemInstanceInfo.Count -= decreaseCount;

            if (itemInstanceInfo.Count == 0)
            {
                CheckAndRemoveItem(itemInstanceInfo);
            }
            return true;
        }
        else
        {
            return DecreaseItemCount(itemInstanceInfo.Template, decreaseCount);
        }
    }

    /// <summary>
    /// Partial stacks are drained first, then full stacks from a copy of the list, so stacks
    /// removed on the way do not shift the loop.
    /// </summary>
    public bool DecreaseItemCount(BaseItemTemplate itemTemplate, int decreaseCount)
    {
        // The total is checked first, so a decrease that cannot be paid in full changes nothing.
        if (itemTemplate == null || decreaseCount <= 0 || GetItemCount(itemTemplate) < decreaseCount)
            return false;

        List<ItemInstanceInfo> itemList = GetItemAll(itemTemplate);
        if (itemList == null) return false;

        int restCount = decreaseCount;

        // Example: stacks of 10, 10 and 4 with MaxCount 10 and 6 to remove. The 4-stack is emptied
        // first, then 2 come off a full stack.
        itemList = itemList.FindAll((item) => item.Count < itemTemplate.MaxCount);

        for (int i = 0; i < itemList.Count; ++i)
        {
            if (_DecreaseItemCount(itemList[i], ref restCount) == false)
                return false;

            if (restCount <= 0)
            {
                return true;
            }
        }

        itemList = new List<ItemInstanceInfo>(GetItemAll(itemTemplate));
        for (int i = 0; i < itemList.Count && restCount > 0; ++i)
        {
            if (_DecreaseItemCount(itemList[i], ref restCount) == false)
                return false;

            if (restCount <= 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Subtracts the whole remaining amount from one stack and carries the shortfall back through
    /// restCount. Example: a stack of 3 with restCount 5 goes to -2, so restCount becomes 2, the
    /// stack is set to 0 and sent to CheckAndRemoveItem.
    /// </summary>
    private bool _DecreaseItemCount(ItemInstanceInfo itemInstanceInfo, ref int restCount)
    {
        if (itemInstanceInfo == null || itemInstanceInfo.Template == null)
            return false;

        // Zero-count stacks kept by E_SAVE templates are passed over without using any of the
        // amount.
        if (itemInstanceInfo.Count == 0)
        {
            return true;
        }

        itemInstanceInfo.Count -= restCount;
        if (itemInstanceInfo.Count <= 0)
        {
            //쓰고도 남은 수량을 기록한다.
            restCount = Mathf.Abs(itemInstanceInfo.Count);
            //그리고 0카운트
            itemInstanceInfo.Count = 0;
            CheckAndRemoveItem(itemInstanceInfo);
        }
        else
        {
            restCount = 0;
        }

        return true;
    }


    /// <summary>
    /// Templates with E_SAVE delete type are never removed, so their zero-count instances stay in
    /// both indexes and false is returned.
    /// </summary>
    public bool CheckAndRemoveItem(ItemInstanceInfo itemInstanceInfo, bool bDeleteItem = true)
    {
        if (itemInstanceInfo == null || itemInstanceInfo.Template == null || itemInstanceInfo.Template.ItemDeleteType == eItemDeleteType.E_SAVE) 
            return false;

        return _RemoveItem(itemInstanceInfo, bDeleteItem);
    }

    /// <summary>
    /// Removes the item only if the UUID is found and its template is not E_SAVE.
    /// </summary>
    public bool RemoveItem(string itemUUID)
    {
        if (string.IsNullOrEmpty(itemUUID)) return false;

        ItemInstanceInfo itemInfo = GetItem(itemUUID);
        if (itemInfo == null) return false;

        //퀘스트를 위해.. 저장..
        return CheckAndRemoveItem(itemInfo);
    }

    /// <summary>
    /// The item leaves the UUID map and its container before ApplyBenefitItem runs, so the
    /// inventory passed on from there no longer holds it. bDeleteItem is forwarded unchanged to
    /// _AddDeleteData.
    /// </summary>
    private bool _RemoveItem(ItemInstanceInfo instanceInfo, bool bDeleteItem = true)
    {
        if (instanceInfo == null || instanceInfo.Template == null)
            return false;

        ItemCategoryContainer container = GetCategoryContainer(instanceInfo.Template.RestrictCategory);
        if (container == null)
            return false;

        m_dicItemByUUID.Remove(instanceInfo.UUID);
        container.RemoveItem(instanceInfo);

        if (IsBenefitItem(instanceInfo) == true)
        {
            ApplyBenefitItem(instanceInfo);
        }
        
        // Server 에서 상속받지 않고, 외부에서도 쓸수 있도록 함...
        _AddDeleteData(instanceInfo.UUID, bDeleteItem);

        CHANGE_DATA = true;

        return true;
    }

    public void AddDeleteData(string UUID)
    {
        //이 메소드는 서버에서 orderProcess에서 쌓인 데이터를 처리할 때 사용됨.. or 제거되는 대상이 단일인 경우
        //물리적으로 Items의 대상 객체를 제거
        _AddDeleteData(UUID, true);
    }
   
    /// <summary>
    /// Serializes only the slot limits: a JSON object under the key SLOT maps each category name to
    /// its Limit, with infinite categories showing int.MaxValue. The JSON object is disposed once
    /// its string has been taken.
    /// </summary>
    public override string ToString()
    {
        JSONObject resultObj = JSONDataStruct.MakeDictionary();

        JSONObject slotObj = JSONDataStruct.MakeDictionary();

        foreach (var enumValue in System.Enum.GetValues(typeof(eItemRestrictCategory)))
        {
            ItemCategoryContainer container = GetCategoryContainer((eItemRestrictCategory)enumValue);
            if (container == null)
                continue;

            slotObj.Add(((eItemRestrictCategory)enumValue).ToString(), container.Limit);
        }

        resultObj.Add("SLOT", slotObj);

        string resultString = resultObj.ToString();
        resultObj.Dispose();

        return resultString;
    }
}
