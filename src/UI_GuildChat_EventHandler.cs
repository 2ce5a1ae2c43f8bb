/*
 * Guild chat tab. It reports its type as guild, and when the user has no guild it shows a notice
 * and marks itself unusable. Submitted messages are sent to the guild channel.
 */
using UnityEngine;

public class UI_GuildChat_EventHandler : UI_BaseChat_EventHandler
{
	#region 기본 함수
	public override eChatTabType GetChatType()
	{
		return eChatTabType.E_TYPE_GUILD;
	}

	protected override void OnEnableFuncs()
	{
		base.OnEnableFuncs();

		if(!_IsUserHaveGuild())
		{
			DisplayMsg(eChatGridMode.ANNOUNCE_GRID, string.Empty, HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_CHAT_NO_GUILD), null);
			isUsable = false;
		}
	}

	private bool _IsUserHaveGuild()
	{
		return BaseManager<ClientGuildManager>.Instance.IsGuildExist();
	}
	#endregion

	protected override void SubmitMsgAction(string submitContent)
	{
		// 전송
		base.SubmitMsgAction(submitContent);
		// The base submit action runs first; then the text goes to the server as a guild message.
		BaseManager<NetworkManager>.Instance.SendChatGuildMsg(submitContent);
	}
}
