/*
 * Sets up a test battle between two corps teams. Start requests a long list of manager singletons,
 * waits until ManagerManager reports that loading has ended, and prepares a stage. It then
 * launches SpawnCharacter once for the self side and once for the enemy side. For each side,
 * SpawnCharacter adds character records to the self user, attaches items and skills from the
 * inspector arrays, and creates each character through HaObjectManager. It polls until each object
 * exists and registers it in a swap group named after the corps type. Both spawn coroutines run
 * side by side, interleave at every yield, and write into the same user's character and skill
 * data.
 */
using UnityEngine;
using System.Collections;
using System;

public class CorpsPVPTestTool : MonoBehaviour
{
	/// <summary>
	/// Self side main character prefabs. For each non-null slot, the prefab name finds its
	/// character tree node, and the slot index also selects the matching entry in m_WeaponIndex and
	/// m_HavanaStoneIndex.
	/// </summary>
	[SerializeField]
	private GameObject[]						m_MainCharacter;

	/// <summary>
	/// Self side troop prefabs. Each must carry a HaObject component, whose CharacterTemplateID
	/// picks the tree node. The array slot becomes the slot passed to SetSubCharacter.
	/// </summary>
	[SerializeField]
	private GameObject[]						m_SubCharacter;

	/// <summary>
	/// Item indexes passed to ItemManager.CreateItem and matched to m_MainCharacter by position. If
	/// the array is null or shorter, later main characters get no weapon item. Example: three main
	/// characters and two entries equip only the first two.
	/// </summary>
	[SerializeField]
	private int[]								m_WeaponIndex;

	/// <summary>
	/// Matched to m_MainCharacter by position, the same way as m_WeaponIndex, and attached as a
	/// second part item.
	/// </summary>
	[SerializeField]
	private int[]								m_HavanaStoneIndex;

	/// <summary>
	/// The whole array is added to every self main character. It is not one entry per slot.
	/// </summary>
	[SerializeField]
	private int[]								m_MainCharacterSkillIndex;

	/// <summary>
	/// Enemy counterparts of the self arrays. The CORPS_PVP_ENEMY branch of SpawnCharacter reads
	/// them in the same way.
	/// </summary>
	[SerializeField]
	private GameObject[]						m_EnemyMainCharacter;

	[SerializeField]
	private GameObject[]						m_EnemySubCharacter;

	/// <summary>
	/// Optional enemy tower prefab. When set, it is built with the troop values and handed to
	/// SetDefenceTower at slot 0. The self branch builds no tower.
	/// </summary>
	[SerializeField]
	private GameObject							m_EnemyTowerCharacter;

	[SerializeField]
	private int[]								m_EnemyWeaponIndex;

	[SerializeField]
	private int[]								m_EnemyHavanaStoneIndex;

	[SerializeField]
	private int[]								m_EnemyMainCharacterSkillIndex;

	/// <summary>
	/// Level for every main character record on both sides. Reinforce and rank are fixed at 0 and 1
	/// for main characters.
	/// </summary>
	[SerializeField]
	private int									m_CharacterLevel = 1;

	/// <summary>
	/// Together with m_nTroopReinforce and m_nTroopRank, this is used for sub character records and
	/// the tower on both sides.
	/// </summary>
	[SerializeField]
	private int									m_TroopLevel = 1;

	[SerializeField]
	private int									m_nTroopReinforce = 1;

	[SerializeField]
	private int									m_nTroopRank = 1;

	/// <summary>
	/// Optional prefab instantiated at the end of Start, after both spawn coroutines have been
	/// started.
	/// </summary>
	[SerializeField]
	private GameObject							m_SpawnData;




	/// <summary>
	/// Unity runs this Start as a coroutine, so it can yield across frames while loading completes.
	/// </summary>
	IEnumerator Start () 
	{
		StateManager.GameMode		= eGameMode.E_GAME_MODE_TEST;
		// stateInstance is not read again. Only the access to the instance matters here.
		StateManager stateInstance	= BaseManager<StateManager>.Instance;

		// The loading thread is started before the manager accesses below, and the loop after them
		// waits on IsLoadingProcessEnd. As a result, table lookups for stages and characters
		// happen only once loading has ended.
		ManagerManager.StartLoadingThread( 2 );

		// Each line only reads a BaseManager Instance. data is overwritten every time and never
		// read, so the accesses themselves are the point.
		BaseObject data = BaseManager<ItemManager>.Instance; 
		data = BaseManager<GrowTable>.Instance; 
		data = BaseManager<CharTreeManager>.Instance; 
		data = BaseManager<CharacterManager>.Instance; 
		data = BaseManager<ItemPackageManager>.Instance; 
		data = BaseManager<SkillManager>.Instance; 
		data = BaseManager<BoardManager>.Instance; 

		data = BaseManager<SkillEnhanceManager>.Instance; 


		data = BaseManager<FadeManager>.Instance;
		data = BaseManager<UITutorialManager>.Instance;

		data = BaseManager<StringFilteringManager>.Instance; 
		data = BaseManager<AggroManager>.Instance;
		data = BaseManager<ArenaTemplateManager>.Instance; 
		data = BaseManager<BubbleSystemManager>.Instance;
		data = BaseManager<ChallengeManager>.Instance;
		data = BaseManager<CharacterCreateManager>.Instance;
		data = BaseManager<CharacterEnhanceManager>.Instance;
		data = BaseManager<FormulaTableManager>.Instance;
		data = BaseManager<ContentsInfoManager>.Instance;
		data = BaseManager<ContentsTemplateManager>.Instance;
		data = BaseManager<DailyStageManager>.Instance;
		data = BaseManager<HaObjectManager>.Instance;
		data = BaseManager<DestinyDataManager>.Instance;
		data = BaseManager<DestinyTemplateManager>.Instance;
		data = BaseManager<GachaShopManager>.Instance;
		data = BaseManager<GameSetting>.Instance;
		data = BaseManager<HavanaFactorManager>.Instance;
		data = BaseManager<InfiniteDungeonManager>.Instance;
		data = BaseManager<LotteryTemplateManager>.Instance;
		data = BaseManager<MissionTemplateManager>.Instance;
		data = BaseManager<MonsterTemplates>.Instance;
		data = BaseManager<PostTemplateManager>.Instance;
		data = BaseManager<BuyGrowTableManager>.Instance;
		data = BaseManager<StageTemplateManager>.Instance;
		data = BaseManager<SetItemManager>.Instance;
		data = BaseManager<ShopDataManager>.Instance;
		data = BaseManager<ShopTemplateManager>.Instance;
		data = BaseManager<ShortCutManager>.Instance;
		data = BaseManager<SkillTreeTemplateManager>.Instance;
		data = BaseManager<FormationManager>.Instance;
		data = BaseManager<StageSettingManager>.Instance;
		data = BaseManager<StringTable>.Instance;
		data = BaseManager<ConditionManager>.Instance;


		data = BaseManager<WorldBossManager>.Instance;


		data = BaseManager<LevelupTable>.Instance;		
		data = BaseManager<GuideMissionDataManager>.Instance; 
		data = BaseManager<UiInfoManager>.Instance; 

		// Polls once per frame. If loading never ends, the coroutine stays here and neither side
		// is spawned.
		while( !	ManagerManager.IsLoadingProcessEnd() )
		{
			yield return new WaitForEndOfFrame();
		}
		BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL = true;

		// Fixed arguments select the stage. When no stage is found, stage setup is skipped but
		// both sides are still spawned.
		StageBaseTemplateData stageTemplate = BaseManager<StageTemplateManager>.Instance.GetStage( 400, 1, 1 );  
		if( stageTemplate != null )
		{
			// The chosen stage and its setting data go into the user's PlayStageInfo, which also
			// receives the goblin flag below.
			BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate	    = stageTemplate  ;
			BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageSettingData  = BaseManager<StageSettingManager>.Instance.GetSettingData(stageTemplate.STAGE_SETTING_ID) ;

			if( stageTemplate.GOBLIN_PERCENT > 0 )
			{
				// Integer Random.Range excludes the upper bound, so nPercent is 1 to 100. Example:
				// GOBLIN_PERCENT 30 succeeds for rolls 1 to 30, a 30 in 100 chance. A value of 100
				// or more always succeeds.
				int nPercent = UnityEngine.Random.Range( 1 , 101 );
				if( stageTemplate.GOBLIN_PERCENT >= nPercent )
				{
					BaseManager<UserManager>.Instance.PlayStageInfo.m_bSpawnGoblin  = true  ;
				}
			}

			// 보스 이벤트
			if( false == string.IsNullOrEmpty(stageTemplate.BOSS_EVENT) )
			{
				BaseManager<UIManager>.Instance.MakeBossEvent( stageTemplate.BOSS_EVENT );
				// If BOSS_EVENT_LOAD never turns true, this loop never exits and the spawn
				// coroutines below are never started.
				while( BaseManager<UIManager>.Instance.BOSS_EVENT_LOAD == false )
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}

		// StartCoroutine returns at each coroutine's first yield. The two sides therefore build in
		// parallel, and Start continues without waiting for either.
		StartCoroutine( SpawnCharacter( eCorpsPVPType.CORPS_PVP_SELF ) );
		StartCoroutine( SpawnCharacter( eCorpsPVPType.CORPS_PVP_ENEMY ) );



		if( null != m_SpawnData )
		{
			// This may run while characters are still being created, because the spawn coroutines
			// are not awaited.
			Instantiate( m_SpawnData );
		}
		
	}




	void Awake()
	{

	}






	/// <summary>
	/// Builds one side's team. It picks the enemy or self arrays by corpsPVPType and creates one
	/// swap group, then fills it with main characters and sub characters, plus a tower for the
	/// enemy. Finally it starts ApplySwapPrefab on the group.
	/// </summary>
	private IEnumerator SpawnCharacter( eCorpsPVPType corpsPVPType )
	{
		// Assigned once and passed unchanged to every MakeCharacter call in both branches.
		eHavanaTeamType teamType		= eHavanaTeamType.E_TEAM_PLAYER;

		if( corpsPVPType == eCorpsPVPType.CORPS_PVP_ENEMY )
		{
			// ToString("F") yields the enum member name, so the self and enemy groups are keyed by
			// different names, here CORPS_PVP_ENEMY.
			BaseSwapCharacter			swapCharacter = BaseManager<SwapCharacterManager>.Instance.AddSwapCharacter( corpsPVPType.ToString("F") ,
																													 eSwapType.E_SWAP_TYPE_RANDOM );
			for( int i = 0; i < m_EnemyMainCharacter.Length; ++i ) 
			{
				GameObject				mainCharacter		= m_EnemyMainCharacter[i];
		
				// Null slots are skipped but still use up their index i, which keeps weapon and
				// stone entries aligned with the prefab array position.
				if ( mainCharacter == null )
				{
					continue;
				}



				// AddCharacterData 를한다.
				CharTreeNode			charNodeData		= BaseManager<CharTreeManager>.Instance.GetCharTreeNodeByPrefabName( mainCharacter.name );
				// Each record gets a fresh Guid string as its id. The record is then read back by
				// tree node index, not by this id.
				Guid					guid				= Guid.NewGuid();
				BaseManager<UserManager>.Instance.GetSelf().Character_Instance.AddCharacterData( guid.ToString() ,charNodeData.m_nIndex ,m_CharacterLevel , 0 , 1 );


				// AddPartItem 을 한다.	
				CharacterInstanceData	instanceData		= BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData( charNodeData.m_nIndex );
				// Weapon
				if( null != m_EnemyWeaponIndex && m_EnemyWeaponIndex.Length > i )
				{
					int				Itemindex				= m_EnemyWeaponIndex[i];
					// The item is created from the table index and attached to the record before
					// MakeCharacter, so the spawned character is built with it.
					ItemInstanceInfo weaponItem				= BaseManager<ItemManager>.Instance.CreateItem( Itemindex );
					instanceData.AddPartItem( weaponItem );
				}
				// Havana
				if( null != m_EnemyHavanaStoneIndex && m_EnemyHavanaStoneIndex.Length > i )
				{
					int				Itemindex				= m_EnemyHavanaStoneIndex[i];
					ItemInstanceInfo havanaItem				= BaseManager<ItemManager>.Instance.CreateItem( Itemindex );
					instanceData.AddPartItem( havanaItem );
				}
				// 메인 캐릭터 스킬
				if( null != m_EnemyMainCharacterSkillIndex )
				{
					for( int j = 0; j < m_EnemyMainCharacterSkillIndex.Length; ++j )
					{
						// Skills are keyed by the record's UUID, tying them to the record just
						// read back.
						BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.AddSkillTreeData(instanceData.UUID, m_EnemyMainCharacterSkillIndex[j] );
					}
				}
			

				// Created at height 10000 above the origin, with no AI type. The object arrives
				// later through result.m_Data.
				HaObjectResult			result				= BaseManager<HaObjectManager>.Instance.MakeCharacter( instanceData , 
																												   teamType , 
																												   Vector3.up * 10000 ,
																												   Quaternion.identity ,
																												   eAIType.E_AI_TYPE_NONE ,
																												   true );
				// Polls each frame until HaObjectManager fills m_Data. Characters of one side are
				// therefore created strictly one after another.
				while( result.m_Data == null )
				{
					yield return new WaitForEndOfFrame();
				}
				HaObject				haObject			= result.m_Data;
				
				// The GameCharacter is stored as custom data on the HaObject. The as cast gives
				// null if that data is of another type.
				GameCharacter			gameCharacter		= haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT ) as GameCharacter;

				// Registration order follows the prefab array order, minus skipped null slots.
				swapCharacter.AddSwapCharacter( gameCharacter );
			}

			// 서브 캐릭터를 추가한다.
			if( null != m_EnemySubCharacter )
			{
				for( int i = 0; i < m_EnemySubCharacter.Length; ++i )
				{
					if( null == m_EnemySubCharacter[i] )
					{
						continue;
					}

					// Reads the template id from the prefab's own HaObject component.
					HaObject				haObject			= m_EnemySubCharacter[i].GetComponent<HaObject>();
					CharTreeNode			charNodeData		= BaseManager<CharTreeManager>.Instance.GetCharTreeByTemplateID( haObject.CharacterTemplateID );

					Guid					guid				= Guid.NewGuid();
					// Troop records use the troop level, reinforce and rank fields instead of the
					// main character values.
					BaseManager<UserManager>.Instance.GetSelf().Character_Instance.AddCharacterData( guid.ToString() ,charNodeData.m_nIndex ,m_TroopLevel , m_nTroopReinforce , m_nTroopRank );
					CharacterInstanceData	instanceData		= BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData( charNodeData.m_nIndex );


					HaObjectResult			result				= BaseManager<HaObjectManager>.Instance.MakeCharacter( instanceData , 
																													   teamType , 
																													   Vector3.up * 10000 ,
																													   Quaternion.identity ,
																													   eAIType.E_AI_TYPE_NONE ,
																													   true );
					while( result.m_Data == null )
					{
						yield return new WaitForEndOfFrame();
					}
					
					// haObject is reused here. From now on it refers to the spawned instance, not
					// the prefab component read above.
					haObject				= result.m_Data;
					
					GameCharacter			subGameCharacter				= haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT ) as GameCharacter;
					// Slot i is the array position. Example: a null prefab at index 1 means no
					// SetSubCharacter call for slot 1, while slot 2 is still filled.
					swapCharacter.SetSubCharacter( subGameCharacter , i , true );
				}
			}

			// 성채 탑
			if( null != m_EnemyTowerCharacter )
			{
				HaObject                tower                   = m_EnemyTowerCharacter.GetComponent<HaObject>();
				CharTreeNode            charNodeData            = BaseManager<CharTreeManager>.Instance.GetCharTreeByTemplateID( tower.CharacterTemplateID );

				Guid                    guid                    = Guid.NewGuid();
				// The tower record is built with the same troop level, reinforce and rank as the
				// sub characters.
				BaseManager<UserManager>.Instance.GetSelf().Character_Instance.AddCharacterData( guid.ToString() , charNodeData.m_nIndex , m_TroopLevel , m_nTroopReinforce , m_nTroopRank );
				CharacterInstanceData   instanceData            = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData( charNodeData.m_nIndex );

				HaObjectResult          result                  = BaseManager<HaObjectManager>.Instance.MakeCharacter( instanceData , teamType , Vector3.up * 10000 ,Quaternion.identity ,eAIType.E_AI_TYPE_NONE ,true );
				while( result.m_Data == null )
				{
					yield return new WaitForEndOfFrame();
				}

				// tower is reused for the spawned instance in place of the prefab component.
				tower                               = result.m_Data;
				GameCharacter           subGameCharacter                = tower.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT ) as GameCharacter;   
				// The enemy side places its single tower prefab into defence tower slot 0.
				swapCharacter.SetDefenceTower( subGameCharacter ,0);
			}


			if( swapCharacter != null )
			{
				// Started only after every member of this side has been registered. The coroutine
				// runs on this component, not on the swap group.
				StartCoroutine( swapCharacter.ApplySwapPrefab( ) );
			}
		}
		else
		{
			// Mirrors the enemy branch with the self arrays and adds no tower.
			BaseSwapCharacter			swapCharacter = BaseManager<SwapCharacterManager>.Instance.AddSwapCharacter( corpsPVPType.ToString("F") ,
																													 eSwapType.E_SWAP_TYPE_RANDOM );
			for( int i = 0; i < m_MainCharacter.Length; ++i ) 
			{
				GameObject				mainCharacter		= m_MainCharacter[i];
				
				
				if ( mainCharacter == null )
				{
					continue;
				}
				
				
				
				// AddCharacterData 를한다.
				CharTreeNode			charNodeData		= BaseManager<CharTreeManager>.Instance.GetCharTreeNodeByPrefabName( mainCharacter.name );
				Guid					guid				= Guid.NewGuid();
				// Main characters on the self side also use m_CharacterLevel with reinforce 0 and
				// rank 1.
				BaseManager<UserManager>.Instance.GetSelf().Character_Instance.AddCharacterData( guid.ToString() ,charNodeData.m_nIndex , m_CharacterLevel , 0 , 1 );
				
				
				// AddPartItem 을 한다.	
				CharacterInstanceData	instanceData		= BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData( charNodeData.m_nIndex );
				// Weapon
				if( null != m_WeaponIndex && m_WeaponIndex.Length > i )
				{
					int				Itemindex				= m_WeaponIndex[i];
					ItemInstanceInfo weaponItem				= BaseManager<ItemManager>.Instance.CreateItem( Itemindex );
					instanceData.AddPartItem( weaponItem );
				}
				// Havana
				if( null != m_HavanaStoneIndex && m_HavanaStoneIndex.Length > i )
				{
					int				Itemindex				= m_HavanaStoneIndex[i];
					ItemInstanceInfo havanaItem				= BaseManager<ItemManager>.Instance.CreateItem( Itemindex );
					instanceData.AddPartItem( havanaItem );
				}
				// 메인 캐릭터 스킬
				if( null != m_MainCharacterSkillIndex )
				{
					for( int j = 0; j < m_MainCharacterSkillIndex.Length; ++j )
					{
						BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.AddSkillTreeData(instanceData.UUID, m_MainCharacterSkillIndex[j] );
					}
				}
				
				
				HaObjectResult			result				= BaseManager<HaObjectManager>.Instance.MakeCharacter( instanceData , 
				                                                                                                       teamType , 
				                                                                                                       Vector3.up * 10000 ,
				                                                                                                       Quaternion.identity ,
				                                                                                                       eAIType.E_AI_TYPE_NONE ,
				                                                                                                       true );
				// As in the enemy branch, each main character waits for its object before the next
				// one is built.
				while( result.m_Data == null )
				{
					yield return new WaitForEndOfFrame();
				}
				HaObject				haObject			= result.m_Data;
				
				GameCharacter			gameCharacter		= haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT ) as GameCharacter;
				
				swapCharacter.AddSwapCharacter( gameCharacter );
			}

			// 서브 캐릭터를 추가한다.
			if( null != m_SubCharacter )
			{
				for( int i = 0; i < m_SubCharacter.Length; ++i )
				{
					if( null == m_SubCharacter[i] )
					{
						continue;
					}

					HaObject				haObject			= m_SubCharacter[i].GetComponent<HaObject>();
					CharTreeNode			charNodeData		= BaseManager<CharTreeManager>.Instance.GetCharTreeByTemplateID( haObject.CharacterTemplateID );

					Guid					guid				= Guid.NewGuid();
					BaseManager<UserManager>.Instance.GetSelf().Character_Instance.AddCharacterData( guid.ToString() ,charNodeData.m_nIndex , m_TroopLevel , m_nTroopReinforce , m_nTroopRank );
					CharacterInstanceData	instanceData		= BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData( charNodeData.m_nIndex );


					HaObjectResult			result				= BaseManager<HaObjectManager>.Instance.MakeCharacter( instanceData , 
					                                                                                                       teamType , 
					                                                                                                       Vector3.up * 10000 ,
					                                                                                                       Quaternion.identity ,
					                                                                                                       eAIType.E_AI_TYPE_NONE ,
					                                                                                                       true );
					while( result.m_Data == null )
					{
						yield return new WaitForEndOfFrame();
					}
					
					haObject				= result.m_Data;
					
					GameCharacter			subGameCharacter				= haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT ) as GameCharacter;
					// Sub slots follow array positions here too, so null entries leave their slot
					// without a call.
					swapCharacter.SetSubCharacter( subGameCharacter , i , true );
				}
			}


			if( swapCharacter != null )
			{
				// Started after all self members are registered and runs independently of the
				// enemy side's coroutine.
				StartCoroutine( swapCharacter.ApplySwapPrefab( ) );
			}
		}

	}

}
