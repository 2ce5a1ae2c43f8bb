/*
 * Keeps values together with the tick they were last used, so idle entries can be dropped. Add
 * stamps each new entry and triggers a sweep, and Get refreshes the stamp on a hit. CheckTime
 * sweeps at most once per 60 seconds and removes entries idle longer than m_destroyTime
 * milliseconds.
 */
using UnityEngine;
using System.Collections.Generic;


public class CachingDictionary<KEY, VALUE>
{
	int m_lastCheck;
	
	public Dictionary<KEY, CachingValue<VALUE>> m_Dictionary = new Dictionary<KEY, CachingValue<VALUE>>();
	
	int m_destroyTime = 1000000;
	
	public void Add(KEY key, VALUE data)
	{
        CheckTime();

        CachingValue<VALUE> newValue = new CachingValue<VALUE>();
        newValue.m_data = data;
        newValue.m_nLastCheck = System.Environment.TickCount;

        m_Dictionary.Add(key , newValue);
	}
	
	public CachingValue<VALUE> Get(KEY key)
	{
        CachingValue<VALUE> data = null;
        m_Dictionary.TryGetValue(key, out data);

		// A missing key and a null m_data both count as a miss: the key is removed and null
		// returned, so a cached null is never served.
		if(data != null && data.m_data != null)
		{
            data.m_nLastCheck = System.Environment.TickCount;
		}
		else
		{
			m_Dictionary.Remove(key);
			data = null;
		}

        return data;
	}
	
	public void Clear()
	{
		m_Dictionary.Clear();
	}
	
	public void Remove(KEY key)
	{
		m_Dictionary.Remove(key);
	}

    public void CheckTime()
    {
        int currentTime = System.Environment.TickCount;
        const int deltaCheckTime = 60000;

        // Example: last sweep at tick 10,000 and now 50,000 gives a difference of 40,000, under
        // 60,000, so no sweep runs.
        if(currentTime - m_lastCheck < deltaCheckTime)
            return;

        // Keys are gathered first because removing from a Dictionary while enumerating it throws.
        List<KEY> removeList = new List<KEY>();

        foreach (KeyValuePair<KEY, CachingValue<VALUE>> pair in m_Dictionary)
        {
            CachingValue <VALUE> data = pair.Value;
            int deltaTime = currentTime - data.m_nLastCheck;

            if(deltaTime > m_destroyTime)
            {
                removeList.Add(pair.Key);
            }
        }

        foreach (KEY remove in removeList)
        {
            m_Dictionary.Remove(remove);
        }

        m_lastCheck = currentTime;
    }
}
