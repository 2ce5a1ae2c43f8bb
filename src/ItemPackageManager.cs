/*
 * Loads two JSON tables of package rows into dictionaries keyed by package id and turns those rows
 * into concrete ItemPackageInstance rewards. Init requests both files through LoadDataFile with
 * callbacks; until a callback has filled its dictionary, lookups there return null or empty
 * results. Callers either expand every row of a package (GetAllItemAtPackage, GetChoiceItemList)
 * or draw rows by weighted random choice with per-mode repeat limits (GetPackageItem,
 * GetChoiceItemAtPackage). In both paths group rows become item templates from ItemManager
 * filtered by a class array, and each count is drawn from MIN_COUNT up to MAX_COUNT and rounded
 * down to a multiple of UNIT.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class ItemPackageManager : BaseManager<ItemPackageManager>
{
    /// <summary>
    /// Rows from ITEM_PACKAGE_TEMPLATE, keyed by top-level JSON key; the default source for every
    /// lookup.
    /// </summary>
    Dictionary<string, List<ItemPackageInfo>> m_dicItemPackage = new Dictionary<string, List<ItemPackageInfo>>();
    /// <summary>
    /// Rows from RESOLUTION_TEMPLATE, read only when a caller passes
    /// E_ITEM_PACKAGE_DATA_RESOLUTION.
    /// </summary>
    Dictionary<string, List<ItemPackageInfo>> m_dicResolutionPackage = new Dictionary<string, List<ItemPackageInfo>>();

    public ItemPackageManager()
    {

    }
    public override void Init()
    {
        string itemTemplate = "ITEM_PACKAGE_TEMPLATE";
        string resolutionTemplate = "RESOLUTION_TEMPLATE";
        // Each loader callback fills only its own dictionary.
        LoadDataFile(itemTemplate, LoadItemPackage, eLoadDataPriority.NORMAL);
        LoadDataFile(resolutionTemplate, LoadResolutionPackage, eLoadDataPriority.NORMAL);
    }

    /// <summary>
    /// Turns each top-level key into one list of rows. A value that is not an array still gets an
    /// entry, with an empty list, so lookups of that key return an empty list rather than null.
    /// </summary>
    void LoadResolutionPackage(JSONNode root)
    {
        JSONObject rootData = root as JSONObject;
        if (rootData == null)
            return;
        JSONObject.Enumerator iter = rootData.GetEnumerator();

        while (iter.MoveNext())
        {
            System.Collections.Generic.KeyValuePair<string, JSONNode> key = iter.Current;
            List<ItemPackageInfo> packageList = new List<ItemPackageInfo>();
            JSONArray array = key.Value as JSONArray;
            if (array != null)
            {
                foreach (JSONNode node in array)
                {
                    ItemPackageInfo packageInfo = new ItemPackageInfo();
                    // Enum casts are unchecked, so any integer in the file becomes the enum value
                    // as it stands.
                    packageInfo.TYPE = (eItemPackageType)node[eIItemPackageProperty.TYPE.ToString()].AsInt;
                    packageInfo.MODE = (eItemPackageMode)node[eIItemPackageProperty.MODE.ToString()].AsInt;
                    packageInfo.GROUP_ID = node[eIItemPackageProperty.GROUP_ID.ToString()].AsInt;
                    packageInfo.DATA_ID = (string)node[eIItemPackageProperty.DATA_ID.ToString()];
                    packageInfo.MIN_COUNT = node[eIItemPackageProperty.MIN_COUNT.ToString()].AsInt;
                    packageInfo.MAX_COUNT = node[eIItemPackageProperty.MAX_COUNT.ToString()].AsInt;
                    packageInfo.UNIT = node[eIItemPackageProperty.UNIT.ToString()].AsInt;
                    packageInfo.RATE = node[eIItemPackageProperty.RATE.ToString()].AsFloat;
                    packageInfo.LEVEL_LIMIT = node[eIItemPackageProperty.LEVEL_LIMIT.ToString()].AsInt;
                    packageInfo.SEND_POST = (eItemReceiveType)node[eIItemPackageProperty.SEND_POST.ToString()].AsInt;
                    packageList.Add(packageInfo);
                }
            }
            // Add rather than the indexer, so a key that is already stored throws instead of
            // replacing its list.
            m_dicResolutionPackage.Add(key.Key, packageList);
        }
    }

    /// <summary>
    /// Same parsing as LoadResolutionPackage, but into m_dicItemPackage; the field reads of the two
    /// loaders must be kept in step.
    /// </summary>
    void LoadItemPackage(JSONNode root)
    {
        JSONObject rootData = root as JSONObject;

        if (rootData == null)
            return;
        JSONObject.Enumerator iter = rootData.GetEnumerator();

        while (iter.MoveNext())
        {
            KeyValuePair<string, JSONNode> key = iter.Current;
            List<ItemPackageInfo> packageList = new List<ItemPackageInfo>();
            JSONArray array = key.Value as JSONArray;
            if (array != null)
            {
                foreach (JSONNode node in array)
                {
                    ItemPackageInfo packageInfo = new ItemPackageInfo();
                    packageInfo.TYPE = (eItemPackageType)node[eIItemPackageProperty.TYPE.ToString()].AsInt;
                    packageInfo.MODE = (eItemPackageMode)node[eIItemPackageProperty.MODE.ToString()].AsInt;
                    packageInfo.GROUP_ID = node[eIItemPackageProperty.GROUP_ID.ToString()].AsInt;
                    packageInfo.DATA_ID = (string)node[eIItemPackageProperty.DATA_ID.ToString()];
                    packageInfo.MIN_COUNT = node[eIItemPackageProperty.MIN_COUNT.ToString()].AsInt;
                    packageInfo.MAX_COUNT = node[eIItemPackageProperty.MAX_COUNT.ToString()].AsInt;
                    packageInfo.UNIT = node[eIItemPackageProperty.UNIT.ToString()].AsInt;
                    packageInfo.RATE = node[eIItemPackageProperty.RATE.ToString()].AsFloat;
                    packageInfo.LEVEL_LIMIT = node[eIItemPackageProperty.LEVEL_LIMIT.ToString()].AsInt;
                    packageInfo.SEND_POST = (eItemReceiveType)node[eIItemPackageProperty.SEND_POST.ToString()].AsInt;
                    packageList.Add(packageInfo);
                }
            }
            m_dicItemPackage.Add(key.Key, packageList);
        }
    }

    /// <summary>
    /// Builds a two-entry class filter, 0 and the TYPE_CLASS of the character at the user's
    /// selected tree index, then expands every row of the item package with it. The result is null
    /// for an empty or unknown key, passed through from GetAllItemAtPackage.
    /// </summary>
    public List<ItemPackageInstance> GetMissionPackageItem(string strKey)
    {
        int[] arrCharclass = new int[2];
        arrCharclass[0] = 0;
        // Requires the current user, its character data and that character's template to exist; a
        // null anywhere in this chain throws.
        CharacterInstanceData eCharacterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
        arrCharclass[1] = eCharacterData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);
        return GetAllItemAtPackage(strKey, arrCharclass, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
    }

    /// <summary>
    /// Returns the first plain item row whose DATA_ID parses to 1, or null. Because &amp;&amp;
    /// short-circuits, DATA_ID_INT is evaluated only on E_ITEM_PACKAGE_ITEM rows, so non-numeric
    /// ids on other row types do not throw here.
    /// </summary>
    public ItemPackageInfo GetStageClearGoldItemPackage(string strKey, ePackageDataType packageDataType = ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM)
    {
        List<ItemPackageInfo> packageList = GetPackageItemList(strKey, packageDataType);

        if (packageList == null)
        {
            return null;
        }

        for(int i = 0; i < packageList.Count; i++)
        {
            if(packageList[i].TYPE == eItemPackageType.E_ITEM_PACKAGE_ITEM && packageList[i].DATA_ID_INT == 1)
            {
                return packageList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first E_ITEM_PACKAGE_EXP row in list order, or null when the key is empty,
    /// unknown or has no such row.
    /// </summary>
    public ItemPackageInfo GetStageClearExpItemPackage(string strKey, ePackageDataType packageDataType = ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM)
    {
        List<ItemPackageInfo> packageList = GetPackageItemList(strKey, packageDataType);

        if (packageList == null)
        {
            return null;
        }

        for (int i = 0; i < packageList.Count; i++)
        {
            if (packageList[i].TYPE == eItemPackageType.E_ITEM_PACKAGE_EXP)
            {
                return packageList[i];
            }
        }
        return null;
    }



    /// <summary>
    /// Looks up m_dicItemPackage only and returns the stored list itself, so a caller that changes
    /// it changes the loaded table; null for an empty or unknown key.
    /// </summary>
    public List<ItemPackageInfo> GetPackageItemList(string strKey, ePackageDataType packageDataType = ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM) 
    {
        List<ItemPackageInfo> listPackage = null;
        if (string.IsNullOrEmpty(strKey))
            return null;

        m_dicItemPackage.TryGetValue(strKey, out listPackage);
        return listPackage;
    }

    /// <summary>
    /// Expands every row of the package without random selection; only the counts are random.
    /// Returns an empty list, never null, for an empty id, an unknown key or a packageDataType
    /// outside the two handled cases.
    /// </summary>
    public List<ItemPackageInstance> GetChoiceItemList(string strchoiceID, int[] arrCharclass, ePackageDataType packageDataType = ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM)
    {
        List<ItemPackageInfo> listPackage = null;
        List<ItemPackageInstance> listInstance = new List<ItemPackageInstance>();
        if (string.IsNullOrEmpty(strchoiceID) == true)
            return listInstance;
        switch (packageDataType)
        {
            case ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM:
                m_dicItemPackage.TryGetValue(strchoiceID, out listPackage);
                break;
            case ePackageDataType.E_ITEM_PACKAGE_DATA_RESOLUTION:
                m_dicResolutionPackage.TryGetValue(strchoiceID, out listPackage);
                break;
        }

        if (listPackage == null)
            return listInstance;

        for (int i = 0; i < listPackage.Count; i++)
        {
            ItemPackageInfo info = listPackage[i];
            // Null rows are skipped.
            if (info == null)
                continue;
            else
            {
                ItemPackageInstance instance = new ItemPackageInstance();
                // A group row fans out into one instance per template that ItemManager returns for
                // the class filter, each with its own count roll; a null template list skips the
                // whole row.
                if (info.TYPE == eItemPackageType.E_ITEM_PACKAGE_ITEM_GROUP)
                {
                    List<BaseItemTemplate> itemTempList = BaseManager<ItemManager>.Instance.GetGroupItemTemplate(info.DATA_ID, arrCharclass);
                    if (itemTempList == null)
                        continue;
                    for (int j = 0; j < itemTempList.Count; j++)
                    {
                        if (itemTempList[j] == null)
                            continue;

                        // A new instance per template, so the list never holds the same object
                        // twice.
                        instance = new ItemPackageInstance();
                        instance.DATA_ID = itemTempList[j].ItemTemplateID.ToString();
                        instance.TYPE = eItemPackageType.E_ITEM_PACKAGE_ITEM;
                        // The int overload of Random.Range excludes the maximum: MIN 10 and MAX 20
                        // give 10 to 19, and with UNIT 5 a roll of 17 becomes 15. When MAX equals
                        // MIN the result is MIN.
                        int nCount = UnityEngine.Random.Range(info.MIN_COUNT, info.MAX_COUNT);
                        if (info.UNIT > 0)
                            nCount -= nCount % info.UNIT;
                        // Counts that round down to zero or below drop the entry, e.g. UNIT 10
                        // with a roll of 7 gives 0.
                        if (nCount <= 0)
                            continue;

                        instance.COUNT = nCount;
                        instance.RECEIVE_TYPE = info.SEND_POST;

                        listInstance.Add(instance);
                    }
                }
                else
                {
                    // A non-group row keeps its own DATA_ID and TYPE.
                    instance.DATA_ID = info.DATA_ID;
                    instance.TYPE = info.TYPE;
                    int nCount = UnityEngine.Random.Range(info.MIN_COUNT, info.MAX_COUNT);
                    if (info.UNIT > 0)
                        nCount -= nCount % info.UNIT;
                    if (nCount <= 0)
                        continue;
                    instance.COUNT = nCount;
                    instance.RECEIVE_TYPE = info.SEND_POST;
                    listInstance.Add(instance);
                }
            }
        }

        return listInstance;
    }

    /// <summary>
    /// Draws nCount rows by weighted random choice and then converts each draw into an instance.
    /// This follows the same algorithm as GetPackageItem without a ban list, and group rows resolve
    /// through GetGroupRandomItemTemplate without the exclusive flag. A row may be drawn more than
    /// once unless its MODE forbids it.
    /// </summary>
    public List<ItemPackageInstance> GetChoiceItemAtPackage(string strchoiceID, int nCount, int[] arrCharclass, ePackageDataType packageDataType = ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM)
    {
        List<ItemPackageInfo> listPackage = null;
        List<ItemPackageInstance> listInstance = new List<ItemPackageInstance>();
        if (string.IsNullOrEmpty(strchoiceID) == true)
            return listInstance;

        switch (packageDataType)
        {
            case ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM:
                m_dicItemPackage.TryGetValue(strchoiceID, out listPackage);
                break;
            case ePackageDataType.E_ITEM_PACKAGE_DATA_RESOLUTION:
                m_dicResolutionPackage.TryGetValue(strchoiceID, out listPackage);
                break;
        }

        if (listPackage == null)
            return listInstance;

        List<ItemPackageInfo> lotteryList = new List<ItemPackageInfo>();
        List<ItemPackageInfo> selectedList = new List<ItemPackageInfo>();

        // Each pass rebuilds the pool from all rows, minus those blocked by earlier picks, so the
        // pool and its total weight can shrink as selectedList grows.
        for (int i = 0; i < nCount; i++)
        {
            float fTotalRate = 0;
            lotteryList.Clear();

            foreach (ItemPackageInfo info in listPackage)
            {
                // A SAME_CHECK row can be picked at most once per call. Contains compares
                // references, which holds because selectedList stores the same row objects.
                if (info.MODE == eItemPackageMode.E_ITEM_PACKAGE_MODE_SAME_CHECK && selectedList.Contains(info) == true)
                    continue;
                // Modes from MAX_2 upward cap picks per GROUP_ID: MAX_2 allows 2 and each later
                // enum value one more. E.g. a MAX_2 row whose group already has two selected MAX_2
                // rows counts 2 down to 0 and is left out; only rows with the same MODE are
                // counted.
                if (info.MODE >= eItemPackageMode.E_ITEM_PACKAGE_MODE_MAX_2)
                {
                    int checkCount = (int)(info.MODE - eItemPackageMode.E_ITEM_PACKAGE_MODE_MAX_2 + 2);
                    bool isexist = false;

                    foreach (ItemPackageInfo check in selectedList)
                    {
                        if(check.MODE == info.MODE && check.GROUP_ID == info.GROUP_ID)
                        {
                            checkCount--;
                            if(checkCount == 0)
                            {
                                isexist = true;
                                break;
                            }
                        }
                    }

                    if (isexist == true)
                        continue;
                }

                lotteryList.Add(info);
                fTotalRate += info.RATE;
            }

            // The float Random.Range includes both ends, and the scan picks the first row whose
            // running sum reaches the roll. E.g. rates 30 and 70 with a roll of 45: 30 falls
            // short, then 100 selects the second row. An empty pool selects nothing on that pass,
            // and a total of 0 takes the first pooled row.
            float fRandRate = UnityEngine.Random.Range(0.0f, fTotalRate);
            float lastRate = 0;
            foreach (ItemPackageInfo info in lotteryList)
            {
                lastRate += info.RATE;
                if (lastRate >= fRandRate)
                {
                    selectedList.Add(info);
                    break;
                }
            }
        }

        // Templates and counts are rolled only after all draws. An entry whose group yields no
        // template or whose count rounds to zero is dropped, so the result can hold fewer than
        // nCount items.
        foreach (ItemPackageInfo info in selectedList)
        {
            ItemPackageInstance instance = new ItemPackageInstance();
            if (info.TYPE == eItemPackageType.E_ITEM_PACKAGE_ITEM_GROUP)
            {
                BaseItemTemplate itemTemp = BaseManager<ItemManager>.Instance.GetGroupRandomItemTemplate(info.DATA_ID, arrCharclass);
                if (itemTemp == null)
                    continue;
                instance.DATA_ID = itemTemp.ItemTemplateID.ToString();
                instance.TYPE = eItemPackageType.E_ITEM_PACKAGE_ITEM;
            }
            else
            {
                instance.DATA_ID = info.DATA_ID;
                instance.TYPE = info.TYPE;
            }
            int nCount2 = UnityEngine.Random.Range(info.MIN_COUNT, info.MAX_COUNT);
            if (info.UNIT > 0)
                nCount2 -= nCount2 % info.UNIT;
            if (nCount2 <= 0)
                continue;
            instance.COUNT = nCount2;
            instance.RECEIVE_TYPE = info.SEND_POST;

            listInstance.Add(instance);
        }

        return listInstance;
    }

    /// <summary>
    /// Same expansion as GetChoiceItemList, but returns null instead of an empty list for an empty
    /// id or a missing package.
    /// </summary>
    public List<ItemPackageInstance> GetAllItemAtPackage(string strPackageID, int[] arrCharclass, ePackageDataType packageDataType = ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM)
    {
        if (string.IsNullOrEmpty(strPackageID) == true)
            return null;

        List<ItemPackageInfo> listPackage = null;
        switch (packageDataType)
        {
            case ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM:
                m_dicItemPackage.TryGetValue(strPackageID, out listPackage);
                break;
            case ePackageDataType.E_ITEM_PACKAGE_DATA_RESOLUTION:
                m_dicResolutionPackage.TryGetValue(strPackageID, out listPackage);
                break;
        }

        if (listPackage == null)
            return null;

        List<ItemPackageInstance> listInstance = new List<ItemPackageInstance>();

        for (int i = 0; i < listPackage.Count; i++)
        {
            ItemPackageInfo info = listPackage[i];
            if (info == null)
                continue;
            else
            {
                ItemPackageInstance instance = new ItemPackageInstance();
                if (info.TYPE == eItemPackageType.E_ITEM_PACKAGE_ITEM_GROUP)
                {
                    List<BaseItemTemplate> itemTempList = BaseManager<ItemManager>.Instance.GetGroupItemTemplate(info.DATA_ID, arrCharclass);
                    if (itemTempList == null)
                        continue;
                    for (int j = 0; j < itemTempList.Count; j++)
                    {
                        if (itemTempList[j] == null)
                            continue;

                        instance = new ItemPackageInstance();
                        instance.DATA_ID = itemTempList[j].ItemTemplateID.ToString();
                        instance.TYPE = eItemPackageType.E_ITEM_PACKAGE_ITEM;
                        int nCount = UnityEngine.Random.Range(info.MIN_COUNT, info.MAX_COUNT);
                        if (info.UNIT > 0)
                            nCount -= nCount % info.UNIT;
                        if (nCount <= 0)
                            continue;

                        instance.COUNT = nCount;
                        instance.RECEIVE_TYPE = info.SEND_POST;

                        listInstance.Add(instance);
                    }
                }
                else
                {
                    instance.DATA_ID = info.DATA_ID;
                    instance.TYPE = info.TYPE;
                    int nCount = UnityEngine.Random.Range(info.MIN_COUNT, info.MAX_COUNT);
                    if (info.UNIT > 0)
                        nCount -= nCount % info.UNIT;
                    if (nCount <= 0)
                        continue;
                    instance.COUNT = nCount;
                    instance.RECEIVE_TYPE = info.SEND_POST;
                    listInstance.Add(instance);
                }
            }
        }

        return listInstance;
    }

    /// <summary>
    /// The main weighted draw: the same pool rules as GetChoiceItemAtPackage, plus a ban list that
    /// removes plain item rows by numeric template id before each draw. bExclusive is passed to
    /// ItemManager when a group row is resolved.
    /// </summary>
    public List<ItemPackageInstance> GetPackageItem(string strKey, int[] arrCharclass, int nCount = 1, bool bExclusive = false, ePackageDataType packageDataType = ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM, List<int> banItemTemplateId = null)
    {
        List<ItemPackageInfo> listPackage = null;
        List<ItemPackageInstance> listInstance = new List<ItemPackageInstance>();
        if (string.IsNullOrEmpty(strKey) == true)
            return listInstance;
        switch (packageDataType)
        {
            case ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM:
                m_dicItemPackage.TryGetValue(strKey, out listPackage);
                break;
            case ePackageDataType.E_ITEM_PACKAGE_DATA_RESOLUTION:
                m_dicResolutionPackage.TryGetValue(strKey, out listPackage);
                break;
        }
        if (listPackage == null)
            return listInstance;

        List<ItemPackageInfo> lotteryList = new List<ItemPackageInfo>();
        List<ItemPackageInfo> selectedList = new List<ItemPackageInfo>();

        for (int i = 0; i < nCount; i++)
        {
            float fTotalRate = 0;
            lotteryList.Clear();

            foreach (ItemPackageInfo info in listPackage)
            {
                // Only E_ITEM_PACKAGE_ITEM rows are checked against the ban list; group rows are
                // not filtered here.
                if (info.TYPE == eItemPackageType.E_ITEM_PACKAGE_ITEM && banItemTemplateId != null && banItemTemplateId.Contains(HavanaGlobal.GetInteger(info.DATA_ID)))
                {
                    continue;
                }
                if (info.MODE == eItemPackageMode.E_ITEM_PACKAGE_MODE_SAME_CHECK && selectedList.Contains(info) == true )
                    continue;
                if (info.MODE >= eItemPackageMode.E_ITEM_PACKAGE_MODE_MAX_2)
                {
                    // Same per-group cap as in GetChoiceItemAtPackage: MAX_2 allows 2 picks, and
                    // each later mode allows one more.
                    int checkCount = (int)( info.MODE - eItemPackageMode.E_ITEM_PACKAGE_MODE_MAX_2 + 2);
                    bool isexist = false;

                    foreach (ItemPackageInfo check in selectedList)
                    {
                        if (check.MODE == info.MODE && check.GROUP_ID == info.GROUP_ID)
                        {
                            checkCount--;
                            if (checkCount == 0)
                            {
                                isexist = true;
                                break;
                            }
                        }
                    }

                    if (isexist == true)
                        continue;
                }

                lotteryList.Add(info);
                fTotalRate += info.RATE;
            }

            // Cumulative weighted pick; with rates 30 and 70, any roll above 30 selects the second
            // row.
            float fRandRate = UnityEngine.Random.Range(0.0f, fTotalRate);
            float lastRate = 0;
            foreach (ItemPackageInfo info in lotteryList)
            {
                lastRate += info.RATE;
                if (lastRate >= fRandRate)
                {
                    selectedList.Add(info);
                    break;
                }
            }
        }

        foreach (ItemPackageInfo info in selectedList)
        {
            ItemPackageInstance instance = new ItemPackageInstance();
            if (info.TYPE == eItemPackageType.E_ITEM_PACKAGE_ITEM_GROUP)
            {
                BaseItemTemplate itemTemp = BaseManager<ItemManager>.Instance.GetGroupRandomItemTemplate(info.DATA_ID, arrCharclass, bExclusive);
                if (itemTemp == null)
                    continue;
                instance.DATA_ID = itemTemp.ItemTemplateID.ToString();
                instance.TYPE = eItemPackageType.E_ITEM_PACKAGE_ITEM;
            }
            else
            {
                instance.DATA_ID = info.DATA_ID;
                instance.TYPE = info.TYPE;
            }
            // Each selected row gets its own count roll, so two draws of the same row can yield
            // different counts.
            int nCount2 = UnityEngine.Random.Range(info.MIN_COUNT, info.MAX_COUNT);
            if (info.UNIT > 0)
                nCount2 -= nCount2 % info.UNIT;
            if (nCount2 <= 0)
                continue;
            instance.COUNT = nCount2;
            instance.RECEIVE_TYPE = info.SEND_POST;

            listInstance.Add(instance);
        }

        return listInstance;

    }

    /// <summary>
    /// Picks one template to represent a row: the first template of a group for the class filter,
    /// or the template of a plain item. Other row types and empty groups give null, and itemInfo
    /// must not be null.
    /// </summary>
    public BaseItemTemplate GetSampleItem(ItemPackageInfo itemInfo, int[] charClass)
    {
        if (itemInfo.TYPE == eItemPackageType.E_ITEM_PACKAGE_ITEM_GROUP)
        {
            List<BaseItemTemplate> itemtemplateList = BaseManager<ItemManager>.Instance.GetGroupItemTemplate(itemInfo.DATA_ID, charClass);
            if (itemtemplateList != null && itemtemplateList.Count > 0)
            {
                return itemtemplateList[0];
            }
        }
        else if (itemInfo.TYPE == eItemPackageType.E_ITEM_PACKAGE_ITEM)
        {
            BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(HavanaGlobal.GetInteger(itemInfo.DATA_ID));
            return itemTemplate;
        }
        return null;

    }

    /// <summary>
    /// Builds one instance from a single row. Groups resolve through the GetGroupRandomItemTemplate
    /// overload that takes nAccountLevel instead of a class filter. Unlike the list builders, it
    /// returns the count as rolled, even zero or below, and does not set RECEIVE_TYPE.
    /// </summary>
    public ItemPackageInstance MakeItemInstance(ItemPackageInfo itemPackageInfo , int nAccountLevel = 1)
    {
        if (itemPackageInfo == null)
            return null;

        ItemPackageInstance eItemIns = new ItemPackageInstance();
        if (itemPackageInfo.TYPE == eItemPackageType.E_ITEM_PACKAGE_ITEM_GROUP)
        {
            BaseItemTemplate itemTemp = BaseManager<ItemManager>.Instance.GetGroupRandomItemTemplate(itemPackageInfo.DATA_ID , nAccountLevel);
            if (itemTemp == null)
                return null;

            eItemIns.DATA_ID = itemTemp.ItemTemplateID.ToString();
            eItemIns.TYPE = eItemPackageType.E_ITEM_PACKAGE_ITEM;
        }
        else
        {
            eItemIns.DATA_ID = itemPackageInfo.DATA_ID;
            eItemIns.TYPE = itemPackageInfo.TYPE;
        }

        // E.g. MIN 0, MAX 3 and UNIT 2 roll 0, 1 or 2, which become 0, 0 or 2.
        int nCount = UnityEngine.Random.Range(itemPackageInfo.MIN_COUNT, itemPackageInfo.MAX_COUNT);
        if (itemPackageInfo.UNIT > 0)
            nCount -= nCount % itemPackageInfo.UNIT;

        eItemIns.COUNT = nCount;
        return eItemIns;
    }

}
