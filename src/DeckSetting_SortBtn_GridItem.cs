/*
 * Sets up one sort button in a character list grid, and also handles a popup that shows star
 * conditions. The sort button takes its weight and label text from GameSetting's master sort list
 * entry for its sort type. It sets its UIPlayTween to toggle the grid that contains it, and sends
 * clicks to the parent BaseMasterList_EventHandler's RefreshSort. On enable, if the parent's
 * current sort type is this button's type, the parent re-sorts with this button; otherwise the
 * button is shown and the grid repositioned. The star handler fills its labels with condition
 * tooltips from the stage template each time a template is assigned.
 */
using System.Collections.Generic;
using UnityEngine;

// <summary>
// 준비 UI > 덱 조합 UI > 캐릭터 LIST 에 사용되는 정렬 버튼 스크립트입니다.
// </summary>
public class DeckSetting_SortBtn_GridItem : CacheObject
{
	[SerializeField] private UILabel m_SortName;
	[SerializeField] private UIPlayTween m_playTween;
	private BaseMasterList_EventHandler m_Parent;
	private UIGrid m_Grid;
	[SerializeField] private eMasterGridItemSortType m_eSortType;
	private int m_nWeight;

	public BaseMasterList_EventHandler PARENT
	{
		get {
			if( null == m_Parent )
			{
				// The parent is looked up on first access and then cached. While no ancestor has
				// the component it stays null, so every access searches again.
				m_Parent = SelfObject.GetComponentInParent<BaseMasterList_EventHandler>();
			}

			return m_Parent;
		}
	}
	public UIGrid GRID_VIEW
	{
		get
		{
			return m_Grid;
		}
		set
		{
			m_Grid = value;
		}
	}
	public eMasterGridItemSortType SORT_TYPE
	{
		get
		{
			return m_eSortType;
		}
		set
		{
			// 리스트를 생성할 때 호출된다.
			m_eSortType = value;

			// Changing the type reloads the weight, the label and the tween settings together, so
			// the button always matches its new type.
			_Refresh();

		}
	}

	public int WEIGHT
	{
		get { return m_nWeight; }
	}

	void OnEnable ()
	{

		if ( null == m_Grid )
		{
			// _Refresh reads m_Grid.gameObject whenever a tween is present, so the grid must be
			// resolved before that call.
			m_Grid = SelfObject.GetComponentInParent<UIGrid>();
		}

		if ( null == m_playTween )
		{
			m_playTween = SelfObject.GetComponent<UIPlayTween>();
		}

		_Refresh();

		if( null != PARENT && PARENT.SORT_TYPE == m_eSortType )
		{
			PARENT.RefreshSort(this);
		}
		else
		{
			ShowBtn();
		}
	}

	private void _Refresh()
	{
		// The enum name of the sort type is the key into the master sort list. The SORT_LIST entry
		// is the weight, converted to an int.
		m_nWeight = HavanaGlobal.GetInteger( BaseManager<GameSetting>.Instance.GetMasterSortListInfo( m_eSortType.ToString(), eMasterSortList.SORT_LIST ) );

		if( null != m_SortName )
		{
			m_SortName.text = BaseManager<StringTable>.Instance.GetString( BaseManager<GameSetting>.Instance.GetMasterSortListInfo( m_eSortType.ToString(), eMasterSortList.SORT_STRING ) );
		}

		if( null != m_playTween )
		{
			// Each click toggles the grid's group 2 tweens forward or back. The grid is enabled
			// before playing and disabled once the reverse has finished.
			m_playTween.tweenTarget = m_Grid.gameObject;
			m_playTween.tweenGroup = 2;
			m_playTween.trigger = AnimationOrTween.Trigger.OnClick;
			m_playTween.playDirection = AnimationOrTween.Direction.Toggle;
			m_playTween.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
			m_playTween.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
		}
	}

	// 클릭시 이벤트 정렬
	public void OnClick()
	{
		if( null != PARENT )
		{
			PARENT.RefreshSort(this);
		}
	}

	public void HideBtn()
	{
		SelfObject.SetActive(false);

		if( null != m_Grid )
		{
			// Repositioning after the active state changes lets the grid close or open the gap the
			// button leaves.
			m_Grid.Reposition();
		}
	}

	public void ShowBtn()
	{
		SelfObject.SetActive(true);

		if( null != m_Grid )
		{
			m_Grid.Reposition();
		}
	}
}

//!< 스타 팝업
public class DeckSetting_Star_EventHandler : CacheObject
{
	[SerializeField]
	public GameObject m_StarPopUp = null;

	protected StageBaseTemplateData			m_StageTemplate = null;
	public StageBaseTemplateData STAGE_TEMPLATE
	{
		get { return m_StageTemplate; }
		set
		{
			m_StageTemplate = value;
			_Refresh();
		}
	}

	[SerializeField] private List<UILabel>	m_StarLabelList = new List<UILabel>();

	private void _Refresh()
	{
		// With no template nothing is drawn, and the popup keeps its current visibility.
		if( null == m_StageTemplate )
		{
			return;
		}

		if( null != m_StarPopUp )
		{
			m_StarPopUp.SetActive(false);
		}

		List<int> listCondition = m_StageTemplate.RANK_CONDITION;
		// Labels are paired with RANK_CONDITION by index, so the condition list needs at least as
		// many entries as there are labels. An empty tooltip leaves that label's previous text in
		// place.
		for( int i = 0; i < m_StarLabelList.Count; ++i )
		{
			if( null == m_StarLabelList[i] )
			{
				continue;
			}

			string strConditionToolTip = BaseManager<ConditionManager>.Instance.GetConditionToolTip(listCondition[i]);

			if( string.IsNullOrEmpty(strConditionToolTip) == false )
			{
				m_StarLabelList[i].text = strConditionToolTip;
			}
		}
	}


	//!< Popup을 띄워준다.
	public void ShowPopUp()
	{
		if( null != m_StarPopUp )
		{
			m_StarPopUp.SetActive(true);
		}
	}

	//!< Popup을 닫는다.
	public void ClosePopUp()
	{
		if( null != m_StarPopUp )
		{
			m_StarPopUp.SetActive(false);
		}	
	}


} // End class
