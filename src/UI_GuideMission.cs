/*
 * Hosts the guide mission window, whose inspector-configured pages each pair a panel object, a
 * toggle button and a page component of the main, content or failure type. Awake registers this
 * window as each page's red point handler. OnEnable returns to the main page, creates the three
 * red point trackers once, and refreshes. Refresh updates the red dots first. It then shows and
 * refreshes only the page whose type matches the current type, hiding the others and turning their
 * toggles off. The click handlers go through SetPage, which changes the current type and refreshes
 * again.
 */
using UnityEngine;

public class UI_GuideMission : CacheObject
{
	///////////////////////////////////////////////
	#region [SerializeField 변수들]
	[SerializeField]
	private stGuideMissionPage[] m_arrGuideMissionPageInfo;

	[SerializeField]
	private GameObject m_RevolutionRedPoint;

	[SerializeField]
	private GameObject m_ExpeditionRedPoint;	

	[SerializeField]
	private GameObject m_UnsuccessfulRedPoint;
	#endregion [SerializeField 변수들]
	///////////////////////////////////////////////

	///////////////////////////////////////////////
	#region [ 변수들 ]
	private eGuideMissionType m_CurrentPageType;

	private RedPointConvenience m_RevolutionRedPointConvenience;

	private RedPointConvenience m_ExpeditionRedPointConvenience;

	private RedPointConvenience m_UnsuccessfulRedPointConvenience;
	#endregion [ 변수들 ]
	///////////////////////////////////////////////

	//------------------------------------------------
	void Awake ()
	{
		//페이지들의 행위에 대한 콜백 이벤트를 오브젝체 참소를 가져옴
		//즉, 하부에서 자신의 상활을 Refrsh 하라고 이벤트가 들어오면 Refresh 해줌
		for ( int i = 0; i < m_arrGuideMissionPageInfo.Length; i++ )
		{
			// Entries without a page component are skipped here; Refresh later tries to fetch that
			// component from the page object.
			if ( m_arrGuideMissionPageInfo[i].m_BaseMissionPage == null )
				continue;

			m_arrGuideMissionPageInfo[i].m_BaseMissionPage.RedPointEventHandler = this;
		}
	}

	//-----------------------------------------------
	void OnEnable ()
	{
		// Each time the window is enabled it reopens on the main page, whatever page was shown
		// before.
		m_CurrentPageType = eGuideMissionType.GUIDE_MISSION_MAIN;

		_InitRedDotPoint();
		
		Refresh();
	}

	//-----------------------------------------------
	private void _InitRedDotPoint ()
	{
		// Each tracker is created only while its field is null. Later enables reuse it, so
		// AddMission runs once per tracker.
		if ( m_RevolutionRedPointConvenience == null )
		{
			BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(
				ref m_RevolutionRedPointConvenience,
				"UI_GuideMission",
				eGuideMissionRedPointName.Revolution.ToString(),
				eRedPointType.GUIDEMISSION_REVOLUTION );

			if ( m_RevolutionRedPointConvenience != null )
			{
				// This tracker watches main guide missions; the next two blocks follow the same
				// pattern for the content and failure types.
				m_RevolutionRedPointConvenience.AddMission( 
					8, 
					eGuideMissionType.GUIDE_MISSION_MAIN );
			}
		}

		if ( m_ExpeditionRedPointConvenience == null )
		{
			BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(
				ref m_ExpeditionRedPointConvenience,
				"UI_GuideMission",
				eGuideMissionRedPointName.Expedition.ToString(),
				eRedPointType.GUIDEMISSION_EXPEDITION );

			if ( m_ExpeditionRedPointConvenience != null )
			{
				m_ExpeditionRedPointConvenience.AddMission( 
					8, 
					eGuideMissionType.GUIDE_MISSION_CONTENT );
			}
		}

		if ( m_UnsuccessfulRedPointConvenience == null )
		{
			BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(
				ref m_UnsuccessfulRedPointConvenience,
				"UI_GuideMission",
				eGuideMissionRedPointName.Unsuccessful.ToString(),
				eRedPointType.GUIDEMISSION_UNSUCCESSFUL );

			if ( m_UnsuccessfulRedPointConvenience != null )
			{
				m_UnsuccessfulRedPointConvenience.AddMission( 
					8, 
					eGuideMissionType.GUIDE_MISSION_FAILURE );
			}
		}
	}

	//-------------------------------------------------
	private void Refresh ()
	{
		// When no pages are configured, the red dots are not refreshed either.
		if ( m_arrGuideMissionPageInfo == null || m_arrGuideMissionPageInfo.Length == 0 )
			return;

		//레드닷 갱신
		RefreshRedPoint();	

		//현재 UI의 패널, 토글 상태 갱신 (각 페이지 클래쓰의 최종 데이터 갱신)
		for ( int i = 0; i < m_arrGuideMissionPageInfo.Length; i++ )
		{
			if ( m_arrGuideMissionPageInfo[i].m_BaseMissionPage == null )
			{
				if ( m_arrGuideMissionPageInfo[i].m_GuideMissionPageObject != null )
				{
					// A missing page component is looked up on the page object and stored back
					// into the array entry, so later refreshes skip the lookup.
					m_arrGuideMissionPageInfo[i].m_BaseMissionPage = m_arrGuideMissionPageInfo[i].m_GuideMissionPageObject.GetComponent<BaseGuideMissionPage>();
				}

				// A page without a component cannot report its type. Its toggle is turned off and
				// its panel's active state is left as it was.
				if ( m_arrGuideMissionPageInfo[i].m_BaseMissionPage == null )
				{
					if ( m_arrGuideMissionPageInfo[i].m_ToggleButton != null )
						m_arrGuideMissionPageInfo[i].m_ToggleButton.Set( false);

					continue;
				}
			}

			if ( m_arrGuideMissionPageInfo[i].m_BaseMissionPage.GetMissionType() == m_CurrentPageType )
			{
				if ( m_arrGuideMissionPageInfo[i].m_GuideMissionPageObject != null )
					m_arrGuideMissionPageInfo[i].m_GuideMissionPageObject.SetActive(true);

				if ( m_arrGuideMissionPageInfo[i].m_ToggleButton != null )
					m_arrGuideMissionPageInfo[i].m_ToggleButton.Set( true);

				// Only the visible page gets its data refreshed; a hidden page is refreshed when
				// it becomes the current one.
				m_arrGuideMissionPageInfo[i].m_BaseMissionPage.Refresh();
			}
			else
			{
				if ( m_arrGuideMissionPageInfo[i].m_GuideMissionPageObject != null )
					m_arrGuideMissionPageInfo[i].m_GuideMissionPageObject.SetActive(false);

				if ( m_arrGuideMissionPageInfo[i].m_ToggleButton != null )
					m_arrGuideMissionPageInfo[i].m_ToggleButton.Set( false);
			}
		}
	}

	//---------------------------------------------------
	protected void RefreshToggle ( eGuideMissionType eType )
	{
		// Sets the toggles only, leaving panels and page data alone. Any entry without a page
		// component gets its toggle turned off.
		if ( m_arrGuideMissionPageInfo == null || m_arrGuideMissionPageInfo.Length == 0 )
			return;

		for ( int i = 0; i < m_arrGuideMissionPageInfo.Length; i++ )
		{
			if ( m_arrGuideMissionPageInfo[i].m_ToggleButton == null )
				continue;

			if ( m_arrGuideMissionPageInfo[i].m_BaseMissionPage == null )
			{
				m_arrGuideMissionPageInfo[i].m_ToggleButton.Set( false);
			}
			else if ( m_arrGuideMissionPageInfo[i].m_BaseMissionPage.GetMissionType() == eType )
			{
				m_arrGuideMissionPageInfo[i].m_ToggleButton.Set( true);
			}
			else
			{
				m_arrGuideMissionPageInfo[i].m_ToggleButton.Set( false);
			}
		}
	}

	//--------------------------------------------------
	public void SetPage (eGuideMissionType eType, bool bFirst = false )
	{
		// Selecting the page already shown does nothing unless bFirst forces a full refresh.
		if ( eType == m_CurrentPageType && !bFirst )
			return;

		m_CurrentPageType = eType;

		Refresh();
	}

	//-------------------------------------------------
	public void OnClickMainMission ()
	{
		SetPage( eGuideMissionType.GUIDE_MISSION_MAIN );
	}

	//-------------------------------------------------
	public void OnClickContentMission ()
	{	
		SetPage( eGuideMissionType.GUIDE_MISSION_CONTENT );
	}

	//------------------------------------------------
	public void OnClickFailureMission ()
	{
		SetPage( eGuideMissionType.GUIDE_MISSION_FAILURE );
	}


	/// <summary>
	/// Called by the mileage bar after a reward is received. It updates each of the three dots from
	/// its tracker.
	/// </summary>
	public void RefreshRedPoint()
	{
		_RefreshMainMissionRedPoint();

		_RefreshContentMissionRedPoint();

		_RefreshFailureMissionRedPoint();
	}

	//-------------------------------
	private void _RefreshMainMissionRedPoint()
	{
		if ( m_RevolutionRedPoint == null || m_RevolutionRedPointConvenience == null )
			return;

		// The dot is shown whenever the tracker reports on; the content and failure dots follow
		// the same pattern.
		m_RevolutionRedPoint.SetActive( m_RevolutionRedPointConvenience.IsOn( true ) );
	}

	//-------------------------------
	private void _RefreshContentMissionRedPoint()
	{
		if ( m_ExpeditionRedPoint == null || m_ExpeditionRedPointConvenience == null )
			return;

		m_ExpeditionRedPoint.SetActive( m_ExpeditionRedPointConvenience.IsOn( true ) );
	}

	//-------------------------------
	private void _RefreshFailureMissionRedPoint()
	{
		if ( m_UnsuccessfulRedPoint == null || m_UnsuccessfulRedPointConvenience == null )
			return;

		m_UnsuccessfulRedPoint.SetActive( m_UnsuccessfulRedPointConvenience.IsOn( true ) );
	}
}
