/*
 * Drives one mini-game combat unit and routes its skills, hits and death through
 * MiniGameHandler.Instance. Awake wires up the animator, rigidbody, AI and navmesh mover, and init
 * later rebuilds the AI, HP and HP board. Skill templates read from JSON pick the bone a skill
 * spawns from and scale hit damage. Every LateUpdate turns the animator's root motion into
 * rigidbody movement, checked against a NavMesh raycast. A StateMachineBehaviour on skill states
 * records the unit's pose on entry, which that movement uses as its rotation, and clears the
 * attacking flags as the state finishes.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using SimpleJSON;


//====================================================================
//MiniGameSetTemplate
public class MiniGameSetTemplate
{
	/// <summary>
	/// Reads TYPE, RADIUS and ANGLE from the node. TYPE 1 makes _CreateSkill spawn from the weapon
	/// bone, and TYPE 2 raises hit damage in SetHit.
	/// </summary>
	public MiniGameSetTemplate(string strKey, JSONNode nodeDate)
	{
		KEY = strKey;
		TYPE = JSONDataStruct.GetDataInt(nodeDate, "TYPE");
		RADIUS = JSONDataStruct.GetDataFloat(nodeDate, "RADIUS");
		ANGLE = JSONDataStruct.GetDataInt(nodeDate, "ANGLE");
	}

	public string	KEY{ get; set;}
	public int		TYPE{ get; set;}
	public float	RADIUS{ get; set;}
	public int		ANGLE{ get; set;}
}

/// <summary>
/// Held by reference both by the unit and by SkillAnimationEvent_Mini, which sets bSkillStart to
/// false when a skill state ends or nearly ends.
/// </summary>
public class MiniGame_SkillState
{
	public int nSkillIndex = 0;		// 스킬 인덱스 (Skill_000_[AAAAA])
	public bool bSkillStart = false; // 스킬시작
}
//====================================================================
// MiniGameObject, Unit Base Control
public class MiniGameObject : BaseObject {
	/// <summary>
	/// Decides how SetHit treats this unit and whether the normal attack cycle in
	/// SetNormalAttackChange has three steps or two.
	/// </summary>
	[SerializeField] private eHavanaTeamType m_Teamtype = eHavanaTeamType.E_TEAM_PLAYER;
	private eBaseObjectState m_ObjectState = eBaseObjectState.E_OBJECT_STATE_DIE;
	private Animator animator = null;

    public int HP;

	public MiniGame_SkillState m_CurrentSkill = new MiniGame_SkillState();

	private MiniGameAI				m_AI = null;
	private BaseMove				m_Move = null;
	private MiniGameObject			m_TargetObject = null;

	private Rigidbody				m_Rigidbody = null;
	/// <summary>
	/// Last root-motion sample used by _BoneRootPositionUpdate. Vector3.zero means there is no
	/// sample yet, so the next moving frame only records a baseline and does not move the body.
	/// </summary>
	private Vector3					m_hitPosition = Vector3.zero;		// 루트 본 위치 갱신
	private Transform 				m_EffectRoot = null;
	private Transform 				m_WeaponPos = null;					// 무기 Bone Reference
	////////////////////////////////////////////////////////////////////
	/// 스킬 And Effect
	public	bool			bAttacking = false;
	/// <summary>
	/// Pending skill animation number. While nonzero, SetNormalAttackChange plays it once and
	/// resets it to 0. Skill 1 is checked before skill 2.
	/// </summary>
	public	int				nSkill_1Using = 0;	
	public	int				nSkill_2Using = 0;		
	/// <summary>
	/// Advanced by SetNormalAttackChange and wrapped back to 1, so players cycle 1-2-3 and other
	/// teams cycle 1-2.
	/// </summary>
	public	int				nNormalSkill = 1;	// 1: Attack1, 2: Attack2, 3: Attack3

	/// <summary>
	/// Anchor for hit effects, looked up on the first monster hit and then reused.
	/// </summary>
	private Transform SPLNE = null;

	// Func
	public override eObjectType GetObjectType() { return eObjectType.E_OBJECT_TYPE_MINI; }
	public eHavanaTeamType TeamType { get { return m_Teamtype; } set { m_Teamtype = value; } }
	public MiniGameObject TargetObject { get { return m_TargetObject; } set { m_TargetObject = value; } }
	public Vector3 OriginalPosition { get; set; }
	public Quaternion OriginalRotate { get; set; }
	public BaseMove MOVE_COMPONENT { get { return  m_Move; } }
	
	public MiniGameAI GetAI() { return m_AI; }

	/// <summary>
	/// Root motion is turned on and culling is set to always animate, so the animator keeps
	/// producing motion off-screen; _BoneRootPositionUpdate needs that motion.
	/// </summary>
	private void Awake()
	{
		// Animator
		animator = GetComponent<Animator>();
		if(animator != null)
		{
			animator.applyRootMotion = true;
			animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
		}
		
		// Rigidbody
		m_Rigidbody = GetComponent<Rigidbody>();

		// AI
		m_AI = SelfObject.GetComponent<MiniGameAI>();
		if(m_AI != null)
			m_AI.SetMiniGameObject(this);
		
		// Move
		m_Move = SelfObject.GetComponent<NavMeshMove>();
		if(m_Move != null)
		{
			m_Move.Parent = this;
			m_Move.Init();
		}

		// EFFECT
		m_EffectRoot = GetChildByName(SelfTransform, HavanaGlobal.EFFECT_ROOT);
		m_WeaponPos = GetChildByName(SelfTransform, "E_1"); 
	}

	/// <summary>
	/// Swaps any existing AI for a new MiniGameAI, reactivates movement and resets HP to 100. It
	/// then removes and re-adds the HP board, so a reused unit starts with a fresh board whose max
	/// and current HP are both 100.
	/// </summary>
	public void init()
	{
		if(m_AI != null) { Destroy(m_AI); }

		MOVE_COMPONENT.MoveActive(true);
		ObjectState = eBaseObjectState.E_OBJECT_STATE_ACTIVE;

        // Set Hp
        HP = 100;

        // AI
        m_AI = SelfObject.AddComponent<MiniGameAI>();
        if(m_AI != null)
            m_AI.SetMiniGameObject(this);

        // Board
        if (MiniGameHandler.Instance != null)
        {
            MiniGameHandler.Instance.RemoveBoard(this, eBoardType.E_BOARD_TYPE_HP);

            MiniGame_board_base board = MiniGameHandler.Instance.AddBoard(this, eBoardType.E_BOARD_TYPE_HP);
            if (board != null)
            {
                stGetCustomData kData = new stGetCustomData();
                kData.Temp_Int1 = HP;
                MiniGameHandler.Instance.SetBoardData(board, eBoardDataType.E_BOARD_DATA_SET_MAX_HP, kData);

                kData.Temp_Int1 = HP;
                MiniGameHandler.Instance.SetBoardData(board, eBoardDataType.E_BOARD_DATA_SET_CURRENT_HP, kData);
            }
        }

	}

    public void SetAttack(bool _attacking)
	{
		bAttacking = _attacking;
	}

	/// <summary>
	/// Stops movement, sets the die state and adds one kill on the handler for whichever unit calls
	/// it.
	/// </summary>
	public void SetDie()
	{
		if(MOVE_COMPONENT != null) { MOVE_COMPONENT.MoveActive(false); }
		SetState(eBaseObjectState.E_OBJECT_STATE_DIE);

		if(MiniGameHandler.Instance != null)
		{
			MiniGameHandler.Instance.AddKillCount();
		}
		
	}

	public void ChangeAniState(int nState) 
	{
		if(animator == null) { return; }

		animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), nState);	

		if(nState == 2 || nState == 6)
		{
			animator.speed = 1.0f;
		}
		else
		{
			animator.speed = 1.0f;
		}

	}
	/// <summary>
	/// With bInit it only resets SkillType to 0. Otherwise a pending skill plays by setting
	/// SkillType 0 and SkillNumber to its value. If none is pending, the normal attack counter is
	/// sent as SkillType and then advanced: a player at 3 sends 3, reaches 4 and wraps to 1, while
	/// a monster at 2 sends 2 and wraps from 3 to 1.
	/// </summary>
	public void SetNormalAttackChange(bool bInit)
	{
		if(animator == null) { return; }

		int nSkillType = HavanaGlobal.GetAnimatorStringToHash("SkillType");
		int nSkillNumber = HavanaGlobal.GetAnimatorStringToHash("SkillNumber");

		if(bInit)
		{
			animator.SetInteger(nSkillType, 0);
			return;
		}

		/// Normal Attack Set
		if(nSkill_1Using != 0)
		{
			int nIndexAnim = nSkill_1Using;
			animator.SetInteger(nSkillType, 0);
			animator.SetFloat(nSkillNumber, nIndexAnim);

			nSkill_1Using = 0;
		}
		else if(nSkill_2Using != 0)
		{
			int nIndexAnim = nSkill_2Using;
			animator.SetInteger(nSkillType, 0);
			animator.SetFloat(nSkillNumber, nIndexAnim);

			nSkill_2Using = 0;
		}
		else
		{
			animator.SetInteger(nSkillType, nNormalSkill);
			nNormalSkill ++;

			if(TeamType == eHavanaTeamType.E_TEAM_PLAYER)
			{
				if(nNormalSkill == 4)
				{
					nNormalSkill = 1;
				}
			}
			else
			{

				if(nNormalSkill == 3)
				{
					nNormalSkill = 1;
				}
			}

		}
	}
	
	
	
	/// <summary>
	/// A name with no template gives null from GetTemplate, so nothing is created.
	/// </summary>
	public void Combo(string SkillName)
	{
		if(MiniGameHandler.Instance == null) { return; }

		MiniGameSetTemplate pSkillTemplate = MiniGameHandler.Instance.GetTemplate(SkillName);
		if(pSkillTemplate != null)
		{
			_CreateSkill(pSkillTemplate);
		}
	}

	void _CreateSkill(MiniGameSetTemplate _template)
	{
		if(MiniGameHandler.Instance == null) { return; }
		if(_template == null) { return; }

		// TYPE 1 spawns at the weapon bone E_1 and every other type at the effect root. Either
		// transform is null if Awake did not find that child.
		if (_template.TYPE == 1) 
		{
			MiniGameHandler.Instance.CreateSkill (_template, this, m_WeaponPos);
		} 
		else 
		{
			MiniGameHandler.Instance.CreateSkill (_template, this, m_EffectRoot);
		}
	}

	public void SkillEffectStart(string _EffectName)
	{
		if(MiniGameHandler.Instance == null) { return; }
		MiniGameHandler.Instance.MakeEffect(_EffectName, m_EffectRoot);
	}


	private void LateUpdate()
	{
		_BoneRootPositionUpdate();

	}

	/// <summary>
	/// Each frame compares the animation position with the previous sample, rotates the difference
	/// by OriginalRotate and moves the rigidbody by it. When the NavMesh raycast is blocked, it
	/// moves the rigidbody to the hit point instead. Frames with zero or NaN motion reset the
	/// baseline, so the next motion starts without a jump.
	/// </summary>
	private void _BoneRootPositionUpdate()
	{
		if(MOVE_COMPONENT == null) { return; }

		Vector3 vVelocity = GetAnimationPosition(true);

		
		if(animator == null) { return; }
		// Returning during a transition keeps the old baseline, so the first frame after the
		// transition measures its step from the last sample before it.
		if(animator.IsInTransition(0)) { return; }
		
		float vel = vVelocity.magnitude;
			
		if (vel > 0 && !float.IsNaN(vel))
		{
			/// Ease, Acc 등 value 가 다를 수 있으니 현재 lerp 된 값의 세기를 확인하여 비율 조정 
			for(int i = 0; i < animator.layerCount;i ++)
			{
				AnimatorClipInfo[] aniClipInfo = animator.GetCurrentAnimatorClipInfo(i);
				if(aniClipInfo != null && aniClipInfo.Length > 0)
				{
					if(aniClipInfo[0].clip != null)
					{
						float fAniWeight = aniClipInfo[0].weight;
						// Divides out the blend weight of each layer's first clip, so a sample of
						// (0,0,1) at weight 0.5 becomes (0,0,2). Every layer divides again, and a
						// zero weight can produce NaN, which the next check drops.
						vVelocity /= fAniWeight;
						
					}
					
				}
				
			}
			
			if (float.IsNaN(vVelocity.magnitude))
			{
				return;
			}

			// The first moving frame after a reset only primes the baseline.
			if(m_hitPosition == Vector3.zero) 
			{ 
				m_hitPosition = vVelocity;
				return;
			}


			// With identity rotation, a previous sample of (0,0,1) and a current one of (0,0,1.2)
			// give a step of (0,0,0.2).
			Vector3 vDel = OriginalRotate * (vVelocity - m_hitPosition);	// does not matter whether it is global or local
			
			m_hitPosition = vVelocity;

            bool bIsOnMesh = false;
            int nLayerIndex = MOVE_COMPONENT.GetAreaMask();

            NavMeshHit hit;
            // NavMesh.Raycast returns true when a navmesh edge stops the path. The step is then
            // replaced by the absolute hit position, and the code below assigns that position
            // directly instead of adding it.
            if (NavMesh.Raycast(SelfTransform.position, SelfTransform.position + vDel, out hit, nLayerIndex))
            {
                vDel = hit.position;
                bIsOnMesh = true;
            }

            if(float.IsNaN(vDel.magnitude))
			{
				vDel = Vector3.zero;
			}

            if (bIsOnMesh == false)
            {
                if (m_Rigidbody != null)
                    m_Rigidbody.position += vDel;
            }
            else
            {
                if (vDel.x != Single.NaN && vDel.y != Single.NaN && vDel.z != Single.NaN)
                {
                    if (m_Rigidbody != null)
                        m_Rigidbody.position = vDel;
                }
            }
			
			
		}
		else
		{
			m_hitPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Only monsters take damage. They show a hit effect chosen by skill key and lose a random 30
	/// to 49 HP. A TYPE 2 hit multiplies this by 1.54 before truncation, so 30 becomes 46 and 49
	/// becomes 75. A damage number and the new HP are then shown, and at 0 or less HP the monster
	/// dies and is despawned 3 seconds later. Other teams only show a damage number of 0.
	/// </summary>
	public void SetHit(MiniGameSetTemplate _Template)
	{
        MiniGame_board_base kBoard = null;
		if(TeamType == eHavanaTeamType.E_TEAM_MONSTER)
		{
            if (SPLNE == null)
            {
                SPLNE = GetChildByName(SelfTransform, HavanaGlobal.SPLINE_1);
            }

			/// DO Hit Motion
			string strEffect = string.Empty;

			// Keys that are not listed leave strEffect empty, and then no hit effect is spawned.
			switch(_Template.KEY)
			{
			case "Pf_Effect_Leah_Nomal_Missile":				// [Skill_001_Normal_Attack]
				strEffect = "Pf_Effect_Leah_Nomal_Hit_mini";
				break;

			case "Pf_Effect_MrBen_Leah_Magic_Card_Bomb":		// [Skill_001_Active]
				strEffect = "Pf_Effect_leah_skill1_Hit_mini";
				break;

			case "Pf_Effect_Dochi_Leah_Breath_Fire":	      // [Skill_002_Active]
				strEffect = "Pf_Effect_leah_skill02_hit_mini";
				break;
			}

            if (MiniGameHandler.Instance != null && SPLNE != null && string.IsNullOrEmpty(strEffect) == false )
                MiniGameHandler.Instance.MakeEffect(strEffect, SPLNE);

			// Random
			float nDamage = UnityEngine.Random.Range(30, 50);
			if(_Template.TYPE == 2) //지면 공격
			{
				nDamage *= 1.54f;
			}

			int nDamageValue = (int)nDamage;
            HP -= nDamageValue;		/// Self(Monster) Damage Setting

			// Damage Text
			if (MiniGameHandler.Instance != null)
            {
                kBoard = MiniGameHandler.Instance.AddBoard(this, eBoardType.E_BOARD_TYPE_DAMAGE);
                if (kBoard != null)
                {
                    stGetCustomData kData = new stGetCustomData();
                    kData.Temp_Bool1 = true;
                    kData.Temp_string1 = nDamageValue.ToString();

                    kBoard.SetData(eBoardDataType.E_BOARD_DATA_SET_DAMAGE, kData);
                }

                stGetCustomData kData2 = new stGetCustomData();
                kData2.Temp_Int1 = HP;
                MiniGameHandler.Instance.SetBoardData(this, eBoardDataType.E_BOARD_DATA_SET_CURRENT_HP, kData2);
            }


            if (HP <= 0)
            {
                SetDie();
                // Invoke calls SpawnMonster by name after 3 seconds, and SpawnMonster hands this
                // transform to DespawnMonster.
                Invoke("SpawnMonster", 3.0f);
            }

		}
		else
		{
            // Player Damage Text Display
            if (MiniGameHandler.Instance != null)
            {
                kBoard = MiniGameHandler.Instance.AddBoard(this, eBoardType.E_BOARD_TYPE_DAMAGE);
                if (kBoard != null)
                {
                    stGetCustomData kData = new stGetCustomData();
                    kData.Temp_Bool1 = true;
                    kData.Temp_string1 = "0";

                    kBoard.SetData(eBoardDataType.E_BOARD_DATA_SET_DAMAGE, kData);
                }
            }
		}
	}
		
	private void SpawnMonster()
	{
		if(MiniGameHandler.Instance != null)
		{
			MiniGameHandler.Instance.DespawnMonster(SelfTransform);
		}
	}
}

// SkillAnimationEvent
public class SkillAnimationEvent_Mini : StateMachineBehaviour
{
	/// <summary>
	/// Cached on state entry from the animator's MiniGameObject. Because it is shared by reference,
	/// clearing it here clears the unit's own flag.
	/// </summary>
	private MiniGame_SkillState skillState;


	/// <summary>
	/// Records the unit's position and rotation at skill start; OriginalRotate then rotates every
	/// root-motion step in _BoneRootPositionUpdate.
	/// </summary>
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		MiniGameObject pObject = animator.GetComponent<MiniGameObject>();
		if(pObject != null)
		{
			skillState = pObject.m_CurrentSkill;

			pObject.OriginalPosition = pObject.SelfTransform.position;
			pObject.OriginalRotate = pObject.SelfTransform.rotation;
			pObject.bAttacking = true;
		}
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		bool result = false;
		// At 0.99 normalized time the flags clear just before the clip ends. In a looping state
		// normalizedTime keeps rising past 1, so the flags are cleared again on every later
		// update.
		if (stateInfo.normalizedTime >= 0.99f)
		{
			result = true;
		}

		if (result)
		{
			if (skillState != null) { skillState.bSkillStart = false; }
			
			MiniGameObject pObject = animator.GetComponent<MiniGameObject>();
			if(pObject != null) { pObject.bAttacking = false; }
		}
	}

	/// <summary>
	/// Clears the flags again in case the state was left before reaching 0.99.
	/// </summary>
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(skillState != null) { skillState.bSkillStart = false; }

		MiniGameObject pObject = animator.GetComponent<MiniGameObject>();
		if(pObject != null) { pObject.bAttacking = false; }
	}
}

public class SkillAttackAreaRender_Mini : MonoBehaviour
{
	void Start()
	{}
	
	void Update()
	{
	}

}
