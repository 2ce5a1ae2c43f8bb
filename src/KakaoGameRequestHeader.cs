/// <summary>Header names of a game platform server request (SydeRexBase); the name is the header.</summary>
public enum KakaoGameRequestHeader
{
	appId,
	appSecret,
	Authorization,
	playerId,
	zat,
}
