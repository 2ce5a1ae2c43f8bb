/*
 * Keeps per-page shop stock for a player and regenerates it from shop and package tables when a
 * page's reset time passes, alongside a separately held secret shop. Pages are stored under their
 * enum-name string and each holds a next-reset tick value plus the list of ShopInstanceData
 * currently offered. AllCheck first clears expired per-item buy counts, then either fully rebuilds
 * a due page through CreateShopItemList or incrementally reconciles it through
 * _RefreshShopInstance. Purchases update counters and mark entries modified; GetModifierShopData
 * collects those entries and AllComplateModifierShopData clears the flags. The file also defines a
 * shop special activity that grants one item and creates a mission once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;

[Serializable]
public class ShopInstance : BaseInstanceManager
{

    /// <summary>
    /// Prefix for the saved page-type form; the page's integer value follows it.
    /// </summary>
    private const string m_shopPageTypePrefix = "SHOP_PAGE_TYPE_";
	/// <summary>
	/// Lazily created by MakeNewSecretShop, ParseSecretShopData or BuySecretShop; the getters below
	/// return -1 or null while it is still null.
	/// </summary>
	[NonSerialized]
    SecretShopInstance m_SecretShopInstance = null;
    /// <summary>
    /// Keyed by the page-type name (eShopPageType.ToString("F") in most callers). m_lNextInitTime
    /// holds DateTime.Now ticks of the next full reset: a negative value means the page never
    /// resets on time, and 0 means it is already due.
    /// </summary>
    [SerializeField]
	Dictionary<string, stShopInstanceInfo> m_dicShopInstanceInfo = new Dictionary<string, stShopInstanceInfo>();

    public ShopInstance() : base()
	{
		
	}

	public override eInstanceManagerType MANAGER_TYPE
	{
		get { return eInstanceManagerType.SHOP; }
	}
	/// <summary>
	/// Hands out the live dictionary, so callers' changes bypass CHANGE_DATA.
	/// </summary>
	public Dictionary<string, stShopInstanceInfo> DicShopInstanceInfo
	{
		get {return m_dicShopInstanceInfo;}
	}

    public SecretShopInstance SecretShop
    {
        get { return m_SecretShopInstance; }
    }

    /// <summary>
    /// Passes every stored instance UUID to _AddDeleteData before clearing it, then drops both the
    /// page dictionary and the secret shop. The dictionary field is left null, not empty.
    /// </summary>
    public override void ClearData()
	{
		if( null != m_dicShopInstanceInfo )
		{
			foreach( KeyValuePair<string, stShopInstanceInfo> kvType in m_dicShopInstanceInfo )
			{
                List<ShopInstanceData> iterShopInstanceData = kvType.Value.m_listShopInstanceData;
                if (null == iterShopInstanceData)
                    continue;

                for (int i = 0; i < iterShopInstanceData.Count; i++)
                {
                    _AddDeleteData(iterShopInstanceData[i].UUID);
                    iterShopInstanceData[i].ClearData();
				}
                iterShopInstanceData.Clear ();
				
			}
			m_dicShopInstanceInfo.Clear();
            m_dicShopInstanceInfo = null;
		}

        if( null != m_SecretShopInstance )
            m_SecretShopInstance.ClearData();
        m_SecretShopInstance = null;
	}

    /// <summary>
    /// Creates an empty page entry when the key is missing, so this also serves to register a page,
    /// as _RefreshShopInstance does.
    /// </summary>
    public void SetNextInitTime(string strKey, long lNextInitTime)
    {
        stShopInstanceInfo shopInstanceInfo;
        if (m_dicShopInstanceInfo.TryGetValue(strKey, out shopInstanceInfo) == false)
        {
            shopInstanceInfo = new stShopInstanceInfo();
            shopInstanceInfo.m_listShopInstanceData = new List<ShopInstanceData>();
        }

        shopInstanceInfo.m_lNextInitTime = lNextInitTime;
        // Writing the local copy back stores the new time whether the info is a value or a
        // reference type.
        m_dicShopInstanceInfo[strKey] = shopInstanceInfo;
    }

    public void AddData(ShopInstanceData shopInstanceData)
    {
        if (shopInstanceData == null)
            return;

        // Files the entry under its own page type, e.g. a SHOP_GENERAL page goes under the key
        // "SHOP_GENERAL".
        AddData(shopInstanceData.PAGE_TYPE.ToString("F"), shopInstanceData);
    }

    /// <summary>
    /// Removes only the first instance with the UUID across all pages and stops searching. The
    /// entry leaves memory only; unlike ClearData, the UUID is not passed to _AddDeleteData.
    /// </summary>
    public void RemoveInstanceData(string strKey)
    {
        bool isFound = false;
        foreach (KeyValuePair<string, stShopInstanceInfo> kvJobData in m_dicShopInstanceInfo)
        {
            List<ShopInstanceData> iterData = kvJobData.Value.m_listShopInstanceData;
            if (null == iterData)
                continue;

            for (int i = 0; i < iterData.Count; ++i)
            {
                if (iterData[i].UUID == strKey)
                {
                    iterData.RemoveAt(i);
                    isFound = true;
                    // The break leaves the inner loop right after RemoveAt, so indexes are never
                    // used after the list shrinks; isFound then ends the outer loop.
                    break;
                }
            }

            if (isFound)
                break;
        }
    }

    /// <summary>
    /// Appends without checking for a duplicate UUID or slot index. CHANGE_DATA is set here only
    /// when a new page entry had to be created.
    /// </summary>
    public void AddData(string strKey, ShopInstanceData shopInstanceData)
	{
        if (null == shopInstanceData)
            return;

        stShopInstanceInfo shopInstanceInfo;
        if (m_dicShopInstanceInfo.TryGetValue(strKey, out shopInstanceInfo) == false)
		{
            shopInstanceInfo = new stShopInstanceInfo();
            shopInstanceInfo.m_lNextInitTime = 0;
            shopInstanceInfo.m_listShopInstanceData = new List<ShopInstanceData>();

			CHANGE_DATA = true;
		}
		
        shopInstanceInfo.m_listShopInstanceData.Add(shopInstanceData);
        m_dicShopInstanceInfo[strKey] = shopInstanceInfo;
	}
	
	/// <summary>
	/// Returns the first entry on the page whose TEMPLATE_ID equals templateId, or null when the
	/// page, its list or a match is missing.
	/// </summary>
	public ShopInstanceData GetBuyShopItemByTemplateID(string ePageType, string templateId)
	{
		if( string.IsNullOrEmpty(templateId) )
			return null;
		
		stShopInstanceInfo shopInstanceInfo; 
        if (m_dicShopInstanceInfo.TryGetValue(ePageType, out shopInstanceInfo) == false)
			return null;
		
		if( null == shopInstanceInfo.m_listShopInstanceData )
			return null;
		
		for(int i=0; i<shopInstanceInfo.m_listShopInstanceData.Count; i++)
		{
			ShopInstanceData shopInstanceData = shopInstanceInfo.m_listShopInstanceData[i];
			if( true == templateId.Equals(shopInstanceData.TEMPLATE_ID) )
			{
				return shopInstanceData;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Searches every page in dictionary enumeration order, which the Dictionary type does not
	/// define, so when a template appears on two pages either entry may be returned.
	/// </summary>
	public ShopInstanceData GetBuyShopItemByTemplateID(string templateId)
	{
		if( string.IsNullOrEmpty(templateId) )
			return null;

		foreach( KeyValuePair<string, stShopInstanceInfo> kvType in m_dicShopInstanceInfo )
		{
			ShopInstanceData shopInstanceData = GetBuyShopItemByTemplateID(kvType.Key, templateId);
			if( null != shopInstanceData )
				return shopInstanceData;
		}

		return null;
	}

	/// <summary>
	/// Matches by exact UUID on one page; unlike the all-pages overload, a null or empty UUID is
	/// not rejected here.
	/// </summary>
	public ShopInstanceData GetBuyShopItem(string ePageType, string strUUID)
	{
		stShopInstanceInfo shopInstanceInfo; 
        if (m_dicShopInstanceInfo.TryGetValue(ePageType, out shopInstanceInfo) == false)
			return null;

		if( null == shopInstanceInfo.m_listShopInstanceData )
			return null;
		
		for(int i = 0; i < shopInstanceInfo.m_listShopInstanceData.Count; i++)
		{
			ShopInstanceData shopInstanceData = shopInstanceInfo.m_listShopInstanceData[i];
			if( shopInstanceData.UUID == strUUID )
			{
				return shopInstanceData;
			}
		}
		
		return null;
	}

	public ShopInstanceData GetBuyShopItem(string strUUID)
	{
		if( string.IsNullOrEmpty(strUUID) )
			return null;
		
		foreach( KeyValuePair<string, stShopInstanceInfo> kvType in m_dicShopInstanceInfo )
		{
			ShopInstanceData shopInstanceData = GetBuyShopItem(kvType.Key, strUUID);
			if( null != shopInstanceData )
				return shopInstanceData;
		}
		
		return null;
	}
	
	/// <summary>
	/// Records one purchase of the entry with this UUID. Nothing changes if the entry, its shop
	/// template or its page entry is missing.
	/// </summary>
	public void AddBuyShopItem(string strUUID)
	{
        ShopInstanceData shopInstanceData = GetBuyShopItem(strUUID);
        if (shopInstanceData == null)
			return;
		
		bool bCheckReset = false;

        ShopTemplateData shopTemplateData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(shopInstanceData.TEMPLATE_ID);
        if (shopTemplateData == null)
			return;
		
		string strKey = shopInstanceData.PAGE_TYPE.ToString();
		
		stShopInstanceInfo shopInstanceInfo;
        if (m_dicShopInstanceInfo.TryGetValue(strKey, out shopInstanceInfo) == true)
		{
			// The daily counter is only raised on pages whose next reset time is 0 or later; pages
			// with a negative time (no timed reset) count only total buys.
			if( shopInstanceInfo.m_lNextInitTime >= 0 )
				bCheckReset = true;
		}
        else
			return;
		
		shopInstanceData.BUY_COUNT++;
		
		if( true == bCheckReset )
		{
            shopInstanceData.DAILY_BUY_COUNT++;	
		}
		
		DateTime dateTime = DateTime.Now;

        // Local time ticks, which CheckShopBuyReset later compares against RESET_CYCLE days.
        shopInstanceData.LAST_BUY_TIME = dateTime.Ticks;

        // Marks the entry so GetModifierShopData will report it.
        shopInstanceData.SetModifier(true);
	}
	
	/// <summary>
	/// Returns the stored list itself, not a copy; _RefreshShopInstance and ToString rely on
	/// editing or reading it in place.
	/// </summary>
	public List<ShopInstanceData> GetListShopInstanceData(string strKey)
	{
		stShopInstanceInfo shopInstanceInfo;
        if (m_dicShopInstanceInfo.TryGetValue(strKey, out shopInstanceInfo) == false)
			return null;
		
		return shopInstanceInfo.m_listShopInstanceData;
	}

    /// <summary>
    /// Collects every entry flagged by SetModifier(true) across all pages into a new list; the
    /// entries themselves are shared, not copied.
    /// </summary>
    public List<ShopInstanceData> GetModifierShopData()
    {
        List<ShopInstanceData> listModifierData = new List<ShopInstanceData>();
        foreach (KeyValuePair<string, stShopInstanceInfo> kvMail in m_dicShopInstanceInfo)
        {
            if (null == kvMail.Value.m_listShopInstanceData)
                continue;

            for (int i = 0; i < kvMail.Value.m_listShopInstanceData.Count; ++i)
            {
                ShopInstanceData data = kvMail.Value.m_listShopInstanceData[i];
                if (false == data.IsModifier())
                    continue;

                listModifierData.Add(data);
            }
        }

        return listModifierData;
    }

    /// <summary>
    /// Clears the modified flag on every entry of every page, so anything GetModifierShopData
    /// should report must be collected before this runs.
    /// </summary>
    public void AllComplateModifierShopData()
    {
        foreach (KeyValuePair<string, stShopInstanceInfo> kvMail in m_dicShopInstanceInfo)
        {
            if (null == kvMail.Value.m_listShopInstanceData)
                continue;

            for (int i = 0; i < kvMail.Value.m_listShopInstanceData.Count; ++i)
            {
                ShopInstanceData data = kvMail.Value.m_listShopInstanceData[i];

                data.SetModifier(false);
            }
        }
    }

	/// <summary>
	/// Returns 0 for an unknown page, the same value as "due now" in the reset checks.
	/// </summary>
	public long GetNextInitTime(string strKey)
	{
		stShopInstanceInfo shopInstanceInfo;
        if (m_dicShopInstanceInfo.TryGetValue(strKey, out shopInstanceInfo) == false)
			return 0;
		
		return shopInstanceInfo.m_lNextInitTime;
	}

    /// <summary>
    /// Counts resets used as the configured maximum minus the reset items held, read from the given
    /// database or from the current user when none is passed. Example: maximum 3 and 1 item held
    /// gives 2; holding 5 gives 0 after the clamp. Pages without shop data or with RESET_ITEM_ID 0
    /// return 0.
    /// </summary>
    public int GetResetCount(string strKey, VirtualDatabase database = null)
    {
        stShopData shopData;
        if (BaseManager<ShopDataManager>.Instance.GetShopData(strKey, out shopData) == false)
            return 0;

        if (shopData.RESET_ITEM_ID == 0)
            return 0;

        int maxCount = shopData.GetMaxResetCount();
        int useCount = 0;
        int itemCount = 0;

        if (database == null)
            itemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(shopData.RESET_ITEM_ID);
        else
            itemCount = database.Item_Instance.GetItemCount(shopData.RESET_ITEM_ID);

        useCount = maxCount - itemCount;
        if (useCount < 0)
            useCount = 0;

        return useCount;
    }

	/// <summary>
	/// Runs for every eShopPageType in declaration order. Expired buy counts are cleared first,
	/// then a due page is rebuilt completely; a page that was not due is only reconciled with its
	/// tables.
	/// </summary>
	public bool AllCheck()
	{
		bool bResult = false;
		
		Array values = Enum.GetValues(typeof(eShopPageType));
		foreach (eShopPageType eType in values)
		{
			string strKey = eType.ToString("F");
			CheckShopBuyReset(strKey);
			bool bIsReset = CheckShopResetTime(strKey);
			
			if (bIsReset == false)
			{
				_RefreshShopInstance(eType);
			}
		}

		return bResult;

	}

    /// <summary>
    /// Reconciles every page type with its tables without checking reset times.
    /// </summary>
    public bool RefreshShopInstance()
    {
        Array values = Enum.GetValues(typeof(eShopPageType));
        foreach (eShopPageType eType in values)
        {
            var key = eType.ToString ("F");
            _RefreshShopInstance(eType);
        }
        return false;
    }

    /// <summary>
    /// Reconciles one page's stored stock with its table without a full reset. It keeps entries
    /// whose static package is still configured, fills missing static packages, drops entries that
    /// belong to neither list, trims down to SLOT_COUNT and tops up from shuffled dynamic packages.
    /// Pages with no shop data or with IS_HIDE 1 are left untouched.
    /// </summary>
    private void _RefreshShopInstance(eShopPageType shopPageType)
    {
        string strKey = shopPageType.ToString("F");
        
        stShopData shopData;
        if (BaseManager<ShopDataManager>.Instance.GetShopData(shopPageType, out shopData) == false)
            return;

        if (shopData.IS_HIDE == 1)
            return;

        // Working copy of the static package IDs; each one already on the page is removed from it,
        // so only packages still to be created remain.
        List<string> listTemplateIncludeStaticPackage = new List<string>();
		listTemplateIncludeStaticPackage.AddRange(shopData.LIST_STATIC_PACKAGE_ID);
		
        List<ShopInstanceData> listShopInstance = GetListShopInstanceData(strKey);
        if (null == listShopInstance)
        {
            // GetNextInitTime returns 0 for a missing key, so this registers an empty page whose
            // reset is due.
            SetNextInitTime(strKey, GetNextInitTime(strKey));
            listShopInstance = GetListShopInstanceData(strKey);
        }
        
        List<ShopInstanceData> listRemoveShopInstance = new List<ShopInstanceData>();

        // Integer DATA_IDs of templates already on the page; templates with SHOP_OVERLAP_TYPE
        // FORBID are rejected if their id is in here.
        List<int> listCheckOverlapType = new List<int>();
		
		// 일단 기존에 나왔던 상점 리스트 중에서 스태틱 패키지 인것들이 이미 나왔는지 체크.
		if( null != listShopInstance )
		{
			for(int i = 0; i < listShopInstance.Count; i++)
			{
				if( null == listShopInstance[i] )
					continue;
				
                // Entries whose package is not among the remaining static IDs become removal
                // candidates; a matched ID is taken out of the working list so it is not created
                // again.
                if (_CheckStaticID(listShopInstance[i].STATIC_PACKAGE_ID, ref listTemplateIncludeStaticPackage, true) == false)
                {
                    listRemoveShopInstance.Add(listShopInstance[i]);
                }
                else	// 기존 상점에서 스태틱 패키지였으면 이미 나와 있는 것.
                {
                    ShopTemplateData shopTemplateData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(listShopInstance[i].TEMPLATE_ID);
                    if (shopTemplateData != null)
                        listCheckOverlapType.Add(HavanaGlobal.GetInteger(shopTemplateData.DATA_ID));
                }
			}
		}
		
		// 기존의 상점에 없으면서 추가하려는 스태틱 상점 패키지 리스트는 생성하여 추가.
        int[] iSeedArray = new int[1] { 0 };
		// Each remaining static package gets up to 10 attempts at a template. Within one attempt
		// the value kept comes from the last shop-template item in the package list, and a FORBID
		// template already on the page voids the attempt.
		for (int i = 0; i < listTemplateIncludeStaticPackage.Count; ++i)
		{
            ShopTemplateData shopTemplateData = null;
            for (int nRetry = 0; shopTemplateData == null && nRetry < 10; ++nRetry)
            {
                List<ItemPackageInstance> listItemPackageInstance = BaseManager<ItemPackageManager>.Instance.GetPackageItem(listTemplateIncludeStaticPackage[i], iSeedArray);
                for (int j = 0; j < listItemPackageInstance.Count; ++j)
                {
                    if (listItemPackageInstance[j] == null)
                        continue;

                    if (listItemPackageInstance[j].TYPE != eItemPackageType.E_ITEM_PACKAGE_SHOP_TEMPLATE)
                        continue;

                    shopTemplateData = BaseManager<ShopTemplateManager>.Instance.GetRandomItemShopTemplate(listItemPackageInstance[j].DATA_ID);
                    if (shopTemplateData == null)
                        continue;
                }

                if (shopTemplateData != null && (OVERLAP_TYPE)shopTemplateData.SHOP_OVERLAP_TYPE == OVERLAP_TYPE.FORBID && listCheckOverlapType.Contains(HavanaGlobal.GetInteger(shopTemplateData.DATA_ID)))
                    shopTemplateData = null;
            }
            
			if( shopTemplateData != null )
			{
                ShopInstanceData shopData_ = null;
				int nSlotIndex = 0;

                // A removal candidate's object and slot index are reused first, so a replaced
                // static item keeps its position; only when none is left is a new entry appended
                // at index Count.
                if (listRemoveShopInstance.Count > 0)
				{
					// Remove 객체들에 기존에 남아있던 인덱스 슬롯이 있으면 그 데이터를 활용하자.
                    shopData_ = listRemoveShopInstance[0];
                    listRemoveShopInstance.RemoveAt(0);
                    nSlotIndex = shopData_.SLOT_INDEX;
				}
				else
				{
                    shopData_ = new ShopInstanceData(); 
					nSlotIndex = listShopInstance.Count;
                    listShopInstance.Add(shopData_);
				}

                shopData_.SetData(shopTemplateData, shopPageType, nSlotIndex, listTemplateIncludeStaticPackage[i]);
			}
		}

        for (int i = 0; i < listRemoveShopInstance.Count; ++i)
        {
            // Candidates not reused above are deleted when their package is not in the dynamic
            // list either; passing false leaves the table list unchanged.
            if (_CheckStaticID(listRemoveShopInstance[i].STATIC_PACKAGE_ID, ref shopData.LIST_DYNAMIC_PACKAGE_ID, false) == false)
            {
                // 다이나믹 패키지 목록에도 없는 데이터는 제거 한다.
				_AddDeleteData(listRemoveShopInstance[i].UUID);
                listShopInstance.Remove(listRemoveShopInstance[i]);
            }
        }

        // 슬롯 수를 넘는 기존 데이터는 날린다.
        for (int i = 0; i < listRemoveShopInstance.Count; ++i)
        {
            if (null == listRemoveShopInstance[i])
                continue;

            // Remaining candidates are deleted in list order only while the page holds more than
            // SLOT_COUNT entries. Example: SLOT_COUNT 6, 8 entries and 3 candidates deletes the
            // first two candidates.
            if (listShopInstance.Count <= shopData.SLOT_COUNT)
                break;

			_AddDeleteData(listRemoveShopInstance[i].UUID);
            listShopInstance.Remove(listRemoveShopInstance[i]);
        }

        // The page is topped up only when it is below SLOT_COUNT after the removals.
        if ( listShopInstance.Count < shopData.SLOT_COUNT )
        {
            // Dynamic Package 셔플
            List<string> listShuffleDynamicTemplatePackageID = new List<string>();
            List<string> listDynamicTemplatePackageID = new List<string>();
            System.Random r = new System.Random();

            listDynamicTemplatePackageID.AddRange(shopData.LIST_DYNAMIC_PACKAGE_ID);

            int nRandomIndex = 0;
            // Removes a random element into the result until the copy is empty, which yields a
            // random permutation of the dynamic package IDs.
            while (listDynamicTemplatePackageID.Count > 0)
            {
                nRandomIndex = r.Next(0, listDynamicTemplatePackageID.Count);
                listShuffleDynamicTemplatePackageID.Add(listDynamicTemplatePackageID[nRandomIndex]);
                listDynamicTemplatePackageID.RemoveAt(nRandomIndex);
            }

            // Stops as soon as the page reaches SLOT_COUNT; packages that produce no template are
            // skipped, so the page may stay short.
            for (int i = 0; i < listShuffleDynamicTemplatePackageID.Count; ++i)
            {
                if (listShopInstance.Count >= shopData.SLOT_COUNT)
                    break;
                
                string strStaticPackageID = listShuffleDynamicTemplatePackageID[i];
				if (true == string.IsNullOrEmpty(strStaticPackageID))
					continue;
				
                ShopTemplateData shopTemplateData = null;
                for (int nRetry = 0; shopTemplateData == null && nRetry < 10; ++nRetry)
                {
                    List<ItemPackageInstance> listItemPackageInstance = BaseManager<ItemPackageManager>.Instance.GetPackageItem(strStaticPackageID, iSeedArray);
                    for (int j = 0; j < listItemPackageInstance.Count; ++j)
                    {
                        if (listItemPackageInstance[j] == null)
                            continue;

                        if (listItemPackageInstance[j].TYPE != eItemPackageType.E_ITEM_PACKAGE_SHOP_TEMPLATE)
                            continue;

                        shopTemplateData = BaseManager<ShopTemplateManager>.Instance.GetRandomItemShopTemplate(listItemPackageInstance[j].DATA_ID);
                        if (shopTemplateData == null)
                            continue;
                    }

                    if (shopTemplateData != null && (OVERLAP_TYPE)shopTemplateData.SHOP_OVERLAP_TYPE == OVERLAP_TYPE.FORBID && listCheckOverlapType.Contains(HavanaGlobal.GetInteger(shopTemplateData.DATA_ID)))
                        shopTemplateData = null;
                }

                if (shopTemplateData != null)
                {
                    ShopInstanceData newShopInstanceData = new ShopInstanceData();
                    // New dynamic entries are all created with slot index 0.
                    newShopInstanceData.SetData(shopTemplateData, shopPageType, 0, strStaticPackageID);
                    listShopInstance.Add(newShopInstanceData);

                    // Recording the id keeps a later FORBID template with the same DATA_ID off
                    // this page.
                    listCheckOverlapType.Add(HavanaGlobal.GetInteger(shopTemplateData.DATA_ID));
                }
            }
        }

		// Set on every completed refresh, even when nothing changed.
		CHANGE_DATA = true;
    }

	/// <summary>
	/// Linear search that skips null or empty table entries. On a match it removes only the first
	/// occurrence when bRemoveData is true, and then returns true.
	/// </summary>
	private bool _CheckStaticID(string _PackageID, ref List<string> listStaticID, bool bRemoveData = false)
	{
		for (int i = 0; i < listStaticID.Count; ++i)
		{
			if( true == string.IsNullOrEmpty(listStaticID[i]) )
				continue;
			
			if( true == _PackageID.Equals(listStaticID[i]) )
			{
				if (true == bRemoveData)
					listStaticID.RemoveAt(i);

				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// True when the page has shop data, a stored entry and a non-negative next reset time that the
	/// local clock has reached. Example: a stored time of 0 is always due.
	/// </summary>
	public bool IsShopResetTime(string strPageType)
	{
		if( false == BaseManager<ShopDataManager>.Instance.IsShopData(strPageType) )
			return false;
		
		stShopInstanceInfo shopInstanceInfo;
        if (m_dicShopInstanceInfo.TryGetValue(strPageType, out shopInstanceInfo) == false)
			return false;
		
		DateTime dateTime = DateTime.Now;
		if( shopInstanceInfo.m_lNextInitTime < 0 )
			return false;
		
		if (dateTime.Ticks >= shopInstanceInfo.m_lNextInitTime)
			return true;

		
		return false;
	}

	/// <summary>
	/// Forces a full rebuild of a known page and moves its reset time forward; it returns false
	/// without changes when the table reports a negative next time.
	/// </summary>
	public bool ResetShopItem(string strKey)
    {
		stShopInstanceInfo shopInstanceInfo;
		if (m_dicShopInstanceInfo.TryGetValue(strKey, out shopInstanceInfo) == false)
			return false;
		
        long lNextInitTime = BaseManager<ShopDataManager>.Instance.GetNextInitTime(strKey);
        if (lNextInitTime < 0)
			return false;
		
        shopInstanceInfo.m_lNextInitTime = lNextInitTime;
		
        // Parses the key ignoring case, so the key must be a valid eShopPageType name or the parse
        // throws.
        eShopPageType eType = (eShopPageType)Enum.Parse(typeof(eShopPageType), strKey, true);
        // The list field is passed by ref so CreateShopItemList can replace a null list; writing
        // the info back afterwards keeps that list and the new time.
        CreateShopItemList(eType, ref shopInstanceInfo.m_listShopInstanceData);

		m_dicShopInstanceInfo[strKey] = shopInstanceInfo;
		
		CHANGE_DATA = true;                        

        return true;
	}

    /// <summary>
    /// Clears BUY_COUNT for entries whose template RESET_CYCLE in days has passed since
    /// LAST_BUY_TIME. Example: with RESET_CYCLE 1, a purchase at tick T resets once the clock
    /// reaches T + 864,000,000,000 ticks. Entries never bought (time 0) or with cycle 0 are
    /// skipped.
    /// </summary>
    void CheckShopBuyReset(string strKey)
    {
        if (false == BaseManager<ShopDataManager>.Instance.IsShopData(strKey))
            return;

        stShopInstanceInfo shopInstanceInfo;
        if (m_dicShopInstanceInfo.TryGetValue(strKey, out shopInstanceInfo) == false)
        {
            // Registers a missing page with time 0 so that CheckShopResetTime treats it as due
            // straight away.
            shopInstanceInfo = new stShopInstanceInfo();
            shopInstanceInfo.m_lNextInitTime = 0;
            shopInstanceInfo.m_listShopInstanceData = new List<ShopInstanceData>();

            m_dicShopInstanceInfo.Add(strKey, shopInstanceInfo);
        }

        bool bSetCheck = false;
        long lLastBuyTime = 0;

        foreach (ShopInstanceData iter in shopInstanceInfo.m_listShopInstanceData)
        {
            ShopTemplateData shopTemplateData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(iter.TEMPLATE_ID);
            if (null == shopTemplateData)
                continue;

            if (shopTemplateData.RESET_CYCLE == 0)
                continue;

            lLastBuyTime = iter.LAST_BUY_TIME;
            if (0 == lLastBuyTime)
                continue;

            if (lLastBuyTime + TimeSpan.FromDays(shopTemplateData.RESET_CYCLE).Ticks <= DateTime.Now.Ticks)
            {
                iter.BUY_COUNT = 0;
                iter.SetModifier(true);
                bSetCheck = true;
            }
        }

        if (true == bSetCheck)
        {
            m_dicShopInstanceInfo[strKey] = shopInstanceInfo;

            CHANGE_DATA = true;
        }
    }
	
	/// <summary>
	/// Returns true only when it rebuilt the page. Pages without shop data, or whose table next
	/// time is -1, are never rebuilt here; a missing page entry is created with time 0, so the
	/// first check rebuilds it.
	/// </summary>
	bool CheckShopResetTime(string strKey)
	{
		if (false == BaseManager<ShopDataManager>.Instance.IsShopData(strKey))
			return false;

        if (BaseManager<ShopDataManager>.Instance.GetNextInitTime(strKey) == -1)
			return false;
		
		stShopInstanceInfo shopInstanceInfo;
        if (m_dicShopInstanceInfo.TryGetValue(strKey, out shopInstanceInfo) == false)
		{
            shopInstanceInfo = new stShopInstanceInfo();
            shopInstanceInfo.m_lNextInitTime = 0;
            shopInstanceInfo.m_listShopInstanceData = new List<ShopInstanceData>();
			
			m_dicShopInstanceInfo.Add(strKey, shopInstanceInfo);
		}
		
		bool bIsReset = false;
		long lNexTime = 0;

		// A stored time below zero disables the clock comparison, so such a page never becomes due
		// here.
		if( shopInstanceInfo.m_lNextInitTime > -1 )
		{
			DateTime dateTime = DateTime.Now;
			if (dateTime.Ticks >= shopInstanceInfo.m_lNextInitTime)
				bIsReset = true;
		}
		
		if (bIsReset)
		{
            // The new time is read from the table before rebuilding, so the page is not due again
            // on the next AllCheck.
            lNexTime = BaseManager<ShopDataManager>.Instance.GetNextInitTime(strKey);
            shopInstanceInfo.m_lNextInitTime = lNexTime;

            eShopPageType eType = (eShopPageType)Enum.Parse(typeof(eShopPageType), strKey, true);
            CreateShopItemList(eType, ref shopInstanceInfo.m_listShopInstanceData);
			
			m_dicShopInstanceInfo[strKey] = shopInstanceInfo;
			CHANGE_DATA = true;
		}
		
		return bIsReset;
	}
	
	
	/// <summary>
	/// Returns the first non-null entry on the first top-up promotion page, or null when that page
	/// is missing or empty.
	/// </summary>
	public ShopInstanceData GetFirstTopupTemplateID()
	{
		stShopInstanceInfo shopInstanceInfo;
        if (m_dicShopInstanceInfo.TryGetValue(eShopPageType.SHOP_PROMOTION_FIRST_TOPUP_TH.ToString(), out shopInstanceInfo) == false)
			return null;
		
		if (null == shopInstanceInfo.m_listShopInstanceData || shopInstanceInfo.m_listShopInstanceData.Count == 0)
			return null;
		
		foreach (ShopInstanceData shopInstance in shopInstanceInfo.m_listShopInstanceData)
		{
			if (null == shopInstance)
				continue;
			
			return shopInstance;
		}
		
        return null;
	}
	
    /// <summary>
    /// Rebuilds a page from its table. All usable static packages are picked first, then shuffled
    /// dynamic packages are added until SLOT_COUNT picks exist. The picks are then written into the
    /// existing list by index, and surplus old entries are deleted.
    /// </summary>
    void CreateShopItemList(eShopPageType pageType, ref List<ShopInstanceData> listShopInstance)
    {
		stShopData shopData;
		if (BaseManager<ShopDataManager>.Instance.GetShopData(pageType, out shopData) == false)
			return;
		
		List<string>			listStaticPack = shopData.LIST_STATIC_PACKAGE_ID;
		List<string>			listDynamicPack = shopData.LIST_DYNAMIC_PACKAGE_ID;
		List<stMakeShopTemplatePackageInfo>		listRandomShopInfo = new List<stMakeShopTemplatePackageInfo>();
		
		// Shop Instance의 수.
		int	nShopItemCount = shopData.SLOT_COUNT;
		
		// 1. 리스트에서 사용할 수 있는 _ListStaticPackID 리스트를 뽑아서 List RefreshShopID 에 기록한다.	고정 패키지.
        int[] iSeedArray = new int[1] { 0 };
        List<int>				listCheckOverlapType = new List<int>();
		// Static packages are not limited by SLOT_COUNT at this stage; the write loop below takes
		// only the first SLOT_COUNT picks.
		foreach (string _PackageID in listStaticPack)
		{
			if (true == string.IsNullOrEmpty(_PackageID))
					continue;
			ShopTemplateData shopTemplateData = null;
            // Up to 10 attempts per package; if every attempt yields no template, or only FORBID
            // duplicates, the package adds nothing.
            for (int nRetry = 0; shopTemplateData == null && nRetry < 10; ++nRetry)
            {
                List<ItemPackageInstance> listItemPackageInstance = BaseManager<ItemPackageManager>.Instance.GetPackageItem(_PackageID, iSeedArray);
                for (int i = 0; i < listItemPackageInstance.Count; ++i)
                {
                    if (listItemPackageInstance[i] == null)
                        continue;

                    if (listItemPackageInstance[i].TYPE != eItemPackageType.E_ITEM_PACKAGE_SHOP_TEMPLATE)
                        continue;

                    shopTemplateData = BaseManager<ShopTemplateManager>.Instance.GetRandomItemShopTemplate(listItemPackageInstance[i].DATA_ID);
                    if (shopTemplateData == null)
                        continue;
                }

                if (shopTemplateData != null && (OVERLAP_TYPE)shopTemplateData.SHOP_OVERLAP_TYPE == OVERLAP_TYPE.FORBID && listCheckOverlapType.Contains(HavanaGlobal.GetInteger(shopTemplateData.DATA_ID)))
                    shopTemplateData = null;
            }
			
			if (shopTemplateData != null)
			{
				stMakeShopTemplatePackageInfo shopPackageInfo;
				shopPackageInfo = new stMakeShopTemplatePackageInfo();
				shopPackageInfo.shopTemplateData = shopTemplateData;
				shopPackageInfo.strStaticPackageID = _PackageID;
				
				listRandomShopInfo.Add(shopPackageInfo);

                listCheckOverlapType.Add(HavanaGlobal.GetInteger(shopTemplateData.DATA_ID));
			}
		}
		
		// 2. 리스트에서 _ListDynamicPackID 리스트를 뽑아서 순차적으로 ListShopInfo 마지막까지 추가 한다. 리스트의 갯수가 넘어가면 활용한 리스트를 초기화 해서 다시 랜덤해서 또 넣고.	유동 패키지.
		List<string> _DynamicIDList = new List<string>();
		List<string> _DynamicIDRandomList = new List<string>();		
		System.Random r = new System.Random();	//Random로 초기화 만들기
		
		_DynamicIDRandomList.AddRange (listDynamicPack);
		
		int _randomIndex = 0;
		// Moving random elements one at a time into _DynamicIDList produces a random order of the
		// dynamic packages.
		while ( 0 < _DynamicIDRandomList.Count)
		{
			//Rendom 번호 뽑기
			_randomIndex = r.Next(0, _DynamicIDRandomList.Count);
			
			//List에 넣기
			_DynamicIDList.Add(_DynamicIDRandomList[_randomIndex]);
			
			//뽑기당첨 아이템 삭제
			_DynamicIDRandomList.RemoveAt(_randomIndex);
		}
		
		for (int i = 0 ; i < _DynamicIDList.Count ; i++)
		{
			// Stops drawing dynamic packages once the picks, statics included, reach SLOT_COUNT.
			if ( listRandomShopInfo.Count >= nShopItemCount )
				break;
			
            string strStaticPackageID = _DynamicIDList[i];
			if (true == string.IsNullOrEmpty(strStaticPackageID))
				continue;
			
            ShopTemplateData shopTemplateData = null;
            for (int nRetry = 0; shopTemplateData == null && nRetry < 10; ++nRetry)
            {
                List<ItemPackageInstance> listItemPackageInstance = BaseManager<ItemPackageManager>.Instance.GetPackageItem(strStaticPackageID, iSeedArray);
                for (int j = 0; j < listItemPackageInstance.Count; ++j)
                {
                    if (listItemPackageInstance[j] == null)
                        continue;

                    if (listItemPackageInstance[j].TYPE != eItemPackageType.E_ITEM_PACKAGE_SHOP_TEMPLATE)
                        continue;

                    shopTemplateData = BaseManager<ShopTemplateManager>.Instance.GetRandomItemShopTemplate(listItemPackageInstance[j].DATA_ID);
                    if (shopTemplateData == null)
						continue;
                }

                // 한 상점내에 중복 상품이 허용되나?
                if (shopTemplateData != null && (OVERLAP_TYPE)shopTemplateData.SHOP_OVERLAP_TYPE == OVERLAP_TYPE.FORBID && listCheckOverlapType.Contains(HavanaGlobal.GetInteger(shopTemplateData.DATA_ID)))
                    shopTemplateData = null;
            }
			
			if (shopTemplateData != null)
			{
				stMakeShopTemplatePackageInfo shopPackageInfo;
				shopPackageInfo = new stMakeShopTemplatePackageInfo();
				shopPackageInfo.shopTemplateData = shopTemplateData;
				shopPackageInfo.strStaticPackageID = strStaticPackageID;
				
				listRandomShopInfo.Add(shopPackageInfo);

                listCheckOverlapType.Add(HavanaGlobal.GetInteger(shopTemplateData.DATA_ID));
			}			
		}

        // Lets the caller's null list field be replaced through the ref parameter.
        if (listShopInstance == null)
            listShopInstance = new List<ShopInstanceData>();
		
		int nValideCount = 0;
        // nValideCount is both the write index and the slot index, so picks fill slots 0, 1, 2 and
        // so on in order. Existing objects are reused through SetData, and an index past the end
        // or holding null gets a new object.
        for (int i = 0; i < listRandomShopInfo.Count && i < nShopItemCount; ++i)
        {
            if (null == listRandomShopInfo[i].shopTemplateData)
                continue;

            ShopInstanceData newShopData = null;
			ShopTemplateData shopTemplateData	= listRandomShopInfo[i].shopTemplateData;
			bool bInsertNewData = false;
			// Insert at nValideCount when the list is this short is the same as appending, because
			// every earlier index was just filled.
			if( listShopInstance.Count <= nValideCount )
				bInsertNewData = true;
			else
			{
                newShopData = listShopInstance[nValideCount];
			}
			
			if (newShopData == null)
            {
				newShopData = new ShopInstanceData(
					listRandomShopInfo[i].shopTemplateData,
					pageType,
					nValideCount,
					listRandomShopInfo[i].strStaticPackageID );
            }
			else
			{
				newShopData.SetData(
					listRandomShopInfo[i].shopTemplateData,
					pageType,
					nValideCount,
					listRandomShopInfo[i].strStaticPackageID );
			}
			
			if (true == bInsertNewData)
                listShopInstance.Insert(nValideCount, newShopData);
			else
                listShopInstance[nValideCount] = newShopData;

			nValideCount++;
        }
		
		// Old entries past the last written slot go to _AddDeleteData and are then removed.
		// Example: 6 old entries and 4 picks overwrite indexes 0 to 3 and delete 4 and 5.
		if( listShopInstance.Count > nValideCount )
		{
			for(int i=nValideCount; i<listShopInstance.Count; i++)
			{
				_AddDeleteData(listShopInstance[i].UUID);
			}

			listShopInstance.RemoveRange(nValideCount, listShopInstance.Count - nValideCount);
		}
		
    }
	
	/// <summary>
	/// Returns null when no secret shop exists.
	/// </summary>
	public JSONObject GetSecretShopDictionary()
	{
		if (null == m_SecretShopInstance)
			return null;

        return m_SecretShopInstance.ToDictionary();
	}

    /// <summary>
    /// Allows a reset only when a secret shop exists and nothing has been bought from it yet.
    /// </summary>
    public bool IsAbleResetSecretShop()
    {
        if (null == m_SecretShopInstance)
            return false;

		// 이미 구매한 기록이 있다면 리셋할 수 없다.
		if( 0 < m_SecretShopInstance.BuyCount )
	        return false;
	

        return true;
    }

	/// <summary>
	/// Reuses an existing secret shop object and builds its new contents from arrClass.
	/// </summary>
	public void MakeNewSecretShop(int[] arrClass)
	{
		if (null == m_SecretShopInstance)
			m_SecretShopInstance = new SecretShopInstance();
		
		m_SecretShopInstance.MakeNewInstance(arrClass);
	}
	
	/// <summary>
	/// Creates the secret shop on first use, then fills it from the received JSON.
	/// </summary>
	public void ParseSecretShopData(JSONObject recvBody)
	{
		if (null == m_SecretShopInstance)
			m_SecretShopInstance = new SecretShopInstance();
		
		m_SecretShopInstance.Parse(recvBody);
	}
	
	/// <summary>
	/// Returns the package picked by the purchase, or null when SecretShopInstance.Buy reports
	/// failure.
	/// </summary>
	public ItemPackageInstance BuySecretShop()
	{
		if (null == m_SecretShopInstance)
			m_SecretShopInstance = new SecretShopInstance();
		
        SecretShopInstanceData buyData = null;
		if (m_SecretShopInstance.Buy(out buyData) == false)
			return null;
		
		return buyData.SelectedPack;
	}
	
	/// <summary>
	/// -1 means there is no secret shop.
	/// </summary>
	public int GetCostSecretShop()
	{
		if (null == m_SecretShopInstance)
			return -1;

		return m_SecretShopInstance.GetCurrentCost();
	}

	public void ResetSecretShopRecentBuy()
	{
		if (null == m_SecretShopInstance)
            return;

		m_SecretShopInstance.ResetRecentBuy();
	}

	/// <summary>
	/// -1 means there is no secret shop.
	/// </summary>
	public int GetSecretShopRecentBuy()
	{
		if (null == m_SecretShopInstance)
            return -1;

        return m_SecretShopInstance.RecentBuy;
	}

    /// <summary>
    /// Writes the numeric value after the prefix. Example: a page whose value is 3 becomes
    /// "SHOP_PAGE_TYPE_3".
    /// </summary>
    public static string EncodeSavedShopPageType(eShopPageType type)
    {
        return m_shopPageTypePrefix + (((int)type).ToString());
    }
    public static bool TryDecodeSavedShopPageType(string typeString, out eShopPageType type)
    {
        // Parses the prefix plus numeric value written by EncodeSavedShopPageType, or an enum
        // member name. Returns false for any other string.
        int nValue;
        // Any integer after the prefix is accepted and cast directly, without checking that the
        // enum defines it.
        if (typeString != null && typeString.StartsWith(m_shopPageTypePrefix, StringComparison.Ordinal)
            && int.TryParse(typeString.Substring(m_shopPageTypePrefix.Length), out nValue))
        {
            type = (eShopPageType)nValue;
            return true;
        }
        // The name form is matched case-sensitively against the declared member names.
        if (typeString != null && Enum.IsDefined(typeof(eShopPageType), typeString))
        {
            type = (eShopPageType)Enum.Parse(typeof(eShopPageType), typeString);
            return true;
        }
        type = default(eShopPageType);
        return false;
    }

    /// <summary>
    /// Serializes only the reset schedule: for each page type with a non-empty list and a nonzero
    /// next time, the page name maps to the tick value as a string. Shop entries are not included.
    /// </summary>
    public override string ToString()
    {
        JSONObject jsonObject = JSONDataStruct.MakeDictionary();
        
        JSONObject dicShopInitTime = JSONDataStruct.MakeDictionary();
		// 이전 쉽 리셋 시간을 저장하지 않고, 넘어왔기에 일단 디폴트 데이터를 가지도록 변경한다.
        Array values = Enum.GetValues(typeof(eShopPageType));
        foreach (eShopPageType eType in values)
        {
            string strKey = eType.ToString("F");
			
			List<ShopInstanceData> iterListShopInstanceData = GetListShopInstanceData(strKey);
			if (null == iterListShopInstanceData || iterListShopInstanceData.Count == 0)
				continue;
			
			if (GetNextInitTime(strKey) == 0)
				continue;
			
			dicShopInitTime[strKey] = GetNextInitTime(strKey).ToString();
        }
        
        jsonObject["SHOP_INIT_TIME"] = dicShopInitTime;

        string strSave = jsonObject.ToString();
        // Disposed after the string is taken, so the JSON object is not used again.
        jsonObject.Dispose();

        return strSave;
    }
}


/// <summary>
/// Special shop action that grants one configured item and creates a mission of the configured
/// type, refused once that mission already exists.
/// </summary>
public class ShopSpecialActivity_CreateMission : BaseShopSpecialActivity
{
    /// <summary>
    /// 0 until Parse reads CREATE_ITEM_ID; IsAbleAction refuses the action when no item template
    /// exists for it.
    /// </summary>
    private int m_CreateItemID = 0;
    private eMissionInfoType m_eMissionInfo = eMissionInfoType.E_MISSION_INFO_TYPE_GROWTH_PACKAGE_1;

    public ShopSpecialActivity_CreateMission()
        : base()
    {
    }

    /// <summary>
    /// Checks in order: server and database present, item template known, mission not yet present;
    /// each failure returns its own result code.
    /// </summary>
    public override ePacketResult IsAbleAction(VirtualServerManager serverManager)
    {
        if ((serverManager == null) || (serverManager.DATA_BASE == null))
            return ePacketResult.PACKET_RESULT_UNKNOWN_DATA;

        BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetItemTemplate(m_CreateItemID);
        if (template == null)
            return ePacketResult.PACKET_RESULT_UNKNOWN_DATA;

        MissionInstance missionInstance = serverManager.DATA_BASE.Mission_Instance;
        // Owning the mission is taken as the action already having been applied.
        if (missionInstance.HasMission(m_eMissionInfo))
            return ePacketResult.PACKET_RESULT_LOGIN_REWARD_ALREADY_APPLIED;

        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }

    /// <summary>
    /// Does not re-run IsAbleAction, so callers are expected to check it first.
    /// </summary>
    public override void DoSpecialAction(VirtualServerManager serverManager)
    {
        if ((serverManager == null) || (serverManager.DATA_BASE == null))
            return;

        // Grants exactly one of the item, then creates the mission, passing true to MakeMission.
        serverManager.DATA_BASE.Item_Instance.AddItem(m_CreateItemID, 1, null);
        serverManager.DATA_BASE.Mission_Instance.MakeMission(m_eMissionInfo, serverManager.DATA_BASE, true);
    }

    /// <summary>
    /// The base data must parse first; the two fields are then read as integers, and the mission
    /// value is cast to eMissionInfoType.
    /// </summary>
    public override bool Parse(JSONNode jObject)
    {
        if (base.Parse(jObject) == false)
            return false;

        if (jObject == null)
            return false;

        m_CreateItemID = JSONDataStruct.GetDataInt(jObject, "CREATE_ITEM_ID");
        m_eMissionInfo = (eMissionInfoType)JSONDataStruct.GetDataInt(jObject, "MISSION_INFO_TYPE");

        return true;
    }
}
