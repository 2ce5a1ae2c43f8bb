/*
 * Popup that picks the main hero of the PVP defence camp from three characters with tree indexes
 * 1, 101 and 201. Init reads the camp's selected main character and loads the three characters
 * into grid slots in that order. It gives each slot a level limit taken from a stage's open
 * condition and highlights the current choice. The click handlers move the highlight and the
 * stored tree index. OK writes the chosen character's UUID into the camp, refreshes the parent
 * deck screen and destroys the popup.
 */
using System.Collections.Generic;
using UnityEngine;


public class Popup_PVP_Defence_Decksetting_HeroSelect_EventHandler : CacheObject
{
	[SerializeField] private UIGrid m_Grid;
	[SerializeField] private Popup_PVP_Defence_Decksetting_HeroSelect_Grid_EventHandler[] m_GridEventHandler;

	private PVP_Defence_DeckSetting_EventHandler m_Parent;

	public PVP_Defence_DeckSetting_EventHandler ParentHandler { get { return m_Parent; } set { m_Parent = value;} }

	private eCharacterCreateSelectType m_selectType;

	private int m_SelectedMainCharacterIndex;
	public int SelectedMainCharacterTreeIndex { get { return m_SelectedMainCharacterIndex; } set { m_SelectedMainCharacterIndex = value; } }

	private CampDataInfo m_ArenaDefenceCampInfoData = null;
	private CharacterInstanceData SelectedMaincharacter;

	private Dictionary< eCharacterCreateSelectType, Popup_PVP_Defence_Decksetting_HeroSelect_Grid_EventHandler >	m_dicMainCharacter = new Dictionary<eCharacterCreateSelectType, Popup_PVP_Defence_Decksetting_HeroSelect_Grid_EventHandler>();
	/// <summary>
	/// Slots 0, 1 and 2 hold tree indexes 1, 101 and 201. Slot i is stored in the dictionary under
	/// (eCharacterCreateSelectType)(i + 1).
	/// </summary>
	private CharacterInstanceData[] m_arrMainCharacterInstanceData = new CharacterInstanceData[3];

	public void Init( CampDataInfo _campInfoData )
	{
		// A null argument reuses the camp from an earlier Init. If there is neither, nothing is
		// shown.
		if( null != _campInfoData )
		{
			m_ArenaDefenceCampInfoData = _campInfoData;
		}

		if( null == m_ArenaDefenceCampInfoData )
		{
			return;
		}

		for( int i = 0; i < m_GridEventHandler.Length; ++i )
		{
			if( null == m_GridEventHandler[i] )
			{
				continue;
			}

			// All slots are hidden first; only slots with a loaded character are shown again
			// below.
			m_GridEventHandler[i].SelfObject.SetActive(false);
		}

		string strMainUUID = m_ArenaDefenceCampInfoData.GetSelectedMainCharacter();
		// Without a selected main character, every slot stays hidden and nothing is highlighted.
		if( string.IsNullOrEmpty(strMainUUID) )
		{
			return;
		}

		SelectedMaincharacter = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData( strMainUUID );
		if( null == SelectedMaincharacter )
		{
			return;
		}

		m_arrMainCharacterInstanceData[0] = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData( 1 );
		m_arrMainCharacterInstanceData[1] = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData( 101 );
		m_arrMainCharacterInstanceData[2] = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData( 201 );

		m_SelectedMainCharacterIndex = SelectedMaincharacter.TreeIndex;

		// Any other tree index leaves m_selectType at its previous value.
		switch( m_SelectedMainCharacterIndex )
		{
		case 1:
			m_selectType = eCharacterCreateSelectType.KEI;
			break;
		case 101:
			m_selectType = eCharacterCreateSelectType.IRENE;
			break;
		case 201:
			m_selectType = eCharacterCreateSelectType.LEAH;
			break;
		}

		// The level limit comes from stage (400, 1, 1): its first open condition is parsed and
		// resolved to a value. If that stage is missing, the limit stays 0.
		StageBaseTemplateData pCurrentStageForCondition	= BaseManager<StageTemplateManager>.Instance.GetStage(400, 1, 1);
		int nCondition = 0;
		if( null != pCurrentStageForCondition )
		{
			nCondition		= BaseManager<ConditionManager>.Instance.GetConditionValue( HavanaGlobal.GetInteger( pCurrentStageForCondition.OPEN_CONDITION[ 0 ] ) );
		}

		for( int i = 0; i < m_arrMainCharacterInstanceData.Length; ++i )
		{
			// Indexing both arrays by i means m_GridEventHandler needs at least three entries.
			if( null != m_arrMainCharacterInstanceData[i] && null != m_GridEventHandler[i] )
			{
				// 레벨제한..
				m_GridEventHandler[i].ConditionLevel = nCondition;
				
				m_GridEventHandler[i].Init( m_arrMainCharacterInstanceData[i] );

				m_GridEventHandler[i].SelfObject.SetActive(true);

				// The indexer replaces an existing key, so a second Init on the same object
				// sets a slot again without throwing.
				m_dicMainCharacter[ (eCharacterCreateSelectType)(i+1) ] = m_GridEventHandler[i];
			}
		}


		_CheckSelectedEffect( m_selectType );

		if( null != m_Grid )
		{
			m_Grid.Reposition();
		}

		_Refresh();
	}

	private void _CheckSelectedEffect( eCharacterCreateSelectType selectType )
	{
		foreach( KeyValuePair< eCharacterCreateSelectType, Popup_PVP_Defence_Decksetting_HeroSelect_Grid_EventHandler> dic in m_dicMainCharacter )
		{
			if( dic.Key == selectType )
			{
				if( null != dic.Value )
					dic.Value._SelectedEffect( true );
			}
			else
			{
				if( null != dic.Value )
					dic.Value._SelectedEffect( false );
			}
		}
	}

	void _Refresh()
	{
		
	}

	public void OnClickKei()
	{
		m_selectType = eCharacterCreateSelectType.KEI;
		// Stores the tree index that OnClickOKButton reads, using the same mapping as Init.
		m_SelectedMainCharacterIndex	= 1;
		_CheckSelectedEffect( m_selectType );
	}

	public void OnClickIrene()
	{
		m_selectType = eCharacterCreateSelectType.IRENE;
		m_SelectedMainCharacterIndex	= 101;
		_CheckSelectedEffect( m_selectType );
	}

	public void OnClickLeah()
	{
		m_selectType = eCharacterCreateSelectType.LEAH;
		m_SelectedMainCharacterIndex	= 201;
		_CheckSelectedEffect( m_selectType );
	}

	public void OnClickOKButton()
	{
		// The hero is looked up again by tree index and its UUID is read directly, so that
		// character must exist for the user.
		CharacterInstanceData _mainCharacter = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData( m_SelectedMainCharacterIndex );

		if( null != m_ArenaDefenceCampInfoData )
		{
			m_ArenaDefenceCampInfoData.ChangeMainCharacter( _mainCharacter.UUID );
		}

		if( null != ParentHandler )
		{
			ParentHandler.HeroSettingRefresh();
		}

		// The parent has already been refreshed, so destroying the popup object is the last step.
		Destroy( this.SelfObject );
	}
}
