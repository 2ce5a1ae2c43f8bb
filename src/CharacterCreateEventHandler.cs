/*
 * Builds and shows the character-creation preview. MakeCharacter spawns one preview object per
 * selectable character from the serialized prefabs and stores it by select type. SelectCharacter
 * then calls _ViewCharacter, which puts the chosen object under m_Position and sends all the
 * others far away. A type can only be shown after MakeCharacter has built it, because
 * _ViewCharacter only walks the stored objects. ChangeParts and RefreshParts send equipment events
 * to the object being shown, then spawn a change effect and sound whose particles keep looping
 * until IsCompleteLoadParts returns true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum eCharacterCreatePartsType
{
	DEFAULT = 0,
	SET_1,
	SET_2,
	SET_3,
}

public class CharacterCreateEventHandler : CacheObject 
{
    /// <summary>
    /// Set in Awake, so it is null until this component has awoken; a later instance's Awake
    /// overwrites it.
    /// </summary>
    public static CharacterCreateEventHandler INSTANCE = null;

    [SerializeField]
    private Transform m_Position;
    /// <summary>
    /// Local position of m_Position taken in Awake, so m_Position must be assigned in the scene;
    /// MoveMainCharacterPos(false) puts it back.
    /// </summary>
    private Vector3 m_OriPos;

	[SerializeField]
	private GameObject m_prefabKei;

	[SerializeField]
	private GameObject m_prefabIrene;

	[SerializeField]
	private GameObject m_prefabLeah;

    [SerializeField]
    private GameObject m_prefabUI;

	[SerializeField]
	private GameObject m_prefabKeiEquipmentChangeEffect;

	[SerializeField]
	private GameObject m_prefabIreneEquipmentChangeEffect;

	[SerializeField]
	private GameObject m_prefabLeahEquipmentChangeEffect;

	[SerializeField]
	private GameObject m_prefabKeiEquipmentChangeSound = null;

	[SerializeField]
	private GameObject m_prefabIreneEquipmentChangeSound = null;

	[SerializeField]
	private GameObject m_prefabLeahEquipmentChangeSound = null;

	/// <summary>
	/// One preview object per select type, filled by MakeCharacter and emptied by Reset; the value
	/// is null when the prefab had no HaObject.
	/// </summary>
	private	Dictionary<eCharacterCreateSelectType, HaObject> m_dicMainCharacter = new Dictionary<eCharacterCreateSelectType, HaObject>();
	/// <summary>
	/// Set only by _ViewCharacter. IsCompleteLoadParts and UnEquipParts read it without a null
	/// check, so a character must be shown before they are called.
	/// </summary>
	private HaObject m_CurrentHaObject = null;

	private eCharacterCreateSelectType m_selectType = eCharacterCreateSelectType.NONE;
	/// <summary>
	/// ChangeParts does nothing when asked for the type already stored here.
	/// </summary>
	private eCharacterCreatePartsType m_partsType = eCharacterCreatePartsType.DEFAULT;

	/// <summary>
	/// Called at the end of each _ViewCharacter, after the shown and hidden objects have been
	/// updated.
	/// </summary>
	private RefreshCharacterInfo m_refreshCB = null;

	public RefreshCharacterInfo REFRESH_CB
	{
		get{ return m_refreshCB;}
		set{m_refreshCB = value;}
	} 
		
	public eCharacterCreateSelectType SELECT_TYPE
	{
		get{ return m_selectType;}
	}

	private void Awake()
	{
		INSTANCE = this;
        m_OriPos = m_Position.localPosition;
	}

    public void MakeUI()
    {
        if (m_prefabUI != null)
        {
            NGUITools.AddChild(null, m_prefabUI);
        }
    }	
		
	//셀렉트 타입에 맞는 캐릭터 보여주기
	public bool		SelectCharacter( eCharacterCreateSelectType selectType, eCharacterCreatePartsType partsType = eCharacterCreatePartsType.DEFAULT)
	{
		if( m_selectType == selectType)
		{
			return false;
		}

		m_selectType 	= selectType;
		m_partsType 	= partsType;

		_ViewCharacter( selectType);
		return true;
	}

	/// <summary>
	/// Setting NONE lets the next SelectCharacter go through even for the previous type, and
	/// clearing the dictionary lets MakeCharacter build the same types again without a
	/// duplicate-key error.
	/// </summary>
	public void Reset()
	{
		m_selectType = eCharacterCreateSelectType.NONE;
		NGUITools.DestroyChildren( m_Position);

		m_dicMainCharacter.Clear();
	}
		
    /// <summary>
    /// Moves the whole anchor, with whatever character is parented to it, to (1000, 1000, 1000) or
    /// back to the position stored in Awake.
    /// </summary>
    public void MoveMainCharacterPos( bool isMoveReverse)
    {
        if (isMoveReverse)
        {
            m_Position.localPosition = new Vector3(1000f, 1000f, 1000f);
        }
        else
        {
            m_Position.localPosition = m_OriPos;
        }

    }

	/// <summary>
	/// Any type other than KEI, IRENE or LEAH finds no prefab and returns null without adding
	/// anything. Otherwise the object is initialised as a player-team character from its grow
	/// factor, its navigation components are removed and a rotator is added.
	/// </summary>
	public HaObject MakeCharacter( eCharacterCreateSelectType selectType)
	{
		GameObject prefab = null;
		if( selectType == eCharacterCreateSelectType.KEI)
		{
			prefab = m_prefabKei;
		}
		else if( selectType == eCharacterCreateSelectType.IRENE)
		{
			prefab = m_prefabIrene;
		}
		else if( selectType == eCharacterCreateSelectType.LEAH)
		{
			prefab = m_prefabLeah;
		}

		if( prefab == null)
			return null;


		HaObject resultHaObj = null;

		// Spawned far away at (10000, 10000, 10000); it stays there until _ViewCharacter moves it
		// under m_Position.
		GameObject goTemp 	= GameObject.Instantiate( prefab, new Vector3(10000f, 10000f, 10000f), Quaternion.identity);

		if( goTemp != null)
		{
			resultHaObj = goTemp.GetComponent<HaObject>();

			if( resultHaObj != null)
			{
				CharacterFactorTable tempFactor		= BaseManager<CharacterManager>.Instance.GetGrowFactor( resultHaObj.CharacterTemplateID, 1, 0, 1);
				resultHaObj.InitObject( tempFactor, resultHaObj.CharacterTemplateID, eHavanaTeamType.E_TEAM_PLAYER, eLanlefenObjectType.E_OBJECT_TYPE_CHARACTER, eAIType.E_AI_TYPE_NONE, true, true, true);

				//처음은 기본으로 보여줌.
				BaseObject.ThrowObject( resultHaObj, eThrowEventType.E_THROW_EVENT_TYPE_REFRESH_DEFAULT_PARTS);
			}

			NavMeshMove	tempScript	= goTemp.GetComponent<NavMeshMove>();
			if( tempScript != null)
				Destroy( tempScript);

			UnityEngine.AI.NavMeshAgent tempScriptA	= goTemp.GetComponent<UnityEngine.AI.NavMeshAgent>();
			if( tempScriptA != null)
				Destroy( tempScriptA);


			goTemp.AddComponent<CharacterCreateRotator>();

			// Dictionary.Add throws when this type already has an entry, so each type can be built
			// once between Reset calls. The entry is added even when resultHaObj is null.
			m_dicMainCharacter.Add( selectType, resultHaObj);
        }

		return resultHaObj;
	}

	/// <summary>
	/// Example: LEAH with SET_2 looks up template 201 and passes its LIST_SET_2. DEFAULT passes
	/// null, which clears the equipment, and so does a set list that stayed null because its source
	/// array was empty.
	/// </summary>
	public void ChangeParts( eCharacterCreatePartsType partsType)
	{
		if( m_partsType == partsType)
			return;
		
		if( m_CurrentHaObject == null)
			return;

		int	templateID	= 0;

		// Fixed template ids per character, the same as in GetCurrentCreateData. NONE leaves 0.
		switch( m_selectType)
		{
		case eCharacterCreateSelectType.KEI:	templateID	= 1;		break;
		case eCharacterCreateSelectType.IRENE:	templateID	= 101;		break;
		case eCharacterCreateSelectType.LEAH:	templateID	= 201;		break;
		}

		stCharacterCreateData tempData;
		
		if( BaseManager<CharacterCreateManager>.Instance.GetCreateData( templateID, out tempData) == false)
			return;

		// Stored only after the lookup succeeds, so after a failed lookup the same request can be
		// tried again.
		m_partsType	= partsType;

		switch( m_partsType)
		{
		case eCharacterCreatePartsType.DEFAULT:	RefreshParts( null);				break;
		case eCharacterCreatePartsType.SET_1:	RefreshParts( tempData.LIST_SET_1);	break;
		case eCharacterCreatePartsType.SET_2:	RefreshParts( tempData.LIST_SET_2);	break;
		case eCharacterCreatePartsType.SET_3:	RefreshParts( tempData.LIST_SET_3);	break;
		}
	}


	/// <summary>
	/// Returns the negation of COMPLETE_LOAD_EQUIP_PARTS; _DelayShowEffect polls this every frame.
	/// </summary>
	public bool IsCompleteLoadParts()
	{
		return !m_CurrentHaObject.COMPLETE_LOAD_EQUIP_PARTS;
	}

	/// <summary>
	/// With no character shown, this reports the parts as loaded.
	/// </summary>
	public bool IsCurHaObjectCompletePartsLoaded()
	{
		if (m_CurrentHaObject == null)
		{
			return true;
		}

		return m_CurrentHaObject.CompletePartsLoaded;
	}

	/// <summary>
	/// A non-null list builds an item instance for each ID, skips IDs that create nothing, and
	/// sends the instances with Temp_Bool1 set. A null list sends a clear instead.
	/// </summary>
	public void RefreshParts( List<int> listItem, bool isEffectActive = true)
	{
		if( m_CurrentHaObject == null)
			return;

		List<ItemInstanceInfo>	listInstanceItem	= new List<ItemInstanceInfo>();

		stGetCustomData tempData;			
		tempData	= new stGetCustomData();

		if( listItem != null)
		{
			for( int i=0, count=listItem.Count; i<count; ++i)
			{
				int			nItemID 		= listItem[i];

				ItemInstanceInfo resultItemInfo = BaseManager<ItemManager>.Instance.CreateItem( nItemID, true);

				if( resultItemInfo != null)
				{
					listInstanceItem.Add( resultItemInfo);
				}
			}
			
			tempData.Temp_Object1 = listInstanceItem;
			tempData.Temp_Bool1 = true;
			
			BaseObject.ThrowObject( m_CurrentHaObject, eThrowEventType.E_THROW_EVENT_TYPE_USE_LIST_ITEM, tempData);
			
		}
		else
		{
			BaseObject.ThrowObject( m_CurrentHaObject, eThrowEventType.E_THROW_EVENT_TYPE_CLEAR_EQUIP_ITEM);
		}

		GameObject goTarget = null;
		GameObject goAudioTarget = null;
		switch (m_selectType)
		{
			case eCharacterCreateSelectType.KEI:
			goTarget = m_prefabKeiEquipmentChangeEffect;
			goAudioTarget = m_prefabKeiEquipmentChangeSound;
			break;

			case eCharacterCreateSelectType.IRENE:
			goTarget = m_prefabIreneEquipmentChangeEffect;
			goAudioTarget = m_prefabIreneEquipmentChangeSound;
			break;

			case eCharacterCreateSelectType.LEAH:
			goTarget = m_prefabLeahEquipmentChangeEffect;
			goAudioTarget = m_prefabLeahEquipmentChangeSound;
			break;
		}

		// The list is never null here. For a clear, or when no item could be created, the count is
		// 0, so no effect or sound plays.
		if( isEffectActive && listInstanceItem != null && listInstanceItem.Count >= 1)
		{
			if (listInstanceItem[0] == null)
			{
				return;
			}

			// Only the first item's subtype is checked. A set whose first item is a neck, ring or
			// havanastone item gets no effect or sound, even if later items are of other types.
			if( listInstanceItem[ 0].Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK ||
				listInstanceItem[ 0].Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING ||
				listInstanceItem[ 0].Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE)
			{
				return;
			}

			if( goTarget != null)
			{
				GameObject goEffect = null;

				if (BaseManager<EffectPoolManager>.Instance.POOL_ON)
				{
					goEffect = BaseManager<EffectPoolManager>.Instance.GetEffect(goTarget, Vector3.zero, Quaternion.identity, false );
				}
				else
				{
					goEffect = GameObject.Instantiate( goTarget);
				}
				
				if( goEffect != null)
				{
					// worldPositionStays false keeps the effect prefab's local offset relative to
					// the character.
					goEffect.transform.SetParent( m_CurrentHaObject.SelfTransform, false);

					StartCoroutine( _DelayShowEffect( goEffect));
				}
			}

			if (goAudioTarget != null)
			{
				GameObject goAudio = null;
				if (BaseManager<EffectPoolManager>.Instance.POOL_ON)
				{
					goAudio = BaseManager<EffectPoolManager>.Instance.GetEffect(goAudioTarget, Vector3.zero, Quaternion.identity, false);
				}
				else
				{
					goAudio = GameObject.Instantiate(goAudioTarget);
				}
				
				if (goAudio != null)
				{
					goAudio.transform.SetParent(m_CurrentHaObject.SelfTransform, false);
				}
			}
		}
	}

	/// <summary>
	/// The subtype goes in boxed in Temp_Object1; the receiver detaches the equipment matching it.
	/// </summary>
	public void UnEquipParts( eItemSubTypeData _eItemSubTypeData)
	{
		stGetCustomData		tempData	= new stGetCustomData();
		tempData.Temp_Object1	= _eItemSubTypeData;

		BaseObject.ThrowObject( m_CurrentHaObject, eThrowEventType.E_THROW_EVENT_TYPE_DETACH_EQUIP_ITEM_BY_SUBTYPE, tempData);
	}

	/// <summary>
	/// Particles loop while parts load, one frame per check. When looping is turned off, each
	/// system stops emitting after its current cycle instead of ending at once.
	/// </summary>
	private IEnumerator _DelayShowEffect( GameObject effectData )
	{
		SetLoopEquipmentChangeEffect( effectData, true);
		while( !IsCompleteLoadParts())
		{
			yield return null;
		}
		SetLoopEquipmentChangeEffect( effectData, false);
	}

	private void SetLoopEquipmentChangeEffect( GameObject effectData, bool isActive)
	{
		if( effectData == null)
			return;

		// Applies to every ParticleSystem on the effect and its active children.
		ParticleSystem[]	equipParticles	= effectData.GetComponentsInChildren<ParticleSystem>();
		
		if( equipParticles == null)
			return;

		for( int i=0; i<equipParticles.Length; ++i)
		{
			if( equipParticles[i] != null)
            {
                equipParticles[i].loop = isActive;
            }
		}
	}

    /// <summary>
    /// If no stored object matches selectType, every object is hidden and m_CurrentHaObject keeps
    /// its previous value.
    /// </summary>
    private void _ViewCharacter(eCharacterCreateSelectType selectType)
    {
        int nStateHash = HavanaGlobal.GetAnimatorStringToHash("State");
		foreach( var item in m_dicMainCharacter)
		{
			HaObject tempObj	= item.Value;

			if( item.Key == selectType)
			{
				// Zeroing the world pose before SetParent with worldPositionStays false places the
				// object exactly at m_Position's local origin with no rotation.
				tempObj.SelfTransform.position = Vector3.zero;
				tempObj.SelfTransform.rotation = Quaternion.identity;
                tempObj.SelfTransform.SetParent( m_Position, false);

				CharacterCreateRotator	tempScript = tempObj.GetComponent<CharacterCreateRotator>();
				if( tempScript != null)
				{
                    tempScript.InitRotator();
				}

                //idle
                tempObj.CharacterAnimator.SetInteger(nStateHash, 1);

				m_CurrentHaObject	= tempObj;
			}
			else
			{
                tempObj.SelfTransform.SetParent(null);
				tempObj.SelfTransform.position = new Vector3( 10000f, 10000f, 10000f);

                //sit
                tempObj.CharacterAnimator.SetInteger(nStateHash, 0);

                // Hidden characters lose their equipment, so a character left with a parts set
                // does not keep it while hidden.
                BaseObject.ThrowObject(tempObj, eThrowEventType.E_THROW_EVENT_TYPE_CLEAR_EQUIP_ITEM);
			}
		}

		if( REFRESH_CB != null)
		{
			REFRESH_CB ();
		}
    }		

	/// <summary>
	/// Uses the same id mapping as ChangeParts. With NONE it looks up 0, which fails unless the
	/// table has an entry with tree index 0.
	/// </summary>
	public bool GetCurrentCreateData( out stCharacterCreateData createData)
	{
		int	templateID	= 0;

		switch( m_selectType)
		{
		case eCharacterCreateSelectType.KEI:	templateID	= 1;		break;
		case eCharacterCreateSelectType.IRENE:	templateID	= 101;		break;
		case eCharacterCreateSelectType.LEAH:	templateID	= 201;		break;
		}


		return BaseManager<CharacterCreateManager>.Instance.GetCreateData( templateID, out createData);
	}


	/// <summary>
	/// The number of owned main characters is used as the buy-table key; for example, owning 2
	/// looks up the entry with INDEX 2, and a null list counts as 0.
	/// </summary>
	public bool GetCurrentCreateBuy( out stCharacterCreateBuy createBuy)
	{
		List<CharacterInstanceData>		tempList	= BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetMainCharacterList();

		int	ownMainCharCount	= 0;

		if( tempList != null)
		{
			ownMainCharCount	= tempList.Count;
		}

		return BaseManager<CharacterCreateManager>.Instance.GetCreateBuy( ownMainCharCount, out createBuy);
	}

	/// <summary>
	/// ShowSkill_1, _2 and _3 set the State parameter to 4, 5 and 6; each does nothing when no
	/// character is shown.
	/// </summary>
	public void ShowSkill_1()
	{
		if( m_CurrentHaObject == null)
		{
			return;
		}

		Animator animator = m_CurrentHaObject.CharacterAnimator;
		animator.SetInteger( HavanaGlobal.GetAnimatorStringToHash("State"), 4);	
	}

	public void ShowSkill_2()
	{
		if( m_CurrentHaObject == null)
		{
			return;
		}
		
		Animator animator = m_CurrentHaObject.CharacterAnimator;
		animator.SetInteger( HavanaGlobal.GetAnimatorStringToHash("State"), 5);	
	}

	public void ShowSkill_3()
	{
		if( m_CurrentHaObject == null)
		{
			return;
		}
		
		Animator animator = m_CurrentHaObject.CharacterAnimator;
		animator.SetInteger( HavanaGlobal.GetAnimatorStringToHash("State"), 6);	
	}
}
