/*
 * Holds a user's guild name and per-tree main-character levels on top of the base user info, and
 * converts them to and from JSON. ToDictionary adds GUILD_NAME and MAIN_CHAR_LEVEL to the base
 * ToDictionaryRepresent output, and ToString serialises that object and then disposes it. Parse
 * reads the same keys back, and the static ParseToInstance helpers build a new instance from text
 * or JSON. ApplyMainCharacters and ApplyGuild update the state from game data and mark the
 * instance as modified through SetModifier.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;

[Serializable]
public class RepresentInstance : UserInfoInstance 
{
	public bool EMPTY_DATA { get; set; } = false;
	[SerializeField] private string 					m_guildName = string.Empty;
	public string GuildName
	{ 
		get { return m_guildName; }
		set
		{
			// Null or empty values are ignored, so the name can only be reset through Clear or
			// InitGuildName; an actual change also sets FreshData.
			if (value != m_guildName)
			{
				if (string.IsNullOrEmpty(value) == false)
				{
					m_guildName = value; 
					FreshData = true;
				}
			}
		}
	}
	[SerializeField] private Dictionary<int, int> 		m_mainCharLvDic 		= new Dictionary<int, int>();		 
	public Dictionary<int, int> DicMainCharacterLevel
	{
		get { return m_mainCharLvDic; }
	}

	public override void ClearData()
	{
		base.ClearData();
		// Unlike Clear, this drops the dictionary itself, and GetMainCharLevel then returns 0
		// because it checks for null.
		if (m_mainCharLvDic != null)
		{
			m_mainCharLvDic.Clear();
			m_mainCharLvDic = null;
		}
	}

	public override void Clear()
    {
		base.Clear();
		m_guildName = string.Empty;
		DicMainCharacterLevel.Clear();
    }

	public override eUserInstanceType GetUserInfoType()
	{
        return eUserInstanceType.GAME_USER;
	}

    public bool CopyTo(RepresentInstance other)
    {
        if (!base.CopyTo(other))
            return false;

        // An empty name is not copied, so the target keeps whatever guild it already had.
        if (!string.IsNullOrEmpty(GuildName))
        {
            other.ApplyGuild(GuildName);
        }

        other.DicMainCharacterLevel.Clear();
        foreach (var item in DicMainCharacterLevel)
        {
            other.DicMainCharacterLevel.Add(item.Key, item.Value);
        }

        return true;
    }

    public int GetMainCharLevel(int nTreeIndex)
	{
		if (DicMainCharacterLevel == null || DicMainCharacterLevel.ContainsKey(nTreeIndex) == false)
			return 0;

		return DicMainCharacterLevel[nTreeIndex];
	}

    public override string ToString()
    {
        JSONObject dicDesc = ToDictionary();
        string strData = dicDesc.ToString();
        dicDesc.Dispose();

        return strData;
    }

    public override JSONObject ToDictionary()
	{
        JSONObject dicData = ToDictionaryRepresent();
        dicData["GUILD_NAME"] = GuildName;
        dicData["MAIN_CHAR_LEVEL"] = JSONDataStruct.DicToJSON(DicMainCharacterLevel);
        return dicData;
    }

    public override bool Parse(JSONObject dicData)
	{
        // A missing or empty MAIN_CHAR_LEVEL object rejects the whole record before any base
        // fields are parsed.
        JSONObject dataObject = JSONDataStruct.GetDataObject(dicData, "MAIN_CHAR_LEVEL") as JSONObject;
		if (null == dataObject || dataObject.Count == 0)
		{
			return false;
		}
		
		if (base.Parse(dicData) == false)
			return false;

		ApplyGuild(JSONDataStruct.GetDataString(dicData, "GUILD_NAME"));

		DicMainCharacterLevel.Clear();
		foreach (var item in dataObject)
		{
			int treeIndex	= HavanaGlobal.GetInteger(item.Key);
			int mainLv	= item.Value.AsInt;
			// Entries with a zero tree index or a zero level are skipped; for example, levels
			// {"3": 12, "4": 0} store only tree 3 at level 12.
			if (treeIndex == 0 || mainLv == 0)
				continue;

			DicMainCharacterLevel[treeIndex] = mainLv;
		}
		
		return true;
	}

	public static RepresentInstance ParseToInstance(string strData)
	{
		RepresentInstance newInstance = new RepresentInstance();
		// The result of Parse is discarded, so a failed parse still returns a new instance.
		newInstance.Parse(strData);
		return newInstance;
	}

	public static RepresentInstance ParseToInstance(JSONObject dicData)
	{
		RepresentInstance newInstance = new RepresentInstance();
		newInstance.Parse(dicData);
		return newInstance;
	}

	public void ApplyMainCharacters(List<CharacterInstanceData> characterInstanceDataList)
	{
		if (characterInstanceDataList == null || characterInstanceDataList.Count == 0)
			return;

		foreach (CharacterInstanceData item in characterInstanceDataList)
		{
			if (item == null || item.IsMain == false)
				continue;

			int treeIndex = item.TreeIndex;
			if (treeIndex == 0)
				continue;

			// Only main characters with a nonzero tree index are stored, and SetModifier runs only
			// when a stored level actually changes.
			if (DicMainCharacterLevel.ContainsKey(treeIndex) && DicMainCharacterLevel[treeIndex] == item.LEVEL)
				continue;

			DicMainCharacterLevel[item.TreeIndex] = item.LEVEL;
			SetModifier(true);
        }
	}

	public void InitGuildName()
    {
		m_guildName = string.Empty;
		SetModifier(true);
	}

	public void ApplyGuild(string guildUUID)
	{
		if (string.IsNullOrEmpty(guildUUID))
			return;

		GuildName = guildUUID;
		SetModifier(true);
	}

	/// <summary>
	/// 본인 데이터 적용
	/// </summary>
	public void ApplySelfInfo(UserInfoInstance userInfoInstance)
	{
		if (userInfoInstance == null)
			return;

		userInfoInstance.CopyTo(this);
	}
}
