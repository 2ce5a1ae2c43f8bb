/// <summary>
/// What a guild is founded with.
/// </summary>
public class GuildCreateFactor
{
	public int nMarkIndex;
	public string strGuildName;
	public string strUserUUID;
	public string strNickName;
}
