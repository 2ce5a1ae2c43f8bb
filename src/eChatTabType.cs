public enum eChatTabType
{
    E_TYPE_CHANNEL,    // 일반 채널
    E_TYPE_GUILD,    // 길드 채널
	/// <summary>
	/// COUNT is 2, the number of tab kinds declared before it.
	/// </summary>
	COUNT
}
