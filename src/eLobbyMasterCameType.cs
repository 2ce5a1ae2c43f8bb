using UnityEngine;
/// <summary>
/// 취입한 자의 타입
/// </summary>
public enum eLobbyMasterCameType
{
    /// <summary>
    /// Lobby camera choice for a mercenary: default view or custom view.
    /// </summary>
    E_LOBBY_MASTER_DEFAULT_CAM,
    E_LOBBY_MASTER_CUSTOM_CAM,
}
