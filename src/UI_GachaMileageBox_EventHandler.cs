/*
 * Controls how one mileage reward box looks: SetBoxOn shows either the on or the off object, and
 * InitGetMileageIcon and SetGetSprite hide or show the claimed sprite.
 */
using UnityEngine;

public class UI_GachaMileageBox_EventHandler : CacheObject
{
	[SerializeField] private GameObject m_OnObject;
	[SerializeField] private GameObject m_OffObject;
	[SerializeField] private GameObject m_GetSprite;

	public void SetBoxOn(bool bOn)
	{
		if (this.m_OnObject != null)
		{
			this.m_OnObject.SetActive(bOn);
		}

		if (this.m_OffObject != null)
		{
			this.m_OffObject.SetActive(!bOn);
		}
	}

	public void InitGetMileageIcon()
	{
		if (this.m_GetSprite != null)
		{
			this.m_GetSprite.SetActive(false);
		}
	}
	/// <summary>
	/// Passing true hides both the on and off objects, leaving only the claimed sprite visible.
	/// </summary>
	public void SetGetSprite(bool _active)
	{
		if(this.m_GetSprite != null)
		{
			this.m_GetSprite.SetActive(_active);
		}

		if (this.m_OnObject != null)
		{
			this.m_OnObject.SetActive(!_active);
		}
		if (this.m_OffObject != null)
		{
			this.m_OffObject.SetActive(!_active);
		}
	}
}
