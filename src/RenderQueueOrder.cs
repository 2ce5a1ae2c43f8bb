/*
 * Keeps the materials of cached renderers drawing at the UI widget's draw-call queue plus an
 * offset. _Refresh rebuilds the cache when the widget or the child flag changes, or when the cache
 * is empty, and then writes the queue. It runs in Awake, OnEnable, LateUpdate, OnWillRenderObject
 * and OnDrawGizmos.
 */
using UnityEngine;
using System.Collections.Generic;




public class RenderQueueOrder : CacheObject
{
	[SerializeField]
	private UIWidget m_widget;
	[SerializeField]
	private int m_OffsetRenderQueue;
	[SerializeField]
	private bool m_IncludeChild;

	UIWidget m_prevWidget;
	bool m_prevIncludeChild;
	int renderqueue;
	
	private List<Renderer> m_listCache = new List<Renderer>();
	
	void Awake()
	{
		_Refresh();
	}
	
	void OnEnable()
	{
		_Refresh();
	}

	void LateUpdate()
	{
		if (m_widget != null && m_widget.drawCall != null) 
		{
			_Refresh();
		}
	}
	
	void _Refresh( bool bShared = false )
	{
		bool isRefreshCache = false;
		if( (m_widget != m_prevWidget) || (m_IncludeChild != m_prevIncludeChild) )
		{
			m_prevWidget = m_widget;
			m_prevIncludeChild = m_IncludeChild;
			isRefreshCache = true;
		}

		// An empty cache forces a rescan, so an object without renderers searches again on every
		// call.
		if (m_listCache.Count == 0) {
			isRefreshCache = true;
		}

		if( isRefreshCache == true )
		{
			m_listCache.Clear();
			Renderer[] arrRenderer = null;
			if( m_IncludeChild )
			{
				arrRenderer = gameObject.GetComponentsInChildren<Renderer>();
			}
			else
			{
				arrRenderer = gameObject.GetComponents<Renderer>();
			}

			for( int i=0; i<arrRenderer.Length; ++i )
			{
				m_listCache.Add(arrRenderer[i]);
			}
		}

		for( int i=0; i<m_listCache.Count; ++i )
		{
			Renderer rd = m_listCache[i];
			if( rd == null ) continue;
			
			Material mat = null;
			// rd.material gives a per-renderer material instance, while the gizmo pass edits the
			// shared material used by every renderer.
			if (!bShared) {
				mat = rd.material;
			} else {
				mat = rd.sharedMaterial;
			}
			if ( mat != null && m_widget != null && m_widget.drawCall != null )
			{
				// Example: a draw-call queue of 3000 with offset 2 gives 3002.
				mat.renderQueue = m_widget.drawCall.renderQueue + m_OffsetRenderQueue;
				renderqueue = mat.renderQueue;
				if( !bShared )
				{
					rd.material = mat;
				}
				else 
				{
					rd.sharedMaterial = mat;
				}
			}
		}
	}
	
	void OnWillRenderObject()
	{
		_Refresh();
	}
	
	void OnDrawGizmos()
	{
		_Refresh(true);
	}
	void OnDestroy()
	{
		m_widget = null;
		m_prevWidget = null;
		if( m_listCache != null ){
			m_listCache.Clear();
		}
	}
}
