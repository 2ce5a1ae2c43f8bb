/*
 * Routes UI requests to handlers. The constructor fills an array indexed by eUIProcType, and
 * ProcessUI walks a dictionary whose keys are enum names, handing each message to the handler for
 * its key. The popup handler chooses one window type from the message, opens that window through
 * PopupManager and initialises its component. The scroll touch handler passes the message to the
 * ScrollTouch on the target widget.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIUtil
{
	// Delegate
	delegate void UIDelegate(UIMessage uiMessage);
	/// <summary>
	/// One slot per eUIProcType value; slots without a handler stay null, and ProcessUI skips them.
	/// </summary>
	private UIDelegate[] m_arrDelegates;
	
	
	public UIUtil()
	{
		// GetValues counts all five members, NONE and MAX included, so the array has slots 0 to 4,
		// and MAX (3) lands on a null slot.
		int nTypeNumber = Enum.GetValues(typeof(eUIProcType)).Length;
		m_arrDelegates = new UIDelegate[nTypeNumber];
		
		m_arrDelegates[(int)eUIProcType.REFRESHITEM] = _RefreshItem;
		m_arrDelegates[(int)eUIProcType.POPUP_WINDOW] = _ShowPopupPage;
		m_arrDelegates[(int)eUIProcType.SCROLLTOUCH] = _ResizeScrollTouch;
	}
	
	public void ProcessUI(Dictionary<string, UIMessage> dicUiMessage)
	{
		foreach(KeyValuePair<string, UIMessage> kvp in dicUiMessage)
		{
			// IsDefined matches names exactly and case-sensitively, so the case-insensitive Parse
			// only sees keys that already match: "SCROLLTOUCH" dispatches, while "ScrollTouch" is
			// skipped.
			if(!Enum.IsDefined(typeof(eUIProcType), kvp.Key)) continue;
			
			eUIProcType type = (eUIProcType)Enum.Parse(typeof(eUIProcType), kvp.Key, true);
			
			UIDelegate del = m_arrDelegates[(int)type];
			
			if(del != null)
			{
				// Each entry's own message goes to the handler, in the dictionary's enumeration
				// order.
				del(kvp.Value);
			}
		}
	}
	

	#region INVENTORY
	private void _RefreshItem(UIMessage uiMessage)
	{
	}
	#endregion INVENTORY
	
	#region POPUP
	
	private void _ShowPopupPage(UIMessage uiMessage)
	{
		// Stays NONE unless a rule below matches. Reward data takes precedence over POPUP_TYPE, so
		// a message with both opens the reward popup. Any POPUP_TYPE not listed leaves NONE, which
		// no case handles.
		ePopupType ePopup = ePopupType.NONE;
		
		
		if (uiMessage.POST_BOX_REWARD_DATA != null)
		{
			ePopup =  ePopupType.ITEM_REWARD_INFO;
		}
		else if (uiMessage.POPUP_TYPE == ePopupType.POPUP_LOGIN_REWARD)
		{
			ePopup =  ePopupType.POPUP_LOGIN_REWARD;
		}
		else if (uiMessage.POPUP_TYPE == ePopupType.POST_BOX_NOTICE)
		{
			ePopup = ePopupType.POST_BOX_NOTICE;
		}
		else if (uiMessage.POPUP_TYPE == ePopupType.POPUP_MESSAGE)
		{
			ePopup =  ePopupType.POPUP_MESSAGE;
		}
		else if (uiMessage.POPUP_TYPE == ePopupType.POPUP_MONSTERINFO)
		{
			ePopup = ePopupType.POPUP_MONSTERINFO;
		}
		else if (uiMessage.POPUP_TYPE == ePopupType.POPUP_BOSS_MONSTERINFO)
		{
			ePopup = ePopupType.POPUP_BOSS_MONSTERINFO;
		}
		else if (uiMessage.POPUP_TYPE == ePopupType.POPUP_EQUIP_ITEMINFO)
		{
			ePopup =  ePopupType.POPUP_EQUIP_ITEMINFO;
		}
		else if (uiMessage.POPUP_TYPE == ePopupType.POPUP_NORMAL_ITEMINFO)
		{
			ePopup = ePopupType.POPUP_NORMAL_ITEMINFO;
		}
		else if (uiMessage.POPUP_TYPE == ePopupType.POPUP_MASTERINFO)
		{
			ePopup = ePopupType.POPUP_MASTERINFO;
		}
		
		switch(ePopup)
		{
			case ePopupType.ITEM_REWARD_INFO:
			{
				// An empty reward table, such as one where every entry was filtered out, opens
				// nothing.
				if (uiMessage.POST_BOX_REWARD_DATA.m_dicItemRewards.Count == 0)
				{
					return;
				}
				
				GameObject goPopupRewardInfo = BaseManager<PopupManager>.Instance.POPUP_UI.GetWindow(ePopupType.ITEM_REWARD_INFO);
				if (goPopupRewardInfo == null)
				{
					return;
				}

				// The window is switched on before its component is looked up, so a missing
				// ItemRewardInfo leaves it shown but unfilled.
				Toggler.ToggleObject(goPopupRewardInfo, true);
				
				ItemRewardInfo itemRewardEventHandler = goPopupRewardInfo.GetComponent<ItemRewardInfo>();
				if (itemRewardEventHandler == null)
				{
					return;
				}
				
				itemRewardEventHandler.RefreshItemRewardInfo(uiMessage);
				
				break;
			}
			// Chosen above but opens nothing here.
			case ePopupType.POPUP_LOGIN_REWARD:
				break;
			case ePopupType.POST_BOX_NOTICE:
			{
				GameObject goPopupPostOpenInfo = BaseManager<PopupManager>.Instance.POPUP_UI.GetWindow(ePopupType.POST_BOX_NOTICE);
				if (goPopupPostOpenInfo == null)
				{
					return;
				}
				
				Toggler.ToggleObject(goPopupPostOpenInfo, true);
				
				break;
			}
			case ePopupType.POPUP_MESSAGE:
			{
				
				GameObject goPopupMessageInfo = BaseManager<PopupManager>.Instance.POPUP_UI.GetWindow(ePopupType.POPUP_MESSAGE);
				if (goPopupMessageInfo == null)
				{
					return;
				}
				
				Toggler.ToggleObject(goPopupMessageInfo, true);
				
				Popup_Message popupMessage = goPopupMessageInfo.GetComponent<Popup_Message>();
				if (popupMessage == null)
				{
					return;
				}
				
				// Opened with the message's own STRING_MESSAGE as its text, empty when it has none.
				popupMessage.init(uiMessage.STRING_MESSAGE != null ? uiMessage.STRING_MESSAGE.m_strValue : string.Empty, false);
				
				break;
			}
			// Boss and normal monster info differ only in which window opens; both need template
			// data and pass it, with the character level, to the same handler type.
			case ePopupType.POPUP_BOSS_MONSTERINFO:
			{
				if (uiMessage.POPUP_CHARACTER_INFO.m_CharacterTemplateData == null)
				{
					return;
				}
				
				GameObject goPopupMonsterInfo = BaseManager<PopupManager>.Instance.POPUP_UI.GetWindow(ePopupType.POPUP_BOSS_MONSTERINFO);
				if (goPopupMonsterInfo == null)
				{
					return;
				}
				
				Toggler.ToggleObject(goPopupMonsterInfo, true);
				
				StageInfo_MonsterPopupInfo_EventHandler monsterPopupInfo = goPopupMonsterInfo.GetComponent<StageInfo_MonsterPopupInfo_EventHandler>();
				CharacterTemplateData characterTemplateData = uiMessage.POPUP_CHARACTER_INFO.m_CharacterTemplateData;
				int n = uiMessage.POPUP_CHARACTER_INFO.m_nCharacterLV;
				
				monsterPopupInfo.Init(characterTemplateData, n);
				break;
			}
			case ePopupType.POPUP_MONSTERINFO:
			{
				if (uiMessage.POPUP_CHARACTER_INFO.m_CharacterTemplateData == null)
				{
					return;
				}
				
				GameObject goPopupMonsterInfo = BaseManager<PopupManager>.Instance.POPUP_UI.GetWindow(ePopupType.POPUP_MONSTERINFO);
				if (goPopupMonsterInfo == null)
				{
					return;
				}
				
				Toggler.ToggleObject(goPopupMonsterInfo, true);
				
				StageInfo_MonsterPopupInfo_EventHandler monsterPopupInfo = goPopupMonsterInfo.GetComponent<StageInfo_MonsterPopupInfo_EventHandler>();
				CharacterTemplateData characterTemplateData = uiMessage.POPUP_CHARACTER_INFO.m_CharacterTemplateData;
				int n = uiMessage.POPUP_CHARACTER_INFO.m_nCharacterLV;
				
				monsterPopupInfo.Init(characterTemplateData, n);
				break;
			}
			// Equip and normal item info share the same steps and handler type; only the window
			// differs, and both need an item template.
			case ePopupType.POPUP_EQUIP_ITEMINFO:
			{
				if (uiMessage.POPUP_ITEM_INFO.m_itemTemplate == null)
				{
					return;
				}

				GameObject goPopupEquipInfo = BaseManager<PopupManager>.Instance.POPUP_UI.GetWindow(ePopupType.POPUP_EQUIP_ITEMINFO);
				if (goPopupEquipInfo == null)
				{
					return;
				}

				Toggler.ToggleObject(goPopupEquipInfo, true);

				StageInfo_ItemPopupInfo_EventHandler itemPopupInfo = goPopupEquipInfo.GetComponent<StageInfo_ItemPopupInfo_EventHandler>();
				BaseItemTemplate itemTemplate = uiMessage.POPUP_ITEM_INFO.m_itemTemplate;
				
				itemPopupInfo.Init(itemTemplate);
				break;
			}
			case ePopupType.POPUP_NORMAL_ITEMINFO:
			{
				if (uiMessage.POPUP_ITEM_INFO.m_itemTemplate == null)
				{
					return;
				}
				
				GameObject goPopupNormalInfo = BaseManager<PopupManager>.Instance.POPUP_UI.GetWindow(ePopupType.POPUP_NORMAL_ITEMINFO);
				if (goPopupNormalInfo == null)
				{
					return;
				}
				
				Toggler.ToggleObject(goPopupNormalInfo, true);
				
				StageInfo_ItemPopupInfo_EventHandler itemPopupInfo = goPopupNormalInfo.GetComponent<StageInfo_ItemPopupInfo_EventHandler>();
				BaseItemTemplate itemTemplate = uiMessage.POPUP_ITEM_INFO.m_itemTemplate;
				
				itemPopupInfo.Init(itemTemplate);
				break;
			}
			case ePopupType.POPUP_MASTERINFO:
			{
				// Master info needs instance data; the window opens even when it lacks the
				// DeckSetting handler, which is then skipped.
				if (uiMessage.POPUP_CHARACTER_INFO.m_CharacterInstanceData == null)
				{
					return;
				}
				
				GameObject goPopupMasterInfo = BaseManager<PopupManager>.Instance.POPUP_UI.GetWindow(ePopupType.POPUP_MASTERINFO);
				if (goPopupMasterInfo == null)
				{
					return;
				}
				
				Toggler.ToggleObject(goPopupMasterInfo, true);
				
				DeckSetting_MasterPopupInfo_EventHandler masterInfoEventHandler = goPopupMasterInfo.GetComponent<DeckSetting_MasterPopupInfo_EventHandler>();
				CharacterInstanceData characterInstanceData = uiMessage.POPUP_CHARACTER_INFO.m_CharacterInstanceData;
				if(masterInfoEventHandler != null)
				{
					masterInfoEventHandler.Init(characterInstanceData, false);
				}
				break;
			}
		}
	}
	#endregion POPUP
	
	private void _ResizeScrollTouch(UIMessage uiMessage)
	{
		// Both the widget and the grid must be set; the ScrollTouch on the widget then resizes
		// itself from the message.
		if(uiMessage.SCROLL_TOUCH_INFO.TARGET_WIDGET == null) return;
		if(uiMessage.SCROLL_TOUCH_INFO.TARGETGRID == null) return;
		
		ScrollTouch st = uiMessage.SCROLL_TOUCH_INFO.TARGET_WIDGET.GetComponent<ScrollTouch>();
		st.RefreshScrollTouchSize(uiMessage);
	}
}
