#region comment
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;

using CharacterDATA = CharacterInstanceData;
#endregion

/// <summary>
/// Screen listing a hero's main destiny and its two sub-destiny columns, rebuilt on each enable and
/// cleared on disable.
/// </summary>
public class Troop_Destiny_EventHandler : MonoBehaviour
{
	public GameObject m_SubDestinyNodePrefab;			/// ["#Variable"]
														/// ["영웅 숙명의 서브 숙명 View의 Script", "Script hero of the sub-destiny View fate"]

	public UIGrid m_LeftSubDestinyGrid;					/// ["#Variable"]
														/// ["영웅 숙명의 좌측 서브 숙명 View의 Grid", "left sub-destiny View Grid hero destiny"]

	public UIGrid m_RightSubDestinyGrid;				/// ["#Variable"]
														/// ["영웅 숙명의 우측 서브 숙명 View의 Grid", "the right sub-destiny View Grid hero destiny"]

	public Ui_Troop_MainDestinyNode_EventHandler m_MainDestiny;				/// ["#Variable"]
																			/// ["영웅 숙명의 메인 숙명 Script", "main destiny hero Script Fate"]

	public Ui_Troop_Destiny_Info_Popup_EventHandler m_ui_Troop_Destiny_Info_Popup_EventHandler;	/// ["#Variable"]
																								/// ["영웅 숙명의 Help 버튼 눌렀을 때 눌러낼 팝업", "popup which can be pressed when the Help button is pressed hero destiny"]

	public List<Ui_Troop_SubDestinyNode_EventHandler> m_SubDestinyNodeList = new List<Ui_Troop_SubDestinyNode_EventHandler>();
																			/// ["#Variable"]
																			/// ["영웅 숙명의 서브 숙명 Script List", "Fate hero destiny childhood days Script List"]

	public CharacterInstanceData CHARACTER_INST_DATA { get; set; }			/// ["#Variable"]
																			/// ["Troop진입 시 캐릭터 개체 정보", "Character entity information when Troop entry"]

	private DestinyTemplateData DESTINY_TEMPLATE_DATA { get; set; }			/// ["#Variable"]
																			/// ["캐릭터에 대한 숙명 템플릿 테이블 정보", "template destiny table information about the character"]

	private DestinyData DESTINY_DATA { get; set; }							/// ["#Variable"]


	void OnEnable()
	{
		Init(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA);
	}

	void OnDisable()
	{
		// Sub nodes are destroyed on disable so the next enable, possibly for another hero, does
		// not stack new nodes on old ones.
		Clear();
	}

	public void Init(CharacterInstanceData characterInstanceData)
	{
		if (characterInstanceData == null)
		{
			return;
		}

		CHARACTER_INST_DATA = characterInstanceData;
		// The destiny record is looked up by the id in the hero's template; when none is found
		// nothing is built and the help button shows a planned-update message.
		DESTINY_DATA = BaseManager<DestinyDataManager>.Instance.GetDestinyData(CHARACTER_INST_DATA.CharacterTemplate.GetString(eCharacterTemplateDataType.DESTINY_DATA_ID));

		if (DESTINY_DATA != null)
		{
			// PARENT is set before Init so the node can reach this screen during its own setup;
			// sub nodes follow the same order.
			m_MainDestiny.PARENT = this;		//// ["#Important - 메인 숙명의 PARENT에 현 Script를 Setting", "#important - sets the current Script parent main destiny"]
			m_MainDestiny.Init(DESTINY_DATA.MAIN_DESTINY_TID);
			CreateSubDestinyNode(m_LeftSubDestinyGrid, DESTINY_DATA.LIST_FIRST_SUB_DESTINY_TID);
			CreateSubDestinyNode(m_RightSubDestinyGrid, DESTINY_DATA.LIST_SECOND_SUB_DESTINY_TID);
		}
		else
		{
		}
	}

	public void Clear()
	{
		NGUITools.DestroyChildren(m_LeftSubDestinyGrid.transform);
		NGUITools.DestroyChildren(m_RightSubDestinyGrid.transform);
	
		m_SubDestinyNodeList.Clear();
	}

	public void CreateSubDestinyNode(UIGrid parentGrid, List<string> subDestinyTIDList)
	{
		// One node is created per id, in list order; an empty list leaves the grid empty.
		for (int i = 0; i < subDestinyTIDList.Count; ++i)
		{
			GameObject subDestinyNodeObject = NGUITools.AddChild(parentGrid.gameObject, m_SubDestinyNodePrefab);
			if (subDestinyNodeObject != null)
			{
				Ui_Troop_SubDestinyNode_EventHandler ui_Troop_SubDestinyNode_EventHandler = subDestinyNodeObject.GetComponent<Ui_Troop_SubDestinyNode_EventHandler>();
				if (ui_Troop_SubDestinyNode_EventHandler != null)
				{
					ui_Troop_SubDestinyNode_EventHandler.PARENT = this;		/// ["#Important - 서브 숙명의 PARENT에 현 Script를 Setting", "#important - sets the current Script parent sub destinies"]
					m_SubDestinyNodeList.Add(ui_Troop_SubDestinyNode_EventHandler);
					ui_Troop_SubDestinyNode_EventHandler.Init(subDestinyTIDList[i]);
				}
			}
		}

		// Repositioned once after all nodes are added so the grid lays them out together.
		parentGrid.Reposition();
	}

	public void OnClick_HelpButton()
	{
		if (DESTINY_DATA == null)
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UPDATE_PLANNED"), null);
			return;
		}

		m_ui_Troop_Destiny_Info_Popup_EventHandler.Init(DESTINY_DATA.INFO_ID);
	}
}
