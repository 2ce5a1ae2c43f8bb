/*
 * Gives each manager interface one static, publicly settable slot, so any code can reach that
 * manager through this class once an implementation is assigned; a slot that has not been assigned
 * reads as null.
 */
using UnityEngine;


/// <summary>
/// 사용되는 인터페이스.
/// </summary>
public static class ServerInterfaces
{
    public static IRepresentInfoManager RepresentInfoManager { get; set; }
    public static IGameFriendManager GameFriendManager { get; set; }
    public static IkakaoGameProcessor kakaoGameProcessor { get; set; }
    public static IGameDatabaseManager GameDatabaseManager { get; set; }
    public static IEmergenceRaidRanking EmergenceRaidRanking { get; set; }
    public static IServerGameManager GameServerManager { get; set; }
    public static IGameGuildManager GameGuildManager { get; set; } //길드 게시판, 채팅
    public static IGuildMessageManager GuildMessageManager { get; set; } //우편
    public static IGameLogManager GameLogManager { get; set; }
	public static IKakaoFriendManager KakaoFriendProcessor { get; set; }
}
