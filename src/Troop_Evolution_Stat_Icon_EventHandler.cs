/*
 * Shows a stat icon as on or off, either by swapping the sprite name or by switching the m_On and
 * m_Off objects, depending on m_eStatIconType. It also shows or hides an optional effect object on
 * the transition from off.
 */
using UnityEngine;

public class Troop_Evolution_Stat_Icon_EventHandler : CacheObject
{
    #region [SerializeField]
    [SerializeField]
    private UISprite m_StatIcon;

    [SerializeField]
    GameObject m_EffectObject;
	#endregion
	
	#region [enum define]
    public enum eStatIconType
    {
        E_STAT_TYPE_IMAGE_NAME_CHANGE,
		E_STAT_TYPE_OBJECT_CHANGE,
    }
    #endregion

	#region [Serialize Field]
	[SerializeField]
	private eStatIconType m_eStatIconType;
	[SerializeField]
	GameObject m_On;
	[SerializeField]
	GameObject m_Off;
	#endregion

	#region [struct define]
	#endregion
	
	#region [member proc define]
	
    string m_OnSpriteName = string.Empty;
    string m_OffSpriteName = string.Empty;
    
	#endregion

	#region [static member define]
	#endregion

	#region [protery]

	bool m_bOn;
    #endregion
    
	#region [Mono Behaviour Override]
    /// <summary>
    /// Each enable hides the effect and resets the remembered state to off, so the next SetOnOff
    /// counts as a transition from off.
    /// </summary>
    private void OnEnable()
    {
		if (m_EffectObject != null)
		{
			m_EffectObject.SetActive(false);
		}

		m_bOn = false;
    }
    #endregion
    
	#region [structure static api]
	#endregion
	
	#region [ control callback function ]
    public int Ability_ID;


    /// <summary>
    /// Only stores the names; nothing changes on screen until SetOnOff is called.
    /// </summary>
    public void SetIconName(string OffIconName, string OnIconName)
    {
        m_OffSpriteName = OffIconName;
        m_OnSpriteName = OnIconName;
    }

	public void SetOnOff(bool bOn, bool EffectObjOn = false)
    {
		switch (m_eStatIconType)
		{
		case eStatIconType.E_STAT_TYPE_IMAGE_NAME_CHANGE:
			// With no sprite, the method returns here, so neither the effect nor m_bOn is updated.
			if (m_StatIcon == null)
				return;
			if (bOn)
                m_StatIcon.spriteName = m_OnSpriteName;
            else
                m_StatIcon.spriteName = m_OffSpriteName;
			break;
		case eStatIconType.E_STAT_TYPE_OBJECT_CHANGE:
			if (bOn)
			{
				if (m_On != null)
					m_On.SetActive(true);
				if (m_Off != null)
					m_Off.SetActive(false);
			}
			else
			{
				if (m_On != null)
					m_On.SetActive(false);
				if (m_Off != null)
					m_Off.SetActive(true);
			}
			break;
		}

		// The effect is set only when the previous state was off. Going from off to on with
		// EffectObjOn true shows it, and a later on-to-on call leaves it as it is.
		if (m_EffectObject != null && m_bOn == false)
        {
			m_EffectObject.SetActive(EffectObjOn);
        }

		m_bOn = bOn;
    }
    #endregion
}
