/*
 * On each click, swaps the local user's rush AI type between attack and defence, then shows the
 * matching sprite and sets the label text from the string table.
 */
using UnityEngine;

public class UI_InGame_SubAI_EventHandler : MonoBehaviour {
	[SerializeField]	private UILabel						m_AILabel;
	[SerializeField]	private UISprite					m_spriteAttack;
	[SerializeField]	private UISprite					m_spriteDef;

	void Awake()
	{
		RefreshButton();
	}

	public void OnClickAI() {
		// Only the two known types swap; any other value is written back unchanged.
		int nRushAIType = BaseManager<UserManager>.Instance.GetSelf().RushAIType;
		if (nRushAIType == (int)eRushAIType.E_RUSH_AI_DEFENCE)
		{
			nRushAIType = (int)eRushAIType.E_RUSH_AI_ATTACK;
		}
		else if (nRushAIType == (int)eRushAIType.E_RUSH_AI_ATTACK)
		{
			nRushAIType = (int)eRushAIType.E_RUSH_AI_DEFENCE;
		}

		BaseManager<UserManager>.Instance.GetSelf().RushAIType = nRushAIType;
		RefreshButton();
	}

	/// <summary>
	/// Does nothing if any of the three widgets is unassigned; for a type other than attack or
	/// defence, both sprites stay hidden and the label keeps its old text.
	/// </summary>
	private void RefreshButton()
	{
		if (m_AILabel == null)
		{
			return;
		}
		if (m_spriteAttack == null)
		{
			return;
		}
		if (m_spriteDef == null)
		{
			return;
		}

		m_spriteAttack.gameObject.SetActive(false);
		m_spriteDef.gameObject.SetActive(false);

		eRushAIType INIT_AI_TYPE = (eRushAIType)BaseManager<UserManager>.Instance.GetSelf().RushAIType;
		
		if (INIT_AI_TYPE == eRushAIType.E_RUSH_AI_DEFENCE)
		{
			m_AILabel.text = BaseManager<StringTable>.Instance.GetString("D");
			m_spriteDef.gameObject.SetActive(true);
		}
		else if (INIT_AI_TYPE == eRushAIType.E_RUSH_AI_ATTACK)
		{
			m_AILabel.text = BaseManager<StringTable>.Instance.GetString("A");
			m_spriteAttack.gameObject.SetActive(true);
		}
	}
}
