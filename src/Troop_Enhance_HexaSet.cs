/*
 * Builds and lays out the hexagonal enhancement board for the character held in TroopManager's
 * CHARACTER_INST_DATA. MakeNodeIcon creates one icon per reinforcement node from three integer
 * coordinates and keeps the handlers in m_listHexaNode. MakeLines or MakeCenterLines then attach a
 * line to each of those nodes, so they must run after the nodes exist; MakeLines also links
 * consecutive levels through PrevNode and NextNode. MakeCenterNode fills the center sprites and
 * the rank-up flag. RefreshEnhanceable and RefreshExNodeData push current group levels and ex data
 * into every node, and ClearChildNodes destroys them.
 */
using UnityEngine;
using System.Collections.Generic;


public class Troop_Enhance_HexaSet : MonoBehaviour
{
	#region [SerializeField]

	[SerializeField]
	GameObject m_IconPrefab;
	public GameObject LinePrefab;
	[SerializeField]
	GameObject m_RankStarPrefab;
	[SerializeField]
	UISprite m_MasterIcon;
	[SerializeField]
	UISprite m_MasterLine;
	[SerializeField]
	UISprite m_MasterStarBack;
	[SerializeField]
	UISprite m_MasterStar;
	[SerializeField]
	UIGrid m_Grid;
	[SerializeField]
	GameObject m_AbleRankup;
	[SerializeField]
	GameObject m_SelectedObejct;
	[SerializeField]
	Transform m_CenterPosition;
	[SerializeField]
	Transform m_Coord_X_Unit;
	[SerializeField]
	Transform m_Coord_Y_Unit;
	[SerializeField]
	Transform m_Coord_Z_Unit;

	#endregion

	#region [static member]

	readonly string strStarAwakeningName = "Ui_Ingame_MasterStarGrade_Red";

	#endregion [static member]

	#region [ProteryProc]

	/// <summary>
	/// Looked up from TroopManager on every access rather than stored, so it always reflects the
	/// page the manager currently holds.
	/// </summary>
	public Troop_RankUp_EventHandler PARENT_HANDLER
	{
		get { 
			return BaseManager<TroopManager>.Instance.TROOP_RANK_UP_PAGE; 
		}
	}

	/// <summary>
	/// Written only by MakeCenterNode, so it stays false until that method has run with complete
	/// character data.
	/// </summary>
	bool m_isAbleRankup;
	public bool IsAbleRankUp
	{
		get { return m_isAbleRankup; }
	}
	#endregion


	#region [Unity Callback Functions]


	#endregion


	#region [ui control Function]

	public void OnClickCenterNode()
	{
		PARENT_HANDLER.ChangeSelectCenter();
	}

	public void SelectCenter(bool enabled)
	{
		if (m_SelectedObejct != null)
			m_SelectedObejct.SetActive(enabled);
	}

	public void MakeCenterNode()
	{
		// Without character data, its template or its enhance template, nothing changes, including
		// the rank-up flag and its marker.
		if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null ||
				BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.CharacterTemplate == null ||
				BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE == null)
			return;

		if (m_MasterIcon != null)
		{
			string strIconName = string.Empty;
			// Ranks below 4 use the ICON entry and ranks 4 and up use ICON2, so rank 3 shows ICON
			// and rank 4 shows ICON2.
			if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.Rank < 4)
			{
				strIconName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.CharacterTemplate, eCharacterInfoDataType.ICON);
			}
			else
			{
				strIconName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.CharacterTemplate, eCharacterInfoDataType.ICON2);
			}
			
            if(m_MasterIcon != null)
            {
                m_MasterIcon.spriteName = strIconName;
            }
		}

		eCharacterProperty eProperty = (eCharacterProperty)BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.CharacterTemplate.GetInteger(eCharacterTemplateDataType.PROPERTY);
		CharacterPropertyInfo aInfo = BaseManager<CharacterManager>.Instance.GetPropertyInfo(eProperty.ToString());
		string stringRarity = ((eCharacterRarity)BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.CharacterTemplate.GetInteger(eCharacterTemplateDataType.RARITY)).ToString();

		// All center sprites depend on the property info; when it is missing only the rank-up flag
		// below is updated.
		if (aInfo != null)
		{
			if (m_MasterStar != null)
			{
				string str_star_grade = aInfo.GetString(eCharacterPropertyInfo.STAR_GRADE);
				// The sprite name is the STAR_GRADE prefix followed by rank, "_" and awakening
				// rank; rank 5 with awakening rank 2 appends "5", "_", "2" to the prefix.
				string star = StringUtils.Append(str_star_grade, BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.Rank.ToString(), "_", BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.AwakeningRank.ToString());
				m_MasterStar.spriteName = star;
			}

			if(m_Grid != null)
			{
				int normalRank = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.Rank;
				int awakeRank = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.AwakeningRank;

				BaseManager<UIManager>.Instance.SetCharacterStarRank(normalRank, awakeRank, m_Grid, m_RankStarPrefab, true);
			}

			if (m_MasterLine != null)
			{
				string grid_image = aInfo.GetString(eCharacterPropertyInfo.GRID_IMAGE);
				// The line sprite is named from GRID_IMAGE, StringTable.Star and the rank, so it
				// changes with every rank.
				string line = StringUtils.Append(grid_image, StringTable.Star, BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.Rank.ToString());
				m_MasterLine.spriteName = line;
			}

			if (m_MasterStarBack != null)
			{
				string backname = "Ui_Ingame_MasterStarBack";
				m_MasterStarBack.spriteName = backname;
			}
		}


		// The enhance template decides from the current rank and ENHANCE_GROUP; the result is both
		// stored for IsAbleRankUp and shown through m_AbleRankup.
		m_isAbleRankup = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE.IsRankUpSatisfied(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.Rank, BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_GROUP);
		if(m_AbleRankup != null)
		{
			m_AbleRankup.SetActive(m_isAbleRankup);
		}
	}

	/// <summary>
	/// Gives each node a line ending at the next level of its group or at the center, as chosen by
	/// FindNextPosition. If the prefab lacks a line component, the new object is destroyed and the
	/// loop stops, so later nodes get no line.
	/// </summary>
	public void MakeLines()
	{
		if (LinePrefab == null)
			return;

		for (int i = 0; i < m_listHexaNode.Count; i++)
		{
			GameObject lineObj = NGUITools.AddChild(m_listHexaNode[i].gameObject, LinePrefab);
			Troop_Enhance_HexaSet_LineControl lineArm = lineObj.GetComponent<Troop_Enhance_HexaSet_LineControl>();
			if (lineArm == null)
			{
				Destroy(lineObj);
				return;
			}

			m_listHexaNode[i].LINEARM = lineArm;
			Vector3 startpos = m_listHexaNode[i].transform.position;
            bool enableLine = false;
			// Besides returning the end point, this call sets PrevNode and NextNode on the two
			// nodes it connects.
			Vector3 endpos = FindNextPosition(m_listHexaNode[i], out enableLine);
			lineArm.SetLine(startpos, endpos, enableLine);
		}
	}

	/// <summary>
	/// Every line here ends at the center, or at this object's own position when m_CenterPosition
	/// is not set.
	/// </summary>
	public void MakeCenterLines()
	{
		if (LinePrefab == null)
			return;

		Vector3 centerpos = transform.position;
		if (m_CenterPosition != null)
			centerpos = m_CenterPosition.position;

		for (int i = 0; i < m_listHexaNode.Count; i++)
		{
			GameObject lineObj = NGUITools.AddChild(m_listHexaNode[i].gameObject, LinePrefab);
			Troop_Enhance_HexaSet_LineControl lineArm = lineObj.GetComponent<Troop_Enhance_HexaSet_LineControl>();
			if (lineArm == null)
			{
				Destroy(lineObj);
				return;
			}

			m_listHexaNode[i].LINEARM = lineArm;
			Vector3 startpos = m_listHexaNode[i].transform.position;
			bool enableLine = false;
            Vector3 endpos = centerpos;
            // A line is shown only once the node has a level above zero; a level-0 node keeps its
            // line hidden.
            if(m_listHexaNode[i].ENHANCE_DATA.Value.Level > 0)
            {
                enableLine = true;
            }
			lineArm.SetLine(startpos, endpos, enableLine);
		}
	}

	/// <summary>
	/// Returns the first node whose group and level both match, or null when none does.
	/// </summary>
	public Troop_Enhance_HexaSet_IconHandler FindCorrectNode(int fGroup, int fLevel)
	{
		for(int i = 0; i < m_listHexaNode.Count; ++i)
		{
			int iGroup = m_listHexaNode[i].ENHANCE_DATA.Value.Group;
			int iLevel = m_listHexaNode[i].ENHANCE_DATA.Value.Level;

			if(iGroup == fGroup && iLevel == fLevel)
			{
				return m_listHexaNode[i];
			}
		}

		return null;
	}

    /// <summary>
    /// Matches on group alone, so the first node of that group in list order is returned whatever
    /// its level.
    /// </summary>
    public Troop_Enhance_HexaSet_IconHandler FindGroupNode(int fGroup)
    {
        for(int i = 0; i < m_listHexaNode.Count; ++i)
        {
            int iGroup = m_listHexaNode[i].ENHANCE_DATA.Value.Group;
            if(iGroup == fGroup)
            {
                return m_listHexaNode[i];
            }
        }

        return null;
    }

    /// <summary>
    /// The line is enabled when the character's current level for the group has reached this node's
    /// level. A node at the group's last level points at the center; otherwise it points at the
    /// same group's node one level higher. Example: with group last level 3, current level 2 and a
    /// level-1 node, the line is enabled and ends at the level-2 node, while the level-3 node
    /// points at the center. If no higher node is found, the center is used.
    /// </summary>
    public Vector3 FindNextPosition(Troop_Enhance_HexaSet_IconHandler startNode, out bool enableLine)
    {
        Vector3 centerpos = transform.position;
        enableLine = false;
        if (m_CenterPosition != null)
            centerpos = m_CenterPosition.position;

        if(startNode == null || startNode.ENHANCE_DATA.HasValue == false)
        {
            enableLine = false;
            return centerpos;
        }

        int findGap = startNode.ENHANCE_DATA.Value.Group;
        int findLevel = startNode.ENHANCE_DATA.Value.Level;

        int level = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.GetGroupLastLevel(findGap);

        int curLevel = 0;
        BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.TryGetGroupLevel(findGap, out curLevel);
       
        if(curLevel >= findLevel)
        {
            enableLine = true;
        }

        if (findLevel == level )
        {
            return centerpos;
        }
        
        for (int i = 0; i < m_listHexaNode.Count; ++i)
        {
            int gap = m_listHexaNode[i].ENHANCE_DATA.Value.Group;
            int lv = m_listHexaNode[i].ENHANCE_DATA.Value.Level;

            // Linking happens only here, so nodes at the last level, or with no successor in the
            // list, keep whatever NextNode they already had.
            if (gap == findGap && lv == findLevel + 1)
            {
                m_listHexaNode[i].PrevNode = startNode;
                startNode.NextNode = m_listHexaNode[i];

                return m_listHexaNode[i].transform.position;
            }
        }

        return centerpos;
    }

	/// <summary>
	/// Removes from the end so each RemoveAt shifts nothing; the lines go too, because they are
	/// children of the destroyed node objects.
	/// </summary>
	public void ClearChildNodes()
	{
        while(m_listHexaNode.Count>0)
		{
            Troop_Enhance_HexaSet_IconHandler last_one = m_listHexaNode[m_listHexaNode.Count - 1];
            m_listHexaNode.RemoveAt(m_listHexaNode.Count - 1);
            Destroy(last_one.gameObject);
		}
	}

	#endregion


	#region [custom function]

    /// <summary>
    /// Kept in the order MakeNodeIcon added the nodes, which sets the search order of every lookup
    /// above.
    /// </summary>
    List<Troop_Enhance_HexaSet_IconHandler> m_listHexaNode = new List<Troop_Enhance_HexaSet_IconHandler>();

	/// <summary>
	/// 대 전승특성부여 : 아이콘 생성..
	/// </summary>
	/// <param name="enhanceNodeData">Enhance node data.</param>
    public void MakeNodeIcon(CharacterEnhanceTemplate.stReinforceRequire enhanceNodeData, bool OnOff)
	{
        // Three coordinates are needed for the x, y and z axes; with fewer entries no icon is
        // made.
        if(enhanceNodeData.PositionIndex == null || enhanceNodeData.PositionIndex.Count < 3)
        {
            return;
        }

        GameObject obj = NGUITools.AddChild(gameObject, m_IconPrefab);

        SetPosition(obj, enhanceNodeData.PositionIndex[0], enhanceNodeData.PositionIndex[1], enhanceNodeData.PositionIndex[2]);

        Troop_Enhance_HexaSet_IconHandler iconArm = obj.GetComponent<Troop_Enhance_HexaSet_IconHandler>();
        if(iconArm == null)
		{
			Destroy(obj);
			return;
		}

        // Must be set before SetData, because SetData calls SetEnabled, which calls back into
        // MakeCenterNode; so every added node also refreshes the center.
        iconArm.PARENT_HEXASET = this;
        
        // Init clears the sprite and hides the effect, selection and enhanceable markers before
        // the data is applied.
        iconArm.Init();
        iconArm.SetData(enhanceNodeData, OnOff);

        m_listHexaNode.Add(iconArm);      
	}

    public void RefreshExNodeData()
    {
        for(int i = 0; i < m_listHexaNode.Count; ++i)
        {
            m_listHexaNode[i].SetNewExData();
        }
    }

	/// <summary>
	/// The position is the center plus each coordinate times the offset of its unit transform from
	/// the center. Coordinates (1, 0, -1) give center + X offset - Z offset. If any anchor is
	/// missing, the icon sits at this object's position.
	/// </summary>
	void SetPosition(GameObject iconNode, int coX, int coY, int coZ)
	{
		if (m_CenterPosition == null || m_Coord_X_Unit == null || m_Coord_Y_Unit == null || m_Coord_Z_Unit == null)
		{
			iconNode.transform.position = transform.position;
			return;
		}

		Vector3 vCenter = m_CenterPosition.position;
		Vector3 vAxis_X = m_Coord_X_Unit.position - vCenter;
		Vector3 vAxis_Y = m_Coord_Y_Unit.position - vCenter;
		Vector3 vAxis_Z = m_Coord_Z_Unit.position - vCenter;
		iconNode.transform.position = vCenter + ((float)coX * vAxis_X) + ((float)coY * vAxis_Y) + ((float)coZ * vAxis_Z);
	}
   /// <summary>
   /// Reads a group's level only when the group differs from the previous node's, starting from a
   /// lookup for group 0. Results stay right in any order, but adjacent nodes of one group share
   /// one lookup.
   /// </summary>
   public void RefreshEnhanceable()
    {
      
        if(m_listHexaNode == null)
        {
            return;
        }

        int group = 0;
        int cachedLevel = 0;
        BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.TryGetGroupLevel(group, out cachedLevel);
        for (int i=0;i< m_listHexaNode.Count;++i)
        {
            // Nodes without data are skipped and do not change the cached group.
            if (m_listHexaNode[i].ENHANCE_DATA.HasValue == false)
                continue;
            if(group != m_listHexaNode[i].ENHANCE_DATA.Value.Group)
            {
                group = m_listHexaNode[i].ENHANCE_DATA.Value.Group;
                BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.TryGetGroupLevel(group, out cachedLevel);
            }

            m_listHexaNode[i].RefreshEnhanceable(cachedLevel);
        }
    }


	#endregion

}
