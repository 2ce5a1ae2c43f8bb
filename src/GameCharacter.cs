/*
 * Holds a battle character's skill set and runtime state on top of BaseObject. InitCharacter and
 * ApplyCharacterSkill build skill instances from a CharacterSkillData node by calling the Set*
 * methods. Each Set* method goes through AddSkillInstance, which asks SkillManager for an
 * instance, appends it to m_listSkillData and raises the refresh flag, and then stamps kind, tag,
 * tag number and level on the new instance. The Get* finders and the ThrowEvent and GetCustomData*
 * handlers scan that single list in insertion order and return the first match. ThrowEvent stores
 * a chosen skill in m_currentSelectSkill, which the custom-data queries then read and may use.
 * Other members apply cooldown reductions through delegates, cache GameCharacterComponents by
 * type, restore materials on revival, pause child skills and effects, and swap effect render
 * layers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameCharacter : BaseObject
{
	public Material[]				m_BaseMaterial;
	/// <summary>
	/// Material that RevivalRun puts back into every material slot whose shader name contains
	/// Dissolve; while it is null, RevivalRun returns at once and does nothing.
	/// </summary>
	public Material					BASE_MATERIAL { get; set; }

	/// <summary>
	/// When true, disabling this component also destroys m_Parent (see OnDisable); when false,
	/// disabling has no side effect.
	/// </summary>
	public bool 					m_bDeleteParent = false;

	/// <summary>
	/// Skill node passed to InitCharacter; the same node is also registered under key 1 in
	/// m_dicCharacterSkillInfo, which is where ApplyCharacterSkill reads it back.
	/// </summary>
	private CharacterSkillData		m_characterSkillNodeData = null;
	/// <summary>
	/// Per-kind counters raised by the matching Set* method each time it adds an instance. Only the
	/// replace paths of SetAttack, SetPassive and SetSpecial lower theirs, so other removals, such
	/// as RemoveReserveSkill, leave the counts unchanged.
	/// </summary>
	private int						m_nPassiveDataCount = 0;
	private int						m_nSkillDataCount = 0;
	/// <summary>
	/// Also serves as the next reserve number: SetReserveSkill builds the tag from this value and
	/// stores the value plus one as the tag number.
	/// </summary>
	private int						m_nReserveSkillDataCount = 0;
	private int						m_nHavanaSkillDataCount = 0;
	/// <summary>
	/// Besides counting attacks, this is the wrap point used by ThrowEvent when it cycles through
	/// normal attacks, read through GetAttackCount.
	/// </summary>
	private int						m_nAttackDataCount = 0;
	private int						m_nSpecialAttackDataCount = 0;
	private int						m_nSocialDataCount = 0;

	/// <summary>
	/// Raised by the matching SetSkillTree* method and lowered there when an instance of the same
	/// kind and data id is replaced.
	/// </summary>
	private int						m_nSkillTreeUseCount = 0;
	private int						m_nSkillTreeAddCount = 0;
	private int						m_nSkillTreePassiveCount = 0;
	private int						m_nSkillTreeTeamPassiveCount = 0;

	/// <summary>
	/// Starts true and is set again by every successful AddSkillInstance; consumers poll
	/// IsRefreshSkill and clear the flag with CompleteRefreshSkill. RemoveSkill does not touch it.
	/// </summary>
	private bool					m_bRefreshSkill = true;

	/// <summary>
	/// Stored per-slot skill data with tags and levels, set only when ApplyCharacterSkill or
	/// SetArenaSubCharacterSkill receives a list. Its being non-null is what turns on the level
	/// lookups in SetSkill, SetSocialSkill and SetPassive. GetInstanceData iterates it directly.
	/// </summary>
	private List< SkillInstanceData > m_listSkillInstanceData = null;
	/// <summary>
	/// Every skill instance of every kind in insertion order; each finder returns the first match
	/// in this order, so when two instances qualify, the earlier one wins.
	/// </summary>
	private List<SkillInstance>		m_listSkillData = new List<SkillInstance>();
	/// <summary>
	/// Skill chosen by the ThrowEvent selection cases and read by the range and condition queries
	/// in GetCustomData, GetCustomDataFloat and GetCustomDataBool.
	/// </summary>
	private SkillInstance			m_currentSelectSkill = null;

	private BaseSwapCharacter		m_swapObject = null;

	public stSkillCastMaterialData[]	m_CastMaterialData;
	public stSkillCastMaterialData[]	m_BaseMaterialData;

	public Dictionary<Material, Color>	m_dicDefaultShadowColor = new Dictionary<Material, Color>();

	private CharacterInstanceData	m_charInstanceData = null;

	public CharacterInstanceData CHAR_INSTANCE_DATA
	{
		get { return m_charInstanceData; }
		set { m_charInstanceData = value; }
	}

	/// <summary>
	/// Skill nodes keyed by condition index. InitCharacter adds key 1, ApplyCharacterSkill and
	/// SetArenaSubCharacterSkill read key 1, and CurrentCharacterSkillNode reads whichever key
	/// m_nCurrentCharacterSkillCondition holds.
	/// </summary>
	private Dictionary< int, CharacterSkillData > m_dicCharacterSkillInfo = new Dictionary<int, CharacterSkillData>();

	/// <summary>
	/// Battle totals; InitCharacter resets each listed total and the critical count to zero before
	/// the skills are built.
	/// </summary>
	public stResult_ViewFactor m_Result_ViewFactor = new stResult_ViewFactor();

	public bool InGameCheatAutoAttack { get; set; }

	public int HealValue { get; set; }
	public int DamageValue { get; set; }
	public int CriticalValue { get; set; }
	public int AttackDamageValue { get; set; }
	public int AttackCriticalValue { get; set; }
	public int GiveHealValue { get; set; }
	public int AddAttackDamage { get; set; }

	public override eObjectType GetObjectType() { return eObjectType.E_OBJECT_TYPE_CHARACTER; }

	public eCharacterCategory	CategoryType { get; set; }
	public eCharacterRace		RaceType { get; set; }
	public eCharacterGrade		GradeType { get; set; }
	public eCharacterClass		ClassType { get; set; }
	public eCharacterSoldier	SoldierType { get; set; }
	public eCharacterProperty	PropertyType { get; set; }
	public eCharacterGuardianPlanet GuardianPlanet { get; set; }
	public int					TypeSpeed { get; set; }
	
	private float				m_DamageFactor = 1.0f;

	public float StageDamageFactor
	{
		get { return m_DamageFactor; }
		set { m_DamageFactor = value; }
	}
	public int					TreeIndex { get; set; }

	public BaseSwapCharacter	SwapObject
	{
		get { return m_swapObject; }
		set { m_swapObject = value; }
	}

	public List<SkillInstance>	ListSkillData { get { return m_listSkillData; } }
	public List< SkillInstanceData > ListSkillInstanceData { get { return m_listSkillInstanceData; } }
	
	public CharacterSkillData	CharacterSkillNodeData { get { return m_characterSkillNodeData; } }

	List< GameObject > m_listIdleEffect = new List<GameObject>();

	public List<GameObject> ListIdleEffect
	{
		get { return m_listIdleEffect; }
		set { m_listIdleEffect = value; }
	}

	/// <summary>
	/// Stays 0 until ApplyCharacterSkill sets it to 1. Because only key 1 is registered,
	/// CurrentCharacterSkillNode returns null before then, and the Tool_Init* methods return early.
	/// </summary>
	private int m_nCurrentCharacterSkillCondition = 0;
	public int CurrentCharacterSkillCondition
	{
		get { return m_nCurrentCharacterSkillCondition; }
		set { m_nCurrentCharacterSkillCondition = value; }
	}

	private List<GameCharacter> m_listMultiTarget = new List<GameCharacter>();
	public List<GameCharacter> ListMultiTarget { get { return m_listMultiTarget; } }

	public delegate void Calc_SkillCoolTime_Decrease( SkillInstance _instance, float _coolTimeValue );
	/// <summary>
	/// Cooldown reducers indexed by the integer value of eSkillCoolTimeDecreaseType. The entries
	/// stay null until InitSkillCoolDecreaseDelegate runs as the last step of InitCharacter.
	/// SkillCoolTime_Decrease skips null entries, so calling it earlier changes nothing.
	/// </summary>
	public Calc_SkillCoolTime_Decrease	[] m_CalcSkillCoolTime_Decrease = new Calc_SkillCoolTime_Decrease[3]{null, null, null};

	/// <summary>
	/// Applies one cooldown-reduction record. For a main character it reaches the SKILL_TREE_USE
	/// instances with tag numbers 0 to 2 and the skill named by the equipped HAVANASTONE item. For
	/// a sub character it reaches every SKILL instance and every SOCIAL_SKILL instance. Each group
	/// has its own type and amount fields, a TYPE_NONE type skips that group, and other categories
	/// are ignored.
	/// </summary>
	public void SkillCoolTime_Decrease( SkillManager.stSkillCoolTimeInfo _cooltimeInfo )
	{
		if( CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN )
		{
			int useEffectType = _cooltimeInfo.nMainActiveType;

			if( useEffectType != (int)eSkillCoolTimeDecreaseType.TYPE_NONE )
			{
				// Looks up tag numbers 0, 1 and 2. SetSkillTreeUse stores its nIndex argument as
				// the tag number, so only tree-use skills added with those indexes are reduced
				// here.
				for( int i = 0; i < 3; ++i )
				{
					SkillInstance instance = GetSkillByIndex( eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE, i );

					if( instance != null && m_CalcSkillCoolTime_Decrease[useEffectType] != null )
					{
						m_CalcSkillCoolTime_Decrease[useEffectType]( instance, _cooltimeInfo.fMainActiveCoolTimeValue );
					}
				}
			}

			useEffectType = _cooltimeInfo.nMainHavanaActiveType;

			if( useEffectType != (int)eSkillCoolTimeDecreaseType.TYPE_NONE )
			{
				// CHAR_INSTANCE_DATA is read without a null check, so a main character must have
				// instance data before any record with a Havana type is applied.
				ItemInstanceInfo itemInfo = CHAR_INSTANCE_DATA.GetPartItem( eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE );

				if( itemInfo != null )
				{
					stItemSkillData skillInfo = new stItemSkillData();
					// Only skill slot 0 of the equipped item is considered; other slots on the
					// item are never reduced.
					itemInfo.GetSkill( 0, ref skillInfo );

					if( !string.IsNullOrEmpty( skillInfo.SKILL_ID ) )
					{
						// Convert.ToInt32 throws FormatException when the id is not numeric. The
						// lookup matches the data index on an instance of any kind, not only
						// LANLEFEN instances.
						SkillInstance instance = GetSkillInstanceBySkillIndex( System.Convert.ToInt32( skillInfo.SKILL_ID ) );

						if( instance != null && m_CalcSkillCoolTime_Decrease[useEffectType] != null )
						{
							m_CalcSkillCoolTime_Decrease[useEffectType]( instance, _cooltimeInfo.fHavanaCoolTimeValue );
						}
					}
				}
			}
		}
		else if( CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB )
		{
			int useEffectType = _cooltimeInfo.nMasterActiveType;

			if( useEffectType != (int)eSkillCoolTimeDecreaseType.TYPE_NONE )
			{
				// GetSkillsBySkillTag filters by instance kind and always returns a new list,
				// which is empty when nothing matches.
				List<SkillInstance> instanceList = GetSkillsBySkillTag( eSkillInstanceType.E_SKILL_INSTANCE_SKILL );

				if( instanceList != null )
				{
					for( int i = 0; i < instanceList.Count; ++i )
					{
						if( instanceList[i] == null )
							continue;

						if( m_CalcSkillCoolTime_Decrease[useEffectType] != null )
						{
							m_CalcSkillCoolTime_Decrease[useEffectType]( instanceList[i], _cooltimeInfo.fMasterActiveCoolTimeValue );
						}
					}
				}
			}

			useEffectType = _cooltimeInfo.nMasterSocialActiveType;

			if( useEffectType != (int)eSkillCoolTimeDecreaseType.TYPE_NONE )
			{
				List<SkillInstance> instanceList = GetSkillsBySkillTag( eSkillInstanceType.E_SKILL_INSTANCE_SOCIAL_SKILL );

				if( instanceList != null )
				{
					for( int i = 0; i < instanceList.Count; ++i )
					{
						if( instanceList[i] == null )
							continue;

						if( m_CalcSkillCoolTime_Decrease[useEffectType] != null )
						{
							m_CalcSkillCoolTime_Decrease[useEffectType]( instanceList[i], _cooltimeInfo.fMasterSocialCoolTimeValue );
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Bound to TYPE_NONE; leaves the instance as it is.
	/// </summary>
	void CalcSkillCoolTimeDecrease_None( SkillInstance _instance, float _coolTimeValue )
	{
	}

	/// <summary>
	/// Subtracts a flat amount from the remaining cooldown through SkillInstance.DecreaseCooltime.
	/// </summary>
	void CalcSkillCoolTimeDecrease_Value( SkillInstance _instance, float _coolTimeValue )
	{
		_instance.DecreaseCooltime( _coolTimeValue );
	}

	/// <summary>
	/// Passes the value on as a percentage through SkillInstance.DecreaseCoolTime_Percent.
	/// </summary>
	void CalcSkillCoolTimeDecrease_Per( SkillInstance _instance, float _coolTimeValue )
	{
		_instance.DecreaseCoolTime_Percent( _coolTimeValue );
	}

	/// <summary>
	/// Cache of components added through AddGameCharacterComponent, keyed by their exact generic
	/// type. Lookups read only this cache and never fall back to Unity's GetComponent.
	/// </summary>
	Dictionary< Type, GameCharacterComponent> m_dicGameCharacterComponent = new Dictionary<Type, GameCharacterComponent>();

	void _InitGameCharacterComponent()
	{
	}

	/// <summary>
	/// Returns the cached component for T, or adds a new T to this GameObject and caches it. A
	/// second call with the same T therefore returns the first instance instead of adding another.
	/// </summary>
	public T AddGameCharacterComponent<T>() where T : GameCharacterComponent
	{
		GameCharacterComponent comp = null;

		if( m_dicGameCharacterComponent.TryGetValue( typeof( T ), out comp ) == true )
		{
			return comp as T;
		}

		comp = (GameCharacterComponent)gameObject.AddComponent<T>();

		m_dicGameCharacterComponent.Add( typeof( T ), comp );

		return comp as T;
	}

	/// <summary>
	/// Drops the cache entry and then immediately destroys the T that GetComponent finds on this
	/// GameObject. Does nothing when T was never added through AddGameCharacterComponent.
	/// </summary>
	public void RemoveGameCharacterComponent<T>() where T : GameCharacterComponent
	{
		if( m_dicGameCharacterComponent.ContainsKey( typeof( T ) ) == true )
		{
			m_dicGameCharacterComponent.Remove( typeof( T ) );

			T component = gameObject.GetComponent<T>();
			DestroyImmediate( component );
		}
	}

	/// <summary>
	/// Cache-only lookup; returns null when T was not added through AddGameCharacterComponent, even
	/// if Unity has such a component on the object.
	/// </summary>
	public T GetGameCharacterComponent<T>() where T : GameCharacterComponent
	{
		GameCharacterComponent comp = null;

		if( m_dicGameCharacterComponent.TryGetValue( typeof( T ), out comp ) == true )
		{
			return comp as T;
		}

		return null;
	}

	/// <summary>
	/// Non-generic lookup. A null type gives null, and the key must be the exact type used when the
	/// component was added; a base type does not find a derived component.
	/// </summary>
	public GameCharacterComponent GetGameCharacterComponent( System.Type type )
	{
		if( type == null )
			return null;

		GameCharacterComponent comp = null;

		if( m_dicGameCharacterComponent.TryGetValue( type, out comp ) == true )
		{
			return comp;
		}

		return null;
	}

	/// <summary>
	/// Binds each decrease type to its reducer. The array holds three slots, so the three enum
	/// values used as indexes must lie between 0 and 2.
	/// </summary>
	void InitSkillCoolDecreaseDelegate()
	{
		m_CalcSkillCoolTime_Decrease[(int)eSkillCoolTimeDecreaseType.TYPE_NONE] = CalcSkillCoolTimeDecrease_None;
		m_CalcSkillCoolTime_Decrease[(int)eSkillCoolTimeDecreaseType.TYPE_VALUE] = CalcSkillCoolTimeDecrease_Value;
		m_CalcSkillCoolTime_Decrease[(int)eSkillCoolTimeDecreaseType.TYPE_PER] = CalcSkillCoolTimeDecrease_Per;
	}

	/// <summary>
	/// Sets up a newly created character. It stores the template and skill node, copies the
	/// category fields from the template, zeroes the result totals, builds all skills and finally
	/// binds the cooldown delegates. Dictionary.Add throws ArgumentException on an existing key, so
	/// a second call on the same object throws at the key-1 registration.
	/// </summary>
	public void InitCharacter( CharacterTemplateData templateData, CharacterSkillData characterSkillData, bool bCheckSkillCondition = true )
	{
		m_objectData = templateData;
		m_characterSkillNodeData = characterSkillData;

		int nIndex = 1;
		// Key 1 is the only node key set in this file, and ApplyCharacterSkill reads it back.
		m_dicCharacterSkillInfo.Add( nIndex, m_characterSkillNodeData );

		// Template integers are cast straight to enums; C# does not range-check such casts, so
		// unknown values are kept as they are.
		CategoryType	= (eCharacterCategory)	m_objectData.GetInteger( eCharacterTemplateDataType.TYPE_CATEGORY );
		RaceType		= (eCharacterRace)		m_objectData.GetInteger( eCharacterTemplateDataType.TYPE_RACE );
		GradeType		= (eCharacterGrade)		m_objectData.GetInteger( eCharacterTemplateDataType.TYPE_GRADE );
		ClassType		= (eCharacterClass)		m_objectData.GetInteger( eCharacterTemplateDataType.TYPE_CLASS );
		SoldierType		= (eCharacterSoldier)	m_objectData.GetInteger( eCharacterTemplateDataType.TYPE_SOLDIER );
		PropertyType	= (eCharacterProperty)	m_objectData.GetInteger( eCharacterTemplateDataType.PROPERTY );
		GuardianPlanet	= (eCharacterGuardianPlanet)m_objectData.GetInteger( eCharacterTemplateDataType.GUARDIAN_PLANET );
		TypeSpeed		= (int)					m_objectData.GetInteger( eCharacterTemplateDataType.TYPE_SPEED );

		m_Result_ViewFactor.TotalDamage			= 0;
		m_Result_ViewFactor.TotalReceivedDamage = 0;
		m_Result_ViewFactor.TotalSkillDamage	= 0;
		m_Result_ViewFactor.TotalNormalDamage	= 0;
		m_Result_ViewFactor.nTotalCriticalCount			= 0;
		m_Result_ViewFactor.TotalHeal				= 0;
		m_Result_ViewFactor.TotalReceivedHeal		= 0;
		m_Result_ViewFactor.TotalDrainHeal			= 0;

		// Builds the skill list from the node just stored. Passing null keeps
		// m_listSkillInstanceData as it was, so level lookups are skipped unless a list was
		// supplied earlier.
		ApplyCharacterSkill( null, bCheckSkillCondition );

		_InitGameCharacterComponent();

		InitSkillCoolDecreaseDelegate();
	}

	/// <summary>
	/// Returns null for id 0 or when SkillManager creates nothing. Otherwise the new instance is
	/// appended, the refresh flag raised and CalcSkill run, all before the caller stamps kind, tag
	/// and level on it.
	/// </summary>
	public SkillInstance AddSkillInstance( int nSkillIndex, bool bAddConditionSkill = true )
	{
		if( nSkillIndex == 0 ) { return null; }

		SkillInstance instance = BaseManager<SkillManager>.Instance.MakeInstanceSkill( nSkillIndex, this, bAddConditionSkill );

		if( instance != null )
		{
			m_listSkillData.Add( instance );
			m_bRefreshSkill = true;
			instance.CalcSkill();

			return instance;
		}

		return null;
	}

	/// <summary>
	/// Resets the use time of every held instance, whatever its kind.
	/// </summary>
	public void InitSkillCooltime()
	{
		foreach( SkillInstance skillInstance in m_listSkillData )
		{
			skillInstance.InitUseTime();
		}
	}

	/// <summary>
	/// Plays the attached AudioSource when the collision's relative speed exceeds 2; for example, a
	/// hit at 3.5 plays the sound and a hit at 1.8 does not.
	/// </summary>
	private void OnCollisionEnter(Collision collision) {
		foreach (ContactPoint contact in collision.contacts) {
		}
		AudioSource audioSource = GetComponent<AudioSource>();
		if (collision.relativeVelocity.magnitude > 2 && audioSource != null)
			audioSource.Play();
		int nLayer = LayerMask.NameToLayer("");
		if (nLayer >= 0)
			Physics.IgnoreLayerCollision(nLayer, nLayer);
	}

	/// <summary>
	/// Return the counters kept by SetSkill and SetAttack rather than counting the list.
	/// </summary>
	public int		GetSkillCount() { return m_nSkillDataCount; }
	public int		GetAttackCount() { return m_nAttackDataCount; }

	/// <summary>Health left in percent of the maximum health (0 when the maximum is 0).</summary>
	public float GetHPPercent()
	{
		int nMaxHP = Parent.GetCustomDataInt( eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP );
		if( nMaxHP <= 0 )
			return 0f;

		// Example: current 37 and maximum 120 give 3700 / 120 = 30.83. The 100f factor makes the
		// division floating point, so values below the maximum are not truncated to 0.
		return Parent.GetCustomDataInt( eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP ) * 100f / nMaxHP;
	}

	/// <summary>
	/// First RUSH instance in list order, skipping null entries. SetRushAction removes the current
	/// one before adding a new one.
	/// </summary>
	public SkillInstance GetRushSkill()
	{
		foreach( SkillInstance instance in m_listSkillData )
		{
			if (instance == null)
				continue;
			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_RUSH )
			{
				return instance;
			}
		}

		return null;
	}

	/// <summary>
	/// Same scan as GetRushSkill, for the ACTIVE_RUSH kind that SetActiveRush replaces.
	/// </summary>
	public SkillInstance GetActiveRushSkill()
	{
		foreach( SkillInstance instance in m_listSkillData )
		{

			// 해당 인스턴스에 대한 상세 정보가 있으며 activerush 인스턴스라면
			if (instance == null)
				continue;
			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_ACTIVE_RUSH )
			{
				return instance;
			}
		}

		return null;
	}

	/// <summary>
	/// Matches the tag on an instance of any kind, not only social ones.
	/// </summary>
	public SkillInstance GetSocialSkillbyTag( string strTag)
	{
		foreach( SkillInstance instance in m_listSkillData )
		{
			if( instance.SkillTag == strTag )
			{
				return instance;
			}
		}

		return null;
	}

	/// <summary>
	/// First SOCIAL_SKILL instance in list order, whatever its slot.
	/// </summary>
	public SkillInstance GetSocialSkill()
	{
		foreach( SkillInstance instance in m_listSkillData )
		{
			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SOCIAL_SKILL)
			{
				return instance;
			}
		}

		return null;
	}

	/// <summary>
	/// Finds the social instance whose tag number equals nIndex. SetSocialSkill stores its 1-based
	/// slot there, so slot 1 is found with GetSocialSkill(1).
	/// </summary>
	public SkillInstance GetSocialSkill( int nIndex )
	{
		int tagIndex1 = 1;
		foreach( SkillInstance instance in m_listSkillData )
		{
			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SOCIAL_SKILL )
			{
				if( instance.SkillTagNumber == nIndex)
				{
					return instance;
				}
				tagIndex1++;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the single camp passive that SetCampPassive keeps, or null.
	/// </summary>
	public SkillInstance GetCampPassive()
	{
		foreach( SkillInstance instance in m_listSkillData )
		{
			if (instance == null)
				continue;
			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_CAMP_PASSIVE )
			{
				return instance;
			}
		}

		return null;
	}

	public SkillInstance GetSpecialBeginSkill()
	{
		foreach( SkillInstance instance in m_listSkillData )
		{
			if (instance == null)
				continue;
			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SPECIAL_BEGIN )
			{
				return instance;
			}
		}
		return null;
	}

	public SkillInstance GetSpecialSkill()
	{
		foreach( SkillInstance instance in m_listSkillData )
		{
			if (instance == null)
				continue;
			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SPECIAL )
			{
				return instance;
			}
		}
		return null;
	}

	/// <summary>
	/// Matches SPECIAL instances by tag; SetSpecial uses it to find the instance to replace for a
	/// slot.
	/// </summary>
	public SkillInstance GetSpecialSkillByTag( string strTag )
	{
		foreach( SkillInstance instance in m_listSkillData )
		{
			if (instance == null)
				continue;
			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SPECIAL && instance.SkillTag == strTag )
			{
				return instance;
			}
		}
		return null;
	}

	public SkillInstance GetSpecialEndSkill()
	{
		foreach( SkillInstance instance in m_listSkillData )
		{
			if (instance == null)
				continue;
			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SPECIAL_END )
			{
				return instance;
			}
		}
		return null;
	}

	/// <summary>
	/// True when any instance with a non-zero cooldown has no time left. Instances whose cooldown
	/// is 0 never count as ready here.
	/// </summary>
	public bool IsSkillCheck()
	{
		foreach( SkillInstance instance in m_listSkillData )
		{
			if( instance.GetCooltime() != 0 && instance.GetRestCooltime() <= 0 ) { return true; }
		}
		return false;
	}

	// 해당 스킬이 스킬배열에 같은게 있는지 판별
	public bool IsSkill( int nSkillIndex )
	{
		// Compares the data index on every kind of instance.
		foreach( SkillInstance instance in m_listSkillData )
		{
			if( instance.SkillDataIndex == nSkillIndex ) { return true; }
		}
		return false;
	}

	//일반 공격
	public SkillInstance GetNormalAttackSkill( int nindex )
	{
		int tagIndex = 1;
		foreach( SkillInstance instance in m_listSkillData )
		{
			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_NORMAL )
			{
				if( instance.NormalIndex == nindex )
				{
					return instance;
				}
				tagIndex++;
			}
		}

		return null;
	}

	/// <summary>
	/// Despite the name, matches the tag on any instance kind.
	/// </summary>
	public SkillInstance GetReserveSkillByTag( string strTag )
	{
		foreach( SkillInstance instance in m_listSkillData )
		{
			if( instance.SkillTag == strTag )
			{
				return instance;
			}
		}

		return null;
	}

	/// <summary>
	/// nIndex is zero-based. SetReserveSkill stores the count plus one as the tag number, so the
	/// first reserve added (tag RESERVE_0_0, number 1) is found with nIndex 0.
	/// </summary>
	public SkillInstance GetReserveSkill( int nIndex )
	{
		int tagIndex1 = 1;

		foreach( SkillInstance instance in m_listSkillData )
		{
			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_RESERVE_SKILL )
			{
				if( instance.SkillTagNumber == nIndex + 1 )
				{
					return instance;
				}
				tagIndex1++;
			}
		}

		return null;
	}

	/// <summary>
	/// Matches reserve instances by data id instead of by number.
	/// </summary>
	public SkillInstance GetReserveSkillByDataId( int nIndex )
	{
		int tagIndex1 = 1;
		foreach( SkillInstance instance in m_listSkillData )
		{
			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_RESERVE_SKILL )
			{
				if( instance.SkillDataIndex == nIndex )
				{
					return instance;
				}
				tagIndex1++;
			}
		}

		return null;
	}

	/// <summary>
	/// Resolves the skill id in slot 0 of the equipped HAVANASTONE item and looks it up among
	/// LANLEFEN instances. Returns null when there is no instance data, no such item or an empty
	/// id.
	/// </summary>
	public SkillInstance GetHavanaSkill()
	{
		if( CHAR_INSTANCE_DATA != null )
		{
			ItemInstanceInfo itemInfo = CHAR_INSTANCE_DATA.GetPartItem( eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE );

			if( itemInfo != null )
			{
				stItemSkillData skillInfo = new stItemSkillData();
				itemInfo.GetSkill( 0, ref skillInfo );

				if( !string.IsNullOrEmpty( skillInfo.SKILL_ID ) )
				{
					// Havana skills are matched by data id because SetLanlefenSkill stores the data
					// id as the tag number too.
					return GetLanlefenSkillByDataId( System.Convert.ToInt32( skillInfo.SKILL_ID ) );
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Matches the tag on any instance kind. SetLanlefenSkill tags with LANLEFEN_ followed by the
	/// data id, so that tag finds it.
	/// </summary>
	public SkillInstance GetLanlefenSkillbyTag( string strTag )
	{
		foreach( SkillInstance instance in m_listSkillData )
		{
			if( instance.SkillTag == strTag )
			{
				return instance;
			}

		}

		return null;
	}


	public SkillInstance GetLanlefenSkill( int nIndex )
	{
		int tagIndex1 = 1;
		foreach( SkillInstance instance in m_listSkillData )
		{
			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL )
			{
				if( instance.SkillTagNumber == nIndex )
				{
					return instance;
				}
				tagIndex1++;
			}
		}

		return null;
	}

	public SkillInstance GetLanlefenSkillByDataId( int nIndex )
	{
		int tagIndex1 = 1;
		foreach( SkillInstance instance in m_listSkillData )
		{
			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL )
			{
				if( instance.SkillDataIndex == nIndex )
				{
					return instance;
				}

				tagIndex1++;
			}
		}

		return null;
	}

	public int		GetReserveSkillCount() { return m_nReserveSkillDataCount; }

	public int GetSkillTreeUseCount() { return m_nSkillTreeUseCount; }

	/// <summary>
	/// First non-null instance of the given kind with that data id. The SetSkillTree* methods use
	/// it to find the instance they replace.
	/// </summary>
	public SkillInstance GetSkillBySkillDataID( eSkillInstanceType instanceType, int nSkillDataID )
	{
		SkillInstance retInstance = null;
		for( int i = 0; i < m_listSkillData.Count; ++i )
		{
			SkillInstance instance = m_listSkillData[i];
			if( instance == null ) { continue; }

			if( instance.SkillInstanceType == instanceType
				&& instance.SkillDataIndex == nSkillDataID )
			{
				retInstance = instance;
				break;
			}
		}

		return retInstance;
	}

	/// <summary>
	/// Matches kind and tag number; SkillCoolTime_Decrease calls it with SKILL_TREE_USE and indexes
	/// 0 to 2.
	/// </summary>
	public SkillInstance GetSkillByIndex( eSkillInstanceType instanceType, int nIndex )
	{
		SkillInstance retInstance = null;
		for( int i = 0; i < m_listSkillData.Count; ++i )
		{
			SkillInstance instance = m_listSkillData[i];
			if( instance == null ) { continue; }

			if( instance.SkillInstanceType == instanceType
				&& instance.SkillTagNumber == nIndex)
			{
				retInstance = instance;
				break;
			}
		}

		return retInstance;
	}

	/// <summary>
	/// Builds a new list on each call, so callers may change it freely; it is empty when there are
	/// no team passives.
	/// </summary>
	public List<SkillInstance> GetTeamPassiveSkills()
	{
		List<SkillInstance> skillList = new List<SkillInstance>();

		for( int i = 0; i < m_listSkillData.Count; ++i )
		{
			SkillInstance instance = m_listSkillData[i];
			if( instance == null ) { continue; }

			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_TEAM_PASSIVE )
			{
				skillList.Add( instance );
			}
		}

		return skillList;
	}

	/// <summary>
	/// Same as GetTeamPassiveSkills for the PASSIVE kind.
	/// </summary>
	public List<SkillInstance> GetPassiveSkills()
	{
		List<SkillInstance> skillList = new List<SkillInstance>();

		for( int i = 0; i < m_listSkillData.Count; ++i )
		{
			SkillInstance instance = m_listSkillData[i];
			if( instance == null ) { continue; }

			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_PASSIVE )
			{
				skillList.Add( instance );
			}
		}

		return skillList;
	}

	/// <summary>
	/// Filters by instance kind, not by tag, and returns a new list that is empty when nothing
	/// matches.
	/// </summary>
	public List<SkillInstance> GetSkillsBySkillTag( eSkillInstanceType instanceType )
	{
		List<SkillInstance> skillList = new List<SkillInstance>();

		for( int i = 0; i < m_listSkillData.Count; ++i )
		{
			SkillInstance instance = m_listSkillData[i];
			if( instance == null ) { continue; }

			if( instance.SkillInstanceType == instanceType )
			{
				skillList.Add( instance );
			}
		}

		return skillList;
	}

	/// <summary>
	/// Returns the SKILL instance in the given 1-based slot, as stored by SetSkill.
	/// </summary>
	public SkillInstance GetSkillInstance( int nIndex )
	{
		foreach( SkillInstance instance in m_listSkillData )
		{
			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SKILL && instance.SkillTagNumber == nIndex )
			{
				return instance;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the passive in the given 1-based slot, as stored by SetPassive.
	/// </summary>
	public SkillInstance GetSkillPassive( int nIndex )
	{
		int tagIndex1 = 1;
		foreach( SkillInstance instance in m_listSkillData )
		{
			if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_PASSIVE )
			{
				if( instance.SkillTagNumber == nIndex )
				{
					return instance;
				}
				tagIndex1++;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first instance of any kind whose data index matches.
	/// </summary>
	public SkillInstance GetSkillInstanceBySkillIndex( int nSkillData )
	{
		foreach( SkillInstance instance in m_listSkillData )
		{
			if(instance.SkillDataIndex == nSkillData)
			{
				return instance;
			}
		}

		return null;
	}

	public bool IsRefreshSkill()
	{
		return m_bRefreshSkill;
	}

	/// <summary>
	/// Passing true clears the flag and passing false sets it; for example,
	/// CompleteRefreshSkill(false) asks for another refresh.
	/// </summary>
	public void CompleteRefreshSkill( bool bComplete = true )
	{
		m_bRefreshSkill = !bComplete;
	}

	/// <summary>
	/// Unity defers Destroy to the end of the frame, so the parent still exists for the rest of
	/// this frame.
	/// </summary>
	void OnDisable()
	{
		if( m_bDeleteParent && m_Parent != null )
		{
			GameObject.Destroy( m_Parent );
		}
	}

	/// <summary>
	/// The selection cases set m_currentSelectSkill for later GetCustomData* queries. When a case
	/// finds no match, the previous selection is kept; only INIT_NORMAL_SKILL clears it.
	/// </summary>
	protected override void ThrowEvent( eThrowEventType eventType, stGetCustomData stThrowData = new stGetCustomData() )
	{
		switch( eventType )
		{
			case eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_TAG:
				{
					string strTag = stThrowData.Temp_string1;

					// A null or empty tag leaves the selection unchanged.
					if( string.IsNullOrEmpty( strTag ) == false )
					{
						foreach( SkillInstance instance in m_listSkillData )
						{
							if( instance.SkillTag == strTag )
							{
								m_currentSelectSkill = instance;
								break;
							}
						}
					}
				}
				break;
			case eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_ID:
				{
					int? nSkillDataID = stThrowData.Temp_Int1;

					// An id of 0 is treated as no selection request.
					if( nSkillDataID.HasValue && nSkillDataID.Value != 0 )
					{
						foreach( SkillInstance instance in m_listSkillData )
						{
							if( instance.SkillDataIndex == nSkillDataID && nSkillDataID.HasValue )
							{
								m_currentSelectSkill = instance;
								break;
							}
						}
					}
				}
				break;
			case eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_INDEX:
				{
					int? nIndex = stThrowData.Temp_Int1;

					// A non-zero index picks the nth instance with a non-zero cooldown; zero
					// instead picks the first instance whose cooldown has run out.
					if ( nIndex.HasValue && nIndex.Value != 0 )
					{
						// Example: with the list [attack (cooldown 0), skill A (5), skill B (8)],
						// index 2 passes over the attack, counts A as 1 and B as 2, and selects B.
						int nIndex1 = 1;
						foreach( SkillInstance instance in m_listSkillData )
						{
							if( instance.GetCooltime() != 0f )
							{
								if( nIndex1 == nIndex && nIndex.HasValue )
								{
									m_currentSelectSkill = instance;
									break;
								}
								nIndex1++;
							}
						}
					}
					else
					{
						foreach( SkillInstance instance in m_listSkillData )
						{
							if( instance.GetCooltime() != 0f && instance.GetRestCooltime() <= 0f)
							{
								m_currentSelectSkill = instance;
								break;
							}

						}
					}
				}
				break;

			case eThrowEventType.E_THROW_EVENT_TYPE_SET_SWAP_OBJECT :
				{
					// A Temp_Object1 that is not a BaseSwapCharacter clears SwapObject to null.
					SwapObject = stThrowData.Temp_Object1 as BaseSwapCharacter;
				}
				break;

			case eThrowEventType.E_THROW_EVENT_TYPE_INIT_NORMAL_SKILL:	
				{
					m_currentSelectSkill = null;
				}
				break;
			case eThrowEventType.E_THROW_EVENT_TYPE_SELECT_NORMAL_SKILL:
				{
					int? nIndex = stThrowData.Temp_Int1;

					int tagIndex = 1;

					// With no index, the next attack follows on from the currently selected normal
					// attack.
					if( nIndex.HasValue == false || nIndex.Value == 0 )
					{
						if( m_currentSelectSkill != null )
						{
							if( m_currentSelectSkill.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_NORMAL )
							{
								// Wraps after the last attack: with 3 attacks and NormalIndex 3
								// selected, 4 exceeds GetAttackCount() and becomes 1. When nothing
								// or a non-normal skill is selected, tagIndex stays 1 and the
								// first attack is chosen.
								tagIndex = m_currentSelectSkill.NormalIndex + 1;
								if( tagIndex > GetAttackCount() )
								{
									tagIndex = 1;
								}
							}
						}
					}
					else
					{
						tagIndex = nIndex.Value;
					}

					foreach( SkillInstance instance in m_listSkillData )
					{
						if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_NORMAL &&
							instance.NormalIndex == tagIndex )
						{
							m_currentSelectSkill = instance;
							break;
						}
					}
				}
				break;
		}
	}

	/// <summary>
	/// Returns 0 for every key.
	/// </summary>
	public override int GetCustomDataInt( eCustomDataType customData, stGetCustomData stgetCustomData = new stGetCustomData() )
	{
		int nRet = 0;

		return nRet;
	}

	public override float GetCustomDataFloat( eCustomDataType customData, stGetCustomData stgetCustomData = new stGetCustomData() )
	{
		switch( customData )
		{
			case eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE:
				{
					bool? IsNormalAttack = stgetCustomData.Temp_Bool1;
					int? nSkillIndex = stgetCustomData.Temp_Int1;
					bool? bUseSkillID = stgetCustomData.Temp_Bool2;

					// Three lookup modes: by normal attack index, by skill data id when Temp_Bool2
					// is true, or by 1-based ordinal among SKILL instances. Each returns 0 when
					// nothing matches.
					if( IsNormalAttack != null && IsNormalAttack.Value == true )
					{
						if( nSkillIndex.HasValue )
						{
							foreach( SkillInstance instance in m_listSkillData )
							{
								if( instance == null || instance.DataSet.HasValue == false ) { continue; }

								if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_NORMAL )
								{
									if( instance.NormalIndex == nSkillIndex.Value )
									{
										return instance.DataSet.Value.RANGE;
									}
								}
							}
						}
					}
					else if( bUseSkillID != null && bUseSkillID == true )
					{
						if( nSkillIndex.HasValue )
						{
							foreach( SkillInstance instance in m_listSkillData )
							{
								if( instance == null || instance.DataSet.HasValue == false ) { continue; }
								if( instance.SkillDataIndex == nSkillIndex.Value )
								{
									return instance.DataSet.Value.RANGE;
								}
							}
						}
					}
					else
					{
						if( nSkillIndex.HasValue )
						{
							// The ordinal counts only SKILL instances that have a DataSet, because
							// the others are skipped before the counter moves. USE_SKILL_CHECK
							// counts every SKILL instance, so the two can disagree when a skill
							// has no data.
							int nSkillIndex1 = 1;

							foreach( SkillInstance instance in m_listSkillData )
							{
								if( instance == null || instance.DataSet.HasValue == false ) { continue; }
								if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SKILL )
								{
									if( nSkillIndex1 == nSkillIndex.Value )
									{
										return instance.DataSet.Value.RANGE;
									}

									nSkillIndex1++;
								}
							}
						}
					}

					return 0.0f;
				}

			case eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_RANGE:
				{
					// The selected skill's range wins. Without one, the first normal attack with
					// NormalIndex 1 is used, and 0 when neither exists.
					if( m_currentSelectSkill != null )
					{
						if ( m_currentSelectSkill.DataSet.HasValue )
						{
							float range = m_currentSelectSkill.DataSet.Value.RANGE;
							return range;
						}
					}

					foreach ( SkillInstance instance in m_listSkillData )
					{
						if( instance == null || instance.DataSet.HasValue == false ) { continue; }

						if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_NORMAL && instance.NormalIndex == 1 )
						{
							return instance.DataSet.Value.RANGE;
						}
					}

					return 0.0f;
				}
		}
		return 0.0f;

	}

	public override bool GetCustomDataBool( eCustomDataType customData, stGetCustomData stgetCustomData = new stGetCustomData() )
	{
		switch( customData )
		{
			case eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_FIRST_CONDITION:
				{
					if( m_currentSelectSkill == null )
						return false;

					// This query is not read-only: a true result sets the first action and calls
					// UseSkill on the selected skill, so every passing query uses the skill.
					bool bRet = m_currentSelectSkill.IsFirstCondition();
					if( bRet )
					{
						m_currentSelectSkill.SkillAction = eSkillAction.E_SKILL_ACTION_FIRST;
						m_currentSelectSkill.UseSkill();
					}
					return bRet;
				}

			case eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_LAST_CONDITION:
				{
					if( m_currentSelectSkill == null )
						return false;

					// Unlike the first-condition key, only the action is set here and UseSkill is
					// not called.
					bool bRet = m_currentSelectSkill.IsLastCondition();
					if( bRet )
					{
						m_currentSelectSkill.SkillAction = eSkillAction.E_SKILL_ACTION_LAST;
					}
					return bRet;
				}

			case eCustomDataType.E_CUSTOM_DATA_TYPE_USE_SKILL_CHECK:
				{
					int nSkillInstanceIndex = stgetCustomData.Temp_Int1;
					bool IsSkillID = stgetCustomData.Temp_Bool1;

					// With IsSkillID the match is any instance with that data id and no cooldown
					// left. Otherwise it is the 1-based ordinal among all SKILL instances, counted
					// whether or not they have data.
					if( IsSkillID == true )
					{
						foreach( SkillInstance instance in m_listSkillData )
						{
							if( instance.SkillDataIndex == nSkillInstanceIndex
							&& instance.GetRestCooltime() <= 0 ) { return true; }
						}
					}
					else
					{
						int nSkillIndex = 1;

						foreach( SkillInstance instance in m_listSkillData )
						{
							if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SKILL )
							{
								if( nSkillIndex == nSkillInstanceIndex
									&& instance.GetRestCooltime() <= 0 ) { return true; }

								nSkillIndex++;
							}
						}
					}

					return false;
				}
		}

		return false;
	}

	/// <summary>
	/// Returns a boxed 0 for every key.
	/// </summary>
	public override object GetCustomDataObject( eCustomDataType customData, stGetCustomData stgetCustomData = new stGetCustomData() )
	{
		return 0;
	}

	/// <summary>
	/// Object-returning twin of the typed queries; results are boxed floats, bools or instances.
	/// Keys not handled here go to the base class.
	/// </summary>
	public override object GetCustomData( eCustomDataType customData, object TempData1 = null, object TempData2 = null, object TempData3 = null )
	{
		switch( customData )
		{
			case eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL:
				{
					return m_currentSelectSkill;
				}
			case eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_FIRST_CONDITION:
				{
					if( m_currentSelectSkill == null )
						return false;

					bool bRet = m_currentSelectSkill.IsFirstCondition();
					if( bRet )
					{
						m_currentSelectSkill.SkillAction = eSkillAction.E_SKILL_ACTION_FIRST;
						m_currentSelectSkill.UseSkill();
					}
					return bRet;
				}

			case eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_LAST_CONDITION:
				{
					if( m_currentSelectSkill == null )
						return false;

					bool bRet = m_currentSelectSkill.IsLastCondition();
					if( bRet )
					{
						m_currentSelectSkill.SkillAction = eSkillAction.E_SKILL_ACTION_LAST;
					}
					return bRet;
				}
			case eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_NONTARGET:
				{
					// Returns the selected skill's TargetType, or false when nothing is selected,
					// so the boxed type depends on the case.
					if( m_currentSelectSkill != null )
						return m_currentSelectSkill.TargetType;

					return false;
				}
			case eCustomDataType.E_CUSTOM_DATA_TYPE_USE_SKILL_CHECK:
				{
					// Direct unboxing: TempData1 must be a boxed int and TempData2 a boxed bool,
					// or the cast throws.
					int nIndex = (int)TempData1;
					bool isSkillID = (bool)TempData2;

					if( isSkillID == true )
					{
						foreach( SkillInstance instance in m_listSkillData )
						{
							if( instance.SkillDataIndex == nIndex && instance.GetRestCooltime() <= 0 )
							{
								return true;
							}
						}
					}
					else
					{
						int nSkillIndex = 1;

						foreach( SkillInstance instance in m_listSkillData )
						{ 
							if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SKILL )
							{
								if( nSkillIndex == nIndex
									&& instance.GetRestCooltime() <= 0 )
								{
									return true;
								}
								nSkillIndex++;
							}
						}
					}

					return false;
				}

			case eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE:
				{
					// The as-casts turn missing or wrong-typed arguments into null. Without both
					// flags the ordinal branch runs, and without an index the result is a boxed 0.
					bool? IsNormalAttack = TempData1 as bool?;
					int? nSkillIndex = TempData2 as int?;
					bool? bUseSkillID = TempData3 as bool?;

					if( IsNormalAttack != null && IsNormalAttack.Value == true )
					{
						if ( nSkillIndex.HasValue )
						{
							foreach ( SkillInstance instance in m_listSkillData )
							{
								if( instance == null || instance.DataSet.HasValue == false ) { continue; }

								if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_NORMAL )
								{
									if( instance.NormalIndex == nSkillIndex.Value )
									{
										return instance.DataSet.Value.RANGE;
									}
								}
							}
						}
					}
					else if( bUseSkillID != null && bUseSkillID == true )
					{
						if( nSkillIndex.HasValue )
						{
							foreach( SkillInstance instance in m_listSkillData )
							{
								if( instance == null || instance.DataSet.HasValue == false ) { continue; }
								if( instance.SkillDataIndex == nSkillIndex.Value )
								{
									return instance.DataSet.Value.RANGE;
								}
							}
						}
					}
					else
					{
						if( nSkillIndex.HasValue )
						{
							int nSkillIndex1 = 1;

							foreach( SkillInstance instance in m_listSkillData )
							{
								if( instance == null || instance.DataSet.HasValue == false ) { continue; }
								if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SKILL )
								{
									if( nSkillIndex1 == nSkillIndex.Value )
									{
										return instance.DataSet.Value.RANGE;
									}

									nSkillIndex1++;
								}
							}
						}
					}

					return 0.0f;
				}

			case eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_RANGE:
				{
					if( m_currentSelectSkill != null )
					{
						if ( m_currentSelectSkill.DataSet.HasValue )
						{
							float range = m_currentSelectSkill.DataSet.Value.RANGE;
							return range;
						}
					}

					foreach ( SkillInstance instance in m_listSkillData )
					{
						if( instance == null || instance.DataSet.HasValue == false ) { continue; }

						if( instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_NORMAL && instance.NormalIndex == 1 )
						{
							return instance.DataSet.Value.RANGE;
						}
					}

					return 0.0f;
				}

			case eCustomDataType.E_CUSTOM_DATA_TYPE_MASTER_SELECT_SKILL:
				{
					// Returns the first instance of any kind with this data id. No match or a
					// missing id breaks out of the switch and returns null.
					int? nSkillID = TempData1 as int?;

					if( nSkillID != null )
					{
						foreach( SkillInstance instance in m_listSkillData )
						{
							if( instance.SkillDataIndex == nSkillID.Value )
							{
								return instance;
							}
						}
					}
				}
				break;

			case eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET:
				{
					return SwapObject;
				}

			default:
				{
					// The temp arguments are not forwarded; the base class always receives nulls
					// here.
					return base.GetCustomData( customData, null, null, null );
				}
		}

		return null;
	}

	/// <summary>
	/// Rebuilds skills from node key 1 in a fixed order: attacks, skills, passives, rush, active
	/// rush, special begin, specials, special options, special end, camp passive, social skills.
	/// Skill, passive and social slots are numbered only for entries that pass, so numbering closes
	/// up: with skills [a, b, c] and b failing, a gets slot 1 and c slot 2.
	/// CurrentCharacterSkillCondition becomes 1 even when no node exists.
	/// </summary>
	public void ApplyCharacterSkill( List<SkillInstanceData> listSkillInstanceData = null, bool bCheckCondition = true )
	{
		// 스킬 정보 갱신시
		if( listSkillInstanceData != null )
		{
			m_listSkillInstanceData = listSkillInstanceData;
		}

		CharacterSkillData characterSkillNode = null;
		m_dicCharacterSkillInfo.TryGetValue( 1, out characterSkillNode );

		if( characterSkillNode != null )
		{
			List<string> listAttackSkill = characterSkillNode.GetListString( eCharacterSkillProperty.ATTACK );
			List<string> listSkill = characterSkillNode.GetListString( eCharacterSkillProperty.SKILL );
			List<string> listpassive = characterSkillNode.GetListString( eCharacterSkillProperty.PASSIVE );

			int nRushAction = characterSkillNode.GetInteger( eCharacterSkillProperty.RUSH_ACTION );
			int nRushActionPosition = characterSkillNode.GetInteger( eCharacterSkillProperty.RUSH_ACTION_POSITION );
			int nActiveRushAction = characterSkillNode.GetInteger( eCharacterSkillProperty.ACTIVE_RUSH_ACTION );
			int nCampPassive = characterSkillNode.GetInteger( eCharacterSkillProperty.CAMP_PASSIVE );

			List<string> listSpecialAttack = characterSkillNode.GetListString( eCharacterSkillProperty.SPECIAL_ATTACK );
			List<string> listSpecialAttackOption = characterSkillNode.GetListString( eCharacterSkillProperty.SPECIAL_ATTACK_OPTION );

			int nSpecialBegin = characterSkillNode.GetInteger( eCharacterSkillProperty.SPECIAL_BEGIN );
			int nSpecialEnd = characterSkillNode.GetInteger( eCharacterSkillProperty.SPECIAL_END );

			List<string> listSkillCondition = characterSkillNode.GetListString( eCharacterSkillProperty.SKILL_CONDITION );
			List<string> listPassiveCondition = characterSkillNode.GetListString( eCharacterSkillProperty.PASSIVE_CONDITION );
			int nCampPassiveCondition = characterSkillNode.GetInteger( eCharacterSkillProperty.CAMP_PASSIVE_CONDITION );

			List<string> listSocialSkill = characterSkillNode.GetListString( eCharacterSkillProperty.SOCIAL_SKILL );
			List<string> listSocialSkillCondition = characterSkillNode.GetListString( eCharacterSkillProperty.SOCIAL_SKILL_OPEN_CONDITION );

			int nIndex = 1;
			// Attacks are not condition-checked; each entry takes the next slot from 1 and
			// replaces whatever was there. A non-numeric entry makes Convert.ToInt32 throw
			// FormatException.
			foreach( string strSkill in listAttackSkill )
			{
				int nSkill = System.Convert.ToInt32( strSkill );
				SetAttack( nIndex, nSkill );
				nIndex++;
			}

			nIndex = 1;

			for( int i = 0; i < listSkill.Count; ++i )
			{
				if( bCheckCondition && ArrayConditionCheck( listSkill, listSkillCondition, i ) == false )
				{
					continue;
				}

				int nSkill = System.Convert.ToInt32( listSkill[i] );
				SetSkill( nIndex, nSkill );
				nIndex++;
			}

			nIndex = 1;

			for( int i = 0; i < listpassive.Count; ++i )
			{
				// While the current state is the lobby, every passive entry is skipped, so no
				// passive is added or run there.
				if( BaseManager<StateManager>.Instance.GetCurrentState().GetStateType() == eStateType.E_STATE_TYPE_LOBBY )
				{
					continue;
				}

				if( bCheckCondition && ArrayConditionCheck( listpassive, listPassiveCondition, i ) == false )
				{
					continue;
				}

				int nPassiveSkill = System.Convert.ToInt32( listpassive[i] );
				SetPassive( nIndex, nPassiveSkill );
				nIndex++;
			}

			// Rush, active rush, special begin and special end each replace their single instance,
			// and an id of 0 leaves that kind empty.
			SetRushAction( nRushAction, nRushActionPosition );
			SetActiveRush( nActiveRushAction );
			SetSpecialBegin( nSpecialBegin );

			int nSpecialAttack = 0;

			for( int i = 0; i < listSpecialAttack.Count; ++i )
			{
				nSpecialAttack = System.Convert.ToInt32( listSpecialAttack[i] );
				SetSpecial( i, nSpecialAttack );
			}

			// An empty list still calls SetSpecial(0, 0), which removes the slot-0 special and
			// adds nothing.
			if( listSpecialAttack.Count == 0 )
			{
				SetSpecial( 0, nSpecialAttack );
			}

			int nSpecialAttackOption = 0;

			for( int i = 0; i < listSpecialAttackOption.Count; ++i )
			{
				nSpecialAttackOption = System.Convert.ToInt32( listSpecialAttackOption[i] );
				SetSpecialOption( i, nSpecialAttackOption );
			}

			// Same clearing call for slot 0 of the special options when the option list is empty.
			if( listSpecialAttackOption.Count == 0 )
			{
				SetSpecialOption( 0, nSpecialAttackOption );
			}

			SetSpecialEnd( nSpecialEnd );

			// A camp passive condition of 0 always passes (see SkillConditionCheck), so the camp
			// passive is then set without a check.
			if( SkillConditionCheck( nCampPassiveCondition ) )
			{
				SetCampPassive( nCampPassive );
			}

			nIndex = 1;

			for( int i = 0; i < listSocialSkill.Count; ++i )
			{
				if( bCheckCondition && ArrayConditionCheck( listSocialSkill, listSocialSkillCondition, i ) == false )
				{
					continue;
				}

				int nSocialskill = System.Convert.ToInt32( listSocialSkill[i] );
				SetSocialSkill( nIndex, nSocialskill );
				nIndex++;
			}
		}

		CurrentCharacterSkillCondition = 1;
	}

	/// <summary>
	/// Sets skills, passives and social skills by list position (slot i + 1, no closing up). Only
	/// slots with a stored entry tagged SKILL_n, PASSIVE_n or SOCIAL_SKILL_n are set, at that
	/// entry's level. GetInstanceData walks m_listSkillInstanceData, so a list must have been given
	/// now or earlier. No conditions are checked, and attacks, rush and specials are left alone.
	/// </summary>
	public void SetArenaSubCharacterSkill( List<SkillInstanceData> listSkillInstanceData = null )
	{
		CharacterSkillData characterSkillNode = null;
		m_dicCharacterSkillInfo.TryGetValue( 1, out characterSkillNode );

		// 스킬 정보 갱신시
		if( listSkillInstanceData != null )
		{
			m_listSkillInstanceData = listSkillInstanceData;
		}

		if( characterSkillNode != null )
		{
			List<string> listSkill = characterSkillNode.GetListString( eCharacterSkillProperty.SKILL );
			List<string> listpassive = characterSkillNode.GetListString( eCharacterSkillProperty.PASSIVE );
			List<string> listSocialSkill = characterSkillNode.GetListString( eCharacterSkillProperty.SOCIAL_SKILL );

			for( int i = 0; i < listSkill.Count; ++i )
			{
				// Empty entries are skipped but still use up a position; for example, ["", "7"]
				// puts skill 7 in slot 2.
				if( string.IsNullOrEmpty( listSkill[i] ) ) { continue; }

				string tagIndex = "SKILL_" + ( i + 1 ).ToString();
				SkillInstanceData instanceData = GetInstanceData( tagIndex );

				int nSkill = System.Convert.ToInt32( listSkill[i] );
				if( instanceData != null ) { SetSkill( i + 1, nSkill, instanceData.SKILL_LEVEL ); }
			}

			for( int i = 0; i < listpassive.Count; ++i )
			{
				if( string.IsNullOrEmpty( listpassive[i] ) ) { continue; }

				string tagIndex = "PASSIVE_" + ( i + 1 ).ToString();
				SkillInstanceData instanceData = GetInstanceData( tagIndex );

				int nPassiveSkill = System.Convert.ToInt32( listpassive[i] );
				if( instanceData != null ) { SetPassive( i + 1, nPassiveSkill, instanceData.SKILL_LEVEL ); }
			}

			for( int i = 0; i < listSocialSkill.Count; ++i )
			{
				if( string.IsNullOrEmpty( listSocialSkill[i] ) ) { continue; }

				string tagIndex = "SOCIAL_SKILL_" + ( i + 1 ).ToString();
				SkillInstanceData instanceData = GetInstanceData( tagIndex );

				int nSocialSkill = System.Convert.ToInt32( listSocialSkill[i] );
				if( instanceData != null ) { SetSocialSkill( i + 1, nSocialSkill, instanceData.SKILL_LEVEL ); }
			}
		}
	}

	/// <summary>
	/// Decides whether entry i of a skill list may be added. It passes when either list is null,
	/// the lengths differ, entry i's condition is null or the template index is empty. It fails
	/// when no character tree node exists for the template, and otherwise defers to
	/// ConditionManager with the node's index.
	/// </summary>
	bool ArrayConditionCheck( List<string> skillArray, List<string> conditionArray, int i )
	{
		if( skillArray == null ) { return true; }
		if( conditionArray == null ) { return true; }
		if( skillArray.Count != conditionArray.Count ) { return true; }
		if( conditionArray[i]== null) { return true; }

		int nConditionIndex = System.Convert.ToInt32( conditionArray[i]);

		string strTemplateIndex = m_objectData.TEMPLATE_INDEX;
		if( strTemplateIndex == string.Empty ) return true;

		// int.Parse throws on a non-numeric template index, while SkillConditionCheck uses
		// TryParse and passes in that case.
		int nTemplateIndex = int.Parse( strTemplateIndex );
		CharTreeNode pCharTreeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeByTemplateID( nTemplateIndex );

		if( pCharTreeNode == null )
		{
			return false;
		}

		int nCharTreeIndex = pCharTreeNode.m_nIndex;

		if( BaseManager<ConditionManager>.Instance.CheckCondition( nConditionIndex, null, nCharTreeIndex ) == false )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Single-condition check used for the camp passive. A condition of 0, an empty template index
	/// or an unparseable one passes, and a missing tree node fails.
	/// </summary>
	bool SkillConditionCheck( int nConditionIndex )
	{
		if( nConditionIndex == 0 ) { return true; }

		string strTemplateIndex = m_objectData.TEMPLATE_INDEX;

		if( strTemplateIndex == string.Empty )
			return true;

		int nTemplateIndex = 0;
		if( Int32.TryParse( strTemplateIndex, out nTemplateIndex) == false )
		{
			return true;
		}

		CharTreeNode pCharTreeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeByTemplateID( nTemplateIndex );

		if ( pCharTreeNode == null )
		{
			return false;
		}

		int nCharTreeIndex = pCharTreeNode.m_nIndex;

		if( BaseManager<ConditionManager>.Instance.CheckCondition( nConditionIndex, null, nCharTreeIndex ) == false )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Asks SkillManager to drop the condition skills and stats tied to the data index, then
	/// removes the instance from the list. Per-kind counters are left for the caller to adjust.
	/// </summary>
	public void RemoveSkill( SkillInstance skillInstance )
	{
		if( skillInstance == null ) { return; }

		BaseManager<SkillManager>.Instance.RemoveConditionSkill( this, skillInstance.SkillDataIndex );

		BaseManager<SkillManager>.Instance.RemoveSkillStat( this, skillInstance.SkillDataIndex );

		m_listSkillData.Remove( skillInstance );
	}

	SkillEnhanceSkillData _GetEnhanceTable( int nSkillIndex )
	{
		return BaseManager<SkillEnhanceManager>.Instance.GetEnhanceData( nSkillIndex );
	}

	/// <summary>
	/// Returns the first stored entry with this tag, or null. It iterates m_listSkillInstanceData
	/// directly, so that list must be set.
	/// </summary>
	public SkillInstanceData	GetInstanceData( string strTag )
	{
		SkillInstanceData listSkillInstanceData = null;
		foreach( SkillInstanceData skillInstance in m_listSkillInstanceData )
		{
			if( skillInstance.SKILL_TAG == strTag )
			{
				listSkillInstanceData = skillInstance;
				break;
			}
		}
		return listSkillInstanceData;
	}

	// 예약 스킬 같은 경우에는 MonsterSkill Tool 에서 조건 차단을 받지 않습니다.
	// 그래서 MonsterSkill Tool 에서 별도로 처리하지 않겠습니다.
	// 클라이언트 에서 만약 조건차단을 처리해줘야 할 사항이 생기면 이 곳에서 처리해 주셔야 합니다.
	public void RemoveReserveSkill( int nIndex )
	{
		// Uses the same zero-based numbering as GetReserveSkill. The reserve counter is not
		// lowered, so the next SetReserveSkill takes a new number instead of reusing this one.
		SkillInstance skillInstance = GetReserveSkill( nIndex );
		if( skillInstance == null ) { return; }

		BaseManager<SkillManager>.Instance.RemoveConditionSkill( this, skillInstance.SkillDataIndex );

		BaseManager<SkillManager>.Instance.RemoveSkillStat( this, skillInstance.SkillDataIndex );

		m_listSkillData.Remove( skillInstance );
	}

	/// <summary>
	/// ApplyCharacterSkill must have run first, since CurrentCharacterSkillNode returns null while
	/// the condition key is still 0. Afterwards every instance's use time is reset, not just the
	/// reserves.
	/// </summary>
	public void Tool_InitReserveSkill()
	{
		CharacterSkillData characterSkillNode = CurrentCharacterSkillNode();
		if( characterSkillNode == null ) { return; }

		List<string> listReserveSkill = characterSkillNode.GetListString( eCharacterSkillProperty.RESERVE_SKILL );
		for( int i = 0; i < listReserveSkill.Count; ++i )
		{
			string strSkill = listReserveSkill[i];
			SetReserveSkill(System.Convert.ToInt32( strSkill ) );
		}

		for( int i = 0; i < m_listSkillData.Count; ++i )
		{
			m_listSkillData[i].InitUseTime();
		}
	}

	/// <summary>
	/// Same flow as Tool_InitReserveSkill for the LANLEFEN list: it adds every entry and then
	/// resets use times on all instances.
	/// </summary>
	public void Tool_InitHavanaSkill()
	{
		CharacterSkillData characterSkillNode = CurrentCharacterSkillNode();
		if( characterSkillNode == null ) { return; }

		List<string> listLanlefenSkill = characterSkillNode.GetListString( eCharacterSkillProperty.LANLEFEN_SKILL );
		for( int i = 0; i < listLanlefenSkill.Count; ++i )
		{
			string strSkill = listLanlefenSkill[i];
			SetLanlefenSkill( System.Convert.ToInt32( strSkill ) );
		}

		for( int i = 0; i < m_listSkillData.Count; ++i )
		{
			m_listSkillData[i].InitUseTime();
		}
	}

	/// <summary>
	/// Always adds and never replaces. Example: with two reserves already added, the next gets tag
	/// RESERVE_2_0 and tag number 3, and GetReserveSkill(2) finds it.
	/// </summary>
	public void	SetReserveSkill( int nReserveSkill , int nSkillLevel = 1 )
	{
		string tagIndex1 = "RESERVE_" + m_nReserveSkillDataCount.ToString() + "_0";

		SkillInstance	instance = AddSkillInstance( nReserveSkill, true );
		if( instance != null )
		{
			instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_RESERVE_SKILL;
			instance.SkillTag = tagIndex1;
			instance.SkillTagNumber = m_nReserveSkillDataCount + 1;
			instance.SkillLevel = nSkillLevel;
			m_nReserveSkillDataCount++;
		}
	}

	public void SetLanlefenSkill( int nLanlefenSkill, int nSkillLevel = 1 )
	{
		// Always adds. The tag is LANLEFEN_ followed by the data id, so adding the same id twice
		// gives two instances with the same tag, and the finders return the earlier one.
		string tagIndex1 = "LANLEFEN_" + nLanlefenSkill.ToString();
		SkillInstance instance = AddSkillInstance( nLanlefenSkill, true );
		if( instance != null )
		{
			instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL;
			instance.SkillTag = tagIndex1;
			// The tag number holds the data id, which is what GetLanlefenSkill(nIndex) matches
			// against.
			instance.SkillTagNumber = nLanlefenSkill;
			instance.LanlefenSkillLevel = nSkillLevel;
			instance.SkillLevel = nSkillLevel; // 하바나 스킬도 스킬 레벨 체크
			m_nHavanaSkillDataCount++;
		}
	}

	/// <summary>
	/// If the slot already holds a social skill, that instance is kept and only its level is
	/// refreshed (and only when a stored list exists), so nSocialskill is then ignored. Otherwise a
	/// new instance is added with tag SOCIAL_SKILL_n, tag number n, and the stored level if found,
	/// else nSkillLevel.
	/// </summary>
	public void SetSocialSkill( int nIndex, int nSocialskill, int nSkillLevel = 1 )
	{
		SkillInstance	findInstance = GetSocialSkill( nIndex );
		if ( findInstance != null)
		{
			string tagIndex1 = "SOCIAL_SKILL_" + nIndex.ToString();

			// 스킬 레벨 가져와서 적용
			if( m_listSkillInstanceData != null )
			{
				// The level comes from UserManager's own skill data for CHAR_INSTANCE_DATA.UUID.
				// m_listSkillInstanceData only gates this lookup, so CHAR_INSTANCE_DATA must be
				// set whenever that list is non-null.
				SkillInstanceData instanceData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataBySkillTag( CHAR_INSTANCE_DATA.UUID , tagIndex1 );

				if( instanceData != null )
				{
					nSkillLevel = instanceData.SKILL_LEVEL;

					findInstance.SkillLevel = nSkillLevel;
				}
				else
				{
					findInstance.SkillLevel = nSkillLevel;
				}
			}

			return;
		}

		string tagIndex = "SOCIAL_SKILL_" + nIndex.ToString();

		// 스킬 레벨 가져와서 적용
		if( m_listSkillInstanceData != null )
		{
			SkillInstanceData instanceData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataBySkillTag( CHAR_INSTANCE_DATA.UUID , tagIndex );

			if( instanceData != null )
			{
				nSkillLevel = instanceData.SKILL_LEVEL;
			}
		}

		SkillInstance instance = AddSkillInstance( nSocialskill, true );
		
		if( instance != null )
		{
			{
				instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_SOCIAL_SKILL;
				instance.SkillTag = tagIndex;
				instance.SkillTagNumber = nIndex;
				instance.SkillLevel = nSkillLevel;
				++m_nSocialDataCount;
			}
		}
	}

	/// <summary>
	/// Replaces the normal attack in slot nIndex: the old one is removed and the counter lowered
	/// before the new one is added with NormalIndex and tag number nIndex and tag ATTACK_n. If the
	/// new id yields no instance, the slot stays empty.
	/// </summary>
	public void SetAttack( int nIndex, int nAttackSkill )
	{
		SkillInstance targetInstance = GetNormalAttackSkill( nIndex );
		if ( targetInstance != null )
		{
			m_nAttackDataCount--;
			
			RemoveSkill( targetInstance );
		}

		string tagIndex = "ATTACK_" + nIndex.ToString();

		if( m_listSkillInstanceData != null )
		{
			SkillEnhanceSkillData enhanceSkillData = _GetEnhanceTable( nAttackSkill );
			if( enhanceSkillData != null )
			{
			}
		}

		SkillInstance	instance = AddSkillInstance( nAttackSkill, true );
		
		if( instance != null )
		{
			instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_NORMAL;
			instance.NormalIndex = nIndex;
			instance.SkillTag = tagIndex;
			instance.SkillTagNumber = nIndex;

			++m_nAttackDataCount;
		}
	}

	/// <summary>
	/// Same keep-or-add rule as SetSocialSkill. An occupied slot keeps its instance and only has
	/// its level refreshed, so re-applying a different id to slot n leaves the old skill there. A
	/// new instance gets tag SKILL_n, tag number n and the stored or given level.
	/// </summary>
	public void SetSkill( int nIndex, int nSkill, int nSkillLevel = 1 )
	{
		SkillInstance	findInstance = GetSkillInstance( nIndex );
		if ( findInstance != null)
		{
			string skillNumber = "SKILL_" + nIndex.ToString();

			// 스킬 레벨 가져와서 적용
			if( m_listSkillInstanceData != null )
			{
				SkillInstanceData instanceData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataBySkillTag( CHAR_INSTANCE_DATA.UUID , skillNumber );
				if( instanceData != null )
				{
					nSkillLevel = instanceData.SKILL_LEVEL;
					findInstance.SkillLevel = nSkillLevel;
				}
				else
				{
					findInstance.SkillLevel = nSkillLevel;
				}
			}
			return;
		}

		string skillNumber1 = "SKILL_" + nIndex.ToString();

		// 스킬 레벨 가져와서 적용
		if( m_listSkillInstanceData != null )
		{
			SkillInstanceData instanceData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataBySkillTag( CHAR_INSTANCE_DATA.UUID , skillNumber1 );
			if ( instanceData != null )
			{
				nSkillLevel = instanceData.SKILL_LEVEL;
			}
		}

		SkillInstance	instance = AddSkillInstance( nSkill, true );
		
		if( instance != null )
		{
			instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_SKILL;
			instance.SkillTag = skillNumber1;
			instance.SkillTagNumber = nIndex;
			instance.SkillLevel = nSkillLevel;

			++m_nSkillDataCount;
		}
	}

	public void SetSkillTreeUse( int nIndex, int nSkillDataID, int nSkillLevel )
	{
		// Replacement is by kind and data id, not by slot, so two different ids added with the
		// same nIndex both stay and share a tag number.
		SkillInstance instance = GetSkillBySkillDataID( eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE, nSkillDataID );
		if( instance != null )
		{
			m_nSkillTreeUseCount--;
			RemoveSkill( instance );
		}

		// The tag is built from SKILL_TREE_USE and the slot index; SkillCoolTime_Decrease later
		// finds these instances by tag number instead.
		string skillNumber1 = StringUtils.Append( new string[] { "SKILL_TREE_USE", nIndex.ToString() } );

		instance = AddSkillInstance( nSkillDataID, true );
		if( instance != null )
		{
			instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE;
			instance.SkillTag = skillNumber1;
			instance.SkillTagNumber = nIndex;
			instance.SkillLevel = nSkillLevel;

			++m_nSkillTreeUseCount;
		}
	}

	public void SetSkillTreeAdd( int nIndex, int nSkillDataID, int nSkillLevel )
	{
		// Same replace-by-data-id flow as SetSkillTreeUse, for the SKILL_TREE_ADD kind and
		// counter.
		SkillInstance instance = GetSkillBySkillDataID( eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_ADD, nSkillDataID );
		if( instance != null )
		{
			m_nSkillTreeAddCount--;
			RemoveSkill( instance );
		}

		string skillNumber1 = StringUtils.Append( new string[] { "SKILL_TREE_ADD", nIndex.ToString() } );

		instance = AddSkillInstance( nSkillDataID, true );
		if( instance != null )
		{
			instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_ADD;
			instance.SkillTag = skillNumber1;
			instance.SkillTagNumber = nIndex;
			instance.SkillLevel = nSkillLevel;

			++m_nSkillTreeAddCount;
		}
	}

	public void SetSkillTreePassive( int nIndex, int nSkillDataID, int nSkillLevel )
	{
		// Same replace-by-data-id flow; the new passive is started through SkillManager only after
		// its kind, tag and level are set.
		SkillInstance instance = GetSkillBySkillDataID( eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_PASSIVE, nSkillDataID );
		if( instance != null )
		{
			m_nSkillTreePassiveCount--;
			RemoveSkill( instance );
		}

		string skillNumber1 = StringUtils.Append( new string[] { "SKILL_TREE_PASSIVE", nIndex.ToString() } );

		instance = AddSkillInstance( nSkillDataID, true );
		if( instance != null )
		{
			instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_PASSIVE;
			instance.SkillTag = skillNumber1;
			instance.SkillTagNumber = nIndex;
			instance.SkillLevel = nSkillLevel;

			++m_nSkillTreePassiveCount;

			//패시브 스킬 실행
			BaseManager<SkillManager>.Instance.RunSkillTreePassiveSkill( instance );
		}
	}

	public void SetSkillTreeTeamPassive( int nIndex, int nSkillDataID, int nSkillLevel )
	{
		// Same flow for team passives, which GetTeamPassiveSkills later collects.
		SkillInstance instance = GetSkillBySkillDataID( eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_TEAM_PASSIVE, nSkillDataID );
		if( instance != null )
		{
			m_nSkillTreeTeamPassiveCount--;
			RemoveSkill( instance );
		}

		string skillNumber1 = StringUtils.Append( new string[] { "SKILL_TREE_TEAM_PASSIVE", nIndex.ToString() } );

		instance = AddSkillInstance( nSkillDataID, true );
		if( instance != null )
		{
			instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_TEAM_PASSIVE;
			instance.SkillTag = skillNumber1;
			instance.SkillTagNumber = nIndex;
			instance.SkillLevel = nSkillLevel;

			++m_nSkillTreeTeamPassiveCount;
		}
	}


	/// <summary>
	/// Replaces the passive in slot nIndex, adds the new one and then starts it through
	/// SkillManager.RunPassiveSkill. The final level is the stored PASSIVE_n level when one exists
	/// for this character, otherwise nSkillLevel, because the later assignment overrides the
	/// earlier one.
	/// </summary>
	public void SetPassive( int nIndex, int nPassiveSkill, int nSkillLevel = 1 )
	{
		SkillInstance targetinstance = GetSkillPassive( nIndex );

		if( targetinstance != null )
		{
			m_nPassiveDataCount--;

			RemoveSkill( targetinstance );
		}

		string skillNumber1 = "PASSIVE_" + nIndex.ToString();

		SkillInstance instance = AddSkillInstance( nPassiveSkill, true );
		
		if( m_listSkillInstanceData != null )
		{
			SkillInstanceData instanceData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataBySkillTag( CHAR_INSTANCE_DATA.UUID , skillNumber1 );
			if( instanceData != null )
			{
				nSkillLevel = instanceData.SKILL_LEVEL;
			}
			else if( instance != null )
			{
				instance.SkillLevel = nSkillLevel;
			}
		}

		if( instance != null )
		{
			instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_PASSIVE;
			instance.SkillTag = skillNumber1;
			instance.SkillTagNumber = nIndex;
			instance.SkillLevel = nSkillLevel;

			++m_nPassiveDataCount;

			BaseManager<SkillManager>.Instance.RunPassiveSkill( instance );
		}

	}

	/// <summary>
	/// Removes the current rush instance and, for a non-zero id, adds the new one with tag
	/// RUSH_ACTION and the given position. An id of 0 only clears it.
	/// </summary>
	public void SetRushAction( int nRushAction, int nRushActivePosition )
	{
		SkillInstance	targetinstance = GetRushSkill();
		if ( targetinstance != null )
		{
			RemoveSkill( targetinstance );
		}

		if ( nRushAction != 0 )
		{
			SkillInstance	instance = AddSkillInstance( nRushAction, true );

			if ( instance != null )
			{
				instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_RUSH;
				instance.SkillTag = "RUSH_ACTION";
				instance.RUSH_POSITION = nRushActivePosition;
			}
		}


	}

	/// <summary>
	/// Same clear-then-add rule as SetRushAction, with tag ACTIVE_RUSH_ACTION and no position.
	/// </summary>
	public void SetActiveRush( int nActiveRush )
	{
		SkillInstance	targetinstance = GetActiveRushSkill();
		if ( targetinstance != null )
		{
			RemoveSkill( targetinstance );
		}

		if ( nActiveRush != 0 )
		{
			SkillInstance	instance = AddSkillInstance( nActiveRush, true );

			if ( instance != null )
			{
				instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_ACTIVE_RUSH;
				instance.SkillTag = "ACTIVE_RUSH_ACTION";
			}

			
		}
	}

	/// <summary>
	/// Same clear-then-add rule, with tag SPECIAL_BEGIN.
	/// </summary>
	public void SetSpecialBegin( int nSpecialBegin )
	{
		SkillInstance	targetinstance = GetSpecialBeginSkill();
		if ( targetinstance != null )
		{
			RemoveSkill( targetinstance );
		}

		if ( nSpecialBegin != 0 )
		{
			SkillInstance	instance = AddSkillInstance( nSpecialBegin, true );

			if ( instance != null )
			{
				instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_SPECIAL_BEGIN;
				instance.SkillTag = "SPECIAL_BEGIN";
			}
		}
	}

	public void SetSpecialOption( int nIndex, int nSpecialAttackOption )
	{
		// The tag is built from SPECIAL_ATTACK_OPTION and nIndex; a non-zero id adds an instance
		// of kind SPECIAL_OPTION with that tag.
		string tagIndex = StringUtils.Append( new string[] {"SPECIAL_ATTACK_OPTION",  nIndex.ToString(string.Empty) } );

		SkillInstance	targetinstance = GetSpecialSkillByTag( tagIndex );
		if ( targetinstance != null )
		{
			RemoveSkill( targetinstance );
		}

		if ( nSpecialAttackOption != 0 )
		{
			SkillInstance	instance = AddSkillInstance( nSpecialAttackOption, true );

			if ( instance != null )
			{
				instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_SPECIAL_OPTION;
				instance.SkillTag = tagIndex;
			}
		}
	}

	/// <summary>
	/// Replaces the SPECIAL instance that holds this slot's tag and lowers the counter. An id of 0
	/// leaves the slot empty.
	/// </summary>
	public void SetSpecial( int nIndex, int nSpecialAttack )
	{
		// The tag is built from nIndex. For example, index 0 gets "SPECIAL_ATTACK_0" and
		// index 1 gets "SPECIAL_ATTACK_1".
		string tagIndex = StringUtils.Append( new string[] { "SPECIAL_ATTACK_"  , nIndex.ToString(string.Empty) } );

		SkillInstance	targetinstance = GetSpecialSkillByTag( tagIndex );
		if ( targetinstance != null )
		{
			m_nSpecialAttackDataCount--;

			RemoveSkill( targetinstance );
		}

		if ( nSpecialAttack != 0 )
		{
			SkillInstance	instance = AddSkillInstance( nSpecialAttack, true );

			if ( instance != null )
			{
				instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_SPECIAL;
				instance.SkillTag = tagIndex;

				++m_nSpecialAttackDataCount;
			}
		}
	}

	/// <summary>
	/// Same clear-then-add rule, with tag SPECIAL_END.
	/// </summary>
	public void SetSpecialEnd( int nSpecialEnd )
	{
		SkillInstance	targetinstance = GetSpecialEndSkill();
		if ( targetinstance != null )
		{
			RemoveSkill( targetinstance );
		}

		if ( nSpecialEnd != 0 )
		{
			SkillInstance	instance = AddSkillInstance( nSpecialEnd, true );

			if ( instance != null )
			{
				instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_SPECIAL_END;
				instance.SkillTag = "SPECIAL_END";
			}
		}
	}

	public void SetCampPassive( int nCampPassive )
	{
		SkillInstance	targetinstance = GetCampPassive();
		if ( targetinstance != null )
		{
			RemoveSkill( targetinstance );
		}

		if ( nCampPassive != 0 )
		{
			// The only caller in this file that passes false for bAddConditionSkill when creating
			// an instance.
			SkillInstance	instance = AddSkillInstance( nCampPassive, false);
			if ( instance != null )
			{
				instance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_CAMP_PASSIVE;
				instance.SkillTag = "CAMP_PASSIVE";
			}
		}
	}

	/// <summary>
	/// Returns the node stored under the current condition key, or null before ApplyCharacterSkill
	/// sets the key to 1.
	/// </summary>
	public CharacterSkillData CurrentCharacterSkillNode()
	{
		CharacterSkillData characterSkillNode = null;
		m_dicCharacterSkillInfo.TryGetValue( m_nCurrentCharacterSkillCondition, out characterSkillNode );
		return characterSkillNode;
	}

	/// <summary>
	/// Null-safe wrapper that recalculates one instance through CalcSkill.
	/// </summary>
	public void _CalcSkillAddStat( SkillInstance skillInstance )
	{
		if( skillInstance == null )
			return;

		skillInstance.CalcSkill();
	}

	/// <summary>
	/// Reaches only an Aggro component added through AddGameCharacterComponent; one attached any
	/// other way is not found, and the call does nothing.
	/// </summary>
	public void	SetAggroTarget( GameCharacter target )
	{
		Aggro aggro = this.GetGameCharacterComponent<Aggro>();

		if( aggro != null )
		{
			aggro.SetAggroTarget( target );
		}
	}

	/// <summary>
	/// Undoes the death visuals. It stops and removes the die-process component, swaps
	/// Dissolve-shader materials back to BASE_MATERIAL, and re-enables the idle effects.
	/// </summary>
	public void RevivalRun() {
		if( BASE_MATERIAL == null ){ return; }

		CharacterDieProcess dieprocess = SelfObject.GetComponentInChildren<CharacterDieProcess>();

		if( dieprocess != null ) 
		{
			dieprocess.StopCoroutine( "_ProcessDie" );
			GameObject.Destroy( dieprocess );
		}

		Renderer renderer = null;
		Renderer[] renderList = SelfObject.GetComponentsInChildren<Renderer>();

		for( int k = 0; k < renderList.Length; ++k ) {
			renderer = renderList[k];

			if( renderer == null ) { continue; }

			// Unity's renderer.materials hands back a copy of the array holding per-renderer
			// material instances, so the edited array must be assigned back to take effect. Each
			// Dissolve instance is destroyed before BASE_MATERIAL takes its slot.
			Material[] cacheArr = renderer.materials;

			for( int j = 0; j < cacheArr.Length; ++j ) {
				if( cacheArr[j] == null ) { continue; }
				if( !cacheArr[j].shader.name.Contains( "Dissolve" ) ) { continue; }

				if( cacheArr[j] != null ) { DestroyImmediate( cacheArr[j] ); }

				cacheArr[j] = BASE_MATERIAL;
			}

			renderer.materials = cacheArr;
		}

		if( ListIdleEffect != null ) {
			for( int i = 0; i < ListIdleEffect.Count; ++i ) {
				if( ListIdleEffect[i] == null ) { continue; }

				ListIdleEffect[i].SetActive( true );
			}
		}
	}

	/// <summary>
	/// Current pause state; Pause returns early when asked for the state it already holds.
	/// </summary>
	bool		m_bPause = false;

	private void Update()
	{
		// Each press of P flips the pause state through Pause.
		if( Input.GetKeyDown( KeyCode.P ) )
		{
			Pause( !m_bPause );
		}
	}

	/// <summary>
	/// Registers a child skill for Pause to reach; duplicates are ignored.
	/// </summary>
	public void AddSkillObject( SkillBase skill )
	{
		if( m_ListChildSkill.Contains( skill ) == true )
			return;

		m_ListChildSkill.Add( skill );
	}

	public void RemoveSkillObject( SkillBase skill )
	{
		if( m_ListChildSkill.Contains( skill ) == true )
			m_ListChildSkill.Remove( skill );
	}

	/// <summary>
	/// Registers an effect object whose particles, animators and DeadTime timers Pause controls;
	/// duplicates are ignored.
	/// </summary>
	public void AddSkillEffectObject( GameObject EffectObject )
	{
		if( m_ListSkillEffectObject.Contains( EffectObject ) == true )
			return;

		m_ListSkillEffectObject.Add( EffectObject );
	}

	public void RemoveEffectObject( GameObject EffectObject )
	{
		if( m_ListSkillEffectObject.Contains( EffectObject ) == false )
			return;

		m_ListSkillEffectObject.Remove( EffectObject );
	}

	public List<SkillBase>		m_ListChildSkill = new List<SkillBase>();
	public List<GameObject>		m_ListSkillEffectObject = new List<GameObject>();
	/// <summary>
	/// Animator speeds saved on the first pause of each animator. Entries are never removed, so
	/// resuming always restores that first saved speed; for example, an animator first paused at
	/// 1.5 resumes at 1.5 every time.
	/// </summary>
	Dictionary<Animator, float>	m_dicPrevAnimatorSpeed = new Dictionary<Animator, float>();
	/// <summary>
	/// Propagates the pause state to active child skills, to the particles, animators and DeadTime
	/// timers under active effect objects, and to the parent HaObject's animator and AI. Inactive
	/// skills and effects are skipped on both pause and resume, so one paused while active and
	/// disabled later is not resumed here.
	/// </summary>
	public void Pause( bool pause )
	{
		if( m_bPause == pause )
			return;

		m_bPause = pause;

		for ( int i = 0; i < m_ListChildSkill.Count; ++i )
		{
			if( m_ListChildSkill[i] == null )
				continue;

			if( m_ListChildSkill[i].SelfObject.activeSelf == false )
				continue;

			m_ListChildSkill[i].PAUSE = pause;
		}

		for ( int i = 0; i < m_ListSkillEffectObject.Count; ++i )
		{
			if( m_ListSkillEffectObject[i].activeSelf == false )
				continue;

			ParticleSystem[]	psEffect = m_ListSkillEffectObject[i].GetComponentsInChildren<ParticleSystem>();
			Animator[] aEffect = m_ListSkillEffectObject[i].GetComponentsInChildren<Animator>();
			DeadTime[]	deadTime = m_ListSkillEffectObject[i].GetComponentsInChildren<DeadTime>();

			if( psEffect != null )
			{
				foreach( var child in psEffect )
				{
					if( pause )
					{
						child.Pause();
					}
					else
					{
						child.Play();
					}
				}
			}

			if( aEffect != null )
			{
				foreach( var child in aEffect )
				{
					if( pause )
					{
						if( m_dicPrevAnimatorSpeed.ContainsKey( child ) == false )
						{
							m_dicPrevAnimatorSpeed.Add( child, child.speed );
						}
						child.speed = 0;
					}
					else
					{
						if( m_dicPrevAnimatorSpeed.ContainsKey( child ) == false )
						{
							// An animator never seen while pausing resumes at speed 1.
							child.speed = 1;
						}
						else
						{
							child.speed = m_dicPrevAnimatorSpeed[child];
						}
					}
				}
			}

			if( deadTime != null )
			{
				foreach( DeadTime child in deadTime )
				{
					child.PAUSE = pause;
				}
			}
		}

		HaObject obj = Parent as HaObject;
		if( obj != null )
		{
			if( pause )
			{
				if( m_dicPrevAnimatorSpeed.ContainsKey( obj.CharacterAnimator ) == false )
				{
					m_dicPrevAnimatorSpeed.Add( obj.CharacterAnimator, obj.CharacterAnimator.speed );
				}
				obj.CharacterAnimator.speed = 0;
			}
			else
			{
				if( m_dicPrevAnimatorSpeed.ContainsKey( obj.CharacterAnimator ) == false )
				{
					obj.CharacterAnimator.speed = 1;
				}
				else
				{
					obj.CharacterAnimator.speed = m_dicPrevAnimatorSpeed[obj.CharacterAnimator];
				}
			}

			if( obj.AI != null )
			{
				obj.AI.Pause = pause;
			}
		}
	}


	/// <summary>
	/// Layer name most recently passed to ChangeLayerInEffect, which RestoreLayerEffect reads back.
	/// It is empty until ChangeLayerInEffect runs.
	/// </summary>
	string m_strPrevLayerName = string.Empty;
	/// <summary>
	/// Moves renderers on the Effect layer under active effect objects onto the named layer and
	/// records that name for RestoreLayerEffect.
	/// </summary>
	public void ChangeLayerInEffect( string name )
	{
		m_strPrevLayerName = name;

		for( int i = 0; i < m_ListSkillEffectObject.Count; ++i ) {
			if( m_ListSkillEffectObject[i].activeSelf == false )
				continue;

			Renderer[]	rend = m_ListSkillEffectObject[i].GetComponentsInChildren<Renderer>();

			foreach( var child in rend ) {
				string temp = LayerMask.LayerToName( child.gameObject.layer );

				if( temp.Equals( "Effect" ) == false )
				{
					continue;
				}

				child.gameObject.layer = LayerMask.NameToLayer( name );
			}
		}
	}

	/// <summary>
	/// Reverses ChangeLayerInEffect for active effect objects. Any renderer now on the recorded
	/// layer goes to Effect, including one that was already on that layer before the change.
	/// </summary>
	public void RestoreLayerEffect()
	{
		for( int i = 0; i < m_ListSkillEffectObject.Count; ++i )
		{
			if( m_ListSkillEffectObject[i].activeSelf == false )
				continue;

			Renderer[] rend = m_ListSkillEffectObject[i].GetComponentsInChildren<Renderer>();

			foreach( var child in rend )
			{
				string temp = LayerMask.LayerToName( child.gameObject.layer );

				if( temp.Equals( m_strPrevLayerName ) == false )
				{
					continue;
				}

				child.gameObject.layer = LayerMask.NameToLayer( "Effect" );
			}

		}
	}
}
