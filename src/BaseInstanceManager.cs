/*
 * Records the uuids of deleted instances that still have to be delivered to two places, the client
 * and the DB, and tracks each destination separately. _AddDeleteData queues a uuid. The
 * ClientDeleteDataToArray overloads emit the pending client deletions as JSON, optionally wrapped
 * with an UPDATE payload, and DBDeleteDataToArray emits the pending DB deletions as a comma list
 * or a sequence. Each Complete call marks every entry delivered for its side and then purges the
 * entries delivered to both sides. The delete dictionary is not serialized and is recreated on
 * demand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

using SimpleJSON;



[System.Serializable]
public class BaseInstanceManager
{
    /// <summary>
    /// The UPDATE and DELETE keys label the sections of the object built by
    /// ClientDeleteDataToArray.
    /// </summary>
    static public readonly string MANAGER_DATA = "MANAGER";
    static public readonly string UPDATE_DATA = "UPDATE";
    static public readonly string DELETE_DATA = "DELETE";
	
    private bool m_bChangeData = false;
    /// <summary>
    /// Because this field is skipped by serialization it may be null after loading, so
    /// DicDeletedData recreates it when needed.
    /// </summary>
    [NonSerialized]
    private Dictionary<string, stDeleteDataInfo>    m_dicDeleteData = new Dictionary<string, stDeleteDataInfo>();
    /// <summary>
    /// A scratch list for ClearCompleteDeleteData, because entries cannot be removed from the
    /// dictionary while it is being enumerated.
    /// </summary>
    private List<string> listDelete = new List<string> ();

    [System.Serializable]
    public class stDeleteDataInfo
    {
        public bool CLIENT_DELIVERY = false;
        public bool DB_DELIVERY     = false;
    }

    //--------------------------------------------------------------------------------------------------
    private Dictionary<string, stDeleteDataInfo> DicDeletedData
    {
        get
        {
            if (m_dicDeleteData == null)
            {
                m_dicDeleteData = new Dictionary<string, stDeleteDataInfo>();
            }

            return m_dicDeleteData;
        }
    }
    public virtual bool CHANGE_DATA
    {
        get { return m_bChangeData; }
        set { m_bChangeData = value; }
    }

    public virtual eInstanceManagerType MANAGER_TYPE
    {
        get { return eInstanceManagerType.NONE; }
    }
    
    public override string ToString()
    {
        return string.Empty;
    }


    static public System.Object ParseManagerData(string strData)
    {
        return JSON.Parse(strData);
    }

    /// <summary>
    /// A uuid already queued is ignored and keeps its original flags. Passing bDeleteDB false
    /// pre-marks DB delivery, so only the client side stays pending.
    /// </summary>
    protected void _AddDeleteData(string uuid, bool bDeleteDB = true)
    {
        if (DicDeletedData.ContainsKey(uuid) == true)
        {
            return;
        }

        stDeleteDataInfo info = new stDeleteDataInfo();
        info.DB_DELIVERY = !bDeleteDB;

        DicDeletedData.Add(uuid, info);
    }

    public bool HasDeleteData()
    {
        return 0 < DicDeletedData.Count ? true : false;
    }
    /// <summary>
    /// When bCompleteDelivery is true, every entry is marked client-delivered as soon as the JSON
    /// is built, but only if at least one deletion was pending. An empty update and no pending
    /// deletions give an empty object.
    /// </summary>
    public JSONObject ClientDeleteDataToArray(JSONObject dicUpdate, bool bCompleteDelivery = true)
    {
        JSONObject dicInstance = JSONDataStruct.MakeDictionary();

        if (dicUpdate != null && 0 < dicUpdate.Count)
        {
            dicInstance.Add(UPDATE_DATA, dicUpdate);
        }

        JSONArray   arrDelete = JSONDataStruct.MakeArray();
        foreach(var pair in DicDeletedData)
        {
            if (false == pair.Value.CLIENT_DELIVERY)
            {
                arrDelete.Add(pair.Key);
            }
        }

        if (0 < arrDelete.Count)
        {
            dicInstance.Add(DELETE_DATA, arrDelete);

            if (true == bCompleteDelivery)
            {
                CompleteClientDelivery();
            }
        }

        return dicInstance;
    }

    /// <summary>
    /// Same as the object overload, but the UPDATE section carries an array.
    /// </summary>
    public JSONObject ClientDeleteDataToArray(JSONArray arrUpdate, bool bCompleteDelivery = true)
    {
        JSONObject dicInstance = JSONDataStruct.MakeDictionary();

        if (arrUpdate != null && 0 < arrUpdate.Count)
        {
            dicInstance.Add(UPDATE_DATA, arrUpdate);
        }

        JSONArray arrDelete = JSONDataStruct.MakeArray();
        foreach (var pair in DicDeletedData)
        {
            if (false == pair.Value.CLIENT_DELIVERY)
            {
                arrDelete.Add(pair.Key);
            }
        }

        if (0 < arrDelete.Count)
        {
            dicInstance.Add(DELETE_DATA, arrDelete);

            if (true == bCompleteDelivery)
            {
                CompleteClientDelivery();
            }
        }

        return dicInstance;
    }

    /// <summary>
    /// Returns only the bare array of pending client uuids, with no wrapping object.
    /// </summary>
    public JSONArray ClientDeleteDataToArray(bool bCompleteDelivery = true)
    {
        JSONArray arrDelete = JSONDataStruct.MakeArray();
        foreach (var pair in DicDeletedData)
        {
            if (false == pair.Value.CLIENT_DELIVERY)
            {
                arrDelete.Add(pair.Key);
            }
        }
        if (0 < arrDelete.Count && true == bCompleteDelivery )
        {
            CompleteClientDelivery();
        }
        return arrDelete;
    }

    /// <summary>
    /// Joins the pending DB uuids with commas, for example "a,b"; order follows dictionary
    /// enumeration. With nothing pending the string stays empty, false is returned and nothing is
    /// marked.
    /// </summary>
    public bool DBDeleteDataToArray(out string strQuery ,bool bCompleteDelivery = true)
    {
        strQuery = string.Empty;
        bool bAppend = true;
        bool bHasData = false;

        foreach (var pair in DicDeletedData)
        {
            if(false == pair.Value.DB_DELIVERY)
            {
                if(true == bAppend)
                {
                    strQuery = StringUtils.Append(strQuery, (pair.Key).ToString());
                    bAppend = false;
                }
                else
                {
                    strQuery = StringUtils.Append(strQuery, ",", (pair.Key).ToString() );
                }                
                bHasData = true;
            }
        }
        if(true == bHasData && true == bCompleteDelivery)
        {
            CompleteDBDelivery();            
        }

        return bHasData;
    }

    /// <summary>
    /// A lazy sequence that marks nothing. Calling CompleteDBDelivery or another purge while
    /// iterating it would change the dictionary and make the enumeration throw.
    /// </summary>
    public IEnumerable<string> DBDeleteDataToArray()
    {
        foreach (var keyValue in DicDeletedData)
        {
            if (!keyValue.Value.DB_DELIVERY)
            {
                yield return keyValue.Key;
            }
        }
    }

    /// <summary>
    /// Marks every entry, not only those just emitted, and then purges those done on both sides.
    /// </summary>
    public void CompleteClientDelivery()
    {
        foreach (var pair in DicDeletedData)
        {
            stDeleteDataInfo info = pair.Value;

            if (false == info.CLIENT_DELIVERY)
            {
                info.CLIENT_DELIVERY = true;
            }
        }

        ClearCompleteDeleteData();
    }

    public void CompleteDBDelivery()
    {
        foreach (var pair in DicDeletedData)
        {
            stDeleteDataInfo info = pair.Value;

            if (false == info.DB_DELIVERY)
            {
                info.DB_DELIVERY = true;
            }
        }

        ClearCompleteDeleteData();
    }

    /// <summary>
    /// Collects the keys first and removes them afterwards, because removing entries during the
    /// foreach would invalidate the enumerator.
    /// </summary>
    public void ClearCompleteDeleteData()
    {
        foreach (var pair in DicDeletedData)
        {
            stDeleteDataInfo info = pair.Value;

            if ( true == info.DB_DELIVERY && true == info.CLIENT_DELIVERY)
            {
                listDelete.Add(pair.Key);
            }
        }

        for (int i = 0; i < listDelete.Count; i++)
        {
            DicDeletedData.Remove(listDelete[i]);
        }
        listDelete.Clear ();
    }

    /// <summary>
    /// Drops every queued deletion, whatever its delivery state.
    /// </summary>
    protected void _ClearDeleteData()
    {
        DicDeletedData.Clear();
    }

    public virtual void ClearData()
    {

    }
}
