/*
 * Keeps the character given to SetCharacter and re-runs _Refresh, which returns after its null
 * checks on the data and m_RTT_Pos and changes nothing else; Hide only deactivates the object.
 */
using UnityEngine;

//====================================================================================
public class RewardCharacter_EventHandler : MonoBehaviour
{
	[SerializeField] private Transform		m_RTT_Pos;
	CharacterInstanceData					m_InstanceData;

	//----------------------------------------------------------------------------
	public void SetCharacter(CharacterInstanceData instanceData)
	{
		m_InstanceData = instanceData;

		_Refresh();
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// Hide()
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
	}

	//----------------------------------------------------------------------------
	private void _Refresh()
	{
		// A null character marks an empty slot.
		if (m_InstanceData == null) {			
			return;		// 빈 칸
		}

		if (m_RTT_Pos == null) {
			return;
		}
	}
}
