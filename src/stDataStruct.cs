/*
 * Holds string values by string key and converts them to int or float on read; absent keys give 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class stDataStruct
{
	public Dictionary<string, string> dicData = new Dictionary<string, string>();
	
	public void AddData(string strKey, string strData)
	{
		// Throws ArgumentException on a duplicate key.
		dicData.Add(strKey, strData);
	}
	
	public int GetDataCount()
	{
		return dicData.Count;
	}
	
	public string GetData(string strKey)
	{
        string strData = null;
        dicData.TryGetValue(strKey, out strData);

        return strData;
	}

    public int GetDataInt(string strKey)
    {
        string data = GetData(strKey);

        if (data == null)
            return 0;

        // Convert.ToInt32 uses the current culture and throws FormatException for text that is not
        // an integer.
        return System.Convert.ToInt32(data);
    }

    public float GetDataFloat(string strKey)
    {
        string data = GetData(strKey);

        if (data == null)
            return 0;

        // Parsed with the invariant culture, so the decimal separator is always a dot.
        return System.Convert.ToSingle(data, System.Globalization.CultureInfo.InvariantCulture);
    }
}
