using UnityEngine;

/// <summary>
/// ESC에 강제 콜백을 넣기 위해! UNITY_ANDROID가 아니어도 써본다!! ㄷㄷㄷ
/// </summary>
public	delegate	void	ESCFunction();

/// <summary>
/// Base class for popups. With the Destroy type a popup registers with PopupManager in Awake; with
/// the Disable type it registers on every OnEnable, because it is reused.
/// </summary>
public abstract class BasePopup : CacheObject
{
	public	delegate	void	CBFunction(GameObject popupObject, params object[] paramData);

	protected	object[]	m_arrOkCallBackParams	= null;
	protected	object[]	m_arrCancleCallBackParams	= null;

	protected	CBFunction	m_CancleCallBack	= null;
	protected	CBFunction	m_OKCallBack		= null;

	[SerializeField]
	private		ePopupDeleteType	m_ePopupDeleteType	= ePopupDeleteType.ePopupDeleteType_Destroy;

	public ePopupDeleteType PopupDeleteType
	{
		get { return m_ePopupDeleteType; }
	}

	public ESCFunction m_ESCCallBack	= null;
	
	//parent 게임 오브젝트
	public GameObject PARENT { get; set; }

	public	virtual	void	SetOkCallBack( CBFunction callback, params object[] paramData )
	{
		m_OKCallBack = callback;
		m_arrOkCallBackParams = paramData;
	}	

	public virtual void SetCancleCallBack(CBFunction callback, params object[] paramData)
	{
		m_CancleCallBack = callback;
		m_arrCancleCallBackParams = paramData;
	}

	protected virtual void Awake()
	{
		if(m_ePopupDeleteType == ePopupDeleteType.ePopupDeleteType_Destroy)
		{
			BaseManager<PopupManager>.Instance.ShowPopupPrefab(SelfObject);
		}
	}


	protected virtual void OnEnable()
	{
		if(m_ePopupDeleteType == ePopupDeleteType.ePopupDeleteType_Disable)
		{
			BaseManager<PopupManager>.Instance.ShowPopupPrefab(SelfObject);
		}
	}

	/// <summary>
	/// OK 버튼을 눌렀을 때 호출되는 함수
	/// </summary>
	public virtual void OnOkClick()
	{
		//! 콜백함수를 호출해준다
		if( m_OKCallBack != null )
		{
			m_OKCallBack(SelfObject, m_arrOkCallBackParams);
		}
	}

	/// <summary>
	/// Cancle 버튼을 눌렀을 때 호출되는 함수
	/// </summary>
	public virtual void OnCancleClick()
	{
		//! 뭔가 콜백함수가 있다면 호출해주고, 없다면 파괴만한다
		if( m_CancleCallBack != null )
		{
			m_CancleCallBack(SelfObject, m_arrCancleCallBackParams);
		}

		// Cancel always removes the popup, and it does so after the callback has run, so the
		// callback can still use SelfObject.
		DeleteSelfObject();
	}

	public virtual void DeleteSelfObject()
	{
		// A disabled popup that is already hidden is not deleted again.
		if(PopupDeleteType == ePopupDeleteType.ePopupDeleteType_Disable && !SelfObject.activeSelf)
			return;

		BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
	}

	public virtual void DisableFunc()
	{
		SelfObject.SetActive(false);
	}


	protected abstract void Refresh();

	#region escpopupmanager_escCallBack
	/// <summary>
	/// EscPopupManager에서 콜백함수를 등록하기 위한 팝업의 함수
	/// </summary>
	/// <param name="escCallback"></param>
	public virtual	void	SetEscCallBack( ESCFunction escCallback )
	{
		// A null callback is ignored, so any ESC callback already set stays in place.
		if (escCallback == null)
			return;

		m_ESCCallBack = null;
		m_ESCCallBack = escCallback;

		// The chained handler clears the ESC callback and then deletes the popup, so one ESC press
		// runs the given callback only once.
		m_ESCCallBack += SetEscCallBackNull;
	}

	/// <summary>
	/// SetEscCallBack에서 오버라이드 해줌으로써, 팝업의 원하는 함수를 콜백함수로 설정할 수 있음
	/// </summary>
	public virtual	void	SetEscCallBackNull()
	{	
		m_ESCCallBack = null;
		DeleteSelfObject();
	}	
	#endregion escpopupmanager_escCallBack
}
