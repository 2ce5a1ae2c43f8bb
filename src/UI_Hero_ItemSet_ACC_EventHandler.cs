/*
 * Accessory variant of the set panel. The base Refresh first draws the set name, the descriptions
 * and the armor-part icons. This override then lights the neck and ring part icons for each
 * equipped item that belongs to the set. Unlike the base SetCharacterAndSetItem, it does not
 * reassign the slot-2 sprite names.
 */
using UnityEngine;

public class UI_Hero_ItemSet_ACC_EventHandler : UI_Hero_ItemSet_EventHandler
{
	// action
	public override void SetCharacterAndSetItem(CharacterInstanceData charInstanceData, SetItemTemplate setItemTemplate)
	{
		// Init runs first so icons lit for a previous character or set go back to off before
		// Refresh lights the current ones.
		Init();

		m_charInstanceData = charInstanceData;
		m_setItemTemplate = setItemTemplate;
		Refresh();
	}

	public override void Refresh()
	{

		base.Refresh();

		if (m_charInstanceData != null && m_setItemTemplate != null && m_arrPartsOnSprite != null && m_arrPartsOnSprite.Length > 0)
		{
			ItemInstanceInfo itemInstance = null;
			for (int i = 0; i < m_charInstanceData.ListItemInfo.Count; i++)
			{
				itemInstance = m_charInstanceData.ListItemInfo[i];
				if (itemInstance == null)
				{
					continue;
				}
				if (!m_setItemTemplate.IsCheckSet(itemInstance))
				{
					continue;
				}

				// NECK lights slot 0 and RING lights slot 1, on top of whatever the base Refresh
				// already lit; a slot whose off sprite is missing is skipped.
				if (itemInstance.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING)
				{
                    if (m_arrPartsOffSprite.Length < 2 || m_arrPartsOffSprite[1] == null)
                    {
                        continue;
                    }
					m_arrPartsOffSprite[1].enabled = false;
					m_arrPartsOnSprite[1].enabled = true;
				}
				else if (itemInstance.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK)
				{
                    if (m_arrPartsOffSprite.Length < 1 || m_arrPartsOffSprite[0] == null)
                    {
                        continue;
                    }
					m_arrPartsOffSprite[0].enabled = false;
					m_arrPartsOnSprite[0].enabled = true;
				}
			}
		}
	}
}
