/*
 * Stores typed values under keys of type T, with one dictionary per value type, so one key can
 * hold a separate int, string, float and string list. Values go in through the Add methods and
 * come back through the matching Get methods. Clear empties every dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class  BaseTemplateData<T> : BaseData
{
	protected Dictionary<T, object >		m_dicProperty = new Dictionary<T, object >();
	protected Dictionary<T, int>			m_dicPropertyInt = new Dictionary<T, int>();
	protected Dictionary<T, string>			m_dicPropertyString = new Dictionary<T, string>();
	protected Dictionary<T, float>			m_dicPropertyFloat = new Dictionary<T, float>();
	protected Dictionary<T, List<string> >	m_dicPropertyListString = new Dictionary<T, List<string> >();

	//Add[int] [string] [float] [List<string>]
	public void  AddInteger(T property, int nData)
	{
		// Dictionary.Add throws ArgumentException if the key is already present, so each key can
		// be added once per type until Clear.
		m_dicPropertyInt.Add(property, nData);
	}

	public void  AddString(T property, string strData)
	{
		m_dicPropertyString.Add(property, strData);
	}

	public void  AddFloat(T property, float fData)
	{
		m_dicPropertyFloat.Add(property, fData);
	}

	public void  AddListString(T property, List<string> listString)
	{
		m_dicPropertyListString.Add(property, listString);
	}


	//Get[int] [string] [float] [List<string>]
	public int  GetInteger(T property)
	{
		// A missing key leaves the default, so a stored 0 cannot be told apart from an absent key;
		// GetFloat behaves the same way.
		int nData = 0;
		m_dicPropertyInt.TryGetValue(property, out nData);

		return nData;
	}

	public new string GetString(T property)
	{
        // Missing keys yield null here and in GetListString.
        string strData = null;
        m_dicPropertyString.TryGetValue(property, out strData);

		return strData;
	}

	public new float GetFloat(T property)
	{
		float fData = 0;
		m_dicPropertyFloat.TryGetValue(property, out fData);

		return fData;
	}

	public List<string> GetListString(T property)
	{
        List<string> data = null;
        m_dicPropertyListString.TryGetValue(property, out data);
        return data;
	}

	//Clear.
	public void  Clear()
	{
		m_dicProperty.Clear();
		m_dicPropertyInt.Clear();
		m_dicPropertyString.Clear();
		m_dicPropertyFloat.Clear();
		m_dicPropertyListString.Clear();
	}
};
