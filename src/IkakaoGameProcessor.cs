/// <summary>
/// The publisher's open API (ServerInterfaces.kakaoGameProcessor); the starters hand in
/// KakaoGame_OpenAPIManager.
/// </summary>
public interface IkakaoGameProcessor
{
}
