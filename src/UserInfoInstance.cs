/*
 * Holds one player's profile: IDs, nickname, emblem choice and owned emblems, represent level,
 * device info, 128 tutorial-progress flags and connection-time counters kept in DateTime ticks.
 * Every property setter compares the new value with the old one and, when they differ, calls
 * SetModifier(true), which also raises the inherited FreshData flag. Because Clear, CopyTo and
 * Parse all assign through these setters, they mark the profile modified whenever they change
 * something. ToDictionary writes the profile as a JSON object, storing the tutorial bytes as
 * Base64, and Parse reads that format back. Owned emblems are added only through AchieveEmblemIcon
 * and AchieveEmblemOutline, which drop duplicates and indices that EmblemManager does not know.
 * stPlayStageInfo is a separate container for the state of a single stage run and its results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

//========================================================
//	유저 인스턴스
//========================================================
[System.Serializable]
public class UserInfoInstance : BaseData
{
	//========================================================
	//	멤버
	//========================================================
	//--------------------------------------------------------
	//	저장관련 멤버
	//--------------------------------------------------------
	[SerializeField] string m_strPlayerID					= string.Empty;
	/// <summary>
	/// Starts at 1, and Clear resets it to 1.
	/// </summary>
	[SerializeField] int	m_nSelectTreeIndex				= 1;
	[SerializeField] string m_strUserNickName				= string.Empty;
	/// <summary>
	/// Starts at 1. The EmblemIconIndex setter ignores values of 0 or less, so through the property
	/// this never drops below 1.
	/// </summary>
	[SerializeField] int	m_SelectedEmblem				= 1;
	/// <summary>
	/// Unlike the icon, an outline index of 0 is accepted and is the default.
	/// </summary>
	[SerializeField] int m_SelectedEmblemOutline = 0;
	/// <summary>
	/// Owned emblem icon indices. ClearData nulls this list, and the HAVE_EMBLEM_ICON_LIST getter
	/// recreates it empty.
	/// </summary>
	[SerializeField] List<int> m_EmblemIconHaveList			= new List<int>();
	[SerializeField] List<int> m_EmblemOutlineHaveList		= new List<int>();
	[SerializeField] int m_representLevel					= 1;
	[SerializeField] long m_lastLoginTicks					= 0L;   // 마지막으로 로그인한 ticks값
	/// <summary>
	/// 16 bytes hold 128 one-bit flags, which matches the 0–127 range that UpdateTutorialState
	/// accepts.
	/// </summary>
	[SerializeField] byte[] m_TutorialSavedata				= new byte[16]; // 튜토리얼 진행 상황
	[SerializeField] string m_deviceModel					= string.Empty;
	[SerializeField] eDeviceType m_deviceType				= eDeviceType.Unknown;

	// 접속시간 관련
	[SerializeField] long m_totalConnectedTicks				= 0L;   // 접속시간 - ticks
	/// <summary>
	/// Zeroed by CheckResetDayContents once the calendar date has moved past that of
	/// LastCheckConnectedTicks.
	/// </summary>
	[SerializeField] long m_totalConnectedTicksByDay		= 0L;   // 일일 접속 시간

	/// <summary>
	/// Written by UpdateTotalConnectedTicks and read by CheckResetDayContents to decide whether a
	/// new day has begun.
	/// </summary>
	[SerializeField] long m_lastCheckConnectedTicks			= 0L;   // 마지막으로 접속시간을 체크한 ticks값

	//--------------------------------------------------------
	//	일반 변수
	//--------------------------------------------------------
	[NonSerialized] bool m_bModifier	= false;

	//========================================================
	//	매서드
	//========================================================
	//--------------------------------------------------------
	//	메모리 할당 해지
	//--------------------------------------------------------
	public virtual eUserInstanceType GetUserInfoType() { return eUserInstanceType.BASE_USER; }

	/// <summary>
	/// Only the two emblem lists are released. Later access through their properties recreates them
	/// empty and marks the profile modified.
	/// </summary>
	public override void ClearData()
	{
		if(null != m_EmblemIconHaveList)
		{
			m_EmblemIconHaveList.Clear();
			m_EmblemIconHaveList = null;
		}

		if(null != m_EmblemOutlineHaveList)
		{
			m_EmblemOutlineHaveList.Clear();
			m_EmblemOutlineHaveList = null;
		}
	}

	/// <summary>
	/// Passing false clears only the local flag; FreshData stays as it was.
	/// </summary>
	public void SetModifier(bool bModifier)
	{
		m_bModifier = bModifier;
		if(true == bModifier)
			FreshData = true;
	}

	public bool IsModifier()
	{
		return m_bModifier;
	}

	//========================================================
	//	속성
	//========================================================
	public bool IsEmpty																		{ get { return true == string.IsNullOrEmpty(PLAYER_ID); } }
	/// <summary>
	/// Changes are detected with string.Equals, so assigning the current value does not mark the
	/// profile modified.
	/// </summary>
	public string PLAYER_ID																{ get { return m_strPlayerID; } set { if (false == m_strPlayerID.Equals(value)) { m_strPlayerID = value; SetModifier(true); } } }
	public int SelectTreeIndex	 														{ get { return m_nSelectTreeIndex; }	set { if (m_nSelectTreeIndex != value) { m_nSelectTreeIndex = value; SetModifier(true); } } }
	/// <summary>
	/// Returns the player ID, not the stored nickname; the nickname is exposed as VIEW_NICKNAME.
	/// </summary>
	public string NICKNAME 																{ get { return m_strPlayerID; } }
	public string VIEW_NICKNAME															{ get { return m_strUserNickName; }				set { if (false == m_strUserNickName.Equals(value)) { m_strUserNickName = value; SetModifier(true); } } }
	
	/// <summary>
	/// Values of 0 or below are silently ignored, leaving the current icon in place.
	/// </summary>
	public int EmblemIconIndex															{ get { return m_SelectedEmblem; }				set { if ( (value != m_SelectedEmblem) && (0 < value) ) { m_SelectedEmblem = value; SetModifier(true); } } }
	public int EmblemOutlineIndex														{ get { return m_SelectedEmblemOutline; }		set { if (value != m_SelectedEmblemOutline) { m_SelectedEmblemOutline = value; SetModifier(true); } } }
	
	public int RepresentLevel															{ get { return m_representLevel; }				set { if (value != m_representLevel) { m_representLevel = value; SetModifier(true); } } }
	public string DeviceModel															{ get { return m_deviceModel; } set { if (value != m_deviceModel) { m_deviceModel = value; SetModifier(true); } } }
	public eDeviceType DeviceType														{ get { return m_deviceType; } set { if (value != m_deviceType) { m_deviceType = value; SetModifier(true); } } }

	public int GetAccountLevel()														{ return RepresentLevel; }
	public long LastLoginTicks				
	{
		get { return m_lastLoginTicks; }				
		set 
		{ 
			if (value != m_lastLoginTicks) 
			{ 
				m_lastLoginTicks = value; 
				SetModifier(true); 
			}
		}
	}

	public long TotalConnectedTicks														{get { return m_totalConnectedTicks; } set { if (value != m_totalConnectedTicks) { m_totalConnectedTicks = value; SetModifier(true); } } }
	public long TotalConnectedTicksByDay												{get { return m_totalConnectedTicksByDay; } set { if (value != m_totalConnectedTicksByDay) { m_totalConnectedTicksByDay = value; SetModifier(true); } } }
	public long LastCheckConnectedTicks													{get { return m_lastCheckConnectedTicks; } set { if (value != m_lastCheckConnectedTicks) { m_lastCheckConnectedTicks = value; SetModifier(true); } } }

	/// <summary>
	/// Compares array references, so the flag is raised only when a different array is assigned.
	/// Editing bytes in place does not raise it.
	/// </summary>
	public byte[] TUTORIAL_SAVED_DATA													{ get { return m_TutorialSavedata; } set { if (value != m_TutorialSavedata) { m_TutorialSavedata = value; SetModifier(true); } } }

	/// <summary>
	/// A lazy getter recreates a nulled list and marks the profile modified. The setter turns a
	/// null list into an empty one and always marks modified.
	/// </summary>
	public List<int> HAVE_EMBLEM_ICON_LIST												{ get { if (null == m_EmblemIconHaveList) { m_EmblemIconHaveList = new List<int>(); SetModifier(true); } return m_EmblemIconHaveList; } set { m_EmblemIconHaveList = value; if (null == m_EmblemIconHaveList) m_EmblemIconHaveList = new List<int>(); SetModifier(true); } }
	public List<int> HAVE_EMBLEM_OUTLINE_LIST											{ get { if (null == m_EmblemOutlineHaveList) { m_EmblemOutlineHaveList = new List<int>(); SetModifier(true); } return m_EmblemOutlineHaveList; } set { m_EmblemOutlineHaveList = value; if (null == m_EmblemOutlineHaveList) m_EmblemOutlineHaveList = new List<int>(); SetModifier(true); } }

	//========================================================
	//	함수 목록
	//========================================================
	//--------------------------------------------------------
	//	접속시간 관련
	//--------------------------------------------------------

	// 접속시간을 계산한다.
	public void UpdateTotalConnectedTicks()
	{
		// Reads DateTime.Now three times, so the three values can differ by a few ticks.
		LastCheckConnectedTicks = System.DateTime.Now.Ticks;
		// Each call adds the whole span since LastLoginTicks. With a login at T and calls at T+10
		// s and T+15 s, the calls add 10 s and then 15 s, for 25 s in total.
		TotalConnectedTicks = TotalConnectedTicks + (System.DateTime.Now.Ticks - LastLoginTicks);
		TotalConnectedTicksByDay = TotalConnectedTicksByDay + (System.DateTime.Now.Ticks - LastLoginTicks);
	}

	public void ClearTutorial()
	{
		// Zeroes the bytes in place, which does not pass through the setter and so does not mark
		// the profile modified.
		Array.Clear(TUTORIAL_SAVED_DATA, 0, TUTORIAL_SAVED_DATA.Length);
		BaseManager<UITutorialManager>.Instance.ClearTutorial();
	}

	//--------------------------------------------------------
	//	엠블럼 설정
	//--------------------------------------------------------
	public bool AchieveEmblemIcon(int iconIndex)
	{
		// Rejects duplicates first, then indices with no EmblemManager data. Only a genuinely new,
		// known emblem is stored.
		if (true == HAVE_EMBLEM_ICON_LIST.Contains(iconIndex))
			return false;

		if (null == BaseManager<EmblemManager>.Instance.GetEmblemIconData(iconIndex))
			return false;

		HAVE_EMBLEM_ICON_LIST.Add(iconIndex);
		SetModifier(true);
		return true;
	}
	public bool AchieveEmblemOutline(int outlineIndex)
	{
		if (true == HAVE_EMBLEM_OUTLINE_LIST.Contains(outlineIndex))
			return false;

		if (null == BaseManager<EmblemManager>.Instance.GetEmblemOutlineData(outlineIndex))
			return false;

		HAVE_EMBLEM_OUTLINE_LIST.Add(outlineIndex);
		SetModifier(true);
		return true;
	}

	//--------------------------------------------------------
	//	인스턴스 초기화 / 복사 / 읽기쓰기
	//--------------------------------------------------------
	public virtual void Clear()
	{
		PLAYER_ID					= string.Empty;
		SelectTreeIndex				= 1;
		VIEW_NICKNAME				= string.Empty;
		EmblemIconIndex				= 1;
		EmblemOutlineIndex			= 0;
		RepresentLevel				= 1;
		LastLoginTicks				= 0;
		// The tutorial bytes and the emblem lists are emptied in place rather than replaced.
		Array.Clear(TUTORIAL_SAVED_DATA, 0, TUTORIAL_SAVED_DATA.Length);
		HAVE_EMBLEM_ICON_LIST.Clear();
		HAVE_EMBLEM_OUTLINE_LIST.Clear();
		DeviceModel					= string.Empty;
		DeviceType					= eDeviceType.Unknown;
	}

	public bool CopyTo(UserInfoInstance other)
	{
		if (null == other)
			return false;
		
		// Connection-time counters are not copied.
		other.UUID				= UUID;
		other.PLAYER_ID			= PLAYER_ID;
		other.SelectTreeIndex	= SelectTreeIndex;
		other.VIEW_NICKNAME		= VIEW_NICKNAME;
		other.EmblemIconIndex	= EmblemIconIndex;
		other.EmblemOutlineIndex= EmblemOutlineIndex;
		other.RepresentLevel	= RepresentLevel;
		other.LastLoginTicks	= LastLoginTicks;
		// Copies the array, so a later UpdateTutorialState on either profile leaves the other as it is.
		other.TUTORIAL_SAVED_DATA = (byte[])TUTORIAL_SAVED_DATA.Clone();

		// The target's lists are rebuilt through its own Achieve methods, so indices EmblemManager
		// does not know are dropped from the copy.
		other.HAVE_EMBLEM_ICON_LIST.Clear();
		for (int i = 0; i < HAVE_EMBLEM_ICON_LIST.Count; i++)
		{
			other.AchieveEmblemIcon(HAVE_EMBLEM_ICON_LIST[i]);
		}

		other.HAVE_EMBLEM_OUTLINE_LIST.Clear();
		for (int i = 0; i < HAVE_EMBLEM_OUTLINE_LIST.Count; i++)
		{
			other.AchieveEmblemOutline(HAVE_EMBLEM_OUTLINE_LIST[i]);
		}

		other.DeviceModel = DeviceModel;
		other.DeviceType = DeviceType;

		return true;
	}

	public override string ToString()
	{
		// Builds the full DB dictionary, turns it into text, and disposes the JSON object before
		// returning the string.
		var jsonDic = ToDictionary();

		string strResult = jsonDic.ToString();
		jsonDic.Dispose();

		return strResult;
	}

	//--------------------------------------------------------
	//	DB전용 Dictionary
	//--------------------------------------------------------
	public override JSONObject ToDictionary()
	{
		JSONObject dicResult					= JSONDataStruct.MakeDictionary();

		dicResult["UUID"]						= UUID;
		dicResult["PLAYER_ID"]					= PLAYER_ID;
		dicResult["SELECT_TREE_INDEX"]			= SelectTreeIndex;
		dicResult["NICKNAME"]					= VIEW_NICKNAME;
		dicResult["EMBLEM_ICON_INDEX"]			= EmblemIconIndex;
		dicResult["EMBLEM_OUTLINE_INDEX"]		= EmblemOutlineIndex;
		dicResult["REPRESENT_LEVEL"]			= RepresentLevel;
		dicResult["LAST_LOGIN_TICKS"]			= LastLoginTicks;

		// Base64 of the 16 default bytes is 24 characters, because 16 bytes round up to 6
		// three-byte groups of 4 characters each.
		string tutorialData = Convert.ToBase64String(TUTORIAL_SAVED_DATA);

		dicResult["TUTORIAL_SAVED_DATA"]		= tutorialData;

		JSONArray arrEmblemIcon = JSONDataStruct.MakeArray();
		for (int i = 0; i < HAVE_EMBLEM_ICON_LIST.Count; i++)
		{
			arrEmblemIcon.Add(HAVE_EMBLEM_ICON_LIST[i]);
		}

		JSONArray arrEmblemOutline = JSONDataStruct.MakeArray();
		for (int i = 0; i < HAVE_EMBLEM_OUTLINE_LIST.Count; i++)
		{
			arrEmblemOutline.Add(HAVE_EMBLEM_OUTLINE_LIST[i]);
		}

		// Both lists are written as JSON arrays of plain integers.
		dicResult["HAVE_EMBLEM_ICON_LIST"] = arrEmblemIcon;
		dicResult["HAVE_EMBLEM_OUTLINE_LIST"] = arrEmblemOutline;
		dicResult["DEVICE_MODEL"]				= DeviceModel;
		// The enum is stored as its integer value, and Parse casts it back.
		dicResult["DEVICE_TYPE"]				= (int)DeviceType;

		// 접속시간 관련
		dicResult["TOTAL_CONNECTED_TICKS"] = TotalConnectedTicks;
		dicResult["TOTAL_CONNECTED_TICKS_BY_DAY"] = TotalConnectedTicksByDay;
		dicResult["LAST_CHECK_CONNECTED_TICKS"] = LastCheckConnectedTicks;

		return dicResult;
	}

	/// <summary>
	/// A reduced set of fields covering identity, emblem, level and last login. It leaves out
	/// tutorial, device, owned emblems and connection time.
	/// </summary>
	protected JSONObject ToDictionaryRepresent()
	{
		JSONObject dicResult					= JSONDataStruct.MakeDictionary();

		dicResult["UUID"]						= UUID;
		dicResult["PLAYER_ID"]					= PLAYER_ID;
		dicResult["NICKNAME"]					= VIEW_NICKNAME;
		dicResult["EMBLEM_ICON_INDEX"]			= EmblemIconIndex;
		dicResult["EMBLEM_OUTLINE_INDEX"]		= EmblemOutlineIndex;
		dicResult["REPRESENT_LEVEL"]			= RepresentLevel;
		dicResult["LAST_LOGIN_TICKS"]			= LastLoginTicks;

		return dicResult;
	}

	/// <summary>
	/// Returns false only for a null object. Otherwise it assigns every field through its setter
	/// and returns true.
	/// </summary>
	public override bool Parse(JSONObject dicData)
	{
		if(dicData == null)
			return false;

		UUID						= JSONDataStruct.GetDataString(dicData, "UUID");
		PLAYER_ID					= JSONDataStruct.GetDataString(dicData, "PLAYER_ID");
		SelectTreeIndex				= JSONDataStruct.GetDataInt(dicData, "SELECT_TREE_INDEX");
		VIEW_NICKNAME				= JSONDataStruct.GetDataString(dicData, "NICKNAME");

		int nEmblemIconIndex		= JSONDataStruct.GetDataInt(dicData, "EMBLEM_ICON_INDEX");

		// A missing, zero or negative stored icon index is replaced with 1, which the setter would
		// otherwise ignore.
		if (0 >= nEmblemIconIndex)
			EmblemIconIndex = 1;
		else
			EmblemIconIndex = nEmblemIconIndex;
		
		EmblemOutlineIndex			= JSONDataStruct.GetDataInt(dicData, "EMBLEM_OUTLINE_INDEX");
		RepresentLevel				= JSONDataStruct.GetDataInt(dicData, "REPRESENT_LEVEL");

		LastLoginTicks				= JSONDataStruct.GetDataLong(dicData, "LAST_LOGIN_TICKS");

		// 접속시간 관련
		TotalConnectedTicks = JSONDataStruct.GetDataLong(dicData, "TOTAL_CONNECTED_TICKS");
		TotalConnectedTicksByDay	= JSONDataStruct.GetDataLong(dicData, "TOTAL_CONNECTED_TICKS_BY_DAY");
		LastCheckConnectedTicks		= JSONDataStruct.GetDataLong(dicData, "LAST_CHECK_CONNECTED_TICKS");

		string strTutorialData		= JSONDataStruct.GetDataString(dicData, "TUTORIAL_SAVED_DATA");
		// Converts whatever string the key gives; shorter data is padded with zeros up to 16 bytes.
		byte[] tutorialData			= System.Convert.FromBase64String(strTutorialData);
		// Data longer than 16 bytes is kept as is, but UpdateTutorialState still only sets bits
		// 0–127.
		if (tutorialData.Length < 16)
			Array.Resize(ref tutorialData, 16);
		TUTORIAL_SAVED_DATA			= tutorialData;


		// The lists are not cleared first, so parsing into an instance that already owns emblems
		// merges the two sets, and duplicates are skipped.
		if (true == JSONDataStruct.ContainsKey(dicData, "HAVE_EMBLEM_ICON_LIST"))
		{
			JSONArray iconIndexList = JSONDataStruct.GetDataObject(dicData, "HAVE_EMBLEM_ICON_LIST") as JSONArray;
			for (int i = 0; i < iconIndexList.Count; i++)
			{
				int index = iconIndexList[i].AsInt;
				AchieveEmblemIcon(index);
			}
		}

		if (true == JSONDataStruct.ContainsKey(dicData, "HAVE_EMBLEM_OUTLINE_LIST"))
		{
			JSONArray iconOutlineIndexList = JSONDataStruct.GetDataObject(dicData, "HAVE_EMBLEM_OUTLINE_LIST") as JSONArray;
			for (int i = 0; i < iconOutlineIndexList.Count; i++)
			{
				int index = iconOutlineIndexList[i].AsInt;
				AchieveEmblemOutline(index);
			}
		}

		DeviceModel					= JSONDataStruct.GetDataString(dicData, "DEVICE_MODEL");
		// The integer is cast without a range check.
		DeviceType					= (eDeviceType)JSONDataStruct.GetDataInt(dicData, "DEVICE_TYPE");
		return true;
	}

	//--------------------------------------------------------
	//	튜토리얼 상태 업데이트
	//--------------------------------------------------------
	public void UpdateTutorialState(int tutorialIndex)
	{
		// Bounds match 16 bytes × 8 bits. Values outside 0–127 return without changing anything.
		if (0 > tutorialIndex || 128 <= tutorialIndex)
			return;

		// BitArray maps index i to byte i/8, bit i%8 starting from the least significant bit.
		// Index 10, for example, sets 0x04 in byte 1.
		BitArray dataAry	= new BitArray(TUTORIAL_SAVED_DATA);
		dataAry.Set(tutorialIndex, true);
		// Writes back into the same array, so the setter's reference check would not fire;
		// SetModifier is therefore called directly.
		dataAry.CopyTo(TUTORIAL_SAVED_DATA, 0);
		SetModifier(true);
	}

	public void TutorialStateAllClear()
	{
		BitArray dataAry	= new BitArray(TUTORIAL_SAVED_DATA);
		// Sets every bit to 1, covering all bytes of the array.
		dataAry.SetAll(true);
		dataAry.CopyTo(TUTORIAL_SAVED_DATA, 0);
		SetModifier(true);
	}
	
	//--------------------------------------------------------
	//	직접 읽어와 새로운 인스턴스를 만든다.
	//--------------------------------------------------------
	public static UserInfoInstance ParseToInstance(string strData)
	{
		// The Parse result is not checked, so an instance is always returned, even if parsing
		// failed.
		UserInfoInstance newInstance	= new UserInfoInstance();
		newInstance.Parse(strData);

		return newInstance;
	}
	/// <summary>
	/// A null object leaves the new instance at its field defaults.
	/// </summary>
	public static UserInfoInstance ParseToInstance(JSONObject dicData)
	{
		UserInfoInstance newInstance	= new UserInfoInstance();
		newInstance.Parse(dicData);

		return newInstance;
	}
	//--------------------------------------------------------
	//	유저 접속 시간 계산
	//--------------------------------------------------------
	public long GetTotalDayConnectedTicks()
	{
		// Adds the live session span since LastLoginTicks to the stored daily total, without
		// storing the result.
		return TotalConnectedTicksByDay + (System.DateTime.Now.Ticks - LastLoginTicks);
	}
	public long GetTickFromLastLogin()
	{
		return System.DateTime.Now.Ticks - LastLoginTicks;
	}

	// 날짜 체크후 하루지났으면 일일 접속시간 초기화 해준다. return 초기화 하면 true
	public bool CheckResetDayContents()
	{
		// A LastCheckConnectedTicks of 0 converts to DateTime.MinValue, so an unset value always
		// triggers the reset.
		System.DateTime lastConnectedTime = new System.DateTime(LastCheckConnectedTicks);
		// Only calendar dates in local time are compared. A last check at 23:50 and a call at
		// 00:10 the next day differ by one day, so the reset happens.
		System.TimeSpan timeSpan = System.DateTime.Now.Date - lastConnectedTime.Date;
		if(timeSpan < System.TimeSpan.FromDays(1))
			return false;

		// LastCheckConnectedTicks is not updated here; UpdateTotalConnectedTicks is what advances
		// it.
		TotalConnectedTicksByDay = 0;

		return true;
	}

	//--------------------------------------------------------
	//	레벨 관련
	//--------------------------------------------------------

	//*****************************************************
	//	대표 레벨 적용하기
	//*****************************************************
	public void ApplyRepresentLevel(CharacterInstanceData characterInstanceData)
	{
		// Only the main character counts toward the represent level.
		if (null == characterInstanceData || false == characterInstanceData.IsMain)
			return;

		// Takes the maximum, so the represent level never goes down.
		RepresentLevel = Mathf.Max(RepresentLevel, characterInstanceData.LEVEL);
	}

	/// <summary>
	/// An index of 0 skips the ownership check for that slot, but a nonzero index must already be
	/// owned or the call returns false with nothing changed.
	/// </summary>
	public bool SetRepresentInfo(int iEmblemIndex, int iEmblemOutlineIndex)
	{
		if(iEmblemIndex != 0 && iEmblemOutlineIndex != 0)
		{
			if(HAVE_EMBLEM_ICON_LIST.Contains(iEmblemIndex) == false || HAVE_EMBLEM_OUTLINE_LIST.Contains(iEmblemOutlineIndex) == false)
				return false;
		}
		else if(iEmblemIndex != 0)
		{
			if(HAVE_EMBLEM_ICON_LIST.Contains(iEmblemIndex) == false)
				return false;
		}
		else if(iEmblemOutlineIndex != 0)
		{
			if(HAVE_EMBLEM_OUTLINE_LIST.Contains(iEmblemOutlineIndex) == false)
				return false;
		}

		// An icon index of 0 is ignored by its setter, so the current icon stays, while an outline
		// of 0 is stored.
		EmblemIconIndex = iEmblemIndex;
		EmblemOutlineIndex = iEmblemOutlineIndex;

		// Returns the inherited FreshData flag, not whether this call changed anything. If both
		// indices equal the current values, the result reflects earlier changes.
		return FreshData;
	}
	
}//END class : UserInfoInstance.
//[ UserInfoInstance ] ---------------------------------------------------------------


//==========================================================================================
//	스테이지 플레이에 필요한 정보
//==========================================================================================
public class stPlayStageInfo
{
	//********************************************************
	//	멤버
	//	간편 : 스테이지 캠프에서만 쓰는 싱글 전용
	//********************************************************
	public int  nScore				= 0;
	/// <summary>
	/// These counters are plain public fields with no change tracking.
	/// </summary>
	public int  nAngryLevel			= 0;
	public int  nCoinCount			= 0;
	public int nItemCount			= 0;

	public float fElapsedTime		= 0.0f;				//	누적 시간
	/// <summary>
	/// Stored as a long, separately from the float fElapsedTime.
	/// </summary>
	public long lStartTime			= 0;				//	싸우기 시작한 시점


	public float fLimitTime			= 0.0f;				//  제한시간

	//********************************************************
	//	변수
	//********************************************************
	public StageBaseTemplateData m_playStageTemplate		= null;
	public StageSettingData	m_playStageSettingData			= null;
	public bool m_bCountTime								= true;

	//********************************************************
	//	상태 변수
	//********************************************************
	public AsyncOperation	m_LoadAsync;										//	로딩 정보
	/// <summary>
	/// Collects the items obtained during this run.
	/// </summary>
	public List<ItemInstanceInfo> m_listStageitem			= new List<ItemInstanceInfo>();		//	획득 아이템
	/// <summary>
	/// Kill counts keyed by monster group, maintained by AddKillMonster.
	/// </summary>
	public Dictionary<string, int> m_dicMonsterKill			= new Dictionary<string, int>();	//	잡은 몬스터 정보

	//********************************************************
	//	결과에 필요한 변수
	//********************************************************
	public eStageLoadingInfo m_loadingInfo					= eStageLoadingInfo.NONE;			//	로딩 정보
	public bool m_bRevival									= false;
	public bool m_bStageClear								= false;							//	클리어 여부
	public bool m_bTimeOver									= false;							//	타임오버 여부
	public bool m_bForceExit								= false;							//	강제 종료대상인지 여부
	public int m_nRevivalCount								= 0;								//	부활 횟수
	public List<int> m_listDieCharacterTreeIndex			= new List<int>();					//	죽은 캐릭터 TreeIndex 리스트
	public bool m_bSpawnGoblin								= false;							// 고블린 스폰 여부
	public bool m_bKilledGoblin								= false;							// 고블린 죽임 여부
	public bool m_bCompleteStartAnimation					= false;							// 게임 시작 애니메이션 보여졌음?
	public float m_fStartGoblinHP							= 0.0f;								// 고블린 HP 최대치
    public float m_fEndGoblinHP = 0.0f;                                 // 고블린 HP 마지막치
	public int m_nHavanaSkillUseCount						= 0;								// 하바나 스킬 사용 횟수
	public int m_nFixedTutorialStageReward					= 0;								// 시연->튜토리얼->캠페인스킵 보상으로 클리어시 보상
	public int m_nStartStarCount							= 0;
	/// <summary>
	/// Starts at 1 rather than 0.
	/// </summary>
	public int m_nWorldBossInfinity_WaveCount				= 1;

	/// <summary>
	/// Stages of loading, listed in the order from NONE to COMPLETE.
	/// </summary>
	public enum eStageLoadingInfo
	{
		NONE,
		LOADING,
		LOADING_PATH,
		LOADING_SPAWN,
		LOADED,
		COMPLETE,
	};

	public void SetStartGoblinHP(float _value) { m_fStartGoblinHP = _value; }
    public void SetEndGoblinHP(float _value) { m_fEndGoblinHP = _value; }

	//처치한 몬스터 추가.
	public void AddKillMonster(string strGroup)
	{
		// The first kill of a group stores 1, and each later kill adds 1. For example, "A", "A",
		// "B" gives A=2 and B=1.
		if (true == m_dicMonsterKill.ContainsKey(strGroup))
		{
			int value = m_dicMonsterKill[strGroup];
			m_dicMonsterKill[strGroup] = value + 1;
		}
		else
		{
			m_dicMonsterKill.Add(strGroup, 1);
		}
	}
}//END class : stPlayStageInfo.
