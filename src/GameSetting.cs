/*
 * Loads a JSON game-settings file and answers the rest of the game's lookups against it. Init
 * registers LoadGameSetting as the handler for the "GAME_SETTING" data. LoadGameSetting routes
 * three sections (popup lists, costume views and lobby scenes) into their own typed dictionaries.
 * It copies every other top-level section into m_dicSetData, keyed first by section name and then
 * by field name. The getters find a section by an eSettingType name and a field by an enum name or
 * a string key, then convert the raw node to a string, a number (through HavanaGlobal) or a Unity
 * color, falling back to an empty string, white or null when a key is missing.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class GameSetting : BaseManager<GameSetting>
{
	/// <summary>
	/// Raw settings for every section not handled by a dedicated branch: outer key is the section
	/// name (an eSettingType name), inner key is the field name or id. Only this dictionary is
	/// cleared on each load.
	/// </summary>
	Dictionary<string, Dictionary<string, JSONNode>> m_dicSetData = new Dictionary<string, Dictionary<string, JSONNode>>();

    // ---------- popuplist
    Dictionary<eHeroDetailSelectTab, PopupInfo> m_dicPopupListInfo = new Dictionary<eHeroDetailSelectTab, PopupInfo>();

    /// <summary>
    /// Costume view entries keyed by view-type name. Filled only during loading, and the first
    /// entry seen for a key is kept.
    /// </summary>
    Dictionary<string, stMainCostumeViewInfo> m_dicCostumeViewInfoData = new Dictionary<string, stMainCostumeViewInfo>();
    /// <summary>
    /// Lobby scene entries keyed by SORT_ORDER, so the count of entries equals the number of
    /// distinct sort orders loaded.
    /// </summary>
    Dictionary<int, stLobbySceneInfo> m_dicLobbySceneInfo = new Dictionary<int, stLobbySceneInfo>();

    /// <summary>
    /// Shared result buffer for GetMainCostumeViewInfoList. It is reused on every call rather than
    /// allocated per call.
    /// </summary>
    List<stMainCostumeViewInfo> tempViewInfo = new List<stMainCostumeViewInfo>();
    
    /// <summary>
    /// Only registers the loader; the dictionaries stay empty until the data system invokes
    /// LoadGameSetting with the parsed root.
    /// </summary>
    public override void Init()
	{
		LoadDataFile("GAME_SETTING", LoadGameSetting, eLoadDataPriority.NORMAL);
	}

	void LoadGameSetting(JSONNode root)
	{
        // Only m_dicSetData is reset here. The costume, lobby and popup dictionaries keep their
        // contents, so on a repeated load any key already present keeps its earlier value, and
        // popup lists are appended to again.
        m_dicSetData.Clear();

        // A root that is not a JSON object leaves every dictionary without new data.
        JSONObject jsonObj = root as JSONObject;
		if( jsonObj == null )
			return;

		foreach( KeyValuePair<string, JSONNode> kvp in jsonObj )
		{
			// Section keys are matched against enum names as written ("F" format), so the spelling
			// in the file must equal the enum member name exactly.
			if (kvp.Key == eSettingType.POPUPLIST_INVENTORY.ToString("F"))
			{
				CreatePopupListInventory(kvp.Value);
			}
            else if (kvp.Key == eSettingType.MAIN_COSTUME_VIEW_TYPE.ToString("F"))
            {
                if( kvp.Value as JSONObject != null )
                {
                    JSONObject jsonObj1 = kvp.Value as JSONObject;
                    foreach (KeyValuePair<string, JSONNode> kvp1 in jsonObj1)
                    {
                        // Null child entries are skipped, and the first entry for a view-type key
                        // wins over later duplicates.
                        if (kvp1.Value == null)
                            continue;

                        if (m_dicCostumeViewInfoData.ContainsKey(kvp1.Key))
                            continue;

                        stMainCostumeViewInfo viewInfo = new stMainCostumeViewInfo(kvp1.Key, kvp1.Value);
                        m_dicCostumeViewInfoData.Add(kvp1.Key, viewInfo);
                    }
                }
            }
            else if (kvp.Key == eSettingType.LOBBY_SCENE_SETTING.ToString("F"))
            {
                _loadLobbySceneInfo(kvp.Value);
            }
            else
			{
                // The section is registered before its contents are inspected, so a section whose
                // value is neither an object nor an array still exists, only as an empty field
                // map.
                var data = new Dictionary<string, JSONNode>();
                m_dicSetData.Add(kvp.Key, data);

                if ( kvp.Value as JSONObject != null )
				{
					JSONObject jsonObj1 = kvp.Value as JSONObject;
					foreach( KeyValuePair<string, JSONNode> kvp1 in jsonObj1 )
					{
						data.Add(kvp1.Key, kvp1.Value);
					}
				}
				else if( kvp.Value as JSONArray != null )
				{
					// For an array-valued section, only the fields of its first element are
					// stored; later elements are not read, and an empty array leaves the section
					// empty.
					JSONArray jsonArray = kvp.Value as JSONArray;

					if (jsonArray.Count > 0)
					{
                        JSONObject jsonObj1 = jsonArray[0] as JSONObject;
						foreach( KeyValuePair<string, JSONNode> kvp1 in jsonObj1 )
						{
							data.Add(kvp1.Key, kvp1.Value);
						}
					}
				}
			}
		}
	}

    /// <summary>
    /// Only a JSON array is accepted; any other node adds nothing. Each element becomes one lobby
    /// entry keyed by its SORT_ORDER value.
    /// </summary>
    void _loadLobbySceneInfo(JSONNode jsonnode)
    {
        if (jsonnode as JSONArray != null)
        {
            JSONArray jsonArray = jsonnode as JSONArray;
            foreach (JSONNode jsonTemp in jsonArray)
            {
                stLobbySceneInfo info;
                info = new stLobbySceneInfo();
                int nIndex = JSONDataStruct.GetDataInt(jsonTemp, eLobbySceneInfoProperty.SORT_ORDER);
                info.SORT_ORDER = nIndex;

                info.SCENE_NAME = JSONDataStruct.GetDataString(jsonTemp, eLobbySceneInfoProperty.SCENE_NAME);

                info.SECNE_BUTTON_NAME = JSONDataStruct.GetDataString(jsonTemp, eLobbySceneInfoProperty.SECNE_BUTTON_NAME);
                info.DEFAULT_SCENE_USE = JSONDataStruct.GetDataInt(jsonTemp, eLobbySceneInfoProperty.DEFAULT_SCENE_USE);

                // When two elements share a SORT_ORDER, the first one read is kept and the later
                // one is dropped.
                if (m_dicLobbySceneInfo.ContainsKey(nIndex) == false)
                {
                    m_dicLobbySceneInfo.Add(nIndex, info);
                }
            }
        }
    }

    /// <summary>
    /// Each array element names a tab (TABTYPE), one popup list shown on that tab (SHOW_POPUPLIST)
    /// and an ordered list of popup lists for it (ORDER_POPUPLIST). Several elements may target the
    /// same tab and accumulate into one PopupInfo.
    /// </summary>
    public void CreatePopupListInventory(JSONNode jsonNode)
    {
        if (jsonNode as JSONArray != null)
        {
            JSONArray jsonData = jsonNode as JSONArray;
            for (int i = 0; i < jsonData.Count; ++i)
            {
                if (jsonData[i]["TABTYPE"] == null)
                    continue;

                string pTemp = (string)jsonData[i]["TABTYPE"];
                // Enum.IsDefined with a string requires an exact, case-sensitive member name;
                // unknown names skip the element entirely.
                if (System.Enum.IsDefined(typeof(eHeroDetailSelectTab), pTemp) == false)
                {
                    continue;
                }
                eHeroDetailSelectTab createType = (eHeroDetailSelectTab)System.Enum.Parse(typeof(eHeroDetailSelectTab), pTemp);

                PopupInfo showPopupListInfo = null;

                // The tab's PopupInfo is created before SHOW_POPUPLIST is checked, so a tab with a
                // valid TABTYPE gets an entry even if the rest of the element is missing or
                // invalid.
                if (m_dicPopupListInfo.ContainsKey(createType) == false)
                {
                    showPopupListInfo = new PopupInfo();
                    m_dicPopupListInfo.Add(createType, showPopupListInfo);
                }
                else
                {
                    showPopupListInfo = m_dicPopupListInfo[createType];
                }

                if (jsonData[i]["SHOW_POPUPLIST"] == null)
                    continue;

                string pTLTemp = (string)jsonData[i]["SHOW_POPUPLIST"];
                if (System.Enum.IsDefined(typeof(ePopupListType), pTLTemp) == false)
                {
                    continue;
                }
                ePopupListType showPopupListTabType = (ePopupListType)System.Enum.Parse(typeof(ePopupListType), pTLTemp);

                // Repeated elements append again, so duplicates are kept. Example: two elements
                // for tab A both showing X, with orders [Y, Z] and [W], give showPopupList [X, X]
                // and orderPopupList[X] = [Y, Z, W].
                showPopupListInfo.showPopupList.Add(showPopupListTabType);

                JSONNode subData = jsonData[i]["ORDER_POPUPLIST"];
                for (int sub = 0; sub < subData.Count; ++sub)
                {
                    if (subData[sub] == null)
                        continue;

                    // Invalid names inside ORDER_POPUPLIST are skipped one by one, so the
                    // remaining valid entries keep their relative order.
                    string plTemp = (string)jsonData[i]["ORDER_POPUPLIST"][sub];
                    if (System.Enum.IsDefined(typeof(ePopupListType), plTemp) == false)
                    {
                        continue;
                    }

                    if (showPopupListInfo.orderPopupList.ContainsKey(showPopupListTabType) == false)
                    {
                        List<ePopupListType> orderPopupListList = new List<ePopupListType>();
                        orderPopupListList.Add((ePopupListType)System.Enum.Parse(typeof(ePopupListType), plTemp));
                        showPopupListInfo.orderPopupList.Add(showPopupListTabType, orderPopupListList);
                    }
                    else
                    {
                        showPopupListInfo.orderPopupList[showPopupListTabType].Add((ePopupListType)System.Enum.Parse(typeof(ePopupListType), plTemp));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads one field of the GAME_SETTING section by the enum's member name and returns its text.
    /// Numeric callers in this class pass the result to HavanaGlobal for conversion.
    /// </summary>
    public string GetGameData(eSettingData setType)
    {
        JSONNode data = null;
        if (m_dicSetData.ContainsKey(eSettingType.GAME_SETTING.ToString("F")))
        {
            m_dicSetData[eSettingType.GAME_SETTING.ToString("F")].TryGetValue(setType.ToString("F"), out data);
        }
        return (string)data;
    }

	// 공격력 가중치 구하기
	public int GetWeight_AttackValue(int nTotalSkillLevel)
	{
		// The four range values are treated as ascending upper bounds of skill-level bands.
		int baseCount_1 = HavanaGlobal.GetInteger(GetGameData(eSettingData.ATTACK_VALUE_RANGE_1));
		int baseCount_2 = HavanaGlobal.GetInteger(GetGameData(eSettingData.ATTACK_VALUE_RANGE_2));
		int baseCount_3 = HavanaGlobal.GetInteger(GetGameData(eSettingData.ATTACK_VALUE_RANGE_3));
		int baseCount_4 = HavanaGlobal.GetInteger(GetGameData(eSettingData.ATTACK_VALUE_RANGE_4));
		
		int weight;
		// Example with ranges 10, 20, 30, 40: total level 5 uses WEIGHT_1, 15 uses WEIGHT_2, 25
		// uses WEIGHT_3, 35 uses WEIGHT_4, and 40 or more uses WEIGHT_5. Each bound is exclusive
		// for its own band and inclusive for the next.
		if (baseCount_1 > nTotalSkillLevel)	// 각 등급별 범위로 가중치 계산
		{
			weight = HavanaGlobal.GetInteger(GetGameData(eSettingData.ATTACK_VALUE_WEIGHT_1));
		}
		else if (baseCount_1 <= nTotalSkillLevel && nTotalSkillLevel < baseCount_2)
		{
			weight = HavanaGlobal.GetInteger(GetGameData(eSettingData.ATTACK_VALUE_WEIGHT_2));
		}
		else if (baseCount_2 <= nTotalSkillLevel && nTotalSkillLevel < baseCount_3)
		{
			weight = HavanaGlobal.GetInteger(GetGameData(eSettingData.ATTACK_VALUE_WEIGHT_3));
		}
		else if (baseCount_3 <= nTotalSkillLevel && nTotalSkillLevel < baseCount_4)
		{
			weight = HavanaGlobal.GetInteger(GetGameData(eSettingData.ATTACK_VALUE_WEIGHT_4));
		}
		else if (baseCount_4 <= nTotalSkillLevel)
		{
			weight = HavanaGlobal.GetInteger(GetGameData(eSettingData.ATTACK_VALUE_WEIGHT_5));
		}
		else
		{
			weight = 1; //기본 값 1
		}

		return weight;
	}

	// 몬스터 공격력 가중치 구하기(방장을 제외한 몬스터 수로 계산)
	public float GetWeight_Mon_AttackValue(int nMonsterCount)
	{
		// Zero or negative counts yield a weight of 0. Counts of 1 to 3 map to their own weights,
		// and every count of 4 or more shares WEIGHT_4.
		if (nMonsterCount <= 0)
		{
			return 0;
		}
		else if (nMonsterCount == 1)
		{
			return HavanaGlobal.GetFloat(GetGameData(eSettingData.MON_ATTACK_VALUE_WEIGHT_1));
		}
		else if (nMonsterCount == 2)
		{
			return HavanaGlobal.GetFloat(GetGameData(eSettingData.MON_ATTACK_VALUE_WEIGHT_2));
		}
		else if (nMonsterCount == 3)
		{
			return HavanaGlobal.GetFloat(GetGameData(eSettingData.MON_ATTACK_VALUE_WEIGHT_3));
		}
		else if (nMonsterCount >= 4)
		{
			return HavanaGlobal.GetFloat(GetGameData(eSettingData.MON_ATTACK_VALUE_WEIGHT_4));
		}
		return 0;
	}

	#region eGameSettingArrayData
	/// <summary>
	/// Copies every element of a GAME_SETTING array field, converted to strings, into listData.
	/// Existing list contents are kept and the new values are appended after them.
	/// </summary>
	public bool GetGameArrayData(eGameSettingArrayData setType, ref List<string> listData)
	{
		// Returns false without touching listData when the section is absent, the key is absent or
		// the value is not an array.
		if (m_dicSetData.ContainsKey(eSettingType.GAME_SETTING.ToString("F")) == false)
		{
			return (false);
		}

		Dictionary<string, JSONNode> dicData = m_dicSetData[eSettingType.GAME_SETTING.ToString("F")];
		if (dicData.ContainsKey(setType.ToString("F")) == false)
		{
			return (false);
		}

		JSONArray arrayData = dicData[setType.ToString("F")] as JSONArray;
		if (arrayData == null)
		{
			return (false);
		}
		// A null list is replaced by a new one, which is why the parameter is passed by ref.
		if (listData == null)
		{
			listData = new List<string>();
		}

		for (int i = 0; i < arrayData.Count; ++i)
		{
			listData.Add((string)arrayData[i]);
		}

		return (true);
	}
	#endregion

    /// <summary>
    /// Reads a DETAIL_INFO_SETTING field by enum name. A missing section or key, or any exception
    /// raised during the lookup, yields an empty string instead of null.
    /// </summary>
    public string GetDetailMenuData(eDetailSettingData detailType)
    {
        JSONNode data = null;

        try
        {
            if (m_dicSetData.ContainsKey(eSettingType.DETAIL_INFO_SETTING.ToString("F")))
            {
                m_dicSetData[eSettingType.DETAIL_INFO_SETTING.ToString("F")].TryGetValue(detailType.ToString("F"), out data);
            }
        }
        catch (System.Exception)
        {

        }

        if (data == null)
            return string.Empty;
        
        return (string)data;
    }

    /// <summary>
    /// Same lookup pattern as GetDetailMenuData, applied to the BOARD_SETTING section.
    /// </summary>
    public string GetBoardData(eBoardType boardType)
    {
        JSONNode data = null;

        try
        {
            if (m_dicSetData.ContainsKey(eSettingType.BOARD_SETTING.ToString("F")))
            {
                m_dicSetData[eSettingType.BOARD_SETTING.ToString("F")].TryGetValue(boardType.ToString("F"), out data);
            }
        }
        catch (System.Exception)
        {

        }

        if (data == null)
            return string.Empty;

        return (string)data;
    }

    /// <summary>
    /// The STAGE_DIFFICULTY section is keyed by stage id, and each id holds fields named after
    /// eStageDifficultyData members.
    /// </summary>
    public string GetStageDifficultyData(string Id, eStageDifficultyData eDiffultyData)
    {
        // An empty id returns an empty string, whereas an unknown id returns null, so callers may
        // receive either value for "no data".
        if (string.IsNullOrEmpty(Id) == true)
        {
            return string.Empty;
        }

        JSONNode idData = null;
        if (m_dicSetData.ContainsKey(eSettingType.STAGE_DIFFICULTY.ToString("F")))
        {
            m_dicSetData[eSettingType.STAGE_DIFFICULTY.ToString("F")].TryGetValue(Id, out idData);
        }

        if (idData == null)
            return null;

        JSONNode data = null;
        data = idData[eDiffultyData.ToString("F")];
        return (string)data;
    }

    /// <summary>
    /// Looks up a STAGE_SETTING entry by property key and returns only its STAGE_PROPERTY_ICON
    /// field; an absent section or key yields an empty string.
    /// </summary>
    public string GetStageProperty(string strProperty)
    {
        JSONNode data = null;

        if (m_dicSetData.ContainsKey(eSettingType.STAGE_SETTING.ToString("F")))
        {
            if (m_dicSetData[eSettingType.STAGE_SETTING.ToString("F")].TryGetValue(strProperty, out data) == false)
            {
                return string.Empty;
            }
        }

        if (data == null)
            return string.Empty;

        string strResult = (string)data["STAGE_PROPERTY_ICON"];
        return strResult;
    }


    /// <summary>
    /// Reads the CHARACTER entry for the property key and converts its FONT_COLOR triple from 0–255
    /// components to a Unity Color; an absent section or key yields white.
    /// </summary>
    public Color GetCharacterNameFontPropertyColor(string strProperty)
    {
        JSONNode data = null;

        if (m_dicSetData.ContainsKey(eSettingType.CHARACTER.ToString("F")))
        {

            if (m_dicSetData[eSettingType.CHARACTER.ToString("F")].TryGetValue(strProperty, out data) == false)
            {
                return Color.white;
            }
        }

        if (data == null)
            return Color.white;

        JSONVector3 vData = data["FONT_COLOR"].AsVector3;
        // Dividing by 255 maps file values to Unity's 0–1 range, e.g. [255, 128, 0] becomes (1,
        // 0.502, 0). The three-argument Color constructor leaves alpha at 1.
        Color retColor = new Color(vData.x / 255f, vData.y / 255f, vData.z / 255f);
        return retColor;
    }

    /// <summary>
    /// Unlike the font color, the RGB triple is returned unscaled in 0–255 units, which is why the
    /// fallback is (255, 255, 255) rather than Color.white.
    /// </summary>
    public Vector3 GetCharacterNameFontGradientColor(string strProperty)
    {
        JSONNode data = null;
        if (m_dicSetData.ContainsKey(eSettingType.CHARACTER.ToString("F")))
        {
            if (m_dicSetData[eSettingType.CHARACTER.ToString("F")].TryGetValue(strProperty, out data) == false)
            {
                return new Vector3(255, 255, 255);
            }
        }

        if (data == null)
            return new Vector3(255, 255, 255);

        JSONVector3 vData = data["RGB"].AsVector3;

        return new Vector3(vData.x, vData.y, vData.z);
    }

    /// <summary>
    /// The INVOKE_SKILL_TYPE section is keyed by the decimal text of the property number, e.g. 3 is
    /// looked up as "3". The four invoke-skill getters share this lookup and differ only in the
    /// field they read.
    /// </summary>
    public string GetInvokeSkillIcon_Receiver(int nProperty)
    {
        JSONNode data = null;

        if (m_dicSetData.ContainsKey(eSettingType.INVOKE_SKILL_TYPE.ToString("F")))
        {
            m_dicSetData[eSettingType.INVOKE_SKILL_TYPE.ToString("F")].TryGetValue(nProperty.ToString(), out data);
        }

        if (data == null || data["ICON_RECEIVER"] == null)
        {
            return string.Empty;
        }

        string strResult = (string)data["ICON_RECEIVER"];
        return strResult;
    }

    public string GetInvokeSkillIcon_Initiator(int nProperty)
    {
        JSONNode data = null;

        if (m_dicSetData.ContainsKey(eSettingType.INVOKE_SKILL_TYPE.ToString("F")))
        {
            m_dicSetData[eSettingType.INVOKE_SKILL_TYPE.ToString("F")].TryGetValue(nProperty.ToString(), out data);
        }

        if (data == null || data["ICON_INITIATOR"] == null)
        {
            return string.Empty;
        }
        string strResult = (string)data["ICON_INITIATOR"];
        return strResult;
    }

    public Color GetInvokeSkillColor(int nProperty)
    {
        JSONNode data = null;

        if (m_dicSetData.ContainsKey(eSettingType.INVOKE_SKILL_TYPE.ToString("F")))
        {
            m_dicSetData[eSettingType.INVOKE_SKILL_TYPE.ToString("F")].TryGetValue(nProperty.ToString(), out data);
        }

        // A missing entry or a missing RGB field gives white. Otherwise the 0–255 triple is scaled
        // to 0–1 as in the other color getters.
        if (data == null || data["RGB"] == null)
        {
            return Color.white;
        }
        JSONVector3 vData = data["RGB"].AsVector3;
        Color retColor = new Color(vData.x / 255f, vData.y / 255f, vData.z / 255f);
        return retColor;
    }

    public string GetInvokeSkillIcon_Result(int nProperty)
    {
        JSONNode data = null;

        if (m_dicSetData.ContainsKey(eSettingType.INVOKE_SKILL_TYPE.ToString("F")))
        {
            m_dicSetData[eSettingType.INVOKE_SKILL_TYPE.ToString("F")].TryGetValue(nProperty.ToString(), out data);
        }

        if (data == null || data["ICON_RESULT"] == null)
        {
            return string.Empty;
        }
        string strResult = (string)data["ICON_RESULT"];
        return strResult;
    }

	// MasterSortList
	public string GetMasterSortListInfo(string key, eMasterSortList eType)
	{
		JSONNode data = null;
		if (m_dicSetData.ContainsKey(eSettingType.MASTER_SORT_LIST.ToString("F")))
		{
			m_dicSetData[eSettingType.MASTER_SORT_LIST.ToString("F")].TryGetValue(key, out data);
		}

        if (data == null || data[eType.ToString()] == null)
        {
            return string.Empty;
        }

		string strResult = (string)data[(eType.ToString())];
		return strResult;
	}

    #region POPUPLIST
    /// <summary>
    /// Returns the stored dictionary itself, so changes made by callers alter the data every later
    /// caller sees.
    /// </summary>
    public Dictionary<eHeroDetailSelectTab, PopupInfo> GetPopupListInfo()
    {
        return m_dicPopupListInfo;
    }
    #endregion
    /// <summary>
    /// 하바나캠을 이용한 Effect를 사용 여부를 리턴합니다.(True면 사용함,)
    /// </summary>
    public bool GetHavanaCamEffectUse(eStageTemplateTypeData StageType)
    {
        // Only arena PvP and world boss stages disable the effect; every other stage type falls to
        // the default and enables it.
        switch(StageType)
        {
            case eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP:
            case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:
                return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// MainCharacter View Info 상세보기
    /// </summary>
    public stMainCostumeViewInfo? GetMainCostumeViewInfo(eMainCharacterCostumeViewType eViewType)
    {
        // Returns null when no costume view entry was loaded for the view type's name.
        if (!m_dicCostumeViewInfoData.ContainsKey(eViewType.ToString("F")))
            return null;

        return m_dicCostumeViewInfoData[eViewType.ToString("F")];
    }

    /// <summary>
    /// MainSceneCharacter View Info 상세보기
    /// </summary>
    public List<stMainCostumeViewInfo> GetMainCostumeViewInfoList(eItemSubTypeData itemSubType)
    {
        if (tempViewInfo == null)
            tempViewInfo = new List<stMainCostumeViewInfo>();

        tempViewInfo.Clear();

        foreach (KeyValuePair<string, stMainCostumeViewInfo> pair in m_dicCostumeViewInfoData)
        {
            // An entry is included when its itemSubTypeList contains the sub type's integer value.
            if (pair.Value.itemSubTypeList.Contains((int)itemSubType))
            {
                tempViewInfo.Add(pair.Value);
            }
        }

        // Sorted ascending by nSortOrder. List.Sort is not stable, so entries with equal sort
        // orders can come back in any order.
        tempViewInfo.Sort(CostumeSortCompare);

        return tempViewInfo;
    }

    /// <summary>
    /// Ascending comparison on nSortOrder, e.g. 3 against 1 returns 1 and places the second item
    /// first.
    /// </summary>
    int CostumeSortCompare(stMainCostumeViewInfo data1, stMainCostumeViewInfo data2)
    {
        if (data1.nSortOrder == data2.nSortOrder)
            return 0;

        if (data1.nSortOrder > data2.nSortOrder)
            return 1;
        else if (data1.nSortOrder < data2.nSortOrder)
            return -1;

        return 0;
    }

    /// <summary>
    /// 로비씬 변경 정보 얻기
    /// </summary>
    public stLobbySceneInfo? GetLobbySceneInfo(int nIndex)
    {
        // Returns null when no lobby scene was loaded under this sort order.
        if (m_dicLobbySceneInfo.ContainsKey(nIndex) == false)
        {
            return null;
        }
        return m_dicLobbySceneInfo[nIndex];
    }

    /// <summary>
    /// Returns the number of distinct sort orders loaded, since duplicate sort orders were dropped
    /// during loading.
    /// </summary>
    public int GetLobbySceneChangeButtonCount()
    {
        if (m_dicLobbySceneInfo == null)
        {
            return 0;
        }
        return m_dicLobbySceneInfo.Count;
    }

    /// <summary>
    /// 로비씬 기본 씬 리턴
    /// </summary>
    public string GetDefaultSceneName()
    {
        string strScenename = string.Empty;
        // Picks the first entry flagged DEFAULT_SCENE_USE == 1 in dictionary enumeration order and
        // returns an empty string when none is flagged.
        foreach (KeyValuePair<int, stLobbySceneInfo> pair in m_dicLobbySceneInfo)
        {
            if (pair.Value.DEFAULT_SCENE_USE == 1)
            {
                strScenename = pair.Value.SCENE_NAME;
                break;
            }
        }
        return strScenename;
    }

    /// <summary>
    /// 로비씬 이름으로 변경 가능여부 확인
    /// </summary>
    public bool IsPossibleSceneName(string strName)
    {
        // The name must match exactly, since string.Equals is ordinal and case-sensitive.
        foreach (KeyValuePair<int, stLobbySceneInfo> pair in m_dicLobbySceneInfo)
        {
            if (pair.Value.SCENE_NAME.Equals(strName))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 로비씬의 이름으로 변경 할 인덱스 번호를 가져온다
    /// </summary>
    public int GetSelectedIndexBySceneName(string _strScenename)
    {
        // The loop does not stop at a match, so the last matching entry in enumeration order wins.
        // A result of 0 means either no match or a matching scene whose sort order is 0.
        int nIndex = 0;
        foreach (KeyValuePair<int, stLobbySceneInfo> pair in m_dicLobbySceneInfo)
        {
            if (pair.Value.SCENE_NAME.Equals(_strScenename))
            {
                nIndex = pair.Value.SORT_ORDER;
            }
        }

        return nIndex;
    }

    #region ItemRank
    /// <summary>
    /// Builds the string-table key from the rank, e.g. rank 3 becomes "STRING_RANK_3", and returns
    /// the localized text.
    /// </summary>
    public string GetItemRankString(int nRank)
    {
        string strKey = StringUtils.Append("STRING_RANK_", nRank.ToString());
        return BaseManager<StringTable>.Instance.GetString(strKey);
    }

    /// <summary>
    /// A null label is ignored. Otherwise the label text gets the rank name and its effect color
    /// gets the ITEM_RANK_COLOR entry keyed by the rank's decimal text.
    /// </summary>
    public void SetItemRankString(UILabel _Label, int nRank)
    {
        if (_Label == null)
        {
            return;
        }
        _Label.text = GetItemRankString(nRank);
        _Label.effectColor = GetItemRankColor(nRank.ToString());
    }

    /// <summary>
    /// Rank labels apply only to the seven equipment sub types listed; every other sub type returns
    /// false.
    /// </summary>
    public bool IsViewItemRankLabel(eItemSubTypeData _subType)
    {
        if (_subType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON
            || _subType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY
            || _subType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD
            || _subType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS
            || _subType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING
            || _subType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK
            || _subType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads the FONT_COLOR triple of the ITEM_RANK_COLOR entry and scales it to 0–1; an absent
    /// section or key yields white.
    /// </summary>
    public Color GetItemRankColor(string strProperty)
    {
        JSONNode data = null;

        if (m_dicSetData.ContainsKey(eSettingType.ITEM_RANK_COLOR.ToString("F")))
        {

            if (m_dicSetData[eSettingType.ITEM_RANK_COLOR.ToString("F")].TryGetValue(strProperty, out data) == false)
            {
                return Color.white;
            }
        }

        if (data == null)
            return Color.white;

        JSONVector3 vData = data["FONT_COLOR"].AsVector3;
        Color retColor = new Color(vData.x / 255f, vData.y / 255f, vData.z / 255f);
        return retColor;
    }
    #endregion

    /// <summary>
    /// 폰트의 Color 얻기
    /// </summary>
    public Color GetFontColor(string strProperty)
    {
        JSONNode data = null;

        if (m_dicSetData.ContainsKey(eSettingType.GAME_FONT_COLOR.ToString("F")))
        {

            if (m_dicSetData[eSettingType.GAME_FONT_COLOR.ToString("F")].TryGetValue(strProperty, out data) == false)
            {
                return Color.white;
            }
        }

        if (data == null)
            return Color.white;

        JSONVector3 vData = data["COLOR"].AsVector3;
        Color retColor = new Color(vData.x / 255f, vData.y / 255f, vData.z / 255f);
        return retColor;
    }

    /// <summary>
    /// MASTER_INIT_RANK_2 to _6 act as ascending item-count thresholds, and _RequireCount receives
    /// the threshold of the returned rank. Example with thresholds 10, 20, 30, 40, 50: 25 items
    /// gives rank 3 with a required count of 20, and 60 items gives rank 6 with 50.
    /// </summary>
    public int GetSummonInitRank(int _itemCount, out int _RequireCount)
    {
        int nRank_1 = HavanaGlobal.GetInteger(GetGameData(eSettingData.MASTER_INIT_RANK_1));
        int nRank_2 = HavanaGlobal.GetInteger(GetGameData(eSettingData.MASTER_INIT_RANK_2));
        int nRank_3 = HavanaGlobal.GetInteger(GetGameData(eSettingData.MASTER_INIT_RANK_3));
        int nRank_4 = HavanaGlobal.GetInteger(GetGameData(eSettingData.MASTER_INIT_RANK_4));
        int nRank_5 = HavanaGlobal.GetInteger(GetGameData(eSettingData.MASTER_INIT_RANK_5));
        int nRank_6 = HavanaGlobal.GetInteger(GetGameData(eSettingData.MASTER_INIT_RANK_6));

        // MASTER_INIT_RANK_1 is never compared against the count; it only supplies the required
        // count for rank 1, which covers every count below MASTER_INIT_RANK_2.
        if (_itemCount < nRank_2)
        {
            _RequireCount = nRank_1;
            return 1;
        }

        if (_itemCount >= nRank_2 && _itemCount < nRank_3)
        {
            _RequireCount = nRank_2;
            return 2;
        }

        if (_itemCount >= nRank_3 && _itemCount < nRank_4)
        {
            _RequireCount = nRank_3;
            return 3;
        }

        if (_itemCount >= nRank_4 && _itemCount < nRank_5)
        {
            _RequireCount = nRank_4;
            return 4;
        }

        if (_itemCount >= nRank_5 && _itemCount < nRank_6)
        {
            _RequireCount = nRank_5;
            return 5;
        }

        // Counts at or above MASTER_INIT_RANK_6 reach the highest rank.
        _RequireCount = nRank_6;
        return 6;

    }

}
