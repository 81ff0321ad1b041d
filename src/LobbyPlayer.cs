/*
 * Keeps the lobby player across scene loads and readies the local player at start.
 */
using UnityEngine;
using UnityEngine.Networking;

public class LobbyPlayer : NetworkLobbyPlayer {
    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    void Start() {
        // Remote copies skip this, so only the owning client sends readiness.
        if (isLocalPlayer) {
            SendReadyToBeginMessage();
        }
    }
}
