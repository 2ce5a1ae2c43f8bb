/*
 * Switches an NGUI label between an enable color and a disable color, and also switches the effect
 * color when m_bEffectColorChange is set. In TOGGLE_BY_BUTTON_IS_ENABLE mode it finds a UIToggle
 * and a UIButton on this object or a parent and caches their states. Each frame it repaints
 * through ChangeColor, but only when either state has changed. In TOGGLE_BY_SCRIPT mode Update
 * does nothing, and colors change only when other code calls ToggleLabel_By_Script. The mode is
 * read once in Awake, so setting TOGGLE_MODE later changes Update's branch but not the setup.
 */
using UnityEngine;

public class UIToggleLabel : MonoBehaviour {
	
	[SerializeField] 
	private eLabelToggleMode m_ToggleMode;
	
	[SerializeField] 
	private UIToggle m_UIToggle = null;
	[SerializeField] 
	private UIButton m_UIButton = null;
	
	[SerializeField] 
	private UILabel m_UILabel = null;
	
	
	[SerializeField] 
	private bool m_bEffectColorChange = false;
	
	/// <summary>
	/// The toggle's isChecked as last seen; Update compares against it to detect a change.
	/// </summary>
	private bool m_bToggleChecked = false;
	[SerializeField] 
	private Color m_EnableColor = Color.white;
	[SerializeField] 
	private Color m_DisableColor = Color.gray;
	
	[SerializeField] 
	private bool m_OnAutoUpdate = true;
	[SerializeField] 
	private Color m_EffectEnableColor = Color.white;
	[SerializeField] 
	private Color m_EffectDisableColor = Color.gray;
	
	/// <summary>
	/// The button's isEnabled as last seen, used like m_bToggleChecked.
	/// </summary>
	private bool m_bBtnEnable = true;
	
	
	
	
	
	// 스크립트로 명령한 상태값.
	private bool m_bLabelToggleCommand = true;
	
	
	
	/// <summary>
	/// Write-only; when set after Awake, no component lookup is done for the new mode.
	/// </summary>
	public eLabelToggleMode TOGGLE_MODE { set { m_ToggleMode = value; } }

	private void Awake()
	{
		switch(m_ToggleMode)
		{
		case eLabelToggleMode.TOGGLE_BY_BUTTON_IS_ENABLE :
		{

			
			// The lookup runs only when both references are unset, so if one was assigned in the
			// inspector the other stays null.
			if(m_UIToggle == null && m_UIButton == null)
			{
				m_UIToggle = gameObject.GetComponent<UIToggle>();
				if( m_UIToggle == null) m_UIToggle = gameObject.GetComponentInParent<UIToggle>(); // Parent로 토글이 드릴다운 되는 경우도 있다.
				
				m_UIButton = gameObject.GetComponent<UIButton>();
				if(m_UIButton == null) m_UIButton = gameObject.GetComponentInParent<UIButton>(); // Parent로 토글이 드릴다운 되는 경우도 있다.
			}


			if(m_UILabel == null)
				m_UILabel = gameObject.GetComponent<UILabel>();
			
			if( m_UIToggle != null)
				m_bToggleChecked = m_UIToggle.isChecked;
			if( m_UIButton != null)
				m_bBtnEnable = m_UIButton.isEnabled;
			
			ChangeColor();
		}
		break;
			
		case eLabelToggleMode.TOGGLE_BY_SCRIPT :
		{
			if(m_UILabel == null)
				m_UILabel = gameObject.GetComponent<UILabel>();
			
			// forceChange is needed because m_bLabelToggleCommand starts true; without it the call
			// would return early and the label would never get its enable colors.
			ToggleLabel_By_Script(true, true); // 스크립트 명령에 의해 엔에이블로 바꾼다.
		}
		break;
		}
	}
	
	void Update () 
	{
		switch(m_ToggleMode)
		{
		case eLabelToggleMode.TOGGLE_BY_BUTTON_IS_ENABLE :
		{
			if(m_UIToggle == null && m_UIButton == null)
				return;


			// When m_OnAutoUpdate is false, the label keeps the colors set in Awake until
			// ChangeColor is called from outside.
			if(m_OnAutoUpdate == true)
			{
				bool bChanged = false;

				if( m_UIButton != null )
				if( m_bBtnEnable != m_UIButton.isEnabled)
				{
					m_bBtnEnable = m_UIButton.isEnabled;
					bChanged = true;
				
				}

				if( m_UIToggle != null )
				if( m_bToggleChecked != m_UIToggle.isChecked)
				{
					m_bToggleChecked = m_UIToggle.isChecked;
					bChanged = true;
				}
					
				if( bChanged == true)
				{
					// UI에 Check 되어있는 토글이 있다면 레이블을 다른 색으로 바꾼다.
					ChangeColor();
				}
			}
		}
		break;
			
		case eLabelToggleMode.TOGGLE_BY_SCRIPT :
		{	
		}
		break;
		}
	}
	
	/// <summary>
	///  스크립트에서 명령한 경우  인에이블, 디스에이블은 그쪽에서 한번만 호쿨한다.
	/// 유니티 UI가 움직일때마다 초당 수번씩 호출하기 싫기 때문이다...
	/// </summary>
	public void ToggleLabel_By_Script(bool enabled, bool forceChange=false)
	{
		// With no label this returns before recording the command, so the requested state is not
		// remembered.
		if(m_UILabel == null)
			return;

		// 변경이 없다면 처리하지 않는다.
		if(m_bLabelToggleCommand == enabled && forceChange == false)
			return;
		
		m_bLabelToggleCommand = enabled;
		

		if(m_bLabelToggleCommand == true)
		{
			m_UILabel.color = m_EnableColor;		
			if (m_bEffectColorChange) m_UILabel.effectColor = m_EffectEnableColor;
		}
		else
		{
			m_UILabel.color = m_DisableColor;
			if (m_bEffectColorChange) m_UILabel.effectColor = m_EffectDisableColor;
		}
	}

	// UI버튼 또는 토글에 따라 온/오프 처리를 해주는 방식.
	public void ChangeColor()
	{
		if(m_UILabel == null)
			return;
		
		// The button takes priority. A disabled button forces the disable colors and returns. An
		// enabled button sets the enable colors, after which the toggle, if present, can override
		// them.
		if( m_UIButton != null)
		{
			if( m_UIButton.isEnabled == true)
			{
				m_UILabel.color = m_EnableColor;
				if (m_bEffectColorChange) m_UILabel.effectColor = m_EffectEnableColor;
			}
			else
			{
				m_UILabel.color = m_DisableColor;
				if (m_bEffectColorChange) m_UILabel.effectColor = m_EffectDisableColor;
				return; // 버튼이 비활성화 시 초기화하지 않는다...
			}
		}
		
		// For example, an enabled button with an unchecked toggle ends up with the disable colors.
		if( m_UIToggle != null)
		{
			if( m_UIToggle.isChecked== true)
			{
				m_UILabel.color = m_EnableColor;
				if(m_bEffectColorChange) m_UILabel.effectColor = m_EffectEnableColor;
			}
			else
			{
				m_UILabel.color = m_DisableColor;
				if(m_bEffectColorChange) m_UILabel.effectColor = m_EffectDisableColor;					
			}
		}
	}

}
