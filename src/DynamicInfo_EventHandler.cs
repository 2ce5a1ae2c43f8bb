/*
 * Carries the selected character, skill index and item template for an information popup, and
 * UpdateComponent relays a refresh to every other iPopupSystem component under the same
 * GameObject.
 */
using UnityEngine;

/// <summary>
/// Object를 선택하면 정보창을 만들어주는 handler
/// </summary>
public class DynamicInfo_EventHandler : iPopupSystem
{
    #region Property

    private CharacterInstanceData	m_characterInstanceData = null;
    public CharacterInstanceData CHARACTER_INSTANCE_DATA
	{
		get { return this.m_characterInstanceData; }
		set { this.m_characterInstanceData = value; }
	}

    private int						m_nSkillIndex = 0;
    public int SKILL_INDEX
	{
		get { return this.m_nSkillIndex; }
		set { this.m_nSkillIndex = value; }
	}

    private BaseItemTemplate		m_baseItemTemplate = null;
    public BaseItemTemplate ITEM_TEMPLATE
	{
		get { return this.m_baseItemTemplate; }
		set { this.m_baseItemTemplate = value; }
	}

    #endregion // Property

    #region Public Method

    public override void UpdateComponent()
	{
		iPopupSystem[] add_popup_array = this.gameObject.GetComponentsInChildren<iPopupSystem>();
		if(null == add_popup_array)
			return;

		foreach(iPopupSystem add_popup in add_popup_array)
		{
			// GetComponentsInChildren also returns this component itself, so skipping it keeps
			// UpdateComponent from calling itself endlessly.
			if( add_popup != this )
				add_popup.UpdateComponent();
		}
	}
	
	#endregion // Public Method
}
