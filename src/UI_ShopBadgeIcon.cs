/*
 * Shows a shop badge as either a sprite or a text label, using a ShopBadgeTemplate found by badge
 * type and key. SetData fetches the template and calls Refresh. Refresh first hides both children
 * and the object itself, and shows the object again only when a template exists, its type and time
 * type are set, and a period badge's window contains the current time.
 */
using UnityEngine;
using System;

public class UI_ShopBadgeIcon : CacheObject
{
	[SerializeField]
	private UISprite m_BadgeIcon;
	[SerializeField]
	private UILabel m_BadgeString;

	/// <summary>
	/// Null when no template matches; Refresh then leaves the badge hidden.
	/// </summary>
	private ShopBadgeTemplate m_Template;

	/// <summary>
	/// 뱃지 아이콘 초기값 셋팅
	/// </summary>
	public void InitUI()
	{
		if (m_BadgeIcon != null)
		{
			m_BadgeIcon.gameObject.SetActive(false);
		}

		if (m_BadgeString != null)
		{
			m_BadgeString.gameObject.SetActive(false);
		}

		SelfObject.SetActive(false);
	}

	/// <summary>
	/// 뱃지 SET
	/// </summary>
	public void SetData(eShopBadgeType bType, string key)
	{
		m_Template = BaseManager<ShopDataManager>.Instance.GetShopBadgeTemplate(bType, key);
		Refresh();
	}

	/// <summary>
	/// 갱신
	/// </summary>
	public void Refresh()
	{
		// 초기화
		InitUI();

		// 테이블 데이터 없으면 리턴
		if (m_Template == null)
		{
			return;
		}

		// 뱃지 타입에 따라 처리
		if (m_Template.Type == eShopBadgeType.NONE || m_Template.TimeType == eShopBadgeTimeType.NONE)
		{
			return;
		}

		// 기간제일 경우 기간 체크
		if(m_Template.TimeType == eShopBadgeTimeType.PERIOD)
		{
			// Uses the local clock; the badge shows when StartTime <= now <= EndTime.
			DateTime curServerTime = DateTime.Now;
			if (m_Template.StartTime > curServerTime ||
				m_Template.EndTime < curServerTime)
			{
				return;
			}
		}

		switch(m_Template.Type)
		{
			case eShopBadgeType.NONE:
				return;

			// For icon types UI_Data is a sprite name, and for the string types below it is a
			// string-table key.
			case eShopBadgeType.LOBBY_BUTTON_ICON:
			case eShopBadgeType.PACKAGE_SHOP_TAB_ICON:
			case eShopBadgeType.PACKAGE_SHOP_TEMPLATE_ICON:
			case eShopBadgeType.TOTAL_SHOP_TAB_ICON:
			case eShopBadgeType.TOTAL_SHOP_TEMPLATE_ICON:
				if (m_BadgeIcon != null)
				{
					m_BadgeIcon.gameObject.SetActive(true);
					m_BadgeIcon.spriteName = m_Template.UI_Data;
				}
				break;

			case eShopBadgeType.TOTAL_SHOP_TEMPLATE_STRING:
			case eShopBadgeType.GACHA_SHOP_STRING:
				if (m_BadgeString != null)
				{
					m_BadgeString.gameObject.SetActive(true);
					m_BadgeString.text = BaseManager<StringTable>.Instance.GetString(m_Template.UI_Data);
				}

				break;

			// Unlisted types show neither child, yet the object is still activated below.
			default:
				break;
		}

		// 갱신 후 보여준다.
		SelfObject.SetActive(true);
	}
}
