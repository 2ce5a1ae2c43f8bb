/*
 * Holds one team of swappable characters. Queries about the main characters are virtual members
 * with default results (null, 0, false or -1). The class itself keeps six sub-character slots, two
 * defence-tower slots, one public sub character, camp passives keyed by column and row, a bubble
 * counter with a pending reservation, and queued network operations. Sub characters enter through
 * SetSubCharacter, which strips the old occupant's camp skills, applies the newcomer's and
 * re-sorts the slots. ApplySwapPrefab loads the formation and raises IS_LOAD_FORMATION; the warp
 * methods then place living subs at given transforms or formation points. Pending skills reserve
 * bubbles, so USABLE_BUBBLE drops before the bubbles are spent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using SimpleJSON;

/// <summary>
/// Derives from BaseObject, which gives it StartCoroutine, Destroy and ThrowObject. It reports
/// E_OBJECT_TYPE_SWAP, and by default E_SWAP_TYPE_NONE.
/// </summary>
public class BaseSwapCharacter : BaseObject
{
	
	/// <summary>
	/// AddOperationSwap reads this name and queues network operations only when it contains the
	/// local login id. It must therefore be non-null before that call runs in multiplayer.
	/// </summary>
	public string SWAP_NAME { get; set; }
	/// <summary>
	/// Set to false at the start of ApplySwapPrefab and to true when LoadSwapPrefab ends. It is
	/// also set to true when the loaded prefab has no SwapCharacterPosition, so callers can poll
	/// IS_LOAD_FORMATION to wait for the load.
	/// </summary>
	private bool	m_bFormationLoad	= false;
	public bool		IS_LOAD_FORMATION
	{
		get {
			return m_bFormationLoad;
		}
	}


	/// <summary>
	/// Camp passives are found by (Column, Row), and GetCampPassive creates missing entries on
	/// demand. The key (-1, -1) is the team-wide camp; (column, 0) is a main character and (column,
	/// j+1) is sub slot j.
	/// </summary>
	protected	List<CampPassive>					m_listCampPassive	= new List<CampPassive>();
	/// <summary>
	/// Six fixed slots, where null marks an empty slot. The sort in SetSubCharacter moves nulls to
	/// the end, so occupied slots normally sit at the front.
	/// </summary>
	protected	GameCharacter[]						m_arrSubCharacter	= new GameCharacter[MAX_SUB_CHARACTER];
	/// <summary>
	/// Two tower slots, kept the same way as the sub slots and always re-sorted by SetDefenceTower.
	/// </summary>
	protected	GameCharacter[]						m_arrDefenceTower	= new GameCharacter[MAX_DEFENCE_TOWER];
	/// <summary>
	/// Held apart from the slot arrays. SetPublicSubCharacter destroys the previous one's
	/// GameObject, while ReplacePublicSubCharacter only overwrites the reference.
	/// </summary>
	protected	GameCharacter						m_publicSubCharacter;


	/// <summary>
	/// ApplyCharacterSkill uses this as the number of rows it walks within a character's column.
	/// </summary>
	private const int	MAX_MAIN_CHARACTER	= 3;
	private const int	MAX_SUB_CHARACTER	= 6;
	private const int	MAX_DEFENCE_TOWER	= 2;


	//------------------------------------------------------------------------------------------------------------
	//		Rush 용 데이터
	protected	List<stRushData>								m_listRushData			= new List<stRushData>();
	
	/// <summary>
	/// addConditionSkill fills this list and skips duplicates; no member of this class removes
	/// entries.
	/// </summary>
	protected	List<SkillConditionSkill>						m_listConditionSkill	= new List<SkillConditionSkill>();
	public List<SkillConditionSkill> ConditionSkill_List
	{
		get {
			return m_listConditionSkill;
		}
	}

	//------------------------------------------------------------------------------------------------------------
	//		 다음 교체 캐릭터의 쿨타임
	public OnBubbleMessage		m_BubbleMessage;
	/// <summary>
	/// Seconds that must pass between accepted WarpMasterSkill calls, measured from
	/// m_fLastUseWarpSkill.
	/// </summary>
	private		float		m_fWarpSkillCooltime	= 5f;
	public float WARP_SKILL_COOLTIME
	{
		get {
			return m_fWarpSkillCooltime;
		}
	}
	/// <summary>
	/// UpdateSwapCharacter counts this down toward zero every frame, and the setter lets callers
	/// restart it.
	/// </summary>
	private		float		m_fGlobalCooltime		= 0f;
	public float GLOBAL_SWAP_COOLTIME
	{
		get {
			return m_fGlobalCooltime;
		}
		set {
			m_fGlobalCooltime	= value;
		}
	}



	//------------------------------------------------------------------------------------------------------------
	//		Swap Prefab
    protected GameObject m_swapPrefab;
	protected SwapCharacterPosition m_SwapPosition;
    public GameObject SwapPrefab
	{
		get
		{
			// On first read, instantiates a copy of the default prefab at the origin. If the load
			// returns null, the getter keeps returning null and tries again on the next read. This
			// path does not set m_SwapPosition.
			if( m_swapPrefab == null )
			{
				GameObject tempObject = DataLoader.Load<GameObject>("SwapCharacter");
				if( tempObject != null )
				{
					m_swapPrefab = GameObject.Instantiate(tempObject, Vector3.zero, Quaternion.identity) as GameObject;
				}

			}
			return m_swapPrefab;
		}
		// Assigning refreshes m_SwapPosition from the new object's component. Assigning null
		// leaves the previous m_SwapPosition in place.
		set
		{
			m_swapPrefab = value;
			if( m_swapPrefab != null )
			{
				m_SwapPosition = m_swapPrefab.GetComponent<SwapCharacterPosition>();
				
			}
		}
	}


	/// <summary>
	/// Clears the load flag before starting, so a caller polling IS_LOAD_FORMATION waits for this
	/// load. It then yields until LoadSwapPrefab ends.
	/// </summary>
	public IEnumerator ApplySwapPrefab()
	{
		m_bFormationLoad = false;
		yield return StartCoroutine(LoadSwapPrefab());
	}
	private IEnumerator LoadSwapPrefab()
	{
		// A current main character must exist, because its TreeIndex selects the formation and its
		// transform is searched for the Board child below.
		GameCharacter			mainCharacter	= GetCurrentSwapCharacter();
		GameCharacter[]			subCharacter	= GetSubCharacter();


		// 포메이션 가져오기.
		FormationInfoData	formationData	= BaseManager<FormationManager>.Instance.GetFormationData(mainCharacter.TreeIndex, subCharacter);
		// The fallback asset name, used when there is no formation data or its name is empty.
		// mainPosition stays 0 in the no-data case.
		string				strSwapName		= "SwapCharacter";
		int					mainPosition	= 0;
		if( formationData != null )
		{
			strSwapName = formationData.GetFormationName();
			if( string.IsNullOrEmpty(strSwapName) )
			{
				strSwapName = "SwapCharacter";
			}
			mainPosition = formationData.GetMainPositionIndex();
		}

		// The bundle is unloaded right after the asset is instantiated, so only the instantiated
		// copy remains.
		AssetBundleLoadAssetOperation	operation	= AssetBundleManager.LoadAssetAsync( "formation_data", strSwapName, typeof(GameObject) );
		GameObject						original	= null;
		if( operation != null )
		{
			yield return StartCoroutine(operation);
					
			original = operation.GetAsset<GameObject>();
			if( original != null )
			{
				original = GameObject.Instantiate(original, Vector3.zero, Quaternion.identity) as GameObject;
			}
	
			AssetBundleManager.UnloadAssetBundle( "formation_data" );
		}

		// When nothing was loaded, m_swapPrefab keeps whatever it held before. That earlier value
		// must be non-null for the GetComponent call below.
		if( original != null )
		{
			m_swapPrefab = original;
			BaseManager<ManagerManager>.Instance.CLEAN_TARGET.Add(original);
		}

		
		m_SwapPosition = m_swapPrefab.GetComponent<SwapCharacterPosition>();
		// A prefab without SwapCharacterPosition still counts as loaded. In that case it is
		// neither attached to the board nor given MAIN_CHARACTER_INDEX.
		if( m_SwapPosition == null )
		{
			m_bFormationLoad = true;
			yield break;
		}

		// Tells the formation which slot the main character occupies; this is 0 when there was no
		// formation data.
		m_SwapPosition.MAIN_CHARACTER_INDEX = mainPosition;

		
		// If the main character has no child named Board, the prefab stays where it was
		// instantiated.
		Transform	boardTransform	= BaseObject.GetChildByName(mainCharacter.SelfTransform, "Board");
		if( boardTransform != null )
		{
			// Parenting keeps the local values (false). The offset is the negated local position
			// of the main slot, so in an unrotated, unscaled prefab that slot lands on the board
			// origin. Example: a main slot at local (2, 0, -1) puts the prefab at (-2, 0, 1).
			SwapPrefab.transform.SetParent( boardTransform, false );
			SwapPrefab.transform.localPosition	= GetFormation().GetMainCharacterFormation().localPosition * -1f;
			SwapPrefab.transform.localRotation	= Quaternion.identity;
		}

		m_bFormationLoad = true;
		yield break;
	}
	public SwapCharacterPosition SWAP_POSITION
	{
		get {
			return m_SwapPosition;
		}
	}

	
	//------------------------------------------------------------------------------------------------------------
	//		Pending Skill용 데이터
	private List<stPendingSkill> m_PendingSkills = new List<stPendingSkill>();
	private	int		m_nBubbleCount		= 0;						//	스킬 풀에 있는 거품
	/// <summary>
	/// RegisterPendingSkill raises this value, and EndPendingSkill and
	/// FindAndRemove_Disabled_Pending lower it.
	/// </summary>
	private	int		m_PendingBubbleCount= 0;						//	발동 대기중인 스킬들에 사용된 거품


	

	#region OnDestroy
	/// <summary>
	/// Destroys the Parent object of every listed character and skips null entries. It relies on
	/// GetAllCharacterArray returning a list.
	/// </summary>
	void OnDestroy()
	{
		List<GameCharacter>		listAllCharacter	= GetAllCharacterArray();
		BaseObject				tempObject;
		foreach( BaseObject eachBase in listAllCharacter )
		{
			tempObject = eachBase;
			if( tempObject == null )
			{
				continue;
			}
			if( tempObject.Parent != null )
			{
				Destroy( tempObject.Parent );
			}
		}
	}
	#endregion



	#region 오브젝트 타입

	public override eObjectType GetObjectType ()
	{
		return eObjectType.E_OBJECT_TYPE_SWAP;
	}

	#endregion //오브젝트 타입


	public BaseSwapCharacter()
	{

	}
	public OnBubbleMessage BUBBLE_MESSAGE_CB
	{
		set {
			m_BubbleMessage	= value;
		}
	}
	
	
	/// <summary>
	/// Bubbles not reserved by pending skills. Example: 7 bubbles with a pending cost of 3 gives 4.
	/// </summary>
	public	int		USABLE_BUBBLE
	{
		get {
			return m_nBubbleCount - m_PendingBubbleCount;
		}
	}
	/// <summary>
	/// The setter skips the clamping and the bubble callback that IncreaseBubbleCount and
	/// DecreaseBubbleCount apply.
	/// </summary>
	public	int		BUBBLE_COUNT
	{
		get {
			return m_nBubbleCount;
		}
		set {
			m_nBubbleCount = value;
		}
	}
	
	#region 타입
	
	public virtual eSwapType GetSwapType ()
	{
		return eSwapType.E_SWAP_TYPE_NONE;
	}
	
	#endregion	// 타입
	
	#region Update
	/// <summary>
	/// Aims the EnemyArrow found under the current main character's object. It returns quietly
	/// unless that character's parent is a HaObject whose AI is the main-character type and which
	/// has an arrow child. For an enemy-player team both decals are hidden. Otherwise the decal
	/// points at the nearest character when there is one; if not, the path decal is shown and
	/// RotateArrow gets no target.
	/// </summary>
	private void UpdateArrow()
	{
		BaseObject	currentObject	= GetCurrentSwapCharacter();
		if( currentObject == null )
		{
			return;
		}
		HaObject	haobject	= currentObject.Parent as HaObject;
		if( haobject == null )
		{
			return;
		}
		BaseAI	baseai	= haobject.GetAI();
		if( baseai == null )
		{
			return;
		}
		if( baseai.GetAIType() != eAIType.E_AI_TYPE_MAIN_CHARACTER )
		{
			return;
		}
		EnemyArrow	arrow	= haobject.GetComponentInChildren<EnemyArrow>();
		if( arrow == null )
		{
			return;
		}
		
		GameCharacter	nearCharacter	= null;
		BaseSwapCharacter	swapCharacter	= BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
		if( swapCharacter == null )
		{
			nearCharacter	= baseai.GetNearCharacter();
		}
		else
		{
			nearCharacter	= baseai.GetNearCharacter();
		}


		if( haobject.TeamType == eHavanaTeamType.E_TEAM_ENEMY_PLAYER )
		{
			arrow.ToggleDecal(false);
			arrow.TogglePathDecal(false);
		}
		else
		{
			if( nearCharacter != null )
			{
				arrow.ToggleDecal(true);
				arrow.TogglePathDecal(false);
				
				HaObject	nearObject		= nearCharacter.Parent as HaObject;
				
				
				arrow.RotateArrow(haobject, nearObject);
			}
			else
			{
				arrow.ToggleDecal(false);
				arrow.TogglePathDecal(true);
				arrow.RotateArrow(haobject);
			}
		}
	}
	
	/// <summary>
	/// Per-frame tick that lowers the global swap cooldown by Time.smoothDeltaTime, flooring at
	/// zero, and then refreshes the arrow. Example: 0.3 with a 0.5 frame step becomes 0. An
	/// override must call this base method to keep both effects.
	/// </summary>
	public virtual void UpdateSwapCharacter()
	{
		m_fGlobalCooltime -= Time.smoothDeltaTime;
		if( m_fGlobalCooltime < 0f )
		{
			m_fGlobalCooltime = 0f;
		}
		

		
		//--------------------------------------------------------
		UpdateArrow();
	}

	#endregion	// Update
	
	#region Roll Back System
	
	
	public virtual void RollbackSwapSequence()
	{
		
	}
	
	#endregion	// Roll Back System
	
	#region 캐릭터 관련
	
	public virtual void	AddSwapCharacter( GameCharacter gameCharacter )
	{
		
	}
	
	public virtual void AddArenaSwapCharacter(GameCharacter gameCharacter, List<SkillTreeInstance> _listmaincharacterskill)
	{

	}

	public virtual void	RemoveSwapCharacter( GameCharacter gameCharacter )
	{
		
	}
	
	public virtual void RemoveSwapCharacterByIndex( int nIndex )
	{
		
	}
	
	/// <summary>
	/// The default returns null. LoadSwapPrefab, UpdateArrow, the warp methods, the render toggles
	/// and GetCustomData all use this as the active main character.
	/// </summary>
	public virtual GameCharacter	GetCurrentSwapCharacter()
	{
		return null;
	}
	
	
	
	public virtual int	GetSwapCharacterCount()
	{
		return 0;
	}
	
	public virtual BaseObject NextSwapCharacter( int nIndex=0 )
	{
		return null;
	}
	
	
	//------------------------------------------------------------------------
	public virtual bool HasCharacter( GameCharacter baseObject )
	{
		return false;
	}
	
	public virtual bool HasCharacter( int nTreeIndex )
	{
		return false;
	}
	
	

	public virtual bool MainCharacterDie( GameCharacter mainCharacter, bool bDie, bool bOtherChange=false )
	{
		return false;
	}
	
	public virtual bool IsDieCheck( int nIndex )
	{
		return false;
	}
	
	public virtual bool IsDieCheck( GameCharacter mainCharacter )
	{
		return false;
	}
	
	
	public virtual int	GetValidCharacterIndex()
	{
		return 0;
	}
	
	public virtual int GetMainCharacterIndex( GameCharacter mainCharacter )
	{
		return -1;
	}
	
	// 살아있는 캐릭터가 있는지 체크만 한다.
	public virtual bool IsValidCharacterIndex( int nIndex )
	{
		return false;
	}
	/// <summary>
	/// Defaults to true, the all-dead answer, whereas IsAllDie defaults to false.
	/// </summary>
	public virtual bool IsMainAllDie()
	{
		return true;
	}
	
	/// <summary>
	/// The default returns null. DestroyPrevCharacterSkill iterates this result for the removed
	/// character's column.
	/// </summary>
	public virtual List<GameCharacter> GetColumnCharacterArray( BaseObject gameCharacter )
	{
		return null;
	}
	
	public virtual List<GameCharacter> GetColumnCharacterArray( int nColumn )
	{
		return null;
	}
	
	/// <summary>
	/// The default returns null. OnDestroy and DestroyPrevCharacterSkill iterate this result
	/// without a null check.
	/// </summary>
	public virtual List<GameCharacter> GetAllCharacterArray()
	{
		return null;
	}
	
	/// <summary>
	/// The default returns null. GetCharacterRowColumn, RefreshSkill, GetMainCharacter and
	/// ApplyFlagStat index into this list, and a character's position in it is its column.
	/// </summary>
	public virtual List<GameCharacter> GetCharacterArray()
	{
		return null;
	}
	
	public virtual BaseObject GetCharacterByIndex( int nIndex )
	{
		return null;
	}
	
	public virtual List<GameCharacter> GetWaitCharacterList()
	{
		return null;
	}
	
	
	#endregion	// 캐릭터 관련
	
	#region 모드 변경
	
	
	public virtual void ModeChange( eSwapCharacterModeType modeType )
	{
		
	}
	
	#endregion	// 모드 변경
	
	#region 쿨타임

	/// <summary>
	/// Time.time of the last accepted WarpMasterSkill. It starts at 0, so a warp is refused until
	/// Time.time reaches the cooldown.
	/// </summary>
	private	float			m_fLastUseWarpSkill;


	public virtual float GetSwapCooltime( GameCharacter baseObject )
	{
		return 0f;
	}
	
	public virtual float GetSwapCooltime( int nIndex=0 )
	{
		return 0f;
	}
	
	public virtual void InitSwapCooltime()
	{
		
	}
	
	#endregion	// 쿨타임
	
	
	#region 캐릭터 교체
	
	public virtual bool ReplaceMainCharacter( int nIndex, BaseObject ReplaceCharacter )
	{
		return false;
	}
	
	#endregion	// 캐릭터 교체
	
	
	#region Rush
	
	public virtual void RunRush( stRushData.eRushType rushType, GameCharacter mainCharacter, GameCharacter rushCharacter, BaseObject Target, float fDelay = 0.0f, int nPosIndex = 0 )
	{
		
	}
	public virtual bool IsCheckRush()
	{
		return false;
	}
	public virtual bool IsCheckSpecialRush()
	{
		return false;
	}
	public virtual bool IsCheckIntoEnd()
	{
		return false;
	}
    #endregion  // Rush

    #region 어레이
    public virtual bool IsAllDie()
	{
		return false;
	}
	
	
	public virtual void Clear()
	{
		
	}
	
	#endregion	// 어레이
	
	#region 어레이
	
	/// <summary>
	/// The column is the index in GetCharacterArray. Row 0 is the main character itself, and sub
	/// slot j maps to row j+1. The one shared sub array is checked after the first non-null main,
	/// so a sub reports that main's column. Example: mains [null, A, B] with the sub in slot 2
	/// gives column 1, row 3. When not found the result is (-1, -1) and false.
	/// </summary>
	public virtual bool GetCharacterRowColumn( BaseObject characterObject, out int nColumn, out int nRow )
	{
		List<GameCharacter>	listCharacter	= GetCharacterArray();
		for( int i = 0; i < listCharacter.Count; ++i )
		{
			if( listCharacter[i] == null )
			{
				continue;
			}
			BaseObject	subObject	= listCharacter[i];
			if( subObject == characterObject )
			{
				nColumn	= i;
				nRow	= 0;
				return true;
			}
			
			BaseObject[] subArray	= GetSubCharacter();
			if( subArray != null )
			{
				for(int j = 0; j < subArray.Length; ++j)
				{
					if( subArray[j] == characterObject )
					{
						nColumn	= i;
						nRow	= j+1;
						return true;
					}
				}
			}
		}
		nColumn	= -1;
		nRow	= -1;
		return false;
	}
	
	
	/// <summary>
	/// Removes one sub character and compacts the survivors into the front slots, keeping their
	/// order. HasCharacter must report the character, and the base version returns false. The
	/// removed character's camp skills are stripped before its Parent is destroyed; then every camp
	/// is rebuilt. Returns false when the character is in no slot.
	/// </summary>
	public virtual bool RemoveSubCharacter( GameCharacter subCharacter )
	{
		if( HasCharacter(subCharacter) == false )
		{
			return false;
		}
		
		GameCharacter	mainCharacter	= null;
		// nMainIndex is the column used below. GetMainCharacter also returns 0 when no main
		// matches.
		int nMainIndex	= GetMainCharacter(subCharacter, out mainCharacter);
		
		BaseObject[] subArray	= GetSubCharacter();
		if( subArray != null )
		{
			// Survivors and their passives are gathered first because every slot is cleared after
			// the scan and then refilled from these lists.
			List<BaseObject>			listSubObject	= new List<BaseObject>();
			List<CampPassive>			listCamp		= new List<CampPassive>();
			
			bool	bRemove	= false;
			for(int i = 0; i < subArray.Length; ++i)
			{
				BaseObject	subObject	= subArray[i];
				
				if( subObject == subCharacter )
				{
					// Must run before the slot is cleared, because DestroyPrevCharacterSkill finds
					// the character's column and row by searching the sub array.
					DestroyPrevCharacterSkill(subObject);
					
					bRemove	= true;
					Destroy(subArray[i].Parent);
					subArray[i] = null;
				}
				else
				{
					if( subObject != null )
					{
						listSubObject.Add(subObject);

						// Camp 만들어서 대입.
						int	nColumn, nRow;
						if( GetCharacterRowColumn(subObject, out nColumn, out nRow) )
						{
							listCamp.Add( GetCampPassive(nColumn, nRow) );
						}
					}
				}
			}
			
			if( bRemove == true )
			{
				Array.Clear(subArray, 0, subArray.Length);
				for(int i = 0; i < listSubObject.Count; ++i)
				{
					subArray[i] = listSubObject[i] as GameCharacter;

					// Survivor i moves to row i+1; for example, the first survivor under main
					// column 0 is re-keyed to (0, 1).
					listCamp[i].Column	= nMainIndex;
					listCamp[i].Row		= i+1;
				}
				
				// RefreshSkill clears the whole camp list and rebuilds it from the current slots.
				RefreshSkill();
				
				return true;
			}
		}
			
		
		return false;
	}
	
	#endregion	// 어레이
	
	#region 서브 어레이
	/// <summary>
	/// Puts a character into sub slot nSubIndex (valid range 0 to 5; 6 or more returns false). The
	/// order matters. The old occupant is told it has left and loses its camp skills while it still
	/// sits in the slot, so its column lookup works. Only then is the slot overwritten, the
	/// newcomer told that this team owns it, its camp and condition skills applied, and the old
	/// GameObject destroyed.
	/// </summary>
	public virtual bool SetSubCharacter( GameCharacter subCharacter, int nSubIndex = 0, bool bUseSort = true )
	{
		if( nSubIndex >= MAX_SUB_CHARACTER )
		{
			return false;
		}
		
		BaseObject	prevObject	= m_arrSubCharacter[nSubIndex];
		
		stGetCustomData sCustom = new stGetCustomData();
		
		//--------------------------------------------------------
		// 메시지를 보냄으로서 correct가 false로 되면서 오류가 발생 함
		if( prevObject != null )
		{
			sCustom.Temp_Object1	= null;
			ThrowObject( prevObject, eThrowEventType.E_THROW_EVENT_TYPE_SET_SWAP_OBJECT, sCustom );
			DestroyPrevCharacterSkill(prevObject);
		}
		
		//--------------------------------------------------------
		m_arrSubCharacter[nSubIndex] = subCharacter;		
		

		sCustom.Temp_Object1	= this;
		// Passing null empties the slot: the old occupant is still cleaned up and destroyed, and
		// no skills are applied.
		ThrowObject( subCharacter, eThrowEventType.E_THROW_EVENT_TYPE_SET_SWAP_OBJECT, sCustom );

		//--------------------------------------------------------
		if( subCharacter != null )
		{
			ApplyCharacterSkill(subCharacter);
            addConditionSkill(subCharacter);
        }
		
		if(	prevObject != null )
		{
			Destroy( prevObject.SelfObject );
		}

		// The sort moves nulls to the end and orders the rest by soldier-type priority, so the
		// character need not stay at nSubIndex. Array.Sort is not stable, so characters with equal
		// priority may swap places.
		if( bUseSort == true )
		{
			Array.Sort<GameCharacter>( m_arrSubCharacter, sortCompara );
		}
		
		return true;
	}
    /// <summary>
    /// Same sequence as SetSubCharacter, but for the two tower slots, and the sort always runs.
    /// </summary>
    public virtual bool SetDefenceTower( GameCharacter _DefenceTower, int nTowerSlot = 0)
	{
		if( nTowerSlot >= MAX_DEFENCE_TOWER )
		{
			return false;
		}

		BaseObject	prevObject	= m_arrDefenceTower[nTowerSlot];

		stGetCustomData sCustom = new stGetCustomData();

		//--------------------------------------------------------
		// 메시지를 보냄으로서 correct가 false로 되면서 오류가 발생 함
		if( prevObject != null )
		{
			sCustom.Temp_Object1	= null;
			ThrowObject( prevObject, eThrowEventType.E_THROW_EVENT_TYPE_SET_SWAP_OBJECT, sCustom );
			DestroyPrevCharacterSkill(prevObject);
		}

		//--------------------------------------------------------
		m_arrDefenceTower[nTowerSlot] = _DefenceTower;


		sCustom.Temp_Object1	= this;
		ThrowObject( _DefenceTower, eThrowEventType.E_THROW_EVENT_TYPE_SET_SWAP_OBJECT, sCustom );

		//--------------------------------------------------------
		if( _DefenceTower != null )
		{
			ApplyCharacterSkill(_DefenceTower);
            addConditionSkill(_DefenceTower);
        }

		if(	prevObject != null )
		{
			Destroy( prevObject.SelfObject );
		}

		Array.Sort<GameCharacter>( m_arrDefenceTower, sortCompara );

		return true;
	}
    /// <summary>
    /// From the skill manager's condition skills for this character, keeps those whose skill data
    /// index matches the character's social skill, skipping any already listed. It expects a
    /// GameCharacter, and a character with no social skill adds nothing.
    /// </summary>
    public void addConditionSkill(BaseObject subcharacter)
    {
        GameCharacter gameCharacter = subcharacter as GameCharacter;
        List<SkillConditionSkill> skillConditionSkill = BaseManager<SkillManager>.Instance.GetSkillConditionSkill(subcharacter);
        SkillInstance skillInstance = gameCharacter.GetSocialSkill();
        if(skillConditionSkill != null && skillInstance != null )
        {
            foreach (SkillConditionSkill data in skillConditionSkill)
            {
                if (data.skillInstance.SkillDataIndex == skillInstance.SkillDataIndex)
                {
                    if (m_listConditionSkill.Contains(data) == false)
                        m_listConditionSkill.Add(data);
                }
            }
        }
    }
	#endregion	// 서브 어레이
	#region 캠프 관련
	/// <summary>
	/// Rebuilds every camp from scratch. The camp list is cleared, and each main character and each
	/// non-null sub are added to the team-wide camp and to the camp at their column and row. It
	/// only registers skills in the camps; it does not call ApplyPassive or ApplyGlobalPassive.
	/// </summary>
	public	void	RefreshSkill()
	{
		int					nColumn, nRow;
		CampPassive			camp			= null;
		
		ClearCampPassive();
		
		CampPassive			campAll		= GetCampAllPassive();
		
		List<GameCharacter>	listCharacter	= GetCharacterArray();
		GameCharacter		gameCharacter	= null;
		for( int i = 0; i < listCharacter.Count; ++i )
		{
			gameCharacter	= listCharacter[i];
			
			campAll.AddSkillByCharacter(gameCharacter);
			
			if( GetCharacterRowColumn(gameCharacter, out nColumn, out nRow) == true )
			{
				camp	= GetCampPassive(nColumn, nRow);
				camp.AddSkillByCharacter(gameCharacter);
			}
			
			BaseObject[]		subCharacter	= GetSubCharacter();
			if( subCharacter != null )
			{
				foreach( BaseObject eachCharacter in subCharacter )
				{
					if( eachCharacter == null )
					{
						continue;
					}
					
					campAll.AddSkillByCharacter(eachCharacter);
					
					if( GetCharacterRowColumn(eachCharacter, out nColumn, out nRow) == true )
					{
						camp	= GetCampPassive(nColumn, nRow);
						camp.AddSkillByCharacter(eachCharacter);
					}
				}
			}
		}
	}
	
	protected void ClearCampPassive()
	{
		m_listCampPassive.Clear();
	}
	
	protected CampPassive GetCampAllPassive()
	{
		return GetCampPassive(-1, -1);
	}
	
	/// <summary>
	/// Does a linear search by (Column, Row) and, on a miss, creates and stores a new empty camp.
	/// It therefore never returns null, and each new key grows the list by one.
	/// </summary>
	protected CampPassive GetCampPassive( int nColumn, int nRow )
	{
		CampPassive		camp	= null;
		for(int i = 0; i < m_listCampPassive.Count; ++i)
		{
			camp	= m_listCampPassive[i];
			if( camp.Column == nColumn && camp.Row == nRow )
			{
				return camp;
			}
		}
		
		camp			= new CampPassive();
		camp.Row		= nRow;
		camp.m_nColumn	= nColumn;
		
		m_listCampPassive.Add( camp );
		
		return camp;
	}
	#endregion	// 캠프 관련

	#region 서브 캠프
	/// <summary>
	/// Rejects null, destroys the previous public sub's GameObject, then stores the new character.
	/// </summary>
	public virtual bool SetPublicSubCharacter( GameCharacter publicSubCharacter )
	{
		if( publicSubCharacter == null )
		{
			return false;
		}

		if( m_publicSubCharacter != null )
		{
			Destroy( m_publicSubCharacter.SelfObject );
		}

		m_publicSubCharacter	= publicSubCharacter;

		return true;
	}
	#endregion	// 서브 캠프
	
	#region GET SUB
	
	/// <summary>
	/// Returns the live array, not a copy. Writes through it change the slots, which
	/// RemoveSubCharacter relies on.
	/// </summary>
	public virtual GameCharacter[]	GetSubCharacter()
	{
		return m_arrSubCharacter;
	}

	public virtual GameCharacter[]	GetDefenceTower()
	{
		return m_arrDefenceTower;
	}
	
	#endregion	// GET SUB
	
	#region Swap
	
	public virtual bool	ReplacePublicSubCharacter( GameCharacter ReplaceCharacter )
	{
		m_publicSubCharacter	= ReplaceCharacter;
		
		return true;
	}
	
	public virtual BaseObject GetPublicSubCharacter()
	{
		return m_publicSubCharacter;
	}
	
	#endregion	// Swap
	
	#region CUSTOM DATA
	
	/// <summary>
	/// Answers only the current-selection request; every other type returns null here.
	/// </summary>
	public override object GetCustomData( eCustomDataType customData, object TempData1 = null, object TempData2=null, object TempData3=null )
	{
		switch( customData )
		{
		case eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_CURRENT_SELECT:
			{
				return GetCurrentSwapCharacter();
			}
		}
		return null;
	}
	
	
	#endregion	// CUSTOM DATA

	#region Pre-Open-Skill
	/// <summary>
	/// Removes reserve skill nSubIndex, but only from a GameCharacter that has a current skill
	/// node; other objects are left alone.
	/// </summary>
	public void DestroyPrevMainOpenSkill(BaseObject mainObject, int nSubIndex )
	{
		GameCharacter	gameCharacter	= mainObject as GameCharacter;
		if( gameCharacter == null )
		{
			return;
		}
		CharacterSkillData	currentData	= gameCharacter.CurrentCharacterSkillNode();
		if( currentData == null )
		{
			return;
		}
		gameCharacter.RemoveReserveSkill(nSubIndex);
	}
	/// <summary>
	/// Undoes one character's camp contribution in two passes. First, every skill it gave the
	/// team-wide camp has its condition skill and stat removed from all characters, and the
	/// character leaves that camp. Second, if it has a column and row, the same is done for its own
	/// camp, affecting only characters in its column. It must run while the character is still in
	/// its slot.
	/// </summary>
	public void DestroyPrevCharacterSkill( BaseObject prevCharacter )
	{
		int					nColumn		= -1;
		int					nRow		= -1;
		CampPassive			camp		= null;
		
		CampPassive			campAll		= GetCampAllPassive();
		
		if( prevCharacter != null )
		{
			if( campAll != null )
			{
				// 이전 캐릭터가 가지고 있던 전체를 감소시킨다.
				List<GameCharacter>	listCharacter	= GetAllCharacterArray();
				List<SkillInstance>	skillArray		= campAll.GetSkill(prevCharacter);
				foreach( GameCharacter eachCharacter in listCharacter )
				{
					
					foreach( SkillInstance instance in skillArray )
					{
						BaseManager<SkillManager>.Instance.RemoveConditionSkill(eachCharacter, instance.SkillDataIndex);
						BaseManager<SkillManager>.Instance.RemoveSkillStat(eachCharacter, instance.SkillDataIndex);
					}
				}
				
				campAll.RemoveSkillByCharacter(prevCharacter);
			}
			
			if( GetCharacterRowColumn(prevCharacter, out nColumn, out nRow) == true )
			{
				// 이전 캐릭터가 가지고 있던 column을 감소시킨다.
				camp	= GetCampPassive(nColumn, nRow);
				if( camp != null )
				{
					List<SkillInstance>	skillArray	= camp.GetSkill(prevCharacter);
					
					List<GameCharacter>	listCharacter	= GetColumnCharacterArray(prevCharacter);
					foreach( GameCharacter eachCharacter in listCharacter )
					{
						
						foreach( SkillInstance instance in skillArray )
						{
							BaseManager<SkillManager>.Instance.RemoveConditionSkill(eachCharacter, instance.SkillDataIndex);
							BaseManager<SkillManager>.Instance.RemoveSkillStat(eachCharacter, instance.SkillDataIndex);
						}
					}
					
					camp.RemoveSkillByCharacter(prevCharacter);
				}
			}
		}
	}
	

	/// <summary>
	/// Loads the character's reserve skills (his RESERVE_SKILL list, the two manual skills' buttons) and the
	/// player's chosen skill-tree skills into the character. Groups 1 to 3 fill "use"
	/// slots 0 to 2, and the added skills from all three groups share one running index. Example:
	/// group 1 adds 2 and group 3 adds 1, giving add slots 0, 1 and 2.
	/// </summary>
	public void ApplyMainOpenSkill( BaseObject mainObject)
	{
		GameCharacter	gameCharacter	= mainObject as GameCharacter;
		if( gameCharacter == null )
		{
			return;
		}
		CharacterSkillData	currentData	= gameCharacter.CurrentCharacterSkillNode();
		if( currentData == null )
		{
			return;
		}
		// Each entry is parsed with Convert.ToInt32, so a non-numeric string throws a
		// FormatException.
		List<string> listReserveSkill = currentData.GetListString(eCharacterSkillProperty.RESERVE_SKILL);
		for (int i = 0; i < listReserveSkill.Count; ++i)
			gameCharacter.SetReserveSkill(System.Convert.ToInt32(listReserveSkill[i]));
		List<SkillTreeTemplate> templateSkillActiveSkill = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplates(gameCharacter.TreeIndex, 1);
		List<SkillTreeTemplate> templateSkillActiveSkill2 = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplates(gameCharacter.TreeIndex, 2);
		List<SkillTreeTemplate> templateSkillActiveSkill3 = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplates(gameCharacter.TreeIndex, 3);

		int plusindex = 0;
		if (templateSkillActiveSkill != null)
        {
			// GetSelf reads the local user's skill tree, so these skills come from the local
			// player's choices for this character's UUID.
			SkillTreeInstance	instanceActiveSkill = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetUseSkillByGroup(gameCharacter.UUID, templateSkillActiveSkill);
			List<SkillTreeInstance> instanceActiveSkillAdd = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetAddSkillByGroup(gameCharacter.UUID, templateSkillActiveSkill);
			if (instanceActiveSkill != null)
			{
				gameCharacter.SetSkillTreeUse(0, instanceActiveSkill.SKILL_DATA_ID, instanceActiveSkill.SKILL_LEVEL);
			}
			if (instanceActiveSkillAdd != null)
			{
				for (int i = 0; i < instanceActiveSkillAdd.Count; ++i)
				{
					SkillTreeInstance instanceData = instanceActiveSkillAdd[i];
					gameCharacter.SetSkillTreeAdd(plusindex++, instanceData.SKILL_DATA_ID, instanceData.SKILL_LEVEL);
				}
			}
		}

		if (templateSkillActiveSkill2 != null)
		{
			SkillTreeInstance instanceActiveSkill = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetUseSkillByGroup(gameCharacter.UUID, templateSkillActiveSkill2);
			List<SkillTreeInstance> instanceActiveSkillAdd = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetAddSkillByGroup(gameCharacter.UUID, templateSkillActiveSkill2);
			if (instanceActiveSkill != null)
			{
				gameCharacter.SetSkillTreeUse(1, instanceActiveSkill.SKILL_DATA_ID, instanceActiveSkill.SKILL_LEVEL);
			}
			if (instanceActiveSkillAdd != null)
			{
				for (int i = 0; i < instanceActiveSkillAdd.Count; ++i)
				{
					SkillTreeInstance instanceData = instanceActiveSkillAdd[i];
					gameCharacter.SetSkillTreeAdd(plusindex++, instanceData.SKILL_DATA_ID, instanceData.SKILL_LEVEL);
				}
			}
		}

		if (templateSkillActiveSkill3 != null)
		{
			SkillTreeInstance instanceActiveSkill = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetUseSkillByGroup(gameCharacter.UUID, templateSkillActiveSkill3);
			List<SkillTreeInstance> instanceActiveSkillAdd = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetAddSkillByGroup(gameCharacter.UUID, templateSkillActiveSkill3);
			if (instanceActiveSkill != null)
			{
				gameCharacter.SetSkillTreeUse(2, instanceActiveSkill.SKILL_DATA_ID, instanceActiveSkill.SKILL_LEVEL);
			}
			if (instanceActiveSkillAdd != null)
			{
				for (int i = 0; i < instanceActiveSkillAdd.Count; ++i)
				{
					SkillTreeInstance instanceData = instanceActiveSkillAdd[i];
					gameCharacter.SetSkillTreeAdd(plusindex++, instanceData.SKILL_DATA_ID, instanceData.SKILL_LEVEL);
				}
			}
		}

		// The passive and team-passive slots each restart at 0 and follow list order, independent
		// of plusindex.
		List<SkillTreeInstance> PassiveInstance = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetPassiveSkills(gameCharacter.UUID);
		if (PassiveInstance != null)
		{
			for (int i = 0; i < PassiveInstance.Count; ++i)
			{
				SkillTreeInstance instancedata = PassiveInstance[i];
				gameCharacter.SetSkillTreePassive(i, instancedata.SKILL_DATA_ID, instancedata.SKILL_LEVEL);
			}
		}

		List<SkillTreeInstance> TeamPassiveInstance = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetTeamPassiveSkills(gameCharacter.UUID);
		if (TeamPassiveInstance != null)
		{
			for (int i = 0; i < TeamPassiveInstance.Count; ++i)
			{
				SkillTreeInstance instancedata = TeamPassiveInstance[i];
				gameCharacter.SetSkillTreeTeamPassive(i, instancedata.SKILL_DATA_ID, instancedata.SKILL_LEVEL);
			}
		}
	}

	/// <summary>
	/// Adds the character to the team-wide camp and creates every CAMP_ALL-range start skill from
	/// all skills in that camp, not only this character's. If the character has a column, walks
	/// rows 0 to 2 of it: the character is added only to the camp at its own row, and each visited
	/// camp's CAMP_COLUMN start skills are created. Example: a sub at (1, 2) creates camps (1, 0),
	/// (1, 1) and (1, 2) if they are missing.
	/// </summary>
	public void ApplyCharacterSkill( BaseObject characterObject )
	{
		int			nColumn		= -1;
		int			nRow		= -1;
		CampPassive	camp		= null;
		
		CampPassive	campAll		= GetCampAllPassive();
		
		if( characterObject != null )
		{
			if( campAll != null )
			{
				campAll.AddSkillByCharacter(characterObject);
				
				List<GameCharacter>	listCharacter	= GetAllCharacterArray();
				List<SkillInstance>	skillArray		= campAll.GetAllSkill();


				ApplyGlobalPassive(eSkillComboType.SKILL_START, skillArray);
				ApplyGlobalPassive(eSkillComboType.SKILL_START_B, skillArray);
                ApplyGlobalPassive(eSkillComboType.SKILL_START_C, skillArray);
            }
			
			if( GetCharacterRowColumn(characterObject, out nColumn, out nRow) == true )
			{
				for(int i = 0; i < MAX_MAIN_CHARACTER; ++i)
				{
					camp	= GetCampPassive(nColumn, i);
					if( camp != null )
					{
						if( i == nRow )
						{
							camp.AddSkillByCharacter(characterObject);
						}
						
						List<SkillInstance>	skillArray	= camp.GetAllSkill();
						
						
						List<GameCharacter>	listCharacter	= GetColumnCharacterArray(characterObject);

						ApplyPassive(eSkillComboType.SKILL_START, skillArray);
						ApplyPassive(eSkillComboType.SKILL_START_B, skillArray);
						ApplyPassive(eSkillComboType.SKILL_START_C, skillArray);
                    }
				}
			}
		}
	}

	/// <summary>
	/// For each skill that has a data set, reads the template indexes listed under comboType and
	/// creates a skill only from templates whose range type is CAMP_COLUMN. Null skills, skills
	/// without a data set and unknown templates are skipped.
	/// </summary>
	public void ApplyPassive( eSkillComboType comboType, List<SkillInstance> skillArray )
	{
		SkillInstance tempInstance = null;
		for(int i = 0; i < skillArray.Count; ++i)
		{
			tempInstance = skillArray[i];
			if( tempInstance == null || tempInstance.DataSet.HasValue == false )
			{
				continue;
			}
			List<int>	templateIndexArray	= tempInstance.DataSet.Value.GetPropertyList(comboType);
			
			for(int j = 0; j < templateIndexArray.Count; ++j)
			{
				int tempIndex = templateIndexArray[j];
				
				Skill_TemplateData	templateData	= BaseManager<SkillManager>.Instance.GetTemplateData(tempIndex);
				if( templateData != null )
				{
					eSkillTemplateRangeType	rangeType = (eSkillTemplateRangeType)templateData.GetInteger(eSkillTemplateProperty.RANGE_TYPE);
					
					if( rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_CAMP_COLUMN )
					{
						BaseManager<SkillManager>.Instance.CreateSkill(comboType, tempInstance, templateData, null, false, false);
					}
				}
			}
		}
	}
	/// <summary>
	/// The same walk as ApplyPassive, but keeps only CAMP_ALL templates.
	/// </summary>
	public void ApplyGlobalPassive( eSkillComboType comboType, List<SkillInstance> skillArray )
	{
		SkillInstance tempInstance = null;
		for(int i = 0; i < skillArray.Count; ++i)
		{
			tempInstance = skillArray[i];
			if( tempInstance == null || tempInstance.DataSet.HasValue == false )
			{
				continue;
			}
			List<int>	templateIndexArray	= tempInstance.DataSet.Value.GetPropertyList(comboType);
			
			for(int j = 0; j < templateIndexArray.Count; ++j)
			{
				int tempIndex = templateIndexArray[j];
				
				Skill_TemplateData	templateData	= BaseManager<SkillManager>.Instance.GetTemplateData(tempIndex);
				if( templateData != null )
				{
					eSkillTemplateRangeType	rangeType = (eSkillTemplateRangeType)templateData.GetInteger(eSkillTemplateProperty.RANGE_TYPE);
					
					if( rangeType == eSkillTemplateRangeType.E_RANGE_TYPE_CAMP_ALL )
					{
						BaseManager<SkillManager>.Instance.CreateSkill(comboType, tempInstance, templateData, null, false, false);
					}
				}
			}
		}
	}
	#endregion	// 스킬
	
	#region Open Skill
	/// <summary>
	/// Returns the first non-null main whose TreeIndex matches, or null.
	/// </summary>
	public GameCharacter 	GetMainCharacter( int nTreeIndex )
	{
		List<GameCharacter>	listCharacter	= GetCharacterArray();

		GameCharacter			mainCharacter	= null;
		for( int i = 0; i < listCharacter.Count; ++i )
		{
			mainCharacter	= listCharacter[i];
			if( mainCharacter == null )
			{
				continue;
			}
			
			if( mainCharacter.TreeIndex == nTreeIndex )
			{
				return mainCharacter;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the column of subCharacter's main. If the character is itself a main, that is its
	/// own index; if it is in the shared sub array, it is the index of the first main examined.
	/// Null mains still count toward the index. Not found also returns 0 with a null out value, so
	/// callers must test mainCharacter.
	/// </summary>
	public int GetMainCharacter( GameCharacter subCharacter, out GameCharacter mainCharacter )
	{
		List<GameCharacter>	listCharacter	= GetCharacterArray();
		
		int nIndex	= 0;
		GameCharacter	tempCharacter	= null;
		for( int i = 0; i < listCharacter.Count; ++i )
		{
			tempCharacter	= listCharacter[i];
			if( tempCharacter == subCharacter )
			{
				mainCharacter = tempCharacter;
				return nIndex;
			}
			
			BaseObject[]		subList	= GetSubCharacter();
			if( subList != null )
			{
				for(int j = 0; j < subList.Length; ++j)
				{
					if( subList[j] == subCharacter )
					{
						mainCharacter = tempCharacter;
						return nIndex;
					}
				}
			}
			++nIndex;
		}

		mainCharacter = null;
		return 0;
	}
	
	/// <summary>
	/// For each main character equipped with a flag item, adds the flag's grow data to the factor
	/// table of every sub character. Each sub gets a NORMAL and an ALL entry, plus one more chosen
	/// by soldier type (ATTACK, DEFENCE or SUPPORT). Keys are the item subtype's enum name with
	/// that suffix appended. Subs without a factor table are skipped, and other soldier types get
	/// only the two common entries.
	/// </summary>
	public void ApplyFlagStat()
	{
		List<GameCharacter>	listCharacter	= GetCharacterArray();
		
		GameCharacter			mainCharacter	= null;
		for( int i = 0; i < listCharacter.Count; ++i )
		{
			mainCharacter	= listCharacter[i];
			if( mainCharacter == null )
			{
				continue;
			}
			
			ItemInstanceInfo	instanceInfo	= mainCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_EQUIPITEM_BY_SUBTYPE, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_FLAG) as ItemInstanceInfo;
			if( instanceInfo == null )
			{
				continue;
			}
			
			BaseObject[]		subList	= GetSubCharacter();
			if( subList != null )
			{
				BaseObject	tempObject		= null;
				for(int j = 0; j < subList.Length; ++j)
				{
					tempObject		= subList[j];
					if( tempObject == null )
					{
						continue;
					}
					
					CharacterFactorTable	factorTable = tempObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;
					if( factorTable == null )
					{
						continue;
					}
					
					eCharacterSoldier		sold		= (eCharacterSoldier)tempObject.ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);
					
					// 공통
					//	1.66 수량
					GrowTemplateData	growData	= instanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
					factorTable.AddGrowTemplateData(StringUtils.Append(instanceInfo.Template.ItemSubType.ToString("F"),"NORMAL"), growData);
					
					//	1.67  모든 캐릭터 +
					growData	= instanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1);
					factorTable.AddGrowTemplateData(StringUtils.Append(instanceInfo.Template.ItemSubType.ToString("F"),"ALL"), growData);
					
					
					switch( sold )
					{
					case eCharacterSoldier.E_CHARACTER_SOLDIER_ATTACK:
						{
							//	1.68	어태커 계열 +
							growData	= instanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_2);
							factorTable.AddGrowTemplateData(StringUtils.Append(instanceInfo.Template.ItemSubType.ToString("F"),"ATTACK"), growData);
						}
						break;
					case eCharacterSoldier.E_CHARACTER_SOLDIER_DEFENCE:
						{
							//	1.69	디펜스	계열 +
							growData	= instanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_3);
							factorTable.AddGrowTemplateData(StringUtils.Append(instanceInfo.Template.ItemSubType.ToString("F"),"DEFENCE"), growData);
						}
						break;
					case eCharacterSoldier.E_CHARACTER_SOLDIER_SUPPORT:
						{
							//	1.70	서포트	계열 +
							growData	= instanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_4);
							factorTable.AddGrowTemplateData(StringUtils.Append(instanceInfo.Template.ItemSubType.ToString("F"),"SUPPORT"), growData);
						}
						break;
					}
				}
			}
		}
	}
	#endregion // Open Skill

	#region 포지션
	/// <summary>
	/// Ignores its argument and returns the single loaded formation. That is null until a prefab
	/// with SwapCharacterPosition is loaded or assigned.
	/// </summary>
	public SwapCharacterPosition GetFormation( BaseObject mainObject = null)
	{
		return m_SwapPosition;
	}

	/// <summary>
	/// Example: a last use at 10 s with a 5 s cooldown allows the next warp from 15 s on. The warp
	/// passes no transforms, so it works only when a formation is loaded.
	/// </summary>
	public void WarpMasterSkill()
	{
		//If the cooldown is still in progress then don't warp.(캐릭터 워프 쿨다운 체크)
		if (m_fLastUseWarpSkill + m_fWarpSkillCooltime > Time.time)
			return;
		m_fLastUseWarpSkill = Time.time;
		WarpActiveSubCharacter(true);
    }

	/// <summary>
	/// Example: a last use at 10 s, a 5 s cooldown and the time now at 13 s gives 2; from 15 s on
	/// it gives 0.
	/// </summary>
	public float GetRestWarpCooltime()
	{
		float fRest = m_fLastUseWarpSkill + m_fWarpSkillCooltime - Time.time;
		if( fRest < 0f )
		{
			fRest = 0f;
		}
		return fRest;
	}

	/// <summary>
	/// Moves each living sub beside the current main and hands it to the main's AI. Explicit
	/// transforms take precedence, in slot order, for the first six position indexes. Without them,
	/// the formation is used and each sub goes to its formation point at the main's height. A sub
	/// with 0 HP is not moved, but still uses up a position index. Every moved sub is sent ENABLE
	/// with false and gets SUB_INDEX set to its position index.
	/// </summary>
	public void WarpActiveSubCharacter( bool bSocialSkill, Transform subPosition_1 = null, Transform subPosition_2 = null, Transform subPosition_3 = null, Transform subPosition_4 = null, Transform subPosition_5 = null, Transform subPosition_6 = null)
	{
		//------------------------------------------------------------------------------------------------
		//	메인 캐릭터 확인
		GameCharacter		mainCharacter		= GetCurrentSwapCharacter();
		if( mainCharacter == null )
		{
			return;
		}
		
		//------------------------------------------------------------------------------------------------
		//	포메이션 확인
		SwapCharacterPosition	wModel			= GetFormation(mainCharacter);
		// Without a formation, the call needs at least the first two transforms; otherwise it does
		// nothing.
		if( wModel == null )
		{
			if( subPosition_1 == null || subPosition_2 == null )
			{
				return;
			}
		}
				
		//------------------------------------------------------------------------------------------------
		//	서브 캐릭터 부터 처리 시작
		BaseObject[]	subCharacter	= GetSubCharacter();
		if( subCharacter != null )
		{
			int			nPositionIndex	= 0;
			BaseObject	tempObject		= null;
			for(int i = 0; i < subCharacter.Length; ++i)
			{
				tempObject		= subCharacter[i];
				if( tempObject == null )
				{
					continue;
				}
				// Zeroes the sub's local position before any warp.
				tempObject.SelfTransform.localPosition	= Vector3.zero;

				// 포지션 교체.
				HaObjectNeworkCharacter networkCharacter	= tempObject.SelfObject.GetComponent<HaObjectNeworkCharacter>();
				
				// worldModel is used without a null check for every living sub, so each sub's
				// parent must provide a BaseMove.
				BaseMove			worldModel	= tempObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;
				
				
				// 캐릭터 Disable 셋팅
				int					currentHp	= tempObject.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);
				
				// 레벨이 있고 죽지 않았다면 마지막 포지션에다가 워프를 한다. 어짜피 브릿지 이전이므로 보이지 않음
				if( currentHp == 0 )
				{
					nPositionIndex++;
				}
				else
				{
					//--------------------------------------------------------------------------------------------
					// 마스터의 현재 포지션에서 가장 근접한 지점으로 재 포지션 설정
					Transform			setTransform	= null;
					
					switch(nPositionIndex)
					{
					case 0:				setTransform	= subPosition_1;			break;
					case 1:				setTransform	= subPosition_2;			break;
					case 2:				setTransform	= subPosition_3;			break;
					case 3:				setTransform	= subPosition_4;			break;
					case 4:				setTransform	= subPosition_5;			break;
					case 5:				setTransform	= subPosition_6;			break;
					}
					
					// When no transform covers this index and there is no formation, the sub is
					// not moved, but it is still disabled and attached to the main's AI.
					if( setTransform != null )
					{
						GameCharacter	gcharacter = tempObject as GameCharacter;
						if( gcharacter != null && wModel != null )
						{
							// 이전 포지션 값을 저장해 둔다.
							wModel.SetCustomWarpPosision( gcharacter, setTransform.position );
						}

						worldModel.Warp(setTransform.position);
						if( networkCharacter != null )
						{
							networkCharacter.AddWarp(setTransform.position);
						}
						// 포지션을 직접 교체해 준다.
						tempObject.SelfTransform.forward = setTransform.forward;
					}
					else if( wModel != null )
					{
						// 지정된 포지션을 가지고 온다.
						Transform	formationPosition	= wModel.GetFormation(nPositionIndex);


						// 각 개별의 워프
						Transform	center			= wModel.GetCenterPosition();



						// mainCharacter가 존재 한다면 mainCharacter의 상태에 따라서 계산해준다.
						// subUnit의 본래 위치
						Vector3	formationWorldPosition	= formationPosition.position;
						// Flattens the target to the main's height, so the raycast runs level from
						// the main.
						formationWorldPosition.y	= mainCharacter.SelfTransform.position.y;
						// mainCharacter에서 subUnit으로의 vector
						Vector3	formationDirection	= (formationWorldPosition - mainCharacter.SelfTransform.position);
						formationDirection.Normalize();
						// mainCharacter에서 subUnit으로의 길이
						float	formationLength	= Vector3.Distance( mainCharacter.SelfTransform.position, formationWorldPosition );

						// 벽에 막히는지 확인하기 위해서
						NavMeshHit hit;
						// NavMesh.Raycast returns true when the straight path is blocked, with
						// hit.position at the blocking point; a mask of -1 includes all areas.
						// Example: a wall 1 m along a 3 m path warps the sub 1 m from the main.
						if( NavMesh.Raycast(mainCharacter.SelfTransform.position, formationWorldPosition, out hit, -1) )
						{
							worldModel.Warp(hit.position);
							if( networkCharacter != null )
							{
								networkCharacter.AddWarp(hit.position);
							}
						}
						else
						{
							worldModel.Warp(formationWorldPosition);
							if( networkCharacter != null )
							{
								networkCharacter.AddWarp(formationWorldPosition);
							}
						}

						// 포지션을 직접 교체해 준다.
						tempObject.SelfTransform.forward = mainCharacter.SelfTransform.forward;
					}
					
					//--------------------------------------------------------------------------------------------
					// disable 상태로 만든다.
					stGetCustomData sCustom = new stGetCustomData();
					sCustom.Temp_Bool1	= false;
					ThrowObject( tempObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_ENABLE , sCustom );
					
					//--------------------------------------------------------------------------------------------
					// 메인에다가 서브키를 넣어준다.
					MainCharacterAI	mainAI		= mainCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as MainCharacterAI;
					if( mainAI != null )
					{
						SubCharacterAI	subAI		= tempObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as SubCharacterAI;
						if( subAI != null )
						{
							subAI.SUB_INDEX			= nPositionIndex;
							subAI.Parent_AI			= mainAI;
							if( mainAI.Child_AI.Contains( subAI ) == false )
							{
								mainAI.Child_AI.Add( subAI );
							}
						}
					}
					
					nPositionIndex++;
				}
			}
		}
	}

	/// <summary>
	/// Moves up to two non-null towers, in slot order, to TowerPos and TowerPos2. A tower with no
	/// matching transform is neither moved nor turned, but still gets the ENABLE event with false.
	/// Unlike the sub warp, there is no HP check and no formation fallback; the main character is
	/// required only for the early return.
	/// </summary>
	public void WarpActiveDefencTower( bool bSocialSkill, Transform TowerPos = null , Transform TowerPos2 = null)
	{
		//------------------------------------------------------------------------------------------------
		//	메인 캐릭터 확인
		GameCharacter mainCharacter = GetCurrentSwapCharacter();
		if (mainCharacter == null)
		{
			return;
		}

		//------------------------------------------------------------------------------------------------
		//	타워 캐릭터 처리 시작
		BaseObject[] towerInfo = GetDefenceTower();
		if (towerInfo != null)
		{
			int nPositionIndex = 0;
			BaseObject	tempObject = null;
			for (int i = 0; i < towerInfo.Length; ++i)
			{
				tempObject = towerInfo[i];
				if (tempObject == null)
				{
					continue;
				}

				// 포지션 교체.
				HaObjectNeworkCharacter networkCharacter = tempObject.SelfObject.GetComponent<HaObjectNeworkCharacter>();

				BaseMove worldModel = tempObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;

				//--------------------------------------------------------------------------------------------
				// 마스터의 현재 포지션에서 가장 근접한 지점으로 재 포지션 설정
				Transform setTransform = null;
				
				switch( nPositionIndex )
				{
				case 0: setTransform = TowerPos; break;
				case 1: setTransform = TowerPos2; break;
				}

				if (setTransform != null)
				{
					worldModel.Warp(setTransform.position);
					if (networkCharacter != null)
					{
						networkCharacter.AddWarp(setTransform.position);
					}
				}

				//--------------------------------------------------------------------------------------------
				// disable 상태로 만든다.
				stGetCustomData sCustom = new stGetCustomData();
				sCustom.Temp_Bool1 = false;
				ThrowObject(tempObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_ENABLE, sCustom);

				// 포지션을 직접 교체해 준다.
				if (setTransform != null)
				{
					tempObject.SelfTransform.forward = setTransform.forward;
				}

				nPositionIndex++;
			}
		}
	}

	#endregion // 포지션
	#region 소셜 스킬
	
	/// <summary>
	/// Turns on auto social-skill mode in the SubCharacterAI of every non-null sub; subs whose AI
	/// is another type are skipped.
	/// </summary>
	public void SetAutoSocialSkillMode( bool _bAutoMode = false )
	{
		//------------------------------------------------------------------------------------------------
		//	서브 캐릭터 부터 처리 시작
		BaseObject[]	subCharacter	= GetSubCharacter();
		if( subCharacter != null )
		{
			BaseObject	tempObject		= null;
			for(int i = 0; i < subCharacter.Length; ++i)
			{
				tempObject		= subCharacter[i];
				if( tempObject == null )
				{
					continue;
				}

				SubCharacterAI	subAI		= tempObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as SubCharacterAI;
				if( subAI != null )
				{
					subAI.SetAutoSocialSkillMode(true);
				}
			}
		}
	}
	
	
	#endregion	// 소셜 스킬

	#region Render Enable / DisEnable
	
	/// <summary>
	/// Sends RENDER_DISABLE to the parent of the current main and of every non-null sub. Towers and
	/// the public sub are not included.
	/// </summary>
	public void RenderDisable()
	{
		BaseObject			mainObject		= GetCurrentSwapCharacter();
		BaseObject[]		subCharacter	= GetSubCharacter();

		if( mainObject != null )
		{
			ThrowObject( mainObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RENDER_DISABLE );
		}
		
		if(subCharacter != null)
		{
			for(int i = 0; i < subCharacter.Length; ++i)
			{
				if( subCharacter[i] == null )
				{
					continue;
				}
				ThrowObject( subCharacter[i].Parent, eThrowEventType.E_THROW_EVENT_TYPE_RENDER_DISABLE );
			}
		}
	}
	
	/// <summary>
	/// Mirrors RenderDisable, except that subs in the DIE state stay hidden.
	/// </summary>
	public void RenderEnable()
	{
		BaseObject			mainObject		= GetCurrentSwapCharacter();
		BaseObject[]		subCharacter	= GetSubCharacter();

		if( mainObject != null )
		{
			ThrowObject( mainObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RENDER_ENABLE );
		}
		
		if(subCharacter != null)
		{
			for(int i = 0; i < subCharacter.Length; ++i)
			{
				if( subCharacter[i] == null )
				{
					continue;
				}
				
				if( subCharacter[i].ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE )
				{
					continue;
				}

				ThrowObject( subCharacter[i].Parent, eThrowEventType.E_THROW_EVENT_TYPE_RENDER_ENABLE );
			}
		}
	}

	/// <summary>
	/// Sends DISABLE without custom data to the main and all non-null subs, including dead ones.
	/// </summary>
	public void DisableCharacter()
	{
		BaseObject			mainObject		= GetCurrentSwapCharacter();
		BaseObject[]		subCharacter	= GetSubCharacter();
        
        if (mainObject != null )
		{
            ThrowObject(mainObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DISABLE);
        }
		
		if(subCharacter != null)
		{
			for(int i = 0; i < subCharacter.Length; ++i)
			{
				if( subCharacter[i] == null )
				{
					continue;
				}
				ThrowObject( subCharacter[i].Parent, eThrowEventType.E_THROW_EVENT_TYPE_DISABLE );
            }
		}
	}
	
	/// <summary>
	/// Reuses one payload with Temp_Bool1 false for every ENABLE event; the warp methods send the
	/// same payload.
	/// </summary>
	public void EnableCharacter()
	{
		BaseObject			mainObject		= GetCurrentSwapCharacter();
		BaseObject[]		subCharacter	= GetSubCharacter();

		stGetCustomData sCustom = new stGetCustomData();
		sCustom.Temp_Bool1 = false;

		if( mainObject != null )
		{
			ThrowObject( mainObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_ENABLE, sCustom );
		}
		
		if(subCharacter != null)
		{
			for(int i = 0; i < subCharacter.Length; ++i)
			{
				if( subCharacter[i] == null )
				{
					continue;
				}
				ThrowObject( subCharacter[i].Parent, eThrowEventType.E_THROW_EVENT_TYPE_ENABLE, sCustom );
			}
		}
	}
	
	#endregion
	#region Networking


	/// <summary>
	/// Queues the swap record {OPERATION: 1, INDEX: nSelectIndex}, but only in multiplayer and only
	/// for this player's own team, identified by SWAP_NAME containing the local login id. Entries
	/// build up until ClearNetworkOperation, and ValidNetworkOperation reports whether any are
	/// waiting.
	/// </summary>
	protected void AddOperationSwap( int nSelectIndex )
	{
		if( BaseManager<UserManager>.Instance.MultiPlaying == false )
		{
			return;
		}
		
		if( SWAP_NAME.Contains( BaseManager<UserManager>.Instance.SELF_LOGIN_ID ) == false )
		{
			return;
		}
		
		JSONObject nLine = JSONDataStruct.MakeDictionary();
		
		nLine.Add("OPERATION"	, 1 );
		nLine.Add("INDEX"		, nSelectIndex );
		
		m_listNetworkOperation.Add(nLine);
	}

	private JSONArray				m_listNetworkOperation		= new JSONArray();
	
	
	public void ClearNetworkOperation()
	{
		m_listNetworkOperation.Clear();
	}
	
	public bool ValidNetworkOperation
	{
		get
		{
			return m_listNetworkOperation.Count > 0;
		}
	}
	
	/// <summary>
	/// Returns the live array, not a copy.
	/// </summary>
	public JSONArray ARRAY_NETWORK_OPERATION
	{
		get
		{
			return m_listNetworkOperation;
		}
	}
    #endregion
	

	#region 거품 조작

	/// <summary>
	/// Adds nIncrease and clamps the result to 0 to BUBBLE_MAX_COUNT, or twice that for a world
	/// boss. The callback then gets the old raw count and the new usable count. Example: max 10,
	/// count 9, adding 3 gives 10, and the callback gets 9 and 10 minus the pending cost.
	/// </summary>
	public void IncreaseBubbleCount( int nIncrease, bool bWorldBoss=false )
	{
		int		prevCount	= m_nBubbleCount;
		m_nBubbleCount	+= nIncrease;
		if( bWorldBoss == false )
		{
			m_nBubbleCount	= Mathf.Clamp(m_nBubbleCount, 0, BaseManager<BubbleSystemManager>.Instance.BUBBLE_MAX_COUNT );
		}
		else
		{
			m_nBubbleCount	= Mathf.Clamp(m_nBubbleCount, 0, BaseManager<BubbleSystemManager>.Instance.BUBBLE_MAX_COUNT * 2);
		}

		if( m_BubbleMessage != null )
		{
			m_BubbleMessage(prevCount, USABLE_BUBBLE);
		}
	}
	
	/// <summary>
	/// Uses the same clamping as IncreaseBubbleCount, so 2 minus 5 gives 0. The usable value passed
	/// on can still be negative when pending costs exceed the new count.
	/// </summary>
	public void DecreaseBubbleCount( int nDecrease, bool bWorldBoss=false )
	{
		int		prevCount	= m_nBubbleCount;
		m_nBubbleCount	-= nDecrease;
		if( bWorldBoss == false )
		{
			m_nBubbleCount	= Mathf.Clamp(m_nBubbleCount, 0, BaseManager<BubbleSystemManager>.Instance.BUBBLE_MAX_COUNT );
		}
		else
		{
			m_nBubbleCount	= Mathf.Clamp(m_nBubbleCount, 0, BaseManager<BubbleSystemManager>.Instance.BUBBLE_MAX_COUNT * 2);
		}

		if( m_BubbleMessage != null )
		{
			m_BubbleMessage(prevCount, USABLE_BUBBLE);
		}
	}
	
	/// <summary>
	/// Zeroes the count without touching the pending reservation. Unlike the other two methods, the
	/// callback receives the raw count 0 rather than USABLE_BUBBLE.
	/// </summary>
	public void ResetBubbleCount()
	{
		int					prevCount	= m_nBubbleCount;
		m_nBubbleCount		= 0;

		if( m_BubbleMessage != null )
		{
			m_BubbleMessage(prevCount, m_nBubbleCount);
		}
	}
	#endregion // 거품 조작
	/// <summary>
	/// Orders the slots for Array.Sort: nulls go last, characters with a negative priority from
	/// FormationManager come after all others, and the rest are in ascending priority. Example:
	/// priorities 2, -1 and 0 plus a null sort as 0, 2, -1, null.
	/// </summary>
	private int sortCompara( GameCharacter data1, GameCharacter data2 )
	{
		if ( data1 == data2 )
		{
			return 0;
		}
		else if( data1 == null )
		{
			return 1;
		}
		else if( data2 == null )
		{
			return -1;
		}

        // 과금 유저(TYPE_2,3,4,5)가 AI보다 우선 들어가야 하는 룰인데 서브 캐릭터의 순서가 이상해서 임시 수정, 수정 이유는 AI캐릭터는 캐릭터 데이터 메니저에서 설정 값을 가져오지 못해 Soldier type이-1로 나오기 때문에 발생
        int soloderIndex = BaseManager<FormationManager>.Instance.GetSoliderTypePrioty(data1.SoldierType);
		int soloderIndex2 = BaseManager<FormationManager>.Instance.GetSoliderTypePrioty(data2.SoldierType);
		if (soloderIndex < 0)
			return 1;
		else if (soloderIndex2 < 0)
			return -1;

		if( soloderIndex < soloderIndex2 )
		{
			return -1;
		}
		else if( soloderIndex > soloderIndex2 )
		{
			return 1;
		}

		return 0;
	}

    /// <summary>
    /// Looks up the pending entry for this exact skill instance by reference, removing it when
    /// removeData is set. Null input, a cost of zero or less, and no match all return null.
    /// Removing here does not lower m_PendingBubbleCount; EndPendingSkill does that itself.
    /// </summary>
    public stPendingSkill? FindPendingSkill(SkillInstance sInstance, bool removeData = false)
    {
        if (sInstance == null)
        {
            return null;
        }
        if (m_PendingSkills == null)
        {
            m_PendingBubbleCount = 0;
            m_PendingSkills = new List<stPendingSkill>();
            return null;
        }

        int cost = sInstance.GetConsumeBubbleCount();

        if (cost <= 0)
        {
            return null;
        }

        for (int i = 0; i < m_PendingSkills.Count; i++)
        {
            if (m_PendingSkills[i].skillInstance == sInstance)
            {
                stPendingSkill result = m_PendingSkills[i];
                if (removeData)
                    m_PendingSkills.RemoveAt(i);
                return result;
            }
        }
        return null;
    }

    /// <summary>
    /// Reserves bubbles for a skill. It refuses null, free skills, skills already registered and
    /// skills whose owner or owner's parent is missing; otherwise it stores the cost and the
    /// owner's AI and adds the cost to the reservation. Example: 6 usable, then registering a
    /// 4-cost skill leaves 2. It does not set IsPending.
    /// </summary>
    public bool RegisterPendingSkill(SkillInstance sInstance)
    {
        if (sInstance == null)
        {
            return false;
        }
        if (m_PendingSkills == null)
        {
            m_PendingBubbleCount = 0;
            m_PendingSkills = new List<stPendingSkill>();
        }
        int cost = sInstance.GetConsumeBubbleCount();

        if (cost <= 0)
        {
            return false;
        }
        else
        {
            stPendingSkill? ret = FindPendingSkill(sInstance);
            if (ret.HasValue)
            {
                return false;
            }
            if (sInstance.Owner == null || sInstance.Owner.Parent == null)
            {
                return false;
            }

            // OwnerAI is null when the parent's AI is not a BaseAI; FindAndRemove_Disabled_Pending
            // tries the lookup again later.
            BaseAI ai = sInstance.Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
            stPendingSkill data = new stPendingSkill();
            data.BubbleCost = cost;
            data.OwnerAI = ai;
            data.skillInstance = sInstance;
            m_PendingSkills.Add(data);
            m_PendingBubbleCount += cost;
        }
        return true;
    }


    /// <summary>
    /// Releases a skill's reservation and clears its IsPending flag. Free or unregistered skills
    /// only have the flag cleared, and the method returns false. If the stored cost exceeds the
    /// current reservation, the entry is already removed, the count and flag are left as they are,
    /// and false is returned.
    /// </summary>
    public bool EndPendingSkill(SkillInstance sInstance)
    {
        if (sInstance == null)
        {
            return false;
        }
        if (m_PendingSkills == null)
        {
            m_PendingBubbleCount = 0;
            m_PendingSkills = new List<stPendingSkill>();
            return false;
        }

        int cost = sInstance.GetConsumeBubbleCount();

        if (cost <= 0)
        {
            if (sInstance.IsPending)
                sInstance.IsPending = false;

            return false;
        }
        else
        {
            stPendingSkill? ret = FindPendingSkill(sInstance, true);
            if (ret.HasValue == false)
            {
                if (sInstance.IsPending)
                    sInstance.IsPending = false;
                return false;
            }
            if (ret.Value.BubbleCost > m_PendingBubbleCount)
                return false;
            m_PendingBubbleCount -= ret.Value.BubbleCost;
            ret.Value.skillInstance.IsPending = false;
        }
        return true;
    }

    private void PendSkillLog()
    {
        string logSTR = "Pending List : ";
        for (int i = 0; i < m_PendingSkills.Count; i++)
        {
            logSTR = StringUtils.Append(logSTR, m_PendingSkills[i].skillInstance.SkillDataIndex.ToString());
        }
    }

    //compile시 비활성화 대상을 체크 해서 pending 관련 skill을 초기화 시켜 준다.
    public void FindAndRemove_Disabled_Pending()
    {
        if (m_PendingSkills == null)
        {
            m_PendingBubbleCount = 0;
            m_PendingSkills = new List<stPendingSkill>();
            return;
        }
        // Walks backwards so RemoveAt does not shift entries still to be visited. An entry is
        // dropped unless its owner's AI is in the SOCIAL or SKILL status. Its cost is subtracted,
        // or the reservation is zeroed when the cost exceeds it, and IsPending is cleared only
        // when the cost is subtracted.
        for (int i = m_PendingSkills.Count - 1; i >= 0; i--)
        {
            stPendingSkill pendingSkill = m_PendingSkills[i];
            BaseAI ai = pendingSkill.OwnerAI;
            if (ai == null)
            {
                if (pendingSkill.skillInstance.Owner != null && pendingSkill.skillInstance.Owner.Parent != null)
                {
                    ai = pendingSkill.skillInstance.Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
                }
            }

            if (ai == null || (ai.CurrentStatus != eAIStatus.E_AI_STATUS_SOCIAL && ai.CurrentStatus != eAIStatus.E_AI_STATUS_SKILL))
            {
                m_PendingSkills.RemoveAt(i);
                if (pendingSkill.BubbleCost > m_PendingBubbleCount)
                {
                    m_PendingBubbleCount = 0;
                }
                else
                {
                    m_PendingBubbleCount -= pendingSkill.BubbleCost;
                    pendingSkill.skillInstance.IsPending = false;
                }
            }
        }
    }
    /// <summary>
    /// For a main character, only clears IsPending on its three skill-tree use slots and on its
    /// E_SKILL_INSTANCE_LANLEFEN_SKILL skills, leaving the bubble reservation unchanged. For any
    /// other character, each entry it owns whose skill is still flagged pending goes through
    /// EndPendingSkill. An owner AI in joystick-auto mode is then switched back to plain auto.
    /// </summary>
    public void ForceRemovePendingSkill(GameCharacter _StunedCharacter)
    {
        if (_StunedCharacter.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)
        {
            for (int iSkillIndex = 0; iSkillIndex < 3; iSkillIndex++)
            {
                SkillInstance skillData = _StunedCharacter.GetSkillByIndex(eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE, iSkillIndex);
                if (skillData != null )
                {
                    if (skillData.IsPending)
                    {
                        skillData.IsPending = false;
                    }
                }
            }
            List<SkillInstance> lanlefenSkills = _StunedCharacter.GetSkillsBySkillTag(eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL);
            if (lanlefenSkills != null)
            {
                for (int iSkillIndex = 0; iSkillIndex < lanlefenSkills.Count; iSkillIndex++)
                {
                    if (lanlefenSkills[iSkillIndex] == null)
                    {
                        continue;
                    }
                    if (lanlefenSkills[iSkillIndex].IsPending == true)
                    {
                        lanlefenSkills[iSkillIndex].IsPending = false;
                    }
                }
            }
        }
        else
        {
            if (m_PendingSkills == null)
            {
                return;
            }
            // Walks backwards because EndPendingSkill removes the entry from m_PendingSkills
            // during the loop.
            for (int i = m_PendingSkills.Count - 1; i >= 0; i--)
            {
                stPendingSkill pendingSkill = m_PendingSkills[i];
                GameCharacter subChar = pendingSkill.skillInstance.Owner;
                if (subChar != _StunedCharacter)
                {
                    continue;
                }
                if (pendingSkill.skillInstance.IsPending)
                {
                    EndPendingSkill(pendingSkill.skillInstance);
                    if (pendingSkill.OwnerAI.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
                    {
                        pendingSkill.OwnerAI.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
                    }
                }
            }
        }
    }
}
