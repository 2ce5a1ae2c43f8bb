/*
 * Keeps a team of swappable main characters in an ordered list whose front entry is the active
 * character, alongside sub characters held by the base class. NextSwapCharacter rotates that list,
 * and RollbackSwapSequence sorts it back by the index stored at the last renumbering. Each entry
 * carries a swap cooldown and a death flag, and UpdateSwapCharacter counts the cooldowns down
 * every frame. The same update also counts down queued rush requests from RunRush and sends a
 * rush-start event once each delay runs out. Adding or removing a character renumbers the entries,
 * refreshes skills and calls CalcIndex, in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The order of m_listSwapCharacter is the swap order. Position 0 is what GetCurrentSwapCharacter
/// returns, GetWaitCharacterList returns positions 1 onward, and index-based lookups use the
/// current rotated order, not the order of adding.
/// </summary>
public class SequenceSwapCharacter : BaseSwapCharacter
{
	/// <summary>
	/// fCooltime is set by NextSwapCharacter when an entry leaves the front and is counted down to
	/// zero by UpdateSwapCharacter. bDie is changed only through MainCharacterDie. m_nInitIndex is
	/// the sort key RollbackSwapSequence uses.
	/// </summary>
	public class stSwapData
	{
		public float fCooltime;
		public GameCharacter gameCharacter;
		public int m_nInitIndex;
        public bool bDie;
	}

	private List<RushAngleData> m_listAngleData = new List<RushAngleData>();

	private class RushAngleData
	{
		public float m_fRushAngle;
		public float m_fLastUseTime;
	}

    /// <summary>
    /// Sorts ascending by m_nInitIndex, so sorting after rotations brings back the order recorded
    /// by RefreshSwapInitIndex.
    /// </summary>
    public class sequenceSort : IComparer<stSwapData>
    {
        public int Compare(stSwapData x, stSwapData y)
        {
            return x.m_nInitIndex.CompareTo(y.m_nInitIndex);
        }
    }

	protected List<stSwapData> m_listSwapCharacter = new List<stSwapData>();

	/// <summary>
	/// Holds the rush entries whose delay has run out, so they can be removed from m_listRushData
	/// after the indexed loop instead of during it.
	/// </summary>
	private List<stRushData> m_DeleteListTemp = new List<stRushData>();
	
	public override eSwapType GetSwapType(){return eSwapType.E_SWAP_TYPE_SEQUENCE;}


	public override void Init()
	{
		RushAngleData temp;
		temp = new RushAngleData();
		temp.m_fLastUseTime = 0.0f;
		temp.m_fRushAngle = 135.0f;
		m_listAngleData.Add( temp );
		
		temp = new RushAngleData();
		temp.m_fLastUseTime = 0.0f;
		temp.m_fRushAngle = 225.0f;
		m_listAngleData.Add( temp );
	}

	/// <summary>
	/// Returns the main characters only, in current rotation order, with no sub characters.
	/// </summary>
	public override List<GameCharacter> GetCharacterArray()
	{
		List<GameCharacter> characterList = new List<GameCharacter>();

		// 대표자 캐릭들
		for(int i = 0; i < m_listSwapCharacter.Count; ++i)
		{
			stSwapData swapdata = m_listSwapCharacter[i];
			characterList.Add(swapdata.gameCharacter);
		}

		return characterList;
	}

	/// <summary>
	/// Returns the main characters followed by the non-null sub characters. A sub object that is
	/// not a GameCharacter becomes null through the "as" cast, so callers such as IsAllDie skip
	/// null items.
	/// </summary>
	public override List<GameCharacter> GetAllCharacterArray()
	{
		List<GameCharacter> characterList = new List<GameCharacter>();

		// 대표자 캐릭들
		for(int i = 0; i < m_listSwapCharacter.Count; ++i)
		{
			stSwapData swapdata = m_listSwapCharacter[i];
			characterList.Add(swapdata.gameCharacter);
		}

		// 은신우, 배틀 몬스터 (UID, 프레이) 
		BaseObject[] subObjectArray = GetSubCharacter();
		if(subObjectArray != null)
		{
			BaseObject subObject = null;
			for(int i = 0; i < subObjectArray.Length; ++i)
			{
				subObject = subObjectArray[i];
				if(subObject != null)
				{
					characterList.Add(subObject as GameCharacter);
				}
			}
		}
		return characterList;
	}

	/// <summary>
	/// nColumn is a position in the current rotation order. For example, with three entries,
	/// nColumn 1 adds the second entry. A position out of range adds no main character, but the
	/// non-null sub characters are still appended.
	/// </summary>
	public override List<GameCharacter> GetColumnCharacterArray(int nColumn)
	{
		List<GameCharacter> characterList = new List<GameCharacter>();

		// 대표자 캐릭들
		int nsCount = 0;
		for(int i = 0; i < m_listSwapCharacter.Count; ++i)
		{
			stSwapData swapdata = m_listSwapCharacter[i];
			if(nColumn == nsCount)
			{
				characterList.Add(swapdata.gameCharacter);
				break;
			}
			++nsCount;
		}

		BaseObject[] objectList = GetSubCharacter();
		if(objectList != null)
		{
			for(int i = 0; i < objectList.Length; ++i)
			{
				BaseObject obj = objectList[i];
				if(obj == null)
					continue;
				characterList.Add(obj as GameCharacter);
			}
		}
		return characterList;
	}

	/// <summary>
	/// The result is empty unless the given object is one of the main characters. When it is, the
	/// list holds that character plus every non-null sub character, and RemoveSwapCharacter
	/// destroys exactly this list.
	/// </summary>
	public override List<GameCharacter> GetColumnCharacterArray(BaseObject gameCharacter)
	{
		List<GameCharacter> characterList = new List<GameCharacter>();

		GameCharacter target = null;
		for(int i = 0; i < m_listSwapCharacter.Count; ++i)
		{
			stSwapData swapdata = m_listSwapCharacter[i];
			if(swapdata.gameCharacter == gameCharacter)
			{
				target = swapdata.gameCharacter;
				break;
			}
			if(target != null)
				break;
		}

		if(target != null)
		{
			characterList.Add(target);

			BaseObject[] objectList = GetSubCharacter();
			if(objectList != null)
			{
				for(int i = 0; i < objectList.Length; ++i)
				{
					BaseObject obj = objectList[i];
					if(obj == null)
						continue;
					characterList.Add(obj as GameCharacter);
				}
			}
		}
		return characterList;
	}

	/// <summary>
	/// Indexes the current rotated order. A negative or too-large index matches no loop step and
	/// returns null.
	/// </summary>
	public override BaseObject GetCharacterByIndex(int nIndex)
	{
		for(int i = 0; i < m_listSwapCharacter.Count; ++i)
		{
			if(i == nIndex)
			{
				stSwapData swapdata = m_listSwapCharacter[i];
				if(swapdata != null)
					return swapdata.gameCharacter;
			}
		}
		return null;
	}

	/// <summary>
	/// Runs once per frame. Cooldowns drop by Time.smoothDeltaTime and clamp at zero, so a 3-second
	/// cooldown reaches 0 after about 180 frames at 60 fps.
	/// </summary>
	public override void UpdateSwapCharacter()
	{
		base.UpdateSwapCharacter();
		foreach(stSwapData temp in m_listSwapCharacter)
		{
			temp.fCooltime -= Time.smoothDeltaTime;
			if(temp.fCooltime < 0)
				temp.fCooltime = 0.0f;
		}

		/// Rush 돌진.
		m_DeleteListTemp = new List<stRushData>();
		// Each queued rush loses the frame time from m_fRestTime. A rush queued with fDelay 0
		// fires on the next update, because 0 minus the frame time is at or below zero.
		for (int i = 0; i < m_listRushData.Count ; i++)
		{
			stRushData rushData = m_listRushData[i];
			rushData.m_fRestTime -= Time.smoothDeltaTime;
			if(rushData.m_fRestTime <= 0.0f)
			{
				Transform target = SwapPrefab.transform;
				// The rush destination is the formation slot named by the queued m_nPosIndex.
				target = SWAP_POSITION.GetFormation(rushData.m_nPosIndex);

				stGetCustomData rush;
				rush = new stGetCustomData();
				rush.Temp_Object2 = rushData.m_RushType;
				rush.Temp_Object3 = target;
				// The rush type and destination go to the rushing character's Parent in the event
				// payload. The entry is then marked for removal so it fires once.
				BaseObject.ThrowObject(rushData.m_rushCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUSH_START, rush);
				m_DeleteListTemp.Add(rushData);
			}
		}

		// Removal runs after the countdown loop, so the indices used above stay valid while the
		// loop runs.
		for (int i = 0 ; i < m_DeleteListTemp.Count ; i++)
		{
			m_listRushData.Remove(m_DeleteListTemp[i]);
		}
		m_DeleteListTemp.Clear();
	}

	float GetRushAngle()
	{
		float fReturnAngle = 0.0f;
		float fCurTime = Time.realtimeSinceStartup;
		List<RushAngleData> listAngleData = new List<RushAngleData>();

		foreach(RushAngleData temp in m_listAngleData)
		{
			if(temp == null)
			{
				continue;
			}

			if(temp.m_fLastUseTime+1.0f < fCurTime)
			{
				listAngleData.Add(temp);
			}

		}


		if(listAngleData.Count == 0)
		{
			int nRandIndex = Random.Range(0,m_listAngleData.Count);

			RushAngleData cAngledata = m_listAngleData[nRandIndex];
			if(cAngledata != null)
			{
				cAngledata.m_fLastUseTime = fCurTime;
				fReturnAngle = cAngledata.m_fRushAngle;
			}
		}
		else
		{
			int nRandIndex = Random.Range(0,listAngleData.Count);

			RushAngleData cAngledata = listAngleData[nRandIndex];
			if(cAngledata != null)
			{
				cAngledata.m_fLastUseTime = fCurTime;
				fReturnAngle = cAngledata.m_fRushAngle;
			}
		}

		return fReturnAngle;
	}

	/// <summary>
	/// Skips position 0, the active character, and returns the queued rest in swap order. With one
	/// entry or none, the result is empty.
	/// </summary>
	public override List<GameCharacter> GetWaitCharacterList()
	{
		List<GameCharacter> characterList = new List<GameCharacter>();
		for(int i = 1; i < m_listSwapCharacter.Count; ++i)
		{
			stSwapData swapdata = m_listSwapCharacter[i];
			if(swapdata != null)
				characterList.Add(swapdata.gameCharacter);
		}
		return characterList;
	}

    /// <summary>
    /// Restores the order recorded by RefreshSwapInitIndex, then hangs SwapPrefab under the "Board"
    /// child of the restored front character.
    /// </summary>
    public override void RollbackSwapSequence()
    {
        var sequenceSort = new sequenceSort();
        m_listSwapCharacter.Sort(sequenceSort);

        if (m_listSwapCharacter.Count > 0)
        {
            stSwapData temp = m_listSwapCharacter[0];
            if (temp != null && temp.gameCharacter != null)
            {
                Transform formation = BaseObject.GetChildByName(temp.gameCharacter.SelfTransform, "Board");
                if (formation != null)
                {
                    SwapPrefab.transform.parent = formation;
                    // The negated local position of the main formation slot puts that slot at the
                    // Board origin. For example, a slot at (0, 0, 2) places the prefab at (0, 0,
                    // -2).
                    SwapPrefab.transform.localPosition = GetFormation(null).GetMainCharacterFormation().localPosition * -1;
                    SwapPrefab.transform.localRotation = Quaternion.identity;
                }
            }

        }
        // RefreshSkill runs even when the list is empty or no Board child was found.
        RefreshSkill();
    }

    /// <summary>
    /// Records the current list order as the new baseline for RollbackSwapSequence, numbering the
    /// entries 0, 1, 2 and so on.
    /// </summary>
    public void RefreshSwapInitIndex()
    {
        int nIndex = 0;
         foreach (stSwapData temp in m_listSwapCharacter)
         {
             temp.m_nInitIndex = nIndex;
             ++nIndex;
         }
    }

	/// <summary>
	/// Appends the character and applies an arena skill set taken from _listmaincharacterskill
	/// rather than from the character's own data. gameCharacter is dereferenced before the null
	/// check below, so a caller must pass a non-null character.
	/// </summary>
	public override void AddArenaSwapCharacter(GameCharacter gameCharacter, List<SkillTreeInstance> _listmaincharacterskill)
	{
		stSwapData temp = new stSwapData();
		temp.fCooltime = 0.0f;
		temp.gameCharacter = gameCharacter;
        temp.bDie = false;

        gameCharacter.SwapObject = this;

		m_listSwapCharacter.Add(temp);

		// 스킬 셋팅
		if(temp.gameCharacter != null)
		{
            List<SkillTreeTemplate> listskillpassive0 = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplates(temp.gameCharacter.TreeIndex, 1);
            List<SkillTreeTemplate> listskillpassive1 = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplates(temp.gameCharacter.TreeIndex, 2);
            List<SkillTreeTemplate> listskillpassive2 = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplates(temp.gameCharacter.TreeIndex, 3);

			// A null skill list returns here, leaving the character added but without
			// ApplyCharacterSkill.
			if(_listmaincharacterskill == null)
				return;

            int nPassiveIndex0 = 0;
            int nPassiveIndex1 = 0;
			// ADD and USE skills go to slots 0 to 2 according to GROUP_ID 1 to 3, and any other
			// group is ignored. PASSIVE and TEAM_PASSIVE skills each fill passive slots from their
			// own counter. For example, two PASSIVE skills go to slots 0 and 1, and a TEAM_PASSIVE
			// skill after them also goes to slot 0.
			for(int i = 0; i < _listmaincharacterskill.Count; ++i)
			{
				if(_listmaincharacterskill[i] == null)
					continue;
				// The template is looked up by the skill's data id, and its MODE_TYPE and GROUP_ID
				// decide the call below.
				SkillTreeTemplate skilltreetemplate = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplate(_listmaincharacterskill[i].SKILL_DATA_ID);
                eSkillTreeTemplateDataModeType eModeType = skilltreetemplate.MODE_TYPE;
                int nGroup = skilltreetemplate.GROUP_ID;

                switch( eModeType )
                {
                    case eSkillTreeTemplateDataModeType.ADD:
                        if( nGroup == 1 )
                        {
                            temp.gameCharacter.SetSkillTreeAdd(
                                0,
                                _listmaincharacterskill[i].SKILL_DATA_ID,
                                _listmaincharacterskill[i].SKILL_LEVEL );
                        }
                        else if( nGroup == 2 )
                        {
                            temp.gameCharacter.SetSkillTreeAdd(
                                1,
                                _listmaincharacterskill[i].SKILL_DATA_ID,
                                _listmaincharacterskill[i].SKILL_LEVEL );
                        }
                        else if( nGroup == 3 )
                        {
                            temp.gameCharacter.SetSkillTreeAdd(
                                2,
                                _listmaincharacterskill[i].SKILL_DATA_ID,
                                _listmaincharacterskill[i].SKILL_LEVEL );
                        }
                        
                        break;

                    case eSkillTreeTemplateDataModeType.USE:
                        if( nGroup == 1 )
                        {
                            temp.gameCharacter.SetSkillTreeUse(
                                0,
                                _listmaincharacterskill[i].SKILL_DATA_ID,
                                _listmaincharacterskill[i].SKILL_LEVEL );
                        }
                        else if( nGroup == 2 )
                        {
                            temp.gameCharacter.SetSkillTreeUse(
                                1,
                                _listmaincharacterskill[i].SKILL_DATA_ID,
                                _listmaincharacterskill[i].SKILL_LEVEL );
                        }
                        else if( nGroup == 3 )
                        {
                            temp.gameCharacter.SetSkillTreeUse(
                                2,
                                _listmaincharacterskill[i].SKILL_DATA_ID,
                                _listmaincharacterskill[i].SKILL_LEVEL );
                        }
                        
                        break;
                        
                    // Each PASSIVE skill advances nPassiveIndex0, so several passives land in
                    // consecutive slots.
                    case eSkillTreeTemplateDataModeType.PASSIVE:
                        temp.gameCharacter.SetSkillTreePassive(
                            nPassiveIndex0,
                            _listmaincharacterskill[i].SKILL_DATA_ID,
                            _listmaincharacterskill[i].SKILL_LEVEL );

                                ++nPassiveIndex0;
                        
                        break;

                    // TEAM_PASSIVE uses nPassiveIndex1, which starts at 0 independently of
                    // nPassiveIndex0. Both counters feed the same SetSkillTreePassive call.
                    case eSkillTreeTemplateDataModeType.TEAM_PASSIVE:
                        temp.gameCharacter.SetSkillTreePassive(
                            nPassiveIndex1,
                            _listmaincharacterskill[i].SKILL_DATA_ID,
                            _listmaincharacterskill[i].SKILL_LEVEL );

                                ++nPassiveIndex1;
                                
                        break;
                }
			}
            // 스킬 등록
            ApplyCharacterSkill(temp.gameCharacter);
		}
	}
	
	/// <summary>
	/// Skips setup for a character already held as a main or sub character, since HasCharacter
	/// checks both. The renumbering, skill refresh and CalcIndex below still run in either case.
	/// </summary>
	public override void AddSwapCharacter(GameCharacter gameCharacter)
	{
		if(!HasCharacter(gameCharacter))
		{
			stSwapData temp = new stSwapData();
			temp.fCooltime = 0.0f;
			temp.gameCharacter = gameCharacter;
            temp.bDie = false;
            gameCharacter.SwapObject = this;

            m_listSwapCharacter.Add(temp);

			// 스킬 셋팅
			if(temp.gameCharacter != null)
			{
				// Open skills are applied before the character's own skills, and item skills are
				// layered on after both.
				ApplyMainOpenSkill(temp.gameCharacter);
				ApplyCharacterSkill(temp.gameCharacter);

				if(temp.gameCharacter.CHAR_INSTANCE_DATA != null)
				{
					ItemInstanceInfo weapon = temp.gameCharacter.CHAR_INSTANCE_DATA.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);
					ItemInstanceInfo stone = temp.gameCharacter.CHAR_INSTANCE_DATA.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE);

					// 무기 아이템 (인챈트)
					if(weapon != null && weapon.HasSkill())
					{
                        stItemSkillData skilldata0 = new stItemSkillData();
                        stItemSkillData skilldata1 = new stItemSkillData();

                        if (weapon.GetSkill(0, ref skilldata0))
                        {
                            // The weapon's first item skill becomes passive slot 1 at level 1,
                            // whatever level the item skill carries. SKILL_ID is converted to int
                            // first.
                            temp.gameCharacter.SetPassive(1, System.Convert.ToInt32(skilldata0.SKILL_ID), 1);
                        }
                        if (weapon.GetSkill(1, ref skilldata1))
                        {
                        }
					}

					// 하바나 스톤
					if(stone != null && stone.HasSkill())
					{
						stItemSkillData habanadata = new stItemSkillData();
						// The stone's first item skill is applied with the level the item skill
						// carries.
						if(stone.GetSkill(0, ref habanadata))
						{
							temp.gameCharacter.SetLanlefenSkill(System.Convert.ToInt32(habanadata.SKILL_ID), habanadata.SKILL_LEVEL);
						}
					}
				}
			}
		}

		// Renumbering precedes RefreshSkill and CalcIndex, so both see the new baseline order.
		RefreshSwapInitIndex();
		RefreshSkill();

        CalcIndex(false);
	}

	/// <summary>
	/// Detaches SwapPrefab if it hangs under this character's Board and destroys the skills of the
	/// collected characters. It then removes the entry, clears any sub slot holding the same object
	/// and finally destroys the collected GameObjects.
	/// </summary>
	public override void RemoveSwapCharacter(GameCharacter gameCharacter)
	{
		if(!HasCharacter(gameCharacter))
			return;

		List<GameCharacter> removeList = null;

		for(int i = 0; i < m_listSwapCharacter.Count; ++i)
		{
			stSwapData temp = m_listSwapCharacter[i];
			if(temp.gameCharacter == gameCharacter)
			{
				Transform formation = BaseObject.GetChildByName(temp.gameCharacter.SelfTransform, "Board");
				// SwapPrefab is released to the scene root only when it hangs under this
				// character's Board, so that destroying this character does not take the prefab
				// with it.
				if(SwapPrefab.transform.parent == formation)
				{
					SwapPrefab.transform.parent = null;
					SwapPrefab.transform.localPosition = Vector3.zero;
					SwapPrefab.transform.localRotation = Quaternion.identity;
				}

				// The collection must happen before the entry is removed, because
				// GetColumnCharacterArray finds the character through m_listSwapCharacter and
				// would return an empty list afterwards.
				removeList = GetColumnCharacterArray(temp.gameCharacter);
				if(removeList != null)
				{
					foreach(GameCharacter removechar in removeList)
					{
						DestroyPrevCharacterSkill(removechar);
					}
				}

				m_listSwapCharacter.Remove(temp);
				
				for(int j = 0; j < m_arrSubCharacter.Length; ++j)
				{
					if(m_arrSubCharacter[j] == temp.gameCharacter)
					{
						m_arrSubCharacter[j] = null;
						break;
					}
				}
				break;
			}
		}
		gameCharacter.SwapObject = null;

		// Destruction happens after the search loop and after SwapObject is cleared. The list
		// holds the removed character and every non-null sub character present at the time.
		if(removeList != null)
		{
			foreach(GameCharacter removechar in removeList)
			{
				Object.Destroy(removechar.Parent);
			}
		}

		RefreshSwapInitIndex();
		RefreshSkill();

		CalcIndex();
	}

	/// <summary>
	/// nIndex is a position in the current rotated order. Unlike RemoveSwapCharacter, this method
	/// destroys no GameObject and leaves SwapPrefab and the sub slots untouched.
	/// </summary>
	public override void RemoveSwapCharacterByIndex(int nIndex)
	{
		if(m_listSwapCharacter.Count <= nIndex)
			return;

		stSwapData swapdata = m_listSwapCharacter[nIndex];
		DestroyPrevCharacterSkill(swapdata.gameCharacter);
		swapdata.gameCharacter.SwapObject = null;
		m_listSwapCharacter.RemoveAt(nIndex);

		RefreshSwapInitIndex();
		RefreshSkill();

		CalcIndex();

	}

	public override GameCharacter GetCurrentSwapCharacter()
	{
		if(m_listSwapCharacter.Count > 0)
		{
			stSwapData temp = m_listSwapCharacter[0];
			if(temp != null)
			{
				return temp.gameCharacter;
			}
		}
		return null;
	}

	public override int GetSwapCharacterCount()
	{
		return this.m_listSwapCharacter.Count;
	}

    /// <summary>
    /// An index past the end counts as dead, so a caller scanning positions stops treating them as
    /// usable.
    /// </summary>
    public override bool IsDieCheck(int nIndex)
    {
        if (m_listSwapCharacter.Count <= nIndex)
            return true;

        stSwapData stSwapData = m_listSwapCharacter[nIndex];
        if (stSwapData != null)
        {
            return stSwapData.bDie;
        }
        
        return true;
    }

    /// <summary>
    /// A character that is not a main entry also counts as dead.
    /// </summary>
    public override bool IsDieCheck(GameCharacter mainCharacter)
    {
		for (int i = 0; i < m_listSwapCharacter.Count; ++i)
		{
			stSwapData stSwapData = m_listSwapCharacter[i];
			if(stSwapData != null && stSwapData.gameCharacter == mainCharacter)
			{
				return stSwapData.bDie;
			}
		}
        
        return true;
    }

    /// <summary>
    /// Returns true only when the stored flag actually changed. A character that is not in the list
    /// leaves everything as it is and returns false.
    /// </summary>
    public override bool MainCharacterDie(GameCharacter mainCharacter, bool bDie, bool bOtherChange = false )
    {
        bool bChange = false;
        for (int i = 0; i < m_listSwapCharacter.Count; ++i)
        {
            stSwapData stSwapData = m_listSwapCharacter[i];
            if (stSwapData.gameCharacter == mainCharacter)
            {
				if(stSwapData.bDie != bDie)
				{
					bChange = true;
				}
				
                stSwapData.bDie = bDie;

				break;
            }


        }

		return bChange;
    }

    /// <summary>
    /// With no entries the result is true.
    /// </summary>
    public override bool IsMainAllDie()
    {
        bool bRetDie = true;
        foreach(stSwapData temp in m_listSwapCharacter)
        {
            if(temp.bDie == false)
            {
                bRetDie = false;
                break;
            }
        }

        return bRetDie;
    }

	/// <summary>
	/// A position is valid when its entry is not flagged dead. The swap cooldown is not considered.
	/// </summary>
	public override bool IsValidCharacterIndex( int nIndex )
	{
		bool bRetValid = false;

		stSwapData temp = m_listSwapCharacter[nIndex];
		// 선택된 캐릭터가 Die 캐릭터 인경우 유효하지 않은걸로 판단..
		if(temp.bDie == false)
		{
			bRetValid = true;
		}
		return bRetValid;

	}

	/// <summary>
	/// Returns the position in the current rotated order, or -1 when the character is not a main
	/// entry.
	/// </summary>
	public override int GetMainCharacterIndex(GameCharacter mainCharacter)
	{
		for (int i = 0; i < m_listSwapCharacter.Count; ++i)
		{
			stSwapData stSwapData = m_listSwapCharacter[i];
            if (stSwapData.gameCharacter == mainCharacter)
            {
				return i;
            }


		}

		return -1;
	}

	public override int GetValidCharacterIndex()
	{
		bool bRetValid = false;
		int nIndex = 0;
		foreach(stSwapData temp in m_listSwapCharacter)
		{
			if(temp.bDie == false)
			{
				bRetValid = true;
				break;
			}
            
            ++nIndex;
		}

        // The result is -1 when the list is empty or every entry is flagged dead.
        if (bRetValid == false)
        {
            return -1;
        }

        return (nIndex > 0) ? nIndex - 1 : 0;
	}

	/// <summary>
	/// Needs at least two entries, otherwise it returns null. The front entry gets the configured
	/// cooldown and moves to the end while the others shift forward one place. For example, [A, B,
	/// C] becomes [B, C, A] and B is returned. The death flags and cooldowns of the incoming
	/// characters are not checked here.
	/// </summary>
	public override BaseObject NextSwapCharacter(int nIndex = 0)
	{
		if(m_listSwapCharacter.Count <= 1)
			return null;

		if(m_listSwapCharacter.Count > 0)
		{
			stSwapData temp = m_listSwapCharacter[0];
			if(temp != null)
			{
				temp.fCooltime = BaseManager<SwapCharacterManager>.Instance.SWAP_CHARACTER_INFO.nCoolTime;

				for(int i = 1; i < m_listSwapCharacter.Count; ++i)
				{
					m_listSwapCharacter[i-1] = m_listSwapCharacter[i];
				}

				m_listSwapCharacter[m_listSwapCharacter.Count - 1] = temp;
			}
		}

		return GetCurrentSwapCharacter();
	}

	/// <summary>
	/// Matches by reference against the main entries first, then the sub slots.
	/// </summary>
	public override bool HasCharacter(GameCharacter baseObject)
	{
		foreach(stSwapData temp in m_listSwapCharacter)
		{
			if(temp.gameCharacter == baseObject)
				return true;
		}

		// 은신우, 배틀 몬스터 (UID, 프레이) 
		BaseObject[] subObjectArray = GetSubCharacter();
		if(subObjectArray != null)
		{
			BaseObject subObject = null;
			for(int i = 0; i < subObjectArray.Length; ++i)
			{
				subObject = subObjectArray[i];
				if(subObject == baseObject)
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Matches by TreeIndex. Every main entry must have a non-null gameCharacter, or the first loop
	/// throws. Sub slots that are null or not a GameCharacter are skipped.
	/// </summary>
	public override bool HasCharacter(int nTreeIndex)
	{
		foreach(stSwapData temp in m_listSwapCharacter)
		{
			if(temp.gameCharacter.TreeIndex == nTreeIndex)
				return true;
		}

		// 은신우, 배틀 몬스터 (UID, 프레이) 
		BaseObject[] subObjectArray = GetSubCharacter();
		if(subObjectArray != null)
		{
			GameCharacter subCharacter = null;
			for(int i = 0; i < subObjectArray.Length; ++i)
			{
				subCharacter = subObjectArray[i] as GameCharacter;

				if(subCharacter == null)
					continue;
				if(subCharacter.TreeIndex == nTreeIndex)
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Empty in this class. Because it is virtual, a derived type can supply the index calculation.
	/// It is called with false after an add and with the default true after a removal.
	/// </summary>
	public virtual void CalcIndex(bool bRefreshMain = true)
	{

    }

    /// <summary>
    /// Uses each object's live ObjectState rather than the bDie flags, and includes sub characters.
    /// Null items are skipped, so an empty team counts as all dead.
    /// </summary>
    public override bool IsAllDie()
    {
        List<GameCharacter> listChar = GetAllCharacterArray();
        foreach (var target in listChar)
        {
            if (target == null)
                continue;

            if (target.ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE)
            {
                return false;
            }
        }
        return true;
    }


    /// <summary>
    /// Looks only at sub characters. Any one in the RUSH state makes the result true.
    /// </summary>
    public override bool IsCheckRush()
    {
        BaseObject[] arrSubCharacter = GetSubCharacter();
        if (arrSubCharacter == null)
        {
            return false;
        }

        for (int i = 0; i < arrSubCharacter.Length ; ++i)
        {
            if (arrSubCharacter[i] == null)
                continue;
            if( arrSubCharacter[i].ObjectState == eBaseObjectState.E_OBJECT_STATE_RUSH )
                return true;
        }

        return false;
    }
    /// <summary>
    /// The main-character counterpart of IsCheckRush, reporting whether any main entry is in the
    /// RUSH state.
    /// </summary>
    public override bool IsCheckSpecialRush()
    {
        // 대표자 캐릭들
        for (int i = 0; i < m_listSwapCharacter.Count; ++i)
        {
            stSwapData swapdata = m_listSwapCharacter[i];
            if (swapdata.gameCharacter.ObjectState == eBaseObjectState.E_OBJECT_STATE_RUSH)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false as soon as any main character's AI is in SOCIAL status. Characters without an
    /// AI are ignored, and an empty team returns true.
    /// </summary>
    public override bool IsCheckIntoEnd()
    {
        // 대표자 캐릭들
        for (int i = 0; i < m_listSwapCharacter.Count; ++i)
        {
            stSwapData swapdata = m_listSwapCharacter[i];
            BaseAI aiController = swapdata.gameCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI, null, null, null) as BaseAI;
            if( aiController == null)
                continue;
            if (aiController.CurrentStatus == eAIStatus.E_AI_STATUS_SOCIAL)
            {
                return false;
            }
        }
        return true;
    }

	/// <summary>
	/// Only queues the request. UpdateSwapCharacter fires it once fDelay seconds of smoothed frame
	/// time have passed, using the rush type, position index and rushing character.
	/// </summary>
	public override void RunRush(stRushData.eRushType rushType, GameCharacter mainCharacter, GameCharacter rushCharacter, BaseObject Target, float fDelay = 0.0f, int nPosIndex = 0)
	{
		stRushData temp = new stRushData();
		temp.m_RushType = rushType;
		temp.m_nPosIndex = nPosIndex;
		temp.m_mainCharacter = mainCharacter;
		temp.m_rushCharacter = rushCharacter;
		temp.m_Target = Target;
		temp.m_fRestTime = fDelay;
		m_listRushData.Add(temp);
	}

	/// <summary>
	/// Resets every main entry's cooldown so each one can be swapped in at once.
	/// </summary>
	public override void InitSwapCooltime()
	{
		foreach(stSwapData temp in m_listSwapCharacter)
		{
			temp.fCooltime = 0.0f;
		}
	}

	/// <summary>
	/// A character that is not a main entry reports 0, the same value as a ready character.
	/// </summary>
	public override float GetSwapCooltime(GameCharacter baseObject)
	{
		foreach(stSwapData temp in m_listSwapCharacter)
		{
			if(temp.gameCharacter == baseObject)
			{
				return temp.fCooltime;
			}
		}
		return 0;
	}

	public override float GetSwapCooltime(int nIndex = 0)
	{
		stSwapData temp = m_listSwapCharacter[nIndex];
		if(temp != null)
		{
			return temp.fCooltime;
		}
		return 0;
	}
	
	/// <summary>
	/// Every mode change first restores full HP. LOBBY turns the character into an idle display
	/// piece, and GAME re-enables it with automatic AI. Any other mode gets only the HP reset.
	/// </summary>
	private void _CharacterModeChange(eSwapCharacterModeType modeType, BaseObject character, bool bMainCharacter)
	{
		if(character == null)
			return;

		stGetCustomData customdata = new stGetCustomData();

		// 피통 풀피
		BaseObject.ThrowObject(character.Parent, eThrowEventType.E_THROW_EVENT_TYPE_INIT_HP);
		
		// 대기/메인메뉴.
		if(modeType == eSwapCharacterModeType.E_SWAP_CHARACTER_MODE_LOBBY)
		{
			// 비활성화
			customdata = new stGetCustomData();
			customdata.Temp_Bool1 = false;
			BaseObject.ThrowObject(character.Parent, eThrowEventType.E_THROW_EVENT_TYPE_ENABLE, customdata);

			// The nav agent is switched off directly on the component, separately from the disable
			// event above.
			UnityEngine.AI.NavMeshAgent navAgent = character.SelfObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
			if(navAgent != null)
			{
					navAgent.enabled = false;
			}

			// AI 제거.
			customdata.Temp_Bool1 = false;
			BaseObject.ThrowObject(character.Parent, eThrowEventType.E_THROW_EVENT_TYPE_CLEAR_AI, customdata);

			UnityEngine.Animator animator = character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR, null, null, null) as UnityEngine.Animator;
			if(animator != null)
			{
				// The animator's "State" parameter is set to 1 for the idle lobby pose.
				animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"),1);
			}
			
			// 렌더러를 다시 활성화
			BaseObject.ThrowObject(character.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RENDER_ENABLE);

			// 타겟 비우기.
			customdata.Temp_Object1 = null;
			BaseObject.ThrowObject(character.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, customdata);

		}
		// 실제 게임에서 사용될 때.
		else if(modeType == eSwapCharacterModeType.E_SWAP_CHARACTER_MODE_GAME)
		{
			// 활성화.
			BaseObject.ThrowObject(character.Parent, eThrowEventType.E_THROW_EVENT_TYPE_ENABLE);

			// 게임용 모드변경.
			BaseObject.ThrowObject(character.Parent, eThrowEventType.E_THROW_EVENT_TYPE_GAME_MODE);
			// A fresh payload with Temp_Bool1 true turns automatic AI on.
			customdata = new stGetCustomData();
			customdata.Temp_Bool1 = true;
			BaseObject.ThrowObject(character.Parent, eThrowEventType.E_THROW_EVENT_TYPE_AUTO_AI, customdata);
		}
	}

	/// <summary>
	/// The order is rolled back first, so the list and SwapPrefab are restored before each main
	/// character and then each non-null sub character is switched.
	/// </summary>
	public override void ModeChange(eSwapCharacterModeType modeType)
	{
		if(m_listSwapCharacter == null)
			return;

		RollbackSwapSequence();
		foreach(stSwapData data in m_listSwapCharacter)
		{
			_CharacterModeChange(modeType, data.gameCharacter, true);
		}

		BaseObject[] subObjectArray = GetSubCharacter();
		if(subObjectArray != null)
		{
			BaseObject subObject = null;
			for(int i = 0; i < subObjectArray.Length; ++i)
			{
				subObject = subObjectArray[i];
				if(subObject == null)
					continue;
				_CharacterModeChange(modeType, subObject, false);
			}
		}
	}

	/// <summary>
	/// Destroys the Parent of every main and sub character, then empties the main list and nulls
	/// every sub slot, leaving the array at its length.
	/// </summary>
	public override void Clear()
	{
		List<GameCharacter> retArray = GetAllCharacterArray();
		GameCharacter temp = null;
		for (int i = 0; i < retArray.Count; ++i)
		{
			temp = retArray[i];
			BaseObject tempParent = temp.Parent;
			if(tempParent != null)
				GameObject.Destroy(tempParent);
		}
		
		m_listSwapCharacter.Clear();
		for(int i = 0; i < m_arrSubCharacter.Length; ++i )
		{
			m_arrSubCharacter[i] = null;
		}
    }
}
