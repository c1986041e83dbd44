using UnityEngine;

/// <summary>
/// States of the LobbyController.
/// </summary>
public enum LobbyType {
    /// <summary>
    /// Local Multiplayer Lobby
    /// </summary>
    Local = 0,

    /// <summary>
    /// Online Multiplayer Lobby
    /// </summary>
    Online = 1
}
