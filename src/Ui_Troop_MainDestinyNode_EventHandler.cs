/*
 * Main variant of the destiny node panel: it builds its character entries as main entries and
 * takes one title from the character's destiny data rather than only from the template.
 */
using UnityEngine;

public class Ui_Troop_MainDestinyNode_EventHandler : Ui_Troop_BaseDestinyNode_EventHandler
{
	[Header("[Ui_Troop_MainDestinyNode_EventHandler]")]
	public UILabel m_TitleLabel;

	public override void UpdateEtc()
	{
		if (this.m_TitleLabel != null && this.DESTINY_TEMPLATE_DATA != null)
		{
			this.m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(this.DESTINY_TEMPLATE_DATA.TITLE);
		}
		// This title comes from the main title of the destiny data ID on the parent's current
		// character, and it stays empty when there is no template or parent.
		if (this.m_DestinyTitleLabel != null)
		{
			string title = string.Empty;
			if (this.DESTINY_TEMPLATE_DATA != null && base.PARENT != null)
			{
				string destinyDataId = base.PARENT.CHARACTER_INST_DATA.CharacterTemplate.GetString(eCharacterTemplateDataType.DESTINY_DATA_ID);
				title = BaseManager<StringTable>.Instance.GetString(BaseManager<DestinyDataManager>.Instance.GetMainTitle(destinyDataId));
			}
			this.m_DestinyTitleLabel.text = title;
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

	public override void UpdateCharacterInfo()
	{
		// Rebuilding clears the shared main-entry list and destroys existing grid children first,
		// so sub nodes built afterwards index only this rebuild's entries, one per condition in
		// order.
		Ui_Troop_DestinyNode_CharacterInfo_EventHandler.m_MainList.Clear();
		NGUITools.DestroyChildren(this.m_Grid.transform);
		this.m_DestinyNodeChracterInfoList.Clear();
		for (int i = 0; i < this.DESTINY_TEMPLATE_DATA.LIST_CONDITION.Count; i++)
		{
			// Same condition handling as the base method, but each entry is created as MAIN so it
			// joins the shared list.
			if (this.DESTINY_TEMPLATE_DATA.LIST_CONDITION[i] == 0)
			{
				this.CreateChracterInfo(eDestinyConditionOption.NO_EMBODY, i, 0, eDestinyNode.MAIN);
			}
			else
			{
				int templateTreeIndex = BaseManager<ConditionManager>.Instance.GetConditionData(this.DESTINY_TEMPLATE_DATA.LIST_CONDITION[i]).nConTreeIndex;
				if (BaseManager<ConditionManager>.Instance.CheckCondition(this.DESTINY_TEMPLATE_DATA.LIST_CONDITION[i], null, 0, null))
				{
					this.CreateChracterInfo(eDestinyConditionOption.HAVE, i, templateTreeIndex, eDestinyNode.MAIN);
				}
				else
				{
					this.CreateChracterInfo(eDestinyConditionOption.NO_HAVE, i, templateTreeIndex, eDestinyNode.MAIN);
				}
			}
		}
		this.m_Grid.Reposition();
	}
}
