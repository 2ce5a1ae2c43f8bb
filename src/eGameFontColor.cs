/*
 * Font color keys for arena result buttons and chat text, numbered from 0 in declared order.
 */
using UnityEngine;

public enum eGameFontColor
{
	Arena_Attack_Button_Border,
	Arena_Attack_Fail_Border,
	Arena_Attack_Success_Font,
	Arena_Attack_Success_Border,
	Arena_Defence_Fail_Border,
	Arena_Defence_Success_Font,
	Arena_Defence_Success_Border,
	Arena_Defeat_Button_Border,
	Arena_Retry_Button_Border,
	Arena_Revenge_Button_Border,
	Arena_Revenge_Fail_Border,
	Arena_Revenge_Success_Font,
	Arena_Revenge_Success_Border,
	Arena_Victory_Button_Border,
	/// <summary>
	/// Chat entries start at 14, right after the fourteen Arena_ entries valued 0 to 13.
	/// </summary>
	Chat_Normal_Font,
	Chat_Normal_Self_Font,
	Chat_System_Message_Font,
	Chat_Guild_Self_Font,
	Chat_Guild_Font,
	Chat_Lobby_Font,
}
