/*
 * Slot behaviour for the dismantle grid: a click passes the slot's item to the dismantle screen's
 * SelectItem, and Refresh shows the marker while that item is picked.
 */
using UnityEngine;

public class UI_ResolutionSlot_EventHandler : CacheObject
{
	/// <summary>
	/// Static, so the handler found by the first lookup is shared by every slot. It is searched for
	/// again only once it compares equal to null, for example after it has been destroyed.
	/// </summary>
	static private	UI_Resoluion_EventHandler	m_eventHandler = null;
	[SerializeField]
	private GameObject		m_SelectObject = null;

	public	UI_Resoluion_EventHandler	EVENT_HANDLER
	{
		get
		{
			if (m_eventHandler == null)
			{
				m_eventHandler = FindObjectOfType<UI_Resoluion_EventHandler>();
			}
			return	m_eventHandler;
		}
	}

	private	void	OnEnable()
	{
		Refresh();
	}

	public	void	OnClickSlot()
	{
		InvenStorageSlot		slot			= SelfObject.GetComponent<InvenStorageSlot>();
		EVENT_HANDLER.SelectItem(slot.ItemInstance);

		Refresh();
	}

	public	void	Refresh()
	{
		InvenStorageSlot		slot			= SelfObject.GetComponent<InvenStorageSlot>();
		if (EVENT_HANDLER.IsSelectItem(slot.ItemInstance))
		{
			m_SelectObject.SetActive(true);
		}
		else
		{
			m_SelectObject.SetActive(false);
		}
	}
}
