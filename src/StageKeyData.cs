/*
 * Holds the stage records for one grade and episode pair, keyed by stage number, along with static
 * helpers that pack the pair into one int and unpack it. Key is not stored: it is recomputed from
 * Grade and Episode on every read, and setting it decodes the value into both.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class StageKeyData
{
	[SerializeField]
	private int											m_nGrade             = 0;
	[SerializeField]
	private int											m_nEpisode           = 0;
	[SerializeField]
	private Dictionary<int, StageInfoData>				m_dicStageInfo       = new Dictionary<int, StageInfoData>();


	// nGrade ( 2byte ) nEpisode ( 1 byte ) key (3byte)
	public static int CalcKey(int nGrade, int nEpisode)
	{
		// Grade 3 with episode 5 gives (3 << 8) | 5 = 773. The episode must stay within 0 to 255
		// so that it does not overlap the grade bits.
		return (nGrade << 8) | nEpisode;
	}

	public static void DecodeKey(int nKey, out int nGrade, out int nEpisode)
	{
		// For 773, shifting right by 8 gives grade 3. Masking out 3 << 8 = 768 then leaves 773 &
		// ~768 = 5 as the episode.
		nGrade = (nKey >> 8);
		nEpisode = nKey & ~(nGrade << 8);
	}




	public Dictionary<int, StageInfoData> DIC_STAGE_INFO { get { return m_dicStageInfo; } }


	/// <summary>
	/// 데이터를 모두 초기화 합니다. (되돌릴수 없는 상황)
	/// </summary>
	public void ClearData()
	{
		if (m_dicStageInfo != null)
		{
			Dictionary<int, StageInfoData>.Enumerator enumerator_StageInfo = m_dicStageInfo.GetEnumerator();
			while (enumerator_StageInfo.MoveNext())
			{
				enumerator_StageInfo.Current.Value.ClearData();
			}
			m_dicStageInfo.Clear();
			// After this the dictionary is null, and Add and the lookups read it without a null
			// check.
			m_dicStageInfo = null;
		}
	}

	public int Grade
	{
		get
		{
			return m_nGrade;
		}

		set
		{
			if (value != m_nGrade)
				m_nGrade = value;
		}
	}

	public int Episode
	{
		get
		{
			return m_nEpisode;
		}

		set
		{
			if (value != m_nEpisode)
				m_nEpisode = value;
		}
	}


	public int Key
	{
		get { return CalcKey(m_nGrade, m_nEpisode); }

		set
		{
			int nGrade;
			int nEpisode;
			DecodeKey(value, out nGrade, out nEpisode);

			Grade = nGrade;
			Episode = nEpisode;

		}
	}

	public void Add(StageInfoData stageInfoData)
	{
		if (stageInfoData == null)
			return;



		// Indexer assignment replaces any record already stored under the same stage number
		// instead of throwing.
		m_dicStageInfo[stageInfoData.STAGE] = stageInfoData;
	}

	public StageInfoData GetStageInfo(int nStage)
	{
		StageInfoData stageInfoData = null;
		m_dicStageInfo.TryGetValue(nStage, out stageInfoData);
		return stageInfoData;
	}

	public bool HaveStage(eCampIndexType ecampindextype)
	{
		foreach (StageInfoData stageinfo in m_dicStageInfo.Values)
		{
			if (stageinfo == null)
				continue;

			// Returns true as soon as one record's template has the camp index.
			if (stageinfo.TEMPLATE.CAMP_INDEX == ecampindextype)
			{
				return true;
			}
		}

		return false;
	}



	public void FillAllStageInfoAt(List<StageInfoData> listStageInfo)
	{
		if (listStageInfo == null)
			return;

		foreach (StageInfoData stageInfoData in m_dicStageInfo.Values)
		{
			if (stageInfoData != null)
				listStageInfo.Add(stageInfoData);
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

		foreach (StageInfoData stageInfoData in m_dicStageInfo.Values)
		{
			if (stageInfoData != null && stageInfoData.MODIFIER == true)
				listStageInfo.Add(stageInfoData);
		}
	}
}
