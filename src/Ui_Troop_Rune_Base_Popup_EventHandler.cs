/*
 * Base for rune popups. Init activates the object, stores the parent rune handler and the item,
 * and draws the item in an EQUIP_OUT_SLOT grid cell. It then fills the stat rows from the item's
 * first dynamic grow data and finally calls the virtual RefreshRuneInfo. Subclasses override
 * RefreshRuneInfo to set titles and buttons after the tooltip is written.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ui_Troop_Rune_Base_Popup_EventHandler : BasePopup
{
	[Serializable]
	public class StatInfo
	{
		public UILabel m_StatTitleLabel;

		public UILabel m_StatDescLabel;
	}

	[Header("[Base - Ui_Troop_Rune_Base_Popup_EventHandler]")]
	public Ui_RuneGridItem_EventHandler m_Ui_RuneGridItem_EventHandler;

	public UILabel m_TitleLabel;

	public UILabel m_TooltipLabel;

	/// <summary>
	/// Stat rows in display order, written by index from the grow values.
	/// </summary>
	public List<Ui_Troop_Rune_Base_Popup_EventHandler.StatInfo> m_StatInfoList = new List<Ui_Troop_Rune_Base_Popup_EventHandler.StatInfo>();

	protected Troop_Rune_EventHandler PARENT_EVENTHANDLER
	{
		get;
		set;
	}

	public ItemInstanceInfo ITEM_INSTANCE_INFO
	{
		get;
		set;
	}

	public virtual void Init(Troop_Rune_EventHandler parent, ItemInstanceInfo itemInstanceInfo)
	{
		base.SelfObject.SetActive(true);
		this.PARENT_EVENTHANDLER = parent;
		this.ITEM_INSTANCE_INFO = itemInstanceInfo;
		this.m_Ui_RuneGridItem_EventHandler.Init(null, this.ITEM_INSTANCE_INFO, eRuneGridItemState.EQUIP_OUT_SLOT);
		this.Init_StatInfo(itemInstanceInfo);
		this.RefreshRuneInfo();
	}

	protected override void Refresh()
	{
	}

	protected virtual void RefreshRuneInfo()
	{
		if (this.m_TooltipLabel != null)
		{
			// With no item, the tooltip is cleared instead of keeping text from a previous item.
			if (this.ITEM_INSTANCE_INFO == null)
			{
				this.m_TooltipLabel.text = string.Empty;
			}
			else
			{
				this.m_TooltipLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(this.ITEM_INSTANCE_INFO.Template, eItemInfoDataType.TOOLTIP));
			}
		}
	}

	/// <summary>
	/// Destroys this popup object. The default popup calls it before opening the next popup.
	/// </summary>
	public void OnClick_Close()
	{
		base.DeleteSelfObject();
	}

	/// <summary>
	/// Each grow value writes into the entry at the same index; values beyond the list are not shown.
	/// itemInstanceInfo and the grow data are not null-checked.
	/// </summary>
	public void Init_StatInfo(ItemInstanceInfo itemInstanceInfo)
	{
		GrowTemplateData growTypeData = itemInstanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1);
		for (int i = 0; i < growTypeData.VALUES.Count; i++)
		{
			stGrowValue growValue = growTypeData.VALUES[i];
			if (this.m_StatInfoList != null && this.m_StatInfoList.Count > i)
			{
				// The row title key is "STRING_" plus the stat enum's name. Any name containing
				// "PER" is shown as a percentage.
				string statKey = "STRING_" + growValue.statusType.ToString("F");
				this.m_StatInfoList[i].m_StatTitleLabel.text = BaseManager<StringTable>.Instance.GetString(statKey);
				if (statKey.Contains("PER"))
				{
					float percentValue = (float)Math.Round((double)growValue.fValue, 1);
					// The displayed value is the stat times ten, turned into an int by RoundToInt
					// with the OFF mode, then times 0.1, which keeps one decimal place.
					percentValue = (float)HavanaGlobal.RoundToInt(growValue.fValue * 10f, eRoundingType.OFF);
					percentValue *= 0.1f;
					// Under "#.0", values below 1 get no leading zero, so 0.5 shows as ".5%".
					this.m_StatInfoList[i].m_StatDescLabel.text = StringUtils.Append(new string[]
					{
						percentValue.ToString("#.0"),
						"%"
					});
				}
				else
				{
					// Flat stats drop the fraction toward zero and group thousands, so 1234.9
					// shows as "1,234".
					float flatValue = (float)Math.Truncate((double)growValue.fValue);
					this.m_StatInfoList[i].m_StatDescLabel.text = flatValue.ToString("#,##0");
				}
			}
		}
	}
}
