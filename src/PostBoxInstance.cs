/*
 * Holds one player's mailbox of post entries together with a separate list of deleted entry UUIDs.
 * Entries are built from a post template. The instance paths build an entry, append it to
 * m_listPostBox and set CHANGE_DATA. The static paths only build and return entries, so the caller
 * adds them with AddData. RemovePostBox, ClearPostBox, CheckAndUpdateDate and ApplyPostboxLimit
 * each pass every UUID they remove to _AddDeleteData, while GetDeletePostBox and
 * CompleteDeletePostBox read and then empty LIST_DELETE_POSTBOX. Every new entry starts with
 * MODIFIER set, and it stays set until CompleteModifierPostBox clears it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PostBoxInstance : BaseInstanceManager
{
    [SerializeField]
    private List<PostBoxInstanceData> m_listPostBox = new List<PostBoxInstanceData>();
    [System.NonSerialized]
    List<string> m_listDeletePostBox = new List<string>();
    /// <summary>
    /// A scratch list that CheckAndUpdateDate reuses on each call, so expired entries are removed
    /// only after the enumeration of m_listPostBox has finished.
    /// </summary>
    List<PostBoxInstanceData> listDeleteTemp = new List<PostBoxInstanceData>();

    public override eInstanceManagerType MANAGER_TYPE
    {
        get { return eInstanceManagerType.POST; }
    }

    public List<string> LIST_DELETE_POSTBOX
    {
        get {
            // ClearData sets the field to null, so the getter makes a new empty list instead of
            // returning null.
            if (m_listDeletePostBox == null)
            {
                m_listDeletePostBox = new List<string>();
            }
            return m_listDeletePostBox;
        }
    }

    /// <summary>
    /// Calls ClearData on each entry, then empties both lists and sets them to null. After this,
    /// any member that reads m_listPostBox directly must not run until the list is assigned again.
    /// </summary>
    public override void ClearData()
    {
        if(m_listPostBox != null)
        {
            for(int i=0; i<m_listPostBox.Count; ++i)
            {
                m_listPostBox[i].ClearData();
            }

            m_listPostBox.Clear();
            m_listPostBox = null;
        }

        if(m_listDeletePostBox != null)
        {
            m_listDeletePostBox.Clear();
            m_listDeletePostBox = null;
        }
    }

    public void AddData(PostBoxInstanceData instanceData)
    {
        m_listPostBox.Add(instanceData);
    }

    /// <summary>
    /// Chooses a creation path from DATA_ID_TYPE. NO_ITEM and ITEM_TEMPLATE_ID give one entry, and
    /// ITEM_PACKAGE_ID gives one entry per package item. Every entry returned is also stored in
    /// m_listPostBox; any other type returns null.
    /// </summary>
    public PostBoxInstanceData[] CreatePostBox(PostTemplateData postTemplateData, VirtualDatabase database, ePostReasonType reason)
    {
        if (postTemplateData == null)
        {
            return null;
        }

        switch(postTemplateData.DATA_ID_TYPE)
        {
            case ePostDataIDType.NO_ITEM:
            case ePostDataIDType.ITEM_TEMPLATE_ID:
                return _CreatePostBox(postTemplateData, reason);
            case ePostDataIDType.ITEM_PACKAGE_ID:
                return _CreatePostBoxFromPackage(postTemplateData, database, reason);
            default:
                break;
        }

        return null;
    }

    public PostBoxInstanceData[] _CreatePostBox(PostTemplateData postTemplateData, ePostReasonType reason)
    {
        if(postTemplateData == null)
        {
            return null;
        }

        // Stays 0 for NO_ITEM, so the entry carries no item. Types other than NO_ITEM and
        // ITEM_TEMPLATE_ID are rejected below.
        int nItemTID = 0;
        if(postTemplateData.DATA_ID_TYPE == ePostDataIDType.ITEM_TEMPLATE_ID)
        {
            // A DATA_ID that yields 0 is treated as having no valid item id, and no entry is made.
            nItemTID = HavanaGlobal.GetInteger(postTemplateData.DATA_ID);
            if(nItemTID == 0)
            {
                return null;
            }
        }
        else if(postTemplateData.DATA_ID_TYPE != ePostDataIDType.NO_ITEM)
        {
            return null;
        }
        
        string strUUID = HavanaGlobal.GenerateID();

        string strName = BaseManager<StringTable>.Instance.GetString(postTemplateData.POST_TITLE);
        string strTooltip = BaseManager<StringTable>.Instance.GetString(postTemplateData.POST_TOOLTIP);
        
        // Uses the instance overload, so the new entry is already appended to m_listPostBox and
        // CHANGE_DATA is set before the one-element array is returned.
        PostBoxInstanceData instanceData = CreatePostBox(strUUID, postTemplateData.GetDestroyTicks(), ePostBoxStringType.E_POST_BOX_STRING_CUSTOM, ePostBoxStringType.E_POST_BOX_STRING_CUSTOM, strName, strTooltip, postTemplateData.POST_ICON, nItemTID, postTemplateData.DATA_ID_COUNT, reason);
        if(instanceData == null)
        {
            return null;
        }

        return new PostBoxInstanceData[] { instanceData };
    }

    /// <summary>
    /// Has no instance to store into: entries are built by CreatePostBoxStatic and returned, and
    /// the caller must add them with AddData. Unlike the instance path, NO_ITEM returns null here,
    /// and package ids are expanded without a character class.
    /// </summary>
    public static PostBoxInstanceData[] CreatePostBox(PostTemplateData postTemplateData, ePostReasonType reason)
    {
        if (postTemplateData == null)
        {
            return null;
        }

        int nItemTID = 0;
        if (postTemplateData.DATA_ID_TYPE == ePostDataIDType.ITEM_TEMPLATE_ID)
        {
            nItemTID = HavanaGlobal.GetInteger(postTemplateData.DATA_ID);
            if (nItemTID == 0)
            {
                return null;
            }
        }
        else if (postTemplateData.DATA_ID_TYPE == ePostDataIDType.ITEM_PACKAGE_ID)
        {
            // Package ids go to the static package expansion, which never looks at a character.
            return _CreatePostBoxFromPackagestatic(postTemplateData, reason);
        }
        else if (postTemplateData.DATA_ID_TYPE == ePostDataIDType.NO_ITEM)
        {
            return null;
        }

        string strUUID = HavanaGlobal.GenerateID();

        string strName = BaseManager<StringTable>.Instance.GetString(postTemplateData.POST_TITLE);
        string strTooltip = BaseManager<StringTable>.Instance.GetString(postTemplateData.POST_TOOLTIP);

        // Any DATA_ID_TYPE not handled above reaches this call with nItemTID still 0.
        PostBoxInstanceData instanceData = CreatePostBoxStatic(strUUID, postTemplateData.GetDestroyTicks(), ePostBoxStringType.E_POST_BOX_STRING_CUSTOM, ePostBoxStringType.E_POST_BOX_STRING_CUSTOM, strName, strTooltip, postTemplateData.POST_ICON, nItemTID, postTemplateData.DATA_ID_COUNT, reason);
        if (instanceData == null)
        {
            return null;
        }

        return new PostBoxInstanceData[] { instanceData };
    }

    /// <summary>
    /// Expands a package template into one unattached entry per package item. Each entry gets its
    /// own GenerateID value, and the title and tooltip are looked up again for each item.
    /// </summary>
    static PostBoxInstanceData[] _CreatePostBoxFromPackagestatic(PostTemplateData postTemplateData, ePostReasonType reason)
    {
        if(postTemplateData == null || postTemplateData.DATA_ID_TYPE != ePostDataIDType.ITEM_PACKAGE_ID)
        {
            return null;
        }

        // Only the single leading 0 is passed here, whereas the database-backed path also appends
        // the receiving character's TYPE_CLASS value.
        int[] arrPackage = new int[1] { 0 };
        List<ItemPackageInstance> listPackageInstance = BaseManager<ItemPackageManager>.Instance.GetPackageItem(postTemplateData.DATA_ID, arrPackage, postTemplateData.DATA_ID_COUNT);
        if(listPackageInstance.Count <= 0)
        {
            return null;
        }

        List<PostBoxInstanceData> list = new List<PostBoxInstanceData>();
        for(int i=0; i<listPackageInstance.Count; ++i)
        {
            ItemPackageInstance packageInstance = listPackageInstance[i];
            // A null package item is skipped, so the array can be shorter than the list
            // GetPackageItem returned.
            if(packageInstance == null)
            {
                continue;
            }
            
            string strUUID = HavanaGlobal.GenerateID();

            string strName = BaseManager<StringTable>.Instance.GetString(postTemplateData.POST_TITLE);
            string strTooltip = BaseManager<StringTable>.Instance.GetString(postTemplateData.POST_TOOLTIP);

            PostBoxInstanceData postboxInstanceData = CreatePostBoxStatic(strUUID, postTemplateData.GetDestroyTicks(), ePostBoxStringType.E_POST_BOX_STRING_CUSTOM, ePostBoxStringType.E_POST_BOX_STRING_CUSTOM, strName, strTooltip, postTemplateData.POST_ICON, (int)packageInstance.DATA_ID_INT, (int)packageInstance.COUNT, reason);
            list.Add(postboxInstanceData);
        }

        return list.ToArray();
    }

    /// <summary>
    /// Needs the database to find the receiving character, whose class is passed to GetPackageItem.
    /// A null template or database, a type other than ITEM_PACKAGE_ID, or a missing character each
    /// return null.
    /// </summary>
    PostBoxInstanceData[] _CreatePostBoxFromPackage(PostTemplateData postTemplateData, VirtualDatabase database, ePostReasonType reason)
    {
        if(postTemplateData == null || null == database || postTemplateData.DATA_ID_TYPE != ePostDataIDType.ITEM_PACKAGE_ID)
        {
            return null;
        }


        CharacterInstanceData characterInstance = null;
        // A POST_RECEIVE_TYPE of 0 selects the character at the user's SelectTreeIndex. Any other
        // value is passed to GetCharacterData as it is.
        if(postTemplateData.POST_RECEIVE_TYPE == 0)
        {
            characterInstance = database.Character_Instance.GetCharacterData(database.User_Instance.SelectTreeIndex);
        }
        else
        {
            characterInstance = database.Character_Instance.GetCharacterData(postTemplateData.POST_RECEIVE_TYPE);
        }
        
        if(characterInstance == null)
        {
            return null;
        }

        // The second element is the receiver's TYPE_CLASS. For example, { 0, 3 } for a class-3
        // character lets GetPackageItem return items for that class.
        int[] arrPackage = new int[2] { 0, characterInstance.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS)};
        List<ItemPackageInstance> listPackageInstance = BaseManager<ItemPackageManager>.Instance.GetPackageItem(postTemplateData.DATA_ID, arrPackage, postTemplateData.DATA_ID_COUNT);

        if(listPackageInstance.Count <= 0)
        {
            return null;
        }

        List<PostBoxInstanceData> list = new List<PostBoxInstanceData>();
        for(int i=0; i<listPackageInstance.Count; ++i)
        {
            ItemPackageInstance packageInstance = listPackageInstance[i];
            if(packageInstance == null)
            {
                continue;
            }

            string strUUID = HavanaGlobal.GenerateID();

            string strName = BaseManager<StringTable>.Instance.GetString(postTemplateData.POST_TITLE);
            string strTooltip = BaseManager<StringTable>.Instance.GetString(postTemplateData.POST_TOOLTIP);
            
            // The instance overload appends each entry to m_listPostBox as it is made, so the
            // stored entries and the returned array stay in the same order.
            PostBoxInstanceData postboxInstanceData = CreatePostBox(strUUID, postTemplateData.GetDestroyTicks(), ePostBoxStringType.E_POST_BOX_STRING_CUSTOM, ePostBoxStringType.E_POST_BOX_STRING_CUSTOM, strName, strTooltip, postTemplateData.POST_ICON, (int)packageInstance.DATA_ID_INT, (int)packageInstance.COUNT, reason);
            list.Add(postboxInstanceData);
        }

        return list.ToArray();
    }

    /// <summary>
    /// This overload stores a full ItemInstanceInfo in ITEM_INFO and leaves ITEM_TID unset. The
    /// template lookups in ClearPostBox, GetPostBoxList and GetPostBox try ITEM_INFO first and fall
    /// back to ITEM_TID.
    /// </summary>
    public PostBoxInstanceData CreatePostBox(string strUUID, long endTime, ePostBoxStringType postBoxTitleStringType, ePostBoxStringType postBoxTextStringType,
        string strTitle, string strText, string strIconName, ItemInstanceInfo itemInfo, ePostReasonType reason = ePostReasonType.None)
    {
        PostBoxInstanceData postBoxInstanceData = new PostBoxInstanceData();
        postBoxInstanceData.UUID = strUUID;
        postBoxInstanceData.END_TIME = endTime;
        postBoxInstanceData.POSTBOX_TITLE_STRING_TYPE = postBoxTitleStringType;
        postBoxInstanceData.POSTBOX_TEXT_STRING_TYPE = postBoxTextStringType;
        postBoxInstanceData.TITLE = strTitle;
        postBoxInstanceData.TEXT = strText;
        postBoxInstanceData.ICON_NAME = strIconName;
        postBoxInstanceData.ITEM_INFO = itemInfo;
        postBoxInstanceData.REASON = reason;

        // MODIFIER stays true until CompleteModifierPostBox clears it for every entry.
        postBoxInstanceData.MODIFIER = true;

        CHANGE_DATA = true;

        m_listPostBox.Add(postBoxInstanceData);
        return postBoxInstanceData;
    }

    /// <summary>
    /// Same as the ItemInstanceInfo overload, but it records the item as a template id and count in
    /// ITEM_TID and ITEM_COUNT.
    /// </summary>
    public PostBoxInstanceData CreatePostBox(string strUUID, long endTime, ePostBoxStringType postBoxTitleStringType, ePostBoxStringType postBoxTextStringType,
        string strTitle, string strText, string strIconName, int nItemTID, int nItemCount, ePostReasonType reason = ePostReasonType.None)
    {
        PostBoxInstanceData postBoxInstanceData = new PostBoxInstanceData();
        postBoxInstanceData.UUID = strUUID;
        postBoxInstanceData.END_TIME = endTime;
        postBoxInstanceData.POSTBOX_TITLE_STRING_TYPE = postBoxTitleStringType;
        postBoxInstanceData.POSTBOX_TEXT_STRING_TYPE = postBoxTextStringType;
        postBoxInstanceData.TITLE = strTitle;
        postBoxInstanceData.TEXT = strText;
        postBoxInstanceData.ICON_NAME = strIconName;
        postBoxInstanceData.ITEM_TID = nItemTID;
        postBoxInstanceData.ITEM_COUNT = nItemCount;
        postBoxInstanceData.REASON = reason;
        
        postBoxInstanceData.MODIFIER = true;

        CHANGE_DATA = true;
        
        m_listPostBox.Add(postBoxInstanceData);
        return postBoxInstanceData;
    }

    /// <summary>
    /// Comparer that orders by END_TIME ascending, with -1 (never expires) last, so the soonest-expiring messages come first. A
    /// null p1 sorts before everything. A null p2 sorts after everything.
    /// </summary>
    public static int SortEndTime(PostBoxInstanceData p1, PostBoxInstanceData p2)
    {
        if(p1 == null)
        {
            return -1;
        }
        else if(p2 == null)
        {
            return 1;
        }
        else if( p1 == p2)
        {
            return 0;
        }
        
        // Mapping -1 to long.MaxValue sends never-expiring entries to the end. For example,
        // END_TIME values 500, -1 and 200 sort to 200, 500, -1.
        long t1 = p1.END_TIME == -1 ? long.MaxValue : p1.END_TIME;
        long t2 = p2.END_TIME == -1 ? long.MaxValue : p2.END_TIME;
        if (t1 < t2)
        {
            return -1;
        }
        else if(t1 == t2)
        {
            return 0;
        }
        
        return 1;
    }

    public void SortPostBoxEndTime()
    {
        if(m_listPostBox != null)
        {
            m_listPostBox.Sort(SortEndTime);
        }
    }

    /// <summary>
    /// Trims the mailbox to MAX_POSTBOX_COUNT by dropping the entries that expire soonest. For
    /// example, with 53 entries and a limit of 50, nRemoveCount is 3: the list is sorted, the first
    /// three UUIDs go to _AddDeleteData, and RemoveRange(0, 3) removes them.
    /// </summary>
    public void ApplyPostboxLimit()
    {
        if(m_listPostBox == null)
        {
            return;
        }

        // MAX_POSTBOX_COUNT is POST_TEMPLATE's setting, read when its manager is first made.
        PostTemplateManager postTemplateManager = BaseManager<PostTemplateManager>.Instance;
        int nRemoveCount = m_listPostBox.Count - PostTemplateManager.MAX_POSTBOX_COUNT;
        if(nRemoveCount <= 0)
        {
            return;
        }

        // The sort has to come first, because removal always takes from the front of the list.
        // Never-expiring entries end up last and are removed only if nothing else is left to drop.
        SortPostBoxEndTime();
        CHANGE_DATA = true;
        for (int i = 0; i < nRemoveCount; ++i)
        {
            _AddDeleteData(m_listPostBox[i].UUID, true);
        }
        
        m_listPostBox.RemoveRange(0, nRemoveCount);
    }

    /// <summary>
    /// Builds an entry with the same fields and the MODIFIER flag as the instance overload. It does
    /// not add the entry to any list or set CHANGE_DATA.
    /// </summary>
    public static PostBoxInstanceData CreatePostBoxStatic(string strUUID, long endTime, ePostBoxStringType postBoxTitleStringType, ePostBoxStringType postBoxTextStringType,
        string strTitle, string strText, string strIconName, int nItemTID, int nItemCount, ePostReasonType reason = ePostReasonType.None)
    {
        PostBoxInstanceData postBoxInstanceData = new PostBoxInstanceData();
        postBoxInstanceData.UUID = strUUID;
        postBoxInstanceData.END_TIME = endTime;
        postBoxInstanceData.POSTBOX_TITLE_STRING_TYPE = postBoxTitleStringType;
        postBoxInstanceData.POSTBOX_TEXT_STRING_TYPE = postBoxTextStringType;
        postBoxInstanceData.TITLE = strTitle;
        postBoxInstanceData.TEXT = strText;
        postBoxInstanceData.ICON_NAME = strIconName;
        postBoxInstanceData.ITEM_TID = nItemTID;
        postBoxInstanceData.ITEM_COUNT = nItemCount;
        postBoxInstanceData.REASON = reason;

        postBoxInstanceData.MODIFIER = true;
        
        return postBoxInstanceData;
    }

    public bool RemovePostBox(string UUID)
    {
        if (string.IsNullOrEmpty(UUID))
        {
            return false;
        }

        // Matches on UUID, so if two entries share a UUID only the first one is removed.
        foreach(PostBoxInstanceData instance in m_listPostBox)
        {
            if(instance.UUID == UUID)
            {
                CHANGE_DATA = true;
                // Removing while inside the foreach works only because the method returns right
                // away and the enumerator is never advanced again.
                m_listPostBox.Remove(instance);
                _AddDeleteData(instance.UUID, true);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Matches by the list's default equality; if the entry is absent, it returns false and nothing
    /// else changes.
    /// </summary>
    public bool RemovePostBox(PostBoxInstanceData postBoxInstanceData)
    {
        if(m_listPostBox.Contains(postBoxInstanceData))
        {
            CHANGE_DATA = true;
            m_listPostBox.Remove(postBoxInstanceData);
            _AddDeleteData(postBoxInstanceData.UUID, true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Removes every entry whose item template has the given PostType. Entries with no resolvable
    /// template are kept. Matches are gathered first and removed in a second loop, so m_listPostBox
    /// is not changed while it is being enumerated.
    /// </summary>
    public void ClearPostBox(int postBoxType)
    {
        List<PostBoxInstanceData> listPostBoxInstance = new List<PostBoxInstanceData>();

        foreach(PostBoxInstanceData instance in m_listPostBox)
        {
            BaseItemTemplate itemTemplate = null;
            // ITEM_INFO, when present, takes precedence over ITEM_TID for finding the template;
            // the same rule applies in GetPostBoxList and GetPostBox.
            if(instance.ITEM_INFO != null)
            {
                itemTemplate = instance.ITEM_INFO.Template;
            }
            else
            {
                itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(instance.ITEM_TID);
            }

            if (itemTemplate == null || itemTemplate.PostType != postBoxType)
            {
                continue;
            }
            
            listPostBoxInstance.Add(instance);
        }

        for(int i=0; i<listPostBoxInstance.Count; ++i)
        {
            PostBoxInstanceData instance = listPostBoxInstance[i];

            m_listPostBox.Remove(instance);
            _AddDeleteData(instance.UUID, true);
        }

        // Set even when no entry matched.
        CHANGE_DATA = true;
    }


    /// <summary>
    /// Removes every entry whose END_TIME has passed, using RemovePostBox, so each expired UUID
    /// also goes to _AddDeleteData. Entries with END_TIME of -1 never expire.
    /// </summary>
    public void CheckAndUpdateDate()
    {
        if(listDeleteTemp == null)
        {
            listDeleteTemp = new List<PostBoxInstanceData>();
        }

        listDeleteTemp.Clear();

        foreach (PostBoxInstanceData data in m_listPostBox)
        {
            if (data.END_TIME == -1)
            {
                continue;
            }

            // END_TIME is compared with local-time DateTime.Now ticks. An entry whose END_TIME
            // equals the current tick counts as expired.
            if (data.END_TIME <= System.DateTime.Now.Ticks)
            {
                listDeleteTemp.Add(data);
            }
        }

        // Removal happens in a separate loop, after the foreach over m_listPostBox has ended.
        for(int i=0; i<listDeleteTemp.Count; ++i)
        {
            PostBoxInstanceData instance = listDeleteTemp[i];
            RemovePostBox(instance);
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy, so a caller that keeps it will see it emptied by
    /// CompleteDeletePostBox.
    /// </summary>
    public List<string> GetDeletePostBox()
    {
        return LIST_DELETE_POSTBOX;
    }

    public void CompleteDeletePostBox()
    {
        LIST_DELETE_POSTBOX.Clear();
    }

    public int GetPostBoxCount()
    {
        return m_listPostBox.Count;
    }

    /// <summary>
    /// Returns the internal list itself, so changes made by the caller bypass CHANGE_DATA and
    /// _AddDeleteData.
    /// </summary>
    public List<PostBoxInstanceData> GetAllPostBox()
    {
        return m_listPostBox;
    }

    /// <summary>
    /// Marks every stored entry as handled by clearing the MODIFIER flag that each creation path
    /// sets.
    /// </summary>
    public void CompleteModifierPostBox()
    {
        foreach(PostBoxInstanceData instance in m_listPostBox)
        {
            instance.MODIFIER = false;
        }
    }

    public List<PostBoxInstanceData> GetPostBoxList(bool bIncludeSummon = false)
    {
        List<PostBoxInstanceData> list = new List<PostBoxInstanceData>();

        // Entries whose template cannot be resolved are left out, as are those whose PostType is
        // ITEM_PosyBox or ITEM_SummonBox.
        if (false == bIncludeSummon)
        {
            foreach (PostBoxInstanceData instance in m_listPostBox)
            {
                BaseItemTemplate itemTemplate = null;
                if (instance.ITEM_INFO != null)
                {
                    itemTemplate = instance.ITEM_INFO.Template;
                }
                else
                {
                    itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(instance.ITEM_TID);
                }

                if (null == itemTemplate)
                {
                    continue;
                }

                if (itemTemplate.PostType == (int)ePostBoxType.ITEM_PosyBox ||
                    itemTemplate.PostType == (int)ePostBoxType.ITEM_SummonBox)
                {
                    continue;
                }

                list.Add(instance);
            }
        }

        return list;
    }

    /// <summary>
    /// Returns a new list of the entries whose template PostType equals postBoxType, skipping null
    /// entries and entries with no resolvable template.
    /// </summary>
    public List<PostBoxInstanceData> GetPostBox(int postBoxType)
    {
        List<PostBoxInstanceData> list = new List<PostBoxInstanceData>();
        
        foreach (PostBoxInstanceData instance in m_listPostBox)
        {          
            if(instance == null)
            {
                continue;
            }

            BaseItemTemplate itemTemplate = null;
            if (instance.ITEM_INFO != null)
            {
                itemTemplate = instance.ITEM_INFO.Template;
            }
            else
            {
                itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(instance.ITEM_TID);
            }

            if (null == itemTemplate)
            {
                continue;
            }

            if (itemTemplate.PostType != postBoxType)
            {
                continue;
            }

            list.Add(instance);
        }

        return list;
    }

    /// <summary>
    /// Linear search; returns the first entry with that UUID, or null if none matches.
    /// </summary>
    public PostBoxInstanceData GetPostBox(string strUUID)
    {
        foreach (PostBoxInstanceData instance in m_listPostBox)
        {
           if(instance.UUID == strUUID)
            {
                return instance;
            }
        }

        return null;
    }

    public override string ToString()
    {
        return string.Empty;
    }
}
