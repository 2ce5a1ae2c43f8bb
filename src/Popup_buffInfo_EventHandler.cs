/*
 * Buff information popup that lists the player's active buffs in one NGUI grid. Refresh empties
 * the grid and refills it with one cloned m_GridItem per member card, hot-time effect and booster,
 * in that order, then repositions the grid; Init simply runs Refresh. Each entry is filled through
 * Popup_buffInfo_GridItem_EventHandler: hot-time entries get a fixed time-range text, while member
 * cards and boosters get a running countdown.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Popup_buffInfo_EventHandler : BasePopup 
{
	[SerializeField]
	UIGrid			m_Grid;
	[SerializeField]
	GameObject		m_GridItem;

	public void Init()
	{
		Refresh();
	}

	protected override void Refresh()
	{
		NGUITools.DestroyChildren(m_Grid.transform);

		MakeMemberCardGrid();
		MakeHottimeGrid();
		MakeBoosterGrid();

		// Called after all children are added so the grid lays out the new entries.
		m_Grid.Reposition();
	}
	
	private void MakeHottimeGrid()
	{
		if (string.IsNullOrEmpty(BaseManager<HotTimeManager>.Instance.CurrentHotTimeKey))
			return;

		HotTimeData		hotTimeData = BaseManager<HotTimeManager>.Instance.GetHotTimeData(BaseManager<HotTimeManager>.Instance.CurrentHotTimeKey);
		if (hotTimeData == null)
			return;

		string			strTimeFormat = string.Empty;
		// Hours are unpadded and minutes padded to two digits, so a window of 9:05 to 21:30 reads
		// "(9:05) ~ (21:30)".
		strTimeFormat = string.Format("({0}:{1:D2}) ~ ({2}:{3:D2})", hotTimeData.START_HOUR, hotTimeData.START_MINUTE, hotTimeData.END_HOUR, hotTimeData.END_MINUTE);

		for (int i = 0; i < hotTimeData.EFFECT_TEMPLATE_KEY.Count; i++)
		{
			if (string.IsNullOrEmpty(hotTimeData.EFFECT_TEMPLATE_KEY[i]))
				continue;

			GameObject		grid = NGUITools.AddChild(m_Grid.gameObject, m_GridItem);
			if (grid == null)
				continue;

			string key = hotTimeData.EFFECT_TEMPLATE_KEY[i];
			// Each effect key resolves to a UI key through DicHotTimeEffectInfo and then to an
			// icon and a tooltip string key through DicHotTimeUIData; a missing link moves on to
			// the next key.
			if (!BaseManager<HotTimeManager>.Instance.DicHotTimeEffectInfo.ContainsKey(key))
				continue;

			int nHotTimeUIKey = BaseManager<HotTimeManager>.Instance.DicHotTimeEffectInfo[key].HOT_TIME_UI_KEY;
			if (!BaseManager<HotTimeManager>.Instance.DicHotTimeUIData.ContainsKey(nHotTimeUIKey))
				continue;

			string			hotTimeIcon = BaseManager<HotTimeManager>.Instance.DicHotTimeUIData[nHotTimeUIKey].HOT_TIME_ICON;
			string			hotTimeTooltip = BaseManager<HotTimeManager>.Instance.DicHotTimeUIData[nHotTimeUIKey].HOT_TIME_STRING;
			Popup_buffInfo_GridItem_EventHandler		buffGrid = grid.GetComponent<Popup_buffInfo_GridItem_EventHandler>();
			if (buffGrid == null)
				continue;
			buffGrid.BUFF_TYPE = eBuffType.E_BUFF_HOTTIME;
			buffGrid.SetGrid(strTimeFormat, hotTimeIcon, hotTimeTooltip);
		}
	}

	private void MakeBoosterGrid()
	{
		foreach (var item in BaseManager<UserManager>.Instance.GetSelf().Booster_Instance_manager.DicBooster)
		{
			// Null boosters and boosters with zero AddTime get no row; the UI template is looked
			// up by the booster type's enum name.
			if (item.Value == null)
				continue;

			if (item.Value.AddTime == 0)
				continue;

			GameObject		grid = NGUITools.AddChild(m_Grid.gameObject, m_GridItem);
			if (grid == null)
				continue;

			Popup_buffInfo_GridItem_EventHandler	buffGrid = grid.GetComponent<Popup_buffInfo_GridItem_EventHandler>();
			if (buffGrid == null)
				continue;

			BoosterUITemplate	boosterUITemplate = BaseManager<BoosterManager>.Instance.GetBoosterUITemplate(item.Value.BoosterTemplate.BoosterType.ToString());
			if (boosterUITemplate == null)
				continue;

			string iconName = boosterUITemplate.LOBBY_ICON;
			string strTitleTooltip =boosterUITemplate.BOOSTER_POPUP_TOOLTIP;
			// StartTime and AddTime go to the countdown overload, which runs the grid item's
			// TimeChecker.
			buffGrid.SetGrid(item.Value.StartTime, item.Value.AddTime, iconName, strTitleTooltip);
		}
	}

	private void MakeMemberCardGrid()
	{
		// Nothing is listed unless the player owns an item of the member card subtype.
		if (!BaseManager<UserManager>.Instance.GetSelf().Item_Instance.HasAlreadyItem(eItemSubTypeData.E_ITEM_SUB_TYPE_MEMBER_CARD))
			return;

		List<int>		listMemberCardItemTemplate = BaseManager<ItemManager>.Instance.GetMembercardTemplate(eItemSubTypeData.E_ITEM_SUB_TYPE_MEMBER_CARD);
		if (listMemberCardItemTemplate == null)
			return;

		for (int i = 0; i < listMemberCardItemTemplate.Count; i++)
		{
			ItemInstanceInfo itemInstance = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(listMemberCardItemTemplate[i]);
			if (itemInstance == null)
				continue;

			long expireTime = itemInstance.EXPIRE_TIME;
			// An owned card with zero expire time gets no row.
			if (expireTime == 0)
				continue;

			GameObject grid = NGUITools.AddChild(m_Grid.gameObject, m_GridItem);
			if (grid == null)
				continue;

			Popup_buffInfo_GridItem_EventHandler buffGrid = grid.GetComponent<Popup_buffInfo_GridItem_EventHandler>();
			if (buffGrid == null)
				continue;

			string strMembercardIconState = BaseManager<ItemManager>.Instance.GetItemInfo(itemInstance.Template, eItemInfoDataType.ICON);
			string strTooltip = string.Empty;
			// An icon name containing "7" selects the 7-day tooltip and icon; any other name
			// selects the 30-day ones.
			if (strMembercardIconState.Contains("7"))
			{
				strTooltip = HavanaString.GetCommonString(eHavanaStringKey.STRING_MEMBERCARD_BUFF_7);
				strMembercardIconState = "Ui_All_Icon_7day_Member";
			}
			else
			{
				strTooltip = HavanaString.GetCommonString(eHavanaStringKey.STRING_MEMBERCARD_BUFF_30);
				strMembercardIconState = "Ui_All_Icon_30day_Member";
			}

			// The checker is switched to START_TO_RESTTIME before SetGrid, which passes the expire
			// time as the start argument and 0 as the remaining time.
			buffGrid.SetTimeChecker();
			buffGrid.SetGrid(expireTime, 0, strMembercardIconState, strTooltip);
		}
	}
}
