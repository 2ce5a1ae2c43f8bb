/*
 * Clears the board manager when the lobby item UI move button is clicked.
 */
using UnityEngine;

public class LobbyItemUIMove_EventHandler : MonoBehaviour
{
	public	void OnClickItemUIMove()
	{
		BaseManager<BoardManager>.Instance.Clear();
	}

}
