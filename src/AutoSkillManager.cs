/*
 * Fires master skills automatically in a user-arranged order. AutoSkillUser keeps the source
 * skills and builds an ordered list from an index permutation. On each Update it tests the skill
 * under a wrapping cursor and either fires it through SkillManager or moves the cursor on.
 * AutoSkillManager owns one lazily created AutoSkillUser, drives it and OTHER_USERS from a
 * per-frame coroutine unless IsManual is set, and stores the auto flags and order per hero in
 * PlayerPrefs. Firing needs SetSrcSkill (which also builds a default order), SetPlay(true) and
 * IsEnabled set true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;


public class AutoSkillUser
{
	public bool isSrcSet = false;
	public bool isOrderSet = false;

	List<SkillInstance> m_SrcList = new List< SkillInstance >();
	List<SkillInstance> m_orderList = new List< SkillInstance >();

	public bool isPlaying = false;
	private bool m_isEnabled = false;
	[SerializeField]
	private int m_Indexer = 0;

	/// <summary>
	/// Lowest bubble cost seen since Init; while usable bubbles are below it, Update makes no new
	/// firing attempt.
	/// </summary>
	private int minimumCost = int.MaxValue;

	/// <summary>
	/// Set after a fire; just_used_skill_index keeps that skill's position so later frames recheck
	/// it before firing again.
	/// </summary>
	private bool isCurStarting = false;
	private int just_used_skill_index = -1;

	private BaseSwapCharacter currentMainChar = null;

	public int SrcCount { get { return m_SrcList != null ? m_SrcList.Count : 0; } }

	/// <summary>
	/// Wraps with modulo: with 3 ordered skills, setting 3 gives 0 and 4 gives 1; writes are
	/// ignored while the order list is empty.
	/// </summary>
	private int Circular_Indexer
	{
		get { return  m_Indexer; }
		set 
		{
			if (m_orderList == null) return;
			if (m_orderList.Count == 0) return;

			m_Indexer = value;

			if (m_Indexer >= m_orderList.Count) 
				m_Indexer = (m_Indexer) % m_orderList.Count;
		}
	}
	/// <summary>
	/// Any write, even of the same value, clears the in-progress flag and rewinds the cursor to the
	/// first ordered skill.
	/// </summary>
	public bool IsEnabled
	{
		get { return m_isEnabled; }
		set 
		{
			isCurStarting = false;
			Circular_Indexer = 0;
			m_isEnabled = value; 
		}
	}

	public void Init()
	{
		isSrcSet = false;
		isOrderSet = false;
		isPlaying = false;
		isCurStarting = false;

		if (m_SrcList == null) m_SrcList = new List<SkillInstance>();
		if (m_orderList == null) m_orderList = new List<SkillInstance>();

		m_SrcList.Clear();
		m_orderList.Clear();

		m_Indexer = 0;

		minimumCost = int.MaxValue;

		currentMainChar = null;
	}

	/// <summary>
	/// Keeps the non-null entries and passes their positions in SrcList to SetSkillOrder as the
	/// default order, e.g. [0,1,2]. A missing owner, swap object or parent returns early without
	/// setting isSrcSet. An owner on a different swap object than the recorded one also clears
	/// currentMainChar, so the next call records the new one.
	/// </summary>
	public void SetSrcSkill( List<SkillInstance> SrcList)
	{
		if (m_SrcList == null) m_SrcList = new List<SkillInstance>();
		m_SrcList.Clear();

		if (SrcList == null)
			return;

		using ( ContainerObject<List<int>> indexerContainer = RecycledObjectPool.GetContainer< List<int> >())
		{
			List<int> indexList = (List<int>)indexerContainer;
			for ( int i = 0;  i < SrcList.Count; ++i)
			{
				SkillInstance srcInst = SrcList[i];
				
				if ( srcInst != null )
				{
					GameCharacter gameChar = srcInst.Owner;
					if ( gameChar == null )
						return;
					if ( gameChar.SwapObject == null )
						return;
					if ( currentMainChar != null && currentMainChar != gameChar.SwapObject )
					{
						// 현재 메인 캐릭터가 변경된 상태
						currentMainChar = null;
						return;
					}
					currentMainChar = gameChar.SwapObject;

					if ( gameChar.Parent == null )
						return;

					if ( minimumCost > srcInst.GetConsumeBubbleCount() )
						minimumCost = srcInst.GetConsumeBubbleCount();

					m_SrcList.Add(SrcList[i]);
					indexList.Add(i);
				}
			}

			isSrcSet = true;
			isOrderSet = SetSkillOrder( indexList );
		}
	}

	/// <summary>
	/// Position i of m_orderList gets m_SrcList[arrangedOrder[i]], e.g. sources [A,B,C] with
	/// [2,0,1] give [C,A,B]. The length must equal the source count; an index at or above it clears
	/// the order and returns false, and duplicates are accepted.
	/// </summary>
	public bool SetSkillOrder( List<int> arrangedOrder)
	{
		if (isSrcSet == false)
			return false;

		if ( arrangedOrder == null || arrangedOrder.Count != m_SrcList.Count) 
			return false;

		m_orderList.Clear();

		for ( int i = 0; i < arrangedOrder.Count; ++i)
		{
			int order = arrangedOrder[i];
			if ( order >= m_SrcList.Count )
			{
				m_orderList.Clear();
				return false;
			}

			m_orderList.Add( m_SrcList[order] );
		}
		isOrderSet = true;

		return true;
	}

	public bool SetPlay(bool enabled)
	{
		if (isOrderSet == false)
			return false;

		isPlaying = enabled;
		return true;
	}

	private void FireSkill(int orderedIndexer)
	{
		if (orderedIndexer >= m_orderList.Count)
			return;

		if (m_orderList[orderedIndexer] != null)
		{
			// 스킬 발동
			BaseManager<SkillManager>.Instance.SkillImmediateFire(m_orderList[orderedIndexer], true);
		}
	}

	/// <summary>
	/// Usable only when the position is in range, a main character is recorded, the skill has no
	/// cooldown left, the swap character's AI is not casting and its control mode allows skills,
	/// bubbles cover the skill's cost, and the owner's AI reports IsSkillUsable.
	/// </summary>
	private bool JudgeUsable( int orderedIndexer )
	{
		if (orderedIndexer >= m_orderList.Count)
			return false;

		SkillInstance usedInst = null;

		if (m_orderList[orderedIndexer] != null)
			usedInst = m_orderList[orderedIndexer];

		if ( usedInst == null )
			return false;

		if ( usedInst.GetRestCooltime () > 0.0f )
			return false;

		if ( currentMainChar == null )
			return false;

		GameCharacter gameChar = currentMainChar.GetCurrentSwapCharacter ();
		if ( gameChar != null && gameChar.Parent != null )
		{
			BaseAI ai = gameChar.Parent.GetCustomData (eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
			if(ai != null)
			{
				if (ai.CurrentStatus == eAIStatus.E_AI_STATUS_SKILL)
					return false;
			}
			eAIControlModeType? aiMode = gameChar.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI_CONTROL_MODE) as eAIControlModeType?;
			if(aiMode != null && (aiMode == eAIControlModeType.E_AI_CONTROL_SKILL_DISABLE ||
			                        aiMode == eAIControlModeType.E_AI_CONTROL_ALL_DISABLE))
			{
				return false;
			}
		}

		if (currentMainChar.USABLE_BUBBLE < usedInst.GetConsumeBubbleCount())
			return false;

		BaseAI inst_ai = usedInst.Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
		if ( inst_ai == null )
			return false;
		if ( !inst_ai.IsSkillUsable() )
			return false;

		return true;
	}

	/// <summary>
	/// Each frame either fires the skill under the cursor or advances the cursor by one, so an
	/// unusable skill is skipped rather than waited for.
	/// </summary>
	public void Update()
	{
		if (isPlaying == false)
			return;

		if (IsEnabled == false)
			return;

		if ( currentMainChar == null )
			return;

		bool? usable = null;

		// 현재 스킬 시전 중

		if (isCurStarting)
		{
			// Once the just-fired skill judges unusable, the flag clears and the cursor moves on;
			// while it still judges usable, the branch below fires nothing and only advances the
			// cursor.
			usable = JudgeUsable(just_used_skill_index);
			if ( usable.Value == false )
			{
				isCurStarting = false;
				Circular_Indexer = Circular_Indexer + 1;
				return;
			}
		}
		
		if (currentMainChar.USABLE_BUBBLE < minimumCost)
			return;
		
		if ( usable == null)
			usable = JudgeUsable(Circular_Indexer);

		if ( usable.Value && ! isCurStarting )
		{
			FireSkill(Circular_Indexer);
			isCurStarting = true;
			just_used_skill_index = Circular_Indexer;
		}
		else
			Circular_Indexer = Circular_Indexer + 1;
	}

	/// <summary>
	/// Reads the unordered source list; returns null before SetSrcSkill has set isSrcSet or when
	/// index is past the end.
	/// </summary>
	public SkillInstance GetSrcInstanceAt(int index)
	{
		if (m_SrcList != null && isSrcSet == true)
		{
			if (m_SrcList.Count > index)
				return m_SrcList [index];
		}

		return null;
	}
}

public class AutoSkillManager : BaseManager< AutoSkillManager >
{
	private AutoSkillUser m_currentPlayer = null;
	public AutoSkillUser CURRENT_PLAYER
	{
		get
		{
			if ( m_currentPlayer == null )
			{
				m_currentPlayer = new AutoSkillUser();
				m_currentPlayer.Init();
			}
			return m_currentPlayer;
		}
	}

	private bool m_isHeroAuto = false;
	private bool m_isMasterAuto = false;

	/// <summary>
	/// Besides storing the flag, forwards it to the main character's MainCharacterAI when one
	/// exists.
	/// </summary>
	public bool HeroAuto
	{
		get { return m_isHeroAuto; }
		set { m_isHeroAuto = value;

			HaObject go_MainChar = BaseManager<CharacterManager>.Instance.MainCharacter;
			if ( go_MainChar != null && go_MainChar.AI != null )
			{
				MainCharacterAI ha_AI = go_MainChar.AI as MainCharacterAI;
				if ( ha_AI != null )
				{
					ha_AI.SetAutoSkill(value);
				}
			}
		}
	}

	/// <summary>
	/// Lives on CURRENT_PLAYER, so writing it also rewinds that player's cursor.
	/// </summary>
	public bool MasterAuto
	{
		get { return CURRENT_PLAYER.IsEnabled;}
		set { CURRENT_PLAYER.IsEnabled = value;}
	}

	private string GenerateHeroKey()
	{
		return (OptionSave.GenerateHeroKey(eSavedOptionKey.AUTO_SKILL));
	}

	public bool SaveAutoOption(AutoOptionSave saveData)
	{
		if ( saveData == null )
			return false;

		string heroKey = GenerateHeroKey();
		if ( heroKey == null )
			return false;

		PlayerPrefs.SetString(heroKey, saveData.ToString());
		return true;
	}

	public AutoOptionSave LoadAutoOption() 
	{
		string heroKey = GenerateHeroKey();
		string strSaved = PlayerPrefs.GetString(heroKey);

		if ( string.IsNullOrEmpty(strSaved) )
		{
			return null;
		}
		else
		{
			AutoOptionSave readData = new AutoOptionSave();
			if (readData.Parse(strSaved))
				return readData;
			else
				return null;
		}
	}

	/// <summary>
	/// Flags are applied before the order; SetSkillOrder fails quietly if the saved list length
	/// differs from the current source count.
	/// </summary>
	public void ApplyAutoOption(AutoOptionSave optionData)
	{
		if ( optionData == null )
			return;

		HeroAuto = optionData.isHeroAuto;
		MasterAuto = optionData.isMasterAuto;
		CURRENT_PLAYER.SetSkillOrder(optionData.Master_index);
	}

	/// <summary>
	/// Without saved data both flags are applied as off, and the empty index list leaves the
	/// existing order in place unless the source list is empty.
	/// </summary>
	public void Load_Apply_Option()
	{
		AutoOptionSave option = LoadAutoOption();
		if ( option == null)
		{
			option = new AutoOptionSave();
			option.isHeroAuto = false;
			option.isMasterAuto = false;
		}

		ApplyAutoOption(option);

		if ( BaseManager<UIManager>.Instance.GAME_GUI != null )
			BaseManager<UIManager>.Instance.GAME_GUI.RefreshAutoMode();
	}

	private List<AutoSkillUser> m_other = new List<AutoSkillUser>();
	public List<AutoSkillUser> OTHER_USERS
	{
		get
		{
			if ( m_other == null )
				m_other = new List<AutoSkillUser>();

			return m_other;
		}
	}

    public override void Init()
    {
        CURRENT_PLAYER.Init();
        OTHER_USERS.Clear();

		StartCoroutine( DelayAutoSkill() );
    }

	private bool m_ismanual = false;
	public bool IsManual
	{
		get { return m_ismanual; }
		set { m_ismanual = value; }
	}

	public void Update()
	{
	}

	public bool IsUsingAuto()
	{
		return HeroAuto || MasterAuto;
	}

	/// <summary>
	/// Resumes once per frame; while IsManual is true, no user is updated.
	/// </summary>
	private IEnumerator DelayAutoSkill()
	{
		while ( true )
		{
			if ( m_ismanual == false )
			{
				CURRENT_PLAYER.Update();
				// 아직 OTHER_USERS는 구현 단계에서 사용 안 함.
				for ( int i = 0; i < OTHER_USERS.Count; ++i )
				{
					OTHER_USERS[i].Update();
				}
			}

			yield return null;
		}
	}
}
