/*
 * Draws one character entry of a destiny node: an icon and a name chosen from the condition state,
 * with colours and an atlas marking whether the condition is met. Main-node entries are added to
 * the static m_MainList in creation order, and this list is shared by every instance. Sub-node
 * entries look up the main entry at their own index to decide how an unmet condition is drawn, so
 * main entries must exist before the sub entries that read them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ui_Troop_DestinyNode_CharacterInfo_EventHandler : MonoBehaviour
{
	private const string m_EmptyDesc = "STRING_NOT_REALIZED";

	private const string m_NotOwn = "STRING_NOT_OWN";

	private const string m_NotUpdate = "STRING_NOT_UPDATE";

	public UISprite m_IconSprite;

	public UILabel m_NameLabel;

	public UIAtlas m_NoCompelteAtlas;

	public UIAtlas m_CompelteAtlas;

	public Color m_NoCompleteEffectColor;

	public Color m_NoCompleteColor;

	public Color m_CompleteEffectColor;

	public Color m_CompleteColor;

	/// <summary>
	/// Cleared by the main node before it rebuilds. A NO_HAVE sub entry reads position index, so
	/// the list must hold at least index + 1 entries when that sub entry is built.
	/// </summary>
	public static List<Ui_Troop_DestinyNode_CharacterInfo_EventHandler> m_MainList = new List<Ui_Troop_DestinyNode_CharacterInfo_EventHandler>();

	public static string m_EmptyIconName = "Ui_Icon_empty_Slot_a";

	public eDestinyConditionOption CONDITON_OPTION
	{
		get;
		set;
	}

	public void Init(eDestinyConditionOption edestinyconditionoption, int index, int treeIndex = 0, eDestinyNode _DestinyNode = eDestinyNode.SUB)
	{
		this.CONDITON_OPTION = edestinyconditionoption;
		switch (_DestinyNode)
		{
		case eDestinyNode.MAIN:
			this.UpdateDestinyConditionOption_Main(edestinyconditionoption, treeIndex);
			Ui_Troop_DestinyNode_CharacterInfo_EventHandler.m_MainList.Add(this);
			break;
		case eDestinyNode.SUB:
			this.UpdateDestinyConditionOption_Sub(edestinyconditionoption, treeIndex, index);
			break;
		}
	}

	private void UpdateDestinyConditionOption_Main(eDestinyConditionOption edestinyconditionoption, int treeIndex)
	{
		switch (edestinyconditionoption)
		{
		case eDestinyConditionOption.NO_HAVE:
			this.Refresh_UI(treeIndex);
			this.SetUILabel(eDestinyConditionOption.NO_HAVE);
			this.SetUISprite(eDestinyConditionOption.NO_HAVE);
			break;
		case eDestinyConditionOption.HAVE:
			this.Refresh_UI(treeIndex);
			this.SetUILabel(eDestinyConditionOption.HAVE);
			this.SetUISprite(eDestinyConditionOption.HAVE);
			break;
		// An empty main slot shows the empty icon with the not-updated text and the unmet name
		// colours; its atlas is left unchanged.
		case eDestinyConditionOption.NO_EMBODY:
			this.Refresh_Not_Update();
			this.SetUILabel(eDestinyConditionOption.NO_HAVE);
			break;
		}
	}

	private void UpdateDestinyConditionOption_Sub(eDestinyConditionOption edestinyconditionoption, int treeIndex, int index)
	{
		switch (edestinyconditionoption)
		{
		case eDestinyConditionOption.NO_HAVE:
			// An unmet sub condition shows the character only when the main entry at the same
			// position is HAVE; otherwise it shows the empty icon with the not-owned text.
			// Example: main entry 2 is HAVE and sub entry 2 is NO_HAVE, so the sub character
			// appears in the unmet colours.
			if (Ui_Troop_DestinyNode_CharacterInfo_EventHandler.m_MainList[index] != null)
			{
				if (Ui_Troop_DestinyNode_CharacterInfo_EventHandler.m_MainList[index].CONDITON_OPTION == eDestinyConditionOption.HAVE)
				{
					this.Refresh_UI(treeIndex);
				}
				else
				{
					this.Refresh_No_Embody();
				}
			}
			this.SetUILabel(eDestinyConditionOption.NO_HAVE);
			this.SetUISprite(eDestinyConditionOption.NO_HAVE);
			break;
		case eDestinyConditionOption.HAVE:
			this.Refresh_UI(treeIndex);
			this.SetUILabel(eDestinyConditionOption.HAVE);
			this.SetUISprite(eDestinyConditionOption.HAVE);
			break;
		case eDestinyConditionOption.NO_EMBODY:
			this.Refresh_No_Embody();
			this.SetUILabel(eDestinyConditionOption.NO_HAVE);
			break;
		}
	}

	public void Refresh_Not_Update()
	{
		this.RefreshUI(Ui_Troop_DestinyNode_CharacterInfo_EventHandler.m_EmptyIconName, "STRING_NOT_UPDATE");
	}

	public void Refresh_No_Embody()
	{
		this.RefreshUI(Ui_Troop_DestinyNode_CharacterInfo_EventHandler.m_EmptyIconName, "STRING_NOT_OWN");
	}

	public void Refresh_UI(int treeIndex)
	{
		CharacterTemplateData templateTreeIndex = BaseManager<CharacterManager>.Instance.GetTemplateTreeIndex(treeIndex);
		// An unknown tree index leaves the icon and name as they were.
		if (templateTreeIndex == null)
		{
			return;
		}
		this.RefreshUI(BaseManager<CharacterManager>.Instance.GetCharacterInfo(templateTreeIndex, eCharacterInfoDataType.ICON), BaseManager<CharacterManager>.Instance.GetCharacterInfo(templateTreeIndex, eCharacterInfoDataType.NAME));
	}

	public void RefreshUI(string spriteName, string name)
	{
		if (this.m_IconSprite != null)
		{
			// The sprite name is also passed through the string table, so the sprite used is the
			// table's value for the given key, not the key itself.
			this.m_IconSprite.spriteName = BaseManager<StringTable>.Instance.GetString(spriteName);
		}
		if (this.m_NameLabel != null)
		{
			this.m_NameLabel.text = BaseManager<StringTable>.Instance.GetString(name);
		}
	}

	public void SetUILabel(eDestinyConditionOption edestinyconditionoption)
	{
		if (this.m_NameLabel == null)
		{
			return;
		}
		// NO_EMBODY has no case here, so callers pass NO_HAVE for empty slots to get the unmet
		// colours.
		switch (edestinyconditionoption)
		{
		case eDestinyConditionOption.HAVE:
			this.m_NameLabel.effectColor = this.m_CompleteEffectColor;
			this.m_NameLabel.color = this.m_CompleteColor;
			break;
		case eDestinyConditionOption.NO_HAVE:
			this.m_NameLabel.effectColor = this.m_NoCompleteEffectColor;
			this.m_NameLabel.color = this.m_NoCompleteColor;
			break;
		}
	}

	public void SetUISprite(eDestinyConditionOption edestinyconditionoption)
	{
		if (this.m_IconSprite == null)
		{
			return;
		}
		switch (edestinyconditionoption)
		{
		case eDestinyConditionOption.HAVE:
			this.m_IconSprite.atlas = this.m_CompelteAtlas;
			break;
		case eDestinyConditionOption.NO_HAVE:
			this.m_IconSprite.atlas = this.m_NoCompelteAtlas;
			break;
		}
	}
}
