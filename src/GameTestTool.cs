/*
 * Sets up a single-player test battle. Start optionally begins the battle tutorial, locks the
 * scene's MainCharacterSpawnTrigger, requests the manager singletons and waits for ManagerManager
 * loading to end. It then prepares the stage chosen by the grade, episode and stage fields. Next
 * it builds the player's main and sub characters into one swap group keyed by the login id, loads
 * an optional path, unlocks the trigger and instantiates optional spawn data. Update lets the K
 * key kill all monsters once Start has reached its end.
 */
using UnityEngine;
using System.Collections;
using System;



public class GameTestTool : MonoBehaviour
{

	/// <summary>
	/// When true, the battle tutorial is started before the spawn trigger lock and manager loading
	/// in Start.
	/// </summary>
	[SerializeField]
	private	bool								m_bTutorial;
	[SerializeField]
	private GameObject[]						m_MainCharacter;

	[SerializeField]
	private GameObject[]						m_SubCharacter;
	
	[SerializeField]
	private GameObject							m_SpawnData;


	/// <summary>
	/// Optional path object handed to PathManager.LoadPath after the swap group's coroutine is
	/// started.
	/// </summary>
	[SerializeField]
	private GameObject							m_Path;
	/// <summary>
	/// Matched to m_MainCharacter by position. A null or shorter array leaves later main characters
	/// without a weapon item.
	/// </summary>
	[SerializeField]
	private int[]								m_WeaponIndex;
	
	[SerializeField]
	private int[]								m_HavanaStoneIndex;
	
	/// <summary>
	/// The whole array is added to every main character.
	/// </summary>
	[SerializeField]
	private int[]								m_MainCharacterSkillIndex;


	[SerializeField]
	private int									m_CharacterLevel = 1;
	
	[SerializeField]
	private int									m_TroopLevel = 1;

	/// <summary>
	/// Reinforce value for every sub character record.
	/// </summary>
	[SerializeField]
	private int									m_nTroopReinforce = 10;

	[SerializeField]
	private int									m_nTroopRank = 1;

	/// <summary>
	/// Together with m_nEpisode and m_nStage, this selects the stage through GetStage. If no stage
	/// matches, stage setup is skipped and characters still spawn.
	/// </summary>
	[SerializeField]
	private int 								m_nGrade		  = 1; 

	[SerializeField]
	private int 								m_nEpisode	 	  = 1; 
	
	[SerializeField]
	private int 								m_nStage		  = 1; 




	/// <summary>
	/// Stays false until the last line of Start, so K has no effect during loading and spawning.
	/// </summary>
	bool bcheat ;
	void Update()
	{
		// GetKeyDown is true only on the frame the key goes down, so each press calls
		// KillAllMonsters once.
		if ( bcheat && Input.GetKeyDown( KeyCode.K)  )
		{
			BaseManager<HaObjectManager>.Instance.KillAllMonsters() ;
		}
	}



	IEnumerator Start ()
	{
	
		if( true == m_bTutorial )
		{
			BaseManager<BattleTutorialManager>.Instance.StartBattleTutorial() ;			
		}

		StateManager stateInstance				  = BaseManager<StateManager>.Instance;

		// FindObjectOfType returns null if no such object exists, and then locking and unlocking
		// are both skipped. The lock is held until the characters have been built.
		MainCharacterSpawnTrigger spawnTrigger	  = FindObjectOfType<MainCharacterSpawnTrigger>();
		if( spawnTrigger != null )
		{
			spawnTrigger.LOCK = true;
		}
	
		// The loading thread starts before the manager accesses below, and the loop after them
		// waits until loading ends.
		ManagerManager.StartLoadingThread( 2 );
	
		// Each line only reads an Instance. data is overwritten and never read, so the access
		// itself is the point.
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
	
		// Polls once per frame. If loading never ends, the trigger stays locked and nothing is
		// spawned.
		while( !	ManagerManager.IsLoadingProcessEnd() )
		{
			yield return new WaitForEndOfFrame();
		}


		BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL = true;
		StageBaseTemplateData stageTemplate = BaseManager<StageTemplateManager>.Instance.GetStage( m_nGrade , m_nEpisode, m_nStage ); 
		if( stageTemplate != null )
		{
			BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate	    = stageTemplate  ;
			BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageSettingData  = BaseManager<StageSettingManager>.Instance.GetSettingData(stageTemplate.STAGE_SETTING_ID) ;
			
			if( stageTemplate.GOBLIN_PERCENT > 0 )
			{
				// nPercent is 1 to 100. Example: GOBLIN_PERCENT 30 succeeds on rolls 1 to 30.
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
				// Character creation waits here until the boss event reports loaded.
				while( BaseManager<UIManager>.Instance.BOSS_EVENT_LOAD == false )
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}


		// Stores the scene's current skybox material in UIManager.
		BaseManager<UIManager>.Instance.GameSceneSkyBoxMaterial  = RenderSettings.skybox;


		// Character 생성
		BaseSwapCharacter			swapCharacter = BaseManager<SwapCharacterManager>.Instance.AddSwapCharacter( BaseManager<UserManager>.Instance.SELF_LOGIN_ID ,
																												 eSwapType.E_SWAP_TYPE_RANDOM );
		// Each main character waits for its object before the next is built, so creation is
		// strictly sequential.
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
			BaseManager<UserManager>.Instance.GetSelf().Character_Instance.AddCharacterData( guid.ToString() ,charNodeData.m_nIndex ,m_CharacterLevel , 0 , 1 );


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
																											   eHavanaTeamType.E_TEAM_PLAYER , 
																											   Vector3.up * 10000 ,
																											   Quaternion.identity ,
																											   eAIType.E_AI_TYPE_NONE ,
																											   true );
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

				// Unlike the main character loop, this loop skips a sub prefab whose template id
				// has no tree node.
				if(charNodeData == null) continue;
				Guid					guid				= Guid.NewGuid();
				BaseManager<UserManager>.Instance.GetSelf().Character_Instance.AddCharacterData( guid.ToString() ,charNodeData.m_nIndex ,m_TroopLevel , m_nTroopReinforce , m_nTroopRank );
				CharacterInstanceData	instanceData		= BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData( charNodeData.m_nIndex );


				HaObjectResult			result				= BaseManager<HaObjectManager>.Instance.MakeCharacter( instanceData , 
																												   eHavanaTeamType.E_TEAM_PLAYER , 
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
				// Slot i is the array position, so null or skipped entries leave their slot
				// without a call.
				swapCharacter.SetSubCharacter( subGameCharacter , i , true );
			}
		}



		if( swapCharacter != null )
		{
			// Start does not wait for ApplySwapPrefab. The path load, trigger unlock and spawn
			// data below may run while it is still in progress.
			StartCoroutine( swapCharacter.ApplySwapPrefab( ) );
		}

		if( m_Path != null )
		{
			BaseManager<PathManager>.Instance.LoadPath( m_Path );
		}

		if( spawnTrigger != null )
		{
			// Released only after all characters have been created and registered.
			spawnTrigger.LOCK = false;
		}



		if( null != m_SpawnData )
		{
			Instantiate( m_SpawnData );
		}


		// Enables the K key in Update now that setup is complete.
		bcheat = true ;
	}

}
