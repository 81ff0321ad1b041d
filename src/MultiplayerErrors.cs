/// <summary>
/// Why a Wi-Fi session ended, as DisconnectionInfo reports it.
/// </summary>
public enum MultiplayerErrors
{
    None,
    ConnectionFailed,
    Disconnected,
    Timeout
}
