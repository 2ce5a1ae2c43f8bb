/*
 * Fills a scroll grid with passive-skill tooltip nodes for the character held by the parent
 * Popup_BaseInformation. UpdateComponent gathers the character's passive skill list and camp
 * passive through base-class helpers and hands the camp passive to AddToScrollGrid before the
 * skill list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_PassiveToolTip : iPopupSystem {

	[SerializeField]
	ScrollGridView	m_scrollGridView;
	[SerializeField]
	GameObject		m_objScrollItem;
	

	public override void UpdateComponent()
	{
		CharacterInstanceData		characterInstance = null;
		Popup_BaseInformation		baseInfo = gameObject.GetComponentInParent<Popup_BaseInformation>();
		if( baseInfo == null )
			return;
		characterInstance = baseInfo.CHARACTER_INSTANCE_DATA;
		if( characterInstance == null )
			return;

		List<string> skillPassive = GetSkillArray(characterInstance, eCharacterSkillProperty.PASSIVE);
		int campPassive = GetCampPassive(characterInstance);
		AddToScrollGrid(characterInstance, campPassive);
		AddToScrollGrid(characterInstance, skillPassive);
	}
	
	void AddToScrollGrid(CharacterInstanceData characterInstance, List<string> listPassive)
	{
	}

	void AddToScrollGrid(CharacterInstanceData characterInstance, int nCampPassive)
	{
		if (m_scrollGridView == null)
			return;

		if (m_objScrollItem == null)
			return;

		// Clones m_objScrollItem under the grid view's object, then passes the clone to the grid
		// view's PushBack.
		GameObject objScrollItem = NGUITools.AddChild(m_scrollGridView.gameObject, m_objScrollItem);
		if (objScrollItem == null)
			return;

		m_scrollGridView.PushBack(objScrollItem);

		Popup_PassiveToolTip_Node node = objScrollItem.GetComponent<Popup_PassiveToolTip_Node>();
		if (node != null)
		{
			// The camp passive is passed as the skill index with array index -1, and the same -1
			// is used to ask whether the camp passive is acquired, which picks the tip colour.
			node.UpdateNode(characterInstance, nCampPassive, -1);

			bool bToggleOn = SkillIsAcquired(characterInstance, eCharacterSkillProperty.CAMP_PASSIVE, -1);
			if (bToggleOn)
				node.ToggleTip(true);
			else
				node.ToggleTip(false);
		}
	}
}
