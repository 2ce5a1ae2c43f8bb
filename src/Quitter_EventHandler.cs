/*
 * A popup that asks for a backdrop and has no back-button handling. _OnQuit ends the application.
 */
using UnityEngine;

public class Quitter_EventHandler : iUIBase
{
	enum eQuitMessage
	{
		STRING_GAME_CLOSE_TITLE = 0,
		STRING_GAME_CLOSE_TOOLTIP,
	}

	public override bool HasPopupBackground()
	{

		return true;
	}


	public override bool HasBackableComponent()
	{

		return false;
	}

	public override void OnClick_BackButton()
	{
	}

	private void _OnQuit()
	{
		Application.Quit();
	}
}
