/*
 * Drives two combat UI behaviours for the local player: queued UI effect groups and skill
 * highlights. QueingCombatData finds the prefab list registered for a state number through
 * GetCombatUIData. It instantiates each prefab with NGUI, hides those carrying a CombatUIEndCheck,
 * and queues them as one group. While a ready StageState is current, Update advances only the
 * front group and destroys it once every member reports END, so groups play one after another.
 * Every m_fLimitTime seconds Update also calls _CheckHighLight, which gathers enemy state codes
 * into the static s_ListTemp and toggles highlights for reserved skills whose invoke type matches;
 * CheckComboSkill and _SearchValidState read the result of the last such pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 전투 시스템에 관련된 UI에 대한 데이터를 가집니다.

public class CombatUISystem : CacheObject
{
	/// <summary>
	/// Seconds accumulated toward the next highlight pass; Update resets it to zero after each
	/// pass, so any surplus over m_fLimitTime is dropped.
	/// </summary>
	private float m_fElapsedTime = 0;

	/// <summary>
	/// Searched in list order by GetCombatUIData and IsValid, so if two entries share a state
	/// number only the first one is ever used.
	/// </summary>
	[SerializeField]
	public List<stCombatUIData> m_listCombatUIData = new List<stCombatUIData>();	// 전투 UI 데이터

	/// <summary>
	/// Each entry is the group built by one QueingCombatData call; only the front group is advanced
	/// by Update, and an empty group is never enqueued.
	/// </summary>
	private Queue<List<CombatUIEndCheck>> m_queueEndCheck = new Queue<List<CombatUIEndCheck>>();		// 체크해야되는 리스트
	/// <summary>
	/// Index 0 is the highlight for the first reserved skill and index 1 for the second; set
	/// through SetHighLightSkill_1 and toggled by _CheckCharacter.
	/// </summary>
	private GameObject[] m_arrHighLightSkill_1 = new GameObject[2];		// 1P의 하이라이트 포인터
	private GameObject[] m_arrHighLightSkill_2 = new GameObject[2];		// 1P의 하이라이트 포인터
	private GameObject[] m_arrHighLightSkill_3 = new GameObject[2];		// 1P의 하이라이트 포인터

	/// <summary>
	/// In seconds; with 0.25 the highlight pass runs about four times per second of smoothed frame
	/// time.
	/// </summary>
	private float m_fLimitTime = 0.25f;											// 체크 시간	

	/// <summary>
	/// Skill data indices whose invoke type matched an enemy state in the last highlight pass;
	/// cleared and rebuilt by _CheckHighLight.
	/// </summary>
	private List<int> m_listComboSkill = new List<int>();

	//==============================================================================
	//==============================================================================
	public bool CheckComboSkill(int nSkillDataIndex)
	{
		// Reflects only the most recent highlight pass, so the answer can trail enemy state
		// changes by about m_fLimitTime.
		return m_listComboSkill.Contains (nSkillDataIndex);
	}


	//==============================================================================
	//==============================================================================
	// 전투 UI를 리셋합니다.
	public void ClearQueingCombatData()
	{
		// 리스트가 남아있다면 리셋처리합니다.
		if ( 0 < m_queueEndCheck.Count )
		{
			// Empties every queued group, not just the front one; the Count check above guarantees
			// the first Dequeue has an element to take.
			while( true )
			{
				List<CombatUIEndCheck> list = m_queueEndCheck.Dequeue();
				if( null != list )
				{
					for (int i = 0; i < list.Count; ++i) if (list[i].SelfObject != null) Object.Destroy (list[i].SelfObject);
					list.Clear();
				}
				if( m_queueEndCheck.Count == 0 )
					break;
			}

			m_queueEndCheck.Clear();
		}
	}

	//==============================================================================
	//==============================================================================
	public void QueingCombatData(int nState)
	{
		// On failure GetCombatUIData hands out the dummyData placeholder, so the entry is used
		// only when it returns true.
		stCombatUIData stCombat;
		if( GetCombatUIData(nState, out stCombat) )
		{
			// 전투 UI가 존재한다면 CombatUIEndCheck의 리스트를 만들어주시면 됩니다.
			//
			if( 0 < stCombat.ListUIObject.Count )
			{
				List<CombatUIEndCheck> list = new List<CombatUIEndCheck>();
				for(int nIndex = 0 ; nIndex < stCombat.ListUIObject.Count ; ++nIndex )
				{
					if( null == stCombat.ListUIObject[nIndex] )
						continue;

					// NGUITools.AddChild with a null parent instantiates the prefab at the root;
					// objects without a CombatUIEndCheck are instantiated but not added to the
					// group.
					GameObject obj = NGUITools.AddChild( null, stCombat.ListUIObject[nIndex]);
					if( null == obj )
						continue;

					CombatUIEndCheck endCheck = obj.GetComponent<CombatUIEndCheck>();
					if( null != endCheck )
					{
						endCheck.SelfObject.SetActive(false);
						list.Add(endCheck);
					}
				}

				// A state with no usable prefabs queues nothing, so it never holds up the groups
				// behind it.
				if( 0 < list.Count )
				{
					m_queueEndCheck.Enqueue( list);
				}
			}
		}
	}

	//==============================================================================
	//==============================================================================
	void Update()
	{
		// Unless the current state is a StageState with READY set, neither the queue nor the
		// highlight timer advances this frame.
		StageState stageState = BaseManager<StateManager>.Instance.GetCurrentState() as StageState;

		if( stageState == null )
			return;
		
		if (!stageState.READY)
			return;
		
		// 엔드 체크
		if( 0 < m_queueEndCheck.Count )
		{
			// Only the front group is advanced; later groups wait untouched until it is dequeued,
			// which keeps queued effects in order.
			List<CombatUIEndCheck> list = m_queueEndCheck.Peek();
			// Counts members already in the END state; for a group of three with two ended it
			// reaches 2 and the group stays at the front.
			int nLifeIndex = 0;
			for(int i = 0 ; i < list.Count ; ++i )
			{
				if( eCombatUIEndCheckState.E_COMBAT_UI_ENDCHECK_RUNNING == list[i].END_CHECK_STATE )
				{
					// A member that switches to END inside Running is counted in the same frame,
					// because the END test follows.
					list[i].Running();
				}

				if( eCombatUIEndCheckState.E_COMBAT_UI_ENDCHECK_END == list[i].END_CHECK_STATE )
				{
					++nLifeIndex;
				}
			}

			// The group completes only when every member has ended; its objects are destroyed
			// before it leaves the queue.
			if( list.Count == nLifeIndex )
			{
				// 해당 이펙트들 제거 예약
				for(int i = 0 ; i < list.Count ; ++i )
				{
					if( null != list[i].SelfObject )
						Object.Destroy( list[i].SelfObject );
				}

				// 완료된건 지워줍니다.
				m_queueEndCheck.Dequeue();
			}
		}

		// 전투 연출.
		m_fElapsedTime += Time.smoothDeltaTime;

		// Example: at 60 frames per second roughly 15 frames pass between highlight passes with
		// the 0.25 limit.
		if( m_fLimitTime <= m_fElapsedTime )
		{
			_CheckHighLight();
			m_fElapsedTime = 0.0f;
		}
	}

	//==============================================================================
	//==============================================================================
	// 하이라이트를 체킹합니다.
	private void _CheckHighLight()
	{
		// Cleared first, so even the early returns below leave no state codes from the previous
		// pass.
		s_ListTemp.Clear();

		// Only the logged-in user's swap group is used; if it or its current character is missing,
		// no highlight changes and m_listComboSkill keeps its previous contents.
		BaseSwapCharacter swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);

		if( null == swapCharacter )
			return;

		GameCharacter selfCharacter = swapCharacter.GetCurrentSwapCharacter();
		if (null == selfCharacter)
			return;

		// The enemy set is chosen by the team of the current character's parent, which is cast to
		// HaObject.
		eHavanaTeamType selfTeamType = (selfCharacter.Parent as HaObject).TeamType;

		// 내가 상대로 체크해야될 리스트 땡겨오기
		BaseManager<HaObjectManager>.Instance.GetEnemy(selfTeamType, ref s_ListHaObjectTemp);
		// Each enemy adds its state number (NONE excluded) plus the codes 100, 101 and 102 for
		// fire, ice and poison damage-over-time; duplicates are skipped, so two burning enemies
		// add 100 once.
		HaObject haObject = null;
		for (int i = 0; i < s_ListHaObjectTemp.Count; ++i)
		{
			haObject = s_ListHaObjectTemp[i];
			if (haObject == null)
			{
				continue;
			}
			
			eHavanaObjectState nState = haObject.GetHavanaState();
			if( eHavanaObjectState.E_HAVANA_STATE_NONE != nState )
			{
				if( !s_ListTemp.Contains((int)nState) )
					s_ListTemp.Add((int)nState);
			}

			if (haObject.IsCharacterDotState(eCharacterState.E_CHARACTER_STATE_FIRE))
			{
				if (false == s_ListTemp.Contains(100))
				{
					s_ListTemp.Add(100);
				}
			}

			if (haObject.IsCharacterDotState(eCharacterState.E_CHARACTER_STATE_ICE))
			{
				if (false == s_ListTemp.Contains(101))
				{
					s_ListTemp.Add(101);
				}
			}

			if (haObject.IsCharacterDotState(eCharacterState.E_CHARACTER_STATE_POISON))
			{
				if (false == s_ListTemp.Contains(102))
				{
					s_ListTemp.Add(102);
				}
			}
		}


		// 스킬 체크하기.
		// 1.1, 2.1 조작계에 하이라이트가 들어간다.
		// 0	1	2
		// x	o	x
		m_listComboSkill.Clear();

		// Each tree index gives one main character paired with its own highlight array; a null
		// character is skipped inside _CheckCharacter.
		GameCharacter mainCharacter_1 = swapCharacter.GetMainCharacter(HavanaGlobal.KEI_TREE_INDEX);
		GameCharacter mainCharacter_2 = swapCharacter.GetMainCharacter(HavanaGlobal.IRENE_TREE_INDEX);
		GameCharacter mainCharacter_3 = swapCharacter.GetMainCharacter(HavanaGlobal.LEAH_TREE_INDEX);

		_CheckCharacter (swapCharacter, mainCharacter_1, m_arrHighLightSkill_1);
		_CheckCharacter (swapCharacter, mainCharacter_2, m_arrHighLightSkill_2);
		_CheckCharacter (swapCharacter, mainCharacter_3, m_arrHighLightSkill_3);

		// The enemy states are kept until the next pass starts, so _SearchValidState reads this
		// pass's states; the enemy list is emptied now.
		s_ListHaObjectTemp.Clear();
	}

	// 하이라이트 세팅.
	private void _CheckCharacter(BaseSwapCharacter swapCharacter, GameCharacter mainCharacter, GameObject[] arrHighLight)
	{
		if (null == mainCharacter)
			return;

		bool bFirstValid = false;
		bool bSecondValid = false;

		// Only reserved slots 0 and 1 are checked, matching the two entries of arrHighLight.
		SkillInstance firstSkill = mainCharacter.GetReserveSkill(0);
		SkillInstance secondSkill = mainCharacter.GetReserveSkill(1);					

		if (null != firstSkill)
		{
			// A skill with no data set or with invoke type 0 never matches, so its highlight is
			// switched off.
			int nInvokeType = 0;

			if (firstSkill.DataSet.HasValue == true)
				nInvokeType = firstSkill.DataSet.Value.INVOKE_TYPE;

			if (nInvokeType != 0) {
				// A match means some enemy currently carries the code equal to this invoke type,
				// e.g. invoke type 100 matches while an enemy is burning.
				bFirstValid = s_ListTemp.Contains (nInvokeType);
			}

			if (bFirstValid == true) {
				m_listComboSkill.Add (firstSkill.SkillDataIndex);
			}
		}

		if (null != secondSkill)
		{
			int nInvokeType = 0;

			if (secondSkill.DataSet.HasValue == true)
				nInvokeType = secondSkill.DataSet.Value.INVOKE_TYPE;

			if (nInvokeType != 0) {
				bSecondValid = s_ListTemp.Contains (nInvokeType);
			}

			if (bSecondValid == true) {
				m_listComboSkill.Add (secondSkill.SkillDataIndex);
			}
		}

		// 반영.
		if (null != arrHighLight[0])
		{
			// 일치.
			if( arrHighLight[0].activeSelf != bFirstValid )
				arrHighLight[0].SetActive(bFirstValid);
		}

		// As with slot 0 above, SetActive runs only when the wanted state differs from activeSelf,
		// and an unassigned highlight object is skipped.
		if (null != arrHighLight[1])
		{
			// 일치.
			if( arrHighLight[1].activeSelf != bSecondValid )
				arrHighLight[1].SetActive(bSecondValid);
		}
	}

	//==============================================================================
	// 자신이 사용할 스킬 중 상대가 가지고 있는 상태와 일치하는 상태가 있는지 체크한다.
	//==============================================================================
	public bool _StateValidCheck( SkillInstance checkSkillInstance, List<SkillConditionSkill> listConditionSkill, List<int> listState, bool bLinkCheck)
	{
		// Returns true at the first condition entry that accepts the skill against listState; a
		// null argument or an empty condition list gives false.
		if (null == checkSkillInstance || null == listConditionSkill || null == listState)
			return false;

		for (int i = 0; i < listConditionSkill.Count; ++i)
		{
			// 각각의 입력받은 리스트가 체크하고자 하는 스킬을 가지는지를 체크한다.
			bool bValid = listConditionSkill[i].CheckConditionSkill(checkSkillInstance.SkillDataIndex, listState, bLinkCheck);
			if (true == bValid)
			{
				return bValid;
			}
		}

		return false;
	}

	//==============================================================================
	// 스킬이 해당하는 리스트에 포함되는지를 체크할 때 사용합니다.
	//==============================================================================
	public int _CheckSkillData( SkillInstance checkSkillInstance, List<SkillConditionSkill> listConditionSkill, bool bLinkCheck)
	{
		// Returns the first nonzero state number any entry reports for the skill, in list order; 0
		// means no match or a null argument.
		if (null == checkSkillInstance || null == listConditionSkill)
			return 0;

		for (int i = 0; i < listConditionSkill.Count; ++i)
		{
			// 각각의 체크하고자 하는 리스트중에 입력받은 스킬이 포함되는지를 체크한다.
			int nStateType = listConditionSkill[i].CheckConditionSkillState(checkSkillInstance.SkillDataIndex, bLinkCheck);
			if (0 != nStateType)
			{
				return nStateType;
			}
		}

		return 0;
	}

	//==============================================================================
	// 해당하는 스킬이 상태 스킬인지?
	//==============================================================================
	public bool CheckSkillStateType(int nSkillDataIndex, ref string strInvokeName, ref Color colorInvokeColor, ref string strInvokeSpriteName, ref string strEffectSpriteName)
	{
		// Index 0, a skill without data, or invoke type 0 return false and leave every ref
		// argument unchanged.
		if (0 == nSkillDataIndex)
			return false;

		SkillDataSet dataSet;

		if (false == BaseManager<SkillManager>.Instance.TryGetSkillDataSet(nSkillDataIndex, out dataSet))
			return false;

		int nType = dataSet.INVOKE_TYPE;
		
		if (0 == nType)
			return false;

		// Receiver
		if (100 <= nType)
		{
			// Receiver types (100 and above) are reduced by integer division before the lookups,
			// so 101 and 102 both become 1; initiator types below 100 are used as they are.
			nType = nType / 100;
			strInvokeName = BaseManager<StringTable>.Instance.GetString("STRING_SKILL_CHAIN");
			strInvokeSpriteName = BaseManager<GameSetting>.Instance.GetInvokeSkillIcon_Receiver( nType );
			colorInvokeColor = BaseManager<GameSetting>.Instance.GetInvokeSkillColor( nType );
		}
		else
		{
			strInvokeName = BaseManager<StringTable>.Instance.GetString("STRING_SKILL_INIT");
			strInvokeSpriteName = BaseManager<GameSetting>.Instance.GetInvokeSkillIcon_Initiator( nType );
			colorInvokeColor = BaseManager<GameSetting>.Instance.GetInvokeSkillColor( nType );
		}

		// The result icon is looked up with the reduced type in both branches.
		strEffectSpriteName = BaseManager<GameSetting>.Instance.GetInvokeSkillIcon_Result( nType );
		return true;
	}

	//==============================================================================
	// 스킬의 상태 타입 체크
	//==============================================================================
	public bool CheckSkillStateType(GameCharacter ownerCharacter, BaseObject subCharacter, SkillInstance skillInstance, ref int nType, ref int nState)
	{
		if (null == skillInstance)
			return false;

		// START 이펙트에서 무조건 처리하는 상태는 체크한다.
		for (int j = 0; j < 5; ++j)
		{
			// The first START-stage ability of type CROWD_CONTROL ends the method with nType 1 and
			// nState set to its value truncated to an int.
			List<Skill_TemplateData> listEffect = skillInstance.GetSkillTemplateList(eSkillComboType.SKILL_START);
			for (int i = 0; i < listEffect.Count; ++i)
			{
				eGrowStatusType nAbilityType = eGrowStatusType.LVL;
				float fValue = 0;
				List<string> listData = listEffect[i].GetListString(eSkillTemplateProperty.ABILITY);

				for (int k = 0; k < listData.Count; ++k)
				{
					// Ability entries are strings converted with Convert.ToInt32, which throws
					// FormatException on a non-numeric entry.
					BaseManager<SkillManager>.Instance.GetAbilityData(System.Convert.ToInt32(listData[k]), ref nAbilityType, ref fValue);

					// 상태이상이 걸린다.
					if (nAbilityType == eGrowStatusType.CROWD_CONTROL)
					{
						nType = 1;
						nState = (int)fValue;					
						return true;
					}
				}
			}
		}

		// 스킬상태.
		List<SkillConditionSkill> listSkillConditionSkill = BaseManager<SkillManager>.Instance.GetSkillConditionSkill(ownerCharacter);

		// Failing that, the owner's condition list is searched without the link flag, then the sub
		// character's with it; a match yields nType 2 and the returned state number.
		int nstate = _CheckSkillData(skillInstance, listSkillConditionSkill, false);
		if (0 != nstate)
		{
			nType = 2;
			nState = nstate;
			return true;
		}

		listSkillConditionSkill = BaseManager<SkillManager>.Instance.GetSkillConditionSkill(subCharacter);

		nstate = _CheckSkillData(skillInstance, listSkillConditionSkill, true);
		if (0 != nstate)
		{
			nType = 2;
			nState = nstate;
			return true;
		}

		return false;
	}

	//==============================================================================
	// 보유중인 콤보가 가지고 있는 유닉 상태의 리스트를 참조하여 뽑심...
	//==============================================================================
	public bool _SearchValidState(BaseObject characterObject, BaseSwapCharacter swapCharacter)
	{
		// The cast result is used without a null check, so characterObject must be a
		// GameCharacter.
		GameCharacter mainCharacter = characterObject as GameCharacter ;

		SkillInstance firstSkill = mainCharacter.GetReserveSkill(0);
		SkillInstance secondSkill = mainCharacter.GetReserveSkill(1);

		// Only skills that are off cooldown (rest cooltime of zero or less) qualify; the states are
		// those of the last highlight pass.
		if (null != firstSkill && 0 >= firstSkill.GetRestCooltime())
		{
			// Unlike _CheckCharacter, the first matching skill returns true at once and nothing is
			// highlighted or recorded.
			int nInvokeType = 0;
			
			if (firstSkill.DataSet.HasValue == true)
				nInvokeType = firstSkill.DataSet.Value.INVOKE_TYPE;
			
			if (nInvokeType != 0)
			{
				if (s_ListTemp.Contains(nInvokeType))
				{
					return true;
				}
			}
		}

		if (null != secondSkill && 0 >= secondSkill.GetRestCooltime() )
		{
			int nInvokeType = 0;
			
			if (secondSkill.DataSet.HasValue == true)
				nInvokeType = secondSkill.DataSet.Value.INVOKE_TYPE;
			
			if (nInvokeType != 0)
			{
				if (s_ListTemp.Contains(nInvokeType))
				{
					return true;
				}
			}
		}

		return false;
	}

	//==============================================================================
	// 스킬 시스템에 전투 UI 데이터 리스트를 생성해준다.
	//==============================================================================
	public void AddCombatUIData(int nState)
	{
		// Each call appends a new entry with an empty prefab list even if nState already exists;
		// lookups keep returning the earlier entry.
		stCombatUIData stTemp;

		// 신규 등록
		stTemp = new stCombatUIData();
		stTemp.nState = nState;
		stTemp.ListUIObject = new List<GameObject>();
		
		// 리스트.
		m_listCombatUIData.Add(stTemp);
	}

	//==============================================================================
	// 상태 번호로 리스트된 전투 스텟을 참조한다.
	//==============================================================================
	public bool GetCombatUIData(int nState, out stCombatUIData combatUIData)
	{
		for (int i = 0; i < m_listCombatUIData.Count; ++i)
		{
			if (m_listCombatUIData[i].nState == nState)
			{
				combatUIData = m_listCombatUIData[i];
				return true;
			}
		}

		// On failure the out value is the shared dummyData field, so callers must test the return
		// value first.
		combatUIData = dummyData;
		return false;
	}

	/// <summary>
	/// Placeholder returned through GetCombatUIData when no entry has the requested state.
	/// </summary>
	private stCombatUIData dummyData = new stCombatUIData();
	//==============================================================================
	// 해당 상태에 대한 전투 UI가 있는지 판단
	//==============================================================================
	public bool IsValid(int nState)
	{
		// Same first-match rule as GetCombatUIData, without handing out the entry.
		for (int i = 0; i < m_listCombatUIData.Count; ++i)
		{
			if (m_listCombatUIData[i].nState == nState)
			{
				return true;
			}
		}

		return false;
	}

	// 스킬 하이라이트를 셋팅
	public void SetHighLightSkill_1(GameObject highLightObject_1, GameObject highLightObject_2)
	{
		// Slot 0 goes with the first reserved skill and slot 1 with the second; a null slot is
		// ignored by _CheckCharacter.
		m_arrHighLightSkill_1[0] = highLightObject_1;
		m_arrHighLightSkill_1[1] = highLightObject_2;
	}

	// 스킬 하이라이트를 셋팅
	public void SetHighLightSkill_2(GameObject highLightObject_1, GameObject highLightObject_2)
	{
		m_arrHighLightSkill_2[0] = highLightObject_1;
		m_arrHighLightSkill_2[1] = highLightObject_2;
	}

	// 스킬 하이라이트를 셋팅
	public void SetHighLightSkill_3(GameObject highLightObject_1, GameObject highLightObject_2)
	{
		m_arrHighLightSkill_3[0] = highLightObject_1;
		m_arrHighLightSkill_3[1] = highLightObject_2;
	}

	//==============================================================================
	// 키워드 리스트
	private static List<int> s_ListTemp = new List<int>();
	
	// 캐릭터 체크용 리스트
	private static List<HaObject> s_ListHaObjectTemp = new List<HaObject>();	
}
