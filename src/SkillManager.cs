/*
 * Loads skill tables from JSON, keeps a pool of skill prefabs, and runs every live skill object
 * and every timed skill stat. Init registers the table loaders and starts the _AddSkill coroutine,
 * which loads the state assets on clients, registers one pooled prefab per skill type and then
 * sets INIT_LOADED. A skill goes through MakeInstanceSkill, then CastSkill or SkillImmediateFire,
 * BeginSkill, Combo (or SocialSkill and DefenceTowerCombo) and EndSkill. The combo calls resolve a
 * target for each template and pass it to CreateSkill, which spawns a pooled object, sizes its
 * colliders with _SetRange and adds it to m_listSkill. LateUpdate advances those objects, despawns
 * finished ones, expires the stats filed by AddSkillStat and runs the creates queued by
 * CreateSkillFrameEnd.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;

/// <summary>
/// LOAD_COUNT, CLEAN_TARGET, m_PauseUpdate and the three-argument LoadDataFile are not declared in
/// this class, so they come from BaseManager; the class is not partial.
/// </summary>
public class SkillManager : BaseManager<SkillManager> {
	/// <summary>
	/// Cleared at the start of each LateUpdate and set by CreateSkill whenever it adds a skill to
	/// m_listSkill. The update loop breaks as soon as it sees true, so when one skill's update
	/// creates another, the skills after it in the list are not updated until the next frame.
	/// </summary>
	private bool m_bRestartSkillUpdate = false;

	#region JSON Data
	//스킬의 전체 데이터를 가진 JSON
	JSONDataStruct m_SkillData = new JSONDataStruct();
	//Client에서만 사용하는 전체 데이터를 가진 JSON
	JSONDataStruct m_SkillClientData = new JSONDataStruct();
	/// <summary>
	/// Parsed skill rows keyed by their integer ID. LoadDataFile rebuilds it from scratch, so a
	/// reload drops IDs that are no longer in the table.
	/// </summary>
	public Dictionary<int, SkillDataSet> SkillDataDict = new Dictionary<int, SkillDataSet>();
	/// <summary>
	/// Lazy cache filled by TryGetSkillClientDataSet. It also stores entries marked invalid, so a
	/// missing ID is looked up in the JSON only once. LoadClientDataFile clears it when the raw
	/// table is replaced.
	/// </summary>
	public Dictionary<int, SkillClientDataSet> SkillClientDataDict = new Dictionary<int, SkillClientDataSet>();
	/// <summary>
	/// Raw condition-group table, read only through GetConditionGroup by group ID.
	/// </summary>
	JSONDataStruct m_SkillConditionData = new JSONDataStruct();
	/// <summary>
	/// Raw ability rows. GetAbilityData reads each row's TYPE name and VALUE, and
	/// GetInstanceSkillAbility and GetLerpValue build on that.
	/// </summary>
	JSONDataStruct m_SkillAbilityData = new JSONDataStruct();
	/// <summary>
	/// Templates keyed by the string key from the template table; GetTemplateData(int) converts its
	/// number to a string before looking it up here.
	/// </summary>
	Dictionary<string, Skill_TemplateData> m_dicSkillTemplateData = new Dictionary<string, Skill_TemplateData>();
	/// <summary>
	/// Buff icon names keyed by icon key, filled by LoadSkillBuffIconData.
	/// </summary>
	Dictionary<string, stSkillBuffIconData> m_dicSkillBuffIconData = new Dictionary<string, stSkillBuffIconData>();
	/// <summary>
	/// Cooldown reduction keyed by stage-grade string; GetSkillInitCoolTime returns 0 for a grade
	/// that is not here.
	/// </summary>
	private Dictionary<string, stSkillInitCoolTime> m_dicSkillInitCoolTime = new Dictionary<string, stSkillInitCoolTime>();
	/// <summary>
	/// Multi-target selection rules keyed by skill index string. GetMultiTargetInfoList adds an
	/// empty list on the first lookup of an unknown key.
	/// </summary>
	private Dictionary<string, List<Skill_MulitTargetInfoData>> m_dicSkillMultiTargetInfoData = new Dictionary<string, List<Skill_MulitTargetInfoData>>();
	
	/// <summary>
	/// Cooldown parameters keyed by skill index, filled by LoadSkillCoolTimeInfoData.
	/// </summary>
	private Dictionary<int, stSkillCoolTimeInfo> m_dicSkillCoolTimeInfo = new Dictionary<int, stSkillCoolTimeInfo>();
	#endregion JSON Data

	public bool m_bSkillCoolTimeUseMode = true;
	public int m_bSkillCoolTimeUseMode_System = 0;

	/// <summary>
	/// Plain lookup. When the index is missing, stDataSet is left as its default value and false is
	/// returned.
	/// </summary>
	public bool TryGetSkillDataSet(int index, out SkillDataSet stDataSet) {
		if (SkillDataDict.TryGetValue(index, out stDataSet)) {
			return true;
		}
		return false;
	}
	public JSONDataStruct JsonSkillClientData { get { return m_SkillClientData; } }
	/// <summary>
	/// Returns a cached entry when there is one and reports that entry's ValidData. Otherwise it
	/// parses the row once from the raw client JSON and caches the result. For example, a first
	/// call for 1001 with no row caches an invalid set and returns false. Every later call for 1001
	/// returns false from the cache without reading the JSON again.
	/// </summary>
	public bool TryGetSkillClientDataSet(int index, out SkillClientDataSet stDataSet) {
		bool bFind = SkillClientDataDict.TryGetValue(index, out stDataSet);
		if (bFind == true) {
			return stDataSet.ValidData;
		}
		// The cast yields null both when the row is missing and when it is not a JSON object; both
		// cases end up as an invalid cached entry.
		JSONObject jsonObject = JsonSkillClientData.GetDataSet(index) as JSONObject;
		SkillClientDataSet resultDataSet = new SkillClientDataSet();
		bool bValid = false;
		if (jsonObject != null) {
			resultDataSet.Parse(jsonObject);
			bValid = true;
		} else {
			resultDataSet.ValidData = false;
		}
		// Add cannot collide here because the TryGetValue above just failed for this index.
		// Invalid results are stored on purpose so later calls hit the cache.
		SkillClientDataDict.Add(index, resultDataSet);
		stDataSet = resultDataSet;
		return bValid;
	}

	/// <summary>
	/// Scene components set by the asset coroutines in _AddSkill. They stay null until those
	/// finish, and stay null for good in SERVER_MODE, where the coroutines are skipped.
	/// </summary>
	CharacterStateSetting m_stateSetting;
	CharacterStateEffect m_stateEffect;
	SocialLinkMaker m_socialLinkMaker;
	Skill_SkyBox_Material m_skillSkyBoxSetting;

	public CharacterStateSetting STATE_SETTING { get { return m_stateSetting; } }
	public CharacterStateEffect STATE_EFFECT { get { return m_stateEffect; } }
	public SocialLinkMaker SOCIAL_LINK_MAKER { get { return m_socialLinkMaker; } }
	public Skill_SkyBox_Material SKILL_SKY_BOX_SETTING { get { return m_skillSkyBoxSetting; } }
	/// <summary>
	/// Set to true only at the end of the _AddSkill coroutine, after every skill type has been
	/// registered in the pool.
	/// </summary>
	public bool INIT_LOADED { get; set; }

	#region Area Render
	[Serializable]
	public struct havanaTargetInfo {
		public Vector3 PrevPosition;
		public Vector3 Prevforward;
	}
	/// <summary>
	/// Holds one entry per object: AddHavanaTargetInfo keeps the first value and ignores later adds
	/// until RemoveTargetInfo drops the key.
	/// </summary>
	private Dictionary<BaseObject, havanaTargetInfo> m_dicHavanaTargetInfo = new Dictionary<BaseObject, havanaTargetInfo>();
	#endregion Area Render

	#region Skill Stat
	/// <summary>
	/// Stats on each object that LateUpdate updates every frame and removes when UpdateSkillStat
	/// returns false. AddSkillStat, OverLapCalcSkillStat and GetCalcSkillStat all work on this map.
	/// </summary>
	public Dictionary<BaseObject, List<SkillStat>> m_dicObjectSkillStat = new Dictionary<BaseObject, List<SkillStat>>();
	/// <summary>
	/// Sub-stats filed by AddSubSkillStat. LateUpdate does not update them; ClearSubSkillStat
	/// empties the whole map.
	/// </summary>
	public Dictionary<BaseObject, List<SkillStat>> m_dicObjectSubSkillStat = new Dictionary<BaseObject, List<SkillStat>>();
	/// <summary>
	/// Condition skills per object. AddConditionSkill keeps at most one per SkillDataIndex, and
	/// tagSkill and RunConditionSkill read them.
	/// </summary>
	public Dictionary<BaseObject, List<SkillConditionSkill>> m_dicObjectConditionSkill = new Dictionary<BaseObject, List<SkillConditionSkill>>();
	public List<SkillConditionSkill> m_dicSocialConditionSkill = new List<SkillConditionSkill>();
	#endregion Skill Stat

	#region Skill List
	public List<SkillInstance> m_listPlayingInstance = new List<SkillInstance>();
	//Run중인 스킬 리스트
	//Run스킬은 모든 작동이 끝나면 Destroy된다.
	//Render만 된 스킬은 들어가지 않는다
	//선택되어 있는 타겟 Render가 대표적인 예시
	List<SkillBase> m_listSkill = new List<SkillBase>();
	#endregion Skill List

	/// <summary>
	/// Scratch list for the skill components CreateSkill gathers before initialising them. It is
	/// cleared before and after each use, so nested creates must not depend on its contents.
	/// </summary>
	private List<SkillBase> m_listCreateSkillTemp = new List<SkillBase>();
	/// <summary>
	/// Scratch list for the stats AddSubSkillStat builds from one template; it is cleared at entry
	/// and at exit.
	/// </summary>
	private List<SkillStat> m_listCreateSkillStatTemp = new List<SkillStat>();

	public List<BaseObject> listCollision {
		get {
			return m_listCollision;
		}
		set {
			m_listCollision = value;
		}
	}
	private List<BaseObject> m_listCollision = new List<BaseObject>();
	public List<GameObject> ListSkillToolBuffEffect {
		get {
			return m_listSkillToolBuffEffect;
		}
	}
	private List<GameObject> m_listSkillToolBuffEffect = new List<GameObject>();

	/// <summary>
	/// Prefab for each skill type, registered by _AddSkill. One entry per type, since Add throws on
	/// a repeated key, which is why OnCleanManager clears it before registering again.
	/// </summary>
	public Dictionary<eSkillType, GameObject> m_DicSkillDummyObject = new Dictionary<eSkillType, GameObject>();
	/// <summary>
	/// Created by the first successful _AddSkill(type, ...) call and kept across scenes. It is null
	/// until then, and _MakeSkillObject returns null while it is.
	/// </summary>
	SpawnPool m_SkillSpawnPool = null;

	/// <summary>
	/// Set by SocialSkill to the list stored for the skill's multi-target index. It is the same
	/// list object held in m_dicSkillMultiTargetInfoData, not a copy.
	/// </summary>
	private List<Skill_MulitTargetInfoData> m_listTempTargetInfoData = new List<Skill_MulitTargetInfoData>();
	/// <summary>
	/// Scratch lists for missile creation in CreateSkill: dicMissile maps each launch bone (or the
	/// missile's own transform) to its missile object and is cleared at the start of every missile
	/// create.
	/// </summary>
	private List<string> arrayEffectMissile = new List<string>();
	private Dictionary<Transform, GameObject> dicMissile = new Dictionary<Transform, GameObject>();

	/// <summary>
	/// Returns null when no template has this number as its key.
	/// </summary>
	public Skill_TemplateData GetTemplateData(int nKey) {
		return GetTemplateData(nKey.ToString());
	}

	public Skill_TemplateData GetTemplateData(string strKey) {
		Skill_TemplateData resultData = null;
		m_dicSkillTemplateData.TryGetValue(strKey, out resultData);
		return resultData;
	}

	/// <summary>
	/// Button currently selected for each character; AllCancelSelectedSkill cancels these, and
	/// GetSelectedSkillButton reads their instance.
	/// </summary>
	Dictionary<GameCharacter, GameStage_UI_SkillButtonInfo> m_dicSelectedSkill = new Dictionary<GameCharacter, GameStage_UI_SkillButtonInfo>();
	Dictionary<GameCharacter, GameStage_UI_SkillButtonInfo> m_dicPrevSelectedSkill = new Dictionary<GameCharacter, GameStage_UI_SkillButtonInfo>();

	/// <summary>
	/// Cancels every selected button but keeps the entries; ClearSelectButton is what empties both
	/// maps.
	/// </summary>
	public void AllCancelSelectedSkill() {
		foreach (KeyValuePair<GameCharacter, GameStage_UI_SkillButtonInfo> item in m_dicSelectedSkill) {
			item.Value.ForceCancel();
		}
	}
	/// <summary>
	/// Works on the previous selection map, not the current one. After cancelling the button it
	/// sends the skill-cancel event to the character's Parent.
	/// </summary>
	public void CancelSelectedSkill(GameCharacter _character) {
		if (m_dicPrevSelectedSkill.ContainsKey(_character)) {
			m_dicPrevSelectedSkill[_character].ForceCancel();

			_character.Parent.ThrowObject(eThrowEventType.E_THROW_EVENT_TYPE_SKILLCANCEL);
		}
	}

	public void ClearSelectButton() {
		m_dicSelectedSkill.Clear();
		m_dicPrevSelectedSkill.Clear();
	}
	/// <summary>
	/// Insert or replace: each character holds one selected button at a time.
	/// </summary>
	public void AddSelectedSkillButton(GameCharacter _character, GameStage_UI_SkillButtonInfo _button) {
		if (m_dicSelectedSkill.ContainsKey(_character)) {
			m_dicSelectedSkill[_character] = _button;
		} else {
			m_dicSelectedSkill.Add(_character, _button);
		}
	}
	/// <summary>
	/// Returns null when the character has no selected button.
	/// </summary>
	public SkillInstance GetSelectedSkillButton(GameCharacter _character) {
		if (m_dicSelectedSkill.ContainsKey(_character)) {
			return m_dicSelectedSkill[_character].m_SkillInstance;
		}
		return null;
	}
	public void AddSelectedPrevSkillButton(GameCharacter _character, GameStage_UI_SkillButtonInfo _button) {
		if (m_dicPrevSelectedSkill.ContainsKey(_character)) {
			m_dicPrevSelectedSkill[_character] = _button;
		} else {
			m_dicPrevSelectedSkill.Add(_character, _button);
		}
	}
	/// <summary>
	/// Removes the entry only when the stored button's skill matches SkillIndex. This way a later
	/// selection of a different skill is not dropped by a stale remove call.
	/// </summary>
	public void RemoveSelectedPrevSkillButton(GameCharacter _character, int SkillIndex) {
		if (m_dicPrevSelectedSkill.ContainsKey(_character) && m_dicPrevSelectedSkill[_character].m_SkillInstance.SkillDataIndex == SkillIndex) {
			m_dicPrevSelectedSkill.Remove(_character);
		}
	}
	public GameStage_UI_SkillButtonInfo GetSelectedPrevSkillButton(GameCharacter _character) {
		GameStage_UI_SkillButtonInfo _button = null;
		m_dicPrevSelectedSkill.TryGetValue(_character, out _button);
		return _button;
	}

	/// <summary>
	/// Characters marked as busy with a skill. The list holds each character at most once, and
	/// CanUseSkill returns false while the character is in it.
	/// </summary>
	List<GameCharacter> m_listSkillUseCharacter = new List<GameCharacter>();
	public void AddSelectedSkill(GameCharacter _character) {
		if (!m_listSkillUseCharacter.Contains(_character)) {
			m_listSkillUseCharacter.Add(_character);	
		}
	}
	public bool CanUseSkill(GameCharacter _character) {
		if (m_listSkillUseCharacter.Contains(_character)) {
			return false;
		}
		return true;
	}
	public void RemoveSelectedSkill(GameCharacter _character) {
		if (m_listSkillUseCharacter.Contains(_character)) {
			m_listSkillUseCharacter.Remove(_character);
		}
	}
	public void ClearSelectedSkill() {
		m_listSkillUseCharacter.Clear();
	}

	/// <summary>
	/// Expects a two-level object: group, then template key, then template row. Each key must be
	/// unique across all groups, because Add throws on a repeat. A root that is not a JSON object
	/// leaves the table unchanged.
	/// </summary>
	public void LoadTemplateFile(JSONNode root) {
		JSONObject object1 = root as JSONObject;
		if(object1 == null) {
			return;
		}
		foreach(KeyValuePair<string, JSONNode> item1 in object1) {
			JSONObject object2 = item1.Value as JSONObject;
			foreach(KeyValuePair<string, JSONNode> item2 in object2) {
				Skill_TemplateData newData = new Skill_TemplateData(item2.Value, item2.Key, false);
				m_dicSkillTemplateData.Add(item2.Key, newData);
			}
		}
	}

	/// <summary>
	/// Keeps a raw copy of the table by writing the node to text and loading that text, then
	/// rebuilds SkillDataDict from it. Rows are grouped one level deep. A key such as "1001"
	/// becomes ID 1001, a key that is not an integer is skipped, and a later row with the same ID
	/// overwrites the earlier one.
	/// </summary>
	public void LoadDataFile(JSONNode root) {
		m_SkillData.LoadJSONText(root.ToString());
		SkillDataDict.Clear();
		JSONObject Data = m_SkillData.RootNode as JSONObject;
		foreach(KeyValuePair<string, JSONNode> item1 in Data) {
			JSONObject object1 = item1.Value as JSONObject;
			foreach(KeyValuePair<string, JSONNode> item2 in object1) {
				string strId = item2.Key;
				JSONNode node = item2.Value;
				int nId;
				if (!int.TryParse(strId, out nId)) {
					continue;
				}
				SkillDataSet newData = new SkillDataSet();
				newData.Parse(node);
				SkillDataDict[nId] = newData;
			}
		}
	}

	/// <summary>
	/// Only the raw table is replaced; clearing the cache makes each TryGetSkillClientDataSet call
	/// parse its row again from the new data.
	/// </summary>
	public void LoadClientDataFile(JSONNode root) {
		m_SkillClientData.LoadJSONText(root.ToString());
		SkillClientDataDict.Clear();
	}
	
	public void LoadSkillConditionData(JSONNode root) {
		m_SkillConditionData.LoadJSONText(root.ToString());
	}
	public void LoadSkillAbilityData(JSONNode root) {
		m_SkillAbilityData.LoadJSONText(root.ToString());
	}

	/// <summary>
	/// Registers each table with its loader and priority through the base class's LoadDataFile. The
	/// template and data tables are marked HIGH, the client data LOW.
	/// </summary>
	public override void Init() {
		LoadDataFile("SKILL_TEMPLATE", LoadTemplateFile, eLoadDataPriority.HIGH);
		LoadDataFile("SKILL_DATA", LoadDataFile, eLoadDataPriority.HIGH);
		LoadDataFile("SKILL_CLIENT_DATA", LoadClientDataFile, eLoadDataPriority.LOW);
		LoadDataFile("SKILL_CONDITION_DATA", LoadSkillConditionData, eLoadDataPriority.NORMAL);
		LoadDataFile("SKILL_ABILITY_DATA", LoadSkillAbilityData, eLoadDataPriority.NORMAL);

		LoadDataFile("SKILL_TARGET_INFO_DATA", LoadMultiTargetInfoData, eLoadDataPriority.NORMAL);

		LoadDataFile("SKILL_ICON_DATA", LoadSkillBuffIconData, eLoadDataPriority.NORMAL);
		LoadDataFile("SKILL_INIT_COOLTIME_DATA", LoadSkillInitCoolTimeData, eLoadDataPriority.NORMAL);
		
		LoadDataFile("SKILL_COOLTIME_INFO_DATA", LoadSkillCoolTimeInfoData, eLoadDataPriority.NORMAL);

		// LOAD_COUNT is raised before the coroutine starts and lowered when _AddSkill finishes, so
		// the load count stays non-zero until every pooled skill prefab is registered.
		LOAD_COUNT++;
		StartCoroutine(_AddSkill());
	}

	/// <summary>
	/// The root maps a skill index string to an array of selection rules. Each rule's fields are
	/// read by enum member name, since ToString("F") on these enums gives names such as "TYPE",
	/// "ORDER" and "SOLDIER_TYPE". ORDER and SOLDIER_TYPE are integer arrays copied into the rule's
	/// lists.
	/// </summary>
	private void LoadMultiTargetInfoData(JSONNode root) {
		JSONObject data1 = root as JSONObject;
		if (data1 == null) { return; }
		foreach(KeyValuePair<string, JSONNode> data2 in data1) {
			if (string.IsNullOrEmpty(data2.Key)) { continue; }
			JSONArray node1 = data2.Value as JSONArray;
			foreach(JSONNode data3 in node1) {
				Skill_MulitTargetInfoData newData = new Skill_MulitTargetInfoData();
				newData.SKILL_INDEX = data2.Key;

				int nType = data3[eMultiTargetInfoProperty.TYPE.ToString("F")].AsInt;
				eMultiTargetInfoSubType_Property nSubType = (eMultiTargetInfoSubType_Property) data3[eMultiTargetInfoProperty.SUB_TYPE.ToString("F")].AsInt;

				JSONArray nodeTargetOrder = data3[eMultiTargetInfoProperty.ORDER.ToString("F")] as JSONArray;
				eSkillMultiTarget_StatType nStatType = (eSkillMultiTarget_StatType) data3[eMultiTargetInfoProperty.STAT_TYPE.ToString("F")].AsInt;
				int nSortBy = data3[eMultiTargetInfoProperty.SORT_BY.ToString("F")].AsInt;
				int nState = data3[eMultiTargetInfoProperty.STATE.ToString("F")].AsInt;
				JSONArray nodeSoldierType = data3[eMultiTargetInfoProperty.SOLDIER_TYPE.ToString("F")] as JSONArray;

				newData.TYPE = nType;
				newData.SUB_TYPE = nSubType;
				foreach(JSONNode data4 in nodeTargetOrder) {
					newData.LIST_ORDER.Add(data4.AsInt);
				}
				newData.STAT_TYPE = nStatType;
				newData.SORT_BY = nSortBy;
				newData.STATE = nState;
				foreach(JSONNode data5 in nodeSoldierType) {
					newData.LIST_SOLDIER_TYPE.Add(data5.AsInt);
				}

				// A rule equal to one already in the list, by the rule type's own equality, is not
				// added again. The first GetMultiTargetInfoList call creates the list for a new
				// skill index.
				if (!GetMultiTargetInfoList(data2.Key).Contains(newData)) {
					GetMultiTargetInfoList(data2.Key).Add(newData);
				}
			}
		}
	}
	/// <summary>
	/// Never returns null: an unknown index gets a new empty list stored under it. Even a read-only
	/// lookup therefore adds a key.
	/// </summary>
	public List<Skill_MulitTargetInfoData> GetMultiTargetInfoList(string strIndex) {
		List<Skill_MulitTargetInfoData> outResult = null;
		if (!m_dicSkillMultiTargetInfoData.TryGetValue(strIndex, out outResult)) {
			outResult = new List<Skill_MulitTargetInfoData>();
			m_dicSkillMultiTargetInfoData.Add(strIndex, outResult);
		} else {
			outResult = m_dicSkillMultiTargetInfoData[strIndex];
		}
		return outResult;
	}

	/// <summary>
	/// Client builds first load the state-setting, state-effect and sky-box assets one after
	/// another. Then every skill type is registered, at most 200 pooled instances each, and only
	/// then are LOAD_COUNT lowered and INIT_LOADED set. In SERVER_MODE the asset loads are skipped
	/// but the pool is still built.
	/// </summary>
	private IEnumerator _AddSkill() {
		if (!HavanaGlobal.SERVER_MODE) {
			// _LoadCharacterStateSetting also starts _LoadCharacterStateEffect at its end, so both
			// state assets are ready before the sky box loads.
			yield return StartCoroutine(_LoadCharacterStateSetting());
			yield return StartCoroutine(_LoadSkillSkyBoxMaterial());
		}

		//attack
		_AddSkill(eSkillType.E_SKILL_TYPE_NORMAL, "SKILL_NORMAL", 200);
		// Each call goes to the private void overload of _AddSkill, not to this coroutine. A
		// prefab that fails to load leaves its type unregistered, and CreateSkill then makes
		// nothing for that type.
		_AddSkill(eSkillType.E_SKILL_TYPE_MISSILE, "SKILL_MISSILE", 200);
		_AddSkill(eSkillType.E_SKILL_TYPE_AREA, "SKILL_AREA", 200);
		_AddSkill(eSkillType.E_SKILL_TYPE_NORMAL_TARGET, "SKILL_NORMAL_TARGET", 200);
		_AddSkill(eSkillType.E_SKILL_TYPE_MISSILE_TARGET, "SKILL_MISSILE_TARGET", 200);
		_AddSkill(eSkillType.E_SKILL_TYPE_AREA_TARGET, "SKILL_AREA_TARGET", 200);
		//buff
		_AddSkill(eSkillType.E_SKILL_TYPE_ALONE_BUFF, "SKILL_ALONE_BUFF", 200);
		_AddSkill(eSkillType.E_SKILL_TYPE_PARTY_BUFF, "SKILL_PARTY_BUFF", 200);
		//spawn
		_AddSkill(eSkillType.E_SKILL_TYPE_SPAWN, "SKILL_SPAWN", 200);
		//move
		_AddSkill(eSkillType.E_SKILL_TYPE_MOVE_AREA, "SKILL_MOVE_AREA", 200);
		//guard
		_AddSkill(eSkillType.E_SKILL_TYPE_BARRIER, "SKILL_BARRIER", 200);

		// Pairs with the LOAD_COUNT++ in Init and OnCleanManager.
		LOAD_COUNT--;
		INIT_LOADED = true;
	}

	/// <summary>
	/// Two-level layout: group, then icon key, then a row whose ICON string becomes BuffIconName.
	/// Icon keys must be unique across groups because Add throws on a repeat.
	/// </summary>
	private void LoadSkillBuffIconData(JSONNode root) {
		JSONObject object1 = root as JSONObject;
		if (object1 == null) { return; }
		foreach (KeyValuePair<string, JSONNode> data1 in object1) {
			JSONObject node1 = data1.Value as JSONObject;
			foreach (KeyValuePair<string, JSONNode> data2 in node1) {
				stSkillBuffIconData resultData = new stSkillBuffIconData();
				resultData.BuffIconName = JSONDataStruct.GetDataString(data2.Value, "ICON");
				m_dicSkillBuffIconData.Add(data2.Key, resultData);
			}
		}
	}

	/// <summary>
	/// Two-level layout like the icon table. Each inner key is the skill index, and eight fields
	/// are read by the names of the eSkillCoolTimeDecreaseProperty members.
	/// </summary>
	private void LoadSkillCoolTimeInfoData(JSONNode root) {
		JSONObject object1 = root as JSONObject;
		if (object1 == null) { return; }
		foreach (KeyValuePair<string, JSONNode> data1 in object1) {
			JSONObject node1 = data1.Value as JSONObject;
			foreach (KeyValuePair<string, JSONNode> data2 in node1) {
				// The key must be a numeric string: Convert.ToInt32 throws on anything else, and a
				// repeated index throws at the Add below.
				int nIndex = Convert.ToInt32(data2.Key);
				stSkillCoolTimeInfo resultData = new stSkillCoolTimeInfo();
				resultData.nMainActiveType = JSONDataStruct.GetDataInt(data2.Value, eSkillCoolTimeDecreaseProperty.MAIN_ACTIVE_TYPE.ToString("F"));
				resultData.nMainHavanaActiveType = JSONDataStruct.GetDataInt(data2.Value, eSkillCoolTimeDecreaseProperty.MAIN_HAVANA_TYPE.ToString("F"));
				resultData.nMasterActiveType = JSONDataStruct.GetDataInt(data2.Value, eSkillCoolTimeDecreaseProperty.MASTER_ACTIVE_TYPE.ToString("F"));
				resultData.nMasterSocialActiveType = JSONDataStruct.GetDataInt(data2.Value, eSkillCoolTimeDecreaseProperty.MASTER_SOCIAL_TYPE.ToString("F"));

				resultData.fMainActiveCoolTimeValue = JSONDataStruct.GetDataFloat(data2.Value, eSkillCoolTimeDecreaseProperty.MAIN_ACTIVE_VALUE.ToString("F"));
				resultData.fHavanaCoolTimeValue = JSONDataStruct.GetDataFloat(data2.Value, eSkillCoolTimeDecreaseProperty.MAIN_HAVANA_VALUE.ToString("F"));
				
				resultData.fMasterActiveCoolTimeValue = JSONDataStruct.GetDataFloat(data2.Value, eSkillCoolTimeDecreaseProperty.MASTER_ACTIVE_VALUE.ToString("F"));
				resultData.fMasterSocialCoolTimeValue = JSONDataStruct.GetDataFloat(data2.Value, eSkillCoolTimeDecreaseProperty.MASTER_SOCIAL_VALUE.ToString("F"));
				
				m_dicSkillCoolTimeInfo.Add(nIndex, resultData);
			}
		}
	}
	/// <summary>
	/// For an unknown index TryGetValue leaves the struct at its default, so every type and value
	/// reads 0. Callers cannot tell a missing row from an all-zero one.
	/// </summary>
	public stSkillCoolTimeInfo GetSkillCoolTimeInfo(int nSkillIndex) {
		stSkillCoolTimeInfo resultData;
		m_dicSkillCoolTimeInfo.TryGetValue(nSkillIndex, out resultData);
		return resultData;
	}


	/// <summary>
	/// Four type/value pairs for one skill: main, the Havana-named entry, master and master social.
	/// Each pair is filled from the matching TYPE and VALUE columns.
	/// </summary>
	public struct stSkillCoolTimeInfo {
		public int nMainActiveType;
		public float fMainActiveCoolTimeValue;
		public int nMainHavanaActiveType;
		public float fHavanaCoolTimeValue;

		public int nMasterActiveType;
		public float fMasterActiveCoolTimeValue;
		public int nMasterSocialActiveType;
		public float fMasterSocialCoolTimeValue;
	}

	public struct stSkillBuffIconData {
		public string BuffIconName;
	}

	/// <summary>
	/// Keys here are stage-grade strings rather than numbers. Each row gives COOLTIME_REDUCE, and a
	/// grade repeated across groups throws at Add.
	/// </summary>
	private void LoadSkillInitCoolTimeData(JSONNode root) {
		JSONObject object1 = root as JSONObject;
		if (object1 == null) { return; }
		foreach (KeyValuePair<string, JSONNode> data1 in object1) {
			JSONObject node1 = data1.Value as JSONObject;
			foreach (KeyValuePair<string, JSONNode> data2 in node1) {
				stSkillInitCoolTime resultData = new stSkillInitCoolTime();
				resultData.strStageGrade = data2.Key;
				resultData.fCooltime_Reduce = JSONDataStruct.GetDataFloat(data2.Value, "COOLTIME_REDUCE");
				m_dicSkillInitCoolTime.Add(data2.Key, resultData);
			}
		}

	}
	/// <summary>
	/// Unknown grades give 0, so a stage without a row gets no reduction.
	/// </summary>
	public float GetSkillInitCoolTime(string strStageGrade) {
		stSkillInitCoolTime resultData;
		if (m_dicSkillInitCoolTime.TryGetValue(strStageGrade, out resultData)) {
			return resultData.fCooltime_Reduce;
		}
		return 0f;
	}
	public bool GetSkillBuffIconData(string strIconKey, out stSkillBuffIconData outBuffIconData) {
		return m_dicSkillBuffIconData.TryGetValue(strIconKey, out outBuffIconData);
	}

	private struct stSkillInitCoolTime {
		public string strStageGrade;
		public float fCooltime_Reduce;
	}
	
	/// <summary>
	/// Polls the asset-bundle load once per end of frame, then instantiates the prefab, keeps it
	/// across scenes and adds it to CLEAN_TARGET so the base clean can remove it. The bundle is
	/// unloaded after the copy is made, and after two more frames the state-effect asset is loaded.
	/// </summary>
	private IEnumerator _LoadCharacterStateSetting() {
        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("prefab_etc", "pf_CharacterStateSetting", typeof(GameObject));
		while (!operation.IsDone()) {
			yield return new WaitForEndOfFrame();
		}
		GameObject loadObject = operation.GetAsset<GameObject>();
		// m_stateSetting stays null when the instantiated object is null.
		loadObject = Instantiate(loadObject) as GameObject;
		if (loadObject != null) {
			DontDestroyOnLoad(loadObject);
			CLEAN_TARGET.Add(loadObject);
			m_stateSetting = loadObject.GetComponent<CharacterStateSetting>();
		}
        AssetBundleManager.UnloadAssetBundle("prefab_etc");
		yield return null;
		yield return null;
		yield return StartCoroutine(_LoadCharacterStateEffect());
	}
	/// <summary>
	/// Same sequence as the state-setting load, for the state-effect prefab from the same bundle.
	/// </summary>
	private IEnumerator _LoadCharacterStateEffect() {
        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("prefab_etc", "Pf_StateEffect_Dummy", typeof(GameObject));
		while (!operation.IsDone()) {
			yield return new WaitForEndOfFrame();
		}
		GameObject loadObject = operation.GetAsset<GameObject>();
		loadObject = Instantiate(loadObject) as GameObject;
        AssetBundleManager.UnloadAssetBundle("prefab_etc");
		if (loadObject != null) {
			DontDestroyOnLoad(loadObject);
			CLEAN_TARGET.Add(loadObject);
			m_stateEffect = loadObject.GetComponent<CharacterStateEffect>();
		}
	}
	/// <summary>
	/// Same sequence for the sky-box material prefab, from its own bundle.
	/// </summary>
	private IEnumerator _LoadSkillSkyBoxMaterial() {
        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("effect_data", "Pf_Skill_SkyBox_Material", typeof(GameObject));
		while (!operation.IsDone()) {
			yield return new WaitForEndOfFrame();
		}
		GameObject loadObject = operation.GetAsset<GameObject>();
		loadObject = Instantiate(loadObject) as GameObject;
        AssetBundleManager.UnloadAssetBundle("effect_data");
		if (loadObject != null) {
			DontDestroyOnLoad(loadObject);
			CLEAN_TARGET.Add(loadObject);
			m_skillSkyBoxSetting = loadObject.GetComponent<Skill_SkyBox_Material>();
		}
	}

	/// <summary>
	/// Returns null when the skill index has no data row. A CLIENT_DATA_INDEX of 0 means the skill
	/// uses its own index for client data: skill 1001 with 0 reads client row 1001, and with 2001
	/// it reads row 2001. Without a valid client row the instance is built from the data row alone,
	/// so its ClientDataSet has no value.
	/// </summary>
	public SkillInstance MakeInstanceSkill(int nSkillDataIndex, GameCharacter Owner = null, bool bAddConditionSkill = false) {
		SkillDataSet tempDataSet;
		if (!BaseManager<SkillManager>.Instance.TryGetSkillDataSet(nSkillDataIndex, out tempDataSet)) { return null; }
		int nClientDataIndex = tempDataSet.CLIENT_DATA_INDEX;
		if (nClientDataIndex == 0) {
			nClientDataIndex = nSkillDataIndex;
		}
		SkillClientDataSet tempClientData;
		SkillInstance instance = null; 
		if (TryGetSkillClientDataSet(nClientDataIndex, out tempClientData)) {
			instance = new SkillInstance(tempDataSet, tempClientData);
		} else {
			instance = new SkillInstance(tempDataSet);
		}
		instance.Owner = Owner as GameCharacter;
		instance.SkillDataIndex = nSkillDataIndex;
		instance.SkillClientDataIndex = nClientDataIndex;
		instance.BUBBLE_TEMPLATE = BaseManager<BubbleSystemManager>.Instance.GetTemplate(nSkillDataIndex);
		instance.TargetType = (eSkillDataTargetType)tempDataSet.TARGET;
		instance.SkillToggleType = tempDataSet.TOGGLE_TYPE;
		// AddConditionSkill ignores a null Owner, so asking for a condition skill without an owner
		// registers nothing.
		if (bAddConditionSkill) {
			AddConditionSkill(Owner, instance);
		}
		return instance;
	}

	/// <summary>
	/// Draws the attack area only for templates whose DEST is enemy. The target comes from the
	/// argument, else from the owner's Parent custom target; with neither, a log line is written
	/// and nothing is drawn. The render is registered on the instance under SKILL_START so it is
	/// removed with the other start prefabs.
	/// </summary>
	public void AttackRender(SkillInstance instance, Skill_TemplateData nodeData, BaseObject Target) {
		BaseObject targetObject = Target;
		if (targetObject == null) {
			targetObject = instance.Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
		}
		if (targetObject == null) { DebugCustom.Log("SkillAttackRender Target Null", DebugColor.orange); return; }
		eSkillTemplateDestType destType = (eSkillTemplateDestType)nodeData.GetInteger(eSkillTemplateProperty.DEST);
		eSkillType nType = (eSkillType) nodeData.GetInteger(eSkillTemplateProperty.TYPE);

		if (destType == eSkillTemplateDestType.E_DEST_TYPE_ENEMY) {
			eSkillTemplateRangeType nRangeType = (eSkillTemplateRangeType)nodeData.GetInteger(eSkillTemplateProperty.RANGE_TYPE);
			float fRangeData_1 = nodeData.GetFloat(eSkillTemplateProperty.RANGE_DATA_1);
			float fRangeData_2 = nodeData.GetFloat(eSkillTemplateProperty.RANGE_DATA_2);
			float fRangeData_3 = nodeData.GetFloat(eSkillTemplateProperty.RANGE_DATA_3);
			
			GameObject newObject = DataLoader.Load<GameObject>("SKILL_ATTACK_RENDER");
			newObject = Instantiate(newObject) as GameObject;
			#region SkillAttackRender
			newObject.name = instance.Owner.name + "AttackRender2";
			if (newObject != null) {
				SkillAttackAreaRender area = newObject.GetComponent<SkillAttackAreaRender>();
				area.RangeType = nRangeType;
				area.RangeData_1 = fRangeData_1;
				area.RangeData_2 = fRangeData_2;
				area.Owner = instance.Owner;
				area.SkillIndex = instance.SkillDataIndex;
				// For an auto rectangle the length is the live distance from owner to target. An
				// owner at (0,0,0) and a target at (3,0,4) give a length of 5.
				if (nRangeType == eSkillTemplateRangeType.E_RANGE_TYPE_AUTO_RECTANGLE) {
					area.RangeData_2 = (instance.Owner.SelfTransform.position-targetObject.SelfTransform.position).magnitude;
				}

				Vector3 CenterPosition = Vector3.zero;
				// A target circle is centred RANGE_DATA_3 ahead of the target along the target's
				// own forward. It faces along the flattened direction from the owner's Parent to
				// the target.
				if (nRangeType == eSkillTemplateRangeType.E_RANGE_TYPE_TARGET_CIRCLE && targetObject != null) {
					newObject.transform.localPosition = targetObject.SelfTransform.position + targetObject.SelfTransform.forward * fRangeData_3;
					area.ParentAngle = targetObject.SelfTransform.eulerAngles;
					Vector3 tempDir = targetObject.SelfTransform.position - instance.Owner.Parent.SelfTransform.position;
					// Zeroing y keeps the area flat on the ground. If owner and target share x and
					// z, Normalize leaves a zero vector.
					tempDir.y = 0f;
					tempDir.Normalize();
					area.SelfTransform.forward = tempDir;
				} else {

					// With ATTACH_TYPE above 0 and a bone name found under the owner, the area
					// starts at that bone and follows it. Otherwise it starts at the owner's
					// Parent transform.
					int nAttachType = nodeData.GetInteger(eSkillTemplateProperty.ATTACH_TYPE);
					string strBoneName = nodeData.GetString(eSkillTemplateProperty.ATTACH_BONE_NAME);
					Transform boneTrans = instance.Owner.Parent.SelfTransform;
					Vector3 boneForward = instance.Owner.Parent.SelfTransform.forward;
					if (nAttachType > 0) {
						Transform childTrans = null;
						if (!string.IsNullOrEmpty(strBoneName)) {
							childTrans = BaseObject.GetChildByName(boneTrans, strBoneName);
						}
						if (childTrans != null) {
							boneTrans = childTrans;
							boneForward = childTrans.forward;
						}
					}
					newObject.transform.localPosition = boneTrans.position + boneForward * fRangeData_3;
					Vector3 tempDir = targetObject.SelfTransform.position - boneTrans.position;
					tempDir.y = 0f;
					tempDir.Normalize();
					area.SelfTransform.forward = tempDir;
					// SetParent with true keeps the world position just computed, so the area then
					// moves with the bone.
					if (nAttachType > 0) {
						newObject.transform.SetParent(boneTrans, true);
					}
				}
				area.Make();
				area.SelfObject.SetActive(true);
				// The area's final position is recorded as the instance's origin; CreateSkill
				// later spawns skill objects there instead of at the owner.
				instance.OriginalPosition = area.SelfTransform.position;

				instance.AddAttachPrefabsInfo(newObject, eSkillComboType.SKILL_START);
			}
			#endregion SkillAttackRender
		}
	}
	/// <summary>
	/// Unlike AttackRender this draws for every DEST type. The render is built off screen and sized
	/// with _SetRange against instance.m_Target, not against the resolved target. The result is
	/// stored as AREARENDER, which SetTargetRenderDeadTime and SkillImmediateFire work with.
	/// </summary>
	public void TargetRender(SkillInstance instance, Skill_TemplateData nodeData, BaseObject Target) {
		BaseObject targetObject = Target;
		if (targetObject == null) {
			targetObject = instance.Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
		}

		eSkillTemplateDestType destType = (eSkillTemplateDestType)nodeData.GetInteger(eSkillTemplateProperty.DEST);
		eSkillType nType = (eSkillType) nodeData.GetInteger(eSkillTemplateProperty.TYPE);

		eSkillTemplateRangeType nRangeType = (eSkillTemplateRangeType)nodeData.GetInteger(eSkillTemplateProperty.RANGE_TYPE);
		float fRangeData_1 = nodeData.GetFloat(eSkillTemplateProperty.RANGE_DATA_1);
		float fRangeData_2 = nodeData.GetFloat(eSkillTemplateProperty.RANGE_DATA_2);
		float fRangeData_3 = nodeData.GetFloat(eSkillTemplateProperty.RANGE_DATA_3);
			
		GameObject newObject = DataLoader.Load<GameObject>("SKILL_ATTACK_RENDER");
		// Deactivating the loaded asset before cloning makes the clone start inactive; it is
		// switched on later, by MakeSkillAreaRender or SkillImmediateFire.
		newObject.SetActive(false);
		// Spawned at (0, 0, 1000) so it is out of view until it is positioned.
		newObject = Instantiate(newObject, Vector3.forward * 1000f, Quaternion.identity) as GameObject;
		#region SkillAttackRender
		newObject.name = instance.Owner.name + "TargetRender";
		if (newObject != null) {
			SkillAttackAreaRender targetRender = newObject.GetComponent<SkillAttackAreaRender>();
			targetRender.DestType = destType;
			targetRender.RangeType = nRangeType;
			targetRender.RangeData_1 = fRangeData_1;
			targetRender.RangeData_2 = fRangeData_2;
			targetRender.Owner = instance.Owner;
			targetRender.SkillIndex = instance.SkillDataIndex;
			targetRender.Make();
			instance.AddAttachPrefabsInfo(newObject, eSkillComboType.SKILL_START);
			// _SetRange reads both a BoxCollider and a SphereCollider from this object, so the
			// render prefab must carry both.
			_SetRange(targetRender.SelfObject, nodeData, instance, instance.m_Target);

			instance.AREARENDER = targetRender;
		}
		#endregion SkillAttackRender
		
	}

	/// <summary>
	/// Does nothing when the instance has no AREARENDER; otherwise it renames the render with the
	/// time and passes the time to SetDeadTime.
	/// </summary>
	public void SetTargetRenderDeadTime(SkillInstance instance, float fDeadTime) {
		if (instance.AREARENDER == null) { return; }
		SkillAttackAreaRender area = null;
		area = instance.AREARENDER;
		area.name = instance.Owner.name + "SetTargetRenderDeadTime" + fDeadTime.ToString();
		area.SetDeadTime(fDeadTime);
	}

	/// <summary>
	/// Draws an attack area for every non-null template in the combo group except end templates.
	/// </summary>
	private void _SkillAttackRender(SkillInstance instance, string strComboType) {
		List<Skill_TemplateData> skillTemplateList = instance.GetSkillTemplateList(strComboType);
		foreach (Skill_TemplateData item in skillTemplateList) {
			if (item != null) {
				if (item.END_TEMPLATE) { continue; }
				AttackRender(	instance,
					item,
					null);
			}
		}
	}
	/// <summary>
	/// Draws only one area: the first template that is not an end template. A null entry stops the
	/// search, so [end, A, B] draws A and [null, A] draws nothing.
	/// </summary>
	private void _SkillTargetRender(SkillInstance instance, string strComboType) {
		List<Skill_TemplateData> skillTemplateList = instance.GetSkillTemplateList(strComboType);
		foreach (Skill_TemplateData item in skillTemplateList) {
			if (item != null) {
				if (item.END_TEMPLATE) { continue; }
				TargetRender(	instance,
					item,
					null);
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Returns false only for a null instance. The instance's own CastSkill runs before the target
	/// area is drawn for the SKILL_START group.
	/// </summary>
	public bool SkillRender(SkillInstance instance) {
		if (instance == null) {
			return false;
		}
		instance.CastSkill();
		_SkillTargetRender(instance, eSkillComboType.SKILL_START.ToString());
		return true;
	}

	/// <summary>
	/// Returns false when the instance has no client data, after the instance's cast has already
	/// run. With a CAST damage area the attack areas for all three start groups (START, START_B,
	/// START_C) are drawn at cast time.
	/// </summary>
	public bool CastSkill(SkillInstance instance) {
		if (instance == null) {
			return false;
		}
		instance.CastSkill();
		_AttachPrefab(instance, eSkillState.E_SKILL_STATE_NONE, eSkillComboType.SKILL_START);
		// Everything below needs client data for the damage-area type.
		if (!instance.ClientDataSet.HasValue) { return false; }

		eSkillClientDataAreaType nDamageAreaType = instance.ClientDataSet.Value.DAMAGE_AREA;
		if (nDamageAreaType == eSkillClientDataAreaType.CAST) {
			_SkillAttackRender(instance, eSkillComboType.SKILL_START.ToString());
			_SkillAttackRender(instance, eSkillComboType.SKILL_START_B.ToString());
			_SkillAttackRender(instance, eSkillComboType.SKILL_START_C.ToString());
		}
		return true;
	}

	/// <summary>
	/// Nothing happens unless the instance's own BeginSkill succeeds. On success the begin effects
	/// are attached and the NONE-state prefabs are detached. A SKILL damage area draws the three
	/// start groups here, the counterpart of the CAST case in CastSkill.
	/// </summary>
	public bool BeginSkill(SkillInstance instance) {
		if (instance == null) {
			return false;
		}

		bool Successed = instance.BeginSkill();
		if (Successed) {
			_AttachPrefab(instance, eSkillState.E_SKILL_STATE_BEGIN, eSkillComboType.SKILL_START);
			_DetachPrefab(instance, eSkillState.E_SKILL_STATE_NONE);
			// A begun skill without client data still returns false, so a false result does not
			// always mean the skill failed to begin.
			if (!instance.ClientDataSet.HasValue) { return false; }
			eSkillClientDataAreaType nDamageAreaType = instance.ClientDataSet.Value.DAMAGE_AREA;
			if (nDamageAreaType == eSkillClientDataAreaType.SKILL) {
				_SkillAttackRender(instance, eSkillComboType.SKILL_START.ToString());
				_SkillAttackRender(instance, eSkillComboType.SKILL_START_B.ToString());
				_SkillAttackRender(instance, eSkillComboType.SKILL_START_C.ToString());
			}
		}
		return Successed;
	}

	private void GetMultiTarget(GameCharacter _TargetCharacter, JSONArray nodeData) {

	}

	/// <summary>
	/// Used by a caster that may hit several targets. After advancing the combo, each template in
	/// the group is created once per multi-target rule, or once when the skill has no multi-target
	/// index. Combo effects are attached once at the end.
	/// </summary>
	public void SocialSkill(GameCharacter selfObject, SkillInstance instance, eSkillComboType comboType) {
		if (instance == null || !instance.DataSet.HasValue) {
			return;
		}
		instance.Combo(comboType);
		// The template group is named by the eSkillDataProperty member SKILL_START plus the
		// combo's integer value. Combo types must therefore line up with consecutive members after
		// SKILL_START.
		Enum enumValue = (eSkillDataProperty)((int)eSkillDataProperty.SKILL_START + (int)comboType);
		List<Skill_TemplateData> skillTemplateList = instance.GetSkillTemplateList(enumValue.ToString("F"));

		//Multi Target Array
		int nCount = 1;
		// With a multi-target index the loop runs once per rule in that index's list. An empty
		// list creates no skills, and a list with exactly one rule gives nCount 1, which skips the
		// per-rule target choice below.
		int nMultiTargetIndex = instance.DataSet.Value.MULTI_TARGET_INFO;
		if (nMultiTargetIndex != 0) {
			m_listTempTargetInfoData = GetMultiTargetInfoList(nMultiTargetIndex.ToString());
			nCount = m_listTempTargetInfoData.Count;

			selfObject.ListMultiTarget.Clear();
		} else {
			nCount = 1;
		}
		for (int i = 0; i < nCount; i++) {
			for( int j = 0; j < skillTemplateList.Count; j++) {
				if (skillTemplateList[j] != null) {
					if (skillTemplateList[j].END_TEMPLATE) { continue; }
				}
				GameCharacter castTarget = null;
				// Default target per template: enemy DEST uses the owner's current target, ally
				// DESTs use the instance's m_Target, and any other DEST uses the caster itself.
				eSkillTemplateDestType destType = (eSkillTemplateDestType)skillTemplateList[j].GetInteger(eSkillTemplateProperty.DEST);
				if (destType == eSkillTemplateDestType.E_DEST_TYPE_ENEMY) {
					if (instance.Owner != null) {
						castTarget = instance.Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;
					}
				} else if (destType == eSkillTemplateDestType.E_DEST_TYPE_ALLY_TARGET || destType == eSkillTemplateDestType.E_DEST_TYPE_ALLY) {
					castTarget = instance.m_Target;
				} else {
					castTarget = selfObject;
				}
				// Per-rule targets: targets already stored on the instance are reused by position.
				// Rules past the end of that list pick a character through CharacterManager and
				// create the skill at once. Without stored targets every rule picks one. Each
				// picked target is recorded once in the caster's ListMultiTarget.
				if (nCount != 1) {
					if (m_listTempTargetInfoData[i] == null) { continue; }
					if (instance.HasMultiTarget) {
						if (instance.ListMultiTarget != null && instance.ListMultiTarget.Count > 0) {
							// Example: with three rules and two stored targets, rules 0 and 1
							// reuse them and rule 2 asks CharacterManager for a new one.
							if (i < instance.ListMultiTarget.Count) {
								if (instance.ListMultiTarget[i] != null) {
									castTarget = instance.ListMultiTarget[i] as GameCharacter;
									if (!selfObject.ListMultiTarget.Contains(castTarget)) {
										selfObject.ListMultiTarget.Add(castTarget);
									}
								}
							} else {
								// This path creates the skill right away and skips the null-target
								// check below, so a null pick still reaches CreateSkill, whose
								// DEST fallback then chooses the target.
								castTarget = BaseManager<CharacterManager>.Instance.GetMultiTargetCharacter(selfObject, m_listTempTargetInfoData[i]);
								if (!selfObject.ListMultiTarget.Contains(castTarget)) {
									selfObject.ListMultiTarget.Add(castTarget);
								}
								CreateSkill(comboType, instance, skillTemplateList[j], castTarget);
								continue;
							}
						}
					} else {
						castTarget = BaseManager<CharacterManager>.Instance.GetMultiTargetCharacter(selfObject, m_listTempTargetInfoData[i]);
						if (!selfObject.ListMultiTarget.Contains(castTarget)) {
							selfObject.ListMultiTarget.Add(castTarget);
						}
					}
					// On the other multi-target paths a rule with no target is skipped instead of
					// creating the skill.
					if (castTarget == null) {
						continue;
					}
				}
				CreateSkill(comboType, instance, skillTemplateList[j], castTarget);
			}
		}

		// Combo effects are attached once per call, not once per target.
		_AttachPrefab(instance, eSkillState.E_SKILL_STATE_COMBO, comboType);
	}

	/// <summary>
	/// Fires the tag effects of the condition skills on selfObject that share this instance's
	/// SkillDataIndex. Enemy-DEST templates target the instance's m_Target and the rest target
	/// selfObject.
	/// </summary>
	public void tagSkill(GameCharacter selfObject, SkillInstance instacnce) {
		List<SkillConditionSkill> conditionSkillList = GetSkillConditionSkill(selfObject);
		if (conditionSkillList == null) { return; }
		for (int i = 0; i < conditionSkillList.Count; i++) {
			SkillConditionSkill item = conditionSkillList[i];
			if (item.skillInstance.SkillDataIndex != instacnce.SkillDataIndex) {
				continue;
			}
			
			List<SkillConditionSkill.stConditionData> dataList = item.IsConditionTagSkill(selfObject);
			// A null result ends the whole method, not just this entry. _RunConditionSkill
			// continues to the next entry in the same case.
			if (dataList == null) {
				return;
			}

			for (int j = 0; j < dataList.Count; j++) {
				SkillConditionSkill.stConditionData data = dataList[j];
				GameCharacter castTarget = null;
				eSkillTemplateDestType destType = (eSkillTemplateDestType)data.TemplateNode.GetInteger(eSkillTemplateProperty.DEST);
				if (destType == eSkillTemplateDestType.E_DEST_TYPE_ENEMY) {
					castTarget = instacnce.m_Target;
				} else {
					castTarget = selfObject;
				}

				// RunOwner and ApplyState are set only for the length of this CreateSkill call and
				// reset right after, so later users of the shared condition instance see null and
				// 0.
				item.skillInstance.RunOwner = selfObject;
				item.skillInstance.ApplyState = data.nApplyState;
					
				CreateSkill(eSkillComboType.CONDITION, item.skillInstance, data.nTemplateID, castTarget, true, true, data.fCoolTime);
				item.skillInstance.RunOwner = null;
				item.skillInstance.ApplyState = 0;
			}
		}
	}

	void CheckTarget() {

	}
	/// <summary>
	/// Repeats the combo group for each enemy of the owner, choosing each template's target by the
	/// instance's TargetType. Enemy-target skills hit the current enemy in the loop, so every enemy
	/// gets its own copy. Combo effects are attached once per enemy because the attach sits inside
	/// the enemy loop.
	/// </summary>
	public void DefenceTowerCombo(SkillInstance instance, eSkillComboType comboType) {
		if (instance == null) {
			return;
		}
		instance.Combo(comboType);
		Enum enumValue = (eSkillDataProperty)((int)eSkillDataProperty.SKILL_START + (int)comboType);
		List<Skill_TemplateData> skillTemplateList = instance.GetSkillTemplateList(enumValue.ToString("F"));

		// The combo count was already advanced above, so an ownerless call still uses up a combo
		// step.
		if (instance.Owner == null) { return; }
		List<GameCharacter> listTarget = BaseManager<CharacterManager>.Instance.GetlistEnemyCharacter(instance.Owner);
		for (int i = 0; i < listTarget.Count; i++) {
			if (listTarget[i] == null) { continue; }
			for( int j = 0; j < skillTemplateList.Count; j++) {
				if (skillTemplateList[j] != null) {
					if (skillTemplateList[j].END_TEMPLATE) { continue; }
				}
				GameCharacter castTarget = null;
				// Target types without a case here leave castTarget null, and CreateSkill then
				// picks the target from the template's DEST.
				switch (instance.TargetType) {
					case eSkillDataTargetType.TARGET_TYPE_ENEMY_TARGET: {
						castTarget = listTarget[i];
					} break;
					// Swapped characters aim at their main character; without one the owner
					// targets itself.
					case eSkillDataTargetType.TARGET_TYPE_NONE_TARGET: {
						GameCharacter _subTarget = instance.Owner;
						if (_subTarget != null) {
							BaseSwapCharacter mainTarget = _subTarget.SwapObject;
							if (mainTarget != null) {
								mainTarget.GetMainCharacter(instance.Owner, out castTarget);
							}
						}
						if (castTarget == null) {
							castTarget = instance.Owner;
						}
					} break;
					case eSkillDataTargetType.TARGET_TYPE_MAIN_CHARACTER: {
						GameCharacter _subTarget = instance.Owner;
						if (_subTarget != null) {
							BaseSwapCharacter mainTarget = _subTarget.SwapObject;
							if (mainTarget != null) {
								mainTarget.GetMainCharacter(instance.Owner, out castTarget);
							}
						}
					} break;
					case eSkillDataTargetType.TARGET_TYPE_SELF: {
						castTarget = instance.Owner;
					} break;
					case eSkillDataTargetType.TARGET_TYPE_ALLY: {
						castTarget = BaseManager<CharacterManager>.Instance.GetNearRangeAllyCharacter(instance.Owner, 9999f, null);
						if (castTarget == null) {
							castTarget = instance.Owner;
						}
					} break;	
				}
			
				CreateSkill(comboType, instance, skillTemplateList[j], castTarget);
			}

			// With three enemies the combo effects are attached three times.
			_AttachPrefab(instance, eSkillState.E_SKILL_STATE_COMBO, comboType);
		}
	}
	/// <summary>
	/// Advances the combo, creates each non-end template of the group against the target chosen by
	/// TargetType, then attaches combo effects once. A null target is passed on, and CreateSkill
	/// then resolves it from the template's DEST.
	/// </summary>
	public void Combo(SkillInstance instance, eSkillComboType comboType) {
		if (instance == null) {
			return;
		}
		instance.Combo(comboType);
		// Same group-name rule as SocialSkill: SKILL_START plus the combo's integer value names
		// the template list.
		Enum enumValue = (eSkillDataProperty)((int)eSkillDataProperty.SKILL_START + (int)comboType);
		List<Skill_TemplateData> skillTemplateList = instance.GetSkillTemplateList(enumValue.ToString("F"));
		for( int i = 0; i < skillTemplateList.Count; i++) {
			if (skillTemplateList[i] != null) {
				if (skillTemplateList[i].END_TEMPLATE) { continue; }
			}
			
			SkillBase skill = null;
			GameCharacter castTarget = null;
			
			// Enemy-target and none-target skills both read the owner Parent's current target.
			switch (instance.TargetType) {
				case eSkillDataTargetType.TARGET_TYPE_ENEMY_TARGET: {
					GameCharacter _subTarget = instance.Owner;
					if (_subTarget != null) {
						castTarget = _subTarget.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;
					}
				} break;
				case eSkillDataTargetType.TARGET_TYPE_NONE_TARGET: {
					GameCharacter _subTarget = instance.Owner;
					if (_subTarget != null) {
						castTarget = _subTarget.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;
					}
				} break;
				case eSkillDataTargetType.TARGET_TYPE_MAIN_CHARACTER: {
					GameCharacter _subTarget = instance.Owner;
					if (_subTarget != null) {
						BaseSwapCharacter mainTarget = _subTarget.SwapObject;
						if (mainTarget != null) {
							mainTarget.GetMainCharacter(instance.Owner, out castTarget);
						}
					}
				} break;
				case eSkillDataTargetType.TARGET_TYPE_SELF: {
					castTarget = instance.Owner;
				} break;
				// Nearest ally within 9999 units, which may be null. In a world-boss stage the
				// owner is always the target instead.
				case eSkillDataTargetType.TARGET_TYPE_ALLY: {
					castTarget = BaseManager<CharacterManager>.Instance.GetNearRangeAllyCharacter(instance.Owner, 9999f, null);
					if (BaseManager<UserManager>.Instance != null) {
						if (BaseManager<UserManager>.Instance.PlayStageInfo != null) {
							if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null) {
								if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS) {
									castTarget = instance.Owner;
								}
							}
						}
					}
				} break;
				// Same as TARGET_TYPE_ALLY but falls back to the owner when no ally is found.
				case eSkillDataTargetType.TARGET_TYPE_ALLY_WITH_SELF: {
					castTarget = BaseManager<CharacterManager>.Instance.GetNearRangeAllyCharacter(instance.Owner, 9999f, null);
					if (castTarget == null) { castTarget = instance.Owner; }
					if (BaseManager<UserManager>.Instance != null) {
						if (BaseManager<UserManager>.Instance.PlayStageInfo != null) {
							if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null) {
								if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS) {
									castTarget = instance.Owner;
								}
							}
						}
					}
				} break;
				// Random.Range with int bounds excludes the upper bound, so with 4 enemies the
				// index is 0 to 3.
				case eSkillDataTargetType.TARGET_RANDOM: {
					List<GameCharacter> arrListTarget = BaseManager<CharacterManager>.Instance.GetlistEnemyCharacter(instance.Owner);
					if (arrListTarget != null && arrListTarget.Count > 0) {
						int nRandomCount = UnityEngine.Random.Range(0, arrListTarget.Count);
						if (arrListTarget[nRandomCount] != null) {
							castTarget = arrListTarget[nRandomCount];
						}
					}
				} break;
			}

			// During the battle tutorial a target supplied by the tutorial replaces the chosen
			// one; a null tutorial target keeps it.
			if (BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL) {
				GameCharacter Target = BaseManager<BattleTutorialManager>.Instance.GetTargetCharacter(instance.Owner, instance.SkillDataIndex);
				castTarget = Target == null ? castTarget : Target;
			}
			
			CreateSkill(comboType, instance, skillTemplateList[i], castTarget);
		}

		_AttachPrefab(instance, eSkillState.E_SKILL_STATE_COMBO, comboType);
	}
	/// <summary>
	/// All steps below run only when the instance's own EndSkill reports true. Begin and combo
	/// effects are removed before the end effects are attached.
	/// </summary>
	public void EndSkill(SkillInstance instance) {
		if (instance == null) {
			return;
		}
		if (instance.EndSkill()) {
			_DetachPrefab(instance, eSkillState.E_SKILL_STATE_BEGIN);
			_DetachPrefab(instance, eSkillState.E_SKILL_STATE_COMBO);
			_AttachPrefab(instance, eSkillState.E_SKILL_STATE_END, eSkillComboType.SKILL_START);

			// Clears this skill's entry in the stone-option overlap map, so the option can fire
			// again on a later cast.
			if (BaseManager<HavanaStoneOptionManager>.Instance.DicOverlapCheck.ContainsKey(instance.SkillDataIndex)) {
				BaseManager<HavanaStoneOptionManager>.Instance.DicOverlapCheck.Remove(instance.SkillDataIndex);
			}

			// For a skill registered as a boss casting, the evade option is checked for the main
			// character against the caster before the entry is removed. The removal happens even
			// when there is no main character.
			if (BaseManager<HavanaStoneOptionManager>.Instance.DicBossSkillCastingCheck.ContainsKey(instance.SkillDataIndex)) {
				if (BaseManager<CharacterManager>.Instance.MainCharacter != null) {
					GameCharacter mainCharacter = BaseManager<CharacterManager>.Instance.MainCharacter.OBJECT_DATA;
					BaseManager<HavanaStoneOptionManager>.Instance.CheckRankOptionCondition(eHavanaStoneRankOptionType.HAVANA_OPTION_BUBBLE_PER_ELITE_BOSS_SKILL_EVADE, mainCharacter, instance.Owner);
				}
				BaseManager<HavanaStoneOptionManager>.Instance.DicBossSkillCastingCheck.Remove(instance.SkillDataIndex);
			}
		}
	}

	public void ClearCastPrefab(SkillInstance instance) {
		if (instance == null) {
			return;
		}
		_DetachPrefab(instance, eSkillState.E_SKILL_STATE_NONE);
	}

	public void ClearAttachPrefab(SkillInstance instance) {
		if (instance == null) {
			return;
		}
		_DetachPrefab(instance, eSkillState.E_SKILL_STATE_BEGIN);
		_DetachPrefab(instance, eSkillState.E_SKILL_STATE_END);
	}

	List<SkillBase> m_ListDeleteSkillTemp = new List<SkillBase>();
	List<SkillStat> m_ListDeleteStatTemp = new List<SkillStat>();
	/// <summary>
	/// Client-only frame step, skipped while paused. First the skill objects are updated and the
	/// finished ones despawned. Then the stats on each object are updated and the expired ones
	/// removed. Last, the skill creates queued during the frame run, and the scratch lists are
	/// cleared.
	/// </summary>
	void LateUpdate() {
		if (HavanaGlobal.SERVER_MODE) { return; }
		if (m_PauseUpdate) { return; }

		eSkillUpdateResult resultSkillUpdate = eSkillUpdateResult.E_SKILL_UPDATE_RESULT_NONE;
		// Null entries are purged only every 60th frame; in between, the loops below skip them one
		// by one.
		if (Time.frameCount % 60 == 0) {
			m_listSkill.RemoveAll((item) => {
				return item == null;
			});
		}
		m_bRestartSkillUpdate = false;
		SkillBase dieSkill = null;
		//업데이트중 Create하면 수정되니까 리턴시켜야됨
		for (int i = 0; i < m_listSkill.Count; i++) {
			dieSkill = m_listSkill[i];
			if (dieSkill == null) {
				continue;
			}
			// An index loop is used because CreateSkill can append to m_listSkill during this
			// call. A foreach would throw on that change.
			resultSkillUpdate = dieSkill.UpdateSkill();
			switch (resultSkillUpdate) {
				case eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK: { //정상 동작 중.
					
				} break;
				case eSkillUpdateResult.E_SKILL_UPDATE_RESULT_DOT_WAIT: { //DOT 체크 타임 아님
					
				} break;
				// A skill whose owner or target is gone, or whose target died, is removed this
				// frame.
				case eSkillUpdateResult.E_SKILL_UPDATE_RESULT_NOT_OWNER: //오너가 없음
				case eSkillUpdateResult.E_SKILL_UPDATE_RESULT_NOT_TARGET: //타겟이 없음
				case eSkillUpdateResult.E_SKILL_UPDATE_RESULT_DIE_TARGET: { //타겟이 죽음
					m_ListDeleteSkillTemp.Add(dieSkill);
				} break;
				// A finished skill stays in the list while it still has effect data, and is
				// checked again next frame until that list is empty.
				case eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END: { //스킬 종료
					if (dieSkill.m_ListSkillEffectData.Count == 0) {
						m_ListDeleteSkillTemp.Add(dieSkill);
					}
				} break;
			}
			// A create during this update set the flag; the remaining skills wait until the next
			// frame.
			if (m_bRestartSkillUpdate) { break; }
		}

		// Each removed skill gets SkillEndSkill and leaves m_listSkill. A pooled object is reset
		// with DestroySkill and returned to the pool; with no pool the GameObject is destroyed.
		for(int i = 0 ; i < m_ListDeleteSkillTemp.Count; i++) {
			dieSkill = m_ListDeleteSkillTemp[i];
			dieSkill.SkillEndSkill();
			m_listSkill.Remove(dieSkill);

			SpawnPool spawnPool = _GetSkillSpawnPool();

			if (spawnPool != null) {
				if (spawnPool.IsSpawned(dieSkill.SelfTransform)) {
					dieSkill.DestroySkill();
					spawnPool.Despawn(dieSkill.SelfTransform, spawnPool.transform);
				}
			} else {
				Destroy(dieSkill.SelfObject);
			}
		}

		//SkillStat
		Dictionary<BaseObject, List<SkillStat>>.Enumerator iterObject = m_dicObjectSkillStat.GetEnumerator();
		List<SkillStat> listStat = null;
		SkillStat stat = null;
		BaseObject objectKey = null;
		// Only the lists inside the dictionary change here, not its keys, so enumerating it stays
		// valid. Expired stats are gathered first and removed afterwards because removing inside
		// the index loop would skip entries.
		while (iterObject.MoveNext()) {
			m_ListDeleteStatTemp.Clear();
			objectKey = iterObject.Current.Key;
			listStat = iterObject.Current.Value;
			for (int j = 0; j < listStat.Count; j++) {
				stat = listStat[j];
				// A false result from UpdateSkillStat marks the stat as expired.
				if (!stat.UpdateSkillStat(objectKey)) {
					m_ListDeleteStatTemp.Add(stat);
				}
			}
			for(int j = 0; j < m_ListDeleteStatTemp.Count; j++) {
				stat = m_ListDeleteStatTemp[j];
				// An expired stat first tells the object's Parent which crowd state ended, then is
				// marked DIE and has its shield and effects cleared. The board entry is removed
				// before the stat leaves the list.
				if (objectKey.Parent != null) {
					stGetCustomData temp_Data = new stGetCustomData();
					temp_Data.Temp_Int1 = stat.CROWD_STATE;
					objectKey.Parent.ThrowObject(eThrowEventType.E_THROW_EVENT_TYPE_CROWD_CONTROL_INIT, temp_Data);
				}
				stat.DIE = true;
				stat.InitShieldValue();
				stat.ClearEffect();
				{
					stGetCustomData temp_Data = new stGetCustomData();
					temp_Data.Temp_Object1 = stat;
					BaseManager<BoardManager>.Instance.SetBoardData(objectKey, eBoardDataType.E_BOARD_DATA_REMOVE_SKILL_BUFF, temp_Data);
				}
				listStat.Remove(stat);
			}
			// The factor-change event is sent once per object that lost any stat, not once per
			// stat.
			if (m_ListDeleteStatTemp.Count > 0) {
				if (objectKey.Parent != null) {
					objectKey.Parent.ThrowObject(eThrowEventType.E_THROW_EVENT_TYPE_CHANGE_FACTOR);
				}
			}
 		}

		// Queued creates run after all updates, so they do not change m_listSkill during the loop
		// above. They are first updated on the next frame, and bForce and stat cooldown keep their
		// defaults here.
		if (m_listAddSkill.Count > 0) {
			stAddCreateSkill tempAddSkill;
			for (int n = 0; n < m_listAddSkill.Count; n++) {
				tempAddSkill = m_listAddSkill[n];
				CreateSkill(
					tempAddSkill.comboType,
					tempAddSkill.skill_Instance,
					tempAddSkill.nTemplateSkill,
					tempAddSkill.skillTarget,
					tempAddSkill.bEndSkill
				);
			}
			m_listAddSkill.Clear();
		}
		m_ListDeleteSkillTemp.Clear();
		m_ListDeleteStatTemp.Clear();
	}

	#region Private Method
	/// <summary>
	/// Clears the skill list first, then resets every SkillBase the pool has spawned and returns
	/// all of them to the pool's own transform. Does nothing before the pool exists.
	/// </summary>
	public void AllDespawnPoolData() {
		if (m_SkillSpawnPool == null) { return; }
		m_listSkill.Clear();

		for (int i = 0; i < m_SkillSpawnPool._spawned.Count; i++) {
			if (m_SkillSpawnPool._spawned[i] == null) { continue; }
			SkillBase _sk = m_SkillSpawnPool._spawned[i].GetComponent<SkillBase>();
			if (_sk != null) {
				_sk.DestroySkill();
			}
		}
		m_SkillSpawnPool.DespawnAll(m_SkillSpawnPool.transform);
	}

	/// <summary>
	/// Only for passive instances. Combo still runs if BeginSkill fails, because its result is not
	/// checked.
	/// </summary>
	public void RunPassiveSkill(SkillInstance skillInstance) {
		if (skillInstance.SkillInstanceType != eSkillInstanceType.E_SKILL_INSTANCE_PASSIVE) {
			return;
		}
		BeginSkill(skillInstance);
		Combo(skillInstance, eSkillComboType.SKILL_START);
	}


	/// <summary>
	/// Same as RunPassiveSkill for skill-tree passives.
	/// </summary>
	public void RunSkillTreePassiveSkill(SkillInstance skillInstance) {

		if (skillInstance.SkillInstanceType != eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_PASSIVE) {
			return;
		}
		BeginSkill(skillInstance);
		Combo(skillInstance, eSkillComboType.SKILL_START);
	}

	/// <summary>
	/// Builds one sub-stat per grow value whose status type has a dedicated stat class; other
	/// status types add nothing. A template with a drain value and a shield-by-hit value yields two
	/// sub-stats. Each is filed through the two-argument overload, which replaces or refreshes a
	/// stat with the same template.
	/// </summary>
	public void AddSubSkillStat(BaseObject baseObject, BaseObject skillOwner, SkillInstance skillInstance, Skill_TemplateData skillTemplate, eSkillComboType comboType = eSkillComboType.SKILL_START, float fStatCooltime = 0f, int nApplyState = 0) {
		if (skillInstance == null || skillTemplate == null) {
			return;
		}
		m_listCreateSkillStatTemp.Clear();
		// Abilities are taken at the instance's current skill level, so the enhance table's
		// level-scaled value is included.
		GrowTemplateData growData = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(skillInstance, skillTemplate, skillInstance.SkillLevel);
		if (growData == null) { return; }
		if (growData.VALUES.Count <= 0) {
			return;
		}
		for (int i = 0; i < growData.VALUES.Count; i++) {
			stGrowValue tempValue = growData.VALUES[i];
			if (string.IsNullOrEmpty(tempValue.statusType.ToString())) {
				continue;
			}
			// Both the passive drain and the item-option drain status map to the same drain stat
			// class.
			switch (tempValue.statusType) {
				case eGrowStatusType.SKILL_PER_PASSIVE_ATTACK_DRAIN:
				case eGrowStatusType.ITEM_OPTION_PER_ATTACK_DRAIN: {
					SkillStat_Drain newStat = new SkillStat_Drain();
					m_listCreateSkillStatTemp.Add(newStat);
				}break;
				case eGrowStatusType.ITEM_OPTION_PER_COOLTIME_BYKILL: {
					SkillStat_CoolTime newStat = new SkillStat_CoolTime();
					m_listCreateSkillStatTemp.Add(newStat);
				} break;
				case eGrowStatusType.ITEM_OPTION_PER_DAMAGE_BYSKILL: {
					SkillStat_DamageUp newStat = new SkillStat_DamageUp();
					m_listCreateSkillStatTemp.Add(newStat);
				} break;
				case eGrowStatusType.SKILL_PER_PASSIVE_ATTACK_FIRE: {
					SkillStat_Fire_By_Attack newStat = new SkillStat_Fire_By_Attack();
					m_listCreateSkillStatTemp.Add(newStat);
				} break;
				case eGrowStatusType.SKILL_PER_PASSIVE_ATTACK_ICE: {
					SkillStat_Ice_By_Attack newStat = new SkillStat_Ice_By_Attack();
					m_listCreateSkillStatTemp.Add(newStat);
				} break;
				case eGrowStatusType.SKILL_PER_PASSIVE_ATTACK_POISON: {
					SkillStat_Poison_By_Attack newStat = new SkillStat_Poison_By_Attack();
					m_listCreateSkillStatTemp.Add(newStat);
				} break;
				// Only this stat class gets the receiving object as OWNER before it is filed.
				case eGrowStatusType.SKILL_MAXHP_PER_SHIELD_PROPERTY: {	//피격 스킬 생성시
					SkillStat_Shield_By_GetHit newStat = new SkillStat_Shield_By_GetHit();
					newStat.OWNER = baseObject;
					m_listCreateSkillStatTemp.Add(newStat);
				} break;
				case eGrowStatusType.SKILL_PASSIVE_ATTACK_COOLTIME: { //몹을 죽이면 스킬 쿨타임 감소
					SkillStat_CoolTime_By_Passive newStat = new SkillStat_CoolTime_By_Passive();
					m_listCreateSkillStatTemp.Add(newStat);
				}break;
				case eGrowStatusType.SKILL_PER_PASSIVE_ADD_DAMAGE_NORMAL_ATTACK_BY_STATE: {	//상대 특정 상태면 일반 공격의 피해량 증가
					SkillStat_AddDamage_State_By_Attack newStat = new SkillStat_AddDamage_State_By_Attack();
					m_listCreateSkillStatTemp.Add(newStat);
				}break;
				case eGrowStatusType.SKILL_PER_PASSIVE_DRAIN_BY_MONSTER_KILL_ONLYOWNER: {
					SkillStat_Drain_KillMonster newStat = new SkillStat_Drain_KillMonster();
					m_listCreateSkillStatTemp.Add(newStat);
				} break;

			}
		}

		// Template, instance and combo go in before InitSkillStat. Cooldown, run owner and apply
		// state are set after it, and the stat is filed last.
		foreach (SkillStat stat in m_listCreateSkillStatTemp) {
			if (stat != null) {
				stat.Template = skillTemplate;
				stat.InitSkillStat(skillInstance, comboType);
				stat.StatCooltime = fStatCooltime;
				stat.RUN_SKILL_OWNER = skillOwner;
				stat.ApplyState = nApplyState;
				#region Add Skill To List
				AddSubSkillStat(baseObject, stat);
				#endregion Add Skill To List
			}
		}
		m_listCreateSkillStatTemp.Clear();
	}

	/// <summary>
	/// Same-template rule: if the stat already filed has a cooldown above 0, only its cooldown is
	/// refreshed and the new stat is dropped. Otherwise the old one is removed and the new one
	/// appended. Only the first match is considered. The new stat is then classified: passive
	/// skills (TYPE 0) by PASSIVE_CONDITION, others by team and by shield abilities.
	/// </summary>
	public void AddSubSkillStat(BaseObject baseObject, SkillStat skillStat) {
		if (baseObject == null || skillStat == null) {
			return;
		}
		skillStat.TARGET_OBJECT = baseObject;
		List<SkillStat> statList = GetSubSkillStat(baseObject);
		if (statList == null) {
			statList = new List<SkillStat>();
			m_dicObjectSubSkillStat.Add(baseObject, statList);
		}
		SkillStat tempSkillStat = null;
		// Entries with the same TEMPLATE_INDEX count as the same stat, whatever skill they came
		// from.
		for (int i = 0; i < statList.Count; i++) {
			tempSkillStat = statList[i];
			if (tempSkillStat == null) { continue; }
			if (tempSkillStat.Template.TEMPLATE_INDEX == skillStat.Template.TEMPLATE_INDEX) {
				if (tempSkillStat.StatCooltime > 0f) {
					tempSkillStat.StatCooltime = skillStat.StatCooltime;
					return;
				} else {
					statList.Remove(tempSkillStat);
				}
				break;
			}
		}

		// Classification needs the skill's data row; without one the stat is appended
		// unclassified.
		SkillDataSet skillDataSet;
		if (TryGetSkillDataSet(skillStat.SkillDataIndex, out skillDataSet)) {
			int skillType = (int)skillDataSet.TYPE;
			// Level -1 makes GetLerpValue return 0, so the shield check sees the template's base
			// abilities without a level-scaled amount.
			GrowTemplateData growData = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(skillStat.Skill_Instance, skillStat.Template, -1);
			if (skillType == 0) {
				if (skillStat.Template != null) {
					int passiveType = skillStat.Template.GetInteger(eSkillTemplateProperty.PASSIVE_CONDITION);
					if (passiveType != 0) {
						skillStat.Skill_Apply_Type = (ePassiveApplyType)passiveType;
					} else {
						skillStat.Skill_Apply_Type = ePassiveApplyType.E_SKILL_STAT_APPLY_TYPE_NONE;
					}
				} else {
					skillStat.Skill_Apply_Type = ePassiveApplyType.E_SKILL_STAT_APPLY_TYPE_NONE;
				}

			} else {
				// Same team for the run owner's Parent and the target's Parent means a buff,
				// otherwise a debuff. Both Parents must be HaObject for the comparison.
				HaObject targetParent = baseObject.Parent as HaObject;
				HaObject ownerParent = skillStat.RUN_SKILL_OWNER.Parent as HaObject;
				if (ownerParent.TeamType == targetParent.TeamType) {
					skillStat.Skill_Stat_Type = eSkillStatType.E_SKILL_STAT_TYPE_BUFF;
				} else {
					skillStat.Skill_Stat_Type = eSkillStatType.E_SKILL_STAT_TYPE_DEBUFF;
				}
				if (skillStat.Skill_Instance != null) {
					if (skillStat.Template != null) {
						// The first shield-type ability turns the stat into a shield and sets its
						// shield value; the remaining abilities are not checked.
						foreach(stGrowValue item in growData.VALUES) {
							if (item.statusType == eGrowStatusType.SKILL_MAXHP_PER_SHIELD || item.statusType == eGrowStatusType.SKILL_VALUE_SHIELD) {
								skillStat.Skill_Stat_Type = eSkillStatType.E_SKILL_STAT_TYPE_SHIELD;
								skillStat.SetShieldValue();
								break;
							}
						}
					}
				}
			}
		}
		#region Sort Skill
		
		// Appended in arrival order; the sub-stat list is not sorted.
		statList.Add(skillStat);
		#endregion Sort Skill
	}

	/// <summary>
	/// Builds a plain SkillStat from the template and instance, then files it with the two-argument
	/// AddSkillStat, which handles replacement, merging and board updates.
	/// </summary>
	public void AddSkillStat(BaseObject baseObject, BaseObject skillOwner, SkillInstance skillInstance, Skill_TemplateData skillTemplate, eSkillComboType comboType = eSkillComboType.SKILL_START, float fStatCooltime = 0f, int nApplyState = 0) {
		SkillStat newStat = new SkillStat();
		newStat.Template = skillTemplate;
		newStat.InitSkillStat(skillInstance, comboType);
		newStat.StatCooltime = fStatCooltime;
		newStat.RUN_SKILL_OWNER = skillOwner;
		newStat.ApplyState = nApplyState;

		AddSkillStat(baseObject, newStat);
	}


	/// <summary>
	/// Files a stat on an object. Same-template stats are refreshed or replaced, buff effects from
	/// the client data are added, and factor boards are queued. The stat's type is set, and a stat
	/// with the same crowd state may be extended instead of added. The object is then told its
	/// factors changed and the buff board is refreshed unless the stat is crowd control.
	/// </summary>
	public void AddSkillStat(BaseObject baseObject, SkillStat skillStat) {
		if (baseObject == null || skillStat == null) {
			return;
		}
		if (baseObject != null) {
			// An object linked through HaObjectWBLink sends the stat to its linked target's object
			// data, so the stat is filed and shown there.
			HaObjectWBLink hWBL = baseObject.SelfObject.GetComponent<HaObjectWBLink>();
			if (hWBL != null) {
				baseObject = hWBL.GetTarget().OBJECT_DATA;
			}
		}
		skillStat.TARGET_OBJECT = baseObject;
		
		
		List<SkillStat> statList = GetSkillStat(baseObject);
		if (statList == null) {
			statList = new List<SkillStat>();
			m_dicObjectSkillStat.Add(baseObject, statList);
		}

		// Same-template rule as AddSubSkillStat, except that a replaced stat has its effects
		// cleared before removal.
		SkillStat tempSkillStat = null;
		for (int i = 0; i < statList.Count; i++) {
			tempSkillStat = statList[i];
			if (tempSkillStat == null) { continue; }
			if (tempSkillStat.Template.TEMPLATE_INDEX == skillStat.Template.TEMPLATE_INDEX) {
				if (tempSkillStat.StatCooltime > 0f) {
					tempSkillStat.StatCooltime = skillStat.StatCooltime;
					return;
				} else {
					tempSkillStat.ClearEffect();
					statList.Remove(tempSkillStat);
				}
				break;
			}
		}

		#region Buff Skill Effect
		// Every EFFECT_BUFF entry of the skill's client data is attached to the new stat, in list
		// order.
		SkillClientDataSet skillClientData;
		if (TryGetSkillClientDataSet(skillStat.SkillDataIndex, out skillClientData)) {
			//List of eSkillClientDataProperty.EFFECT_BUFF
			stSkillEffectData? newData = null;
			List<stSkillEffectData?> dataList = null;
			if (skillClientData.GetSkillEffectList(eSkillClientDataProperty.EFFECT_BUFF, ref dataList)) {
				for (int i = 0; i < dataList.Count; i++) {
					newData = dataList[i];
					skillStat.AddBuffEffect(newData);
				}
			}
		}
		#endregion Buff Skill Effect

		// 상태이상(CROWD_CONTROL) 스킬은 보드 데이터에서 제외시킨다.
		// 기본값 true이면 보드 창에 추가됨
		bool isBoardData = true;

		// The stat's calculated totals drive both the floating boards below and the crowd-state
		// merge at the end.
		GrowTemplateData totalStatData = skillStat.GetCalcData(true);

		#region Skill Stat Board
		// One board per status type with a non-zero value that the object is not already showing.
		// Positive values use the factor prefab and negative values the minus prefab; a zero value
		// or a missing prefab shows nothing.
		if (totalStatData.VALUES != null && totalStatData.VALUES.Count != 0) {
			stGrowValue value;
			for (int i = 0; i < totalStatData.VALUES.Count; i++) {
				value = totalStatData.VALUES[i];
				GameObject boardPrefab = null;
				int nKey = (int)value.statusType;
				// Keyed by the status type's integer, so a status already on screen for this
				// object is not shown twice.
				if (BaseManager<BoardManager>.Instance.IsOwnerHasBoardByIndex(baseObject, nKey)) {
					continue;
				}
				if (value.fValue > 0) {
					boardPrefab = BaseManager<BoardManager>.Instance.BOARD_DATA_SET.GetFactorBoardData(nKey);
				} else if (value.fValue < 0) {
					boardPrefab = BaseManager<BoardManager>.Instance.BOARD_DATA_SET.GetFactorMinusBoardData(nKey);
				}

				if (boardPrefab == null) {
					continue;
				}

				// Boards are staggered by the number already showing: with 2 custom boards and a
				// delay setting of 0.3, the new board waits 0.6.
				int boardCount = BaseManager<BoardManager>.Instance.GetCustomBoardCount(baseObject);

				BaseBoard board = BaseManager<BoardManager>.Instance.AddBoard(baseObject, eBoardType.E_BOARD_TYPE_CUSTOM_TEXT, Vector3.zero);
				if (board != null) {
					string strDelayTime = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.BOARD_DELAY_TIME);
					// Parsed with the invariant culture, so the decimal point does not depend on the locale.
					float fDelayTime = Convert.ToSingle(strDelayTime, System.Globalization.CultureInfo.InvariantCulture);
					float totalDelayTime = boardCount * fDelayTime;
					stGetCustomData customData = new stGetCustomData();
					customData.Temp_Object1 = boardPrefab;
					customData.Temp_Float1 = totalDelayTime;
					customData.Temp_Int1 = nKey;
					board.SetData(eBoardDataType.E_BOARD_DATA_SET_CUSTOM_PREFAB_OBJECT, customData);
					board.SetData(eBoardDataType.E_BOARD_DATA_SET_DELAY_TIME, customData);
					board.SetData(eBoardDataType.E_BOARD_DATA_SET_BOARD_INDEX, customData);
				}
			}
		}
		#endregion Skill Stat Board

		#region Set Skill Type
		// Passive skills (TYPE 0) get their apply type from PASSIVE_CONDITION, with 0 meaning
		// NONE. Other skills become buff or debuff by team. The ability scan below runs for both
		// kinds.
		SkillDataSet skillDataSet;
		if (TryGetSkillDataSet(skillStat.SkillDataIndex, out skillDataSet)) {
			int skillType = (int)skillDataSet.TYPE;
			GrowTemplateData growData = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(skillStat.Skill_Instance, skillStat.Template, -1);
			if (skillType == 0) {
				if (skillStat.Template != null) {
					int passiveType = skillStat.Template.GetInteger(eSkillTemplateProperty.PASSIVE_CONDITION);
					if (passiveType != 0) {
						skillStat.Skill_Apply_Type = (ePassiveApplyType)passiveType;
					} else {
						skillStat.Skill_Apply_Type = ePassiveApplyType.E_SKILL_STAT_APPLY_TYPE_NONE;
					}
				} else {
					skillStat.Skill_Apply_Type = ePassiveApplyType.E_SKILL_STAT_APPLY_TYPE_NONE;
				}

			} else {
				HaObject targetParent = baseObject.Parent as HaObject;
				HaObject ownerParent = skillStat.RUN_SKILL_OWNER.Parent as HaObject;
				if (ownerParent.TeamType == targetParent.TeamType) {
					skillStat.Skill_Stat_Type = eSkillStatType.E_SKILL_STAT_TYPE_BUFF;
				} else {
					skillStat.Skill_Stat_Type = eSkillStatType.E_SKILL_STAT_TYPE_DEBUFF;
				}
			}
			// Scans the base abilities in order. Crowd control keeps the stat off the buff board.
			// Shield, dispel, revival and per-heal each set the stat type and stop the scan, so
			// the first of them wins and anything after it is not seen.
			if (skillStat.Skill_Instance != null) {
				if (skillStat.Template != null) {
					foreach(stGrowValue item in growData.VALUES) {
						if (item.statusType == eGrowStatusType.CROWD_CONTROL) {
							isBoardData = false;
						}
						if (item.statusType == eGrowStatusType.SKILL_MAXHP_PER_SHIELD || item.statusType == eGrowStatusType.SKILL_VALUE_SHIELD) {
							skillStat.Skill_Stat_Type = eSkillStatType.E_SKILL_STAT_TYPE_SHIELD;
							skillStat.SetShieldValue();
							break;
						}
						if (item.statusType == eGrowStatusType.SKILL_PER_ACTIVE_DEBUFF_CANCEL || item.statusType == eGrowStatusType.SKILL_PER_ACTIVE_BUFF_CANCEL) {
							skillStat.Skill_Stat_Type = eSkillStatType.E_SKILL_STAT_TYPE_DISPEL;
							break;
						}
						if (item.statusType == eGrowStatusType.REVIVAL_PER_HP) {
							skillStat.Skill_Stat_Type = eSkillStatType.E_SKILL_STAT_TYPE_REVIVAL;
							break;
						}

						if (item.statusType == eGrowStatusType.BUFF_CHARACTERHP_PER_HEAL) {
							skillStat.Skill_Stat_Type = eSkillStatType.E_SKILL_STAT_TYPE_PER_HEAL;
							break;
						}
					}
				}
			}
		}
		#endregion Set Skill Type

		#region Sort Skill
		// The new stat's crowd-control total, compared with each filed stat's CROWD_STATE below.
		int nCrowdState = (int)totalStatData.GetValue(eGrowStatusType.CROWD_CONTROL);

		SkillStat listStat;
		for (int i = 0; i < statList.Count; i++) {
			listStat = statList[i];
			if (listStat == null) { continue; }
			// The scan stops at the first stat with a rest time of -1 or one already ended; stats
			// after it are not merged with.
			if (listStat.RestTime == -1) { break; }
			if (listStat.EndStat == true) { break; }
			// A filed stat with the same crowd state and a shorter or equal rest time takes the
			// new rest time, and the new stat is dropped without the factor event or board update.
			// A filed rest of 1.5 with a new rest of 3 becomes 3. A new rest of 1 is appended
			// instead.
			if (listStat.CROWD_STATE == nCrowdState && skillStat.RestTime >= listStat.RestTime) {
				listStat.SetRestTime(skillStat.RestTime);
				return;
			}
		}
		#endregion Sort Skill
		// Reached only when no merge happened.
		statList.Add(skillStat);

		if (baseObject != null) {
			baseObject.Parent.ThrowObject(eThrowEventType.E_THROW_EVENT_TYPE_CHANGE_FACTOR);
			if (isBoardData) {
				stGetCustomData foreachObject = new stGetCustomData();
				foreachObject.Temp_Object1 = statList;
				BaseManager<BoardManager>.Instance.SetBoardData(baseObject, eBoardDataType.E_BOARD_DATA_SET_SKILL_BUFF, foreachObject);
			}
		}
	}

	/// <summary>
	/// Stacking variant of AddSkillStat without the link redirect or board prefabs. A same-template
	/// stat with a cooldown only has its cooldown refreshed. Otherwise the filed stat takes the new
	/// rest time and merges the new stat data through OverlapData, and the new stat is appended
	/// only when no same-template stat exists.
	/// </summary>
	public void OverLapCalcSkillStat(BaseObject baseObject, SkillStat _newOverlapSkillStat) {
		List<SkillStat> statList = GetSkillStat(baseObject);
		if (statList == null) {
			statList = new List<SkillStat>();
			m_dicObjectSkillStat.Add(baseObject, statList);
		}

		SkillStat tempSkillStat = null;
		bool SameStat = false;
		for (int i = 0; i < statList.Count; i++) {

			tempSkillStat = statList[i];

			if (tempSkillStat == null) { 
				continue;
			}
			if (tempSkillStat.Template.TEMPLATE_INDEX == _newOverlapSkillStat.Template.TEMPLATE_INDEX) {
				if (tempSkillStat.StatCooltime > 0f) {
					tempSkillStat.StatCooltime = _newOverlapSkillStat.StatCooltime;
					return;
				} else {
					statList[i].SetRestTime(_newOverlapSkillStat.RestTime);
					statList[i].OverlapData(_newOverlapSkillStat.StatData);
					SameStat = true;
				}
				break;
			}
		}

		// Unlike the cooldown branch, both the merge and the append paths go on to the factor
		// event and the board refresh.
		if(!SameStat) {
			statList.Add(_newOverlapSkillStat);
		}

		if (baseObject != null) {
			baseObject.Parent.ThrowObject(eThrowEventType.E_THROW_EVENT_TYPE_CHANGE_FACTOR);
			stGetCustomData foreachObject = new stGetCustomData();
			foreachObject.Temp_Object1 = statList;
			BaseManager<BoardManager>.Instance.SetBoardData(baseObject, eBoardDataType.E_BOARD_DATA_SET_SKILL_BUFF, foreachObject);
		}
	}

	/// <summary>
	/// Keeps one condition skill per SkillDataIndex on an object: an older entry with that index is
	/// replaced by a new wrapper for the given instance.
	/// </summary>
	public void AddConditionSkill(BaseObject baseObject, SkillInstance instanceSkill) {
		if (baseObject == null || instanceSkill == null) {
			return;
		}
		SkillConditionSkill newData = new SkillConditionSkill();
		newData.skillInstance = instanceSkill;
		List<SkillConditionSkill> conditionList = GetSkillConditionSkill(baseObject);
		if (conditionList == null) {
			conditionList = new List<SkillConditionSkill>();
			m_dicObjectConditionSkill.Add(baseObject, conditionList);
		}
		// Removing inside the foreach is safe only because the loop breaks right after, before the
		// enumerator moves again.
		foreach (SkillConditionSkill item in conditionList) {
			if (item.skillInstance.SkillDataIndex == newData.skillInstance.SkillDataIndex) {
				conditionList.Remove(item);
				break;
			}
		}
		conditionList.Add(newData);
	}

	/// <summary>
	/// Each registered condition skill checks the triggering event and returns the templates to
	/// fire, or null to skip. Enemy-DEST templates hit targetObject and the rest hit selfObject.
	/// CreateSkill gets end-skill and force set, which bypasses the combo-count gate, and the
	/// data's stat cooldown is passed along.
	/// </summary>
	private void _RunConditionSkill(List<SkillConditionSkill> conditionSkillList, GameCharacter selfObject, GameCharacter targetObject, eConditionSkillCheckData CheckData, SkillInstance skill_instance, Skill_TemplateData skillTemplateData, bool bLinkCheck = false) {
		if (conditionSkillList == null) {
			return;
		}
		for (int i = 0; i < conditionSkillList.Count; i++) {
			SkillConditionSkill item = conditionSkillList[i];
			List<SkillConditionSkill.stConditionData> dataList = item.IsConditionSkill(selfObject, targetObject, CheckData, skill_instance, skillTemplateData, bLinkCheck);
			if (dataList == null) {
				continue;
			}

			for (int j = 0; j < dataList.Count; j++) {
				SkillConditionSkill.stConditionData data = dataList[j];
				GameCharacter castTarget = null;
				eSkillTemplateDestType destType = (eSkillTemplateDestType)data.TemplateNode.GetInteger(eSkillTemplateProperty.DEST);
				// selfObject is the character that triggered the check even for linked characters'
				// lists, so linked conditions act as if fired by the trigger character.
				if (destType == eSkillTemplateDestType.E_DEST_TYPE_ENEMY) {
					castTarget = targetObject;
				} else {
					castTarget = selfObject;
				}
				// The condition instance takes the trigger's origin, so its objects spawn where
				// the triggering skill was placed.
				item.skillInstance.OriginalPosition = skill_instance.OriginalPosition;
				item.skillInstance.RunOwner = selfObject;
				item.skillInstance.ApplyState = data.nApplyState;

				// RunOwner and ApplyState hold only for this create and are reset right after.
				CreateSkill(eSkillComboType.CONDITION, item.skillInstance, data.nTemplateID, castTarget, true, true, data.fCoolTime);
				item.skillInstance.RunOwner = null;
				item.skillInstance.ApplyState = 0;
			}
		}
	}

	/// <summary>
	/// Runs selfObject's own condition skills, then those of each non-null linked character with
	/// the link check on. When selfObject has no condition list the method returns before the
	/// linked characters are checked.
	/// </summary>
	public void RunConditionSkill(GameCharacter selfObject, GameCharacter targetObject, eConditionSkillCheckData CheckData, SkillInstance skill_instance, Skill_TemplateData skillTemplateData, BaseObject[] arrSubCharacters) {
		List<SkillConditionSkill> conditionSkillList = GetSkillConditionSkill(selfObject);
		if (conditionSkillList == null) {
			return;
		}

		#region Self Object
		_RunConditionSkill(conditionSkillList, selfObject, targetObject, CheckData, skill_instance, skillTemplateData);
		#endregion Self Object


		#region Link Object
		// A linked character without a list passes null, which _RunConditionSkill ignores.
		if (arrSubCharacters != null) {
			for (int i = 0; i < arrSubCharacters.Length; i++) {
				if (arrSubCharacters[i] == null) { continue; }
				conditionSkillList = GetSkillConditionSkill(arrSubCharacters[i]);
				_RunConditionSkill(conditionSkillList, selfObject, targetObject, CheckData, skill_instance, skillTemplateData, true);
			}
		}
		#endregion Link Object
	}

	/// <summary>
	/// Returns the first non-zero ApplyState in list order, or 0 when the object has no stats or
	/// none carries a state.
	/// </summary>
	public int GetSkillStatState(BaseObject baseObject) {
		List<SkillStat> listStat = GetSkillStat(baseObject);
		if (listStat == null) {
			return 0;
		}
		for (int i = 0; i < listStat.Count; i++) {
			if (listStat[i].ApplyState != 0) {
				return listStat[i].ApplyState;
			}
		}
		return 0;
	}

	public void ClearSubSkillStat() {
		m_dicObjectSubSkillStat.Clear();
	}
	#endregion SkillStat

	/// <summary>
	/// A null object returns null before the lookup, because Dictionary.TryGetValue throws on a
	/// null key; the same guard is in GetSubSkillStat and GetSkillConditionSkill.
	/// </summary>
	public List<SkillStat> GetSkillStat(BaseObject baseObject) {
		List<SkillStat> outList = null;
		if (baseObject != null) {
			m_dicObjectSkillStat.TryGetValue(baseObject, out outList);
		}
		return outList;
	}
	public List<SkillStat> GetSubSkillStat(BaseObject baseObject) {
		List<SkillStat> outList = null;
		if (baseObject != null) {
			m_dicObjectSubSkillStat.TryGetValue(baseObject, out outList);
		}
		return outList;
	}

	/// <summary>
	/// Returns a new empty list on every call.
	/// </summary>
	public List<SkillConditionSkill> GetSocialConditionSkill() {
		List<SkillConditionSkill> outList = new List<SkillConditionSkill>();
		return outList;
	}
	public List<SkillConditionSkill> GetSkillConditionSkill(BaseObject baseObject) {
		List<SkillConditionSkill> outList = null;
		if (baseObject != null) {
			m_dicObjectConditionSkill.TryGetValue(baseObject, out outList);
		}
		return outList;
	}

	/// <summary>
	/// Builds a throwaway stat from a skill ID to read its calculated totals; the stat is not filed
	/// on any object.
	/// </summary>
	public GrowTemplateData GetSkillStat(int skillId) {
		SkillStat newStat = new SkillStat();
		newStat.InitSkillStat(skillId, eSkillComboType.SKILL_START);
		return newStat.GetCalcData(true);
	}

	/// <summary>
	/// Removes every stat from this skill, using the shared scratch list so the index loop is not
	/// disturbed. No effects are cleared and no events are sent.
	/// </summary>
	public void RemoveSkillStat(BaseObject baseObject, int nSkillDataIndex) {
		List<SkillStat> listStat = GetSkillStat(baseObject);
		if (listStat == null) {
			return;
		}
		SkillStat stat = null;
		for (int i = 0; i < listStat.Count; i++) {
			stat = listStat[i];
			if (stat.SkillDataIndex == nSkillDataIndex) {
				listSkillStatRemoveTemp.Add(stat);
			}
		}
		for (int i = 0; i < listSkillStatRemoveTemp.Count; i++) {
			stat = listSkillStatRemoveTemp[i];
			listStat.Remove(stat);
		}
		listSkillStatRemoveTemp.Clear();
	}

	/// <summary>
	/// Removes every condition entry for this skill index, using a temporary list so the foreach
	/// over the live list stays valid.
	/// </summary>
	public void RemoveConditionSkill(BaseObject baseObject, int nSkillDataIndex) {
		List<SkillConditionSkill> listStat = GetSkillConditionSkill(baseObject);
		if (listStat == null) {
			return;
		}
		List<SkillConditionSkill> removeList = new List<SkillConditionSkill>();
		foreach (SkillConditionSkill item in listStat) {
			if (item.skillInstance.SkillDataIndex == nSkillDataIndex) {
				removeList.Add(item);
			}
		}
		foreach (SkillConditionSkill item in removeList) {
			listStat.Remove(item);
		}
	}

	public void RemoveAllSkillStat(BaseObject baseObject) {
		m_dicObjectSkillStat.Remove(baseObject);
	}
	public void RemoveAllConditionSkill(BaseObject baseObject) {
		m_dicObjectConditionSkill.Remove(baseObject);
	}
	/// <summary>
	/// Removes every live skill owned by the object. Unlike the removal in LateUpdate,
	/// SkillEndSkill is not called. Pooled objects are reset and despawned, and anything not
	/// spawned from the pool is destroyed.
	/// </summary>
	public void RemoveAllTemplateSkill(BaseObject baseObject) {
		SkillBase currentSkill = null;
		for (int i = 0; i < m_listSkill.Count; i++) {
			currentSkill = m_listSkill[i];
			if (currentSkill == null) { continue; }
			if (currentSkill.Owner == baseObject) {
				listTempRemove.Add(currentSkill);
			}
		}

		for (int i = 0; i < listTempRemove.Count; i++) {
			currentSkill = listTempRemove[i];
			if (currentSkill == null) { continue; }
			m_listSkill.Remove(currentSkill);
			SpawnPool spawnPool = _GetSkillSpawnPool();
			if (spawnPool != null && spawnPool.IsSpawned(currentSkill.SelfTransform)) {
				currentSkill.DestroySkill();
				spawnPool.Despawn(currentSkill.SelfTransform, spawnPool.transform);
			} else {
				Destroy(currentSkill.SelfObject);
			}
		}
		listTempRemove.Clear();
	}

	/// <summary>
	/// Returns null until _AddSkill has created the pool and registered this type.
	/// </summary>
	private GameObject _MakeSkillObject(eSkillType skillType, Vector3 position, Quaternion rotate) {

		SpawnPool spawnPool = _GetSkillSpawnPool();
		GameObject origSkill = _GetSkillPrefab(skillType);
		if (spawnPool == null || origSkill == null) {
			return null;
		}
		Transform _transform = spawnPool.Spawn(origSkill);
		GameObject newSkill = _transform.gameObject;
		// After detaching from the pool's transform, the local position and rotation set below are
		// world values.
		_transform.parent = null;
		_transform.localPosition = position;
		_transform.localRotation = rotate;
		_transform.localScale = Vector3.one;

		return newSkill;
	}

	/// <summary>
	/// Adds up the calculated value of every status type over the object's stats that have not
	/// ended. Two stats giving 10 and 5 for the same status give 15. An object with no stats gets
	/// an empty total.
	/// </summary>
	public GrowTemplateData GetCalcSkillStat(BaseObject baseObject) {
		GrowTemplateData total = new GrowTemplateData();
		List<SkillStat> statList = GetSkillStat(baseObject);
		if (statList == null) {
			return total;
		}
		foreach (SkillStat item in statList) {
			if (item.EndStat == true) { continue; }
			GrowTemplateData gt = item.GetCalcData(false);
			float fTotal, fValue;
			// Walks every integer from 0 up to StatusTypeCount, so status types must be numbered
			// contiguously from 0.
			for (int i = 0; i < (int)eGrowStatusType.StatusTypeCount; i++) {
				fTotal = total.GetValue((eGrowStatusType)i);
				fValue = gt.GetValue((eGrowStatusType)i);
				fTotal += fValue;
				total.SetValue((eGrowStatusType)i, fTotal);
			}
		}
		return total;
	}


	/// <summary>
	/// One queued create from CreateSkillFrameEnd: the arguments of CreateSkill without bForce and
	/// stat cooldown.
	/// </summary>
	private struct stAddCreateSkill {
		public eSkillComboType comboType;
		public SkillInstance skill_Instance;
		public int nTemplateSkill;
		public GameCharacter skillTarget;
		public bool bEndSkill;
	}
	List<stAddCreateSkill> m_listAddSkill = new List<stAddCreateSkill>();
	/// <summary>
	/// Queues a create for the end of LateUpdate instead of running it now, so it cannot change
	/// m_listSkill while skills are being updated.
	/// </summary>
	public void CreateSkillFrameEnd(
		eSkillComboType comboType,
		SkillInstance skill_Instance,
		int nTemplateSkill,
		GameCharacter skillTarget = null,
		bool bEndSkill = false) {
		stAddCreateSkill newData = new stAddCreateSkill();
		newData.comboType = comboType;
		newData.skill_Instance = skill_Instance;
		newData.nTemplateSkill = nTemplateSkill;
		newData.skillTarget = skillTarget;
		newData.bEndSkill = bEndSkill;
		m_listAddSkill.Add(newData);
	}

	/// <summary>
	/// Resolves the template number first through the instance, then through the global template
	/// table. An unknown template ends the call without creating anything.
	/// </summary>
	public void CreateSkill(
		eSkillComboType comboType,
		SkillInstance skill_Instance,
		int nTemplateSkill,
		GameCharacter skillTarget = null,
		bool bEndSkill = false,
		bool bForce = false,
		float fStatCooltime = 0f
        ) {
		Skill_TemplateData nodeData = null;
		if (skill_Instance != null) {
			nodeData = skill_Instance.GetSkillTemplate(nTemplateSkill);

			if (nodeData == null) {
				nodeData = GetTemplateData(nTemplateSkill.ToString());
			}
		} else {
			nodeData = GetTemplateData(nTemplateSkill.ToString());
		}

		if (nodeData == null) { return; }
		CreateSkill(comboType, skill_Instance, nodeData, skillTarget, bEndSkill, bForce, fStatCooltime);
	}

	/// <summary>
	/// Only the critical-success term is checked: it holds when the damage was critical. Any other
	/// term type returns false.
	/// </summary>
	public bool CheckTermsCondition(int nType, SkillInstance.Terms_Type _TermsTypeInfo) {
		eTerms_Type_Property eType = (eTerms_Type_Property) nType;
		switch (eType) {
		case eTerms_Type_Property.TERMS_TYPE_CRITICAL_SUCCESS:
			if(_TermsTypeInfo.damageInfo.damageTypeCheck == eAttackDamageTypeCheck.CRITICAL) {
				return true;
			}
			break;
		}
		
		return false;
	}

	/// <summary>
	/// Central skill factory. Checks the combo limit, resolves the target, spawns the type's pooled
	/// object at the instance origin or at the owner, and sizes its colliders. It then attaches the
	/// type's component (missiles add one object per launch bone) and copies the call's settings
	/// into each component before Init. Each component joins m_listSkill.
	/// </summary>
	public void CreateSkill(
		eSkillComboType comboType,
		SkillInstance skill_Instance,
		Skill_TemplateData nodeData,
		GameCharacter skillTarget = null,
		bool bEndSkill = false,
		bool bForce = false,
		float fStatCooltime = 0f) {

		// End skills always count as combo 1. Otherwise the template's COMBO is the last combo
		// step that creates it: with COMBO 2, the third press (count 3) creates nothing.
		int nCombo = 1;
		if (bEndSkill == false) {
			nCombo = skill_Instance.GetComboCount(comboType);
			int nComboCheck = nodeData.GetInteger(eSkillTemplateProperty.COMBO);
			if (nCombo > nComboCheck) {
				return;
			}
		}

		eSkillType Type = (eSkillType) nodeData.GetInteger(eSkillTemplateProperty.TYPE);
		eSkillTemplateDestType destType = (eSkillTemplateDestType)nodeData.GetInteger(eSkillTemplateProperty.DEST);
		int nDestType = nodeData.GetInteger(eSkillTemplateProperty.DEST_TYPE);

		m_listCreateSkillTemp.Clear();

		GameCharacter targetObject = skillTarget;
		// Without an explicit target, enemy templates use the owner's current target. Ally
		// templates use the instance's m_Target for target circles and the owner otherwise. Other
		// DEST types keep null.
		if (targetObject == null && destType == eSkillTemplateDestType.E_DEST_TYPE_ENEMY) {
			targetObject = skill_Instance.Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;
		} else if(targetObject == null && destType == eSkillTemplateDestType.E_DEST_TYPE_ALLY) {
			if (nodeData.GetInteger(eSkillTemplateProperty.RANGE_TYPE) == (int)eSkillTemplateRangeType.E_RANGE_TYPE_TARGET_CIRCLE) { //포탑공격 버프 생성시
				targetObject = skill_Instance.m_Target;
			} else {
				targetObject = skill_Instance.Owner;
			}
		}

		// Test mode also falls back to the owner's target for any DEST, and places area skills at
		// that target.
		if (StateManager.GameMode == eGameMode.E_GAME_MODE_TEST) {
			if (targetObject == null) {
				targetObject = skill_Instance.Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;;
			}
			if (Type == eSkillType.E_SKILL_TYPE_AREA || Type == eSkillType.E_SKILL_TYPE_AREA_TARGET) {
				skill_Instance.OriginalPosition = targetObject.SelfTransform.position;
			}
		}

		GameObject newSkill = null;

		// A zero origin means no origin was set, so an origin exactly at world zero is treated as
		// unset. With an origin, the owner is first turned to the flattened OriginalDir so the
		// spawn rotation follows it.
		if (skill_Instance.OriginalPosition != Vector3.zero) {
			Vector3 tempOriginalDirection = skill_Instance.OriginalDir;
			tempOriginalDirection.y = 0;
			if (tempOriginalDirection != Vector3.zero) {
				skill_Instance.Owner.SelfTransform.forward = tempOriginalDirection;
			}
			newSkill = _MakeSkillObject(Type, skill_Instance.OriginalPosition, skill_Instance.Owner.SelfTransform.rotation);
		} else {
			newSkill = _MakeSkillObject(Type, skill_Instance.Owner.SelfTransform.position, skill_Instance.Owner.SelfTransform.rotation);
		}
		if (newSkill == null) {
			return;
		}

		_SetRange(newSkill, nodeData, skill_Instance, targetObject);
		
		// Each type fetches its own SkillBase component; a missing component adds null, which the
		// loop at the end skips.
		switch (Type) {
		case eSkillType.E_SKILL_TYPE_NORMAL: {
				SkillNormal _sp = newSkill.GetComponent<SkillNormal>();
				m_listCreateSkillTemp.Add(_sp);
			} break;
		case eSkillType.E_SKILL_TYPE_NORMAL_TARGET: {
				SkillNormalTarget _sp = newSkill.GetComponent<SkillNormalTarget>();
				if (_sp != null) {
					_sp.Target = targetObject;
				}
				m_listCreateSkillTemp.Add(_sp);
			} break;
		// Creates one missile per launch bone listed in the EFFECT_MISSILE entries that match this
		// combo. The first matching entry uses the object spawned above, and later entries spawn
		// new ones. Entries on a bone that already has a missile add their effect to that missile.
		case eSkillType.E_SKILL_TYPE_MISSILE: {
				dicMissile.Clear();
				arrayEffectMissile.Clear();
				
				string _key = eSkillClientDataProperty.EFFECT_MISSILE.ToString("F");
				if (skill_Instance.ClientDataSet.HasValue) {
					List<stSkillEffectData?> dataList = new List<stSkillEffectData?>();
					if (skill_Instance.ClientDataSet.Value.GetSkillEffectList(_key, ref dataList)) {
						for (int i = 0; i < dataList.Count; i++) {
							stSkillEffectData? nodeEffectData = dataList[i];
							if (!nodeEffectData.HasValue) {
								continue;
							}
							stSkillEffectData effectData;
							BaseManager<SkillManager>.Instance.FindBoneTrans(nodeEffectData.Value, skill_Instance.Owner, out effectData);
							int nComboType = effectData.nComboType;
							// A combo type of -1 and a combo number of 0 match any combo; other
							// values must equal the current combo type and count.
							if (nComboType != -1) {
								if (nComboType != (int)comboType) {
									continue;
								}
							}
							
							int nEffectCombo = effectData.nCombo;
							if (nEffectCombo != 0) {
								if (nEffectCombo != skill_Instance.GetComboCount(comboType)) {
									continue;
								}
							}
							int nDirMode = effectData.nDirMode;
							
							
							// effectData.BoneTransform was filled by FindBoneTrans from the
							// owner's bones, or from the camera's children when the owner has no
							// such bone.
							Transform parentBone = effectData.BoneTransform;
							if (parentBone) {
								if (!dicMissile.ContainsKey(parentBone)) {

									if (newSkill == null) {
										newSkill = _MakeSkillObject(Type, skill_Instance.Owner.SelfTransform.position, skill_Instance.Owner.SelfTransform.rotation);
										_SetRange(newSkill, nodeData, skill_Instance, targetObject);
									}
									// The offset is measured along the bone's own axes: (0.5, 0,
									// 1) puts the missile half a unit to the bone's right and one
									// unit ahead of it.
									Vector3 offset = Vector3.zero;
									offset += parentBone.transform.right * effectData.offset.x;
									offset += parentBone.transform.up * effectData.offset.y;
									offset += parentBone.transform.forward * effectData.offset.z;
									newSkill.transform.position = parentBone.transform.position + offset;

									dicMissile.Add(parentBone, newSkill);

									// Direction mode 1 sets only the mode. Mode 2 also aims the
									// missile along the bone's forward. Other modes change nothing
									// here.
									if (nDirMode == 1) {
										SkillMissile nodeMissile = newSkill.GetComponent<SkillMissile>();
										if (nodeMissile != null) {
											nodeMissile.DirMode = nDirMode;
										}
									} else if (nDirMode == 2) {
										SkillMissile nodeMissile = newSkill.GetComponent<SkillMissile>();
										if (nodeMissile != null) {
											nodeMissile.Dir = parentBone.transform.forward;
											nodeMissile.DirMode = nDirMode;
										}
									}
								} else {
									// A second entry on the same bone reuses that bone's missile,
									// so its effect is added to the same object.
									dicMissile.TryGetValue(parentBone, out newSkill);
								}
							} else {
								if (newSkill == null) {
									newSkill = _MakeSkillObject(Type, skill_Instance.Owner.SelfTransform.position, skill_Instance.Owner.SelfTransform.rotation);
									_SetRange(newSkill, nodeData, skill_Instance, targetObject);
								}
								Vector3 offset = Vector3.zero;
								offset += newSkill.transform.right * effectData.offset.x;
								offset += newSkill.transform.up * effectData.offset.y;
								offset += newSkill.transform.forward * effectData.offset.z;
								newSkill.transform.position += offset;
								dicMissile.Add(newSkill.transform, newSkill);
							}
							SkillMissile _sp = newSkill.GetComponent<SkillMissile>();
							if (_sp == null) {
								continue;
							}
							
							stSkillEffectData newSkillEffectData = effectData;
							newSkillEffectData.BoneTransform = newSkill.transform;
							newSkillEffectData.adjustScale = true;
							newSkillEffectData.offset = Vector3.zero;
							
							_sp.MakeEffect(newSkillEffectData, null);
							_sp.CURVED_VALUE = effectData.fCurved;
							// Cleared so the next entry spawns a new object, unless it finds its
							// bone's missile in dicMissile.
							newSkill = null;
						}
					}
				}
				// Every missile collected above is registered, including ones whose own component
				// was missing; those are skipped by the null check in the final loop.
				foreach (KeyValuePair<Transform, GameObject> pair in dicMissile) {
					if (pair.Value == null) { continue; }
					SkillMissile _sp = pair.Value.GetComponent<SkillMissile>();
					m_listCreateSkillTemp.Add(_sp);
				} 
			} break;
		// Same per-bone building as the missile case, using a local map. Direction mode and
		// curving are not set here apart from CURVED_VALUE; every missile instead gets the
		// resolved target below.
		case eSkillType.E_SKILL_TYPE_MISSILE_TARGET: {
				Dictionary<Transform, GameObject> dicMissileTarget = new Dictionary<Transform,GameObject>();
				if (skill_Instance.ClientDataSet.HasValue) {
					List<stSkillEffectData?> dataList = new List<stSkillEffectData?>();
					if (skill_Instance.ClientDataSet.Value.GetSkillEffectList(eSkillClientDataProperty.EFFECT_MISSILE, ref dataList)) {
						for (int i = 0; i < dataList.Count; i++) {
							stSkillEffectData? nodeEffectData = dataList[i];
							
							if (!nodeEffectData.HasValue) { continue; }
							stSkillEffectData effectData;
							BaseManager<SkillManager>.Instance.FindBoneTrans(nodeEffectData.Value, skill_Instance.Owner, out effectData);

							int nComboType = effectData.nComboType;
							if (nComboType != -1) {
								if (nComboType != (int)comboType) {
									continue;
								}
							}

							int nEffectCombo = effectData.nCombo;
							if (nEffectCombo != 0) {
								if (nEffectCombo != skill_Instance.GetComboCount(comboType)) {
									continue;
								}
							}
							

							Transform parentBone = effectData.BoneTransform;
							if (parentBone) {
								if (!dicMissileTarget.ContainsKey(parentBone)) {
									if (newSkill == null) {
										newSkill = _MakeSkillObject(Type, skill_Instance.Owner.SelfTransform.position, skill_Instance.Owner.SelfTransform.rotation);
										_SetRange(newSkill, nodeData, skill_Instance, targetObject);
									}

									Vector3 offset = Vector3.zero;
									offset += parentBone.transform.right * effectData.offset.x;
									offset += parentBone.transform.up * effectData.offset.y;
									offset += parentBone.transform.forward * effectData.offset.z;
									newSkill.transform.position = parentBone.transform.position + offset;
									dicMissileTarget.Add(parentBone, newSkill);
								} else {
									dicMissileTarget.TryGetValue(parentBone, out newSkill);
								}
							} else {
								if (newSkill == null) {
									newSkill = _MakeSkillObject(Type, skill_Instance.Owner.SelfTransform.position, skill_Instance.Owner.SelfTransform.rotation);
									_SetRange(newSkill, nodeData, skill_Instance, targetObject);
								}
								// Without a bone the missile is keyed by its own transform, so it
								// gets the target and is launched like the others.
								dicMissileTarget.Add(newSkill.transform, newSkill);
							}

							SkillMissileTarget _sp = newSkill.GetComponent<SkillMissileTarget>();
							if (_sp == null) {
								continue;
							}

							stSkillEffectData newSkillEffectData = effectData;
							newSkillEffectData.BoneTransform = newSkill.transform;
							newSkillEffectData.adjustScale = true;
							newSkillEffectData.offset = Vector3.zero;
							
							_sp.MakeEffect(newSkillEffectData, null);
							_sp.CURVED_VALUE = effectData.fCurved;
							
							newSkill = null;
						}
					}
				}
				// All target missiles share the resolved target of this create.
				foreach (KeyValuePair<Transform, GameObject> pair in dicMissileTarget) {
					if (pair.Value == null) { continue; }
					SkillMissileTarget _sp = pair.Value.GetComponent<SkillMissileTarget>();
					if (_sp != null) {
						_sp.Target = targetObject;
					}
					m_listCreateSkillTemp.Add(_sp);
				}
			} break;
		case eSkillType.E_SKILL_TYPE_AREA: {
				SkillArea _sp = newSkill.GetComponent<SkillArea>();
				m_listCreateSkillTemp.Add(_sp);
			} break;
		case eSkillType.E_SKILL_TYPE_AREA_TARGET: {
				SkillAreaTarget _sp = newSkill.GetComponent<SkillAreaTarget>();
				if (_sp != null) {
					_sp.Target = targetObject;
				}
				m_listCreateSkillTemp.Add(_sp);
			} break;
		case eSkillType.E_SKILL_TYPE_ALONE_BUFF: {
				SkillAloneBuff _sp = newSkill.GetComponent<SkillAloneBuff>();
				if (_sp != null) {
					_sp.Target = targetObject;
					_sp.ComboType = comboType;
				}
				m_listCreateSkillTemp.Add(_sp);
			} break;
		case eSkillType.E_SKILL_TYPE_PARTY_BUFF: {
				SkillPartyBuff _sp = newSkill.GetComponent<SkillPartyBuff>();
				if (_sp != null) {
					_sp.ComboType = comboType;
					_sp.Target = targetObject;
				}
				m_listCreateSkillTemp.Add(_sp);
			} break;
		case eSkillType.E_SKILL_TYPE_SPAWN: {
				SkillSpawn _sp = newSkill.GetComponent<SkillSpawn>();
				m_listCreateSkillTemp.Add(_sp);
			} break;
		case eSkillType.E_SKILL_TYPE_MOVE_AREA: {
				SkillMoveArea _sp = newSkill.GetComponent<SkillMoveArea>();
				m_listCreateSkillTemp.Add(_sp);
			} break;
		case eSkillType.E_SKILL_TYPE_BARRIER: {
				SkillBarrier _sp = newSkill.GetComponent<SkillBarrier>();
				m_listCreateSkillTemp.Add(_sp);
			} break;
		}

		// Each component gets the template, owner, instance, end flag, DEST, combo type and
		// number, force flag and stat cooldown before Init, so Init can read them.
		foreach (SkillBase sp in m_listCreateSkillTemp) {
			if (sp != null) {
				sp.Template = nodeData;
				sp.Owner = skill_Instance.Owner;
				sp.Skill_Instance = skill_Instance;
				sp.EndSkillType = bEndSkill;
				sp.DestType = destType;
				sp.ComboType = comboType;
				sp.ComboNumber = nCombo;
				sp.ForceSkill = bForce;
				sp.StatCooltime = fStatCooltime;
				sp.Init();
				m_listSkill.Add(sp);
				// Tells the LateUpdate loop, when this create ran from inside it, to stop updating
				// for the rest of the frame.
				m_bRestartSkillUpdate = true;
			}
		}
		m_listCreateSkillTemp.Clear();
	}

	#region Skill Manager Private

	private GameObject _GetSkillPrefab(eSkillType skillType) {
		GameObject resultPrefab = null;
		m_DicSkillDummyObject.TryGetValue(skillType, out resultPrefab);
		return resultPrefab;
	}
	private SpawnPool _GetSkillSpawnPool() {
		return m_SkillSpawnPool;
	}
	/// <summary>
	/// Registers one skill type in the shared pool. The pool is named SKILL_TYPE, is created on the
	/// first call, kept across scenes and added to CLEAN_TARGET. A prefab that fails to load leaves
	/// the type unregistered.
	/// </summary>
	private void _AddSkill(eSkillType skillType, string strPrefab, int nCount) {
		GameObject dummyObject = DataLoader.Load<GameObject>(strPrefab);
		if (dummyObject) {
			if (m_SkillSpawnPool == null) {
				m_SkillSpawnPool = PoolManager.Pools.Create("SKILL_TYPE");
				m_SkillSpawnPool.dontDestroyOnLoad = true;
				CLEAN_TARGET.Add(m_SkillSpawnPool.gameObject);
			}
			
			// One instance is preloaded and at most nCount are allowed. With limitFIFO on, a spawn
			// past the limit recycles the oldest instance.
			PrefabPool _sPrefabPool = new PrefabPool(dummyObject.transform);
			_sPrefabPool.preloadAmount = 1;
			_sPrefabPool.limitInstances = true;
			_sPrefabPool.limitAmount = nCount;
			_sPrefabPool.limitFIFO = true;
			
			m_SkillSpawnPool.CreatePrefabPool(_sPrefabPool);

			m_DicSkillDummyObject.Add(skillType, dummyObject);
		}
	}

	private void _DetachPrefab(SkillInstance instance, eSkillState skillState) {
		if (instance == null) {
			return;
		}
		instance.DestroyAttachPrefabs(skillState);
	}

	/// <summary>
	/// Attaches the client-data effects for a skill state to the owner's bones through the owner's
	/// HaObject. A state without an effect key, an instance without client data, or an effect
	/// without a resolved bone attaches nothing.
	/// </summary>
	private void _AttachPrefab(SkillInstance instance, eSkillState skillState, eSkillComboType comboType) {
		if (instance == null) {
			return;
		}
		string _key = _GetSkillKeyName(skillState);
		if (_key == null) {
			return;
		}
		if (!instance.ClientDataSet.HasValue) { return; }

		List<stSkillEffectData?> effectList = new List<stSkillEffectData?>();
		if (!instance.ClientDataSet.Value.GetSkillEffectList(_key, ref effectList)) {
			return;
		}
		for (int i = 0; i < effectList.Count; i++) {
			stSkillEffectData? nodeEffectData = effectList[i];
			if (!nodeEffectData.HasValue) {
				continue;
			}
			stSkillEffectData effectData;
			BaseManager<SkillManager>.Instance.FindBoneTrans(nodeEffectData.Value, instance.Owner, out effectData);
			int nComboType = effectData.nComboType;
			if (nComboType != -1) {
				if (nComboType != (int)comboType) {
					continue;
				}
			}
			// The combo-number filter applies only in the COMBO state; begin and end effects match
			// any combo count.
			if (skillState == eSkillState.E_SKILL_STATE_COMBO) {
				int nCombo = effectData.nCombo;
				if (nCombo != 0) {
					if (nCombo != instance.GetComboCount(comboType)) {
						continue;
					}
				}
			}
			// Unity's bool conversion also rejects destroyed owners and parents, not only null
			// references.
			if (instance.Owner && instance.Owner.Parent) {
				Transform parentBone = effectData.BoneTransform;
				if (parentBone) {
					HaObject haObject = instance.Owner.Parent as HaObject;
					if (haObject != null) {
						haObject.MakeSkillEffect(instance, effectData.strEffectName, parentBone, effectData.bWorld, effectData.offset, effectData.scale, comboType);
					}
				}
			}
		}

	}
	/// <summary>
	/// Maps BEGIN, COMBO and END to the EFFECT_START, EFFECT_COMBO and EFFECT_END client-data keys;
	/// any other state gets null.
	/// </summary>
	private string _GetSkillKeyName(eSkillState skillState) {
		string strResult = null;
		switch (skillState) {
			case eSkillState.E_SKILL_STATE_BEGIN: {
					strResult = eSkillClientDataProperty.EFFECT_START.ToString();
				} break;
			case eSkillState.E_SKILL_STATE_COMBO: {
					strResult = eSkillClientDataProperty.EFFECT_COMBO.ToString();
				} break;
			case eSkillState.E_SKILL_STATE_END: {
					strResult = eSkillClientDataProperty.EFFECT_END.ToString();
				} break;
		}
		return strResult;
	}

	#endregion
	#region skill stat

	public string GetSkillStatName(eGrowStatusType skillStats) {
		string strResult = BaseManager<StringTable>.Instance.GetString(skillStats.ToString("F"));
		return strResult;
	}

	public SimpleJSON.JSONNode GetConditionGroup(int nGroupID) {
		return m_SkillConditionData.GetMainNode(nGroupID.ToString());
	}

	/// <summary>
	/// Sizes the skill object's hit colliders from the template. The object is pushed RANGE_DATA_3
	/// ahead and both colliders are turned off, then exactly one is enabled for the range type. The
	/// object must carry both a BoxCollider and a SphereCollider, since both are used without a
	/// null check.
	/// </summary>
	private void _SetRange(GameObject skillObject, Skill_TemplateData nodeData, SkillInstance skillInstance, BaseObject Target) {
		if (skillObject == null || skillInstance == null) {
			return;
		}
		BoxCollider _boxCollider = skillObject.GetComponent<BoxCollider>();
		SphereCollider _sphereCollider = skillObject.GetComponent<SphereCollider>();

		eSkillTemplateRangeType nRangeType = (eSkillTemplateRangeType) nodeData.GetInteger(eSkillTemplateProperty.RANGE_TYPE);
		float fRangeData_1 = nodeData.GetFloat(eSkillTemplateProperty.RANGE_DATA_1);
		float fRangeData_2 = nodeData.GetFloat(eSkillTemplateProperty.RANGE_DATA_2);
		float fRangeData_3 = nodeData.GetFloat(eSkillTemplateProperty.RANGE_DATA_3);
		int nTemplateType = nodeData.GetInteger(eSkillTemplateProperty.TYPE);

		// RANGE_DATA_2 serves two purposes: it is the angle given to SkillBase and the rectangle
		// length used below.
		skillObject.transform.localPosition += skillObject.transform.forward * fRangeData_3;
		_boxCollider.enabled = false;
		_sphereCollider.enabled = false;
		SkillBase skillBase = skillObject.GetComponent<SkillBase>();
		if (skillBase != null) {
			skillBase.RangeType = nRangeType;
			skillBase.Angle = fRangeData_2;
		}

		// An unlisted range type leaves both colliders off.
		switch (nRangeType) {
		case eSkillTemplateRangeType.E_RANGE_TYPE_NONE: {
			_sphereCollider.enabled = true;
			_sphereCollider.radius = 0.5f;
		} break;
		case eSkillTemplateRangeType.E_RANGE_TYPE_SELF_CIRCLE: {
			_sphereCollider.enabled = true;
			_sphereCollider.radius = fRangeData_1;
		} break;

		case eSkillTemplateRangeType.E_RANGE_TYPE_TARGET_CIRCLE: {
			_sphereCollider.enabled = true;
			_sphereCollider.radius = fRangeData_1;
		} break;
		// The box starts at the object and reaches forward. RANGE_DATA_1 2 and RANGE_DATA_2 6 give
		// size (2, 1, 6) centred at (0, 0, 3). Template type 14 instead gets a 5-unit-tall box
		// raised 2.5.
		case eSkillTemplateRangeType.E_RANGE_TYPE_RECTANGLE: {
			_boxCollider.enabled = true;
			if (nTemplateType == 14) {
				_boxCollider.size = new Vector3(fRangeData_1, 5f, fRangeData_2);
				_boxCollider.center = new Vector3(0, 2.5f, fRangeData_2 / 2f);
			} else {
				_boxCollider.size = new Vector3(fRangeData_1, 1f, fRangeData_2);
				_boxCollider.center = new Vector3(0, 0, fRangeData_2 / 2f);
			}

		} break;
		case eSkillTemplateRangeType.E_RANGE_TYPE_SELF_RECTANGLE: {
			_boxCollider.enabled = true;
			if (nTemplateType == 14) {
				_boxCollider.size = new Vector3(fRangeData_1, 5f, fRangeData_2);
				_boxCollider.center = new Vector3(0, 2.5f, fRangeData_2 / 2f);
			} else {
				_boxCollider.size = new Vector3(fRangeData_1, 1f, fRangeData_2);
				_boxCollider.center = new Vector3(0, 0, fRangeData_2 / 2f);
			}
			
		} break;
		// The length is the owner-to-target distance, so a target 8 units away gives a box 8 long
		// centred 4 ahead. Without a target the length is 0.1.
		case eSkillTemplateRangeType.E_RANGE_TYPE_AUTO_RECTANGLE: {
			float checkRange = 0.1f;
			if (Target != null) {
				checkRange = (skillInstance.Owner.SelfTransform.position - Target.SelfTransform.position).magnitude;
			}
			_boxCollider.enabled = true;
			if (nTemplateType == 14) {
				_boxCollider.size = new Vector3(fRangeData_1, 5f, checkRange);
				_boxCollider.center = new Vector3(0, 2.5f, checkRange / 2f);
			} else {
				_boxCollider.size = new Vector3(fRangeData_1, 1f, checkRange);
				_boxCollider.center = new Vector3(0, 0, checkRange / 2f);
			}
			
		} break;
		}
	}

	//Skill Ability
	public bool GetAbilityData(int nIndex, ref eGrowStatusType statusType, ref float fValue) {
		// Returns false only when the ability row is missing.
		SimpleJSON.JSONNode node = m_SkillAbilityData.GetDataSet(nIndex, false);
		if (node == null) {
			return false;
		}
		string strType = JSONDataStruct.GetDataString(node, eSkillAbilityProperty.TYPE.ToString("F"));
		// Enum.Parse ignores case here. When TYPE is not a known status name, statusType and
		// fValue keep the caller's values and the method still returns true.
		try {
			statusType = (eGrowStatusType) Enum.Parse(typeof(eGrowStatusType), strType, true);
			fValue = JSONDataStruct.GetDataFloat(node, eSkillAbilityProperty.VALUE.ToString("F"));
		} catch (Exception) {
			
		}
		return true;
	}
	public SimpleJSON.JSONNode GetAbilityJSON(int nIndex) {
		SimpleJSON.JSONNode node = m_SkillAbilityData.GetDataSet(nIndex, false);
		if (node == null) {
			return null;
		}
		return node;
	}
	#endregion
	public bool IsSkillUpdate() {

		if (m_listSkill.Count != 0) {
			return true;
		}
		return false;
	}

	public void ClearSkill() {
		foreach (SkillBase item in m_listSkill) {
			if (item == null) {
				continue;
			}
			DestroyObject(item.SelfObject);
		}
		m_listSkill.Clear();
	}

	public void ClearSkillStat() {

	}

	#region Instance Skill ETC
	/// <summary>
	/// 인스턴스 스킬과 스킬 템플릿으로 스탯을 만든다
	/// </summary>
	/// <param name="skillInstance"></param>
	/// <param name="skillTemplate"></param>
	/// <param name="nSkillLevel"></param>
	/// <returns></returns>
	public GrowTemplateData GetInstanceSkillAbility(SkillInstance skillInstance, Skill_TemplateData skillTemplate, int nSkillLevel = -1) {
		// Base abilities come from the template's ABILITY list of index strings, each parsed with
		// Int32.Parse and summed with AddValue. A LEVEL_UP_TABLE enhance value is written with
		// SetValue rather than AddValue. A null template returns an empty set.
		GrowTemplateData newData = new GrowTemplateData();
		
		if (skillTemplate != null) {
			List<string> abilityList = skillTemplate.GetListString(eSkillTemplateProperty.ABILITY);
			foreach (string item in abilityList) {
				int nIndex = Int32.Parse(item);
				eGrowStatusType statusType = eGrowStatusType.StatusTypeCount;
				float fValue = 0f;
				if (GetAbilityData(nIndex, ref statusType, ref fValue)) {
					newData.AddValue(statusType, fValue);
				}
			}
		}
		// Level 0 or below, such as the default -1, makes GetLerpValue return 0 with the status
		// type left at StatusTypeCount.
		string EnhanceType = skillTemplate != null ? skillTemplate.GetString(eSkillTemplateProperty.LEVEL_UP_TABLE) : null;
		if (!string.IsNullOrEmpty(EnhanceType)) {
			SkillEnhanceSkillTemplate enhanceTemplate = BaseManager<SkillEnhanceManager>.Instance.GetEnhanceTemplate(EnhanceType);

			if (enhanceTemplate != null) {
				SkillEnhanceSkillTemplate.stEnhanceSkillTemplate stData = enhanceTemplate.GetEnhance();
				eGrowStatusType outStatusType;
				float fValue = GetLerpValue(stData, nSkillLevel, out outStatusType);
				newData.SetValue(outStatusType, fValue);
			}
		}
		return newData;
	}
	/// <summary>
	/// Merges the abilities of several templates, counting each ability index once across all of
	/// them.
	/// </summary>
	public GrowTemplateData GetInstanceSkillAbility(List<Skill_TemplateData> skillTemplate_List, int nSkillLevel = -1) {
		List<int> abilityAddList = new List<int>();
		GrowTemplateData newData = new GrowTemplateData();
		if (skillTemplate_List == null || skillTemplate_List.Count == 0) { return newData; }

		foreach (Skill_TemplateData templateItem in skillTemplate_List) {
			if (templateItem != null) {
				List<string> abilityList = templateItem.GetListString(eSkillTemplateProperty.ABILITY);
				foreach (string item in abilityList) {
					int nIndex = Int32.Parse(item);
					// Skipping repeated indices means two templates that share an ability add its
					// value once.
					if (abilityAddList.Contains(nIndex)) { continue; }
					abilityAddList.Add(nIndex);
					eGrowStatusType statusType = eGrowStatusType.StatusTypeCount;
					float fValue = 0f;
					if (GetAbilityData(nIndex, ref statusType, ref fValue)) {
						newData.AddValue(statusType, fValue);
					}
					// The enhance lookup sits inside the ability loop, so it runs again for each
					// new ability index of the template and writes the same value each time.
					string EnhanceType = templateItem.GetString(eSkillTemplateProperty.LEVEL_UP_TABLE);
					if (!string.IsNullOrEmpty(EnhanceType)) {
						SkillEnhanceSkillTemplate enhanceTemplate = BaseManager<SkillEnhanceManager>.Instance.GetEnhanceTemplate(EnhanceType);

						if (enhanceTemplate != null) {
							SkillEnhanceSkillTemplate.stEnhanceSkillTemplate stData = enhanceTemplate.GetEnhance();

							eGrowStatusType outStatusType;
							float fEnhanceValue = GetLerpValue(stData, nSkillLevel, out outStatusType);
							newData.SetValue(outStatusType, fEnhanceValue);
						}
					}
				}
			}
		}
		return newData;
	}
	/// <summary>
	/// Lerp Data
	/// </summary>
	/// <param name="stEnhance"></param>
	/// <param name="nSkillLvl"></param>
	/// <param name="statusType"></param>
	/// <returns></returns>
	private float GetLerpValue(SkillEnhanceSkillTemplate.stEnhanceSkillTemplate stEnhance, int nSkillLvl, out eGrowStatusType statusType) {
		// Interpolates linearly between the min and max ability values of an enhance entry by
		// skill level. Both rows must exist and share one status type, otherwise 0 is returned.
		// Min 10, max 50 and max level 5 give 10 at level 1, 30 at level 3 and 50 at level 5.
		eGrowStatusType MinStatusType = eGrowStatusType.StatusTypeCount;
		eGrowStatusType MaxStatusType = eGrowStatusType.StatusTypeCount;
		statusType = eGrowStatusType.StatusTypeCount;
		float fMin = 0f;
		float fMax = 0f;

		if (nSkillLvl <= 0) {
            return 0f;
        }

		if (!GetAbilityData(stEnhance.nMin_Ability, ref MinStatusType, ref fMin)) {
			return 0f;
		}

		if (!GetAbilityData(stEnhance.nMax_Ability, ref MaxStatusType, ref fMax)) {
			return 0f;
		}
		if (MinStatusType != MaxStatusType) {
			return 0f;
		}
        // A max level of 1 would divide by zero below, so it is treated as 2.
        int nMaxLevel = stEnhance.nMaxLevel;
        if (nMaxLevel == 1)
        {
            nMaxLevel = 2;
        }
        // The factor is not clamped above 1: level 7 with max level 5 gives 1.5, so min 10 and max
        // 50 yield 70.
        float fValue = (nSkillLvl - 1) / ((float)nMaxLevel - 1);

        if (fValue < 0f) {
            return 0f;
        }
		float fResult = fMax - fMin; 
		float fCalc = 0;
		fCalc = fMin + fResult * fValue;
		statusType = MinStatusType;
		return fCalc;
	}
	#endregion
	#region Private Method
	/// <summary>
	/// A string Convert.ToBoolean does not accept, such as "1", gives false.
	/// </summary>
	private static bool ConvertBool(string strValue) {
		bool boolValue = false;
		try {
			boolValue = Convert.ToBoolean(strValue);
		} catch (Exception) {
			
		}
		return boolValue;
	}
	private static float ConvertFloat(string strValue) {
		float floatValue = 0;
		try {
			floatValue = Convert.ToSingle(strValue, System.Globalization.CultureInfo.InvariantCulture);
		} catch (Exception) {

		}
		return floatValue;
	}
	private static int ConvertInt(string strValue) {
		int intValue = 0;
		try {
			intValue = Convert.ToInt32(strValue);
		} catch (Exception) {

		}
		return intValue;
	}
	/// <summary>
	/// Parses an effect string. Sections split on '$' give the world flag, optional offset and
	/// scale, and timing plus the effect fields. The effect fields split on '@' give combo type,
	/// bone, effect name, then optional combo number, direction mode and curve. For example
	/// "true$0%1.5%0$-1@Bone@Fx@2" gives world true, offset (0, 1.5, 0), scale 1, combo type -1,
	/// bone "Bone", effect "Fx" and combo 2.
	/// </summary>
	public static stSkillEffectData? ParseEffect(string strEffectData) {
		if (string.IsNullOrEmpty(strEffectData)) {
			return null;
		}
		bool bWorld = false;
		string[] sections = strEffectData.Split('$');
		string[] vectors = null;
		string[] effectFields = null;
		Vector3 offset = Vector3.zero;
		Vector3 scale = Vector3.one;

		string[] timeFields = null;

		float fIntervalTime = 0;
		float fAddTime = 1;

		// A single section holds only the effect fields; two sections add the world flag, and the
		// effect part may carry '#' timing fields after it.
		if (sections.Length == 1) {
			bWorld = false;
			effectFields = sections[0].Split('@');
		} else if (sections.Length == 2) {
			bWorld = ConvertBool(sections[0]);
			timeFields = sections[1].Split('#');
			effectFields = timeFields[0].Split('@');
		} else if (sections.Length > 2) {
			bWorld = ConvertBool(sections[0]);
			vectors = sections[1].Split('@');
			timeFields = sections[2].Split('#');
			effectFields = timeFields[0].Split('@');
			if (vectors.Length == 1) {
				string[] arrayOffset = vectors[0].Split('%');
				offset = new Vector3(ConvertFloat(arrayOffset[0]), ConvertFloat(arrayOffset[1]), ConvertFloat(arrayOffset[2]));
			} else if (vectors.Length > 1) {
				string[] arrayOffset = vectors[0].Split('%');
				offset = new Vector3(ConvertFloat(arrayOffset[0]), ConvertFloat(arrayOffset[1]), ConvertFloat(arrayOffset[2]));

				string[] arrayScale = vectors[1].Split('%');
				scale = new Vector3(ConvertFloat(arrayScale[0]), ConvertFloat(arrayScale[1]), ConvertFloat(arrayScale[2]));
			}
			if (timeFields != null) {
				if (timeFields.Length > 1) {
					fIntervalTime = ConvertFloat(timeFields[1]);
				}
				if (timeFields.Length > 2) {
					fAddTime = ConvertFloat(timeFields[2]);
				}
			}
		}


		// Fewer than three effect fields, or an effect name of exactly "NULL", mean no effect and
		// give null.
		if (effectFields.Length < 3) {
			return null;
		} else if (effectFields[2].CompareTo("NULL") == 0) {
			return null;
		}
		int nComboType = ConvertInt(effectFields[0]);

		//여러개의 미사일을 발사할 때 개별 과녁 부위를 다르게 지정하기 위해서는 별도로 쓰세요
		int nCombo = 0;
		if (effectFields.Length > 3) {
			nCombo = ConvertInt(effectFields[3]);
		}

		int nDirMode = 0;
		if (effectFields.Length > 4) {
			nDirMode = ConvertInt(effectFields[4]);
		}

		float fCurved = 0f;
		if (effectFields.Length > 5) {
			fCurved = ConvertFloat(effectFields[5]);
		}
		stSkillEffectData newEffectData = new stSkillEffectData() {
			strEffectName = effectFields[2],
			BoneTransName = effectFields[1],
			bWorld = bWorld,
			adjustScale = true,
			offset = offset,
			scale = scale,
			nComboType = nComboType,
			nCombo = nCombo,
			nDirMode = nDirMode,
			fCurved = fCurved
		};
		
		return newEffectData;
	}
	#endregion
	#region Target Infomation
	/// <summary>
	/// Keeps the first info stored for an object; a second add for the same object is ignored.
	/// </summary>
	public void AddHavanaTargetInfo(BaseObject _targetInfo, havanaTargetInfo _InfoData) {
		if (!m_dicHavanaTargetInfo.ContainsKey(_targetInfo)) {
			m_dicHavanaTargetInfo.Add(_targetInfo, _InfoData);
		}
	}

	public bool GetHavanaTargetInfo(BaseObject _targetInfo, out havanaTargetInfo infoData) {
		return m_dicHavanaTargetInfo.TryGetValue(_targetInfo, out infoData);
	}

	public void RemoveTargetInfo(BaseObject _targetInfo) {
		if (m_dicHavanaTargetInfo.ContainsKey(_targetInfo)) {
			m_dicHavanaTargetInfo.Remove(_targetInfo);
		}
	}

	#endregion Target Information
	/// <summary>
	/// The base clean runs first. LOAD_COUNT is raised again here and lowered when the restarted
	/// _AddSkill finishes, so loading is reported as pending until the pool is rebuilt.
	/// </summary>
	protected override void OnCleanManager() {
		base.OnCleanManager();
		// The clean destroyed the skills' pool and settings (CLEAN_TARGET): they are made again, as at the start.
		m_SkillSpawnPool = null;
		m_DicSkillDummyObject.Clear();
		LOAD_COUNT++;
		StartCoroutine(_AddSkill());
	}

	#region Skill Tool Instance Cast
	/// <summary>
	/// Casts a skill immediately. It checks that the caster may act, confirms a pending
	/// registration for swapped characters, picks and faces a target, then shows the area render.
	/// It then sends the caster a move-to-target event, with a destination when the range type
	/// needs one, and starts the skill bubble charging effect.
	/// </summary>
	public void SkillImmediateFire(SkillInstance m_SkillInstance, bool bAuto = false) {
		if (BaseManager<StateManager>.Instance == null || BaseManager<StateManager>.Instance.SetEndSetting) {
			return;
		}
		if (m_SkillInstance == null || !m_SkillInstance.DataSet.HasValue) {
			return;
		}

		GameCharacter HCharacter = m_SkillInstance.Owner;
		if (HCharacter == null) { return; }

		stGetCustomData customData;
		customData = new stGetCustomData();
		customData.Temp_Int1 = (int)eCharacterState.E_CHARACTER_STATE_SILENCE;
		// A silenced caster cannot fire.
		if (HCharacter.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, customData)) {
			return;
		}

		// For swapped characters a refused registration ends the cast: the area render is set to
		// vanish after 0.1 seconds, the skill target is reset and the pending flag cleared.
		if (HCharacter.SwapObject != null) {
			if (!m_SkillInstance.RegisterPending()) {

				if (m_SkillInstance.AREARENDER != null) {
					m_SkillInstance.AREARENDER.SetDeadTime(0.1f);
				}
				HCharacter.Parent.ThrowObject(eThrowEventType.E_THROW_EVENT_TYPE_RESET_SKILLTARGET);
				m_SkillInstance.IsPending = false;
				return;
			}
		}

		HaObject ahObject = HCharacter.Parent as HaObject;
		if (ahObject == null) {
			return;
		}
		GameCharacter SkillTarget = null;
		int nTarget = m_SkillInstance.DataSet.Value.TARGET;
		eSkillDataToggleType toggleType = m_SkillInstance.SkillToggleType;

		// A tutorial target takes priority; the picks below run only when it is null.
		if (BaseManager<BattleTutorialManager>.Instance != null && BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL) {
			SkillTarget = BaseManager<BattleTutorialManager>.Instance.GetTargetCharacter(HCharacter, m_SkillInstance.SkillDataIndex);
		}

		// Tap-tap toggles choose a target only while the caster's HaObject holds no SKILL_TARGET.
		// If one is already held, SkillTarget stays null (outside the tutorial) and the method
		// returns at the null check below.
		if (toggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_ENEMY || toggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_ALLY) {
			if (ahObject != null && ahObject.SKILL_TARGET == null) {
				if (SkillTarget == null) {
					if (nTarget == 4 || nTarget == 5) {
						SkillTarget = BaseManager<CharacterManager>.Instance.GetNearRangeAllyCharacter(HCharacter, 9999f, null);
						if (BaseManager<UserManager>.Instance != null) {
							if (BaseManager<UserManager>.Instance.PlayStageInfo != null) {
								if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null) {
									if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS) {
										SkillTarget = m_SkillInstance.Owner;
									}
								}
							}
						}
					} else if (nTarget == 3) {
						SkillTarget = HCharacter;
					} else {
						SkillTarget = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(HCharacter, 9999f, null);
					}
				}

				if (SkillTarget != null && SkillTarget.SelfTransform != null && HCharacter != null && HCharacter.SelfTransform != null) {
					Vector3 tempDir = SkillTarget.SelfTransform.position - HCharacter.SelfTransform.position;
					tempDir.y = 0f;
					tempDir.Normalize();

					if (tempDir != Vector3.zero) {
						HCharacter.SelfTransform.forward = tempDir;
						m_SkillInstance.OriginalDir = tempDir;
					}
					ahObject.SKILL_TARGET = SkillTarget;
					m_SkillInstance.m_Target = SkillTarget;
				}
			}
		} else {
			// The other toggles always choose: target codes 4 and 5 pick the nearest ally, falling
			// back to the owner, or the owner in world-boss stages. Code 3 picks the caster, and
			// any other code picks the nearest character. The chosen target's position becomes the
			// instance's origin.
			if (SkillTarget == null) {
				if (nTarget == 4 || nTarget == 5) {
					if (BaseManager<CharacterManager>.Instance != null) {
						SkillTarget = BaseManager<CharacterManager>.Instance.GetNearRangeAllyCharacter(HCharacter, 9999f, null);
					}
					if (SkillTarget == null) {
						SkillTarget = m_SkillInstance.Owner;
					}
					if (BaseManager<UserManager>.Instance != null) {
						if (BaseManager<UserManager>.Instance.PlayStageInfo != null) {
							if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null) {
								if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS) {
									SkillTarget = m_SkillInstance.Owner;
								}
							}
						}
					}

					if (SkillTarget != null && SkillTarget.SelfTransform != null && HCharacter != null && HCharacter.SelfTransform != null) {
						Vector3 tempDir = SkillTarget.SelfTransform.position - HCharacter.SelfTransform.position;
						tempDir.y = 0f;
						tempDir.Normalize();
						m_SkillInstance.OriginalDir = tempDir;
						m_SkillInstance.OriginalPosition = SkillTarget.SelfTransform.position;
					}
				} else if (nTarget == 3) {
					SkillTarget = HCharacter;
				} else {
					if (HCharacter != null) {
						if (BaseManager<CharacterManager>.Instance != null) {
							SkillTarget = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(HCharacter, 9999f, null);
						}
					}
				}
			}

			if (SkillTarget != null && SkillTarget.SelfTransform != null && HCharacter != null && HCharacter.SelfTransform != null) {
				Vector3 tempDir = SkillTarget.SelfTransform.position - HCharacter.SelfTransform.position;
				tempDir.y = 0f;
				tempDir.Normalize();

				if (tempDir != Vector3.zero) {
					HCharacter.SelfTransform.forward = tempDir;
					m_SkillInstance.OriginalDir = tempDir;
				}
				m_SkillInstance.OriginalPosition = SkillTarget.SelfTransform.position;
				m_SkillInstance.m_Target = SkillTarget;
			}
		}

		// Without a target nothing is rendered or sent.
		if (SkillTarget == null) {
			return;
		}

		MakeSkillAreaRender(m_SkillInstance, HCharacter);

		// For automatic casts with skill render display off, the area's meshes are hidden but the
		// render object stays so the cast still works.
		if (bAuto) {
			if (BaseManager<OptionManager>.Instance != null) {
				if (BaseManager<OptionManager>.Instance.SKILL_RENDER_ON == false) {
					if (m_SkillInstance.AREARENDER != null) {
						MeshRenderer[] renders = m_SkillInstance.AREARENDER.GetComponentsInChildren<MeshRenderer>();
						if (renders != null) {
							for (int i = 0; i < renders.Length; i++) {
								if (renders[i] == null) { continue; }
								renders[i].enabled = false;
							}
						}
					} else {
						DebugCustom.Log("AI DIE??", DebugColor.aqua);
					}
				}
			}
		}

		Vector3 dir = Vector3.zero;

		// _CheckRangeType places the area for the template's range and returns a destination for
		// the move event. It runs only when a render and a target exist; otherwise the destination
		// stays zero.
		if (m_SkillInstance.AREARENDER != null) {
			if (m_SkillInstance.m_Target != null && HCharacter != null) {
				dir = _CheckRangeType(m_SkillInstance);
				if (m_SkillInstance.AREARENDER.SelfObject != null) {
					m_SkillInstance.AREARENDER.SelfObject.SetActive(true);
				} else {
					DebugCustom.Log("AI DIE22??", DebugColor.aqua);
				}
			}
		} else {
			DebugCustom.Log("AI DIE33??", DebugColor.aqua);
		}

		if (HCharacter != null && HCharacter.Parent != null) {
			// Clearing HasMultiTarget makes the next SocialSkill call choose new multi targets
			// instead of reusing stored ones.
			if (m_SkillInstance.IsMultiTarget) {
				m_SkillInstance.HasMultiTarget = false;
			}
			stGetCustomData moveCustomData = new stGetCustomData();
			#region AI MoveToCircle Data
			// A zero destination is sent as null, so the move event either gets a position or
			// nothing.
			if (dir != Vector3.zero) {
				moveCustomData.Temp_Object1 = m_SkillInstance;
				moveCustomData.Temp_Object2 = dir;
				HCharacter.Parent.ThrowObject(eThrowEventType.E_THROW_EVENT_TYPE_MOVETOSKILLTARGET, moveCustomData);
			} else {
				moveCustomData.Temp_Object1 = m_SkillInstance;
				moveCustomData.Temp_Object2 = null;
				HCharacter.Parent.ThrowObject(eThrowEventType.E_THROW_EVENT_TYPE_MOVETOSKILLTARGET, moveCustomData);
			}
			#endregion AI MoveToCircle Data
		}

		//UseSkill
		if (BaseManager<UIManager>.Instance != null && BaseManager<UIManager>.Instance.GAME_GUI != null) {
			BaseManager<UIManager>.Instance.GAME_GUI.BubbleChargingEffectOn(m_SkillInstance);
		}
	}

	/// <summary>
	/// Places the area render for the template's range type, sets the instance origin and returns a
	/// position for the caster to move to, or zero when no move is needed. The owner is first
	/// turned toward the target on the ground plane.
	/// </summary>
	private Vector3 _CheckRangeType(SkillInstance _instance) {
		if (_instance == null || !_instance.DataSet.HasValue) {
			return Vector3.zero;
		}
		Vector3 returnValue = Vector3.zero;

		Skill_TemplateData nodeData = _instance.GetSkillTemplate();
		// The area starts on the target, facing the owner's forward. The branches below move it.
		_instance.AREARENDER.SelfTransform.position = _instance.m_Target.SelfTransform.position;
		_instance.AREARENDER.SelfTransform.forward = _instance.Owner.SelfTransform.forward;

		if (nodeData == null) {
			return returnValue;
		}
		int nTemplateType = nodeData.GetInteger(eSkillTemplateProperty.TYPE);
		int nTemplateRangeType = nodeData.GetInteger(eSkillTemplateProperty.RANGE_TYPE);
		float fRangeAngle = nodeData.GetFloat(eSkillTemplateProperty.RANGE_DATA_2);

		float fSkillRange = _instance.DataSet.Value.RANGE;
		Vector3 tempDir = _instance.m_Target.SelfTransform.position - _instance.Owner.SelfTransform.position;
		tempDir.y = 0f;
		tempDir.Normalize();
		// When owner and target overlap, the owner keeps its own flattened forward instead of a
		// zero direction.
		if (tempDir == Vector3.zero) {
			tempDir = _instance.Owner.SelfTransform.forward;
			tempDir.y = 0f;
			tempDir.Normalize();
		}
		_instance.Owner.SelfTransform.forward = tempDir;

		// Template type 14 puts the area past the target by the target's move radius along the
		// facing. A target 6 away with radius 1 puts it 7 from the owner. The target position is
		// returned as the move destination.
		if (nTemplateType == 14) { //돌진
			float MyTargetDistance = Vector3.Distance(_instance.Owner.SelfTransform.position, _instance.m_Target.SelfTransform.position);
			float fTargetRadius = 0f;
			HaObject ahObject = _instance.m_Target.Parent as HaObject;
			if (ahObject != null && ahObject.MOVE_COMPONENT != null) {
				fTargetRadius = ahObject.MOVE_COMPONENT.GetRadius();
			}
			_instance.AREARENDER.SelfTransform.position = _instance.Owner.SelfTransform.position + tempDir * (MyTargetDistance + fTargetRadius);
			_instance.OriginalPosition = _instance.AREARENDER.SelfTransform.position;
			_instance.AREARENDER.SelfTransform.forward = _instance.Owner.SelfTransform.forward;
			returnValue = _instance.m_Target.SelfTransform.position;

		} else if (nTemplateRangeType == 1 && fRangeAngle < 360) {
			float MyTargetDistance = Vector3.Distance(_instance.Owner.SelfTransform.position, _instance.m_Target.SelfTransform.position);
			
			if (fSkillRange > MyTargetDistance) {
				_instance.AREARENDER.SelfTransform.position = _instance.Owner.SelfTransform.position;
			} else {
				_instance.AREARENDER.SelfTransform.position = _instance.Owner.SelfTransform.position + tempDir * (MyTargetDistance - fSkillRange);
			}
			_instance.OriginalPosition = _instance.AREARENDER.SelfTransform.position;
			_instance.AREARENDER.SelfTransform.forward = _instance.Owner.SelfTransform.forward;
			returnValue = _instance.m_Target.SelfTransform.position;
		} else if (nTemplateRangeType == 3) {
			float fAreaRange = nodeData.GetFloat(eSkillTemplateProperty.RANGE_DATA_2);
			_instance.AREARENDER.SelfTransform.position = -tempDir * (fAreaRange * 0.5f) + _instance.m_Target.SelfTransform.position;
			_instance.OriginalPosition = _instance.AREARENDER.SelfTransform.position;
		}
		
		return returnValue;
	}

	/// <summary>
	/// Replaces the instance's area render. SkillRender runs the instance's cast step and builds a
	/// new target render, which is then kept alive with an infinite dead time and switched on.
	/// </summary>
	public void MakeSkillAreaRender(SkillInstance instance, BaseObject character) {
		if (instance.AREARENDER != null) {
			instance.AREARENDER.SelfDestroy();
		}
		BaseManager<SkillManager>.Instance.SkillRender(instance);
		if (instance.AREARENDER == null) { return; }
		instance.AREARENDER.SetDeadTime(Mathf.Infinity);
		if (instance.AREARENDER.SelfObject.activeSelf == false) {
			instance.AREARENDER.SelfObject.SetActive(true);
		}
	}

	#endregion Skill Tool Instance Cast
	List<SkillStat> listSkillStatRemoveTemp = new List<SkillStat>();
	List<SkillBase> listTempRemove = new List<SkillBase>();

	/// <summary>
	/// Only debuffs are affected, and only when bDispelHit is true; their remaining time is set to
	/// 0. CheckDispelBuffSkill does the same for buffs.
	/// </summary>
	public void CheckDispelDebuffSkill(BaseObject _Target, bool bDispelHit) {
		List<SkillStat> listStat = GetSkillStat(_Target);

		if (listStat != null) {
			for (int i = 0; i < listStat.Count; i++) {
				if (listStat[i] == null) { continue; }
				if (listStat[i].Skill_Stat_Type != eSkillStatType.E_SKILL_STAT_TYPE_DEBUFF) { continue; }

				if (bDispelHit) {
					listStat[i].SetRestTime(0f);
				}
			}
		}
	}
	
	public void CheckDispelBuffSkill(BaseObject _Target, bool bDispelHit) {
		List<SkillStat> listStat = GetSkillStat(_Target);
		if (listStat != null) {
			for (int i = 0; i < listStat.Count; i++) {
				if (listStat[i] == null) { continue; }
				if (listStat[i].Skill_Stat_Type != eSkillStatType.E_SKILL_STAT_TYPE_BUFF) { continue; }

				if (bDispelHit) {
					listStat[i].SetRestTime(0f);
				}
			}
		}
	}

	/// <summary>
	/// Returns a copy of the effect data with BoneTransform resolved by name. An empty bone name
	/// keeps the source's BoneTransform. Otherwise the name is looked up in the owner's bone data,
	/// then among the Parent's children, then among the camera's children, and the result is null
	/// if none has it.
	/// </summary>
	public void FindBoneTrans(stSkillEffectData srcData, BaseObject targetObject, out stSkillEffectData newData) {
		newData = srcData;
		if (string.IsNullOrEmpty(srcData.BoneTransName)) {
			return;
		}
		Transform boneTrans = null;
		if (targetObject != null && targetObject.Parent != null) {
			boneTrans = targetObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_BONE, srcData.BoneTransName) as Transform;
			if (boneTrans == null) {
				boneTrans = BaseObject.GetChildByName(targetObject.Parent.transform, srcData.BoneTransName);
			}
		}
		// The camera search dereferences CameraController.Instance, so it must exist when no owner
		// bone matches.
		if (boneTrans == null) {

			if (CameraController.Instance.SelfTransform != null) {
				boneTrans = BaseObject.GetChildByName(CameraController.Instance.SelfTransform, srcData.BoneTransName);
			}
		}
		newData.BoneTransform = boneTrans;
	}

	/// <summary>
	/// Applies SetLifeTime to every live spawn-type skill and leaves the other skills unchanged.
	/// </summary>
	public void OnDestroySummonSkill() {
		for (int i = 0; i < m_listSkill.Count; i++) {
			if (m_listSkill[i] == null) { continue; }
			SkillSpawn spawnSkill = m_listSkill[i] as SkillSpawn;
			if (spawnSkill != null) {
				spawnSkill.SetLifeTime();
			}
		}
	}
}
