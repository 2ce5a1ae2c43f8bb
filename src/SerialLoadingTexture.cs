/*
 * Runs a horizontal slideshow of loading images by tweening a camera between them. Awake collects
 * each listed widget's child UITexture and widens it on screens of 16:9 or wider. It records the
 * extra side gap and lays out the current image at the origin with its neighbours on either side.
 * MoveTweenNext and MoveTweenPrev lock the buttons, tween the camera from the current image to a
 * neighbour and advance CurIndex. Nothing moves again until ReleaseButton clears the lock and
 * re-centres the layout on the new current image; Update can advance automatically once the
 * buttons are enabled.
 */
using UnityEngine;
using System.Collections.Generic;

//==========================================================================================
public class SerialLoadingTexture : CacheObject
{
	[SerializeField] private List<UIWidget>				m_ListTextures = new List<UIWidget>();
	[SerializeField] private TweenPosition				m_TweenCamera;
	[SerializeField] private GameObject					m_PrevButtonObj;
	[SerializeField] private UITexture					m_PrevButton;
	[SerializeField] private GameObject					m_NextButtonObj;
	[SerializeField] private UITexture					m_NextButton;
	[SerializeField] private Color						m_ActiveButtonTint	= Color.white;
	[SerializeField] private Color						m_DisableButtonTint = Color.black;
	[SerializeField] private float						m_fAutoNextTime = 3.0f;

	//----------------------------------------------------------------------------
	private float										m_fElapsedTime = 0.0f;
	/// <summary>
	/// Only EnableMoveButtons sets this, and Awake clears it, so automatic advancing waits until
	/// the move buttons are enabled, for example by the T key in Update.
	/// </summary>
	private bool										bAutoNext = false;

	//----------------------------------------------------------------------------
	private List<UITexture>								listTexture = new List<UITexture>();

	//----------------------------------------------------------------------------
	public void EnableMoveButtons( bool nEnabled )
	{
		if( m_PrevButtonObj != null )
		{
			m_PrevButtonObj.SetActive(nEnabled);
		}
		if( m_NextButtonObj != null ) 
		{
			m_NextButtonObj.SetActive(nEnabled);
		}

		bAutoNext			= nEnabled;
		// Restarting the timer gives a full m_fAutoNextTime before the first automatic move.
		m_fElapsedTime		= 0.0f;
	}

	//----------------------------------------------------------------------------
	void Update()
	{
		// T 키 입력 시 이동 버튼 및 자동 변경 활성화
		if ( Input.GetKeyDown(KeyCode.T) )
			EnableMoveButtons(true);

		// 자동 변경
		if ( bAutoNext == true )
		{
			m_fElapsedTime += Time.smoothDeltaTime;
			// If a tween still holds the lock, MoveTweenNext returns before resetting
			// m_fElapsedTime. It is then retried every frame until ReleaseButton frees the lock.
			if ( m_fElapsedTime >= m_fAutoNextTime )
				MoveTweenNext();
		}
	}

	//----------------------------------------------------------------------------
	#region TEXTURE RESIZING

	int										nPlusWidth = 0;
	/// <summary>
	/// nPlusWidth becomes the camera's pixel width only when the aspect is at least about 16:9.
	/// Otherwise it stays 0, and PrevPosition and NextPosition place neighbours exactly 1280 units
	/// away.
	/// </summary>
	private void _RepositionImg()
	{
		if ( m_TweenCamera == null )
			return;

		Camera TWEEN_CAMERA = m_TweenCamera.gameObject.GetComponent<Camera>();
		if ( TWEEN_CAMERA != null)
		{
			// 가로가 긴 화면타입 (16:9 이상)
			if ( TWEEN_CAMERA.aspect >= 1.777778f )
				nPlusWidth = TWEEN_CAMERA.pixelWidth;
		}
	}

	//----------------------------------------------------------------------------
	void Awake()
	{
		// uiTexture Clone해서 가로길이 재조정함.
		if( m_ListTextures != null )
		{
			for( int i = 0; i < m_ListTextures.Count; ++i )
			{
				if( m_ListTextures[i] != null )
				{
					UITexture uiTexture = m_ListTextures[i].GetComponentInChildren<UITexture>();
					if( uiTexture != null )
					{
						// m_TweenCamera may be unassigned, as in _RepositionImg.
						Camera TWEEN_CAMERA = (m_TweenCamera != null) ? m_TweenCamera.gameObject.GetComponent<Camera>() : null;
						if ( TWEEN_CAMERA != null)
						{
							// 가로가 긴 화면타입 (16:9 이상)
							if ( TWEEN_CAMERA.aspect >= 1.777778f )
							{
								// For aspect 2.0 this gives width 1440 and height (int)(1440 /
								// 2.0) = 720, so the height stays 720 while the width follows the
								// screen.
								uiTexture.width  = (int)(TWEEN_CAMERA.aspect * 720.0f);
								uiTexture.height = (int)(uiTexture.width / TWEEN_CAMERA.aspect);
							}
						}

						// Textures are collected whatever the aspect; only the resize depends on
						// it.
						listTexture.Add(uiTexture);
					}
				}
			}
		}

		// 해상도에 따른 좌우 여백 추가
		_RepositionImg();
		// 버튼 초기화
		ReleaseButton();
		// 대기 화면 설정
		PrepareMove();

		// ETC
		bAutoNext = false;
	}

	/// <summary>
	/// Nulling m_ListTextures means any later List_Texture access rebuilds the list from the
	/// children.
	/// </summary>
	void OnDestroy()
	{
		m_ListTextures.Clear();
		m_ListTextures = null;

		listTexture.Clear();
		listTexture = null;
	}

	void SetTextureSize()
	{
	}

	/// <summary>
	/// Unlike Awake, the height here comes from the fixed ratio 1.5744, e.g. aspect 2.0 gives width
	/// 1440 and height (int)(1440 / 1.5744) = 914. Indexes past the list and null entries are
	/// ignored.
	/// </summary>
	void SetTextureSize( int nImageIndex )
	{
		if ( List_Texture == null )
			return;

		if ( List_Texture.Count <= nImageIndex )
			return;

		if ( List_Texture[nImageIndex] == null )
			return;

		Camera TWEEN_CAMERA = m_TweenCamera.gameObject.GetComponent<Camera>();
		if ( TWEEN_CAMERA != null)
		{
			float rateRate_WidthHeight = 1.5744f;
			UITexture uiTexture = List_Texture[nImageIndex].GetComponentInChildren<UITexture>();
			if ( uiTexture != null)
			{
				uiTexture.width  = (int)(TWEEN_CAMERA.aspect * 720.0f);
				uiTexture.height = (int)(uiTexture.width / rateRate_WidthHeight);
			}
		}
	}
	#endregion



	//----------------------------------------------------------------------------
	#region USER DEFINE FUNCS
	List<UIWidget> List_Texture
	{
		get
		{
			// The list is rebuilt from the hierarchy only when it is null, which for the
			// serialized field happens after OnDestroy. The rebuild adds each child UIWidget whose
			// name contains "Loading", skipping duplicates.
			if ( m_ListTextures == null )
			{
				m_ListTextures = new List<UIWidget>();
			
				UIWidget[] LIST = SelfObject.GetComponentsInChildren<UIWidget>();
				if ( LIST != null )
				{
					for ( int i = 0; i < LIST.Length; ++i )
					{
						if ( LIST[i].name.Contains("Loading") == true &&
						     m_ListTextures.Contains(LIST[i]) == false )
						{
							m_ListTextures.Add(LIST[i]);
						}
					}
				}
			}

			return m_ListTextures;
		}
	}

	private int CurIndex = 0;

	/// <summary>
	/// Wraps backwards: with 3 images, CurIndex 0 gives 2. An empty list gives 0.
	/// </summary>
	int PrevIndex
	{
		get
		{
			if ( CurIndex == 0 )
			{
				if( List_Texture.Count == 0 )
				{
					return 0;
				}
				else
				{
					return (List_Texture.Count - 1);
				}
			}
			else
				return CurIndex - 1;
		}
	}

	/// <summary>
	/// Offsets from the current image's position. With it at x 0 and nPlusWidth 0, the previous
	/// image goes to x -1280; with nPlusWidth 1920 it goes to -3200. A null current entry yields
	/// Vector3.zero.
	/// </summary>
	Vector3 PrevPosition
	{
		get
		{
			if ( List_Texture[CurIndex] == null )
			{
				return Vector3.zero;
			}

			return new Vector3(
				List_Texture[CurIndex].transform.localPosition.x - 1280.0f - (nPlusWidth),
				List_Texture[CurIndex].transform.localPosition.y,
				List_Texture[CurIndex].transform.localPosition.z);
		}
	}

	/// <summary>
	/// Wraps forwards: with 3 images, CurIndex 2 gives 0. With one image it equals CurIndex, and
	/// PrepareMove relies on that to skip placing neighbours.
	/// </summary>
	int NextIndex
	{
		get
		{
			if ( (CurIndex + 1) >= List_Texture.Count )
				return 0;
			else
				return (CurIndex + 1);
		}
	}

	Vector3 NextPosition
	{
		get
		{
			if ( List_Texture[CurIndex] == null )
			{
				return Vector3.zero;
			}

			return new Vector3(
				List_Texture[CurIndex].transform.localPosition.x + 1280.0f + (nPlusWidth),
				List_Texture[CurIndex].transform.localPosition.y,
				List_Texture[CurIndex].transform.localPosition.z);
		}
	}

	bool isTweenMoving = false;
	/// <summary>
	/// Acts as the move guard. It returns false while a tween is in progress; otherwise it sets the
	/// flag and dims both buttons, and only ReleaseButton clears the flag.
	/// </summary>
	bool LockButton()
	{
		if ( isTweenMoving == true )
			return false;

		isTweenMoving = true;

		if ( m_PrevButton != null )
		{
			m_PrevButton.color = m_DisableButtonTint;
		}
		if ( m_NextButton != null )
		{
			m_NextButton.color = m_DisableButtonTint;
		}

		return true;
	}

	/// <summary>
	/// Restores the button tint and re-lays the slides through PrepareMove, which puts the camera
	/// back at the origin with the new current image there.
	/// </summary>
	public void ReleaseButton()
	{
		isTweenMoving = false;

		if ( m_PrevButton != null )
		{
			m_PrevButton.color = m_ActiveButtonTint;
		}
		if ( m_NextButton != null )
		{
			m_NextButton.color = m_ActiveButtonTint;
		}

		PrepareMove();
	}
	#endregion


	//----------------------------------------------------------------------------
	#region EVENTS
	public void MoveTweenNext()
	{
		// Without a camera both moves do nothing, including automatic ones.
		if ( m_TweenCamera == null )
			return;

		if ( LockButton() == false )
			return;

		// CurTexture -> NextTexture
		m_TweenCamera.ResetToBeginning();
		// From and to are read before CurIndex changes. The neighbour positions come from the last
		// PrepareMove, so the camera travels 1280 + nPlusWidth units to the right.
		m_TweenCamera.from = List_Texture[CurIndex].transform.localPosition;
		m_TweenCamera.to   = List_Texture[NextIndex].transform.localPosition;
		m_TweenCamera.enabled = true;
		m_TweenCamera.PlayForward();

		// ETC
		m_fElapsedTime = 0.0f;

		// Change Texture Index
		CurIndex = NextIndex;
	}

	public void MoveTweenPrev()
	{
		if ( m_TweenCamera == null )
			return;

		if ( LockButton() == false )
			return;

		// CurTexture -> PrevTexture
		m_TweenCamera.ResetToBeginning();
		// Mirrors MoveTweenNext, travelling left toward the image PrepareMove placed at
		// PrevPosition.
		m_TweenCamera.from = List_Texture[CurIndex].transform.localPosition;
		m_TweenCamera.to   = List_Texture[PrevIndex].transform.localPosition;
		m_TweenCamera.enabled = true;
		m_TweenCamera.PlayForward();

		// ETC
		m_fElapsedTime = 0.0f;

		// Change Texture Index
		CurIndex = PrevIndex;
	}
	#endregion

	//----------------------------------------------------------------------------
	void PrepareMove()
	{
		// An empty list or a missing current image leaves the layout as it is.
		if ( CurIndex >= List_Texture.Count || List_Texture[CurIndex] == null )
			return;

		// Hides every slide first, so only the current image and its two neighbours remain active.
		for ( int i = 0; i < List_Texture.Count; ++i )
		{
			if ( List_Texture[i] != null )
				List_Texture[i].gameObject.SetActive(false);
		}

		// Current
		List_Texture[CurIndex].transform.localPosition = Vector3.zero;
		List_Texture[CurIndex].gameObject.SetActive(true);
		if( m_TweenCamera != null )
		{
			m_TweenCamera.transform.localPosition = Vector3.zero;
		}

		// Prev
		if ( PrevIndex != CurIndex )
		{
			// With two images PrevIndex and NextIndex name the same slide. The Next step runs last
			// and leaves that slide on the right.
			List_Texture[PrevIndex].gameObject.SetActive(true);
			List_Texture[PrevIndex].transform.localPosition = PrevPosition;
		}

		// Next
		if ( NextIndex != CurIndex )
		{
			List_Texture[NextIndex].gameObject.SetActive(true);
			List_Texture[NextIndex].transform.localPosition = NextPosition;
		}
	}
}
