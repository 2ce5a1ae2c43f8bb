/*
 * Draws one master entry in the world boss deck setting grid. Refresh picks a gray or colored icon
 * atlas depending on whether the character's stored HP state today is zero. It then builds the
 * background, type and portrait sprite names from the character's property, soldier type and rank,
 * and sets the level and star display. RefreshTodayState separately draws the HP bar and label
 * from a percentage.
 */
using UnityEngine;

public class WorldBoss_DeckSetting_MasterGridItem_EventHandler : DeckSetting_MasterGridItem_EventHandler
{
	[Header("[WorldBoss_GridItem]")]
    [SerializeField] private UISprite   m_HPBar_Sprite = null;
    [SerializeField] private UILabel    m_HP_Label     = null;
    
   	[SerializeField] private UIAtlas    m_Colored_Atlas     = null;
   	[SerializeField] private UIAtlas    m_GrayScale_Atlas   = null;

	public override void Refresh()
	{
   		// Nothing is drawn without instance data.
   		if ( m_CharacterInstanceData == null ) 
		{
			return;
		}
		
		// 그레이 스케일 Atales 쓰자
		if ( CheckDieToday( m_CharacterInstanceData.TreeIndex ) )
		{
    		if ( m_MasterIcon != null && m_GrayScale_Atlas != null )
    		{
        		m_MasterIcon.atlas = m_GrayScale_Atlas;
    		}
		}
		// 원래 Atlas 쓰자
		else
		{
    		if ( m_MasterIcon != null && m_Colored_Atlas != null )
    		{
        		m_MasterIcon.atlas = m_Colored_Atlas;
    		}
		}

  		m_Masterinfo.m_CharacterInstanceData = m_CharacterInstanceData; 
  		m_Masterinfo.m_CharacterTemplateData = m_CharacterTemplateData; 

		var nProperty     = (eCharacterProperty)(m_CharacterTemplateData.GetInteger( eCharacterTemplateDataType.PROPERTY ));
		var nTypeSoldier  = (eCharacterSoldier)(m_CharacterTemplateData.GetInteger( eCharacterTemplateDataType.TYPE_SOLDIER ));
		var propertyInfo  = BaseManager<CharacterManager>.Instance.GetPropertyInfo( nProperty.ToString() );
		var soldierInfo   = BaseManager<CharacterManager>.Instance.GetSoldierInfo( nTypeSoldier.ToString() );

		// A missing property or soldier info returns here, so the sprites, level label, star
		// display and SetSelect below are all skipped.
		if( propertyInfo == null || soldierInfo == null ) 
			return;
		
		string szGridBG  = propertyInfo.GetString( eCharacterPropertyInfo.GRID_IMAGE );
		string szIcon2   = propertyInfo.GetString( eCharacterPropertyInfo.ICON_2 );
		string szIcon1   = soldierInfo.GetString( eCharacterSoldierInfo.ICON_1 );
		string szPIcon1  = ( (eCharacterRarity)(m_CharacterTemplateData.GetInteger( eCharacterTemplateDataType.RARITY)) ).ToString();
		
		string str       = string.Empty;
		// The background sprite name is the property's grid image, then the Star string, then the
		// rank number.
		str = StringUtils.Append( szGridBG, StringTable.Star, m_CharacterInstanceData.Rank.ToString() );	
		if( m_BackGround != null ) m_BackGround.spriteName = str;
		
		// The type icon name joins the soldier icon and the property icon.
		string str2 = StringUtils.Append( szIcon1, szIcon2 );
		if( m_TypeIcon != null ) m_TypeIcon.spriteName = str2;
		
		string spriteName = string.Empty;
		// Ranks below 4 use ICON and ranks of 4 and up use ICON2, so rank 3 gives ICON and rank 5
		// gives ICON2.
		if( m_CharacterInstanceData.Rank < 4 )
		{
			spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo( m_CharacterTemplateData, eCharacterInfoDataType.ICON );
		}
		else
		{
			spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo( m_CharacterTemplateData, eCharacterInfoDataType.ICON2 );
		}
		if( m_MasterIcon != null ) m_MasterIcon.spriteName = spriteName;

		if ( m_LevelLabel != null )
		{
			if( m_CharacterInstanceData.IsMaxLvl() )
			{
				m_LevelLabel.text = "MAX";
			}
			else
			{
	  			m_LevelLabel.text = m_CharacterInstanceData.LEVEL.ToString();
			}
		}
		
		// Both star objects are hidden before SetCharacterStarRank draws the rank and awakening
		// display into the grid.
		if ( m_starBack != null )
		{
		    m_starBack.gameObject.SetActive( false );
		}
		
		if ( m_starGrade != null )
		{
		    m_starGrade.gameObject.SetActive( false );
		}

		int nCharRank          = m_CharacterInstanceData.Rank;
		int nCharAwakeningRank = m_CharacterInstanceData.AwakeningRank;
		
		// 캐릭터 각성 표시
		if( m_Grid != null )
		{
			BaseManager<UIManager>.Instance.SetCharacterStarRank( nCharRank, nCharAwakeningRank, m_Grid, m_RankIcon, true );
		}
   		
		SetSelect( true );
   	}

	/// <summary>
	/// 캐릭터가 오늘 체력이 0인지 판단
	/// </summary>
	/// <returns>The character die.</returns>
	/// <param name="nTreeIndex">캐릭터의 treeIndex.</param>
	private bool CheckDieToday( int nTreeIndex )
	{
    	// A tree index absent from the HP state map counts as alive. Only a stored value of
    	// exactly 0 counts as dead.
    	if ( BaseManager<WorldBossManager>.Instance.WorldBossTotalSubCharacterHPState.ContainsKey( nTreeIndex ) &&
    	     BaseManager<WorldBossManager>.Instance.WorldBossTotalSubCharacterHPState[nTreeIndex] == 0 )
		{
    		return true;
		} 

		return false;
	}

	public void RefreshTodayState( float _value )
	{
    	if ( m_HPBar_Sprite != null )
    	{
        	// The value is a percentage, so 45 gives a fill of 0.45.
        	m_HPBar_Sprite.fillAmount = _value * 0.01f;
    	}
    	
    	// 0이면 죽었어요
    	if ( _value == 0f )
    	{
    		if ( m_HP_Label != null )
    		{
        		m_HP_Label.text = "DEAD";
    		}
    	}
    	else
    	{
       		if ( m_HP_Label != null )
    		{
        		// f0 rounds to a whole percent, so 45.6 shows 46%.
        		m_HP_Label.text = string.Format( "{0:f0}%", _value );
    		}
    	}
	}
}
