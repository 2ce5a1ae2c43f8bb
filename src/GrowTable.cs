/*
 * Singleton manager that registers two data-file loaders and builds lookup tables from them. The
 * loaders fill growth templates keyed by name, and daily growth templates keyed by template ID and
 * also grouped by factor type. The static getters read through BaseManager<GrowTable>.Instance and
 * return null for an unknown key.
 */
using System.Collections.Generic;
using SimpleJSON;

public class GrowTable : BaseManager<GrowTable>
{
	private static GrowTable s_instance = null;

	private Dictionary<string, GrowTemplates> m_table = new Dictionary<string, GrowTemplates>();
	private Dictionary<int, DailyGrowTemplate> m_DailyTotalTable = new Dictionary<int, DailyGrowTemplate>();
	private Dictionary<eDailyItemGrowFactorType,Dictionary<int , DailyGrowTemplate>> m_DailyTypeTable = new Dictionary<eDailyItemGrowFactorType, Dictionary<int, DailyGrowTemplate>>();
	
	public GrowTable()
	{
	}
	
	override public void Init()
	{
		// Registers the loaders rather than parsing here, so the tables stay empty until
		// LoadDataFile invokes Load and LoadDailyGrow.
		LoadDataFile("GROW_TEMPLATE", new DataFileLoaderFunc(this.Load), eLoadDataPriority.NORMAL);
		LoadDataFile("DAILY_GROW_TEMPLATE", new DataFileLoaderFunc (LoadDailyGrow), eLoadDataPriority.NORMAL);
	}

	static public GrowTemplates Get(string tableName)
	{
		if(BaseManager<GrowTable>.Instance.m_table.ContainsKey(tableName) == true)
			return BaseManager<GrowTable>.Instance.m_table[tableName];
		
		return null;
	}

	static public DailyGrowTemplate GetDailyTemplate( int tID ){
		if(BaseManager<GrowTable>.Instance.m_DailyTotalTable.ContainsKey(tID) == true)
			return BaseManager<GrowTable>.Instance.m_DailyTotalTable[tID];
		
		return null;
	}

	static public Dictionary<int , DailyGrowTemplate> GetDailyTypeDic( eDailyItemGrowFactorType eFactorType)
	{
		if (BaseManager<GrowTable>.Instance.m_DailyTypeTable.ContainsKey (eFactorType))
			return BaseManager<GrowTable>.Instance.m_DailyTypeTable [eFactorType];

		return null;
	}

	private void Load(JSONNode root)
	{
		m_table.Clear ();

		JSONObject jsonRoot = root as JSONObject;
		if (jsonRoot == null)
			return;
	
		// Each top-level key names one GrowTemplates; duplicate keys cannot occur in a JSON
		// object, so Add does not fail here.
		foreach(KeyValuePair<string , JSONNode> pair in jsonRoot )
		{
			string key = pair.Key;
			GrowTemplates grow = new GrowTemplates(key, pair.Value);
			m_table.Add(key, grow);
		}
	}

	/// <summary>
	/// Root keys that match a factor-type name hold lists of TEMPLATE_ID and GROW_KEY pairs. Every
	/// other key names a grow-info array that those pairs point to.
	/// </summary>
	private void LoadDailyGrow(JSONNode root)
	{
		m_DailyTotalTable.Clear ();
		m_DailyTypeTable.Clear ();

		JSONObject jsonRoot = root as JSONObject;
		if (jsonRoot == null)
			return;

		Dictionary<string,JSONArray> keyList = new Dictionary<string, JSONArray> ();
		foreach (KeyValuePair<string , JSONNode> pair in jsonRoot) {
			// Keeps only the keys that are not factor-type names, so keyList holds the grow-info
			// arrays.
			if (System.Enum.IsDefined (typeof( eDailyItemGrowFactorType), pair.Key))
				continue;
			keyList.Add (pair.Key, pair.Value.AsArray);
		}

		// Loops every factor type through NONE_LEVEL; a new enum value after it would be
		// ignored unless this bound changes.
		for (int i = 0; i< (int)eDailyItemGrowFactorType.NONE_LEVEL + 1; i++) {
			eDailyItemGrowFactorType factorType = (eDailyItemGrowFactorType)i;
			JSONArray templateArray = root [factorType.ToString ("F")].AsArray;

			Dictionary<int , DailyGrowTemplate> TypeDic = new Dictionary<int, DailyGrowTemplate> ();
			foreach (JSONNode child in templateArray) {
				int tid = child ["TEMPLATE_ID"].AsInt;
				string key = child ["GROW_KEY"];

				// An entry whose GROW_KEY has no matching array is skipped and never appears in
				// either table.
				if (!keyList.ContainsKey (key))
					continue;

				JSONArray itmeGrowInfo = keyList [key];

				DailyGrowTemplate dailyTemplate = new DailyGrowTemplate (factorType, tid, itmeGrowInfo);

				// Template IDs must be unique across all factor types, because a repeat makes Add
				// throw on the shared total table.
				m_DailyTotalTable.Add (tid, dailyTemplate);

				TypeDic.Add (tid, dailyTemplate);
			}
			// Each factor type in the range gets a dictionary, even an empty one, so
			// GetDailyTypeDic returns an empty dictionary rather than null for it.
			m_DailyTypeTable.Add (factorType, TypeDic);
		}
	}
}
