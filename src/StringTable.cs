/*
 * Loads localized text from JSON resources into lookup tables and resolves a key to the text for
 * the current language setting, returning the key itself when no entry matches.
 * FastLoadPacketResultString fills the packet-result table, the preload table and the
 * Korean-to-key map at startup, and StringTableLazyLoad later queues the full tables. The global
 * StringData tables answer GetString and GetPacketResultString, while the plain string tables back
 * GetStringArg1 and the packet-result fallback. The GetStatApply family replaces each $$NAME$$
 * placeholder in a key's text with a number drawn from grow data. The class also keeps two capped
 * chat histories and a per-file cache of parsed JSON objects.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;


public class StringTable : BaseManager<StringTable>
{
	private const string StringTableName_KOR = "STRING_TABLE";
	private const string PacketResultStringTableName_KOR = "STRING_PACKET_RESULT_TABLE_GLO";

	private const string StringTableName_ENG = "STRING_TABLE_ENG";
	private const string PacketResultStringTableName_ENG = "STRING_PACKET_RESULT_TABLE_ENG";

	public static readonly string Star = "Star_";

	public static readonly string str = "STRING_";

	/// <summary>
	/// Plain key-to-text table, filled from the preload section and from the lazily loaded
	/// STRING_TABLE; a later write for the same key replaces the earlier one.
	/// </summary>
	private Dictionary<string, string> m_dicStringTable = new Dictionary<string, string>();

	private Dictionary<string, string> m_dicPacketResultStringTable = new Dictionary<string, string>();

	/// <summary>
	/// Parsed JSON roots cached by file name for GetLoadedJSON.
	/// </summary>
	private Dictionary<string, JSONObject> m_dict_Template = new Dictionary<string, JSONObject>();

	private Dictionary<string, string> m_dicStringTable_Eng = new Dictionary<string, string>();
	private Dictionary<string, string> m_dicPacketResultStringTable_Eng = new Dictionary<string, string>();

	/// <summary>
	/// Key-to-StringData tables holding the text for each language. For each key, the first value
	/// loaded is kept, because the preload uses Add and the lazy load skips keys that are already
	/// present.
	/// </summary>
	private Dictionary<string, StringData> m_dicStringTable_Global = new Dictionary<string, StringData>();
	private Dictionary<string, StringData> m_dicPacketResultStringTable_Global = new Dictionary<string, StringData>();
	/// <summary>
	/// Maps display text to a string key; read only by ConvertLanguage_KORToENG.
	/// </summary>
	private Dictionary<string, string> m_dicKoreaToKeyTable = new Dictionary<string, string>();

	private Queue<SavedChat> m_SavedChat = new Queue<SavedChat>();

	public Queue<SavedChat> SavedChat
	{
		get { return m_SavedChat; }
	}

	private SavedChat m_LastSavedChat = new SavedChat();

	public SavedChat LastSavedChat
	{
		get { return m_LastSavedChat; }
		set { m_LastSavedChat = value; }
	}

	/// <summary>
	/// Holds at most 100 entries: when the queue is full, the oldest entry is dequeued before the
	/// new one is appended, and LastSavedChat always points to the newest entry.
	/// </summary>
	public void EnQueueString(string _sender, string _content)
	{
		SavedChat newData =
			new SavedChat(_sender, _content);

		if (SavedChat.Count >= 100)
		{
			SavedChat.Dequeue();
			SavedChat.Enqueue(newData);
			m_LastSavedChat = newData;
		}
		else
		{
			SavedChat.Enqueue(newData);
			m_LastSavedChat = newData;
		}
	}

	private Queue<SavedChat> m_SavedGuildChat = new Queue<SavedChat>();

	public Queue<SavedChat> SavedGuildChat
	{
		get { return m_SavedGuildChat; }
	}

	private SavedChat m_LastSavedGuildChat = new SavedChat();

	public SavedChat LastSavedGuildChat
	{
		get { return m_LastSavedGuildChat; }
		set { m_LastSavedGuildChat = value; }
	}

	/// <summary>
	/// Guild chat follows the same 100-entry cap and drop-oldest rule as EnQueueString.
	/// </summary>
	public void EnQueueGuildString(string _sender, string _content)
	{
		SavedChat newData = new SavedChat(_sender, _content);

		if (SavedGuildChat.Count >= 100)
		{
			SavedGuildChat.Dequeue();
			SavedGuildChat.Enqueue(newData);
			m_LastSavedGuildChat = newData;
		}
		else
		{
			SavedGuildChat.Enqueue(newData);
			m_LastSavedGuildChat = newData;
		}
	}

	// -------------------------------------------------------

	public override void Init()
	{

	}

	/// <summary>
	/// Parses the packet-result asset into the plain tables, overwriting duplicate keys, then
	/// parses the same asset again into StringData tables and loads the Korean-to-key map, in that
	/// order.
	/// </summary>
	public void FastLoadPacketResultString()
	{
		if (m_dicPacketResultStringTable == null)
			m_dicPacketResultStringTable = new Dictionary<string, string>();

		var textAsset =
			Resources.Load<TextAsset>(
			PacketResultStringTableName_KOR);


		// When the asset is missing, the method returns before either follow-up load, so the
		// global tables and the Korean map stay empty.
		if (textAsset == null)
		{
			Debug.ForceLogError("Packet Result String Table was not found");
			return;
		}

		JSONNode rootNode = JSON.Parse(textAsset.text);

		//
		// 패킷 결과 String
		//
		JSONNode STRING_PACKET_RESULT_TABLE = JSONDataStruct.GetDataObject(rootNode, "STRING_PACKET_RESULT_TABLE");

		if (STRING_PACKET_RESULT_TABLE != null)
		{
			// Each section is expected to be a JSON object of key-to-text pairs.
			foreach (var packetResultPair in STRING_PACKET_RESULT_TABLE as JSONObject)
			{
				if (packetResultPair.Key == null)
					continue;

				string packetResult = (string) packetResultPair.Value;

				m_dicPacketResultStringTable[packetResultPair.Key] = packetResult;
			}
		}

		//
		// 초반에 필요한 문자열 모음...
		//
		JSONNode PRELOAD_STRING_TABLE = JSONDataStruct.GetDataObject(rootNode, "PRELOAD_STRING_TABLE");

		if (PRELOAD_STRING_TABLE != null)
		{
			foreach (var preloadStringPair in PRELOAD_STRING_TABLE as JSONObject)
			{
				if (preloadStringPair.Key == null)
					continue;

				string preloadString = (string) preloadStringPair.Value;

				m_dicStringTable[preloadStringPair.Key] = preloadString;
			}
		}

		loadGlobalPacketResultString();

		loadprefabKoreanTable();
	}

	private void loadprefabKoreanTable()
	{
		var textAsset =
			Resources.Load<TextAsset>("KoreanToKey");


		if (textAsset == null)
		{
			Debug.ForceLogError("Packet Result KoreanToKey was not found");
			return;
		}

		JSONNode rootNode = JSON.Parse(textAsset.text);
		JSONObject root = rootNode as JSONObject;

		if (root == null)
			return;

		// Top-level groups are flattened into one map; when two groups share a display text, the
		// later group's entry wins.
		foreach (var rootPair in root)
		{
			JSONObject dataList = rootPair.Value as JSONObject;

			foreach (var dataPair in dataList)
			{
				m_dicKoreaToKeyTable[dataPair.Key] = (string) dataPair.Value;
			}
		}
	}

	/// <summary>
	/// Dictionary.Add throws on a key that is already present, so this method expects empty global
	/// tables. It must run once, and before LoadStringTable_glo adds any keys.
	/// </summary>
	private void loadGlobalPacketResultString()
	{
		var textAsset = Resources.Load<TextAsset>(PacketResultStringTableName_KOR);

		if (textAsset == null)
		{
			Debug.ForceLogError("Packet Result String Table was not found");
			return;
		}

		JSONNode rootNode = JSON.Parse(textAsset.text);

		//
		// 패킷 결과 String
		//
		JSONNode STRING_PACKET_RESULT_TABLE = JSONDataStruct.GetDataObject(rootNode, "STRING_PACKET_RESULT_TABLE");

		if (STRING_PACKET_RESULT_TABLE != null)
		{
			foreach (var packetResultPair in STRING_PACKET_RESULT_TABLE as JSONObject)
			{
				if (packetResultPair.Key == null)
					continue;

				// Each StringData is built from the JSON value and its key; the text for a
				// language is read later through GetString(eHavanaStringType).
				StringData result = new StringData(packetResultPair.Value, packetResultPair.Key);

				m_dicPacketResultStringTable_Global.Add(packetResultPair.Key, result);
			}
		}

		//
		// 초반에 필요한 문자열 모음...
		//
		JSONNode PRELOAD_STRING_TABLE = JSONDataStruct.GetDataObject(rootNode, "PRELOAD_STRING_TABLE");

		if (PRELOAD_STRING_TABLE != null)
		{
			foreach (var preloadStringPair in PRELOAD_STRING_TABLE as JSONObject)
			{
				if (preloadStringPair.Key == null)
					continue;

				StringData preloadString = new StringData(preloadStringPair.Value, preloadStringPair.Key);

				m_dicStringTable_Global.Add(preloadStringPair.Key, preloadString);
			}
		}
	}

	/// <summary>
	/// Queues both full tables at low priority; each callback receives the parsed root of its file,
	/// at a time decided by LoadDataFile.
	/// </summary>
	public void StringTableLazyLoad()
	{
		LoadDataFile(
			StringTableName_KOR,
			LoadStringTable, eLoadDataPriority.LOW);

		LoadDataFile(
			"STRING_TABLE_GLO",
			LoadStringTable_glo, eLoadDataPriority.LOW);
	}

	/// <summary>
	/// Uses the indexer, so values from this file replace preloaded values that share a key.
	/// </summary>
	private void LoadStringTable(JSONNode root)
	{
		JSONObject rootObject = root as JSONObject;

		if (rootObject == null)
			return;

		foreach (var rootPair in rootObject)
		{
			JSONObject dataList = rootPair.Value as JSONObject;

			foreach (var dataPair in dataList)
			{
				m_dicStringTable[dataPair.Key] = (string) dataPair.Value;
			}
		}
	}

	private void LoadStringTable_glo(JSONNode root)
	{
		JSONObject rootObject = root as JSONObject;

		if (rootObject == null)
			return;

		foreach (var rootPair in rootObject)
		{
			JSONObject dataList = rootPair.Value as JSONObject;

			foreach (var dataPair in dataList)
			{
				// Keys already loaded by the preload keep their StringData, and skipping them also
				// stops Add from throwing.
				if (m_dicStringTable_Global.ContainsKey(dataPair.Key))
				{
					continue;
				}

				StringData result = new StringData(dataPair.Value, dataPair.Key);


				m_dicStringTable_Global.Add(dataPair.Key, result);
			}
		}
	}


	/// <summary>
	/// The "F" format turns a single enum member into its identifier, so the key equals the member
	/// name.
	/// </summary>
	public string GetString(eStringTableData stringData)
	{
		return GetString(
			stringData.ToString("F"));
	}


	/// <summary>
	/// Lookup order: global StringData table, then the plain packet-result table, then the key
	/// itself. A null or empty key is returned unchanged.
	/// </summary>
	public string GetPacketResultString(string strKey)
	{
		string result = null;

		if (string.IsNullOrEmpty(strKey))
			return strKey;
		StringData packetResult;
		if (m_dicPacketResultStringTable_Global.TryGetValue(strKey, out packetResult))
		{
			
			// The KOR setting and any other setting except ENG read the THAI text; only ENG reads
			// the ENG text.
			if (BaseManager<OptionManager>.Instance.GetLanguageSettingValue() == eHavanaLanguageSetting.E_LANGUAGE_KOR)
			{
				result = packetResult.GetString(eHavanaStringType.THAI);
			}
			else if (BaseManager<OptionManager>.Instance.GetLanguageSettingValue() == eHavanaLanguageSetting.E_LANGUAGE_ENG)
			{
				result = packetResult.GetString(eHavanaStringType.ENG);
			}
			else
			{
				result = packetResult.GetString(eHavanaStringType.THAI);
			}

			// KOR 일경우 ENG 데이터 보여줄 수 있게 하는 부분...
			if (string.IsNullOrEmpty(result) )
			{
				return packetResult.GetString(eHavanaStringType.ENG);
			}

			return result;
		}

		if (m_dicPacketResultStringTable.TryGetValue(strKey, out result))
		{
			return result;
		}

		return strKey;
	}

	/// <summary>
	/// Only m_dicStringTable_Global is searched, so a key held only in m_dicStringTable comes back
	/// as the key itself. Callers such as GetStatApply detect a miss by comparing the result with
	/// the key.
	/// </summary>
	public string GetString(string strKey)
	{
		string result = null;

		if (string.IsNullOrEmpty(strKey))
			return strKey;
		StringData stringData;
		if (m_dicStringTable_Global.TryGetValue(strKey, out stringData))
		{
			if (BaseManager<OptionManager>.Instance.GetLanguageSettingValue() == eHavanaLanguageSetting.E_LANGUAGE_KOR)
			{
				result = stringData.GetString(eHavanaStringType.THAI);
			}
			else if (BaseManager<OptionManager>.Instance.GetLanguageSettingValue() == eHavanaLanguageSetting.E_LANGUAGE_ENG)
			{
				result = stringData.GetString(eHavanaStringType.ENG);
			}
			else
			{
				result = stringData.GetString(eHavanaStringType.THAI);
			}

			// KOR 일경우 ENG 데이터 보여줄 수 있게 하는 부분...
			if (string.IsNullOrEmpty(result))
			{
				return stringData.GetString(eHavanaStringType.ENG);
			}

			return result;
		}

		return strKey;
	}

	public string GetStringArg1(string strKey, System.Object arg1)
	{
		string result = null;

		if (string.IsNullOrEmpty(strKey))
			return strKey;

		// The text is used as a string.Format pattern with one argument, so it may reference only
		// {0}; a higher index makes string.Format throw FormatException.
		if (m_dicStringTable.TryGetValue(strKey, out result))
		{
			return string.Format(result, arg1);
		}

		return strKey;
	}

	public string GetStatApply(string strKey, ItemInstanceInfo itemInfo)
	{
		return GetStatApply(strKey, itemInfo.ITEM_GROWTEMPLATE);
	}

	/// <summary>
	/// Returns an empty string when the skill id has no data set. Otherwise it expands each of the
	/// four template lists with their missile templates and sums the abilities at nSkillLevel.
	/// </summary>
	public string GetStatApply(string strKey, int nSkillID, int nSkillLevel)
	{
		SkillDataSet DataSet;

		if( BaseManager<SkillManager>.Instance.TryGetSkillDataSet(nSkillID, out DataSet) == false)
			return string.Empty;

		List<Skill_TemplateData> listStart = new List<Skill_TemplateData>();
		List<Skill_TemplateData> listStartB = new List<Skill_TemplateData>();
		List<Skill_TemplateData> listStartC = new List<Skill_TemplateData>();
		List<Skill_TemplateData> listCondition = new List<Skill_TemplateData>();

		// For each id, the template is added even when it is null. Then each non-empty
		// MISSILE_SKILL entry is parsed as an id (Convert.ToInt32 throws FormatException on
		// non-numeric text), and then MISSILE_SKILL_END, where 0 means none. Found missile
		// templates are wrapped with a second argument of true. The B, C and condition lists below
		// repeat this expansion.
		List<int> tempListSkill = DataSet.SKILL_START;
		for (int i = 0; i < tempListSkill.Count; i++)
		{
			Skill_TemplateData temp = BaseManager<SkillManager>.Instance.GetTemplateData(tempListSkill[i]);
			listStart.Add(temp);

			if (temp == null)
				continue;
			List<string> myListString = temp.GetListString( eSkillTemplateProperty.MISSILE_SKILL );
			for (int j = 0; j < myListString.Count; j++)
			{
				if (string.IsNullOrEmpty(myListString[j]))
					continue;

				Skill_TemplateData tempSkill = BaseManager<SkillManager>.Instance.GetTemplateData(Convert.ToInt32(myListString[j]));
				if (tempSkill != null)
				{
					listStart.Add(new Skill_TemplateData(tempSkill, true));
				}
			}

			int nMissileSkillEnd = temp.GetInteger(eSkillTemplateProperty.MISSILE_SKILL_END);
			if (nMissileSkillEnd != 0)
			{
				Skill_TemplateData skill = BaseManager<SkillManager>.Instance.GetTemplateData(nMissileSkillEnd);
				if (skill != null)
				{
					listStart.Add(new Skill_TemplateData(skill, true));
				}
			}
		}

		List<int> tempListSkillB = DataSet.SKILL_START_B;
		for (int i = 0; i < tempListSkillB.Count; i++)
		{
			Skill_TemplateData templates = BaseManager<SkillManager>.Instance.GetTemplateData(tempListSkillB[i]);
			listStartB.Add(templates);

			if (templates == null)
				continue;

			List<string> myListString = templates.GetListString( eSkillTemplateProperty.MISSILE_SKILL );
			for (int j = 0; j < myListString.Count; j++)
			{
				if (string.IsNullOrEmpty(myListString[j]))
					continue;

				Skill_TemplateData tempSkill = BaseManager<SkillManager>.Instance.GetTemplateData(Convert.ToInt32(myListString[j]));
				if (tempSkill != null)
				{
					listStartB.Add(new Skill_TemplateData(tempSkill, true));
				}
			}

			int nMissileSkillEnd = templates.GetInteger(eSkillTemplateProperty.MISSILE_SKILL_END);
			if (nMissileSkillEnd != 0)
			{
				Skill_TemplateData skill = BaseManager<SkillManager>.Instance.GetTemplateData(nMissileSkillEnd);
				if (skill != null)
				{
					listStartB.Add(new Skill_TemplateData(skill, true));
				}
			}
		}

		List<int> tempListSkillC = DataSet.SKILL_START_C;
		for (int i = 0; i < tempListSkillC.Count; i++)
		{
			Skill_TemplateData templates = BaseManager<SkillManager>.Instance.GetTemplateData(tempListSkillC[i]);
			listStartC.Add(templates);

			if (templates == null)
				continue;

			List<string> myListString = templates.GetListString( eSkillTemplateProperty.MISSILE_SKILL );
			for (int j = 0; j < myListString.Count; j++)
			{
				if (string.IsNullOrEmpty(myListString[j]))
					continue;

				Skill_TemplateData tempSkill = BaseManager<SkillManager>.Instance.GetTemplateData(Convert.ToInt32(myListString[j]));
				if (tempSkill != null)
				{
					listStartC.Add(new Skill_TemplateData(tempSkill, true));
				}
			}

			int nMissileSkillEnd = templates.GetInteger(eSkillTemplateProperty.MISSILE_SKILL_END);
			if (nMissileSkillEnd != 0)
			{
				Skill_TemplateData skill = BaseManager<SkillManager>.Instance.GetTemplateData(nMissileSkillEnd);
				if (skill != null)
				{
					listStartC.Add(new Skill_TemplateData(skill, true));
				}
			}
		}

		List<int> tempListSkillCondtion = DataSet.SKILL_CONDITION;
		for (int i = 0; i < tempListSkillCondtion.Count; i++)
		{
			Skill_TemplateData templates = BaseManager<SkillManager>.Instance.GetTemplateData(tempListSkillCondtion[i]);
			listCondition.Add(templates);

			if (templates == null)
				continue;

			List<string> myListString = templates.GetListString( eSkillTemplateProperty.MISSILE_SKILL );
			for (int j = 0; j < myListString.Count; j++)
			{
				if (string.IsNullOrEmpty(myListString[j]))
					continue;

				Skill_TemplateData tempSkill = BaseManager<SkillManager>.Instance.GetTemplateData(Convert.ToInt32(myListString[j]));
				if (tempSkill != null)
				{
					listCondition.Add(new Skill_TemplateData(tempSkill, true));
				}
			}

			int nMissileSkillEnd = templates.GetInteger(eSkillTemplateProperty.MISSILE_SKILL_END);
			if (nMissileSkillEnd != 0)
			{
				Skill_TemplateData skill = BaseManager<SkillManager>.Instance.GetTemplateData(nMissileSkillEnd);
				if (skill != null)
				{
					listCondition.Add(new Skill_TemplateData(skill, true));
				}
			}
		}

		return _GetStatApplySkill(strKey, listStart, listStartB, listStartC, listCondition, nSkillLevel);
	}

	public string GetStatApply(string strKey, SkillInstance skillInstance)
	{
		// Templates come straight from the live instance, and the level falls back to the default
		// of 1.
		List<Skill_TemplateData> list_skill = skillInstance.GetSkillTemplateList(eSkillComboType.SKILL_START);
		List<Skill_TemplateData> list_skillB = skillInstance.GetSkillTemplateList(eSkillComboType.SKILL_START_B);
		List<Skill_TemplateData> list_skillC = skillInstance.GetSkillTemplateList(eSkillComboType.SKILL_START_C);
		List<Skill_TemplateData> list_condition = skillInstance.GetSkillTemplateList(eSkillComboType.CONDITION);
		return _GetStatApplySkill(strKey, list_skill, list_skillB, list_skillC, list_condition);
	}

	private string _GetStatApplySkill(
		string strKey,
		List<Skill_TemplateData> listSkill_A, List<Skill_TemplateData> listSkill_B, List<Skill_TemplateData> listSkill_C,
		List<Skill_TemplateData> listConditionTemplate, int nSkillLevel = 1)
	{
		// Only the A list and the condition list feed the total; their values at nSkillLevel are
		// added one by one into a fresh GrowTemplateData.
		GrowTemplateData data = new GrowTemplateData();

		GrowTemplateData skillGrowData = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(listSkill_A, nSkillLevel);
		foreach (var value in skillGrowData.VALUES)
		{
			data.AddValue(value);
		}

		GrowTemplateData conditionGrowData = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(listConditionTemplate, nSkillLevel);
		foreach (var value in conditionGrowData.VALUES)
		{
			data.AddValue(value);
		}

		return GetStatApply(strKey, data);
	}

	public string GetStatApply(string strKey, GrowTemplateData growData)
	{
		// A missing key comes back equal to strKey and is returned with no substitution.
		string result = GetString(strKey);
		if (result == strKey)
			return result;

		int startIndex = -1;
		int endIndex = 0;
		List<string> keyList = new List<string>();

		// Finds $$...$$ pairs by scanning for double dollar signs. startIndex -1 means "no opener
		// yet", so a marker at position 0 is also seen as an opener.
		for (int i = 0; i < result.Length; i++)
		{
			if (i + 1 >= result.Length)
				break;

			if (result[i] == '$' && result[i + 1] == '$')
			{
				if (startIndex == -1)
				{
					startIndex = i;
				}
				else
				{
					endIndex = i + 1;
				}
			}

			if (startIndex != -1 && endIndex != 0)
			{
				// Worked example for "a$$CHA_HP$$": the opener is at 1, the closer's second '$' is
				// at 10, so Substring(3, 6) gives "CHA_HP".
				string str = result.Substring(startIndex + 2, endIndex - startIndex - 3);
				keyList.Add(str);
				startIndex = -1;
				endIndex = 0;
			}
		}

		foreach (string key in keyList)
		{
			string changeStr = "$$" + key + "$$";
			try
			{
				// Enum.Parse is case-sensitive and throws on a name that is not an eGrowStatusType
				// member; the empty catch then leaves that placeholder in the text.
				eGrowStatusType statusType = (eGrowStatusType)Enum.Parse(typeof(eGrowStatusType), key);
				float value = growData.GetValue(statusType);
				// For example, -12.5 is shown as "12.5" for every other stat, while
				// SKILL_PER_HEAL_HP keeps its sign.
				if( statusType != eGrowStatusType.SKILL_PER_HEAL_HP ) //이건 마이너스가 붙어있으니 그 예외처리
					value = Math.Abs(value);

				// Rounded to two decimals and formatted with the current culture's decimal
				// separator.
				string stringValue = Math.Round(value, 2).ToString();
				// Replace changes every occurrence, so a placeholder that appears twice is filled
				// in one pass.
				result = result.Replace(changeStr, stringValue);
			}
			catch (Exception)
			{
			}
		}

		return result;
	}


	public string GetStatApply(string strKey, int type, float value)
	{
		// Runs the same placeholder scan, but every placeholder that names a valid eGrowStatusType
		// gets the same Abs(value) rounded to two decimals.
		string result = GetString(strKey);
		if (result == strKey)
			return result;

		int startIndex = -1;
		int endIndex = 0;
		List<string> keyList = new List<string>();

		for (int i = 0; i < result.Length; i++)
		{
			if (i + 1 >= result.Length)
				break;

			if (result[i] == '$' && result[i + 1] == '$')
			{
				if (startIndex == -1)
				{
					startIndex = i;
				}
				else
				{
					endIndex = i + 1;
				}
			}

			if (startIndex != -1 && endIndex != 0)
			{
				string str = result.Substring(startIndex + 2, endIndex - startIndex - 3);
				keyList.Add(str);
				startIndex = -1;
				endIndex = 0;
			}
		}

		foreach (string key in keyList)
		{
			string changeStr = "$$" + key + "$$";
			try
			{
				eGrowStatusType statusType = (eGrowStatusType) Enum.Parse(typeof(eGrowStatusType), key);
				value = Math.Abs(value);

				string stringValue = Math.Round(value, 2).ToString();
				result = result.Replace(changeStr, stringValue);
			}
			catch (Exception)
			{
			}
		}

		return result;
	}


	/// <summary>
	/// If the ability lookup fails, type and value stay 0. Only the damage, defense and HP stat
	/// types map to popup text; any other type returns an empty string.
	/// </summary>
	public string GetMasterEnhancePopupText(int abilityID)
	{
		string result = string.Empty;
		int type = 0;
		float value = 0.0f;
		if (BaseManager<CharacterManager>.Instance.GetAbilityData(abilityID, out type, out value))
		{
			result = StringUtils.Append((type).ToString(), ",", ((int) value).ToString());
		}

		eGrowStatusType statusType = (eGrowStatusType) type;
		ePopupStatType stringType = ePopupStatType.NONE;
		switch (statusType)
		{
			case eGrowStatusType.CHA_DAMAGE:
				stringType = ePopupStatType.STRING_UI_CHA_PARTIAL_ENHANCE_ATTACK;
				break;
			case eGrowStatusType.CHA_DEFENSE:
				stringType = ePopupStatType.STRING_UI_CHA_PARTIAL_ENHANCE_DEFENCE;
				break;
			case eGrowStatusType.CHA_HP:
				stringType = ePopupStatType.STRING_UI_CHA_PARTIAL_ENHANCE_HP;
				break;
		}


		if (stringType == ePopupStatType.NONE)
			return string.Empty;


		// The ePopupStatType member name serves as the string key.
		result = BaseManager<StringTable>.Instance.GetString(stringType.ToString());
		if (string.IsNullOrEmpty(result))
			return string.Empty;

		int startIndex = -1;
		int endIndex = 0;
		List<string> keyList = new List<string>();

		for (int i = 0; i < result.Length; i++)
		{
			if (i + 1 >= result.Length)
				break;

			if (result[i] == '$' && result[i + 1] == '$')
			{
				if (startIndex == -1)
				{
					startIndex = i;
				}
				else
				{
					endIndex = i + 1;
				}
			}

			if (startIndex != -1 && endIndex != 0)
			{
				string str = result.Substring(startIndex + 2, endIndex - startIndex - 3);
				keyList.Add(str);
				startIndex = -1;
				endIndex = 0;
			}
		}

		foreach (string key in keyList)
		{
			string changeStr = "$$" + key + "$$";
			try
			{
				eGrowStatusType confirmstatusType = (eGrowStatusType) Enum.Parse(typeof(eGrowStatusType), key);
				// Only the placeholder that names the ability's own stat is replaced, and its
				// value keeps its sign; other placeholders stay in the text.
				if (statusType == confirmstatusType)
				{
					string stringValue = Math.Round(value, 2).ToString();
					result = result.Replace(changeStr, stringValue);
				}
			}
			catch (Exception)
			{
			}
		}

		return result;
	}

	/// <summary>
	/// A cache hit returns the stored object. On a miss the file is loaded through JSONDataStruct,
	/// and only roots that are JSON objects are cached. Failed or non-object loads return false
	/// without caching, so the next call tries again.
	/// </summary>
	public bool GetLoadedJSON(string fileName, out JSONObject outJson)
	{
		if (m_dict_Template != null
			&& m_dict_Template.ContainsKey(fileName) == true)
		{
			outJson = m_dict_Template[fileName];
			return true;
		}

		if (m_dict_Template == null)
			m_dict_Template = new Dictionary<string, JSONObject>();

		JSONDataStruct newData = new JSONDataStruct();

		if (newData.LoadJSONFile(fileName) == false)
		{
			outJson = null;
			return false;
		}

		JSONObject children = newData.RootNode as JSONObject;
		if (children == null)
		{
			outJson = null;
			return false;
		}

		m_dict_Template.Add(fileName, children);

		outJson = children;

		return true;
	}

	public string GetHavanaString(int nTreeIndex, eHavanaSuffix suffixType, int number)
	{
		string type = "_";
		string str = "HAVANA";

		// For example, tree 3 and number 2 give "3_HAVANA_" followed by the suffix enum name and
		// "_2".
		string key = StringUtils.Append(nTreeIndex.ToString(), type, str, type, suffixType.ToString(), type, number.ToString());
		return GetString(key);
		
	}

	/// <summary>
	/// Input missing from the Korean map is returned unchanged. A mapped key with no global entry
	/// returns the key itself. With a global entry, the ENG setting reads ENG, and every other
	/// setting reads THAI and falls back to ENG when THAI is empty.
	/// </summary>
	public string ConvertLanguage_KORToENG(string strvalue)
	{
		string result = strvalue;
		string key;

		if (m_dicKoreaToKeyTable.TryGetValue(strvalue, out key))
		{
			result = key;
			StringData stringData;
			if (m_dicStringTable_Global.TryGetValue(result, out stringData))
			{
				if (BaseManager<OptionManager>.Instance.GetLanguageSettingValue() == eHavanaLanguageSetting.E_LANGUAGE_ENG)
				{
					result = stringData.GetString(eHavanaStringType.ENG);
				}
				else
				{
					result = stringData.GetString(eHavanaStringType.THAI);

					// KOR 일경우 ENG 데이터 보여줄 수 있게 하는 부분...
					if (string.IsNullOrEmpty(result))
					{
						result = stringData.GetString(eHavanaStringType.ENG);
					}
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Values below 1000, negatives included, print as they are. For 1234, 1.234 becomes 1 and 234
	/// * 0.01 = 2.34 becomes 2 with DOWN rounding, giving "1.2k"; 1050 gives "1.0k", so only one
	/// decimal digit is ever shown.
	/// </summary>
	public string GetConvertintValue(int nValue)
	{
		string result = string.Empty;
		if(nValue < 1000 )
		{
			result = nValue.ToString();
		}
		else
		{
			float singedValue = nValue * 0.001f;
			int nsingedValue = HavanaGlobal.RoundToInt(singedValue, eRoundingType.DOWN);
			float remainValue = (nValue % 1000) * 0.01f;
			int nRemainValue = HavanaGlobal.RoundToInt(remainValue, eRoundingType.DOWN);

			result = string.Format("{0}.{1}k", nsingedValue.ToString(), nRemainValue.ToString());
		}

		return result;
	}
}
