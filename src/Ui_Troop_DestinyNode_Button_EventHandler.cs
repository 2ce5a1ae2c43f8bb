/*
 * Activates the button whose list position equals the given state's enum value and hides every
 * other one; a value past the end of the list leaves all of them hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ui_Troop_DestinyNode_Button_EventHandler : MonoBehaviour
{
	public eDestinyButtonCondition m_eDestinyButtonCondition = eDestinyButtonCondition.MAX;

	public List<GameObject> m_ButtonList = new List<GameObject>();

	public void Refresh(eDestinyButtonCondition edestinybuttoncondition)
	{
		this.m_eDestinyButtonCondition = edestinybuttoncondition;
		for (int i = 0; i < this.m_ButtonList.Count; i++)
		{
			if (i == (int)this.m_eDestinyButtonCondition)
			{
				this.m_ButtonList[i].SetActive(true);
			}
			else
			{
				this.m_ButtonList[i].SetActive(false);
			}
		}
	}
}
