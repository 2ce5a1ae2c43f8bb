/*
 * Lists the gold dungeon stages for the configured grade and episode and shows the player's ticket
 * count. Each grid item is given the stage at its own index and then initialised, and a stage can
 * also be opened straight into its deck setting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class UI_Goblin_Stage_EventHandler : MonoBehaviour
{
	[SerializeField]
	private int nGrade = 2000;

	[SerializeField]
	private int nEpisode = 1;

	[SerializeField]
	private UILabel m_CurrentTicketCount;

	[SerializeField]
	private UI_Goblin_GridItem_EventHandler[] m_arrGoblin_GridItem;

	private List<StageBaseTemplateData> m_listStageTemplateData;

	private ItemInstanceInfo m_TicketInstanceInfo;

	private void OnEnable()
	{
		BaseManager<FadeManager>.Instance.FadeIn();
		Init();
	}

	public void Init()
	{
		m_listStageTemplateData = BaseManager<StageTemplateManager>.Instance.GetStageList(nGrade, nEpisode);
		TicketInit();
		if (m_listStageTemplateData == null)
		{
			return;
		}
		// Grid items are filled only when their count equals the stage count; otherwise neither
		// the items nor the ticket label are updated.
		if (m_arrGoblin_GridItem.Length != m_listStageTemplateData.Count)
		{
			return;
		}
		if (m_arrGoblin_GridItem != null)
		{
			for (int i = 0; i < m_arrGoblin_GridItem.Length; i++)
			{
				m_arrGoblin_GridItem[i].STAGE_TAMPLATE = m_listStageTemplateData[i];
				m_arrGoblin_GridItem[i].Init();
			}
		}
		if (m_CurrentTicketCount != null)
		{
			m_CurrentTicketCount.text = string.Empty;
		}
		Refresh();
	}

	private void TicketInit()
	{
	}

	private void Refresh()
	{
		int wealthItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GOLD_DONGEUN_TICKET);
		if (m_CurrentTicketCount != null)
		{
			m_CurrentTicketCount.text = wealthItemCount.ToString();
		}
	}

	public void SelectStageTemplate(StageBaseTemplateData templateData, bool openDeck)
	{
		if (templateData == null)
		{
			return;
		}
		if (m_arrGoblin_GridItem == null)
		{
			return;
		}
		if (openDeck)
		{
			for (int i = 0; i < m_arrGoblin_GridItem.Length; i++)
			{
				// Items are matched by reference, and only the first match opens its deck setting;
				// with openDeck false, nothing happens.
				if (m_arrGoblin_GridItem[i] != null && m_arrGoblin_GridItem[i].STAGE_TAMPLATE == templateData)
				{
					m_arrGoblin_GridItem[i].OnClickDeckSetting();
					break;
				}
			}
		}
	}
}
