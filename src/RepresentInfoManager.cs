// 대표 캐릭터 정보 관리하는 매니저.

using System.Linq;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class RepresentInfoManager : BaseManager<RepresentInfoManager>, IRepresentInfoManager
{
    #region Property
    public bool IsReady { get; private set; } = false;
    #endregion // Property

    private List<GameDBBucket> m_tempBucketList = new List<GameDBBucket>();
    /// <summary>
    /// Expiry time in ticks for each cached nickname. _DictionaryCheck drops a nickname from both
    /// dictionaries once the current time passes this value.
    /// </summary>
    private Dictionary<string, long> m_dicLastLoadedTime = new Dictionary<string, long>();
    /// <summary>
    /// Cache of parsed instances, keyed by NICKNAME. GetLoadedInstance reads it, and both fetch
    /// paths fill it through AddLoadedInstance.
    /// </summary>
    private Dictionary<string, RepresentInstance> m_dicLoadedInstance = new Dictionary<string, RepresentInstance>();

    public RepresentInfoManager() { }

    private void _AddLoadedInstance(RepresentInstance instance)
    {
        if (instance == null)
            return;

        // A repeated nickname overwrites its entry and restarts its expiry, so the cache holds at
        // most one instance per nickname.
        m_dicLoadedInstance[instance.NICKNAME] = instance;
        // 1000 * 10000 * 60 = 600,000,000 ticks; at 10,000 ticks per millisecond that is 60
        // seconds from now, in local time.
        m_dicLastLoadedTime[instance.NICKNAME] = System.DateTime.Now.Ticks + (1000 * 10000 * 60);
    }

    private static string _EscapeSqlValue(string value)
    {
        return MySql.Data.MySqlClient.MySqlHelper.EscapeString(value);
    }

    #region Check
    /// <summary>
    /// Runs for the manager's lifetime and sweeps every 5 seconds, so an entry can outlive its
    /// 60-second expiry by up to about 5 seconds. Expired keys are collected first and removed
    /// after the foreach, because removing from a dictionary while enumerating it throws.
    /// </summary>
    private IEnumerator _DictionaryCheck()
    {
        List<string> listDelete = new List<string>();
        while (true)
        {
            long lCurrent = System.DateTime.Now.Ticks;
            foreach (var item in m_dicLastLoadedTime)
            {
                if (item.Value < lCurrent)
                {
                    listDelete.Add(item.Key);
                }
            }

            for (int i = 0; i < listDelete.Count; i++)
            {
                string strKey = listDelete[i];
                m_dicLastLoadedTime.Remove(strKey);
                m_dicLoadedInstance.Remove(strKey);
            }

            listDelete.Clear();

            yield return new WaitForSeconds(5f);
        }
    }
    #endregion // Check


    #region Start
    //------------------------------------
    // Start.
    //------------------------------------
    IEnumerator Start()
    {
        // The sweep starts at once, but IsReady only turns true once GameDatabaseManager reports a
        // connection, polled once per frame.
        StartCoroutine(_DictionaryCheck());

        while (BaseManager<GameDatabaseManager>.Instance.IsConnected == false)
        {
            yield return null;
        }

        IsReady = true;
    }
    #endregion // Start

    /// <summary>
    /// Returns null if the string is empty, is not a JSON object, or has no VALUE_DATA object.
    /// Otherwise the parsed instance is also cached before being returned.
    /// </summary>
    private RepresentInstance AddLoadedInstance(string infoString)
    {
        if (string.IsNullOrEmpty(infoString))
            return null;

        JSONObject rootObject = JSON.Parse(infoString) as JSONObject;
        if(rootObject == null)
            return null;

        JSONObject valueObject = JSONDataStruct.GetDataObject(rootObject, "VALUE_DATA") as JSONObject;
        if (valueObject == null)
            return null;

        var instance = RepresentInstance.ParseToInstance(valueObject);
        _AddLoadedInstance(instance);

        if (rootObject != null)
            rootObject.Dispose();

        return instance;
    }

    /// <summary>
    /// Does not check the expiry itself; an entry stays visible until the next sweep removes it.
    /// </summary>
    public RepresentInstance GetLoadedInstance(string nickName)
    {
        if (string.IsNullOrEmpty(nickName))
            return null;

        RepresentInstance instance = null;
        m_dicLoadedInstance.TryGetValue(nickName, out instance);
        return instance;
    }

    #region IRepresentInfoManager
    public void WaitAndProcess(Coroutine coroutine, System.Action<System.Action> processFunc, System.Action completeFunc)
    {
        StartCoroutine(_WaitAndProcess(coroutine, processFunc, completeFunc));
    }

    /// <summary>
    /// Waits for the given coroutine, then hands completeFunc to processFunc, which decides when to
    /// call it. If processFunc is null, completeFunc is never called.
    /// </summary>
    private IEnumerator _WaitAndProcess(Coroutine coroutine, System.Action<System.Action> processFunc, System.Action completeFunc)
    {
        yield return coroutine;

        if(processFunc != null)
            processFunc(completeFunc);
    }

    public Coroutine GetRepresentInfoList(IEnumerable<string> nickNameList, List<RepresentInstance> outputList)
    {
        return StartCoroutine(_GetRepresentInfoList(nickNameList, outputList));
    }

    private IEnumerator _GetRepresentInfoList(IEnumerable<string> nickNameList, List<RepresentInstance> outputList)
    {
        // A null or empty name list exits before outputList is cleared, so the caller's list keeps
        // its old contents.
        if (nickNameList == null || nickNameList.Count() == 0)
            yield break;

        if (outputList != null)
            outputList.Clear();

        m_tempBucketList.Clear();

        string strNickNameList = string.Empty;
        bool bFirst = true;
        // Builds a comma-separated list of quoted, escaped names. For example, ["a", "", "b"]
        // becomes 'a','b'. Empty names are skipped, and bFirst keeps a comma from leading the
        // list.
        foreach (var item in nickNameList)
        {
            if (string.IsNullOrEmpty(item))
                continue;

            if (!bFirst)
            {
                strNickNameList = StringUtils.Append(strNickNameList, ",");
            }

            strNickNameList = StringUtils.Append(strNickNameList, "'", _EscapeSqlValue(item), "'");
            bFirst = false;            
        }

        // If every name was empty, no query is sent and outputList stays cleared.
        if (!string.IsNullOrEmpty(strNickNameList))
        {
            GameDBBucket bucket = BaseManager<GameDatabaseManager>.Instance.GetRepresentInfo(strNickNameList);

            if (bucket == null)
                yield break;

            // Yields the bucket before reading its values.
            yield return bucket;

            // Rows that cannot be read or are empty are skipped. Instances are added in the
            // bucket's row order, so outputList may end up shorter than the name list.
            for (int i = 0; i < bucket.GetValueCount(); i++)
            {
                string strRepresentInfo = string.Empty;
                if (bucket.TryGetValue(i, out strRepresentInfo) == false)
                    continue;

                if (string.IsNullOrEmpty(strRepresentInfo))
                    continue;

                RepresentInstance instance = AddLoadedInstance(strRepresentInfo);                
                if(instance != null && outputList != null)
                    outputList.Add(instance);
            }

            // Clears the bucket's values once every row has been parsed.
            bucket.ClearValue();
        }
    }

    public Coroutine GetRepresentInfo(string nickName, RepresentInstance output)
    {
        return StartCoroutine(_GetRepresentInfo(nickName, output));
    }

    private IEnumerator _GetRepresentInfo(string nickName, RepresentInstance output)
    {
        if (string.IsNullOrEmpty(nickName))
            yield break;
        
        // 유저 정보 갱신.
        RepresentInstance loadedInstance = GetLoadedInstance(nickName);
        // On a cache hit the data is copied into the caller's object and no query is made. output
        // must already exist, because it is filled by CopyTo rather than replaced.
        if(loadedInstance != null)
        {
            if (output != null)
                loadedInstance.CopyTo(output);

            yield break;
        }                

        yield return StartCoroutine(_RefreshRepresentInfo(nickName, output));
    }

    /// <summary>
    /// Always queries and refreshes the cache, even if the nickname is already cached. No result is
    /// handed back.
    /// </summary>
    public Coroutine RefreshRepresentInfo(string nickName)
    {
        return StartCoroutine(_RefreshRepresentInfo(nickName));
    }

    private IEnumerator _RefreshRepresentInfo(string nickName, RepresentInstance output = null)
    {
        if (string.IsNullOrEmpty(nickName))
            yield break;

        // Uses the same quoting as the list query, so a single name goes through the same
        // GetRepresentInfo call.
        nickName = string.Format("'{0}'", _EscapeSqlValue(nickName));

        GameDBBucket bucket = BaseManager<GameDatabaseManager>.Instance.GetRepresentInfo(nickName);
        if (bucket != null)
        {
            yield return bucket;

            string strRepresentInfo = string.Empty;
            // Only the bucket's single-value read is used here; any further rows are not parsed.
            if (bucket.TryGetValue(out strRepresentInfo))
            {
                if (string.IsNullOrEmpty(strRepresentInfo))
                    yield break;

                RepresentInstance instance = AddLoadedInstance(strRepresentInfo);
                if (instance != null && output != null)
                    instance.CopyTo(output);
            }
        }
    }
    #endregion // IRepresentInfoManager
}
