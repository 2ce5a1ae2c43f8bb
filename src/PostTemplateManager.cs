/*
 * Init asks the base class to load the POST_TEMPLATE data file with LoadPostTemplate as the
 * callback, which splits the file's top-level keys into groups. Names matching ePostTemplateKey go
 * to one dictionary per category, POST_SETTING sets the shared MAX_POSTBOX_COUNT, and every other
 * key is kept as a login reward group in a nested dictionary keyed by that name. The getters look
 * up a template by key within a category, or by group and key for login rewards, and return null
 * when nothing matches.
 */
using System.Collections.Generic;

public class PostTemplateManager : BaseManager<PostTemplateManager>
{
	/// <summary>
	/// Stays 0 until a POST_SETTING entry is loaded; being static, it is shared by all instances.
	/// </summary>
	public static int		MAX_POSTBOX_COUNT = 0;

	Dictionary<string, PostTemplateData>									m_dicArenaPostTemplate = new Dictionary<string, PostTemplateData>();
	Dictionary<string, PostTemplateData>									m_dicWorldBossPostTemplate = new Dictionary<string, PostTemplateData>();
	Dictionary<string, PostTemplateData>									m_dicFriendPostTemplate = new Dictionary<string, PostTemplateData>();
	Dictionary<string, PostTemplateData>									m_dicEmergencePostTemplate = new Dictionary<string, PostTemplateData>();
	Dictionary<string, PostTemplateData>									m_dicShrinePostTemplate = new Dictionary<string, PostTemplateData>();	// 수호석이라고 돼있지만 서버에서는 제단으로 해둬서
	Dictionary<string, PostTemplateData>									m_dicShopPostTemplate = new Dictionary<string, PostTemplateData>();
	/// <summary>
	/// The outer key is the login reward group name taken from the file, and the inner key is the
	/// template key.
	/// </summary>
	Dictionary<string, Dictionary<string, PostTemplateData>>				m_dicLoginRewardPostTemplate = new Dictionary<string, Dictionary<string, PostTemplateData>>();

	public PostTemplateManager() {}

	public override void Init()
	{
		LoadDataFile("POST_TEMPLATE", LoadPostTemplate, eLoadDataPriority.NORMAL);
	}

	void LoadPostTemplate(SimpleJSON.JSONNode root)
	{
		SimpleJSON.JSONObject root_obj = root as SimpleJSON.JSONObject;
		if (root_obj == null)
			return;

		foreach (KeyValuePair<string, SimpleJSON.JSONNode> item in root_obj)
		{
			if (string.IsNullOrEmpty(item.Key) == true)
				continue;

			// IsDefined with a string matches member names exactly, case included, so a key
			// differing only in case falls to the login reward branch.
			if (System.Enum.IsDefined(typeof(ePostTemplateKey), item.Key) == true)
			{
				ePostTemplateKey post = (ePostTemplateKey)System.Enum.Parse(typeof(ePostTemplateKey), item.Key);

				// A value that is not a JSON object becomes null, which the per-category loader
				// ignores.
				SimpleJSON.JSONObject classNode = item.Value as SimpleJSON.JSONObject;

				switch(post)
				{
				case ePostTemplateKey.ARENA_POST_TEMPLATE:
					LoadPostTemplate(classNode, m_dicArenaPostTemplate);
					break;
				case ePostTemplateKey.WORLDBOSS_SEASON_POST_TEMPLATE:
					LoadPostTemplate(classNode, m_dicWorldBossPostTemplate);
					break;
				case ePostTemplateKey.FRIEND_POST_TEMPLATE:
					LoadPostTemplate(classNode, m_dicFriendPostTemplate);
					break;
				case ePostTemplateKey.EMERGENCE_RAID_POST_TEMPLATE:
					LoadPostTemplate(classNode, m_dicEmergencePostTemplate);
					break;
				case ePostTemplateKey.GUILD_SHRINE_POST_TEMPLATE:
					LoadPostTemplate(classNode, m_dicShrinePostTemplate);
					break;
				case ePostTemplateKey.SHOP_POST_TEMPLATE:
					LoadPostTemplate(classNode, m_dicShopPostTemplate);
					break;
				}
			}
			else if("POST_SETTING".Equals(item.Key))
			{
				SimpleJSON.JSONArray settingArray = item.Value as SimpleJSON.JSONArray;
				// Only the first array element is read; a missing, empty or non-array value leaves
				// MAX_POSTBOX_COUNT unchanged.
				if (settingArray != null && settingArray.Count > 0)
				{
					SimpleJSON.JSONNode datanode = settingArray[0];
					MAX_POSTBOX_COUNT = JSONDataStruct.GetDataInt(datanode, "MAX_POSTBOX_COUNT");
				}
			}
			else
			{
				// Any unrecognised key, whatever its content, becomes a login reward group.
				SimpleJSON.JSONObject classNode = item.Value as SimpleJSON.JSONObject;

				LoadLoginRewardTemplate(classNode, item.Key);
			}
		}
	}

	void LoadLoginRewardTemplate(SimpleJSON.JSONObject classNode, string lTypeKey)
	{
		string strKey = lTypeKey;

		if (m_dicLoginRewardPostTemplate.ContainsKey(strKey) == false)
			m_dicLoginRewardPostTemplate[strKey] = new Dictionary<string, PostTemplateData>();

		Dictionary<string, PostTemplateData> container = m_dicLoginRewardPostTemplate[strKey];
		// The group is emptied before filling, so loading the same group name again replaces its
		// templates instead of adding to them. A null node leaves an existing but empty group, for
		// which GetLoginRewardTotalCount returns 0.
		container.Clear();

		if (classNode != null)
		{
			foreach (KeyValuePair<string, SimpleJSON.JSONNode> data in classNode)
			{
				PostTemplateData postTemplate = new PostTemplateData(data.Value, data.Key);
				container.Add(data.Key, postTemplate);
			}
		}
	}

	void LoadPostTemplate(SimpleJSON.JSONObject classNode, Dictionary<string, PostTemplateData> container)
	{
		if (classNode == null || container == null)
			return;

		// Unlike login reward groups, the target is not cleared first, and Dictionary.Add throws
		// ArgumentException for a key already present.
		foreach (KeyValuePair<string, SimpleJSON.JSONNode> data in classNode)
		{
			PostTemplateData postTemplate = new PostTemplateData(data.Value, data.Key);
			container.Add(data.Key, postTemplate);
		}
	}

	/// <summary>
	/// The single-category getters return null for an unknown key; a null key makes TryGetValue
	/// throw ArgumentNullException.
	/// </summary>
	public PostTemplateData GetArenaPostTemplate(string strKey)
	{
		PostTemplateData postTemplateData = null;

		m_dicArenaPostTemplate.TryGetValue(strKey, out postTemplateData);

		return postTemplateData;
	}

	public PostTemplateData GetWorldBossPostTemplate(string strKey)
	{
		PostTemplateData postTemplateData = null;

		m_dicWorldBossPostTemplate.TryGetValue(strKey, out postTemplateData);

		return postTemplateData;
	}

	public PostTemplateData GetLoginRewardPostTemplate(string rewardPostKey, string strKey)
	{
		PostTemplateData postTemplateData = null;

		Dictionary<string, PostTemplateData> container;

		// Two-level lookup: a missing group or a missing key within it both give null.
		if (m_dicLoginRewardPostTemplate.TryGetValue(rewardPostKey, out container) == false)
			return null;

		if (container == null || container.TryGetValue(strKey, out postTemplateData) == false)
			return null;

		return postTemplateData;
	}

	public PostTemplateData GetEmergencePostTemplate(string strKey)
	{
		PostTemplateData postTemplateData = null;

		m_dicEmergencePostTemplate.TryGetValue(strKey, out postTemplateData);

		return postTemplateData;
	}

	/// <summary>
	/// Counts the templates stored in one login reward group, or 0 if the group is unknown.
	/// </summary>
	public int GetLoginRewardTotalCount(string strPostKey)
	{
		Dictionary<string, PostTemplateData> container;

		if (m_dicLoginRewardPostTemplate.TryGetValue(strPostKey, out container) == false)
			return 0;

		if (container == null)
			return 0;

		return container.Count;
	}

	/// <summary>
	/// With no argument, looks up the SEND_TO_FRIEND_TICKET template.
	/// </summary>
	public PostTemplateData GetFriendPostTemplate(string strKey = "SEND_TO_FRIEND_TICKET")
	{
		PostTemplateData postTemplateData = null;

		m_dicFriendPostTemplate.TryGetValue(strKey, out postTemplateData);

		return postTemplateData;
	}

	public PostTemplateData GetGuildShrinePostTemplate(string strKey)
	{
		PostTemplateData postTemplateData = null;

		m_dicShrinePostTemplate.TryGetValue(strKey, out postTemplateData);

		return postTemplateData;
	}

	public PostTemplateData GetShopPostTemplate(string strKey)
	{
		PostTemplateData postTemplateData = null;

		m_dicShopPostTemplate.TryGetValue(strKey, out postTemplateData);

		return postTemplateData;
	}
}
