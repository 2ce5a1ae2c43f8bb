/*
 * Base refinery page with an inspector-set page type and empty Init and Refresh hooks.
 */
using UnityEngine;

public class BaseRefineryPage : CacheObject
{
	[SerializeField]
	private eRefineryPageType m_ePageType;

	public eRefineryPageType PAGE_TYPE => m_ePageType;

	public virtual void Init()
	{
	}

	public virtual void Refresh()
	{
	}
}
