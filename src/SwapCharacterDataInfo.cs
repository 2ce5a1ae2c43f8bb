/*
 * Keeps one player's camp entries and corps-member records in memory. The camps are held in a list
 * looked up by eCampIndexType, and the members in a dictionary keyed by main UUID. Lookups of
 * camps or members that do not exist yet create and register them. Each entry carries its own
 * MODIFIER flag: the GetModifier… methods collect the flagged entries and the matching Complete…
 * methods clear the flags, so a save pass calls them in that order. ClearData releases every entry
 * and drops both collections, so nothing else may be called on the instance after it.
 */
using UnityEngine;
using System.Collections.Generic;

//========================================================
//	캠프 인스턴스
//========================================================
[System.Serializable]
public class SwapCharacterDataInfo : BaseInstanceManager
{
	/// <summary>
	/// Searched linearly by CampIndex, so if two entries share an index, the first one added is the
	/// one returned.
	/// </summary>
	[SerializeField]	List<CampDataInfo>		m_listCampDataInfo		= new List<CampDataInfo>();
	/// <summary>
	/// Keyed by the main character's UUID, and each value's MAIN_UUID is set to the same string
	/// when AddCorpsMemberData creates it.
	/// </summary>
	[SerializeField]	Dictionary<string, CorpsMemberData>	m_dicCorpsMemebers		= new Dictionary<string, CorpsMemberData>();

	//========================================================
	//	Property
	//========================================================
	public override eInstanceManagerType MANAGER_TYPE { get { return eInstanceManagerType.CAMP; } }
	/// <summary>
	/// Copied into every camp that GetCamp creates, so it must be assigned before camps are created
	/// on demand.
	/// </summary>
	public string LOGIN_ID																		{ get; set; }
	public List<CampDataInfo> LIST_CAMP_INFO													{ get { return m_listCampDataInfo; } }
	public Dictionary<string, CorpsMemberData> DIC_CORPS_MEMBER									{ get { return m_dicCorpsMemebers; } }

	//========================================================
	//	override
	//========================================================
	//--------------------------------------------------------
	//	데이터 초기화 (메모리 해제)
	//--------------------------------------------------------
	public override void ClearData()
	{
		// Each entry is cleared before the collection is dropped. Both fields end up null, so any
		// later call to AddData, GetCamp or the corps-member methods throws
		// NullReferenceException.
		if (null != m_listCampDataInfo)
		{
			for (int i = 0; i < m_listCampDataInfo.Count; i++)
			{
				m_listCampDataInfo[i].ClearData();
			}
			m_listCampDataInfo.Clear();
			m_listCampDataInfo	= null;
		}
		if (null != m_dicCorpsMemebers)
		{
			var iter = m_dicCorpsMemebers.GetEnumerator();
			while (iter.MoveNext())
			{
				iter.Current.Value.ClearData();
			}
			m_dicCorpsMemebers.Clear();
			m_dicCorpsMemebers = null;
		}
	}

	//========================================================
	//	캠프리스트 관련
	//========================================================
	//--------------------------------------------------------
	//	추가
	//--------------------------------------------------------
	public void AddData(CampDataInfo campDataInfo)
	{
		m_listCampDataInfo.Add(campDataInfo);
	}

	//--------------------------------------------------------
	//	캠프 정보로 캠프 찾기
	//--------------------------------------------------------
	public CampDataInfo GetCamp(eCampIndexType campIndex = eCampIndexType.CAMP_INDEX_STORY_1, bool bCreateNew = true)
	{		
		// Rejects integers cast into the enum that match no named member, returning null without
		// creating a camp.
		if(false == System.Enum.IsDefined(typeof(eCampIndexType), campIndex))
			return null;

		CampDataInfo findCampData	= LIST_CAMP_INFO.Find(dataInfo =>
		{
			return dataInfo.CampIndex == campIndex;
		});

		// With bCreateNew false, a missing camp yields null. Otherwise a new camp is appended and
		// returned, so later calls with the same index find that same instance.
		if(null == findCampData && true == bCreateNew)
		{
			findCampData			= new CampDataInfo();
			findCampData.CampIndex	= campIndex;
			findCampData.LOGIN_ID	= LOGIN_ID;

			m_listCampDataInfo.Add(findCampData);
			// Flags the manager as changed because the camp list grew.
			CHANGE_DATA = true;
		}

		return findCampData;
	}

	//--------------------------------------------------------
	//	캠프 카운트
	//--------------------------------------------------------
	public int GetCampCount()
	{
		return m_listCampDataInfo.Count;
	}

	//--------------------------------------------------------
	//	캠프 정보로 적용시키기
	//--------------------------------------------------------
	public void Apply(CampDataInfo dataInfo)
	{
		if (null == dataInfo)
			return;

		// The camp's Apply is an iterator, so it only runs when hosted by a MonoBehaviour; the
		// StateManager singleton serves as that host.
		BaseManager<StateManager>.Instance.StartCoroutine(dataInfo.Apply(false, false));
	}

	//--------------------------------------------------------
	//	변경된 캠프 찾기
	//--------------------------------------------------------
	public List<CampDataInfo> GetModifierCamp()
	{
		// A fresh list is built on each call. The flags are left set, so the caller saves these
		// entries and then calls CompleteModifierCamp.
		List<CampDataInfo> listCamp = new List<CampDataInfo>();
		foreach (var value in m_listCampDataInfo)
		{
			if (value.MODIFIER)
				listCamp.Add(value);
		}

		return listCamp;
	}

	//--------------------------------------------------------
	//	변경된 캠프 목록 초기화
	//--------------------------------------------------------
	public void CompleteModifierCamp()
	{
		foreach(var value in m_listCampDataInfo)
		{
			value.MODIFIER = false;
		}
	}

	//========================================================
	//	군단원 저장 정보
	//========================================================
	public List<CorpsMemberData> GetModifierCorpsMember()
	{
		// Same collect-then-complete pattern as for camps: flags stay set until
		// CompleteModifierCorpsMember runs.
		List<CorpsMemberData> listCorps = new List<CorpsMemberData>();

		foreach(var particleData in m_dicCorpsMemebers)
		{
			if (particleData.Value.MODIFIER)
				listCorps.Add(particleData.Value);
		}

		return listCorps;
	}

	public void CompleteModifierCorpsMember()
	{
		foreach(var particleData in m_dicCorpsMemebers)
		{
			particleData.Value.MODIFIER = false;
		}
	}

	public CorpsMemberData AddCorpsMemberData(string mainUUID)
	{
		CorpsMemberData memberData = null;
		// Matches on each value's MAIN_UUID, not on the key, and returns the existing record
		// instead of adding a duplicate.
		foreach (var data in m_dicCorpsMemebers)
		{
			if(mainUUID == data.Value.MAIN_UUID)
			{
				memberData = data.Value;
				break;
			}
		}

		if (null != memberData)
			return memberData;

		memberData = new CorpsMemberData();
		memberData.MAIN_UUID = mainUUID;
	
		// Keyed by the same string stored in MAIN_UUID, so later TryGetValue and ContainsKey
		// lookups by that UUID find this record.
		m_dicCorpsMemebers.Add(mainUUID, memberData);
				
		return memberData;
	}

	public CorpsMemberData GetCorpsMemeberData(string mainUUID)
	{
		CorpsMemberData data = null;
		// On a miss, the record is created and registered, so this never returns null. Querying an
		// unknown UUID grows the dictionary.
		if (false == m_dicCorpsMemebers.TryGetValue(mainUUID, out data))
		{
			data = AddCorpsMemberData(mainUUID);
		}
		return data;
	}

	public CorpsMemberData GetFindCorpsMemberData(string memberUUID)
	{
		CorpsMemberData data = null;

		// Unlike GetCorpsMemeberData, this never creates a record. It returns the first record, in
		// enumeration order, whose IsCorpsMember accepts the UUID, or null if none does.
		foreach(var iter in m_dicCorpsMemebers)
		{
			bool isMain = iter.Value.IsCorpsMember(memberUUID);
			if(isMain)
			{
				data = iter.Value;
				break;
			}
		}

		return data;
	}

	public bool IsCorpsMemberData(string mainUUID)
	{
		return m_dicCorpsMemebers.ContainsKey(mainUUID);
	}

	public bool RemoveMemberData(string mainUUID)
	{
		// Returns false when the key is absent; otherwise it returns the dictionary's own Remove
		// result.
		if (true == IsCorpsMemberData(mainUUID))
			return m_dicCorpsMemebers.Remove(mainUUID);

		return false;
	}

	public override string ToString()
	{
		// No text form exists for this manager; it always yields an empty string.
		return string.Empty;
	}

}//END class : SwapCharacterDataInfo.
