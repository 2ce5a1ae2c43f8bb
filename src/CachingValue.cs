/*
 * Pairs a cached value with the tick it was last used.
 */
using UnityEngine;
public class CachingValue<VALUE>
{
	public int  m_nLastCheck
	{
		get;
		set;
	}
	public VALUE  m_data
	{
		get;
		set;
	}
}
