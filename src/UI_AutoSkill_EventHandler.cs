/*
 * Auto-skill option popup. It edits a working copy, temp_Option, of the hero and master auto flags
 * and the master skill order, and keeps saved_Option as the last confirmed copy. OnEnable pauses
 * time, loads the stored option, pads it to the current skill count and lays out the master items
 * in that order, after which Refresh fills the hero, Havana and master cells. TrySwap, run from
 * LateUpdate, exchanges the order slots and positions of a drag origin and target once both ready
 * flags are set through the public setters. Confirm pushes temp_Option into AutoSkillManager and
 * saves it, Cancel restores it from saved_Option, and OnDisable restores time.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(DragController))]
public class UI_AutoSkill_EventHandler : BasePopup
{
	public eAutoUIPauseMode PauseType;

	[SerializeField]
	DragController m_DragController;

	[SerializeField]
	GameGUI		m_ParentGUI;

	[SerializeField]
	GameObject m_HeroAutoCheck;
	[SerializeField]
	GameObject m_HeroAutoOn = null;
	[SerializeField]
	GameObject m_HeroAutoOff = null;

	[SerializeField]
	GameObject m_MasterAutoCheck;
	[SerializeField]
	GameObject m_MasterAutoOn = null;
	[SerializeField]
	GameObject m_MasterAutoOff = null;

	// Only 3 Skills Available currently
	[SerializeField]
	UI_AutoSkill_BaseGridItem[] m_HeroSkillGrid; 
	[SerializeField]
	UI_AutoSkill_BaseGridItem m_HavanaSkillGrid;

	[SerializeField]
	UI_AutoSkill_MasterGridItem[] m_MasterSkillGrid;

	/// <summary>
	/// Master item currently under the pointer according to DragController; DragOut clears it
	/// whichever object left.
	/// </summary>
	UI_AutoSkill_MasterGridItem m_OverMasterGrid;

	UI_AutoSkill_MasterGridItem m_DragOrigin;
	UI_AutoSkill_MasterGridItem m_DragTarget;
	private bool m_originReady = false;
	private bool m_targetReady = false;

	private float m_timeScale = 0.0f;

	// When Any D&D occurred,
	// 0 -> 1 -> 2
	// 2 -> 0 -> 1
	[SerializeField]
	List<Transform> m_listTransform = new List<Transform>();

	public List<Transform> ListTransform{ get{ return m_listTransform; } }
	public Vector3 Pos5 = new Vector3(-431.0f, -0.384f, 0.0f);

	/// <summary>
	/// saved_Option is the snapshot Cancel restores from; temp_Option holds unconfirmed edits and
	/// is replaced in OnEnable by the stored option.
	/// </summary>
	AutoOptionSave saved_Option = new AutoOptionSave();
	AutoOptionSave temp_Option = new AutoOptionSave();

	/// <summary>
	/// Records each master item's slot as its origin order and seeds both options with the identity
	/// order, e.g. [0,1,2] for three items.
	/// </summary>
	public void InitData()
	{
		for (int i = 0; i < m_MasterSkillGrid.Length; i++) {
			m_MasterSkillGrid[i].SetOriginOrder(i);

			temp_Option.Master_index.Add(i);
			saved_Option.Master_index.Add(i);
		}
	}

	/// <summary>
	/// Toggles reflect temp_Option, not the live manager. Hero cells take the main character's
	/// skill-tree skills by position; master cells take CURRENT_PLAYER's source skills by position,
	/// because on-screen order comes from where the items were placed.
	/// </summary>
	protected override void Refresh()
	{
		if ( m_HeroAutoCheck != null )
			m_HeroAutoCheck.SetActive (temp_Option.isHeroAuto);

		if ( m_HeroAutoOn != null )
			m_HeroAutoOn.SetActive(temp_Option.isHeroAuto);
		if ( m_HeroAutoOff != null )
			m_HeroAutoOff.SetActive(! temp_Option.isHeroAuto);

		if ( m_MasterAutoCheck != null )
			m_MasterAutoCheck.SetActive (temp_Option.isMasterAuto);

		if ( m_MasterAutoOn != null )
			m_MasterAutoOn.SetActive(temp_Option.isMasterAuto);
		if ( m_MasterAutoOff != null )
			m_MasterAutoOff.SetActive(! temp_Option.isMasterAuto);

		if ( m_HeroSkillGrid != null ) {
			for ( int i = 0; i < m_HeroSkillGrid.Length; i++ )
				m_HeroSkillGrid[i].Init();
		}

		if (m_HavanaSkillGrid != null)
			m_HavanaSkillGrid.Init();


		HaObject go_MainChar = BaseManager< CharacterManager >.Instance.MainCharacter;
		if( go_MainChar != null )
		{
			GameCharacter gameChar =  BaseManager< CharacterManager >.Instance.MainCharacter.OBJECT_DATA;

			for ( int i = 0; i < m_HeroSkillGrid.Length; i++ )
			{
				SkillInstance skillInst = gameChar.GetSkillByIndex(eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE, i);

				// Hero는 항상 3, 4, 5 순으로 순서를 보장한다.
				if ( m_HeroSkillGrid.Length > i && m_HeroSkillGrid[i] != null )
				{
					m_HeroSkillGrid[i].PARENT_HANDLER = this;
					m_HeroSkillGrid[i].SetData(skillInst);
					m_HeroSkillGrid[i].Refresh();
				}
			}

			if ( BaseManager< HavanaFactorManager >.Instance.HAVANA_INSTANCE != null && m_HavanaSkillGrid != null )
			{
				m_HavanaSkillGrid.PARENT_HANDLER = this;
				m_HavanaSkillGrid.SetData( BaseManager<HavanaFactorManager>.Instance.HAVANA_INSTANCE );
				m_HavanaSkillGrid.Refresh();
			}
		}

		for ( int i = 0; i < m_MasterSkillGrid.Length; i++ )
		{
			SkillInstance skillInst = BaseManager< AutoSkillManager >.Instance.CURRENT_PLAYER.GetSrcInstanceAt(i);
			m_MasterSkillGrid[i].PARENT_HANDLER = this;
			m_MasterSkillGrid[i].SetData( skillInst );
			m_MasterSkillGrid[i].Refresh();
		}
	}

	/// <summary>
	/// Links cells to this handler, records each master item's start position before OnEnable's
	/// layout moves it, and routes DragController hover callbacks to DragOver and DragOut.
	/// </summary>
	protected override void Awake()
	{
		for ( int i = 0; i < m_HeroSkillGrid.Length; i++ ) {
			if ( m_HeroSkillGrid[i] != null )
				m_HeroSkillGrid[i].PARENT_HANDLER = this;
		}

		for ( int i = 0; i < m_MasterSkillGrid.Length; i++ )
		{
			if ( m_MasterSkillGrid[i] != null )
			{
				m_MasterSkillGrid[i].PARENT_HANDLER = this;
				m_MasterSkillGrid[i].RegisterOrgPosition();
			}
		}

		if ( m_DragController == null )
			m_DragController = GetComponent<DragController>();

		if ( m_DragController != null )
		{
			m_DragController.DragOverFunc = DragOver;
			m_DragController.DragOutFunc = DragOut;
		}

		InitData ();
	}

	public void SetMasterAuto(bool enabled)
	{
		BaseManager<AutoSkillManager>.Instance.CURRENT_PLAYER.IsEnabled = enabled;
	}

	/// <summary>
	/// Acts on the live player immediately, unlike the toggle buttons, and mirrors the result into
	/// temp_Option so a later Confirm keeps it.
	/// </summary>
	public void ToggleMasterAuto()
	{
		if ( BaseManager< AutoSkillManager >.Instance.CURRENT_PLAYER.IsEnabled == true )
			SetMasterAuto( false );
		else
			SetMasterAuto( true );

		if ( m_MasterAutoCheck != null )
			m_MasterAutoCheck.SetActive(BaseManager<AutoSkillManager>.Instance.CURRENT_PLAYER.IsEnabled);

		temp_Option.isMasterAuto =  BaseManager< AutoSkillManager >.Instance.CURRENT_PLAYER.IsEnabled;
	}

	/// <summary>
	/// The master flag is applied before the order, and setting it rewinds the player's cursor.
	/// saved_Option becomes a separate copy, so later edits to temp_Option do not reach it.
	/// </summary>
	public void OnClickConfirm()
	{
		// 데이터에 반영&저장한 뒤 팝업 Delete
		BaseManager< AutoSkillManager >.Instance.HeroAuto = temp_Option.isHeroAuto;
		BaseManager< AutoSkillManager >.Instance.MasterAuto = temp_Option.isMasterAuto;
		BaseManager< AutoSkillManager >.Instance.CURRENT_PLAYER.SetSkillOrder( temp_Option.Master_index );

		saved_Option = new AutoOptionSave( temp_Option );
		BaseManager<AutoSkillManager>.Instance.SaveAutoOption(temp_Option);

		DeleteSelfObject();
	}

	public void OnClickCancel()
	{
		// 데이터에 반영 없이 Delete

		temp_Option = new AutoOptionSave( saved_Option );

		DeleteSelfObject();
	}

	private void DragOver( GameObject overObject )
	{
		if ( overObject == null )
			return;

		UI_AutoSkill_MasterGridItem overMasterGrid = overObject.GetComponent< UI_AutoSkill_MasterGridItem >();

		if ( overMasterGrid != null )
		{
			m_OverMasterGrid = overMasterGrid;
		}
	}

	private void DragOut( GameObject overObject )
	{
		if ( overObject == null )
			return;

		m_OverMasterGrid = null;
	}

	/// <summary>
	/// True if this handler or any master item currently records the given item as hovered.
	/// </summary>
	public bool IsGridInCollider(UI_AutoSkill_MasterGridItem overMasterGrid)
	{
		if ( m_OverMasterGrid == overMasterGrid )
			return true;

		for ( int i = 0; i < m_MasterSkillGrid.Length; i++ )
		{
			if ( m_MasterSkillGrid[i] != null && m_MasterSkillGrid[i].m_OverMasterGrid == overMasterGrid )
				return true;
		}

		return false;
	}

	/// <summary>
	/// A missing save gives the identity order over SrcCount, and a shorter saved list is extended
	/// with the missing indices, e.g. saved [1,0] with 3 source skills becomes [1,0,2]. Items are
	/// returned to their origin positions and orders before the saved order is applied.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();

		_Pause();

		// 조합 가능한 스킬 개수에 변화가 있었을 시
		temp_Option = BaseManager<AutoSkillManager>.Instance.LoadAutoOption();
		if (temp_Option == null)
		{
			int curCount = BaseManager<AutoSkillManager>.Instance.CURRENT_PLAYER.SrcCount;

			temp_Option = new AutoOptionSave();

			for ( int i = 0; i < curCount; ++i)
			{
				temp_Option.Master_index.Add(i);
			}
		}
		else
		{
			if ( BaseManager<AutoSkillManager>.Instance.CURRENT_PLAYER.SrcCount > temp_Option.Master_index.Count)
			{
				for( int i = temp_Option.Master_index.Count; i < BaseManager<AutoSkillManager>.Instance.CURRENT_PLAYER.SrcCount; ++i )
					temp_Option.Master_index.Add(i);
			}
		}

		ResetMasterGridPosition();
		SuitableMasterGridPosition(temp_Option);

		Refresh();
	}

	/// <summary>
	/// Refreshes the parent GUI's auto indicators, then undoes the pause.
	/// </summary>
	public void OnDisable()
	{
		if ( m_ParentGUI != null )
			m_ParentGUI.RefreshAutoMode();

		_RecoverPause();
	}

	/// <summary>
	/// Destroying the popup switches master auto off on the current player.
	/// </summary>
	public void OnDestroy()
	{
		if ( BaseManager< AutoSkillManager >.Instance != null && BaseManager< AutoSkillManager >.Instance.CURRENT_PLAYER != null )
		{
			BaseManager< AutoSkillManager >.Instance.CURRENT_PLAYER.IsEnabled = false;
		}
	}

	public void OnPressMaster(UI_AutoSkill_MasterGridItem masterGrid)
	{}

	public void OnClickHeroAutoToggle()
	{
		temp_Option.isHeroAuto = ! temp_Option.isHeroAuto;
		Refresh();
	}

	public void OnClickMasterAutoToggle()
	{
		temp_Option.isMasterAuto = !temp_Option.isMasterAuto;
		Refresh();
	}
	// ----------------------------------------------------------------------------------------------

	private void AdaptIndexListCount( List<int> target, int adaptCount)
	{
		if ( target == null )
		{
			target = new List<int>();
		}

		// Pads with consecutive values from the current count, e.g. count 2 with adaptCount 4
		// appends 2 and 3; a list already long enough is left as is.
		int curCount = target.Count;
		if ( curCount >= adaptCount )
		{
			return;
		}

		for ( int i = curCount;  i < adaptCount; ++i)
		{
			target.Add(i);
		}
	}

	public void ResetMasterGridPosition()
	{
		for ( int j = 0; j < m_MasterSkillGrid.Length; ++j )
		{
			m_MasterSkillGrid[j].ReturnToOriginPos();
			m_MasterSkillGrid[j].ResetOrder();
		}
	}

	/// <summary>
	/// For each slot j, the item whose source index is Master_index[j] gets Modified_Order j and
	/// moves to slot j's origin position, e.g. [2,0,1] puts item 2 in slot 0, item 0 in slot 1 and
	/// item 1 in slot 2. Every entry must index m_MasterSkillGrid, and the list must not be longer
	/// than it.
	/// </summary>
	public void SuitableMasterGridPosition( AutoOptionSave optionData )
	{
		if ( optionData == null )
			return;

		int optionCount = optionData.Master_index.Count;
		AdaptIndexListCount( temp_Option.Master_index, optionCount );

		for ( int j = 0; j < optionCount; ++j)
		{
			temp_Option.Master_index[j] = optionData.Master_index[j];

			m_MasterSkillGrid[ optionData.Master_index[j] ].Modified_Order = j;
			m_MasterSkillGrid[ optionData.Master_index[j] ].CustomPosition = m_MasterSkillGrid[j].OriginPosition;
			m_MasterSkillGrid[ optionData.Master_index[j] ].ReturnToCustomPos();
		}
	}

	/// <summary>
	/// Acts only once both ready flags are set. Swaps the two items' Modified_Order, Index and
	/// custom positions, and writes each item's Origin_Order into temp_Option at its new slot, e.g.
	/// origin 0 in slot 0 and origin 2 in slot 2 give Master_index[2]=0 and Master_index[0]=2. If
	/// either item is missing, both snap back; the ready flags clear afterwards.
	/// </summary>
	public void TrySwap()
	{
		if ( m_originReady == false || m_targetReady == false )
			return;

		if ( m_DragOrigin != null && m_DragTarget != null )
		{
			int temp;

			temp = m_DragOrigin.Modified_Order;
			m_DragOrigin.Modified_Order = m_DragTarget.Modified_Order;
			m_DragTarget.Modified_Order = temp;

			AdaptIndexListCount( temp_Option.Master_index, m_DragOrigin.Modified_Order + 1 );
			temp_Option.Master_index[ m_DragOrigin.Modified_Order ] = m_DragOrigin.Origin_Order;

			temp = m_DragOrigin.Index;
			m_DragOrigin.Index = m_DragTarget.Index;
			m_DragTarget.Index = temp;

			AdaptIndexListCount(temp_Option.Master_index, m_DragTarget.Modified_Order + 1);
			temp_Option.Master_index[ m_DragTarget.Modified_Order ] = m_DragTarget.Origin_Order;

			Vector3 tempPos = m_DragOrigin.CustomPosition;
			m_DragOrigin.CustomPosition = m_DragTarget.CustomPosition;
			m_DragTarget.CustomPosition = tempPos;
			m_DragOrigin.ReturnToCustomPos();
			m_DragTarget.ReturnToCustomPos();

			m_DragOrigin = null;
			m_DragTarget = null;
		}
		else
		{
			if ( m_DragOrigin != null )
				m_DragOrigin.ReturnToCustomPos();
			if ( m_DragTarget != null )
				m_DragTarget.ReturnToCustomPos();

			m_DragOrigin = null;
			m_DragTarget = null;
		}

		m_originReady = false;
		m_targetReady = false;
	}

	public void SetSwapOrigin(UI_AutoSkill_MasterGridItem origin)
	{
		m_DragOrigin = origin;
	}

	public void SetOrgReady(bool enabled)
	{
		m_originReady = enabled;
	}

	/// <summary>
	/// Ignored unless an origin is ready, so a target cannot be armed first.
	/// </summary>
	public void SetTrgReady(bool enabled)
	{
		if ( m_originReady )
			m_targetReady = enabled;
	}

	public void SetSwapTarget(UI_AutoSkill_MasterGridItem target)
	{
		m_DragTarget = target;
	}

	public void LateUpdate()
	{
		TrySwap();
	}

	/// <summary>
	/// In PAUSE mode, stores the current time scale (in CameraController when present, and locally)
	/// and then sets it to 0; _RecoverPause prefers the CameraController value when restoring.
	/// </summary>
	private void _Pause()
	{
		switch ( PauseType )
		{
		case eAutoUIPauseMode.PAUSE:
			if ( CameraController.Instance )
			{
				CameraController.Instance.m_CurrentTimeScale = Time.timeScale;
			}
			
			m_timeScale = Time.timeScale;
			
			Time.timeScale = 0f;
			break;
		case eAutoUIPauseMode.NO_PAUSE:
			break;
		}
	}
	
	private void _RecoverPause()
	{
		switch ( PauseType )
		{
		case eAutoUIPauseMode.PAUSE:
			
			if ( CameraController.Instance )
			{
				Time.timeScale = CameraController.Instance.m_CurrentTimeScale;
			}
			else
			{
				Time.timeScale = m_timeScale;
			}
			break;
		case eAutoUIPauseMode.NO_PAUSE:
			break;
		}
	}
}
