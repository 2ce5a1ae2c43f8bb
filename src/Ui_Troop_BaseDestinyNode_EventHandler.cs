/*
 * Builds one destiny node panel from a destiny template. Init looks the template up by ID and,
 * when it is found, Refresh fills a grid with one character entry per template condition, then
 * sets the action button state, then writes the title and description labels. The button step
 * reads the entries built just before it, so UpdateCharacterInfo must run before UpdateButton. The
 * apply click sends a destiny request for the troop's current character, and the response callback
 * refreshes the button and the troop view. Subclasses override the character and label steps.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ui_Troop_BaseDestinyNode_EventHandler : MonoBehaviour
{
	[Header("[Ui_Troop_BaseDestinyNode_EventHandler]")]
	public UILabel m_DestinyTitleLabel;

	public UILabel m_DestinyDescLabel;

	public Ui_Troop_DestinyNode_Button_EventHandler m_Ui_Troop_DestinyNode_Button_EventHandler;

	public UIGrid m_Grid;

	public GameObject m_DestinyNodeCharacterInfoPrefab;

	/// <summary>
	/// Filled by CreateChracterInfo; IsCheckConditionAll reads it to decide the button state.
	/// </summary>
	public List<Ui_Troop_DestinyNode_CharacterInfo_EventHandler> m_DestinyNodeChracterInfoList = new List<Ui_Troop_DestinyNode_CharacterInfo_EventHandler>();

	public Troop_Destiny_EventHandler PARENT
	{
		get;
		set;
	}

	protected DestinyTemplateData DESTINY_TEMPLATE_DATA
	{
		get;
		set;
	}

	public virtual void Init(string templateID)
	{
		if (string.IsNullOrEmpty(templateID))
		{
			return;
		}
		this.DESTINY_TEMPLATE_DATA = BaseManager<DestinyTemplateManager>.Instance.GetTemplateData(templateID);
		if (this.DESTINY_TEMPLATE_DATA != null)
		{
			this.Refresh();
		}
	}

	public void Refresh()
	{
		this.UpdateCharacterInfo();
		this.UpdateButton();
		this.UpdateEtc();
	}

	public virtual void UpdateEtc()
	{
		if (this.m_DestinyTitleLabel != null && this.DESTINY_TEMPLATE_DATA != null)
		{
			this.m_DestinyTitleLabel.text = BaseManager<StringTable>.Instance.GetString(this.DESTINY_TEMPLATE_DATA.TITLE);
		}
		if (this.m_DestinyDescLabel != null && this.DESTINY_TEMPLATE_DATA != null)
		{
			int threshold;
			float percentage;
			if (BaseManager<CharacterManager>.Instance.GetAbilityData(this.DESTINY_TEMPLATE_DATA.ABILITY_ID, out threshold, out percentage))
			{
				this.m_DestinyDescLabel.text = BaseManager<StringTable>.Instance.GetStatApply(this.DESTINY_TEMPLATE_DATA.ABILITY_TOOLTIP, threshold, percentage);
			}
			else
			{
				this.m_DestinyDescLabel.text = string.Empty;
			}
		}
	}

	public virtual void UpdateCharacterInfo()
	{
		// Only the list is cleared here; grid children already created stay in place, unlike the
		// main-node override, which also destroys them.
		this.m_DestinyNodeChracterInfoList.Clear();
		for (int i = 0; i < this.DESTINY_TEMPLATE_DATA.LIST_CONDITION.Count; i++)
		{
			// A condition ID of 0 marks an empty slot, shown as NO_EMBODY with tree index 0. Any
			// other ID is checked and shown as HAVE or NO_HAVE together with that condition's
			// character tree index.
			if (this.DESTINY_TEMPLATE_DATA.LIST_CONDITION[i] == 0)
			{
				this.CreateChracterInfo(eDestinyConditionOption.NO_EMBODY, i, 0, eDestinyNode.SUB);
			}
			else
			{
				int templateTreeIndex = BaseManager<ConditionManager>.Instance.GetConditionData(this.DESTINY_TEMPLATE_DATA.LIST_CONDITION[i]).nConTreeIndex;
				if (BaseManager<ConditionManager>.Instance.CheckCondition(this.DESTINY_TEMPLATE_DATA.LIST_CONDITION[i], null, 0, null))
				{
					this.CreateChracterInfo(eDestinyConditionOption.HAVE, i, templateTreeIndex, eDestinyNode.SUB);
				}
				else
				{
					this.CreateChracterInfo(eDestinyConditionOption.NO_HAVE, i, templateTreeIndex, eDestinyNode.SUB);
				}
			}
		}
		this.m_Grid.Reposition();
	}

	public void UpdateButton()
	{
		if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null || this.DESTINY_TEMPLATE_DATA == null)
		{
			return;
		}
		DestinyInstanceData destinyInstanceData = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.GetDestinyInstanceData(this.DESTINY_TEMPLATE_DATA.TEMPLATE_ID);
		if (destinyInstanceData == null)
		{
			return;
		}
		// A completed destiny shows APPLY, an incomplete one whose entries are all HAVE shows
		// COMPLETE, and anything else shows NO_COMPLETE. The button handler uses the enum value as
		// a position in its button list.
		eDestinyButtonCondition edestinybuttoncondition = eDestinyButtonCondition.NO_COMPLETE;
		if (destinyInstanceData.COMPLETE)
		{
			edestinybuttoncondition = eDestinyButtonCondition.APPLY;
		}
		else if (this.IsCheckConditionAll())
		{
			edestinybuttoncondition = eDestinyButtonCondition.COMPLETE;
		}
		this.m_Ui_Troop_DestinyNode_Button_EventHandler.Refresh(edestinybuttoncondition);
	}

	public void CreateChracterInfo(eDestinyConditionOption edestinyconditionoption, int index, int treeIndex = 0, eDestinyNode _DestinyNode = eDestinyNode.SUB)
	{
		GameObject infoObject = NGUITools.AddChild(this.m_Grid.gameObject, this.m_DestinyNodeCharacterInfoPrefab);
		if (infoObject != null)
		{
			Ui_Troop_DestinyNode_CharacterInfo_EventHandler nodeInfo = infoObject.GetComponent<Ui_Troop_DestinyNode_CharacterInfo_EventHandler>();
			if (nodeInfo != null)
			{
				nodeInfo.Init(edestinyconditionoption, index, treeIndex, _DestinyNode);
				this.m_DestinyNodeChracterInfoList.Add(nodeInfo);
			}
		}
	}

	/// <summary>
	/// Returns true only when every entry is HAVE; with no entries at all it returns true.
	/// </summary>
	public bool IsCheckConditionAll()
	{
		for (int i = 0; i < this.m_DestinyNodeChracterInfoList.Count; i++)
		{
			if (this.m_DestinyNodeChracterInfoList[i].CONDITON_OPTION != eDestinyConditionOption.HAVE)
			{
				return false;
			}
		}
		return true;
	}

	public void OnClick_ApplyButton()
	{
		if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null || this.DESTINY_TEMPLATE_DATA == null)
		{
			return;
		}
		DestinyInstanceData destinyInstanceData = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.GetDestinyInstanceData(this.DESTINY_TEMPLATE_DATA.TEMPLATE_ID);
		// Nothing is sent for a destiny that is already complete or has no instance data.
		if (destinyInstanceData == null || destinyInstanceData.COMPLETE)
		{
			return;
		}
		// The response handler is passed by method name as a string, so renaming
		// OnReciveDestinyComplate breaks the handling of the reply.
		BaseManager<NetworkManager>.Instance.SendCharacterDestiny(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.UUID, this.DESTINY_TEMPLATE_DATA.TEMPLATE_ID, this, "OnReciveDestinyComplate");
	}

	private void OnReciveDestinyComplate(object recvBody)
	{
		// After the reply, the button is re-evaluated, the troop view's tab dot and character info
		// are refreshed when the view exists, and a success sound plays.
		this.UpdateButton();
		if (BaseManager<TroopManager>.Instance.TROOP_VIEW != null)
		{
			BaseManager<TroopManager>.Instance.TROOP_VIEW.UpdateTroopTabDot();
		}
		if (BaseManager<TroopManager>.Instance.TROOP_VIEW != null)
		{
			BaseManager<TroopManager>.Instance.TROOP_VIEW.Refresh_CharInfo();
		}
		HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.System_Success.ToString());
	}
}
