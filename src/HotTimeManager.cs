/*
 * Loads hot-time event definitions from the HOT_TIME_DATA JSON table into three linked
 * dictionaries, works out which event window is active, and drives the hot-time UI icons. Each
 * event entry lists effect templates by key, and each template points to a UI entry by integer
 * key, so lookups chain HotTimeData to stHotTimeEffectInfo to stHotTime_UIData. In server mode
 * Update recomputes the active event every frame from local time. Otherwise Init also loads the
 * icon prefab into a spawn pool, and SetUI_HotTimeIcon spawns icons for the active event's effects
 * into a grid. IsHotTimeStage and GetHotTimeEffect filter the active event's effects by stage
 * type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using PathologicalGames;

public class HotTimeManager : BaseManager<HotTimeManager>
{
	/// <summary>
	/// Keys of the two event entries the popup shows as separate time slots; if the table has no
	/// entry under one of them, GetHotTimeData returns null and the popup treats that slot as
	/// missing.
	/// </summary>
	public const string HotTimeKey1 = "HOT_TIME_1";
	public const string HotTimeKey2 = "HOT_TIME_2";

	/// <summary>
	/// Holds the component on the loaded prefab itself, not on a spawned instance; its SelfObject
	/// is the template every pooled icon is spawned from.
	/// </summary>
	private UI_HotTimeIcon_EventHandler		m_HotTimeIcon		= null;
	private SpawnPool						m_HotTimeSpawnPool	= null;		// 핫타임 UI SpawnPool
	private readonly string		strHotTimePrefabName			= "Pf_HotTimeIcon";

	private string m_strCurrentHotTimeKey							= string.Empty; // 현재진행중 이벤트key(없을때는 empty )

	/// <summary>
	/// Keyed by each entry's JSON key, which is also stored as the entry's DATA_KEY.
	/// </summary>
	private Dictionary<string, HotTimeData> m_dicHotTimeData		= new Dictionary<string, HotTimeData>();	// 핫타임 Data dic
	/// <summary>
	/// Keyed by the template names that HotTimeData.EFFECT_TEMPLATE_KEY lists.
	/// </summary>
	private Dictionary<string, stHotTimeEffectInfo> m_dicHottimeEffectInfo = new Dictionary<string, stHotTimeEffectInfo>();
	/// <summary>
	/// Keyed by positive integers, which stHotTimeEffectInfo.HOT_TIME_UI_KEY refers to.
	/// </summary>
	private Dictionary<int, stHotTime_UIData> m_dicHottimeUI_Data	= new Dictionary<int, stHotTime_UIData>();

	public string CurrentHotTimeKey
	{
		get
		{
			return m_strCurrentHotTimeKey;
		}
		set
		{
			m_strCurrentHotTimeKey = value;
		}
	}

	public Dictionary<string, HotTimeData> DicHotTimeData
	{
		get
		{
			return m_dicHotTimeData;
		}
	}

	public Dictionary<string, stHotTimeEffectInfo> DicHotTimeEffectInfo
	{
		get
		{
			return m_dicHottimeEffectInfo;
		}
	}

	public Dictionary<int, stHotTime_UIData> DicHotTimeUIData
	{
		get
		{
			return m_dicHottimeUI_Data;
		}
	}

	public HotTimeData GetHotTimeData(string strKey)
	{
		// Returns null for an empty table or an unknown key, so callers test the result for null
		// instead of relying on the indexer.
		if ((m_dicHotTimeData == null) || (m_dicHotTimeData.Count <= 0)) return null;
		if (m_dicHotTimeData.ContainsKey(strKey) == false) return null;
		return m_dicHotTimeData[strKey];
	}

	public override void Init()
	{
		LoadDataFile("HOT_TIME_DATA", LoadHottimeDataInfo, eLoadDataPriority.NORMAL);

		// 서버모드는 이미지 로드할필요없이 시간체크만 하면되므로 패스.
		if (HavanaGlobal.SERVER_MODE == false)
		{
			// Incremented before the coroutine starts and decremented on each of its exit paths,
			// so the count stays raised until the icon prefab load finishes or fails.
			LOAD_COUNT++;
			StartCoroutine(_MakeIcon());
		}
        
    }


	// JSON 파일을 파싱하여 데이터화
	private void LoadHottimeDataInfo(JSONNode root)
	{
		var cj = root as JSONObject;
		if (cj == null) return;

        // Each top-level key picks the section parser; a key that is not a HotTimeDataKey name
        // makes Enum.Parse throw and is skipped, and sections may come in any order.
        foreach (KeyValuePair<string, JSONNode> iter in cj)
        {
			if (string.IsNullOrEmpty(iter.Key)) continue;

			HotTimeDataKey eKey;
			try
			{
				eKey = (HotTimeDataKey)Enum.Parse(typeof(HotTimeDataKey), iter.Key);
			}
			catch (Exception)
			{
				continue;
			}

			switch (eKey)
			{
				case HotTimeDataKey.HOT_TIME_DATA:
					// If a section's value is not a JSON object, the cast gives null and the
					// parser returns at once.
					LoadHottimeData(iter.Value as JSONObject);
					break;
				case HotTimeDataKey.HOT_TIME_EFFECT_TEMPLATE:
					LoadHottimeEffectTemplate(iter.Value as JSONObject);
					break;
				case HotTimeDataKey.HOT_TIME_UI_KEY:
					LoadHottimeUIEffect(iter.Value as JSONObject);
					break;
			}
		}
    }

	// 이벤트 Data 저장
	private void LoadHottimeData(JSONObject classNode)
	{
		if (null == classNode) return;

        foreach (KeyValuePair<string, JSONNode> kv in classNode)
        {            
            string Key = string.Empty;
            try
            {
                Key = kv.Key;
            }
            catch (Exception)
            {
                continue;
            }
            if (string.IsNullOrEmpty(Key)) continue;

			HotTimeData data = new HotTimeData();

			data.DATA_KEY = Key;
			data.START_HOUR = JSONDataStruct.GetDataInt(kv.Value, HotTimeData_Property.START_HOUR.ToString());
			data.START_MINUTE = JSONDataStruct.GetDataInt(kv.Value, HotTimeData_Property.START_MINUTE.ToString());
			data.END_HOUR = JSONDataStruct.GetDataInt(kv.Value, HotTimeData_Property.END_HOUR.ToString());
			data.END_MINUTE = JSONDataStruct.GetDataInt(kv.Value, HotTimeData_Property.END_MINUTE.ToString());
			data.EFFECT_TEMPLATE_KEY = JSONDataStruct.GetDataArrayString(kv.Value, HotTimeData_Property.EFFECT_TEMPLATE_KEY.ToString());

			// Dictionary.Add throws on a key that is already present, so each event key must be
			// unique and this section can be parsed only once per manager.
			m_dicHotTimeData.Add(Key, data);
		}
	}

	// 이벤트 효과 타입 & 적용 UI UIKey 맵핑
	private void LoadHottimeEffectTemplate(JSONObject classNode)
	{
		if (null == classNode) return;

		foreach (KeyValuePair<string, JSONNode> kv in classNode)
		{
			string Key = string.Empty;
			try
			{
				Key = kv.Key;
			}
			catch (Exception)
			{
				continue;
			}
			if (string.IsNullOrEmpty(Key)) continue;

			stHotTimeEffectInfo effectinfo;
			effectinfo = new stHotTimeEffectInfo();

			effectinfo.Key = Key;
			effectinfo.HOT_TIME_TYPE = JSONDataStruct.GetDataInt(kv.Value, eHotTime_EffectInfo_Property.HOT_TIME_TYPE.ToString());
			effectinfo.HOT_TIME_EFFECT = JSONDataStruct.GetDataInt(kv.Value, eHotTime_EffectInfo_Property.HOT_TIME_EFFECT.ToString());
			// A new list is made for each template, so no two templates share the same stage-type
			// list.
			List<int> tempStageList = new List<int>();
			JSONDataStruct.GetDataArrayInt(kv.Value, eHotTime_EffectInfo_Property.HOT_TIME_STAGE_TYPE.ToString(), ref tempStageList);
			effectinfo.HOT_TIME_STAGE_TYPE = tempStageList;
			effectinfo.HOT_TIME_UI_KEY = JSONDataStruct.GetDataInt(kv.Value, eHotTime_EffectInfo_Property.HOT_TIME_UI_KEY.ToString());

			m_dicHottimeEffectInfo.Add(Key, effectinfo);
		}
	}

	// UIKey를 이용하여 UI아이콘텍스쳐, 툴팁스트링
	private void LoadHottimeUIEffect(JSONObject classNode)
	{
		if (null == classNode) return;

		foreach (KeyValuePair<string, JSONNode> kv in classNode)
		{
			int Key = 0;
			try
			{
				// Keys must be integer text: "3" becomes 3, while "x" is dropped by the catch and
				// "0" by the check below.
				Key = int.Parse(kv.Key);
			}
			catch (Exception)
			{
				continue;
			}
			if (Key <= 0) continue;

			stHotTime_UIData uidata;
			uidata = new stHotTime_UIData();

			uidata.Key = Key;
			uidata.HOT_TIME_STRING = JSONDataStruct.GetDataString(kv.Value, eHotTime_UIData_Property.HOT_TIME_STRING.ToString());
			uidata.HOT_TIME_ICON = JSONDataStruct.GetDataString(kv.Value, eHotTime_UIData_Property.HOT_TIME_ICON.ToString());
			List<int> tempStageList = new List<int>();
			JSONDataStruct.GetDataArrayInt(kv.Value, eHotTime_UIData_Property.HOT_TIME_CONTENTS.ToString(), ref tempStageList);
			uidata.HOT_TIME_CONTENTS = tempStageList;
			

			m_dicHottimeUI_Data.Add(Key, uidata);
		}
	}

	/// <summary>
	/// Returns the UI entry's icon name, or an empty string for an unknown key; the icon handler
	/// uses it as a button sprite name.
	/// </summary>
	public string GetUIName(int nKey)
	{
		string strUIName = string.Empty;
		if (m_dicHottimeUI_Data.ContainsKey(nKey))
			strUIName = m_dicHottimeUI_Data[nKey].HOT_TIME_ICON;

		return strUIName;
	}

	/// <summary>
	/// Returns 0 for an unknown template key, so callers cannot tell a missing key apart from a
	/// template whose HOT_TIME_TYPE is 0.
	/// </summary>
	public int GetResultTypeKey(string streffectInfoKey)
	{
		if (m_dicHottimeEffectInfo.ContainsKey(streffectInfoKey))
		{
			return m_dicHottimeEffectInfo[streffectInfoKey].HOT_TIME_TYPE;
		}

		return 0;
	}

	// key는 effectInfo를 key로가짐..
	public bool IsContentsType(string strEffectInfoKey, eHotTimeUIType _UIType)
	{
		if (m_dicHottimeEffectInfo.ContainsKey(strEffectInfoKey))
			return IsContentsType(m_dicHottimeEffectInfo[strEffectInfoKey].HOT_TIME_UI_KEY, _UIType);

		return false;
	}

	// 핫타임 이펙트가 UICONTENTS타입인지 조사
	public bool IsContentsType(int nUIDataKey, eHotTimeUIType _UIType)
	{
		if (m_dicHottimeUI_Data.ContainsKey(nUIDataKey))
		{
			// An unknown UI key, or any UI type other than the three below, gives false.
			switch (_UIType)
			{
				// 로비 (월드맵이펙트 nKey 1번 , 모드생성버튼이펙트 nKey2번)
				case eHotTimeUIType.E_LOBBY:
					// The lobby accepts either content id, so a UI entry tagged only with 2 shows
					// in both the lobby and the mode list.
					if ((m_dicHottimeUI_Data[nUIDataKey].HOT_TIME_CONTENTS.Contains(1) == true) ||
						(m_dicHottimeUI_Data[nUIDataKey].HOT_TIME_CONTENTS.Contains(2) == true))
						return true;
					break;

				// 모드리스트(모드생성버튼이펙트 nKey 2번)
				case eHotTimeUIType.E_MODELIST:
					if (m_dicHottimeUI_Data[nUIDataKey].HOT_TIME_CONTENTS.Contains(2) == true)
						return true;
					break;

				// 월드맵(월드맵이펙트 nKey 1번)
				case eHotTimeUIType.E_WORLDMAP:
					if (m_dicHottimeUI_Data[nUIDataKey].HOT_TIME_CONTENTS.Contains(1) == true)
						return true;
					break;
			}
		}
		return false;
	}

	private IEnumerator _MakeIcon()
	{
		// Loads the icon prefab asynchronously from the prefab_etc bundle; a null operation means
		// the load never started, so the count is released and nothing is pooled.
		AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("prefab_etc", strHotTimePrefabName, typeof(GameObject));
		if (operation == null)
		{
			LOAD_COUNT--;
			yield break;
		}

		while (!operation.IsDone())
		{
			yield return new WaitForEndOfFrame();
		}

		GameObject loadObject = operation.GetAsset<GameObject>();

		if (loadObject != null)
		{
			UI_HotTimeIcon_EventHandler _HotTimeIcon = loadObject.GetComponent<UI_HotTimeIcon_EventHandler>();

			// 풀매니저가 널이면 생성
			if ((m_HotTimeSpawnPool == null) && (_HotTimeIcon != null))
			{
				// The pool is created only once, and only when the prefab carries the handler
				// component; dontDestroyOnLoad keeps it across scene loads, and its object is
				// added to CLEAN_TARGET.
				m_HotTimeSpawnPool = PoolManager.Pools.Create(strHotTimePrefabName);
				m_HotTimeSpawnPool.dontDestroyOnLoad = true;
				CLEAN_TARGET.Add(m_HotTimeSpawnPool.gameObject);
				PrefabPool prefabPool = new PrefabPool(_HotTimeIcon.transform);
				prefabPool.limitFIFO = true;
				m_HotTimeSpawnPool.CreatePrefabPool(prefabPool);
			}            

			if (_HotTimeIcon != null)
				m_HotTimeIcon = _HotTimeIcon;
		}

		// Runs whether or not the prefab was found, so the bundle is released on both outcomes.
		AssetBundleManager.UnloadAssetBundle("prefab_etc");
		LOAD_COUNT--;

		// [QA][#2883] 같은 UI에서 HotTime 팝업 노출 기능 체크가 비정상적으로 동작함.
		// HotTimeIcon 데이터가 필요한 UI가 AssetBundle_Load 완료 후 UI_Icon NGUI 데이터를 정상적으로 읽기위해 대기 추가
		yield return null;
		yield return null;
	}

	private UI_HotTimeIcon_EventHandler GetHotTimeIcon(ScrollGridView _Grid)
	{
		if (m_HotTimeSpawnPool == null)
		{
			return null;
		}

		// 획득
		Transform cloneTransform = null;
		// Spawns the icon under the grid's transform; localScale is reset after parenting so every
		// icon starts at unit scale.
		cloneTransform = m_HotTimeSpawnPool.Spawn(m_HotTimeIcon.SelfObject, Vector3.zero, Quaternion.identity, _Grid.transform);
		cloneTransform.transform.localScale = Vector3.one;

		UI_HotTimeIcon_EventHandler _HotTimeIcon =  cloneTransform.GetComponent<UI_HotTimeIcon_EventHandler>();			
		return _HotTimeIcon;
	}

	// _UIType => 나타낼 UI타입
	public void SetUI_HotTimeIcon(ScrollGridView _Grid, eHotTimeUIType _UIType)
	{
		if (_Grid == null) return;
		if (m_HotTimeSpawnPool == null) return; // 리스폰된게 아예없는상태 ..

		// Despawns every icon first, so repeated calls replace icons instead of stacking them, and
		// a period with no active event leaves the grid empty.
		m_HotTimeSpawnPool.DespawnAll(m_HotTimeSpawnPool.transform);
		if (string.IsNullOrEmpty(CurrentHotTimeKey)) return;

		//해당 HotTime데이터 효과들
		if (DicHotTimeData.ContainsKey(CurrentHotTimeKey))
		{		

			for (int i = 0; i < DicHotTimeData[CurrentHotTimeKey].EFFECT_TEMPLATE_KEY.Count; i++ )
			{
				if (string.IsNullOrEmpty(DicHotTimeData[CurrentHotTimeKey].EFFECT_TEMPLATE_KEY[i]))
					continue;

				// Only templates whose UI entry has a content id matching _UIType get an icon; for
				// example, E_WORLDMAP keeps templates whose contents include 1.
				if (IsContentsType(DicHotTimeData[CurrentHotTimeKey].EFFECT_TEMPLATE_KEY[i], _UIType) == false)
					continue;

				// 획득
				UI_HotTimeIcon_EventHandler _HotTimeIcon = HotTimeManager.Instance.GetHotTimeIcon(_Grid);
				if (_HotTimeIcon == null) continue;

				_HotTimeIcon.SetHotTimeIcon(DicHotTimeData[CurrentHotTimeKey].EFFECT_TEMPLATE_KEY[i]);				
				// Repositioned after each spawn so the grid's layout includes the new icon.
				_Grid.Reposition();
			}
		}		
	}

	public void HotTimeUIDespawn()
	{
		if (m_HotTimeSpawnPool == null) return; // 리스폰된게 아예없는상태 ..

		m_HotTimeSpawnPool.DespawnAll(m_HotTimeSpawnPool.transform);
	}

#region 핫타임

	private void Update()
	{
		// Only server mode recomputes the active event every frame; outside it, CurrentHotTimeKey
		// and IsHotTime change only through their setters or a direct UpdateHotTime call.
		if (HavanaGlobal.SERVER_MODE)
		{
			// Hottime을 업데이트함.
			UpdateHotTime();
		}
	}

	/// <summary>
	/// Overwrites only the hour and minute of the matching entry and drops the dates; the stored
	/// object is edited in place, so UpdateHotTime and the popup see the new window.
	/// </summary>
	public void SetHotTime(string dataKey, DateTime startTime, DateTime endTime)
	{
		Dictionary<string, HotTimeData>.Enumerator iter = this.DicHotTimeData.GetEnumerator();
		while (iter.MoveNext())
		{
			if (null == iter.Current.Value) continue;

			HotTimeData hotTimeData = iter.Current.Value;
			if (dataKey == hotTimeData.DATA_KEY)
			{
				hotTimeData.START_HOUR = startTime.Hour;
				hotTimeData.START_MINUTE = startTime.Minute;
				hotTimeData.END_HOUR = endTime.Hour;
				hotTimeData.END_MINUTE = endTime.Minute;
			}
		}
	}

	public bool IsHotTime { get; set; }

	public void UpdateHotTime()
	{
		// Resets the state first so that, when no window matches, IsHotTime is false and the key
		// is empty.
		IsHotTime = false;
		CurrentHotTimeKey = string.Empty;
        
		DateTime datetime = DateTime.Now;

		Dictionary<string, HotTimeData>.Enumerator iter = DicHotTimeData.GetEnumerator();
		while(iter.MoveNext())
		{
			HotTimeData hotTimeData = iter.Current.Value;

			DateTime currentDayZeroTime = datetime.Date;
            // Windows are rebuilt on today's date at every call: a 12:00 to 14:00 window matches
            // at 13:30 but not at 14:00, since the end is exclusive, and a window whose end is not
            // after its start never matches.
            DateTime baseStartTime = currentDayZeroTime.AddHours(hotTimeData.START_HOUR).AddMinutes(hotTimeData.START_MINUTE);
            DateTime baseEndTime = currentDayZeroTime.AddHours(hotTimeData.END_HOUR).AddMinutes(hotTimeData.END_MINUTE);

			if (baseStartTime <= datetime && datetime < baseEndTime)
			{
				IsHotTime = true;
				CurrentHotTimeKey = iter.Current.Key;
                // When windows overlap, the first match in dictionary enumeration order wins.
                break;
			}
		}
	}

	// 해당 스테이지에 핫타임 이벤트 중 해당 스테이지 타입에 적용하는 이펙트 체크
	// hotTimeEffectList => 스테이지타입에 적용되는 핫타임이벤트이펙트 정보(stHotTimeEffectInfo) 리스트가됨.
	// return: 해당스테이지 적용 핫타임이펙트 유무(array.count > 0 == true)
	public bool IsHotTimeStage (StageBaseTemplateData stageTemplate, ref List<stHotTimeEffectInfo> hotTimeEffectList)
    {
		if (stageTemplate == null)
        {
            return false;

        }

		// These early returns leave the caller's list as it was; the list is cleared only once an
		// active event has been found.
		if (string.IsNullOrEmpty(CurrentHotTimeKey)) return false; // 이벤트 없음

		if (DicHotTimeData.ContainsKey(CurrentHotTimeKey) == false) return false;	// 기획key 오류

		HotTimeData curHotTimeData = DicHotTimeData[CurrentHotTimeKey];
		if (curHotTimeData == null) return false;

		hotTimeEffectList.Clear();
		for(int i = 0; i < curHotTimeData.EFFECT_TEMPLATE_KEY.Count;i++)
		{
			if (DicHotTimeEffectInfo.ContainsKey(curHotTimeData.EFFECT_TEMPLATE_KEY[i]) == false) continue;

			stHotTimeEffectInfo effectInfo = DicHotTimeEffectInfo[curHotTimeData.EFFECT_TEMPLATE_KEY[i]];

			// 해당 스테이지타입에 적용되는 이펙트의 경우 리스트에 삽입
			if( effectInfo.HOT_TIME_STAGE_TYPE.Contains((int)(stageTemplate.STAGE_TYPE)) == true)
			{
				hotTimeEffectList.Add(effectInfo);
			}
		}
		return hotTimeEffectList.Count > 0;
	}

	// return : HotTimeEffectInfo
	// 파생형
	public object GetHotTimeEffect(StageBaseTemplateData stageTemplate, ref List<stHotTimeEffectInfo> hotTimeEffectList, stHotTimeEffectInfo hotTimeEffectInfo)
	{
		if (stageTemplate == null) return null;
		// This call also fills the caller's list with the stage's matching effects.
		bool bHotTime = IsHotTimeStage(stageTemplate, ref hotTimeEffectList);

		if (bHotTime == false) return null;

		// This plain object is returned when no branch below replaces it, so a non-null result is
		// not by itself an effect; only the REWARD_STAGE_RANK_EXP case returns the matched
		// stHotTimeEffectInfo.
		object outHotTimeEffectInfo = new object();

		// Compares each list entry's HOT_TIME_TYPE with the given info's HOT_TIME_EFFECT; idx is
		// -1 when none matches, which leaves the plain object in place.
		int idx = hotTimeEffectList.FindIndex(hotTimeEffect => hotTimeEffect.HOT_TIME_TYPE == hotTimeEffectInfo.HOT_TIME_EFFECT);
		if (idx != -1)
		{
			switch (hotTimeEffectInfo.HOT_TIME_EFFECT)
			{
				case (int)eHotTimeEffectType.TINY_BUBBLE_COUNT:
				// 기획팀 결정 tinybubble effect 제외 10.22
				case (int)eHotTimeEffectType.TINY_BUBBLE_SINGLE:
					
					break;
				case (int)eHotTimeEffectType.DROP_COIN:
					
					break;
				case (int)eHotTimeEffectType.NORMAL_BUBBLE:
					
					break;
				case (int)eHotTimeEffectType.REWARD_STAGE_RANK_EXP:
					outHotTimeEffectInfo = hotTimeEffectList[idx];
					break;
			}
		}
		return outHotTimeEffectInfo;
	}

	#endregion
}
