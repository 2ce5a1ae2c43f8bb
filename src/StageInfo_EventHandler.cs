/*
 * Fills the stage information panel from a StageBaseTemplateData: stage name, recommended attack
 * and defense, boss icon, name and skills, drop icons, enabled difficulty buttons and goblin spawn
 * stats. UpdateStageInfo runs these steps in order and returns at the first missing UI reference,
 * so a missing widget also skips every later section. Each helper hides its node array before
 * filling it from table data, so nodes left over from a previous stage do not stay visible.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class StageInfo_EventHandler : MonoBehaviour
{
	// serialize fields - start

	[SerializeField] private UILabel			m_labelStageName;
	[SerializeField] private UISprite			m_spriteStageImage;
	[SerializeField] private UISprite			m_spriteBossIcon;
	[SerializeField] private UILabel			m_labelBossName;
	[SerializeField] private BossSkillNode_EventHandler[]
												m_arrayBossSkillNodes;
	[SerializeField] private UILabel			m_labelRecommend_Attack;
	[SerializeField] private UILabel			m_labelRecommend_Defense;
	[SerializeField] private UISprite[]			m_arraySoulStoneDrops;
	[SerializeField] private UILabel			m_labelStageDropHighestRank;
	[SerializeField] private UILabel			m_labelStageDropItemSubType;
	[SerializeField] private UISprite			m_spriteStageDropItemTypeIcon_1;
	[SerializeField] private UISprite			m_spriteStageDropItemTypeIcon_2;
	[SerializeField] private UIButton[]			m_arrayDifficultyButtons;

	// on description section
	[SerializeField] private UILabel			m_labelGoblinPercentage_Data;
	[SerializeField] private UILabel			m_labelGoblinMaxCountData;



	private enum eStageRewardDataType
	{
		ICON_1 = 0,
		ICON_2 = 1,
		STR_DESC = 2,
	}


	// serialize fields - end


	// member variables
	private DetailMapGrid_EventHandler			m_OwnerEvent;


	// public interfaces - start

	// creation event handler setting - DetailMapGrid_EventHandler
	public DetailMapGrid_EventHandler				OWNER_EVENT	{ set { m_OwnerEvent = value; } }
	

	/// <summary>
	/// Sections fill only in order; for example, a missing recommended-defense label also leaves
	/// the boss, drops, difficulty and goblin sections untouched.
	/// </summary>
	public void				UpdateStageInfo( StageBaseTemplateData stageBaseTemplateData )
	{
		// 1. 스테이지 이름 변경
		if( m_labelStageName == null )
			return;
		string episodeName = stageBaseTemplateData.EPISODE_NAME;
		m_labelStageName.text = BaseManager<StringTable>.Instance.GetString(episodeName);

		// 2. 추천 스펙
		if( m_labelRecommend_Attack == null )
			return;
		int nRecommendAttack = stageBaseTemplateData.RECOMMEND_DAMAGE;
		m_labelRecommend_Attack.text = nRecommendAttack.ToString();
		
		if( m_labelRecommend_Defense == null )
			return;
		int nRecommendDefense = stageBaseTemplateData.RECOMMEND_DEFENSE;
		m_labelRecommend_Defense.text = nRecommendDefense.ToString();


		// 3. 스테이지 이미지 변경
		if( m_spriteStageImage == null )
			return;

		// 4. 보스 소개 = 스이지 별로 마지막에 등장하는 보스
		if( m_spriteBossIcon == null )
			return;

		// The boss section needs exactly one boss template ID; a null list or one with any other
		// count ends the update here.
		List<int> stageDataBossMonsterTIDList = null; // 스테이지 별 보스 몬스터 목록
		if (stageDataBossMonsterTIDList == null)
			return;
		if (stageDataBossMonsterTIDList.Count != 1)
			return;

		// 4-1. 보스 캐릭터
		m_spriteBossIcon.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(
				BaseManager<CharacterManager>.Instance.GetTemplate(
					stageDataBossMonsterTIDList[0]),
				eCharacterInfoDataType.ICON);


		// 4-2. 보스 이름
		if( m_labelBossName == null )
			return;
		string strText = BaseManager<CharacterManager>.Instance.GetCharacterInfo(
					BaseManager<CharacterManager>.Instance.GetTemplate(
						stageDataBossMonsterTIDList[0]),
					eCharacterInfoDataType.NAME);
		m_labelBossName.text = BaseManager<StringTable>.Instance.GetString(strText);

		// 4-3. 보스 패시브 (4bosskillinfoval, 5bosskillinfoval, 5_2bosskillinfoval 에서 숫자테이블 데이터 관련된 부분만 넣어주면 됨)
		int nMonsterTID = stageDataBossMonsterTIDList[0];
		UpdateBossSkillNodes(nMonsterTID);

		// 4-4. 드랍 보석
		UpdateSoulStoneDrops(stageBaseTemplateData);

		// 6. 난이도
		UpdateDifficultyButtons(stageBaseTemplateData);

		// 7. 던전 설명
		UpdateGoblinInfo(stageBaseTemplateData);

	}

	/// <summary>
	/// Shows the goblin spawn percent and "current / max". The current value comes from the
	/// player's saved stage info for the selected tree index and falls back to the template maximum
	/// when none exists, giving for example "5 / 5".
	/// </summary>
	private void				UpdateGoblinInfo( StageBaseTemplateData stageBaseTemplateData)
	{
		if( m_labelGoblinPercentage_Data == null )
			return;
		if( m_labelGoblinMaxCountData == null )
			return;
		int goblinPercent = stageBaseTemplateData.GOBLIN_PERCENT;
		m_labelGoblinPercentage_Data.text = goblinPercent.ToString() + "%";

		int intMaxGoblinCount = stageBaseTemplateData.GOBLIN_MAX;
		StageInfoData stgData = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetStageInfo( 
			stageBaseTemplateData, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);

		int currentIntMaxGoblinCount = intMaxGoblinCount;
		if( stgData != null )
		{
			currentIntMaxGoblinCount = stgData.GOBLIN_SPAWN_COUNT;
		}

		m_labelGoblinMaxCountData.text = currentIntMaxGoblinCount.ToString() + " / " + intMaxGoblinCount.ToString();

	}

	/// <summary>
	/// Skills are looked up by the monster TID as a string and stored as strings, so each is
	/// converted with Convert.ToInt32, which throws on non-numeric text.
	/// </summary>
	private void				UpdateBossSkillNodes( int nMonsterTID )
	{
		if( m_arrayBossSkillNodes == null )
			return;

		CharacterSkillData charSkillData = BaseManager<CharacterManager>.Instance.GetCharacterSkillList(nMonsterTID.ToString());		
		if( charSkillData == null )
			return;
		
		List<string> strListBossSkill = charSkillData.GetListString( eCharacterSkillProperty.SKILL ); // 몬스터의 스킬 목록을 가져옴

		if( strListBossSkill == null )
			return;

		// DESC: node clear
		for(int i = 0; i < m_arrayBossSkillNodes.Length; ++ i)
		{
			if( m_arrayBossSkillNodes[i] == null )
				return;
			m_arrayBossSkillNodes[i].gameObject.SetActive(false);
		}

		// DESC: node initialize
		for( int i = 0; i < strListBossSkill.Count; ++ i )
		{
			int nBossSkillID  = System.Convert.ToInt32( strListBossSkill[i] );
			if( i >= m_arrayBossSkillNodes.Length )
				break;
			if( m_arrayBossSkillNodes[i] == null )
				break;

			m_arrayBossSkillNodes[i].gameObject.SetActive( true );
			m_arrayBossSkillNodes[i].UpdateBossSkillNode( nBossSkillID );
		}
		
	}

	/// <summary>
	/// Drop icons come from the item package named by GOBLIN_REWARD_ID. A null package entry leaves
	/// its node hidden but still uses up that index, and entries past the end of the sprite array
	/// are dropped.
	/// </summary>
	private void				UpdateSoulStoneDrops( StageBaseTemplateData stageBaseTemplateData )
	{
		if( m_arraySoulStoneDrops == null )
			return;

		// 공통적인 아이템 드랍 목록
		string packageID = stageBaseTemplateData.GOBLIN_REWARD_ID;
		List< ItemPackageInfo > packageItemDataList = BaseManager< ItemPackageManager >.Instance.GetPackageItemList( 
			packageID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
		
		if( packageItemDataList == null )
			return;
		
		// node clear
		for( int i = 0; i < m_arraySoulStoneDrops.Length; ++ i )
		{
			m_arraySoulStoneDrops[i].gameObject.SetActive( false );
		}
		for( int j = 0; j < packageItemDataList.Count; ++ j) // 스테이지 별 드랍되는 아이템 갯수
		{
			if( j >= m_arraySoulStoneDrops.Length ) // 입력하려는 인덱스가 불러온 배열의 갯수보다 크면
				return;

			// if null skip
			if( packageItemDataList[j] == null )
				continue;
			
			int nItemTID = packageItemDataList[j].DATA_ID_INT;
			
			BaseItemTemplate itemTemplate = BaseManager< ItemManager >.Instance.GetItemTemplate(
				nItemTID );

			string strSpriteName = BaseManager< ItemManager >.Instance.GetItemInfo(
				itemTemplate, eItemInfoDataType.ICON );
			
			// DESC: node initialization
			m_arraySoulStoneDrops[j].gameObject.SetActive( true );
			m_arraySoulStoneDrops[j].spriteName = strSpriteName;
		}
	}

	/// <summary>
	/// Needs at least three buttons because indices 0 to 2 are written. All start disabled; then
	/// the first open condition, in list order, that passes and is 1000, 1051 or 1115 enables
	/// button 0, 1 or 2 respectively. Passing conditions with other IDs are skipped, so at most one
	/// button is enabled per call.
	/// </summary>
	private void				UpdateDifficultyButtons( StageBaseTemplateData stageBaseTemplateData )
	{
		if( m_arrayDifficultyButtons == null )	return;
		if( m_arrayDifficultyButtons.Length < 3 ) return;

		// one time set disable
		for(int i = 0; i < m_arrayDifficultyButtons.Length; ++ i)
		{
			if( m_arrayDifficultyButtons[i] == null )	continue;
			m_arrayDifficultyButtons[i].isEnabled = false;
		}

		List<string> stageDataOpenConditionStringList = stageBaseTemplateData.OPEN_CONDITION;
		foreach( string stageDataOpenCondition in stageDataOpenConditionStringList )
		{
			int nConditionTID = System.Convert.ToInt32( stageDataOpenCondition );
			
			// 난이도 버튼을 보여줄 지 체크
			if( BaseManager< ConditionManager >.Instance.CheckCondition( nConditionTID ) == true )
			{
				if( nConditionTID == 1000 )
				{
					m_arrayDifficultyButtons[0].isEnabled = true;
					break;
				}
				else if( nConditionTID == 1051 )
				{
					m_arrayDifficultyButtons[1].isEnabled = true;
					break;
				}
				else if( nConditionTID == 1115 )
				{
					m_arrayDifficultyButtons[2].isEnabled = true;
					break;
				}
			}
		}
	}
 
	public void				UpdateItemInfoSection( eItemSubTypeData subType, int nHighestRank)
	{
		if( m_labelStageDropHighestRank == null )
			return;

		// 3. 별급이 가장 높은 장비아이템에 해당하는 별등급

		// 4. 장비아이템에 해당하는 설명
		if( m_labelStageDropItemSubType == null )
			return;

		if( m_spriteStageDropItemTypeIcon_1 == null )
			return;
		if( m_spriteStageDropItemTypeIcon_2 == null )
			return;
	}

	public void			OnClick_NextPage()
	{
		if( m_OwnerEvent == null )
			return;
	}
	
	// public interfaces - end
}
