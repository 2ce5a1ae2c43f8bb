/*
 * Gates one piece of content UI on its open condition. Refresh decides open or closed: the guild
 * shop is open when the player has a guild, and every other type is checked with
 * UiInfoManager.CheckCondition under the enum's name. OpenContents and CloseContents then enable
 * or disable a button, toggle or collider according to the close type. They also switch the cover
 * object and this object's own collider the opposite way. OnClickContents shows the table's unopen
 * message as a popup while the content is closed.
 */
using UnityEngine;

// 컨텐츠의 전체적인 오픈 조건 체크하여 전체 UI 오픈 가능한 것들 체크해주는 클래스
public class UI_ContentsConditionChecker : CacheObject
{
	[SerializeField]
	private eUIInfoTableType	m_eUIInfoType		= eUIInfoTableType.NONE;
	[SerializeField]
	private eContentsUICloseType m_eCloseTpye		= eContentsUICloseType.E_CLOSE_TYPE_NONE;
	[SerializeField]
	private GameObject			m_ColseObject		= null;
	
	
	[Header("[TargetObject]")]
	[SerializeField]
	private UIButton			m_ButtonObject		= null;
	[SerializeField]
	private UIToggle			m_ToggleObject		= null;
	[SerializeField]
	private Collider			m_ColliderObject	= null;

	// 다른 조건 체크해서 꺼야하는 경우
	private Collider			m_SelfCollider		= null;

	/// <summary>
	/// Caches this object's own collider through CacheObject's SelfObject, for the open and close
	/// paths to switch.
	/// </summary>
	private void Awake()
	{
		if (null == m_SelfCollider)
			m_SelfCollider = SelfObject.GetComponent<Collider>();
	}	

	public void Refresh()
	{
		// A NONE type leaves every target exactly as it is.
		if (eUIInfoTableType.NONE == m_eUIInfoType)
			return;		

		bool bIsCheck = false;
		if (eUIInfoTableType.shop_guildshop == m_eUIInfoType)
			bIsCheck = BaseManager<ClientGuildManager>.Instance.IsGuildExist();
		else
			bIsCheck = BaseManager<UiInfoManager>.Instance.CheckCondition(m_eUIInfoType.ToString());
		
		if (true == bIsCheck)
			OpenContents();
		else
			CloseContents();
	}	

	private void CloseContents()
	{
		switch(m_eCloseTpye)
		{
		case eContentsUICloseType.E_CLOSE_TYPE_NONE:
			break;
		case eContentsUICloseType.E_CLOSE_TYPE_BUTTON_DISABLE:
			if (null != m_ButtonObject)
				m_ButtonObject.isEnabled = false;
			break;
		case eContentsUICloseType.E_CLOSE_TYPE_TOGGLE_DISABLE:
			if (null != m_ToggleObject)
			{
				// The toggle is unchecked before it is disabled; OpenContents re-enables it but
				// does not restore the value.
				m_ToggleObject.value = false;
				m_ToggleObject.enabled = false;
			}
			break;
		case eContentsUICloseType.E_CLOSE_TYPE_COLLIDER_DISABLE:
			if (null != m_ColliderObject)
				m_ColliderObject.enabled = false;
			break;
		}
		
		// The cover object is shown while closed and hidden in OpenContents.
		if (null != m_ColseObject)
			m_ColseObject.SetActive(true);
		
		// 클로즈 인데 컨테이너가 다른 조건 체크해서 끄는 경우
		if (null != m_SelfCollider)
		{
			m_SelfCollider.enabled = true;
		}
	}
	private void OpenContents()
	{
		switch(m_eCloseTpye)
		{
		case eContentsUICloseType.E_CLOSE_TYPE_NONE:
			break;
		case eContentsUICloseType.E_CLOSE_TYPE_BUTTON_DISABLE:
			if (null != m_ButtonObject)
				m_ButtonObject.isEnabled = true;
			break;
		case eContentsUICloseType.E_CLOSE_TYPE_TOGGLE_DISABLE:
			if (null != m_ToggleObject)				
				m_ToggleObject.enabled = true;			
			break;
		case eContentsUICloseType.E_CLOSE_TYPE_COLLIDER_DISABLE:
			if (null != m_ColliderObject)
				m_ColliderObject.enabled = true;
			break;
		}
		
		if (null != m_ColseObject)
			m_ColseObject.SetActive(false);
		
		// 오픈인데 컨테이너가 다른 조건 체크해서 끄는 경우
		if (null != m_SelfCollider)
		{
			m_SelfCollider.enabled = false;
		}			
	}
	/// <summary>
	/// Returns silently when the content is open. Otherwise the unopen key is resolved through
	/// StringTable and shown; an unknown type passes an empty key.
	/// </summary>
	public void OnClickContents()
	{
		switch(m_eUIInfoType)
		{
		case eUIInfoTableType.shop_guildshop:
			if (true == BaseManager<ClientGuildManager>.Instance.IsGuildExist())
				return;
			break;
		default:
			if (BaseManager<UiInfoManager>.Instance.CheckCondition(m_eUIInfoType.ToString()))
				return;
			break;
		}

		BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(BaseManager<UiInfoManager>.Instance.GetUnopenString(m_eUIInfoType.ToString())));
	}
	
	/// <summary>
	/// Unlike Refresh, the guild shop gets no special case here and is checked against the table
	/// like any other type.
	/// </summary>
	public bool IsOpenCondition()
	{
		if (eUIInfoTableType.NONE == m_eUIInfoType)
			return false;
		
		return BaseManager<UiInfoManager>.Instance.CheckCondition(m_eUIInfoType.ToString());
	}		
}
