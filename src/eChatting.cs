/// <summary>
/// Two implicit keys, CHARACTER 0 and POSITION 1, for chatting data.
/// </summary>
public enum eChatting 
{
	CHARACTER,
	POSITION,
}
