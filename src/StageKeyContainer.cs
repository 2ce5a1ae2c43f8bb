/*
 * Groups one tree's stage records by grade and episode. Add files each record under a packed key
 * from StageKeyData.CalcKey and creates the group on first use. The lookups rebuild that key, or
 * decode the stored keys, to find records, and the fill methods copy references into
 * caller-supplied lists. RemoveStageKeyData takes out whole groups for a camp and returns their
 * records, while ClearData clears every group and drops the dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class StageKeyContainer
{
	[SerializeField]
	private int											m_ownerTreeIndex;
	[SerializeField]
	private StageInfoData								m_lastStageInfo;
	// key : nGrade ( 2byte ) nEpisode ( 1 byte ) key (3byte)
	[SerializeField]
	Dictionary<int, StageKeyData>						m_dicStageKeyData           = new Dictionary<int, StageKeyData>();


	/// <summary>
	/// 진행상황을 참조하고 있는 dictionary의 reference 리스트
	/// </summary>
	public Dictionary<int, StageKeyData> DIC_STAGE_KEY_DATA { get { return m_dicStageKeyData; } }

	/// <summary>
	/// 데이터를 모두 초기화 합니다. (되돌릴수 없는 상황)
	/// </summary>
	public void ClearData()
	{
		//스테이지 key data
		if (m_dicStageKeyData != null)
		{
			Dictionary<int, StageKeyData>.Enumerator enumerator_StageKeyData = m_dicStageKeyData.GetEnumerator();
			while (enumerator_StageKeyData.MoveNext())
			{
				enumerator_StageKeyData.Current.Value.ClearData();
			}
			m_dicStageKeyData.Clear();
			// After this the dictionary is null. Add, the lookups and the fill methods read it
			// without a null check, so none of them may be called after ClearData.
			m_dicStageKeyData = null;
		}
	}

	public int OwnerTreeIndex
	{
		get
		{
			return m_ownerTreeIndex;
		}

		set
		{
			if (value != m_ownerTreeIndex)
				m_ownerTreeIndex = value;
		}
	}

	/// <summary>
	/// 속한 트리의 가장 마지막 스테이지 정보를 얻어옵니다.
	/// </summary>
	public StageInfoData LastStageInfo { get { return m_lastStageInfo; } }

	// StageInfoData를 추가
	public void Add(StageInfoData stageInfoData)
	{
		// Null records, and records whose tree index differs from this container's, are dropped
		// without notice.
		if (stageInfoData == null || stageInfoData.OWNER_TREE_INDEX != OwnerTreeIndex)
			return;

		// key
		int nKey = StageKeyData.CalcKey(stageInfoData.GRADE, stageInfoData.EPISODE);

		StageKeyData stageKeyData = null;

		if (m_dicStageKeyData.TryGetValue(nKey, out stageKeyData) == false)
		{
			stageKeyData = new StageKeyData();
			stageKeyData.Key = nKey;
			m_dicStageKeyData.Add(nKey, stageKeyData);

			// LastStageInfo changes only when a new group is created, so it holds the first record
			// added to the most recently created group, not the latest record added.
			m_lastStageInfo = stageInfoData;
		}

		stageKeyData.Add(stageInfoData);
	}


	public StageInfoData GetStageInfo(int nGrade, int nEpisode, int nStage)
	{
		int nKey = StageKeyData.CalcKey(nGrade, nEpisode);

		if ( m_dicStageKeyData.ContainsKey(nKey) == false )
		{
			return null;
		}
		return m_dicStageKeyData[nKey].GetStageInfo(nStage);
	}


	public List<StageInfoData> GetStageInfoList ( int nGrade, int nEpisode )
	{
		int nKey = StageKeyData.CalcKey(nGrade, nEpisode);

		// Returns null for an unknown grade and episode, whereas the grade-only overload returns
		// an empty list.
		if (m_dicStageKeyData.ContainsKey(nKey) == false)
		{
			return null;
		}

		List<StageInfoData> listStageInfoData = new List<StageInfoData>();
		m_dicStageKeyData[nKey].FillAllStageInfoAt(listStageInfoData);
		return listStageInfoData;
	}

	public List<StageInfoData> GetStageInfoList(int nGrade)
	{
		Dictionary<int, StageKeyData>.Enumerator enumerator = m_dicStageKeyData.GetEnumerator();

		List<StageInfoData> listStageInfoData = new List<StageInfoData>();

		int nCompareGrade = 0;
		int nCompareEpisode = 0;

		while (enumerator.MoveNext())
		{
			// Each stored key is decoded so that grade alone is compared, which merges every
			// episode of that grade into one list.
			StageKeyData.DecodeKey(enumerator.Current.Key, out nCompareGrade, out nCompareEpisode);

			if (nGrade == nCompareGrade)
			{
				enumerator.Current.Value.FillAllStageInfoAt(listStageInfoData);
			}
		}

		return listStageInfoData;
	}


	/// <summary>
	/// 스테이지 전부 reference를 수집한다.
	/// </summary>
	/// <param name="listStageInfo"></param>
	public void FillAllStageInfoAt(List<StageInfoData> listStageInfo)
	{
		if ( listStageInfo == null )
			return;

		foreach (StageKeyData stageKeyData in m_dicStageKeyData.Values)
		{
			stageKeyData.FillAllStageInfoAt(listStageInfo);
		}
	}

	/// <summary>
	/// 운영에 의해 강제 수정된 부분만 reference를 수집한다.
	/// </summary>
	/// <param name="listStageInfo"></param>
	public void FillModifiedStageInfoAt(List<StageInfoData> listStageInfo)
	{
		if (listStageInfo == null)
			return;

		foreach (StageKeyData stageKeyData in m_dicStageKeyData.Values)
		{
			stageKeyData.FillModifiedStageInfoAt(listStageInfo);
		}
	}

	public List<StageInfoData> RemoveStageKeyData(eCampIndexType ecampindextype)
	{
		List<StageInfoData> listCampSideStageInfo = new List<StageInfoData>();
		// ToList takes a snapshot, so groups can be removed from the dictionary while the loop
		// runs.
		foreach (KeyValuePair<int, StageKeyData> keyvalue in m_dicStageKeyData.ToList())
		{
			// A group is removed when any one of its stages has the camp index, and all of its
			// stages are returned, including stages of other camps.
			if (keyvalue.Value.HaveStage(ecampindextype) == true)
			{
				StageKeyData stagekeydata = m_dicStageKeyData[keyvalue.Key];
				m_dicStageKeyData.Remove(keyvalue.Key);
				//스테이지 상세정보 removed
				foreach (KeyValuePair<int, StageInfoData> keyValue in stagekeydata.DIC_STAGE_INFO)
				{
					listCampSideStageInfo.Add(keyValue.Value);
				}
			}
		}
		return listCampSideStageInfo;
	}
}
