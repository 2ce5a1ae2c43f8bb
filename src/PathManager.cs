/*
 * Keeps a stage's waypoint path as positions keyed by each waypoint's StagePathInfo index.
 * LoadPath reads the children of a path object, then precomputes each segment length to the next
 * index and, for each waypoint, the summed length from it to the end. GetNearPathInfo uses those
 * remaining lengths to pick, among waypoints within SEARCH_DISTANCE, the one furthest along.
 * GetPosition and GetLastPathPosition turn indices back into positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathManager : BaseManager<PathManager> {

	//------------------------------------------------------------------------------------------
	private Dictionary<int, Vector3> m_dicPath = new Dictionary<int, Vector3>();
	private Dictionary<int, float> m_dicCost = new Dictionary<int, float>();
	private Dictionary<int, float> m_dicTotalCost = new Dictionary<int, float>();
	/// <summary>
	/// Cached end of the path: Vector3.zero means not yet found, and LoadPath resets it before
	/// recomputing.
	/// </summary>
	private Vector3 m_LastPathPosition = Vector3.zero;
	
	//------------------------------------------------------------------------------------------
	private float m_fSearchDistance = 13;

	//------------------------------------------------------------------------------------------
	public float SEARCH_DISTANCE { get { return m_fSearchDistance; } set { m_fSearchDistance = value; } }

	//------------------------------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();
		Init(13f);
	}
	
	//------------------------------------------------------------------------------------------
	public void Init(float fSearchDistance = 13f)
	{
		m_fSearchDistance = fSearchDistance;
		ClearPath();
	}
	
	//------------------------------------------------------------------------------------------
	public bool LoadPath(GameObject pathObject)
	{
		ClearPath();
		
		// Only direct children are read, and two children with the same Index make Dictionary.Add
		// throw.
		foreach(Transform trans in pathObject.transform)
		{
			StagePathInfo stagePathInfo = trans.gameObject.GetComponent<StagePathInfo>();
			if(stagePathInfo != null)
			{
				Vector3 vPos = trans.transform.position;
				m_dicPath.Add(stagePathInfo.Index ,vPos);
			}
		}
		
		m_LastPathPosition = Vector3.zero;
		GetLastPathPosition();
		CalcCost();
		
		return true;
	}
	
	//------------------------------------------------------------------------------------------
	private void CalcCost()
	{
		// Each key's cost is the distance to the waypoint with the next index, or 0 when that
		// index is missing, so a gap in numbering leaves no segment across it.
		m_dicCost.Clear();
		
		foreach(KeyValuePair<int, Vector3> pair in m_dicPath)
		{
			Vector3 vPos;
			if(m_dicPath.TryGetValue(pair.Key + 1, out vPos))
			{
				float fCost = Vector3.Distance(pair.Value, vPos);
				m_dicCost.Add(pair.Key, fCost);
			}
			else
			{
				m_dicCost.Add(pair.Key, 0);
			}
		}
		
		CalcTotalCost();
	}
	
	//------------------------------------------------------------------------------------------
	private void CalcTotalCost()
	{
		// A waypoint's total is the sum of costs at its own and all higher indices, which is the
		// path length left from it. With waypoints 1, 2 and 3 at x = 0, 5 and 15, the costs are 5,
		// 10 and 0, and the totals are 15, 10 and 0.
		m_dicTotalCost.Clear();
		
		foreach(KeyValuePair<int, Vector3> pair in m_dicPath)
		{
			float fTotalCost = 0;
			
			foreach(KeyValuePair<int, float> cost in m_dicCost)
			{
				if(pair.Key <= cost.Key)
				{
					fTotalCost += cost.Value;
				}
			}
			
			m_dicTotalCost.Add(pair.Key, fTotalCost);
		}
	}
	
	//------------------------------------------------------------------------------------------
	public Vector3 GetLastPathPosition()
	{
		if(m_LastPathPosition == Vector3.zero)
		{
			Vector3 vResult = Vector3.zero;
			// Starting at -1 means negative indices are never taken as the last waypoint, and an
			// empty path yields Vector3.zero.
			int nCount = -1;
			foreach(KeyValuePair<int, Vector3> pair in m_dicPath)
			{
				if(pair.Key > nCount)
				{
					vResult = pair.Value;
					nCount = pair.Key;
				}
			}
			
			m_LastPathPosition = vResult;
		}
		
		return m_LastPathPosition;
	}
	
	//------------------------------------------------------------------------------------------
	public void ClearPath()
	{
		m_dicPath.Clear();
	}
	
	//------------------------------------------------------------------------------------------
	public int GetNearPathInfo(BaseObject baseObject)
	{
		if(baseObject == null || baseObject.SelfObject == null)
			return -1;
		
		// The lowest remaining cost wins, so the waypoint furthest along the path among those in
		// range is returned, or -1 when none is within SEARCH_DISTANCE.
		float fResultCost = 99999;
		int nKey = -1;
		Vector3 vPos = baseObject.SelfTransform.position;
		foreach(KeyValuePair<int, Vector3> pair in m_dicPath)
		{
			float fDistance = Vector3.Distance(vPos, pair.Value);
			if(fDistance > m_fSearchDistance)
				continue;

			float fCost = 0;

			m_dicTotalCost.TryGetValue(pair.Key, out fCost);
			
			if(fCost < fResultCost)
			{
				nKey = pair.Key;
				fResultCost = fCost;
			}
		}
		
		return nKey;
	}
	
	//------------------------------------------------------------------------------------------
	public Vector3 GetPosition(int nIndex)
	{
		Vector3 vPos = Vector3.zero;
		bool b = m_dicPath.TryGetValue(nIndex, out vPos);
		if(!b)
		{
			// An index past the stored range falls back to the last waypoint, the one with the
			// highest index.
			if(m_dicPath.Count <= nIndex && m_dicPath.Count > 0)
				return GetLastPathPosition();
		}
		
		return vPos;
	}
}
