/*
 * Describes a UI object that a tutorial step highlights, and registers it with UITutorialManager
 * under a key built from m_TutorialKey and m_MovieActionKey from enable until destroy. Init runs
 * in order: it resolves the camera, optionally swaps m_SelectedObject for a grid child, and then
 * looks for the Button, Toggle or EventTrigger under that object. InitScreen does the first two
 * steps only. END_TWEEN and FORCE_EXIT are flags for other code to read; EndTween raises END_TWEEN
 * on every component of this type on SelfObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_TUTORIAL_SELECTED_OBJECT")]
public class MovieAction_TUTORIAL_SELECTED_OBJECT : MovieAction_Base
{
	public enum eType
	{
		Event  = 0,
		Screen = 1,
		Auto   = 2		
	}
	public eType                            m_eType;

	public enum eEvent
	{
		Button       = 0,
		Toggle       = 1,
		EventTrigger = 2

	}
	public eEvent                           m_eEvent;

	public enum eFindCamera
	{
		Link       = 0,
		FindParent = 1,
		FindLayer  = 2,
		FindName   = 3,
	}
	public eFindCamera                      m_eFindCamera;

	[Header( "나를 찍고있는 카메라" )]
	public Camera m_SelectedObjectCamera;
	[Header( "백판 위로 렌더링할 객체" )]

	public GameObject                       m_SelectedObject;
	public int                              m_FindLayer          = -1;
	public string                           m_FindName           = string.Empty;

	
	public bool                             m_IsGridItem;
	public GameObject                       m_GridObject;
	[Tooltip( "First == 1" )]
	public int                              m_ChildIndex;

	public bool                             m_IsFindEvent;
	[Header( "이벤트를 물고있는 오브젝트 이름" )]
	public string                           m_EventObjectName    = string.Empty;
	[Header( "Event Type" )]
	public UIButton                         m_Button             = null;
	public UIToggle                         m_Toggle             = null;
	public UIEventTrigger                   m_EventTrigger       = null;
	public UnityEngine.Collider             m_IgnoreCollider     = null;
	public string                           m_IgnoreColliderName = string.Empty;
	public bool                             m_bHasTweenInParent  = false;

	[Header( "무비에서 요녀석을 찾는 키" )]
	public string                           m_TutorialKey        = string.Empty;
	public string                           m_MovieActionKey     = string.Empty;

	private MovieAction_TUTORIAL_SELECTED_OBJECT[] m_arrSelected_object;

    private bool                            m_forceExit          = false;

	public bool END_TWEEN
	{
		get;
		set;
	}

	public bool FORCE_EXIT
    {
        get { return m_forceExit; }
        set { m_forceExit = value; }
    }

	void Awake()
	{
        FORCE_EXIT = false;
		// Caches every component of this type on SelfObject so that EndTween can flag them
		// together.
		m_arrSelected_object = SelfObject.GetComponents<MovieAction_TUTORIAL_SELECTED_OBJECT> ();
	}

	public void Init()
	{
		Init_Camera();
		Init_SelectedObject();
		InitEvent();
	}

	public void InitScreen()
	{
		Init_Camera();
		Init_SelectedObject();
	}

	private void Init_Camera()
	{
		switch( m_eFindCamera )
		{
		case eFindCamera.Link:
			break;
		// Takes the nearest Camera among the ancestors, falling back to the camera of a parent
		// Prefab_Info.
		case eFindCamera.FindParent:
		{
			m_SelectedObjectCamera = SelfObject.GetComponentInParent<Camera>();
            if ( m_SelectedObjectCamera == null )
            {
                    var parentInfo = SelfObject.GetComponentInParent<Prefab_Info>();
                    if ( parentInfo != null )
                    {
                        m_SelectedObjectCamera = parentInfo.GetCamera();
                    }
                }
			}
			break;
		case eFindCamera.FindLayer:
			m_SelectedObjectCamera = NGUITools.FindCameraForLayer( m_FindLayer );
			break;
        // If no object has that name, m_SelectedObjectCamera keeps its previous value.
        case eFindCamera.FindName:	// 이 케이스를 사용할때는 camera 탐색 순서를 고려해서 사용해야합니다. 
        {
                var go = GameObject.Find(m_FindName);
                if (go != null)
                {
                    m_SelectedObjectCamera = go.GetComponent<Camera>();
                }
            }
			break;
		}
	}

	public void Init_SelectedObject()
	{
		if( m_IsGridItem && m_GridObject != null )
		{
			// m_ChildIndex goes to GetChild unchanged, which counts from zero; with 3 children, an
			// index of 3 or more sets m_SelectedObject to null, which makes the Find methods
			// return early.
			if( m_GridObject.transform.childCount > m_ChildIndex )
			{
				Transform child = m_GridObject.transform.GetChild( m_ChildIndex );
				m_SelectedObject = child.gameObject;
			}
			else
			{
				m_SelectedObject = null;
			}
		}
	}

	public void InitEvent()
	{
		switch( m_eEvent )
		{
		case eEvent.Button:
			FindButton();
			break;
		case eEvent.Toggle:
			FindToggle();
			break;
		case eEvent.EventTrigger:
			FindEventTrigger();
			break;
		}
	}

	private void FindButton()
	{
		if( m_SelectedObject == null )
		{
			return;
		}

		// 예외 모션
		if( string.IsNullOrEmpty( m_IgnoreColliderName ) == false )
		{
			Collider[] colliders = m_SelectedObject.GetComponentsInChildren<Collider>();
			// With no break, the last collider whose name matches becomes m_IgnoreCollider.
			foreach( Collider collider in colliders )
			{
				if( collider.name.Equals( m_IgnoreColliderName ) )
				{
					m_IgnoreCollider = collider;
				}
			}
		}

		UIButton button = m_SelectedObject.GetComponent<UIButton>();
		if( button != null && button.name.Equals( m_EventObjectName ) )
		{
			m_Button = button;
			return;
		}

		// GetComponentsInChildren also includes the root, and the first descendant whose name
		// matches wins; if none matches, m_Button keeps its previous value.
		UIButton[] m_arrButton = m_SelectedObject.GetComponentsInChildren<UIButton>();
		foreach( UIButton tempButton in m_arrButton )
		{
			if( tempButton == null )
			{
				Debug.ForceLogError("Button list's button null");
				continue;
			}

			if( tempButton.name.Equals( m_EventObjectName ) )
			{
				m_Button = tempButton;
				return;
			}
		}
	}

	private void FindToggle()
	{
		if( m_SelectedObject == null )
		{
			return;
		}

		// Unlike buttons and triggers, toggles are not matched by name: the root's toggle is used,
		// or else the first one found.
		UIToggle toggle = m_SelectedObject.GetComponent<UIToggle>();
		if( toggle != null )
		{
			m_Toggle = toggle;
			return;
		}

		UIToggle[] m_arrButton = m_SelectedObject.GetComponentsInChildren<UIToggle>();
        foreach (UIToggle tempToggle in m_arrButton)
        {
            m_Toggle = tempToggle;
            return;
        }
    }

	private void FindEventTrigger()
	{
		if( m_SelectedObject == null )
		{
			return;
		}

		UIEventTrigger eventTrigger = m_SelectedObject.GetComponent<UIEventTrigger>();
		if( eventTrigger != null && eventTrigger.name.Equals( m_EventObjectName ) )
		{
			m_EventTrigger = eventTrigger;
			return;
		}

		UIEventTrigger[] m_arrButton = m_SelectedObject.GetComponentsInChildren<UIEventTrigger>();
		if( m_arrButton != null )
		{
			for( int i = 0; i < m_arrButton.Length; ++i )
			{
				if( m_arrButton[i].name.Equals( m_EventObjectName ) )
				{
					m_EventTrigger = m_arrButton[i];
					return;
				}
			}
		}
	}

	public override IEnumerator StartMoiveAction()
	{
		yield return StartCoroutine( base.StartMoiveAction() );

		// Waits one frame before OnGateKeeper.
		yield return null;
		OnGateKeeper();
	}

	public override void EndMovieAction()
	{
		base.EndMovieAction();
	}

	void OnEnable()
	{
		END_TWEEN = false;
		string key = StringUtils.Append( m_TutorialKey, m_MovieActionKey );

		// The first instance registered under a key is kept; later ones with the same key are not
		// stored. Disabling does not unregister.
		if( BaseManager<UITutorialManager>.Instance.DicUITutorialSelectObject.ContainsKey( key ) == false )
		{
			BaseManager<UITutorialManager>.Instance.DicUITutorialSelectObject.Add( key, this );
		}
	}

	void OnDisable()
	{
		END_TWEEN = false;
	}

	public void SetIsFindEvent()
	{
		m_IsFindEvent = false;
	}

	public void EndTween()
	{
		if(m_arrSelected_object != null )
		{
			for( int i = 0; i < m_arrSelected_object.Length; ++i )
			{
				if( m_arrSelected_object[i] == null )
				{
					continue;
				}
				m_arrSelected_object[i].END_TWEEN = true;
			}
		}
		END_TWEEN = true;
	}

	public void ForceExit()
	{
        FORCE_EXIT = true;
	}

	void OnDestroy()
	{
		string key = StringUtils.Append( m_TutorialKey, m_MovieActionKey );

		// Removes whatever entry is stored under the key, and checks the manager and dictionary
		// for null first.
		if( BaseManager<UITutorialManager>.Instance != null &&
			BaseManager<UITutorialManager>.Instance.DicUITutorialSelectObject != null &&
			BaseManager<UITutorialManager>.Instance.DicUITutorialSelectObject.ContainsKey( key ) == true )
		{
			BaseManager<UITutorialManager>.Instance.DicUITutorialSelectObject.Remove( key );
		}
		
	}
}
