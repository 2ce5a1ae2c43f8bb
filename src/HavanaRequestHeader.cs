/// <summary>Header names of a web server request (WebReqeustBase); the name is the header.</summary>
public enum HavanaRequestHeader
{
	playerId,
}
